/*
 * Plays the ParticleSystem on the same GameObject and deactivates the object when playback ends.
 * By default it advances the system by hand with unscaled frame time, so effects still run while
 * Time.timeScale is 0. With _isUseTimeScale set, it uses the system's normal Play and waits for it
 * to finish. The running coroutine is kept in _playProc so that a new Play restarts it instead of
 * running two at once.
 */
using System.Collections;
using UnityEngine;

public class ParticleExtention : MonoBehaviour {

    private GameObject _gameobject;
    private ParticleSystem _particle;
    private bool _withChildren = true;
    private float _length;
    private IEnumerator _playProc;
    private bool _isLoop;
    public bool _isUseTimeScale;
    public bool _playAutomaticaly;
    public bool _isPlaying { get; private set; }

	private void Awake ()
    {
        _gameobject = this.gameObject;
        _particle = _gameobject.GetComponent<ParticleSystem>();
        if (null == _particle)
            return;
        // Total run time is duration plus the constant start lifetime, so the last particles can
        // die out: 2 + 1 gives 3 seconds.
        _length = _particle.main.duration + _particle.main.startLifetime.constant;
        _isLoop = _particle.main.loop;
        // The public flags are read here, so they must be set in the Inspector before Awake.
        if(_playAutomaticaly)
        {
            _playProc = PlayParticle();
            StartCoroutine(_playProc);
        }
	}


    public void Play()
    {
        Play(true);
    }

    public void Play(bool withChildren)
    {
        // The object is activated first because a coroutine cannot start on an inactive
        // GameObject.
        _gameobject.SetActive(true);
        _withChildren = withChildren;
        if (null != _playProc)
            StopCoroutine(_playProc);
        _playProc = PlayParticle();
        StartCoroutine(_playProc);
    }

    /// <summary>
    /// This only clears the flag. The looping manual path leaves its loop on the next frame and
    /// runs the cleanup, while the other two paths ignore it.
    /// </summary>
    public void Stop()
    {
        _isPlaying = false;
    }

    private IEnumerator PlayParticle()
    {
        float deltaTime = 0f;
        _isPlaying = true;
        float sec = 0f;

        if(!_isUseTimeScale)
        {
            if (_isLoop)
            {
                // The first Simulate call restarts the system, and each later call adds one
                // frame's unscaled delta without restarting.
                _particle.Simulate(Time.unscaledDeltaTime, _withChildren, true);
                while (_isPlaying)
                {
                    sec = Time.unscaledDeltaTime;
                    _particle.Simulate(sec, _withChildren, false, true);
                    deltaTime += sec;
                    if (deltaTime >= _length)
                        deltaTime = 0;

                    yield return null;
                }
            }
            else
            {
                _particle.Simulate(Time.unscaledDeltaTime, _withChildren, true);
                // A non-looping effect runs until the accumulated unscaled time passes _length.
                while (deltaTime <= _length)
                {
                    sec = Time.unscaledDeltaTime;
                    _particle.Simulate(sec, _withChildren, false, true);
                    deltaTime += sec;
                    yield return null;
                }
            }
        }
        else
        {
            _particle.Play();
            
            while (_particle.isPlaying)
            {
                yield return null;
            }
        }

        // The shared cleanup clears the handle, stops the system and hides the object.
        _playProc = null;
        _isPlaying = false;
        _particle.Stop();
        _gameobject.SetActive(false);
    }
}

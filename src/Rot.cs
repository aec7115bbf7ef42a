/*
 * Spins its transform around one local axis at _speed degrees per second of scaled time, reversed
 * when _revers is set. Play starts a coroutine only if none is running, and Stop cancels it.
 */
using System.Collections;
using UnityEngine;

public class Rot : MonoBehaviour {

    private Transform _transform;
    public float _speed = 1f;
    public bool _revers;
    public ROT_DIR _rotDir;

    private IEnumerator _rotProc;

    private Vector3 _rotVector;

    private void Awake()
    {
        _transform = this.transform;
    }

    public void Play()
    {
        if (null != _rotProc)
            return;

        _rotProc = RotProc();
        StartCoroutine(_rotProc);
    }

    /// <summary>
    /// The axis and signed speed are read once, when the coroutine starts. Changing _rotDir, _speed
    /// or _revers afterwards takes effect only after Stop and Play.
    /// </summary>
    private IEnumerator RotProc()
    {
        switch(_rotDir)
        {
            case ROT_DIR.X:
                _rotVector = Vector3.right;
                break;
            case ROT_DIR.Y:
                _rotVector = Vector3.up;
                break;
            case ROT_DIR.Z:
                _rotVector = Vector3.forward;
                break;
        }
        float speed = _speed;
        if (_revers)
            speed *= -1f;
        while (true)
        {
            _transform.Rotate(_rotVector * Time.deltaTime * speed);
            yield return null;
        }
    }

    public void Stop()
    {
        if(null != _rotProc)
        {
            StopCoroutine(_rotProc);
            _rotProc = null;
        }
    }
}

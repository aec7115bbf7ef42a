/*
 * Animates a pooled card back sliding from a start point to an end point and then reports
 * completion. SetShuffleCard places the card, sets its sprite and depth, and stores the callback;
 * ObjectOn then starts StartMove. When the move ends, StartMove invokes the callback with true and
 * returns the card to the SHUFFLECARD pool.
 */
using UnityEngine; 
using System.Collections; 

public class CShuffleCard : CObject
{ 
    Vector3 _start;
    Vector3 _end;
    public UISprite _back;
    AudioSource _audioSource;
    System.Action<bool> _action;
    /// <summary>
    /// When set, the card first springs from end back to start, then moves forward again.
    /// </summary>
    bool _istopOnly = false;

    public override void Awake()
    {
        base.Awake();
        _audioSource = _transform.GetComponent<AudioSource>();
    }

    public override void SetShuffleCard(Vector3 start, Vector3 end, string backSprName, System.Action<bool> action, int depth, bool isTopOnly = false)
    {
        _istopOnly = isTopOnly;
        _transform.parent = CardManager.Instance._transform;
        _transform.position = start;
        _transform.localScale = Vector3.one;
        _start = start;
        _end = end;
        _back.spriteName = backSprName;
        _back.depth = depth;
        _action = action;
        ObjectOn();
    }

    public override void ObjectOn()
    {
        _gameobject.SetActive(true);
        StartCoroutine("StartMove");
    }

    System.Collections.IEnumerator StartMove()
    {
        SoundManager.Instance.PlayEFT(SoundClip.CARD_OVER, 1f);
        float fs = 0f;
        if (_istopOnly == false)
        {
            while (fs < 1)
            {
                // A speed of 1.5 lets fs reach 1 in about two thirds of a second.
                fs += Time.smoothDeltaTime * 1.5f;
                _transform.position = NGUIMath.SpringLerp(_start, _end, 5, fs);
                yield return null;
            }
        }
        else
        {// 원위치로 돌아가는 애니메이션을 추가한다.
            while (fs < 1)
            {
                // A speed of 3 makes each of the two legs about a third of a second.
                fs += Time.smoothDeltaTime * 3f;
                _transform.position = NGUIMath.SpringLerp(_end, _start, 5, fs);
                yield return null;
            }

            // Snaps exactly to the start before the forward leg begins.
            _transform.position = _start;
            fs = 0;
            while (fs < 1)
            {
                fs += Time.smoothDeltaTime * 3f;
                _transform.position = NGUIMath.SpringLerp(_start, _end, 5, fs);
                yield return null;
            }
        }

        // The callback runs before the card is returned to the pool.
        _action.Invoke(true);
        ObjectOff();
    }

    public override void ObjectOff()
    {
        ObjectPool.Instance.ReturnObject(POOL_NAME.SHUFFLECARD, this);
    }
}

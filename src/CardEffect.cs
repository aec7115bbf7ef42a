/*
 * Pooled particle burst. SetPosition copies the target's world position, marks the effect as
 * playing and activates it, which starts the "star" child particle system. Awake reparents it
 * under the top UI panel at unit scale.
 */
using UnityEngine;
using System.Collections;

public class CardEffect : CObject
{
    public bool _isPlay { get; private set; }
    private ParticleSystem _particle;

    public override void Awake()
    {
        base.Awake();

        _particle = _transform.Find( "star" ).GetComponent<ParticleSystem>();
        _transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;
        _transform.localScale = Vector3.one;
    }

    public override CObject SetPosition( Transform transform )
    {
        _isPlay = true;
        _transform.position = transform.position;
        ObjectOn();

        return this;
    }

    public override void ObjectOn()
    {
        _gameobject.SetActive( true );

        StartCoroutine( ParticleProc() );
    }

    IEnumerator ParticleProc()
    {
        _particle.Play();

        // Wait until the particle system stops, then clear the flag and return this effect to the
        // CARDEFFECT pool.
        while ( _particle.isPlaying )
            yield return null;

        ObjectOff();
    }

    public override void ObjectOff()
    {
        _isPlay = false;

        UnitySingleton<ObjectPool>.Instance.ReturnObject( POOL_NAME.CARDEFFECT, this );
    }
}

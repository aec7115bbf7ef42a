/*
 * A pooled one-shot particle burst. SetPosition parents it at a local position and activates it; a
 * coroutine plays the child "particle" system, waits while it reports playing, then returns the
 * object to the pool. Unlike StarEffect, it keeps its parent when returned.
 */
using UnityEngine;
using System.Collections;

public class TouchBoom : CObject
{
    ParticleSystem _particle;

    public override void Awake()
    {
        base.Awake();

        _particle = _transform.Find("particle").GetComponent<ParticleSystem>();
    }

    public override CObject SetPosition(Vector3 position, Transform transform)
    {
        _transform.parent = transform;
        _transform.localPosition = position;
        
        ObjectOn();

        return this;
    }

    public override void ObjectOn()
    {
        _gameobject.SetActive(true);

        StartCoroutine(ParticlePlay());
    }

    IEnumerator ParticlePlay()
    {

        _particle.Play();
        while(_particle.isPlaying)
        {
            
            yield return null;
        }
        
        
        ObjectOff();
    }

    public override void ObjectOff()
    {
        ObjectPool.Instance.ReturnObject(POOL_NAME.TOUCHBOOM, this);
    }
}

/*
 * Three pooled one-shot effects share one pattern and differ only in the child particle system,
 * the pool they return to and when the sound plays. SetPosition places the effect, ObjectOn
 * activates it and starts Wait, and Wait plays a random one of six fire sounds and the particles.
 * Once the particles finish, ObjectOff returns the object to its ObjectPool entry.
 */
using System.Collections;
using UnityEngine;

public class Big_CardDirEff_B : CObject 
{
    ParticleSystem _particle;
   
    public override void Awake()
    {
        base.Awake();
        // Looked up once by fixed child name; if that child is missing, the lookup throws.
        _particle = _transform.Find("CardDirectEffect_B").GetComponent<ParticleSystem>();
    }

    public override void SetPosition(Vector3 position)
    {
        // Parenting under the UI root with unit local scale gives the effect the UI root's world
        // scale.
        this._transform.parent = UnitySingleton<IngameUIController>.Instance._uiRootTr;
        this._transform.localScale = Vector3.one;
        this._transform.position = position;
        // Unity keeps the world position and scale when the parent is removed, so the effect keeps
        // the UI-sized placement without staying in the UI hierarchy.
        this._transform.parent = null;

        ObjectOn();
    }

    public override void ObjectOn()
    {
        _gameobject.SetActive(true);

        // Activation must come first, because Unity cannot start a coroutine on an inactive
        // object.
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        _particle.Play();
        // Picks one of six sounds starting at FIRE_1, so that clip and the next five must
        // be consecutive in SoundClip.
        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.FIRE_1 + Random.Range(0,6), 1);
        // Polls until the system has stopped and its particles are gone. A looping system would
        // keep the object out of the pool.
        while(_particle.isPlaying)
        {
            yield return null;
        }

        ObjectOff();
    }

    public override void ObjectOff()
    {
        // The pool name must match the one this object was taken from.
        UnitySingleton<ObjectPool>.Instance.ReturnObject(POOL_NAME.BIG_CARDDIREFF_B, this);
    }
}

public class Big_CardDirEff_G : CObject
{
    ParticleSystem _particle;
   
    public override void Awake()
    {
        base.Awake();
        _particle = _transform.Find("CardDirectEffect_G").GetComponent<ParticleSystem>();
    }

    public override void SetPosition(Vector3 position)
    {
        this._transform.parent = UnitySingleton<IngameUIController>.Instance._uiRootTr;
        this._transform.localScale = Vector3.one;
        this._transform.position = position;
        this._transform.parent = null;

        ObjectOn();
    }

    public override void ObjectOn()
    {
        _gameobject.SetActive(true);

        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        // This variant plays the sound before starting its particles.
        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.FIRE_1 + Random.Range(0,6),1);
        _particle.Play();
        while(_particle.isPlaying)
        {
            yield return null;
        }

        ObjectOff();
    }

    public override void ObjectOff()
    {
        // Returns to the green effect's pool.
        UnitySingleton<ObjectPool>.Instance.ReturnObject(POOL_NAME.BIG_CARDDIREFF_G, this);
    }
}

public class Big_CardDirEff_R : CObject 
{
    ParticleSystem _particle;

    public override void Awake()
    {
        base.Awake();
        _particle = _transform.Find("CardDirectEffect_R").GetComponent<ParticleSystem>();
    }

    public override void SetPosition(Vector3 position)
    {
        this._transform.parent = UnitySingleton<IngameUIController>.Instance._uiRootTr;
        this._transform.localScale = Vector3.one;
        this._transform.position = position;
        this._transform.parent = null;

        ObjectOn();
    }

    public override void ObjectOn()
    {
        // This variant plays the sound in ObjectOn, before activation.
        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.FIRE_1 + Random.Range(0, 6),1);
        _gameobject.SetActive(true); 
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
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
        // Returns to the red effect's pool.
        UnitySingleton<ObjectPool>.Instance.ReturnObject(POOL_NAME.BIG_CARDDIREFF_R, this);
    }
}

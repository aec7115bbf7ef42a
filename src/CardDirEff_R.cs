/*
 * Shows a pooled particle burst at a given world position, then sends itself back to the object
 * pool once playback finishes.
 */
using System.Collections;
using UnityEngine;

public class CardDirEff_R : CObject
{
    private ParticleSystem _particle;

    public override void Awake()
    {
        base.Awake();

        _particle = _transform.Find("CardDirectEffect_R").GetComponent<ParticleSystem>();
    }

    public override void SetPosition(Vector3 position)
    {
        // Scale is set while under the UI root, so the world scale left after unparenting matches
        // that root's scale.
        _transform.parent = UnitySingleton<IngameUIController>.Instance._uiRootTr;
        _transform.localScale = Vector3.one;
        _transform.position = position;
        _transform.parent = null;

        ObjectOn();
    }

    public override void ObjectOn()
    {
        _gameobject.SetActive(true);
        StartCoroutine(Wait());
    }

    /// <summary>
    /// Play starts the particle before the loop checks it, so the first check normally sees it
    /// playing rather than ending at once.
    /// </summary>
    private IEnumerator Wait()
    {
        _particle.Play();
        while (_particle.isPlaying)
        {
            yield return null;
        }

        ObjectOff();
    }

    public override void ObjectOff()
    {
        UnitySingleton<ObjectPool>.Instance.ReturnObject(POOL_NAME.CARDDIREFF_R, this);
    }
}

/*
 * A pooled effect that plays eight child animations together and returns itself to the pool once
 * the first one stops. SetPosition snaps it to the target's origin at unit scale, then reparents
 * it under the top panel; the parent setter keeps world placement. ObjectOn then starts the
 * waiting coroutine.
 */
using UnityEngine;
using System.Collections;

public class StarEffect : CObject
{
    Animation[] _ani;

    public override void Awake()
    {
        base.Awake();

        _ani = new Animation[8];

        for(int i = 0; i < _ani.Length; i++){
            // Children must be named "1" to "8". If one is missing, Find returns null and the
            // GetComponent call throws.
            _ani[i] = _transform.Find(string.Format("{0}", i + 1)).GetComponent<Animation>();
        }
    }
    
    public override CObject SetPosition(Transform transform)
    {
        _transform.parent = transform;
        _transform.localScale = Vector3.one;
        _transform.localPosition = Vector3.zero;
        _transform.parent = TopUI.Instance._topPanel.transform;
        
        ObjectOn();
        
        return this;
    }

    public override void ObjectOn()
    {
        _gameobject.SetActive(true);

        StartCoroutine(WaitProc());
    }

    IEnumerator WaitProc()
    {
        for(int i = 0; i < _ani.Length; i++){
            _ani[i].Play();
        }

        while(_ani[0].isPlaying){
            
            yield return null;
        }

        ObjectOff();
    }

    public override void ObjectOff()
    {
        _transform.parent = null;
        ObjectPool.Instance.ReturnObject(POOL_NAME.STAREFFECT, this);
    }
}

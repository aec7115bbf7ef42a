/*
 * Keeps one pool of reusable instances per POOL_NAME, each loaded from Resources at
 * Prefab/ObjectPool/<name>. PoolDataStruct is a struct, so each change to its counters is made on
 * the scratch copy _returnData and written back into the dictionary. Its Queue is a shared
 * reference, so enqueueing through the copy reaches the stored pool. GetObject creates a missing
 * pool on demand, dequeues an idle instance, or instantiates an extra one when the queue is empty.
 * ReturnObject deactivates an instance and queues it, and the ClearAll overloads destroy queued
 * instances.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// _wholeCount counts every instance made for the pool, and _currentCount counts those waiting in
/// the queue.
/// </summary>
public struct PoolDataStruct
{
    public GameObject _prefab;
    public int _wholeCount;
    public int _currentCount;
    public Queue<CObject> _queue;
    public POOL_NAME _poolName;

    public PoolDataStruct(GameObject prefab, int count, POOL_NAME name)
    {
        _prefab = prefab;
        _wholeCount = count;
        _currentCount = count;
        _queue = new Queue<CObject>();
        _poolName = name;
    }
}

public class ObjectPool : UnitySingleton<ObjectPool>
{
    private const string _path = "Prefab/ObjectPool/";

    /// <summary>
    /// Like _returnValue, _prefab and _poolObject, this is a scratch field reused inside each call
    /// and carries no meaning between calls.
    /// </summary>
    private PoolDataStruct _returnData;

    private CObject _returnValue;

    private GameObject _prefab;

    private GameObject _poolObject;

    private Dictionary<POOL_NAME, PoolDataStruct> _poolDictionary = new Dictionary<POOL_NAME, PoolDataStruct>();

    private StringBuilder _sb = new StringBuilder();

    #region Initialize

    protected override void Init()
    {

    }

    public void ObjectPoolInit()
    {
        ClearAll();
    }

    #endregion

    /// <summary>
    /// A second call for an existing pool is ignored. If the prefab fails to load, no entry is
    /// added, and the lookup that follows in GetObject then throws KeyNotFoundException.
    /// </summary>
    public void CreateObject(POOL_NAME poolName, int count)
    {
        if (_poolDictionary.ContainsKey(poolName))
            return;

        _sb.Length = 0;
        // For example, POOL_NAME.SHADOW loads "Prefab/ObjectPool/SHADOW".
        _prefab = Resources.Load<GameObject>(_sb.AppendFormat("{0}{1}", _path, poolName.ToString()).ToString());
        if (null == _prefab)
        {
            return;
        }

        _returnData = new PoolDataStruct(_prefab, count, poolName);

        for (int i = 0; i < count; i++)
        {
            _poolObject = (GameObject)GameObject.Instantiate(_prefab);
            _returnValue = _poolObject.GetComponent<CObject>();
            _returnData._queue.Enqueue(_returnValue);
        }

        _poolDictionary.Add(poolName, _returnData);
    }

    /// <summary>
    /// Returns to unknown pools are ignored. The _isReturn flag stops one instance from being
    /// queued twice, which would let two callers receive it.
    /// </summary>
    public void ReturnObject(POOL_NAME poolName, CObject obj)
    {
        if (_poolDictionary.ContainsKey(poolName))
        {
            _returnData = _poolDictionary[poolName];
            if (obj._isReturn)
                return;

            obj.SetIsReturn(true);
            _returnData._currentCount++;
            obj._gameobject.SetActive(false);
            _returnData._queue.Enqueue(obj);
            _poolDictionary[poolName] = _returnData;
        }
    }

    /// <summary>
    /// An instance made in the empty-queue branch is not queued until it comes back through
    /// ReturnObject. This method never calls SetActive; Shadow, for example, activates itself in
    /// ObjectOn.
    /// </summary>
    public CObject GetObject(POOL_NAME poolName)
    {
        if (!_poolDictionary.ContainsKey(poolName))
        {
            CreateObject(poolName, 1);
        }

        _returnData = _poolDictionary[poolName];
  
        if (_returnData._currentCount > 0)
        {
            _returnData._currentCount--;
            _returnValue = _returnData._queue.Dequeue();
            _poolDictionary[poolName] = _returnData;
        }
        else
        {
            _poolObject = (GameObject)GameObject.Instantiate(_returnData._prefab);
            _returnValue = _poolObject.GetComponent<CObject>();
            _returnData._wholeCount++;
            _poolDictionary[poolName] = _returnData;
        }
        _returnValue.SetIsReturn(false);
        return _returnValue;
    }

    /// <summary>
    /// Drops the pool entry and its queue but, unlike ClearAll, does not call Destroy on the queued
    /// instances.
    /// </summary>
    public void ReleaseObject(POOL_NAME poolName)
    {
        if (_poolDictionary.ContainsKey(poolName))
        {
            _returnData = _poolDictionary[poolName];
            _returnData._queue.Clear();
            _poolDictionary.Remove(poolName);
        }
    }

    /// <summary>
    /// Destroys only idle, queued instances; instances currently handed out stay in the scene.
    /// </summary>
    public void ClearAll()
    {
        var e = _poolDictionary.Values.GetEnumerator();
        while (e.MoveNext())
        {
            _returnData = e.Current;
            for (int i = _returnData._queue.Count - 1; i >= 0; i--)
            {
                Destroy(_returnData._queue.Dequeue()._gameobject);
            }
            _returnData._queue.Clear();
        }
        _poolDictionary.Clear();
    }

    /// <summary>
    /// Each ignored argument is cast to POOL_NAME, so any other type throws InvalidCastException.
    /// Pools to delete are collected first because removing entries while enumerating the
    /// dictionary would invalidate the enumerator.
    /// </summary>
    public void ClearAll(params object[] ignore)
    {
        List<POOL_NAME> list = new List<POOL_NAME>();
        List<POOL_NAME> delList = new List<POOL_NAME>();
        for (int i = 0; i < ignore.Length; i++)
        {
            list.Add((POOL_NAME)ignore[i]);
        }

        var e = _poolDictionary.Values.GetEnumerator();
        while(e.MoveNext())
        {
            _returnData = e.Current;
            bool isPass = false;
            for (int j = 0; j < list.Count; j++)
            {
                if(list[j].Equals(_returnData._poolName))
                {
                    isPass = true;
                    break;
                }
            }

            if(!isPass)
            {
                delList.Add(_returnData._poolName);
            }
        }

        for (int i = 0; i < delList.Count; i++)
        {
            for (int j = _poolDictionary[delList[i]]._queue.Count - 1; j >= 0; j--)
            {
                Destroy(_poolDictionary[delList[i]]._queue.Dequeue()._gameobject);
            }
            _poolDictionary[delList[i]]._queue.Clear();
            _poolDictionary.Remove(delList[i]);
        }
    }
}

/*
 * Base class for pooled scene objects. It caches its GameObject and Transform, hides itself in
 * Awake, and offers virtual setup hooks for subclasses to override. Each subclass must implement
 * ObjectOn and ObjectOff. The base hooks either do nothing or only set the position, and those
 * that return CObject return the object itself for chaining.
 */
using UnityEngine;

public abstract class CObject : MonoBehaviour {

    public GameObject _gameobject { get; private set; }
    public Transform _transform { get; private set; }
    /// <summary>
    /// In this class, _isReturn is set only through SetIsReturn, and _isActive is never set.
    /// </summary>
    public bool _isReturn { get; protected set; }
    public bool _isActive { get; protected set; }

    /// <summary>
    /// Overrides must call base.Awake first, since later code reads _transform. Objects start
    /// inactive until ObjectOn activates them.
    /// </summary>
    public virtual void Awake()
    {
        _gameobject = gameObject;
        _transform = transform;
        _gameobject.SetActive(false);
    }

    public void SetIsReturn(bool value)
    {
        _isReturn = value;
    }

    #region Setter

    /// <summary>
    /// Of these overloads, some return this unchanged and others copy only the world position. Any
    /// scale, index, cardNum, poolName, cardCount or depth argument is ignored here.
    /// </summary>
    public virtual CObject SetPosition(Vector3 position, Transform transform)
    {
        return this;
    }

    public virtual void SetPosition(Vector3 position)
    {
        return;
    }

    public virtual CObject SetPosition(Vector3 position, int index, int cardNum, POOL_NAME poolName)
    {
        _transform.position = position;
        return this;
    }

    public virtual CObject SetPosition(Transform transform)
    {
        _transform.position = transform.position;
        return this;
    }

    public virtual CObject SetPosition(Transform transform, Vector3 scale)
    {
        return this;
    }

    public virtual CObject SetPosition(Transform transform, int cardCount, int depth)
    {
        _transform.position = transform.position;
        return this;
    }

    public virtual void SetShadowDepth(int depth)
    {
    }

    public virtual CObject InitEventCard(Transform parent, Vector3 localPos, int id, int x, int y, int index)
    {
        return this;
    }

    public virtual CObject InitHintCard(CCard card, Vector3 startPos, Vector3 endPos, int depth)
    {
        return this;
    }

    public virtual void InitHintChildCard(CHintCard card, CCard child, Vector3 localPos, int depth)
    {

    }

    public virtual void InitFlyingPoint(Vector3 position, bool isLast)
    {
    }

    public virtual void SetEffectPosition(Vector3 position)
    {
    }

    public virtual void SetBuilding(Transform parent, float fillAmount)
    {
    }

    #endregion

    public virtual void SwitchActive(bool value)
    {
        _gameobject.SetActive(value);
    }

    /// <summary>
    /// Each subclass defines how it shows and releases itself; CHintCard's ObjectOff, for example,
    /// returns it to ObjectPool.
    /// </summary>
    public abstract void ObjectOn();

    public abstract void ObjectOff();

    public virtual void SetShuffleCard(Vector3 start, Vector3 end, string backSprName, System.Action<bool> action, int depth, bool isTopOnly = false)
    {
    }

    public virtual void SetComboCount(Transform transform, int comboCount)
    {

    }
}

/*
 * Keeps a stack of reusable components of type T so callers can take one with Pop and hand it back
 * with Push instead of creating new ones. Objects come from the caller's creator delegate and
 * wait, parented under a shared inactive container, until they are popped. The optional releaser
 * resets each object as it returns. When the stack is empty, Pop creates increaseCount more at
 * once before taking one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 範例
/// GameObjectPool<LotteryWinModel> pool = new GameObjectPool<LotteryWinModel>(() =>
///                {
///                    LotteryWinModel t = UnityEngine.Object.Instantiate(m_Prefab).GetComponent<LotteryWinModel>();
///                    return t;
///                },
///                (t) =>
///                {
///                    t.SetValue("");
///                });
/// </summary>
public class GameObjectPool<T> where T : MonoBehaviour
{
    public delegate T CreateDelegate();
    public delegate void ReleaseDelegate(T t);

    private CreateDelegate creator;
    private ReleaseDelegate releaser;
    private Stack<T> objects;
    private Transform transformPool;
    private int increaseCount = 10;

    public GameObjectPool(CreateDelegate creator, ReleaseDelegate releaser, int capacity = 10, int increaseCount = 5)
    {
        // Clamped to at least 1 so that a Pop on an empty stack always has something to take; with
        // 0, Allocate would add nothing and Stack.Pop would throw.
        this.increaseCount = Mathf.Max(1, increaseCount);
        this.creator = creator;
        this.releaser = releaser;

        objects = new Stack<T>(capacity);

        if (transformPool == null)
        {
            GameObject instance = GameObject.Find("GameObjectPool");
            if (instance == null)
            {
                instance = new GameObject("GameObjectPool");
            }

            transformPool = instance.transform;
            // Children of an inactive object are inactive in the hierarchy, so every idle object
            // parented here is hidden without touching its own active flag.
            instance.SetActive(false);
        }

        Allocate(capacity);
    }


	public int Count
	{
		get
		{ 
		    return this.objects.Count;
		}
	}

    void Allocate(int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            var obj = this.creator();
            obj.transform.parent = transformPool;
            objects.Push(obj);
        }
    }

    /// <summary>
    /// 拿一個物件
    /// </summary>
    public T Pop(Transform pop_parent = null)
    {
        if (objects.Count <= 0)
        {
            Allocate(increaseCount);
        }

        T t = objects.Pop();
        // Moving the object out from under the inactive container lets it show again if its own
        // active flag is set; a null parent puts it at the scene root.
        t.transform.parent = pop_parent;

        return t;
    }

    /// <summary>
    /// 放回一個物件
    /// </summary>
    public void Push(T obj)
    {
        if (releaser != null)
        {
            releaser(obj);
        }

        obj.transform.parent = transformPool;
        objects.Push(obj);
    }
}

/*
 * Gives each subclass T one lazily created shared instance: the first read of Instance, under a
 * lock, constructs T, calls its Init, and returns it to every later reader.
 */
using UnityEngine;

public abstract class ISingleton<T> where T : class, new()
{
    public abstract void Init();
    private static volatile T instance = null;
    private static readonly object padlock = new object();

    protected ISingleton()
    {

    }

    public static T Instance
    {
        get
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new T();
                    ((object)instance as ISingleton<T>).Init();
                }

                return instance;
            }
        }
    }
}

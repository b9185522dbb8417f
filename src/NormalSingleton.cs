/*
 * Lazily creates one shared T through its parameterless constructor, using double-checked locking
 * so only one thread constructs it.
 */
using UnityEngine;

public class NormalSingleton<T> where T:new()
{
    private static T instance;
    private static readonly object objlock = new object();
    public static T Instance
    {
        get
        {
            if(instance == null)
            {
                lock(objlock)
                {
                    if(instance == null)
                    {
                        instance = new T();
                    }
                }
            }
            return instance;
        }
    }
}

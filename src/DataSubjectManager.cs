using System;
using System.Collections.Generic;

/// <summary>
/// Data of the running game, a data subject of DataSubjectManager.
/// </summary>
public class DataGame
{
}

/// <summary>
/// Registry of data subjects (one shared object per type) and of the observers told when a
/// subject changes.
/// </summary>
public class DataSubjectManager : NormalSingleton<DataSubjectManager>
{
    private static readonly Dictionary<Type, object> s_dataDic = new Dictionary<Type, object>();
    private readonly Dictionary<object, Action<object, int>> m_observerDic = new Dictionary<object, Action<object, int>>();

    public static T GetData<T>() where T : new()
    {
        object data;
        if (!s_dataDic.TryGetValue(typeof(T), out data))
        {
            data = new T();
            s_dataDic[typeof(T)] = data;
        }
        return (T)data;
    }

    public void AddObserver(object data, Action<object, int> observer)
    {
        Action<object, int> observers;
        m_observerDic.TryGetValue(data, out observers);
        m_observerDic[data] = observers + observer;
    }

    public void RemoveObserver(object data, Action<object, int> observer)
    {
        Action<object, int> observers;
        if (m_observerDic.TryGetValue(data, out observers))
        {
            observers -= observer;
            if (observers == null)
            {
                m_observerDic.Remove(data);
            }
            else
            {
                m_observerDic[data] = observers;
            }
        }
    }

    /// <summary>
    /// Tells every observer of data that it changed; type says what changed.
    /// </summary>
    public void Notify(object data, int type)
    {
        Action<object, int> observers;
        if (data != null && m_observerDic.TryGetValue(data, out observers))
        {
            observers(data, type);
        }
    }
}

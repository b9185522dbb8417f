using UnityEngine;

/// <summary>
/// MonoBehaviour singleton kept across scenes: the existing object of T, else a new GameObject
/// carrying T.
/// </summary>
public class MagicSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                Object[] instances = FindObjectsOfType(typeof(T));
                if (instances.Length > 0)
                {
                    _instance = (T)instances[0];
                }
                else
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    _instance = go.AddComponent<T>();
                }
                DontDestroyOnLoad(_instance.transform.root.gameObject);
            }
            return _instance;
        }
    }
}

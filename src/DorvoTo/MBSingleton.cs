/*
 * Gives a MonoBehaviour subclass T one shared instance, reached through Instance. On first access
 * it uses an existing scene object of type T if one is found, or else creates a new GameObject
 * carrying T. Whether that object survives scene loads depends on two static flags, which a
 * subclass sets through the singletonType setter. After OnApplicationQuit runs, Instance returns
 * null.
 */
using UnityEngine;

namespace DorvoTo
{
    public class MBSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// Static fields of a generic class are separate for each closed type, so every T has its
        /// own lock, flags, quit state and instance.
        /// </summary>
        static object _lock = new object();
        static bool dontDestroyFindObjOnLoad = false;
        static bool dontDestroyNewObjOnLoad = true;
        static bool applicationIsQuitting = false;
        private static T _instance;
        /// <summary>
        /// Write-only switch over the two static flags. Since they are static, setting this from
        /// any one T object changes the behaviour for every later lookup of that T. An unlisted
        /// enum value leaves both flags as they were.
        /// </summary>
        protected SingletonType singletonType
        {
            set
            {
                switch (value)
                {
                    case SingletonType.GlobalInstance:
                        dontDestroyFindObjOnLoad = true;
                        dontDestroyNewObjOnLoad = true;
                        break;
                    case SingletonType.GlobalInstanceDataSpecify:
                        dontDestroyFindObjOnLoad = true;
                        dontDestroyNewObjOnLoad = false;
                        break;
                    case SingletonType.PerSceneInstance:
                        dontDestroyFindObjOnLoad = false;
                        dontDestroyNewObjOnLoad = false;
                        break;
                }
            }
        }


        public static T Instance
        {
            get
            {
                if (applicationIsQuitting)
                {
                    return null;
                }
                // This is double-checked locking. The outer test skips the lock once an instance
                // exists, and the inner test stops two threads that both passed the outer test
                // from each creating an object.
                if (null == _instance)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            var instances = FindObjectsOfType(typeof(T));
                            if (instances.Length >= 1)
                            {
                                _instance = (T)instances[0];
                                // When several objects of T are found, the first one is kept and
                                // returned at once, so the DontDestroyOnLoad step below is not
                                // applied to it.
                                if (instances.Length > 1)
                                {
                                    return _instance;
                                }
                            }
                            if (_instance == null)
                            {
                                GameObject singleton = new GameObject();

                                _instance = singleton.AddComponent<T>();
                                singleton.name = "(singleton) " + typeof(T).ToString();

                                // The flags are read after AddComponent, so a singletonType setter
                                // called in T's constructor already applies to this newly created
                                // object.
                                if (dontDestroyNewObjOnLoad)
                                {
                                    DontDestroyOnLoad(singleton);
                                }
                            }
                            else
                            {
                                if (dontDestroyFindObjOnLoad)
                                {
                                    // The root transform is passed because DontDestroyOnLoad only
                                    // keeps root objects across loads, and this carries the whole
                                    // hierarchy that holds the found object.
                                    DontDestroyOnLoad(_instance.transform.root);
                                }
                            }
                        }
                    }
                }
                return _instance;
            }
        }

        protected static bool ApplicationIsQuitting
        {
            get
            {
                return applicationIsQuitting;
            }
        }
        /// <summary>
        /// Unity calls this on each active T when the application quits. From then on Instance
        /// returns null instead of creating a new object during shutdown.
        /// </summary>
        public void OnApplicationQuit()
        {
            applicationIsQuitting = true;
        }
    }
}

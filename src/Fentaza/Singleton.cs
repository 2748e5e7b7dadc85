// One persistent instance of a MonoBehaviour: the one already in the scene, or a new object that survives scene loads.
using UnityEngine;

namespace Fentaza
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        private static readonly object _lock = new object();
        private static bool applicationIsQuitting = false;

        protected Singleton() { }

        public static T Instance
        {
            get
            {
                // After OnApplicationQuit, callers get null instead of a new object being created
                // while the app shuts down.
                if (applicationIsQuitting)
                {
                    return null;
                }

                lock (_lock)
                {
                    // Unity's == treats a destroyed component as null, so a destroyed instance is
                    // searched for or rebuilt.
                    if (_instance == null)
                    {
                        // An instance found in the scene is returned as it is. Only a newly
                        // created object is marked DontDestroyOnLoad here.
                        _instance = FindObjectOfType<T>();
                        if (_instance == null)
                        {
                            var singleton = new GameObject("(singleton) " + typeof(T).Name);
                            _instance = singleton.AddComponent<T>();
                            DontDestroyOnLoad(singleton);
                        }
                    }
                    return _instance;
                }
            }
        }

        protected virtual void OnApplicationQuit()
        {
            applicationIsQuitting = true;
        }

        protected virtual void OnDestroy()
        {
            // Only the registered instance clears the field, so destroying a duplicate copy keeps
            // the live one.
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}

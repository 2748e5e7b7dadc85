// Finds the one instance of a MonoBehaviour in the loaded scenes, creating it on a new persistent object when asked to.
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    public static class UnitySingleton<T> where T : MonoBehaviour
    {
        static T _instance;

        public static T GetSingleton(bool throwErrorIfNotFound, bool autoCreate)
        {
            if (_instance != null)
                return _instance;

            _instance = Object.FindObjectOfType<T>();
            if (_instance == null && autoCreate)
            {
                var go = new GameObject(typeof(T).Name);
                Object.DontDestroyOnLoad(go);
                _instance = go.AddComponent<T>();
            }
            if (_instance == null && throwErrorIfNotFound)
                Debug.LogError("No instance of " + typeof(T).Name + " found");
            return _instance;
        }
    }
}

// The debug overlay for analytics: one persistent object, created on demand and shown or hidden by the cheat menu.
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    public class CanvasAnalytics : MonoBehaviour
    {
        public static CanvasAnalytics Instance { get; private set; }

        public static CanvasAnalytics Create()
        {
            if (Instance == null)
            {
                var go = new GameObject("CanvasAnalytics");
                DontDestroyOnLoad(go);
                Instance = go.AddComponent<CanvasAnalytics>();
            }
            return Instance;
        }

        void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }
    }
}

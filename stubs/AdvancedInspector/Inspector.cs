// Stand-in for the Unity editor's inspector as AdvancedInspector draws it: the buttons of [Inspect] methods. Invoke presses
// one: the named [Inspect] method (no parameters) of a component of the object at a hierarchy path, or of the
// ScriptableObject at a Resources path. The player's 'inspect PATH METHOD' command calls it.
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace AdvancedInspector
{
    public static class Inspector
    {
        public static string Invoke(string target, string methodName)
        {
            var go = EngineHost.Find(target);
            object[] candidates = go != null ? go.GetComponents<MonoBehaviour>() : new object[] { Resources.Load<ScriptableObject>(target) };
            foreach (var candidate in candidates.Where(c => c != null))
            {
                var method = candidate.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
                if (method == null || method.GetCustomAttribute<InspectAttribute>() == null) continue;
                method.Invoke(candidate, null);
                return "ran " + candidate.GetType().Name + "." + methodName;
            }
            return "no [Inspect] method " + methodName + " at " + target;
        }
    }
}

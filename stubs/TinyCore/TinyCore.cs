// Stand-in for TinyCore: the game only imports its namespaces (TinyCore.UnityEditor, .Unity.Tween, .Unity.Easing); each holds one small piece.
using System;
using System.Collections;
using UnityEngine;

namespace TinyCore.UnityEditor
{
    // Shows a field in the inspector without letting it be edited (no editor here: kept as data).
    [AttributeUsage(AttributeTargets.Field)]
    public class ShowOnlyAttribute : PropertyAttribute { }
}

namespace TinyCore.Unity.Easing
{
    public static class EaseFunctions
    {
        public static float Linear(float t) => t;
        public static float QuadIn(float t) => t * t;
        public static float QuadOut(float t) => 1f - (1f - t) * (1f - t);
    }
}

namespace TinyCore.Unity.Tween
{
    public static class ValueTween
    {
        // A coroutine that moves a value from 'from' to 'to' over 'duration' seconds of game time.
        public static IEnumerator Run(float from, float to, float duration, Func<float, float> ease, Action<float> setter)
        {
            for (float time = 0f; time < duration; time += Time.deltaTime)
            {
                setter(Mathf.LerpUnclamped(from, to, ease(time / duration)));
                yield return null;
            }
            setter(to);
        }
    }
}

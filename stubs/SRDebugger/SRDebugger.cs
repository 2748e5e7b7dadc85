// Stand-in for SRDebugger / SRF: the debugger's start-up call and SRF's GetChildren (no in-game panel).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SRDebug
{
    public static bool IsInitialized { get; private set; }
    public static void Init() => IsInitialized = true;
}

namespace SRF
{
    public static class SRFTransformExtensions
    {
        public static IEnumerable<Transform> GetChildren(this Transform t)
        {
            var children = new Transform[t.childCount];
            for (int i = 0; i < children.Length; i++) children[i] = t.GetChild(i);
            return children;
        }
    }
}

namespace SRF.Service
{
    // Marks a class as the implementation of a debugger service (the game only imports the namespace).
}

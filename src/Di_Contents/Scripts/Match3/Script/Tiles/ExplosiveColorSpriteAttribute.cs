// Marks a list of ExplosiveColorPair so the inspector draws it as a colour -> sprite table (no effect at run time).
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class ExplosiveColorSpriteAttribute : PropertyAttribute
{
}

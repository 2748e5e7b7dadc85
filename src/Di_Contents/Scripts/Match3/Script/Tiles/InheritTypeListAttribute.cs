// Inspector hint on a string field: it names a class derived from BaseType (the editor lists them).
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class InheritTypeListAttribute : PropertyAttribute
{
    public readonly Type BaseType;

    public InheritTypeListAttribute(Type baseType)
    {
        BaseType = baseType;
    }
}

// Stand-in for AdvancedInspector: the inspector attributes the game puts on its fields (kept as data, no editor) and UDictionary.
using System;
using System.Collections.Generic;

namespace AdvancedInspector
{
    public enum HelpType { None, Info, Warning, Error }
    public enum TextFieldType { Standard, Password, Area, File, Folder, Tag }

    // Base of the attributes that choose a field's editor (the game derives its own).
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public abstract class FieldAttribute : Attribute { }

    // An object whose data changes raise OnDataChanged (the inspector refreshes on it).
    public delegate void GenericEventHandler();
    public interface IDataChanged
    {
        event GenericEventHandler OnDataChanged;
    }

    // Marks an attribute that applies to each item of a list rather than to the list.
    public interface IListAttribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectAttribute : Attribute
    {
        public int Priority { get; set; }
        public string MethodName { get; set; }
        public InspectAttribute() { }
        public InspectAttribute(int priority) { Priority = priority; }
        public InspectAttribute(string methodName) { MethodName = methodName; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class GroupAttribute : Attribute
    {
        public string Name { get; set; }
        public GroupAttribute(string name) { Name = name; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DescriptorAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)] public class ReadOnlyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class DontAllowSceneObjectAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class ExpandableAttribute : Attribute
    {
        public bool Expandable { get; set; }
        public ExpandableAttribute(bool expandable = true) { Expandable = expandable; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class RangeValueAttribute : Attribute
    {
        public float Min { get; set; }
        public float Max { get; set; }
        public RangeValueAttribute(float min, float max) { Min = min; Max = max; }
    }

    // Names a method that returns the allowed values.
    [AttributeUsage(AttributeTargets.All)]
    public class RestrictAttribute : Attribute
    {
        public string MethodName { get; set; }
        public RestrictAttribute(string methodName) { MethodName = methodName; }
    }

    // Names a method that returns a HelpItem shown under the field.
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HelpAttribute : Attribute
    {
        public string MethodName { get; set; }
        public HelpAttribute(string methodName) { MethodName = methodName; }
    }

    public class HelpItem
    {
        public HelpType Type { get; }
        public string Message { get; }
        public HelpItem(HelpType type, string message) { Type = type; Message = message; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class TextFieldAttribute : FieldAttribute
    {
        public TextFieldType Type { get; set; }
        public TextFieldAttribute(TextFieldType type = TextFieldType.Standard) { Type = type; }
    }

    // A dictionary that the engine can serialize (the game subclasses it per key/value pair).
    [Serializable]
    public class UDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>
        /// Unity does not serialize Dictionary types, so entries here are not saved with the
        /// object, unlike the library's UDictionary, which stores them.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)this).Remove(item);
    }
}

// Stand-in for CodeBureau's StringEnum: a string value on each enum member, looked up both ways.
using System;
using System.Reflection;

namespace CodeBureau
{
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public string Value { get; }
        public StringValueAttribute(string value) { Value = value; }
    }

    public static class StringEnum
    {
        // The member's [StringValue], or null when it has none.
        public static string GetStringValue(Enum value)
            => value.GetType().GetField(value.ToString())?.GetCustomAttribute<StringValueAttribute>()?.Value;

        // The member whose [StringValue] is the given string, or null when none is.
        public static object Parse(Type type, string stringValue, bool ignoreCase = false)
        {
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var attr = field.GetCustomAttribute<StringValueAttribute>();
                if (attr != null && string.Equals(attr.Value, stringValue, comparison)) return field.GetValue(null);
            }
            return null;
        }

    }
}

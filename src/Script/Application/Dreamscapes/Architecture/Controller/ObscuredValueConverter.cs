// JSON converter for the anti-cheat obscured values: written as their plain value, read back into obscured form.
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

namespace Fentaza.Dreamscapes
{
    public class ObscuredValueConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Nullable wrappers such as ObscuredInt? are unwrapped first, so the five obscured
            // types match whether the target is nullable or not.
            var type = Nullable.GetUnderlyingType(objectType) ?? objectType;
            return type == typeof(ObscuredInt) || type == typeof(ObscuredFloat) || type == typeof(ObscuredDouble)
                || type == typeof(ObscuredBool) || type == typeof(ObscuredString);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Each obscured value is cast to its plain value before writing, so the JSON holds
            // ordinary numbers, booleans or strings; a value that matches none of the four checks
            // falls through to the ObscuredString cast.
            if (value == null) { writer.WriteNull(); return; }
            if (value is ObscuredInt) { writer.WriteValue((int)(ObscuredInt)value); return; }
            if (value is ObscuredFloat) { writer.WriteValue((float)(ObscuredFloat)value); return; }
            if (value is ObscuredDouble) { writer.WriteValue((double)(ObscuredDouble)value); return; }
            if (value is ObscuredBool) { writer.WriteValue((bool)(ObscuredBool)value); return; }
            writer.WriteValue((string)(ObscuredString)value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var type = Nullable.GetUnderlyingType(objectType) ?? objectType;
            // On a JSON null, ObscuredString and nullable targets get null, and any other target
            // gets a fresh default instance of its type.
            if (reader.TokenType == JsonToken.Null)
                return type == typeof(ObscuredString) || type != objectType ? null : Activator.CreateInstance(type);
            // Convert lets a token of another kind be read: an integer token 3 read into an
            // ObscuredFloat becomes 3f, while an integer outside the int range makes
            // Convert.ToInt32 throw an OverflowException.
            if (type == typeof(ObscuredInt)) return (ObscuredInt)Convert.ToInt32(reader.Value);
            if (type == typeof(ObscuredFloat)) return (ObscuredFloat)Convert.ToSingle(reader.Value);
            if (type == typeof(ObscuredDouble)) return (ObscuredDouble)Convert.ToDouble(reader.Value);
            if (type == typeof(ObscuredBool)) return (ObscuredBool)Convert.ToBoolean(reader.Value);
            // The invariant culture keeps the text the same on every device locale, so a float
            // token 1.5 read into an ObscuredString becomes "1.5".
            return (ObscuredString)Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

// Stand-in for CodeStage AntiCheat (CodeStage.AntiCheat.ObscuredTypes): values kept XOR-encrypted in memory, used as plain values.
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    // What every obscured type exposes for serializers: its plain value.
    public interface IObscuredValue { object Value { get; } }

    static class ObscuredKey
    {
        static readonly System.Random random = new System.Random();
        public static int Nextint() { lock (random) return random.Next(1, int.MaxValue); }
        public static long Nextlong() { lock (random) return random.NextInt64(1, long.MaxValue); }
    }

    [Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IFormattable, IObscuredValue
    {
        /// <summary>
        /// Only the XOR pair is kept, with no fake plain copy, so unlike CodeStage's types nothing
        /// here lets ObscuredCheatingDetector notice a changed value; the same holds for the other
        /// types below.
        /// </summary>
        [SerializeField] int hiddenValue;
        [SerializeField] int currentCryptoKey;

        public ObscuredInt(int value) { currentCryptoKey = ObscuredKey.Nextint(); hiddenValue = Encrypt(value, currentCryptoKey); }

        static int Encrypt(int value, int key) => value ^ key;
        public int GetDecrypted() => hiddenValue ^ currentCryptoKey;
        object IObscuredValue.Value => GetDecrypted();

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt value) => value.GetDecrypted();

        public bool Equals(ObscuredInt other) => GetDecrypted().Equals(other.GetDecrypted());
        public override bool Equals(object obj) => obj is ObscuredInt o ? Equals(o) : obj is int v && GetDecrypted().Equals(v);
        public override int GetHashCode() => GetDecrypted().GetHashCode();
        public int CompareTo(ObscuredInt other) => GetDecrypted().CompareTo(other.GetDecrypted());
        public override string ToString() => GetDecrypted().ToString();
        public string ToString(string format, IFormatProvider provider) => GetDecrypted().ToString(format, provider);
    }

    [Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IFormattable, IObscuredValue
    {
        [SerializeField] int hiddenValue;
        [SerializeField] int currentCryptoKey;

        public ObscuredFloat(float value) { currentCryptoKey = ObscuredKey.Nextint(); hiddenValue = Encrypt(value, currentCryptoKey); }

        static int Encrypt(float value, int key) => BitConverter.SingleToInt32Bits(value) ^ key;
        public float GetDecrypted() => BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey);
        object IObscuredValue.Value => GetDecrypted();

        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);
        public static implicit operator float(ObscuredFloat value) => value.GetDecrypted();

        public bool Equals(ObscuredFloat other) => GetDecrypted().Equals(other.GetDecrypted());
        public override bool Equals(object obj) => obj is ObscuredFloat o ? Equals(o) : obj is float v && GetDecrypted().Equals(v);
        public override int GetHashCode() => GetDecrypted().GetHashCode();
        public int CompareTo(ObscuredFloat other) => GetDecrypted().CompareTo(other.GetDecrypted());
        public override string ToString() => GetDecrypted().ToString();
        public string ToString(string format, IFormatProvider provider) => GetDecrypted().ToString(format, provider);
    }

    [Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredDouble : IEquatable<ObscuredDouble>, IComparable<ObscuredDouble>, IFormattable, IObscuredValue
    {
        [SerializeField] long hiddenValue;
        [SerializeField] long currentCryptoKey;

        public ObscuredDouble(double value) { currentCryptoKey = ObscuredKey.Nextlong(); hiddenValue = Encrypt(value, currentCryptoKey); }

        static long Encrypt(double value, long key) => BitConverter.DoubleToInt64Bits(value) ^ key;
        public double GetDecrypted() => BitConverter.Int64BitsToDouble(hiddenValue ^ currentCryptoKey);
        object IObscuredValue.Value => GetDecrypted();

        public static implicit operator ObscuredDouble(double value) => new ObscuredDouble(value);
        public static implicit operator double(ObscuredDouble value) => value.GetDecrypted();

        public bool Equals(ObscuredDouble other) => GetDecrypted().Equals(other.GetDecrypted());
        public override bool Equals(object obj) => obj is ObscuredDouble o ? Equals(o) : obj is double v && GetDecrypted().Equals(v);
        public override int GetHashCode() => GetDecrypted().GetHashCode();
        public int CompareTo(ObscuredDouble other) => GetDecrypted().CompareTo(other.GetDecrypted());
        public override string ToString() => GetDecrypted().ToString();
        public string ToString(string format, IFormatProvider provider) => GetDecrypted().ToString(format, provider);
    }

    [Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredBool : IEquatable<ObscuredBool>, IObscuredValue
    {
        [SerializeField] int hiddenValue;
        [SerializeField] int currentCryptoKey;

        public ObscuredBool(bool value) { currentCryptoKey = ObscuredKey.Nextint(); hiddenValue = (value ? 1 : 0) ^ currentCryptoKey; }
        public bool GetDecrypted() => (hiddenValue ^ currentCryptoKey) == 1;
        object IObscuredValue.Value => GetDecrypted();

        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
        public static implicit operator bool(ObscuredBool value) => value.GetDecrypted();
        public bool Equals(ObscuredBool other) => GetDecrypted() == other.GetDecrypted();
        public override bool Equals(object obj) => obj is ObscuredBool o ? Equals(o) : obj is bool v && GetDecrypted() == v;
        public override int GetHashCode() => GetDecrypted().GetHashCode();
        public override string ToString() => GetDecrypted().ToString();
    }

    // A class like the original: null stays null; the characters are kept XOR-encrypted.
    [Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
    public sealed class ObscuredString : IEquatable<ObscuredString>, IComparable<ObscuredString>, IObscuredValue
    {
        [SerializeField] char[] hiddenChars;
        [SerializeField] int currentCryptoKey;

        public ObscuredString() : this(string.Empty) { }
        public ObscuredString(string value) { currentCryptoKey = ObscuredKey.Nextint(); hiddenChars = Crypt(value, currentCryptoKey); }

        static char[] Crypt(string value, int key)
        {
            var chars = value.ToCharArray();
            for (int i = 0; i < chars.Length; i++) chars[i] = (char)(chars[i] ^ (char)(key >> (i % 3 * 8)));
            return chars;
        }
        public string GetDecrypted() => hiddenChars == null ? string.Empty : new string(Crypt(new string(hiddenChars), currentCryptoKey));
        object IObscuredValue.Value => GetDecrypted();

        public static implicit operator ObscuredString(string value) => value == null ? null : new ObscuredString(value);
        public static implicit operator string(ObscuredString value) => value?.GetDecrypted();
        public static bool operator ==(ObscuredString a, ObscuredString b) => ReferenceEquals(a, b) || (a is object && b is object && a.GetDecrypted() == b.GetDecrypted());
        public static bool operator !=(ObscuredString a, ObscuredString b) => !(a == b);
        public bool Equals(ObscuredString other) => other is object && GetDecrypted() == other.GetDecrypted();
        public override bool Equals(object obj) => obj is ObscuredString o ? Equals(o) : obj is string s && GetDecrypted() == s;
        public override int GetHashCode() => GetDecrypted().GetHashCode();
        public int CompareTo(ObscuredString other) => string.CompareOrdinal(GetDecrypted(), other?.GetDecrypted());
        public override string ToString() => GetDecrypted();
    }

    // Writes and reads every obscured type as its plain JSON value.
    public class ObscuredJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => typeof(IObscuredValue).IsAssignableFrom(Nullable.GetUnderlyingType(objectType) ?? objectType);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            => serializer.Serialize(writer, value == null ? null : ((IObscuredValue)value).Value);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var type = Nullable.GetUnderlyingType(objectType) ?? objectType;
            if (reader.TokenType == JsonToken.Null) return type == typeof(ObscuredString) || type != objectType ? null : Activator.CreateInstance(type);
            if (type == typeof(ObscuredInt)) return (ObscuredInt)serializer.Deserialize<int>(reader);
            if (type == typeof(ObscuredFloat)) return (ObscuredFloat)serializer.Deserialize<float>(reader);
            if (type == typeof(ObscuredDouble)) return (ObscuredDouble)serializer.Deserialize<double>(reader);
            if (type == typeof(ObscuredBool)) return (ObscuredBool)serializer.Deserialize<bool>(reader);
            return (ObscuredString)serializer.Deserialize<string>(reader);
        }
    }
}

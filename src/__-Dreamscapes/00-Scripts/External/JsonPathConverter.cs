/*
 * Deserializes an object by reading each writable property from the JSON path named in its
 * JsonProperty attribute, so nested JSON values can fill flat properties; writing is not
 * supported.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

public class JsonPathConverter : JsonConverter
{
	public override bool CanWrite
	{
		get { return false; }
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		var jsonObject = JObject.Load(reader);
		var target = Activator.CreateInstance(objectType);

		foreach (var prop in objectType.GetProperties()
									.Where(p => p.CanRead && p.CanWrite))
		{
			// Every public property that can be read and written needs a JsonProperty attribute,
			// or the whole read throws.
			var att = prop.GetCustomAttributes(true)
						.OfType<JsonPropertyAttribute>()
						.FirstOrDefault();

			if (att == null)
			{
				throw new JsonReaderException("JsonPropertyAttribute is mandatory when using JsonPathConverter");
			}

			var jsonPath = att.PropertyName;
			var token = jsonObject.SelectToken(jsonPath);

			// A missing or null token leaves the property at whatever the default constructor set.
			if (token != null && token.Type != JTokenType.Null)
			{
				object value;
				var attrib = prop.GetCustomAttributes(true)
						.OfType<JsonConverterAttribute>()
						.FirstOrDefault();

				if (attrib == null)
				{
					// CanConvert accepts every type, so the serializer's converters are cleared
					// first; otherwise this converter would be applied again to the property's own
					// type.
					serializer.Converters.Clear();
					value = token.ToObject(prop.PropertyType, serializer);
				}
				else
				{
					// A property's own JsonConverter attribute is honoured by deserializing the
					// token's text separately with a new instance of that converter.
					value = JsonConvert.DeserializeObject(token.ToString(), prop.PropertyType, (JsonConverter)Activator.CreateInstance(attrib.ConverterType));
				}

				prop.SetValue(target, value, null);
			}
		}

		return target;
	}

	public override bool CanConvert(Type objectType)
	{
		return true;
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		throw new NotSupportedException();
	}
}

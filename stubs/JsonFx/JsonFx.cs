// Stand-in for JsonFx 1.x (JsonFx.Json: JsonReader, JsonWriter, JsonNameAttribute), over System.Text.Json.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json
{
	/// <summary>
	/// System.Text.Json never reads this attribute, so unlike JsonFx, a member marked with it is
	/// written and read under its own name.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class JsonNameAttribute : Attribute
	{
		public string Name { get; private set; }

		public JsonNameAttribute(string jsonName) { Name = jsonName; }
	}

	public class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return JsonSerializer.Deserialize<T>(value, JsonWriter.Options);
		}
	}

	public class JsonWriter
	{
		internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions {
			IncludeFields = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			Converters = { new PlainObjectConverter() },
		};

		public static string Serialize(object value)
		{
			return value == null ? "null" : JsonSerializer.Serialize(value, value.GetType(), Options);
		}
	}

	// An untyped value reads as Dictionary<string,object>, object[], int/long/double, string, bool or null.
	class PlainObjectConverter : JsonConverter<object>
	{
		public override object Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o)
		{
			switch (r.TokenType) {
			case JsonTokenType.StartObject:
				var d = new Dictionary<string, object>();
				while (r.Read() && r.TokenType != JsonTokenType.EndObject) {
					var key = r.GetString();
					r.Read();
					d[key] = Read(ref r, t, o);
				}
				return d;
			case JsonTokenType.StartArray:
				var l = new List<object>();
				while (r.Read() && r.TokenType != JsonTokenType.EndArray) l.Add(Read(ref r, t, o));
				return l.ToArray();
			case JsonTokenType.String: return r.GetString();
			case JsonTokenType.True: return true;
			case JsonTokenType.False: return false;
			case JsonTokenType.Number:
				int i; long n;
				if (r.TryGetInt32(out i)) return i;
				if (r.TryGetInt64(out n)) return n;
				return r.GetDouble();
			default: return null;
			}
		}

		public override void Write(Utf8JsonWriter w, object value, JsonSerializerOptions o)
		{
			JsonSerializer.Serialize(w, value, value.GetType(), o);
		}
	}
}

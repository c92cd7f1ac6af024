// Stand-in for LitJson (JsonMapper, JsonException) over System.Text.Json, with LitJson's mapping rules:
// public fields and settable properties matched by exact name, unknown keys skipped, a JSON value must already
// have the member's kind (no string <-> number conversion; an integer fits any number type, a real only
// double/float/decimal), arrays into T[] / List<T>, objects into classes or Dictionary<string, T>,
// null only into reference or nullable types. ToJson writes public properties, then public fields.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace LitJson
{
	public class JsonException : Exception
	{
		public JsonException(string message) : base(message) { }
		public JsonException(string message, Exception inner) : base(message, inner) { }
	}

	public static class JsonMapper
	{
		public static T ToObject<T>(string json)
		{
			if (string.IsNullOrWhiteSpace(json)) return default(T);
			JsonDocument doc;
			try { doc = JsonDocument.Parse(json); }
			catch (System.Text.Json.JsonException e) { throw new JsonException("Invalid JSON: " + e.Message, e); }
			using (doc) return (T)Read(typeof(T), doc.RootElement);
		}

		static JsonException CantAssign(JsonElement e, Type t)
		{
			return new JsonException(string.Format("Can't assign value '{0}' (type {1}) to type {2}", e.GetRawText(), e.ValueKind, t));
		}

		static object Read(Type t, JsonElement e)
		{
			Type u = Nullable.GetUnderlyingType(t) ?? t;
			switch (e.ValueKind)
			{
				case JsonValueKind.Null:
					if (!t.IsValueType || u != t) return null;
					throw new JsonException("Can't assign null to an instance of type " + t);
				case JsonValueKind.String:
					if (u == typeof(string) || u == typeof(object)) return e.GetString();
					throw CantAssign(e, t);
				case JsonValueKind.True:
				case JsonValueKind.False:
					if (u == typeof(bool) || u == typeof(object)) return e.GetBoolean();
					throw CantAssign(e, t);
				case JsonValueKind.Number:
					return ReadNumber(u, e);
				case JsonValueKind.Array:
					return ReadArray(t, e);
				default:
					return ReadObject(t, e);
			}
		}

		static object ReadNumber(Type u, JsonElement e)
		{
			string raw = e.GetRawText();
			if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0)
			{
				if (u == typeof(double) || u == typeof(object)) return e.GetDouble();
				if (u == typeof(float)) return (float)e.GetDouble();
				if (u == typeof(decimal)) return e.GetDecimal();
				throw CantAssign(e, u);
			}
			int i;
			long l;
			object n = e.TryGetInt32(out i) ? (object)i : e.TryGetInt64(out l) ? (object)l : (object)e.GetUInt64();
			if (u == typeof(object) || u == n.GetType()) return n;
			if (u.IsEnum && n is int) return Enum.ToObject(u, i);
			if (n is int && (u == typeof(long) || u == typeof(short) || u == typeof(ushort) || u == typeof(byte) || u == typeof(sbyte)
				|| u == typeof(uint) || u == typeof(ulong) || u == typeof(float) || u == typeof(double) || u == typeof(decimal)))
				return Convert.ChangeType(n, u);
			if (n is long && (u == typeof(ulong) || u == typeof(double) || u == typeof(float) || u == typeof(decimal)))
				return Convert.ChangeType(n, u);
			throw CantAssign(e, u);
		}

		static object ReadArray(Type t, JsonElement e)
		{
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				Array a = Array.CreateInstance(et, e.GetArrayLength());
				int i = 0;
				foreach (JsonElement x in e.EnumerateArray()) a.SetValue(Read(et, x), i++);
				return a;
			}
			if (typeof(IList).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
			{
				Type et = t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement x in e.EnumerateArray()) list.Add(Read(et, x));
				return list;
			}
			throw new JsonException("Type " + t + " can't act as an array");
		}

		static object ReadObject(Type t, JsonElement e)
		{
			if (typeof(IDictionary).IsAssignableFrom(t))
			{
				Type vt = t.IsGenericType ? t.GetGenericArguments()[1] : typeof(object);
				IDictionary d = (IDictionary)Activator.CreateInstance(t);
				foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Read(vt, p.Value);
				return d;
			}
			if (t.IsPrimitive || t == typeof(string) || t.IsArray || t == typeof(object))
				throw new JsonException("Type " + t + " can't act as an object");
			object inst = Activator.CreateInstance(t);
			foreach (JsonProperty p in e.EnumerateObject())
			{
				FieldInfo f = t.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
				if (f != null) { f.SetValue(inst, Read(f.FieldType, p.Value)); continue; }
				PropertyInfo pi = t.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
				if (pi != null && pi.CanWrite && pi.GetIndexParameters().Length == 0) pi.SetValue(inst, Read(pi.PropertyType, p.Value));
			}
			return inst;
		}

		public static string ToJson(object obj)
		{
			MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms)) Write(w, obj);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		static void Write(Utf8JsonWriter w, object o)
		{
			if (o == null) { w.WriteNullValue(); return; }
			if (o is string || o is char) { w.WriteStringValue(o.ToString()); return; }
			if (o is bool) { w.WriteBooleanValue((bool)o); return; }
			if (o is Enum) o = Convert.ChangeType(o, Enum.GetUnderlyingType(o.GetType()));
			// A whole double such as 5.0 comes out here as 5, while LitJson's writer adds ".0" and
			// writes 5.0. ReadNumber in this stub still reads 5 back into a double field.
			if (o is double || o is float) { w.WriteNumberValue(Convert.ToDouble(o)); return; }
			if (o is decimal) { w.WriteNumberValue((decimal)o); return; }
			if (o is ulong) { w.WriteNumberValue((ulong)o); return; }
			if (o.GetType().IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(o)); return; }
			if (o is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry kv in (IDictionary)o) { w.WritePropertyName(kv.Key.ToString()); Write(w, kv.Value); }
				w.WriteEndObject();
				return;
			}
			if (o is IList)
			{
				w.WriteStartArray();
				foreach (object x in (IList)o) Write(w, x);
				w.WriteEndArray();
				return;
			}
			w.WriteStartObject();
			Type t = o.GetType();
			foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				if (p.CanRead && p.GetIndexParameters().Length == 0) { w.WritePropertyName(p.Name); Write(w, p.GetValue(o)); }
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				w.WritePropertyName(f.Name);
				Write(w, f.GetValue(o));
			}
			w.WriteEndObject();
		}
	}
}

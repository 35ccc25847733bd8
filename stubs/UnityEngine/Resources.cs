// Stand-in for UnityEngine.Resources, TextAsset and JsonUtility (Unity engine), headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	// Assets the host registers (prefab templates), else the text files shipped in <program>/Resources.
	public static partial class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static void Register(string path, Object asset) { assets[path] = asset; }
		internal static void Reset() { assets.Clear(); }

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
		public static Object Load(string path)
		{
			if (assets.TryGetValue(path, out Object asset)) return asset;
			// Only .json, .txt and .xml files are looked for, while Unity also loads other text
			// asset types such as .csv or .bytes.
			foreach (string ext in new[] { ".json", ".txt", ".xml" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(file)) return assets[path] = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
		public override string ToString() { return text; }
	}

	// Public fields and [SerializeField] private ones; primitives, strings, enums (as numbers), [Serializable]
	// classes and structs, arrays and List<T> of those. Properties, dictionaries and [NonSerialized] fields are left out.
	public static class JsonUtility
	{
		/// <summary>
		/// Output is always compact; this stub lacks Unity's ToJson(obj, prettyPrint) overload.
		/// </summary>
		public static string ToJson(object obj)
		{
			if (obj == null) return "";
			var ms = new MemoryStream();
			var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (var w = new Utf8JsonWriter(ms, options)) WriteObject(w, obj, obj.GetType(), 0);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default;
			object obj = New(typeof(T));
			using (JsonDocument doc = JsonDocument.Parse(json)) ReadFields(doc.RootElement, obj);
			return (T)obj;
		}

		static object New(Type t)
		{
			return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			var chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
			foreach (Type t in chain)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType))
						yield return f;
		}

		static Type Element(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}
		static bool Plain(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string); }
		static bool Composite(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsPrimitive && !typeof(Delegate).IsAssignableFrom(t)
				&& !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		}
		static bool Supported(Type t)
		{
			Type e = Element(t);
			if (e != null) return Element(e) == null && (Plain(e) || Composite(e));
			return Plain(t) || Composite(t);
		}

		static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
		{
			w.WriteStartObject();
			foreach (FieldInfo f in Fields(type))
			{
				w.WritePropertyName(f.Name);
				WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
			}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
		{
			Type e = Element(t);
			if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
			else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
			else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
			else if (t == typeof(float)) w.WriteNumberValue((float)v);
			else if (t == typeof(double)) w.WriteNumberValue((double)v);
			else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
			else if (t == typeof(char)) w.WriteNumberValue((char)v);
			else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
			else if (e != null)
			{
				w.WriteStartArray();
				if (v != null) foreach (object item in (IList)v) WriteValue(w, item, e, depth);
				w.WriteEndArray();
			}
			else if (depth > 10) w.WriteNullValue(); // Unity stops nesting at depth 10
			else WriteObject(w, v ?? New(t), t, depth); // a null class is written as a default one
		}

		static void ReadFields(JsonElement json, object obj)
		{
			if (json.ValueKind != JsonValueKind.Object) return;
			foreach (FieldInfo f in Fields(obj.GetType()))
				if (json.TryGetProperty(f.Name, out JsonElement p))
					try { f.SetValue(obj, Read(p, f.FieldType)); }
					catch (Exception) { } // a value of the wrong kind leaves the field as it was
		}

		static object Read(JsonElement j, Type t)
		{
			Type e = Element(t);
			if (t == typeof(string)) return j.ValueKind == JsonValueKind.String ? j.GetString() : j.ValueKind == JsonValueKind.Null ? null : j.GetRawText();
			if (t == typeof(bool)) return j.ValueKind == JsonValueKind.True || (j.ValueKind == JsonValueKind.Number && j.GetDouble() != 0);
			if (t.IsEnum) return j.ValueKind == JsonValueKind.String ? Enum.Parse(t, j.GetString()) : Enum.ToObject(t, j.GetInt64());
			if (t.IsPrimitive)
			{
				object n = j.TryGetInt64(out long l) ? l : j.TryGetUInt64(out ulong u) ? u : (object)j.GetDouble();
				return Convert.ChangeType(n, t, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (e != null)
			{
				var list = new List<object>();
				if (j.ValueKind == JsonValueKind.Array) foreach (JsonElement item in j.EnumerateArray()) list.Add(Read(item, e));
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(e, list.Count);
					for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
					return a;
				}
				var l2 = (IList)Activator.CreateInstance(t);
				foreach (object item in list) l2.Add(item);
				return l2;
			}
			object obj = New(t);
			ReadFields(j, obj);
			return obj;
		}
	}
}

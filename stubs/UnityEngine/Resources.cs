// Stand-in for UnityEngine.Resources and TextAsset: loads Engine.ResourcesPath (text, JSON prefab views and assets, blank placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type.FullName, file = Path.Combine(Engine.ResourcesPath, path);
			Object o;
			if (cache.TryGetValue(key, out o) && o != null) return o;
			o = null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject root = prefab(path, file + ".json");
				o = root == null ? null : type == typeof(GameObject) ? root : root.GetComponent(type);
			}
			else if (type == typeof(TextAsset))
			{
				// Only a .txt file becomes a TextAsset here; Unity also loads .json, .bytes, .csv,
				// .xml and other text files as TextAsset.
				if (File.Exists(file + ".txt")) o = new TextAsset { text = File.ReadAllText(file + ".txt") };
			}
			else if (File.Exists(file + ".json") && new FileInfo(file + ".json").Length > 0)
			{
				o = (Object)Engine.newInstance(type);
				cache[key] = o;
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file + ".json")))
					fill(o, doc.RootElement, null);
			}
			else if (Directory.Exists(Path.GetDirectoryName(file)))
			{
				// Any file whose name matches, whatever its extension, yields a blank instance of
				// the requested type here; Unity returns null when the asset there is not of that
				// type.
				foreach (string f in Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*"))
					if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(file)) { o = (Object)Engine.newInstance(type); break; }
				if (o is Sprite) ((Sprite)o).texture = new Texture2D { name = Path.GetFileName(path) };	// a placeholder sprite's blank texture
			}
			if (o == null) return null;
			if (!(o is Component) && !(o is GameObject)) o.name = Path.GetFileName(path);
			cache[key] = o;
			return o;
		}

		static GameObject prefab(string path, string file)
		{
			Object cached;
			if (cache.TryGetValue(path + "|prefab", out cached) && cached != null) return (GameObject)cached;
			if (!File.Exists(file)) return null;
			var fills = new List<KeyValuePair<object, JsonElement>>();
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			{
				GameObject root;
				Engine.loadingPrefab = true;
				try { root = build(doc.RootElement, null, fills); }
				finally { Engine.loadingPrefab = false; }
				cache[path + "|prefab"] = root;
				foreach (KeyValuePair<object, JsonElement> f in fills) fill(f.Key, f.Value, root);
				return root;
			}
		}

		static GameObject build(JsonElement e, Transform parent, List<KeyValuePair<object, JsonElement>> fills)
		{
			JsonElement v;
			GameObject g = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject");
			if (e.TryGetProperty("active", out v)) g.self = v.GetBoolean();
			if (e.TryGetProperty("rect", out v)) g.AddComponent<RectTransform>().sizeDelta = (Vector2)convert(v, typeof(Vector2), null);
			if ((object)parent != null) g.transform.SetParent(parent, false);
			if (e.TryGetProperty("components", out v))
				foreach (JsonElement c in v.EnumerateArray())
					fills.Add(new KeyValuePair<object, JsonElement>(g.AddComponent(findType(c.GetProperty("type").GetString())), c));
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement c in v.EnumerateArray()) build(c, g.transform, fills);
			return g;
		}

		static Type findType(string name)
		{
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = a.GetTypes(); }
				catch (ReflectionTypeLoadException ex) { all = ex.Types; }
				foreach (Type x in all)
					if (x != null && (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x)) t = x;
			}
			if (t == null) throw new InvalidDataException("Resources: no component type " + name);
			return types[name] = t;
		}

		// Sets the members named by the JSON object's keys (fields, then properties; "type" names a component's class).
		static void fill(object target, JsonElement obj, GameObject root)
		{
			foreach (JsonProperty p in obj.EnumerateObject())
			{
				if (p.Name == "type" && target is Component) continue;
				bool set = false;
				for (Type t = target.GetType(); t != null && !set; t = t.BaseType)
				{
					const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
					FieldInfo f = t.GetField(p.Name, flags);
					PropertyInfo pi = f == null ? t.GetProperty(p.Name, flags) : null;
					if (f != null) f.SetValue(target, convert(p.Value, f.FieldType, root));
					else if (pi != null && pi.CanWrite) pi.SetValue(target, convert(p.Value, pi.PropertyType, root));
					else continue;
					set = true;
				}
				if (!set) throw new InvalidDataException("Resources: " + target.GetType().Name + " has no member " + p.Name);
			}
		}

		static object convert(JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (typeof(Object).IsAssignableFrom(t)) return reference(v.GetString(), t, root);
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
			if (t.IsPrimitive) return Convert.ChangeType(v.GetDecimal(), t, CultureInfo.InvariantCulture);
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray()) a.SetValue(convert(e, t.GetElementType(), root), i++);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (JsonElement e in v.EnumerateArray()) l.Add(convert(e, t.GetGenericArguments()[0], root));
				return l;
			}
			object o = t == typeof(Color) ? new Color(0f, 0f, 0f, 1f) : Engine.newInstance(t);
			fill(o, v, root);
			return o;
		}

		// Inside a prefab a GameObject/Component field holds a path from the root ("A/B", "A/B:Image", "" for the root); otherwise a resource path.
		static Object reference(string path, Type t, GameObject root)
		{
			if (root != null && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
			{
				int colon = path.IndexOf(':');
				string names = colon < 0 ? path : path.Substring(0, colon);
				Transform cur = root.transform;
				if (names != "")
					foreach (string n in names.Split('/'))
					{
						Transform next = null;
						foreach (Transform c in cur.children)
							if (c.name == n) { next = c; break; }
						cur = next;
						if ((object)cur == null) break;
					}
				if ((object)cur != null)
				{
					if (t == typeof(GameObject)) return cur.gameObject;
					Component c = colon < 0 ? cur.gameObject.GetComponent(t) : cur.gameObject.GetComponent(path.Substring(colon + 1));
					if (t.IsInstanceOfType(c)) return c;
				}
			}
			return Load(path, t);
		}
	}
}

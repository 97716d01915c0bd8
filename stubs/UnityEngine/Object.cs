// Stand-in for UnityEngine.Object: names, fake null after Destroy, Destroy, DontDestroyOnLoad and Instantiate (whole-hierarchy clone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : (object)a == (object)b;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Gives the short type name, as "Cube (GameObject)", where Unity gives the full name, as
		/// "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (obj != null) Engine.destroys.Add(new KeyValuePair<Object, double>(obj, Time.t + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of a child object here; Unity applies DontDestroyOnLoad only to root
			// objects and warns for a child.
			if (g != null) g.transform.root.gameObject.keep = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			// Only components are collected, so FindObjectsOfType<GameObject>() finds nothing
			// here, while Unity returns the active game objects.
			foreach (GameObject g in Engine.objects)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.comps)
						if (c is T t && !c.destroyed) found.Add(t);
			return found.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return clone(original, null, Vector3.zero, Quaternion.identity, false);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return clone(original, null, position, rotation, true);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return clone(original, parent, position, rotation, true);
		}

		static T clone<T>(T original, Transform parent, Vector3 position, Quaternion rotation, bool place) where T : Object
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				// A shallow copy, so reference fields such as a Material's property tables stay
				// shared with the original; Unity's Instantiate makes an independent copy.
				Object o = (Object)original.MemberwiseClone();
				o.name = original.name + "(Clone)";
				return (T)o;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Engine.building++;
			try
			{
				GameObject root = cloneTree(src, map);
				root.name = src.name + "(Clone)";
				foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
					if (p.Key is Component && !(p.Key is Transform)) copyFields(p.Key, p.Value, map, 0);
				if (parent != null) root.transform.SetParent(parent, false);
				if (place)
				{
					root.transform.position = position;
					root.transform.rotation = rotation;
				}
			}
			finally { Engine.building--; }
			Engine.flush();
			return (T)map[original];
		}

		static GameObject cloneTree(GameObject s, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(s.name);
			if (s.transform is RectTransform) g.AddComponent<RectTransform>();
			g.transform.copyFrom(s.transform);
			g.tag = s.tag;
			g.layer = s.layer;
			g.self = s.self;
			map[s] = g;
			map[s.transform] = g.transform;
			foreach (Component c in s.comps)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = g.AddComponent(c.GetType());
				if (c is Behaviour b) ((Behaviour)n).on = b.on;
				map[c] = n;
			}
			foreach (Transform child in s.transform.children)
				cloneTree(child.gameObject, map).transform.SetParent(g.transform, false);
			return g;
		}

		// Copies the fields declared below the engine's own base classes.
		internal static void copyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			// Private fields without SerializeField are copied here too, while Unity's Instantiate
			// leaves them at their initial values in the clone.
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v;
					if (copyValue(f.GetValue(src), map, depth, out v)) f.SetValue(dst, v);
				}
		}

		// false: a value Unity would not serialize (dictionaries, delegates...), the clone keeps its own.
		static bool copyValue(object v, Dictionary<object, object> map, int depth, out object r)
		{
			r = v;
			if (v == null || v is string) return true;
			if (v is Object)
			{
				object c;
				if (map.TryGetValue(v, out c)) r = c;
				return true;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || depth > 10) return true;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					n.SetValue(copyValue(a.GetValue(i), map, depth + 1, out e) ? e : a.GetValue(i), i);
				}
				r = n;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v)
				{
					object e;
					n.Add(copyValue(x, map, depth + 1, out e) ? e : x);
				}
				r = n;
				return true;
			}
			bool serializable = t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
			if (t.IsValueType)
			{
				if (serializable) copyFields(v, v, map, depth + 1);
				return true;
			}
			if (!serializable) return false;
			r = Engine.newInstance(t);
			copyFields(v, r, map, depth + 1);
			return true;
		}
	}
}

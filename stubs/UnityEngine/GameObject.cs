// Stand-in for UnityEngine.GameObject: components, active state, tags, layers and messages by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool self = true, keep;
		internal readonly bool inScene;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			inScene = !Engine.loadingPrefab;
			if (inScene) Engine.objects.Add(this);
			tr = (Transform)addRaw(typeof(Transform));
			foreach (Type t in components) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when setting a tag that is not
		/// defined in the Tag Manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
		/// others.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && ((object)tr.parentT == null || tr.parentT.go.activeInHierarchy); } }

		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			if (self == value) return;
			bool was = activeInHierarchy;
			self = value;
			if (was != activeInHierarchy) Engine.activeChanged(this, !was);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in comps)
				if (c is T r) return r;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in comps)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in comps)
				if (c.GetType().Name == type) return c;
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(tr is RectTransform))
				{
					Transform old = tr;
					comps.Remove(tr = (Transform)addRaw(type));
					comps[0] = tr;
					tr.takeOver(old);
					old.destroyed = true;
				}
				return tr;
			}
			if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) || typeof(Canvas).IsAssignableFrom(type)) AddComponent(typeof(RectTransform));
			Component c = addRaw(type);
			Engine.flush();
			return c;
		}

		internal Component addRaw(Type type)
		{
			Engine.creating = this;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			finally { Engine.creating = null; }
			c.go = this;
			comps.Add(c);
			if (inScene && !(c is Transform)) Engine.created.Add(c);
			return c;
		}

		// Calls the method of that name (private and inherited too) on every component of an active object.
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			// When no component has the method, nothing is reported here; Unity's default
			// RequireReceiver option logs an error.
			foreach (Component c in comps.ToArray())
			{
				MethodInfo m = Engine.findMethod(c.GetType(), methodName, -1);
				if (m != null) Engine.invoke(c, m, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.objects)
				if (!g.destroyed && g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
	}
}

// Stand-in for UnityEngine.Component: a part of a GameObject.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;

		public Component() { go = Engine.creating; }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		/// <summary>
		/// Here an undefined tag simply compares unequal; Unity reports an error for a tag that is
		/// not defined.
		/// </summary>
		public bool CompareTag(string tag) { return go.tag == tag; }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }

		// Active objects only, this one first.
		public T[] GetComponentsInParent<T>()
		{
			List<T> l = new List<T>();
			for (Transform t = transform; (object)t != null; t = t.parentT)
				if (t.go.activeInHierarchy)
					foreach (Component c in t.go.comps)
						if (c is T r) l.Add(r);
			return l.ToArray();
		}
	}
}

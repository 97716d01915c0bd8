// Stand-in for UnityEngine.Transform: hierarchy, sibling order and the local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return (object)parentT == null ? lp : parentT.TransformPoint(lp); }
			set { lp = (object)parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)parentT == null ? lr : parentT.rotation * lr; }
			set { lr = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return (object)parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Transform parent { get { return parentT; } }
		public Transform root { get { return (object)parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Only a direct child whose name matches exactly is found, while Unity's Find also follows
		/// slash-separated paths such as "a/b".
		/// </summary>
		public Transform Find(string name) { return children.Find(c => c.name == name); }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>
		/// A root always reports 0 here, and SetSiblingIndex below leaves a root where it is,
		/// whereas Unity orders root objects among the scene's roots.
		/// </summary>
		public int GetSiblingIndex() { return (object)parentT == null ? 0 : parentT.children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			if ((object)parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Insert(Mathf.Clamp(index, 0, parentT.children.Count), this);
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 v = lp + lr * Vector3.Scale(ls, position);
			return (object)parentT == null ? v : parentT.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			if ((object)parentT != null) position = parentT.InverseTransformPoint(position);
			Vector3 v = Quaternion.Inverse(lr) * (position - lp);
			return new Vector3(div(v.x, ls.x), div(v.y, ls.y), div(v.z, ls.z));
		}

		static float div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == null) parent = null;
			if (parent == parentT) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = go.activeInHierarchy;
			if ((object)parentT != null) parentT.children.Remove(this);
			parentT = parent;
			if ((object)parent != null) parent.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = (object)parent == null ? Vector3.one : parent.lossyScale;
				ls = new Vector3(div(ws.x, ps.x), div(ws.y, ps.y), div(ws.z, ps.z));
			}
			if (was != go.activeInHierarchy) Engine.activeChanged(go, !was);
		}

		internal virtual void copyFrom(Transform s)
		{
			lp = s.lp;
			lr = s.lr;
			ls = s.ls;
		}

		// This transform replaces old (a GameObject's Transform turning into a RectTransform).
		internal void takeOver(Transform old)
		{
			copyFrom(old);
			parentT = old.parentT;
			if ((object)parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
			children = old.children;
			foreach (Transform c in children) c.parentT = this;
		}
	}
}

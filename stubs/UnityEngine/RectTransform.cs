// Stand-in for UnityEngine.RectTransform: a Transform with a rectangle (anchors, size).
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		public Rect rect
		{
			get
			{
				Vector2 s = sizeDelta + stretch();
				return new Rect(-0.5f * s.x, -0.5f * s.y, s.x, s.y);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Vector2 s = sizeDelta, st = stretch();
			if (axis == Axis.Horizontal) s.x = size - st.x;
			else s.y = size - st.y;
			sizeDelta = s;
		}

		// The part of the size that comes from the parent's rect through the anchors.
		Vector2 stretch()
		{
			RectTransform p = parentT as RectTransform;
			if ((object)p == null) return Vector2.zero;
			Rect r = p.rect;
			return new Vector2(r.width * (anchorMax.x - anchorMin.x), r.height * (anchorMax.y - anchorMin.y));
		}

		internal override void copyFrom(Transform s)
		{
			base.copyFrom(s);
			RectTransform r = s as RectTransform;
			if ((object)r == null) return;
			anchorMin = r.anchorMin;
			anchorMax = r.anchorMax;
			sizeDelta = r.sizeDelta;
		}
	}
}

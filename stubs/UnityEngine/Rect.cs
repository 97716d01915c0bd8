// Stand-in for UnityEngine.Rect and UnityEngine.Bounds.
namespace UnityEngine
{
	/// <summary>
	/// Unity's Rect also has center, min, max and Contains.
	/// </summary>
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}
}

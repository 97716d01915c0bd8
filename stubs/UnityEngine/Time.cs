// Stand-in for UnityEngine.Time: a fixed 1/60 s per frame.
namespace UnityEngine
{
	/// <summary>
	/// Unity measures each frame's real duration for deltaTime; here every frame lasts exactly
	/// step, scaled by timeScale.
	/// </summary>
	public static class Time
	{
		internal const float step = 1f / 60f;
		internal static double t, ut;
		static float scale = 1f;

		public static float deltaTime { get { return step * scale; } }
		public static float unscaledDeltaTime { get { return step; } }
		public static float fixedDeltaTime { get { return step; } }
		public static float time { get { return (float)t; } }
		public static float unscaledTime { get { return (float)ut; } }
		public static float timeScale { get { return scale; } set { scale = value; } }
		public static int frameCount { get; internal set; }
	}
}

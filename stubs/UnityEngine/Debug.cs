// Stand-in for UnityEngine.Debug: logs to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}
}

// Stand-in for UnityEngine.Application: the app version and the data folder.
namespace UnityEngine
{
	public static class Application
	{
		// The host may set it.
		public static string version = "1.0";

		public static string persistentDataPath { get { return Engine.DataPath; } }
	}
}

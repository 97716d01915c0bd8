// Stand-in for UnityEngine.SceneManagement: scenes are built by the builders the host registers with Engine.RegisterScene.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Engine.requestScene(Engine.sceneIndex(sceneBuildIndex, null), null); }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.requestScene(Engine.sceneIndex(-1, sceneName), op);
			return op;
		}

		public static Scene GetActiveScene() { return Engine.activeScene; }
	}
}

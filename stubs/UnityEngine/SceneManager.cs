// Stand-in for UnityEngine.SceneManagement: scenes are built by the builders the host registers with Engine.RegisterScene.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Engine.requestScene(Engine.sceneIndex(sceneBuildIndex, null), mode, null); }

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Engine.requestScene(Engine.sceneIndex(-1, sceneName), mode, null); }

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return load(Engine.sceneIndex(sceneBuildIndex, null)); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return load(Engine.sceneIndex(-1, sceneName)); }

		public static Scene GetActiveScene() { return Engine.activeScene; }

		static AsyncOperation load(int index)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.requestScene(index, LoadSceneMode.Single, op);
			return op;
		}
	}
}

// Stand-in for the Unity engine: SceneManager. A load happens at the end of the frame: what is not kept is destroyed and
// EngineLoop.sceneBuilder (the player's part) builds the named scene.
using System;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public enum LoadSceneMode { Single }

	public static class SceneManager
	{
		static Scene s_active;
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return s_active; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			EngineLoop.AtEndOfFrame(() => LoadNow(sceneName));
		}

		// Loads the scene at once (the player's start).
		public static void LoadNow(string sceneName)
		{
			EngineLoop.UnloadScene();
			s_active = new Scene { name = sceneName };
			if (EngineLoop.sceneBuilder != null) EngineLoop.sceneBuilder(sceneName);
			if (sceneLoaded != null) sceneLoaded(s_active, LoadSceneMode.Single);
		}
	}
}


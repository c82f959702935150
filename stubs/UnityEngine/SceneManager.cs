// Stands in for UnityEngine.SceneManagement.SceneManager: loading a scene loads nothing; a single load destroys the objects not kept by DontDestroyOnLoad.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The host's part: makes a loaded scene's objects (the start sets it).
		public static System.Action<string> sceneObjects;

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			EngineLoop.Post(() => { Load(op); if (sceneObjects != null) sceneObjects(sceneName); });
			return op;
		}

		static void Load(AsyncOperation op)
		{
			foreach (GameObject g in EngineLoop.SceneRoots())
				if (!g.dontDestroy) EngineLoop.DestroyNow(g);
			// Unlike Unity, progress jumps straight to 1 here.
			op.progress = 1f;
			op.isDone = true;
		}
	}
}

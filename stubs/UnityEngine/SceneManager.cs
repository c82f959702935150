// Stands in for UnityEngine.SceneManagement.SceneManager: loading a scene loads nothing; a single load destroys the objects not kept by DontDestroyOnLoad.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			EngineLoop.Post(() => Load(op));
			return op;
		}

		static void Load(AsyncOperation op)
		{
			op.progress = 0.9f;
			if (!op.allowSceneActivation) { EngineLoop.Post(() => Load(op)); return; }
			foreach (GameObject g in EngineLoop.objects.ToArray())
				if (!g.destroyed && (object)g.transform._parent == null && !g.dontDestroy) EngineLoop.DestroyNow(g);
			Time.timeSinceLevelLoad = 0f;
			op.progress = 1f;
			op.isDone = true;
		}
	}
}

// Stand-in for the Unity engine's scene loading (not the engine): a load takes a few frames, then
// the current objects go away and the scene's builder, registered with EngineHost, makes the new ones.
namespace UnityEngine
{
	public class AsyncOperation
	{
		readonly string scene;

		internal AsyncOperation(string scene)
		{
			this.scene = scene;
		}

		public float progress { get; private set; }
		public bool isDone { get; private set; }

		internal void Advance()
		{
			progress += 0.25f;
			if (progress >= 1)
			{
				EngineHost.loading.Remove(this);
				EngineHost.DestroyScene();
				EngineHost.BuildScene(scene);
				isDone = true;
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation(sceneName);
			EngineHost.loading.Add(op);
			return op;
		}
	}
}

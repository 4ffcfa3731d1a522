// Stand-in for the Unity engine: sub-namespaces that scripts name in using directives without using a type of them.
namespace UnityEngine.SceneManagement
{
	// Scenes are not part of the project: loading one keeps the objects that are there and says so.
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Debug.Log("SceneManager: no scene '" + sceneName + "' in this host; the current objects stay");
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			LoadScene(sceneName);
			return new AsyncOperation();
		}
	}
}

namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : UnityEngine.MonoBehaviour
	{
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
	}
}

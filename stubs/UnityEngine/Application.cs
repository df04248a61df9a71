// Stand-in for the Unity engine's Application, its enums and AsyncOperation (UnityEngine); not the engine's code.
using System;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum RuntimePlatform
	{
		Android = 11
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;

		// A setting (Unity only reads it from the device): the host or a test may change it.
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static bool isPlaying { get { return true; } }

		// At the end of the frame: the scene's objects not kept by DontDestroyOnLoad are destroyed,
		// then Engine.SceneLoader builds the level.
		public static void LoadLevel(string name)
		{
			Engine.QueueLoad(name, false, null);
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation operation = new AsyncOperation();
			Engine.QueueLoad(levelName, false, operation);
			return operation;
		}

		// At the end of the frame, keeping the scene's objects.
		public static void LoadLevelAdditive(string name)
		{
			Engine.QueueLoad(name, true, null);
		}

		internal static void ResetSettings()
		{
			targetFrameRate = -1;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			loadedLevelName = "";
		}
	}
}

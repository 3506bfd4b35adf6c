// Stand-in for the engine (not the engine itself): Time, Application, Debug, PlayerPrefs and attributes, written from what the game's scripts call.
using System;
using System.IO;

namespace UnityEngine
{
	// The host steps frames of a given real length; scaled time stops at timeScale 0.
	public static class Time
	{
		internal static double t, rt;
		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time => (float)t;
		public static float realtimeSinceStartup => (float)rt;

		internal static void Advance(float seconds)
		{
			unscaledDeltaTime = seconds;
			deltaTime = seconds * timeScale;
			t += deltaTime;
			rt += seconds;
		}

		internal static void Reset() { t = rt = 0; timeScale = 1; deltaTime = unscaledDeltaTime = 0; }
	}

	public static class Application
	{
		// Engine.DataPath, created if missing.
		public static string persistentDataPath {
			get { Directory.CreateDirectory(Engine.DataPath); return Engine.DataPath; }
		}

		// Raises Engine.UrlOpened (printed when nobody listens); nothing is contacted.
		public static void OpenURL(string url) => Engine.OpenURL(url);
	}

	// Log goes to standard error only when the environment variable ENGINE_LOG is set; errors always.
	public static class Debug
	{
		static readonly bool verbose = Environment.GetEnvironmentVariable("ENGINE_LOG") != null;
		public static void Log(object message) { if (verbose) Console.Error.WriteLine(message); }
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
	}

	// Nothing is stored (the scripts only erase), so there is nothing to erase.
	public static class PlayerPrefs
	{
		public static void DeleteAll() { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}
}

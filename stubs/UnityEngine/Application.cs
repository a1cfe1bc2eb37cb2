// Part of the plain stand-in for the Unity engine (not Unity itself): Application, Time, Debug
// (printed to standard output), Screen, SystemInfo and Handheld (logged).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { Android = 11 }

	public static class Application
	{
		// UNITY_DATA_PATH, else the working directory.
		public static string dataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				return Path.GetFullPath(string.IsNullOrEmpty(p) ? "." : p).TrimEnd('/', '\\');
			}
		}

		// UNITY_PERSISTENT_DATA_PATH, else a folder under the temp directory; created if missing.
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
				p = Path.GetFullPath(p).TrimEnd('/', '\\');
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static string unityVersion { get { return "4.6.9f1"; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static void OpenURL(string url) { Debug.Print("[application] OpenURL(" + url + ")"); }
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.FrameTime; } }
		public static float time { get { return (float)Engine.Now; } }
		public static float realtimeSinceStartup { get { return (float)Engine.Now; } }
	}

	public static class Debug
	{
		internal static void Print(string line)
		{
			Console.Out.WriteLine(line.Replace("\r", "").Replace("\n", "\\n"));
			Console.Out.Flush();
		}

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Print(Text(message)); }
		public static void Log(object message, Object context) { Print(Text(message)); }
		public static void LogWarning(object message) { Print("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { Print("Warning: " + Text(message)); }
		public static void LogError(object message) { Print("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { Print("Error: " + Text(message)); }
		public static void LogException(Exception exception) { Print("Error: " + exception); }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class Screen
	{
		static int w = 640, h = 960;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "0123456789abcdef0123456789abcdef"; } }
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

	public static class Handheld
	{
		public static void Vibrate() { Debug.Print("[handheld] Vibrate()"); }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Debug.Print("[handheld] PlayFullScreenMovie(" + path + ", " + controlMode + ")");
			return true;
		}
	}
}

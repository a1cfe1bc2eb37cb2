// Part of the plain stand-in for the Unity engine (not Unity itself): Application, Time, Debug
// (printed to standard output), Screen, SystemInfo and Handheld (logged).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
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

		/// <summary>
		/// A fixed string, where Unity reports the version of the player that is running.
		/// </summary>
		public static string unityVersion { get { return "4.6.9f1"; } }
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.FrameTime; } }
	}

	public static class Debug
	{
		internal static void Print(string line)
		{
			Console.Out.WriteLine(line);
			Console.Out.Flush();
		}

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Print(Text(message)); }
		public static void LogWarning(object message) { Print("Warning: " + Text(message)); }
		public static void LogError(object message) { Print("Error: " + Text(message)); }
		// The exception and the game's part of its stack (not the engine's reflection frames).
		internal static void LogException(Exception exception)
		{
			StringBuilder sb = new StringBuilder("Error: " + exception.GetType().Name + ": " + exception.Message);
			foreach (string frame in (exception.StackTrace ?? "").Split('\n'))
				if (frame.Trim().Length > 0 && !frame.Contains(" System.Reflection.") && !frame.Contains(" UnityEngine.Engine."))
					sb.Append('\n').Append(frame.Trim());
			Print(sb.ToString());
		}
	}

	public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3, AutoRotation = 5 }

	public static class Screen
	{
		/// <summary>
		/// Fixed sizes, where Unity reports the current screen's resolution in pixels.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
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

	public enum FullScreenMovieControlMode { CancelOnInput = 2 }

	public static class Handheld
	{
		/// <summary>
		/// Both only log: nothing vibrates and no movie plays, unlike Unity on a handheld device.
		/// </summary>
		public static void Vibrate() { Debug.Print("[handheld] Vibrate()"); }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Debug.Print("[handheld] PlayFullScreenMovie(" + path + ", " + controlMode + ")");
			return true;
		}
	}
}

// Part of the plain stand-in for the Unity engine (not Unity itself): input as the host sets it
// (one pointer that is both the mouse and a single touch, and keys), read once a frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, H = 104, S = 115 }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
	}

	public static class Input
	{
		static Vector3 rawPos, pos;
		static bool rawDown, down, prevDown;
		static readonly List<KeyCode> queued = new List<KeyCode>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		internal static void SetRaw(Vector3 p, bool isDown) { rawPos = p; rawDown = isDown; }
		internal static void QueueKey(KeyCode k) { queued.Add(k); }

		// Called at the start of each frame: what the host set becomes this frame's input.
		internal static void Latch()
		{
			prevDown = down;
			pos = rawPos;
			down = rawDown;
			keysUp = keysDown;
			keysDown = new HashSet<KeyCode>(queued);
			queued.Clear();
			GUI.OnPointer(GetMouseButtonDown(0), GetMouseButtonUp(0), pos);
		}

		internal static void ResetState()
		{
			rawPos = pos = Vector3.zero;
			rawDown = down = prevDown = false;
			queued.Clear();
			keysDown = new HashSet<KeyCode>();
			keysUp = new HashSet<KeyCode>();
		}

		public static Vector3 mousePosition { get { return pos; } }
		public static bool GetMouseButton(int button) { return button == 0 && down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down && !prevDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !down && prevDown; }

		// The touch is there while the pointer is down, and in the frame it is lifted.
		public static int touchCount { get { return down || prevDown ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			if (index != 0 || touchCount == 0) throw new System.ArgumentException("Index out of bounds.");
			return new Touch { position = pos };
		}

		// A key the host pressed is down for one frame and up the next.
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}

	public enum TouchScreenKeyboardType { Default = 0, EmailAddress = 7 }

	// The phone's keyboard: what the host types finishes the open keyboard with that text, or
	// the next one opened when none is open.
	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard current;
		static string pending;

		public string text { get; set; }
		public bool done { get; private set; }
		public bool wasCanceled { get { return false; } }
		public bool active { get; set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
			bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			TouchScreenKeyboard k = new TouchScreenKeyboard { text = text, active = true };
			current = k;
			if (pending != null) { k.Finish(pending); pending = null; }
			return k;
		}

		void Finish(string typed)
		{
			text = typed;
			done = true;
			active = false;
			current = null;
		}

		internal static void SetHostText(string typed)
		{
			if (current != null) current.Finish(typed); else pending = typed;
		}

		internal static void ResetState() { current = null; pending = null; }
	}
}

// Part of the plain stand-in for the Unity engine (not Unity itself): placeholder assets and
// renderers that keep what is set on them (nothing is drawn), cameras with an orthographic
// projection along their forward axis, Gizmos (no-ops) and the immediate-mode GUI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		Shader(string name) { this.name = name; }
		public static Shader Find(string name) { return new Shader(name); }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material(Shader shader) { }
		internal Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
			mainTexture = source.mainTexture;
			renderQueue = source.renderQueue;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public Vector2 mainTextureOffset { get; set; }
		public int renderQueue { get; set; } = 2000;

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : propertyName == "_Color" ? Color.white : new Color(0, 0, 0, 0);
		}
		// The placeholder shaders have one texture, the main one.
		public void SetTexture(string propertyName, Texture texture) { if (propertyName == "_MainTex") mainTexture = texture; }

		internal override Object CloneAsset()
		{
			Material m = new Material(this);
			m.name = name + "(Clone)";
			return m;
		}
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// The pixel size of PNG or JPEG data; anything else gives Unity's 8x8 "?" texture.
		internal static Texture2D FromBytes(byte[] b)
		{
			int w = 8, h = 8;
			if (b != null && b.Length > 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
			}
			else if (b != null && b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < b.Length && b[i] == 0xFF)
				{
					int marker = b[i + 1], len = (b[i + 2] << 8) | b[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (b[i + 5] << 8) | b[i + 6];
						w = (b[i + 7] << 8) | b[i + 8];
						break;
					}
					i += 2 + len;
				}
			}
			return new Texture2D(w, h);
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}

		// Nothing is drawn, so there are no bounds or buffers to prepare.
		public void RecalculateBounds() { }
		public void Optimize() { }
	}

	public sealed class MeshFilter : Component
	{
		Mesh sharedMesh;
		// As in Unity, reading mesh when none is set gives a new empty one.
		public Mesh mesh
		{
			get { if (sharedMesh is null) sharedMesh = new Mesh(); return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[1];
		bool m_Instanced;

		public bool enabled { get; set; } = true;

		// The first read gives the renderer copies of its (shared) materials of its own.
		public Material material
		{
			get { Instance(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = false; }
		}
		public Material[] materials
		{
			get { Instance(); return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); m_Instanced = false; }
		}

		void Instance()
		{
			if (m_Instanced) return;
			m_Instanced = true;
			for (int i = 0; i < m_Materials.Length; i++)
			{
				Material src = m_Materials[i];
				Material inst = src is null ? new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse" } : new Material(src);
				inst.name = inst.name + " (Instance)";
				m_Materials[i] = inst;
			}
		}

		internal override void AfterClone()
		{
			m_Materials = (Material[])m_Materials.Clone();
			m_Instanced = false;
		}

		// A unit cube at the transform's position scaled by its lossy scale; a text mesh's
		// bounds instead grow with its text.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = t.lossyScale;
				s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
				TextMesh tm = GetComponent<TextMesh>();
				if (tm is null) return new Bounds(t.position, s);
				// Unity's default anchor, upper left: the text runs right and down from the position.
				Vector3 local = tm.LocalSize();
				return new Bounds(t.position + Vector3.Scale(new Vector3(local.x, -local.y, 0f) * 0.5f, s), Vector3.Scale(local, s));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class ParticleSystemRenderer : Renderer { }

	public sealed class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];
		float startWidth = 1f, endWidth = 1f;
		Color startColor = Color.white, endColor = Color.white;

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			positions[index] = position;
		}
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }

		internal override void AfterClone()
		{
			base.AfterClone();
			positions = (Vector3[])positions.Clone();
		}
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public float characterSize { get; set; } = 1f;

		// Each character is 0.1 wide and each line 0.15 high, times characterSize.
		internal Vector3 LocalSize()
		{
			if (string.IsNullOrEmpty(text)) return Vector3.zero;
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.TrimEnd('\r').Length);
			return new Vector3(longest * 0.1f * characterSize, lines.Length * 0.15f * characterSize, 0f);
		}
	}

	// Clips and particles are not played: they have nothing to show.
	public sealed class Animation : Behaviour
	{
		public bool Play() { return true; }
	}

	public sealed class ParticleSystem : Component
	{
		public void Play() { }
	}

	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public float farClipPlane { get; set; } = 1000f;
		public float aspect { get { return Screen.width / (float)Screen.height; } }

		public static Camera main
		{
			get
			{
				List<Camera> cams = Engine.CamerasByDepth();
				return cams.Find(c => c.m_GameObject.tag == "MainCamera") ?? (cams.Count > 0 ? cams[0] : null);
			}
		}

		public static Camera[] allCameras { get { return Engine.CamerasByDepth().ToArray(); } }

		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		// Every camera projects orthographically along its forward axis; orthographicSize is
		// half the visible height.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			float k = UnitsPerPixel;
			Vector3 p = t.position + t.right * ((position.x - Screen.width * 0.5f) * k) + t.up * ((position.y - Screen.height * 0.5f) * k);
			return new Ray(p, t.forward);
		}

		internal Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 d = position - t.position;
			float k = UnitsPerPixel;
			return new Vector3(Screen.width * 0.5f + Vector3.Dot(d, t.right) / k, Screen.height * 0.5f + Vector3.Dot(d, t.up) / k, Vector3.Dot(d, t.forward));
		}
	}

	public sealed class AudioClip : Object { }

	// Nothing is heard; a clip played is logged as [audio] name.
	public sealed class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip) { Debug.Log("[audio] " + (clip ? clip.name : "null")); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	// One OnGUI pass a frame. A button is true in the pass after a press and a release both
	// inside its rectangle (GUI coordinates: y from the top).
	public static class GUI
	{
		internal static List<string> s_LastTexts = new List<string>();
		static List<string> pass = new List<string>();
		static Vector2? pressAt;
		static Vector2? clickDown, clickUp;
		static bool used;

		internal static void OnPointer(bool down, bool up, Vector3 screen)
		{
			Vector2 p = new Vector2(screen.x, Screen.height - screen.y);
			if (down) pressAt = p;
			if (up && pressAt.HasValue) { clickDown = pressAt; clickUp = p; pressAt = null; }
		}

		internal static void BeginPass() { pass = new List<string>(); used = false; }
		internal static void EndPass() { s_LastTexts = pass; clickDown = clickUp = null; }
		internal static void ResetState() { s_LastTexts = new List<string>(); pass = new List<string>(); pressAt = clickDown = clickUp = null; }

		public static bool Button(Rect position, string text)
		{
			Keep("[button] ", text);
			if (used || !clickDown.HasValue || !position.Contains(clickDown.Value) || !position.Contains(clickUp.Value)) return false;
			used = true;
			return true;
		}

		public static void Label(Rect position, string text) { Keep("[label] ", text); }

		static void Keep(string kind, string text) { if (!string.IsNullOrEmpty(text)) pass.Add(kind + text); }
	}
}

// Part of the plain stand-in for the Unity engine (not Unity itself): the scene, the frame loop
// (lifecycle messages, invokes, coroutines, mouse events, destroys) and EngineHost, the driver
// that the host program and the tests use in place of the Unity player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float FrameTime { get { return Engine.FrameTime; } }

		public static void Frame() { Engine.Frame(); }

		public static void RunSeconds(float s)
		{
			int n = (int)Math.Ceiling(s / FrameTime - 1e-4);
			for (int i = 0; i < n; i++) Engine.Frame();
		}

		public static void SetPointer(float x, float y, bool down) { Input.SetRaw(new Vector3(x, y, 0f), down); }

		public static Vector3 ScreenPointOf(GameObject go)
		{
			foreach (Camera cam in Engine.CamerasByDepth())
				if ((cam.cullingMask & (1 << go.layer)) != 0) return cam.WorldToScreenPoint(go.transform.position);
			return Vector3.zero;
		}

		public static void Tap(float x, float y)
		{
			SetPointer(x, y, true);
			Frame();
			SetPointer(x, y, false);
			Frame();
		}

		public static void Tap(GameObject go)
		{
			Vector3 p = ScreenPointOf(go);
			Tap(p.x, p.y);
		}

		public static void Drag(GameObject from, GameObject to)
		{
			Vector3 a = ScreenPointOf(from), b = ScreenPointOf(to);
			SetPointer(a.x, a.y, true);
			Frame();
			const int steps = 5;
			for (int i = 1; i <= steps; i++)
			{
				Vector3 p = a + (b - a) * (i / (float)steps);
				SetPointer(p.x, p.y, true);
				Frame();
			}
			SetPointer(b.x, b.y, false);
			Frame();
		}

		public static void SetKeyboardText(string text) { TouchScreenKeyboard.SetHostText(text); }

		public static void PressKey(KeyCode k) { Input.QueueKey(k); }

		// As on Android: losing the foreground sends focus then pause, coming back the reverse.
		public static void Pause(bool paused)
		{
			Engine.Broadcast(paused ? "OnApplicationFocus" : "OnApplicationPause", !paused);
			Engine.Broadcast(paused ? "OnApplicationPause" : "OnApplicationFocus", paused);
		}

		public static void UnitySendMessage(string objectName, string method, string arg)
		{
			GameObject go = GameObject.Find(objectName);
			if (go is null) { Debug.LogError("SendMessage: object " + objectName + " not found!"); return; }
			go.SendMessage(method, arg, SendMessageOptions.RequireReceiver);
		}

		public static List<string> ScreenTexts()
		{
			List<string> texts = new List<string>();
			foreach (GameObject go in Engine.Objects)
			{
				if (!go.activeInHierarchy) continue;
				TextMesh tm = go.GetComponent<TextMesh>();
				if (!(tm is null) && !string.IsNullOrEmpty(tm.text)) texts.Add(go.name + ": " + tm.text);
			}
			texts.AddRange(GUI.s_LastTexts);
			return texts;
		}

		public static void Reset() { Engine.Reset(); }
	}

	internal static class Engine
	{
		/// <summary>
		/// A fixed step. Time.deltaTime and the clock Now both advance by exactly 1/30 s for each
		/// Frame call, whatever real time passes. Unity measures each frame's real duration
		/// instead.
		/// </summary>
		internal const float FrameTime = 1f / 30f;
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		internal static readonly List<Invocation> Invokes = new List<Invocation>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		internal static int FrameCount;
		internal static double Now { get { return FrameCount * (double)FrameTime; } }
		static GameObject mouseDownTarget;
		static readonly Assembly engineAssembly = typeof(Engine).Assembly;

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double at;
			public float rate;
		}

		// ---- frame loop ----

		internal static void Frame()
		{
			// One pass of the player loop without FixedUpdate, which this stub never sends. OnGUI
			// also gets a single call a frame here, where Unity calls it once for each GUI event,
			// such as layout and repaint.
			Input.Latch();
			RunStarts();
			DispatchMouse();
			Each("Update");
			RunCoroutines();
			RunInvokes();
			Each("LateUpdate");
			RunDestroys();
			GUI.BeginPass();
			Each("OnGUI");
			GUI.EndPass();
			RunDestroys();
			FrameCount++;
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in pendingStart.ToArray())
			{
				if (!Object.Alive(mb)) { pendingStart.Remove(mb); continue; }
				if (!mb.enabled || !mb.m_GameObject.activeInHierarchy) continue;
				pendingStart.Remove(mb);
				mb.m_Started = true;
				Call(mb, "Start");
			}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in Behaviours.ToArray())
				if (mb.m_Started && Object.Alive(mb) && mb.enabled && mb.m_GameObject.activeInHierarchy)
					Call(mb, message);
		}

		internal static void Broadcast(string message, bool arg)
		{
			foreach (MonoBehaviour mb in Behaviours.ToArray())
				if (Object.Alive(mb) && mb.m_GameObject.activeInHierarchy) Invoke(mb, message, arg);
		}

		// ---- lifecycle ----

		internal static Component AttachComponent(GameObject go, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				throw new ArgumentException("AddComponent asking for invalid type " + type.Name);
			if (type == typeof(TextMesh) && go.GetComponent<MeshRenderer>() is null) AttachComponent(go, typeof(MeshRenderer));
			if (type == typeof(ParticleSystem) && go.GetComponent<Renderer>() is null) AttachComponent(go, typeof(ParticleSystemRenderer));
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			return c;
		}

		internal static void AwakeAndEnable(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb is null || mb.m_Awoken) return;
			mb.m_Awoken = true;
			Behaviours.Add(mb);
			pendingStart.Add(mb);
			Call(mb, "Awake");
			if (Object.Alive(mb) && mb.enabled && mb.m_GameObject.activeInHierarchy) Enable(mb);
		}

		// OnEnable and OnDisable alternate: a script that was never enabled is not disabled.
		internal static void Enable(MonoBehaviour mb)
		{
			if (mb.m_Live) return;
			mb.m_Live = true;
			Call(mb, "OnEnable");
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_Live) return;
			mb.m_Live = false;
			Call(mb, "OnDisable");
		}

		// The object and its descendants, parents first; with activeOnly, only the children
		// whose own flag is set (the walk of an activation change).
		internal static List<GameObject> Tree(GameObject go, bool activeOnly)
		{
			List<GameObject> list = new List<GameObject>();
			Stack<Transform> stack = new Stack<Transform>();
			stack.Push(go.m_Transform);
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				list.Add(t.m_GameObject);
				for (int i = t.m_Children.Count - 1; i >= 0; i--)
					if (!activeOnly || t.m_Children[i].m_GameObject.m_ActiveSelf) stack.Push(t.m_Children[i]);
			}
			return list;
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (go.m_Template || was == go.activeInHierarchy) return;
			List<GameObject> nodes = Tree(go, true);
			if (!was)
			{
				foreach (GameObject g in nodes)
					foreach (Component c in g.m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb is null || !Object.Alive(mb) || !g.activeInHierarchy) continue;
						if (!mb.m_Awoken) AwakeAndEnable(mb);
						else if (mb.enabled) Enable(mb);
					}
			}
			else
			{
				foreach (GameObject g in nodes)
					foreach (Component c in g.m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb is null || !mb.m_Awoken) continue;
						Disable(mb);
						foreach (Coroutine co in Coroutines) if (ReferenceEquals(co.m_Owner, mb)) co.m_Done = true;
					}
			}
		}

		// ---- messages ----

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methodCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t.Assembly != engineAssembly; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) list.Add(m);
			return methodCache[key] = list.ToArray();
		}

		internal static bool Call(MonoBehaviour mb, string name) { return Invoke(mb, name, null); }

		// Calls the method by name on the script: one taking the value when it fits, else one
		// taking nothing. A method returning IEnumerator runs as a coroutine, as in Unity.
		internal static bool Invoke(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo[] ms = Methods(mb.GetType(), name);
			if (ms.Length == 0) return false;
			// Without a value, the method taking nothing is the one called, as in Unity.
			MethodInfo pick = arg == null ? Array.Find(ms, m => m.GetParameters().Length == 0) : null;
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (pick == null && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
			}
			if (pick == null) pick = Array.Find(ms, m => m.GetParameters().Length == 0);
			if (pick == null) pick = ms[0];
			object[] args = null;
			if (pick.GetParameters().Length == 1)
			{
				Type pt = pick.GetParameters()[0].ParameterType;
				args = new object[] { pt.IsInstanceOfType(arg) ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try
			{
				object r = pick.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
				IEnumerator routine = r as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine);
			}
			catch (Exception e) { Debug.LogException(e); }
			return true;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			if (go.m_Template || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (!(mb is null) && Object.Alive(mb)) any |= Invoke(mb, name, value);
			}
			return any;
		}

		// ---- invokes and coroutines ----

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
		{
			Invokes.Add(new Invocation { owner = mb, method = method, at = Now + time, rate = rate });
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in Invokes.ToArray())
			{
				if (!Invokes.Contains(inv)) continue;
				if (!Object.Alive(inv.owner)) { Invokes.Remove(inv); continue; }
				if (Now < inv.at - 1e-6) continue;
				if (inv.rate > 0f) inv.at += inv.rate; else Invokes.Remove(inv);
				if (!Invoke(inv.owner, inv.method, null))
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.m_GameObject.m_Template || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_Routine = routine, m_Owner = owner };
			Coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || co.m_Done)
			{
				co.m_Done = true;
				Coroutines.Remove(co);
				foreach (Coroutine waiter in Coroutines.ToArray())
					if (ReferenceEquals(waiter.m_Wait, co) && !waiter.m_Done) Step(waiter);
				return;
			}
			co.m_Wait = co.m_Routine.Current;
			co.m_ResumeFrame = FrameCount + 1;
			WaitForSeconds w = co.m_Wait as WaitForSeconds;
			if (w != null) co.m_ResumeTime = Now + w.m_Seconds;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in Coroutines.ToArray())
			{
				if (co.m_Done || !Object.Alive(co.m_Owner)) { co.m_Done = true; continue; }
				object w = co.m_Wait;
				bool ready;
				if (w is WaitForSeconds) ready = Now >= co.m_ResumeTime - 1e-6;
				else if (w is Coroutine) ready = ((Coroutine)w).m_Done;
				else if (w is WWW) ready = ((WWW)w).isDone && FrameCount >= co.m_ResumeFrame;
				else ready = FrameCount >= co.m_ResumeFrame;
				if (ready) Step(co);
			}
			Coroutines.RemoveAll(c => c.m_Done);
		}

		// ---- destroying ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			destroys.Add(new KeyValuePair<Object, double>(obj, Now + t));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, double> d in destroys.ToArray())
			{
				if (Now < d.Value - 1e-6) continue;
				destroys.Remove(d);
				DestroyNow(d.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			if (go is null && comp is null) { obj.m_Destroyed = true; return; }
			List<GameObject> nodes = go is null ? new List<GameObject>() : Tree(go, false);
			List<Component> comps = new List<Component>();
			foreach (GameObject g in nodes) comps.AddRange(g.m_Components);
			if (!(comp is null)) comps.Add(comp);

			foreach (Component c in comps)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (!(mb is null)) Disable(mb);
			}
			foreach (Component c in comps)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (!(mb is null) && mb.m_Awoken) Call(mb, "OnDestroy");
			}
			foreach (Component c in comps) c.m_Destroyed = true;
			if (!(go is null))
			{
				Transform p = go.m_Transform.m_Parent;
				if (!(p is null)) p.m_Children.Remove(go.m_Transform);
				foreach (GameObject g in nodes) { g.m_Destroyed = true; Objects.Remove(g); }
			}
			else comp.m_GameObject.m_Components.Remove(comp);
			Behaviours.RemoveAll(b => b.m_Destroyed);
			pendingStart.RemoveAll(b => b.m_Destroyed);
			Invokes.RemoveAll(i => i.owner.m_Destroyed);
			foreach (Coroutine co in Coroutines) if (co.m_Owner.m_Destroyed) co.m_Done = true;
		}

		// ---- cloning ----

		internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (src is null && original is Component) src = ((Component)original).m_GameObject;
			if (src is null) return original.CloneAsset();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			GameObject root = CloneTree(src, map, made);
			root.name = src.name + "(Clone)";
			if (position.HasValue)
			{
				root.m_Transform.m_LocalPosition = position.Value;
				root.m_Transform.m_LocalRotation = rotation;
			}
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is MonoBehaviour) Serialization.CopyFields(pair.Key, pair.Value, map);
			foreach (GameObject g in made) { g.m_Template = false; Objects.Add(g); }
			if (root.activeInHierarchy) ActiveChanged(root, false);
			return original is GameObject ? root : map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject g = new GameObject(src.name, true);
			made.Add(g);
			g.tag = src.tag;
			g.layer = src.layer;
			g.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = g;
			g.m_Components.Clear();
			foreach (Component c in src.m_Components)
			{
				Component copy = c.CloneFor(g);
				g.m_Components.Add(copy);
				map[c] = copy;
			}
			g.m_Transform = (Transform)g.m_Components[0];
			foreach (Transform child in src.m_Transform.m_Children)
			{
				GameObject gc = CloneTree(child.m_GameObject, map, made);
				gc.m_Transform.m_Parent = g.m_Transform;
				g.m_Transform.m_Children.Add(gc.m_Transform);
			}
			return g;
		}

		// ---- finding ----

		// The object's components, or with children those of the active objects of its tree.
		internal static T[] Collect<T>(GameObject go, bool children, bool firstOnly)
		{
			List<T> list = new List<T>();
			foreach (GameObject g in children ? Tree(go, true) : new List<GameObject> { go })
				if (!children || g.activeInHierarchy)
					foreach (Component c in g.m_Components)
						if (c is T && !c.m_Destroyed)
						{
							list.Add((T)(object)c);
							if (firstOnly) return list.ToArray();
						}
			return list.ToArray();
		}

		internal static bool PathMatches(GameObject go, string path)
		{
			if (path.IndexOf('/') < 0) return go.name == path;
			string[] parts = path.Split('/');
			Transform t = go.m_Transform;
			int i = parts.Length - 1;
			for (; i >= 0 && parts[i].Length > 0; i--)
			{
				if (t is null || t.m_GameObject.name != parts[i]) return false;
				t = t.m_Parent;
			}
			return i < 0 || t is null;
		}

		internal static List<Camera> CamerasByDepth()
		{
			List<Camera> cams = new List<Camera>();
			foreach (GameObject go in Objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.m_Components)
						if (c is Camera && ((Camera)c).enabled) cams.Add((Camera)c);
			cams.Sort((a, b) => b.depth.CompareTo(a.depth));
			return cams;
		}

		// OnMouseDown to the collider under the pointer when the button goes down, OnMouseDrag to
		// it while held, OnMouseUp on release (as Unity's SendMouseEvents).
		static void DispatchMouse()
		{
			GameObject hitGo = null;
			Vector3 mp = Input.mousePosition;
			if (mp.x >= 0 && mp.y >= 0 && mp.x < Screen.width && mp.y < Screen.height)
				foreach (Camera cam in CamerasByDepth())
				{
					RaycastHit hit;
					if (Physics.Cast(cam.ScreenPointToRay(mp), out hit, cam.farClipPlane, cam.cullingMask & ~(1 << 2)))
					{
						Rigidbody rb = hit.rigidbody;
						hitGo = rb is null ? hit.collider.m_GameObject : rb.m_GameObject;
						break;
					}
				}
			// Only OnMouseDown, OnMouseDrag and OnMouseUp are sent. Unity's mouse events also send
			// OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseUpAsButton, which nothing here
			// does.
			if (Input.GetMouseButtonDown(0))
			{
				if (!(hitGo is null)) { mouseDownTarget = hitGo; Send(hitGo, "OnMouseDown", null); }
			}
			else if (!Input.GetMouseButton(0))
			{
				if (Object.Alive(mouseDownTarget)) Send(mouseDownTarget, "OnMouseUp", null);
				mouseDownTarget = null;
			}
			else if (Object.Alive(mouseDownTarget)) Send(mouseDownTarget, "OnMouseDrag", null);
		}

		internal static void Reset()
		{
			foreach (GameObject go in Objects.ToArray())
				if (Object.Alive(go) && go.m_Transform.m_Parent is null) DestroyNow(go);
			Objects.Clear();
			Behaviours.Clear();
			pendingStart.Clear();
			Invokes.Clear();
			Coroutines.Clear();
			destroys.Clear();
			mouseDownTarget = null;
			FrameCount = 0;
			Input.ResetState();
			GUI.ResetState();
			TouchScreenKeyboard.ResetState();
			Resources.ClearCache();
			PlayerPrefs.Reload();
		}
	}
}

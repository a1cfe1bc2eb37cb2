// Part of the plain stand-in for the Unity engine (not Unity itself): Object, GameObject,
// Component, Behaviour, MonoBehaviour, Transform, coroutine yield types and attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator m_Routine;
		internal MonoBehaviour m_Owner;
		internal bool m_Done;
		internal object m_Wait;
		internal double m_ResumeTime;
		internal int m_ResumeFrame;
		internal Coroutine() { }
	}

	public class Object
	{
		static int s_NextId;
		internal static int NextId() { return ++s_NextId; }
		internal int m_InstanceID = NextId();
		internal bool m_Destroyed;
		string m_Name = "";

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		internal virtual Object CloneAsset()
		{
			Object o = (Object)MemberwiseClone();
			o.m_InstanceID = NextId();
			o.m_Name = m_Name + "(Clone)";
			return o;
		}
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return m_InstanceID; }
		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o is null && other != null) return false;
			return Same(this, o);
		}

		internal static bool Alive(Object o) { return !(o is null) && !o.m_Destroyed; }
		static bool Same(Object a, Object b)
		{
			bool an = !Alive(a), bn = !Alive(b);
			if (an && bn) return true;
			if (an || bn) return false;
			return ReferenceEquals(a, b);
		}
		public static bool operator ==(Object a, Object b) { return Same(a, b); }
		public static bool operator !=(Object a, Object b) { return !Same(a, b); }
		public static implicit operator bool(Object exists) { return Alive(exists); }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

		// At the end of the frame (or after t seconds).
		public static void Destroy(Object obj, float t = 0f) { if (Alive(obj)) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		// There is one scene and no scene loads, so every object already survives them.
		public static void DontDestroyOnLoad(Object target) { }

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c) && Alive(c)) return c;
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_Template;
		internal Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool template)
		{
			this.name = name;
			m_Template = template;
			m_Transform = (Transform)Engine.AttachComponent(this, typeof(Transform));
			if (!template) Engine.Objects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is kept as a tag here, unlike Unity, which throws when a tag that is not
		/// defined in its tag manager is set.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept as the layer here; Unity logs an error and keeps the old layer for a
		/// value outside 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; !(t is null); t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			Engine.ActiveChanged(this, was);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Objects)
				if (go.activeInHierarchy && Engine.PathMatches(go, name)) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array here, and null from
			// FindGameObjectWithTag, unlike Unity, which throws for such a tag.
			return Engine.Objects.FindAll(go => go.activeInHierarchy && go.tag == tag).ToArray();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			Component c = Engine.AttachComponent(this, componentType);
			if (!m_Template && activeInHierarchy) Engine.AwakeAndEnable(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Engine.Collect<T>(this, false, false); }
		public T GetComponentInChildren<T>()
		{
			T[] all = Engine.Collect<T>(this, true, true);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return Engine.Collect<T>(this, true, false); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = m_Transform; !(t is null); t = t.m_Parent)
				any |= Engine.Send(t.m_GameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }
		internal override string GetName() { return m_GameObject.name; }
		internal override void SetName(string value) { m_GameObject.name = value; }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, null, options); }
		public void SendMessageUpwards(string methodName) { m_GameObject.SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { m_GameObject.SendMessageUpwards(methodName, null, options); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		// A copy of this component for a clone of its GameObject; scripts override this in
		// MonoBehaviour, engine parts keep their state by a memberwise copy.
		internal virtual Component CloneFor(GameObject owner)
		{
			Component c = (Component)MemberwiseClone();
			c.m_InstanceID = NextId();
			c.m_GameObject = owner;
			c.AfterClone();
			return c;
		}
		internal virtual void AfterClone() { }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb is null) return;
				if (!value) Engine.Disable(mb);
				else if (mb.m_Awoken && !m_GameObject.m_Template && m_GameObject.activeInHierarchy) Engine.Enable(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_Live;

		internal override Component CloneFor(GameObject owner)
		{
			// The clone is a new instance of the script type that takes over only enabled, so its
			// other fields keep their initializer values; Unity's Instantiate copies the
			// serialized fields of the original.
			MonoBehaviour c = (MonoBehaviour)Activator.CreateInstance(GetType(), true);
			c.m_GameObject = owner;
			c.enabled = enabled;
			return c;
		}

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}
		public void CancelInvoke(string methodName)
		{
			Engine.Invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
		}
		public bool IsInvoking(string methodName)
		{
			return Engine.Invokes.Exists(i => i.owner == (object)this && i.method == methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.Coroutines) if (c.m_Owner == (object)this) c.m_Done = true;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		internal Vector3 lossyScale
		{
			// Scales are multiplied axis by axis, with rotation ignored; Unity's lossyScale gives
			// other values when a rotated ancestor has a non-uniform scale.
			get { return m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		internal Vector3 up { get { return rotation * Vector3.up; } }
		internal Vector3 right { get { return rotation * Vector3.right; } }

		// The world position, rotation and scale stay, as in Unity.
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (ReferenceEquals(value, m_Parent)) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				bool was = m_GameObject.activeInHierarchy;
				if (!(m_Parent is null)) m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if (!(value is null)) value.m_Children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value is null ? Vector3.one : value.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				Engine.ActiveChanged(m_GameObject, was);
			}
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; !(t is null); t = t.m_Parent) if (ReferenceEquals(t, parent)) return true;
			return false;
		}

		public int childCount { get { return m_Children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here; Unity throws a
		/// UnityException instead.
		/// </summary>
		public Transform GetChild(int index) { return m_Children[index]; }
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_Children)
					if (c.m_GameObject.name == part) { next = c; break; }
				if (next is null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 r = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return m_Parent is null ? r : m_Parent.TransformPoint(r);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (!(m_Parent is null)) p = m_Parent.InverseTransformPoint(p);
			p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
		}

		internal override Component CloneFor(GameObject owner)
		{
			Transform t = new Transform();
			t.m_GameObject = owner;
			t.m_LocalPosition = m_LocalPosition;
			t.m_LocalRotation = m_LocalRotation;
			t.m_LocalScale = m_LocalScale;
			return t;
		}
	}
}

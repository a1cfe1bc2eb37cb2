// Part of the plain stand-in for the Unity engine (not Unity itself): colliders, a rigidbody that
// keeps what is set on it (there is no simulation), and raycasts against the enabled box and
// sphere colliders of active objects.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; !(t is null); t = t.m_Parent)
				{
					Rigidbody rb = t.m_GameObject.GetComponent<Rigidbody>();
					if (!(rb is null)) return rb;
				}
				return null;
			}
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// The distance along the (unit) ray where it enters the collider, or -1.
		internal virtual float Enter(Ray ray, out Vector3 normal) { normal = Vector3.zero; return -1f; }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
					b.Encapsulate(t.TransformPoint(center + Vector3.Scale(corner, size)));
				}
				return b;
			}
		}

		// Slab test in the box's own space; the mapping is affine, so the ray parameter there is
		// the world distance.
		internal override float Enter(Ray ray, out Vector3 normal)
		{
			normal = Vector3.zero;
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(ray.origin) - center;
			Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - t.InverseTransformPoint(ray.origin);
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float half = Math.Abs(size[i]) * 0.5f;
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < -half || o[i] > half) return -1f;
					continue;
				}
				float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
			}
			if (tmin > tmax || tmin < 0f || axis < 0) return -1f;
			Vector3 n = Vector3.zero;
			n[axis] = sign;
			normal = t.TransformDirection(n).normalized;
			return tmin;
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		public override Bounds bounds
		{
			get { float r = WorldRadius; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f); }
		}

		internal override float Enter(Ray ray, out Vector3 normal)
		{
			normal = Vector3.zero;
			Vector3 c = transform.TransformPoint(center);
			float r = WorldRadius;
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
			if (q < 0f) return -1f;
			float disc = b * b - q;
			if (disc < 0f) return -1f;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0f) return -1f;
			normal = (ray.GetPoint(t) - c).normalized;
			return t;
		}
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Impulse) velocity += force / mass;
			else if (mode == ForceMode.VelocityChange) velocity += force;
		}
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray, out hitInfo, distance, layerMask);
		}

		internal static bool Cast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (GameObject go in Engine.Objects)
			{
				if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					Collider col = c as Collider;
					if (col is null || !col.enabled || col.m_Destroyed) continue;
					Vector3 n;
					float t = col.Enter(ray, out n);
					if (t < 0f || t > distance || t >= best) continue;
					best = t;
					hitInfo = new RaycastHit { m_Collider = col, point = ray.GetPoint(t), normal = n, distance = t };
				}
			}
			return !float.IsPositiveInfinity(best);
		}
	}
}

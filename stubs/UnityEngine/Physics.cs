// Part of the plain stand-in for the Unity engine (not Unity itself): colliders, a rigidbody that
// keeps what is set on it (there is no simulation), and raycasts against the enabled box and
// sphere colliders of active objects.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1 }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		internal Rigidbody attachedRigidbody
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

		// The distance along the (unit) ray where it enters the collider, or -1.
		internal virtual float Enter(Ray ray) { return -1f; }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// Slab test in the box's own space; the mapping is affine, so the ray parameter there is
		// the world distance.
		internal override float Enter(Ray ray)
		{
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(ray.origin) - center;
			Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - t.InverseTransformPoint(ray.origin);
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float half = Math.Abs(size[i]) * 0.5f;
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < -half || o[i] > half) return -1f;
					continue;
				}
				float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			return tmin > tmax || tmin < 0f ? -1f : tmin;
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override float Enter(Ray ray)
		{
			Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
			float disc = b * b - q;
			if (q < 0f || disc < 0f) return -1f;
			return -b - (float)Math.Sqrt(disc);
		}
	}

	// There is no simulation: forces move nothing.
	public sealed class Rigidbody : Component
	{
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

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
					float t = col.Enter(ray);
					if (t < 0f || t > distance || t >= best) continue;
					best = t;
					hitInfo = new RaycastHit { m_Collider = col, point = ray.GetPoint(t) };
				}
			}
			return !float.IsPositiveInfinity(best);
		}
	}
}

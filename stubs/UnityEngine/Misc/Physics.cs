// Stand-in for Unity's engine (colliders, rigidbodies, Physics): a body moves by its velocity, with no gravity or collisions; a raycast tests the ray against enabled box and sphere colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public enum ForceMode2D
	{
		Force = 0,
		Impulse = 1
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// World-space bounds; a collider without a shape of its own covers its transform's position.
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		// Distance along the ray to the collider's surface, or -1 when the ray misses it.
		internal virtual float Intersect(Ray ray, float maxDistance)
		{
			return -1f;
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float d = Intersect(ray, maxDistance);
			if (d < 0f)
			{
				return false;
			}
			hitInfo = RaycastHit.Make(this, ray, d);
			return true;
		}

		// The ray in the collider's local space keeps the world parameter, so the distance carries over.
		internal float IntersectLocalBox(Ray ray, float maxDistance, Vector3 center, Vector3 size)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 min = center - size * 0.5f;
			Vector3 max = center + size * 0.5f;
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				if (Math.Abs(d[axis]) < 1E-12f)
				{
					if (o[axis] < min[axis] || o[axis] > max[axis])
					{
						return -1f;
					}
					continue;
				}
				float t1 = (min[axis] - o[axis]) / d[axis];
				float t2 = (max[axis] - o[axis]) / d[axis];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			// A ray that starts inside the box does not hit it, as in Unity.
			if (near > far || near < 0f)
			{
				return -1f;
			}
			return near <= maxDistance ? near : -1f;
		}

		internal Bounds WorldBoxBounds(Vector3 center, Vector3 size)
		{
			Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(corner, size)));
			}
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get { return WorldBoxBounds(center, size); }
		}

		internal override float Intersect(Ray ray, float maxDistance)
		{
			return IntersectLocalBox(ray, maxDistance, center, size);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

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
			get { return new Bounds(transform.TransformPoint(center), Vector3.one * (WorldRadius * 2f)); }
		}

		internal override float Intersect(Ray ray, float maxDistance)
		{
			Vector3 c = transform.TransformPoint(center);
			float r = WorldRadius;
			Vector3 m = ray.origin - c;
			float b = Vector3.Dot(m, ray.direction);
			float k = Vector3.Dot(m, m) - r * r;
			// A ray that starts inside the sphere does not hit it, as in Unity.
			if (k <= 0f || b > 0f)
			{
				return -1f;
			}
			float disc = b * b - k;
			if (disc < 0f)
			{
				return -1f;
			}
			float t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
			return t <= maxDistance ? t : -1f;
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public struct RaycastHit
	{
		Collider hitCollider;
		float hitDistance;

		internal static RaycastHit Make(Collider collider, Ray ray, float distance)
		{
			RaycastHit h = new RaycastHit();
			h.hitCollider = collider;
			h.hitDistance = distance;
			return h;
		}

		public Collider collider
		{
			get { return hitCollider; }
		}

		public Transform transform
		{
			get { return hitCollider != null ? hitCollider.transform : null; }
		}

		public float distance
		{
			get { return hitDistance; }
			set { hitDistance = value; }
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
		public RigidbodyConstraints constraints;
		public Vector3 centerOfMass;

		// Forces change the velocity as one physics step would.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
			{
				return;
			}
			velocity += Change(force, mode);
		}

		// The force at a point also turns the body about its centre of mass (unit inertia).
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force), mode);
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (isKinematic)
			{
				return;
			}
			angularVelocity += Change(torque, mode);
		}

		public void AddTorque(Vector3 torque)
		{
			AddTorque(torque, ForceMode.Force);
		}

		// The physics step after FixedUpdate, once a frame (paused at time scale 0): a body that is not kinematic moves by
		// its velocity on the axes it is free on. No gravity, no collisions.
		internal static void Step()
		{
			if (Time.timeScale == 0f)
			{
				return;
			}
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody rb = (Rigidbody)o;
				if (!rb.isKinematic)
				{
					Vector3 v = rb.velocity;
					RigidbodyConstraints c = rb.constraints;
					v = new Vector3((c & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : v.x, (c & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : v.y, (c & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : v.z);
					rb.transform.position += v * Time.fixedDeltaTime;
				}
			}
		}

		Vector3 Change(Vector3 amount, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Impulse: return amount / mass;
				case ForceMode.VelocityChange: return amount;
				case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
				default: return amount / mass * Time.fixedDeltaTime;
			}
		}
	}

	public enum RigidbodyType2D
	{
		Dynamic = 0,
		Kinematic = 1,
		Static = 2
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1f;
		public RigidbodyType2D bodyType;

		public bool isKinematic
		{
			get { return bodyType == RigidbodyType2D.Kinematic; }
			set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		}

		public void AddForce(Vector2 force)
		{
			AddForce(force, ForceMode2D.Force);
		}

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			if (isKinematic)
			{
				return;
			}
			velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
		}
	}

	public class Collision
	{
		Collider otherCollider;
		Vector3 relative;

		public Collision()
		{
		}

		// Stand-in only: what a host or test passes with OnCollisionEnter.
		public Collision(Collider collider, Vector3 relativeVelocity)
		{
			otherCollider = collider;
			relative = relativeVelocity;
		}

		public Collider collider
		{
			get { return otherCollider; }
		}

		public GameObject gameObject
		{
			get { return otherCollider != null ? otherCollider.gameObject : null; }
		}

		public Vector3 relativeVelocity
		{
			get { return relative; }
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static bool queriesHitTriggers = true;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		// The nearest enabled collider in an active object on the mask's layers.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = new RaycastHit();
			if (all.Length == 0)
			{
				return false;
			}
			hitInfo = all[0];
			return true;
		}

		// Hits sorted nearest first (Unity leaves them unordered).
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Object[] found = Object.FindObjectsOfType(typeof(Collider));
			if (found != null)
			{
				foreach (Object o in found)
				{
					Collider c = o as Collider;
					if (c == null || !c.enabled || c.gameObject == null || !c.gameObject.activeInHierarchy)
					{
						continue;
					}
					if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers))
					{
						continue;
					}
					RaycastHit hit;
					if (c.Raycast(ray, out hit, maxDistance))
					{
						hits.Add(hit);
					}
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
	}
}

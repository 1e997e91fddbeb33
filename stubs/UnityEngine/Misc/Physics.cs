// Stand-in for Unity's engine (colliders, rigidbodies, Physics): no simulation; a raycast tests the ray against enabled box, sphere and capsule colliders.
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

	public enum QueryTriggerInteraction
	{
		UseGlobal = 0,
		Ignore = 1,
		Collide = 2
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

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

	// Tested as the box around the capsule.
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		Vector3 BoxSize
		{
			get
			{
				Vector3 s = Vector3.one * (radius * 2f);
				s[direction] = Math.Max(height, radius * 2f);
				return s;
			}
		}

		public override Bounds bounds
		{
			get { return WorldBoxBounds(center, BoxSize); }
		}

		internal override float Intersect(Ray ray, float maxDistance)
		{
			return IntersectLocalBox(ray, maxDistance, center, BoxSize);
		}
	}

	// Meshes are not loaded, so a mesh collider is never hit.
	public class MeshCollider : Collider
	{
		public bool convex;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public Rigidbody2D attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody2D>(); }
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public struct RaycastHit
	{
		Collider hitCollider;
		Vector3 hitPoint;
		Vector3 hitNormal;
		float hitDistance;

		internal static RaycastHit Make(Collider collider, Ray ray, float distance)
		{
			RaycastHit h = new RaycastHit();
			h.hitCollider = collider;
			h.hitDistance = distance;
			h.hitPoint = ray.GetPoint(distance);
			h.hitNormal = -ray.direction;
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

		public Rigidbody rigidbody
		{
			get { return hitCollider != null ? hitCollider.attachedRigidbody : null; }
		}

		public Vector3 point
		{
			get { return hitPoint; }
			set { hitPoint = value; }
		}

		public Vector3 normal
		{
			get { return hitNormal; }
			set { hitNormal = value; }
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
		public float drag;
		public float angularDrag = 0.05f;
		public RigidbodyConstraints constraints;
		public bool detectCollisions = true;
		public Vector3 centerOfMass;

		[NonSerialized] bool sleeping;

		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set
			{
				if (value)
				{
					constraints |= RigidbodyConstraints.FreezeRotation;
				}
				else
				{
					constraints &= ~RigidbodyConstraints.FreezeRotation;
				}
			}
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		// Forces change the velocity as one physics step would; nothing moves the body.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
			{
				return;
			}
			velocity += Change(force, mode);
			sleeping = false;
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(float x, float y, float z)
		{
			AddForce(new Vector3(x, y, z), ForceMode.Force);
		}

		public void AddForce(float x, float y, float z, ForceMode mode)
		{
			AddForce(new Vector3(x, y, z), mode);
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode)
		{
			AddForce(transform.TransformDirection(force), mode);
		}

		public void AddRelativeForce(Vector3 force)
		{
			AddRelativeForce(force, ForceMode.Force);
		}

		// The force at a point also turns the body about its centre of mass (unit inertia).
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force), mode);
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			AddForceAtPosition(force, position, ForceMode.Force);
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (isKinematic)
			{
				return;
			}
			angularVelocity += Change(torque, mode);
			sleeping = false;
		}

		public void AddTorque(Vector3 torque)
		{
			AddTorque(torque, ForceMode.Force);
		}

		public void AddTorque(float x, float y, float z)
		{
			AddTorque(new Vector3(x, y, z), ForceMode.Force);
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

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			transform.rotation = rot;
		}

		public void Sleep()
		{
			sleeping = true;
		}

		public void WakeUp()
		{
			sleeping = false;
		}

		public bool IsSleeping()
		{
			return sleeping;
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
		public float angularVelocity;
		public float mass = 1f;
		public float gravityScale = 1f;
		public bool simulated = true;
		public bool freezeRotation;
		public RigidbodyType2D bodyType;

		public bool isKinematic
		{
			get { return bodyType == RigidbodyType2D.Kinematic; }
			set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		}

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = value; }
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

		public void MovePosition(Vector2 position)
		{
			transform.position = position;
		}
	}

	public struct ContactPoint
	{
		internal Vector3 pointValue;
		internal Vector3 normalValue;
		internal Collider thisColliderValue;
		internal Collider otherColliderValue;

		public Vector3 point
		{
			get { return pointValue; }
		}

		public Vector3 normal
		{
			get { return normalValue; }
		}

		public Collider thisCollider
		{
			get { return thisColliderValue; }
		}

		public Collider otherCollider
		{
			get { return otherColliderValue; }
		}
	}

	public class Collision
	{
		Collider otherCollider;
		Vector3 relative;
		ContactPoint[] contactList = new ContactPoint[0];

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

		public Transform transform
		{
			get { return otherCollider != null ? otherCollider.transform : null; }
		}

		public Rigidbody rigidbody
		{
			get { return otherCollider != null ? otherCollider.attachedRigidbody : null; }
		}

		public Vector3 relativeVelocity
		{
			get { return relative; }
		}

		public Vector3 impulse
		{
			get { return Vector3.zero; }
		}

		public ContactPoint[] contacts
		{
			get { return contactList; }
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static bool queriesHitTriggers = true;

		public static bool Raycast(Vector3 origin, Vector3 direction)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, float maxDistance)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, maxDistance, layerMask);
		}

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

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			return RaycastAll(ray, maxDistance, DefaultRaycastLayers);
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

// A stand-in for the game engine's physics (not the engine itself): no simulation. Rays test the
// world bounds (axis-aligned boxes) of enabled colliders on active objects; collisions and
// triggers are delivered by SendMessage("OnCollisionEnter", new Collision(...)) / ("OnTriggerEnter", collider).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Rigidbody attachedRigidbody { get { return m_GameObject.GetComponentInParent<Rigidbody>(); } }

		// The world bounds of a local box: the box of its 8 transformed corners.
		internal Bounds WorldBounds(Bounds aLocal)
		{
			Transform t = transform;
			Vector3 c = aLocal.center, e = aLocal.extents;
			Bounds world = new Bounds(t.TransformPoint(c - e), Vector3.zero);
			for (int i = 1; i < 8; i++)
				world.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) != 0 ? -e.x : e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
			return world;
		}

		internal static Mesh FilterMesh(GameObject aGameObject)
		{
			MeshFilter filter = aGameObject.GetComponent<MeshFilter>();
			return filter != null ? filter.sharedMesh : null;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return WorldBounds(new Bounds(center, size)); } }

		// Added by a script, the box fits the object's mesh, as in the engine.
		internal override void OnAdd()
		{
			Mesh mesh = FilterMesh(gameObject);
			if (mesh != null) { center = mesh.bounds.center; size = mesh.bounds.size; }
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		public override Bounds bounds { get { return sharedMesh != null ? WorldBounds(sharedMesh.bounds) : base.bounds; } }
		internal override void OnAdd() { sharedMesh = FilterMesh(gameObject); }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;
		public bool isKinematic;
		public float mass = 1f;
		public RigidbodyConstraints constraints;

		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}

		// The velocity change one fixed step (Time.fixedDeltaTime) of the force would make.
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		// Stand-in only: a collision with aCollider at one contact point.
		public Collision(Collider aCollider, Vector3 aPoint, Vector3 aNormal)
		{
			collider = aCollider;
			contacts = new ContactPoint[] { new ContactPoint { point = aPoint, normal = aNormal, otherCollider = aCollider } };
		}

		public Collider collider { get; private set; }
		public ContactPoint[] contacts { get; private set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Vector3 relativeVelocity { get { Rigidbody r = rigidbody; return r != null ? r.velocity : Vector3.zero; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (GameObject go in Engine.objects)
			{
				if (go.m_Destroyed || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					Collider collider = c as Collider;
					if ((object)collider == null || collider.m_Destroyed || !collider.enabled) continue;
					float near, far;
					int axis;
					// A ray that starts inside a collider does not hit it, as in the engine.
					if (!collider.bounds.Slab(ray.origin, ray.direction, out near, out far, out axis) || near < 0f || near > maxDistance) continue;
					if (hit && near >= hitInfo.distance) continue;
					Vector3 normal = Vector3.zero;
					normal[axis] = ray.direction[axis] > 0f ? -1f : 1f;
					hitInfo = new RaycastHit { point = ray.GetPoint(near), normal = normal, distance = near, collider = collider };
					hit = true;
				}
			}
			return hit;
		}

		public static bool Linecast(Vector3 start, Vector3 end) { return Linecast(start, end, DefaultRaycastLayers); }
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			RaycastHit hitInfo;
			Vector3 direction = end - start;
			return Raycast(new Ray(start, direction), out hitInfo, direction.magnitude, layerMask);
		}
	}
}

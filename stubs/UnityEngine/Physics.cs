// Stand-in for the game engine (UnityEngine): not the engine; colliders are boxes (their world
// bounds), Physics.Raycast finds the nearest one a ray enters, CharacterController moves a box that
// stops at other colliders, and RaiseCollisions sends OnCollisionEnter when boxes start touching.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		CollidedSides = 1,
		Above = 2,
		CollidedAbove = 2,
		Below = 4,
		CollidedBelow = 4
	}

	/// A collider without a shape of its own is a unit cube on its transform.
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// The world-space axis-aligned box around the (rotated, scaled) shape.
		public Bounds bounds { get { return WorldBounds(); } }

		internal virtual Bounds WorldBounds() { return Box(Vector3.zero, Vector3.one); }

		/// The world box around a local box (center, size) under the transform.
		internal Bounds Box(Vector3 center, Vector3 size) { return BoxOn(transform, center, size); }

		internal static Bounds BoxOn(Transform t, Vector3 center, Vector3 size)
		{
			Quaternion q = t.rotation;
			Vector3 s = t.lossyScale;
			Vector3 h = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
			Vector3 r = q * Vector3.right, u = q * Vector3.up, f = q * Vector3.forward;
			Vector3 e = new Vector3(
				Math.Abs(r.x) * h.x + Math.Abs(u.x) * h.y + Math.Abs(f.x) * h.z,
				Math.Abs(r.y) * h.x + Math.Abs(u.y) * h.y + Math.Abs(f.y) * h.z,
				Math.Abs(r.z) * h.x + Math.Abs(u.z) * h.y + Math.Abs(f.z) * h.z);
			return new Bounds(t.position + q * Vector3.Scale(center, s), e * 2f);
		}

		/// Whether the collider is under the transform (itself or a child of it).
		internal bool Under(Transform root)
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t == root) return true;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldBounds() { return Box(center, size); }
	}

	/// An upright box (2*radius wide, height tall) that moves with Move/SimpleMove and stops at
	/// other colliders; it climbs what is no higher than stepOffset above its bottom.
	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float height = 2f;
		public float radius = 0.5f;
		public float skinWidth = 0.08f;
		public float stepOffset = 0.3f;
		CollisionFlags flags;
		float fallSpeed;

		public CollisionFlags collisionFlags { get { return flags; } }
		public bool isGrounded { get { return (flags & CollisionFlags.Below) != 0; } }

		internal override Bounds WorldBounds() { return BoxAt(transform.position); }

		Bounds BoxAt(Vector3 position)
		{
			Vector3 s = transform.lossyScale;
			float w = 2f * radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			return new Bounds(position + Vector3.Scale(center, s), new Vector3(w, Math.Max(height * Math.Abs(s.y), w), w));
		}

		static bool Across(Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.z <= b.max.z && a.max.z >= b.min.z;
		}

		public CollisionFlags Move(Vector3 motion)
		{
			CollisionFlags result = CollisionFlags.None;
			List<Collider> others = new List<Collider>();
			foreach (Collider c in Physics.ActiveColliders())
				if (!c.isTrigger && !c.Under(transform)) others.Add(c);
			Vector3 pos = transform.position;
			Bounds now = BoxAt(pos);

			// Sideways: stopped by a collider it would newly overlap that stands above the step height.
			Vector3 side = new Vector3(motion.x, 0f, motion.z);
			if (side.x != 0f || side.z != 0f)
			{
				Bounds moved = BoxAt(pos + side);
				bool blocked = false;
				foreach (Collider c in others)
				{
					Bounds b = c.bounds;
					if (b.Intersects(moved) && !b.Intersects(now) && b.max.y > moved.min.y + stepOffset) { blocked = true; break; }
				}
				if (blocked) result |= CollisionFlags.Sides;
				else pos += side;
			}

			// Up or down: stops on the nearest collider top below its middle (one it stands in pushes
			// it up out of it) or under the nearest bottom above it.
			if (motion.y != 0f)
			{
				Bounds here = BoxAt(pos), moved = BoxAt(pos + new Vector3(0f, motion.y, 0f));
				bool hit = false;
				float stop = motion.y < 0f ? float.NegativeInfinity : float.PositiveInfinity;
				foreach (Collider c in others)
				{
					Bounds b = c.bounds;
					if (!b.Intersects(moved)) continue;
					if (motion.y < 0f && b.max.y <= here.center.y) { stop = Math.Max(stop, b.max.y); hit = true; }
					else if (motion.y > 0f && b.min.y >= here.max.y - skinWidth) { stop = Math.Min(stop, b.min.y); hit = true; }
				}
				if (!hit) pos.y += motion.y;
				else if (motion.y < 0f) { pos.y += stop - here.min.y; result |= CollisionFlags.Below; }
				else { pos.y += stop - here.max.y; result |= CollisionFlags.Above; }
			}

			// Standing on something (its top within skinWidth of the bottom) counts as grounded.
			if ((result & CollisionFlags.Below) == 0)
			{
				Bounds here = BoxAt(pos);
				foreach (Collider c in others)
				{
					Bounds b = c.bounds;
					if (Across(b, here) && Math.Abs(b.max.y - here.min.y) <= skinWidth) { result |= CollisionFlags.Below; break; }
				}
			}

			transform.position = pos;
			flags = result;
			return result;
		}

		/// Moves at speed (units per second) sideways; gravity pulls it down until it stands on something.
		public bool SimpleMove(Vector3 speed)
		{
			float dt = Time.deltaTime;
			if (isGrounded) fallSpeed = 0f;
			fallSpeed += Physics.gravity.y * dt;
			Move(new Vector3(speed.x * dt, fallSpeed * dt, speed.z * dt));
			if (isGrounded) fallSpeed = 0f;
			return isGrounded;
		}
	}

	/// What OnCollisionEnter is told: the other collider.
	public class Collision
	{
		readonly Collider other;

		internal Collision(Collider other) { this.other = other; }

		public GameObject gameObject { get { return other.gameObject; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		/// The enabled colliders on active objects.
		internal static List<Collider> ActiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled) list.Add(c);
			return list;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers); }

		/// The nearest collider box the ray enters within maxDistance, on a layer in layerMask; a
		/// box that holds the ray's origin is not hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Ray ray = new Ray(origin, direction);
			bool found = false;
			float best = maxDistance;
			foreach (Collider c in ActiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				float d;
				if (b.Contains(origin) || !b.IntersectRay(ray, out d) || d > best) continue;
				best = d;
				hitInfo.collider = c;
				found = true;
			}
			if (!found) return false;
			hitInfo.point = ray.GetPoint(best);
			hitInfo.distance = best;
			return true;
		}

		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<Type, MethodInfo> enterMethods = new Dictionary<Type, MethodInfo>();

		static MethodInfo EnterMethod(Type type)
		{
			MethodInfo m;
			if (enterMethods.TryGetValue(type, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod("OnCollisionEnter", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new Type[] { typeof(Collision) }, null);
			enterMethods[type] = m;
			return m;
		}

		/// For the host's loop, once a frame: each collider whose object has a script with
		/// OnCollisionEnter(Collision) gets it called for every other collider whose box it has
		/// started to overlap since the last call.
		public static void RaiseCollisions()
		{
			List<Collider> all = ActiveColliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider a in all)
			{
				List<MonoBehaviour> listeners = new List<MonoBehaviour>();
				foreach (MonoBehaviour mb in a.gameObject.GetComponents<MonoBehaviour>())
					if (EnterMethod(mb.GetType()) != null) listeners.Add(mb);
				if (listeners.Count == 0) continue;
				Bounds ab = a.bounds;
				foreach (Collider b in all)
				{
					if (b.gameObject == a.gameObject || !ab.Intersects(b.bounds)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					foreach (MonoBehaviour mb in listeners)
						if (mb) EnterMethod(mb.GetType()).Invoke(mb, new object[] { new Collision(b) });
				}
			}
			touching = now;
		}
	}
}

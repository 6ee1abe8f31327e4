// Stand-in for the game engine (UnityEngine): not the engine; plain geometry: Rect, Bounds (an
// axis-aligned box), Plane, Ray and RaycastHit.
using System;

namespace UnityEngine
{
	/// A 2D rectangle: x, y is its minimum corner.
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public float xMin { get { return Math.Min(x, x + width); } }
		public float yMin { get { return Math.Min(y, y + height); } }
		public float xMax { get { return Math.Max(x, x + width); } }
		public float yMax { get { return Math.Max(y, y + height); } }
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

		public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
		public bool Contains(Vector3 p) { return Contains(new Vector2(p.x, p.y)); }

		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object other) { return other is Rect && this == (Rect)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 4) ^ (y.GetHashCode() << 2) ^ (height.GetHashCode() << 6); }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	/// An axis-aligned box.
	public struct Bounds
	{
		Vector3 centerValue, extentsValue;

		public Bounds(Vector3 center, Vector3 size) { centerValue = center; extentsValue = size * 0.5f; }

		public Vector3 center { get { return centerValue; } set { centerValue = value; } }
		public Vector3 size { get { return extentsValue * 2f; } set { extentsValue = value * 0.5f; } }
		public Vector3 min { get { return centerValue - extentsValue; } }
		public Vector3 max { get { return centerValue + extentsValue; } }

		public bool Contains(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
		}

		public bool Intersects(Bounds o)
		{
			Vector3 lo = min, hi = max, olo = o.min, ohi = o.max;
			return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
		}

		/// Slab test: distance along the ray to where it enters the box (0 when it starts inside).
		public bool IntersectRay(Ray ray, out float distance)
		{
			distance = 0f;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tMin = Math.Max(tMin, t1);
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			if (tMax < 0f) return false;
			distance = Math.Max(tMin, 0f);
			return true;
		}

		public override string ToString() { return "Center: " + centerValue + ", Extents: " + extentsValue; }
	}

	public struct Ray
	{
		Vector3 originValue, directionValue;

		public Ray(Vector3 origin, Vector3 direction) { originValue = origin; directionValue = direction.normalized; }

		public Vector3 origin { get { return originValue; } set { originValue = value; } }
		public Vector3 direction { get { return directionValue; } set { directionValue = value.normalized; } }

		public Vector3 GetPoint(float distance) { return originValue + directionValue * distance; }

		public override string ToString() { return "Origin: " + originValue + ", Dir: " + directionValue; }
	}

	/// A plane: the points p with Dot(normal, p) + distance == 0.
	public struct Plane
	{
		Vector3 normalValue;
		float distanceValue;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normalValue = inNormal.normalized;
			distanceValue = -Vector3.Dot(normalValue, inPoint);
		}

		/// enter: the distance along the ray to the plane; false when the ray is parallel to it or
		/// the plane lies behind the ray's origin (enter is then negative, or 0 when parallel).
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, normalValue);
			float ndot = -Vector3.Dot(ray.origin, normalValue) - distanceValue;
			if (Math.Abs(vdot) < 1e-6f)
			{
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}
}

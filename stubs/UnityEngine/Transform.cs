// Stand-in for the game engine (UnityEngine): not the engine; position, rotation and scale of a
// GameObject, local to its parent, with the world values worked out through the hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform parentValue;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// ---- hierarchy ----

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentValue)) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if ((object)parentValue != null) parentValue.children.Remove(this);
			parentValue = p;
			if ((object)p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = (object)p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if ((object)p != null && gameObject.activeInHierarchy) EngineHost.Activated(gameObject);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException in this stub, while
		/// Unity throws its own UnityException for a child index out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// A child by name, or a path of names separated by '/'.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		internal void Unlink()
		{
			if ((object)parentValue != null) parentValue.children.Remove(this);
			parentValue = null;
		}

		// ---- world values ----

		public Vector3 position
		{
			get { return (object)parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = (object)parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = (object)parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		/// World scale, ignoring the skew that rotated parents can give.
		public Vector3 lossyScale
		{
			get { return (object)parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}
		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return (object)parentValue == null ? local : parentValue.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if ((object)parentValue != null) p = parentValue.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		// ---- moving ----

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

		/// Turns the object about a world axis through a world point.
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1E-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
}

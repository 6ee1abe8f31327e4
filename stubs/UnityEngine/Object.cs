// Stand-in for the game engine (UnityEngine): not the engine; the base of everything the scene and
// the assets hold: name, Instantiate (copies), Destroy, and the engine's "destroyed equals null".
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name
		{
			// This stub still returns the name after the object has been destroyed; Unity throws
			// when the name of a destroyed object is read.
			get { return objectName; }
			set { objectName = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// ---- destroyed objects compare equal to null ----

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null && (object)b == null) return true;
			if ((object)b == null) return a.destroyed;
			if ((object)a == null) return b.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}
		public override int GetHashCode() { return base.GetHashCode(); }

		// ---- copies ----

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = (T)Clone(original);
			Transform t = TransformOf(copy);
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}

		static Transform TransformOf(Object o)
		{
			GameObject go = o as GameObject;
			if (go != null) return go.transform;
			Component c = o as Component;
			return c != null ? c.transform : null;
		}

		static Object Clone(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Component comp = original as Component;
			GameObject go = original as GameObject ?? (comp != null ? comp.gameObject : null);
			if (go == null)
			{
				// An asset (texture, material, ...): a field-for-field copy.
				Object copy = (Object)original.MemberwiseClone();
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			GameObject root = CopyTree(go, null, map, made);
			root.name = go.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component from = pair.Key as Component;
				if (from != null && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			}
			foreach (GameObject g in made) EngineHost.Added(g);
			return comp != null ? map[comp] : root;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(src.name, false);
			made.Add(go);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfValue = src.activeSelfValue;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform, s = src.transform;
			if (parent != null) t.SetParent(parent, false);
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			for (int i = 0; i < s.childCount; i++) CopyTree(s.GetChild(i).gameObject, t, map, made);
			return go;
		}

		/// Copies the fields a component type declares (below the engine's own bases); arrays are
		/// copied; references into the copied hierarchy point at the copies.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			Behaviour b = from as Behaviour;
			if (b != null) ((Behaviour)to).enabled = b.enabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
			{
				// Every declared instance field is copied, including private and non-serialized
				// ones. Only arrays get their own copy, so lists and other reference fields stay
				// shared with the original. Unity's Instantiate copies only serialized fields and
				// builds new collections for them.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array a = value as Array;
			if (a != null)
			{
				Array copy = (Array)a.Clone();
				if (a.Rank == 1 && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return value;
		}

		// ---- destruction ----

		public static void Destroy(Object obj) { EngineHost.Destroy(obj, false); }

		// ---- finding ----

		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

		/// The active scene objects (or their components) of the type; the array has that element type.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}
}

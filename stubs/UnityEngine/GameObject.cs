// Stand-in for the game engine (UnityEngine): not the engine; a scene object: name, tag, layer,
// active state, its Transform and components, and the scene-wide finds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool inScene;
		Transform transformValue;

		/// <summary>
		/// Any string can be assigned to the tag here. Unity throws when the tag is not defined in
		/// its tag list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		/// inScene false: not yet part of the scene (copies in the making, assets).
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transformValue = new Transform();
			Attach(transformValue);
			if (inScene) EngineHost.Added(this);
		}

		internal void Attach(Component c)
		{
			c.gameObjectValue = this;
			components.Add(c);
		}

		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformValue; (object)t != null; t = t.parent)
					if (!t.gameObject.activeSelfValue) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			if (value) EngineHost.Activated(this);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			EngineHost.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T) return (T)(object)c;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components) if (c is T) found.Add((T)(object)c);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		/// This object and its descendants, depth first; inactive ones only when asked.
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(transformValue, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			GameObject go = t.gameObject;
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components) if (c is T) found.Add((T)(object)c);
			for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), includeInactive, found);
		}

		// ---- scene-wide finds (active objects only) ----

		/// By name; a name with '/' is a path from a root object down through children.
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				string first = path.Split('/')[0];
				string rest = path.Substring(first.Length).TrimStart('/');
				foreach (GameObject go in EngineHost.SceneObjects())
				{
					if (go.transform.parent != null || go.name != first || !go.activeInHierarchy) continue;
					Transform t = rest.Length > 0 ? go.transform.Find(rest) : go.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in EngineHost.SceneObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>
		/// A tag that is not defined just matches nothing here, so the result is null; Unity throws
		/// for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineHost.SceneObjects())
				if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, whereas Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in EngineHost.SceneObjects())
				if (go.tag == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}
	}
}

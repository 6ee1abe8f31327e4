// Stand-in for the game engine (UnityEngine): not the engine; Component (a part of a GameObject),
// Behaviour (can be enabled) and MonoBehaviour (the game's scripts, driven by EngineHost's loop).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectValue;
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue.transform; } }

		public override string name
		{
			get { return gameObjectValue.name; }
			set { gameObjectValue.name = value; }
		}

		public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }
		public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }
	}
}

// Stand-in for the game engine (UnityEngine): not the engine; there are no asset files, so Load
// gives a blank placeholder of the asked type named by its path (the same one until unloaded).
// An untyped Load finds its type from EngineHost.SetResourceType, else returns null like a
// missing asset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		public static Object Load(string path)
		{
			string best = null;
			foreach (string prefix in types.Keys)
				if (path.StartsWith(prefix, StringComparison.Ordinal) && (best == null || prefix.Length > best.Length)) best = prefix;
			return best == null ? null : Load(path, types[best]);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			// Named by the last part of its path, as the engine names a loaded asset.
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object o;
			if (loaded.TryGetValue(key, out o) && o) return o;
			if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object))
				o = EngineHost.MakePrefab(new GameObject(name));
			else if (typeof(Component).IsAssignableFrom(systemTypeInstance))
				o = EngineHost.MakePrefab(new GameObject(name)).AddComponent(systemTypeInstance);
			else
			{
				o = (Object)Activator.CreateInstance(systemTypeInstance, true);
				o.name = name;
			}
			loaded[key] = o;
			return o;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> pair in loaded)
				if (ReferenceEquals(pair.Value, assetToUnload)) { loaded.Remove(pair.Key); break; }
		}
	}
}

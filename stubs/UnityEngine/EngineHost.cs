// Stand-in for the game engine (UnityEngine): not the engine; EngineHost is this stand-in's own
// class (no engine name): the one scene, the player loop (Awake, Start, Update, coroutines,
// LateUpdate, OnGUI, end-of-frame destroys) and the host's controls for the start and the tests
// (input, screen size, data folder, pause, focus, quit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal const int DefaultSeed = 12345;

		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		static Vector3 nextMouse;
		static bool nextDown;
		static Vector2[] nextTouches = new Vector2[0];

		class Routine
		{
			public Component owner;
			public IEnumerator body;
			public int frame;
		}

		/// Every Debug.Log/LogWarning/LogError line, and each exception a message threw.
		public static readonly List<string> Log = new List<string>();
		/// Exceptions thrown by the game's messages (logged and passed over, as the engine does).
		public static readonly List<Exception> Exceptions = new List<Exception>();
		/// What the game asked for: Application.OpenURL, Application.LoadLevel, Application.Quit.
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> LoadedLevels = new List<string>();
		public static bool QuitRequested;

		/// Application.persistentDataPath (created when set).
		public static string DataPath
		{
			get { return dataPath; }
			set { dataPath = value; if (!string.IsNullOrEmpty(value)) Directory.CreateDirectory(value); }
		}
		static string dataPath;

		/// Application.internetReachability.
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// True while Step runs.
		public static bool InFrame { get; private set; }

		static EngineHost() { Reset(); }

		/// Empty scene, time 0, screen 1024x600, input cleared, random reseeded, records cleared.
		public static void Reset()
		{
			foreach (GameObject go in scene)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			scene.Clear();
			toDestroy.Clear();
			routines.Clear();
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			SetScreen(1024, 600);
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			nextMouse = Vector3.zero;
			nextDown = false;
			nextTouches = new Vector2[0];
			Input.mouse = Vector3.zero;
			Input.held = Input.pressedThisFrame = Input.releasedThisFrame = false;
			Input.frameTouches = new Touch[0];
			Random.InitState(DefaultSeed);
			Log.Clear();
			Exceptions.Clear();
			OpenedUrls.Clear();
			LoadedLevels.Clear();
			QuitRequested = false;
			Application.targetFrameRate = -1;
			Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			dataPath = Path.Combine(Path.GetTempPath(), "EngineHostData");
			Resources.loaded.Clear();
			Resources.types.Clear();
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		/// The mouse for the next frame (pixels, origin bottom-left). GetMouseButtonDown is true on
		/// the first frame down is set, GetMouseButtonUp on the first frame it is cleared.
		public static void SetMouse(float x, float y, bool down)
		{
			nextMouse = new Vector3(x, y, 0f);
			nextDown = down;
		}

		/// The fingers on the screen for the next frame (index = fingerId). A new finger is Began,
		/// one that stays is Moved or Stationary, one lifted is reported Ended for one frame.
		public static void SetTouches(params Vector2[] positions) { nextTouches = (Vector2[])positions.Clone(); }

		/// Untyped Resources.Load(path) for paths starting with pathPrefix gives a placeholder of type.
		public static void SetResourceType(string pathPrefix, Type type) { Resources.types[pathPrefix] = type; }

		/// Takes the object and its children out of the scene: an asset (prefab) that Instantiate copies
		/// into the scene; it is not found, not updated.
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.inScene = false;
				scene.Remove(t.gameObject);
			}
			return go;
		}

		/// The scene's objects, in creation order.
		public static GameObject[] Objects { get { return scene.ToArray(); } }

		internal static List<GameObject> SceneObjects() { return scene; }

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++) Step();
		}

		/// One frame.
		public static void Step()
		{
			InFrame = true;
			try
			{
				Time.frameCount++;
				Time.deltaTime = Time.Step * Time.timeScale;
				Time.time += Time.deltaTime;
				Time.realtimeSinceStartup += Time.Step;
				TakeInput();
				Physics.RaiseCollisions();

				foreach (GameObject go in scene.ToArray())
					if (go.inScene && go.activeInHierarchy) AwakeObject(go);

				foreach (Component c in Live())
				{
					if (c.started || !c.awoken || !Runs(c)) continue;
					c.started = true;
					IEnumerator routine = Call(c, "Start") as IEnumerator;
					if (routine != null) Begin(c, routine);
				}

				List<Component> live = Live();
				foreach (Component c in live) if (c.started && Runs(c)) Call(c, "Update");
				foreach (Routine r in routines.ToArray())
				{
					if (r.frame == Time.frameCount) continue;
					if (!r.owner || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
					if (!Step(r)) routines.Remove(r);
				}
				foreach (Component c in live) if (c.started && Runs(c)) Call(c, "LateUpdate");
				// Each enabled camera "renders" (draws nothing); scripts beside it get OnPostRender.
				foreach (Component c in live)
				{
					Camera cam = c.gameObject.GetComponent<Camera>();
					if (c.started && Runs(c) && cam != null && cam.enabled) Call(c, "OnPostRender");
				}
				ScreenRecord.BeginFrame();
				foreach (Component c in live) if (c.started && Runs(c)) { ScreenRecord.BeginOnGUI(); Call(c, "OnGUI"); }

				while (toDestroy.Count > 0)
				{
					Object o = toDestroy[0];
					toDestroy.RemoveAt(0);
					DestroyNow(o);
				}
			}
			finally
			{
				InFrame = false;
			}
		}

		static void TakeInput()
		{
			Input.mouse = nextMouse;
			Input.pressedThisFrame = nextDown && !Input.held;
			Input.releasedThisFrame = !nextDown && Input.held;
			Input.held = nextDown;

			Touch[] before = Input.frameTouches;
			List<Touch> now = new List<Touch>();
			for (int i = 0; i < nextTouches.Length; i++)
			{
				Touch t = new Touch();
				t.fingerId = i;
				t.position = nextTouches[i];
				t.phase = TouchPhase.Began;
				foreach (Touch b in before)
				{
					if (b.fingerId != i || b.phase == TouchPhase.Ended) continue;
					t.deltaPosition = t.position - b.position;
					t.phase = t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
				}
				now.Add(t);
			}
			foreach (Touch b in before)
			{
				if (b.fingerId < nextTouches.Length || b.phase == TouchPhase.Ended) continue;
				Touch t = b;
				t.phase = TouchPhase.Ended;
				t.deltaPosition = Vector2.zero;
				now.Add(t);
			}
			now.Sort((a, b) => a.fingerId.CompareTo(b.fingerId));
			Input.frameTouches = now.ToArray();
		}

		/// The components of the active scene objects, in scene order.
		static List<Component> Live()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in scene)
				if (go.activeInHierarchy) list.AddRange(go.components);
			return list;
		}

		/// Alive, on an active object in the scene, and enabled if it can be.
		static bool Runs(Component c)
		{
			if (c.destroyed || !c.gameObject.inScene || !c.gameObject.activeInHierarchy) return false;
			Behaviour b = c as Behaviour;
			return b == null || b.enabled;
		}

		static void AwakeObject(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.awoken || c.destroyed) continue;
				c.awoken = true;
				Call(c, "Awake");
			}
		}

		static void Begin(Component owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body, frame = Time.frameCount };
			if (Step(r)) routines.Add(r);
		}

		static bool Step(Routine r)
		{
			try
			{
				return r.body.MoveNext();
			}
			catch (Exception e)
			{
				Report(r.owner, "coroutine", e);
				return false;
			}
		}

		// ---- messages ----

		static MethodInfo Find(Type type, string message)
		{
			Dictionary<string, MethodInfo> map;
			if (!messages.TryGetValue(type, out map)) messages[type] = map = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (map.TryGetValue(message, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == message && !mi.IsGenericMethod) { m = mi; break; }
			map[message] = m;
			return m;
		}

		/// Calls the message if the component's type has it; an exception is logged and passed over.
		static object Call(Component c, string message, params object[] args)
		{
			MethodInfo m = Find(c.GetType(), message);
			if (m == null || m.GetParameters().Length != args.Length) return null;
			try
			{
				return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Report(c, message, e);
				return null;
			}
		}

		static void Report(Component c, string message, Exception e)
		{
			Exceptions.Add(e);
			string where = "";
			if (e.StackTrace != null)
			{
				string first = e.StackTrace.Split('\n')[0].Trim();
				where = " " + first;
			}
			string line = "Exception in " + c.GetType().Name + "." + message + ": " + e.GetType().Name + ": " + e.Message + where;
			Log.Add(line);
			Console.Out.WriteLine(line);
		}

		static void SendAll(string message, params object[] args)
		{
			foreach (Component c in Live()) if (c.awoken && !c.destroyed) Call(c, message, args);
		}

		/// The app goes to the background (true) or comes back (false): OnApplicationPause.
		public static void Pause(bool paused) { SendAll("OnApplicationPause", paused); }

		/// The app loses (false) or gets (true) the focus: OnApplicationFocus.
		public static void Focus(bool focused) { SendAll("OnApplicationFocus", focused); }

		/// The app closes: OnApplicationQuit, then every object is destroyed (OnDestroy).
		public static void Quit()
		{
			SendAll("OnApplicationQuit");
			foreach (GameObject go in scene.ToArray()) if (go.transform.parent == null) DestroyNow(go);
		}

		// ---- the scene's bookkeeping (called by GameObject, Object, Transform) ----

		internal static void Added(GameObject go)
		{
			go.inScene = true;
			scene.Add(go);
			if (InFrame && go.activeInHierarchy) AwakeObject(go);
		}

		internal static void ComponentAdded(Component c)
		{
			GameObject go = c.gameObject;
			if (InFrame && go.inScene && go.activeInHierarchy) AwakeObject(go);
		}

		internal static void Activated(GameObject go)
		{
			if (!InFrame || !go.inScene || !go.activeInHierarchy) return;
			foreach (Transform t in go.GetComponentsInChildren<Transform>()) AwakeObject(t.gameObject);
		}

		/// Destroy waits for the end of the frame when called inside one.
		internal static void Destroy(Object obj, bool immediate)
		{
			if (!obj) return;
			if (InFrame && !immediate) { if (!toDestroy.Contains(obj)) toDestroy.Add(obj); }
			else DestroyNow(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				go.transform.Unlink();
				DestroyTree(go);
			}
			else if (c != null)
			{
				if (c is Transform) return;
				c.gameObject.components.Remove(c);
				Gone(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			Transform t = go.transform;
			for (int i = t.childCount - 1; i >= 0; i--) DestroyTree(t.GetChild(i).gameObject);
			foreach (Component c in go.components.ToArray()) Gone(c);
			go.destroyed = true;
			if (go.inScene) scene.Remove(go);
			go.inScene = false;
		}

		static void Gone(Component c)
		{
			if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
			c.destroyed = true;
		}
	}
}

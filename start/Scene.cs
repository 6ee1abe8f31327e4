// The scene the game runs in, as the engine host would load it: the objects that scene.txt lists,
// then every public (or [SerializeField]) field of the game's components that is still empty gets
// what the scene would have set there: the scene's component of the field's type, a named object,
// a blank placeholder of the art, or a prefab; and, as the engine's loading does, an empty string,
// array or list where there is none. scene.txt says what is not the default; its lines:
//   object NAME [parent=NAME] [tag=T] [layer=N] [at=x,y,z] [rot=x,y,z] [scale=x,y,z] [size=x,y,z]
//          [off] [prefab] [child=NAME] [mesh=N] [materials=N] [clips=NAME:SECONDS;...]
//          [copies=N step=x,y,z] [Class.field=VALUE ...] [: Component ...]
//          an object (size: a BoxCollider of that size; child: a child with a mesh; mesh: a mesh
//          of N vertices; materials: its renderer's count; clips: its animation's clips of those
//          lengths; copies: NAME 1 to NAME N, each step further; Class.field=VALUE: a value on its
//          component, array values split by ;)
//   Class.field [-> NAME ...] [= VALUE ...] [len=N] [fill] [empty] [skip] [show] [prefab] [off]
//          [name=PREFIX] [parent=NAME] [tag=T] [at=x,y,z] [step=x,y,z] [child=NAME] [mesh=N] [materials=N] ...
//          [: Component ...]
//          -> the named objects (or their component of the field's type), an array of them;
//          = the value, or an array's values (numbers, true/false, enum names, x,y,z vectors,
//          r,g,b,a colours, "strings"); len: an array's length; fill: an array the class sized gets
//          its empty slots filled; empty: the array's slots stay empty (the game loads them); skip:
//          the game sets it; show: a GUITexture/GUIText starts enabled; name: an array's slot i is an
//          object named PREFIX followed by i; the object options and
//          components are those of the placeholder object (step: slot i is i steps further on)
//   resource PATH Type                           untyped Resources.Load of PATH... gives a Type
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scene
{
	/// The object that carries PlayerBehaviourScript and the game's other controllers.
	public const string Controller = "Game Controller";

	/// An array that neither scene.txt nor its class sizes gets this many slots.
	const int DefaultLength = 32;

	class Line
	{
		public string name;
		public List<string> targets = new List<string>();
		public List<string> values;
		public List<string> components = new List<string>();
		public Dictionary<string, string> options = new Dictionary<string, string>();
		public bool Has(string key) { return options.ContainsKey(key); }
	}

	static readonly Assembly game = typeof(PlayerBehaviourScript).Assembly;
	static readonly Assembly engine = typeof(GameObject).Assembly;

	static Dictionary<string, Line> fields;
	static Dictionary<string, GameObject> named;
	static Dictionary<GameObject, Line> lines;
	static List<GameObject> made;
	static HashSet<GameObject> prefabs;

	/// Resets the engine stand-in, builds the scene into it and returns the game's
	/// PlayerBehaviourScript. Set EngineHost.DataPath (and the screen, the input) after it, before
	/// the first Step.
	public static PlayerBehaviourScript Build()
	{
		EngineHost.Reset();
		fields = new Dictionary<string, Line>();
		named = new Dictionary<string, GameObject>();
		lines = new Dictionary<GameObject, Line>();
		made = new List<GameObject>();
		prefabs = new HashSet<GameObject>();
		List<GameObject> hidden = new List<GameObject>();

		foreach (string text in Read())
		{
			string[] parts = text.Split(new[] { " : " }, 2, StringSplitOptions.None);
			List<string> words = Words(parts[0]);
			if (words.Count == 0 || words.Count < 2 && parts.Length < 2) continue;
			Line line = Parse(words, words[0] == "object" || words[0] == "resource" ? 1 : 0);
			if (parts.Length > 1) line.components.AddRange(Words(parts[1]));
			if (words[0] == "resource")
			{
				EngineHost.SetResourceType(words[1], TypeNamed(words[2]));
			}
			else if (words[0] == "object")
			{
				// copies=N: N of them, NAME 1 to NAME N, each step= further on.
				string v;
				int copies = line.options.TryGetValue("copies", out v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0;
				for (int i = copies > 0 ? 1 : 0; i <= copies; i++)
				{
					string name = copies > 0 ? line.name + " " + i : line.name;
					GameObject go = Make(name, line, null);
					if (i > 1) go.transform.localPosition += Vec(line.options["step"]) * (i - 1);
					named[name] = go;
					lines[go] = line;
					if (line.Has("off")) hidden.Add(go);
				}
			}
			else
			{
				line.name = words[0];
				fields[words[0]] = line;
			}
		}

		// Every component's empty fields, also those of the objects and components the filling makes.
		HashSet<Component> done = new HashSet<Component>();
		for (bool more = true; more; )
		{
			more = false;
			foreach (GameObject go in made.ToArray())
				foreach (Component c in go.GetComponents<Component>())
					if (Game(c.GetType()) && done.Add(c)) { Fill(c); more = true; }
		}

		// Values an object line gives its own components.
		foreach (GameObject go in made)
		{
			Line line;
			if (!lines.TryGetValue(go, out line)) continue;
			foreach (KeyValuePair<string, string> o in line.options)
			{
				int dot = o.Key.IndexOf('.');
				if (dot < 0) continue;
				Component c = go.GetComponent(TypeNamed(o.Key.Substring(0, dot)));
				FieldInfo f = c.GetType().GetField(o.Key.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f == null) throw new InvalidDataException("scene.txt: no field " + o.Key);
				f.SetValue(c, Values(f.FieldType, new List<string>(o.Value.Split(';'))));
			}
		}

		foreach (GameObject go in hidden) go.SetActive(false);
		foreach (GameObject go in prefabs) EngineHost.MakePrefab(go);
		return named[Controller].GetComponent<PlayerBehaviourScript>();
	}

	/// The scene.txt lines without comments and blank lines.
	static IEnumerable<string> Read()
	{
		using (Stream s = typeof(Scene).Assembly.GetManifestResourceStream("scene.txt"))
		using (StreamReader r = new StreamReader(s))
		{
			string l;
			while ((l = r.ReadLine()) != null)
			{
				l = l.Trim();
				if (l.Length > 0 && l[0] != '#') yield return l;
			}
		}
	}

	/// Words split at spaces; double quotes keep spaces in a word (and are dropped).
	static List<string> Words(string text)
	{
		List<string> words = new List<string>();
		StringBuilder w = new StringBuilder();
		bool quoted = false, any = false;
		foreach (char ch in text)
		{
			if (ch == '"') { quoted = !quoted; any = true; }
			else if (char.IsWhiteSpace(ch) && !quoted)
			{
				if (any) words.Add(w.ToString());
				w.Clear();
				any = false;
			}
			else { w.Append(ch); any = true; }
		}
		if (any) words.Add(w.ToString());
		return words;
	}

	static Line Parse(List<string> words, int from)
	{
		Line line = new Line();
		line.name = words[from];
		bool targets = false;
		for (int i = from + 1; i < words.Count; i++)
		{
			string w = words[i];
			int eq = w.IndexOf('=');
			if (w == "->") targets = true;
			else if (w == "=") line.values = new List<string>();
			else if (line.values != null) line.values.Add(w);
			else if (targets) line.targets.Add(w);
			else if (eq > 0) line.options[w.Substring(0, eq)] = w.Substring(eq + 1);
			else line.options[w] = "";
		}
		return line;
	}

	/// One of the game's own types (not the engine's, also when both are built into one assembly).
	static bool Game(Type t)
	{
		return t.Assembly == game && (t.Namespace == null || !t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal));
	}

	static Type TypeNamed(string name)
	{
		Type t = game.GetType(name) ?? engine.GetType("UnityEngine." + name) ?? engine.GetType(name);
		if (t == null) throw new InvalidDataException("scene.txt: no type " + name);
		return t;
	}

	static Vector3 Vec(string text)
	{
		string[] p = text.Split(',');
		return new Vector3(Num(p[0]), Num(p[1]), Num(p[2]));
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// A new object with the line's options and components; under parent, or the named parent.
	static GameObject Make(string name, Line line, GameObject parent)
	{
		GameObject go = new GameObject(name);
		made.Add(go);
		string v;
		if (line.options.TryGetValue("parent", out v)) parent = named[v];
		if (parent != null) go.transform.SetParent(parent.transform, false);
		if (line.options.TryGetValue("tag", out v)) go.tag = v;
		if (line.options.TryGetValue("layer", out v)) go.layer = int.Parse(v, CultureInfo.InvariantCulture);
		if (line.options.TryGetValue("at", out v)) go.transform.localPosition = Vec(v);
		if (line.options.TryGetValue("rot", out v)) go.transform.localEulerAngles = Vec(v);
		if (line.options.TryGetValue("scale", out v)) go.transform.localScale = Vec(v);
		foreach (string c in line.components) Add(go, TypeNamed(c), line);
		if (line.options.TryGetValue("size", out v))
			(go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>()).size = Vec(v);
		if (line.options.TryGetValue("mesh", out v))
		{
			// A strip of n vertices, two a row, a unit apart.
			Vector3[] strip = new Vector3[int.Parse(v, CultureInfo.InvariantCulture)];
			for (int i = 0; i < strip.Length; i++) strip[i] = new Vector3(i % 2, i / 2, 0f);
			Mesh mesh = new Mesh();
			mesh.name = name;
			mesh.vertices = strip;
			(go.GetComponent<MeshFilter>() ?? go.AddComponent<MeshFilter>()).sharedMesh = mesh;
		}
		if (line.options.TryGetValue("clips", out v))
		{
			// The animation's clips whose length the code times: name:seconds;...
			Animation animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
			foreach (string c in v.Split(';'))
			{
				AnimationClip clip = new AnimationClip();
				clip.name = c.Split(':')[0];
				clip.length = Num(c.Split(':')[1]);
				animation.AddClip(clip, clip.name);
			}
		}
		if (line.options.TryGetValue("child", out v))
		{
			GameObject child = new GameObject(v);
			made.Add(child);
			child.transform.SetParent(go.transform, false);
			Add(child, typeof(MeshRenderer));
		}
		if (line.Has("prefab") && parent == null) prefabs.Add(go);
		return go;
	}

	/// Adds a component; an abstract engine type gets its plain kind (a box collider, a mesh
	/// renderer). A renderer gets its materials (one unless the line says materials=N), each with
	/// a shader as the art's have; a GUITexture its picture.
	static Component Add(GameObject go, Type type, Line line = null)
	{
		if (type == typeof(Transform)) return go.transform;
		if (type == typeof(Collider)) type = typeof(BoxCollider);
		if (type == typeof(Renderer)) type = typeof(MeshRenderer);
		Component c = go.AddComponent(type);
		Renderer r = c as Renderer;
		GUITexture g = c as GUITexture;
		string v;
		if (g != null)
		{
			// Its picture: a blank one named after it.
			g.texture = new Texture();
			g.texture.name = go.name;
		}
		if (r != null)
		{
			Material[] materials = new Material[line != null && line.options.TryGetValue("materials", out v) ? int.Parse(v, CultureInfo.InvariantCulture) : 1];
			for (int i = 0; i < materials.Length; i++)
			{
				materials[i] = new Material(Shader.Find("Legacy Shaders/Diffuse"));
				materials[i].name = go.name + (i > 0 ? " " + i : "");
			}
			r.sharedMaterials = materials;
		}
		return c;
	}

	static bool InPrefab(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
			if (prefabs.Contains(t.gameObject)) return true;
		return false;
	}

	/// The scene's first component of the type (on a scene object, active or not).
	static Component Find(Type type)
	{
		foreach (GameObject go in made)
		{
			if (InPrefab(go)) continue;
			Component c = go.GetComponent(type);
			if (c != null) return c;
		}
		return null;
	}

	// ---- the fields ----

	static bool Serialized(FieldInfo f)
	{
		if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
		return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
	}

	static void Fill(Component c)
	{
		for (Type t = c.GetType(); t != null && Game(t); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!Serialized(f)) continue;
				Line line;
				fields.TryGetValue(t.Name + "." + f.Name, out line);
				if (line != null && line.values != null) { f.SetValue(c, Values(f.FieldType, line.values)); continue; }
				Type ft = f.FieldType;
				Type element = ft.IsArray && ft.GetArrayRank() == 1 ? ft.GetElementType() : null;
				object value = f.GetValue(c);
				if (!typeof(Object).IsAssignableFrom(element ?? ft))
				{
					// Left empty, the engine's loading gives an empty one.
					if (value == null) f.SetValue(c, Empty(ft));
					continue;
				}
				if (line != null && line.Has("skip"))
				{
					if (value == null && element != null) f.SetValue(c, Array.CreateInstance(element, 0));
					continue;
				}
				if (element == null)
				{
					if (value == null) f.SetValue(c, Value(c, f.Name, ft, line, 0));
					continue;
				}
				Array array = (Array)value;
				bool listed = line != null && line.targets.Count > 0;
				if (array != null && !listed && (line == null || !line.Has("fill"))) continue;
				if (array == null || listed)
				{
					string len;
					int n = line == null ? DefaultLength : line.options.TryGetValue("len", out len) ? int.Parse(len, CultureInfo.InvariantCulture)
						: line.targets.Count > 0 ? line.targets.Count : DefaultLength;
					array = Array.CreateInstance(element, n);
				}
				for (int i = 0; i < array.Length && !(line != null && line.Has("empty")); i++)
				{
					// name=PREFIX: slot i's object is PREFIX followed by i (the game reads its number).
					string prefix;
					string slot = line != null && line.options.TryGetValue("name", out prefix) ? prefix + i : f.Name + " " + i;
					if (array.GetValue(i) == null) array.SetValue(Value(c, slot, element, line, i), i);
				}
				f.SetValue(c, array);
			}
		}
	}

	/// What the engine's loading leaves in a serialized field that has nothing: "", an empty array
	/// or list, a new instance of a serializable class.
	static object Empty(Type t)
	{
		if (t == typeof(string)) return "";
		if (t.IsArray && t.GetArrayRank() == 1) return Array.CreateInstance(t.GetElementType(), 0);
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
		if (Game(t) && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(t);
		return null;
	}

	/// A field's value from scene.txt words: an array of them, or the one.
	static object Values(Type t, List<string> words)
	{
		if (!t.IsArray) return Parse(t, words[0]);
		Array a = Array.CreateInstance(t.GetElementType(), words.Count);
		for (int i = 0; i < words.Count; i++) a.SetValue(Parse(t.GetElementType(), words[i]), i);
		return a;
	}

	static object Parse(Type t, string w)
	{
		string[] p = w.Split(',');
		if (t == typeof(Vector3)) return Vec(w);
		if (t == typeof(Vector2)) return new Vector2(Num(p[0]), Num(p[1]));
		if (t == typeof(Color)) return new Color(Num(p[0]), Num(p[1]), Num(p[2]), p.Length > 3 ? Num(p[3]) : 1f);
		if (t.IsEnum) return Enum.Parse(t, w);
		return Convert.ChangeType(w, t, CultureInfo.InvariantCulture);
	}

	/// What the scene puts in one empty field (or array slot i) of component c.
	static object Value(Component c, string name, Type type, Line line, int i)
	{
		if (line != null && line.targets.Count > 0)
		{
			if (i >= line.targets.Count) return null;
			GameObject go;
			if (!named.TryGetValue(line.targets[i], out go)) throw new InvalidDataException("scene.txt: no object " + line.targets[i] + " for " + line.name);
			if (type == typeof(GameObject)) return go;
			return go.GetComponent(type) ?? Add(go, type);
		}
		bool own = line != null && (line.components.Count > 0 || line.options.Count > 0);
		if (type == typeof(GameObject) || own && typeof(Component).IsAssignableFrom(type))
		{
			GameObject go = Make(name, line ?? new Line(), line != null && line.Has("prefab") ? null : c.gameObject);
			string step;
			if (line != null && line.options.TryGetValue("step", out step)) go.transform.localPosition += Vec(step) * i;
			foreach (Behaviour b in go.GetComponents<Behaviour>())
				if (b is GUITexture || b is GUIText || b is Camera) b.enabled = line != null && line.Has("show");
			if (line != null && line.Has("off")) go.SetActive(false);
			// Something to see: a mesh, unless scene.txt gives its parts.
			if (type == typeof(GameObject) && (line == null || line.components.Count == 0)) Add(go, typeof(MeshRenderer), line);
			if (type == typeof(GameObject)) return go;
			return Placeholder(go, type, line);
		}
		if (typeof(Component).IsAssignableFrom(type))
		{
			Component found = type == typeof(Transform) ? null : c.GetComponent(type);
			if (found != null) return found;
			if (Game(type))
			{
				// A game component: one on this object or under it, else the scene's, else a new
				// one on the controller.
				foreach (Component under in c.GetComponentsInChildren<Component>(true))
					if (type.IsInstanceOfType(under)) return under;
				return Find(type) ?? Add(named[Controller], type);
			}
			return Placeholder(Make(name, new Line(), c.gameObject), type, line);
		}
		// Art: a blank one, named after the field.
		Object art = (Object)Activator.CreateInstance(type, true);
		art.name = name;
		return art;
	}

	/// The object's component of the type; one added here is a GUITexture, GUIText or Camera that
	/// starts disabled (the game turns on what it shows) unless the line says show.
	static Component Placeholder(GameObject go, Type type, Line line)
	{
		Component c = go.GetComponent(type);
		if (c != null) return c;
		c = Add(go, type);
		Behaviour b = c as Behaviour;
		if (b != null && (c is GUITexture || c is GUIText || c is Camera)) b.enabled = line != null && line.Has("show");
		// A GUIText is placed by its object's position on the screen (0-1), so it stands at the
		// origin also when its component's object stands elsewhere (an interior).
		if (c is GUIText) go.transform.position = Vector3.zero;
		return c;
	}
}

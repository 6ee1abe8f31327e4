// Stand-in for the game engine (UnityEngine): not the engine; textures (with pixels where the code
// reads or writes them), materials, shaders, meshes, renderers, lights and render settings. Nothing
// is drawn; they keep the state the code sets and reads back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		int widthValue, heightValue;

		public Texture() { }

		public virtual int width { get { return widthValue; } set { widthValue = value; } }
		public virtual int height { get { return heightValue; } set { heightValue = value; } }
	}

	/// Pixels are kept row by row from the bottom-left.
	public class Texture2D : Texture
	{
		Color[] pixels;

		internal Texture2D() { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		Color[] Pixels
		{
			get
			{
				if (pixels == null || pixels.Length != width * height) pixels = new Color[width * height];
				return pixels;
			}
		}

		/// Copies the source rect (pixels, bottom-left origin) of the active render texture to
		/// destX, destY; with none active it reads the screen, which shows nothing (black).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			Color[] to = Pixels;
			int x0 = (int)source.x, y0 = (int)source.y;
			for (int j = 0; j < (int)source.height; j++)
			{
				for (int i = 0; i < (int)source.width; i++)
				{
					int x = destX + i, y = destY + j;
					if (x < 0 || y < 0 || x >= width || y >= height) continue;
					to[y * width + x] = from != null ? from.Get(x0 + i, y0 + j) : Color.black;
				}
			}
		}

		/// There is no graphics card to upload to: the pixels are already in use.
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		/// Not a PNG: this stand-in's own raw encoding, which LoadImage reads back: "RAWI", width
		/// and height (4 bytes each, little-endian), then RGBA bytes per pixel from the bottom row up.
		public byte[] EncodeToPNG()
		{
			Color[] px = Pixels;
			byte[] data = new byte[12 + px.Length * 4];
			data[0] = (byte)'R'; data[1] = (byte)'A'; data[2] = (byte)'W'; data[3] = (byte)'I';
			BitConverter.GetBytes(width).CopyTo(data, 4);
			BitConverter.GetBytes(height).CopyTo(data, 8);
			for (int i = 0; i < px.Length; i++)
			{
				data[12 + i * 4] = Byte(px[i].r);
				data[13 + i * 4] = Byte(px[i].g);
				data[14 + i * 4] = Byte(px[i].b);
				data[15 + i * 4] = Byte(px[i].a);
			}
			return data;
		}

		/// The same raw encoding as EncodeToPNG.
		public byte[] EncodeToJPG() { return EncodeToPNG(); }

		static byte Byte(float v) { return (byte)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f); }

		/// Reads the raw encoding above (size and pixels); of a PNG or JPEG only the size is read
		/// (the pixels stay blank). False, and the texture unchanged, for anything else.
		public bool LoadImage(byte[] data)
		{
			if (data == null) return false;
			if (data.Length >= 12 && data[0] == 'R' && data[1] == 'A' && data[2] == 'W' && data[3] == 'I')
			{
				int w = BitConverter.ToInt32(data, 4), h = BitConverter.ToInt32(data, 8);
				if (w < 0 || h < 0 || data.Length != 12 + (long)w * h * 4) return false;
				width = w;
				height = h;
				Color[] px = Pixels;
				for (int i = 0; i < px.Length; i++)
					px[i] = new Color(data[12 + i * 4] / 255f, data[13 + i * 4] / 255f, data[14 + i * 4] / 255f, data[15 + i * 4] / 255f);
				return true;
			}
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = BigEndian(data, 16, 4);
				height = BigEndian(data, 20, 4);
				pixels = null;
				return true;
			}
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				// JPEG: the size is in the start-of-frame segment (markers C0..CF but C4, C8, CC).
				int i = 2;
				while (i + 9 < data.Length && data[i] == 0xFF)
				{
					int marker = data[i + 1];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						height = BigEndian(data, i + 5, 2);
						width = BigEndian(data, i + 7, 2);
						pixels = null;
						return true;
					}
					i += 2 + BigEndian(data, i + 2, 2);
				}
			}
			return false;
		}

		static int BigEndian(byte[] d, int at, int count)
		{
			int v = 0;
			for (int i = 0; i < count; i++) v = (v << 8) | d[at + i];
			return v;
		}
	}

	public class RenderTexture : Texture
	{
		Color[] pixels;
		public bool useMipMap;

		/// Where ReadPixels reads from (null: the screen).
		public static RenderTexture active;

		internal RenderTexture() { }
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		Color[] Pixels
		{
			get
			{
				if (pixels == null || pixels.Length != width * height) pixels = new Color[width * height];
				return pixels;
			}
		}

		internal void Fill(Color c)
		{
			Color[] px = Pixels;
			for (int i = 0; i < px.Length; i++) px[i] = c;
		}

		internal Color Get(int x, int y)
		{
			if (x < 0 || y < 0 || x >= width || y >= height) return Color.black;
			return Pixels[y * width + x];
		}
	}

	/// Shader.Find gives one shader per name.
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		public Shader() { }

		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				found[name] = s;
			}
			return s;
		}

		/// Nothing is compiled here, so there is nothing to warm up.
		public static void WarmupAllShaders() { }
	}

	/// Named colour and texture properties; "_Color" (white) and "_MainTex" are always there.
	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Shader shader;
		/// The renderer this material is the own copy of (see Renderer.material).
		internal Renderer owner;

		public Material() : this((Shader)null) { }
		public Material(Shader shader)
		{
			this.shader = shader;
			if (shader != null) name = shader.name;
			colors["_Color"] = Color.white;
			textures["_MainTex"] = null;
		}
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
		}
		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}
		public bool HasProperty(string propertyName) { return colors.ContainsKey(propertyName) || textures.ContainsKey(propertyName); }
	}

	/// A renderer starts with one default material. Reading material/materials gives this
	/// renderer's own copies (made on first read), as the engine does; sharedMaterial(s) don't copy.
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[] { new Material(Shader.Find("Default-Diffuse")) };

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set
			{
				if (mats.Length == 0) mats = new Material[1];
				mats[0] = value;
			}
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = (Material[])value.Clone(); }
		}

		Material Own(int i)
		{
			Material m = mats[i];
			if (m != null && m.owner != this)
			{
				m = new Material(m);
				m.name = mats[i].name + " (Instance)";
				m.owner = this;
				mats[i] = m;
			}
			return m;
		}

		public Material material
		{
			get { return mats.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < mats.Length; i++) Own(i);
				return (Material[])mats.Clone();
			}
			set { mats = (Material[])value.Clone(); }
		}

		/// The world box: a unit cube on the transform (meshes have no real extent here).
		public Bounds bounds { get { return Collider.BoxOn(transform, Vector3.zero, Vector3.one); } }

		/// Whether an enabled camera has part of the bounds (a corner or the centre) in view.
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				Bounds b = bounds;
				Vector3 lo = b.min, hi = b.max;
				foreach (Camera cam in Object.FindObjectsOfType<Camera>())
				{
					if (!cam.enabled) continue;
					for (int i = 0; i < 9; i++)
					{
						Vector3 p = i == 8 ? b.center : new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z);
						Vector3 v = cam.WorldToViewportPoint(p);
						if (v.z >= cam.nearClipPlane && v.z <= cam.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return true;
					}
				}
				return false;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	/// Points set one by one (the list grows to the highest index set).
	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { }
	}

	public class Mesh : Object
	{
		Vector3[] verticesValue = new Vector3[0];
		Color[] colorsValue = new Color[0];
		/// The mesh filter this mesh is the own copy of (see MeshFilter.mesh).
		internal MeshFilter owner;

		public Mesh() { }

		/// Copies in and out, as the engine does.
		public Vector3[] vertices { get { return (Vector3[])verticesValue.Clone(); } set { verticesValue = (Vector3[])value.Clone(); } }
		public Color[] colors { get { return (Color[])colorsValue.Clone(); } set { colorsValue = (Color[])value.Clone(); } }

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.name = name;
			m.verticesValue = verticesValue;
			m.colorsValue = colorsValue;
			return m;
		}
	}

	/// mesh is this filter's own copy of sharedMesh (made on first read), as the engine does.
	public class MeshFilter : Component
	{
		Mesh meshValue;

		public Mesh sharedMesh { get { return meshValue; } set { meshValue = value; } }
		public Mesh mesh
		{
			get
			{
				if (meshValue == null) meshValue = new Mesh();
				if (meshValue.owner != this)
				{
					meshValue = meshValue.Copy();
					meshValue.owner = this;
				}
				return meshValue;
			}
			set { meshValue = value; }
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
		/// The texture projected by the light (cloud shadows).
		public Texture cookie;
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static bool fog;
	}
}

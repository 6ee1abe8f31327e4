// Stand-in for the game engine (UnityEngine): not the engine and not an engine name; what the
// screen shows, for the start and the tests: the legacy GUI components and what OnGUI drew in the
// last frame (EngineHost calls BeginFrame before the frame's OnGUI calls).
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public static class ScreenRecord
	{
		/// One thing OnGUI drew. rect: on the screen in GUI pixels (origin top-left), after groups
		/// and GUI.matrix; texture: the texture's name; color: GUI.color then; focused: the control
		/// name set by GUI.SetNextControlName has the keyboard focus.
		public class Item
		{
			public string kind;
			public Rect rect;
			public string text;
			public string texture;
			public Color color;
			public bool focused;
		}

		static readonly List<Item> items = new List<Item>();

		/// The last frame's OnGUI items, in drawing order.
		public static IList<Item> Items { get { return items.AsReadOnly(); } }

		/// Clears the OnGUI items and resets the GUI state (matrix, colours, groups).
		public static void BeginFrame()
		{
			items.Clear();
			GUI.Reset();
		}

		/// Resets the GUI state as one component's OnGUI starts (keeps the items).
		public static void BeginOnGUI() { GUI.Reset(); }

		internal static void Add(Item item) { items.Add(item); }

		static string F(float v) { return v.ToString("0.#", CultureInfo.InvariantCulture); }
		static string R(Rect r) { return "(" + F(r.x) + ", " + F(r.y) + ", " + F(r.width) + ", " + F(r.height) + ")"; }
		static string Q(string s) { return s == null ? "null" : "\"" + s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"") + "\""; }
		static string C(Color c) { return "(" + F(c.r) + ", " + F(c.g) + ", " + F(c.b) + ", " + F(c.a) + ")"; }
		static string TexName(Texture t) { return t == null ? "null" : Q(t.name); }

		/// One line per thing on the screen: first the enabled GUITextures and GUITexts on active
		/// objects, back to front (by transform z), in screen pixels from the bottom-left; then the
		/// last frame's OnGUI items in drawing order, in GUI pixels from the top-left.
		public static string Describe()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("screen ").Append(Screen.width).Append('x').Append(Screen.height).Append('\n');
			List<Behaviour> shown = new List<Behaviour>();
			foreach (GUITexture t in Object.FindObjectsOfType<GUITexture>()) if (t.enabled) shown.Add(t);
			foreach (GUIText t in Object.FindObjectsOfType<GUIText>()) if (t.enabled) shown.Add(t);
			List<Behaviour> ordered = new List<Behaviour>();
			foreach (Behaviour b in shown)
			{
				int at = ordered.Count;
				while (at > 0 && ordered[at - 1].transform.position.z > b.transform.position.z) at--;
				ordered.Insert(at, b);
			}
			foreach (Behaviour b in ordered)
			{
				GUITexture gt = b as GUITexture;
				if (gt != null)
				{
					sb.Append("GUITexture ").Append(Q(gt.gameObject.name)).Append(" inset=").Append(R(gt.pixelInset))
						.Append(" texture=").Append(TexName(gt.texture));
					if (gt.color != new Color(0.5f, 0.5f, 0.5f, 0.5f)) sb.Append(" color=").Append(C(gt.color));
					sb.Append('\n');
					continue;
				}
				GUIText tx = (GUIText)b;
				Vector3 p = tx.transform.position;
				sb.Append("GUIText ").Append(Q(tx.gameObject.name))
					.Append(" at=(").Append(F(p.x * Screen.width + tx.pixelOffset.x)).Append(", ").Append(F(p.y * Screen.height + tx.pixelOffset.y)).Append(')')
					.Append(" text=").Append(Q(tx.text));
				if (tx.color != Color.white) sb.Append(" color=").Append(C(tx.color));
				sb.Append('\n');
			}
			foreach (Item i in items)
			{
				sb.Append("OnGUI ").Append(i.kind).Append(' ').Append(R(i.rect));
				if (i.text != null) sb.Append(" text=").Append(Q(i.text));
				if (i.texture != null || i.kind == "Texture") sb.Append(" texture=").Append(Q(i.texture));
				if (i.color != Color.white) sb.Append(" color=").Append(C(i.color));
				if (i.focused) sb.Append(" focused");
				sb.Append('\n');
			}
			return sb.ToString();
		}
	}
}

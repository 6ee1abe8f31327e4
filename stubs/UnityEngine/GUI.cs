// Stand-in for the game engine (UnityEngine): not the engine; the immediate-mode GUI drawn from
// OnGUI. Nothing is drawn: every label, button, box, texture and text field is recorded in
// ScreenRecord with its rect on the screen. GUI rects have their origin at the top-left; groups
// offset (and clip) what is inside them, and GUI.matrix transforms it all. GUI.Button is true when
// the mouse button is released over it in that frame. Text metrics are approximate: a character is
// 0.5 * fontSize wide and a line 1.2 * fontSize high.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class Font : Object
	{
		public Font() { }
	}

	public class GUIContent
	{
		public string text = "";

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		/// The size used where fontSize is 0 (the default font's).
		const float DefaultFontSize = 13f;

		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public GUIStyleState normal = new GUIStyleState();

		float Size { get { return fontSize > 0 ? fontSize : DefaultFontSize; } }
		float CharWidth { get { return 0.5f * Size; } }
		float LineHeight { get { return 1.2f * Size; } }

		static string[] Lines(GUIContent content) { return (content.text ?? "").Split('\n'); }

		/// The text's width (longest line) and height (its lines), unwrapped.
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = Lines(content);
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			return new Vector2(longest * CharWidth, lines.Length * LineHeight);
		}

		/// The height of the text in that width: with wordWrap, lines break between words (and
		/// inside a word longer than a line).
		public float CalcHeight(GUIContent content, float width)
		{
			string[] lines = Lines(content);
			if (!wordWrap) return lines.Length * LineHeight;
			int perLine = Math.Max(1, (int)(width / CharWidth));
			int count = 0;
			foreach (string line in lines)
			{
				int used = 0;
				count++;
				foreach (string word in line.Split(' '))
				{
					int need = used == 0 ? word.Length : used + 1 + word.Length;
					if (need <= perLine) { used = need; continue; }
					if (used > 0) count++;
					used = word.Length;
					while (used > perLine) { count++; used -= perLine; }
				}
			}
			return count * LineHeight;
		}
	}

	/// No on-screen keyboard is ever shown here.
	public class TouchScreenKeyboard
	{
		public static bool visible { get { return false; } }
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		// Open groups: each one's rect and the clip (both in GUI space before the matrix).
		static readonly List<Rect> groups = new List<Rect>();
		static readonly List<Rect> clips = new List<Rect>();
		static string nextControlName;
		static string focusedControl;

		/// Back to the state an OnGUI starts with (the name that has focus stays).
		internal static void Reset()
		{
			color = Color.white;
			enabled = true;
			matrix = Matrix4x4.identity;
			groups.Clear();
			clips.Clear();
			nextControlName = null;
		}

		/// The open group's top-left corner (before the matrix).
		internal static Vector2 Origin { get { return groups.Count > 0 ? new Vector2(groups[groups.Count - 1].x, groups[groups.Count - 1].y) : Vector2.zero; } }

		static Rect Absolute(Rect r) { Vector2 o = Origin; return new Rect(r.x + o.x, r.y + o.y, r.width, r.height); }

		/// Where the rect lands on the screen (the box around it if the matrix rotates it).
		static Rect OnScreen(Rect r)
		{
			Rect a = Absolute(r);
			float x0 = float.PositiveInfinity, y0 = float.PositiveInfinity, x1 = float.NegativeInfinity, y1 = float.NegativeInfinity;
			for (int i = 0; i < 4; i++)
			{
				Vector3 p = matrix.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? a.x : a.x + a.width, (i & 2) == 0 ? a.y : a.y + a.height, 0f));
				x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y);
			}
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		/// Whether the mouse is over the rect: the mouse in GUI space (y down from the top) taken
		/// back through the matrix, inside the open groups and the rect.
		static bool MouseOver(Rect r)
		{
			Vector3 m = Input.mousePosition;
			Vector3 p = matrix.inverse.MultiplyPoint3x4(new Vector3(m.x, Screen.height - m.y, 0f));
			Vector2 q = new Vector2(p.x, p.y);
			if (clips.Count > 0 && !clips[clips.Count - 1].Contains(q)) return false;
			return Absolute(r).Contains(q);
		}

		static void Record(string kind, Rect r, string text, Texture texture)
		{
			ScreenRecord.Item item = new ScreenRecord.Item();
			item.kind = kind;
			item.rect = OnScreen(r);
			item.text = text;
			item.texture = texture != null ? texture.name : null;
			item.color = color;
			item.focused = nextControlName != null && nextControlName == focusedControl;
			nextControlName = null;
			ScreenRecord.Add(item);
		}

		public static void Label(Rect position, string text) { Record("Label", position, text, null); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, null); }

		public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, null, image); }

		public static void Box(Rect position, string text) { Record("Box", position, text, null); }

		/// True in the frame the mouse button is released over it (and the GUI is enabled).
		public static bool Button(Rect position, string text) { Record("Button", position, text, null); return Click(position); }

		static bool Click(Rect position) { return enabled && Input.GetMouseButtonUp(0) && MouseOver(position); }

		/// No keyboard input comes in here, so the text comes back as it went in (cut to maxLength).
		public static string TextField(Rect position, string text, GUIStyle style) { return TextField(position, text, -1, style); }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return Text("TextField", position, text, maxLength); }
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) { return Text("TextArea", position, text, maxLength); }

		static string Text(string kind, Rect position, string text, int maxLength)
		{
			text = text ?? "";
			if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
			Record(kind, position, text, null);
			return text;
		}

		/// The name of the next control drawn (for FocusControl).
		public static void SetNextControlName(string name) { nextControlName = name; }
		/// Gives the keyboard focus to the control of that name (ScreenRecord marks it).
		public static void FocusControl(string name) { focusedControl = name; }

		public static void BeginGroup(Rect position)
		{
			Rect a = Absolute(position);
			Rect clip = a;
			if (clips.Count > 0)
			{
				Rect c = clips[clips.Count - 1];
				float x0 = Math.Max(c.xMin, a.xMin), y0 = Math.Max(c.yMin, a.yMin);
				clip = new Rect(x0, y0, Math.Max(0f, Math.Min(c.xMax, a.xMax) - x0), Math.Max(0f, Math.Min(c.yMax, a.yMax) - y0));
			}
			groups.Add(a);
			clips.Add(clip);
		}

		public static void EndGroup()
		{
			if (groups.Count == 0) return;
			groups.RemoveAt(groups.Count - 1);
			clips.RemoveAt(clips.Count - 1);
		}
	}

	public static class GUIUtility
	{
		/// Rotates what is drawn after it by angle degrees (clockwise on screen) around the pivot
		/// (a point in the open group).
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector2 p = pivotPoint + GUI.Origin;
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Vector2 p = pivotPoint + GUI.Origin;
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, new Vector3(scale.x, scale.y, 1f)) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}

// Stand-in for the game engine (UnityEngine): not the engine; the legacy screen-space GUI
// components. A GUITexture shows its texture in pixelInset, a GUIText its text at its transform's
// x, y (as fractions of the screen) plus pixelOffset; both in screen pixels from the bottom-left.
// Nothing is drawn: ScreenRecord.Describe lists the enabled ones on active objects.
namespace UnityEngine
{
	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor anchor;
		public Vector2 pixelOffset;
	}
}

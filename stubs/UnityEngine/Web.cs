// Stand-in for the game engine (UnityEngine): not the engine; there is no network here: the game
// only declares a field of type WWW, and a WWWForm keeps nothing of what is added to it.
namespace UnityEngine
{
	public class WWW
	{
	}

	public class WWWForm
	{
		public void AddField(string fieldName, string value) { }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { }
	}
}

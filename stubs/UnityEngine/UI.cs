// Stand-in for the game engine (UnityEngine): not the engine; the game's files have
// `using UnityEngine.UI;` but use none of its types, so the namespace only has to exist.
namespace UnityEngine.UI
{
	internal static class NamespaceMarker { }
}

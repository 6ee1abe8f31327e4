// Stand-in for the game engine (UnityEngine): not the engine; editor attributes (no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}

// Stand-in for the game engine (UnityEngine): not the engine; the frame clock, advanced by
// EngineHost a fixed step (1/30 s) per frame.
namespace UnityEngine
{
	public static class Time
	{
		/// Seconds per frame before timeScale.
		public const float Step = 1f / 30f;

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
	}
}

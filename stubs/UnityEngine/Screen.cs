// Stand-in for the game engine (UnityEngine): not the engine; the screen size (EngineHost sets it;
// 1024x600 by default).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
		/// SleepTimeout.NeverSleep or SystemSetting; kept, nothing sleeps here.
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}

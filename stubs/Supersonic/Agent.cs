// Stand-in for the Supersonic ad SDK for Unity (Supersonic.Agent): a plain stand-in, not the SDK.
// There is no network and no ad: a rewarded video is never available, so showing one plays nothing
// and sends no reward events.
namespace Supersonic
{
	public static class Agent
	{
		public static bool Started { get; private set; }
		public static string AppKey { get; private set; }
		public static string UserId { get; private set; }
		public static bool Paused { get; private set; }
		public static int ShowRequests { get; private set; }

		public static void start()
		{
			Started = true;
		}

		public static void initRewardedVideo(string appKey, string userId)
		{
			AppKey = appKey;
			UserId = userId;
		}

		public static bool isRewardedVideoAvailable()
		{
			return false;
		}

		public static void showRewardedVideo()
		{
			// No video is available, so nothing is shown.
			ShowRequests++;
		}

		public static void onPause()
		{
			Paused = true;
		}

		public static void onResume()
		{
			Paused = false;
		}
	}
}

// Stand-in for the Supersonic ad SDK for Unity (Supersonic.Agent): a plain stand-in, not the SDK.
// There is no network and no ad: a rewarded video is never available, so showing one plays nothing
// and sends no reward events.
namespace Supersonic
{
	public static class Agent
	{
		public static void start()
		{
		}

		public static void initRewardedVideo(string appKey, string userId)
		{
		}

		public static bool isRewardedVideoAvailable()
		{
			return false;
		}

		public static void showRewardedVideo()
		{
			// No video is available, so nothing is shown.
		}

		public static void onPause()
		{
		}

		public static void onResume()
		{
		}
	}
}

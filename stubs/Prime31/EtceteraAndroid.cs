// Stand-in for Prime31's Etcetera plugin for Android (Prime31.EtceteraAndroid): a plain stand-in,
// not the plugin. Nothing is shown on a device: it keeps the review prompts and local notifications
// it was asked for.
using System.Collections.Generic;

namespace Prime31
{
	public class AndroidNotificationConfiguration
	{
		public long secondsFromNow;
		public string subtitle;

		public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
		{
			this.secondsFromNow = secondsFromNow;
			this.subtitle = subtitle;
		}
	}

	public static class EtceteraAndroid
	{
		public static readonly List<string[]> ReviewRequests = new List<string[]>();
		// The notifications still scheduled, by id.
		public static readonly Dictionary<int, AndroidNotificationConfiguration> Notifications = new Dictionary<int, AndroidNotificationConfiguration>();

		static int nextNotificationId = 1;

		public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
		{
			ReviewRequests.Add(new string[] { title, message, isAmazonAppStore ? "amazon" : "google" });
		}

		public static void showWebView(string url)
		{
		}

		public static int scheduleNotification(AndroidNotificationConfiguration config)
		{
			int id = nextNotificationId++;
			Notifications[id] = config;
			return id;
		}

		public static void cancelNotification(int notificationId)
		{
			Notifications.Remove(notificationId);
		}
	}
}

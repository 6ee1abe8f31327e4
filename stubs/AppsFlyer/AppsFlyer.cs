// Stand-in for the AppsFlyer SDK for Unity (AppsFlyer): a plain stand-in, not the SDK. There is no
// network: it keeps the settings and the events it was sent.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static string DevKey { get; private set; }
	public static string AppId { get; private set; }
	public static bool IsDebug { get; private set; }
	public static string CustomerUserId { get; private set; }

	// Each tracked event: its name and its values, in the order sent.
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void init(string devKey)
	{
		DevKey = devKey;
	}

	public static void setAppID(string appId)
	{
		AppId = appId;
	}

	public static void setIsDebug(bool shouldEnable)
	{
		IsDebug = shouldEnable;
	}

	public static void setCustomerUserID(string id)
	{
		CustomerUserId = id;
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues)));
	}
}

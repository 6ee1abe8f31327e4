// Stand-in for the AppsFlyer SDK for Unity (AppsFlyer): a plain stand-in, not the SDK. There is no
// network: it keeps the customer user id it was set and sends nothing.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static string CustomerUserId { get; private set; }

	public static void init(string devKey)
	{
	}

	public static void setAppID(string appId)
	{
	}

	public static void setIsDebug(bool shouldEnable)
	{
	}

	public static void setCustomerUserID(string id)
	{
		CustomerUserId = id;
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
	}
}

// Stand-in for the Swrve SDK for Unity (SwrveComponent, SwrveSDK, Swrve.Messaging,
// Swrve.ResourceManager): a plain analytics stand-in, not the SDK. There is no network: it keeps
// the events, user updates and purchases it was sent in lists, serves the resource attributes that
// the operator has set in swrve.txt in the data folder (lines "resourceId/attributeName=value"),
// each other attribute's default, and never shows a message.
using System;
using System.Collections.Generic;
using System.IO;
using Swrve;
using Swrve.Messaging;
using Swrve.ResourceManager;

public class SwrveComponent
{
	static SwrveComponent instance;

	public static SwrveComponent Instance
	{
		get
		{
			if (instance == null)
				instance = new SwrveComponent();
			return instance;
		}
	}

	public SwrveConfig Config = new SwrveConfig();
	public SwrveSDK SDK = new SwrveSDK();

	public void Init(int appId, string apiKey)
	{
		SDK.Init(appId, apiKey, Config);
	}
}

public class SwrveSDK
{
	public ISwrveMessageListener GlobalMessageListener;
	public ISwrveCustomButtonListener GlobalCustomButtonListener;
	public SwrveResourceManager ResourceManager = new SwrveResourceManager();

	// Events wait in the queue until SendQueuedEvents moves them to Sent.
	public readonly List<SwrveEvent> Queued = new List<SwrveEvent>();
	public readonly List<SwrveEvent> Sent = new List<SwrveEvent>();

	public string UserId { get; private set; }

	internal void Init(int appId, string apiKey, SwrveConfig config)
	{
		if (UserId == null)
			UserId = Guid.NewGuid().ToString();
	}

	public void NamedEvent(string name, Dictionary<string, string> payload)
	{
		Queued.Add(new SwrveEvent { Type = "event", Name = name, Payload = new Dictionary<string, string>(payload) });
	}

	public void UserUpdate(Dictionary<string, string> attributes)
	{
		Queued.Add(new SwrveEvent { Type = "user", Payload = new Dictionary<string, string>(attributes) });
	}

	public void Purchase(string item, string currency, int cost, int quantity)
	{
		Queued.Add(new SwrveEvent { Type = "purchase", Name = item });
	}

	public void CurrencyGiven(string givenCurrency, double amount)
	{
		Queued.Add(new SwrveEvent { Type = "currency_given" });
	}

	public void Iap(int quantity, string productId, double productPrice, string currency)
	{
		Queued.Add(new SwrveEvent { Type = "iap", Name = productId });
	}

	public void IapGooglePlay(string productId, double productPrice, string currency, string purchaseData, string dataSignature)
	{
		Queued.Add(new SwrveEvent { Type = "iap", Name = productId });
	}

	public void SendQueuedEvents()
	{
		Sent.AddRange(Queued);
		Queued.Clear();
	}
}

namespace Swrve
{
	public class SwrveConfig
	{
		public string AppStore;
	}

	// One thing the game sent to the stand-in.
	public class SwrveEvent
	{
		public string Type;
		public string Name;
		public Dictionary<string, string> Payload;
	}
}

namespace Swrve.Messaging
{
	public class SwrveMessageFormat
	{
	}

	public interface ISwrveMessageListener
	{
		void OnShow(SwrveMessageFormat format);
		void OnShowing(SwrveMessageFormat format);
		void OnDismiss(SwrveMessageFormat format);
	}

	public interface ISwrveCustomButtonListener
	{
		void OnAction(string customAction);
	}
}

namespace Swrve.ResourceManager
{
	public class SwrveResourceManager
	{
		// What the server holds is read from the file at each call, so a change is seen the next
		// time the game asks.
		public T GetResourceAttribute<T>(string resourceId, string attributeName, T defaultValue)
		{
			string file = Path.Combine(UnityEngine.Application.persistentDataPath, "swrve.txt");
			string key = resourceId + "/" + attributeName + "=";
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file))
					if (line.StartsWith(key))
						return (T)Convert.ChangeType(line.Substring(key.Length), typeof(T));
			return defaultValue;
		}
	}
}

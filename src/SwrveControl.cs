/*
 * Connects the game to the Swrve SDK. Start picks the store name and key from the build type,
 * registers a message listener and a custom-button listener, initializes the SDK and passes its
 * user ID to AppsFlyer. Game code then reports named events, a user-attribute snapshot and
 * purchases through this component. updateResources, polled by a caller, refreshes public
 * remote-config fields (cinema, ad caps, four ad kiosks, version prompt) that other scripts read.
 * CustomMessageListener toggles UIEnabled around in-app messages, and SwrveTalkButtonManager turns
 * comma-separated button actions into rating prompts, web views, gifts, purchase bonuses or user
 * attributes. The event and purchase methods use the component cached in Start, so Start must run
 * before them.
 */
using UnityEngine;
using Swrve.ResourceManager;
using System.Collections.Generic;

public class SwrveControl : MonoBehaviour {

	/// <summary>
	/// Cached from SwrveComponent.Instance in Start and null until then.
	/// </summary>
	SwrveComponent swrveComponent;
	public PlayerBehaviourScript pbs;
	bool done = false;
	float dtime = 0f;
	/// <summary>
	/// A Time.time deadline for the next remote-config read; 0 means no read has been scheduled
	/// yet.
	/// </summary>
	public float resourceTimer = 0f;

	/// <summary>
	/// These four fields keep their defaults until getResource runs and are overwritten on each
	/// read.
	/// </summary>
	public bool cinemaOpen = false;
	public bool adsAvailable = false;
	public int dailyCap = 0;
	public int sessionCap = 0;
	
	/*
	 * So, this boolean controls whether the UI is enabled or disabled. Set it to false to disable the UI
	 * for everything. You probably want to disable the UI if you're displaying a Swrve popup because
	 * the user might press buttons behind the popup, which results in interesting behavior.
	 * (to re-enable the UI, set this to true, of course)
	 */
	public bool UIEnabled = true;

	/*
	 * These values contain marketing information about the town cinema.
	 */
	public string cinemaTitle = "OPENING SOON";

	/// <summary>
	/// Each kiosk array has four slots; getResource fills slot i from the resource named "adKiosk"
	/// plus (i+1), so slot 0 is kiosk 1. The size must match the loop bound of 4 in getResource.
	/// </summary>
	public bool[] adKioskAvailable = new bool[4];
	public string[] adKioskRewardIcon = new string[4];
	public string[] adKioskRewardValue = new string[4];
	public int[] adKioskRewardQuantity = new int[4];
	public string[] adKioskRewardRarity = new string[4];
	public int[] adKioskMaxValue = new int[4];
	public int[] adKioskMinValue = new int[4];

	/*
	 * These values pertain to versioning.
	 */
	public string versionMinVersion = "-1";
	public bool versionUpdateButton = false;
	public bool versionDismissButton = false;
	public string versionNotes;

	/// <summary>
	/// The fallback icon per kiosk slot when the resource gives none; it needs four entries because
	/// getResource indexes it for i from 0 to 3.
	/// </summary>
	private string[] defaultKioskIcons = new string[] { "Coins", "Gardening", "Furniture", "MaleClothes" };

	void Start () {
		swrveComponent = SwrveComponent.Instance;
		int gameID = 0;
		string apiKey = "YOUR_SWRVE_API_KEY";
    
		// The store flag comes from pbs, so pbs must be assigned before Start runs.
		if(pbs.isAmazonBuild())
		{
			gameID = 0;
			apiKey = "YOUR_SWRVE_AMAZON_API_KEY";
			swrveComponent.Config.AppStore = "amazon";
		}
		else
		{
			gameID = 0;
			apiKey = "YOUR_SWRVE_GOOGLE_API_KEY";
			swrveComponent.Config.AppStore = "google";
		}
		// Both listeners are set on the SDK before Init is called.
		swrveComponent.SDK.GlobalMessageListener = new CustomMessageListener(this);
		swrveComponent.SDK.GlobalCustomButtonListener = new SwrveTalkButtonManager();
		swrveComponent.Init(gameID,apiKey);
        
		// share the Swrve user ID with AppsFlyer
		AppsFlyerControl.SetCustomerUserId(swrveComponent.SDK.UserId);
	}
	
	void Update () {
	}

	/// <summary>
	/// Sends a single payload pair whose key and value are both empty strings.
	/// </summary>
	public void sendCustomEvent(string name)
	{
		swrveComponent.SDK.NamedEvent(name,new Dictionary<string, string>() { { string.Empty, string.Empty }});
	}

	/// <summary>
	/// The overloads take 1, 2, 3, 4 or 6 key/value pairs. Each builds a Dictionary with a
	/// collection initializer, which calls Add, so a repeated key throws ArgumentException and a
	/// null key throws ArgumentNullException before any event is sent.
	/// </summary>
	public void sendCustomEvent(string name, string key1, string value1, string key2, string value2)
	{
		swrveComponent.SDK.NamedEvent (name, new Dictionary<string, string> () { { key1, value1 }, { key2, value2 } });
	}
	
	public void sendCustomEvent(string name, string key1, string value1)
	{
		swrveComponent.SDK.NamedEvent (name, new Dictionary<string, string> () { { key1, value1 }});
	}

	public void sendCustomEvent(string name, string key1, string value1, string key2, string value2, string key3, string value3)
	{
		swrveComponent.SDK.NamedEvent (name, new Dictionary<string, string> () { { key1, value1 }, { key2, value2 }, { key3, value3 } });
	}

	public void sendCustomEvent(string name, string key1, string value1, string key2, string value2, string key3, string value3, string key4, string value4)
	{
		swrveComponent.SDK.NamedEvent (name, new Dictionary<string, string> () { { key1, value1 }, { key2, value2 }, { key3, value3 }, { key4, value4 } });
	}

	public void sendCustomEvent(string name, string key1, string value1, string key2, string value2, string key3, string value3, string key4, string value4, string key5, string value5, string key6, string value6)
	{
		swrveComponent.SDK.NamedEvent (name, new Dictionary<string, string> () { { key1, value1 }, { key2, value2 }, { key3, value3 }, { key4, value4 }, { key5, value5 }, { key6, value6 } });
	}

	/// <summary>
	/// Builds one dictionary of player state and sends it in a single UserUpdate call. Numbers are
	/// turned into strings by concatenating with "". Some flags are always present as true/false,
	/// while ordinances and golden tools are added only when they hold. A missing key therefore
	/// means "not owned", not false.
	/// </summary>
	public void sendUserAttributes()
	{
		Debug.Log("Swrve Send User Attributes");
		Dictionary<string,string> atts = new Dictionary<string,string> ();
		atts.Add("population",""+pbs.totalNPCs);
		atts.Add("food",""+ pbs.farmingControl.getTotalVeg());
		// Purchase counts for slots 0 to 8 are keyed "iap " plus the product name; getIAPName must
		// give nine distinct names, since Add throws on a repeated key.
		atts.Add ("iap "+pbs.iapControl.getIAPName (0),""+PreviewLabs.PlayerPrefs.GetInt ("IAP0"));
		atts.Add ("iap "+pbs.iapControl.getIAPName (1),""+PreviewLabs.PlayerPrefs.GetInt ("IAP1"));
		atts.Add ("iap "+pbs.iapControl.getIAPName (2),""+PreviewLabs.PlayerPrefs.GetInt ("IAP2"));
		atts.Add ("iap "+pbs.iapControl.getIAPName (3),""+PreviewLabs.PlayerPrefs.GetInt ("IAP3"));
		atts.Add ("iap "+pbs.iapControl.getIAPName (4),""+PreviewLabs.PlayerPrefs.GetInt ("IAP4"));
		atts.Add ("iap "+pbs.iapControl.getIAPName (5),""+PreviewLabs.PlayerPrefs.GetInt ("IAP5"));
		atts.Add ("iap "+pbs.iapControl.getIAPName (6),""+PreviewLabs.PlayerPrefs.GetInt ("IAP6"));
		atts.Add ("iap "+pbs.iapControl.getIAPName (7),""+PreviewLabs.PlayerPrefs.GetInt ("IAP7"));
		atts.Add ("iap "+pbs.iapControl.getIAPName (8),""+PreviewLabs.PlayerPrefs.GetInt ("IAP8"));

		atts.Add ("sessions",""+PreviewLabs.PlayerPrefs.GetInt ("SessionTot"));
		atts.Add ("timePlayed", "" + PreviewLabs.PlayerPrefs.GetInt ("MinutesPlayed"));
		atts.Add ("mission", ""+pbs.qc.questNumber);
		atts.Add ("phase", ""+ pbs.qc.questPhase);
		atts.Add ("plants", "" + pbs.museumCollections.getTotalPlantDonations ());
		atts.Add ("minerals", "" + pbs.museumCollections.getTotalMineralDonations ());
		atts.Add ("insects", "" + pbs.museumCollections.getTotalBugDonations ());
		atts.Add ("generation", "" + pbs.portraitGrabber.totalPortraits);
		// This flag is written in upper case, unlike the lower-case true/false of the capital and
		// ordinance keys.
		if (pbs.childAdopted)
			atts.Add ("adopted", "TRUE");
		else
			atts.Add ("adopted", "FALSE");

		atts.Add ("resets", ""+PreviewLabs.PlayerPrefs.GetInt ("TotalResets"));
		atts.Add ("sessionsSinceReset", ""+PreviewLabs.PlayerPrefs.GetInt ("sessionsSinceReset"));

		//Facebook ID
		if(PreviewLabs.PlayerPrefs.GetString("FBUserID") != null)
			atts.Add ("fbId",PreviewLabs.PlayerPrefs.GetString("FBUserID"));

		//Revolt IDs
		if(PreviewLabs.PlayerPrefs.GetString("firstuuid") != null)
			atts.Add ("origRevId",PreviewLabs.PlayerPrefs.GetString("firstuuid"));
		
		if(PreviewLabs.PlayerPrefs.GetString("currentuuid") != null)
			atts.Add ("currentRevId",PreviewLabs.PlayerPrefs.GetString("currentuuid"));

		//Capital Projects
		if (pbs.cpc.getCapitalProjectFinished (1))
			atts.Add ("capitalBridgeComplete", "true");
		else
			atts.Add ("capitalBridgeComplete", "false");

		if (pbs.cpc.getCapitalProjectFinished (2))
			atts.Add ("capitalLakeComplete", "true");
		else
			atts.Add ("capitalLakeComplete", "false");

		if (pbs.cpc.getCapitalProjectFinished (3))
			atts.Add ("capitalBeachComplete", "true");
		else
			atts.Add ("capitalBeachComplete", "false");

		if (pbs.cpc.getCapitalProjectFinished (4))
			atts.Add ("capitalStoneCircleComplete", "true");
		else
			atts.Add ("capitalStoneCircleComplete", "false");

		if (pbs.cpc.getCapitalProjectFinished (5))
			atts.Add ("capitalCaveComplete", "true");
		else
			atts.Add ("capitalCaveComplete", "false");

		//Ordinances
		if (pbs.menuControl.getOrdinanceEnabled (0)) {
			// Ordinance 0 is reported as night owl and ordinance 1 as early bird. When
			// purchaseToggled is set, the enabled one is reported true and the other false.
			atts.Add ("purchasedNightOwl", "true");
			if(PreviewLabs.PlayerPrefs.GetBool ("purchaseToggled"))
				atts.Add ("purchasedEarlyBird", "false");
		}
		if (pbs.menuControl.getOrdinanceEnabled (1)) {
			atts.Add ("purchasedEarlyBird", "true");
			if(PreviewLabs.PlayerPrefs.GetBool ("purchaseToggled"))
				atts.Add ("purchasedNightOwl", "false");
		}
		if (pbs.menuControl.getOrdinanceEnabled (2))
			atts.Add ("purchasedTownDevelopment", "true");
		if (pbs.menuControl.getOrdinanceEnabled (3))
			atts.Add ("purchasedShoppersOrdinance", "true");
		if (pbs.menuControl.getOrdinanceEnabled (4))
			atts.Add ("purchasedHomeImprovement", "true");
		if (pbs.menuControl.getOrdinanceEnabled (5))
			atts.Add ("purchasedBeautifulTown", "true");
		if (PreviewLabs.PlayerPrefs.GetBool ("purchaseToggled"))
			atts.Add ("purchasedToggled", "true");
		
		// The current beauty is computed live, while the previous value is read from prefs.
		atts.Add ("townBeautyCurrent", "" + pbs.getTownBeauty ());
		atts.Add ("townBeautyPrevious", "" + PreviewLabs.PlayerPrefs.GetInt ("previousTB"));

		atts.Add("daysPlayed", "" + pbs.getTotalDaysPlayed ());
		atts.Add ("coinsBalance", "" + pbs.hudcontrol.coins);
		atts.Add ("adsViewed", "" + PreviewLabs.PlayerPrefs.GetInt ("AdsViewed"));
		atts.Add ("inventoryAvailable", "" + pbs.hudcontrol.getTotalInventorySlotsAvailable ());

		//Tools
		if(PreviewLabs.PlayerPrefs.GetBool ("GAXE"))
			atts.Add ("golden_axe", "true");

		if(PreviewLabs.PlayerPrefs.GetBool ("GMACH"))
			atts.Add ("golden_machete", "true");

		if(PreviewLabs.PlayerPrefs.GetBool ("GNET"))
			atts.Add ("golden_net", "true");

		if(PreviewLabs.PlayerPrefs.GetBool ("GPAXE"))
			atts.Add ("golden_pickaxe", "true");

		if(PreviewLabs.PlayerPrefs.GetBool ("GSHOV"))
			atts.Add ("golden_shovel", "true");

		if(PreviewLabs.PlayerPrefs.GetBool ("GCAN"))
			atts.Add ("golden_watering_can", "true");

		// Each tool-use counter is sent every time, read from its own pref key.
		atts.Add("Net_uses",""+PreviewLabs.PlayerPrefs.GetInt("Net_Uses"));
		atts.Add("Shovel_uses",""+PreviewLabs.PlayerPrefs.GetInt("Shovel_Uses"));
		atts.Add("Axe_uses",""+PreviewLabs.PlayerPrefs.GetInt("Axe_Uses"));
		atts.Add("Pickaxe_uses",""+PreviewLabs.PlayerPrefs.GetInt("Pickaxe_Uses"));
		atts.Add("Machete_uses",""+PreviewLabs.PlayerPrefs.GetInt("Machete_Uses"));
		atts.Add("WateringCan_uses",""+PreviewLabs.PlayerPrefs.GetInt("WateringCan_Uses"));

		// The support restore marker is sent as the raw stored string.
		if(PreviewLabs.PlayerPrefs.GetString("SupportDate") != null)
		{
			atts.Add("Support_Restore_Used",PreviewLabs.PlayerPrefs.GetString("SupportDate"));
			Debug.Log("Support Restore at "+PreviewLabs.PlayerPrefs.GetString("SupportDate"));
		}
		SwrveComponent.Instance.SDK.UserUpdate (atts);
	}

	public void sendEvent()
	{
	}

	/// <summary>
	/// The non-Amazon path passes the purchase data and signature to IapGooglePlay. The Amazon path
	/// records a quantity of 1 through the generic Iap call without them. The queue is then flushed
	/// so the purchase goes out at once rather than with the next batch.
	/// </summary>
	public void validateIAP(string productID, double productPrice, string currency, string purchaseData, string dataSignature)
	{
		Debug.Log ("swrve validating iap");
		if (pbs.isAmazonBuild ()) {
			swrveComponent.SDK.Iap (1, productID, productPrice, currency);
		} else {
			swrveComponent.SDK.IapGooglePlay(productID,productPrice,currency,purchaseData,dataSignature);
		}
		//send immediately
		sendAllEvents();
	}

	public void sendAllEvents()
	{
		swrveComponent.SDK.SendQueuedEvents ();
	}
	
	/// <summary>
	/// Meant to be called repeatedly. The first call only sets the deadline 2 s ahead, so no read
	/// happens then; the first call after the deadline reads and schedules the next read 60 s
	/// later. For example, a first call at Time.time 5 sets 7, and a call at 7.1 reads and sets
	/// 67.1.
	/// </summary>
	public void updateResources()
	{
		if(resourceTimer == 0f)
		{
			//set the timer to update after the initial boot time
			resourceTimer = Time.time + 2f;
		}

		if(resourceTimer < Time.time)
		{
			getResource();
		
			//then update once a minute
			resourceTimer = Time.time + 60f;
		}
	}

	/// <summary>
	/// Each attribute is read with a fallback default. Boolean switches match only the exact string
	/// "TRUE", so "true" counts as off. int.TryParse writes 0 when parsing fails, so a dailyCap of
	/// "eight" gives 0, not the default 8.
	/// </summary>
	public void getResource()
	{

		int i = 0;
		SwrveResourceManager resources = SwrveComponent.Instance.SDK.ResourceManager;

		if(resources.GetResourceAttribute<string>("cinemaControl","cinemaOpen", "FALSE") == "TRUE")
			cinemaOpen = true;
		else
			cinemaOpen = false;

		Debug.Log("Cinema open = "+cinemaOpen);

		cinemaTitle = resources.GetResourceAttribute<string>("cinemaControl","marqueeTitle","OPENING SOON");

		if(resources.GetResourceAttribute<string>("adPlacement","adsAvailable", "TRUE") == "TRUE")
			adsAvailable = true;
		else
			adsAvailable = false;

		Debug.Log("VT: adsAvailable = "+adsAvailable);

		int.TryParse(resources.GetResourceAttribute<string>("adPlacement","dailyCap", "8"), out dailyCap);
		Debug.Log("VT: dailyCap = "+dailyCap);

		int.TryParse(resources.GetResourceAttribute<string>("adPlacement","sessionCap", "2"), out sessionCap);
		Debug.Log("VT: sessionCap = "+sessionCap);

		for(i=0;i<4;i++)
		{
			// The on/off switch for kiosk i+1 lives in the adPlacement resource, while its reward
			// details come from the kiosk's own resource.
			if(resources.GetResourceAttribute<string>("adPlacement","adKiosk"+(i+1), "TRUE") == "TRUE")
				adKioskAvailable[i] = true;
			else
				adKioskAvailable[i] = false;

			Debug.Log ("VT: adKiosk Available "+(i+1)+"  "+adKioskAvailable[i]);

			// Icon and value are lower-cased after the lookup, so the fallback icon "Coins" is
			// stored as "coins".
			adKioskRewardIcon[i] = resources.GetResourceAttribute<string>("adKiosk"+(i+1),"kioskIcon",defaultKioskIcons[i]).ToLower();
			Debug.Log ("VT: adKiosk Reward Icon "+(i+1)+"  "+adKioskRewardIcon[i]);

			adKioskRewardValue[i] = resources.GetResourceAttribute<string>("adKiosk"+(i+1),"rewardValue","random").ToLower();
			Debug.Log ("VT: adKiosk Reward Value "+(i+1)+"  "+adKioskRewardValue[i]);

			int.TryParse(resources.GetResourceAttribute<string>("adKiosk"+(i+1),"rewardQuantity","1"), out adKioskRewardQuantity[i]);
			Debug.Log ("VT: adKiosk Reward Quantity "+(i+1)+"  "+adKioskRewardQuantity[i]);

			int.TryParse(resources.GetResourceAttribute<string>("adKiosk"+(i+1),"maxValue","500"), out adKioskMaxValue[i]);
			Debug.Log ("VT: adKiosk Reward Max Value "+(i+1)+"  "+adKioskMaxValue[i]);

			int.TryParse(resources.GetResourceAttribute<string>("adKiosk"+(i+1),"minValue","0"), out adKioskMinValue[i]);
			Debug.Log ("VT: adKiosk Reward Min Value "+(i+1)+"  "+adKioskMinValue[i]);

			// Rarity is stored unparsed as the comma-separated string.
			adKioskRewardRarity[i] = resources.GetResourceAttribute<string>("adKiosk"+(i+1),"rarity","100,0,0,0");
			Debug.Log ("VT: adKiosk Reward Rarity "+(i+1)+"  "+adKioskRewardRarity[i]);
		}

		versionMinVersion = resources.GetResourceAttribute<string>("versionControl","minVersion","-1");

		// The version button flags are reset to false first and set true only on an exact "TRUE";
		// a missing attribute yields the default "TRUE".
		versionUpdateButton = false;
		if(resources.GetResourceAttribute<string>("versionControl","updateButton", "TRUE") == "TRUE")
			versionUpdateButton = true;

		versionDismissButton = false;
		if(resources.GetResourceAttribute<string>("versionControl","dismissButton", "TRUE") == "TRUE")
			versionDismissButton = true;

		versionNotes = resources.GetResourceAttribute<string>("versionControl","notes","");

	}

	// When a message is displayed, or when that message is dismissed, this SwrveMessageListener is
	// being called. It sets/clears the UIEnabled boolean that is used to determine if the UI
	// should be enabled.
	private class CustomMessageListener : Swrve.Messaging.ISwrveMessageListener {

		/// <summary>
		/// The SwrveControl whose UIEnabled this listener toggles.
		/// </summary>
		SwrveControl container;

		public CustomMessageListener(SwrveControl container) : base() {
			this.container = container;
		}

		/// <summary>
		/// UI input stays off from when a message is shown until it is dismissed; OnShowing changes
		/// nothing.
		/// </summary>
		public void OnShow(Swrve.Messaging.SwrveMessageFormat format) {
			container.UIEnabled = false;
		}

		public void OnShowing(Swrve.Messaging.SwrveMessageFormat format)
		{
		
		}
	
		public void OnDismiss(Swrve.Messaging.SwrveMessageFormat format) {
			container.UIEnabled = true;
		}
	}
}

/// <summary>
/// Handles custom buttons in Swrve messages and has no state, so one instance can serve every
/// message.
/// </summary>
public class SwrveTalkButtonManager : Swrve.Messaging.ISwrveCustomButtonListener
{
	public SwrveTalkButtonManager() : base()
	{
	}
	
	/// <summary>
	/// Splits on commas, trims each part and runs the parts in order. For example, "gift_coins500,
	/// rateme" runs the gift and then the rating prompt. Empty parts match no prefix and do
	/// nothing.
	/// </summary>
	public void OnAction(string customAction)
	{
		string[] actions = customAction.Split (new char[]{','});
		foreach (string action in actions) 
		{
			ProcessAction(action.Trim());
		}

		Debug.Log ("SwrveTalkButtonManager: Action processing complete; dismissing Swrve message");
	}

	/// <summary>
	/// The first matching prefix wins, and a string with an unknown prefix is ignored. "rateme" has
	/// no underscore, so any action starting with it, such as "ratemeNow", also triggers the rating
	/// prompt.
	/// </summary>
	private void ProcessAction(string action)
	{
		if (action.StartsWith ("rateme")) 
		{
			ProcessRateMeAction (action);
		} 
		else if (action.StartsWith ("openlink_")) 
		{
			ProcessOpenLinkAction (action);
		} 
		else if (action.StartsWith ("product_")) 
		{
			ProcessProductAction (action);
		} 
		else if (action.StartsWith ("gift_")) 
		{
			ProcessGiftAction (action);
		}
		else if (action.StartsWith ("userprop_")) 
		{
			ProcessUserPropAction (action);
		}
	}

	private void ProcessRateMeAction(string action)
	{
		// The player script is reached through the static PreviewLabs.PlayerPrefs.pbs. The prompt
		// uses the build's store flag, and the event records days played, the "Session" count and
		// one view.
		PlayerBehaviourScript pbs = PreviewLabs.PlayerPrefs.pbs;
		Prime31.EtceteraAndroid.askForReviewNow ("Rate Virtual Town!", "Support small developers: if you like the game, please give us a 5-star rating! Thanks!", pbs.isAmazonBuild ());
		pbs.swrve.sendCustomEvent ("VT.SOCIAL.RATING_PROMPT", "days", ""+pbs.getTotalDaysPlayed (), "sessions", ""+PreviewLabs.PlayerPrefs.GetInt ("Session"), "views", "1");
	}

	private void ProcessOpenLinkAction(string action)
	{
		// The URL is everything after the first underscore, so underscores inside it survive:
		// "openlink_a_b" opens "a_b". "openlink_" alone is logged and ignored.
		int separatorIndex = action.IndexOf ('_');
		if (separatorIndex < 0 || separatorIndex + 1 >= action.Length) 
		{
			Debug.Log ("SwrveTalkButtonManager::ProcessOpenLinkAction: Malformed action string: " + action );
			return;
		}
		string url = action.Substring (separatorIndex + 1);

		Prime31.EtceteraAndroid.showWebView (url);
	}

	private void ProcessGiftAction(string action)
	{
		PlayerBehaviourScript pbs = PreviewLabs.PlayerPrefs.pbs;
		int separatorIndex = action.IndexOf ('_');
		if (separatorIndex < 0 || separatorIndex + 1 >= action.Length) 
		{
			Debug.Log ("SwrveTalkButtonManager::ProcessOpenLinkAction: Malformed action string: " + action );
			return;
		}
		// The gift text is lower-cased before matching.
		string gift = action.Substring (separatorIndex + 1).ToLower();

		if (gift.Contains ("coins")) 
		{
			// Every "coins" is removed and the rest is parsed, so both "coins500" and "500coins"
			// award 500. Text that does not parse awards nothing.
			string giftTokens = gift.Replace("coins", "");
			int award = 0;
			
			if (int.TryParse (giftTokens, out award))
			{
				pbs.hudcontrol.addToCoins(award);
				pbs.hudcontrol.showMessage("You received a free gift of " + award + " coins!",4f,false);
			}
		}
		else
		{
			// Underscores become spaces for the name lookup. findObjectID returns a pair: element
			// 0 is cast to HUDControl.UIObjectID, and element 1 is the id, where -1 means no match
			// and falls back to 250 coins.
			gift = gift.Replace("_", " ");
			int[] giftObject = pbs.townFeatureUI.findObjectID(gift);
			if (giftObject[1] == -1)
			{
				pbs.hudcontrol.addToCoins(250);
				pbs.hudcontrol.showMessage("You received a free gift of 250 coins!",4f,false);
			}
			else
			{
				pbs.hudcontrol.showMessage("You've received a free gift!",4f,false);
				if(pbs.hudcontrol.arePocketsFull())
				{
					// With full pockets the gift is dropped at the player's position instead of
					// being added to the inventory.
					pbs.dropObjectAtPos(giftObject[0],giftObject[1],0,pbs.player.transform.position);
				}
				else
				{
					pbs.hudcontrol.addObjectToInventory((HUDControl.UIObjectID)giftObject[0],giftObject[1],false,0);
				}
			}
		}
	}

	private void ProcessProductAction(string action)
	{
		PlayerBehaviourScript pbs = PreviewLabs.PlayerPrefs.pbs;
		int separatorIndex = action.IndexOf ('_');
		if (separatorIndex < 0 || separatorIndex + 1 >= action.Length) 
		{
			Debug.Log ("SwrveTalkButtonManager::ProcessProductAction: Malformed action string: " + action );
			return;
		}
		string productName = action.Substring (separatorIndex + 1);

		// A missing second underscore gives -1. Then the whole remainder is the product name and
		// bonusAmount is empty, so no bonus is applied.
		int separatorIndex2 = productName.IndexOf("_");
		string bonusAmount = separatorIndex2 < 0 ? "" : productName.Substring(separatorIndex2+1);
		if (separatorIndex2 >= 0)
			productName = productName.Substring(0,separatorIndex2);

		// For example, "product_coins6000_20" gives productName "coins6000" and bonusAmount "20".
		Debug.Log ("VT: Product = "+productName+"  Bonus = " +bonusAmount);

		if (pbs == null)
						Debug.Log ("PBS IS NULL!!!");


		// Each of the six coin packs maps to a bonus index from 0 to 5, and any other name clears
		// the bonus with -1.
		if (productName == "coins2500")
			pbs.iapControl.bonusActive = 0;
		else if (productName == "coins6000")
			pbs.iapControl.bonusActive = 1;
		else if (productName == "coins20000")
			pbs.iapControl.bonusActive = 2;
		else if (productName == "coins50000")
			pbs.iapControl.bonusActive = 3;
		else if (productName == "coins120000")
			pbs.iapControl.bonusActive = 4;
		else if (productName == "coins400000")
			pbs.iapControl.bonusActive = 5;
		else
			pbs.iapControl.bonusActive = -1;

		if(pbs.iapControl.bonusActive >= 0)
		{
			// TryParse writes straight into bonusAmount, leaving 0 on failure. A pack name without
			// a numeric suffix, such as "product_coins2500", therefore ends with bonusActive -1.
			if(!int.TryParse(bonusAmount, out pbs.iapControl.bonusAmount))
			{
				pbs.iapControl.bonusActive = -1;
			}
		}
	}

	private void ProcessUserPropAction(string action)
	{
		// Needs exactly three underscore tokens: "userprop_level_5" sets attribute "level" to "5".
		// A key or value containing an underscore gives more tokens and is rejected.
		string[] tokens = action.Split('_');
		if(tokens.Length != 3)
		{
			Debug.Log ("SwrveTalkButtonManager::ProcessUserPropAction: Malformed action string: " + action );
			return;
		}

		SwrveSDK sdk = SwrveComponent.Instance.SDK;
		Dictionary<string,string> att = new Dictionary<string,string> ();
		att.Add (tokens[1],tokens[2]);
		sdk.UserUpdate (att);
	}
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Prime31;
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

// Cloud save and the external-play check, in-app purchases, Facebook and
// portraits, analytics, messages and notifications.
[Collection("Engine")]
public class OnlineTests
{
	// Taps (screen pixels from the bottom-left) on what the game draws once it is in play.
	const string MenuButton = "tap 960 576";
	const string PauseMenuCoins = "tap 632 373";
	const string PauseMenuSocial = "tap 632 160";
	const string SupportMenuFacebookLogin = "tap 512 110";
	const string CoinsMenuPack2500 = "tap 282 374";
	const string CoinsMenuRestore = "tap 942 278";
	const string PopupConfirm = "tap 416 182";
	const string PopupOk = "tap 516 192";
	const string MayorsButton = "tap 960 356";
	const string ShareButton = "tap 960 312";
	const string MenuClose = "tap 850 520";
	const string ScreenshotMenuFacebook = "tap 385 87";

	const string RabbitFoot = "com.alterel.virtualtown.iap.rabbitfoot";
	const string Bought2500 = "VT.IAP.PURCHASE_com.alterel.virtualtown.iap.coins2500";

	// Events the Swrve stand-in was sent by this process so far, by name.
	static int SwrveEvents(string name)
	{
		SwrveSDK sdk = SwrveComponent.Instance.SDK;
		return sdk.Queued.Concat(sdk.Sent).Count(e => e.Name == name);
	}

	// The stand-in's sign-in lasts the whole process: a game starts signed out of Facebook, as on a
	// device that never logged in (a login with nobody named is cancelled).
	static void SignOutOfFacebook()
	{
		string user = FB.StandInUser;
		FB.StandInUser = null;
		FB.LogInWithPublishPermissions(new List<string>(), null);
		FB.StandInUser = user;
	}

	static Swrve.SwrveEvent LastSwrveEvent(string name)
	{
		SwrveSDK sdk = SwrveComponent.Instance.SDK;
		return sdk.Sent.Concat(sdk.Queued).Last(e => e.Name == name);
	}

	// A game saved to the cloud on one device is found by the external-play check on another
	// device logged into the same account, restored there and loaded on the restart.
	[Fact]
	public void CloudSaveFromOneDeviceIsRestoredOnAnotherWithTheSameLogin()
	{
		SocialApiManager.StandInFolder = Play.Folder();
		try
		{
			string first = Play.Folder();
			PlayerBehaviourScript pbs = Play.NewGame(first);
			// Until the new mayor's portrait is in, the save is too small to be taken for a game.
			Play.Frames(100);
			pbs.hudcontrol.addToCoins(250);
			// The device-and-cloud save that a purchase or a finished house makes.
			pbs.bigSaveAll();
			Assert.True(PlayerPrefs.GetBool("ServerSave"));

			// The second device keeps the same login (its login token), but has no game of its own.
			string second = Play.Folder();
			Directory.CreateDirectory(second);
			File.Copy(Path.Combine(first, "localstorage.txt"), Path.Combine(second, "localstorage.txt"));
			PlayerBehaviourScript other = Play.NewGame(second);
			Assert.Equal(0, other.hudcontrol.coins);
			Assert.Equal(MenuControl.Menus.FACEBOOK_MENU, other.menuControl.getOpenMenu());
			Assert.Contains("We are restoring your Virtual Town.", ScreenRecord.Describe());

			// The game restarts itself on the restored save, as the engine loads the scene again.
			Play.Frames(690);
			PlayerBehaviourScript again = GameObject.Find(Scene.Controller).GetComponent<PlayerBehaviourScript>();
			Assert.NotSame(other, again);
			Assert.Equal(20, again.loadPhase);
			Assert.Contains("text=\"Coins: 250\"", ScreenRecord.Describe());
			Assert.Equal(250, again.hudcontrol.coins);
			Assert.Empty(EngineHost.Exceptions);
		}
		finally
		{
			SocialApiManager.StandInFolder = null;
		}
	}

	// Cloud save rules: with no cloud save the check stops; uploads wait while a check is pending; the
	// device's own cloud save leaves the local game alone.
	[Fact]
	public void ExternalPlayCheckStopsWithoutACloudSaveAndKeepsThisDevicesOwn()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		Assert.True(pbs.socialAPIControl.noGameSave);
		Assert.False(pbs.testForExternalPlay);

		pbs.bigSaveAll();
		string cloud = Path.Combine(data, "server", "accounts", pbs.socialAPIControl.getServerUUID(), "save.json");
		string uploaded = File.ReadAllText(cloud);

		Play.Frames(3, "1 pause", "2 resume");
		Assert.True(pbs.testForExternalPlay);
		pbs.hudcontrol.addToCoins(100);
		pbs.bigSaveAll();
		Assert.Equal(uploaded, File.ReadAllText(cloud));

		Play.Frames(300);
		Assert.False(pbs.testForExternalPlay);
		Assert.Contains("VT: Game NOT Modified Externally", EngineHost.Log);
		Assert.False(pbs.loadCloudGame);
		Assert.NotEqual(MenuControl.Menus.FACEBOOK_MENU, pbs.menuControl.getOpenMenu());
		Assert.Equal(100, pbs.hudcontrol.coins);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Buying coins in the store is refused (the billing stand-in answers unpaid), and a
	// restore brings back a one-time purchase the store holds.
	[Fact]
	public void BuyingCoinsIsRefusedUnpaidAndARestoreBringsBackARecordedCharm()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		int iapEvents = SwrveEvents(Bought2500);
		Play.Frames(20, "1 " + MenuButton);
		Play.Frames(40, "1 " + PauseMenuCoins);
		Assert.Equal(MenuControl.Menus.COINS_MENU, pbs.menuControl.getOpenMenu());

		Play.Frames(20, "1 " + CoinsMenuPack2500);
		Assert.Contains("Buy 2500 coins?\\nThis will cost you $0.99", ScreenRecord.Describe());
		Play.Frames(30, "1 " + PopupConfirm);
		Assert.Contains("text=\"Purchase failed\"", ScreenRecord.Describe());
		Assert.Equal(0, pbs.hudcontrol.coins);
		Assert.Equal(0, PlayerPrefs.GetInt("IAP0"));
		Assert.Equal(iapEvents, SwrveEvents(Bought2500));
		Assert.False(pbs.iapControl.purchaseInProgress);

		Play.Frames(20, "1 " + PopupOk);
		IAP.StandInRecordPurchase(RabbitFoot);
		try
		{
			Play.Frames(20, "1 " + CoinsMenuRestore);
		}
		finally
		{
			IAP.androidPurchasedItems.RemoveAll(p => p.productId == RabbitFoot);
		}
		Assert.True(PlayerPrefs.GetBool("LuckyCharm"));
		Assert.True(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.LUCKY_CHARM, 0));
		Assert.Equal(0.1f, pbs.luckValue);
		Assert.Contains("We just restored your purchases!", ScreenRecord.Describe());
		Assert.Empty(EngineHost.Exceptions);
	}

	// Purchase rules: a restore that finds nothing says so when its wait runs out, and the store
	// refuses a purchase with no network.
	[Fact]
	public void RestoreFindingNothingSaysSoAndTheStoreNeedsTheNetwork()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		Play.Frames(20, "1 " + MenuButton);
		Play.Frames(40, "1 " + PauseMenuCoins);
		Play.Frames(320, "1 " + CoinsMenuRestore);
		Assert.Contains("No previous purchases found!", ScreenRecord.Describe());
		Assert.False(PlayerPrefs.GetBool("LuckyCharm"));

		Play.Frames(100);
		Play.Frames(11, "1 offline", "2 " + CoinsMenuPack2500);
		Assert.NotEqual(MenuControl.Menus.COINS_MENU, pbs.menuControl.getOpenMenu());
		Assert.Contains("Please connect to a network to perform this operation.", ScreenRecord.Describe());
		Assert.Equal(0, pbs.hudcontrol.coins);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Logging into Facebook from the support menu links the game to the Facebook user on the
	// server and grants the 500 coins once; a screenshot is then shared to the user's photos.
	[Fact]
	public void FacebookLoginLinksTheGameGrantsCoinsAndSharesAScreenshot()
	{
		string user = FB.StandInUser;
		FB.StandInUser = "Ann Smith";
		SignOutOfFacebook();
		try
		{
			string data = Play.Folder();
			PlayerBehaviourScript pbs = Play.NewGame(data);
			int logins = SwrveEvents("VT.SOCIAL.LOGIN_FACEBOOK");
			int shares = SwrveEvents("VT.SOCIAL.SHARE_FACEBOOK");
			Play.Frames(20, "1 " + MenuButton);
			Play.Frames(40, "1 " + PauseMenuSocial);
			Play.Frames(30, "1 " + SupportMenuFacebookLogin);

			Assert.Equal(500, pbs.hudcontrol.coins);
			Assert.True(PlayerPrefs.GetBool("FBPAID"));
			Assert.Equal("Ann", PlayerPrefs.GetString("FBFirstName"));
			Assert.Equal("ann.smith", PlayerPrefs.GetString("FBUserID"));
			Assert.True(pbs.fb.IsLinkedToFB);
			Assert.Equal(pbs.socialAPIControl.getServerUUID(), File.ReadAllText(Path.Combine(data, "server", "facebook", "ann.smith.txt")));
			Assert.Equal(logins + 1, SwrveEvents("VT.SOCIAL.LOGIN_FACEBOOK"));
			Assert.Equal(MenuControl.Menus.FACEBOOK_LINKED_MENU, pbs.menuControl.getOpenMenu());

			// The menu closed with its corner; the screenshot menu opened with the HUD's Share button.
			Play.Frames(60, "30 " + MenuClose);
			Play.Frames(30, "1 " + ShareButton);
			Play.Frames(10, "1 " + ScreenshotMenuFacebook);
			StandInRecord post = FB.StandInGraphCalls.Last();
			Assert.Equal("me/photos", post.Name);
			Assert.Equal(HttpMethod.POST, post.Method);
			Assert.Equal(shares + 1, SwrveEvents("VT.SOCIAL.SHARE_FACEBOOK"));
			Assert.Contains("Your picture has been posted!", ScreenRecord.Describe());
			Assert.Equal(500, pbs.hudcontrol.coins);
			Assert.Empty(EngineHost.Exceptions);
		}
		finally
		{
			SignOutOfFacebook();
			FB.StandInUser = user;
		}
	}

	// Facebook rules: with nobody to sign in the login is cancelled and the game says it could not
	// connect, granting nothing; with no network it says so before trying.
	[Fact]
	public void CancelledOrOfflineFacebookLoginGrantsNothing()
	{
		string user = FB.StandInUser;
		FB.StandInUser = null;
		SignOutOfFacebook();
		try
		{
			PlayerBehaviourScript pbs = Play.NewGame();
			Play.Frames(20, "1 " + MenuButton);
			Play.Frames(40, "1 " + PauseMenuSocial);
			Play.Frames(30, "1 " + SupportMenuFacebookLogin);
			Assert.Contains("text=\"Could not connect\"", ScreenRecord.Describe());
			Assert.Equal(0, pbs.hudcontrol.coins);
			Assert.False(PlayerPrefs.GetBool("FBPAID"));
			Assert.False(pbs.fb.IsLinkedToFB);

			Play.Frames(20, "1 " + PopupOk);
			Play.Frames(11, "1 offline", "2 " + SupportMenuFacebookLogin);
			Assert.Contains("You have no internet connectivity!", ScreenRecord.Describe());
			Assert.Equal(0, pbs.hudcontrol.coins);
			Assert.Empty(EngineHost.Exceptions);
		}
		finally
		{
			FB.StandInUser = user;
		}
	}

	// The new mayor's portrait is taken after the adoption, kept with the game and shown
	// among the previous mayors, also after a restart.
	[Fact]
	public void MayorsPortraitIsTakenKeptAndShownAmongThePreviousMayors()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		string mayor = pbs.hudcontrol.playerName.text;
		Play.Frames(100);
		Assert.Equal(1, PlayerPrefs.GetInt("PortraitTot"));
		Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("Mayor0")));

		Play.Frames(2, "1 pause");
		PlayerBehaviourScript again = Play.Reload(data);
		Play.Frames(20, "1 " + MayorsButton);
		Assert.Equal(MenuControl.Menus.PREVIOUS_MAYORS_MENU, again.menuControl.getOpenMenu());
		Assert.Equal(1, again.portraitGrabber.totalPortraits);
		Assert.Equal(mayor, again.portraitGrabber.pNames[0]);
		string screen = ScreenRecord.Describe();
		Assert.Contains("text=\"Mayor " + mayor + "\"", screen);

		// In a town that has had 64 mayors (their names and stats, each 7, saved as the game
		// keeps them), the next, chosen when this one retires at 60, takes the last place among
		// them with its stats cleared.
		Play.Frames(2, "1 pause");
		PlayerPrefs.SetString("MAYORS", string.Concat(Enumerable.Repeat("\u0001M", 64)) + string.Concat(Enumerable.Repeat("\u00017", 64 * PortraitGrabber.TOTALSTATS)) + "\0\0");
		PlayerPrefs.SetInt("PortraitTot", 64);
		PlayerPrefs.saveGameOnDevice();
		again = Play.Reload(data);
		again.playerBornTime -= (60 - again.playerAge) * 28800;
		Play.Frames(2);
		again.pTimeOfDayMinutes = -1f;
		Assert.True(Play.Until(() => again.menuControl.isMenuOpen(), 120));
		Play.Frames(30);
		Rect confirm = again.menuControl.adoptionConfirmButton.pixelInset;
		Play.Frames(3, "1 tap " + (int)confirm.center.x + " " + (int)confirm.center.y);
		Play.Frames(3);
		ScreenRecord.Item adopt = ScreenRecord.Items.First(i => i.text == "Adopt this mayor");
		Play.Frames(120, "1 tap " + (int)adopt.rect.center.x + " " + (int)(Screen.height - adopt.rect.center.y));
		Assert.Equal(64, PlayerPrefs.GetInt("PortraitTot"));
		Assert.Equal(again.hudcontrol.playerName.text, again.portraitGrabber.pNames[63]);
		Assert.Equal("M", again.portraitGrabber.pNames[62]);
		Assert.Equal(7, again.portraitGrabber.pmStats[62, PortraitGrabber.TOTALCONVERSATIONS]);
		Assert.Equal(0, again.portraitGrabber.pmStats[63, PortraitGrabber.TOTALCONVERSATIONS]);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The first session and the player's details go to Swrve, AppsFlyer gets the Swrve
	// user id, a Swrve message's buttons give a gift and ask for a rating, and a finished house
	// schedules a local notification.
	[Fact]
	public void FirstSessionIsReportedAndMessagesAndNotificationsReachThePlayer()
	{
		int firstSessions = SwrveEvents("VT.SESSION.FIRST_SESSION");
		int ratings = SwrveEvents("VT.SOCIAL.RATING_PROMPT");
		int reviews = EtceteraAndroid.ReviewRequests.Count;
		PlayerBehaviourScript pbs = Play.NewGame();
		Assert.Equal(firstSessions + 1, SwrveEvents("VT.SESSION.FIRST_SESSION"));
		Assert.Equal("false", LastSwrveEvent("VT.SESSION.FIRST_SESSION").Payload["reset"]);
		SwrveSDK sdk = SwrveComponent.Instance.SDK;
		Assert.Contains(sdk.Queued.Concat(sdk.Sent), e => e.Type == "user" && e.Payload["coinsBalance"] == "0");
		Assert.Contains("AppsFlyerControl: Initialized", EngineHost.Log);
		Assert.Equal(sdk.UserId, AppsFlyer.CustomerUserId);

		// The player taps the buttons of a Swrve message: the SDK hands their actions to the game.
		sdk.GlobalCustomButtonListener.OnAction("gift_coins500, rateme");
		Assert.Equal(500, pbs.hudcontrol.coins);
		Play.Frames(2);
		Assert.Contains("You received a free gift of 500 coins!", ScreenRecord.Describe());
		Assert.Equal(reviews + 1, EtceteraAndroid.ReviewRequests.Count);
		Assert.Equal(ratings + 1, SwrveEvents("VT.SOCIAL.RATING_PROMPT"));

		// As the town feature control does when a house is finished.
		pbs.setupLocalNotification(10 * 60, "Your new house is complete!");
		int id = PlayerPrefs.GetInt("NOTID") - 1;
		Assert.Equal(600, EtceteraAndroid.Notifications[id].secondsFromNow);
		Assert.Equal("Your new house is complete!", EtceteraAndroid.Notifications[id].subtitle);
		Assert.Equal("Your new house is complete!", LastSwrveEvent("VT.NOTIFICATION.LOCAL_NOTIFICATION_TRIGGER").Payload["notification_ID"]);
		pbs.cancelLastNotification();
		Assert.False(EtceteraAndroid.Notifications.ContainsKey(id));
		Assert.Empty(EngineHost.Exceptions);
	}

	// Rating rule: the game asks for a rating when 24 hours have been played, once the house
	// tutorial is done.
	[Fact]
	public void RatingPromptComesAtTwentyFourHoursOfPlay()
	{
		string data = Play.Folder();
		Play.NewGame(data);
		// A saved game one minute short of 24 hours of play, past the tutorial.
		PlayerPrefs.SetInt("MinutesPlayed", 1439);
		PlayerPrefs.SetInt("MMTutorialPoint", 99);
		Play.Frames(2, "1 pause");
		int reviews = EtceteraAndroid.ReviewRequests.Count;
		int ratings = SwrveEvents("VT.SOCIAL.RATING_PROMPT");

		Play.Reload(data);
		Assert.Equal(1440, PlayerPrefs.GetInt("MinutesPlayed"));
		Assert.Equal(reviews + 1, EtceteraAndroid.ReviewRequests.Count);
		Assert.Equal(ratings + 1, SwrveEvents("VT.SOCIAL.RATING_PROMPT"));
		Assert.Equal("2", LastSwrveEvent("VT.SOCIAL.RATING_PROMPT").Payload["views"]);
		Assert.True(PlayerPrefs.GetBool("RIDONE"));
		Assert.Empty(EngineHost.Exceptions);
	}
}

using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

// The tutorial and the intro story, menus and popups, sound effects and music, and a rule of
// the lake ripples, played through the start's scene and input loop.
[Collection("Engine")]
public class MenuTests
{
	// Screen pixels (bottom-left origin) of the HUD's menu buttons and of the menus at rest.
	const string MENUBUTTON = "960 576";
	const string NEWSBUTTON = "960 488";
	const string MENUEXIT = "850 520";
	const string SETTINGSBUTTON = "392 373";
	const string TOWNHALLORDINANCES = "512 160";
	const string POPUPCONFIRM = "400 175";
	const string TUTORIALOK = "512 90";
	const string SKIPALL = "920 34";

	static string At(Vector3 p)
	{
		return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
	}

	static int Count(string text, string part)
	{
		int n = 0;
		for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + part.Length)) n++;
		return n;
	}

	// The day resets the game has logged so far.
	static int Resets()
	{
		int n = 0;
		foreach (string line in EngineHost.Log) if (line.Contains("VT: FIVE OCLOCK RESET!!!  Server Day")) n++;
		return n;
	}

	// ---------------------------------------------------------------- tutorial and intro story

	[Fact]
	public void IntroStoryTurnsItsSceneOnlyOnceTheCaptionsAreDoneAndSkipAllEndsIt()
	{
		PlayerBehaviourScript pbs = Scene.Build();
		EngineHost.DataPath = Play.Folder();

		Play.Frames(80);
		Assert.True(pbs.playIntro);
		string screen = ScreenRecord.Describe();
		Assert.Contains("texture=\"Intro1\"", screen);
		Assert.Contains("text=\"Once there was a happy little town.\"", screen);
		Assert.DoesNotContain("text=\"Coins: ", screen);

		// A tap while the captions are still fading in is ignored; once they are all up the
		// touch prompt shows.
		Play.Frames(300, "170 tap 512 300");
		screen = ScreenRecord.Describe();
		Assert.Contains("texture=\"Intro1\"", screen);
		Assert.Contains("text=\"Touch anywhere...\"", screen);

		// Now a tap fades to black and on to the second scene.
		Play.Frames(100, "1 tap 512 300");
		Assert.Contains("texture=\"Intro2\"", ScreenRecord.Describe());

		Play.Frames(100, "1 tap " + SKIPALL);
		Assert.False(pbs.playIntro);
		Assert.True(PlayerPrefs.GetBool("Intro"));
		screen = ScreenRecord.Describe();
		Assert.DoesNotContain("texture=\"Intro", screen);
		Assert.Contains("text=\"Choose the mayor of your new town.\"", screen);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FirstPlayDropsTheOldToolsAndFindingTheBugNetPaysOnceAcrossAReload()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		Vector3 netSpot = pbs.tutorialControl.getInitialToolLocation(0);

		// Thirty seconds into play the old tools lie at their spots and the first panel says so.
		Play.Frames(900);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialPhase"));
		Assert.True(pbs.isObjectInThisLocation(0, 0, netSpot));
		Assert.Contains("text=\"Your old tools are lying around town. Find them and pick them up.\"", ScreenRecord.Describe());

		// The net lies close by: a panel points at it, and closing it zooms the camera there
		// while the net flashes for five seconds.
		Play.Frames(250, "1 tap " + TUTORIALOK);
		Assert.Equal(MenuControl.Menus.TUTORIAL_MENU, pbs.menuControl.getOpenMenu());
		Assert.Equal("A tool!", pbs.tutorialControl.tutorialTitle);
		Play.Frames(200, "1 tap " + TUTORIALOK);

		// Tapping it walks the player there and picks it up: 500 coins and the next panel.
		Play.Frames(300, "1 tap " + At(pbs.maincamera.WorldToScreenPoint(netSpot)));
		Assert.True(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, 0));
		Assert.Equal(500, pbs.hudcontrol.coins);
		Assert.Contains("text=\"Bug Net\"", ScreenRecord.Describe());

		// Saved and played again, the net in the pockets pays nothing more.
		Play.Frames(2, "1 pause");
		PlayerBehaviourScript again = Play.Reload(data);
		Assert.Empty(EngineHost.Exceptions);
		Assert.True(again.tutorialControl.getTutorialPointCompleted(TutorialControl.BUG_NET_TUTORIAL));
		Assert.True(again.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, 0));
		Assert.Equal(500, again.hudcontrol.coins);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MrsMottersheadTalksThroughHerPointsAndWaitsForAPulledWeed()
	{
		PlayerBehaviourScript pbs = Play.NewGame();

		// Her two talk points pass on their own; the weed point waits.
		Play.Frames(600);
		Assert.Equal(2, pbs.mrsMottershead.tutorialActionPoint);
		Play.Frames(200);
		Assert.Equal(2, pbs.mrsMottershead.tutorialActionPoint);
		Assert.False(pbs.mrsMottershead.holdPlayer);

		// Tapping the nearest weed walks the player there and pulls it. First-day lessons that are
		// up (on a trader's day play starts later) or come up on the way are closed, as the player
		// would.
		Play.UntilClosingLessons(pbs, () => !pbs.menuControl.isMenuOpen() && !pbs.zoomCamera, 600);
		Vector3 weed = pbs.plantControl.getClosestWeedToPlayer();
		Play.Frames(3, "1 tap " + At(pbs.maincamera.WorldToScreenPoint(weed)));
		Play.UntilClosingLessons(pbs, () => pbs.mrsMottershead.tutorialActionPoint == 3, 500);
		Assert.Equal(3, pbs.mrsMottershead.tutorialActionPoint);
		Assert.Equal(3, PlayerPrefs.GetInt("MMTutorialPoint"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BrokenToolHintWaitsFourSecondsAndNamesTheTool()
	{
		PlayerBehaviourScript pbs = Play.NewGame();

		// As the HUD does when a shovel wears out.
		pbs.tutorialControl.brokenTool(3);
		Play.Frames(100);
		Assert.False(pbs.menuControl.isMenuOpen());
		Play.Frames(50);
		Assert.Equal(MenuControl.Menus.TUTORIAL_MENU, pbs.menuControl.getOpenMenu());
		Assert.Contains("Your shovel broke!", pbs.tutorialControl.tutorialText);
		Assert.True(pbs.tutorialControl.getTutorialPointCompleted(TutorialControl.BROKEN_SHOVEL_TUTORIAL));
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---------------------------------------------------------------- menus and popups

	[Fact]
	public void SettingsVolumeAndTheMessageHistoryAreKeptAcrossAReload()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);

		// Quest lines go into the history as the quests hand them out; a repeat is kept once.
		pbs.menuControl.addToMessageSummary(2, 7, "x");
		pbs.menuControl.addToMessageSummary(2, 7, "x");
		pbs.menuControl.addToMessageSummary(3, 13, "x");
		Play.Frames(40, "1 tap " + NEWSBUTTON);
		string screen = ScreenRecord.Describe();
		Assert.Equal(1, Count(screen, "text=\"Mrs Mottershead:"));
		Assert.Equal(1, Count(screen, "text=\"" + pbs.hudcontrol.playerName.text + ":"));
		Play.Frames(40, "1 tap " + MENUEXIT);

		// Menu, then Settings, then the music knob dragged from the middle to three quarters.
		Play.Frames(40, "1 tap " + MENUBUTTON);
		Assert.Equal(MenuControl.Menus.PAUSE_MENU, pbs.menuControl.getOpenMenu());
		Play.Frames(60, "1 tap " + SETTINGSBUTTON);
		Assert.Equal(MenuControl.Menus.SETTINGS_MENU, pbs.menuControl.getOpenMenu());
		Play.Frames(20, "1 drag 512 390 640 390 10");
		Assert.Equal(0.75f, pbs.sfx.maxMusicVolume, 3);
		Assert.Equal(0.75f, pbs.sfx.music.volume, 3);

		Play.Frames(2, "1 pause");
		PlayerBehaviourScript again = Play.Reload(data);
		Assert.Equal(0.75f, again.sfx.maxMusicVolume, 3);
		Assert.Equal(4, again.menuControl.messageListTot);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void OrdinancesCostTheirPriceExcludeEachOtherAndAreRefusedWhenCoinsAreShort()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		pbs.hudcontrol.addToCoins(1600);

		// In the town hall, once Mrs Mottershead has greeted the new mayor, a tap on the desk (4
		// past where its curator stands) seats the mayor there and opens the town hall menu.
		Play.Frames(120);
		Play.Frames(3, "1 tap " + At(pbs.maincamera.WorldToScreenPoint(GameObject.Find("TownHall").transform.position)));
		Assert.True(Play.UntilClosingLessons(pbs, () => pbs.isInside && pbs.playerEntersHousePhase == 0, 900));
		Assert.True(Play.UntilClosingLessons(pbs, () => pbs.speechDialogOn, 300));
		for (int i = 0; i < 20 && pbs.speechDialogOn; i++) Play.Frames(30, "1 tap 512 300");
		Play.UntilClosingLessons(pbs, () => false, 60);
		Play.Frames(3, "1 tap " + At(pbs.maincamera.WorldToScreenPoint(pbs.townhallCurator.transform.position + new Vector3(0f, 0f, 4f))));
		Assert.True(Play.Until(() => pbs.menuControl.getOpenMenu() == MenuControl.Menus.TOWNHALL_MENU, 300));
		Assert.Equal(5, pbs.playerSitDown);
		Play.Frames(40);
		Play.Frames(60, "1 tap " + TOWNHALLORDINANCES);
		Assert.Equal(MenuControl.Menus.ORDINANCE_MENU, pbs.menuControl.getOpenMenu());

		// Early Bird (row 1): confirmed, it costs 750 and sets the store hours.
		Play.Frames(20, "1 tap 400 160");
		Assert.True(pbs.menuControl.isPopupOn());
		Play.Frames(40, "1 tap " + POPUPCONFIRM);
		Assert.Equal(850, pbs.hudcontrol.coins);
		Assert.True(pbs.menuControl.isOrdinanceEnabled(1));
		Assert.Equal(5, pbs.storeOpenTime);
		Assert.Equal(22, pbs.storeCloseTime);

		// Night Owl (row 0) warns that it cancels Early Bird, and does.
		Play.Frames(20, "1 tap 400 100");
		Assert.Contains("WARNING: Cancels 'Early Bird'!", pbs.menuControl.popupQuestion.text);
		Play.Frames(40, "1 tap " + POPUPCONFIRM);
		Assert.Equal(100, pbs.hudcontrol.coins);
		Assert.True(pbs.menuControl.isOrdinanceEnabled(0));
		Assert.False(pbs.menuControl.isOrdinanceEnabled(1));
		Assert.Equal(8, pbs.storeOpenTime);
		Assert.Equal(1, pbs.storeCloseTime);
		Assert.True(PlayerPrefs.GetBool("purchaseToggled"));

		// Town Pride (row 2) at 100 coins: the popup says so and confirming takes nothing.
		Play.Frames(20, "1 tap 400 220");
		Assert.Contains("text=\"You can't afford this presently!\"", ScreenRecord.Describe());
		Play.Frames(40, "1 tap " + POPUPCONFIRM);
		Assert.Equal(100, pbs.hudcontrol.coins);
		Assert.False(pbs.menuControl.isOrdinanceEnabled(2));

		string saved = PlayerPrefs.GetString("Ordinances");
		Assert.Equal(new[] { 2, 1, 1 }, new[] { (int)saved[0], (int)saved[1], (int)saved[2] });

		// Back in the town hall menu, its stats button shows the town's figures.
		Play.Frames(40, "1 tap " + MENUEXIT);
		Assert.Equal(MenuControl.Menus.TOWNHALL_MENU, pbs.menuControl.getOpenMenu());
		Rect stats = pbs.menuControl.townHallStatsIcon.pixelInset;
		Play.Frames(40, "1 tap " + (int)stats.center.x + " " + (int)stats.center.y);
		Assert.Equal(MenuControl.Menus.TOWN_STATS_MENU, pbs.menuControl.getOpenMenu());
		Assert.Matches("text=\"Trees\"\nOnGUI Label \\([^)]*\\) text=\"" + pbs.treeControl.getTotalExistingTrees() + "\"", ScreenRecord.Describe());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TimeProblemMenuStaysUntilTheServerClockAgrees()
	{
		PlayerBehaviourScript pbs = Play.NewGame();

		// A server time 20 hours away from the device's clock.
		pbs.serverTime += 20 * 3600;
		Play.Frames(20);
		Assert.True(pbs.timeCheatEvidence);
		Assert.Equal(MenuControl.Menus.TIME_CHEAT_MENU, pbs.menuControl.getOpenMenu());
		Assert.Contains("text=\"We found a problem!\"", ScreenRecord.Describe());

		// A tap asks the server again and the menu stays; the next tap, with the clocks agreeing,
		// closes it and play goes on.
		Play.Frames(20, "1 tap 512 300");
		Assert.Equal(MenuControl.Menus.TIME_CHEAT_MENU, pbs.menuControl.getOpenMenu());
		Play.Frames(40, "1 tap 512 300");
		Assert.False(pbs.menuControl.isMenuOpen());
		Assert.False(pbs.timeCheatEvidence);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void VersioningPopupShowsTheOperatorsNotesAndItsUpdateButtonOnTheNextStart()
	{
		string data = Play.Folder();
		Play.NewGame(data);
		Play.Frames(2, "1 pause");

		// The operator's settings (swrve.txt in the data folder) ask for a version above the
		// game's, with two lines of notes and no dismiss button: an update the player must take.
		File.WriteAllText(Path.Combine(data, "swrve.txt"), "versionControl/minVersion=0.8.0\nversionControl/notes=Faster town:New shops\nversionControl/dismissButton=FALSE\n");
		PlayerBehaviourScript pbs = Play.Reload(data);
		Assert.Equal(MenuControl.Menus.VERSIONING_MENU, pbs.menuControl.getOpenMenu());
		string screen = ScreenRecord.Describe();
		Assert.Contains("text=\"Version 0.8.0 of ", screen);
		Assert.Contains("text=\"Faster town\"", screen);
		Assert.Contains("text=\"New shops\"", screen);
		Assert.Contains("texture=\"updateButton\"", screen);
		Assert.DoesNotContain("texture=\"capitalProjectsCancelButton\"", screen);

		// The update button opens the store and the popup stays.
		Play.Frames(20, "1 tap 512 99");
		Assert.Contains(EngineHost.OpenedUrls, u => u.StartsWith("https://store.example/"));
		Assert.Equal(MenuControl.Menus.VERSIONING_MENU, pbs.menuControl.getOpenMenu());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FiveOClockCheckHoldsPlayOfflineAndRunsTheDayResetOnceOnline()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		int resets = Resets();

		// An earlier session found the day's change while offline, and the device is offline still.
		Play.Frames(1, "1 offline");
		PlayerPrefs.SetBool("OnlineTest", true);
		Play.Frames(20);
		Assert.Equal(MenuControl.Menus.FIVE_OCLOCK_TEST_MENU, pbs.menuControl.getOpenMenu());
		Assert.Contains("text=\"Unable to connect!\"", ScreenRecord.Describe());

		// A tap retries for ten seconds with the spinner up, then gives up and waits.
		Play.Frames(20, "1 tap 512 300");
		Assert.Contains("texture=\"busy\"", ScreenRecord.Describe());
		Play.Frames(320);
		Assert.Equal(MenuControl.Menus.FIVE_OCLOCK_TEST_MENU, pbs.menuControl.getOpenMenu());
		Assert.DoesNotContain("texture=\"busy\"", ScreenRecord.Describe());
		Assert.Equal(resets, Resets());

		// Online again, a tap logs in, checks the server clock and runs the held day's reset.
		Play.Frames(60, "1 online", "2 tap 512 300");
		Assert.False(pbs.menuControl.isMenuOpen());
		Assert.False(PlayerPrefs.GetBool("OnlineTest"));
		Assert.Equal(resets + 1, Resets());
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---------------------------------------------------------------- sound effects and music

	[Fact]
	public void SoundIsMutedWhileLoadingAndMenusCrossfadeTheMusicToMenuMusic()
	{
		PlayerBehaviourScript pbs = Scene.Build();
		EngineHost.DataPath = Play.Folder();
		SoundFXController sfx = pbs.sfx;
		AudioSource select = sfx.soundfx[(int)SoundFXController.fx.SFX_UI_SELECT];

		Play.Frames(205);
		Assert.True(select.mute);
		Assert.Equal("mus_vt_menu_fade", sfx.music.clip.name);
		Assert.True(sfx.music.loop);

		// Skip the intro and adopt a mayor, as Play.NewGame does: the menu track fades in and the
		// effects are heard.
		Play.Frames(265, "155 tap " + SKIPALL, "225 tap 512 60");
		Assert.False(select.mute);
		Assert.Equal("mus_vt_menu", sfx.music.clip.name);
		Assert.InRange(sfx.music.volume, sfx.maxMusicVolume - 0.02f, sfx.maxMusicVolume + 0.02f);

		// On a trader's day the town is shown the tent going up first.
		Play.Until(() => !pbs.isCutsceneOnOrPending(), 900);
		Play.Frames(80, "1 tap " + MENUBUTTON);
		Assert.True(sfx.menumusic.isPlaying);
		Assert.Equal(0f, sfx.music.volume);
		Assert.Equal(sfx.maxMusicVolume, sfx.menumusic.volume, 3);

		Play.Frames(80, "1 tap " + MENUEXIT);
		Assert.False(sfx.menumusic.isPlaying);
		Assert.Equal(sfx.maxMusicVolume, sfx.music.volume, 3);
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---------------------------------------------------------------- lake ripples

	[Fact]
	public void LakeRippleSwingsItsDepthAroundItsSizeAndCanLeaveItsWidth()
	{
		EngineHost.Reset();
		GameObject water = new GameObject("Lake water");
		water.transform.localScale = new Vector3(2f, 1f, 4f);
		LakeRipple ripple = water.AddComponent<LakeRipple>();
		ripple.noXScale = true;
		ripple.scaleUp = 2f;

		float least = float.MaxValue, most = float.MinValue;
		for (int frame = 0; frame < 200; frame++)
		{
			EngineHost.Step();
			Assert.Equal(2f, water.transform.localScale.x);
			least = Mathf.Min(least, water.transform.localScale.z);
			most = Mathf.Max(most, water.transform.localScale.z);
		}
		// 2.5% of the size times scaleUp either way: 4 +- 0.2.
		Assert.InRange(least, 3.8f - 0.001f, 3.81f);
		Assert.InRange(most, 4.19f, 4.2f + 0.001f);
		Assert.Empty(EngineHost.Exceptions);
	}
}

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The town's places. Shopping (stores, opening hours, the clothes store), the bank,
// the capital projects, the museum, the cinema, and the tent, celebrations, cutscenes and town
// events; played from the start's scene with taps and drags as a user would.
[Collection("Engine")]
public class TownPlacesTests
{
	// ---- shopping

	[Fact]
	public void GeneralStoreSellsBuysAndBuysBack()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		// (enough for whatever is in stock today)
		pbs.hudcontrol.addToCoins(20000);
		int mineral = pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.MINERAL, 3);
		int seeds = pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.SEED_BAG, 0);
		FirstLessonOver(pbs);
		EnterBy(pbs, "Store", PlayerBehaviourScript.ROOMIDS.GENERAL_STORE);

		// Felix greets a first visitor by himself, then shows his stock: tap the item, confirm.
		Assert.True(WaitFor(() => pbs.otherSpeechTextFull.Replace("\n", " ").Contains("Welcome to my store! I'm Felix Middlesome."), 300));
		Play.TalkThrough(pbs);
		Assert.True(pbs.townFeatureUI.townStoreUIOn);
		Tap(512, 228);
		int cost = int.Parse(Between(ScreenRecord.Describe(), "GUIText \"popupCost\" at=(0, 0) text=\"", "\""));
		Tap(416, 182);
		Assert.Equal(20000 - cost, pbs.hudcontrol.coins);
		// The tab in front of Felix opens its category (the wallpapers); he does not start talking.
		Vector3 felix = pbs.maincamera.WorldToScreenPoint(pbs.storeInteractionControl.storeSeller.transform.position);
		Rect tab = pbs.townFeatureUI.categoryBox.First(b => b.enabled && b.pixelInset.xMin < felix.x && felix.x < b.pixelInset.xMax).pixelInset;
		Tap(felix.x, tab.y + 12);
		Assert.False(pbs.speechDialogOn);
		Tap(512, 228);
		Assert.EndsWith("Wallpaper", Shown("popupDescription"));
		cost += int.Parse(Shown("popupCost"));
		Tap(416, 182);
		Assert.Equal(20000 - cost, pbs.hudcontrol.coins);
		Assert.Contains(Enumerable.Range(0, pbs.townFeatureUI.wallpaperTextures.Length), t => pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.WALLPAPER, t));
		// (the store's close corner)
		Tap(805, 489, 40);

		// Oscar buys: a tap on him, his talk, then items dragged from the pockets onto his panel.
		TapOn(pbs, pbs.storeInteractionControl.storeBuyer.transform.position);
		Assert.True(WaitFor(() => pbs.speechDialogOn, 300));
		Play.TalkThrough(pbs);
		Assert.True(pbs.storeInteractionControl.sellOpen);
		Play.Frames(30);

		// A seed bag is refused; the mineral sells for its value.
		DragFromPockets(seeds, 860, 300);
		Assert.Contains("text=\"You can't sell\\nthis item!\"", ScreenRecord.Describe());
		Play.Frames(60);
		DragFromPockets(mineral, 860, 300);
		Assert.Contains("text=\"Sell this item\\nfor 40 coins?\"", ScreenRecord.Describe());
		Tap(860, 274);
		Assert.Equal(20000 - cost + 40, pbs.hudcontrol.coins);
		Assert.False(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.MINERAL, 3));
		Assert.True(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.SEED_BAG, 0));
		// Saved as the count, then id, type and colour, each plus 1.
		Assert.Equal(new string(new[] { (char)2, (char)((int)HUDControl.UIObjectID.MINERAL + 1), (char)4, (char)1 }), PreviewLabs.PlayerPrefs.GetString("SoldItems"));

		// The sold mineral waits in the buy-back row: tap it, confirm, and it comes back for 40.
		Assert.Contains("texture=\"mineralUIIcons 3\"", ScreenRecord.Describe());
		Tap(862, 150);
		Assert.Contains("text=\"Buy back this item\\nfor 40 coins?\"", ScreenRecord.Describe());
		Tap(860, 324);
		Assert.Equal(20000 - cost, pbs.hudcontrol.coins);
		Assert.True(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.MINERAL, 3));
		Assert.Equal((char)1, PreviewLabs.PlayerPrefs.GetString("SoldItems")[0]);

		// The panel's close corner closes it, and no HUD menu under it opens.
		Tap(960, 480);
		Assert.False(pbs.storeInteractionControl.sellOpen);
		Assert.False(pbs.menuControl.isMenuOpen());
		// With the panels and the pockets closed, a tap on Felix starts his talk.
		Tap(186, 44);
		TapOn(pbs, pbs.storeInteractionControl.storeSeller.transform.position);
		Assert.True(WaitFor(() => pbs.speechDialogOn, 60));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void StoresKeepTheirHoursAndTheBoutiqueStaysBoardedUp()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		StoreOpenClosed store = GameObject.Find("Store Sign").GetComponent<StoreOpenClosed>();
		StoreOpenClosed boutique = GameObject.Find("Boutique Sign").GetComponent<StoreOpenClosed>();
		// The first day the stores are open whatever the hour; the boarded-up boutique is not.
		Assert.Equal("openClosedTextures 1", SignTexture(store));
		Assert.True(store.openObjects.activeSelf);
		Assert.False(boutique.openObjects.activeSelf);
		FirstLessonOver(pbs);
		WalkUntilShown(pbs, new Vector3(180f, 1.5f, -72.6f));
		TapOn(pbs, new Vector3(180f, 1.5f, -72.6f), 60);
		Assert.Contains("text=\"Buy new clothes at the clothes store.\"", ScreenRecord.Describe());
		Assert.Equal(0, pbs.playerEntersHousePhase);
		Tap(512, 89, 40);

		// From the second day the store keeps its hours, 8 to 22: within them the clock is set on
		// to 23:00 (forward, so no day is caught up).
		PreviewLabs.PlayerPrefs.SetBool("ForceOpen", false);
		if (pbs.hudcontrol.timeofdayhours >= 8 && pbs.hudcontrol.timeofdayhours < 22)
		{
			pbs.hudcontrol.settingTimeManually = true;
			pbs.hudcontrol.timeofdayhours = 23;
		}
		Play.Frames(5);
		Assert.Equal("openClosedTextures 0", SignTexture(store));
		Assert.False(store.openObjects.activeSelf);
		int closedEvents = Events("VT.GAME.STORE_HOURS_CLOSED");
		WalkUntilShown(pbs, GameObject.Find("Store").transform.position);
		TapOn(pbs, GameObject.Find("Store").transform.position, 30);
		Assert.Contains("text=\"The store is closed. It opens at 8 a.m. and closes at 10 p.m.\"", ScreenRecord.Describe());
		Assert.Equal(closedEvents + 1, Events("VT.GAME.STORE_HOURS_CLOSED"));
		Play.Frames(60);
		Assert.Equal(0, pbs.playerEntersHousePhase);
		Assert.False(pbs.isInside);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BoutiqueOpensOnceTheTownHasHadFiveTownspeopleAndSellsClothes()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		// Kept once the town has had five townspeople; the boutique opens on the next start.
		PreviewLabs.PlayerPrefs.SetInt("Boutique", 1);
		// (after the new mayor's portrait is taken, two seconds in)
		Play.Frames(120, "118 pause", "119 resume");
		pbs = Play.Reload(data);
		Assert.False(pbs.boutiqueBoardedUp);
		Assert.True(pbs.generatedTown.boutiqueNew.activeSelf);
		Assert.False(pbs.generatedTown.boutiqueOld.activeSelf);
		Assert.Equal("openClosedTextures 1", SignTexture(GameObject.Find("Boutique Sign").GetComponent<StoreOpenClosed>()));

		// The keeper greets a first visitor by herself; her talk ends on the clothes on sale.
		FirstLessonOver(pbs);
		EnterBy(pbs, "Clothes Store", PlayerBehaviourScript.ROOMIDS.CLOTHES_STORE);
		Play.TalkThrough(pbs);
		Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("clothesStoreTalk"));
		Assert.True(pbs.townFeatureUI.townStoreUIOn && pbs.townFeatureUI.clothesStoreOn);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void StoreCarouselSellsTheCentredItemAfterAnotherCategory()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		// Two tools at 100, two packs of vegetable seeds at 50, and one coin short of the dearest
		// gardening item (1500).
		pbs.hudcontrol.addToCoins(1799);
		FirstLessonOver(pbs);
		EnterBy(pbs, "Store", PlayerBehaviourScript.ROOMIDS.GENERAL_STORE);
		Play.TalkThrough(pbs);
		TownFeatureUI ui = pbs.townFeatureUI;
		Action<int> tab = c => Tap(ui.categoryBox[c].pixelInset.center.x, ui.categoryBox[c].pixelInset.center.y, 30);
		Action next = () => Tap(760, 228, 30);
		Func<string> popup = () =>
		{
			Tap(512, 228);
			Assert.True(pbs.menuControl.isPopupOn());
			return Shown("popupDescription");
		};
		Action<string> answer = texture =>
		{
			ScreenRecord.Item button = ScreenRecord.Items.Last(i => i.texture == texture);
			Tap(button.rect.center.x, Screen.height - button.rect.center.y);
		};

		// The tools: the Shovel (tenth) and the Watering Can (twelfth) bought.
		tab(1);
		for (int i = 0; i < 9; i++) next();
		Assert.Equal("Shovel", popup());
		answer("buttons 1");
		next();
		next();
		Assert.Equal("Watering Can", popup());
		answer("buttons 1");

		// The gardening items, one by one: the popup names the one label at the centre; the
		// sixth and seventh, the carrot and potato seeds, are bought.
		tab(4);
		for (int i = 0; i < 20; i++)
		{
			string[] centre = ui.textTitle.Where(t => t.enabled && t.transform.position.x >= 0.1f && t.transform.position.x <= 0.9f).Select(t => t.text).ToArray();
			string name = popup();
			Assert.Equal(new[] { name }, centre);
			bool buy = i == 5 || i == 6;
			if (buy) Assert.Equal(pbs.hudcontrol.getObjectStringID((int)HUDControl.UIObjectID.VEGSEEDPACKS, i - 5), name);
			answer(buy ? "buttons 1" : "buttons 2");
			next();
		}
		Assert.Equal(1499, pbs.hudcontrol.coins);
		Assert.True(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.VEGSEEDPACKS, 0));
		Assert.True(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.VEGSEEDPACKS, 1));

		// The last, at 1500 coins, is too dear: the coin store opens instead.
		Tap(512, 228);
		Assert.False(pbs.menuControl.isPopupOn());
		Assert.Equal(MenuControl.Menus.COINS_MENU, pbs.menuControl.getOpenMenu());
		Assert.Equal(1499, pbs.hudcontrol.coins);
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- the bank

	[Fact]
	public void BankTellerShowsTheBalanceAndItsInterest()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		pbs.hudcontrol.addToCoins(1000);
		pbs.interestValue = 0.05f;
		FirstLessonOver(pbs);
		EnterBy(pbs, "Bank", PlayerBehaviourScript.ROOMIDS.BANK);

		// Flora greets a first visitor by herself; her talk ends on the balance menu.
		Play.TalkThrough(pbs);
		Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("bankTellerTalk"));
		Play.Frames(30);
		Assert.True(pbs.menuControl.isMenuOpen());
		Assert.Equal("1000", Shown("bankBalance1a"));
		Assert.Equal("5.0%", Shown("bankBalance2a"));
		// A day's interest is a seventh of the weekly rate: 1000 * 0.05 / 7 = 7.
		Assert.Equal("7", Shown("bankBalance3a"));
		Assert.Equal("1007", Shown("bankBalance4a"));
		Assert.Equal("1000", Shown("bankBalanceLeft"));
		Assert.Equal("1050", Shown("bankBalanceRight"));
		// The bars grow by (1050 - 1000) / 7 = 7 a day, kept to 5 so the last fits: 60 to 90.
		Assert.Equal(60f, pbs.menuControl.bankBalanceGraph[0].pixelInset.height);
		Assert.Equal(90f, pbs.menuControl.bankBalanceGraph[6].pixelInset.height);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RealEstateAgentWithoutAHouseSaysOneMustBeBuiltFirst()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		FirstLessonOver(pbs);
		EnterBy(pbs, "Bank", PlayerBehaviourScript.ROOMIDS.BANK);
		Play.TalkThrough(pbs);
		// (the balance menu's close corner)
		Tap(850, 520, 40);

		// Arthur's talk ends on his house screen; before a house is placed it offers nothing and
		// says so, as a tap on it does.
		TapOn(pbs, pbs.bankInteractionControl.realEstateAgent.transform.position);
		Play.TalkThrough(pbs);
		Play.Frames(30);
		Assert.True(pbs.townFeatureUI.townStoreUIOn);
		Assert.Equal("You need to build a house first.", Shown("featureDescription"));
		Assert.DoesNotContain("textTitle", ScreenRecord.Describe());
		Tap(512, 228);
		Assert.Equal("You need to build a house first.", Shown("featureDescription"));
		Assert.False(pbs.menuControl.isMenuOpen());
		Assert.Equal(0, PreviewLabs.PlayerPrefs.GetInt("RoomUpgrade"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- capital projects

	[Fact]
	public void LakeIsCleanedOverFourPaidDaysThenCelebrated()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		CapitalProjectsControl cpc = pbs.cpc;
		FirstLessonOver(pbs);

		// With no coins the project is refused; its button opens the coin store.
		Vector3 lake = GameObject.Find("Lake Sign").transform.position + Vector3.up * 3f;
		WalkUntilShown(pbs, lake);
		Press(pbs, lake, () => pbs.menuControl.isMenuOpen() && !Lesson());
		Play.Frames(30);
		Assert.Contains("You need another 400 coins", ScreenRecord.Describe());
		Tap(512, 100, 40);
		Assert.Equal(MenuControl.Menus.COINS_MENU, pbs.menuControl.getOpenMenu());
		Assert.Contains("texture=\"coinsMenuTitle\"", ScreenRecord.Describe());
		Tap(850, 520, 40);
		Assert.False(pbs.menuControl.isMenuOpen());
		pbs.hudcontrol.addToCoins(2000);
		for (int day = 1; day <= 4; day++)
		{
			// The work needs all three townsfolk about town (one in a store or the bank, parked
			// far off, can't be found for it).
			Assert.True(WaitFor(() => Enumerable.Range(0, pbs.totalNPCs).All(n => pbs.otherCharacters[n].activeSelf && pbs.otherCharacters[n].transform.position.x < 5000f), 3000));
			int coins = pbs.hudcontrol.coins;
			Press(pbs, lake, () => pbs.menuControl.isMenuOpen() && !Lesson());
			Play.Frames(30);

			Assert.True(cpc.projectAvailable);
			Tap(362, 100, 40);
			// A day's work is paid for when it starts; three townsfolk go to work on it.
			Assert.Equal(coins - 400, pbs.hudcontrol.coins);
			Assert.Equal(CapitalProjectsControl.capitalProjects.REPAIR_LAKE, cpc.currentProject);
			Assert.All(cpc.getNPCWorkers(), w => Assert.Equal(NPCControl.behaviours.WORKONCAPITALPROJECT, pbs.otherCharacters[w].GetComponent<NPCControl>().currentBehaviour));
			// The day's work ends at five o'clock.
			cpc.fiveoclockreset = true;
			Play.Frames(10);
			Assert.Equal(day * 25, cpc.getProjectPercentComplete(CapitalProjectsControl.capitalProjects.REPAIR_LAKE));
		}
		Assert.True(cpc.capitalProjectIsComplete(CapitalProjectsControl.capitalProjects.REPAIR_LAKE));

		// The finished lake is shown off: the camera flies over it with the news, the crowd cheers
		// and fireworks go up.
		Assert.True(pbs.isCutsceneOnOrPending());
		Assert.True(WaitFor(() => ScreenRecord.Describe().Contains("The lake is clean again! Look at all the wildlife."), 300));
		Assert.True(WaitFor(() => pbs.fireworks[3].particleCount > 0, 300));
		Assert.True(WaitFor(() => !pbs.isCutsceneOnOrPending(), 900));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TapsNorthStopAtTheBrokenBridgeUntilFivePaidDaysRepairItThenItLeadsToTheBeach()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		CapitalProjectsControl cpc = pbs.cpc;
		FirstLessonOver(pbs);

		// Taps ahead walk the player north through the town; the first one north of the river
		// sends the player to the broken bridge's south end instead.
		Vector3 southEnd = new Vector3(-142f, 0f, 2f);
		WalkByTaps(pbs, 512, 480, () => pbs.playerOPC.pathTarget == southEnd);
		Assert.Contains("VT: Destination in Northern Lands True", EngineHost.Log);
		Assert.True(WaitFor(() => pbs.player.transform.position == southEnd, 1800));

		// The bridge needs four townsfolk; the town has three. A fourth moves in at the next five
		// o'clock (as the town's beauty brings one) and is welcomed at the town hall.
		Vector3 sign = GameObject.Find("Bridge Sign").transform.position + Vector3.up * 3f;
		Press(pbs, sign, () => pbs.menuControl.isMenuOpen() && !Lesson());
		Play.Frames(30);
		Assert.False(cpc.projectAvailable);
		Assert.Contains("text=\"\\nGrow the population by 1\\nto start this project!\"", ScreenRecord.Describe());
		// (the population line turns red on the word)
		Assert.Contains("population", cpc.minBottomLine);
		Tap(512, 100, 40);
		PreviewLabs.PlayerPrefs.SetInt("NewNPC", 1);
		pbs.timeAdvance();
		pbs.timeAdvance();
		pbs.timeAdvance();
		Assert.True(WaitFor(() => pbs.totalNPCs == 4 && !pbs.isCutsceneOnOrPending(), 1500));
		WalkByTaps(pbs, 512, 480, () => pbs.playerOPC.pathTarget == southEnd);
		Assert.True(WaitFor(() => pbs.player.transform.position == southEnd, 1800));
		// Now only coins are short: the population line, yellow, doesn't say townsfolk are.
		Press(pbs, sign, () => pbs.menuControl.isMenuOpen() && !Lesson());
		Play.Frames(30);
		Assert.Contains("text=\"Population: enough townsfolk for the work\"", ScreenRecord.Describe());
		Assert.Contains("coins\\nto finance this project!", ScreenRecord.Describe());
		Assert.DoesNotContain("population", cpc.minBottomLine);
		// (its OK opens the coin store, closed by its X)
		Tap(512, 100, 40);
		Tap(850, 520, 40);
		pbs.hudcontrol.addToCoins(2500);

		// Five paid days of work, then the repaired bridge opens.
		for (int day = 1; day <= 5; day++)
		{
			Assert.True(WaitFor(() => Enumerable.Range(0, pbs.totalNPCs).All(n => pbs.otherCharacters[n].activeSelf && pbs.otherCharacters[n].transform.position.x < 5000f), 3000));
			int coins = pbs.hudcontrol.coins;
			Press(pbs, sign, () => pbs.menuControl.isMenuOpen() && !Lesson());
			Play.Frames(30);
			Tap(362, 100, 40);
			Assert.Equal(coins - 500, pbs.hudcontrol.coins);
			// Each of the three workers reaches his spot on the bank by the bridge.
			Assert.True(WaitFor(() => cpc.getNPCWorkers().All(w => Vector3.Distance(pbs.otherCharacters[w].transform.position, pbs.otherCharacters[w].GetComponent<NPCControl>().capitalProjectLocation) < 1.5f), 3000));
			cpc.fiveoclockreset = true;
			Play.Frames(10);
		}
		Assert.True(pbs.bridgeIsFixed);
		Assert.True(WaitFor(() => !pbs.isCutsceneOnOrPending(), 900));

		// Over the bridge, then west along the north bank to the beach (x -250 to -208, z 34 to 97).
		WalkByTaps(pbs, 512, 480, () => pbs.player.transform.position.z > 44f);
		WalkByTaps(pbs, 200, 400, () => pbs.player.transform.position.x < -208f);
		Assert.True(pbs.player.transform.position.z > 34f);
		Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("No NPC path found") && l.Contains("CELEBRATE"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- the museum

	[Fact]
	public void MuseumTakesTwoBugsButNotTheNetAndATappedExhibitIsNamedAndMovesAlone()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		FirstLessonOver(pbs);
		// The old bug net lies close by; a tap on it picks it up.
		Press(pbs, pbs.tutorialControl.getInitialToolLocation(0), () => pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, 0));
		int net = pbs.hudcontrol.getIconSelected(HUDControl.UIObjectID.TOOL, 0);
		int butterfly = pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.BUG, 5);
		int beetle = pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.BUG, 20);
		EnterBy(pbs, "Museum Door", PlayerBehaviourScript.ROOMIDS.MUSEUM_LOBBY);

		// The curator greets a first visitor by himself; his talk ends on the donations panel.
		Play.TalkThrough(pbs);
		Assert.True(WaitFor(() => pbs.hudcontrol.isDonateOn(), 60));
		Assert.True(PreviewLabs.PlayerPrefs.GetBool("CuratorMet"));
		Vector2 panel = LabelCentre("Drop an object here");
		DragFromPockets(butterfly, panel.x, panel.y);
		Assert.Contains("text=\"Thank you for your donation of the Blue Morpho Butterfly!\"", ScreenRecord.Describe());
		// The net is turned down and stays in the pockets.
		DragFromPockets(net, panel.x, panel.y);
		Assert.Contains("text=\"The museum can't take this.\"", ScreenRecord.Describe());
		Assert.True(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, 0));

		// The way out shows above the tool tray, and one tap on it leaves the museum.
		Tap(LabelCentre("Close").x, LabelCentre("Close").y, 30);
		Vector3 exit = GameObject.Find("Exit").transform.position;
		Assert.InRange(pbs.maincamera.WorldToScreenPoint(exit).y, 90f, 600f);
		TapOn(pbs, exit, 2);
		Assert.True(WaitFor(() => !pbs.isInside && pbs.playerEntersHousePhase == 0, 900));

		// On a second visit a tap on the curator opens his talk and the donations again; the beetle
		// given, the mayor goes straight on into the bug room, where the two donated bugs are on
		// show, and only they.
		EnterBy(pbs, "Museum Door", PlayerBehaviourScript.ROOMIDS.MUSEUM_LOBBY);
		TapOn(pbs, GameObject.Find("Museum Curator").transform.position + Vector3.up);
		Play.TalkThrough(pbs);
		Assert.True(WaitFor(() => pbs.hudcontrol.isDonateOn(), 60));
		DragFromPockets(beetle, panel.x, panel.y);
		Assert.Contains("text=\"Thank you for your donation of the Goliath Beetle!\"", ScreenRecord.Describe());
		Tap(LabelCentre("Close").x, LabelCentre("Close").y, 30);
		Vector3 door = GameObject.Find("Bug Collection").transform.position;
		Press(pbs, door, () => pbs.playerEntersHousePhase > 0);
		Assert.True(WaitFor(() => pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.MUSEUM_BUGS && pbs.playerEntersHousePhase == 0, 1500));
		GameObject[] exhibits = pbs.museumCollections.bugExhibits;
		Assert.Equal(new[] { 5, 20 }, Enumerable.Range(0, exhibits.Length).Where(i => exhibits[i] != null && exhibits[i].activeInHierarchy));

		// A tap on each names it at the top of the screen, and it alone moves about its place, for
		// the five seconds of the tap.
		TapExhibit(pbs, exhibits[5], exhibits[20], "Blue Morpho Butterfly");
		TapExhibit(pbs, exhibits[20], exhibits[5], "Goliath Beetle");
		// The view zooms onto the exhibit; a tap on the floor ends the zoom and takes its name away,
		// and then one tap on the way out leads back into the lobby.
		Assert.True(pbs.zoomCamera);
		CloseTutorialPanel();
		Tap(512, 150, 10);
		Assert.False(pbs.zoomCamera);
		Assert.DoesNotContain("Goliath Beetle", ScreenRecord.Describe());
		// (a tap that a lesson's panel took, as it came up, is tapped again)
		for (int k = 0; k < 2 && pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.MUSEUM_BUGS && pbs.playerEntersHousePhase == 0; k++)
			TapOn(pbs, GameObject.Find("Collections Exit").transform.position, 30);
		Assert.True(WaitFor(() => pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.MUSEUM_LOBBY && pbs.playerEntersHousePhase == 0, 900));
		Assert.Equal(2, pbs.museumCollections.getTotalBugDonations());
		Assert.Empty(EngineHost.Exceptions);
	}

	/// Taps the exhibit where it shows once the view stands still (the camera glides into the room
	/// as it fades in, and a tap whose release lands off the exhibit is a walk): its name comes up
	/// on the screen, and over the next frames it moves (within a unit and a half of its place)
	/// while the tap lasts, and the other not.
	static void TapExhibit(PlayerBehaviourScript pbs, GameObject exhibit, GameObject other, string name)
	{
		Vector3 cam = Vector3.zero;
		Play.Until(() => { Vector3 was = cam; cam = pbs.maincamera.transform.position; return Vector3.Distance(cam, was) < 0.01f; });
		CloseTutorialPanel();
		Vector3 place = exhibit.transform.position, otherPlace = other.transform.position;
		Vector3 s = pbs.maincamera.WorldToScreenPoint(place);
		Tap(s.x, s.y, 2);
		Assert.Contains("GUIText \"Object ID Text\" at=(512, 540) text=\"" + name + "\"", ScreenRecord.Describe());
		int moving = 0;
		for (int frame = 0; frame < 180; frame++)
		{
			Vector3 was = exhibit.transform.position;
			Play.Frames(1);
			if (exhibit.transform.position != was) moving++;
			Assert.InRange(Vector3.Distance(exhibit.transform.position, place), 0f, 1.5f);
			Assert.Equal(otherPlace, other.transform.position);
		}
		Assert.InRange(moving, 140, 150);
	}

	// ---- the cinema

	[Fact]
	public void CinemaOpensWhenTheServerSaysAndGivesAKioskRewardAfterTheFilm()
	{
		// The operator's settings (swrve.txt in the data folder) put a title on the marquee and
		// leave the cinema closed, as it is by default.
		string data = Play.Folder();
		string settings = Path.Combine(data, "swrve.txt");
		Directory.CreateDirectory(data);
		File.WriteAllText(settings, "cinemaControl/marqueeTitle=GRAND OPENING ON FRIDAY\n");
		PlayerBehaviourScript pbs = Play.NewGame(data);
		CinemaChaserControl ccc = pbs.ccc;
		FirstLessonOver(pbs);
		// Closed: the closed sign and boards are up, the lights are off, the marquee has the title.
		Assert.True(ccc.openClosedSign.activeSelf);
		Assert.True(ccc.closedBoards.activeSelf);
		Assert.False(ccc.lights1.activeSelf || ccc.lights2.activeSelf);
		Assert.Equal(pbs.dialogControl.returnSplitString("GRAND OPENING ON FRIDAY", 20), ccc.tm.text);
		Vector3 door = GameObject.Find("Cinema").transform.position;
		WalkUntilShown(pbs, door);
		Press(pbs, door, () => ScreenRecord.Describe().Contains("text=\"The new cinema will open soon.\""));
		Assert.Equal(0, pbs.playerEntersHousePhase);

		// The operator opens it (the game reads the settings within a minute): the sign comes
		// down and the chaser lights take turns.
		File.AppendAllText(settings, "cinemaControl/cinemaOpen=TRUE\n");
		Assert.True(WaitFor(() => pbs.swrve.cinemaOpen, 1900));
		Play.Frames(2);
		Assert.False(ccc.openClosedSign.activeSelf);
		Assert.Equal("Now Playing", ccc.tm2.text);
		bool first = ccc.lights1.activeSelf;
		Play.Frames(8);
		Assert.NotEqual(first, ccc.lights1.activeSelf);
		Assert.NotEqual(ccc.lights1.activeSelf, ccc.lights2.activeSelf);
		EnterBy(pbs, "Cinema", PlayerBehaviourScript.ROOMIDS.CINEMA_LOBBY);
		CinemaInteriorControl cic = pbs.cic;
		Assert.All(cic.spotLights, l => Assert.False(l.activeSelf));
		Vector3 screen = GameObject.Find("PlayAd").transform.position;
		int views = PreviewLabs.PlayerPrefs.GetInt("AdsViewed");
		Press(pbs, screen, () => pbs.playerEntersHousePhase > 0);
		// Off a phone there is no video to wait for (the ad stand-in never has one): the film
		// counts as seen at once and a kiosk reward is due.
		Assert.True(WaitFor(() => pbs.playerEntersHousePhase == 0 && pbs.videoRewardAvailable, 300));
		Assert.Equal(views + 1, PreviewLabs.PlayerPrefs.GetInt("AdsViewed"));
		Play.Frames(5);
		Assert.True(cic.spotLights[0].activeSelf);

		// Kiosk 1 gives coins: the player walks up, the reward drops and is counted in.
		int kioskTaps = Events("VT.ADS.KIOSK1_TAPPED");
		Press(pbs, GameObject.Find("Vending1").transform.position, () => Events("VT.ADS.KIOSK1_TAPPED") > kioskTaps);
		Assert.True(WaitFor(() => !pbs.videoRewardAvailable, 600));
		int coins = pbs.hudcontrol.coins;
		Assert.InRange(coins, 50, 99);
		Assert.Contains("text=\"You got " + coins + " coins!\"", ScreenRecord.Describe());
		Assert.False(PreviewLabs.PlayerPrefs.GetBool("VRA"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- the tent, town events

	[Fact]
	public void TravellingTraderPitchesATentAndGreetsTheMayorInside()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		FirstLessonOver(pbs);
		// A trader comes to town (by itself on Sundays and Wednesdays; here, whatever the day, by
		// the game's own call): the town is shown the tent going up, in the trader's colour.
		pbs.testForNewTraveller(true);
		int trader = pbs.tentControl.currentTrader;
		Assert.True(PreviewLabs.PlayerPrefs.GetBool("TravellerInTown"));
		Assert.True(WaitFor(() => ScreenRecord.Describe().Contains("text=\"A travelling trader has pitched a tent in town!\""), 300));
		Assert.True(WaitFor(() => !pbs.isCutsceneOnOrPending(), 900));
		GameObject tent = pbs.generatedTown.tent;
		Assert.True(tent.activeSelf);
		Assert.Equal(pbs.tentControl.tentColors[trader], tent.GetComponent<MeshRenderer>().material.color);

		// Inside (the tent stands back from the street: the mayor walks up to it first), only that
		// trader sits at the table, and greets a first visitor by name.
		Vector3 front = new Vector3(16f, 0f, -116f);
		Press(pbs, front, () => Vector3.Distance(pbs.player.transform.position, front) < 3f);
		EnterBy(pbs, "Tent Door", PlayerBehaviourScript.ROOMIDS.TENT);
		Assert.Equal(pbs.tentControl.allCharacters[trader], pbs.tentControl.tentCharacter);
		Assert.Equal(1, pbs.tentControl.allCharacters.Count(c => c.gameObject.activeSelf));
		Assert.Equal(trader == 0, pbs.tentControl.crystalBall.activeSelf);
		Assert.True(WaitFor(() => pbs.speechDialogOn, 300));
		Play.Frames(30);
		Assert.Equal(new[] { "Madame Vaduva", "Reginald Foster", "Wilburt Moss", "Cuthbert Gibbs" }[trader], Shown("otherSpeechName"));
		Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("tentTalk"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LotteryIsDrawnAtSevenAndUsesUpTheTicket()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		FirstLessonOver(pbs);
		// A lottery day, and the mayor has a ticket; at seven in the evening the town gathers.
		PreviewLabs.PlayerPrefs.SetBool("Lottery", true);
		PreviewLabs.PlayerPrefs.SetBool("HASLOTTERYTICKET", true);
		if (pbs.hudcontrol.timeofdayhours >= 5 && pbs.hudcontrol.timeofdayhours < 19)
		{
			pbs.hudcontrol.settingTimeManually = true;
			pbs.hudcontrol.timeofdayhours = 19;
		}
		Assert.True(WaitFor(() => pbs.townEventsControl.lotteryPending, 60));
		Assert.Contains("text=\"The lottery draw is about to start in the town square!\"", ScreenRecord.Describe());
		int coins = pbs.hudcontrol.coins;

		// Three quarters of a minute later the draw: the ticket is used up, and either the mayor
		// wins the prize or a townsperson does.
		Assert.True(WaitFor(() => !pbs.townEventsControl.lotteryPending, 1500));
		string screen = ScreenRecord.Describe();
		Assert.False(PreviewLabs.PlayerPrefs.GetBool("HASLOTTERYTICKET"));
		Assert.False(PreviewLabs.PlayerPrefs.GetBool("Lottery"));
		if (pbs.hudcontrol.coins > coins)
		{
			Assert.Equal(coins + 1000, pbs.hudcontrol.coins);
			Assert.Contains("text=\"You won the lottery! 1000 coins!\"", screen);
		}
		else
		{
			Assert.Contains(" won the lottery! Better luck next time.\"", screen);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- helpers: what a user does

	/// Taps the screen at x, y (down on a frame, up on the next), then runs the frames (two at
	/// least).
	static void Tap(float x, float y, int frames = 20)
	{
		Play.Frames(frames, "1 tap " + (int)x + " " + (int)y);
	}

	/// Taps where a point of the world shows on the screen (it must be on the screen).
	static void TapOn(PlayerBehaviourScript pbs, Vector3 world, int frames = 10)
	{
		CloseTutorialPanel();
		// A lesson's camera zoom (on the first day) ends by itself.
		WaitFor(() => !pbs.zoomCamera, 300);
		Vector3 s = pbs.maincamera.WorldToScreenPoint(world);
		Assert.True(s.x >= 0f && s.x <= Screen.width && s.y >= 0f && s.y <= Screen.height, world + " is not on the screen: " + s);
		Tap(s.x, s.y, frames);
	}

	/// Runs frames until the condition holds (true) or the frames are up (false). A first-day
	/// lesson's panel that comes up meanwhile is closed.
	static bool WaitFor(Func<bool> done, int frames)
	{
		for (int f = 0; f < frames && !done(); f += 10)
		{
			Play.Frames(10);
			if (!done()) CloseTutorialPanel();
		}
		return done();
	}

	/// Walks until the door shows, taps it and waits until the player stands inside the room.
	static void EnterBy(PlayerBehaviourScript pbs, string door, PlayerBehaviourScript.ROOMIDS room)
	{
		Vector3 at = GameObject.Find(door).transform.position;
		WalkUntilShown(pbs, at);
		Press(pbs, at, () => pbs.playerEntersHousePhase > 0);
		Assert.True(WaitFor(() => pbs.isInside && pbs.playerEntersHousePhase == 0, 1500));
		Assert.Equal(room, pbs.insideRoomID);
	}

	/// Waits for the first lesson's panel (half a minute into the first day, when the old tools
	/// are dropped around town) and closes it with its OK.
	static void FirstLessonOver(PlayerBehaviourScript pbs)
	{
		Assert.True(WaitFor(() => ScreenRecord.Describe().Contains("text=\"Your old tools are lying around town. Find them and pick them up.\""), 1500));
		Tap(512, 89, 30);
	}

	/// Taps a point of the world until what it does has happened; a lesson's panel that comes up
	/// on the first day in between is closed first.
	static void Press(PlayerBehaviourScript pbs, Vector3 world, Func<bool> done)
	{
		for (int i = 0; i < 6 && !done(); i++)
		{
			TapOn(pbs, world, 2);
			WaitFor(done, 60);
		}
		Assert.True(done(), "the tap on " + world + " did nothing");
	}

	/// A tutorial panel that has come up (now and then, on the first day) is closed with its OK.
	static void CloseTutorialPanel()
	{
		if (Lesson()) Tap(512, 89, 40);
	}

	/// A tutorial panel is on the screen.
	static bool Lesson()
	{
		return ScreenRecord.Describe().Contains("texture=\"tutorialTitleTexture\"");
	}

	/// The middle of a tool tray slot on the screen (slots 0 to 5).
	static int SlotX(int slot)
	{
		return 266 + 80 * slot;
	}

	/// Drags what is in a tool tray slot to x, y on the screen, and runs 40 frames.
	static void DragFromPockets(int slot, float x, float y)
	{
		Play.Frames(40, "1 drag " + SlotX(slot) + " 44 " + (int)x + " " + (int)y + " 20");
	}

	/// Walks the player along the street (taps on the ground ahead), or just south of a point that
	/// lies south of it, until the point shows well inside the screen.
	static void WalkUntilShown(PlayerBehaviourScript pbs, Vector3 at)
	{
		float street = at.z < -100f ? at.z - 10f : -88f;
		for (int i = 0; i < 10; i++)
		{
			CloseTutorialPanel();
			WaitFor(() => !pbs.zoomCamera, 300);
			Vector3 shown = pbs.maincamera.WorldToScreenPoint(at);
			// Clear of the menu buttons at the right.
			if (shown.x >= 64f && shown.x <= 880f && shown.y >= 0f && shown.y <= Screen.height) return;
			Vector3 p = pbs.player.transform.position;
			Vector3 goal = p;
			for (float step = 40f; step >= 10f; step -= 5f)
			{
				goal = new Vector3(p.x + Mathf.Sign(at.x - p.x) * step, 0f, street);
				Vector3 s = pbs.maincamera.WorldToScreenPoint(goal);
				// Clear of the pockets (bottom) and the menu buttons (right).
				if (s.x >= 120f && s.x <= 880f && s.y >= 100f && s.y <= 320f) break;
			}
			TapOn(pbs, goal);
			WaitFor(() => Vector3.Distance(pbs.player.transform.position, new Vector3(goal.x, p.y, goal.z)) < 3f, 600);
		}
	}

	/// Taps one point of the screen, letting the player walk there each time, until done. A tap
	/// that lands on something lying about is not meant to pick it up (its prompt is cancelled).
	static void WalkByTaps(PlayerBehaviourScript pbs, float x, float y, Func<bool> done)
	{
		for (int i = 0; i < 10 && !done(); i++)
		{
			WaitFor(() => !pbs.zoomCamera, 300);
			Tap(x, y, 2);
			WaitFor(() => done() || pbs.playerOPC.playerTargetReached, 900);
			if (ScreenRecord.Describe().Contains("texture=\"pickCancelLabel\"")) Tap(608, 261);
		}
		Assert.True(done(), "the player is at " + pbs.player.transform.position);
	}

	/// How many events of the name the analytics stand-in was sent.
	static int Events(string name)
	{
		SwrveSDK sdk = SwrveComponent.Instance.SDK;
		return sdk.Queued.Concat(sdk.Sent).Count(e => e.Name == name);
	}

	static string SignTexture(StoreOpenClosed s)
	{
		Texture t = s.sign.GetComponent<MeshRenderer>().material.GetTexture("_MainTex");
		return t == null ? null : t.name;
	}

	/// The text a GUIText shows on the screen.
	static string Shown(string name)
	{
		return Between(ScreenRecord.Describe(), "GUIText \"" + name + "\" at=", "\n").Split(new[] { " text=\"" }, 2, StringSplitOptions.None)[1].TrimEnd('"');
	}

	/// The middle, in screen pixels from the bottom-left, of the OnGUI label that starts so.
	static Vector2 LabelCentre(string text)
	{
		string line = ScreenRecord.Describe().Split('\n').First(l => l.StartsWith("OnGUI Label (") && l.Contains("text=\"" + text));
		float[] r = line.Substring(13, line.IndexOf(')') - 13).Split(',').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
		return new Vector2(r[0] + r[2] / 2f, Screen.height - r[1] - r[3] / 2f);
	}

	static string Between(string text, string before, string after)
	{
		int a = text.IndexOf(before, StringComparison.Ordinal);
		Assert.True(a >= 0, "not on the screen: " + before);
		a += before.Length;
		return text.Substring(a, text.IndexOf(after, a, StringComparison.Ordinal) - a);
	}
}

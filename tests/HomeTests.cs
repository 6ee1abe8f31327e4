using System;
using System.Globalization;
using UnityEngine;
using Xunit;

// Jobs 14 to 18: the pockets and the HUD, doors and buildings, home decorating, the player's house
// on a building plot, and sitting down.
[Collection("Engine")]
public class HomeTests
{
	const HUDControl.UIObjectID MINERAL = HUDControl.UIObjectID.MINERAL;

	/// An input-script tap on the screen point of a place in the world.
	static string Tap(PlayerBehaviourScript pbs, int frame, Vector3 world)
	{
		Vector3 s = pbs.maincamera.WorldToScreenPoint(world);
		return frame + " tap " + Num(s.x) + " " + Num(s.y);
	}

	/// An input-script drag of the icon in tool tray slot s (0-5) to the screen point of a place.
	static string DragIcon(PlayerBehaviourScript pbs, int frame, int s, Vector3 world)
	{
		Vector3 to = pbs.maincamera.WorldToScreenPoint(world);
		return frame + " drag " + Slot(s) + " " + Num(to.x) + " " + Num(to.y) + " 10";
	}

	/// The screen centre of tool tray slot s, as the HUD lays out its row of 72-pixel boxes.
	static string Slot(int s)
	{
		return (266 + 80 * s) + " 44";
	}

	static string Num(float v)
	{
		return v.ToString("0.#", CultureInfo.InvariantCulture);
	}

	/// Waits until no menu, fade, talk or camera move is going on, so that the next tap reaches
	/// the world where it was aimed.
	static void Settle(PlayerBehaviourScript pbs)
	{
		Play.Frames(1);
		Vector3 was = pbs.maincamera.transform.position;
		Play.UntilClosingLessons(pbs, () =>
		{
			Vector3 cam = pbs.maincamera.transform.position;
			bool still = Vector3.Distance(cam, was) < 0.01f;
			was = cam;
			return still && !pbs.menuControl.isMenuOpen() && !pbs.speechDialogOn && pbs.hudcontrol.fading == 0 && !pbs.zoomCamera && !pbs.tfc.placingFeature && !pbs.mrsMottershead.holdPlayer && !pbs.gameStartActive && pbs.mayorAdoptionControl.gameStartDelay <= Time.time;
		}, 900);
	}

	/// The deed the town hall gives is tapped in the tool tray and the house confirmed (the
	/// confirm button) on the free plot it is offered on. Returns the plot's index.
	static int BuildHouseSteps(PlayerBehaviourScript pbs)
	{
		pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.DEED, 0);
		Play.Frames(60, "1 tap " + Slot(0), "40 tap 154 448");
		return PreviewLabs.PlayerPrefs.GetInt("Player House") - 1;
	}

	/// A house built: placed with the deed, then ten minutes on.
	static void BuildHouse(PlayerBehaviourScript pbs)
	{
		BuildHouseSteps(pbs);
		TenMinutesLater(pbs);
	}

	/// The game's clock (its time skip) ten minutes on.
	static void TenMinutesLater(PlayerBehaviourScript pbs)
	{
		pbs.hudcontrol.timeofdayAdvance += 600;
		Play.Frames(10);
	}

	/// Walks to the player's house and through its door into the home.
	static void GoHome(PlayerBehaviourScript pbs)
	{
		Transform door = pbs.tfc.getPlayerHouseObject().transform.Find("Door3");
		Vector3 near = door.position + new Vector3(5f, -1.5f, 8f);
		WalkTo(pbs, Vector3.Lerp(pbs.player.transform.position, near, 0.5f));
		WalkTo(pbs, near);
		Settle(pbs);
		Play.Frames(3, Tap(pbs, 1, door.position));
		Play.UntilClosingLessons(pbs, () => pbs.isInside && pbs.playerEntersHousePhase == 0, 900);
	}

	/// Taps the ground and waits until the player has walked there.
	static void WalkTo(PlayerBehaviourScript pbs, Vector3 to)
	{
		Settle(pbs);
		Play.Frames(3, Tap(pbs, 1, to));
		Play.UntilClosingLessons(pbs, () => pbs.playerOPC.playerTargetReached, 400);
	}

	// ---- job 14: the pockets and the HUD ----

	[Fact]
	public void PocketObjectsDroppedOnTheGroundAreGatheredBackUnlessThePocketsAreFull()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		HUDControl hud = pbs.hudcontrol;
		Settle(pbs);
		hud.addObjectToInventory(MINERAL, 3);
		hud.addObjectToInventory(HUDControl.UIObjectID.COIN, 0);
		int before = pbs.totalDroppedObjects;
		Vector3 ahead = pbs.player.transform.position + new Vector3(0f, 0f, 6f);

		// Dragged out of the tool tray onto the town, they fall to the ground by the player.
		Play.Frames(60, DragIcon(pbs, 1, 0, ahead), DragIcon(pbs, 30, 1, ahead));
		Assert.Equal(before + 2, pbs.totalDroppedObjects);
		Assert.Equal((int)MINERAL, pbs.droppedObjectID[before]);
		Assert.Equal(3, pbs.droppedObjectTypeID[before]);
		Assert.Equal((int)HUDControl.UIObjectID.COIN, pbs.droppedObjectID[before + 1]);
		Assert.Equal(HUDControl.POCKETSLOTS, hud.getTotalInventorySlotsAvailable());
		Play.Frames(60);
		Vector3 mineral = pbs.droppedObjects[before].transform.position;
		Vector3 coin = pbs.droppedObjects[before + 1].transform.position;
		Assert.Equal(0.9f, mineral.y, 2);
		WalkTo(pbs, pbs.player.transform.position + new Vector3(-6f, 0f, 4f));

		// With full pockets the mineral stays where it is; a coin is gathered all the same and
		// paid out.
		while (hud.getTotalInventorySlotsAvailable() > 0) hud.addObjectToInventory(HUDControl.UIObjectID.BUG, 1);
		Gather(pbs, mineral);
		Assert.Contains("your pockets", ScreenRecord.Describe().ToLowerInvariant());
		Assert.Equal(before + 2, pbs.totalDroppedObjects);
		Gather(pbs, coin);
		Assert.Equal(10, hud.coins);
		Assert.Equal(before + 1, pbs.totalDroppedObjects);

		// With room again the mineral comes back into the pockets.
		hud.removeObjectID(HUDControl.UIObjectID.BUG, 1);
		Gather(pbs, mineral);
		Assert.True(hud.doesPlayerHaveThis(MINERAL, 3));
		Assert.Equal(before, pbs.totalDroppedObjects);

		// Coins can't be spent beyond what there is.
		Assert.False(hud.spendCoins(20));
		Play.Frames(2);
		Assert.Contains("You can't afford this!", ScreenRecord.Describe());
		Assert.Equal(10, hud.coins);
		Assert.True(hud.spendCoins(10));
		Assert.Equal(0, hud.coins);

		// A tool tapped in the tool tray is taken in hand, tapped again put away; a first-level
		// tool breaks on its 50th use and leaves the pockets.
		hud.removeObject(MINERAL);
		hud.removeObjectID(HUDControl.UIObjectID.BUG, 1);
		int shovel = hud.addObjectToInventory(HUDControl.UIObjectID.TOOL, (int)HUDControl.ToolID.SHOVEL);
		Assert.InRange(shovel, 0, HUDControl.TOOLTRAYSLOTS - 1);
		Settle(pbs);
		Play.Frames(5, "1 tap " + Slot(shovel));
		Assert.True(pbs.playerHasShovel);
		Play.Frames(5, "1 tap " + Slot(shovel));
		Assert.False(pbs.playerHasShovel);
		Play.Frames(5, "1 tap " + Slot(shovel));
		for (int use = 1; use < 50; use++) hud.useTool(-1);
		Assert.True(pbs.playerHasShovel);
		hud.useTool(-1);
		Play.Frames(2);
		Assert.False(pbs.playerHasShovel);
		Assert.False(hud.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, (int)HUDControl.ToolID.SHOVEL));
		Assert.Contains("Your Shovel broke!", ScreenRecord.Describe());
		Assert.Empty(EngineHost.Exceptions);
	}

	/// Taps a dropped object and waits for the player to walk there and pick it up.
	static void Gather(PlayerBehaviourScript pbs, Vector3 at)
	{
		Play.UntilClosingLessons(pbs, () => pbs.playerOPC.playerTargetReached, 400);
		Settle(pbs);
		Play.Frames(3, Tap(pbs, 1, at));
		Play.UntilClosingLessons(pbs, () => !pbs.playerGatheringObject, 400);
	}

	[Fact]
	public void HandOverTakesTheObjectToATownspersonAndFullPocketsGetTheirsOnTheGround()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		HUDControl hud = pbs.hudcontrol;
		Settle(pbs);
		GameObject npc = pbs.otherCharacters[0];
		NPCControl person = npc.GetComponent<NPCControl>();
		int heart = person.heartScale;

		// Asked for a mineral the player has, the player taps it in the pockets to hand it over.
		hud.addObjectToInventory(MINERAL, 3);
		pbs.npcTarget = npc;
		pbs.initHandOverObject(pbs.player, npc, (int)MINERAL, 3, false);
		Play.Frames(5);
		Assert.True(hud.UIOpen);
		Play.Frames(90, "1 tap " + Slot(0));
		Assert.False(pbs.objectHandOver);
		Assert.False(hud.doesPlayerHaveThis(MINERAL, 3));
		Assert.Equal(heart + 20, person.heartScale);

		// A present for a player whose pockets are full lands at their feet.
		while (hud.getTotalInventorySlotsAvailable() > 0) hud.addObjectToInventory(HUDControl.UIObjectID.BUG, 1);
		int before = pbs.totalDroppedObjects;
		pbs.initHandOverObject(npc, pbs.player, (int)MINERAL, 4, false);
		Play.Frames(90);
		Assert.False(pbs.objectHandOver);
		Assert.Equal(before + 1, pbs.totalDroppedObjects);
		Assert.Equal((int)MINERAL, pbs.droppedObjectID[before]);
		Assert.Equal(4, pbs.droppedObjectTypeID[before]);
		Assert.InRange(Vector3.Distance(pbs.droppedObjects[before].transform.position, pbs.player.transform.position), 0f, 2f);
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- job 15: doors, entering and leaving buildings ----

	[Fact]
	public void TownHallDoorLeadsInAndTheExitBackOut()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		GameObject door = GameObject.Find("TownHall");

		Settle(pbs);
		Play.Frames(3, Tap(pbs, 1, door.transform.position));
		Play.UntilClosingLessons(pbs, () => pbs.isInside && pbs.playerEntersHousePhase == 0, 900);
		Assert.True(pbs.isInside);
		Assert.Equal(PlayerBehaviourScript.ROOMIDS.TOWN_HALL, pbs.insideRoomID);
		Assert.True(pbs.interiors[(int)PlayerBehaviourScript.ROOMIDS.TOWN_HALL].activeSelf);
		Assert.False(pbs.interiors[(int)PlayerBehaviourScript.ROOMIDS.ROOM].activeSelf);
		Assert.False(pbs.thetown.activeSelf);

		Settle(pbs);
		Play.Frames(3, Tap(pbs, 1, GameObject.Find("Exit").transform.position));
		Play.UntilClosingLessons(pbs, () => !pbs.isInside && pbs.playerEntersHousePhase == 0, 900);
		Assert.False(pbs.isInside);
		Assert.False(pbs.interiors[(int)PlayerBehaviourScript.ROOMIDS.TOWN_HALL].activeSelf);
		Assert.True(pbs.thetown.activeSelf);
		// Back out in front of the door that was used.
		Assert.InRange(Vector3.Distance(pbs.player.transform.position, door.transform.position), 0f, 8f);
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- job 16: home decorating ----

	[Fact]
	public void FurnitureAndWallpaperGoIntoTheHomeAndComeBackAfterARestart()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		BuildHouse(pbs);
		GoHome(pbs);
		Assert.Equal(PlayerBehaviourScript.ROOMIDS.ROOM, pbs.insideRoomID);

		HUDControl hud = pbs.hudcontrol;
		hud.addObjectToInventory(HUDControl.UIObjectID.FURNITURE, 0);	// a bookshelf: storage
		hud.addObjectToInventory(HUDControl.UIObjectID.WALLPAPER, 3);
		hud.addObjectToInventory(MINERAL, 3);
		hud.addObjectToInventory(HUDControl.UIObjectID.FURNITURE, 1);	// a chair
		Vector3 spot = new Vector3(178f, 0f, 208f);
		Settle(pbs);
		Play.Frames(30, DragIcon(pbs, 1, 0, spot));
		Settle(pbs);
		Play.Frames(30, DragIcon(pbs, 1, 1, spot + new Vector3(0f, 0f, 8f)));

		// It stands where it was let go, fitted into the room.
		Assert.Equal(1, pbs.totalRoomObjects[0]);
		Assert.Equal("Furniture0(Clone)", pbs.roomObjects[0, 0].name);
		Vector3 placed = pbs.roomObjects[0, 0].transform.position;
		Assert.InRange(Vector3.Distance(new Vector3(placed.x, 0f, placed.z), spot), 0f, 1.5f);
		Assert.StartsWith("3,0,0,", PreviewLabs.PlayerPrefs.GetString("PlayerRoom"));
		Assert.Equal(3, pbs.roomWallPaper[0]);
		Assert.StartsWith("3,", PreviewLabs.PlayerPrefs.GetString("PlayerRoomDec"));
		Assert.Same(pbs.townFeatureUI.getWallpaperTexture(3), GameObject.FindGameObjectWithTag("Left Wall1").GetComponent<Renderer>().material.mainTexture);
		// The old wallpaper comes back into the pockets.
		Assert.True(hud.doesPlayerHaveThis(HUDControl.UIObjectID.WALLPAPER, 21));

		// The bookshelf keeps things: tapped, the player goes to it and the storage opens; a
		// tapped pocket icon goes in.
		Settle(pbs);
		Play.Frames(3, Tap(pbs, 1, pbs.roomObjects[0, 0].transform.position));
		Play.UntilClosingLessons(pbs, () => hud.isStorageOn(), 300);
		Assert.True(hud.isStorageOn());
		Settle(pbs);
		Play.Frames(5, "1 tap " + Slot(2));
		Assert.False(hud.doesPlayerHaveThis(MINERAL, 3));
		Assert.Equal(HUDControl.STORAGESLOTS - 1, hud.getEmptyStorage());
		Play.Frames(5, "1 tap 964 52");
		Assert.False(hud.isStorageOn());

		// A chair put in the room is sat on when tapped (job 18).
		Settle(pbs);
		Play.Frames(30, DragIcon(pbs, 1, 3, spot + new Vector3(6f, 0f, 0f)));
		Assert.Equal(2, pbs.totalRoomObjects[0]);
		Assert.Equal("Furniture1(Clone)", pbs.roomObjects[0, 1].name);
		Settle(pbs);
		Play.Frames(3, Tap(pbs, 1, pbs.roomObjects[0, 1].transform.position));
		Play.UntilClosingLessons(pbs, () => pbs.playerSitDown == 5, 300);
		Assert.Equal(5, pbs.playerSitDown);
		Assert.Equal(1, pbs.playerOPC.cg.sitDown);

		Play.Frames(2, "1 pause");
		pbs = Play.Reload(data);
		TenMinutesLater(pbs);
		GoHome(pbs);
		Assert.Equal(2, pbs.totalRoomObjects[0]);
		Assert.Equal("Furniture0(Clone)", pbs.roomObjects[0, 0].name);
		Assert.InRange(Vector3.Distance(pbs.roomObjects[0, 0].transform.position, placed), 0f, 0.01f);
		Assert.Equal(3, pbs.roomWallPaper[0]);
		Assert.Same(pbs.townFeatureUI.getWallpaperTexture(3), GameObject.FindGameObjectWithTag("Left Wall1").GetComponent<Renderer>().material.mainTexture);
		Assert.Equal(HUDControl.STORAGESLOTS - 1, pbs.hudcontrol.getEmptyStorage());
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- job 17: the player's house on a building plot ----

	[Fact]
	public void DeedBuildsTheHouseOnAFreePlotAndTheBankUpgradeIsDoneAtFive()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		GameObject[] plots = pbs.generatedTown.buildingPlots;
		int plot = BuildHouseSteps(pbs);

		// The house goes on the free plot nearest the view, which becomes the player's; the deed
		// is used up and the building starts with a dig site.
		Assert.InRange(plot, 0, plots.Length - 1);
		BuildingPlotControl bp = plots[plot].GetComponent<BuildingPlotControl>();
		Assert.True(bp.isPlayerPlot);
		Assert.Equal(plots[plot].transform.position, pbs.tfc.getPlayerHousePos());
		Assert.False(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.DEED, 0));
		Assert.False(bp.constructionComplete);
		Assert.Null(pbs.tfc.getPlayerHouseObject().GetComponent<HouseControl>());

		// Ten minutes later the house stands on the plot.
		TenMinutesLater(pbs);
		Assert.True(bp.constructionComplete);
		GameObject house = pbs.tfc.getPlayerHouseObject();
		Assert.NotNull(house.GetComponent<HouseControl>());
		Assert.Equal(plots[plot].transform.position + new Vector3(3f, 0f, 20f), house.transform.position);

		// A bigger room bought at the bank: the house stands as it is until the five o'clock
		// reset builds the upgrade.
		int rooms = pbs.townFeatureUI.interiorRoomLayout[0];
		PreviewLabs.PlayerPrefs.SetInt("RoomUpgrade", 1);
		PreviewLabs.PlayerPrefs.SetBool("HouseRebuild", true);
		pbs.tfc.restartPlayerHouseConstruction();
		Play.Frames(10);
		Assert.Same(house, pbs.tfc.getPlayerHouseObject());
		Assert.Equal(rooms, pbs.townFeatureUI.interiorRoomLayout[0]);
		pbs.fiveOClockReset = true;
		Play.Frames(10);
		Assert.Equal(rooms + 1, pbs.townFeatureUI.interiorRoomLayout[0]);
		Assert.Equal(0, PreviewLabs.PlayerPrefs.GetInt("RoomUpgrade"));
		Assert.True(bp.constructionComplete);
		Assert.NotNull(pbs.tfc.getPlayerHouseObject().GetComponent<HouseControl>());
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- job 18: sitting down ----

	[Fact]
	public void TappedBenchIsWalkedToAndSatOnUntilTheNextTap()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		Settle(pbs);
		GameObject bench = GameObject.Find("Bench 1");
		Play.Frames(3, Tap(pbs, 1, bench.transform.position));
		Play.UntilClosingLessons(pbs, () => pbs.playerSitDown == 5, 400);

		// Seated on the bench: one turned 0 degrees is sat on 1 unit left of its middle.
		Assert.Equal(5, pbs.playerSitDown);
		Vector3 seat = bench.transform.position + new Vector3(-1f, 0f, 0f);
		Assert.InRange(Vector3.Distance(new Vector3(pbs.player.transform.position.x, 0f, pbs.player.transform.position.z), new Vector3(seat.x, 0f, seat.z)), 0f, 0.1f);
		Assert.Equal(1, pbs.playerOPC.cg.sitDown);

		// A tap elsewhere stands the player up and walks them there.
		Vector3 away = bench.transform.position + new Vector3(6f, 0f, -8f);
		Settle(pbs);
		Play.Frames(3, Tap(pbs, 1, away));
		Play.UntilClosingLessons(pbs, () => pbs.playerSitDown == 0 && pbs.playerOPC.playerTargetReached, 400);
		Assert.Equal(0, pbs.playerSitDown);
		Assert.Equal(0, pbs.playerOPC.cg.sitDown);
		Assert.InRange(Vector3.Distance(pbs.player.transform.position, away), 0f, 1.5f);
		Assert.Empty(EngineHost.Exceptions);
	}
}

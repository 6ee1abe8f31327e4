using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

// The pockets and the HUD, doors and buildings, home decorating, the player's house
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

	/// Waits until no menu, fade, talk, camera move or pulling of a plant (a tap on the ground may
	/// land on one) is going on, so that the next tap reaches the world where it was aimed.
	static void Settle(PlayerBehaviourScript pbs)
	{
		Play.Frames(1);
		Vector3 was = pbs.maincamera.transform.position;
		Play.UntilClosingLessons(pbs, () =>
		{
			Vector3 cam = pbs.maincamera.transform.position;
			bool still = Vector3.Distance(cam, was) < 0.01f;
			was = cam;
			return still && !pbs.menuControl.isMenuOpen() && !pbs.speechDialogOn && pbs.hudcontrol.fading == 0 && !pbs.zoomCamera && !pbs.tfc.placingFeature && !pbs.playerGatheringPlant && !pbs.mrsMottershead.holdPlayer && !pbs.gameStartActive && pbs.mayorAdoptionControl.gameStartDelay <= Time.time;
		}, 900);
	}

	/// The first home's lumber, as a new mayor gets it: the old axe, dropped at the edge of town
	/// with the other old tools half a minute into the first day, is picked up, and four grown
	/// trees (not fruit trees) are felled with it, each the nearest one to the player (each double
	/// tap on a tree is a swing; the player walks up to it first); one the player can't get at is
	/// left for the next nearest. The axe stays in hand. Returns where the last one stood.
	static Vector3 FellFourTrees(PlayerBehaviourScript pbs)
	{
		Vector3 axe = pbs.tutorialControl.getInitialToolLocation(4);
		WalkNear(pbs, axe + new Vector3(0f, 0f, 4f));
		Play.UntilClosingLessons(pbs, () => pbs.tutorialControl.tutorialPhase != 0, 1500);
		Gather(pbs, axe);
		Play.UntilClosingLessons(pbs, () => pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, (int)HUDControl.ToolID.AXE), 300);
		List<Vector3> tried = new List<Vector3>();
		Vector3 tree = Vector3.zero;
		for (int felled = 0; felled < 4 && tried.Count < 10; )
		{
			tree = NearestTree(pbs, tried);
			tried.Add(tree);
			WalkNear(pbs, tree + new Vector3(0f, 0f, -6f));
			if (!pbs.playerHasAxe) TapAxe(pbs);
			for (int swing = 0; swing < 8 && Standing(pbs, tree); swing++)
			{
				Settle(pbs);
				Play.Frames(30, Tap(pbs, 1, tree), Tap(pbs, 4, tree));
				Play.UntilClosingLessons(pbs, () => !pbs.axeInUse && pbs.playerOPC.playerTargetReached, 300);
			}
			if (Standing(pbs, tree)) continue;
			// It topples over and is gone.
			felled++;
			Play.UntilClosingLessons(pbs, () => Array.Find(pbs.treeControl.trees, t => t != null && t.transform.position == tree) == null, 120);
		}
		return tree;
	}

	/// The grown tree (not a fruit tree: types 3 to 5) nearest to the player, of those not tried yet.
	static Vector3 NearestTree(PlayerBehaviourScript pbs, List<Vector3> tried)
	{
		Vector3 at = pbs.player.transform.position;
		Vector3 best = Vector3.zero;
		foreach (GameObject t in pbs.treeControl.trees)
		{
			if (t == null || int.Parse(t.name.Substring(5)) >= 3 || t.transform.localScale.x < 1f || tried.Contains(t.transform.position)) continue;
			if (best == Vector3.zero || Vector3.Distance(t.transform.position, at) < Vector3.Distance(best, at)) best = t.transform.position;
		}
		return best;
	}

	/// A tree still standing there (not felled).
	static bool Standing(PlayerBehaviourScript pbs, Vector3 at)
	{
		TreeControl trees = pbs.treeControl;
		for (int i = 0; i < trees.totalTrees; i++)
		{
			if (trees.trees[i] != null && trees.trees[i].transform.position == at) return trees.fellTree[i] < 3;
		}
		return false;
	}

	/// Taps the axe in the tool tray: taken in hand, or put away.
	static void TapAxe(PlayerBehaviourScript pbs)
	{
		Settle(pbs);
		Play.Frames(5, "1 tap " + Slot(pbs.hudcontrol.getIconSelected(HUDControl.UIObjectID.TOOL, (int)HUDControl.ToolID.AXE)));
	}

	/// In the town hall Mrs Mottershead takes the lumber and hands over the deed (her talk is
	/// tapped through); the player goes back out.
	static void DeedFromTheTownHall(PlayerBehaviourScript pbs)
	{
		GoIn(pbs, "TownHall");
		Play.UntilClosingLessons(pbs, () => pbs.speechDialogOn, 300);
		for (int i = 0; i < 40 && (pbs.speechDialogOn || pbs.objectHandOver || !pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.DEED, 0)); i++)
		{
			Play.Frames(30, "1 tap 512 300");
		}
		Settle(pbs);
		Play.Frames(3, Tap(pbs, 1, GameObject.Find("Exit").transform.position));
		Play.UntilClosingLessons(pbs, () => !pbs.isInside && pbs.playerEntersHousePhase == 0, 900);
	}

	/// The deed is tapped in the tool tray and the house confirmed (the confirm button) on the
	/// free plot it is offered on. Returns the plot's index.
	static int PlaceDeed(PlayerBehaviourScript pbs)
	{
		Settle(pbs);
		Play.Frames(60, "1 tap " + Slot(pbs.hudcontrol.getIconSelected(HUDControl.UIObjectID.DEED, 0)), "40 tap 154 448");
		return PreviewLabs.PlayerPrefs.GetInt("Player House") - 1;
	}

	/// Walks to the door of the building and through it.
	static void GoIn(PlayerBehaviourScript pbs, string door)
	{
		Vector3 at = GameObject.Find(door).transform.position;
		WalkNear(pbs, at + new Vector3(0f, -1.5f, -6f));
		Settle(pbs);
		Play.Frames(3, Tap(pbs, 1, at));
		Play.UntilClosingLessons(pbs, () => pbs.isInside && pbs.playerEntersHousePhase == 0, 900);
	}

	/// Walks the player there in steps, each a tap on open ground (not a building, the river or
	/// the like) where it shows on the screen (clear of the tool tray and the menu buttons).
	static void WalkNear(PlayerBehaviourScript pbs, Vector3 to)
	{
		for (int i = 0; i < 30; i++)
		{
			Settle(pbs);
			Vector3 from = pbs.player.transform.position;
			Vector3 d = to - from;
			d.y = 0f;
			if (d.magnitude < 2f) return;
			Vector3 step = to;
			for (float k = Mathf.Min(d.magnitude, 40f); k >= 4f; k -= 2f)
			{
				step = from + d.normalized * k;
				step.y = 0f;
				Vector3 s = pbs.maincamera.WorldToScreenPoint(step);
				if (s.x >= 100f && s.x <= 880f && s.y >= 110f && s.y <= 480f && pbs.pfc.getWalkable(step)) break;
			}
			WalkTo(pbs, step);
			if (Vector3.Distance(pbs.player.transform.position, from) < 0.5f) return;
		}
	}

	/// A house built from the start: four trees felled, the deed from the town hall placed on a
	/// free plot, then ten minutes on.
	static void BuildHouse(PlayerBehaviourScript pbs)
	{
		FellFourTrees(pbs);
		TapAxe(pbs);
		DeedFromTheTownHall(pbs);
		PlaceDeed(pbs);
		TenMinutesLater(pbs);
	}

	/// The game's clock ten minutes on: the game reads the machine's clock, which a test can't
	/// wait on, so its time skip stands for the player's wait.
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
		WalkNear(pbs, near);
		Settle(pbs);
		Play.Frames(3, Tap(pbs, 1, door.position));
		Play.UntilClosingLessons(pbs, () => pbs.isInside && pbs.playerEntersHousePhase == 0, 900);
	}

	/// Taps the ground and waits until the player has walked there (with a tool in hand the walk
	/// starts a quarter second after the tap, when no second tap came).
	static void WalkTo(PlayerBehaviourScript pbs, Vector3 to)
	{
		Settle(pbs);
		Play.Frames(12, Tap(pbs, 1, to));
		Play.UntilClosingLessons(pbs, () => pbs.playerOPC.playerTargetReached, 400);
	}

	// ---- the pockets and the HUD ----

	[Fact]
	public void PocketObjectsDroppedOnTheGroundAreGatheredBackUnlessThePocketsAreFull()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		HUDControl hud = pbs.hudcontrol;
		// Half a minute into the first day the old tools are dropped at the edge of town; the
		// objects on the ground are counted after that.
		Play.UntilClosingLessons(pbs, () => pbs.tutorialControl.tutorialPhase != 0, 1500);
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

	// ---- doors, entering and leaving buildings ----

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

	// ---- home decorating ----

	[Fact]
	public void FurnitureAndWallpaperGoIntoTheHomeAndComeBackAfterARestart()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		BuildHouse(pbs);
		GoHome(pbs);
		Assert.Equal(PlayerBehaviourScript.ROOMIDS.ROOM, pbs.insideRoomID);

		HUDControl hud = pbs.hudcontrol;
		int shelf = hud.addObjectToInventory(HUDControl.UIObjectID.FURNITURE, 0);	// a bookshelf: storage
		int wallpaper = hud.addObjectToInventory(HUDControl.UIObjectID.WALLPAPER, 3);
		int mineral = hud.addObjectToInventory(MINERAL, 3);
		int chair = hud.addObjectToInventory(HUDControl.UIObjectID.FURNITURE, 1);	// a chair
		Vector3 spot = new Vector3(178f, 0f, 208f);
		Settle(pbs);
		Play.Frames(30, DragIcon(pbs, 1, shelf, spot));
		Settle(pbs);
		Play.Frames(30, DragIcon(pbs, 1, wallpaper, spot + new Vector3(0f, 0f, 8f)));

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
		Play.Frames(5, "1 tap " + Slot(mineral));
		Assert.False(hud.doesPlayerHaveThis(MINERAL, 3));
		Assert.Equal(HUDControl.STORAGESLOTS - 1, hud.getEmptyStorage());
		Play.Frames(5, "1 tap 964 52");
		Assert.False(hud.isStorageOn());
		// Closed, it lets the player turn again as he walks.
		Assert.False(pbs.playerOPC.noTurn);

		// A chair put in the room is sat on when tapped.
		Settle(pbs);
		Play.Frames(30, DragIcon(pbs, 1, chair, spot + new Vector3(6f, 0f, 0f)));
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

	// ---- the player's house on a building plot ----

	[Fact]
	public void FelledTreesBringTheDeedForAHouseOnAFreePlotWhoseUpgradeFromTheBankIsDoneAtFive()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		HUDControl hud = pbs.hudcontrol;
		GameObject[] plots = pbs.generatedTown.buildingPlots;

		// Each tree felled with the axe is a piece of the first home's lumber in the pockets; a
		// further swing where the last one stood gives none.
		Vector3 stump = FellFourTrees(pbs);
		Assert.Equal(4, hud.getTotalLumber());
		Settle(pbs);
		Play.Frames(30, Tap(pbs, 1, stump), Tap(pbs, 4, stump));
		Play.UntilClosingLessons(pbs, () => !pbs.axeInUse && pbs.playerOPC.playerTargetReached, 300);
		Play.Frames(60);
		Assert.Equal(4, hud.getTotalLumber());
		Assert.Equal(4, pbs.playerOPC.miscData[ObjectPathController.TOTALTREESCHOPPED]);
		TapAxe(pbs);

		// Mrs Mottershead takes the lumber for the deed.
		DeedFromTheTownHall(pbs);
		Assert.Equal(0, hud.getTotalLumber());
		Assert.True(hud.doesPlayerHaveThis(HUDControl.UIObjectID.DEED, 0));

		// The house goes on the free plot nearest the view, which becomes the player's; the deed
		// is used up and the building starts with a dig site.
		int plot = PlaceDeed(pbs);
		Assert.InRange(plot, 0, plots.Length - 1);
		BuildingPlotControl bp = plots[plot].GetComponent<BuildingPlotControl>();
		Assert.True(bp.isPlayerPlot);
		Assert.Equal(plots[plot].transform.position, pbs.tfc.getPlayerHousePos());
		Assert.False(hud.doesPlayerHaveThis(HUDControl.UIObjectID.DEED, 0));
		Assert.False(bp.constructionComplete);
		Assert.Null(pbs.tfc.getPlayerHouseObject().GetComponent<HouseControl>());

		// Ten minutes later the house stands on the plot.
		TenMinutesLater(pbs);
		Assert.True(bp.constructionComplete);
		GameObject house = pbs.tfc.getPlayerHouseObject();
		Assert.NotNull(house.GetComponent<HouseControl>());
		Assert.Equal(plots[plot].transform.position + new Vector3(3f, 0f, 20f), house.transform.position);

		// At the bank (Flora greets a first visitor with the balance menu: its close corner)
		// Arthur's talk ends on his house screen, a bigger room first.
		int rooms = pbs.townFeatureUI.interiorRoomLayout[0];
		GoIn(pbs, "Bank");
		Play.TalkThrough(pbs);
		Play.Frames(40, "1 tap 850 520");
		Settle(pbs);
		Play.Frames(3, Tap(pbs, 1, pbs.bankInteractionControl.realEstateAgent.transform.position));
		Play.TalkThrough(pbs);
		string screen = ScreenRecord.Describe();
		Assert.Contains("text=\"House Upgrade\"", screen);
		Assert.Contains("text=\"500 coins\"", screen);

		// Bought (the middle box, then confirm) with the axe's 500 coins, and the screen closed
		// (its corner): the house stands as it is until the five o'clock reset builds the upgrade.
		Assert.Equal(500, hud.coins);
		Play.Frames(60, "1 tap 512 228", "20 tap 416 182");
		Assert.Equal(0, hud.coins);
		Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("RoomUpgrade"));
		Play.Frames(40, "1 tap 805 489");
		Assert.Same(house, pbs.tfc.getPlayerHouseObject());
		Assert.Equal(rooms, pbs.townFeatureUI.interiorRoomLayout[0]);
		pbs.fiveOClockReset = true;
		Play.Frames(10);
		Assert.Equal(rooms + 1, pbs.townFeatureUI.interiorRoomLayout[0]);
		Assert.Equal(0, PreviewLabs.PlayerPrefs.GetInt("RoomUpgrade"));
		Assert.True(bp.constructionComplete);
		Assert.NotNull(pbs.tfc.getPlayerHouseObject().GetComponent<HouseControl>());

		// The next room costs more than is left: refused, and the coin store is offered.
		Settle(pbs);
		Play.Frames(3, Tap(pbs, 1, pbs.bankInteractionControl.realEstateAgent.transform.position));
		Play.TalkThrough(pbs);
		Assert.Contains("text=\"1000 coins\"", ScreenRecord.Describe());
		Play.Frames(30, "1 tap 512 228");
		Assert.Equal(MenuControl.Menus.COINS_MENU, pbs.menuControl.getOpenMenu());
		Assert.Equal(0, hud.coins);
		Assert.Equal(0, PreviewLabs.PlayerPrefs.GetInt("RoomUpgrade"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- sitting down ----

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

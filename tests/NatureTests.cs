using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// Bugs, mining, and trees and grass, played with taps on the built scene.
[Collection("Engine")]
public class NatureTests
{
	static string Tap(PlayerBehaviourScript pbs, int frame, Vector3 world)
	{
		Vector3 s = pbs.maincamera.WorldToScreenPoint(world);
		return frame + " tap " + s.x.ToString(CultureInfo.InvariantCulture) + " " + s.y.ToString(CultureInfo.InvariantCulture);
	}

	/// A new game whose camera has settled on the player.
	static PlayerBehaviourScript NewGame(string data = null)
	{
		PlayerBehaviourScript pbs = Play.NewGame(data);
		Play.Frames(60);
		return pbs;
	}

	/// Puts a tool in the pockets and taps its icon to take it in hand; the first time a tool is
	/// taken the tutorial panel about it opens, and its button closes it.
	static void TakeTool(PlayerBehaviourScript pbs, HUDControl.ToolID tool)
	{
		int slot = pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.TOOL, (int)tool);
		Play.Frames(10, "1 tap " + (150 + (slot + 1) * 80 + 36) + " 44");
		CloseTutorial(pbs);
	}

	/// A tutorial panel that opened on its own is read and closed with its button.
	static void CloseTutorial(PlayerBehaviourScript pbs)
	{
		Play.Frames(60);
		for (int i = 0; i < 3 && pbs.menuControl.isMenuOpen(); i++)
		{
			Play.Frames(40, "1 tap 512 100");
		}
	}

	/// Two taps on a world point within a quarter second: the held tool is used there.
	static void DoubleTap(PlayerBehaviourScript pbs, Vector3 world, int frames)
	{
		Play.Frames(frames, Tap(pbs, 1, world), Tap(pbs, 4, world));
	}

	/// Taps the ground dist short of a world point, on the player's side, and lets the player walk
	/// there, in legs of 12 units while it is further (a tap lands where the point shows on the
	/// screen), each tapped once the view stands still (a lesson's camera zoom on the first day
	/// ends first).
	static void WalkTo(PlayerBehaviourScript pbs, Vector3 world, float dist)
	{
		Vector3 from = pbs.player.transform.position;
		Vector3 d = from - world;
		d.y = 0;
		Vector3 spot = world + d.normalized * dist;
		spot.y = 0;
		for (int leg = 0; leg < 20; leg++)
		{
			Vector3 cam = Vector3.zero;
			Play.Until(() => { Vector3 was = cam; cam = pbs.maincamera.transform.position; return !pbs.zoomCamera && Vector3.Distance(cam, was) < 0.01f; });
			from = pbs.player.transform.position;
			if (Vector3.Distance(from, spot) <= 12f) break;
			Play.Frames(180, Tap(pbs, 1, Vector3.MoveTowards(new Vector3(from.x, 0, from.z), spot, 12f)));
		}
		Play.Frames(30 + (int)(Vector3.Distance(from, spot) / 2.5f * 30), Tap(pbs, 1, spot));
		CloseTutorial(pbs);
	}

	// A bug of the day's swarm, tapped with the net in hand, goes into the pockets and
	// counts off the swarm.
	[Fact]
	public void NetCatchesASwarmBugIntoThePockets()
	{
		PlayerBehaviourScript pbs = NewGame();
		TakeTool(pbs, HUDControl.ToolID.NET);
		Assert.True(pbs.playerHasNet);

		pbs.swarmType = 1;
		pbs.swarmTotal = 5;
		Vector3 centre = pbs.player.transform.position + new Vector3(2.5f, 0, 0);
		pbs.aic.createSwarm(AllInsectControl.InsectType.LOCUST, centre, 1);
		Vector3 bug = pbs.aic.findNearestBug(centre);
		GameObject locust = pbs.aic.insectObjects[pbs.aic.nearestBug];
		WalkTo(pbs, bug, 2f);
		DoubleTap(pbs, locust.transform.position, 30);
		string screen = ScreenRecord.Describe();
		Play.Frames(60);

		Assert.True(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.BUG, (int)AllInsectControl.InsectType.LOCUST));
		Assert.Equal(4, pbs.swarmTotal);
		Assert.Contains("You caught a", screen);
		Assert.True(locust == null);

		// A rare beetle and a ladybird about town are netted too (the ladybird stands on the ground
		// and walks about); the mayor's record counts the three bugs, one of them rare.
		foreach (AllInsectControl.InsectType type in new[] { AllInsectControl.InsectType.GOLIATH_BEETLE, AllInsectControl.InsectType.TWO_SPOT_LADYBIRD })
		{
			string name = pbs.aic.getCritterTypeName((int)type);
			GameObject critter = pbs.aic.insectObjects[Nearest(pbs, pbs.aic.insectObjects, pbs.aic.insectObjects.Length, i => pbs.aic.insectObjects[i].name == name)];
			// The mayor walks up to it, in legs of up to 12 units, and swings once beside it.
			Vector3 start = critter.transform.position;
			bool walks = false;
			for (int i = 0; i < 80 && critter != null; i++)
			{
				if (pbs.menuControl.isMenuOpen()) CloseTutorial(pbs);
				Vector3 me = pbs.player.transform.position, at = critter.transform.position, ground = new Vector3(at.x, 0, at.z);
				Assert.True(at.y >= 0f);
				walks |= Vector3.Distance(ground, new Vector3(start.x, 0, start.z)) > 0.5f;
				float d = Vector3.Distance(me, ground);
				Vector3 leg = Vector3.MoveTowards(me, ground, Mathf.Min(12f, d - 1.5f));
				// A leg whose tap would land on a building or a door turns aside, 45 degrees a time.
				RaycastHit hit;
				for (int turn = 0; turn < 8 && !(Physics.Raycast(pbs.maincamera.ScreenPointToRay(pbs.maincamera.WorldToScreenPoint(leg)), out hit) && hit.collider.name == "Ground"); turn++)
					leg = me + Quaternion.Euler(0, 45, 0) * (leg - me);
				if (d > 2.5f) Play.Frames(45, Tap(pbs, 1, leg));
				else DoubleTap(pbs, at, 30);
			}
			Assert.True(walks);
			Play.Frames(60);
			Assert.True(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.BUG, (int)type));
		}
		int mayor = pbs.portraitGrabber.totalPortraits - 1;
		Assert.Equal(3, pbs.portraitGrabber.pmStats[mayor, PortraitGrabber.TOTALBUGSCAUGHT]);
		Assert.Equal(1, pbs.portraitGrabber.pmStats[mayor, PortraitGrabber.TOTALRAREBUGSCAUGHT]);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Three swings of the axe fell a grown tree; it topples and is gone, counted as chopped
	// and in the mayor's record.
	[Fact]
	public void AxeFellsATreeInThreeSwings()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = NewGame(data);
		// The first day's first lesson (half a minute in) is read and closed, so it does not come
		// up between the swings.
		Play.UntilClosingLessons(pbs, () => pbs.tutorialControl.tutorialPhase != 0 && !pbs.menuControl.isMenuOpen(), 1500);
		TakeTool(pbs, HUDControl.ToolID.AXE);
		TreeControl trees = pbs.treeControl;
		int standing = trees.getTotalExistingTrees();
		int t = Nearest(pbs, trees.trees, trees.totalTrees, i => trees.trees[i].name == "Tree 0" || trees.trees[i].name == "Tree 1" || trees.trees[i].name == "Tree 2");
		Vector3 tree = trees.trees[t].transform.position;
		WalkTo(pbs, tree + new Vector3(0, 0, -3), 0f);

		DoubleTap(pbs, tree, 75);
		DoubleTap(pbs, tree, 75);
		Assert.Equal(2, trees.fellTree[t]);
		Assert.Equal(standing, trees.getTotalExistingTrees());
		DoubleTap(pbs, tree, 75);

		Assert.True(trees.trees[t] == null);
		Assert.Equal(standing - 1, trees.getTotalExistingTrees());
		Assert.Equal(1, pbs.playerOPC.miscData[ObjectPathController.TOTALTREESCHOPPED]);
		// The mayor's record counts it, and keeps it over a save.
		Play.Frames(2, "1 pause");
		pbs = Play.Reload(data);
		Assert.Equal(1, pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits - 1, PortraitGrabber.TOTALTREESFELLED]);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Three pickaxe strikes break a rock; the mineral inside is then picked up with a tap.
	[Fact]
	public void PickaxeBreaksARockAndTheMineralIsPickedUp()
	{
		PlayerBehaviourScript pbs = NewGame();
		TakeTool(pbs, HUDControl.ToolID.PICKAXE);
		MineralControl minerals = pbs.mineralControl;
		Vector3 rock = pbs.player.transform.position + new Vector3(4, 0.5f, 0);
		int id = 3;
		int m = minerals.spawnRandomMineral(id, rock, true, true);
		Assert.False(minerals.isMineralCollectable(m));
		WalkTo(pbs, rock, 1.5f);

		DoubleTap(pbs, rock, 75);
		DoubleTap(pbs, rock, 75);
		Assert.False(minerals.isMineralCollectable(m));
		DoubleTap(pbs, rock, 75);
		Assert.True(minerals.isMineralCollectable(m));
		Assert.Equal(1, pbs.playerOPC.miscData[ObjectPathController.TOTALMINERALSFOUND]);

		Play.Frames(150, Tap(pbs, 1, rock));
		Assert.True(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.MINERAL, id));
		Assert.True(minerals.mineralObjects[m] == null);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The machete cuts fully grown grass back to half; grass not fully grown is cut away,
	// and with luck something lies in it.
	[Fact]
	public void MacheteCutsGrassAndFindsWhatLiesInIt()
	{
		PlayerBehaviourScript pbs = NewGame();
		TakeTool(pbs, HUDControl.ToolID.MACHETE);
		int g = Nearest(pbs, pbs.grassObject, pbs.totalGrass, i => pbs.systemTime - pbs.grassPlantedTime[i] >= PlayerBehaviourScript.grassGrowTime);
		GameObject grass = pbs.grassObject[g];
		Vector3 at = grass.transform.position;
		int dropped = pbs.totalDroppedObjects;
		WalkTo(pbs, at, 4f);

		DoubleTap(pbs, at, 75);
		Assert.True(grass != null);
		Assert.Equal(pbs.grassHeight[g] * 0.55f, grass.transform.localScale.z, 2);
		Assert.Equal(dropped, pbs.totalDroppedObjects);

		// The lucky charm's luck at its fullest: every cut of grass finds something.
		pbs.luckValue = 0.9f;
		DoubleTap(pbs, at, 30);
		string screen = ScreenRecord.Describe();
		Play.Frames(45);
		Assert.True(grass == null);
		Assert.Equal(2, pbs.playerOPC.miscData[ObjectPathController.TOTALGRASSCHOPPED]);
		Assert.Equal(dropped + 1, pbs.totalDroppedObjects);
		Assert.Contains("text=\"You found a ", screen);
		Assert.Empty(EngineHost.Exceptions);
	}

	// With full pockets the net refuses a bug, and its reach stays as it was.
	[Fact]
	public void NetWithFullPocketsRefusesABug()
	{
		PlayerBehaviourScript pbs = NewGame();
		TakeTool(pbs, HUDControl.ToolID.NET);
		while (pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.SEED, 0) >= 0) { }
		pbs.swarmType = 1;
		pbs.swarmTotal = 5;
		Vector3 centre = pbs.player.transform.position + new Vector3(2.5f, 0, 0);
		pbs.aic.createSwarm(AllInsectControl.InsectType.LOCUST, centre, 1);
		pbs.aic.findNearestBug(centre);
		GameObject locust = pbs.aic.insectObjects[pbs.aic.nearestBug];
		WalkTo(pbs, locust.transform.position, 2f);
		DoubleTap(pbs, locust.transform.position, 30);
		string screen = ScreenRecord.Describe();
		Play.Frames(60);

		Assert.True(locust != null);
		Assert.False(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.BUG, (int)AllInsectControl.InsectType.LOCUST));
		Assert.Equal(5, pbs.swarmTotal);
		Assert.Equal(2f, pbs.netCaptureArea, 3);
		Assert.True(new[] { "Your pockets are full!", "No more room in your pockets!", "Your pockets are stuffed!" }.Any(t => screen.Contains("text=\"" + t + "\"")), screen);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The swarm's last bug pays the event's reward and a bug left over after it a bonus; a
	// bird caught is let go and flies off; a caught dragonfly is held in the net, then gone. The
	// catches go through the child's catch, as NPCControl makes it.
	[Fact]
	public void SwarmPaysOnItsLastBugAndBirdsAreLetGo()
	{
		PlayerBehaviourScript pbs = NewGame();
		AllInsectControl aic = pbs.aic;
		pbs.swarmType = 0;
		pbs.swarmTotal = 1;
		pbs.swarmReward = 100;
		int coins = pbs.hudcontrol.coins;
		Vector3 centre = pbs.player.transform.position + new Vector3(0, 0, 10);
		aic.createSwarm(AllInsectControl.InsectType.KILLER_BEE, centre, 2);
		aic.initDragonFliesAtLake1();
		Play.Frames(30);

		// The swarm's bees fly about its centre, up in the air.
		aic.findNearestBug(centre);
		Assert.InRange(aic.getCritterHeight(aic.nearestBug), 1f, 8f);
		Assert.InRange(Vector3.Distance(aic.insectObjects[aic.nearestBug].transform.position, centre), 0f, 25f);
		aic.catchBug(aic.nearestBug);
		Play.Frames(2);
		Assert.Equal(0, pbs.swarmTotal);
		Assert.Equal(coins + 100, pbs.hudcontrol.coins);
		Assert.Contains("Here is your bonus of 100 coins.", ScreenRecord.Describe());
		Play.Frames(40);
		aic.findNearestBug(centre);
		aic.catchBug(aic.nearestBug);
		Play.Frames(2);
		Assert.Equal(coins + 105, pbs.hudcontrol.coins);
		Assert.Contains("text=\"You found a bonus item for 5 coins!\"", ScreenRecord.Describe());

		int dragonfly = -1, bird = -1;
		for (int i = 0; i < AllInsectControl.MAXINSECTS; i++)
		{
			if (aic.insectObjects[i] == null) continue;
			if (aic.insectObjects[i].GetComponent<DragonflyControl>() != null) dragonfly = i;
			if (System.Array.IndexOf(Names(aic), aic.getCritterNameFromIndex(i)) >= (int)AllInsectControl.InsectType.BIRD_MAGPIE) bird = i;
		}
		AllInsectControl.InsectType dragonflyType = (AllInsectControl.InsectType)System.Array.IndexOf(Names(aic), aic.getCritterNameFromIndex(dragonfly));
		AllInsectControl.InsectType birdType = (AllInsectControl.InsectType)System.Array.IndexOf(Names(aic), aic.getCritterNameFromIndex(bird));
		GameObject dragonflyObject = aic.insectObjects[dragonfly], birdObject = aic.insectObjects[bird];
		float birdY = birdObject.transform.position.y;
		aic.catchBug(dragonfly);
		aic.catchBug(bird);
		Play.Frames(15);
		Assert.True(dragonflyObject != null);
		Assert.True(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.BUG, (int)dragonflyType));
		Assert.False(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.BUG, (int)birdType));
		Assert.True(birdObject.transform.position.y > birdY);
		Play.Frames(30);
		Assert.True(dragonflyObject == null);
		Assert.True(birdObject != null);
		Play.Frames(50);
		Assert.True(birdObject == null);
		Assert.Empty(EngineHost.Exceptions);
	}

	// A rock keeps its strikes over a save and a restart, so two more break it; the cave's
	// minerals (none of them common) come back hidden while the player is outside.
	[Fact]
	public void RocksKeepTheirStrikesOverASave()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		Play.Frames(60);
		TakeTool(pbs, HUDControl.ToolID.PICKAXE);
		Vector3 rock = pbs.player.transform.position + new Vector3(4, 0.5f, 0);
		pbs.mineralControl.spawnRandomMineral(5, rock, true, true);
		WalkTo(pbs, rock, 1.5f);
		DoubleTap(pbs, rock, 75);
		Play.Frames(2, "1 pause");

		pbs = Play.Reload(data);
		MineralControl minerals = pbs.mineralControl;
		Vector3 cave = pbs.interiors[(int)PlayerBehaviourScript.ROOMIDS.CAVE].transform.position + new Vector3(0, 0, 15);
		int[] inCave = Enumerable.Range(0, minerals.totalMinerals).Where(i => minerals.mineralObjects[i] != null && Vector3.Distance(minerals.mineralObjects[i].transform.position, cave) < 20).ToArray();
		Assert.Equal(8, inCave.Length);
		Assert.All(inCave, i => Assert.False(minerals.mineralObjects[i].activeSelf));
		Assert.All(inCave, i => Assert.True(minerals.getMineralID(i) >= 3));

		int m = Enumerable.Range(0, minerals.totalMinerals).Single(i => minerals.mineralObjects[i] != null && Vector3.Distance(minerals.mineralObjects[i].transform.position, rock) < 0.01f);
		Assert.Equal(5, minerals.getMineralID(m));
		Assert.False(minerals.isMineralCollectable(m));
		Play.Frames(60);
		Play.Frames(10, "1 tap 266 44");
		Assert.True(pbs.playerHasPickaxe);
		WalkTo(pbs, rock, 1.5f);
		DoubleTap(pbs, rock, 75);
		Assert.False(minerals.isMineralCollectable(m));
		DoubleTap(pbs, rock, 75);
		Assert.True(minerals.isMineralCollectable(m));
		Assert.Empty(EngineHost.Exceptions);
	}

	// The town's trees, and a sapling just planted, come back after a restart where they
	// stood; the sapling is still small.
	[Fact]
	public void TreesComeBackAfterARestart()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		Vector3 spot = pbs.player.transform.position + new Vector3(6, 0, 0);
		pbs.treeControl.initNewTree(1, spot, false);
		string[] before = Trees(pbs.treeControl);
		Play.Frames(2, "1 pause");

		pbs = Play.Reload(data);
		Assert.Equal(before, Trees(pbs.treeControl));
		int sapling = Enumerable.Range(0, pbs.treeControl.totalTrees).Single(i => pbs.treeControl.trees[i].transform.position == spot);
		Assert.Equal(0.25f, pbs.treeControl.trees[sapling].transform.localScale.x, 2);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The next day's five o'clock reset, come as the game loads, drops a grown fruit
	// tree's fruit under it, which is picked up with a tap; the next reset, come while playing,
	// heals an axe mark and drops one fruit more.
	[Fact]
	public void FruitFallsAtTheResetAsTheGameLoadsAndAxeMarksHeal()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = NewGame(data);
		Vector3 p = pbs.player.transform.position;
		Vector3 pear = new Vector3(Mathf.Round(p.x / 2) * 2 + 8, 0, Mathf.Round(p.z / 2) * 2);
		Vector3 oak = pear + new Vector3(-16, 0, 0);
		pbs.treeControl.initNewTree(4, pear, true);
		pbs.treeControl.initNewTree(0, oak, true);
		Play.Frames(2, "1 pause");
		// The next run is a day later: the clock is moved on 24 hours (the game's time skip, kept
		// with the saved game) after the save.
		pbs.timeAdvance();
		pbs.timeAdvance();
		pbs.timeAdvance();
		PreviewLabs.PlayerPrefs.saveGameOnDevice(0);

		pbs = Play.Reload(data);
		Assert.Contains("VT: FIVE OCLOCK RESET!!!  Days Past = 1", EngineHost.Log);
		FarmingControl fc = pbs.farmingControl;
		System.Func<int[]> pears = () => Enumerable.Range(0, fc.totalVeg).Where(i => fc.vegObjects[i] != null && fc.vegID[i] == 4 && Vector3.Distance(fc.vegObjects[i].transform.position, pear) < 3f).ToArray();
		int[] fruit = pears();
		Assert.Single(fruit);
		Vector3 f = fc.vegObjects[fruit[0]].transform.position;
		// The first lesson of the day (half a minute in) is read and closed first.
		Play.UntilClosingLessons(pbs, () => pbs.tutorialControl.tutorialPhase != 0 && !pbs.menuControl.isMenuOpen(), 1500);
		Play.Frames(10, Tap(pbs, 1, f));
		Assert.True(Play.Until(() => pbs.pickLabel.gameObject.activeSelf));
		Rect pick = pbs.pickLabel.pixelInset;
		Play.Frames(10, "1 tap " + (int)pick.center.x + " " + (int)pick.center.y);
		Assert.True(Play.Until(() => fc.vegObjects[fruit[0]] == null));
		Assert.True(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.FRUITANDVEG, 4));

		// An axe swing marks the oak; the next reset heals it and drops one pear.
		TreeControl trees = pbs.treeControl;
		int t = Enumerable.Range(0, trees.totalTrees).Single(i => trees.trees[i] != null && trees.trees[i].transform.position == oak);
		CloseTutorial(pbs);
		TakeTool(pbs, HUDControl.ToolID.AXE);
		WalkTo(pbs, oak + new Vector3(0, 0, -3), 0f);
		DoubleTap(pbs, oak, 75);
		Assert.Equal(1, trees.fellTree[t]);
		Assert.True(Play.UntilNextFiveOClockReset(pbs));
		Play.Frames(1);
		Assert.Equal(0, trees.fellTree[t]);
		Assert.Single(pears());
		Assert.Empty(EngineHost.Exceptions);
	}

	static string[] Trees(TreeControl trees)
	{
		return trees.trees.Take(trees.totalTrees).Where(t => t != null).Select(t => t.name + " " + t.transform.position + " " + t.transform.localScale.x.ToString("0.00", CultureInfo.InvariantCulture)).OrderBy(t => t).ToArray();
	}

	// In the cave its minerals show and its bugs are out; a bug netted there counts
	// off the cave's bugs; on the way out the cave's minerals are hidden again. (The bridge and the
	// cave's way are taken as mended: the player starts at the cave's mouth.)
	[Fact]
	public void CaveShowsItsMineralsAndItsBugsCountDown()
	{
		PlayerBehaviourScript pbs = NewGame();
		pbs.bridgeIsFixed = true;
		pbs.player.transform.position = new Vector3(-99, 0, 196);
		Play.Frames(60);
		Play.Frames(200, Tap(pbs, 1, GameObject.Find("Cave Entrance").transform.position));
		Assert.True(pbs.isInside);
		Assert.Equal(PlayerBehaviourScript.ROOMIDS.CAVE, pbs.insideRoomID);
		MineralControl minerals = pbs.mineralControl;
		AllInsectControl aic = pbs.aic;
		Vector3 cave = pbs.interiors[(int)PlayerBehaviourScript.ROOMIDS.CAVE].transform.position + new Vector3(0, 0, 15);
		System.Func<int, bool> inCave = i => minerals.mineralObjects[i] != null && Vector3.Distance(minerals.mineralObjects[i].transform.position, cave) < 20;
		Assert.Equal(8, Enumerable.Range(0, minerals.totalMinerals).Count(i => inCave(i) && minerals.mineralObjects[i].activeSelf));
		string[] caveBugs = { "Cave Cricket", "Cave Spider", "Glow Worm", "Cave Beetle" };
		int[] bugs = Enumerable.Range(0, AllInsectControl.MAXINSECTS).Where(i => aic.insectObjects[i] != null && caveBugs.Contains(aic.getCritterNameFromIndex(i))).ToArray();
		Assert.Equal(PreviewLabs.PlayerPrefs.GetInt("CaveInsects"), bugs.Length);
		Assert.Equal(3, bugs.Length);

		TakeTool(pbs, HUDControl.ToolID.NET);
		// The one furthest from the way out (a tap on the exit would take the player out).
		Vector3 exit = GameObject.Find("Exit").transform.position;
		GameObject[] objects = bugs.Select(i => aic.insectObjects[i]).ToArray();
		string[] names = objects.Select(o => o.name).ToArray();
		GameObject bug = objects.OrderBy(o => -Vector3.Distance(o.transform.position, exit)).First();
		WalkTo(pbs, bug.transform.position, 2f);
		DoubleTap(pbs, bug.transform.position, 90);
		// The net takes the one it reaches first: that bug, or another that crawled as near.
		int caught = Enumerable.Range(0, objects.Length).Single(k => objects[k] == null);
		Assert.True(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.BUG, System.Array.IndexOf(Names(aic), names[caught])));
		Assert.Equal(2, PreviewLabs.PlayerPrefs.GetInt("CaveInsects"));

		// With full pockets a swing at another catches nothing and counts nothing off.
		CloseTutorial(pbs);
		while (pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.SEED, 0) >= 0) { }
		bug = objects.First(o => o != null);
		WalkTo(pbs, bug.transform.position, 2f);
		DoubleTap(pbs, bug.transform.position, 90);
		Assert.True(bug != null);
		Assert.Equal(2, PreviewLabs.PlayerPrefs.GetInt("CaveInsects"));
		Assert.Equal(1.7f, pbs.netCaptureArea, 3);

		CloseTutorial(pbs);
		Play.Frames(200, Tap(pbs, 1, exit));
		Assert.True(Play.Until(() => !pbs.isInside && pbs.playerEntersHousePhase == 0));
		Assert.Equal(8, Enumerable.Range(0, minerals.totalMinerals).Count(i => inCave(i) && !minerals.mineralObjects[i].activeSelf));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// The critter names by type, as the game names them.
	static string[] Names(AllInsectControl aic)
	{
		return Enumerable.Range(0, 56).Select(aic.getCritterTypeName).ToArray();
	}

	/// The nearest to the player of the objects that pass the test.
	static int Nearest(PlayerBehaviourScript pbs, GameObject[] objects, int count, System.Func<int, bool> test)
	{
		int best = -1;
		Vector3 p = pbs.player.transform.position;
		for (int i = 0; i < count; i++)
		{
			if (objects[i] == null || !test(i)) continue;
			if (best < 0 || Vector3.Distance(objects[i].transform.position, p) < Vector3.Distance(objects[best].transform.position, p)) best = i;
		}
		return best;
	}
}

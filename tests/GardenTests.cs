using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;
using static Play;

// The shovel (holes and buried treasure), plants, farming and garbage, played
// through the start's loop with taps as a user gives them. The town's things lie at random, so
// each test works at a free place by the player.
[Collection("Engine")]
public class GardenTests
{
	static string Tap(int frame, float x, float y)
	{
		return frame + " tap " + x.ToString("0.#", CultureInfo.InvariantCulture) + " " + y.ToString("0.#", CultureInfo.InvariantCulture);
	}

	/// A tap on a place in the town, where the camera shows it now.
	static string TapAt(PlayerBehaviourScript pbs, int frame, Vector3 world)
	{
		Vector3 s = pbs.maincamera.WorldToScreenPoint(world);
		return Tap(frame, s.x, s.y);
	}

	/// A tap on a GUITexture the game shows (its pixelInset is in screen pixels).
	static string TapOn(int frame, GUITexture icon)
	{
		return Tap(frame, icon.pixelInset.center.x, icon.pixelInset.center.y);
	}

	/// A new game in play, past the start's delay on taps.
	static PlayerBehaviourScript NewGame()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		Play.Frames(60);
		return pbs;
	}

	/// A place on the 2-unit grid a few steps from the player, walkable, with nothing within 4
	/// units of it that a tap there could mean instead (the town's things are put at random).
	static Vector3 FreeSpot(PlayerBehaviourScript pbs)
	{
		return FreeSpot(pbs, new[] { 4, 4, -4, 4, 4, 6, -4, 6, 6, 2, -6, 2, 2, 8, -2, 8, 8, 4, -8, 4 });
	}

	/// As FreeSpot, at one of the offsets (x, z pairs) from the player, closer to it than reach.
	static Vector3 FreeSpot(PlayerBehaviourScript pbs, int[] offsets, float reach = 100f)
	{
		Vector3 p = pbs.player.transform.position;
		p.y = 0;
		for (int i = 0; i < offsets.Length; i += 2)
		{
			Vector3 c = new Vector3(Mathf.Round((p.x + offsets[i]) / 2) * 2, 0, Mathf.Round((p.z + offsets[i + 1]) / 2) * 2);
			if (Vector3.Distance(c, p) < reach && pbs.pfc.getWalkable(c) && !Near(c, pbs.garbageControl.garbageObjects) && !Near(c, pbs.plantControl.plantObject)
				&& !Near(c, pbs.farmingControl.vegObjects) && !Near(c, pbs.droppedObjects) && !Near(c, pbs.holes)
				&& !Near(c, pbs.otherCharacters) && !Near(c, pbs.mineralControl.mineralObjects) && !Near(c, pbs.treeControl.trees))
			{
				return c;
			}
		}
		throw new System.InvalidOperationException("no free place by the player");
	}

	static bool Near(Vector3 c, GameObject[] things)
	{
		return things.Any(g => g != null && g.activeInHierarchy && Vector3.Distance(new Vector3(g.transform.position.x, 0, g.transform.position.z), c) < 4f);
	}

	/// Puts an object in the pockets (unless it is there) and takes it in hand by tapping its icon
	/// in the tool tray (slot s drawn at x 230 + 80 s, 8 pixels up, 72 square); a tutorial panel
	/// that is up or opens is closed with its button.
	static void TakeInHand(PlayerBehaviourScript pbs, HUDControl.UIObjectID id, int type)
	{
		int slot = pbs.hudcontrol.getIconSelected(id, type);
		if (slot < 0)
		{
			slot = pbs.hudcontrol.addObjectToInventory(id, type);
		}
		ClosePanel();
		Play.Frames(90, Tap(1, 266 + 80 * slot, 44));
		ClosePanel();
	}

	/// Closes the tutorial's panel, if one is up, with its button.
	static void ClosePanel()
	{
		ScreenRecord.Item button = ScreenRecord.Items.LastOrDefault(i => i.texture == "buttons 3");
		if (button != null)
		{
			Play.Frames(20, Tap(1, button.rect.center.x, Screen.height - button.rect.center.y));
		}
	}

	/// With the shovel in hand: a double tap on the place opens the shovel's target there, and a
	/// tap on its label confirms it; the player walks over and uses the shovel.
	static void UseShovelAt(PlayerBehaviourScript pbs, Vector3 place)
	{
		Play.Frames(30, TapAt(pbs, 1, place), TapAt(pbs, 4, place));
		Play.Frames(150, TapOn(1, pbs.shovelLabel));
	}

	/// Puts what is in hand away by tapping its icon in the tool tray again.
	static void PutAway(PlayerBehaviourScript pbs, HUDControl.UIObjectID id, int type)
	{
		Play.Frames(10, Tap(1, 266 + 80 * pbs.hudcontrol.getIconSelected(id, type), 44));
	}

	/// The plant standing on the grid cell of a place, -1 when there is none.
	static int PlantAt(PlayerBehaviourScript pbs, Vector3 place)
	{
		PlantControl pc = pbs.plantControl;
		for (int i = 0; i < pc.totalPlants; i++)
		{
			if (pc.plantObject[i] != null && pc.plantX[i] * 2 == place.x && pc.plantZ[i] * 2 == place.z)
			{
				return i;
			}
		}
		return -1;
	}

	/// The crop on the grid cell of a place, -1 when there is none.
	static int VegAt(PlayerBehaviourScript pbs, Vector3 place)
	{
		FarmingControl fc = pbs.farmingControl;
		for (int i = 0; i < fc.totalVeg; i++)
		{
			if (fc.vegObjects[i] != null && fc.vegObjects[i].transform.position.x == place.x && fc.vegObjects[i].transform.position.z == place.z)
			{
				return i;
			}
		}
		return -1;
	}

	/// The piece of garbage nearest to a place, -1 when there is none within 2 units.
	static int GarbageAt(PlayerBehaviourScript pbs, Vector3 place)
	{
		return pbs.garbageControl.getNearestGarbage(place, 2f);
	}

	/// The message the HUD shows now.
	static string Message()
	{
		ScreenRecord.Item box = ScreenRecord.Items.LastOrDefault(i => i.kind == "Label" && i.rect.y == 90);
		return box == null ? string.Empty : box.text;
	}

	/// Aims the plant target (the gardening item in hand) at a place and confirms it; the player
	/// walks over and uses the item. The target stays where it was tapped on the screen, so it is
	/// aimed once the camera is still (a lesson closed just before may have zoomed it to a tool).
	static void UseOnPlant(PlayerBehaviourScript pbs, Vector3 place)
	{
		Until(() => !pbs.zoomCamera);
		Play.Frames(10);
		Play.Frames(30, TapAt(pbs, 1, place));
		Play.Frames(10, TapOn(1, pbs.shovelLabel));
		Until(() => !pbs.playerFertilizing);
	}

	/// Moves the game clock on 8 hours, as the game's time skip does, and plays on until a five
	/// o'clock reset that it brings has ended (the reset walks the player out of the town hall).
	/// A letter the reset brings takes the next tap anywhere, so the player closes it first.
	static void EightHoursOn(PlayerBehaviourScript pbs)
	{
		pbs.timeAdvance();
		Play.Frames(30);
		Until(() => pbs.playerEntersHousePhase == 0);
		Play.Frames(30);
		for (int i = 0; i < 5 && pbs.hudcontrol.isLongMessageOn(); i++)
		{
			Play.Frames(3, "1 tap 512 300");
		}
	}

	// Offsets from the player for a hole in reach for planting (closer than 3 units).
	static readonly int[] Beside = { 2, 2, -2, 2, 2, 0, -2, 0, 0, 2, 2, -2, -2, -2, 0, -2, 1, 1, -1, 1, 1, -1, -1, -1 };

	[Fact]
	public void ShovelDigsAHoleAndFillsItAgain()
	{
		PlayerBehaviourScript pbs = NewGame();
		TakeInHand(pbs, HUDControl.UIObjectID.TOOL, 3);
		Assert.True(pbs.playerHasShovel);

		Vector3 spot = FreeSpot(pbs);
		UseShovelAt(pbs, spot);
		Assert.Equal(1, pbs.totalholes);
		Assert.Equal(new Vector3(spot.x, 0.2f, spot.z), pbs.holes[0].transform.position);
		Assert.True(pbs.holes[0].transform.localScale.x >= 3f);
		Assert.Equal(1, PlayerPrefs.GetInt("Shovel_Uses"));

		// The target on the hole offers to fill it (the label's second picture); the shovel fills it.
		Play.Frames(30, TapAt(pbs, 1, spot), TapAt(pbs, 4, spot));
		Assert.Same(pbs.shovelTargetTextures[1], pbs.shovelLabel.texture);
		Play.Frames(150, TapOn(1, pbs.shovelLabel));
		Assert.Equal(0, pbs.totalholes);
		Assert.False(pbs.playerFillingHole);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ShovelRefusesAFlowerAndDigsUpBuriedTreasure()
	{
		PlayerBehaviourScript pbs = NewGame();
		TakeInHand(pbs, HUDControl.UIObjectID.TOOL, 3);
		// A grown poppy, and 50 coins buried, as the daily reset grows and buries them.
		Vector3 flower = FreeSpot(pbs);
		pbs.plantControl.createPlant(0, (int)PlantControl.plantType.POPPY, (int)flower.x / 2, (int)flower.z / 2, pbs.systemTime, true, pbs.systemTime, 0);
		Vector3 spot = FreeSpot(pbs);
		pbs.restoreDroppedObject(9, 50, (int)spot.x / 2, (int)spot.z / 2, true, 0, 0, 99, 0);
		int t = pbs.totalDroppedObjects - 1;
		// The tutorial tells of buried things when the first comes into sight.
		Play.Frames(90);
		ClosePanel();

		// Aimed at the poppy, the target turns red and offers no dig.
		Play.Frames(30, TapAt(pbs, 1, flower), TapAt(pbs, 4, flower));
		Assert.True(pbs.targetWithShovel);
		Assert.False(pbs.shovelLabel.gameObject.activeSelf);
		Assert.Equal(Color.red, pbs.shovelTarget.GetComponent<MeshRenderer>().material.color);

		// A tap on the treasure's place moves the target there; the dig brings the coins up.
		Play.Frames(30, TapAt(pbs, 1, spot));
		Assert.True(pbs.shovelLabel.gameObject.activeSelf);
		Play.Frames(150, TapOn(1, pbs.shovelLabel));
		Assert.True(pbs.testHoleExistsAt(spot));
		Assert.False(pbs.droppedObjectHidden[t]);
		Assert.Equal(1, pbs.playerOPC.miscData[ObjectPathController.TOTALTREASURESFOUND]);
		Assert.True(PlantAt(pbs, flower) >= 0);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ShovelDigsWhereTappedAfterLeavingABuilding()
	{
		PlayerBehaviourScript pbs = NewGame();
		// (the first day's lesson on the old tools, half a minute in, read and closed)
		Until(() => ScreenRecord.Describe().Contains("Your old tools are lying around town."), 900);
		ClosePanel();
		// Into the town hall and out again (the way out sets the camera's focus at the door), then
		// two taps that walk the player away from it.
		Vector3 door = GameObject.Find("TownHall").transform.position;
		Play.Frames(3, TapAt(pbs, 1, door));
		UntilClosingLessons(pbs, () => pbs.isInside && pbs.playerEntersHousePhase == 0, 900);
		for (int i = 0; i < 20 && pbs.speechDialogOn; i++) Play.Frames(30, "1 tap 512 300");
		Play.Frames(60);
		Play.Frames(3, TapAt(pbs, 1, GameObject.Find("Exit").transform.position));
		UntilClosingLessons(pbs, () => !pbs.isInside && pbs.playerEntersHousePhase == 0, 900);
		for (int k = 1; k <= 2; k++)
		{
			Play.Frames(3, TapAt(pbs, 1, new Vector3(door.x + 12 * k, 0, door.z - 4)));
			UntilClosingLessons(pbs, () => pbs.playerOPC.playerTargetReached, 400);
		}
		TakeInHand(pbs, HUDControl.UIObjectID.TOOL, 3);

		// Twice: the double tap beside the player leaves the camera where it is, on the player, and
		// the hole is dug where it was tapped.
		for (int k = 1; k <= 2; k++)
		{
			ClosePanel();
			Vector3 spot = FreeSpot(pbs);
			Vector3 camera = pbs.maincamera.transform.position;
			Play.Frames(30, TapAt(pbs, 1, spot), TapAt(pbs, 4, spot));
			Assert.True(Vector3.Distance(camera, pbs.maincamera.transform.position) < 1f);
			Play.Frames(3, TapOn(1, pbs.shovelLabel));
			Assert.True(UntilClosingLessons(pbs, () => pbs.testHoleExistsAt(spot) && !pbs.shovelInUse, 300));
			Assert.Equal(k, pbs.totalholes);
		}

		// A double tap on a building (the town hall's front, beside its door): the target says it is
		// not ground to dig.
		Vector3 wall = door + new Vector3(8, 1, 0);
		Play.Frames(30, TapAt(pbs, 1, wall), TapAt(pbs, 4, wall));
		Assert.Contains(EngineHost.Log, l => l.Contains("VT: Shovel target is non-walkable"));
		Assert.False(pbs.shovelLabel.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SeedIsSownWateredSprayedPickedAndReplanted()
	{
		PlayerBehaviourScript pbs = NewGame();
		Vector3 spot = FreeSpot(pbs, Beside, 3f);
		// A hole by the player, made as picking a flower makes one.
		pbs.initHole(spot, true);
		int seeds = pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits - 1, PortraitGrabber.TOTALSEEDS];

		// A daisy seed taken in hand is sown in the hole.
		TakeInHand(pbs, HUDControl.UIObjectID.SEED, 0);
		Until(() => !pbs.playerPlanting);
		int n = PlantAt(pbs, spot);
		Assert.True(n >= 0);
		PlantControl pc = pbs.plantControl;
		Assert.Equal((int)PlantControl.plantType.DAISY, pc.plantID[n]);
		Assert.False(pc.plantGrowthComplete[n]);
		Assert.Equal(0, pbs.totalholes);
		Assert.False(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.SEED, 0));
		Assert.Equal(seeds + 1, pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits - 1, PortraitGrabber.TOTALSEEDS]);
		Assert.True(pc.plantWateredTime[n] < pc.plantedTime[n]);

		// The watering can: a tap on the seedling waters it (in the sowing second or later).
		TakeInHand(pbs, HUDControl.UIObjectID.TOOL, 12);
		Play.Frames(10, TapAt(pbs, 1, spot));
		Until(() => !pbs.playerWateringPlant);
		Assert.True(pc.plantWateredTime[n] >= pc.plantedTime[n]);
		long watered = pc.plantWateredTime[n];
		PutAway(pbs, HUDControl.UIObjectID.TOOL, 12);
		Assert.False(pbs.playerHasWateringCan);

		// The rapid-growth spray aimed at the seedling grows it at once, and is used up.
		TakeInHand(pbs, HUDControl.UIObjectID.GARDENING, 3);
		Play.Frames(30, TapAt(pbs, 1, spot));
		Play.Frames(10, TapOn(1, pbs.shovelLabel));
		Until(() => !pbs.playerFertilizing);
		Assert.True(pc.plantGrowthComplete[n]);
		Assert.False(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.GARDENING, 3));

		// A tap on the grown flower, then on "pick": it goes into the pockets with its watered
		// time and leaves a hole.
		Play.Frames(10, TapAt(pbs, 1, spot));
		Until(() => pbs.pickLabel.gameObject.activeSelf);
		Play.Frames(10, TapOn(1, pbs.pickLabel));
		Until(() => !pbs.playerGatheringPlant);
		Assert.Equal(-1, PlantAt(pbs, spot));
		int slot = pbs.hudcontrol.getIconSelected(HUDControl.UIObjectID.PLANT, 0);
		Assert.True(slot >= 0);
		Assert.Equal(watered, pbs.hudcontrol.getIconData1(slot));
		Assert.True(pbs.testHoleExistsAt(spot));

		// Planted out again it is grown at once: it was watered after its day-old planting time.
		TakeInHand(pbs, HUDControl.UIObjectID.PLANT, 0);
		Until(() => !pbs.playerPlanting);
		n = PlantAt(pbs, spot);
		Assert.True(n >= 0);
		Assert.True(pc.plantGrowthComplete[n]);
		Assert.False(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.PLANT, 0));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FertiliserPollinationAndMutationWorkOnGrownFlowers()
	{
		PlayerBehaviourScript pbs = NewGame();
		PlantControl pc = pbs.plantControl;
		Vector3 a = FreeSpot(pbs);
		Vector3 b = a + new Vector3(2, 0, 0);
		// Two grown wild flowers side by side, as the daily reset grows them.
		int da = pc.createPlant(0, (int)PlantControl.plantType.DAISY, (int)a.x / 2, (int)a.z / 2, pbs.systemTime, true, pbs.systemTime, 0);
		int bu = pc.createPlant(0, (int)PlantControl.plantType.BUTTERCUP, (int)b.x / 2, (int)b.z / 2, pbs.systemTime, true, pbs.systemTime, 0);

		// The rapid-growth spray will not take a grown flower: its target turns red, no label.
		TakeInHand(pbs, HUDControl.UIObjectID.GARDENING, 3);
		Play.Frames(30, TapAt(pbs, 1, a));
		Assert.False(pbs.shovelLabel.gameObject.activeSelf);
		Assert.Equal(Color.red, pbs.shovelTarget.GetComponent<MeshRenderer>().material.color);
		PutAway(pbs, HUDControl.UIObjectID.GARDENING, 3);
		Assert.False(pbs.targetWithPlant);

		// Plant food (strength 1) on the buttercup: fertilised and watered.
		TakeInHand(pbs, HUDControl.UIObjectID.GARDENING, 0);
		long fed = pbs.systemTime;
		UseOnPlant(pbs, b);
		Assert.Equal(1, pc.plantFertilized[bu]);
		Assert.InRange(pc.plantWateredTime[bu], fed, pbs.systemTime);

		// The mutation spray turns the daisy into the next species up, a tulip, bred for the first time.
		TakeInHand(pbs, HUDControl.UIObjectID.GARDENING, 5);
		UseOnPlant(pbs, a);
		Assert.Equal((int)PlantControl.plantType.TULIP, pc.plantID[da]);
		Assert.Equal(1 << (int)PlantControl.plantType.TULIP, PlayerPrefs.GetInt("PlantsBred"));
		Assert.Equal(1, pbs.playerOPC.miscData[ObjectPathController.TOTALPLANTSPECIESBRED]);

		// The pollination spray on the buttercup, with the tulip beside it, sows a seedling next to it.
		int before = pc.getTotalPlants();
		TakeInHand(pbs, HUDControl.UIObjectID.GARDENING, 4);
		UseOnPlant(pbs, b);
		Assert.Equal(17, pc.plantFertilized[bu]);
		Assert.Equal(before + 1, pc.getTotalPlants());
		int seedling = Enumerable.Range(0, pc.totalPlants).Single(i => pc.plantObject[i] != null && !pc.plantGrowthComplete[i]
			&& Mathf.Abs(pc.plantX[i] * 2 - b.x) <= 2 && Mathf.Abs(pc.plantZ[i] * 2 - b.z) <= 2);
		Assert.Contains(pc.plantID[seedling], new[] { 1, 4, 6 });
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AGardeningItemUsedTakesOnlyThatItemFromThePockets()
	{
		PlayerBehaviourScript pbs = NewGame();
		PlantControl pc = pbs.plantControl;
		Vector3 a = FreeSpot(pbs);
		Vector3 b = a + new Vector3(2, 0, 0);
		// A grown buttercup and a daisy seedling beside it.
		int bu = pc.createPlant(0, (int)PlantControl.plantType.BUTTERCUP, (int)a.x / 2, (int)a.z / 2, pbs.systemTime, true, pbs.systemTime, 0);
		int da = pc.createPlant(1, (int)PlantControl.plantType.DAISY, (int)b.x / 2, (int)b.z / 2, pbs.systemTime, false, pbs.systemTime, 0);
		// Two plant foods and a seedling booster in the pockets, as the store sells them.
		pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.GARDENING, 0);
		pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.GARDENING, 0);
		pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.GARDENING, 3);

		// One plant food used on the buttercup leaves the other and the booster.
		TakeInHand(pbs, HUDControl.UIObjectID.GARDENING, 0);
		UseOnPlant(pbs, a);
		Assert.Equal(1, pc.plantFertilized[bu]);
		Assert.Equal(1, ScreenRecord.Items.Count(i => i.texture == "gardeningTextures 0"));
		Assert.Equal(1, ScreenRecord.Items.Count(i => i.texture == "gardeningTextures 3"));

		// The booster used on the seedling leaves the plant food.
		TakeInHand(pbs, HUDControl.UIObjectID.GARDENING, 3);
		UseOnPlant(pbs, b);
		Assert.True(pc.plantGrowthComplete[da]);
		Assert.Equal(1, ScreenRecord.Items.Count(i => i.texture == "gardeningTextures 0"));
		Assert.Equal(0, ScreenRecord.Items.Count(i => i.texture == "gardeningTextures 3"));

		// One tap on the Pockets button opens them.
		Play.Frames(10, Tap(1, 186, 44));
		Assert.True(pbs.hudcontrol.UIOpen);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FullPocketsRefuseAFlowerButAWildCarrotIsPulledAnyway()
	{
		PlayerBehaviourScript pbs = NewGame();
		PlantControl pc = pbs.plantControl;
		Vector3 f = FreeSpot(pbs);
		int flower = pc.createPlant(0, (int)PlantControl.plantType.POPPY, (int)f.x / 2, (int)f.z / 2, pbs.systemTime, true, pbs.systemTime, 0);
		Vector3 d = FreeSpot(pbs);
		int weed = pc.createPlant(0, (int)PlantControl.plantType.RIPECARROT, (int)d.x / 2, (int)d.z / 2, pbs.systemTime, true, pbs.systemTime, 0);
		int weeds = pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits - 1, PortraitGrabber.TOTALWEEDS];
		while (!pbs.hudcontrol.isInventoryFull(false))
		{
			pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.MINERAL, 0);
		}
		Play.Frames(90);
		ClosePanel();

		// The poppy: the pockets are full, so it is not picked.
		Play.Frames(10, TapAt(pbs, 1, f));
		Assert.Contains("pockets", Message());
		Assert.False(pbs.playerGatheringPlant);
		Play.Frames(90);
		Assert.True(pc.plantObject[flower] != null);

		// The wild carrot needs no room: it is pulled up like a weed, at once, without the pick
		// question, and thrown away.
		Play.Frames(10, TapAt(pbs, 1, d));
		Assert.True(pbs.playerGatheringPlant);
		Until(() => !pbs.playerGatheringPlant);
		Assert.True(pc.plantObject[weed] == null);
		Assert.False(pbs.pickLabel.gameObject.activeSelf);
		Assert.False(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.PLANT, (int)PlantControl.plantType.RIPECARROT));
		Assert.Equal(weeds + 1, pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits - 1, PortraitGrabber.TOTALWEEDS]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BoughtIrrigationWatersTheBotanicalGarden()
	{
		PlayerBehaviourScript pbs = NewGame();
		PlantControl pc = pbs.plantControl;
		// Two daisies dug up two days ago and planted out again a day ago, as a pocketed flower is
		// planted: old enough to be grown, but they wait for water. One stands in the botanical
		// garden, one by the player.
		Vector3 garden = pbs.generatedTown.botGardenPos;
		int[] cells = Enumerable.Range(-4, 9).ToArray();
		Vector3 g = cells.SelectMany(x => cells.Select(z => garden + new Vector3(x * 2, 0, z * 2))).First(c => PlantAt(pbs, c) < 0);
		Vector3 o = FreeSpot(pbs);
		int inGarden = pc.createPlant(2, (int)PlantControl.plantType.DAISY, (int)g.x / 2, (int)g.z / 2, pbs.systemTime - 86400, false, pbs.systemTime - 172800, 0);
		int outside = pc.createPlant(2, (int)PlantControl.plantType.DAISY, (int)o.x / 2, (int)o.z / 2, pbs.systemTime - 86400, false, pbs.systemTime - 172800, 0);
		Play.Frames(40);
		Assert.False(pc.plantGrowthComplete[inGarden]);
		Assert.False(pbs.irrigationControl.botanicalGardenSprinkler.activeSelf);

		// The irrigation system bought (the store's answer to the purchase): the sprinklers come on
		// and water the garden; the next watering is due in 8 hours.
		long bought = pbs.systemTime;
		pbs.iapControl.makePurchase(8);
		Play.Frames(40);
		Assert.True(pbs.irrigationControl.botanicalGardenSprinkler.activeSelf);
		Assert.True(pc.plantGrowthComplete[inGarden]);
		Assert.False(pc.plantGrowthComplete[outside]);
		Assert.InRange(PlayerPrefs.GetLong("NextIrrigation"), bought + 28800, pbs.systemTime + 28800);
		Assert.True(PlayerPrefs.GetBool("Irrigation"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CarrotsAreSownRipenAtAFiveOClockResetAndAreHarvested()
	{
		PlayerBehaviourScript pbs = NewGame();
		FarmingControl fc = pbs.farmingControl;
		// The next day: the day starts with the player by the town hall.
		for (int k = 0; k < 3; k++)
		{
			EightHoursOn(pbs);
		}
		Vector3 spot = FreeSpot(pbs, Beside, 3f);
		pbs.initHole(spot, true);

		// A pack of carrot seeds taken in hand is sown in the hole by the player.
		TakeInHand(pbs, HUDControl.UIObjectID.VEGSEEDPACKS, 0);
		Until(() => !pbs.playerPlanting);
		int v = VegAt(pbs, spot);
		Assert.True(v >= 0);
		Assert.Equal(0, fc.vegID[v]);
		Assert.False(fc.vegGrowthComplete[v]);
		Assert.False(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.VEGSEEDPACKS, 0));
		Assert.Equal(0, pbs.totalholes);

		// Not ripe after 8 hours; a tap on it harvests nothing.
		EightHoursOn(pbs);
		Assert.False(fc.vegGrowthComplete[v]);
		Play.Frames(30, TapAt(pbs, 1, spot));
		Assert.False(pbs.playerGatheringVeg);

		// Ripe at the first five o'clock reset 12 hours or more after sowing.
		for (int k = 0; k < 5 && !fc.vegGrowthComplete[v]; k++)
		{
			EightHoursOn(pbs);
		}
		Assert.True(fc.vegGrowthComplete[v]);

		// A tap on the ripe carrots, then on "pick": they go into the pockets.
		Play.Frames(10, TapAt(pbs, 1, spot));
		Assert.True(pbs.playerGatheringVeg);
		Until(() => pbs.pickLabel.gameObject.activeSelf);
		Play.Frames(10, TapOn(1, pbs.pickLabel));
		Until(() => !pbs.playerGatheringVeg);
		Assert.True(fc.vegObjects[v] == null);
		Assert.False(fc.vegExistsAt(spot));
		Assert.True(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.FRUITANDVEG, 0));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CropsAreSavedAndRestoredAndFullPocketsLeaveThemInTheGround()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		Play.Frames(60);
		Vector3 spot = FreeSpot(pbs, Beside, 3f);
		pbs.initHole(spot, true);
		TakeInHand(pbs, HUDControl.UIObjectID.VEGSEEDPACKS, 1);
		Until(() => !pbs.playerPlanting);
		// An apple fallen from a tree, ripe at once.
		Vector3 a = FreeSpot(pbs);
		pbs.farmingControl.createVeg(3, (int)a.x / 2, (int)a.z / 2, pbs.systemTime, true);
		Play.Frames(2, "1 pause");

		pbs = Play.Reload(data);
		FarmingControl fc = pbs.farmingControl;
		int potato = VegAt(pbs, spot);
		int apple = VegAt(pbs, a);
		Assert.True(potato >= 0);
		Assert.Equal(1, fc.vegID[potato]);
		Assert.False(fc.vegGrowthComplete[potato]);
		Assert.True(apple >= 0);
		Assert.Equal(3, fc.vegID[apple]);
		Assert.True(fc.vegGrowthComplete[apple]);

		// With full pockets a tap on the apple leaves it where it lies.
		while (!pbs.hudcontrol.isInventoryFull(false))
		{
			pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.MINERAL, 0);
		}
		Play.Frames(60);
		ClosePanel();
		Play.Frames(10, TapAt(pbs, 1, a));
		Assert.Contains("pockets", Message());
		Assert.False(pbs.playerGatheringVeg);
		Play.Frames(60);
		Assert.True(fc.vegObjects[apple] != null);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LitterIsPickedUpAndAnEventMushroomCountsForTheDay()
	{
		PlayerBehaviourScript pbs = NewGame();
		GarbageControl gc = pbs.garbageControl;
		// A can by the player, as the daily reset drops litter about town.
		Vector3 spot = FreeSpot(pbs);
		gc.createRandomGarbage(GarbageControl.garbageType.CAN, spot, 1, 1f);
		int can = GarbageAt(pbs, spot);
		Assert.False(gc.isNotGarbage(can));

		// A tap on it: the player walks over and picks it up.
		Play.Frames(10, TapAt(pbs, 1, gc.garbageObjects[can].transform.position));
		Assert.True(pbs.playerGatheringGarbage);
		Until(() => !pbs.playerGatheringGarbage);
		Assert.True(gc.garbageObjects[can] == null);

		// Mushrooms are not litter: with no daily event on, picking one up finds a bonus of 5 coins.
		Assert.Equal(0, pbs.swarmTotal);
		int coins = pbs.hudcontrol.coins;
		Vector3 spot2 = FreeSpot(pbs);
		gc.createRandomGarbage(GarbageControl.garbageType.MUSHROOMS, spot2, 1, 1f);
		int mushroom = GarbageAt(pbs, spot2);
		Assert.True(gc.isNotGarbage(mushroom));
		Play.Frames(10, TapAt(pbs, 1, gc.garbageObjects[mushroom].transform.position));
		Until(() => !pbs.playerGatheringGarbage);
		Assert.True(gc.garbageObjects[mushroom] == null);
		Assert.Equal(coins + 5, pbs.hudcontrol.coins);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LitterPickedUpNearABinGoesIntoIt()
	{
		// A can by the player, and a bin (feature 2) placed ten steps from it, kept in the save as
		// the town's features are: type + 1, x and z (a negative v as -v + 2, an even v),
		// rotation + 1.
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		Vector3 spot = FreeSpot(pbs);
		pbs.garbageControl.createRandomGarbage(GarbageControl.garbageType.CAN, spot, 1, 1f);
		int x = 2 * (int)(spot.x / 2) + 10, z = 2 * (int)(spot.z / 2);
		PlayerPrefs.SetString("TownFeatures", new string(new[] { (char)3, (char)(x < 0 ? -x + 2 : x + 1), (char)(z < 0 ? -z + 2 : z + 1), (char)1, (char)0 }));
		Play.Frames(2, "1 pause");
		pbs = Play.Reload(data);
		BinControl bin = Object.FindObjectsOfType<BinControl>().Single(b => b.gameObject.activeInHierarchy);
		Assert.Equal(new Vector3(x, 0, z), new Vector3(bin.transform.position.x, 0, bin.transform.position.z));
		Assert.False(bin.rubbish.activeSelf);

		// The can picked up goes into the bin: it shows its rubbish.
		GarbageControl gc = pbs.garbageControl;
		Play.Frames(10, TapAt(pbs, 1, gc.garbageObjects[GarbageAt(pbs, spot)].transform.position));
		Until(() => !pbs.playerGatheringGarbage);
		Play.Frames(2);
		Assert.True(bin.full);
		Assert.True(bin.rubbish.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GarbageIsSavedAndRestoredAndTheDailyResetClearsEventLeftovers()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		Play.Frames(60);
		Vector3 spot = FreeSpot(pbs);
		pbs.garbageControl.createRandomGarbage(GarbageControl.garbageType.TOADSTOOLS, spot, 1, 1f);
		GarbageControl gc = pbs.garbageControl;
		var saved = Enumerable.Range(0, gc.totalGarbage).Where(i => gc.garbageObjects[i] != null)
			.Select(i => new { p = gc.garbageObjects[i].transform.position, leftover = gc.isNotGarbage(i) }).ToList();
		Assert.Contains(saved, g => g.leftover);
		Play.Frames(2, "1 pause");

		// The next run restores every piece where it lay, litter as litter.
		pbs = Scene.Build();
		EngineHost.DataPath = data;
		Until(() => pbs.ready, 700);
		gc = pbs.garbageControl;
		Assert.Equal(saved.Count, gc.totalGarbage);
		foreach (var g in saved)
		{
			int i = gc.getNearestGarbage(g.p, 0.01f);
			Assert.True(i >= 0);
			Assert.Equal(g.leftover, gc.isNotGarbage(i));
		}

		// The next five o'clock reset takes the toadstools away and tops the litter up.
		Assert.True(UntilNextFiveOClockReset(pbs));
		Play.Frames(1);
		int[] left = Enumerable.Range(0, gc.totalGarbage).Where(i => gc.garbageObjects[i] != null).ToArray();
		Assert.DoesNotContain(left, i => gc.isNotGarbage(i));
		Assert.True(left.Length >= Mathf.Min(6 + pbs.totalNPCs / 2, 20));
		Assert.Empty(EngineHost.Exceptions);
	}
}

using UnityEngine;

/// <summary>
/// All the critters that can be caught with the net: the ones about town (put out again at the
/// daily reset), the dragonflies of the first lake, the cave's bugs and the swarms of the daily
/// events. Bees, ladybirds and dragonflies fly by their own controllers; the others wander near
/// where they were put. A swing of the player's net is tested against every critter near the
/// player; a caught bug goes into the pockets after a moment, a bird is let go again, and a
/// swarm's critter counts off the swarm.
/// </summary>
public class AllInsectControl : MonoBehaviour {

	// The numbers are the critter ids of the inventory, the icons and the museum. From BIRD_MAGPIE
	// on they are birds.
	public enum InsectType {
		CABBAGE_WHITE_BUTTERFLY		= 0,
		RED_ADMIRAL_BUTTERFLY		= 1,
		PEACOCK_BUTTERFLY			= 2,
		SWALLOWTAIL_BUTTERFLY		= 3,
		MONARCH_BUTTERFLY			= 4,
		BLUE_MORPHO_BUTTERFLY		= 5,
		BRIMSTONE_BUTTERFLY			= 6,
		PAINTED_LADY_BUTTERFLY		= 7,
		COMMON_BLUE_BUTTERFLY		= 8,
		PURPLE_EMPEROR_BUTTERFLY	= 9,
		HONEY_BEE					= 10,
		BUMBLE_BEE					= 11,
		KILLER_BEE					= 12,
		HORNET						= 13,
		WASP						= 14,
		SEVEN_SPOT_LADYBIRD			= 15,
		TWO_SPOT_LADYBIRD			= 16,
		STAG_BEETLE					= 17,
		RHINOCEROS_BEETLE			= 18,
		DUNG_BEETLE					= 19,
		GOLIATH_BEETLE				= 20,
		JEWEL_BEETLE				= 21,
		TIGER_BEETLE				= 22,
		COMMON_DRAGONFLY			= 23,
		EMPEROR_DRAGONFLY			= 24,
		DAMSELFLY					= 25,
		GRASSHOPPER					= 26,
		CRICKET						= 27,
		LOCUST						= 28,
		PRAYING_MANTIS				= 29,
		STICK_INSECT				= 30,
		CATERPILLAR					= 31,
		EARWIG						= 32,
		WOODLOUSE					= 33,
		CENTIPEDE					= 34,
		MILLIPEDE					= 35,
		AFRICAN_COCKROACH			= 36,
		SLUG						= 37,
		SNAIL						= 38,
		GARDEN_SPIDER				= 39,
		BIRD_EATING_SPIDER			= 40,
		FIREFLY						= 41,
		HAWK_MOTH					= 42,
		LUNA_MOTH					= 43,
		ATLAS_MOTH					= 44,
		CAVE_CRICKET				= 45,
		CAVE_SPIDER					= 46,
		GLOW_WORM					= 47,
		CAVE_BEETLE					= 48,
		BIRD_MAGPIE					= 49,
		BIRD_ROBIN					= 50,
		BIRD_SPARROW				= 51,
		BIRD_BLACKBIRD				= 52,
		BIRD_BLUE_TIT				= 53,
		BIRD_CROW					= 54,
		BIRD_PIGEON					= 55
	}

	public const int MAXINSECTS = 128;
	private const int TOWNINSECTS = 24;
	private const int LAKEDRAGONFLIES = 4;
	private const float HOLDTIME = 1.0f;			// a caught critter stays in the net this long
	private const float ESCAPETIME = 3.0f;			// a critter let go is gone after this long

	// How a critter moves: crawls, flies, or by its own controller.
	private const int CRAWLER = 0;
	private const int FLYER = 1;
	private const int BEE = 2;
	private const int LADYBIRD = 3;
	private const int DRAGONFLY = 4;

	public PlayerBehaviourScript pbs;
	public GameObject insectPrefab;
	public GameObject beePrefab;
	public GameObject ladyBugPrefab;
	public GameObject dragonflyPrefab;
	public Texture[] insectUIIcons;

	public GameObject[] insectObjects = new GameObject[MAXINSECTS];
	public int nearestBug = 0;						// set by findNearestBug
	public bool insectCaughtByChild = false;		// who caught the last critter

	private int totalInsects = 0;
	private InsectType[] insectType = new InsectType[MAXINSECTS];
	private GameObject[] insectBody = new GameObject[MAXINSECTS];
	private bool[] ownController = new bool[MAXINSECTS];
	private bool[] insectCaught = new bool[MAXINSECTS];
	private bool[] insectOutOfPocket = new bool[MAXINSECTS];
	private bool[] insectSwarm = new bool[MAXINSECTS];
	private bool[] insectInCave = new bool[MAXINSECTS];
	private bool[] insectInNet = new bool[MAXINSECTS];
	private float[] insectTrueY = new float[MAXINSECTS];
	private float[] caughtTime = new float[MAXINSECTS];
	private Vector3[] insectHome = new Vector3[MAXINSECTS];
	private Vector3[] insectTarget = new Vector3[MAXINSECTS];
	private bool townInsectsSpawned = false;

	private string[] critterNames = new string[] {
		"Cabbage White Butterfly", "Red Admiral Butterfly", "Peacock Butterfly", "Swallowtail Butterfly",
		"Monarch Butterfly", "Blue Morpho Butterfly", "Brimstone Butterfly", "Painted Lady Butterfly",
		"Common Blue Butterfly", "Purple Emperor Butterfly", "Honey Bee", "Bumble Bee", "Killer Bee",
		"Hornet", "Wasp", "Seven-spot Ladybird", "Two-spot Ladybird", "Stag Beetle", "Rhinoceros Beetle",
		"Dung Beetle", "Goliath Beetle", "Jewel Beetle", "Tiger Beetle", "Common Dragonfly",
		"Emperor Dragonfly", "Damselfly", "Grasshopper", "Cricket", "Locust", "Praying Mantis",
		"Stick Insect", "Caterpillar", "Earwig", "Woodlouse", "Centipede", "Millipede",
		"African Cockroach", "Slug", "Snail", "Garden Spider", "Bird Eating Spider", "Firefly",
		"Hawk Moth", "Luna Moth", "Atlas Moth", "Cave Cricket", "Cave Spider", "Glow Worm",
		"Cave Beetle", "Magpie", "Robin", "Sparrow", "Blackbird", "Blue Tit", "Crow", "Pigeon"
	};

	private int[] critterMove = new int[] {
		FLYER, FLYER, FLYER, FLYER, FLYER, FLYER, FLYER, FLYER, FLYER, FLYER,
		BEE, BEE, BEE, BEE, BEE, LADYBIRD, LADYBIRD,
		CRAWLER, CRAWLER, CRAWLER, CRAWLER, CRAWLER, CRAWLER,
		DRAGONFLY, DRAGONFLY, DRAGONFLY,
		CRAWLER, CRAWLER, CRAWLER, CRAWLER, CRAWLER, CRAWLER, CRAWLER, CRAWLER, CRAWLER, CRAWLER,
		CRAWLER, CRAWLER, CRAWLER, CRAWLER, CRAWLER,
		FLYER, FLYER, FLYER, FLYER,
		CRAWLER, CRAWLER, CRAWLER, CRAWLER,
		CRAWLER, CRAWLER, CRAWLER, CRAWLER, CRAWLER, CRAWLER, CRAWLER
	};

	// 0 common, 1 uncommon, 2 rare: counts towards the player's critters caught.
	private int[] critterRarity = new int[] {
		0, 0, 1, 1, 1, 2, 0, 1, 0, 2,
		0, 0, 1, 1, 0, 0, 1,
		1, 2, 0, 2, 2, 1,
		0, 1, 1,
		0, 0, 1, 1, 2, 0, 0, 0, 1, 1,
		1, 0, 0, 0, 2,
		1, 1, 2, 2,
		1, 1, 2, 2,
		0, 0, 0, 0, 1, 0, 0
	};

	// Put out about town; swarm, lake and cave critters come only from their own calls.
	private InsectType[] townTypes = new InsectType[] {
		InsectType.CABBAGE_WHITE_BUTTERFLY, InsectType.RED_ADMIRAL_BUTTERFLY, InsectType.PEACOCK_BUTTERFLY,
		InsectType.SWALLOWTAIL_BUTTERFLY, InsectType.MONARCH_BUTTERFLY, InsectType.BLUE_MORPHO_BUTTERFLY,
		InsectType.BRIMSTONE_BUTTERFLY, InsectType.PAINTED_LADY_BUTTERFLY, InsectType.COMMON_BLUE_BUTTERFLY,
		InsectType.PURPLE_EMPEROR_BUTTERFLY, InsectType.HONEY_BEE, InsectType.BUMBLE_BEE, InsectType.WASP,
		InsectType.SEVEN_SPOT_LADYBIRD, InsectType.TWO_SPOT_LADYBIRD, InsectType.STAG_BEETLE,
		InsectType.RHINOCEROS_BEETLE, InsectType.DUNG_BEETLE, InsectType.GOLIATH_BEETLE,
		InsectType.JEWEL_BEETLE, InsectType.TIGER_BEETLE, InsectType.GRASSHOPPER, InsectType.CRICKET,
		InsectType.PRAYING_MANTIS, InsectType.STICK_INSECT, InsectType.CATERPILLAR, InsectType.EARWIG,
		InsectType.WOODLOUSE, InsectType.CENTIPEDE, InsectType.MILLIPEDE, InsectType.SNAIL,
		InsectType.GARDEN_SPIDER, InsectType.FIREFLY, InsectType.HAWK_MOTH, InsectType.LUNA_MOTH,
		InsectType.ATLAS_MOTH, InsectType.BIRD_MAGPIE, InsectType.BIRD_ROBIN, InsectType.BIRD_SPARROW,
		InsectType.BIRD_BLACKBIRD, InsectType.BIRD_BLUE_TIT, InsectType.BIRD_CROW, InsectType.BIRD_PIGEON
	};
	private InsectType[] caveTypes = new InsectType[] {
		InsectType.CAVE_CRICKET, InsectType.CAVE_SPIDER, InsectType.GLOW_WORM, InsectType.CAVE_BEETLE
	};
	private InsectType[] lakeTypes = new InsectType[] {
		InsectType.COMMON_DRAGONFLY, InsectType.EMPEROR_DRAGONFLY, InsectType.DAMSELFLY
	};

	void Update () {
		if (!pbs.ready) {
			return;
		}
		if (!townInsectsSpawned) {
			spawnTownInsects();
		}

		for (int i = 0; i < totalInsects; i++) {
			if (insectObjects[i] == null) {
				continue;
			}
			if (insectCaught[i]) {
				// Held up in the player's net, then into the pockets.
				if (insectInNet[i]) {
					insectObjects[i].transform.position = pbs.playerOPC.cg.netHitPoint.transform.position;
				}
				if (Time.time > caughtTime[i] + HOLDTIME) {
					despawnInsect(i);
				}
				continue;
			}
			if (insectOutOfPocket[i]) {
				if (!ownController[i]) {
					insectObjects[i].transform.position += new Vector3(0, 2.0f, 3.0f) * Time.deltaTime;
				}
				if (Time.time > caughtTime[i] + ESCAPETIME) {
					despawnInsect(i);
				}
				continue;
			}
			if (!ownController[i]) {
				moveCritter(i);
			}
			testNetCatch(i);
		}
	}

	// A critter of its own moves towards a target near its home, picking a new one on arrival.
	void moveCritter(int i) {
		bool flying = critterMove[(int)insectType[i]] == FLYER;
		Transform t = insectObjects[i].transform;
		Vector3 flat = t.position - insectTarget[i];
		flat.y = 0;
		if (flat.magnitude < 0.5f) {
			float range = flying ? 8.0f : 3.0f;
			insectTarget[i] = insectHome[i] + new Vector3(-range + Random.value * range * 2, 0, -range + Random.value * range * 2);
			insectTarget[i].y = flying ? insectHome[i].y + 1.5f + Random.value * 2.0f : insectHome[i].y + 0.1f;
		}
		float speed = flying ? 2.5f : 0.6f;
		t.position = Vector3.MoveTowards(t.position, insectTarget[i], speed * Time.deltaTime);
	}

	void testNetCatch(int i) {
		if (!pbs.playerHasNet) {
			return;
		}
		Vector3 body = insectBody[i].transform.position;
		if (Vector3.Distance(body, pbs.player.transform.position) > 12.0f) {
			return;
		}
		bool caught;
		int move = critterMove[(int)insectType[i]];
		if (move == CRAWLER || move == LADYBIRD) {
			caught = pbs.netCaptureOnGround(body, insectType[i]);
		} else {
			caught = pbs.netCaptureInAir(body, insectType[i]);
		}
		if (caught) {
			catchInsect(i, false);
		}
	}

	/// <summary>
	/// Critter i is caught, by the adopted child or by the player: a bug goes into the pockets and
	/// counts towards the player's critters caught, a bird is let go, and a swarm critter counts
	/// off the swarm.
	/// </summary>
	void catchInsect(int i, bool byChild) {
		insectCaughtByChild = byChild;
		caughtTime[i] = Time.time;
		insectInNet[i] = !byChild;
		pbs.sfx.playSoundFX(SoundFXController.fx.SFX_BUG_CAPTURE);

		if (insectType[i] >= InsectType.BIRD_MAGPIE) {
			insectOutOfPocket[i] = true;
		} else {
			insectCaught[i] = true;
			pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.BUG, (int)insectType[i], false, 0);
			int rarity = critterRarity[(int)insectType[i]];
			pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALBUGSCAUGHT]++;
			if (rarity == 0) {
				pbs.playerOPC.setMiscData(ObjectPathController.TOTALCOMMONINSECTSCAUGHT, -1);
			} else if (rarity == 1) {
				pbs.playerOPC.setMiscData(ObjectPathController.TOTALUNCOMMONINSECTSCAUGHT, -1);
			} else {
				pbs.playerOPC.setMiscData(ObjectPathController.TOTALRAREINSECTSCAUGHT, -1);
				pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALRAREBUGSCAUGHT]++;
			}
		}

		if (insectSwarm[i]) {
			insectSwarm[i] = false;
			pbs.reduceSwarmTotal();
		}
	}

	// The adopted child's net caught critter i.
	public void catchBug(int i) {
		catchInsect(i, true);
	}

	/// <summary>
	/// Puts out a critter of the given type at pos; a swarm critter keeps to centre. Returns the
	/// slot, or -1 when there is no room.
	/// </summary>
	int spawnInsect(InsectType type, Vector3 pos, bool swarm, bool cave, Vector3 centre) {
		int i = -1;
		for (int n = 0; n < totalInsects; n++) {
			if (insectObjects[n] == null) {
				i = n;
				break;
			}
		}
		if (i < 0) {
			if (totalInsects >= MAXINSECTS) {
				return -1;
			}
			i = totalInsects;
			totalInsects++;
		}

		int move = critterMove[(int)type];
		GameObject prefab = insectPrefab;
		if (move == BEE) {
			prefab = beePrefab;
		} else if (move == LADYBIRD) {
			prefab = ladyBugPrefab;
		} else if (move == DRAGONFLY) {
			prefab = dragonflyPrefab;
		}
		GameObject o = Object.Instantiate(prefab, pos, Quaternion.identity) as GameObject;
		o.name = getCritterTypeName((int)type);

		insectObjects[i] = o;
		insectBody[i] = o;
		ownController[i] = false;
		BeeControl bc = o.GetComponent<BeeControl>();
		if (bc != null) {
			bc.pbs = pbs;
			bc.aic = this;
			bc.id = i;
			bc.isSwarm = swarm;
			bc.swarmPos = pos;
			bc.swarmPosCentral = centre;
			insectBody[i] = bc.beeObject;
			ownController[i] = true;
		}
		LadyBugControl lc = o.GetComponent<LadyBugControl>();
		if (lc != null) {
			lc.pbs = pbs;
			lc.aic = this;
			lc.id = i;
			insectBody[i] = lc.treeBeetleObject;
			ownController[i] = true;
		}
		DragonflyControl dc = o.GetComponent<DragonflyControl>();
		if (dc != null) {
			dc.pbs = pbs;
			dc.aic = this;
			dc.id = i;
			dc.critterName = o.name;
			dc.uiIconNumber = (int)type;
			ownController[i] = true;
		}

		insectType[i] = type;
		insectCaught[i] = false;
		insectOutOfPocket[i] = false;
		insectInNet[i] = false;
		insectSwarm[i] = swarm;
		insectInCave[i] = cave;
		insectTrueY[i] = pos.y;
		insectHome[i] = swarm ? centre : pos;
		insectTarget[i] = pos;
		return i;
	}

	public void despawnInsect(int id) {
		if (insectObjects[id] != null) {
			Object.Destroy(insectObjects[id]);
			insectObjects[id] = null;
		}
		insectBody[id] = null;
		insectCaught[id] = false;
		insectOutOfPocket[id] = false;
		insectSwarm[id] = false;
	}

	bool isAlive(int i) {
		return insectObjects[i] != null && !insectCaught[i] && !insectOutOfPocket[i];
	}

	// The daily event's swarm: count critters of the type around pos.
	public void createSwarm(InsectType type, Vector3 pos, int count) {
		for (int n = 0; n < count; n++) {
			Vector3 p = pos + new Vector3(-6.0f + Random.value * 12.0f, 0, -6.0f + Random.value * 12.0f);
			spawnInsect(type, p, true, false, pos);
		}
		pbs.sfx.play3DSoundFX(SoundFXController.fx.SFX_INSECT_SWARM, pos, 1.0f);
	}

	public void removeSwarm() {
		for (int i = 0; i < totalInsects; i++) {
			if (insectObjects[i] != null && insectSwarm[i]) {
				despawnInsect(i);
			}
		}
		pbs.sfx.stopSoundFX(SoundFXController.fx.SFX_INSECT_SWARM);
	}

	// Fills the cave with as many bugs as "CaveInsects" allows (the net takes one off per catch).
	public void spawnCaveInsects() {
		int allowed = PreviewLabs.PlayerPrefs.GetInt("CaveInsects");
		int inCave = 0;
		for (int i = 0; i < totalInsects; i++) {
			if (isAlive(i) && insectInCave[i]) {
				inCave++;
			}
		}
		// The interior stands at the way in; the bugs are put out where the mayor walks (the room's
		// player limits, 13 left to 9 right, 1 to 13 in), so the net reaches each.
		Vector3 centre = pbs.interiors[(int)PlayerBehaviourScript.ROOMIDS.CAVE].transform.position + new Vector3(-2.0f, 0, 7.0f);
		for (int n = inCave; n < allowed; n++) {
			InsectType type = caveTypes[(int)(Random.value * caveTypes.Length) % caveTypes.Length];
			Vector3 pos = centre + new Vector3(-8.0f + Random.value * 16.0f, 0.1f, -5.0f + Random.value * 10.0f);
			spawnInsect(type, pos, false, true, pos);
		}
	}

	// Dragonflies over the first lake, unless they are there already.
	public void initDragonFliesAtLake1() {
		Vector3 lake = pbs.generatedTown.lake1Pos;
		int there = 0;
		for (int i = 0; i < totalInsects; i++) {
			if (isAlive(i) && critterMove[(int)insectType[i]] == DRAGONFLY && Vector3.Distance(insectObjects[i].transform.position, lake) < 40.0f) {
				there++;
			}
		}
		for (int n = there; n < LAKEDRAGONFLIES; n++) {
			InsectType type = lakeTypes[(int)(Random.value * lakeTypes.Length) % lakeTypes.Length];
			Vector3 pos = lake + new Vector3(-15.0f + Random.value * 30.0f, 3.0f, -15.0f + Random.value * 30.0f);
			spawnInsect(type, pos, false, false, pos);
		}
	}

	// A new day's critters about town: the old ones leave and others come.
	public void fiveOClockReset() {
		for (int i = 0; i < totalInsects; i++) {
			if (isAlive(i) && !insectSwarm[i] && !insectInCave[i] && critterMove[(int)insectType[i]] != DRAGONFLY) {
				despawnInsect(i);
			}
		}
		spawnTownInsects();
	}

	void spawnTownInsects() {
		townInsectsSpawned = true;
		for (int n = 0; n < TOWNINSECTS; n++) {
			InsectType type = townTypes[(int)(Random.value * townTypes.Length) % townTypes.Length];
			int move = critterMove[(int)type];
			Vector3 pos;
			if (move == FLYER || move == BEE || move == LADYBIRD) {
				// Flying ones start at a flower, or anywhere open while nothing is in flower.
				pos = pbs.plantControl.pickRandomPlantLandingPoint(Vector3.zero, 150);
				if (pos == Vector3.zero) {
					pos = pbs.findRandomOpenAreaPosition(false);
				} else {
					pos.y = 0.3f;
				}
			} else {
				pos = pbs.findRandomOpenAreaPosition(false);
			}
			if (pos == Vector3.zero) {
				continue;
			}
			spawnInsect(type, pos, false, false, pos);
		}
	}

	// Where the critter nearest to a tap within 3 units is, or Vector3.zero.
	public Vector3 testBugTapped(Vector3 hitPoint) {
		Vector3 best = Vector3.zero;
		float bestDist = 3.0f;
		for (int i = 0; i < totalInsects; i++) {
			if (!isAlive(i)) {
				continue;
			}
			Vector3 body = insectBody[i].transform.position;
			Vector3 d = body - hitPoint;
			d.y = 0;
			if (d.magnitude < bestDist) {
				bestDist = d.magnitude;
				best = body;
			}
		}
		return best;
	}

	// The critter nearest to pos, kept in nearestBug; Vector3.zero when there are none.
	public Vector3 findNearestBug(Vector3 pos) {
		Vector3 best = Vector3.zero;
		float bestDist = float.MaxValue;
		for (int i = 0; i < totalInsects; i++) {
			if (!isAlive(i) || insectType[i] >= InsectType.BIRD_MAGPIE) {
				continue;
			}
			float d = Vector3.Distance(insectBody[i].transform.position, pos);
			if (d < bestDist) {
				bestDist = d;
				best = insectBody[i].transform.position;
				nearestBug = i;
			}
		}
		return best;
	}

	// A random critter within range of pos, -1 when there is none.
	public int findRandomCritter(Vector3 pos, float range) {
		int found = 0;
		for (int i = 0; i < totalInsects; i++) {
			if (isAlive(i) && Vector3.Distance(insectObjects[i].transform.position, pos) < range) {
				found++;
			}
		}
		if (found == 0) {
			return -1;
		}
		int pick = (int)(Random.value * found);
		for (int i = 0; i < totalInsects; i++) {
			if (isAlive(i) && Vector3.Distance(insectObjects[i].transform.position, pos) < range) {
				if (pick <= 0) {
					return i;
				}
				pick--;
			}
		}
		return -1;
	}

	// True when no other critter is within dist of critter id.
	public bool checkNoBugsNearby(int id, float dist) {
		Vector3 pos = insectObjects[id].transform.position;
		for (int i = 0; i < totalInsects; i++) {
			if (i == id || !isAlive(i)) {
				continue;
			}
			if (Vector3.Distance(insectObjects[i].transform.position, pos) < dist) {
				return false;
			}
		}
		return true;
	}

	public bool getInsectCaught(int id) {
		return insectCaught[id];
	}

	// A critter let go (a bird out of the net) flies off and is gone after a while.
	public bool getInsectOutOfPocket(int id) {
		return insectOutOfPocket[id];
	}

	// The controller tells how high the body of a critter that was let go flies.
	public void setInsectTrueYPos(int id, float y) {
		insectTrueY[id] = y;
	}

	// How high critter i is above the ground.
	public float getCritterHeight(int i) {
		if (insectOutOfPocket[i]) {
			return insectTrueY[i];
		}
		return insectBody[i].transform.position.y;
	}

	public string getCritterNameFromIndex(int i) {
		return getCritterTypeName((int)insectType[i]);
	}

	public string getCritterTypeName(int type) {
		if (type < 0 || type >= critterNames.Length) {
			return string.Empty;
		}
		return critterNames[type];
	}
}

using UnityEngine;

/// <summary>
/// Keeps every plant in town: flowers grown from seed or planted out, wild flowers and weeds. A
/// plant grows from its planted time on the game clock (pbs.systemTime, seconds) and is grown
/// after 20 hours once it has been watered since it was put in the ground. A flower that goes a
/// whole day without water loses that day, fertiliser halves the growing time, the sprinklers
/// water the botanical garden, and pollination or the mutation spray can give new species.
/// Plants sit on a grid of 2 world units: plantX 5 is world x 10. The plants are saved by the
/// player script ("Plants").
/// </summary>
public class PlantControl : MonoBehaviour {

	// Ids below WEEDS (23) are flowers and herbs: they are watered, fertilised and looked at by
	// the townspeople. RIPECARROT, RIPEBEETROOT and RIPEBASIL are wild crops that are pulled up
	// like weeds; RIPEMINT is picked like a flower. 23 and 24 are the common weeds, 28 the weed
	// and 29 the giant pumpkin of the daily event. 25 to 27 and 30 to 32 are the tree saplings,
	// which are plants only in the pockets and the stores: planted, they become trees (tree types
	// 0 to 2 and 3 to 5). The numbers are the plant ids of the inventory, the saves and
	// HUDControl.UIPlantID.
	public enum plantType {
		DAISY			= 0,
		BUTTERCUP		= 1,
		POPPY			= 2,
		BLUEBELL		= 3,
		TULIP			= 4,
		DAFFODIL		= 5,
		SUNFLOWER		= 6,
		LAVENDER		= 7,
		FOXGLOVE		= 8,
		MARIGOLD		= 9,
		ROSE			= 10,
		IRIS			= 11,
		ORCHID			= 12,
		LILY			= 13,
		PEONY			= 14,
		LOTUS			= 15,
		BIRDOFPARADISE	= 16,
		BLUEPOPPY		= 17,
		GOLDENROSE		= 18,
		RIPECARROT		= 19,
		RIPEBEETROOT	= 20,
		RIPEBASIL		= 21,
		RIPEMINT		= 22,
		DANDELION		= 23,
		NETTLE			= 24,
		OAKSAPLING		= 25,
		PINESAPLING		= 26,
		BIRCHSAPLING	= 27,
		KNOTWEED		= 28,
		PUMPKIN			= 29,
		APPLESAPLING	= 30,
		PEARSAPLING		= 31,
		CHERRYSAPLING	= 32
	}

	public const int MAXPLANTS = 1024;
	public const int WEEDS = 23;
	private const long DAY = 86400L;
	private const long GROWTIME = 72000L;				// 20 hours; half that when fertilised
	private const float BOTANICALGARDENSIZE = 14.0f;
	private const float HOUSINGPLOTSIZE = 12.0f;

	public PlayerBehaviourScript pbs;
	public GameObject plantPrefab;
	public GameObject weedPrefab;
	public GameObject earthBumpPrefab;
	public Texture[] plantTextures;
	public Texture[] seedTextures;

	public int totalPlants = 0;
	public int[] plantID = new int[MAXPLANTS];
	public int[] plantX = new int[MAXPLANTS];
	public int[] plantZ = new int[MAXPLANTS];
	public GameObject[] plantObject = new GameObject[MAXPLANTS];
	public long[] plantedTime = new long[MAXPLANTS];
	public long[] plantWateredTime = new long[MAXPLANTS];
	public int[] plantFertilized = new int[MAXPLANTS];		// 1 fertilised, 16 pollinated
	public bool[] plantGrowthComplete = new bool[MAXPLANTS];
	private GameObject[] earthBump = new GameObject[MAXPLANTS];

	// Set by the daily reset just before updatePlants, which then does that day's watering check.
	public bool fiveOClockReset = false;
	public bool weedsInBotanicalGarden = false;

	private float nextUpdate = 0;

	private string[] plantNames = new string[] {
		"Daisy", "Buttercup", "Poppy", "Bluebell", "Tulip", "Daffodil", "Sunflower", "Lavender",
		"Foxglove", "Marigold", "Rose", "Iris", "Orchid", "Lily", "Peony", "Lotus",
		"Bird of Paradise", "Blue Poppy", "Golden Rose", "Wild Carrot", "Wild Beetroot", "Wild Basil",
		"Mint", "Dandelion", "Nettle", "Oak Sapling", "Pine Sapling", "Birch Sapling",
		"Knotweed", "Giant Pumpkin", "Apple Sapling", "Pear Sapling", "Cherry Sapling"
	};

	// 0 common, 1 uncommon, 2 rare, 3 very rare. A ground fertiliser works on a plant when its
	// strength (1 to 3) is at least the plant's rarity.
	private int[] plantRarity = new int[] {
		0, 0, 0, 0, 1, 0, 1, 1, 0, 0, 1, 1, 2, 2, 2, 3,
		3, 3, 3, 0, 0, 0, 1, 0, 0, 1, 1, 1, 0, 0, 2, 2,
		2
	};

	// The species a plant turns into when it mutates, mostly one rarity up. Weeds become common
	// flowers; the pumpkin and the saplings stay as they are.
	private int[] mutateTo = new int[] {
		4, 6, 10, 11, 14, 7, 13, 12, 7, 6, 14, 13, 16, 15, 18, 17,
		17, 18, 18, 22, 22, 22, 12, 0, 1, 25, 26, 27, 5, 29, 30, 31,
		32
	};

	// Wild plants that come up with the weeds.
	private int[] weedTypes = new int[] {23, 24, 19, 20, 21};

	void Update () {
		if (!pbs.ready) {
			return;
		}
		if (Time.time < nextUpdate) {
			return;
		}
		nextUpdate = Time.time + 1.0f;
		updatePlants(pbs.systemTime);
	}

	/// <summary>
	/// Puts a plant in the ground at grid (x, z). type 1 is a seed just sown, type 2 a plant put in
	/// by hand or restored from the save; both sit on a bump of earth, the wild ones (type 0) do
	/// not. grown makes it fully grown at once. Returns its slot, or -1 when the town is full.
	/// </summary>
	public int createPlant(int type, int id, int x, int z, long planted, bool grown, long watered, int fertilized) {
		int i = getFreePlantSlot();
		if (i < 0) {
			return -1;
		}

		GameObject prefab = plantPrefab;
		if (id >= WEEDS) {
			prefab = weedPrefab;
		}
		Vector3 pos = new Vector3(x*2, 0.2f, z*2);
		plantObject[i] = Object.Instantiate(prefab, pos, Quaternion.identity) as GameObject;
		plantObject[i].name = "Plant " + getPlantName(id);

		plantID[i] = id;
		plantX[i] = x;
		plantZ[i] = z;
		plantedTime[i] = planted;
		// A seed just sown has had no water: its watered time is before its planting.
		plantWateredTime[i] = (type == 1) ? planted - 1 : watered;
		plantFertilized[i] = fertilized;
		plantGrowthComplete[i] = false;

		if (type != 0 && id < WEEDS) {
			earthBump[i] = Object.Instantiate(earthBumpPrefab, new Vector3(x*2, 0.05f, z*2), Quaternion.identity) as GameObject;
		}

		if (grown) {
			setGrowthComplete(i);
		} else {
			updateGrowth(i, pbs.systemTime);
		}
		return i;
	}

	int getFreePlantSlot() {
		for (int i = 0; i < totalPlants; i++) {
			if (plantObject[i] == null) {
				removeEarthBump(i);
				return i;
			}
		}
		if (totalPlants >= MAXPLANTS) {
			return -1;
		}
		totalPlants++;
		return totalPlants-1;
	}

	public void removeEarthBump(int i) {
		if (earthBump[i] != null) {
			Object.Destroy(earthBump[i]);
			earthBump[i] = null;
		}
	}

	/// <summary>
	/// Brings the plants up to the given time. After the daily reset has set fiveOClockReset, a
	/// growing flower that had no water in the day before time loses that day of growth.
	/// </summary>
	public void updatePlants(long time) {
		bool daily = fiveOClockReset;
		fiveOClockReset = false;
		bool gardenWeeds = false;

		for (int i = 0; i < totalPlants; i++) {
			if (plantObject[i] == null) {
				removeEarthBump(i);
				continue;
			}
			Vector3 pos = plantObject[i].transform.position;
			if (plantID[i] >= WEEDS && isInBotanicalGarden(pos)) {
				gardenWeeds = true;
			}
			if (plantGrowthComplete[i]) {
				continue;
			}
			if (plantID[i] < WEEDS && pbs.autoBotanicalGarden && isInBotanicalGarden(pos) && plantWateredTime[i] < time) {
				plantWateredTime[i] = time;
			}
			if (daily && plantID[i] < WEEDS) {
				if (plantWateredTime[i] < time - DAY) {
					plantedTime[i] += DAY;
					if (plantedTime[i] > time) {
						plantedTime[i] = time;
					}
				}
			}
			updateGrowth(i, time);
		}
		weedsInBotanicalGarden = gardenWeeds;
	}

	long getGrowTime(int i) {
		if ((plantFertilized[i] & 1) != 0) {
			return GROWTIME / 2;
		}
		return GROWTIME;
	}

	// A plant is grown once its growing time has passed and it has had water since it was put in
	// the ground (in the same second or later).
	void updateGrowth(int i, long time) {
		long need = getGrowTime(i);
		long age = time - plantedTime[i];
		if (age >= need && plantWateredTime[i] >= plantedTime[i]) {
			setGrowthComplete(i);
			return;
		}
		// A sprout starts at 30% of full size and waits at 90% for water.
		float s = 0.3f + 0.7f * Mathf.Clamp01((float)age / (float)need);
		s = Mathf.Min(s, 0.9f);
		plantObject[i].transform.localScale = new Vector3(s, s, s);
	}

	/// <summary>
	/// Makes plant i fully grown; its planted time moves back so that it stays grown after a
	/// save and load.
	/// </summary>
	public void setGrowthComplete(int i) {
		plantGrowthComplete[i] = true;
		long need = getGrowTime(i);
		if (pbs.systemTime - plantedTime[i] < need) {
			plantedTime[i] = pbs.systemTime - need;
		}
		if (plantWateredTime[i] <= plantedTime[i]) {
			plantedTime[i] = plantWateredTime[i] - 1;
		}
		if (plantObject[i] != null) {
			plantObject[i].transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Pollinates grown plant i with the nearest other grown flower within 3 cells and sows the
	/// seedling in a free cell next to it. Two different species give the partner's species or,
	/// half the time, a new one.
	/// </summary>
	public void setPollenated(int i) {
		int partner = -1;
		float best = 6.1f;
		Vector3 pos = plantObject[i].transform.position;
		for (int j = 0; j < totalPlants; j++) {
			if (j == i || plantObject[j] == null || !plantGrowthComplete[j] || !isFlower(plantID[j])) {
				continue;
			}
			float d = flatDistance(plantObject[j].transform.position, pos);
			if (d < best) {
				best = d;
				partner = j;
			}
		}

		int child = plantID[i];
		if (partner >= 0 && plantID[partner] != child) {
			if (Random.value < 0.5f) {
				child = mutateTo[child];
				if (child != plantID[i]) {
					addSpeciesBred(child);
				}
			} else if (Random.value < 0.5f) {
				child = plantID[partner];
			}
		}

		for (int dx = -1; dx <= 1; dx++) {
			for (int dz = -1; dz <= 1; dz++) {
				int x = plantX[i] + dx;
				int z = plantZ[i] + dz;
				if ((dx == 0 && dz == 0) || plantAtGrid(x, z)) {
					continue;
				}
				if (pbs.farmingControl.vegExistsAt(new Vector3(x*2, 0, z*2))) {
					continue;
				}
				if (!pbs.pfc.isTargetWalkableTo(x*2, z*2)) {
					continue;
				}
				createPlant(1, child, x, z, pbs.systemTime, false, pbs.systemTime, 0);
				return;
			}
		}
	}

	/// <summary>
	/// The mutation spray: plant i becomes the next species up.
	/// </summary>
	public void mutatePlant(int i) {
		int old = plantID[i];
		plantID[i] = mutateTo[old];
		if (plantID[i] != old) {
			plantObject[i].name = "Plant " + getPlantName(plantID[i]);
			addSpeciesBred(plantID[i]);
		}
	}

	// Flower species the player has bred are kept as bits under "PlantsBred"; their number is
	// the player's plant species bred total.
	void addSpeciesBred(int id) {
		if (id >= WEEDS) {
			return;
		}
		int bred = PreviewLabs.PlayerPrefs.GetInt("PlantsBred") | (1 << id);
		PreviewLabs.PlayerPrefs.SetInt("PlantsBred", bred);
		int n = 0;
		for (int b = 0; b < WEEDS; b++) {
			if ((bred & (1 << b)) != 0) {
				n++;
			}
		}
		pbs.playerOPC.setMiscData(ObjectPathController.TOTALPLANTSPECIESBRED, n);
	}

	bool plantAtGrid(int x, int z) {
		for (int i = 0; i < totalPlants; i++) {
			if (plantObject[i] != null && plantX[i] == x && plantZ[i] == z) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The fertiliser bomb: fertilises and waters every flower of the botanical garden (returns 0)
	/// or of the housing plot it lands on (returns house number + 1). -1 when it hits neither.
	/// </summary>
	public int testFertilizerBomb(Vector3 pos) {
		int area = -1;
		if (isInBotanicalGarden(pos)) {
			area = 0;
		} else {
			for (int h = 0; h < pbs.tfc.houses.Length; h++) {
				if (pbs.tfc.houses[h] != null && flatDistance(pbs.tfc.houses[h].transform.position, pos) < HOUSINGPLOTSIZE) {
					area = h+1;
					break;
				}
			}
		}
		if (area == -1) {
			return -1;
		}

		for (int i = 0; i < totalPlants; i++) {
			if (plantObject[i] == null || plantID[i] >= WEEDS) {
				continue;
			}
			Vector3 p = plantObject[i].transform.position;
			bool inArea;
			if (area == 0) {
				inArea = isInBotanicalGarden(p);
			} else {
				inArea = flatDistance(pbs.tfc.houses[area-1].transform.position, p) < HOUSINGPLOTSIZE;
			}
			if (inArea) {
				plantFertilized[i] |= 1;
				plantWateredTime[i] = pbs.systemTime;
			}
		}
		return area;
	}

	/// <summary>
	/// Share of the flowers that stand where the sprinklers reach (housing plots and the
	/// botanical garden), 0 to 1.
	/// </summary>
	public float getIrrigationRatio() {
		int flowers = 0;
		int irrigated = 0;
		for (int i = 0; i < totalPlants; i++) {
			if (plantObject[i] == null || plantID[i] >= WEEDS) {
				continue;
			}
			flowers++;
			Vector3 p = plantObject[i].transform.position;
			if (isObjectInHousingPlot(p) || isInBotanicalGarden(p)) {
				irrigated++;
			}
		}
		if (flowers == 0) {
			return 0;
		}
		return (float)irrigated / (float)flowers;
	}

	public int getTotalPlants() {
		int n = 0;
		for (int i = 0; i < totalPlants; i++) {
			if (plantObject[i] != null) {
				n++;
			}
		}
		return n;
	}

	// True when no more plants fit in town.
	public bool getMaxPlants() {
		return getTotalPlants() >= MAXPLANTS;
	}

	public string getPlantName(int id) {
		if (id < 0 || id >= plantNames.Length) {
			return string.Empty;
		}
		return plantNames[id];
	}

	public int getPlantRarity(int id) {
		if (id < 0 || id >= plantRarity.Length) {
			return 0;
		}
		return plantRarity[id];
	}

	// Flowers are the plants that come from seed and go into the inventory.
	bool isFlower(int id) {
		if (id >= WEEDS) {
			return false;
		}
		return id != (int)plantType.RIPECARROT && id != (int)plantType.RIPEBEETROOT && id != (int)plantType.RIPEBASIL;
	}

	int getRandomFlowerOfRarity(int rarity) {
		int count = 0;
		for (int id = 0; id < WEEDS; id++) {
			if (isFlower(id) && plantRarity[id] == rarity) {
				count++;
			}
		}
		int pick = (int)(Random.value * count);
		if (pick >= count) {
			pick = count-1;
		}
		for (int id = 0; id < WEEDS; id++) {
			if (isFlower(id) && plantRarity[id] == rarity) {
				if (pick == 0) {
					return id;
				}
				pick--;
			}
		}
		return 0;
	}

	public int getRandomCommonSeed() {
		return getRandomFlowerOfRarity(0);
	}

	// A random flower (as a seed id): 60% common, 25% uncommon, 11% rare, 4% very rare.
	public int getRandomPlant() {
		float r = Random.value;
		int rarity = 3;
		if (r < 0.6f) {
			rarity = 0;
		} else if (r < 0.85f) {
			rarity = 1;
		} else if (r < 0.96f) {
			rarity = 2;
		}
		return getRandomFlowerOfRarity(rarity);
	}

	/// <summary>
	/// Grows count wild plants, fully grown, in open spots within radius of (x, z). With weeds set,
	/// three in four are weeds or wild crops and the rest flowers of any rarity; otherwise they are
	/// common flowers.
	/// </summary>
	public void initRandomPlants(float radius, float x, float z, int count, bool weeds) {
		for (int n = 0; n < count; n++) {
			Vector3 pos = pbs.findRandomOpenAreaPosition(new Vector3(x, 0, z), radius);
			if (pos == Vector3.zero) {
				continue;
			}
			int id;
			if (weeds) {
				if (Random.value < 0.75f) {
					id = weedTypes[(int)(Random.value * weedTypes.Length) % weedTypes.Length];
				} else {
					id = getRandomPlant();
				}
			} else {
				id = getRandomCommonSeed();
			}
			createPlant(0, id, (int)(pos.x/2), (int)(pos.z/2), pbs.systemTime, true, pbs.systemTime, 0);
		}
	}

	/// <summary>
	/// The daily event's plants: count grown plants of the given kind in open spots within radius
	/// of (x, z).
	/// </summary>
	public void initRandomEventPlant(float radius, float x, float z, int count, HUDControl.UIPlantID type) {
		for (int n = 0; n < count; n++) {
			Vector3 pos = pbs.findRandomOpenAreaPosition(new Vector3(x, 0, z), radius);
			if (pos == Vector3.zero) {
				continue;
			}
			createPlant(0, (int)type, (int)(pos.x/2), (int)(pos.z/2), pbs.systemTime, true, pbs.systemTime, 0);
		}
	}

	/// <summary>
	/// The head of a random grown flower within range of near, where a bee or beetle can land;
	/// near itself when there is none.
	/// </summary>
	public Vector3 pickRandomPlantLandingPoint(Vector3 near, float range) {
		int found = 0;
		for (int i = 0; i < totalPlants; i++) {
			if (isLandingPlant(i, near, range)) {
				found++;
			}
		}
		if (found == 0) {
			return near;
		}
		int pick = (int)(Random.value * found);
		for (int i = 0; i < totalPlants; i++) {
			if (!isLandingPlant(i, near, range)) {
				continue;
			}
			if (pick <= 0) {
				Vector3 p = plantObject[i].transform.position;
				p.y = 1.2f;
				return p;
			}
			pick--;
		}
		return near;
	}

	bool isLandingPlant(int i, Vector3 near, float range) {
		if (plantObject[i] == null || !plantGrowthComplete[i] || plantID[i] >= WEEDS) {
			return false;
		}
		return flatDistance(plantObject[i].transform.position, near) <= range;
	}

	// Where the nearest weed to the player is; far away (9999, 0, 9999) when there are none.
	public Vector3 getClosestWeedToPlayer() {
		Vector3 best = new Vector3(9999, 0, 9999);
		float bestDist = float.MaxValue;
		Vector3 playerPos = pbs.player.transform.position;
		for (int i = 0; i < totalPlants; i++) {
			if (plantObject[i] == null || plantID[i] < WEEDS) {
				continue;
			}
			float d = Vector3.Distance(plantObject[i].transform.position, playerPos);
			if (d < bestDist) {
				bestDist = d;
				best = plantObject[i].transform.position;
			}
		}
		return best;
	}

	public bool isObjectInBotanicalGarden(GameObject o) {
		return isInBotanicalGarden(o.transform.position);
	}

	bool isInBotanicalGarden(Vector3 pos) {
		return flatDistance(pbs.generatedTown.botGardenPos, pos) < BOTANICALGARDENSIZE;
	}

	public bool isObjectInHousingPlot(Vector3 pos) {
		for (int h = 0; h < pbs.tfc.houses.Length; h++) {
			if (pbs.tfc.houses[h] != null && flatDistance(pbs.tfc.houses[h].transform.position, pos) < HOUSINGPLOTSIZE) {
				return true;
			}
		}
		return false;
	}

	// Shows or hides every plant with its bump of earth (hidden while inside a building).
	public void enablePlants(bool on) {
		for (int i = 0; i < totalPlants; i++) {
			if (plantObject[i] != null) {
				plantObject[i].SetActive(on);
			}
			if (earthBump[i] != null) {
				earthBump[i].SetActive(on);
			}
		}
	}

	float flatDistance(Vector3 a, Vector3 b) {
		a.y = 0;
		b.y = 0;
		return Vector3.Distance(a, b);
	}
}

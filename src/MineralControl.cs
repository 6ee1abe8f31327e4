using UnityEngine;
using System.Globalization;

/// <summary>
/// Minerals lying about town and in the cave. Most sit inside a rock: three pickaxe hits break
/// the rock, and then the mineral can be picked up. New rocks turn up in town at the daily reset
/// and the cave is filled up again; the cave's minerals are shown only while the player is in
/// it. Saved under "Minerals".
/// </summary>
public class MineralControl : MonoBehaviour {

	public const int MAXMINERALS = 128;
	private const int HITSTOBREAK = 3;
	private const int MAXTOWNROCKS = 24;
	private const int CAVEMINERALS = 8;
	private const float CAVESIZE = 8.0f;

	public PlayerBehaviourScript pbs;
	public GameObject mineralPrefab;
	public GameObject rockPrefab;
	public Texture[] mineralUIIcons;

	public int totalMinerals = 0;
	public GameObject[] mineralObjects = new GameObject[MAXMINERALS];
	private GameObject[] mineralRocks = new GameObject[MAXMINERALS];
	private int[] mineralID = new int[MAXMINERALS];
	private int[] mineralHits = new int[MAXMINERALS];
	private bool[] mineralInCave = new bool[MAXMINERALS];

	private string[] mineralNames = new string[] {
		"Quartz", "Flint", "Granite", "Obsidian", "Amethyst", "Jade", "Topaz", "Garnet",
		"Turquoise", "Opal", "Sapphire", "Ruby", "Emerald", "Diamond", "Moonstone", "Gold Nugget"
	};
	// 0 common, 1 uncommon, 2 rare, 3 very rare.
	private int[] mineralRarity = new int[] {0, 0, 0, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 3, 3, 3};

	int createMineral(int id, Vector3 pos, bool inRock, bool inCave) {
		int i = -1;
		for (int n = 0; n < totalMinerals; n++) {
			if (mineralObjects[n] == null) {
				i = n;
				break;
			}
		}
		if (i < 0) {
			if (totalMinerals >= MAXMINERALS) {
				return -1;
			}
			i = totalMinerals;
			totalMinerals++;
		}
		if (mineralRocks[i] != null) {
			Object.Destroy(mineralRocks[i]);
			mineralRocks[i] = null;
		}

		mineralObjects[i] = Object.Instantiate(mineralPrefab, pos, Quaternion.identity) as GameObject;
		mineralObjects[i].name = "Mineral " + mineralNames[id];
		if (inRock) {
			mineralRocks[i] = Object.Instantiate(rockPrefab, pos, Quaternion.identity) as GameObject;
			mineralRocks[i].name = "Rock";
		}
		mineralID[i] = id;
		mineralHits[i] = 0;
		mineralInCave[i] = inCave;
		return i;
	}

	/// <summary>
	/// Puts mineral id at pos, or when pos is Vector3.zero at a random open spot (on this side of
	/// the broken bridge when testBridge is set), loose or inside a rock. Returns the slot or -1.
	/// </summary>
	public int spawnRandomMineral(int id, Vector3 pos, bool inRock, bool testBridge) {
		if (pos == Vector3.zero) {
			pos = pbs.findRandomOpenAreaPosition(testBridge);
			if (pos == Vector3.zero) {
				return -1;
			}
		}
		return createMineral(id, pos, inRock, false);
	}

	// A rock holding mineral id, at pos or at a random reachable spot when pos is Vector3.zero.
	public int spawnMineralInRock(int id, Vector3 pos) {
		return spawnRandomMineral(id, pos, true, true);
	}

	// The daily reset's new rocks, as long as there are fewer than 24 in town.
	public void spawnRandomMinerals(int count) {
		int rocks = 0;
		for (int i = 0; i < totalMinerals; i++) {
			if (mineralObjects[i] != null && mineralRocks[i] != null && !mineralInCave[i]) {
				rocks++;
			}
		}
		for (int n = 0; n < count && rocks < MAXTOWNROCKS; n++) {
			if (spawnRandomMineral(getRandomMineral(), Vector3.zero, true, false) >= 0) {
				rocks++;
			}
		}
	}

	/// <summary>
	/// Fills the cave up to eight minerals in rocks, none of them common; show says whether the new
	/// ones are shown now.
	/// </summary>
	public void spawnRandomCaveMinerals(bool show) {
		int inCave = 0;
		for (int i = 0; i < totalMinerals; i++) {
			if (mineralObjects[i] != null && mineralInCave[i]) {
				inCave++;
			}
		}
		// The interior stands at the way in; the floor is the area updateRoomPaths opens 15 units on.
		Vector3 centre = pbs.interiors[(int)PlayerBehaviourScript.ROOMIDS.CAVE].transform.position + new Vector3(0, 0, 15.0f);
		for (int n = inCave; n < CAVEMINERALS; n++) {
			int id = getRandomMineral();
			while (mineralRarity[id] == 0) {
				id = getRandomMineral();
			}
			Vector3 pos = centre + new Vector3(-CAVESIZE + Random.value * CAVESIZE * 2, 0.5f, -CAVESIZE + Random.value * CAVESIZE * 2);
			int i = createMineral(id, pos, true, true);
			if (i >= 0) {
				showMineral(i, show);
			}
		}
	}

	void showMineral(int i, bool show) {
		mineralObjects[i].SetActive(show);
		if (mineralRocks[i] != null) {
			mineralRocks[i].SetActive(show);
		}
	}

	public void turnOnCaveMinerals() {
		for (int i = 0; i < totalMinerals; i++) {
			if (mineralObjects[i] != null && mineralInCave[i]) {
				showMineral(i, true);
			}
		}
	}

	public void turnOffCaveMinerals() {
		for (int i = 0; i < totalMinerals; i++) {
			if (mineralObjects[i] != null && mineralInCave[i]) {
				showMineral(i, false);
			}
		}
	}

	// A random mineral: 55% common, 28% uncommon, 13% rare, 4% very rare.
	public int getRandomMineral() {
		float r = Random.value;
		int rarity = 3;
		if (r < 0.55f) {
			rarity = 0;
		} else if (r < 0.83f) {
			rarity = 1;
		} else if (r < 0.96f) {
			rarity = 2;
		}
		int count = 0;
		for (int id = 0; id < mineralRarity.Length; id++) {
			if (mineralRarity[id] == rarity) {
				count++;
			}
		}
		int pick = (int)(Random.value * count) % count;
		for (int id = 0; id < mineralRarity.Length; id++) {
			if (mineralRarity[id] == rarity) {
				if (pick == 0) {
					return id;
				}
				pick--;
			}
		}
		return 0;
	}

	public int getMineralID(int n) {
		return mineralID[n];
	}

	// A mineral can be picked up once its rock is broken.
	public bool isMineralCollectable(int n) {
		return mineralObjects[n] != null && mineralRocks[n] == null;
	}

	/// <summary>
	/// A pickaxe blade at bladePos: hits the shown rock within 3 units and returns its position,
	/// or Vector3.zero when no rock was hit. The third hit breaks it.
	/// </summary>
	public Vector3 testAxeHitMineral(Vector3 bladePos) {
		for (int i = 0; i < totalMinerals; i++) {
			if (mineralObjects[i] == null || mineralRocks[i] == null || !mineralRocks[i].activeSelf) {
				continue;
			}
			Vector3 pos = mineralRocks[i].transform.position;
			Vector3 d = pos - bladePos;
			d.y = 0;
			if (d.magnitude >= 3.0f) {
				continue;
			}
			mineralHits[i]++;
			if (mineralHits[i] >= HITSTOBREAK) {
				Object.Destroy(mineralRocks[i]);
				mineralRocks[i] = null;
				pbs.sfx.playSoundFX(SoundFXController.fx.SFX_BREAK_ROCK);
				pbs.playerOPC.setMiscData(ObjectPathController.TOTALMINERALSFOUND, -1);
			}
			return pos;
		}
		return Vector3.zero;
	}

	// Where the nearest shown mineral or rock to the player is; far away (9999, 0, 9999) when
	// there is none.
	public Vector3 getNearestMineral() {
		Vector3 best = new Vector3(9999, 0, 9999);
		float bestDist = float.MaxValue;
		Vector3 playerPos = pbs.player.transform.position;
		for (int i = 0; i < totalMinerals; i++) {
			if (mineralObjects[i] == null || !mineralObjects[i].activeSelf) {
				continue;
			}
			float d = Vector3.Distance(mineralObjects[i].transform.position, playerPos);
			if (d < bestDist) {
				bestDist = d;
				best = mineralObjects[i].transform.position;
			}
		}
		return best;
	}

	public void removeMineral(int n) {
		if (mineralObjects[n] != null) {
			Object.Destroy(mineralObjects[n]);
			mineralObjects[n] = null;
		}
		if (mineralRocks[n] != null) {
			Object.Destroy(mineralRocks[n]);
			mineralRocks[n] = null;
		}
	}

	// One record per mineral: id,x,y,z,hits,in rock,in cave; records end with ';'.
	public void saveMinerals() {
		System.Text.StringBuilder sb = new System.Text.StringBuilder("#;");
		for (int i = 0; i < totalMinerals; i++) {
			if (mineralObjects[i] == null) {
				continue;
			}
			Vector3 p = mineralObjects[i].transform.position;
			sb.Append(mineralID[i]).Append(',');
			sb.Append(p.x.ToString("R", CultureInfo.InvariantCulture)).Append(',');
			sb.Append(p.y.ToString("R", CultureInfo.InvariantCulture)).Append(',');
			sb.Append(p.z.ToString("R", CultureInfo.InvariantCulture)).Append(',');
			sb.Append(mineralHits[i]).Append(',');
			sb.Append(mineralRocks[i] != null ? 1 : 0).Append(',');
			sb.Append(mineralInCave[i] ? 1 : 0).Append(';');
		}
		PreviewLabs.PlayerPrefs.SetString("Minerals", sb.ToString());
	}

	public void restoreMinerals() {
		for (int i = 0; i < totalMinerals; i++) {
			removeMineral(i);
		}
		totalMinerals = 0;

		string str = PreviewLabs.PlayerPrefs.GetString("Minerals");
		if (string.IsNullOrEmpty(str)) {
			return;
		}
		string[] records = str.Split(';');
		for (int r = 0; r < records.Length; r++) {
			string[] f = records[r].Split(',');
			if (f.Length < 7) {
				continue;
			}
			Vector3 pos = new Vector3(float.Parse(f[1], CultureInfo.InvariantCulture),
				float.Parse(f[2], CultureInfo.InvariantCulture), float.Parse(f[3], CultureInfo.InvariantCulture));
			bool inCave = (f[6] == "1");
			int i = createMineral(int.Parse(f[0]), pos, f[5] == "1", inCave);
			if (i < 0) {
				continue;
			}
			mineralHits[i] = int.Parse(f[4]);
			if (inCave) {
				showMineral(i, pbs.isInside && pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.CAVE);
			}
		}
	}
}

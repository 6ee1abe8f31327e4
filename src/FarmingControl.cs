using UnityEngine;

/// <summary>
/// The town's food crops: vegetables sown from seed packs and fruit fallen from the fruit trees.
/// A vegetable ripens at the first five o'clock reset at least 12 hours after it was sown;
/// fallen fruit lies ripe at once. Crops sit on the 2-unit grid like the plants, and are saved
/// under "Farming".
/// </summary>
public class FarmingControl : MonoBehaviour {

	public const int MAXVEG = 1024;
	private const long RIPENTIME = 43200L;			// 12 hours

	public PlayerBehaviourScript pbs;
	public GameObject vegPrefab;
	public GameObject earthBumpPrefab;
	public Texture[] uiVegTextures;
	public Texture[] uiVegSeedPackTextures;

	// Ids 0 to 2 grow from the seed packs of the same number, 3 to 5 fall from the fruit trees.
	private string[] fruitAndVegNames = new string[] {"Carrot", "Potato", "Tomato", "Apple", "Pear", "Cherry", "Pumpkin"};
	private string[] fruitAndVegNamesUI = new string[] {"Carrots", "Potatoes", "Tomatoes", "Apples", "Pears", "Cherries", "Pumpkins"};
	public string[] seedPackNames = new string[] {"Carrot Seeds", "Potato Seeds", "Tomato Seeds"};

	public int totalVeg = 0;
	public int[] vegID = new int[MAXVEG];
	public GameObject[] vegObjects = new GameObject[MAXVEG];
	public bool[] vegGrowthComplete = new bool[MAXVEG];
	private int[] vegX = new int[MAXVEG];
	private int[] vegZ = new int[MAXVEG];
	private long[] vegTime = new long[MAXVEG];
	private bool[] vegFallen = new bool[MAXVEG];
	private GameObject[] earthBump = new GameObject[MAXVEG];

	/// <summary>
	/// Sows vegetable id at grid (x, z) at the given time; fallen is fruit dropped by a tree, which
	/// is ripe at once and has no bump of earth. Returns the slot, or -1 when the fields are full.
	/// </summary>
	public int createVeg(int id, int x, int z, long time, bool fallen) {
		int i = -1;
		for (int n = 0; n < totalVeg; n++) {
			if (vegObjects[n] == null) {
				i = n;
				break;
			}
		}
		if (i < 0) {
			if (totalVeg >= MAXVEG) {
				return -1;
			}
			i = totalVeg;
			totalVeg++;
		}
		removeEarthBump(i);

		vegObjects[i] = Object.Instantiate(vegPrefab, new Vector3(x*2, 0.2f, z*2), Quaternion.identity) as GameObject;
		vegObjects[i].name = "Veg " + getFruitAndVegName(id);
		vegID[i] = id;
		vegX[i] = x;
		vegZ[i] = z;
		vegTime[i] = time;
		vegFallen[i] = fallen;
		vegGrowthComplete[i] = fallen;
		if (!fallen) {
			earthBump[i] = Object.Instantiate(earthBumpPrefab, new Vector3(x*2, 0.05f, z*2), Quaternion.identity) as GameObject;
		}
		setVegScale(i);
		return i;
	}

	void setVegScale(int i) {
		float s = 0.5f;
		if (vegGrowthComplete[i]) {
			s = 1.0f;
		}
		vegObjects[i].transform.localScale = new Vector3(s, s, s);
	}

	public void removeVeg(int i) {
		if (vegObjects[i] != null) {
			Object.Destroy(vegObjects[i]);
			vegObjects[i] = null;
		}
		removeEarthBump(i);
	}

	public void removeEarthBump(int i) {
		if (earthBump[i] != null) {
			Object.Destroy(earthBump[i]);
			earthBump[i] = null;
		}
	}

	// Is there a crop on the grid cell at this world position?
	public bool vegExistsAt(Vector3 pos) {
		for (int i = 0; i < totalVeg; i++) {
			if (vegObjects[i] == null) {
				continue;
			}
			if (Mathf.Abs(vegX[i]*2 - pos.x) < 1.0f && Mathf.Abs(vegZ[i]*2 - pos.z) < 1.0f) {
				return true;
			}
		}
		return false;
	}

	// The daily reset: crops sown at least 12 hours ago are ripe.
	public void fiveOClockReset() {
		for (int i = 0; i < totalVeg; i++) {
			if (vegObjects[i] == null) {
				removeEarthBump(i);
				continue;
			}
			if (!vegGrowthComplete[i] && pbs.systemTime - vegTime[i] >= RIPENTIME) {
				vegGrowthComplete[i] = true;
				setVegScale(i);
			}
		}
	}

	public string getFruitAndVegName(int i) {
		if (i < 0 || i >= fruitAndVegNames.Length) {
			return string.Empty;
		}
		return fruitAndVegNames[i];
	}

	public string getFruitAndVegNameUI(int i) {
		if (i < 0 || i >= fruitAndVegNamesUI.Length) {
			return string.Empty;
		}
		return fruitAndVegNamesUI[i];
	}

	// Every crop in the ground, ripe or not.
	public int getTotalVeg() {
		int n = 0;
		for (int i = 0; i < totalVeg; i++) {
			if (vegObjects[i] != null) {
				n++;
			}
		}
		return n;
	}

	// Ripe food in town, fallen fruit included.
	public int getTotalAvailableVeg() {
		int n = 0;
		for (int i = 0; i < totalVeg; i++) {
			if (vegObjects[i] != null && vegGrowthComplete[i]) {
				n++;
			}
		}
		return n;
	}

	public int getTotalAvailableVegNoFallenFruit() {
		int n = 0;
		for (int i = 0; i < totalVeg; i++) {
			if (vegObjects[i] != null && vegGrowthComplete[i] && !vegFallen[i]) {
				n++;
			}
		}
		return n;
	}

	public int getTotalFallenFruit() {
		int n = 0;
		for (int i = 0; i < totalVeg; i++) {
			if (vegObjects[i] != null && vegFallen[i]) {
				n++;
			}
		}
		return n;
	}

	// Crops of one kind in the ground, ripe or not.
	public int getTotalAvailableVegType(int type) {
		int n = 0;
		for (int i = 0; i < totalVeg; i++) {
			if (vegObjects[i] != null && vegID[i] == type) {
				n++;
			}
		}
		return n;
	}

	public int getTotalHarvestableVegType(int type) {
		int n = 0;
		for (int i = 0; i < totalVeg; i++) {
			if (vegObjects[i] != null && vegID[i] == type && vegGrowthComplete[i]) {
				n++;
			}
		}
		return n;
	}

	// A random ripe crop for a hungry townsperson, -1 when there is none.
	public int getRandomVeg() {
		int found = getTotalAvailableVeg();
		if (found == 0) {
			return -1;
		}
		int pick = (int)(Random.value * found);
		for (int i = 0; i < totalVeg; i++) {
			if (vegObjects[i] != null && vegGrowthComplete[i]) {
				if (pick <= 0) {
					return i;
				}
				pick--;
			}
		}
		return -1;
	}

	// The nearest ripe crop within maxDist of pos, -1 when there is none.
	public int getNearestHarvestableVeg(Vector3 pos, float maxDist) {
		int best = -1;
		float bestDist = maxDist;
		for (int i = 0; i < totalVeg; i++) {
			if (vegObjects[i] == null || !vegGrowthComplete[i]) {
				continue;
			}
			float d = Vector3.Distance(vegObjects[i].transform.position, pos);
			if (d < bestDist) {
				bestDist = d;
				best = i;
			}
		}
		return best;
	}

	// One record per crop: id,x,z,time,ripe,fallen; records end with ';'.
	public void saveFarming() {
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for (int i = 0; i < totalVeg; i++) {
			if (vegObjects[i] == null) {
				continue;
			}
			sb.Append(vegID[i]).Append(',').Append(vegX[i]).Append(',').Append(vegZ[i]).Append(',');
			sb.Append(vegTime[i]).Append(',').Append(vegGrowthComplete[i] ? 1 : 0).Append(',');
			sb.Append(vegFallen[i] ? 1 : 0).Append(';');
		}
		PreviewLabs.PlayerPrefs.SetString("Farming", sb.ToString());
	}

	public void loadFarming() {
		for (int i = 0; i < totalVeg; i++) {
			removeVeg(i);
		}
		totalVeg = 0;

		string str = PreviewLabs.PlayerPrefs.GetString("Farming");
		if (string.IsNullOrEmpty(str)) {
			return;
		}
		string[] records = str.Split(';');
		for (int r = 0; r < records.Length; r++) {
			string[] f = records[r].Split(',');
			if (f.Length < 6) {
				continue;
			}
			int i = createVeg(int.Parse(f[0]), int.Parse(f[1]), int.Parse(f[2]), long.Parse(f[3]), f[5] == "1");
			if (i >= 0) {
				vegGrowthComplete[i] = (f[4] == "1");
				setVegScale(i);
			}
		}
	}
}

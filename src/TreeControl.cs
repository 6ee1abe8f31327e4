using UnityEngine;

/// <summary>
/// The town's trees: saplings planted by the player grow into trees in three days. Three axe
/// hits fell a grown tree; a grown fruit tree (types 3 to 5) is not felled but shakes down a
/// fruit per hit, up to three a day, and drops fruit by itself at the daily reset. Fruit lies
/// on the ground as fallen fruit of FarmingControl (fruit id = tree type). The trees are saved
/// under "Trees" and come back on the first updateTrees or daily reset; a new town gets its woods
/// there.
/// </summary>
public class TreeControl : MonoBehaviour {

	public const int MAXTREES = 256;
	private const long TREEGROWTIME = 259200L;		// 3 days
	private const int HITSTOFELL = 3;
	private const int MAXFRUIT = 3;
	private const int NEWTOWNTREES = 40;

	public PlayerBehaviourScript pbs;
	public GameObject treePrefab;
	public GameObject fruitTreePrefab;

	public int totalTrees = 0;
	public GameObject[] trees = new GameObject[MAXTREES];
	public int[] fellTree = new int[MAXTREES];			// axe hits; 3 and more while falling
	public int[] treeFallen = new int[MAXTREES];		// fruit shaken down from it today
	private int[] treeType = new int[MAXTREES];
	private int[] treeX = new int[MAXTREES];
	private int[] treeZ = new int[MAXTREES];
	private long[] treePlantedTime = new long[MAXTREES];
	private float[] treeFallAngle = new float[MAXTREES];
	private bool treesLoaded = false;

	// The eight grid cells around a tree, where its fruit falls.
	private int[] aroundX = new int[] {-1, -1, -1, 0, 0, 1, 1, 1};
	private int[] aroundZ = new int[] {-1, 0, 1, -1, 1, -1, 0, 1};

	/// <summary>
	/// Plants a tree of the given type at pos; grown makes it a full tree at once. Returns its
	/// slot, or -1 when there is no room.
	/// </summary>
	public int initNewTree(int type, Vector3 pos, bool grown) {
		int i = -1;
		for (int n = 0; n < totalTrees; n++) {
			if (trees[n] == null) {
				i = n;
				break;
			}
		}
		if (i < 0) {
			if (totalTrees >= MAXTREES) {
				return -1;
			}
			i = totalTrees;
			totalTrees++;
		}

		GameObject prefab = treePrefab;
		if (isFruitTree(type)) {
			prefab = fruitTreePrefab;
		}
		treeX[i] = (int)pos.x;
		treeZ[i] = (int)pos.z;
		trees[i] = Object.Instantiate(prefab, new Vector3(treeX[i], 0, treeZ[i]), Quaternion.identity) as GameObject;
		trees[i].name = "Tree " + type;
		treeType[i] = type;
		treePlantedTime[i] = pbs.systemTime;
		if (grown) {
			treePlantedTime[i] = pbs.systemTime - TREEGROWTIME;
		}
		fellTree[i] = 0;
		treeFallen[i] = 0;
		treeFallAngle[i] = 0;
		setTreeScale(i);
		return i;
	}

	bool isFruitTree(int type) {
		return type >= 3;
	}

	bool isGrown(int i) {
		return pbs.systemTime - treePlantedTime[i] >= TREEGROWTIME;
	}

	// A sapling starts at a quarter of the size and reaches full size in three days.
	void setTreeScale(int i) {
		float s = 0.25f + 0.75f * (float)(pbs.systemTime - treePlantedTime[i]) / (float)TREEGROWTIME;
		s = Mathf.Clamp(s, 0.25f, 1.0f);
		trees[i].transform.localScale = new Vector3(s, s, s);
	}

	/// <summary>
	/// An axe blade at bladePos: hits the standing grown tree within 3 units and returns its
	/// position, or Vector3.zero when no tree was hit.
	/// </summary>
	public Vector3 testAxeHitTree(Vector3 bladePos) {
		for (int i = 0; i < totalTrees; i++) {
			if (trees[i] == null || fellTree[i] >= HITSTOFELL || !isGrown(i)) {
				continue;
			}
			Vector3 pos = trees[i].transform.position;
			Vector3 d = pos - bladePos;
			d.y = 0;
			if (d.magnitude >= 3.0f) {
				continue;
			}

			if (isFruitTree(treeType[i])) {
				if (treeFallen[i] < MAXFRUIT && dropFruit(i)) {
					treeFallen[i]++;
				}
			} else {
				fellTree[i]++;
				if (fellTree[i] >= HITSTOFELL) {
					treeFallAngle[i] = 0;
					pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALTREESFELLED]++;
					pbs.sfx.playSoundFX(SoundFXController.fx.SFX_TREE_FALL);
				}
			}
			return pos;
		}
		return Vector3.zero;
	}

	// Drops a fruit on a free cell next to tree i.
	bool dropFruit(int i) {
		int gx = treeX[i] / 2;
		int gz = treeZ[i] / 2;
		int start = (int)(Random.value * 8);
		for (int n = 0; n < 8; n++) {
			int k = (start + n) % 8;
			int dx = aroundX[k];
			int dz = aroundZ[k];
			Vector3 cell = new Vector3((gx+dx)*2, 0, (gz+dz)*2);
			if (pbs.farmingControl.vegExistsAt(cell) || pbs.testAnyPlantAt(cell)) {
				continue;
			}
			return pbs.farmingControl.createVeg(treeType[i], gx+dx, gz+dz, pbs.systemTime, true) >= 0;
		}
		return false;
	}

	int fruitLyingNear(int i) {
		int n = 0;
		Vector3 pos = trees[i].transform.position;
		FarmingControl fc = pbs.farmingControl;
		for (int v = 0; v < fc.totalVeg; v++) {
			if (fc.vegObjects[v] != null && fc.vegID[v] == treeType[i] && Vector3.Distance(fc.vegObjects[v].transform.position, pos) < 5.0f) {
				n++;
			}
		}
		return n;
	}

	/// <summary>
	/// Every frame: the first call restores the trees; felled trees topple over in about a
	/// second and are then gone, counting towards the trees chopped and the first home's lumber.
	/// </summary>
	public void updateTrees() {
		loadTrees();

		for (int i = 0; i < totalTrees; i++) {
			if (trees[i] == null || fellTree[i] < HITSTOFELL) {
				continue;
			}
			treeFallAngle[i] += (30.0f + treeFallAngle[i] * 2.0f) * Time.deltaTime;
			if (treeFallAngle[i] >= 90.0f) {
				Object.Destroy(trees[i]);
				trees[i] = null;
				pbs.playerOPC.setMiscData(ObjectPathController.TOTALTREESCHOPPED, -1);
				pbs.tutorialControl.addLumberForFirstHome();
				continue;
			}
			trees[i].transform.rotation = Quaternion.Euler(0, 0, -treeFallAngle[i]);
		}
	}

	/// <summary>
	/// The daily reset after days days: axe marks heal, saplings grow, and each grown fruit tree
	/// drops a fruit a day while fewer than three lie under it. At load it comes before the first
	/// updateTrees, so it restores the trees first.
	/// </summary>
	public void fiveOClockReset(int days) {
		loadTrees();
		for (int i = 0; i < totalTrees; i++) {
			if (trees[i] == null) {
				continue;
			}
			if (fellTree[i] < HITSTOFELL) {
				fellTree[i] = 0;
			}
			treeFallen[i] = 0;
			setTreeScale(i);
			if (!isFruitTree(treeType[i]) || !isGrown(i)) {
				continue;
			}
			for (int d = 0; d < days && d < MAXFRUIT; d++) {
				if (fruitLyingNear(i) >= MAXFRUIT || !dropFruit(i)) {
					break;
				}
			}
		}
	}

	public int getTotalExistingTrees() {
		int n = 0;
		for (int i = 0; i < totalTrees; i++) {
			if (trees[i] != null && fellTree[i] < HITSTOFELL) {
				n++;
			}
		}
		return n;
	}

	// One record per standing tree: type,x,z,planted time; records end with ';'.
	public void saveTrees() {
		if (!treesLoaded) {
			return;
		}
		System.Text.StringBuilder sb = new System.Text.StringBuilder("#;");
		for (int i = 0; i < totalTrees; i++) {
			if (trees[i] == null || fellTree[i] >= HITSTOFELL) {
				continue;
			}
			sb.Append(treeType[i]).Append(',').Append(treeX[i]).Append(',').Append(treeZ[i]).Append(',');
			sb.Append(treePlantedTime[i]).Append(';');
		}
		PreviewLabs.PlayerPrefs.SetString("Trees", sb.ToString());
	}

	void loadTrees() {
		if (treesLoaded) {
			return;
		}
		treesLoaded = true;
		string str = PreviewLabs.PlayerPrefs.GetString("Trees");
		if (string.IsNullOrEmpty(str)) {
			// A new town: woods of grown trees, one in five a fruit tree.
			for (int n = 0; n < NEWTOWNTREES; n++) {
				Vector3 pos = pbs.findRandomOpenAreaPosition(false);
				if (pos == Vector3.zero) {
					continue;
				}
				int type = (int)(Random.value * 3) % 3;
				if (Random.value < 0.2f) {
					type = 3 + (int)(Random.value * 3) % 3;
				}
				initNewTree(type, pos, true);
			}
			return;
		}

		string[] records = str.Split(';');
		for (int r = 0; r < records.Length; r++) {
			string[] f = records[r].Split(',');
			if (f.Length < 4) {
				continue;
			}
			int i = initNewTree(int.Parse(f[0]), new Vector3(int.Parse(f[1]), 0, int.Parse(f[2])), false);
			if (i >= 0) {
				treePlantedTime[i] = long.Parse(f[3]);
				setTreeScale(i);
			}
		}
	}
}

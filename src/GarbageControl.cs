using UnityEngine;
using System.Globalization;

/// <summary>
/// Litter dropped about town, and the mushrooms, toadstools and thistles of the daily events,
/// which are picked up the same way but are not garbage. The daily reset clears the event's
/// leftovers and brings the litter back up to a level that grows with the town. Saved under
/// "Garbage".
/// </summary>
public class GarbageControl : MonoBehaviour {

	public enum garbageType {
		PAPER			= 0,
		CAN				= 1,
		BOTTLE			= 2,
		CRISPPACKET		= 3,
		BANANASKIN		= 4,
		MUSHROOMS		= 5,
		TOADSTOOLS		= 6,
		THISTLES		= 7
	}

	public const int MAXGARBAGE = 256;
	private const int MAXLITTER = 20;

	public PlayerBehaviourScript pbs;
	public GameObject garbagePrefab;

	public int totalGarbage = 0;
	public GameObject[] garbageObjects = new GameObject[MAXGARBAGE];
	private garbageType[] garbageTypes = new garbageType[MAXGARBAGE];

	int createGarbage(garbageType type, Vector3 pos) {
		int i = -1;
		for (int n = 0; n < totalGarbage; n++) {
			if (garbageObjects[n] == null) {
				i = n;
				break;
			}
		}
		if (i < 0) {
			if (totalGarbage >= MAXGARBAGE) {
				return -1;
			}
			i = totalGarbage;
			totalGarbage++;
		}
		garbageObjects[i] = Object.Instantiate(garbagePrefab, pos, Quaternion.Euler(0, Random.value * 360, 0)) as GameObject;
		garbageObjects[i].name = "Garbage " + type;
		garbageTypes[i] = type;
		return i;
	}

	// count pieces of the given kind in open spots within radius of pos.
	public void createRandomGarbage(garbageType type, Vector3 pos, int count, float radius) {
		for (int n = 0; n < count; n++) {
			Vector3 p = pbs.findRandomOpenAreaPosition(pos, radius);
			if (p == Vector3.zero) {
				continue;
			}
			createGarbage(type, p);
		}
	}

	// The daily events' mushrooms, toadstools and thistles are not garbage.
	public bool isNotGarbage(int i) {
		return garbageTypes[i] >= garbageType.MUSHROOMS;
	}

	public void removeGarbage(int i) {
		if (garbageObjects[i] != null) {
			Object.Destroy(garbageObjects[i]);
			garbageObjects[i] = null;
		}
	}

	// The nearest piece within maxDist of pos, -1 when there is none.
	public int getNearestGarbage(Vector3 pos, float maxDist) {
		int best = -1;
		float bestDist = maxDist;
		for (int i = 0; i < totalGarbage; i++) {
			if (garbageObjects[i] == null) {
				continue;
			}
			float d = Vector3.Distance(garbageObjects[i].transform.position, pos);
			if (d < bestDist) {
				bestDist = d;
				best = i;
			}
		}
		return best;
	}

	/// <summary>
	/// The daily reset: the last event's leftovers go, and litter is dropped until there are 6
	/// pieces plus one for every two townspeople (at most 20).
	/// </summary>
	public void fiveOClockReset() {
		int litter = 0;
		for (int i = 0; i < totalGarbage; i++) {
			if (garbageObjects[i] == null) {
				continue;
			}
			if (isNotGarbage(i)) {
				removeGarbage(i);
			} else {
				litter++;
			}
		}

		int wanted = Mathf.Min(6 + pbs.totalNPCs / 2, MAXLITTER);
		for (int n = litter; n < wanted; n++) {
			Vector3 p = pbs.findRandomOpenAreaPosition(false);
			if (p == Vector3.zero) {
				continue;
			}
			createGarbage((garbageType)((int)(Random.value * 5) % 5), p);
		}
	}

	// One record per piece: type,x,z; records end with ';'.
	public void saveGarbage() {
		System.Text.StringBuilder sb = new System.Text.StringBuilder("#;");
		for (int i = 0; i < totalGarbage; i++) {
			if (garbageObjects[i] == null) {
				continue;
			}
			Vector3 p = garbageObjects[i].transform.position;
			sb.Append((int)garbageTypes[i]).Append(',');
			sb.Append(p.x.ToString("R", CultureInfo.InvariantCulture)).Append(',');
			sb.Append(p.z.ToString("R", CultureInfo.InvariantCulture)).Append(';');
		}
		PreviewLabs.PlayerPrefs.SetString("Garbage", sb.ToString());
	}

	public void restoreGarbage() {
		for (int i = 0; i < totalGarbage; i++) {
			removeGarbage(i);
		}
		totalGarbage = 0;

		string str = PreviewLabs.PlayerPrefs.GetString("Garbage");
		if (string.IsNullOrEmpty(str)) {
			return;
		}
		string[] records = str.Split(';');
		for (int r = 0; r < records.Length; r++) {
			string[] f = records[r].Split(',');
			if (f.Length < 3) {
				continue;
			}
			Vector3 pos = new Vector3(float.Parse(f[1], CultureInfo.InvariantCulture), 0.1f, float.Parse(f[2], CultureInfo.InvariantCulture));
			createGarbage((garbageType)int.Parse(f[0]), pos);
		}
	}
}

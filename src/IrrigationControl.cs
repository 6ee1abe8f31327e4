/*
 * Runs a timed sprinkler cycle. When the cycle is off, Update starts it once the stored
 * "NextIrrigation" value is nonzero and below pbs.systemTime. initIrrigationSystem shows the
 * sprinklers for 60 seconds of game time, stores the next start 28800 ahead and sends an event.
 * While the cycle is on, Update spins the sprinklers, moves one onto each house and waters plants
 * in housing plots once; after 60 seconds turnOffIrrigation hides them.
 */
using UnityEngine;

public class IrrigationControl : MonoBehaviour {

	public PlayerBehaviourScript pbs;
	public GameObject botanicalGardenSprinkler;
	public GameObject[] houseSprinklers;
	public GameObject[] houseSprinklerSystems;

	/// <summary>
	/// The four heads of each house sprinkler are offset 90 degrees apart so they face four ways.
	/// </summary>
	private float[] sprinklerRotAdd = new float[]{0f, 90f, 180f, 270f};
	private float sprinklerRotBot;
	private float piover180 = ((Mathf.PI) / 180f);

	private float irrigationTime;
	private bool irrigationOn;
	/// <summary>
	/// Set on each start so that plants are watered only once per cycle.
	/// </summary>
	private bool initIrrigation;

	// Use this for initialization
	void Start () {
	
	}

	public void initIrrigationSystem () {
		initIrrigation = true;
		botanicalGardenSprinkler.SetActive (true);

		for (int i = 0; i < houseSprinklers.Length; i++) {
			houseSprinklers [i].SetActive (true);
		}

		irrigationTime = Time.time + 60f;
		irrigationOn = true;


		//Set my next wetime here
		PreviewLabs.PlayerPrefs.SetLong ("NextIrrigation", pbs.systemTime + (60*60*8));

		pbs.swrve.sendCustomEvent ("VT.GAME.IRRIGATION", "ratio", "" + pbs.plantControl.getIrrigationRatio (), "capitalProjects", "" + pbs.cpc.getCapitalProjectsFinished ());

		Debug.Log ("INIT IRRIGATION SYSTEM");
	}

	private void turnOffIrrigation () {
		botanicalGardenSprinkler.SetActive (false);
		for (int i = 0; i < houseSprinklers.Length; i++) {
			houseSprinklers [i].SetActive (false);
		}

		irrigationOn = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (!pbs.ready) {
			return;
		}

		if (!irrigationOn) {
			// A stored value of 0 never triggers a start.
			if (PreviewLabs.PlayerPrefs.GetLong ("NextIrrigation") > 0 && PreviewLabs.PlayerPrefs.GetLong ("NextIrrigation") < pbs.systemTime) {
				initIrrigationSystem ();
			}
			return;
		}

		if (Time.time > irrigationTime) {
			turnOffIrrigation ();
			return;
		}

		pbs.autoBotanicalGarden = true;

		Quaternion tempRot;
		Vector3 rot;

		tempRot = botanicalGardenSprinkler.transform.rotation;
		rot = tempRot.eulerAngles;
		rot.y = sprinklerRotBot;
		tempRot.eulerAngles = rot;
		botanicalGardenSprinkler.transform.rotation = tempRot;

		// Houses are fixed at 11, and houseSprinklerSystems is indexed j + i*4, so house 2 head 3
		// uses entry 11; the array needs at least 44 entries.
		for (int i = 0; i < 11; i++) {
			if (pbs.tfc.houses [i] == null) {
				houseSprinklers [i].SetActive (false);
				continue;
			}

			HouseControl hc;
			hc = pbs.tfc.houses [i].GetComponent<HouseControl> ();
			if (hc != null) {
				houseSprinklers [i].transform.position = pbs.tfc.houses [i].transform.position;

				for (int j = 0; j < 4; j++) {
					tempRot = houseSprinklerSystems [j + (i * 4)].transform.rotation;
					rot = tempRot.eulerAngles;
					rot.y = sprinklerRotAdd [j&3] + sprinklerRotBot;
					tempRot.eulerAngles = rot;
					houseSprinklerSystems [j + (i * 4)].transform.rotation = tempRot;
				}

				Vector3 housePos = pbs.tfc.houses [i].transform.position;

				// The plant loop tests plot membership rather than this house, so it waters every
				// housed plant at once. If no house has a HouseControl, the flag stays set and the
				// loop is retried each frame.
				if (initIrrigation) {
					for (int p = 0; p < pbs.plantControl.totalPlants; p++) {
						if (pbs.plantControl.plantObject [p] != null && pbs.plantControl.isObjectInHousingPlot (pbs.plantControl.plantObject [p].transform.position)) {
							pbs.plantControl.plantWateredTime [p] = pbs.systemTime;
						}
					}
					initIrrigation = false;
				}
			} else {
				houseSprinklers [i].SetActive (false);
			}
		}

		// 60 degrees per second, one full turn every 6 seconds.
		sprinklerRotBot += Time.deltaTime * 60f;
	}




	/// <summary>
	/// Applies the same watering immediately when the stored "Irrigation" flag is true, without
	/// showing sprinklers. The plant loop repeats once for each house that has a HouseControl.
	/// </summary>
	public void testIrrigation () {
		if (!PreviewLabs.PlayerPrefs.GetBool ("Irrigation")) {
			return;
		}

		pbs.autoBotanicalGarden = true;

		for (int i = 0; i < 11; i++) {
			if (pbs.tfc.houses [i] == null) {
				continue;
			}

			HouseControl hc;
			hc = pbs.tfc.houses [i].GetComponent<HouseControl> ();
			if (hc != null) {
				Vector3 housePos = pbs.tfc.houses [i].transform.position;

				for (int p = 0; p < pbs.plantControl.totalPlants; p++) {
					if (pbs.plantControl.plantObject [p] != null && pbs.plantControl.isObjectInHousingPlot (pbs.plantControl.plantObject [p].transform.position)) {
						pbs.plantControl.plantWateredTime [p] = pbs.systemTime;
					}
				}
			}
		}

	}


}

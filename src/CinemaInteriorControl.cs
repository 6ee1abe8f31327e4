using UnityEngine;
using UnityEngine.SceneManagement;

/**
 * \brief Attached to the cinema interior obejct, controls how the interior machines work and animate
 */
public class CinemaInteriorControl : MonoBehaviour
{
	public PlayerBehaviourScript pbs;		///< A reference to the player behaviour script

	/// <summary>
	/// All per-kiosk arrays are indexed 0 to 3 and must hold at least four entries.
	/// </summary>
	public GameObject[] spotLights;			///< Referencess to the spotlights gameobject
	public GameObject[] machineIcons;		///< A reference to the machine icons gameobject
	public GameObject[] machineIcons2;		///< A reference to the machine icons 2 gameobject
	public GameObject[] machines;			///< A reference to the machine gameobjects
	public GameObject[] outOfOrderSigns;	///< A reference to the out of order signs gameobject
	public Texture[] machineTexture;		///< A reference to the machine textures
	public GameObject rewardObject;			///< A reference to the object that is displayed when the player gets their rewards
	public GameObject[] curtains;			///< A reference to the curtain gameobjects
	public bool rewardsAvailable;			///< A boolean storing whether rewards are available
	private float flashIconsTime;			///< A float used to store time for changing icons
	private bool flashIcons;				///< A boolean storing if the icons should be active or not when flashing
	private float rewardYPos;				///< A float storing the reward object's y position
	public bool openCurtains;				///< A boolean storing if the curtains should be open or closed

	private Vector3 rewardObjectPos = Vector3.zero;	///< A vector3 storing the reward object position
	/// <summary>
	/// Order matters: getMachineIconTexture returns the index here, which also indexes
	/// machineIconTextures, and unmatched icons fall back to index 0, "Coins".
	/// </summary>
	private string[] rewardIconNames = new string[] {"Coins",
			"FemaleClothes",
			"Gardening",
			"Flooring",
			"Furniture",
			"MaleClothes",
			"Features",
			"Tools",
			"Wallpaper"};	///< A list of reward icon names for setting the icon textures

	public Texture[] machineIconTextures;	///< A reference to the icon textures

	private Vector3[] vendingMachinePositions = new Vector3[] {new Vector3 (172, 0, 211),
			new Vector3 (176, 0, 211),
			new Vector3 (189, 0, 211),
			new Vector3 (192, 0, 211)
	};	///< A list of vending machine positions

	/// <summary>
	/// Kiosks 3 and 4 drop their reward one unit closer in x than where the player stands for them.
	/// </summary>
	private Vector3[] rewardPositions = new Vector3[] {new Vector3 (172, 0, 211),
			new Vector3 (176, 0, 211),
			new Vector3 (188, 0, 211),
			new Vector3 (191, 0, 211)
	};	///< A list of reward positions

	/// <summary>
	/// -1 means no kiosk is selected; 0 to 3 is the kiosk the player is walking to or being
	/// rewarded at.
	/// </summary>
	private int walkToVending = -1;			///< The int of the vending machine the player is walking to
	/// <summary>
	/// 0 means still walking; above 0 it is the Time.time at which the reward appears.
	/// </summary>
	private float getReward;				///< A float for when to give the rewards
	/// <summary>
	/// Seeds handed out in order when a random seed reward is given; the quantity is capped at this
	/// length.
	/// </summary>
	int[] allSeeds = new int[] {0, 4, 8, 12, 16};	///< A list of allseeds (for kiosk reward)
	/// <summary>
	/// Set by setReward from a pair of item id and type; id 9 is treated as coins and id 1 as
	/// seeds.
	/// </summary>
	int rewardId = -1;						///< An int for giving out kiosk rewards to the player
	/// <summary>
	/// For coins, -1 means a random amount and any other value is the exact coin count.
	/// </summary>
	int rewardType = -1;					///< An int for giving out kiosk rewards to the player
	private Vector3[] curtainsStartPos = new Vector3[3];	///< A list of curtain positions
	private Vector3[] cVel = new Vector3[3];	///< A list of velocities for dampening

	/**
	 * \brief Called on start, store the original curtain positions
	 */
	void Start ()
	{
		// Requires at least three curtains; these start positions are the closed targets that
		// updateCurtains damps back to.
		curtainsStartPos [0] = curtains [0].transform.position;
		curtainsStartPos [1] = curtains [1].transform.position;
		curtainsStartPos [2] = curtains [2].transform.position;
	}
	
	/**
	 * \brief Called each frame, controls the visuals for the interior of the cinema, also contains the update for the reward availability
	 */
	void Update ()
	{		
		if (!pbs.videoRewardAvailable)
		{
			rewardObject.SetActive (false);
			for (int i = 0; i < 4; i++)
			{
				spotLights [i].SetActive (false);
				machineIcons [i].SetActive (false);
				machineIcons2 [i].SetActive (false);
				outOfOrderSigns [i].SetActive (false);
				// This sets the shared material, so every renderer using it shows the idle
				// texture, not only this kiosk.
				machines [i].GetComponent<MeshRenderer> ().sharedMaterial.mainTexture = machineTexture [0];

				// With no video ready, tapping a kiosk reports a failed tap for it and nothing
				// else happens.
				if(getTappedVendingMachine() == i)
				{
					pbs.swrve.sendCustomEvent ("VT.ADS.KIOSK" + (i + 1) + "_TAPPED", "status", "false", "kioskIcon", pbs.swrve.adKioskRewardIcon [i], "redeem", "false");
				}
			}
		}

		//otherwise flash the lights and hide and show the relevant icons
		else
		{
			// Saves that a rewarded video is ready and resets AdStarted to 0; both are written
			// every frame while it stays available.
			PreviewLabs.PlayerPrefs.SetBool ("VRA", true);
			PreviewLabs.PlayerPrefs.SetLong ("AdStarted", 0);

			for (int i = 0; i < 4; i++)
			{
				if (pbs.swrve.adKioskAvailable [i])
				{
					outOfOrderSigns [i].SetActive (false);
				}

				else
				{
					outOfOrderSigns [i].SetActive (true);
				}

				// Once a kiosk is chosen, all the other kiosks go dark so only the chosen one
				// stays lit.
				if (walkToVending >= 0 && i != walkToVending)
				{
					spotLights [i].SetActive (false);
					machineIcons [i].SetActive (false);
					machineIcons2 [i].SetActive (false);
					machines [i].GetComponent<MeshRenderer> ().materials [0].SetTexture ("_MainTex", machineTexture [0]);
				}

				else
				{
					if (!pbs.swrve.adKioskAvailable [i])
					{
						spotLights [i].SetActive (false);
						machineIcons [i].SetActive (false);
						machineIcons2 [i].SetActive (false);
					}

					else
					{
						if (i == walkToVending)
						{
							// The chosen kiosk's spotlight blinks against its icons, while idle
							// kiosks keep the spotlight on steadily.
							spotLights [i].SetActive (!flashIcons);
						}

						else
						{
							spotLights [i].SetActive (true);
						}

						machineIcons [i].SetActive (flashIcons);
						machineIcons2 [i].SetActive (!flashIcons);
					}

					machineIcons2 [i].GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", machineIconTextures [getMachineIconTexture (i)]);
					machineIcons [i].GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", machineIconTextures [getMachineIconTexture (i)]);
					machines [i].GetComponent<MeshRenderer> ().materials [0].SetTexture ("_MainTex", machineTexture [1]);
				}
			}

			if (flashIconsTime < Time.time)
			{
				// Icons toggle every 0.5 seconds, so each full blink takes 1 second.
				flashIconsTime = Time.time + 0.5f;
				flashIcons = !flashIcons;
			}
		}

		//move the curtains
		updateCurtains (openCurtains);
	}

	/**
	 * \brief Called in the PBS, determines if the player needs to walk to a kiosk, also detects taps on the kiosks and gives rewards
	 */
	public bool testWalkToVendingMachine ()
	{
		//if we're inside and in the lobby and the reward is available
		if (pbs.isInside && pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.CINEMA_LOBBY && pbs.videoRewardAvailable)
		{
		}

		else
		{
			return false;
		}

		//if we are walking to a vending machine...
		if (walkToVending >= 0)
		{
			//if we are to be rewarded the reward, animate it then give the reward
			if (rewardObject.activeSelf)
			{
				rewardObject.transform.position = rewardObjectPos;
				// rewardYPos starts at -1 and rises 1 per second, so the object first floats up,
				// then falls faster, taking about 2 seconds to reach the award point.
				rewardObjectPos.y -= rewardYPos * Time.deltaTime * 10;
				rewardObjectPos.z -= 0.2f * Time.deltaTime;
				rewardYPos += 1.0f * Time.deltaTime;

				pbs.netParticles.gameObject.SetActive(true);
				Vector3 p = rewardObjectPos;
				pbs.netParticles.transform.position = p;
				pbs.netParticles.Emit(1);

				//if we have reached the right height give out reward
				if (rewardYPos > 1)
				{
					pbs.sfx.playSoundFX(SoundFXController.fx.SFX_PICKUP);

					Vector3 dPos = pbs.findNearestEmptyGridSpaceForDroppedObject (pbs.player.transform.position);
					Debug.Log ("dPos = " + dPos);

					//if the player has full pockets and not enough reward space then message the player saying it couldn't get the reward rather than just dropping it
					if (pbs.hudcontrol.arePocketsFull () && dPos == pbs.player.transform.position)
					{
						pbs.hudcontrol.showMessage ("Please make some space in the lobby or in your pockets before getting your reward!", 6.0f);
						walkToVending = -1;
						rewardObject.SetActive (false);
						return true;
					}

					int randomCoin = 0;

					//give coins
					if (rewardId == 9)
					{		
						if (rewardType == -1)
						{
							// A random coin amount runs from 50 to 99.
							randomCoin = 50 + (int)(Random.value * 50);
							pbs.hudcontrol.addToCoins (randomCoin);
						}

						else
						{
							pbs.hudcontrol.addToCoins (rewardType);
						}

					}

					//give a random rare seed or basic seed
					else if (rewardId == 1 && pbs.swrve.adKioskRewardValue [walkToVending] == "random")
					{
						int numSeeds = pbs.swrve.adKioskRewardQuantity [walkToVending];	

						// Clamps the remote quantity to the five seeds in allSeeds.
						if (numSeeds > allSeeds.Length)
						{
							numSeeds = allSeeds.Length;
						}

						for (int i = 0; i < numSeeds; i++)
						{
							// Only the first seed has a 5% chance of becoming one of the rare
							// types 17 to 22.
							if (i == 0 && Random.value < 0.05f)
							{
								rewardType = 17 + (int)(Random.value * 6);
							}

							else
							{
								rewardType = allSeeds [i];
							}

							Vector3 dPos2 = pbs.findNearestEmptyGridSpaceForDroppedObject (pbs.player.transform.position);
							dPos2 = pbs.getGridPos (dPos2);

							if (pbs.hudcontrol.arePocketsFull ())
							{
								pbs.dropObjectAtPos ((int)rewardId, rewardType, 0, dPos2);
							}

							else
							{
								pbs.hudcontrol.addObjectToInventory ((HUDControl.UIObjectID)rewardId, rewardType, false, 0);	
							}
						}
					}

					//give out item rewards normally
					else
					{
						for (int i = 0; i < pbs.swrve.adKioskRewardQuantity [walkToVending]; i++)
						{
							//if pockets are full drop item
							if (pbs.hudcontrol.arePocketsFull ())
							{
								Vector3 gridPos = rewardObjectPos;
								// Dropped items are placed 2 units behind the reward object and
								// snapped to the nearest free grid cell.
								gridPos.z -= 2.0f;
								gridPos = pbs.findNearestEmptyGridSpaceForDroppedObject (gridPos);
								gridPos = pbs.getGridPos (gridPos);
								pbs.dropObjectAtPos ((int)rewardId, rewardType, 0, gridPos);
							}

							else
							{
								pbs.hudcontrol.addObjectToInventory ((HUDControl.UIObjectID)rewardId, rewardType, false, 0);	
							}
						}
					}

					//show message of the item they got
					if (rewardId == 9)
					{
						if (rewardType == -1)
						{
							pbs.hudcontrol.showMessage ("You got " + randomCoin + " coins!", 4.0f);
						}

						else
						{
							pbs.hudcontrol.showMessage ("You got " + rewardType + " coins!", 4.0f);
						}
					}

					else if (rewardId == 1)
					{
						pbs.hudcontrol.showMessage ("You got a selection of seeds!", 4.0f);
					}

					else if (pbs.swrve.adKioskRewardQuantity [walkToVending] > 1)
					{
						pbs.hudcontrol.showMessage ("You got some " + pbs.hudcontrol.getObjectStringID (rewardId, rewardType) + "s!", 4.0f);
					}

					else
					{
						pbs.hudcontrol.showMessage ("You got the " + pbs.hudcontrol.getObjectStringID (rewardId, rewardType) + "!", 4.0f);
					}

					if (rewardId == 9)
					{
						if (rewardType == -1)
						{
							pbs.swrve.sendCustomEvent ("VT.ADS.AD_VIEW_COMPLETE", "Placement", "adKiosk" + (walkToVending + 1), "Provider", "Supersonic", "kioskIcon", pbs.swrve.adKioskRewardIcon [walkToVending], "rewardValue", "" + randomCoin + " Coins");
							pbs.fb.LogAdView ("adKiosk" + (walkToVending + 1), "Supersonic", pbs.swrve.adKioskRewardIcon [walkToVending], "" + randomCoin + " Coins");
							AppsFlyerControl.LogAdView ("adKiosk" + (walkToVending + 1), "Supersonic", pbs.swrve.adKioskRewardIcon [walkToVending], "" + randomCoin + " Coins");
						}

						else
						{
							pbs.swrve.sendCustomEvent ("VT.ADS.AD_VIEW_COMPLETE", "Placement", "adKiosk" + (walkToVending + 1), "Provider", "Supersonic", "kioskIcon", pbs.swrve.adKioskRewardIcon [walkToVending], "rewardValue", "" + rewardType + " Coins");
							pbs.fb.LogAdView ("adKiosk" + (walkToVending + 1), "Supersonic", pbs.swrve.adKioskRewardIcon [walkToVending], "" + rewardType + " Coins");
							AppsFlyerControl.LogAdView ("adKiosk" + (walkToVending + 1), "Supersonic", pbs.swrve.adKioskRewardIcon [walkToVending], "" + rewardType + " Coins");
						}
					}

					else
					{
						pbs.swrve.sendCustomEvent ("VT.ADS.AD_VIEW_COMPLETE", "Placement", "adKiosk" + (walkToVending + 1), "Provider", "Supersonic", "kioskIcon", pbs.swrve.adKioskRewardIcon [walkToVending], "rewardValue", pbs.hudcontrol.getObjectStringID (rewardId, rewardType));
						pbs.fb.LogAdView ("adKiosk" + (walkToVending + 1), "Supersonic", pbs.swrve.adKioskRewardIcon [walkToVending], pbs.hudcontrol.getObjectStringID (rewardId, rewardType));
						AppsFlyerControl.LogAdView ("adKiosk" + (walkToVending + 1), "Supersonic", pbs.swrve.adKioskRewardIcon [walkToVending], pbs.hudcontrol.getObjectStringID (rewardId, rewardType));
					}

					if (rewardId == 9)
					{
						if (rewardType == -1)
						{
							pbs.swrve.sendCustomEvent ("VT.ADS.CINEMA_REWARD", "kioskIcon", pbs.swrve.adKioskRewardIcon [walkToVending], "adKiosk", "" + (walkToVending + 1), "rewardValue", "" + randomCoin + " Coins");
						}

						else
						{
							pbs.swrve.sendCustomEvent ("VT.ADS.CINEMA_REWARD", "kioskIcon", pbs.swrve.adKioskRewardIcon [walkToVending], "adKiosk", "" + (walkToVending + 1), "rewardValue", "" + rewardType + " Coins");
						}
					}

					else
					{
						pbs.swrve.sendCustomEvent ("VT.ADS.CINEMA_REWARD", "kioskIcon", pbs.swrve.adKioskRewardIcon [walkToVending], "adKiosk", "" + (walkToVending + 1), "rewardValue", "" + pbs.hudcontrol.getObjectStringID (rewardId, rewardType));
					}

					// Clearing the kiosk and the availability flag, both in memory and saved, ends
					// the reward so it cannot be claimed twice.
					walkToVending = -1;
					pbs.videoRewardAvailable = false;
					PreviewLabs.PlayerPrefs.SetBool ("VRA", false);
				}

				return true;
			}

			//face the machine and then set up the reward
			else if (getReward > 0)
			{
				// Turns the player toward the machines along +z while waiting for the handover.
				pbs.playerOPC.RotateTowards (new Vector3 (0, 0, 100));

				// setReward makes rewardObject active, so the next call goes to the falling branch
				// above.
				if (getReward < Time.time)
				{
					Debug.Log ("Reward Player");
					setReward ();
					pbs.sfx.playSoundFX(SoundFXController.fx.SFX_HANDOVER);
				}

				return true;
			}

			//walk to the machine
			else
			{
				// Once within 2 units of the kiosk, the reward is set to appear 1 second later.
				if(Vector3.Distance (vendingMachinePositions [walkToVending], pbs.player.transform.position) < 2.0f)
				{
					getReward = Time.time + 1.0f;
				}
				
				return true;
			}
		}

		//detect if they have pressed a kiosk
		else
		{
			if (Input.GetMouseButtonUp (0))
			{
				Vector3 screenPosition = Input.mousePosition;
				Ray rayOrigin = pbs.maincamera.ScreenPointToRay (screenPosition);
				RaycastHit hit;
				if (Physics.Raycast (rayOrigin, out hit))
				{
					// Kiosks are matched by collider name, so the scene objects must be named
					// Vending1 to Vending4.
					if(hit.collider.gameObject.name == "Vending1")
					{
						// Out of order is read from the sign shown by Update, not from the remote
						// availability array directly.
						if(outOfOrderSigns[0].activeSelf)
						{
							pbs.hudcontrol.showMessage ("This machine is out of order!", 2.0f);
							pbs.swrve.sendCustomEvent ("VT.ADS.KIOSK1_TAPPED", "status", "false", "kioskIcon", pbs.swrve.adKioskRewardIcon [0], "redeem", "false");
						}

						else
						{
							setWalkToVending (0);
							pbs.swrve.sendCustomEvent ("VT.ADS.KIOSK1_TAPPED", "status", "true", "kioskIcon", pbs.swrve.adKioskRewardIcon [0], "redeem", "true");
						}

						return true;
					}
					else if(hit.collider.gameObject.name == "Vending2")
					{
						if(outOfOrderSigns[1].activeSelf)
						{
							pbs.hudcontrol.showMessage ("This machine is out of order!", 2.0f);
							pbs.swrve.sendCustomEvent ("VT.ADS.KIOSK2_TAPPED", "status", "false", "kioskIcon", pbs.swrve.adKioskRewardIcon [1], "redeem", "false");
						}

						else
						{
							setWalkToVending (1);
							pbs.swrve.sendCustomEvent ("VT.ADS.KIOSK2_TAPPED", "status", "true", "kioskIcon", pbs.swrve.adKioskRewardIcon [1], "redeem", "true");
						}

						return true;
					}
					else if(hit.collider.gameObject.name == "Vending3")
					{
						if(outOfOrderSigns[2].activeSelf)
						{
							pbs.hudcontrol.showMessage ("This machine is out of order!", 2.0f);
							pbs.swrve.sendCustomEvent ("VT.ADS.KIOSK3_TAPPED", "status", "false", "kioskIcon", pbs.swrve.adKioskRewardIcon [2], "redeem", "false");
						}

						else
						{
							setWalkToVending (2);
							pbs.swrve.sendCustomEvent ("VT.ADS.KIOSK3_TAPPED", "status", "true", "kioskIcon", pbs.swrve.adKioskRewardIcon [2], "redeem", "true");
						}

						return true;
					}
					else if(hit.collider.gameObject.name == "Vending4")
					{
						if(outOfOrderSigns[3].activeSelf)
						{
							pbs.hudcontrol.showMessage ("This machine is out of order!", 2.0f);
							pbs.swrve.sendCustomEvent ("VT.ADS.KIOSK4_TAPPED", "status", "false", "kioskIcon", pbs.swrve.adKioskRewardIcon [3], "redeem", "false");
						}

						else
						{
							setWalkToVending(3);
							pbs.swrve.sendCustomEvent ("VT.ADS.KIOSK4_TAPPED", "status", "true", "kioskIcon", pbs.swrve.adKioskRewardIcon [3], "redeem", "true");
						}

						return true;
					}
				}
			}
		}

		return false;
	}

	/**
	 * \brief Called to make the player walk towards a vending machine
	 */
	void setWalkToVending (int i)
	{
		walkToVending = i;
		pbs.makePlayerWalkTo (vendingMachinePositions [i], false);
		// Resets the timer so the walk state starts again even if a previous reward left it set.
		getReward = 0;
	}

	/**
	 * \brief Called to enable the reward object and it's graphics
	 */
	void setReward ()
	{
		int[] rewardReturn = new int[2];

		rewardObject.SetActive (true);
		Vector3 p = rewardPositions [walkToVending];
		// The reward appears at height 3, one unit in front of the kiosk's reward spot.
		p.y = 3;
		++p.z;
		rewardObjectPos = p;
		rewardObject.transform.position = rewardObjectPos;

		// Starting at -1 gives the upward bob before the fall in testWalkToVendingMachine.
		rewardYPos = -1;

		switch (walkToVending)
		{
		case 0:
			if (pbs.swrve.adKioskRewardValue [0] == "random")
				rewardReturn = pbs.townFeatureUI.getRandomRewardBasedOnIconName (pbs.swrve.adKioskRewardIcon [0], pbs.swrve.adKioskRewardRarity [0], pbs.swrve.adKioskMinValue [0], pbs.swrve.adKioskMaxValue [0]);
			else
				rewardReturn = pbs.townFeatureUI.findObjectID (pbs.swrve.adKioskRewardValue [0]);
			rewardId = rewardReturn [0];
			rewardType = rewardReturn [1];
			// Coin or random-type rewards use type -1, so texture lookup falls back to type 0.
			if (rewardType == -1)
			{
				// Writes the shared material's texture, which every renderer sharing that material
				// will show.
				rewardObject.GetComponent<MeshRenderer> ().sharedMaterial.mainTexture = pbs.hudcontrol.getToolTexture (rewardId, 0);
			}

			else
			{
				rewardObject.GetComponent<MeshRenderer> ().sharedMaterial.mainTexture = pbs.hudcontrol.getToolTexture (rewardId, rewardType);
			}

			break;
		case 1:
			if (pbs.swrve.adKioskRewardValue [1] == "random")
				rewardReturn = pbs.townFeatureUI.getRandomRewardBasedOnIconName (pbs.swrve.adKioskRewardIcon [1], pbs.swrve.adKioskRewardRarity [1], pbs.swrve.adKioskMinValue [1], pbs.swrve.adKioskMaxValue [1]);
			else
				rewardReturn = pbs.townFeatureUI.findObjectID (pbs.swrve.adKioskRewardValue [1]);
			rewardId = rewardReturn [0];
			rewardType = rewardReturn [1];
			if (rewardType == -1)
			{
				rewardObject.GetComponent<MeshRenderer> ().sharedMaterial.mainTexture = pbs.hudcontrol.getToolTexture (rewardId, 0);
			}

			else
			{
				rewardObject.GetComponent<MeshRenderer> ().sharedMaterial.mainTexture = pbs.hudcontrol.getToolTexture (rewardId, rewardType);
			}

			break;
		case 2:
			if (pbs.swrve.adKioskRewardValue [2] == "random")
				rewardReturn = pbs.townFeatureUI.getRandomRewardBasedOnIconName (pbs.swrve.adKioskRewardIcon [2], pbs.swrve.adKioskRewardRarity [2], pbs.swrve.adKioskMinValue [2], pbs.swrve.adKioskMaxValue [2]);
			else
				rewardReturn = pbs.townFeatureUI.findObjectID (pbs.swrve.adKioskRewardValue [2]);
			rewardId = rewardReturn [0];
			rewardType = rewardReturn [1];
			if (rewardType == -1)
			{
				rewardObject.GetComponent<MeshRenderer> ().sharedMaterial.mainTexture = pbs.hudcontrol.getToolTexture (rewardId, 0);
			}

			else
			{
				rewardObject.GetComponent<MeshRenderer> ().sharedMaterial.mainTexture = pbs.hudcontrol.getToolTexture (rewardId, rewardType);
			}

			break;
		case 3:
			if (pbs.swrve.adKioskRewardValue [3] == "random")
				rewardReturn = pbs.townFeatureUI.getRandomRewardBasedOnIconName (pbs.swrve.adKioskRewardIcon [3], pbs.swrve.adKioskRewardRarity [3], pbs.swrve.adKioskMinValue [3], pbs.swrve.adKioskMaxValue [3]);
			else
				rewardReturn = pbs.townFeatureUI.findObjectID (pbs.swrve.adKioskRewardValue [3]);
			rewardId = rewardReturn [0];
			rewardType = rewardReturn [1];
			if (rewardType == -1)
			{
				rewardObject.GetComponent<MeshRenderer> ().sharedMaterial.mainTexture = pbs.hudcontrol.getToolTexture (rewardId, 0);
			}

			else
			{
				rewardObject.GetComponent<MeshRenderer> ().sharedMaterial.mainTexture = pbs.hudcontrol.getToolTexture (rewardId, rewardType);
			}

			break;
		}
	}

	/**
	 * \brief Called to animate or restart the positions of the curtains
	 */
	void updateCurtains (bool open)
	{
		Vector3 pos;
		Vector3 newPos;

		if (open)
		{
			pos = curtains [0].transform.position;
			newPos = curtainsStartPos [0];
			newPos.x -= 2;
			// Open moves the left and right curtains 2 units apart in x and lifts the top one 2
			// units, each eased over about 1 second.
			curtains [0].transform.position = Vector3.SmoothDamp (pos, newPos, ref cVel [0], 1);

			pos = curtains [1].transform.position;
			newPos = curtainsStartPos [1];
			newPos.x += 2;
			curtains [1].transform.position = Vector3.SmoothDamp (pos, newPos, ref cVel [1], 1);

			pos = curtains [2].transform.position;
			newPos = curtainsStartPos [2];
			newPos.y += 2;
			curtains [2].transform.position = Vector3.SmoothDamp (pos, newPos, ref cVel [2], 1);
		}

		else
		{
			// Closing eases every curtain back to the position stored in Start.
			pos = curtains [0].transform.position;
			newPos = curtainsStartPos [0];
			curtains [0].transform.position = Vector3.SmoothDamp (pos, newPos, ref cVel [0], 1);

			pos = curtains [1].transform.position;
			newPos = curtainsStartPos [1];
			curtains [1].transform.position = Vector3.SmoothDamp (pos, newPos, ref cVel [1], 1);

			pos = curtains [2].transform.position;
			newPos = curtainsStartPos [2];
			curtains [2].transform.position = Vector3.SmoothDamp (pos, newPos, ref cVel [2], 1);
		}
	}

	/**
	 * \brief Called to find the texture of the vending machine icons
	 */
	int getMachineIconTexture(int t)
	{
		for (int i = 0; i < rewardIconNames.Length; i++)
		{
			// Remote icon names must be lower case to match; an unknown name returns 0, the coins
			// icon.
			if (pbs.swrve.adKioskRewardIcon [t] == rewardIconNames [i].ToLower())
				return i;
		}

		return 0;
	}

	/**
	 * \brief Called to check if any of the machine are tapped and returns the tapped machine number
	 */
	int getTappedVendingMachine()
	{
		// Raycasts on a mouse release and returns the kiosk index 0 to 3, or -1 when no kiosk was
		// hit.
		if (Input.GetMouseButtonUp (0))
		{
			Vector3 screenPosition = Input.mousePosition;
			Ray rayOrigin = pbs.maincamera.ScreenPointToRay (screenPosition);
			RaycastHit hit;
			if (Physics.Raycast (rayOrigin, out hit))
			{
				if(hit.collider.gameObject.name == "Vending1")
				{
					return 0;
				}

				else if(hit.collider.gameObject.name == "Vending2")
				{
					return 1;
				}

				else if(hit.collider.gameObject.name == "Vending3")
				{
					return 2;
				}

				else if(hit.collider.gameObject.name == "Vending4")
				{
					return 3;
				}
			}
		}

		return -1;
	}
}

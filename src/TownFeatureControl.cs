/*
 * Handles placing, moving and demolishing town features and placing houses, and saves and restores
 * both. updateTownFeatures is called from outside and runs one of three modes. In the idle mode,
 * holding on a placed feature for three seconds hands it to enableFeatureMove. Demolish mode
 * starts after initDemolish. Placement mode starts from createTownFeature, createTownHouse or
 * enableFeatureMove: drags call positionFeature, and the confirm and cancel buttons end it.
 * Features sit in parallel arrays packed into slots 0 to totNewTownFeatures-1, and houses sit in
 * 16-slot arrays indexed by building plot, with 99 in housesID marking an empty slot. Both sets
 * are written as character strings to PreviewLabs.PlayerPrefs and rebuilt from them by the restore
 * methods.
 */
using UnityEngine;
using PreviewLabs;
using Facebook;


public class TownFeatureControl : MonoBehaviour
{
	public PlayerBehaviourScript			pbs;
	public TownFeatureUI 					tfui;

	public GUITexture						confirmButton;
	public GUITexture						cancelButton;
	public GUITexture						rotateButton;
	public Texture							confirmPlacement;
	public Texture							confirmDemolition;


	/// <summary>
	/// The object currently being placed or moved; restoreFeature also leaves it pointing at the
	/// last feature it rebuilt.
	/// </summary>
	private GameObject 						featureToPlace;

	/// <summary>
	/// placingFeature and demolishingFeature select the mode that updateTownFeatures runs; while
	/// both are false it only watches for a long press.
	/// </summary>
	public bool   							placingFeature = false;
	public bool								demolishingFeature = false;
	/// <summary>
	/// Index of the building plot the house ghost was last snapped to by setHouseInNearestPlot,
	/// used when the house placement is confirmed.
	/// </summary>
	private int 							buildingPlotSelected = -1;
	public int 								featureID = -1;

	private Vector3 						planeorient = new Vector3(0.0f, 1f, 0f);
	private Vector3 						planePoint = new Vector3(0.0f, 0f, 1000f);

	public float							mapxpos;
	public float							mapzpos;

	private float 							touchyadj;
	private float							xoff;
	private float							yoff;
	private bool							mousedown = false;
	private Vector3							touchStart;
	private Vector3							touchContinue;
	private Vector3							touchDiff;
	private bool 							positioningFeature = false;
	/// <summary>
	/// Quarter turns from 0 to 3; the y angle is this value times 90, and it is the value saved for
	/// the feature.
	/// </summary>
	private int							    featureRotation = 0;
	/// <summary>
	/// Time at which a confirmed house placement finally ends; zero means no pause is pending.
	/// </summary>
	private float 							pauseOnPlayerHouse = 0;
	private bool							placeable;
	private bool							isHouse = false;
	private int 							playerHouse = -1;
	private int 							playerHousePlot = -1;
	private int								playerHouseInform = -1;
	/// <summary>
	/// Deadline for the long press that picks up an existing feature; zero means no press is being
	/// timed.
	/// </summary>
	private float 							timeDown = 0;

	private ParticleSystem					ps;
	/// <summary>
	/// Shader and colour cache filled by getObjectMeshes in mesh-then-material order and read back
	/// in that same order by restoreFeatureColor; the combined material count of one object must
	/// stay within the 32 slots.
	/// </summary>
	private Shader[] 						shaders = new Shader[32];
	private Color[] 						colors = new Color[32];
	private MeshRenderer[] 					objectmeshes;
	private int 							totShaders;

	public bool								existingFeatureMove;
	/// <summary>
	/// Slot in the feature arrays of the feature being moved, valid only while existingFeatureMove
	/// is true.
	/// </summary>
	private int 							existingFeatureTab = -1;

	private static int 						MAXTOWNFEATURES = 2048;
	private Vector3 						currentTownFeaturePos = Vector3.zero;
	/// <summary>
	/// townFeatures, newTownFeatures, newTownFeaturePos and newTownFeatureRot are parallel: slot i
	/// holds the object, type, grid position and quarter turns of one placed feature.
	/// </summary>
	private GameObject[] 					townFeatures = new GameObject[MAXTOWNFEATURES];
	public int[] 							newTownFeatures = new int[MAXTOWNFEATURES];
	private Vector3[]						newTownFeaturePos = new Vector3[MAXTOWNFEATURES];
	private int[]							newTownFeatureRot = new int[MAXTOWNFEATURES];
	/// <summary>
	/// Set by getClosestTownFeature and consumed by initDemolish and the demolish confirm, so that
	/// call must come first.
	/// </summary>
	private int								closestFeatureID = -1;
	private string 							featureToDemolishName = string.Empty;

	public GameObject[] 					houses = new GameObject[16];
	/// <summary>
	/// 99 marks an empty house slot: removeHouse writes it and restoreHouses skips rebuilding such
	/// slots.
	/// </summary>
	private int[] 							housesID = new int[16] {99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99};
	private int[] 							housesPlot = new int[16];
	private int[] 							housesX = new int[16];
	private int[] 							housesZ = new int[16];
	private long[]							housesT = new long[16];
	public int[]							housesWall = new int[16];
	public int[]							housesRoof = new int[16];
	public int[]							housesWindows = new int[16];
	public int[]							housesExtra = new int[16];
	public int[]							housesColor = new int[16];
	public int[]							housesOwner = new int[16];
	public int[]							housesForSale = new int[16];
	private int 							newHouseWall;
	private int 							newHouseRoof;
	private int 							newHouseWindows;
	private int 							newHouseExtra;
	private int 							newHouseColor;
	private float 							flash;
	private bool							normColor;
	private int 							currentTownFeature;

	private int 							totNewTownFeatures = 0;
	private int 							totalNewHouses;

	void Start()
	{
		// Scale factors against a 1024x600 layout; at 2048x1200 xoff and yoff are both 2, doubling
		// button sizes and offsets.
		touchyadj = Screen.height / 600f;
		xoff = Screen.width / 1024f;
		yoff = Screen.height / 600f;
	}

	void Update () 
	{
		if(pbs.ready == false)
		{
			return;
		}
		int		h;
		HouseControl houseScript;

		// Keeps each house's for-sale sign in step with housesForSale every frame, so changing the
		// flag alone is enough to show or hide it.
		for(h=0;h<houses.Length;h++)
		{
			if(houses[h] == null) continue;

			houseScript = houses[h].GetComponent<HouseControl>();
			if (houseScript != null)
			{
				if(housesForSale[h] > 0)
				{
					houseScript.forSaleSign.SetActive(true);
				}
				else
				{
					houseScript.forSaleSign.SetActive(false);
				}
			}
		}
	}

	
	public void checkVacantHouses()
	{
	}




	public void resetTD()
	{
		timeDown = 0;
	}
	
	/// <summary>
	/// Runs one step of the current mode: idle long-press detection, demolish confirmation, or
	/// placement with drag, tap-to-rotate, confirm and cancel. It returns early while the player is
	/// inside, while pinch-zooming, and during the pause after a house is confirmed.
	/// </summary>
	public void updateTownFeatures()
	{
		int		i;
		float 	dist;
		float 	closestDist;
		int		closestObject;
		RaycastHit	hit;
		GameObject tappedFeature;
		Ray						tapRay;

		if(pbs.isInside)
		{
			return;
		}

		if(placingFeature == false && demolishingFeature == false)		// Dont test if player is placing a new feature
		{
			if(Input.GetMouseButtonDown(0))
			{
				if(mousedown==false)
				{
					if(pbs.targetWithShovel==false)
					{
						touchStart = Input.mousePosition;
						touchDiff = Input.mousePosition;
						mousedown=true;
						// The press must last three seconds to count; the mouse-up check below
						// clears mousedown and timeDown, so releasing earlier cancels it.
						timeDown = Time.time + 3f;
						
					}
				}
			}
			if(mousedown)
			{

				// Once the deadline passes, the ray uses the original press point, not the current
				// one, and only an exact collider hit on a stored feature object selects it.
				if((timeDown > 0) && (Time.time > timeDown))
				{
					dist = 99999;
					closestObject = -1;
					if(pbs.hudcontrol.uiIsActive())
					{
						pbs.hudcontrol.closeTheUI();
					}

					tapRay = pbs.maincamera.ScreenPointToRay(touchStart);
					Vector3			landPos = Vector3.zero;
					tappedFeature = null;

					if(Physics.Raycast(tapRay, out hit))
					{	
						tappedFeature = hit.collider.gameObject;
					}
					if(tappedFeature != null)
					{
						// Matching the hit object against townFeatures gives the slot index that
						// enableFeatureMove needs; after that call placingFeature is true, so
						// later calls take the placement path.
						for(i=0;i<getTotalFeatures();i++)
						{
							if(townFeatures[i] == tappedFeature)
							{
								closestObject = i;
								dist = Vector3.Distance(landPos, newTownFeaturePos[i]);
								enableFeatureMove(i);
								Debug.Log("Chosen feature = " + i);
								break;
							}
						}
					}
				}
			}

			if(Input.GetMouseButtonUp(0))
			{
				mousedown = false;
				timeDown = 0;
			}
			return;
		}

		// Buttons are laid out from two thirds up the screen: at 1024x600 rpos is 400, confirm
		// sits at (64,400) and is 180x96, rotate at (122,326) is 64x64, and cancel at (90,252) is
		// 128x64.
		int rpos = (int)(Screen.height - Screen.height / 3);

		confirmButton.pixelInset = new Rect(64, rpos, 180 * xoff, 96 * yoff);
		rotateButton.pixelInset = new Rect(64 + 58 * xoff, rpos - (74 * yoff), 64 * xoff, 64 * yoff);
		cancelButton.pixelInset = new Rect(64 + 26 * xoff, rpos - 148 * yoff, 128 * xoff, 64 * yoff);
		cancelButton.enabled = true;
		cancelButton.gameObject.SetActive(true);


		// The buttons are still laid out during a pinch, but no input is handled until the pinch
		// ends.
		if(pbs.pinchzoom)
		{
			return;
		}

		if(demolishingFeature)
		{
			setFeatureColor(false);

			// Confirm removes the feature picked by getClosestTownFeature and saves through
			// removeTownFeature before the mode is cleared.
			if(pbs.hudcontrol.testIconTapped(confirmButton, 32))
			{
				removeTownFeature(closestFeatureID);
				endDemolish();

			}
			else
			if(pbs.hudcontrol.testIconTapped(cancelButton, 32))
			{
				cancelDemolish();
			}
			return;
		}

		if(pauseOnPlayerHouse > 0)		// Dont set feature down until camera is done moving
		{
			// placingFeature stays true for the two-second pause set on house confirm, which keeps
			// the placement path active until the camera is sent back to the player.
			if(pauseOnPlayerHouse < Time.time)
			{
				placingFeature = false;
				pbs.makeCameraMoveToPlayer();
				pauseOnPlayerHouse = 0;
			}
			return;
		}

		// Confirm needs a placeable position, a release over the confirm button and no open UI.
		if(placeable == true &&  Input.GetMouseButtonUp(0) && pbs.hudcontrol.uiIsActive()==false &&
		   		pbs.hudcontrol.testIconTapped(confirmButton, 8))
		{
			Debug.Log("icon tapped");
			setFeatureColorNormal();
	        confirmButton.enabled=false;
	        rotateButton.enabled=false;
	        cancelButton.enabled=false;
			pbs.hudcontrol.hudIsActive = true;

			pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);
	        pbs.hudcontrol.setLastMessageOffTime(1f);

			// A house is not kept as a feature: the ghost is destroyed and construction is started
			// on the selected plot instead.
			if(isHouse == true)
	        {
	        	Destroy(featureToPlace);

				// The house record is written into the slot for that plot number, with -1 as
				// owner, and saved straight away.
				addNewHouse(buildingPlotSelected, featureID, newHouseWall, newHouseRoof, newHouseWindows, newHouseExtra, -1);
				saveHouses();
				pauseOnPlayerHouse = Time.time + 2;

				playerHouse = buildingPlotSelected;
				pbs.generatedTown.buildingPlots[buildingPlotSelected].GetComponent<BuildingPlotControl>().isPlayerPlot = true;
				// The stored time is now minus one day plus ten minutes: with a system time T it
				// is T - 85800, and the same value is passed to startConstruction below.
				PreviewLabs.PlayerPrefs.SetLong("PHR", (pbs.systemTime- 24*3600) + 10*60);		// 10 mins to build
				
				pbs.tutorialControl.setTutorialPoint(36);
				pbs.swrve.sendCustomEvent("VT.BUILDING.START_BUILD","days",pbs.getTotalDaysPlayed());
	
				pbs.generatedTown.buildingPlots[buildingPlotSelected].GetComponent<BuildingPlotControl>().startConstruction(playerHouse, featureID, (pbs.systemTime- 24*3600) + 10*60, false);
				pbs.hudcontrol.removeObject(HUDControl.UIObjectID.DEED);
				
				PreviewLabs.PlayerPrefs.SetInt("Player House", buildingPlotSelected + 1);
				playerHousePlot = buildingPlotSelected;
				pbs.mrsMottershead.setActionComplete(MrsMottersheadControl.playerRequiredActions.PLACEHOUSE);

				// play construction sound
				pbs.sfx.play3DSoundFX(SoundFXController.fx.SFX_CONSTRUCTION, 
						pbs.generatedTown.buildingPlots[buildingPlotSelected].transform.position, 1.0f);
				PreviewLabs.PlayerPrefs.SetInt("FirstConstruction",1);
				pbs.setupLocalNotification(10*60, "Your new house is complete!");

				// remove words if mottershead trigger began this
				if(pbs.mrsMottershead.tutorialOn == false)
				{
					pbs.hudcontrol.showMessage(pbs.dialogControl.dt.newHouseReady, 8f);
				}
				pbs.bigSaveAll();
			}
			else
			{
				// A moved feature keeps its existing slot; only its position and rotation are
				// overwritten, and endExistingFeatureMove saves them.
				if(existingFeatureMove == true)
				{
					newTownFeaturePos[existingFeatureTab] = featureToPlace.transform.position;
					newTownFeatureRot[existingFeatureTab] = featureRotation;
					endExistingFeatureMove();
					return;
				}

				// The new feature is appended before saving, so the saved string already includes
				// it.
				addTownFeature();
				saveTownFeatures();

				pbs.generatedTown.benches = GameObject.FindGameObjectsWithTag("Bench");
				// The first three feature placements use the newFeature2 dialog for the cutscene
				// and raise the NewFeaturePlace counter; later placements use newFeature.
				if(PreviewLabs.PlayerPrefs.GetInt("NewFeaturePlace") < 3)
				{
					pbs.initCutscene(4, featureToPlace, pbs.dialogControl.dt.newFeature2, 10);
					int n = PreviewLabs.PlayerPrefs.GetInt("NewFeaturePlace");
					n++;
					PreviewLabs.PlayerPrefs.SetInt("NewFeaturePlace",n);
				}
				else
				{
					pbs.initCutscene(4, featureToPlace, pbs.dialogControl.dt.newFeature, 10);
				
				}
				placingFeature = false;

				// The collider list is gathered again so the player's collision checks include the
				// object just placed.
				pbs.collisionObjects = (Collider[])FindObjectsOfType(typeof(Collider));

				pbs.swrve.sendCustomEvent("VT.ECONOMY.USE_UPGRADE", "itemId", 
						tfui.getFeatureName(currentTownFeature));

				pbs.setNextSave(10);
			}
			return;
		}

		// Cancel on a moved feature puts it back at its saved position and rotation. On a new
		// feature it destroys the ghost.
		if(Input.GetMouseButtonUp(0) && pbs.hudcontrol.uiIsActive()==false &&
		   					placingFeature && pbs.hudcontrol.testMouseOverIcon(cancelButton))
		{
			Debug.Log("icon2 tapped");
			if(existingFeatureMove == true)
			{
				featureToPlace.transform.position = newTownFeaturePos[existingFeatureTab];

				Quaternion rotation = featureToPlace.transform.rotation;
				Vector3  rot = rotation.eulerAngles;
				// The saved quarter turns are masked to 0-3 and turned back into a y angle, so 3
				// gives 270 degrees.
				rot.y = 90 * (newTownFeatureRot[existingFeatureTab] & 3);
				rotation.eulerAngles = rot;
				featureToPlace.transform.rotation = rotation;
				endExistingFeatureMove();


				// Path graphs are refreshed over the restored bounds with false, pairing with the
				// call that passed true when the move began.
				Bounds b = featureToPlace.GetComponent<Collider>().bounds;
				pbs.player.GetComponent<ObjectPathController>().updateAllGraphs(b.center, b.size, false, 1);

			}
			else
			{
				destroyFeature();
			}
			pbs.hudcontrol.hudIsActive = true;
			return;
		}

		// Touches over the confirm button are ignored here so they cannot start a drag or a
		// rotate.
		if(pbs.hudcontrol.testMouseOverIcon(confirmButton))
		{
			return;
		}

		if(Input.GetMouseButtonDown(0))									// Test touch down
		{
			if(mousedown==false)
			{
				touchStart = Input.mousePosition;
				touchDiff = Input.mousePosition;
				mousedown=true;
			}
		}
		if(Input.GetMouseButton(0))
		{
			touchContinue = Input.mousePosition;
			// A drag begins once the pointer moves more than 16 pixels from the press point and
			// then continues until release.
			if(Vector2.Distance(touchStart,touchContinue) > 16.0f || positioningFeature == true)
			{
				// Check that positioning begins above UI
				if(touchStart.y > Screen.height - 60.0f * touchyadj)
				{
				}
				else
				if(touchStart.y < pbs.hudcontrol.getUIYpos() && touchStart.x < pbs.hudcontrol.getUIWidth())
				{
				}
				else
				{
					// Touches that begin in the top strip of 60*touchyadj pixels or inside the HUD
					// panel area never start a drag; otherwise the buttons hide while dragging.
					positioningFeature = true;
					confirmButton.enabled=false;
					rotateButton.enabled=false;
				}
			}
		}
		if(Input.GetMouseButtonUp(0))									// Test touch up
		{
			if(touchStart.y > Screen.height - 60.0f * touchyadj)
			{
			}
			else
			if(touchStart.y < pbs.hudcontrol.getUIYpos() && touchStart.x < pbs.hudcontrol.getUIWidth())
			{
			}
			else
			{
				// A short tap outside the HUD, with no drag, rotates a placeable non-house feature
				// by a quarter turn.
				if(positioningFeature==false && isHouse==false && placeable==true)
				{
					Quaternion r = featureToPlace.transform.rotation;
					Vector3 rot = r.eulerAngles;
					rot.y += 90;
					if(rot.y >= 360)
					{
						rot.y = 0;
					}
					// featureRotation wraps with the mask: from 3 it goes to 4 and then back to 0,
					// in step with the angle wrapping from 270 to 0.
					featureRotation++;
					featureRotation &= 3;
					Debug.Log("Rotate feature " + featureRotation + "   angle = " + rot.y);

					r.eulerAngles = rot;
					featureToPlace.transform.rotation = r;
					pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SWAP);
				}
			}
			

			
			positioningFeature = false;
			mousedown=false;
			
			// On release the buttons return only if the last position was placeable, and a house
			// ghost snaps to the nearest free plot.
			if(placeable==true)
			{
				confirmButton.enabled=true;
				if(isHouse == false)
				{
					rotateButton.enabled=true;
				}
				else
				{
					setHouseInNearestPlot();
				}
				cancelButton.enabled=true;
			}
		}
		
		if(positioningFeature)
		{
			positionFeature();
		}

		// While a placeable house is shown, the camera focus eases a tenth of the way toward it on
		// each call.
		if(isHouse && placeable && featureToPlace != null)
		{
			pbs.cameraFocus.x = Mathf.Lerp(pbs.cameraFocus.x, featureToPlace.transform.position.x, 0.1f);
			pbs.cameraFocus.z = Mathf.Lerp(pbs.cameraFocus.z, featureToPlace.transform.position.z, 0.1f);
		}

		if(placeable && !positioningFeature)
		{
			if(isHouse)
			{
				pbs.hudcontrol.showMessage(pbs.dialogControl.dt.dragHouse, 600);
			}
			else
			{
				pbs.hudcontrol.showMessage("Placing New Feature.", 600);
			}
		}
	}

	/// <summary>
	/// Leaves move mode for an existing feature and saves all features; both the confirm and cancel
	/// paths for a move end here.
	/// </summary>
	void endExistingFeatureMove()
	{
		placingFeature = false;
		confirmButton.enabled=false;
		rotateButton.enabled=false;
		cancelButton.enabled=false;
		pbs.hudcontrol.hudIsActive = true;
		existingFeatureMove = false;
		pbs.hudcontrol.setLastMessageOffTime(1f);
		pbs.makeCameraMoveToPlayer();
		saveTownFeatures();
		timeDown = 0;
	}
	
	/// <summary>
	/// Moves the object under the pointer onto the grid, clamps it to the map, then sets placeable,
	/// the button states and the tint from the collision tests. Called during drags and once when
	/// placement starts.
	/// </summary>
	void positionFeature()
	{
		Vector3 		planeorient = new Vector3(0.0f, 1f, 0f);
		Vector3 		planePoint = new Vector3(0.0f, 0f, 1000f);

		Vector3 		touchPos = Input.mousePosition;
		Ray 			ray = pbs.maincamera.ScreenPointToRay(touchPos);
		// A plane with an upward normal through (0,0,1000) is the y = 0 ground plane, so the ray
		// meets the ground under the pointer.
		Plane 			landplane = new Plane(planeorient, planePoint);
		float 			dist;
		Vector3 		forward = pbs.maincamera.transform.TransformDirection(Vector3.forward);
		forward.y = 0.0f;
		forward = forward.normalized;
		landplane.Raycast(ray, out dist);

		Vector3 		w = ray.GetPoint(dist);
			
		// With no button held the object keeps its current spot, so a call at placement start only
		// re-tests placeability where it already stands.
		if(!Input.GetMouseButton(0))
		{
			w = featureToPlace.transform.position;
		}
		w.y = featureToPlace.transform.position.y;
		// The height is kept from the object itself, and the point is snapped to the grid before
		// clamping.
		w = pbs.getGridPos(w);
		Debug.Log("Positioning Feature at " + w);

		// The hard clamp keeps features inside the playable map rectangle, on the even
		// coordinates that the save needs.
		if(w.x < -250)
			w.x = -250;
		if(w.x > 244)
			w.x = 244;
		if(w.z > 196)
			w.z = 196;
		if(w.z < -214)
			w.z = -214;
		
		bool regionClosed = false;
		if(!isHouse)
		{
			// Inside the inner border no extra test is made; only between it and the hard clamp
			// does a non-house feature need a free area at its moved bounds.
			if(w.x < -244 || w.x > 230 || w.z < -200 || w.z > 180)
			{
				Bounds b = featureToPlace.GetComponent<Collider>().bounds;
				Vector3 pos = b.center;
				pos.x = w.x;
				pos.z = w.z;
				b.center = pos;
				
				if(pbs.playerOPC.getFreeArea(b) == false)
				{
					regionClosed = true;
				}
			}
		}

		featureToPlace.transform.position = w;
		currentTownFeaturePos = w;

		if(isHouse)
		{
			pbs.cameraFocus.x = Mathf.Lerp(pbs.cameraFocus.x, w.x, 0.05f);
			pbs.cameraFocus.z = Mathf.Lerp(pbs.cameraFocus.z, w.z, 0.05f);
		}
		else
		{
			pbs.cameraFocus.x = Mathf.Lerp(pbs.cameraFocus.x, w.x, Time.smoothDeltaTime / 2.0f);
			pbs.cameraFocus.z = Mathf.Lerp(pbs.cameraFocus.z, w.z, Time.smoothDeltaTime / 2.0f);
		}

		// Houses are only tested against collisions outside the plot, and the rotate button stays
		// off for them.
		if(isHouse)
		{
			if(pbs.testCollisionOutsidePlot(featureToPlace))		// Not placeable
			{
				setFeatureColor(false);
				placeable = false;
				confirmButton.enabled=false;
				rotateButton.enabled=false;
			}
			else
			{
				setFeatureColor(true);
				placeable = true;
				confirmButton.enabled=true;
				rotateButton.enabled=false;
				cancelButton.enabled=true;
			}
		}
		else
		{
			// A non-house feature is blocked by a closed border region, a landmark collision, or
			// the northern lands while the bridge is not fixed.
			if(regionClosed == true || pbs.testLandmarkCollision(featureToPlace) || 
			   (pbs.bridgeIsFixed == false && pbs.testTapOnNorthernLands(featureToPlace.transform.position) == true))		// Not placeable
			{
				placeable = false;
				confirmButton.enabled=false;
				rotateButton.enabled=false;
				setFeatureColor(false);
				Debug.Log("Feature not placeable");
			}
			else
			{
				placeable = true;
				confirmButton.enabled=true;
				rotateButton.enabled=true;
				cancelButton.enabled=true;
				setFeatureColor(true);
				Debug.Log("Feature is placeable");
			}
		}
		pbs.dragMap = true;
	}

	/// <summary>
	/// Starts placing a new feature of type fnum: it spawns the prefab, resets its scale and
	/// rotation, and caches its materials, then places it ten units toward negative z from the
	/// camera focus and runs positionFeature once.
	/// </summary>
	public void createTownFeature(int fnum)
	{
		existingFeatureMove=false;

		confirmButton.texture = confirmPlacement;
		currentTownFeature = fnum;
		isHouse = false;

		GameObject 		temp = (GameObject)Instantiate(tfui.features[fnum]);
		temp.SetActive(true);

		temp.layer = 0;
		Transform[] t = temp.GetComponentsInChildren<Transform>();
		for(int i=0;i<t.Length;i++)
		{
			t[i].gameObject.layer = 0;
		}

		// Scale is reset from tfui so that every copy of a type has the same size.
		temp.transform.localScale = tfui.getFeatureOriginalScale(fnum);
		featureToPlace = temp;

		Quaternion rotation = featureToPlace.transform.rotation;
		Vector3  rot = rotation.eulerAngles;
		rot.y = 0;
		rotation.eulerAngles = rot;
		featureToPlace.transform.rotation = rotation;
		featureRotation = 0;

		// Particles are stopped while the ghost is placed; setFeatureColorNormal starts them again
		// on confirm.
		ps = null;
		ps = featureToPlace.GetComponentInChildren<ParticleSystem>();
		if(ps != null)
		{
			ps.Stop();
		}
		
		getObjectMeshes(featureToPlace);

		placingFeature = true;
		featureID = fnum;
		Vector3 pos = pbs.cameraFocus;
		pos.z -= 10;

		pos.y = temp.transform.position.y;
		temp.transform.position = pos;

		setFeatureColor(true);

		// positioningFeature stays true until the next release, so the ghost follows the pointer
		// from the first drag.
		positioningFeature = true;
		positionFeature();

		pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);

	}

	/// <summary>
	/// Picks up the placed feature in slot fnum for moving: it frees its path-graph area, reads its
	/// current quarter turns, and moves it to the camera focus in placement mode.
	/// </summary>
	private void enableFeatureMove(int fnum)
	{
		confirmButton.texture = confirmPlacement;
		currentTownFeature = newTownFeatures[fnum];
		isHouse = false;
		existingFeatureMove=true;
		existingFeatureTab = fnum;

		featureToPlace = townFeatures[fnum];

		// The collider bounds grow by one unit in x and z before the graph update with true, so a
		// slightly larger area than the object is refreshed.
		Bounds b = townFeatures[fnum].GetComponent<Collider>().bounds;
		Vector3 size = b.size;
		size.x+=1;
		size.z+=1;
		pbs.player.GetComponent<ObjectPathController>().updateAllGraphs(b.center, size, true, 1);

		Quaternion rotation = featureToPlace.transform.rotation;
		Vector3  rot = rotation.eulerAngles;
		// The y angle is cast to int before dividing: 180 gives 2 and 270 gives 3, and the mask
		// keeps the result in 0-3.
		featureRotation = ((int)rot.y / 90) & 3;


		ps = null;
		ps = featureToPlace.GetComponentInChildren<ParticleSystem>();
		if(ps != null)
		{
			ps.Stop();
		}
		getObjectMeshes(featureToPlace);

		placingFeature = true;
		featureID = newTownFeatures[fnum];

		Vector3 pos = pbs.cameraFocus;
		pos.z -= 10;

		pos.y = featureToPlace.transform.position.y;
		featureToPlace.transform.position = pos;

		positioningFeature = true;
		positionFeature();

		pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);

	}

	/// <summary>
	/// Caches each material's shader, and its colour where it has _Color, into the shared arrays,
	/// and stores the total in totShaders.
	/// </summary>
	void getObjectMeshes(GameObject g)
	{
		objectmeshes = g.GetComponentsInChildren<MeshRenderer>();
		totShaders = 0;
		for(int h=0;h<objectmeshes.Length;h++)
		{
			for(int i=0;i<objectmeshes[h].materials.Length;i++)
			{
				shaders[totShaders] = objectmeshes[h].materials[i].shader;
				if(objectmeshes[h].materials[i].HasProperty("_Color"))
				{
					colors[totShaders] = objectmeshes[h].materials[i].color;
				}
				else
				{
				}
				totShaders++;
			}
		}
	}

	/// <summary>
	/// Destroys the ghost and leaves placement mode, clearing the selected deed or scroll icon for
	/// featureID depending on whether a house was being placed.
	/// </summary>
	public void destroyFeature()
	{
		Destroy(featureToPlace);
		placingFeature = false;
		confirmButton.enabled=false;
		rotateButton.enabled=false;
		cancelButton.enabled=false;

		pbs.hudcontrol.hudIsActive = true;
        pbs.hudcontrol.setLastMessageOffTime(1f);
		pbs.makeCameraMoveToPlayer();
		
		if(isHouse == true)
		{
			pbs.hudcontrol.disableSelectedIcon(HUDControl.UIObjectID.DEED, featureID, 0);
		}
		else
		{
			pbs.hudcontrol.disableSelectedIcon(HUDControl.UIObjectID.SCROLL, featureID, 0);
		}

	}

	/// <summary>
	/// Starts placing house type fnum with random wall, roof and window styles (each from
	/// Random.value times 5, truncated), no extra and colour 0. The ghost is turned to face 180
	/// degrees and snapped to the nearest free plot before positionFeature tests it.
	/// </summary>
	public void createTownHouse(int fnum)
	{
		Debug.Log ("Create Town House " + fnum);

		currentTownFeature = fnum;
		isHouse = true;

		GameObject 		temp = (GameObject)Instantiate(tfui.houses[fnum]);
		temp.SetActive(true);

		// These picks are held in the newHouse fields until confirm passes them to addNewHouse.
		newHouseWall = (int)(Random.value * 5);
		newHouseRoof = (int)(Random.value * 5);
		newHouseWindows = (int)(Random.value * 5);
		newHouseExtra = -1;
		newHouseColor = 0;

		temp.GetComponent<HouseControl>().initHouseStyle((HouseControl.houseStyles) newHouseWall, 
		                             (HouseControl.houseStyles) newHouseRoof, 
		                             (HouseControl.houseStyles) newHouseWindows, 
		                             newHouseColor,
		                             newHouseExtra);

		temp.layer = 0;
		Transform[] t = temp.GetComponentsInChildren<Transform>();
		for(int i=0;i<t.Length;i++)
		{
			t[i].gameObject.layer = 0;
		}


		featureToPlace = temp;
		objectmeshes = featureToPlace.GetComponentsInChildren<MeshRenderer>();
		totShaders = 0;
		for(int h=0;h<objectmeshes.Length;h++)
		{
			
			for(int i=0;i<objectmeshes[h].materials.Length;i++)
			{
				shaders[totShaders] = objectmeshes[h].materials[i].shader;
				if(objectmeshes[h].materials[i].HasProperty("_Color"))
				{
					colors[totShaders] = objectmeshes[h].materials[i].color;
				}
				totShaders++;
			}
		}
		
		Quaternion rotation = featureToPlace.transform.rotation;
		Vector3  rot = rotation.eulerAngles;
		rot.y = 180;
		rotation.eulerAngles = rot;
		featureToPlace.transform.rotation = rotation;

		objectmeshes = featureToPlace.GetComponentsInChildren<MeshRenderer>();
		totShaders = 0;

	
		placingFeature = true;
		featureID = fnum;
		Vector3 pos = pbs.cameraFocus;
		
		pos.y = temp.transform.position.y;
		temp.transform.position = pos;
		
		Vector3 			s = temp.transform.localScale;

		setFeatureColor(true);
		// The snap must run before positionFeature, which only re-tests the current spot because
		// no button is held.
		setHouseInNearestPlot();

		
		positionFeature();

		pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);

	}
	
	/// <summary>
	/// Shows the placement verdict: house materials switch to a transparent shader tinted green or
	/// red, while non-house features only get a message, and demolish mode has its own confirmation
	/// text.
	/// </summary>
	void setFeatureColor(bool ok)
	{
		for(int h=0;h<objectmeshes.Length;h++)
		{
			for(int i=0;i<objectmeshes[h].materials.Length;i++)
			{
				if(isHouse)
				{
					objectmeshes[h].materials[i].shader = Shader.Find("DT Shaders/DiffTransparent");
				}

				if(Time.time > flash)
				{
					flash = Time.time + .5f;
				}
				if(normColor)
				{
					if(isHouse)
					{
						objectmeshes[h].materials[i].color = new Color(1f,1f,1f,1f);
					}

				}
				else
				if(ok)
				{
					if(isHouse)
					{
						objectmeshes[h].materials[i].color = new Color(0f,1f,0f,1f);
					}

					pbs.hudcontrol.showMessage(pbs.dialogControl.dt.goodPlace, 600);
				}
				else
				{
					if(isHouse)
					{
						objectmeshes[h].materials[i].color = new Color(1f,0f,0f,1f);
					}

					if(demolishingFeature == true)
					{
						pbs.hudcontrol.showMessage("Are you sure you want to demolish the " + featureToDemolishName + "?", 600);
					}
					else
					if(isHouse)
					{
						pbs.hudcontrol.showMessage(pbs.dialogControl.dt.needPlot, 600);
					}
					else
					{
						pbs.hudcontrol.showMessage(pbs.dialogControl.dt.cannotPlace, 600);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Writes the cached shaders and colours back onto the materials in cache order; it acts only
	/// for houses, and it skips slots with no cached shader.
	/// </summary>
	void restoreFeatureColor()
	{
		int		s;

		s=0;
		if(isHouse == false)
		{
			return;
		}
		if(objectmeshes == null)
		{
			return;
		}

		for(int h=0;h<objectmeshes.Length;h++)
		{
			for(int hh=0;hh<objectmeshes[h].materials.Length;hh++)
			{
				if(shaders[s] != null)
				{
					objectmeshes[h].materials[hh].shader = shaders[s];
					objectmeshes[h].materials[hh].color = colors[s];
				}
				s++;
			}
		}
	}

	/// <summary>
	/// Finishes a confirmed non-house placement: the path graphs are updated over the feature's
	/// bounds with false, its particles play again, and for a new feature its scroll icon is
	/// removed.
	/// </summary>
	void setFeatureColorNormal()
	{
		int		s;



		s=0;
		if(isHouse == true)
		{
			return;
		}

		restoreFeatureColor();

		Bounds b = featureToPlace.GetComponent<Collider>().bounds;
		pbs.player.GetComponent<ObjectPathController>().updateAllGraphs(b.center, b.size, false, 1);
		

		ParticleSystem ps = featureToPlace.GetComponentInChildren<ParticleSystem>();
		if(ps != null)
		{
			ps.Play();
		}

		if(existingFeatureMove == false)
		{
			pbs.hudcontrol.removeObjectID(HUDControl.UIObjectID.SCROLL, featureID);
		}

	}

	public string getFeatureName(int type)
	{
		return tfui.getFeatureName(type);
	}

	public int getTotTownFeatures()
	{
		return totNewTownFeatures;
	}

	/// <summary>
	/// Returns the distance to the nearest placed feature within 1000 units, truncated to an int,
	/// and records that feature's slot in closestFeatureID. If none is closer, it returns 1000 and
	/// leaves closestFeatureID unchanged.
	/// </summary>
	public int getClosestTownFeature()
	{
		int i;
		float dist = 1000;
		int found = -1;
		for(i=0;i<totNewTownFeatures;i++)
		{
			if(Vector3.Distance(newTownFeaturePos[i],pbs.player.transform.position) < dist)
			{
				dist = Vector3.Distance(newTownFeaturePos[i],pbs.player.transform.position);
				found = i;
				closestFeatureID = i;
			}
		}
		return (int)dist;
	}

	/// <summary>
	/// Enters demolish mode for the feature found by getClosestTownFeature, caching its materials
	/// and name for the confirm message.
	/// </summary>
	public void initDemolish()
	{
		demolishingFeature = true;
		confirmButton.enabled = true;
		rotateButton.enabled = false;
		cancelButton.enabled = true;
		confirmButton.texture = confirmDemolition;

		getObjectMeshes(townFeatures[closestFeatureID]);
		featureToDemolishName = pbs.townFeatureUI.getFeatureName(newTownFeatures[closestFeatureID]);

	}

	/// <summary>
	/// Leaves demolish mode without removing anything and clears the message and the demolition
	/// icon.
	/// </summary>
	public void cancelDemolish()
	{
		restoreFeatureColor();
		demolishingFeature = false;
		confirmButton.enabled=false;
		rotateButton.enabled=false;
		cancelButton.enabled=false;
		pbs.hudcontrol.showMessage(" ", -1);
		pbs.hudcontrol.disableSelectedIcon(HUDControl.UIObjectID.DEMOLITION, 0, 0);
		pbs.hudcontrol.hudIsActive = true;
	}

	/// <summary>
	/// Leaves demolish mode after a removal and takes the demolition icon away.
	/// </summary>
	void endDemolish()
	{
		demolishingFeature = false;
		confirmButton.enabled=false;
		rotateButton.enabled=false;
		cancelButton.enabled=false;
		pbs.hudcontrol.showMessage(" ", -1);
		pbs.hudcontrol.removeObjectSelected(HUDControl.UIObjectID.DEMOLITION, 0);
		pbs.hudcontrol.hudIsActive = true;
	}

	/// <summary>
	/// Frees the feature's path-graph area (bounds widened by one unit), destroys it, closes the
	/// gap in the parallel arrays and saves.
	/// </summary>
	void removeTownFeature(int f)
	{
		Bounds b = townFeatures[f].GetComponent<Collider>().bounds;
		Vector3 size = b.size;
		size.x+=1;
		size.z+=1;
		pbs.player.GetComponent<ObjectPathController>().updateAllGraphs(b.center, size, true, 1);

		Destroy(townFeatures[f]);
		// Later entries move down one slot to keep the arrays packed: removing slot 1 of 3 moves
		// slot 2 to 1 and leaves a count of 2.
		for(int i=f;i<totNewTownFeatures-1;i++)
		{
			townFeatures[i] = townFeatures[i+1];
			newTownFeatures[i] = newTownFeatures[i+1];
			newTownFeatureRot[i] = newTownFeatureRot[i+1];
			newTownFeaturePos[i] = newTownFeaturePos[i+1];
		}
		totNewTownFeatures--;
		saveTownFeatures();
	}

	/// <summary>
	/// Appends the placed ghost with its type, rotation and position as the next slot.
	/// </summary>
	void addTownFeature()
	{
		townFeatures[totNewTownFeatures] = featureToPlace;

		newTownFeatures[totNewTownFeatures] = currentTownFeature;
		newTownFeatureRot[totNewTownFeatures] = featureRotation;
		newTownFeaturePos[totNewTownFeatures] = currentTownFeaturePos;
		totNewTownFeatures++;

		int i;

		// check NPCs that requested this item
		for(i=0;i<pbs.totalNPCs;i++)
		{
			NPCControl npc = pbs.otherCharacters[i].GetComponent<NPCControl>();

			// Only an NPC whose request for this type is in state 1 moves to state 2, and only the
			// first match is changed.
			if( npc.featureRequest == currentTownFeature && npc.featureRequestMade == 1)
			{
				npc.featureRequestMade = 2;
				break;		// There will only be 1 NPC that requested this!
			}
		}
	}

	/// <summary>
	/// Packs each feature into four characters (type+1, encoded x, encoded z, rotation+1) and ends
	/// the data with two zero characters. Every stored value is shifted so that it is not zero,
	/// keeping real data apart from the terminator.
	/// </summary>
	public void saveTownFeatures()
	{
		int 		i;
		int			offset = 0;
		int			c = -1;
		string 		townFeaturesSaveString;
		char[] 		charArray = new char[4096];
		
		for(i=0;i<totNewTownFeatures;i++)
		{
			charArray[offset] = (char)(newTownFeatures[i] + 1);
			// A negative coordinate is stored as -x+1 before the shared ++, so on the even grid
			// that placement keeps to it comes out even; a positive one comes out odd.
			// restoreTownFeatures relies on that parity. Example: x = -10 saves as 12 and x = 10
			// saves as 11.
			if(newTownFeaturePos[i].x < 0)
				charArray[offset + 1] = (char) (-newTownFeaturePos[i].x + 1); 
			else
				charArray[offset + 1] = (char) (newTownFeaturePos[i].x);		// Cant have negative numbers for char
			charArray[offset + 1]++;
			if(newTownFeaturePos[i].z < 0)
				charArray[offset + 2] = (char) (-newTownFeaturePos[i].z + 1); 
			else
				charArray[offset + 2] = (char) (newTownFeaturePos[i].z);		// Cant have negative numbers for char
			charArray[offset + 2]++;
			// Rotation 0-3 is stored as 1-4.
			charArray[offset + 3] = (char) (newTownFeatureRot[i] + 1);
			offset+=4;										// Save 4 chars per feature
		}
		
		// restoreTownFeatures stops at the first zero character where a record would begin.
		charArray[offset] = (char)0;		// TERMINATOR!
		charArray[offset+1] = (char)0;		// TERMINATOR!
		townFeaturesSaveString = new string(charArray);
		
		PreviewLabs.PlayerPrefs.SetString("TownFeatures",townFeaturesSaveString);

	}

	/// <summary>
	/// Rebuilds the feature arrays and objects from the packed string, undoing the +1 shifts and
	/// the sign parity on x and z. Features restore with y = 0.
	/// </summary>
	public void restoreTownFeatures()
	{
		int			offset = 0;
		int			c;
		int			x, z;
		int 		f;
		int			r;
		
		char[] 		charArray = new char[4096];
		totNewTownFeatures = 0;

		string townFeaturesSaveString = PreviewLabs.PlayerPrefs.GetString("TownFeatures");
		if(townFeaturesSaveString != null)
		{
			charArray = townFeaturesSaveString.ToCharArray();
	
			offset = 0;
			while(offset < charArray.Length)
			{
				// Parsing stops at the terminator, so an empty string or a leading zero character
				// restores no features.
				if(charArray[offset] == (char)0)		// TERMINATOR!
				{
					break;
				}

				f = (int)charArray[offset] - 1;
				x = (int)charArray[offset+1] - 1;
				// Only even whole-number coordinates survive this round trip: the save casts to char
				// and drops any fraction, and an odd one decodes with the wrong sign.
				if(x % 2 == 1)
				{
					x-=1;
					x = -x;
				}
				z = (int)charArray[offset+2] - 1;
				if(z % 2 == 1)
				{
					z-=1;
					z = -z;
				}

				r = (int)charArray[offset+3] - 1;
				newTownFeatures[totNewTownFeatures] = f;
				newTownFeatureRot[totNewTownFeatures] = r;
				newTownFeaturePos[totNewTownFeatures] = new Vector3(x,0,z);

				// restoreFeature is called before the count rises, so it fills the slot that
				// matches index totNewTownFeatures.
				restoreFeature(totNewTownFeatures);


				totNewTownFeatures++;

				offset+=4;
			}
		}
	}

	public int getTotalFeatures()
	{
		return totNewTownFeatures;
	}

	/// <summary>
	/// Finds the first feature of type 2 or 14 within 25 units of pnt and sets its BinControl full
	/// flag.
	/// </summary>
	public bool getBin(Vector3 pnt)
	{
		int i;
		for(i=0;i<getTotalFeatures();i++)
		{
			if(newTownFeatures[i] == 2 || newTownFeatures[i] == 14)
			{
				if(Vector3.Distance(townFeatures[i].transform.position, 
										pnt) < 25f)
				{	
					BinControl b = townFeatures[i].GetComponent<BinControl>();
					if(b != null)
					{
						b.full = true;
						Debug.Log("Grab rubbish!");
					}
					 // A type match in range returns true even when the object has no BinControl.
					 return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Sums the cost of every placed feature and divides by 10000, capped at 2: a total of 15000
	/// gives 1.5, and 30000 or more gives 2.
	/// </summary>
	public float getFeatureBeautyLevel()
	{
		int		i;
		float	tot = 0;
		float 	ang;

		for(i=0;i<totNewTownFeatures;i++)
		{
			tot += pbs.townFeatureUI.getFeatureCost(newTownFeatures[i]);
		}
		if(tot <= 0) return 0;
		ang = tot  / 10000.0f;	// max is 2
		if(ang > 2) ang= 2;
		return ang;
	}

	/// <summary>
	/// Spawns the saved feature in slot i at its stored position and quarter turns, marks its
	/// bounds in the path graphs with false and starts its particles.
	/// </summary>
	private void restoreFeature(int i)
	{
		int 		j;
		
		GameObject temp = (GameObject)Instantiate(tfui.features[newTownFeatures[i]]);
		temp.SetActive(true);

		temp.layer = 0;
		Transform[] t = temp.GetComponentsInChildren<Transform>();
		for(j=0;j<t.Length;j++)
		{
			t[j].gameObject.layer = 0;
		}

		temp.transform.localScale = tfui.getFeatureOriginalScale(newTownFeatures[i]);
		temp.transform.position = newTownFeaturePos[i];
		featureToPlace = temp;
		Quaternion rotation = featureToPlace.transform.rotation;
		Vector3  rot = rotation.eulerAngles;
		rot.y = newTownFeatureRot[i] * 90;
		rotation.eulerAngles = rot;
		featureToPlace.transform.rotation = rotation;

		Bounds b = featureToPlace.GetComponent<Collider>().bounds;
		pbs.player.GetComponent<ObjectPathController>().updateAllGraphs(b.center, b.size, false, 1);

		ps = featureToPlace.GetComponentInChildren<ParticleSystem>();
		if(ps != null)
		{
			ps.Play();
		}
		// The object goes into the slot at totNewTownFeatures, which equals i when called from
		// restoreTownFeatures.
		townFeatures[totNewTownFeatures] = temp;

	}

	/// <summary>
	/// Snaps the house ghost to the nearest plot with no construction started. If every plot has
	/// started, plot 0 is used.
	/// </summary>
	private void setHouseInNearestPlot()
	{
		float		d=9999;
		int			close=0;

		int i;
		for(i=0;i<pbs.generatedTown.buildingPlots.Length;i++)
		{
			if(pbs.generatedTown.buildingPlots[i].GetComponent<BuildingPlotControl>().constructionStartedTime > 0)
			{
				continue;
			}
			if(Vector3.Distance(featureToPlace.transform.position, pbs.generatedTown.buildingPlots[i].transform.position) < d)
			{
				d = Vector3.Distance(featureToPlace.transform.position, pbs.generatedTown.buildingPlots[i].transform.position);
				close = i;
			}
		}
		// The ghost sits 4 units in x and 16 in z from the plot origin.
		Vector3 pos = pbs.generatedTown.buildingPlots[close].transform.position;
		pos.y = featureToPlace.transform.position.y;
		pos.x += 4.0f;
		pos.z += 16;
		featureToPlace.transform.position = pos;
		buildingPlotSelected = close;
		playerHouse = buildingPlotSelected;

	}

	/// <summary>
	/// Records a house in the slot for plotNumber. A plotNumber of -1 draws random plots until one
	/// has no house reference and is not the player's, and marks it taken; it returns null if the
	/// draw falls past the plot array.
	/// </summary>
	public BuildingPlotControl addNewHouse(int plotNumber, int id, int wall, int roof, int windows, int extra, int isNPCHouse)		// plotNumber -1 = get free one
	{
		while(plotNumber == -1)
		{
			int p = (int) (Random.value * pbs.generatedTown.totalBuildingPlots);

			if(p >= pbs.generatedTown.buildingPlots.Length)
			{
				return null;
			}
			if(pbs.generatedTown.buildingPlots[p].GetComponent<BuildingPlotControl>().houseRef == -1 &&
					!pbs.generatedTown.buildingPlots[p].GetComponent<BuildingPlotControl>().isPlayerPlot)
			{
				plotNumber = p;
				pbs.generatedTown.buildingPlots[p].GetComponent<BuildingPlotControl>().houseID = 0;
				pbs.generatedTown.buildingPlots[p].GetComponent<BuildingPlotControl>().houseRef = p;
			}
		}


		Debug.Log ("Add new house " + plotNumber);
		// The house arrays are indexed by plot number, so plotNumber must be below 16.
		housesID[plotNumber] = id;
		housesT[plotNumber] = pbs.systemTime;
		housesWall[plotNumber] = wall;
		housesRoof[plotNumber] = roof;
		housesWindows[plotNumber] = windows;
		housesExtra[plotNumber] = extra;
		housesPlot[plotNumber] = plotNumber;
		housesOwner[plotNumber] = isNPCHouse;
		housesForSale[plotNumber] = 0;

		return pbs.generatedTown.buildingPlots[plotNumber].GetComponent<BuildingPlotControl>();
	}

	/// <summary>
	/// Assigns an owner to house slot i, clears its for-sale flag and saves.
	/// </summary>
	public BuildingPlotControl setHouseOwner(int i, int npc)
	{
		housesOwner[i] = npc;
		housesForSale[i] = 0;
		saveHouses();
		return pbs.generatedTown.buildingPlots[i].GetComponent<BuildingPlotControl>();
	}

	public void replaceHouseStyle(int i, int wall, int roof, int windows, int col, int extra)
	{
		housesWall[i] = wall;
		housesRoof[i] = roof;
		housesWindows[i] = windows;
		housesExtra[i] = extra;
		housesColor[i] = col;
		saveHouses();
 	}

	/// <summary>
	/// Writes all 16 house slots, each as nine shifted characters followed by the decimal digits of
	/// its time, and ends the data with two zero characters.
	/// </summary>
	public void saveHouses() 
	{
		int 		i;
		int 		j;
		int			offset = 0;
		int			c = -1;

		string 		housesSaveString;
		char[] 		charArray = new char[4096];
		
		for(i=0;i<housesID.Length;i++)
		{
			charArray[offset] = (char)(housesID[i] + 1);
			charArray[offset + 1] = (char) (housesPlot[i] + 1);
			// Owner and extra can be -1, so they are shifted by 10: -1 is stored as 9 rather than
			// as the zero terminator.
			charArray[offset + 2] = (char)(housesOwner[i]+10);
			charArray[offset + 3] = (char)(housesWall[i]+1);
			charArray[offset + 4] = (char) (housesRoof[i] + 1);
			charArray[offset + 5] = (char) (housesWindows[i] + 1);
			charArray[offset + 6] = (char)(housesExtra[i]+10);
			charArray[offset + 7] = (char) (housesColor[i] + 1);
			charArray[offset + 8] = (char) (housesForSale[i] + 1);
			// A slot with no time is given the current system time before it is written.
			if(housesT[i] == 0)
			{
				housesT[i] = pbs.systemTime;
			}

			string s = "" + housesT[i];
			char[] sc = s.ToCharArray();
			for(j=0;j<sc.Length;j++)
			{
				charArray[offset + 9 + j] = sc[j];
			}
			offset+=9 + j;
		}
		
		charArray[offset] = (char)0;		// TERMINATOR!
		charArray[offset+1] = (char)0;		// TERMINATOR!
		housesSaveString = new string(charArray);
		
		PreviewLabs.PlayerPrefs.SetString("TownHouses",housesSaveString);
	}

	/// <summary>
	/// Flags house i for sale, shows its sign at once and saves; houses[i] must exist.
	/// </summary>
	public void setHouseForSale(int i)
	{
		housesForSale[i] = 1;
		HouseControl houseScript = houses[i].GetComponent<HouseControl>();
		if (houseScript != null)
		{
			houseScript.forSaleSign.SetActive(true);
		}

		saveHouses();

	}

	/// <summary>
	/// Reads the player's plot and the house records back from PlayerPrefs and starts construction
	/// on each plot that has a house.
	/// </summary>
	public void restoreHouses()
	{
		int			offset = 0;
		int			h;
		int			s;
		int 		c;
		int			b;
		int			x, z;
		int 		f;
		long		t =0;

		char[] 		charArray = new char[4096];

		totalNewHouses = 0;
		// The plot was stored plus one, so after the decrement a stored 0 becomes -1, meaning no
		// player house.
		playerHousePlot = PreviewLabs.PlayerPrefs.GetInt("Player House");
		Debug.Log("playerhouseplot = " + playerHousePlot);
		playerHouseInform = PreviewLabs.PlayerPrefs.GetInt("PHI");
		playerHousePlot--;
		playerHouse = playerHousePlot;
		Debug.Log("Building Plots Length = " + pbs.generatedTown.buildingPlots.Length);

		string housesSaveString = PreviewLabs.PlayerPrefs.GetString("TownHouses");
		if(housesSaveString != null)
		{
			charArray = housesSaveString.ToCharArray();
	
			offset = 0;
			while(offset < charArray.Length)
			{
				if(charArray[offset] == (char)0)		// TERMINATOR!
				{
					break;
				}
				t = 0;
				f = (int)charArray[offset] - 1;

				housesID[totalNewHouses] = f;
				housesPlot[totalNewHouses] = (int)charArray[offset + 1] - 1;
				housesOwner[totalNewHouses] = (int)charArray[offset+2]-10;
				housesWall[totalNewHouses] = (int)charArray[offset+3] - 1;
				housesRoof[totalNewHouses] = (int)charArray[offset + 4] - 1;
				housesWindows[totalNewHouses] = (int)charArray[offset + 5] - 1;
				housesExtra[totalNewHouses] = (int)charArray[offset + 6] - 10;
				housesColor[totalNewHouses] = (int)charArray[offset + 7] - 1;
				housesForSale[totalNewHouses] = (int)charArray[offset + 8] - 1;
				string ts = ""; 
				// Each record is read as nine fixed characters plus exactly 11 timestamp
				// characters, and the offset then steps 20 characters to the next record.
				for(b=0;b<11;b++)
				{
					ts += charArray[offset + 9 + b];
				}
				long.TryParse(ts, out t);
				housesT[totalNewHouses] = t;
				// A time later than now is pulled back to one day before now.
				if(housesT[totalNewHouses] > pbs.systemTime)		// Protect against cheaters setting their sysytem time ahead 
				{
					Debug.Log ("House is > SYSTEM TIME!!");
					housesT[totalNewHouses] = pbs.systemTime - 24*3600;
				}

				// Empty slots (ID 99) keep their parsed data but get no construction started.
				if(housesID[totalNewHouses] != 99) 
				{
					restoreHouse(totalNewHouses);
				}

				totalNewHouses++;

				offset+=9 + b;
			}
		}
	}

	/// <summary>
	/// Starts construction for house record i on the first plot lying within 20 units of its saved
	/// plot. On the player's plot, the upgrade flag comes from the RoomUpgrade or HouseStyle prefs.
	/// </summary>
	public void restoreHouse(int i)
	{
		int 		h=0;
		
		Debug.Log("Restore Houses = " + housesID[i] + " " + housesX[i] + " " + housesZ[i]);

		Vector3		pl = pbs.generatedTown.buildingPlots[housesPlot[i]].transform.position;
		h = 0;
		// The search starts from index 0, so an earlier plot within 20 units is chosen over the
		// exact one.
		for(;h<pbs.generatedTown.buildingPlots.Length;h++)
		{
			if(Vector3.Distance(pbs.generatedTown.buildingPlots[h].transform.position,pl) < 20)
			{
				break;
			}
		}
		if(h >= pbs.generatedTown.buildingPlots.Length)
		{
			Debug.Log("No building plot found!!");
			return;
		}
		if(h == playerHousePlot)
		{
			pbs.generatedTown.buildingPlots[h].GetComponent<BuildingPlotControl>().isPlayerPlot = true;
			if((PreviewLabs.PlayerPrefs.GetInt("RoomUpgrade") > 0) || (PreviewLabs.PlayerPrefs.GetInt("HouseStyle") > 0))		// Player wants house upgrade!
			{
				pbs.generatedTown.buildingPlots[h].GetComponent<BuildingPlotControl>().startConstruction(i, housesID[i], housesT[i], true);
			}
			else
			{
				pbs.generatedTown.buildingPlots[h].GetComponent<BuildingPlotControl>().startConstruction(i, housesID[i], housesT[i], false);
			}
		}
		else
		{
			pbs.generatedTown.buildingPlots[h].GetComponent<BuildingPlotControl>().startConstruction(i, housesID[i], housesT[i], false);
		}
	}

	/// <summary>
	/// Finds the house record whose plot lies within 20 units of the player's plot, moves its time
	/// back by 1000000 and saves.
	/// </summary>
	public void setPlayerHouseBuiltSave()
	{
		for(int i=0;i<totalNewHouses;i++)
		{
			Vector3		pl = pbs.generatedTown.buildingPlots[housesPlot[i]].transform.position;
			int 		h = 0;
			for(;h<pbs.generatedTown.buildingPlots.Length;h++)
			{
				if(Vector3.Distance(pbs.generatedTown.buildingPlots[h].transform.position,pl) < 20 && h == playerHousePlot)
				{
					housesT[i] = (pbs.systemTime - 1000000);
					saveHouses();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Spawns house type houseID at plotPos offset 3 in x and 20 in z, marks every collider's
	/// bounds, widened by 2, in the path graphs with false, applies slot i's saved style and stores
	/// the object in houses[i].
	/// </summary>
	public void rebuildHouseOnPlot (int i, int houseID, Vector3 plotPos)
	{
		Debug.Log("rebuildHouseOnPlot = " + i);

		// make sure old drawingplan (digging) is gone
		if(i == playerHouse)
		{
			// Only the player's slot has its old object destroyed first; for other slots the
			// previous reference is simply replaced.
			Destroy(houses[i]);
		}

		GameObject 				temp = (GameObject)Instantiate(pbs.townFeatureUI.houses[houseID]);
		temp.SetActive(true);

		Vector3 				t = plotPos;
		t.x += 3;
		t.z += 20;
		temp.transform.position = t;
		

		Collider[]				cols = temp.GetComponentsInChildren<Collider>();
		int 					h;

		Debug.Log("cols length = " + cols.Length);
		for(h=0;h<cols.Length;h++)
		{
			Bounds				b = cols[h].bounds;
			Vector3				bs = b.size;
			bs.x += 2;
			bs.z += 2;
			b.size = bs;
			pbs.player.GetComponent<ObjectPathController>().updateAllGraphs(b.center, b.size, false, 1);
		}

		temp.GetComponent<HouseControl>().initHouseStyle((HouseControl.houseStyles) housesWall[i], 
		                                                 (HouseControl.houseStyles) housesRoof[i], 
		                                                 (HouseControl.houseStyles) housesWindows[i], 
		                                                 housesColor[i],
		                                                 					housesExtra[i]);

		houses[i] = temp;
	}

	/// <summary>
	/// Returns Vector3.zero when there is no player house; the next two getters have no such check
	/// and need playerHousePlot to be 0 or more.
	/// </summary>
	public Vector3 getPlayerHousePos()
	{
		if(playerHousePlot == -1)
		{
			return Vector3.zero;
		}
		return pbs.generatedTown.buildingPlots[playerHousePlot].transform.position;
	}

	public bool getPlayerHouseComplete()
	{
		return pbs.generatedTown.buildingPlots[playerHousePlot].GetComponent<BuildingPlotControl>().constructionComplete;
	}

	public GameObject getPlayerBuildingPlot()
	{
		if(playerHousePlot < 0)
		{
			return null;
		}
		return pbs.generatedTown.buildingPlots[playerHousePlot];
	}

	public int getPlayerHousePlot()
	{
		return playerHousePlot;
	}

	public int getPlayerHouseSize()
	{
		return pbs.generatedTown.buildingPlots[playerHousePlot].GetComponent<BuildingPlotControl>().houseID;
	}

	public GameObject getPlayerHouseObject()
	{
		if(playerHouse == -1)
		{
			return null;
		}
		return houses[playerHouse];
	}

	public int getPlayerHouse()
	{
		return playerHouse;
	}

	public void setPlayerHouse(int plot)
	{
		playerHouse = plot;
	}

	public void restartPlayerHouseConstruction()
	{
		pbs.generatedTown.buildingPlots[playerHousePlot].SetActive(true);
		pbs.generatedTown.buildingPlots[playerHousePlot].GetComponent<BuildingPlotControl>().startConstruction(playerHouse, 0, pbs.systemTime, true);
	}

	public GameObject getFeatureToPlace()
	{
		return featureToPlace;
	}
	public bool isPositioningObject()				// used by UI to see if players are allowed to move/position things
	{

		return (placingFeature == true);
	}

	/// <summary>
	/// Marks slot i empty with 99 so it is skipped on restore, removes the house object and saves.
	/// </summary>
	public void removeHouse(int i)
	{
		housesID[i] = 99;
		houses[i].SetActive(false);
		Destroy(houses[i]);
		saveHouses();
	}
}

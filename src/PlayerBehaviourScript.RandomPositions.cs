/*
 * Handles the debug overlay and HUD taps, and picks random free spots on the map for pickups,
 * grass and character walk targets. updateDebugInterface reads the mouse each call and returns
 * true when it has used the click, after setting ignoremouseup and clearing mouseDown on most of
 * those paths. The findRandomOpenArea* methods sample random points a fixed number of times and
 * reject any point near colliders, lakes, unwalkable ground or existing objects; they return
 * Vector3.zero when every try fails, and initRandomPickups treats that value as "no spot found".
 * Grass state lives in parallel arrays filled by initialiseGrass, which doRandomGrassGrowing then
 * sways, shows or hides, scales and tops up.
 */
using UnityEngine;

public partial class PlayerBehaviourScript : MonoBehaviour
{
		/// <summary>
		/// The debug toggle zone is in raw screen pixels and is not scaled by touchxadj or
		/// touchyadj: x from width/2-40 to width/2+80 and the top 60 pixels. A press inside it arms
		/// debugSet, and only a release that is also inside it while armed flips the mode, so a
		/// drag that ends there without starting there does nothing.
		/// </summary>
		public bool updateDebugInterface ()
		{
				Vector3 screenpos = Input.mousePosition; // get position of click
				int i;
				if (DEBUGENABLED) {
						if (screenpos.x > Screen.width / 2 - 40 * 1 && screenpos.x < Screen.width / 2 + 80 * 1 && screenpos.y > Screen.height - 60 * 1) {
								if (Input.GetMouseButtonDown (0)) {
										debugSet = true;
								}
						}
						if (screenpos.x > Screen.width / 2 - 40 * 1 && screenpos.x < Screen.width / 2 + 80 * 1 && screenpos.y > Screen.height - 60 * 1) {
								if (Input.GetMouseButtonUp (0) && debugSet) {
										// Entering and leaving debug mode both flip pcPinchMode,
										// so the two stay linked for as long as only this code
										// changes them.
										debugOn = !debugOn;
										if (debugOn) {
												Vector3 up = new Vector3 (0, 0, -10000);
												playerOPC.RotateTowards2 (up, 10000);
										}
										pcPinchMode = !pcPinchMode;
										ignoremouseup = true;
										mouseDown = false;
										debugSet = false;
										return true;
								}
						}
				}

				// Outside debug mode, HUD drag-and-drop gets the first claim on input. After that
				// comes a tap test over an area of 150 by 100 scaled units.
				if (!debugOn) {
						debugInterface.SetActive (false);
						if (hudcontrol.hudDragAndDrop ()) {
								return true;
						}
						if (hudcontrol.testAreaTappedOnce (1, 1, 150 * touchxadj, 100 * touchyadj)) {							
								// A UI y position above 400 scaled units opens the mayor summary.
								// Any other tap in the area recentres the camera on the player.
								if (hudcontrol.getUIYpos () > 400 * touchyadj) {
										resetMouse ();
										mayorAdoptionControl.initMayorSummary ();
								} else {
										gameStartZoom = false;
										smoothCameraToNormalPosition = true;
										cameraFocus = player.transform.position;
										cameraFocusStart = cameraFocus;
										smoothCameraAngle = maincamera.transform.rotation.eulerAngles.x;		
										// With altitudeCull set, the camera still smooths back to
										// the player, but the camera-position index and dragMap
										// stay unchanged.
										if (altitudeCull) {
												// view on player
												ignoremouseup = true;
												mouseDown = false;
												return true;
										}			
										// The index cycles 0, 1, 2, 0; for example 2 becomes 3 and
										// wraps to 0. If the map had been dragged, the cycle
										// restarts at 0 whatever its value was.
										newCameraPosition++;
										if (newCameraPosition == 3) {
												newCameraPosition = 0;
										}
										if (dragMap) {
												newCameraPosition = 0;
										}
										smoothCameraSpeed = 0.5f;
										dragMap = false;							
								}
								return true;				
						}
						return false;
				} else {
						// debugOn can still be true here when DEBUGENABLED is off. In that case
						// the overlay stays as it is and the click is not used.
						if (!DEBUGENABLED) {
								return false;
						}
						debugInterface.SetActive (true);
						// The debug labels sit in a column that starts 300 scaled pixels from the
						// right edge. Each tap band lies just below a label's y offset and is set
						// in the lines below.
						float debugColumn = Screen.width - 300 * touchxadj;
						hudcontrol.debugBackground.pixelInset = new Rect (debugColumn - 32, 120 * touchyadj, 400 * touchxadj, 400 * touchyadj);

						hudcontrol.timeofday.pixelOffset = new Vector2 (debugColumn, 500 * touchyadj);
						hudcontrol.weatherText.pixelOffset = new Vector2 (debugColumn, 420 * touchyadj);
						hudcontrol.fpstext.pixelOffset = new Vector2 (debugColumn, 340 * touchyadj);
						hudcontrol.resetText.pixelOffset = new Vector2 (debugColumn, 250 * touchyadj);
						hudcontrol.restartText.pixelOffset = new Vector2 (debugColumn, 180 * touchyadj);
						hudcontrol.memory.pixelOffset = new Vector2 (debugColumn, 300 * touchyadj);
						hudcontrol.exceptiontext.pixelOffset = new Vector2 (50, 450 * touchyadj);
			
						hudcontrol.memory.text = versionText;

						// Restart works on press. With touchyadj 1, it takes a tap at y between
						// 120 and 180 in the column. It raises the saved "version" by one and
						// reloads scene 0, and returns false instead of true.
						if (Input.GetMouseButtonDown (0)) {
								if (screenpos.x > debugColumn) {
										if (screenpos.y < hudcontrol.restartText.pixelOffset.y) {
												if (screenpos.y > hudcontrol.restartText.pixelOffset.y - 60 * touchyadj) {
														loaded = false;
														loadPhase = 0;
														done = false;
														PreviewLabs.PlayerPrefs.SetInt ("version", version + 1);
														Application.LoadLevel(0);
														return false;
												}
										}
								}

								// With touchyadj 1, reset takes a press at y between 190 and 250.
								// It moves the player outside to a fixed point and clears
								// animation, house-entry and dialog state. It does not return, so
								// the release checks below still run on the same call.
								if (screenpos.x > debugColumn) {
										if (screenpos.y < hudcontrol.resetText.pixelOffset.y) {	
												if (screenpos.y > hudcontrol.resetText.pixelOffset.y - 60 * touchyadj) {
														Debug.Log ("VT: RESET");
														enableExterior ();
														isInside = false;
														playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.IDLE;
														playerEntersHousePhase = 0;
														playerOPC.ignoreIdle = false;
														playerOPC.pathControllerActive = true;
														turnOffSpeechDialog (false);
														player.transform.position = new Vector3 (0, 0.15f, -90);
														Debug.Log ("VT: mpw 30");

														playerOPC.setTargetReached ();
														mrsMottershead.holdPlayer = false;

												}
										}										
								}
						}

						// The time band is 50 scaled units deep and acts on release. It adds eight
						// hours (28800 seconds) to timeofdayAdvance and steps the hour counter
						// once per hour. For example, hour 20 steps through 21, 22, 23, then 0
						// (the day count goes up) and on to 4. Reaching 5 on any step sets
						// fiveOClockReset, and each step plants one random grass.
						if (Input.GetMouseButtonUp (0) && screenpos.x > debugColumn) {
								if (screenpos.y < hudcontrol.timeofday.pixelOffset.y) {
										if (screenpos.y > hudcontrol.timeofday.pixelOffset.y - 50 * touchyadj) {
												int HOURSADVANCE = 8;
										
												hudcontrol.timeofdayAdvance += 3600 * HOURSADVANCE;
												systemTime = getSystemTime ();
												
												for (i=0; i<HOURSADVANCE; i++) {
														hudcontrol.timeofdayhours++;
														hudcontrol.timeofdayhours %= 24;
														if (hudcontrol.timeofdayhours == 0) {
																hudcontrol.timeofdaydays++;
														}
														setRandomGrass(); // Plants will grow at a rate quicker than planted to create gradient or random fullness effect.
														if (hudcontrol.timeofdayhours == 5) {
																fiveOClockReset = true;
														}
												}
												hudcontrol.settingTimeManually = true;
												// pTimeOfDayMinutes is set to -1 just before the
												// lighting is recomputed for the new hour.
												pTimeOfDayMinutes = -1f;
												setLightingForTimeOfDay ();
										
												ignoremouseup = true;
												mouseDown = false;
												return true;
										}				
								}
						}		
	
						// weather:
						if (Input.GetMouseButtonUp (0) && screenpos.x > debugColumn) {
								if (screenpos.y < hudcontrol.weatherText.pixelOffset.y) {
										if (screenpos.y > hudcontrol.weatherText.pixelOffset.y - 50 * touchyadj) {
												// The weather cycles 0 to 4 and is cast straight to
												// weatherType. The enum order must therefore match
												// the weatherTexts indices.
												weatherinc++;
												weatherinc %= 5;
												weather = (weatherType)weatherinc;
												setWeather (weather);
												hudcontrol.weatherText.text = "Weather = " + weatherTexts [weatherinc];
												hourText.text = "Hour = " + hudcontrol.timeofdayhours;
												ignoremouseup = true;
												mouseDown = false;
												pTimeOfDayMinutes = -1f;
												return true;
										}				
								}
						}				
						// When there is no weather tap, the label is rewritten each call from the
						// current weather.
						hudcontrol.weatherText.text = "Weather = " + weatherTexts [((int)weather)];


						return false;
				}
		}

		/// <summary>
		/// Does the same camera recentring as the HUD tap, but leaves newCameraPosition and
		/// smoothCameraSpeed as they are.
		/// </summary>
		public void makeCameraMoveToPlayer ()
		{
				smoothCameraToNormalPosition = true;
				cameraFocus = player.transform.position;
				cameraFocusStart = cameraFocus;
				smoothCameraAngle = maincamera.transform.rotation.eulerAngles.x;		
				dragMap = false;
		}

		/// <summary>
		/// Clears hidden dropped objects (all except ID 19), then tries to place 3 to 5 random
		/// pickups. Unity's Random.value can return exactly 1.0, so 6 is possible but rare.
		/// </summary>
		void initRandomPickups ()
		{
				Vector3 pos = Vector3.zero;
				int i, j, k;
				Debug.Log ("VT: INIT RANDOM PICKUPS " + totalDroppedObjects);		
		
				int randomPickups = (3 + (int)(Random.value * 3));
		
				int startTotal = totalDroppedObjects;
				// The number of passes is fixed at the count taken before any removal. Each inner
				// pass re-reads totalDroppedObjects as removals change it.
				for (j=0; j<startTotal; j++) {
						for (i=0; i<totalDroppedObjects; i++) {
								if (droppedObjects [i] != null && droppedObjectHidden [i] && droppedObjectID [i] != 19) {
										Debug.Log ("VT: REMOVE DROPPED OBJECT " + i);
										removeDroppedObject (i);
								}
						}
				}
				Debug.Log ("VT: REMOVED =  " + totalDroppedObjects);

				for (k=0; k<randomPickups; k++) {
						pos = findRandomOpenAreaPosition (false);
						// The first failed position search ends the whole method, so later pickups
						// in the batch are not placed.
						if (pos == Vector3.zero) {
								return;
						}
			
			
						Debug.Log ("VT: INIT RANDOM PICKUP");
						// The tutorial pickup is placed once, when there is no save and the flag
						// is set, at grid 119,-14. Its amount is in tens: Random.value 0.37 gives
						// (3+1)*10 = 40.
						if (droppedObjectSave == null && initTutorialPickups) {
								restoreDroppedObject (9, ((int)(Random.value * 10) + 1) * 10, 119, -14, true, 0, 0, 99, 0);
								initTutorialPickups = false;
						}
						// Each branch draws a new Random.value, so the odds are not 20% each. They
						// come out at about 0.2, 0.32, 0.288, 0.154 and 0.038 for the mineral
						// branch.
						if (Random.value < 0.2f) {
								// World coordinates are halved into grid coordinates; for example
								// x = -96 gives -48.
								restoreDroppedObject (0, 6, (int)pos.x / 2, (int)pos.z / 2, true, 0, 0, 99, 0);
						} else if (Random.value < 0.4f) {
								restoreDroppedObject (1, plantControl.getRandomPlant (), (int)pos.x / 2, (int)pos.z / 2, true, 0, 0, 99, 0);
						} else if (Random.value < 0.6f) {
								restoreDroppedObject (9, ((int)(Random.value * 10) + 1) * 10, (int)pos.x / 2, (int)pos.z / 2, true, 0, 0, 99, 0);
						} else if (Random.value < 0.8f) {
								restoreDroppedObject (21, (int)(Random.value * 3), (int)pos.x / 2, (int)pos.z / 2, true, 0, 0, 99, 5);
						} else {
				
								restoreDroppedObject (8, mineralControl.getRandomMineral (), (int)pos.x / 2, (int)pos.z / 2, true, 0, 0, 99, 0);
						}
				}	
		}
		
		/// <summary>
		/// Uses the same spawn table as initRandomPickups, but makes a fixed 12 attempts and has no
		/// removal pass first.
		/// </summary>
		public void initRandomChristmasPickups ()
		{
				Vector3 pos = Vector3.zero;
				int k;
				Debug.Log ("VT: INIT RANDOM CHRISTMAS PICKUPS " + totalDroppedObjects);		
		
				int randomPickups = 12;
				
				for (k=0; k<randomPickups; k++) {
						pos = findRandomOpenAreaPosition (false);
						if (pos == Vector3.zero) {
								return;
						}
			
			
						Debug.Log ("VT: INIT RANDOM CHRISTMAS PICKUP");
						if (droppedObjectSave == null && initTutorialPickups) {
								restoreDroppedObject (9, ((int)(Random.value * 10) + 1) * 10, 119, -14, true, 0, 0, 99, 0);
								initTutorialPickups = false;
						}
						if (Random.value < 0.2f) {
								restoreDroppedObject (0, 6, (int)pos.x / 2, (int)pos.z / 2, true, 0, 0, 99, 0);
						} else if (Random.value < 0.4f) {
								restoreDroppedObject (1, plantControl.getRandomPlant (), (int)pos.x / 2, (int)pos.z / 2, true, 0, 0, 99, 0);
						} else if (Random.value < 0.6f) {
								restoreDroppedObject (9, ((int)(Random.value * 10) + 1) * 10, (int)pos.x / 2, (int)pos.z / 2, true, 0, 0, 99, 0);
						} else if (Random.value < 0.8f) {
								restoreDroppedObject (21, (int)(Random.value * 3), (int)pos.x / 2, (int)pos.z / 2, true, 0, 0, 99, 5);
						} else {
				
								restoreDroppedObject (8, mineralControl.getRandomMineral (), (int)pos.x / 2, (int)pos.z / 2, true, 0, 0, 99, 0);
						}
				}		
		}

		/// <summary>
		/// Makes up to 1000 tries on even coordinates, x from -160 to 158 and z from -140 to 138.
		/// With testBridge set while the bridge is unfixed, z is limited to -140 to -42. A point is
		/// rejected if it lies within a 5-unit box overlapping a collider (except layer 15), within
		/// 50 of either lake, within 30 of (0,0,-83), on ground that is not walkable, within 4 of a
		/// plant, vegetable or dropped object, or within 5 of a mineral.
		/// </summary>
		public Vector3 findRandomOpenAreaPosition (bool testBridge)
		{
				Vector3 pos = Vector3.zero;
				Vector3 bounds = new Vector3 (5, 5, 5);
				int i, j;
	
				for (int count=0; count<1000; count++) {
						pos.x = ((-80 + (int)(Random.value * 160))) * 2;
						pos.z = ((-70 + (int)(Random.value * 140))) * 2;
						pos.y = 0.1f;
			
						if (!bridgeIsFixed && testBridge) {
								pos.z = ((-70 + (int)(Random.value * 50))) * 2;	
						}
			
						// not on another object:
						Bounds b = new Bounds (pos, bounds);
						bool matched = false;
						for (i=0; i<collisionObjects.Length; i++) {					
				
								if (collisionObjects [i] != null) {
										if (collisionObjects [i].gameObject != null) {
												if (collisionObjects [i].gameObject.layer != 15) {
														if (collisionObjects [i].bounds.Intersects (b)) {
																matched = true;
																break;
														}
												}
										}
								}
						}	
						if (Vector3.Distance (pos, generatedTown.lake1Pos) < 50) {
								matched = true;
						}
						if (Vector3.Distance (pos, generatedTown.lake2Pos) < 50) {
								matched = true;
						}
						// This fixed point keeps a 30-unit clear radius in every search that tests
						// it.
						if (Vector3.Distance (pos, new Vector3 (0, 0, -83)) < 30) {
								matched = true;
						}
						if (!pfc.getWalkableLarge (pos, 6)) {
								matched = true;
						}

						for (j=0; j<plantControl.totalPlants; j++) {
								if (plantControl.plantObject [j] == null) {
										continue;
								}
								if (Vector3.Distance (plantControl.plantObject [j].transform.position, pos) < 4) {
										matched = true;
										break;
								}
						}
						for (j=0; j<farmingControl.totalVeg; j++) {
								if (farmingControl.vegObjects [j] != null && Vector3.Distance (farmingControl.vegObjects [j].transform.position, pos) < 4) {
										matched = true;
										break;
								}
						}
			
						for (j=0; j<totalDroppedObjects; j++) {
								if (Vector3.Distance (pos, droppedObjects [j].transform.position) < 4) {
										matched = true;
										break;
								}
						}			
			
						for (j=0; j<mineralControl.mineralObjects.Length; j++) {
								if (mineralControl.mineralObjects [j] == null) {
										continue;
								}
								if (Vector3.Distance (pos, mineralControl.mineralObjects [j].transform.position) < 5) {
										matched = true;
										break;
								}
						}			
			
						if (!matched) {
								return pos;
						}	
				}
				// Vector3.zero is returned only after all tries fail, and callers compare against
				// it.
				return Vector3.zero;
		}		
		
		/// <summary>
		/// Samples 100 continuous points in a square of side 2*distance around centerPoint, with no
		/// bridge limit. Vegetables are checked through vegExistsAt on the grid cell rather than by
		/// distance. Cells that already hold a hole are also rejected.
		/// </summary>
		public Vector3 findRandomOpenAreaPositionForDig (Vector3 centerPoint, float distance)
		{
				Vector3 pos = Vector3.zero;
				Vector3 bounds = new Vector3 (5, 5, 5);
				int i, j;
	
				for (int count=0; count<100; count++) {
						pos.x = centerPoint.x - distance + Random.value * distance * 2;
						pos.z = centerPoint.z - distance + Random.value * distance * 2;
						pos.y = 0.1f;
			
						// not on another object:
						Bounds b = new Bounds (pos, bounds);
						bool matched = false;
						for (i=0; i<collisionObjects.Length; i++) {					
				
								if (collisionObjects [i] != null) {
										if (collisionObjects [i].gameObject != null) {
												if (collisionObjects [i].gameObject.layer != 15) {
														if (collisionObjects [i].bounds.Intersects (b)) {
																matched = true;
																break;
														}
												}
										}
								}
						}	
						if (Vector3.Distance (pos, generatedTown.lake1Pos) < 50) {
								matched = true;
						}
						if (Vector3.Distance (pos, generatedTown.lake2Pos) < 50) {
								matched = true;
						}	
						if (Vector3.Distance (pos, new Vector3 (0, 0, -83)) < 30) {
								matched = true;
						}
						if (!pfc.getWalkableLarge (pos, 6)) {
								matched = true;
								Debug.Log ("VT: Dig hit 2");
						}
	
						for (j=0; j<plantControl.totalPlants; j++) {
								if (plantControl.plantObject [j] == null) {
										continue;
								}
								if (Vector3.Distance (plantControl.plantObject [j].transform.position, pos) < 4) {
										matched = true;
										break;
								}
						}
			
						for (j=0; j<totalDroppedObjects; j++) {
								if (Vector3.Distance (droppedObjects [j].transform.position, pos) < 4) {
										matched = true;
										break;
								}
						}			
			
						for (j=0; j<mineralControl.mineralObjects.Length; j++) {
								if (mineralControl.mineralObjects [j] == null) {
										continue;
								}
								if (Vector3.Distance (pos, mineralControl.mineralObjects [j].transform.position) < 5) {
										matched = true;
										break;
								}
						}
						if (testHoleExistsAt (getGridPos (pos))) {
								matched = true;
						}
			
						if (farmingControl.vegExistsAt (getGridPos (pos))) {
								matched = true;
						}
			
						if (!matched) {
								return pos;
						}	
				}
				return Vector3.zero;
		}		
		
		/// <summary>
		/// A looser search than the others: colliders on layers 15, 16 and 29 are ignored. It has
		/// no (0,0,-83) exclusion and no plant, vegetable or dropped-object checks.
		/// </summary>
		public Vector3 findRandomOpenAreaPosition (Vector3 centerPoint, float distance)
		{
				Vector3 pos = Vector3.zero;
				Vector3 bounds = new Vector3 (5, 5, 5);
				int i, j;
	
				for (int count=0; count<100; count++) {
						pos.x = centerPoint.x - distance + Random.value * distance * 2;
						pos.z = centerPoint.z - distance + Random.value * distance * 2;
						pos.y = 0.1f;
			
						// not on another object:
						Bounds b = new Bounds (pos, bounds);
						bool matched = false;
						for (i=0; i<collisionObjects.Length; i++) {					
				
								if (collisionObjects [i] != null) {
										if (collisionObjects [i].gameObject != null) {
												if (collisionObjects [i].gameObject.layer != 15) {
														if (collisionObjects [i].gameObject.layer != 16) {
																if (collisionObjects [i].gameObject.layer != 29) {
																		if (collisionObjects [i].bounds.Intersects (b)) {
																				matched = true;
																				break;
																		}
																}
														}
												}
										}
								}
						}	
						if (Vector3.Distance (pos, generatedTown.lake1Pos) < 50) {
								matched = true;
						}
						if (Vector3.Distance (pos, generatedTown.lake2Pos) < 50) {
								matched = true;
						}
						if (!pfc.getWalkableLarge (pos, 6)) {
								matched = true;
						}
	
						for (j=0; j<mineralControl.mineralObjects.Length; j++) {
								if (mineralControl.mineralObjects [j] == null) {
										continue;
								}
								if (Vector3.Distance (pos, mineralControl.mineralObjects [j].transform.position) < 5) {
										matched = true;
										break;
								}
						}
						if (!matched) {
								return pos;
						}	
				}
				return Vector3.zero;
		}

		/// <summary>
		/// Works like the looser search above, except that colliders on layer 16 do block a point
		/// here.
		/// </summary>
		public Vector3 findRandomOpenAreaPositionNoHardGround (Vector3 centerPoint, float distance)
		{
				Vector3 pos = Vector3.zero;
				Vector3 bounds = new Vector3 (5, 5, 5);
				int i, j;
	
				for (int count=0; count<100; count++) {
						pos.x = centerPoint.x - distance + Random.value * distance * 2;
						pos.z = centerPoint.z - distance + Random.value * distance * 2;
						pos.y = 0.1f;
			
						// not on another object:
						Bounds b = new Bounds (pos, bounds);
						bool matched = false;
						for (i=0; i<collisionObjects.Length; i++) {					
				
								if (collisionObjects [i] != null) {
										if (collisionObjects [i].gameObject != null) {
												if (collisionObjects [i].gameObject.layer != 15) {
														if (collisionObjects [i].gameObject.layer != 29) {
																if (collisionObjects [i].bounds.Intersects (b)) {
																		matched = true;
																		break;
																}
														}
												}
										}
								}
						}	
						if (Vector3.Distance (pos, generatedTown.lake1Pos) < 50) {
								matched = true;
						}
						if (Vector3.Distance (pos, generatedTown.lake2Pos) < 50) {
								matched = true;
						}
						if (!pfc.getWalkableLarge (pos, 6)) {
								matched = true;
						}
	
						for (j=0; j<mineralControl.mineralObjects.Length; j++) {
								if (mineralControl.mineralObjects [j] == null) {
										continue;
								}
								if (Vector3.Distance (pos, mineralControl.mineralObjects [j].transform.position) < 5) {
										matched = true;
										break;
								}
						}
						if (!matched) {
								return pos;
						}	
				}
				return Vector3.zero;
		}		
		
		/// <summary>
		/// The tag lookups must come after CreateTown so that the cached arrays include the objects
		/// it just made.
		/// </summary>
		void initNewTown ()
		{
				thetown.GetComponent<TownGeneration> ().CreateTown ();
				doors = GameObject.FindGameObjectsWithTag ("Door");
				houses = GameObject.FindGameObjectsWithTag ("House");
				allhouses = GameObject.FindGameObjectsWithTag ("HouseAll");
				grass = GameObject.FindGameObjectsWithTag ("Grass");
		}

		/// <summary>
		/// Stores the shader of every material on each house in one flat row per house. ct counts
		/// across all renderers of that house, so the second dimension of housesShaders must hold
		/// that house's total material count.
		/// </summary>
		public void saveHouseShaders ()
		{
				int i, j, k;

				for (i=0; i<houses.Length; i++) {
						int ct = 0;
						MeshRenderer[] mrs = houses [i].GetComponentsInChildren<MeshRenderer> ();
						for (j=0; j<mrs.Length; j++) {
								for (k=0; k<mrs[j].materials.Length; k++) {
										housesShaders [i, ct] = mrs [j].materials [k].shader;
										ct++;
								}
						}
				}
		}


		/// <summary>
		/// Fills walkToX and walkToZ with 256 grid-snapped, walkable, distinct points. x runs from
		/// -220 to 235; z runs from -190 to -31, or up to 189 once the bridge is fixed. Town
		/// feature positions are then appended, so the arrays need room for 256 plus the feature
		/// count.
		/// </summary>
		void createRandomWalkToPositions ()
		{
				int i;
				int xt = 0;
				int zt = 0;
				int ct = 0;
				int bx = 456;
				int bz = 160;
				int tries = 0;
				int minx = -220;
				int minz = -190;

				if (bridgeIsFixed) {
						bz = 380;
				}

				ct = 0;
				for (ct=0; ct<256; ct++) {	
						bool tryAgain = true;
			
						tries = 0;
						// After 100 failed tries, the last candidate is stored even if it was
						// rejected.
						while (tryAgain && tries < 100) {
								tryAgain = false;
				
				

								xt = (minx + (int)(Random.value * bx));
								zt = (minz + (int)(Random.value * bz));
				
								// make grid pos
								Vector3 gpos = new Vector3 (xt, 0.1f, zt);
								gpos = getGridPos (gpos);
								xt = (int)gpos.x;
								zt = (int)gpos.z;
				
								if (!pfc.getWalkableLarge (gpos, 4)) {
										tryAgain = true;
								}
				
				
								// The duplicate check compares a point only against the points
								// already chosen, which makes the cost grow with ct.
								for (i=0; i<ct; i++) {
										if (xt == walkToX [i] && zt == walkToZ [i]) {
												tryAgain = true;
												break;
										}
								}
								tries++;
						}
			
						walkToX [ct] = xt;
						walkToZ [ct] = zt;
				
				}
		
				for (i=0; i<generatedTown.townFeaturePositionsLen; i++) {
						Vector3 gpos = generatedTown.townFeaturePositions [i];
				
				
						gpos = getGridPos (gpos);
				
						walkToX [ct] = (int)gpos.x;
						walkToZ [ct] = (int)gpos.z;
						ct++;
				}
		
		
				totalWalkToPositions = ct;
		}
	
		/// <summary>
		/// Picks a stored walk target up to 1000 times. A pick is rejected if it lies within 5 of
		/// any NPC or that NPC's path target, within 25 of the tent, or on ground that is not
		/// walkable. If every try fails, the last pick is returned anyway.
		/// </summary>
		public int[] getRandomWalkToPosition (bool init)
		{
				int i;
				int[] pos = new int[2];
				int test = (int)(Random.value * 256);
				bool matchedOtherCharacters = false;
				int tries = 0;
				Vector3 tmpVec = Vector3.zero;
				
				while (!matchedOtherCharacters && tries < 1000) {
						matchedOtherCharacters = true;
						test = (int)(Random.value * totalWalkToPositions);
						pos [0] = walkToX [test];
						pos [1] = walkToZ [test];
			
			
						// tmpVec keeps y at 0, so distances are measured from ground level.
						tmpVec.x = pos [0];
						tmpVec.z = pos [1];
			
			
						for (i=0; i<totalNPCs; i++) {
				
								if (otherCharacters [i] == null) {
										continue;
								}
								if (Vector3.Distance (tmpVec, otherCharacters [i].transform.position) < 5) {
										matchedOtherCharacters = false;
								}
								if (Vector3.Distance (tmpVec, otherCharacters [i].GetComponent<NPCControl> ().pathTarget) < 5) {
										matchedOtherCharacters = false;
								}
						}
						if (Vector3.Distance (tmpVec, generatedTown.tent.transform.position) < 25) {
								matchedOtherCharacters = false;
						}
						if (!pfc.getWalkable (tmpVec)) {
								matchedOtherCharacters = false;
						}
						tries++;
				}
		
				return pos;
		}


		/// <summary>
		/// Tries up to 100 random grass slots. A slot is rejected if it is empty or, while the
		/// bridge is unfixed, if it lies at z above -30. If the last try was rejected, it returns
		/// Vector3.zero.
		/// </summary>
		public Vector3 findRandomGrassPosition ()
		{	
				bool found = false;
				int test = 0;
				for (int count=0; !found && count<100; count++) {
						found = true;
						test = (int)(Random.value * totalGrass);
						if (grassObject [test] == null) {
								found = false;
						} else if (!bridgeIsFixed) {
								if (grassObject [test].transform.position.z > -30) {
										found = false;
								}
						}
				}
				if (found) {
						return grassObject [test].transform.position;
				}
				return Vector3.zero;
		}
	
		void initialiseGrass ()
		{	
				string test;
				Renderer[] TEMPrens;

				// Grass is set up from the scene only when GetString returns null for "Grass"; any
				// non-null string skips the whole setup.
				test = PreviewLabs.PlayerPrefs.GetString ("Grass");
				if (test != null) {
						return;
				}

				grass = GameObject.FindGameObjectsWithTag ("Grass");
				totalGrass = grass.Length;
		
				for (int i=0; i<totalGrass; i++) {
						grassObject [i] = grass [i];
						TEMPrens = grassObject [i].GetComponentsInChildren<Renderer> ();
						for (int j=0; j<TEMPrens.Length; j++) {
								// Textures change in blocks of eight objects: i from 0 to 7 uses
								// texture 0, 8 to 15 uses 1, 16 to 23 uses 2, and 24 goes back to
								// 0.
								TEMPrens [j].material.SetTexture ("_MainTex", grasses [((i >> 3) % 3)]);
						}
						// Planting time is set one day (86400 seconds) back, so the grass does not
						// start at minimum height. Heights fall between 50 and 80.
						grassPlantedTime [i] = systemTime - 86400;
						grassHeight [i] = 50 + (Random.value * 30);
						grassX [i] = (int)(grassObject [i].transform.position.x / 2);
						grassZ [i] = (int)(grassObject [i].transform.position.z / 2);
			
						Vector3 pos = grassObject [i].transform.position;
						// Each grass object is sunk slightly below ground level.
						pos.y = -0.05f;
						grassObject [i].transform.position = pos;
				}
		}
	
		void doRandomGrassGrowing ()
		{		
				int i;
				int j = 0;


				// The sway table is built once and holds 360 one-degree sine samples scaled by
				// 0.35.
				if (!grassTableMade) {
						blow = 0;
						grassTableMade = true;
			
						for (i=0; i<360; i++) {		
								grassBlow [i] = Mathf.Sin ((blow++) * Mathf.Deg2Rad) * 0.35f;
						}
						blow = 0;
				}

				Vector3 grassAngle = new Vector3 (270, 0, 0);
				if (grassOn) {
						for (i=0; i<totalGrass; i++) {
								if (grassObject [i] != null) {
										j++;
										Quaternion grassRotation = grassObject [i].transform.rotation;
										grassRotation.eulerAngles = grassAngle;
										grassObject [i].transform.rotation = grassRotation;
										// Neighbouring grass is offset by 10 degrees of phase, and
										// blow advances 4 degrees per call. Each new angle is
										// computed after the current object has been set, so it is
										// used by the next non-null object.
										grassAngle.x = 270 + grassBlow [(blow + i * 10) % 360] * windspeed;							
								}
						}
				}
				blow += 4;
				blow = blow % 360;

				// dynamically switch grass down when high up
				if (maincamera.transform.position.y > 150 && grassOn) {
						if (!autoZoom) {
								for (i=0; i<totalGrass; i++) {
										if (grassObject [i] == null) {
												continue;
										}
										grassObject [i].SetActive (false);
								}
						}
						grassOn = false;
				}
		
				if (maincamera.transform.position.y <= 150 && !grassOn) {
						for (i=0; i<totalGrass; i++) {
								if (grassObject [i] == null) {
										continue;
								}
								grassObject [i].SetActive (true);
						}
						grassOn = true;
				}
		
		
				// grass update is splayed out: one grass object is updated per frame
				if (grassObject [grassUpdate] != null) {
						// The growth fraction runs from 0.1 to 1. With half of grassGrowTime
						// elapsed it is 0.1 + 0.5*0.9 = 0.55, so a height of 60 gives a z scale of
						// 33.
						float heightToMaxHeight = 0.1f + ((systemTime - grassPlantedTime [grassUpdate]) / (float)grassGrowTime) * 0.9f;
						if (heightToMaxHeight > 1) {
								heightToMaxHeight = 1;
						}
						grassScale.x = 60;
						grassScale.y = 60;
						grassScale.z = (grassHeight [grassUpdate]) * heightToMaxHeight;
						grassObject [grassUpdate].transform.localScale = grassScale;
			
						if (plantControl.isObjectInBotanicalGarden (grassObject [grassUpdate])) {
								gIBG = true;
						}
				}

				// One object is scaled per call. gIBG collects whether any grass was in the
				// botanical garden over one full sweep and is published when the index wraps.
				grassUpdate++;
				if (grassUpdate >= totalGrass) {
						grassUpdate = 0;
						grassInBotanicalGarden = gIBG;
						gIBG = false;
				}

				// rgg:
				if (systemTime < rggTime) {
						return;
				}
		
				Debug.Log ("VT: Total Grass Exists = " + j);
				if (totalGrass < 20 || j < 20) {
						Vector3 pos;
						for (i=0; i<20; i++) {
								pos = findRandomOpenAreaPosition (true);
								// initGrassAt takes world positions cast to int, with no check for
								// a failed search.
								initGrassAt ((int)pos.x, (int)pos.z);
						}
				}
				
				rggTime = systemTime + 3600;
				
				setRandomGrass ();
		}
	
		/// <summary>
		/// Plants one grass per call at a random open position, using the bridge limit.
		/// </summary>
		void setRandomGrass ()
		{
				Vector3 pos;
				Debug.Log ("VT: Set random grass");
				for (int i=0; i<1; i++) {
						pos = findRandomOpenAreaPosition (true);
						initGrassAt ((int)pos.x, (int)pos.z);
				}
		}

		/// <summary>
		/// Uses integer grid coordinates, so a match means the difference on both axes is at most
		/// 3. Every slot up to totalGrass is tested, including slots whose object is null.
		/// </summary>
		public bool grassExistsAtPos (int x, int z)
		{
				for (int i=0; i<totalGrass; i++) {
						if (x - grassX [i] < 4 && x - grassX [i] > -4 && z - grassZ [i] < 4 && z - grassZ [i] > -4) {
								return true;
						}
				}
				return false;
		}
}

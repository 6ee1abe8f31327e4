using UnityEngine;
using System.Linq;
using System;

public partial class PlayerBehaviourScript : MonoBehaviour{
	/// <summary>
	/// Per-frame state machine driven by playerEntersHousePhase. Phases 1-7 walk the player in
	/// through a door, 10-19 walk them back out. Phase 0 means idle, and 8, 9 and 14 have no case,
	/// so setting one of them stalls the sequence. passdelay counts down by one per call, whatever
	/// the phase.
	/// </summary>
	private void doPlayerEnteringHouse(){
		float animationTime = 0;

		switch(playerEntersHousePhase){
			case 1:
				// Runs once per entry because the phase becomes 2 at the end of this case.
				// Everything below is one-time setup for the approach walk.
				exceptionUI.SetActive(false);

				doorPos = doors[openingDoor].transform.position;
				
				// The approach target sits 3 units in front of the door on z. Ordinary doors also
				// shift it 2.5 units on x so the player lands beside the hinge side, but tents are
				// entered straight on.
				doorPos.z -= 3.0f;
				
				if(!enteringTent) doorPos.x += 2.5f;
				
				// Keeps the target at the player's current height so the distance check in phase 2
				// is not thrown off by the door's y.
				doorPos.y = playerOPC.transform.position.y;
				
				pathColor = new Color(0,1,1);

				initMarkers(player.transform.position,doorPos);
				
				enableGreenMarker(doorPos,0,true,1);

				Debug.Log("VT: mpw 19");
				makePlayerWalkTo(doorPos,true);

				makeCameraFollowPlayer(1);

				if (childAdopted){
					NPCControl aci = adoptedChild.GetComponent<NPCControl>();
					if (aci.atHome && !isInside){

					}
					else{
						// if the child is away from home, make him follow the player home
						if (aci.currentChildCommand == NPCControl.childCommands.GO_PLAY && Vector3.Distance(adoptedChild.transform.position, player.transform.position) < 30){
							adoptedChild.GetComponent<NPCControl>().getNextBehaviour(true, NPCControl.behaviours.FOLLOWPLAYERHOME);
						}
					}
					
					// Only reset when a child is adopted, so without one doorIsOpen keeps its
					// previous value until phase 3 sets it.
					doorIsOpen = false;
				}


				playerEntersHousePhase = 2;
				passdelay = 50;
				reachpoint = false;
				
				if (isInside){
                    dragMap = false;
                    
                }
				
				// The clip handle is cached here because phase 3 reads its time on every frame to
				// sync the door swing and the player's movement.
				opendooranimation = playerOPC.cg.GetComponent<Animation>()["opendoor"]; opendooranimation.speed = 1;

				otherCharacterTargeted = -1;
				npcTarget = null;

			break;
			
			case 2:
				// Once reachpoint is set, this branch keeps running even if the player drifts past
				// 3 units from the door.
				if (Vector3.Distance(playerOPC.transform.position,doorPos) <= 3 || reachpoint){
					// Set only on the first frame of arrival, giving a 5 second fallback so the
					// sequence cannot hang if the player never reaches the door's z threshold.
					if (!reachpoint) doorTimeout = Time.time + 5;
					
					if (enteringAd)
						cic.openCurtains = true;

					reachpoint = true;
					removeMarkers();
					doorArrow.transform.position = offscreen;
					playerOPC.pathControllerActive = false;
					playerOPC.RotateTowards2(new Vector3(player.transform.position.x,player.transform.position.y,1000),2);
					playerOPC.cg.GetComponent<Animation>().Play("walk");
					newplayerpos = player.transform.position;
					if (enteringCave || enteringTent || enteringAd)
						newplayerpos.z += Time.deltaTime*6;
					else
						newplayerpos.z += Time.deltaTime*3;
					// Closes 10% of the remaining x gap each frame. For example, a gap of 2
					// becomes 1.8, then 1.62, easing the player in line with the door.
					newplayerpos.x -= (newplayerpos.x - doorPos.x) / 10;
					// Clamps forward movement to 2 units past the approach point, so the player
					// never walks through the door before it opens.
					if (newplayerpos.z > doorPos.z + 2) newplayerpos.z = doorPos.z + 2;
					player.transform.position = newplayerpos;
					// Advances once the player faces roughly forward and is within 0.5 of the
					// clamp, or when the timeout expires.
					if ((player.transform.rotation.y < 0.5f && newplayerpos.z >= doorPos.z + 1.5f) || doorTimeout < Time.time){
						playerEntersHousePhase = 3;

						if (!enteringCave && !enteringTent && !enteringAd)
							sfx.playSoundFXDelayed(SoundFXController.fx.SFX_DOOR_OPENING, 0.5f);

						if (!enteringCave && !enteringTent && !enteringAd){
							playerOPC.cg.GetComponent<Animation>().Blend("walk",0,0.2f);
							playerOPC.cg.GetComponent<Animation>().Blend("opendoor",1,0.2f);
						}
						animationComplete = false;
						
						hudcontrol.playerinsidepos = doors[openingDoor].transform.position; 
				}
			}

				makeCameraFollowPlayer(1);
				
			break;
			
			case 3:
				dragMap = false;
				
				// Repeats the camera follow 100 times in one frame so the camera snaps onto the
				// player instead of easing in.
				for (int a = 0; a < 100; a++){
					makeCameraFollowPlayer(20);
				}
			
				if (!enteringCave && !enteringTent && !enteringAd){
					// Converts clip time to a frame number. The ranges below are in frames: 20-50
					// step back, over 50 walk in, 20-80 swing the door open, over 80 close it.
					animationTime = (opendooranimation.time * opendooranimation.clip.frameRate);
				
					//VT: Normal side Door
					if (animationTime > 20 && animationTime < 50){
						newplayerpos = player.transform.position;
						newplayerpos.z -= Time.deltaTime*1;
						newplayerpos.x -= Time.deltaTime*1;
						player.transform.position = newplayerpos;
					}
					
					if (animationTime > 50){
						newplayerpos = player.transform.position;
						newplayerpos.z += Time.deltaTime*2.5f;
						player.transform.position = newplayerpos;
					}
					
					if (animationTime > 50 && animationTime < 70)
						doorIsOpen = true;
					else
						doorIsOpen = false;
					
					if (animationTime > 20 && animationTime <= 80){
						rotateDoorAmount = Mathf.SmoothDampAngle(rotateDoorAmount,90,ref currentVel,0.3f);
						// Rotation is rebuilt from zero and then rotated by the absolute angle
						// each frame, so the door angle always equals rotateDoorAmount and never
						// accumulates.
						doors[openingDoor].transform.rotation = new Quaternion(0,0,0,0);
						doors[openingDoor].transform.RotateAround(doors[openingDoor].transform.position, Vector3.up, rotateDoorAmount);
					}
					
					// animationComplete latches, so the closing sound plays once and the door
					// keeps easing shut even after the clip loops or stops.
					if (animationTime > 80 || animationComplete){
						if (!animationComplete)
							sfx.playSoundFX(SoundFXController.fx.SFX_DOOR_CLOSING);

						animationComplete = true;
						rotateDoorAmount = Mathf.SmoothDampAngle(rotateDoorAmount,0,ref currentVel,0.5f);
						doors[openingDoor].transform.rotation = new Quaternion(0,0,0,0);
						doors[openingDoor].transform.RotateAround(doors[openingDoor].transform.position, Vector3.up, rotateDoorAmount);
					}
				}	

				// Doorless entries (cave, tent, ad) fade immediately. Doors wait until almost
				// shut, unless the player has already left the screen.
				if (enteringCave || enteringTent || enteringAd || ((rotateDoorAmount < 2 && animationComplete) || !isObjectOnScreen(player))){
					// The offsets are captured once so that phase 4 can move the camera toward the
					// player at a constant rate during the fade.
					enterHouseZoomdx = (maincamera.transform.position.x - player.transform.position.x)/1;
					enterHouseZoomdy = ((maincamera.transform.position.y - player.transform.position.y)-4)/1;
					enterHouseZoomdz = (maincamera.transform.position.z - player.transform.position.z)/1;
					
					hudcontrol.setFadeDown();
					playerEntersHousePhase = 4;

					npcTarget = null;
				}
			break;
			
			case 4:
				Vector3 playerlook = player.transform.position;
				Vector3 mainlook = maincamera.transform.position;

				mainlook.y -= enterHouseZoomdy * Time.deltaTime;
				mainlook.z -= enterHouseZoomdz * Time.deltaTime;
				mainlook.x -= enterHouseZoomdx * Time.deltaTime;
				
				hudcontrol.fadeSpeed = 0.5f;


				if (enteringCave || enteringTent || enteringAd){
					newplayerpos = player.transform.position;
					newplayerpos.z += Time.deltaTime*2.5f;
					player.transform.position = newplayerpos;					
				}
				
				// Everything below runs only when the screen is fully black, so the swap of
				// scenery is never visible.
				if (hudcontrol.fadeamount >= 1.0){
					if (enteringAd){
						// advertOn guards the ad bookkeeping so that, while waiting for the video,
						// later frames in this phase do not decrement caps or count views again.
						if (!advertOn){
                            // The session count stops at 0, so the cap event fires on every ad
                            // once the cap is reached, not just the first time.
                            if (sessionAdsAvailable > 0)
                                sessionAdsAvailable--;
                            
                            if (sessionAdsAvailable == 0)
                            {
                                swrve.sendCustomEvent("VT.ADS.SESSION_CAP_REACHED", "cap", "" + swrve.sessionCap);
                            }
                            
                            int tadl = PreviewLabs.PlayerPrefs.GetInt("DailyAdLimit");
                            if (tadl > 0)
                                PreviewLabs.PlayerPrefs.SetInt("DailyAdLimit", tadl - 1);

                            // This uses the value read before the decrement, so the daily cap
                            // event also fires when the stored limit was already 0 or below.
                            if (tadl - 1 <= 0)
                            {
                                swrve.sendCustomEvent("VT.ADS.DAILY_CAP_REACHED", "cap", "" + swrve.dailyCap);
                            }
                            
                            int av = PreviewLabs.PlayerPrefs.GetInt("AdsViewed");
							PreviewLabs.PlayerPrefs.SetInt("AdsViewed",av+1);
							PreviewLabs.PlayerPrefs.SetLong("AdStarted",systemTime);
							// The counters are saved before the video starts, so they still hold
							// if the app is killed during playback.
							PreviewLabs.PlayerPrefs.saveGameOnDevice(0);
							
							advertOn = true;
							videoFinished = false;
							videoRewardAvailable = false;
							Supersonic.Agent.start();
							
							if(isAmazon) Supersonic.Agent.initRewardedVideo("SUPERSONIC_AMAZON_APP_KEY",socialAPIControl.getUUID());
							else Supersonic.Agent.initRewardedVideo("SUPERSONIC_APP_KEY",socialAPIControl.getUUID());

							playVideo = true;
							
							adViews++;
						}
						
						// Off mobile, there is no video, so the reward is granted immediately and
						// the sequence goes straight to the exit fade.
						if (!Application.isMobilePlatform){
							videoFinished = true;
							videoRewardAvailable = true;
							hudcontrol.showMessage("Please select your reward from one of the vending machines!", 5f, false);
							adTimeout = 0;
						}
						if (videoFinished){
							playerEntersHousePhase = 16;
							adTimeout = 0;
						}

						// The ad room never builds an interior. The sequence stays in phase 4
						// until the video finishes, then jumps to the exit fade in phase 16.
						break;
					}
					playerEntersHousePhase = 5;
					
					thetown.SetActive(false);
					theBorder.SetActive(false);
					leaves.SetActive(false);
					thetown.GetComponent<TownGeneration>().turnOffAllTown();
					horizonSky.SetActive(false);
					blowingLeaves.SetActive(false);
					
					sfx.setInteriorSound();
					
					turnOffWeatherEffects();
				
					insideRoomID = ROOMIDS.ROOM;
					// Default room and start point. The door-name checks below override these, and
					// the later matches win: tent and cave come last.
					if (npcDoor >= 0) insideRoomID = ROOMIDS.NPC_ROOM;
                    roomStartPosX = 182.5f;
                    roomStartPosZ = 200;

                    otherCharacterTargeted = -1;

                    if (playerInHouse >= 0 && houses[playerInHouse].name == "Museum"){
						insideRoomID = ROOMIDS.MUSEUM_LOBBY;
						museumCurator.initMuseumCurator();

                    }

                    museumCollections.activateBugDisplay(false);
                    museumCollections.activatePlantDisplay(false);
                    museumCollections.activateMineralDisplay(false);

                    if (doors[openingDoor].name == "Bug Collection")
					{
						insideRoomID = ROOMIDS.MUSEUM_BUGS;
                        museumCollections.activateBugDisplay(true);
                        roomStartPosX = 142.5f;
                        roomStartPosZ = 228f;

                    }

                    if (doors[openingDoor].name == "Plant Collection")
					{
						insideRoomID = ROOMIDS.MUSEUM_PLANTS;
                        museumCollections.activatePlantDisplay(true);
                        roomStartPosX = 142.5f;
                        roomStartPosZ = 228f;
                    }

                    if (doors[openingDoor].name == "Mineral Collection")
					{
						insideRoomID = ROOMIDS.MUSEUM_MINERALS;
                        museumCollections.activateMineralDisplay(true);
						roomStartPosX = 142.5f;
                        roomStartPosZ = 228f;
                    }
				
	                // The exit point is placed 4 units in front of the room start, using the start
	                // point after any museum override.
	                interiorExitPoint.transform.position = new Vector3(roomStartPosX,0,roomStartPosZ-4);
					

					if (doors[openingDoor].name == "Store"){
						townFeatureUI.initStore(false);
						
						insideRoomID = ROOMIDS.GENERAL_STORE;
						
						storeInteractionControl.initStoreHolders();
						storeInteractionControl.loadSoldItems();

						//VT-305: Store Reset on re-entry.
						loadStore();
					}

					if (doors[openingDoor].name == "Clothes Store")
					{
						townFeatureUI.initStore(true);
						
						insideRoomID = ROOMIDS.CLOTHES_STORE;
						
						clothesStoreInteractionControl.initStoreHolders();
					}

					if (doors[openingDoor].name == "Cinema" || doors[openingDoor].name == "PlayAd"){
						insideRoomID = ROOMIDS.CINEMA_LOBBY;
						if (doors[openingDoor].name == "Cinema"){
							// adViews counts ads for this cinema visit only. Phase 19 reports it
							// on exit.
							adViews = 0; //reset ad views on entry

                            if (!PreviewLabs.PlayerPrefs.GetBool("ECF"))
                            {
                                //Track first entry
                                PreviewLabs.PlayerPrefs.SetBool("ECF", true);
                                swrve.sendCustomEvent("VT.ADS.ENTER_CINEMA", "first_entry", "true", "sessions", "" + PreviewLabs.PlayerPrefs.GetInt("Session"));
                                Debug.Log("Enter cinema first time");
                            }
                            else
                            {
                                //Track session ad views
                                swrve.sendCustomEvent("VT.ADS.ENTER_CINEMA", "first_entry", "false", "sessions", "" + PreviewLabs.PlayerPrefs.GetInt("Session"));
                                PreviewLabs.PlayerPrefs.SetBool("ECF", true);
                            }
                           
						}
                    }
					
					if (doors[openingDoor].name == "TownHall"){
						insideRoomID = ROOMIDS.TOWN_HALL;
						
						//initialise Mrs. Mottershead
						townHallInteractionControl.initMrsMottershead();
					
						mrsMottershead.initInsideTownHall();
					}

					if (doors[openingDoor].name == "Bank"){
						insideRoomID = ROOMIDS.BANK;
						
						bankInteractionControl.initBankClerks();
					}
	

					if (enteringTent){
						insideRoomID = ROOMIDS.TENT;
						
						tentControl.initTentTrader();
					}
					
					if (enteringCave){
						insideRoomID = ROOMIDS.CAVE;
						mineralControl.turnOnCaveMinerals();
                        aic.spawnCaveInsects();                    
                    }
					else
						mineralControl.turnOffCaveMinerals();
					
					// Exactly one interior is active. insideRoomID is used as the index, so the
					// enum order must match the interiors array.
					for (int il = 0; il < interiors.Length; il++) 
                    {
                        if (il != (int)insideRoomID)
                            interiors[il].SetActive(false);
                    }
                    
                    interiors[(int)insideRoomID].SetActive(true);
                    Debug.Log("VT: insideRoom ID = " + insideRoomID);
				
				if (insideRoomID == ROOMIDS.MUSEUM_LOBBY){
					loadMuseum();
				}
				if (insideRoomID == ROOMIDS.MUSEUM_BUGS){
					loadMuseumBugs();
				}
				if (insideRoomID == ROOMIDS.MUSEUM_PLANTS){
					loadMuseumPlants();
				}
				if (insideRoomID == ROOMIDS.MUSEUM_MINERALS){
					loadMuseumMinerals();
				}
					
					if (insideRoomID == ROOMIDS.NPC_ROOM){
						otherCharacters[npcDoor].GetComponent<NPCControl>().playerIsInThisHome = true;
						for (int a = 0; a < totalNPCs; a++){
							if (otherCharacters[a] != null)
								if (a != npcDoor)
									otherCharacters[a].GetComponent<NPCControl>().playerIsInThisHome = false;
						}
						
						restoreRoomObjects(otherCharacters[npcDoor].GetComponent<NPCControl>().characterName+"Room");
						restoreRoomDecoration(otherCharacters[npcDoor].GetComponent<NPCControl>().characterName+"RoomDec");
						
						// sr is fixed at 0, so only the first row of roomObjects is reactivated.
						for (int sr = 0, r = 0 ; r < totalRoomObjects[sr] ; r++){
							if (roomObjects[sr,r] != null){
								roomObjects[sr,r].SetActive(true);
							}
						}
					}
					else if (insideRoomID == ROOMIDS.ROOM){
						restoreRoomLayout();
						restoreRoomObjects("PlayerRoom");
						restoreRoomDecoration("PlayerRoomDec");
						loadRoom();
						pinteriorLightsOn = -1;
											
						for (int sr = 0, r = 0  ; r < totalRoomObjects[sr]; r ++){
							if (roomObjects[sr,r] != null){
								roomObjects[sr,r].SetActive(true);
							}
						}
					}

					playerExitVector = player.transform.position;
					playerExitVector.z -= 4;
					
					// The outside exit point is saved only when entering from the exterior, so
					// nested rooms such as museum wings still lead back to the street door.
					if (isInside == false){
						playerExternalExitVector = playerExitVector;
						openingExternalDoor = openingDoor;
						Debug.Log("VT: Player exists here");
					}

					resetCameraToStandardPosition();

                    hudcontrol.setFadeUp();
					maincamera.backgroundColor = Color.black;
				}
				
				// This runs on every fading frame, not only at full black, pinning the camera
				// focus to the interior's z band.
				cameraFocus.x = roomStartPosX;
				cameraFocus.z = 177;
				
				camerapos.z = 177;
				
				maincamera.transform.position = mainlook;

				clockChimes.repositionClockChimes();
				
				plantControl.enablePlants(false);
				
			break;
			
			case 5:
				playerEntersHousePhase = 6;
				
				museumCollections.resetLights();
				
				playerOPC.cg.GetComponent<Animation>().CrossFade("walk");

				// The player is placed 1 unit inside the room start while the screen is still
				// dark, and the camera is aimed 23 units in front of it.
				newplayerpos = new Vector3(roomStartPosX, player.transform.position.y, roomStartPosZ+1);
				player.transform.position = newplayerpos;
				playertarget.position = newplayerpos;

				cameramainpos.x = player.transform.position.x;
				
				cameraFocus = player.transform.position;
				cameraFocus.y = 18.8f;
				cameraFocus.z = roomStartPosZ-23 ;
				
			
				Vector3 cm;
				cm.x = cameraFocus.x;
				cm.y = 18.8f;
				cm.z = cameraFocus.z;				
				cameramainpos = cm;
				
				initPlayerInside();
				
				updateDroppedObjects();

				testCameraLimits();
				
				maincamera.transform.position = cameramainpos;
			break;
			
			case 6:
				if (hudcontrol.fadeamount < 0.5f){
					newplayerpos = player.transform.position;
				
					newplayerpos.z += Time.deltaTime*4 ;
					
					player.transform.position = newplayerpos;
					
					// Walks the player forward until z reaches 5, but only after the fade is more
					// than half up, so the walk-in is seen.
					if (newplayerpos.z >= 5){
						playerEntersHousePhase = 7;
						rotateDoorAmount = 0;
					}
				}
			break;
			
			case 7:
				playerEntersHousePhase = 0;
				
				speechDialogOn = false;

				playerOPC.pathControllerActive = true;
				newplayerpos = new Vector3(roomStartPosX,player.transform.position.y, player.transform.position.z+1);
                
                if (insideRoomID == ROOMIDS.TOWN_HALL)
				    newplayerpos = new Vector3(roomStartPosX,player.transform.position.y, player.transform.position.z+3);

                Debug.Log("VT: mpw 20");
                makePlayerWalkTo(newplayerpos,true);
					
				//VT-307: Update the paths
				if (insideRoomID == ROOMIDS.ROOM || insideRoomID == ROOMIDS.NPC_ROOM)
					updateRoomPaths();
				
				Vector3 cd = new Vector3(roomStartPosX,0,roomStartPosZ-1);
				Vector3 cg = new Vector3(70,0,5);
				
				// The first call marks the wide doorway band as not walkable, and the second
				// re-enables the small area at the start point. The order matters because the
				// second call overrides part of the first.
				playerOPC.updateAllGraphs(cd,cg,false,1);
				
				cd = new Vector3(roomStartPosX,0,roomStartPosZ);
				cg = new Vector3(5,0,4);
					
					playerOPC.updateAllGraphs(cd,cg,true,1);
				
				resetAllActions();
			break;

			case 10:
				// A seated player is stood up first so the exit walk starts from a normal pose.
				if (playerSitDown >= 3){
					endPlayerSitDown(true);
					finishPlayerSitDown();
				}
				
				playerEntersHousePhase = 11;

				initDragMap();

				//VT: CityHall
				if (insideRoomID == ROOMIDS.TOWN_HALL){
					townFeatureUI.turnOffFeatureMenu();
				}
				
				newplayerpos = new Vector3(roomStartPosX,player.transform.position.y, roomStartPosZ);
				
				initMarkers(player.transform.position,newplayerpos);

                Debug.Log("VT: mpw 21");
                // If pathing to the exit fails, the player is teleported there so phase 11 can
                // still finish.
                if (!makePlayerWalkTo(newplayerpos,true))
				{
					player.transform.position = newplayerpos;
					playerOPC.cg.GetComponent<Animation>().CrossFade("walk");
				}

				animationComplete = false;
				if (childAdopted && Vector3.Distance(adoptedChild.transform.position, player.transform.position) < 30)
					withChild = true;
			break;
				
				
			case 11:
				playerOPC.ignoreIdle = true;
				if (Vector3.Distance(player.transform.position, newplayerpos) <= 1.5f || animationComplete){
					animationComplete = true;
					playerOPC.pathControllerActive = false;
					playerEntersHousePhase = 12;
				}
				
			break;
			
			case 12:
				// Faces the player toward the screen, far down z, and pushes them out 12 units
				// past the room start.
				playerOPC.RotateTowards2(new Vector3(600,player.transform.position.y,-10000),5);
				
				newplayerpos = player.transform.position;
				newplayerpos.z -= Time.smoothDeltaTime*6;
				
				player.transform.position = newplayerpos;
				if (player.transform.position.z < roomStartPosZ-12){
					playerEntersHousePhase = 13;
				}
			break;
			
			case 13:
				playerOPC.ignoreIdle = false;
				
				if (player.transform.position.z < roomStartPosZ)
					playerEntersHousePhase = 15;
			break;
			
			case 15:
				hudcontrol.setFadeDown();
				playerEntersHousePhase = 16;
				
			break;
			
			case 16:
				if (hudcontrol.fadeamount >= 1.0){
					playerEntersHousePhase = 17;
					
					dragMap = false;
				
					unloadInterior();

					townFeatureUI.clothesStoreOn = false;
				
					// Leaving a museum wing returns to the museum lobby, and leaving with an
					// advert running returns to the cinema lobby. Only other exits rebuild the
					// town.
					if (insideRoomID != ROOMIDS.MUSEUM_BUGS && insideRoomID != ROOMIDS.MUSEUM_PLANTS && insideRoomID != ROOMIDS.MUSEUM_MINERALS && !advertOn){
				
						enableExterior();
						doWeather();
						plantControl.enablePlants(true);
						
						if (furnitureSelectedGlow != null)
							Destroy(furnitureSelectedGlow);
					}
					else if (insideRoomID == ROOMIDS.MUSEUM_BUGS || insideRoomID == ROOMIDS.MUSEUM_PLANTS || insideRoomID == ROOMIDS.MUSEUM_MINERALS){
						roomStartPosX = 182.5f;
                        roomStartPosZ = 200;
						interiors[(int)insideRoomID].SetActive(false);
						insideRoomID = ROOMIDS.MUSEUM_LOBBY;
						interiors[(int)insideRoomID].SetActive(true);

						initPlayerInside();
	
						museumCurator.initMuseumCurator();
						museumCurator.loadMuseumTextures();

	                	interiorExitPoint.transform.position = new Vector3(roomStartPosX,0,roomStartPosZ-4);
					
						loadMuseum();

							Vector3 cms = new Vector3(roomStartPosX,0,roomStartPosZ-1);
							Vector3 cmk = new Vector3(70,0,5);
							
							playerOPC.updateAllGraphs(cms,cmk,false,1);
							
							cms = new Vector3(roomStartPosX,0,roomStartPosZ);
							cmk = new Vector3(5,0,4);
				
							playerOPC.updateAllGraphs(cms,cmk,true,1);
						

					}	
                    //Cinema: player coming out of the lobby...
                    else if (insideRoomID == ROOMIDS.CINEMA_LOBBY && advertOn){
						roomStartPosX = 182.5f;
                        roomStartPosZ = 200;

						initPlayerInside();

	                	interiorExitPoint.transform.position = new Vector3(roomStartPosX,0,roomStartPosZ-4);

                        playerExitVector = new Vector3(182.5f, 0,215);

                        Vector3 cms = new Vector3(roomStartPosX,0,roomStartPosZ-4);
                        Vector3 cmk = new Vector3(70,0,5);
                        
                        playerOPC.updateAllGraphs(cms,cmk,false,1);
                    }
                
					// The door list is refreshed after the exterior is enabled, so the index from
					// before may be stale. It is re-resolved below by matching the saved door
					// position.
					doors = GameObject.FindGameObjectsWithTag("Door");
				
                    hudcontrol.setFadeUp();
                  	
                  	if (!isInside){
                        playerExitVector = playerExternalExitVector;                  		
					   	for (int i = 0; i < doors.Length; i ++){
					   		if (openingDoorPos == doors[i].transform.position){
								openingDoor = i;
							}
					   	}
					}
					
					Debug.Log("VT: Player pos set to " + playerExitVector);
					player.transform.position = playerExitVector;
					playerExitVector.z -= 3;
					playertarget.position = playerExitVector;

					playerOPC.cg.GetComponent<Animation>().Stop("opendoor");
				
					playerOPC.pathControllerActive = true;
				
					makePlayerWalkTo(playerExitVector,true);
				
					cameramainpos.x = player.transform.position.x;
				
					rotateDoorAmount = 90;
				
					Debug.Log("VT: openingDoor == " + openingDoor);
					// A range check is made because openingDoor may not have been re-matched to
					// any door after the refresh.
					if (!enteringCave && !enteringTent && !enteringAd && openingDoor < doors.Length && openingDoor >= 0){
						doors[openingDoor].transform.rotation = new Quaternion(0,0,0,0);
						doors[openingDoor].transform.RotateAround(doors[openingDoor].transform.position, Vector3.up, rotateDoorAmount);
					}

					cameraFocus.x = player.transform.position.x;
					cameraFocus.z = player.transform.position.z-4;
					
					for (int a = 0; a < 100; a++){
						makeCameraFollowPlayer(20);
					}
				
					if (childAdopted && withChild && adoptedChild.GetComponent<NPCControl>().currentChildCommand == NPCControl.childCommands.GO_PLAY){
						adoptedChild.GetComponent<NPCControl>().getNextBehaviour(true, NPCControl.behaviours.EXITHOUSE);
						if (!isInside) adoptedChild.GetComponent<NPCControl>().atHome = false;
						withChild = false;
					}

					// The collider cache is rebuilt because the set of active colliders changes
					// with the interior and exterior swap.
					collisionObjects = UnityEngine.Object.FindObjectsOfType(typeof(Collider)) as Collider[];

					if (mrsMottershead.tutorialOn)
						mrsMottershead.resetOutside();
				
					// -1 forces setLightingForTimeOfDay to treat the time as changed and reapply
					// the outdoor lighting.
					pTimeOfDayMinutes = -1;
					setLightingForTimeOfDay();
				}
			break;
			
			case 17:
				makeCameraFollowPlayer(20);

				maincamera.transform.position = cameramainpos;
				
				if (hudcontrol.fadeamount < 0.2f){
					if (!enteringCave && !enteringTent && !enteringAd && !mayorAdoptionControl.mayorAdoptionScreenOn)
						sfx.playSoundFX(SoundFXController.fx.SFX_DOOR_CLOSING);

					playerOPC.pathControllerActive = true;
					playerEntersHousePhase = 18;
				}
				
			break;
			
			case 18:
				maincamera.transform.position = cameramainpos;
				cameraFocus.z = player.transform.position.z;
				cameraFocus.z -=1;
				playerEntersHousePhase = 19;
			break;
			
			case 19:
				
				if (!enteringCave && !enteringTent && !enteringAd){
					rotateDoorAmount = Mathf.SmoothDampAngle(rotateDoorAmount,0,ref currentVel,0.25f);

					if (openingDoor < doors.Length && openingDoor >= 0 && doors[openingDoor] != null){
						doors[openingDoor].transform.rotation = new Quaternion(0,0,0,0);
						doors[openingDoor].transform.RotateAround(doors[openingDoor].transform.position, Vector3.up, rotateDoorAmount);
					}
						
				}

				makeCameraFollowPlayer(20);
				
				// This is the end of the sequence. All entry-type flags are cleared here, so they
				// must stay set until now for the exit phases to branch correctly.
				if (rotateDoorAmount < 1 || enteringCave || enteringTent || enteringAd){
					

					if (!enteringCave && !enteringTent && openingDoor < doors.Length && openingDoor >= 0 && doors[openingDoor] != null)
						doors[openingDoor].transform.rotation = new Quaternion(0,0,0,0);
															 
					playerEntersHousePhase = 0;
					
					if (doorObject != null)
						doorObject.GetComponent<Collider>().enabled = true;
					
					hudcontrol.playerinsidepos = Vector3.zero;
					openingDoor = -1;
					openingDoorPending = -1;
					
					if (enteringCave)
						mineralControl.turnOffCaveMinerals();
					
					if (npcDoor >= 0){
						otherCharacters[npcDoor].GetComponent<NPCControl>().playerIsInThisHome = false;
					}
					
					if (enteringAd)
						cic.openCurtains = false;
					
					if (insideRoomID == ROOMIDS.CINEMA_LOBBY && !enteringAd){
						swrve.sendCustomEvent("VT.ADS.EXIT_CINEMA", "views", ""+adViews, "rewardPending", "false");
						Debug.Log("Exit cinema lobby " + adViews);
					}
					
					enteringCave = false;
					enteringTent = false;
					enteringAd = false;
					advertOn = false;
				}

				// This runs on every phase-19 frame, including the final one, marking the same
				// fixed outdoor region as not walkable.
				cd = new Vector3(160,0,180);
				cg = new Vector3(10,0,5);
				
				playerOPC.updateAllGraphs(cd,cg,false,1);
				
			break;
		}
		
		if (passdelay > 0) passdelay --;
	}

    void unloadInterior(){
		if (insideRoomID == PlayerBehaviourScript.ROOMIDS.MUSEUM_LOBBY){
			unloadMuseum();
		}
		if (insideRoomID == PlayerBehaviourScript.ROOMIDS.MUSEUM_BUGS){
			unloadMuseumBugs();
		}
		if (insideRoomID == PlayerBehaviourScript.ROOMIDS.MUSEUM_PLANTS){
			unloadMuseumPlants();
		}
		if (insideRoomID == PlayerBehaviourScript.ROOMIDS.MUSEUM_MINERALS){
			unloadMuseumMinerals();
		}
		
		if (insideRoomID == PlayerBehaviourScript.ROOMIDS.ROOM){
			unloadRoom();
		}
		if (insideRoomID == PlayerBehaviourScript.ROOMIDS.TENT){
			townFeatureUI.destroyStore();
		}
		if (insideRoomID == PlayerBehaviourScript.ROOMIDS.GENERAL_STORE){
			townFeatureUI.destroyStore();
			unloadStore();
		}
	}
}

/*
 * Turns a HUD selection into player state. enableTool takes a UI category, a type index and an
 * on/off flag, and refuses the request in blocking situations. Otherwise it equips or unequips a
 * tool model, starts a walk-to-hole planting sequence, spawns or removes a town feature, starts
 * demolition or adoption, or enters fertilizer targeting. Its results go into fields of the
 * partial PlayerBehaviourScript class (playerHasNet, playerPlanting, targetWithPlant, the tool
 * levels and others) and into controllers such as playerOPC, tfc and hudcontrol. The planting
 * paths share one pattern: scan holes within 3 units, pick a hole by grid tile, set markers and a
 * walk target, then record the hole and the plant IDs. The remaining methods handle interior
 * decorating, easing the facing wall's transparency, scrolling the high clouds and toggling the
 * torch.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public partial class PlayerBehaviourScript : MonoBehaviour {

	/// <summary>
	/// Returns false when the selection is refused: by the guards below, for an unplantable PLANT,
	/// at the plant cap, with no free hole for SEED, PLANT or VEGSEEDPACKS, or when a scroll
	/// feature is being moved. Every other path, including cases that do nothing and break, falls
	/// through to return true, so true does not by itself mean anything was equipped or started.
	/// </summary>
	public bool enableTool(HUDControl.UIObjectID tool, int type, bool enable) {
		// Shared loop index for the hole scans in the quest, seed and veg cases.
		int temp;

        // Indoors, every selection is refused except in the cave room, so furniture cases below
        // are reached only from the cave.
        if (isInside && insideRoomID != ROOMIDS.CAVE)
        {
            return false;
        }

        // An open speech dialog blocks selection unless objectHandOver is set.
        if (speechDialogOn && !objectHandOver)
        {
            return false;
        }

		// Any positive playerEntersHousePhase refuses the request before the switch runs.
		if(playerEntersHousePhase > 0) {
			return false;
		}

        // While an existing town feature is being moved, no selection may change state.
        if (tfc.existingFeatureMove)
        {
            return false;
        }

        // A new feature still being placed is destroyed before the selection is handled, so
        // switching to anything drops the unplaced feature.
        if (tfc.placingFeature && !tfc.existingFeatureMove)
        {
            tfc.destroyFeature();
        }
			

		switch(tool) {
		case HUDControl.UIObjectID.TOOL:
			// TOOL types come in groups of three: 0–2 net, 3–5 shovel, 6–8 machete, 9–11 pickaxe,
			// 12–14 watering can, 15–17 axe, and 18 torch. The position inside a group becomes the
			// tool level, and the raw type indexes townFeatureUI.toolTextures, so that array needs
			// an entry for each type used.
			switch(type) {
			case 0:
			case 1:
			case 2:
				// netType is set on both selecting and deselecting a net.
				netType = 4;

				// Deselecting clears the turn and stop locks placed on playerOPC when the net was
				// equipped and puts the camera back on following the player.
				if(!enable) {
					//Deselect
					removePlayerTool ();
	                playerOPC.noTurn = false;
	                playerOPC.forceStop = false;
	                followPlayer = true;
					netTutorialTime = 0;

					// Marks the path target as reached so playerOPC drops back to its normal
					// animation mode.
					playerOPC.setTargetReached();
				} else if(playerEntersHousePhase == 0) { 
					//Select, player runs with net as it takes a while to swing it.

					netLevel = type;
					removePlayerTool();

                    mrsMottershead.showTutorialMessage(0);

                    // Fetched before the branches so both the running and the standing branch can
                    // change the swing speed.
                    AnimationState swingAnimState = playerOPC.cg.GetComponent<Animation>()["swingnet"];
	
					playerHasNet = true;
					playerOPC.cg.butterflyNet.SetActive(true);
					// Net size grows with level: level 0 gives 0.25 on every axis, level 2 gives
					// 0.45 on x and z and 0.35 on y.
					float scaler = 0.25f + (netLevel * 0.1f);
					playerOPC.cg.butterflyNet.transform.localScale = new Vector3(scaler, 0.25f + (netLevel * 0.05f), scaler);

                    sfx.playSoundFX(SoundFXController.fx.SFX_NET_EQUIP);

                    // sharedMaterial is written, so the texture change applies to every renderer
                    // that uses the same material, not just this net.
                    MeshRenderer[] mrs = playerOPC.cg.butterflyNet.GetComponentsInChildren<MeshRenderer>();
                    for (int k = 0; k < mrs.Length; k++) {
						mrs[k].sharedMaterial.SetTexture("_MainTex", townFeatureUI.toolTextures[type]);
					}

					// When the player is running, the net is swung at full speed while movement is
					// frozen. The run flag is cleared so the next frame does not resume running.
					if(playerOPC.playershouldrun == true) {
						playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.RUNTHENSWIPE;

						swingAnimState.speed = 1f;
						playerOPC.forceStop = true;
						playerOPC.speed = 0f;
						playerOPC.playershouldrun = false;
                        playerOPC.setTargetReached();

                        //trying to work out which way to swing the net...
                        Quaternion curRotation = player.transform.rotation;
						float rotY = curRotation.eulerAngles.y;

						Vector3 dir = Vector3.zero;
						// 0.017453292 is pi/180, converting degrees to radians. The result is a
						// 5-unit vector along the player's facing in the XZ plane: rotY 0 gives
						// (0,0,5), rotY 90 gives (5,0,0).
						dir.x += Mathf.Sin(rotY * 0.017453292f) * 5;
						dir.z += Mathf.Cos(rotY * 0.017453292f) * 5;

						netDirection = dir;

					} else {
						// A walking player sneaks at half speed with the sneak animation played at
						// double rate. A standing player holds the net idle with the swing
						// animation nearly frozen at 0.01 and movement forced to stop.
						if(playerOPC.playerAnimationType == ObjectPathController.animationType.WALK) {
							playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.SNEAKUPWITHNET;
							playerOPC.speed = 0.5f;
                            playerOPC.cg.GetComponent<Animation>()["sneakupwithnet"].speed = 2f;
						} else {
							playerOPC.cg.GetComponent<Animation>().CrossFade("idlewithnet");
							swingAnimState.speed = 0.01f;
							playerOPC.forceStop = true;
							playerOPC.speed = 0f;
						}
					}

					netStarts = 32;
				}

                break;
			case 3:
			case 4:
			case 5:
				// While handOverPhase is positive, shovel selection is ignored both ways: nothing
				// is equipped or unequipped.
				if(handOverPhase > 0) {
					break;
				} else {

					if(!enable) {

                        removePlayerTool();
						playerOPC.noTurn = false;
						playerOPC.forceStop = false;
						followPlayer = true;
						netTutorialTime = 0;
						// Deselecting also hides the dig target marker and its label and clears
						// the targeting and in-use flags, so no dig can continue without a shovel.
						playerOPC.cg.shovel.SetActive(false);

                        shovelTarget.SetActive(false);
                        shovelLabel.gameObject.SetActive(false);
                        targetWithShovel = false;
						playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.IDLE;
						playerHasShovel = false;
                        shovelInUse = false;

                    } else {
                        if (playerEntersHousePhase == 0)
                        {
                            removePlayerTool();
                            AnimationState digAnimState = playerOPC.cg.GetComponent<Animation>()["dig"];

                            playerHasShovel = true;

                            sfx.playSoundFX(SoundFXController.fx.SFX_SHOVEL_EQUIP);

                            // Shovel level is 0 to 2, e.g. type 4 gives level 1.
                            shovelLevel = type - 3;

                            mrsMottershead.showTutorialMessage(1);

                            playerOPC.cg.shovel.SetActive(true);
                            MeshRenderer[] mrs = playerOPC.cg.shovel.GetComponentsInChildren<MeshRenderer>();
                            for (int k = 0; k < mrs.Length; k++)
                            {
                                mrs[k].sharedMaterial.SetTexture("_MainTex", townFeatureUI.toolTextures[type]);
                            }

                            // When running, movement is stopped and the run flag cleared before
                            // digging. Otherwise only the dig animation speed is reset to 1.
                            if (playerOPC.playershouldrun == true)
                            {
                                digAnimState.speed = 1f;
                                playerOPC.forceStop = true;
                                playerOPC.speed = 0f;
                                playerOPC.playershouldrun = false;
                            }
                            else
                            {
                                digAnimState = playerOPC.cg.GetComponent<Animation>()["dig"];
                                digAnimState.speed = 1f;
                            }

                            // Zooms the camera onto the player and ends navigation so the camera
                            // stays on the player while digging.
                            zoomInOnPlayer = true;

                            navigating = false;
                            followPlayer = true;
						}
					}
					
				} 
                break;
			// Type 18 only shows or hides the torch object and touches no other tool state, the
			// same as enableTorch.
			case 18:
				//Torch
				torch.SetActive(enable);
				
				break;
			case 6:
			case 7:
			case 8:
				// Like the shovel, machete selection is ignored both ways during a hand-over.
				if(handOverPhase > 0) {
					break;
				} else {
					
					if(!enable) {
						
						removePlayerTool();
						playerOPC.noTurn = false;
						playerOPC.forceStop = false;
						followPlayer = true;
						netTutorialTime = 0;
						playerOPC.cg.shovel.SetActive(false);
						
						// Clears the held, in-use and pending machete flags together so no queued
						// cut runs after deselection.
						playerHasMachete = false;
                        macheteInUse = false;
                        machetePending = false;
                        playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.IDLE;

                    } else {
                        if (playerEntersHousePhase == 0)
                        {
                            removePlayerTool();

                            // The dig animation speed is reset to 1 when a machete is equipped.
                            AnimationState digAnimState = playerOPC.cg.GetComponent<Animation>()["dig"];
                            digAnimState.speed = 1f;

                            playerHasMachete = true;

                            // Machete level is 0 to 2, e.g. type 8 gives level 2.
                            macheteLevel = type - 6;

                            playerOPC.cg.machete.SetActive(true);

                            MeshRenderer[] mrs = playerOPC.cg.machete.GetComponentsInChildren<MeshRenderer>();
                            for (int k = 0; k < mrs.Length; k++)
                            {
                                mrs[k].sharedMaterial.SetTexture("_MainTex", townFeatureUI.toolTextures[type]);
                            }

                            sfx.playSoundFX(SoundFXController.fx.SFX_MACHETE_EQUIP);
                            mrsMottershead.showTutorialMessage(2);
                        }
                    }
				} 

                break;
			case 9:
			case 10:
			case 11:
				// Unlike the shovel and machete, the pickaxe case is not gated on handOverPhase.
				if(!enable) {
					
					removePlayerTool();
					playerOPC.noTurn = false;
					playerOPC.forceStop = false;
					followPlayer = true;
					netTutorialTime = 0;
					playerOPC.cg.pickaxe.SetActive(false);
					
					playerHasPickaxe = false;
					playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.IDLE;

				} else {
                    if (playerEntersHousePhase == 0)
                    {
                        removePlayerTool();

                        AnimationState digAnimState = playerOPC.cg.GetComponent<Animation>()["dig"];
                        digAnimState.speed = 1f;

                        playerHasPickaxe = true;

                        // Pickaxe level is 0 to 2, e.g. type 10 gives level 1.
                        pickaxeLevel = type - 9;

                        playerOPC.cg.pickaxe.SetActive(true);

                        MeshRenderer[] mrs = playerOPC.cg.pickaxe.GetComponentsInChildren<MeshRenderer>();
                        for (int k = 0; k < mrs.Length; k++)
                        {
                            mrs[k].sharedMaterial.SetTexture("_MainTex", townFeatureUI.toolTextures[type]);
                        }

                        // The pickaxe impact sound is played when the pickaxe is equipped.
                        sfx.playSoundFX(SoundFXController.fx.SFX_PICKAXE_IMPACT);
                        mrsMottershead.showTutorialMessage(3);
                    }
                }
				break;
			case 15:
			case 16:
			case 17:
				
				if(!enable) {
					
					removePlayerTool();
					playerOPC.noTurn = false;
					playerOPC.forceStop = false;
					followPlayer = true;
					netTutorialTime = 0;
					
					playerOPC.cg.axe.SetActive(false);
					// Deselecting clears both usingAxe and axeInUse along with playerHasAxe.
					usingAxe = false;

					playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.IDLE;

					
					playerHasAxe = false;
                    axeInUse = false;

                } else {
                    if (playerEntersHousePhase == 0)
                    {
                        removePlayerTool();

                        // Axe level is 0 to 2, e.g. type 17 gives level 2.
                        axeLevel = type - 15;

                        playerHasAxe = true;

                        playerOPC.cg.axe.SetActive(true);
                        MeshRenderer[] mrs = playerOPC.cg.axe.GetComponentsInChildren<MeshRenderer>();
                        for (int k = 0; k < mrs.Length; k++)
                        {
                            mrs[k].sharedMaterial.SetTexture("_MainTex", townFeatureUI.toolTextures[type]);
                        }

                        // The axe reuses the pickaxe impact sound and shows tutorial message 4.
                        sfx.playSoundFX(SoundFXController.fx.SFX_PICKAXE_IMPACT);
                        mrsMottershead.showTutorialMessage(4);
                    }

                }
				
				break;
			case 12:
			case 13:
			case 14:
				// Deselecting the watering can also ends any watering in progress and cross-fades
				// to the idle move animation with ignoreIdle cleared, so the idle logic takes over
				// again.
				if(!enable) {
					
					removePlayerTool();
					playerOPC.noTurn = false;
					playerOPC.forceStop = false;
					followPlayer = true;
					netTutorialTime = 0;
					
					playerOPC.cg.wateringCan.SetActive(false);
					playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.IDLE;
					
					playerHasWateringCan = false;
                    playerWateringPlant = false;
                    playerOPC.setTargetReached(); //sets animation mode
                    playerOPC.cg.GetComponent<Animation>().CrossFade("idlemove");
                    playerOPC.ignoreIdle = false;
                } else {
                    if (playerEntersHousePhase == 0)
                    {
                        removePlayerTool();

                        playerHasWateringCan = true;

                        playerOPC.cg.wateringCan.SetActive(true);
                        MeshRenderer[] mrs = playerOPC.cg.wateringCan.GetComponentsInChildren<MeshRenderer>();
                        for (int k = 0; k < mrs.Length; k++)
                        {
                            mrs[k].sharedMaterial.SetTexture("_MainTex", townFeatureUI.toolTextures[type]);
                        }

                        // Watering can level is 0 to 2. No sound or tutorial message is played for
                        // this tool.
                        wateringcanLevel = type - 12;
                    }
                }
				break;
			}
			break;
		// FURNITURE, PAINTING and MISCROOM all start decorating, except during a hand-over.
		// initDecorate returns at once when the player is outdoors, yet this case still returns
		// true.
		case HUDControl.UIObjectID.FURNITURE:
		case HUDControl.UIObjectID.PAINTING:
		case HUDControl.UIObjectID.MISCROOM:
			//handOverPhase >0 means that the player has clicked adopt button, and needs to move furniture to player
			if (handOverPhase > 0) {
				break;
			} else {
				//Build room with furniture...
                initDecorate(true);
                hudcontrol.setIconEnabled(tool, type, 0);
            }
			return true;
		// Only QUEST_OBJECTS type 3 (a seed) is handled. Any other type, or any hand-over, breaks
		// without change.
		case HUDControl.UIObjectID.QUEST_OBJECTS:
			if (handOverPhase > 0) {
				break;
			} else {
				if(type == 3) {
					playerHasSeed = enable;
					
					// Deselecting only clears playerHasSeed. A new planting starts only when none
					// is already running.
					if(playerHasSeed == true && !playerPlanting) {
						
						// -1 and 9999 mark "no hole yet" and "any real distance is closer".
						int closeHole = -1;
						float nearHole = 9999;
						
						totalFoundHoles = 0;
						
						// Collects every existing hole within 3 units into foundHolesPnt and
						// tracks the nearest. For holes at 1.2 and 2.5 units, both are recorded
						// and the 1.2 one becomes closeHole. Here occupied holes are not skipped,
						// unlike the SEED and PLANT scan.
						for(temp = 0; temp < totalholes; temp ++) {
							
							if(holes[temp] != null && Vector3.Distance (holes[temp].transform.position, player.transform.position) < 3f) {

								//REFERENCE:-NearestObjectFinder
								foundHolesPnt[totalFoundHoles] = temp;
								totalFoundHoles ++;
								
								if(Vector3.Distance (holes[temp].transform.position, player.transform.position) < nearHole) {
									nearHole = Vector3.Distance (holes[temp].transform.position, player.transform.position);
									//hole closest
									closeHole = temp;
								}
							}
						}
						
						// No hole in range: the message's *plant token is replaced by the item's
						// name, the seed is dropped and the icon deselected. The method still
						// returns true here.
						if(totalFoundHoles == 0) {
							//Mustbenearhole
							string stringID = hudcontrol.getObjectStringID((int)tool, type);
							string dtmustbenearhole = dialogControl.dt.mustBeNearHole;
							dtmustbenearhole = dtmustbenearhole.Replace("*plant", stringID);
							
							hudcontrol.showMessage(dtmustbenearhole, 3.0f, false);
							playerHasSeed = false;
							hudcontrol.disableSelectedIcon(tool, type, 0);
						} else {
							//Check is above, or way below
							Vector3 preTilePos = getGridPos(holes[closeHole].transform.position);
							Vector3 postTilePos = getGridPos(player.transform.position);
							
							if(preTilePos.x == postTilePos.x && preTilePos.z == postTilePos.z) {
								//dont need to do anything, dont even need to move player
								
							} else {
								//could be right above
								for(temp = 0; temp < totalFoundHoles; temp ++) {
									preTilePos = getGridPos(holes[foundHolesPnt[temp]].transform.position);
									
									if(postTilePos.x == preTilePos.x && postTilePos.z  == preTilePos.z + 1) {
										//if this is the case, this is the hole to go for
										closeHole = foundHolesPnt[temp];
										break;
									}
								}
							}
							
							removePlayerTool ();
							
							//MAKING PLAYER PLANT SEED. 9 hoorah!
							playerPlanting = true;
							// Phase 1 starts the planting sequence.
							playerPlantingPhase = 1;
							
							//enable markers
							Vector3 holeWalkPos = holes[closeHole].transform.position;
							
							// The marker is shown at the hole. The walk target keeps the hole's x
							// and z but takes the player's height.
							enableGreenMarker(holeWalkPos, 0, true, 1);
							
							initMarkers(player.transform.position, holes[closeHole].transform.position);
							holeWalkPos.y = player.transform.position.y;
							holeToWalkTo = holeWalkPos;
							
							print ("VT: mpw 29");

							// The walk result is not checked on this path, so planting state stays
							// set even if the walk cannot start.
							makePlayerWalkTo(holeToWalkTo, true);
							
							playerHasPlanted = false;
							playerPlantingHoleSelected = holes[closeHole];
							playerPlantingHoleID = closeHole;
							
							// Quest seeds always plant plant ID 1 with seed ID 29, whatever the
							// type index.
							plantIDToPlant = 1; //seedling
							seedID = 29;
						}
					}
				} else {
					break;
				}
			}
			break;
        // SCROLL spawns a town feature of the given type and closes the UI when enabled, and
        // destroys the feature being placed when disabled.
        case HUDControl.UIObjectID.SCROLL:
            Debug.Log("SCROLL TAPPED");
            if (tfc.existingFeatureMove)
            {
                return false;
            }

            if (enable)
            {
                //Spawn town feature
                tfc.createTownFeature(type);

                //close UI
                hudcontrol.closeTheUI();

            }
            else
            {
                tfc.destroyFeature();
            }
            break;
        // With no town features, or when getClosestTownFeature() returns more than 10, a message
        // is shown and the icon deselected. Otherwise demolition starts. Deselecting cancels
        // demolition.
        case HUDControl.UIObjectID.DEMOLITION:
            if (enable)
            {
                if (tfc.getTotTownFeatures() == 0)
                {
                    hudcontrol.showMessage(dialogControl.dt.demolishNothing, 4.0f, false);
                    hudcontrol.disableSelectedIcon(tool, type, 0);
                }
                else if (tfc.getClosestTownFeature() > 10)
                {
                    hudcontrol.showMessage(dialogControl.dt.demolish, 4.0f, false);
                    hudcontrol.disableSelectedIcon(tool, type, 0);
                }
                else
                {
                    tfc.initDemolish();
                }
            }
            else
            {
                tfc.cancelDemolish();
            }

            break;
        // Deeds are refused indoors by deselecting the icon. Outdoors they spawn or destroy a town
        // house the same way scrolls spawn features.
        case HUDControl.UIObjectID.DEED:
			if(isInside) {
                hudcontrol.disableSelectedIcon(tool, type, 0);
			} else {
                if (enable)
                {
                    //Spawn town feature
                    tfc.createTownHouse(type);

                    //close UI
                    hudcontrol.closeTheUI();
                }
                else
                {
                    tfc.destroyFeature();
                }
            }
			break;
        // Adoption ignores the enable flag: any outdoor tap closes the UI and starts the adoption
        // flow.
        case HUDControl.UIObjectID.ADOPT:
            if(isInside) {
                hudcontrol.disableSelectedIcon(tool, type, 0);
            } else {
                //close UI
                hudcontrol.closeTheUI();
                mayorAdoptionControl.initChildAdoption();
            }
			break;
		case HUDControl.UIObjectID.GARDENING:

            // Fertilizer selection is ignored while fertilizing, while holding a net or during a
            // distance move. The flag and targeting state are then left unchanged.
            if (playerFertilizing)
            {
                break;
            }

            if (playerHasNet)
            {
                break;
            }

            if (distanceMove)
            {
                break;
            }

        // Stored 1-based and set even on deselect: 1–3 plant fertilizers, 4 seedling growth, 5
        // hybrid boost, 6 mutate, 7 area. E.g. type 6 gives 7, the area prompt.
        plantFertilizerSelected = (type + 1);

        if (enable) {
            hudcontrol.closeTheUI();

            if (plantFertilizerSelected == 7)
            {
                hudcontrol.showMessage("Select area to fertilize.", 3, false);
            }
            else if (plantFertilizerSelected <= 3)
            {
                hudcontrol.showMessage("Select plant to fertilize.", 3, false);
            }
            else if (plantFertilizerSelected == 4)
            {
                hudcontrol.showMessage("Select seedling for rapid growth.", 3, false);
            }
            else if (plantFertilizerSelected == 5)
            {
                hudcontrol.showMessage("Select plant to boost hybrid spawns from.", 3, false);
            }
            else if (plantFertilizerSelected == 6)
            {
                hudcontrol.showMessage("Select plant to mutate.", 3, false);
            }

            // Targeting starts from the player's own position as the initial hit point.
            targetWithPlant = true;
            mHit = player.transform.position;
            initTargetWithPlant = true;

        } else {
            // Deselecting ends targeting and hides the shared target marker and label.
            targetWithPlant = false;

            //disable stuff
            shovelTarget.SetActive(false);
            shovelLabel.gameObject.SetActive(false);
        }

		break;
		case HUDControl.UIObjectID.SEED:
		case HUDControl.UIObjectID.PLANT:
			if(handOverPhase > 0) {
				break;
			}

            // PLANT type 29 is refused with a message before any planting state changes.
            if (tool == HUDControl.UIObjectID.PLANT && type == 29) {
                hudcontrol.showMessage("You can't plant this!", 2.0f, false);
                return false;
            }

			// At the plant cap the request is refused without a message and playerHasSeed keeps
			// its old value.
			if(plantControl.getMaxPlants())
                return false;
            playerHasSeed = enable;
            // Planting starts only when not already planting or gathering a plant or vegetable. A
            // deselect just clears playerHasSeed and returns true.
            if (playerHasSeed == true && !playerPlanting && !playerGatheringPlant && !playerGatheringVeg)
            {

                int closestPlant = -1;
                float closestPlantDist = 9999;

                totalFoundHoles = 0;

                for (temp = 0; temp < totalholes; temp++)
                {

                    if (holes[temp] != null && Vector3.Distance(holes[temp].transform.position, player.transform.position) < 3f)
                    {

                        // Hole coordinates are truncated to whole numbers with y set to 0 for the
                        // occupancy lookups. The cast truncates toward zero, so 3.7 becomes 3 and
                        // -2.5 becomes -2.
                        int holeX = (int)holes[temp].transform.position.x;
                        int holeZ = (int)holes[temp].transform.position.z;

                        Vector3 holePos = new Vector3(holeX, 0, holeZ);

                        //because we can now have two trees on one hole, the only other option to check is the actual number of trees and if the trees actually exist.
                        if (testAnyPlantAt(holePos))
                        {

                        }
                        else
                        {
                            if (farmingControl.vegExistsAt(holePos))
                            {

                            }
                            else { 
                                //REFERENCE:-NearestObjectFinder
                                foundHolesPnt[totalFoundHoles] = temp;
                                totalFoundHoles++;

                                if (Vector3.Distance(holes[temp].transform.position, player.transform.position) < closestPlantDist)
                                {
                                    closestPlantDist = Vector3.Distance(holes[temp].transform.position, player.transform.position);
                                    //hole closest
                                    closestPlant = temp;
                                }
                            }
                        }
                    }
                }

                // No free hole: the message is shown and false is returned, unlike the quest path,
                // and the icon is left for the caller to handle.
                if (totalFoundHoles == 0)
                {
                    //Mustbenearhole
                    string stringID = hudcontrol.getObjectStringID((int)tool, type);
                    string dtmustbenearhole = dialogControl.dt.mustBeNearHole;
                    dtmustbenearhole = dtmustbenearhole.Replace("*plant", stringID);

                    hudcontrol.showMessage(dtmustbenearhole, 3.0f, false);
                    playerHasSeed = false;
                    return false;
                }
                else
                {
                    //Check is above, or way below, pic was missing the 'x' trees.
                    Vector3 preTilePos = getGridPos(holes[closestPlant].transform.position);
                    // Same tile rule as the quest seed: keep the nearest hole when standing on it,
                    // otherwise prefer a free hole one z-step below the player's tile.
                    Vector3 postTilePos = getGridPos(player.transform.position);

                    if (preTilePos.x == postTilePos.x && preTilePos.z == postTilePos.z)
                    {
                        //dont need to do anything, dont even need to move player

                    }
                    else
                    {
                        //could be right above
                        for (temp = 0; temp < totalFoundHoles; temp++)
                        {
                            preTilePos = getGridPos(holes[foundHolesPnt[temp]].transform.position);

                            if (postTilePos.x == preTilePos.x && postTilePos.z == preTilePos.z + 1)
                            {
                                //if this is the case, this is the hole to go for
                                closestPlant = foundHolesPnt[temp];
                                break;
                            }
                        }
                    }

                    //MAKING PLAYER PLANT SEED. 9 hoorah!
                    removePlayerTool();

                    playerPlanting = true;
                    // Planting flags are set before the walk starts so the walk can be rolled back
                    // if it fails.
                    playerPlantingPhase = 1;

                    //enable markers
                    Vector3 holeWalkPos = holes[closestPlant].transform.position;

                    enableGreenMarker(holeWalkPos, 0, true, 1);

                    initMarkers(player.transform.position, holes[closestPlant].transform.position);
                    holeWalkPos.y = player.transform.position.y;
                    holeToWalkTo = holeWalkPos;

                    print("VT: mpw 29");

                    // If the walk cannot start, only playerPlanting and its phase are reset and
                    // the method returns true. The markers shown above stay enabled and the hole
                    // and plant fields are not written.
                    if (!makePlayerWalkTo(holeToWalkTo, true))
                    {
                        playerPlanting = false;
                        playerPlantingPhase = 0;
                        break;
                    }

                    playerHasPlanted = false;
                    playerPlantingHoleSelected = holes[closestPlant];
                    playerPlantingHoleID = closestPlant;

                    // plantIDToPlant holds the category enum as an int (SEED or PLANT) and seedID
                    // the type index, so the planting step can tell seeds from plants.
                    plantIDToPlant = (int)tool;
                    seedID = type;
                }
            }
            break;
        // Vegetable seed packs use the same hole search but never set playerHasSeed true, and they
        // start only when not already planting.
        case HUDControl.UIObjectID.VEGSEEDPACKS:
            if (handOverPhase > 0)
            {
                break;
            }
            else
            {
                if (!playerPlanting)
                {

                    int closestPlant = -1;
                    float closestPlantDist = 9999;

                    totalFoundHoles = 0;

                    for (temp = 0; temp < totalholes; temp++)
                    {

                        if (holes[temp] != null && Vector3.Distance(holes[temp].transform.position, player.transform.position) < 3f)
                        {
                            int holeX = (int)holes[temp].transform.position.x;
                            int holeZ = (int)holes[temp].transform.position.z;

                            Vector3 holePos = new Vector3(holeX, 0, holeZ);

                            //because we can now have two trees on one hole, the only other option to check is the actual number of trees and if the trees actually exist.
                            if (testAnyPlantAt(holePos))
                            {

                            }
                            else
                            {
                                if (farmingControl.vegExistsAt(holePos))
                                {

                                }
                                else { 

                                    foundHolesPnt[totalFoundHoles] = temp;
                                    totalFoundHoles++;

                                    if (Vector3.Distance(holes[temp].transform.position, player.transform.position) < closestPlantDist)
                                    {
                                        closestPlantDist = Vector3.Distance(holes[temp].transform.position, player.transform.position);
                                        //hole closest
                                        closestPlant = temp;
                                    }
                                }
                            }
                        }
                    }

                    if (totalFoundHoles == 0)
                    {
                        //Mustbenearhole
                        string stringID = hudcontrol.getObjectStringID((int)tool, type);
                        string dtmustbenearhole = dialogControl.dt.mustBeNearHole;
                        dtmustbenearhole = dtmustbenearhole.Replace("*plant", stringID);

                        hudcontrol.showMessage(dtmustbenearhole, 3.0f, false);
                        playerHasSeed = false;
                        return false;
                    }
                    else
                    {
                        //Check is above, or way below, pic was missing the 'x' trees.
                        Vector3 preTilePos = getGridPos(holes[closestPlant].transform.position);
                        Vector3 postTilePos = getGridPos(player.transform.position);

                        if (preTilePos.x == postTilePos.x && preTilePos.z == postTilePos.z)
                        {
                            //dont need to do anything, dont even need to move player

                        } else
                        {
                            //could be right above
                            for (temp = 0; temp < totalFoundHoles; temp++)
                            {
                                preTilePos = getGridPos(holes[foundHolesPnt[temp]].transform.position);

                                if (postTilePos.x == preTilePos.x && postTilePos.z == preTilePos.z + 1)
                                {
                                    //if this is the case, this is the hole to go for
                                    closestPlant = foundHolesPnt[temp];
                                    break;
                                }
                            }
                        }

                        // The 1024-crop cap is checked after a hole is chosen but before any state
                        // changes. Hitting it shows a message and returns true.
                        if (farmingControl.totalVeg >= 1024) {
                            hudcontrol.showMessage("You have reached the maximum number of crops you can plant!", 4.0f, false);
                            break;
                        }

                        //MAKING PLAYER PLANT SEED. 9 hoorah!
                        removePlayerTool();

                        playerPlanting = true;
                        playerPlantingPhase = 1;

                        //enable markers
                        Vector3 holeWalkPos = holes[closestPlant].transform.position;

                        enableGreenMarker(holeWalkPos, 0, true, 1);

                        initMarkers(player.transform.position, holes[closestPlant].transform.position);
                        holeWalkPos.y = player.transform.position.y;
                        holeToWalkTo = holeWalkPos;

                        print("VT: mpw 29");

                        // Same rollback as for seeds when the walk cannot start.
                        if (!makePlayerWalkTo(holeToWalkTo, true))
                        {
                            playerPlanting = false;
                            playerPlantingPhase = 0;
                            break;
                        }

                        playerHasPlanted = false;
                        playerPlantingHoleSelected = holes[closestPlant];
                        playerPlantingHoleID = closestPlant;

                        plantIDToPlant = (int)tool;
                        seedID = type;
                    }

                    break;
                }

			}
			
			break;
		}

		return true;
	}

    /// <summary>
    /// Runs only indoors. Clears any green marker and sets the drag-and-drop flag from enable.
    /// isDecorating is set false first, so blockInteriorDoors is always passed false here.
    /// </summary>
    public void initDecorate (bool enable) {

        if(!isInside) {
            return;
        }

        disableGreenMarker();

        isDecorating = false;

        dragAndDropFurniture = enable;

		townFeatureUI.blockInteriorDoors(isDecorating);
        // Obstructions are looked up again by tag each time decorating starts, so objects added
        // since the last call are included.
        roomObstructions = GameObject.FindGameObjectsWithTag("Room Obstruction");
    }

    /// <summary>
    /// Releases interior door blocking and refreshes obstructions without touching the
    /// drag-and-drop flag.
    /// </summary>
    public void endDecorate() {
        townFeatureUI.blockInteriorDoors(false);
        roomObstructions = GameObject.FindGameObjectsWithTag("Room Obstruction");
    }

    /// <summary>
    /// Meant to be called repeatedly: each call moves wallTrans 10% of the way toward value.
    /// Nothing happens when the room layout's fourth entry is 0 or when wallTrans already equals
    /// value.
    /// </summary>
    public void setFacingWallTransparency(float value) {

        if(townFeatureUI.interiorRoomLayout[3] == 0) {
            return;
        }
        

        if(wallTrans == value) {
            return;
        }

        //temp fix for shader changing accidentally
        if(wallTrans > 0.9f && value == 1) {
            wallTrans = 1;
        }

        int temp;
        
        Color newColour = facingWallColor;

        Shader shader;
        // Shader and alpha come from wallTrans before this call's lerp, so what is drawn lags one
        // step behind. Below 1 the transparent shader is used, at 1 the diffuse one.
        if (wallTrans < 1f)
        {
            shader = Shader.Find("DT Shaders/DiffTransparent");
        }
        else
        {
            shader = Shader.Find("Legacy Shaders/Diffuse");
        }

        newColour.a = wallTrans;

        for(temp = 0; temp < facingWallMeshes.Length; temp ++) {

            // The mesh named DoorFloor1 is never faded.
            if(facingWallMeshes[temp].gameObject.name == "DoorFloor1") {
                continue;
            }

            for (int cnt = 0; cnt < facingWallMeshes[temp].materials.Length; cnt ++)
            {
                // Single-material meshes get their only material changed. Meshes with several
                // materials have only material index 1 recolored, once per material slot.
                if(facingWallMeshes[temp].materials.Length == 1) {
                    facingWallMeshes[temp].materials[cnt].color = newColour;
                    facingWallMeshes[temp].materials[cnt].shader = shader;
                } else {
                    facingWallMeshes[temp].materials[1].color = newColour;
                    facingWallMeshes[temp].materials[1].shader = shader;
                }
            }
        }

        //lerp slowly to into zero.  when value reaches 0.1 deactivate the wall..
        wallTrans = Mathf.Lerp(wallTrans, value, 0.1f);

        // After lerping, falling below 0.1 moves the wall 1000 units aside and snaps wallTrans to
        // 0. Going from 1 toward 0 gives 0.9, 0.81 and so on, and reaches this on the 22nd call.
        // Any higher value puts the wall back at x 0.
        if (wallTrans < 0.1f)
        {
            facingWall.transform.localPosition = new Vector3(-1000, 0, -12.503f);
            wallTrans = 0;
        } else  {
            facingWall.transform.localPosition = new Vector3(0, 0, -12.503f);
        }
    }

    void OnCollisionEnter(Collision collision)
    {

    }
    /// <summary>
    /// Drifts the clouds toward negative x by 0.1 per frame at 60 fps, about 6 units per second.
    /// When x drops below 0 it wraps by adding 200, a loop of roughly 33 seconds. During the
    /// adoption screen z is moved to -10000.
    /// </summary>
    void updateHighClouds()
    {
        Vector3 newPos = highClouds.transform.position;
        if (mayorAdoptionControl.mayorAdoptionScreenOn)
        {
            newPos.z = -10000;
        }
        else
        {
            newPos.z = 0;
        }
        // Scaling by smoothDeltaTime times 60 keeps the drift speed steady at any frame rate.
        float moveStep = 0.1f * Time.smoothDeltaTime * 60;
        newPos.x -= moveStep;
        if (newPos.x < 0)
        {
            newPos.x += 200;
        }
        highClouds.transform.position = newPos;
    }

	/// <summary>
	/// Shows or hides the torch object, with the same effect as selecting TOOL type 18.
	/// </summary>
	public void enableTorch(bool enable) {
		torch.SetActive(enable);
	}
}

/*
 * Drives the player's hands-on world interactions: picking vegetables, watering, planting,
 * fertilizing, and collecting minerals and garbage, plus tapping museum exhibits to zoom the
 * camera. Each interaction follows the same pattern. A test method matches a tap position against
 * world objects, stores the chosen target and its index, sets a busy flag and phase 1, and starts
 * the walk. The matching do/test action method is then called repeatedly and advances a phase
 * counter: arrive, face the target, start an animation, act at a set animation frame, and finish
 * when the animation stops. Targets, the pick scale and the once-only guard flags live in shared
 * fields, so each phase machine must complete or reset before the next run reuses them.
 */
using UnityEngine;
 


public partial class PlayerBehaviourScript : MonoBehaviour {
	/// <summary>
	/// Phase machine for picking a vegetable: 1 waits for arrival, 2 turns to face the plant, 3
	/// shows Pick/Cancel labels, 4 starts the pull animation, 5 moves the plant into the hand and
	/// harvests it, and 6 cancels. Phase 0 does nothing.
	/// </summary>
	void doVegGatheringAction () {
		// Scales per-call steps to a 60 fps baseline, e.g. 1.0 at 60 fps and about 2.0 at 30 fps.
		float timescale = Time.smoothDeltaTime * 60.0f;

		// If the plant object has been destroyed, the phase drops to 0 so no later case
		// dereferences it.
		if (playerPlantSelected == null) {
			playerGatheringVegPhase=0;
			return;
		}

		switch (playerGatheringVegPhase) {
		case 1: // arrived
				// Arrival is within 1.5 units. The plant's position is stored in plantSelectedPos
				// at this point, before phase 5 starts moving the plant.
				if (Vector3.Distance (player.transform.position, playerPlantSelected.transform.position) < 1.5f) {
					playerOPC.setTargetReached(); 
					playerOPC.playershouldrun=false;
					playerGatheringVegPhase=2;
					disableGreenMarker();
				plantSelectedPos = playerPlantSelected.transform.position;
				}
		   break;
		case 2: // Rotate towards
				Vector3 dir2 = playerPlantSelected.transform.position - player.transform.position;
				// Turning is requested once, and the machine moves on in the same call without
				// waiting for the rotation to finish.
				playerOPC.RotateTowards2 (dir2, 100);
				playerGatheringVegPhase=3;
		   break;
		case 3:
				// The prompt is withdrawn through the cancel path (phase 6) if the player drifts
				// more than 3 units away or the character body is not being rendered.
				if (Vector3.Distance (player.transform.position, playerPlantSelected.transform.position) > 3.0f) {
					playerGatheringVegPhase=6;
					return;
				}

				if (!playerOPC.cg.npcBody.GetComponent<Renderer>().isVisible) {
					playerGatheringVegPhase=6;
					return;
				}
				Vector3 screenPos = maincamera.WorldToScreenPoint (playerPlantSelected.transform.position);
				pickLabel.gameObject.SetActive (true);
				// Both labels sit 50 scaled pixels below the plant's screen point. Pick spans from
				// 150 to 22 scaled pixels left of it, and Cancel from 32 to 160 to the right,
				// leaving a gap over the plant itself.
				pickLabel.pixelInset = new Rect(screenPos.x-(150*touchxadj), screenPos.y-(50*touchyadj), 128*touchxadj, 44*touchyadj);
				pickCancelLabel.gameObject.SetActive (true);
				pickCancelLabel.pixelInset = new Rect(screenPos.x+(32*touchxadj), screenPos.y-(50*touchyadj), 128*touchxadj, 44*touchyadj);
				// Pick is tested first, so if one tap somehow hits both labels, picking wins.
				if (hudcontrol.testIconTapped (pickLabel, 2*touchyadj)) {
					playerGatheringVegPhase=4;
				}
				else if (hudcontrol.testIconTapped (pickCancelLabel, 2*touchyadj)) {
					playerGatheringVegPhase=6;
				}
		   break;
		case 4:
				pickLabel.gameObject.SetActive (false);
				pickCancelLabel.gameObject.SetActive (false);

				// ignoreIdle keeps the path controller from switching back to idle while the pull
				// animation plays. Every exit path clears it again.
				playerOPC.ignoreIdle=true;
				playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.PULLWEED;

				playerGatheringVegPhase=5;
				// Resets the shrink factor that phase 5 clamps and applies.
				plantPickScale=1.0f;
		  break;
		case 5:
				AnimationState pullWeeds=playerOPC.cg.GetComponent<Animation>()["pullweed"];
				// Converts playback time to a frame number, e.g. 0.7 s into a 30 fps clip is frame
				// 21, just past the threshold of 20.
				float animationProgress = pullWeeds.time * pullWeeds.clip.frameRate;
				pullWeeds.speed = 1.0f;
					if (animationProgress > 20) {
						// plantHoleCreated makes the earth-bump removal and the sound run once,
						// although this block repeats on every call after frame 20.
						if (!plantHoleCreated) {
							farmingControl.removeEarthBump(playerPlantNumberSelected);
							plantHoleCreated=true;
							sfx.playSoundFXDelayed (SoundFXController.fx.SFX_WEED_PULL,0.2f);
						}
						// Each call moves the plant a fraction of the remaining distance toward
						// the hand (0.25 at 60 fps), so it eases in rather than snapping.
						playerPlantSelected.transform.position = Vector3.Slerp (playerPlantSelected.transform.position, playerOPC.cg.npcHoldPoint.transform.position, 0.25f*timescale);
						Quaternion targetRotation = playerOPC.cg.npcHoldPoint.transform.rotation;
						Vector3 targetEuler = targetRotation.eulerAngles;
						// The hand's yaw is zeroed so the plant only follows the hand's pitch and
						// roll.
						targetEuler.y = 0;
						targetRotation.eulerAngles = targetEuler;
						playerPlantSelected.transform.rotation = Quaternion.Slerp (playerPlantSelected.transform.rotation, targetRotation, 1.0f*timescale);
						Vector3 scale = new Vector3 (plantPickScale, plantPickScale, plantPickScale);
						// At 60 fps the first decrement takes 1.0 to 0.99, which the upper clamp
						// cuts to 0.5. Later calls shrink it by 0.01 each until it rests at 0.25.
						plantPickScale -= 0.01f*timescale;
						if (plantPickScale < 0.25f) {
							plantPickScale = 0.25f;
						}
						if (plantPickScale > 0.5f) {
							plantPickScale = 0.5f;
						}
						playerPlantSelected.transform.localScale=scale;
					}
					// A disabled pullweed state means the animation has finished playing, and only
					// then is the harvest committed.
					if (!((playerOPC.cg.GetComponent<Animation>() as Animation))["pullweed"].enabled) {
                  playerGatheringVeg=false;
                  playerGatheringVegPhase=0;
                  playerOPC.ignoreIdle = false;
                  playerOPC.pathControllerActive = true;
						if (childAdopted) {
							// The harvest position and the vegID are read from farmingControl
							// before removeVeg, which is passed the same index.
							adoptedChild.GetComponent<NPCControl>().mayorHarvestPoint = farmingControl.vegObjects[playerPlantNumberSelected].transform.position;
							adoptedChild.GetComponent<NPCControl>().advanceChildLearning(0);
						}
						hudcontrol.addObjectToInventory(HUDControl.UIObjectID.FRUITANDVEG,farmingControl.vegID[playerPlantNumberSelected],false,0);
						farmingControl.removeVeg(playerPlantNumberSelected);
					}
		   break;
		case 6:
				playerGatheringVeg=false;
				playerGatheringVegPhase=0;
				playerOPC.ignoreIdle = false;
				playerOPC.pathControllerActive = true;
				pickLabel.gameObject.SetActive (false);
				pickCancelLabel.gameObject.SetActive (false);
				ignoremouseup=true;
		  break;
		}
	}

	/// <summary>
	/// Starts a watering job when the player holds the can, is not already in a distance move, and
	/// the tap lands within 2 units of a vegetable plant. Returns true if the tap was used this
	/// way. The first matching plant in index order wins.
	/// </summary>
	bool testPlantWatering(Vector3 hitPoint) {
		if (!playerHasWateringCan)
			return false;

		if (distanceMove)
		   return false;

		for (int n=0;n<plantControl.totalPlants;n++) {
			if (plantControl.plantObject[n] == null)
				continue;

			// Plant grid coordinates are stored halved, so grid (5, 7) is placed at world (10,
			// 0.2, 14).
			Vector3 plantPos = new Vector3(plantControl.plantX[n]*2,0.2f,plantControl.plantZ[n]*2);
			// testTapOnObject returns -1 when the tap misses the given point.
			if (testTapOnObject(plantPos,2.0f)!=-1) {
				if (plantControl.plantID[n] < 23) { //only for veg plants not flower, tree or bush
		         playerPlantSelected = plantControl.plantObject[n];
					playerWateringPlant=true;
					playerWateringPlantPhase=1;
					playerPlantNumberSelected=n;
					enableGreenMarker (plantPos,0,true,1.0f);
					initMarkers (player.transform.position,plantPos);
               Debug.Log ("VT: mpw 11");
					makePlayerWalkTo (plantPos,true);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Watering phase machine: 1 arrival, 2 face the plant and count the use, 3 start the can
	/// animation, 4 pour particles and, past frame 60, water every vegetable plant near the spout.
	/// </summary>
	private void doPlantWateringAction () {
		float timescale = Time.smoothDeltaTime * 60.0f;
		if (playerPlantSelected == null) {
         Debug.Log ("VT: No plant");
			playerWateringPlantPhase = 0;
			return;
		}
		switch (playerWateringPlantPhase) {
		case 1: // arrived watering
			// Watering uses a wider arrival radius (2.5) than picking (1.5). It also clears
			// plantHoleCreated, the once-only flag used by the picking machine.
			if (Vector3.Distance (player.transform.position, playerPlantSelected.transform.position) < 2.5f) {
				playerOPC.setTargetReached(); 
            Debug.Log ("VT: mpw 12");
				playerOPC.playershouldrun = false;
				playerWateringPlantPhase=2;
				disableGreenMarker();
				plantSelectedPos = playerPlantSelected.transform.position;
				plantHoleCreated=false;
			}
			break;
		case 2: // Rotate towards
			Vector3 dir2 = playerPlantSelected.transform.position - player.transform.position;
			playerOPC.RotateTowards2 (dir2, 100);
            playerWateringPlantPhase = 3;
            // The tool-use event and the WateringCan_Uses counter fire once per watering, because
            // phase 2 only runs for one call.
            swrve.sendCustomEvent("VT.ECONOMY.USE_TOOL", "itemId", "WateringCan");
            addToPlayerPrefs("WateringCan_Uses");
			break;
		case 3:
			playerOPC.ignoreIdle = true;
			playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.USEWATERINGCAN;
			playerWateringPlantPhase = 4;

			plantPickScale = 1.0f;
			break;
		case 4: // watering
			AnimationState pullWeeds = playerOPC.cg.GetComponent<Animation>()["usewateringcan"];
			float animationProgress = pullWeeds.time * pullWeeds.clip.frameRate;
			pullWeeds.speed = 1.0f;
			if (animationProgress > 10) {
				// Stream speed grows with the can level, e.g. level 2 gives 8 + 2*4 = 16.
				wateringCanParticles.startSpeed=(float)(8+(wateringcanLevel*4));
				wateringCanParticles.transform.position = playerOPC.cg.wateringCanSpout.transform.position;
				wateringCanParticles.transform.rotation = playerOPC.cg.wateringCanSpout.transform.rotation;
				wateringCanParticles.Emit (2);
				Vector3 particlePos=playerOPC.cg.wateringCanSpout.transform.position;
				// spoutPos keeps updating only while the animation is before frame 30, so the
				// watering centre is where the spout was just before that frame, not where it
				// ends.
				if (animationProgress<30) {
					spoutPos = particlePos;
				}
				particlePos.y = 3.0f;
				wateringCanAreaParticles.transform.position = particlePos;
				// The ground splash footprint also grows with level, e.g. level 2 gives 9 by 9.
				Vector3 pscale = new Vector3((float)(5+(2*wateringcanLevel)),(float)(5+(2*wateringcanLevel)),1f);
				wateringCanAreaParticles.transform.localScale=pscale;
				wateringCanAreaParticles.Emit (2);
			}
			// This job ends on a frame count rather than on the animation being disabled. The idle
			// cross-fade is started explicitly here.
			if (animationProgress > 60) {
				playerWateringPlant=false;
				playerWateringPlantPhase=0;
				playerOPC.ignoreIdle=false;
				playerOPC.pathControllerActive = true;
				playerOPC.cg.GetComponent<Animation>().CrossFade ("idlemove");
				Vector3 spoutPlantPos = plantControl.plantObject[playerPlantNumberSelected].transform.position;
				Vector3 spoutGridPos = getGridPos(playerOPC.cg.wateringCanSpout.transform.position);
				for (int n=0;n<plantControl.totalPlants;n++) {
					if (plantControl.plantObject[n] == null)
						continue;
					if (plantControl.plantID[n] >= 23)
						continue;

					// The radius grows with the can level, e.g. level 0 waters within 6 units of
					// spoutPos and level 2 within 10. Non-vegetable IDs (23 and up) are skipped,
					// as in the tap test.
					float dist = ((float)(wateringcanLevel*2)+6.0f);
					if (Vector3.Distance(plantControl.plantObject[n].transform.position, spoutPos)<dist) {
						plantControl.plantWateredTime[n]=systemTime;
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Planting phase machine, driven by playerPlanting and playerPlantingPhase. It is skipped
	/// entirely during a distance move. Phase 5 creates the crop at frame 20 and tidies inventory
	/// and the hole when the animation ends.
	/// </summary>
	private void testPlayerPlanting () {
		if (distanceMove)
			return;

		float timescale = Time.smoothDeltaTime * 60.0f;
		if (!playerPlanting)
			return;

		switch (playerPlantingPhase) {
		case 1: // walk to the hole
			playerOPC.noTurn = false;
			Debug.Log ("VT: mpw 13");
			// The walk is issued from inside the machine toward holeToWalkTo. Arrival in phase 2
			// is then measured against the hole object's own position.
			makePlayerWalkTo (holeToWalkTo,true);
			playerPlantingPhase=2;
			break;
		case 2: // arrived
			if (Vector3.Distance (player.transform.position, playerPlantingHoleSelected.transform.position) < 1.3f) {
				playerOPC.forceStop = true;
				Debug.Log ("VT: mpw 14");
				playerOPC.setTargetReached();
				playerOPC.playershouldrun = false;
				playerPlantingPhase=3;
				disableGreenMarker();
			}
			break;
		case 3: // Rotate towards
			Vector3 dir2 = playerPlantingHoleSelected.transform.position - player.transform.position;
			playerOPC.RotateTowards2 (dir2, 100);
			playerPlantingPhase=4;
			break;
		case 4:
			playerOPC.ignoreIdle=true;
			playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.PULLWEED;
			playerPlantingPhase=5;
			break;
		case 5:
			AnimationState pullWeeds=playerOPC.cg.GetComponent<Animation>()["pullweed"];
			float animationProgress = pullWeeds.time * pullWeeds.clip.frameRate;
			pullWeeds.speed = 1.0f;
			// Relies on playerHasPlanted being false when phase 5 begins, so the crop is created
			// exactly once per run.
			if ((!playerHasPlanted)&&(animationProgress >= 20)) {
				playerHasPlanted=true;
				Vector3 holePos = playerPlantingHoleSelected.transform.position;
				if (childAdopted) {
					adoptedChild.GetComponent<NPCControl>().mayorPlantPoint = holePos;
				}
				// plantIDToPlant selects the creator: 21 goes to farmingControl as a vegetable, 2
				// goes to trees or type-2 plants by seedID, and anything else becomes a type-1
				// plant. Grid cells are the hole position halved and truncated, e.g. x 13.9 gives
				// 6.
				if (plantIDToPlant == 21) {
					swrve.sendCustomEvent("VT.FOOD.PLANT_ITEM", "itemId", "Veg Seed");
					hudcontrol.getIconSelected(HUDControl.UIObjectID.PLANT,seedID);
					farmingControl.createVeg(seedID,(int)(holePos.x/2.0f),(int)(holePos.z/2.0f),systemTime,false);
					tutorialControl.setTutorialPoint(42);
					if (childAdopted) {
						adoptedChild.GetComponent<NPCControl>().advanceChildLearning(0);
					}
				} else if (plantIDToPlant == 2) {
					int iconSelected = hudcontrol.getIconSelected(HUDControl.UIObjectID.PLANT,seedID);
					// Fruit-tree seeds 30 to 32 map to tree types 3 to 5. Seeds 25 to 28 map to
					// tree types 0 to 3 below.
					if ((seedID >= 30)&&(seedID < 33)) { // fruit trees
						treeControl.initNewTree(seedID-27,holePos,false);
						tutorialControl.setTutorialPoint(42);
						if (childAdopted) {
							adoptedChild.GetComponent<NPCControl>().advanceChildLearning(0);
						}
						swrve.sendCustomEvent("VT.FOOD.PLANT_ITEM", "itemId", "Fruit Tree");
					} else if ((seedID >= 25)&&(seedID < 29)) {
						treeControl.initNewTree(seedID-25,holePos,false);
					} else {
						// Type-2 plants get systemTime minus 86400 as their start time. They also
						// get the two data values of the selected inventory icon.
						plantControl.createPlant(2,seedID,(int)(holePos.x/2.0f),(int)(holePos.z/2.0f),systemTime-86400L,false,hudcontrol.getIconData1(iconSelected),hudcontrol.getIconData2(iconSelected));
					}
				} else {
					plantControl.createPlant(1,seedID,(int)(holePos.x/2.0f),(int)(holePos.z/2.0f),systemTime,false,systemTime,0);
					// Counts the seed against the stats row of the last portrait in pmStats.
					portraitGrabber.pmStats[portraitGrabber.totalPortraits-1,PortraitGrabber.TOTALSEEDS]++;
				}
				playerPlantingHoleSelected.SetActive(false);
				sfx.playSoundFXDelayed (SoundFXController.fx.SFX_PICK_FLOWER,0.2f);
			}
			// Cleanup waits for the animation to end. The hole is removed through its ID, and the
			// hole object was already hidden at frame 20.
			if (!playerOPC.cg.GetComponent<Animation>()["pullweed"].enabled) {
				playerPlanting=false;
				playerPlantingPhase=0;
				playerOPC.ignoreIdle=false;
				removeHole(playerPlantingHoleID);
				playerOPC.pathControllerActive = true;
				playerHasSeed=false;
				shovelInUse=false;
				// Seed 29 is consumed as quest object 3 instead of as the selected item. Vegetable
				// seeds also disable their seed-pack icon.
				if (seedID == 29) {
					hudcontrol.removeObjectID(HUDControl.UIObjectID.QUEST_OBJECTS,3);
				} else {
					hudcontrol.removeObjectSelected((HUDControl.UIObjectID)plantIDToPlant,seedID);
					if (plantIDToPlant == 21) {
						hudcontrol.disableSelectedIcon(HUDControl.UIObjectID.VEGSEEDPACKS,seedID,0);
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Fertilizing phase machine. Fertilizer values up to 3 spread dirt and fertilize nearby
	/// vegetable plants whose rarity the value meets. Values 4, 5 and 6 act only on the selected
	/// plant.
	/// </summary>
	private void testPlayerFertilizing () {
		if (distanceMove)
			return;

		float timescale = Time.smoothDeltaTime * 60.0f;
		if (!playerFertilizing)
			return;

		switch (playerFertilizingPhase) {
		case 1:
			playerOPC.noTurn = false;
			playerFertilizingPhase=2;
			// Clears the shared once-only flag so the dirt burst in phase 5 fires once for this
			// job.
			playerHasPlanted=false;
			break;
		case 2: // arrived
			if (Vector3.Distance (player.transform.position, plantControl.plantObject[playerPlantNumberSelected].transform.position) < 1.3f) {
				playerOPC.forceStop = true;
				Debug.Log ("VT: mpw 15");
				playerOPC.setTargetReached();
				playerOPC.playershouldrun = false;
				playerFertilizingPhase=3;
				disableGreenMarker();
			}
			break;
		case 3: // Rotate towards
			Vector3 dir2 = plantControl.plantObject[playerPlantNumberSelected].transform.position - player.transform.position;
			playerOPC.RotateTowards2 (dir2, 100);
			playerFertilizingPhase=4;
			break;
		case 4:
			playerOPC.ignoreIdle=true;
			playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.PULLWEED;
			playerFertilizingPhase=5;
			shovelFillDirt.gameObject.SetActive(true);
			Vector3 dirtPos = plantControl.plantObject[playerPlantNumberSelected].transform.position;
			dirtPos.y = 2.0f;
			shovelFillDirt.transform.position = dirtPos;
			// The dirt emitter is placed 2 units up at the plant, then stopped and cleared so only
			// the burst emitted in phase 5 shows.
			shovelFillDirt.Stop();
			shovelFillDirt.Clear();
			sfx.playSoundFX (SoundFXController.fx.SFX_SHOVEL_FILL_EARTH);
			break;
		case 5:
			AnimationState pullWeeds=playerOPC.cg.GetComponent<Animation>()["pullweed"];
			float animationProgress = pullWeeds.time * pullWeeds.clip.frameRate;
			pullWeeds.speed = 1.0f;
			Vector3 particlePos = playerOPC.transform.position;
			// These emissions happen on every call in phase 5, not once. Low fertilizers emit at
			// the player, and the others spray at the plant.
			if (plantFertilizerSelected <= 3) {
				particlePos.y = 2.0f;
				particleFertilizer.transform.position = particlePos;
				particleFertilizer.Emit (8);
			} else {
				wateringCanAreaParticles.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
				particlePos = plantControl.plantObject[playerPlantNumberSelected].transform.position;
				particlePos.y = 2.0f;
				wateringCanAreaParticles.transform.position = particlePos;
				wateringCanAreaParticles.Emit (4);
				sprayParticles.transform.position = particlePos;
				sprayParticles.Emit (1);
			}
			if ((!playerHasPlanted)&&(animationProgress >= 20)) {
				playerHasPlanted=true;
				if (plantFertilizerSelected <= 3) {
					shovelFillDirt.Emit (4);
				}
			}
			if (!playerOPC.cg.GetComponent<Animation>()["pullweed"].enabled) {
				playerFertilizing=false;
				playerFertilizingPhase=0;
				playerOPC.ignoreIdle=false;
				playerOPC.pathControllerActive = true;
				// Clears the selected flag on GARDENING inventory slots 0 to 6 whichever
				// fertilizer was used.
				for (int n=0;n<7;n++) {
					hudcontrol.removeObjectSelected(HUDControl.UIObjectID.GARDENING,n);
				}
				if (plantFertilizerSelected <= 3) {
					// Neighbours are found around the player's grid cell, not the plant's.
					// gridFind holds (x, z) offset pairs.
					Vector3 playerGridPos = getGridPos(playerOPC.transform.position);
					for (int n=0;n<plantControl.totalPlants;n++) {
						if (plantControl.plantObject[n] == null)
							continue;
						if (plantControl.plantID[n] >= 23)
							continue;
						Vector3 plantGridPos = getGridPos(plantControl.plantObject[n].transform.position);
						for (int m=0;m<gridFind.Length;m+=2) {
							// Offsets are doubled to match the 2-unit grid, e.g. player cell (10,
							// 4) with pair (1, -1) matches a plant at (12, 2).
							if ((plantGridPos.x==playerGridPos.x+(gridFind[m]<<1))&&
							    (plantGridPos.z==playerGridPos.z+(gridFind[m+1]<<1))&&
							    (plantFertilizerSelected >= plantControl.getPlantRarity(plantControl.plantID[n]))) {
								plantControl.plantFertilized[n]=1;
								// When any neighbour qualifies, the selected plant is marked
								// fertilized and watered too, whatever its own rarity.
								plantControl.plantFertilized[playerPlantNumberSelected]=1;
								plantControl.plantWateredTime[playerPlantNumberSelected]=systemTime;
								plantControl.plantWateredTime[n]=systemTime;
							}
						}
					}
					// The selected plant is fertilized here only if the fertilizer value meets its
					// rarity, but its watered time is refreshed either way.
					if (plantFertilizerSelected >= plantControl.getPlantRarity(plantControl.plantID[playerPlantNumberSelected])) {
						plantControl.plantFertilized[playerPlantNumberSelected]=1;
					}
					plantControl.plantWateredTime[playerPlantNumberSelected]=systemTime;
				} else {
					if (plantFertilizerSelected == 4) {
						plantControl.setGrowthComplete(playerPlantNumberSelected);
					}
					if (plantFertilizerSelected == 5) {
						// Value 5 sets bit 16 in plantFertilized with OR, leaving the other flag
						// bits intact, then calls setPollenated.
						plantControl.plantFertilized[playerPlantNumberSelected] |= 16;
						plantControl.setPollenated(playerPlantNumberSelected);
					}
					if (plantFertilizerSelected == 6) {
						plantControl.mutatePlant(playerPlantNumberSelected);
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Starts mineral collection for the first mineral within 2 units of the tap. The mineral must
	/// report as collectable and the inventory must not be full.
	/// </summary>
	private bool testMineralGathering(Vector3 hitPoint) {
		if (distanceMove)
			return false;

		for (int n=0;n<mineralControl.totalMinerals;n++) {
			if (mineralControl.mineralObjects[n] == null)
				continue;
			Vector3 mineralPos = mineralControl.mineralObjects[n].transform.position;
			if (testTapOnObject(mineralPos,2.0f)!=-1) {
	         Debug.Log ("VT: Hit Mineral = " + n);
				if (mineralControl.isMineralCollectable (n)){
					if (!hudcontrol.isInventoryFull(true)) {
		            playerMineralSelected = mineralControl.mineralObjects[n];
			         playerGatheringMineral=true;
			         playerGatheringMineralPhase=1;
						playerMineralNumberSelected=n;
			         enableGreenMarker (mineralPos,0,true,1.0f);
			         initMarkers (player.transform.position,mineralPos);
                  Debug.Log ("VT: mpw 16");
			         makePlayerWalkTo (mineralPos,true);
			         mineralGathered = false;

						return true;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Mineral phase machine: 1 arrival within 2 units, 2 face the mineral, 3 start the pull
	/// animation, 4 collect at frame 20 and finish when the animation ends.
	/// </summary>
	private void doMineralGatheringAction () {
		float timescale = Time.smoothDeltaTime * 60.0f;
		switch (playerGatheringMineralPhase) {
		case 1: // arrived
			if (Vector3.Distance (player.transform.position, playerMineralSelected.transform.position) < 2.0f) {
				playerOPC.forceStop = true;
				playerOPC.setTargetReached(); 
            Debug.Log ("VT: mpw 17");
				playerOPC.playershouldrun = false;
				playerGatheringMineralPhase=2;
				objectGathered=false;
				disableGreenMarker();
			}
			break;
		case 2: // Rotate towards
			Vector3 dir2 = playerMineralSelected.transform.position - player.transform.position;
			playerOPC.RotateTowards2 (dir2, 100);
			playerGatheringMineralPhase=3;
			break;
		case 3:
			playerOPC.ignoreIdle=true;
			playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.PULLWEED;
			playerGatheringMineralPhase=4;
			break;
		case 4:
			AnimationState pullWeeds=playerOPC.cg.GetComponent<Animation>()["pullweed"];
			float animationProgress = pullWeeds.time * pullWeeds.clip.frameRate;
			pullWeeds.speed = 1.0f;
			// The mineral ID is read before removeMineral is passed the same index.
			// mineralGathered is reset in testMineralGathering, so this runs once per job.
			if ((!mineralGathered)&&(animationProgress > 20)) {
				mineralGathered = true;
				hudcontrol.addObjectToInventory (HUDControl.UIObjectID.MINERAL, mineralControl.getMineralID (playerMineralNumberSelected), false, 0);
				mineralControl.removeMineral (playerMineralNumberSelected);
			}
			if (!((playerOPC.cg.GetComponent<Animation>() as Animation))["pullweed"].enabled) {
				playerGatheringMineral=false;
				playerGatheringMineralPhase=0;
				playerOPC.ignoreIdle=false;
				playerOPC.pathControllerActive = true;
			}
			break;
		}
	}
	/// <summary>
	/// Starts garbage pickup for the first garbage object within 2 units of the tap. Unlike
	/// minerals, no inventory check is made.
	/// </summary>
	private bool testGarbageGathering(Vector3 hitPoint) {
		if (distanceMove)
			return false;

		for (int n=0;n<garbageControl.totalGarbage;n++) {
			if (garbageControl.garbageObjects[n] == null)
				continue;
			Vector3 garbagePos = garbageControl.garbageObjects[n].transform.position;
			if (testTapOnObject(garbagePos,2.0f)!= -1) {
	         Debug.Log ("VT: Hit Garbage = " + n);
				playerGarbageSelected = garbageControl.garbageObjects[n];
				playerGatheringGarbage=true;
				playerGatheringGarbagePhase=1;
				playerGarbageNumberSelected=n;
				enableGreenMarker (garbagePos,0,true,1.0f);
				initMarkers (player.transform.position,garbagePos);
				Debug.Log ("VT: mpw 16");
				makePlayerWalkTo (garbagePos,true);
				garbageGathered = false;

				return true;
			}
		}
		return false;
	}
	
	private void doGarbageGatheringAction () {
		float timescale = Time.smoothDeltaTime * 60.0f;

		// A destroyed target cancels the job and releases ignoreIdle so the character can idle
		// again.
		if (playerGarbageSelected == null) {
			playerGatheringGarbage = false;
			playerGatheringGarbagePhase=0;
			playerOPC.ignoreIdle=false;
			return;
		}
		switch (playerGatheringGarbagePhase) {
		case 1: // arrived
			if (Vector3.Distance (player.transform.position, playerGarbageSelected.transform.position) < 2.0f) {
				playerOPC.forceStop = true;
				playerOPC.setTargetReached(); 
				Debug.Log ("VT: mpw 17");
				playerOPC.playershouldrun = false;
				playerGatheringGarbagePhase=2;
				objectGathered=false;
				disableGreenMarker();
			}
			break;
		case 2: // Rotate towards
			Vector3 dir2 = playerGarbageSelected.transform.position - player.transform.position;
			playerOPC.RotateTowards2 (dir2, 100);
			playerGatheringGarbagePhase=3;
			break;
		case 3:
			playerOPC.ignoreIdle=true;
			playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.PULLWEED;
			playerGatheringGarbagePhase=4;
			break;
		case 4:
			AnimationState pullWeeds=playerOPC.cg.GetComponent<Animation>()["pullweed"];
			float animationProgress = pullWeeds.time * pullWeeds.clip.frameRate;
			pullWeeds.speed = 1.0f;
			if ((!garbageGathered)&&(animationProgress > 20)) {
				garbageGathered = true;
				sfx.playSoundFX (SoundFXController.fx.SFX_GARBAGE);
                swrve.sendCustomEvent("VT.ECONOMY.CLEAN_TOWN", "itemID", "garbage");
				// Items that isNotGarbage flags also lower the swarm total before the object is
				// removed.
				if(garbageControl.isNotGarbage(playerGarbageNumberSelected)) {
					reduceSwarmTotal();
				}
				garbageControl.removeGarbage (playerGarbageNumberSelected);
				tfc.getBin(player.transform.position);
				if (childAdopted) {
					adoptedChild.GetComponent<NPCControl>().mayorGarbagePoint = player.transform.position;
					adoptedChild.GetComponent<NPCControl>().advanceChildLearning(2);
					// The adopted child only pauses for 2 seconds when within 10 units of the
					// player. The learning update happens at any distance.
					if (Vector3.Distance (adoptedChild.transform.position,player.transform.position)<10.0f) {
						adoptedChild.GetComponent<NPCControl>().setActionIdle(2.0f);
					}
				}
			}
			if (!((playerOPC.cg.GetComponent<Animation>() as Animation))["pullweed"].enabled) {
				playerGatheringGarbage=false;
				playerGatheringGarbagePhase=0;
				playerOPC.ignoreIdle=false;
				playerOPC.pathControllerActive = true;
			}
			break;
		}
	}
	
	/// <summary>
	/// Handles exhibit taps and returns true when the tap was consumed, either by zooming onto an
	/// exhibit or by closing the zoom.
	/// </summary>
	bool testTapOnMuseumExhibit () {
		// Runs on a press only while no exhibit is remembered, or on any release. A press on an
		// exhibit is therefore stored, and the release over the same exhibit triggers the zoom.
		if ((Input.GetMouseButtonDown (0)&&(lastTap==null))||(Input.GetMouseButtonUp(0))) {
			Ray ray = maincamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if ( Physics.Raycast(ray, out hit)) { 
            Debug.Log ("VT: Hit "+hit.collider.gameObject.name);
				// The first hit on an exhibit is only remembered, and returns false.
				if ((hit.collider.gameObject.tag == "Museum Exhibit")&&(lastTap==null)) {
					lastTap=hit.collider.gameObject;
					return false;
				}
				if (lastTap!=null)
               Debug.Log ("VT: lastTap "+lastTap.gameObject.name);
				if ((hit.collider.gameObject.tag == "Museum Exhibit")&&(lastTap==hit.collider.gameObject)) {
            Debug.Log ("VT: last tap = " + lastTap);
					lastTap=null;
					Vector3 zoomPoint = hit.collider.bounds.center; 
					// The zoom target is lifted above the exhibit's bounds centre: 1 unit in the
					// plant museum and 2 everywhere else.
					if (insideRoomID == ROOMIDS.MUSEUM_BUGS) {
						zoomPoint.y+=2.0f;
					} else if (insideRoomID == ROOMIDS.MUSEUM_PLANTS) {
						zoomPoint.y+=1.0f;
					} else {
						zoomPoint.y+=2.0f;
					}
					// The camera only zooms if museumCollections accepts the exhibit, but the tap
					// counts as handled either way.
					if (museumCollections.tapOnExhibit (zoomPoint)) {
						initZoomCameraOnPoint (zoomPoint,1.0f,1.0f,999.0f);
					}
					return true;
				}
				// A release that is not on the remembered exhibit forgets it. If zoomed, it also
				// closes the zoom and the exhibit text.
				if (Input.GetMouseButtonUp(0)) {
					lastTap=null;
					if (zoomCamera) {
						zoomCamera=false;
						museumCollections.turnOffObjectIDText ();
                  Debug.Log ("VT: zoomCamera off");
						return true;
					}
					return false;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Places the zoom camera above and behind the point, e.g. point (0, 1, 0) with both distances
	/// 1 gives (0, 5, -8). zoomCameraTime is set to the current time plus the given seconds, so 999
	/// keeps it for about 999 seconds.
	/// </summary>
	public void initZoomCameraOnPoint (Vector3 zoomPoint,float zoomDistancey,float zoomDistancez,float time) {
      Debug.Log ("VT: init zoomCamera");
		zoomCamera = true;
		zoomCameraPoint = zoomPoint;
		zoomCameraPoint.y += 4.0f*zoomDistancey;
		zoomCameraPoint.z -= 8.0f*zoomDistancez;
		zoomCameraTime = Time.time + time;
	}
	/// <summary>
	/// Leaves zoom by refocusing on the player. The camera's current pitch becomes the starting
	/// angle for the smooth return, and any map drag is cancelled.
	/// </summary>
	public void turnOffZoomCamera () {
		zoomCamera=false;
		smoothCameraToNormalPosition = true;
		cameraFocus=player.transform.position;
		cameraFocusStart=cameraFocus;
		Quaternion targetRotation = maincamera.transform.rotation;
		Vector3 targetEuler = targetRotation.eulerAngles;
		smoothCameraAngle=targetEuler.x;
		dragMap = false;
	}
}

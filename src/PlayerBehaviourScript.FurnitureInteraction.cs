/*
 * Positions a selected furniture object inside the current room and drives the player's tap
 * interactions with beds and storage furniture. positionFurnitureObject either nudges the object
 * back inside the room limits (fast path) or scans a grid for the free spot nearest the hit point.
 * testInteractWithFurniture raycasts a tap, reads the furniture number from the hit object's name,
 * and sets up the going-to-bed or going-to-open state with a walk target.
 * testGoInteractWithFurniture advances those phase counters each time it runs, and closeStorage
 * sets the open phase to 3, so all of them share the goingToBed and goingToOpenSomething fields.
 */
using UnityEngine;
using System.Linq;
using System.IO;
using System;

public partial class PlayerBehaviourScript : MonoBehaviour
{
	/// <summary>
	/// Returns false when nothing is selected, when the collider is missing on the full test, or
	/// when init is true and no free cell exists; otherwise returns true. With testAll false it
	/// only clamps the object into the room limits; with testAll true it moves the object to the
	/// nearest free grid cell.
	/// </summary>
	private bool positionFurnitureObject(Vector3 roomHit, bool testAll, bool init)
	{
		if (furnitureSelected == null) {
			return false;
		}
		float i;
		float j;
		float distancex = 0.0f;
		float distancez = 0.0f;
		Vector3 testpos;
		bool noroom = false;
		int r;
		float nearestSize = 1000.0f;
		float elevation = 0.0f;
		float elevation2 = 0.0f;
		int roomNumber = 0;
		int fNumber = -1;
		//VT: Get misc height
		if (furnitureSelected.gameObject.name.Contains("Misc")) {
			// Misc items get a base height before their bounds are read, so hitbounds below
			// already reflects the raised position.
			if (furnitureSelectedID == 2)	elevation2 = 1.3f;	//Fish
			else if (furnitureSelectedID == 1)	elevation2 = 0.30f;	//Rose
			else if (furnitureSelectedID == 8)	elevation2 = 0.5f;	//Card stuff
			else elevation2 = townFeatureUI.getMiscObjectYPos(furnitureSelectedType);
			Vector3 pos = furnitureSelected.transform.position;
			pos.y = elevation2;
			furnitureSelected.transform.position = pos;
		}

		hitbounds = furnitureSelected.GetComponent<Collider>().bounds;
		Bounds playerbounds = player.GetComponent<Collider>().bounds;

		//VT: Turns for wall hang
		if (furnitureSelectedID == 12 || furnitureSelected.name.Contains("Wall") || furnitureSelected.name.Contains("Furniture8(Clone)") || furnitureSelected.name.Contains("Furniture21")) {
			roomHit.y = 1.0f;	//raise height
			Quaternion rot = furnitureSelected.transform.rotation;
			Vector3 newrot = new Vector3 (-30.0f, 180.0f, 0.0f);	//turn towards wall
			if (furnitureSelected.name.Contains("Wall")) {
				newrot.y = 0.0f;	//Change to wall back turn
				newrot.x = 30.0f;
			}
			if (furnitureSelected.name.Contains("Furniture21") || furnitureSelected.name.Contains("Furniture8(Clone)")) {
				roomHit.y = 0.20f;
				newrot.y = 90.0f;
				newrot.z = 0.0f;
				newrot.x = 0.0f;
			}
			rot.eulerAngles = newrot;
			furnitureSelected.transform.rotation = rot;
		}
		else roomHit.y = 0.0f;
		// A misc item's own height overrides the wall or floor height chosen just above.
		if (furnitureSelected.gameObject.name.Contains("Misc")) {
			roomHit.y = elevation2;
		}
	
		//VT: place objects on tables
		for (r = 0; r < totalRoomObjects[roomNumber]; r++) {
			if (roomObjects [roomNumber, r] == null)
				continue;
			if (roomObjects [roomNumber, r] == furnitureSelected)
				continue;
			if (furnitureSelected.gameObject.name.Contains("Misc")) {
				if (roomObjects[roomNumber, r].GetComponent<Collider>().bounds.Intersects(hitbounds)) {
					fNumber = -1;
					if (roomObjects [roomNumber, r].gameObject.name.Contains ("Furniture")) {
						String fname = roomObjects [roomNumber, r].gameObject.name;
						// Name parsing turns "Furniture12(Clone)" into "12" and then 12; a name
						// that doesn't parse leaves -1 and the object is skipped.
						fname = fname.Replace ("Furniture", string.Empty);
						fname = fname.Replace ("(Clone)", string.Empty);
						Debug.Log ("VT: fname = " + fname);
						if (!int.TryParse (fname, out fNumber)) {
							fNumber = -1;
						}
					}
					if (fNumber == -1)
						continue;
					if (townFeatureUI.getFurnitureItemName (fNumber).Contains ("Table") || townFeatureUI.getFurnitureItemName (fNumber).Contains ("Dresser") || townFeatureUI.getFurnitureItemName (fNumber).Contains ("Nightstand") || townFeatureUI.getFurnitureItemName (fNumber).Contains ("File")) {
						elevation = roomObjects[roomNumber, r].GetComponent<Collider>().bounds.center.y + roomObjects[roomNumber, r].GetComponent<Collider>().bounds.size.y/2.0f;
						roomHit.y = elevation + elevation2;
						furnitureSelected.transform.position = roomHit;
					} else {
						//VT: Do not elevate objects here
					}
				}
			}

		}
		furnitureObjectIsOnGround = true;
		//Fast check
		if (!testAll) {
			//move to that position
			furnitureSelected.transform.position = roomHit;
			hitbounds = furnitureSelected.GetComponent<Collider>().bounds;
			// Each loop steps 0.01 units and re-reads the bounds after every step, so a left edge
			// 0.3 past the limit takes about 30 steps. The top check keeps an extra 0.5 margin
			// from roomTopLimitZ.
			while (hitbounds.center.x - (hitbounds.size.x * 0.5f) < roomLeftLimitX) {
				roomHit.x += 0.01f;
				furnitureSelected.transform.position = roomHit;
				hitbounds = furnitureSelected.GetComponent<Collider>().bounds;
			}
			while (hitbounds.center.x + (hitbounds.size.x * 0.5f) > roomRightLimitX) {
				roomHit.x -= 0.01f;
				furnitureSelected.transform.position = roomHit;
				hitbounds = furnitureSelected.GetComponent<Collider>().bounds;
			}
			while (hitbounds.center.z + (hitbounds.size.z * 0.5f) > roomTopLimitZ - 0.5f) {
				roomHit.z -= 0.01f;
				furnitureSelected.transform.position = roomHit;
				hitbounds = furnitureSelected.GetComponent<Collider>().bounds;
			}
			while (hitbounds.center.z - (hitbounds.size.z * 0.5f) < roomBottomLimitZ) {
				roomHit.z += 0.01f;
				furnitureSelected.transform.position = roomHit;
				hitbounds = furnitureSelected.GetComponent<Collider>().bounds;
			}
			return true;
		}

		Debug.Log ("VT: Long Furn Test!!!");
		bool istable = false;
		if (furnitureSelected.gameObject.name.Contains ("Misc"))
			istable = true;
		int roomcount = 0;
		if (furnitureSelected.GetComponent<Collider>() == null)
			return false;
		hitbounds = furnitureSelected.GetComponent<Collider>().bounds;
		// Half extents are taken once from the real bounds; the grid loop only moves the center,
		// so the size stays that of the object.
		float hitboundoffsetx = hitbounds.size.x * 0.5f;
		float hitboundoffsetz = hitbounds.size.z * 0.5f;

		//Right left up down test if there is room to put a furniture
		for (i = roomLeftLimitX; i < roomRightLimitX + 1.0f; i += 0.25f) {
			for (j = roomBottomLimitZ; j < roomTopLimitZ; j += 0.25f) {
				roomcount++;
				testpos.x = i;
				testpos.z = j;
				testpos.y = roomHit.y;
				// testpos.y is taken from roomHit, so the height found earlier is kept while x and
				// z move.
				hitbounds.center = testpos;
				noroom = false;
				if (hitbounds.center.x - (hitbounds.size.x * 0.5f) < roomLeftLimitX) {
					noroom = true;
				}
				if (hitbounds.center.x + (hitbounds.size.x * 0.5f) > roomRightLimitX) {
					noroom = true;
				}
				if (hitbounds.center.z + (hitbounds.size.z * 0.5f) > roomTopLimitZ) {
					noroom = true;
				}
				if (hitbounds.center.z - (hitbounds.size.z * 0.5f) < roomBottomLimitZ) {
					noroom = true;
				}
				//VT: test obstructions
				if (roomObstructions != null) {
					for (r = 0; r < roomObstructions.Length; r++) {
						if (roomObstructions [r] == null)
							continue;
						if (roomObstructions [r].GetComponent<Collider>() == null)
							continue;
						// Strict comparisons mean boxes that only touch at an edge do not count as
						// overlapping.
						if (roomObstructions[r].GetComponent<Collider>().bounds.center.x + (roomObstructions [r].GetComponent<Collider>().bounds.size.x * 0.5f) > hitbounds.center.x - hitboundoffsetx) {
							if (roomObstructions[r].GetComponent<Collider>().bounds.center.x - (roomObstructions [r].GetComponent<Collider>().bounds.size.x * 0.5f) < hitbounds.center.x + hitboundoffsetx) {
								if (roomObstructions[r].GetComponent<Collider>().bounds.center.z + (roomObstructions [r].GetComponent<Collider>().bounds.size.z * 0.5f) > hitbounds.center.z - hitboundoffsetz) {
									if (roomObstructions[r].GetComponent<Collider>().bounds.center.z - (roomObstructions [r].GetComponent<Collider>().bounds.size.z * 0.5f) < hitbounds.center.z + hitboundoffsetz) {
										noroom = true;
									}
								}
							}
						}
					}
				}
				//VT: test for player obstruction
				if (hitbounds.Contains (player.transform.position)) {
					noroom = true;
				}
				if (childAdopted) {
					if (hitbounds.Contains (adoptedChild.transform.position)) {
						noroom = true;
					}
				}
				for (r = 0; r < totalRoomObjects[roomNumber]; r++) {
					if (roomObjects [roomNumber, r] == null)
						continue;
					if (roomObjects [roomNumber, r] == furnitureSelected)
						continue;
					if (roomObjects[roomNumber, r].GetComponent<Collider>() == null)
						continue;
					Vector3 weirdvec = roomObjects[roomNumber, r].GetComponent<Collider>().bounds.center;
					Vector3 weirdvecsize = roomObjects[roomNumber, r].GetComponent<Collider>().bounds.size;
					if (playerbounds.Intersects (hitbounds)) {
						//VT: this is to test if the object is hitting against the player
						noroom = true;
					}
					// For misc items, overlapping a Table, Dresser, Nightstand or File piece is
					// allowed, and so is overlapping an object whose name doesn't parse to a
					// number; any other overlapping furniture blocks the cell.
					if (istable) {
						//VT: this is used to only check if there is a table to put an object on
						if (weirdvec.x + (weirdvecsize.x * 0.5f) > hitbounds.center.x - hitboundoffsetx) {
							if (weirdvec.x - (weirdvecsize.x * 0.5f) < hitbounds.center.x + hitboundoffsetx) {
								if (weirdvec.z + (weirdvecsize.z * 0.5f) > hitbounds.center.z - hitboundoffsetz) {
									if (weirdvec.z - (weirdvecsize.z * 0.5f) < hitbounds.center.z + hitboundoffsetz) {
										fNumber = -1;
										if (roomObjects [roomNumber, r].gameObject.name.Contains ("Furniture")) {
											String fname = roomObjects [roomNumber, r].gameObject.name;
											fname = fname.Replace ("Furniture", string.Empty);
											fname = fname.Replace ("(Clone)", string.Empty);
											if (!int.TryParse (fname, out fNumber)) {
												fNumber = -1;
											}
										}
										if (fNumber == -1)
											continue;
										if (townFeatureUI.getFurnitureItemName (fNumber).Contains ("Table") || townFeatureUI.getFurnitureItemName (fNumber).Contains ("Dresser") || townFeatureUI.getFurnitureItemName (fNumber).Contains ("Nightstand") || townFeatureUI.getFurnitureItemName (fNumber).Contains ("File"))
											continue;
										noroom = true;
									}
								}
							}
						}
					} else {
						//check for other objects
						if (roomObjectsId[roomNumber, r] == 16 || roomObjectsId[roomNumber, r] == 8 || roomObjectsId[roomNumber, r] == 2 || roomObjectsId[roomNumber, r] == 1)
							continue;	//But free floating objects
						// Other furniture is blocked by any overlapping room object except those
						// whose id is in the skip list above.
						if (weirdvec.x + (weirdvecsize.x * 0.5f) > hitbounds.center.x - hitboundoffsetx) {
							if (weirdvec.x - (weirdvecsize.x * 0.5f) < hitbounds.center.x + hitboundoffsetx) {
								if (weirdvec.z + (weirdvecsize.z * 0.5f) > hitbounds.center.z - hitboundoffsetz) {
									if (weirdvec.z - (weirdvecsize.z * 0.5f) < hitbounds.center.z + hitboundoffsetz) {
										noroom = true;
									}
								}
							}
						}
					}
				}
				//VT: check collision against dropped objects
				for (r = 0; r < totalDroppedObjects; r++) {
					if (droppedObjects[r] == null)
						continue;
					// Dropped objects are tested with their transform position and the shared
					// dosize extents, not their own colliders.
					if (droppedObjects[r].transform.position.x + (dosize.x * 0.5f) > hitbounds.center.x - hitboundoffsetx) {
						if (droppedObjects[r].transform.position.x - (dosize.x * 0.5f) < hitbounds.center.x + hitboundoffsetx) {
							if (droppedObjects[r].transform.position.z + (dosize.z * 0.5f) > hitbounds.center.z - hitboundoffsetz) {
								if (droppedObjects[r].transform.position.z - (dosize.z * 0.5f) < hitbounds.center.z + hitboundoffsetz) {
									noroom = true;
								}
							}
						}
					}
				}
				//VT: after tests, check if its true
				if (!noroom) {
					// Only the horizontal distance counts, and the strict < keeps the first cell
					// found at the minimum. For a hit at (3.1, 4.0), the cell (3.0, 4.0) at 0.1
					// wins over (3.25, 4.0) at 0.15. nearestSize starts at 1000 and so marks that
					// no cell was found.
					float distance = (float)Mathf.Sqrt((testpos.x - roomHit.x) * (testpos.x - roomHit.x) + (testpos.z - roomHit.z) * (testpos.z - roomHit.z));
					if (distance < nearestSize) {	//only get the nearest in case it is stuck
						nearestSize = distance;
						distancex = i;
						distancez = j;
						furniturePositionGoto.x = distancex;
						// furniturePositionGoto keeps the object's current height and takes only x
						// and z from the chosen cell.
						furniturePositionGoto.y = furnitureSelected.transform.position.y;
						furniturePositionGoto.z = distancez;
					}
				}
			}
		}
		//move to that position
		roomHit.x = distancex;
		roomHit.z = distancez;
		// On failure a message is shown. A non-init call puts the object back at oldFurniturePos
		// and still falls through to closeTheUI and returns true; an init call returns false.
		if (nearestSize == 1000.0f || roomHit == Vector3.zero) {
			hudcontrol.showMessage ("No Room To Place That Here!", 2.0f, false);
			if (!init) {
				furnitureSelected.transform.position = oldFurniturePos;
			}
			if (init)
				return false;
		} else {
			furnitureSelected.transform.position = roomHit;
		}
		hudcontrol.closeTheUI();
		return true;
	}

	private void testGoInteractWithFurniture(){
		// The factor is scaled by frame time so the blending is about 0.1 per frame at 60 fps and
		// about 0.2 at 30 fps.
		float smooth = 0.1f * Time.smoothDeltaTime * 60.0f;
		if (goingToBed) {	//VT: climb into bed
			AnimationState state;
			if (goingToBedSide == 0) {
				state = playerOPC.cg.GetComponent<Animation>()["bed"];
			} else {
				state = playerOPC.cg.GetComponent<Animation>()["bed2"];
			}
			// Frames are counted as time times clip frame rate, so a 30 fps clip at 1.5 s is on
			// frame 45.
			int totalFrames = (int)(state.length * state.clip.frameRate);			
			int nowFrame = (int)(state.time * state.clip.frameRate);
			// Phase 0 waits until the player is within 1.5 units of the bed spot, then stops the
			// path and turns the player toward bedDir. DeltaAngle makes the turn take the short
			// way round. Phase 1 starts once the yaw is within 1 degree.
			if (goingToBedPhase == 0 && Vector3.Distance(player.transform.position, goingToBedPos) < 1.5f) {
				state.speed = 1;
				Quaternion rot = player.transform.rotation;
				Vector3 rotvec = rot.eulerAngles;
				playerOPC.noTurn = true;
				playerOPC.setTargetReached();
				playerOPC.height = player.transform.position.y;
				rotvec.y = Mathf.Lerp(rotvec.y, rotvec.y + Mathf.DeltaAngle(rotvec.y, bedDir), smooth);
				rot.eulerAngles = rotvec;
				player.transform.rotation = rot;
				if (rotvec.y - bedDir > -1.0f && rotvec.y - bedDir < 1.0f) {
					goingToBedPhase = 1;
				}
			}
			if (goingToBedPhase == 1) {
				// Phase 1 lowers the height toward 0.5 and slides the player onto goingToBedPos.
				// At frame 45 the animation is frozen in phase 2 until another tap in
				// testInteractWithFurniture moves it to phase 3.
				playerOPC.height = Mathf.Lerp(playerOPC.height, 0.50f, smooth);
				player.transform.position = Vector3.Lerp(player.transform.position, goingToBedPos, smooth);
				if (goingToBedSide == 0) {
					playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.CLIMBINTOBED;
				} else {
					playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.CLIMBINTOBED2;
				}
				if (nowFrame >= 45) {
					state.speed = 0;
					goingToBedPhase = 2;
				}
			}
			// Phase 3 resumes the clip, lowers the height toward 0.15 from frame 65, and at frame
			// 75 resets every bed field and returns the player to idle.
			if (goingToBedPhase >= 3) {
				state.speed = 1;
				if (nowFrame >= 65) {
					playerOPC.height = Mathf.Lerp(playerOPC.height, 0.15f, smooth);
				}
				if (nowFrame >= 75) {
					state.speed = 0;
					goingToBedPhase = 0;
					goingToBed = false;
					playerOPC.height = 0f;
					playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.IDLE;
					playerOPC.noTurn = false;
				}
			}
		}
		if (goingToOpenSomething) {//VT: open the dresser
			AnimationState state = playerOPC.cg.GetComponent<Animation>()["opencupboard"];
			int totalFrames = (int)(state.length * state.clip.frameRate);
			int nowFrame = (int)(state.time * state.clip.frameRate);
			// Within 2 units of the walk target the player is turned to face the furniture. Phase
			// 1 then opens the storage panel in the same call and clears the open state.
			if (goingToOpenSomethingPhase == 0 && Vector3.Distance(player.transform.position, goingToOpenSomethingPos) < 2.0f) {
				state.speed = 1;
				Quaternion rot = player.transform.rotation;
				Vector3 rotvec = rot.eulerAngles;
				playerOPC.noTurn = true;
				float realheight = bedDir + 180.0f;
				if (realheight >= 360.0f)
					realheight -= 360.0f;
				playerOPC.RotateTowards2(goingToOpenObjectPos - player.transform.position, 500.0f);
				cupboardDoorAngle = 0.0f;
				goingToOpenSomethingPhase = 1;
			}
			if (goingToOpenSomethingPhase == 1) {	//Open storage ui
				hudcontrol.activateStoragePanel();
				playerOPC.noTurn = false;
				goingToOpenSomethingPhase = 0; //reset so we can open
				goingToOpenSomething = false;
				return;
			}
			if (goingToOpenSomethingPhase >= 3) {
				state.speed = 1;
				Quaternion rot = cupboardDoor.rotation;
				Vector3 rotvec = rot.eulerAngles;
				// The door angle comes from clamp(frame - 20, 0, 8), inverted. Frame 20 or earlier
				// gives 8, so bedDir + 85; frame 24 gives 4, so + 42.5; frame 28 and later leaves
				// the door at bedDir.
				float testFrame = nowFrame - 20;
				if (testFrame < 0)
					testFrame = 0;
				if (testFrame > 8)
					testFrame = 8.0f;
				testFrame = 8.0f - testFrame;
				rotvec.y = bedDir + (10.625f * testFrame);//85.0f/8.0f
				rot.eulerAngles = rotvec;
				cupboardDoor.rotation = rot;
				Debug.Log("VT: openSomethingFrame = " + nowFrame);
				// Frame 38 ends the sequence and gives turning back to the player.
				if (nowFrame >= 38) {
					state.speed = 0;
					goingToOpenSomethingPhase = 0;
					goingToOpenSomething = false;
					playerOPC.height = -0f;
					playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.IDLE;
					playerOPC.noTurn = false;
				}
			}
		}
	}

	/// <summary>
	/// Sets the open sequence to phase 3 and resets the mouse. It then sends a storage custom event
	/// with the free slot count, and marks lowStorage true when fewer than 50 slots are free.
	/// </summary>
	public void closeStorage() {
		goingToOpenSomethingPhase = 3;
		resetMouse();
		if (hudcontrol.getEmptyStorage() >= 50) {
			swrve.sendCustomEvent("VT.ECONOMY.STORAGE_ITEMS","totalSpace","250","availableSpace","" + hudcontrol.getEmptyStorage(), "lowStorage", "false");
		} else {
			swrve.sendCustomEvent("VT.ECONOMY.STORAGE_ITEMS","totalSpace","250","availableSpace","" + hudcontrol.getEmptyStorage(), "lowStorage", "true");
		}
	}
	//VT: open stuff
	private bool testInteractWithFurniture() {
		Debug.Log("VT: movingFurntiure = " + movingFurniture);
		// A glowing selection blocks all interactions.
		if (furnitureSelectedGlow != null) {
			return false;
		}
		// The checks run in order: a tap during bed phase 2 resumes the animation, a tap while
		// still walking (phase 0) is ignored, and a tap in any other bed phase is consumed. The
		// opening flow follows the same pattern.
		if (goingToBed && goingToBedPhase == 2) {
			goingToBedPhase = 3;
			return true;
		}
		if (goingToBed && goingToBedPhase == 0) {
			return false;
		}
		if (goingToBed) {
			return true;
		}
		if (goingToOpenSomething && goingToOpenSomethingPhase == 2) {
			goingToOpenSomethingPhase = 3;
			return true;
		}
		if (goingToOpenSomething && goingToOpenSomethingPhase == 0) {
			return false;
		}
		if (goingToOpenSomething) {
			return true;
		}
		Ray r = maincamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		Plane planedir = new Plane(planeorient, planePoint);
		float enter;
		String fname = string.Empty;
		int fNumber = -1;
		if (Physics.Raycast (r, out hit)) {
			Debug.Log("VT: Object hit = " + hit.collider.gameObject.name);
			if (hit.collider.gameObject.name.Contains ("Furniture")) {
				fname = hit.collider.gameObject.name;
				fname = fname.Replace ("Furniture", string.Empty);
				fname = fname.Replace ("(Clone)", string.Empty);
				Debug.Log ("VT: fname = " + fname);
				if (!int.TryParse (fname, out fNumber)) {
					fNumber = -1;
				}
			}
			// A hit object whose name contains "Safe" is mapped to furniture number 0, even when a
			// number was parsed from its name.
			if (hit.collider.gameObject.name.Contains ("Safe")) {
				fNumber = 0;
			}
			if (fNumber == -1)
				return false;

			if (isInside) {
				if (insideRoomID == ROOMIDS.ROOM || insideRoomID == ROOMIDS.NPC_ROOM) {
					// Beds react only in the ROOM or NPC_ROOM rooms; storage reacts only in ROOM.
					if (townFeatureUI.getFurnitureItemName (fNumber).Contains ("Bed")) {	//VT: bed tap
						Debug.Log ("VT: Tap bed");
						if (playerSitDown > 0) {
							endPlayerSitDownGeneral (false);
							return true;
						}
						Quaternion rot = hit.collider.gameObject.transform.rotation;
						Vector3 bedrot = rot.eulerAngles;
						// Gothic beds are turned 180 degrees and mixed-design beds by -90. Each
						// result is wrapped back into 0 to 360 so the yaw bands below match.
						if (townFeatureUI.getFurnitureDesign (fNumber) == TownFeatureUI.GOTHIC) {
							bedrot.y += 180.0f;
							if (bedrot.y >= 360.0f) {
								bedrot.y -= 360.0f;
							}
						}
						if (townFeatureUI.getFurnitureDesign (fNumber) == TownFeatureUI.MIXED) {//funky polka, use desk rotation
							bedrot.y -= 90.0f;
							if (bedrot.y < 0.0f)
								bedrot.y += 360.0f;
						}
						Vector3 fpos = hit.collider.gameObject.transform.position;
						// The walk distance from the bed center is 3.0 for a double bed, 2.5 for a
						// single, and 0.5 more for Gothic; a single Gothic bed gets 3.0.
						float offsetToBed = 3.0f;
						if (townFeatureUI.getFurnitureItemName (fNumber).Contains ("Single")) {
							offsetToBed = 2.5f;
						}
						if (townFeatureUI.getFurnitureDesign (fNumber) == TownFeatureUI.GOTHIC) {
							offsetToBed += 0.5f;
						}

						// The default offset covers yaws outside the three bands (around 270, 0
						// and 90, each ±10). For example, a yaw of 90 with offset 3 walks to the
						// bed position plus (0.5, 0, -3).
						Vector3 targetpos = new Vector3 (-offsetToBed, 0.0f, -0.5f);
						if (bedrot.y >= 260.0f && bedrot.y < 280.0f) {
							targetpos = new Vector3 (-0.5f, 0.0f, offsetToBed);
						}
						if (bedrot.y > 350.0f || bedrot.y < 10.0f) {
							targetpos = new Vector3 (offsetToBed, 0.0f, 0.5f);
						}
						if (bedrot.y >= 80.0f && bedrot.y < 100.0f) {
							targetpos = new Vector3 (0.5f, 0.0f, -offsetToBed);
						}
						Debug.Log ("VT: bedrot.y = " + bedrot.y);
						Debug.Log ("VT: bedpos = " + fpos);
						Debug.Log ("VT: bedpos walk to  = " + (fpos + targetpos));
						goingToBedPos = fpos + targetpos;
						goingToBedSide = 0;
						// If the first side can't be reached, the mirrored side is used with
						// goingToBedSide 1, which selects the bed2 animation.
						if (!makePlayerWalkTo (fpos + targetpos, false)) {
							//VT: try other side of the bed
							targetpos = new Vector3 (offsetToBed, 0.0f, -0.5f);
							if (bedrot.y >= 260.0f && bedrot.y < 280.0f) {
								targetpos = new Vector3 (-0.5f, 0.0f, -offsetToBed);
							}
							if (bedrot.y > 350.0f || bedrot.y < 10.0f) {
								targetpos = new Vector3 (-offsetToBed, 0.0f, 0.5f);
							}
							if (bedrot.y >= 80.0f && bedrot.y < 100.0f) {
								targetpos = new Vector3 (0.5f, 0.0f, offsetToBed);
							}
							makePlayerWalkTo (fpos + targetpos, true);
							goingToBedPos = fpos + targetpos;
							goingToBedSide = 1;
						}
						goingToBed = true;
						goingToBedPhase = 0;
						// bedDir keeps the bed's yaw so the turn in testGoInteractWithFurniture
						// aims at it.
						bedDir = bedrot.y;
						return true;
					}
				}
			}
			Debug.Log ("VT: testInteractWithFurniture () " + townFeatureUI.getFurnitureItemName (fNumber));
			// The storage check runs outside the isInside block and reacts only when insideRoomID
			// is ROOM.
			if (insideRoomID == ROOMIDS.ROOM) {
				if (townFeatureUI.getFurnitureItemName (fNumber).Contains ("Safe") ||
				    townFeatureUI.getFurnitureItemName (fNumber).Contains ("Dresser") ||
				    townFeatureUI.getFurnitureItemName (fNumber).Contains ("Bookshelf") ||
				    townFeatureUI.getFurnitureItemName (fNumber).Contains("File Cabinet") ||
				    townFeatureUI.getFurnitureItemName (fNumber).Contains ("Credenza") ||
				    townFeatureUI.getFurnitureItemName (fNumber).Contains ("Nightstand")) {
					Debug.Log ("VT: Tap on Storage " + townFeatureUI.getFurnitureItemName (fNumber));
					Quaternion rot = hit.collider.gameObject.transform.rotation;
					Vector3 cuprot = rot.eulerAngles;
					Vector3 fpos = hit.collider.gameObject.transform.position;
					// Four walk spots are tried in order: (1, 0, -3), (-3.25, 0, -1), (-1, 0, 3),
					// (3.25, 0, 1). A spot is rejected if it isn't walkable or lies in a different
					// room number than the furniture. If the last spot is rejected, or the walk
					// fails, the panel opens at once with no walk.
					int roomNumberIn = getPositionRoomNumber (fpos);
					goingToOpenObjectPos = fpos;
					float offset = 3.0f;
					Vector3 targetpos = new Vector3 (1.0f, 0.0f, -offset);
					if (!playerOPC.getWalkable(fpos + targetpos) || (playerOPC.getWalkable(fpos + targetpos) && getPositionRoomNumber(fpos + targetpos) != roomNumberIn)) {
						targetpos = new Vector3 (-(offset + 0.25f), 0.0f, -1.0f);
					}
					if (!playerOPC.getWalkable(fpos + targetpos) || (playerOPC.getWalkable(fpos + targetpos) && getPositionRoomNumber(fpos + targetpos) != roomNumberIn)) {
						targetpos = new Vector3 (-1.0f, 0.0f, offset);
					}
					if (!playerOPC.getWalkable(fpos + targetpos) || (playerOPC.getWalkable(fpos + targetpos) && getPositionRoomNumber(fpos + targetpos) != roomNumberIn)) {
						targetpos = new Vector3 ((offset + 0.25f), 0.0f, 1.0f);
					}
					if (!playerOPC.getWalkable(fpos + targetpos) || (playerOPC.getWalkable(fpos + targetpos) && getPositionRoomNumber(fpos + targetpos) != roomNumberIn)) {
						hudcontrol.activateStoragePanel();
					} else if (!makePlayerWalkTo (fpos + targetpos, false)) {
						hudcontrol.activateStoragePanel();
					} else {
						goingToOpenSomethingPos = fpos + targetpos;
						goingToOpenSomething = true;
						goingToOpenSomethingPhase = 0;
						// bedDir is reused to hold the storage piece's yaw, which the door
						// rotation in testGoInteractWithFurniture is measured from.
						bedDir = cuprot.y;
						if (bedDir >= 360f)
							bedDir -= 360f;
					}
					return true;
				}
			}
		}
		// Reached when the raycast hits nothing or the hit furniture is neither a bed nor a
		// storage piece in the right room.
		return false;
	}
}

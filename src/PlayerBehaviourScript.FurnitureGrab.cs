using UnityEngine;
using System;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Linq;
using JsonFx.Json;
using ICSharpCode.SharpZipLib.Zip;


public partial class PlayerBehaviourScript : MonoBehaviour
{
	bool testGrabFurniture()
	{
		int a;
		Plane floorPlane = new Plane(planeorient, planePoint);
		float floorDist;
		
		Vector3 newFurnPos = Vector3.zero;
		
		float distResultant = 0.0f;
		float newXPos=0.0f;
		float newZPos = 0.0f;
		Bounds bounds;
		Vector3 newPos;
		
		Vector3 pos = Input.mousePosition;

		bool swallowEvent = false;
		
		if ( hudcontrol.UIOpen )
		{
			return swallowEvent;
		}
		
		if ( mapWasDragged )
		{
			return swallowEvent;
		}
		
		if ( goingToBed )
		{
			return swallowEvent;
		}
		
		// get the room number that is using raycast to determine what room the player is in
		// also if the player is doing drag and drop raycast a plane
		getRoomNumber();
		
		Ray ray = maincamera.ScreenPointToRay (Input.mousePosition);
		
		if ( roomObstructions != null )
		{	
			for ( a = 0; a < roomObstructions.Length; a++ )
			{
				// wall is transparent so be ready to put it back into view if necessary
				if ( wallTrans == 0.0f )
				{
					// only walls that are in front of the facing wall of the target room
					if ( roomObstructions[a].transform.position.z >= facingWall.transform.position.z -3.0f )
					{
						// The object named pCube66 is never hidden.
						if ( roomObstructions[a].gameObject.name != "pCube66")
						{
							// make it ghost by making it transparent
							roomObstructions[a].SetActive(false);
						}
					}
				}
			}
		}
		
		// select furniture from room to decorate when you're not decorating furniture from your hud inventory
		RaycastHit hit2;
		if ( Physics.Raycast(ray, out hit2) )
		{
			if ( holdingFurniture )
			{
			}
		}
		
		if ( hudcontrol.hudDragAndDrop() )
		{
			return true;
		}

        // get the limits of the room
        roomLeftLimitX = GameObject.FindGameObjectWithTag("Left Wall" + (roomNumber + 1)).GetComponent<Collider>().bounds.center.x;
        
		roomRightLimitX = GameObject.FindGameObjectWithTag("Right Wall" + (roomNumber + 1)).GetComponent<Collider>().bounds.center.x;
		roomTopLimitZ = GameObject.FindGameObjectWithTag ("Facing Wall" + (roomNumber+1)).GetComponent<Collider>().bounds.center.z;
		
		// rooms are 4 blocks depth so add 2 for each block that the room uses because this measure extra depth coming in from starting room point
		
		// if the room layout is for a giant room, or its the bar which has the center position in the middle of the wall rectangle.. instead of in front of it so its dif to other rooms
		if ( townFeatureUI.interiorRoomLayout[roomNumber] == 3 || roomNumber == 0 )
		{
			roomBottomLimitZ = roomStartPosZ + 2.0f;
		}
		else if ( townFeatureUI.interiorRoomLayout[roomNumber] == 2 )
		{
			roomBottomLimitZ = roomStartPosZ + 4.0f;
		}
		else
		{
			roomBottomLimitZ = roomStartPosZ + 6.0f;
		}

		if ( roomNumber == 3 )
		{
			roomBottomLimitZ = facingWall.transform.position.z + 1.0f;
		}
		
		// decorating furniture so put back into inventory
		if ( holdingFurniture && furnitureSelected != null && pos.y < hudcontrol.getUIYpos() )
		{
			// dont if its from a drag and drop from the inventory and inventory is full
			if ( ! hudcontrol.isInventoryFull( true ) )
			{
				putFurnitureSelectedBackIntoInventory(true);
				
				if ( furnitureSelectedGlow != null )
				{
					Destroy(furnitureSelectedGlow);
				}
				
				return true;
			}
		}
		
		if ( rotatingFurniture && furnitureSelected != null )
		{
			// temp1 is the goal itself, so the check below holds on the first pass, and placement
			// finishes in the same call.
			Quaternion turn = furnitureSelected.transform.rotation;
			Vector3 temp1 = furnitureSelected.transform.rotation.eulerAngles;
			temp1 = rotatingFurnitureRotationGoto;
			turn.eulerAngles = temp1;
			furnitureSelected.transform.rotation = turn;
			
			// test for rotations to setting position and matched destructive variable out from this if statement
			if ( temp1.y == rotatingFurnitureRotationGoto.y )
			{
				Debug.Log("VT: Position furn by rot");
				
				rotatingFurniture = false;
				positionFurnitureObject(furnitureSelected.transform.position, true, false);
				updateRoomPaths();
				
				endDecorate();
				
				swallowEvent = true;
			}
		}
		
		// furniturePositionGoto.x > 0 means a move is pending. It is cleared to 0 once x and z are
		// within 0.1 of the goal, so a goal with x <= 0 is never animated.
		if ( furnitureSelected != null && furniturePositionGoto.x > 0 )
		{	
    		newFurnPos.y = furnitureSelected.transform.position.y;
			// Each call covers Time.smoothDeltaTime * 20 of the remaining distance. At 60 fps that
			// is about a third per frame.
			furnitureSelected.transform.position = Vector3.Slerp(furnitureSelected.transform.position, furniturePositionGoto, Time.smoothDeltaTime * 20);
			
			if ( furnitureSelected.transform.position.x - furniturePositionGoto.x > -0.1f )
			{
				if ( furnitureSelected.transform.position.x - furniturePositionGoto.x < 0.1f )
				{
					if( furnitureSelected.transform.position.z - furniturePositionGoto.z > -0.1f )
					{
						if ( furnitureSelected.transform.position.z - furniturePositionGoto.z < 0.1f )
						{
							// this is the destructive variable so matched with rot test above
							furnitureSelected.transform.position = furniturePositionGoto;
							furniturePositionGoto.x = 0;
						}
					}
				}
			}
		}
		
		// move furniture around
		if ( ! mapWasDragged )
		{
			if ( Physics.Raycast(ray, out hit2) )
			{
				if ( Input.GetMouseButton(0) )
				{
					// Clicking the bench while seated returns false, so the event is not
					// swallowed.
					if ( hit2.collider.gameObject == benchToSitOnObject && playerSitDown > 0 )
					{
						return false;
					}
					
					// Only objects whose name contains "Furniture" can be picked, and only when
					// nothing is being moved.
					if ( hit2.collider.gameObject.name.Contains("Furniture") && ! movingFurniture)
					{
						furnitureSelected = hit2.collider.gameObject;
						
						// forgot why this is here but its ok to have i guess
						swallowEvent = true;
						
						Debug.Log("VT: Furniture selected = " + furnitureSelected.name);
						
						// *** for snap to the ground
						furniturePositionGoto = furnitureSelected.transform.position;
						
						// we'll need this is we cant place furniture down its original position
						oldFurniturePos = furnitureSelected.transform.position;
						
						int ok = 0;
						// Only row 0 of the room arrays is searched, whatever roomNumber is. If
						// nothing matches, furnitureSelectedID and furnitureSelectedType keep
						// their previous values.
						for ( a = 0; a < totalRoomObjects[ok]; a++)
						{
							if ( roomObjects[ok,a] == furnitureSelected )
							{
								furnitureSelectedID = roomObjectsId[ok,a];
								furnitureSelectedType = roomObjectsType[ok,a];
								break;
							}
						}
						
						// bugfix: wasn't starting off map dragging until placing furniture
						if ( Input.touchCount == 2 || navigating )
						{
							temp = 0;
						}
						else
						{
							movingFurniture = true;
						}

						if ( furnitureSelectedGlow != null )
						{
							if ( furnitureSelectedType != furnitureSelectedGlowType )
							{
								Destroy(furnitureSelectedGlow);
								furnitureGlowTime = 0;
							}
						}
					}
					
					if ( movingFurniture )
					{
						bool putDown = false;
						
						if ( furnitureSelected == null )
						{
							return false;
						}
						
						if ( floorPlane.Raycast(ray, out floorDist) && Input.GetMouseButton(0) )
						{
							// A holdFurnitureTime of 0 means no hold has started. It is reset to 0
							// when the button is up.
							if ( holdFurnitureTime == 0 )
							{
								holdFurnitureTime = Time.time;
							}
							
							newFurnPos = ray.GetPoint(floorDist);
							
							newFurnPos.y = furnitureSelected.transform.position.y;
							
							bool obstructionFound = false;
							
							// The furniture is picked up only after the button has been held for
							// 0.25 s. A shorter press counts as a tap, which is what the TV
							// rotation below relies on.
							if ( Time.time > holdFurnitureTime + 0.25f )
							{
								holdingFurniture = true;
								
								initDecorate(true);
								
								// forgot why this is here but its ok to have i guess
								swallowEvent = true;
								
								if ( furnitureSelectedGlow != null )
								{
									// The glow is rebuilt only when both ID and type differ from
									// the existing glow.
									if ( furnitureSelectedGlowID != furnitureSelectedID && furnitureSelectedGlowType != furnitureSelectedType)
									{
										Destroy(furnitureSelectedGlow);

										// for things that glow when moving n that
										if ( furnitureSelectedID == 3 || furnitureSelectedID == 12 || furnitureSelectedID == 16 )
										{
											furnitureSelectedGlow = (GameObject) Instantiate(furnitureSelected);
											Debug.Log("VT: Glow init on " + furnitureSelectedGlow.name);
											
											furnitureSelectedGlow.name = string.Empty;
											// Disabling the clone's collider keeps it out of the
											// raycasts that pick and place furniture.
											furnitureSelectedGlow.GetComponent<Collider>().enabled = false;
											
											furnitureSelectedGlowID = furnitureSelectedID;
											furnitureSelectedGlowType = furnitureSelectedType;
										}
									}
								}
								else
								{
									// for things that glow when moving
									if ( furnitureSelectedID == 3 || furnitureSelectedID == 12 || furnitureSelectedID == 16 )
									{
										furnitureSelectedGlow = (GameObject) Instantiate(furnitureSelected);
										furnitureSelectedGlow.name = string.Empty;
										furnitureSelectedGlow.GetComponent<Collider>().enabled = false;
										
										furnitureSelectedGlowID = furnitureSelectedID;
										furnitureSelectedGlowType = furnitureSelectedType;
										
										Debug.Log("VT: Glow init 2 on " + furnitureSelectedGlow.name);
									}
								}
								
								// a green clone for glows that indicate where you can position your furniture
								if ( furnitureSelectedGlow != null )
								{
									// The glow lasts 5 s. It is refreshed every call while the
									// furniture is held.
									furnitureGlowTime = Time.time + 5;
									
									MeshRenderer[] meshGlow = furnitureSelectedGlow.GetComponentsInChildren<MeshRenderer>();
									
									for ( a = 0; a < meshGlow.Length; a++ )
									{
										for ( int b = 0; b < meshGlow[a].materials.Length; b++ )
										{
											// Renderer.materials hands back per-renderer material
											// copies, so the green tint stays on the clone and
											// never reaches the original furniture.
											meshGlow[a].materials[b].shader = Shader.Find ("Transparent/VertexLit");
											meshGlow[a].materials[b].color = new Color(0f, 1f, 0f, 0.75f);
											meshGlow[a].materials[b].SetColor("_SpecColor", new Color(0f,1f,0f));
											meshGlow[a].materials[b].SetColor("_Emission", new Color(0f,1f,0f));
											
											meshGlow[a].materials[b].SetTexture("_MainTex", hudcontrol.whiteLine);
										}
									}
								}
							}
							
							if ( holdingFurniture )
							{
								// initalized in position on wall etc. if the mouse left the wall the furniture would be tested to be in every room not just the room you wanted to use
								distResultant = 1000.0f;
								
								furnitureObjectIsOnGround = false;

								furnitureGlowTime = Time.time + 5;
								
								// forgot why this is here but its ok to have i guess
								swallowEvent = true;
								
								// this snaps to ground so use another raycast for walls etc
								
								// these items are more complicated in positioning or are decorated items
								if ( furnitureSelectedID == 12 || furnitureSelected.name.Contains("Wall") || furnitureSelected.name.Contains("Furniture8(Clone)") || furnitureSelected.name.Contains("Furniture21"))
								{
									Quaternion rot = furnitureSelected.transform.rotation;
									
									Vector3 temp1 = rot.eulerAngles;
									
									temp1.x = 0.0f;
									
									newFurnPos = hit2.point;

									// Height comes from the hit point. It is clamped to 1..4 for
									// Furniture8(Clone) and to 3..8 for everything else, so a hit
									// at y = 2 gives 2 for Furniture8 and 3 for the others.
									float newHight = hit2.point.y;

									if ( newHight > 8.0f ) newHight = 8.0f;

									if ( furnitureSelected.name.Contains("Furniture8(Clone)") )
									{
                                        if (newHight < 1.0f) newHight = 1.0f;
                                        if (newHight > 4.0f) newHight = 4.0f;
									}
									else
									{
                                        if (newHight < 3.0f) newHight = 3.0f;
									}

									bounds = furnitureSelected.GetComponent<Collider>().bounds;
									
									// so it wont cause any issues with my room bound test later
									furnitureSelected.transform.position = new Vector3(1000,0,0);
									
									Physics.Raycast(ray, out hit2);

									if ( ! Physics.Raycast(ray, out hit2) )
									{
										// no wall found
									}
									else
									{
										// left wall
										if ( hit2.collider.gameObject.tag == ("Left Wall" + (roomNumber+1)) )
										{
											// The spot sits one full wall thickness to the right
											// of the wall's centre. A wall centred at x = 170 that
											// is 1 thick gives x = 171.
											newXPos = hit2.collider.bounds.center.x + hit2.collider.bounds.size.x;
											
											// halfed so its on the wall from one side and not in it by being halfed 
											float furnitureBoundsSizeZHalf = furnitureSelected.GetComponent<Collider>().bounds.size.z / 2;
											
											float startPos = roomBottomLimitZ + furnitureBoundsSizeZHalf;

											// For room 1 the left wall scan starts 1 unit past
											// roomStartPosZ instead of at roomBottomLimitZ.
											if ( roomNumber == 1 )
											{
												startPos = roomStartPosZ + 1 + furnitureBoundsSizeZHalf;
											}
											
											// The wall is scanned in 0.25 steps, and the closest
											// unblocked spot to the cursor wins. With
											// roomBottomLimitZ 10, half depth 0.5 and
											// roomTopLimitZ 14, the candidates are 10.5, 10.75 and
											// so on up to 13.25.
											for ( newZPos = startPos; newZPos < roomTopLimitZ-furnitureBoundsSizeZHalf; newZPos += 0.25f)
											{
												// this settings the following varaible so we can use it on the next like for fine tuning the position of the furniture on the wall
												newPos.x = newXPos;
												newPos.z = newZPos;
												newPos.y = newHight;
												
												bounds.center = newPos;
												
												putDown = false;

												// room obstructions like outdoor wall protuberance
												
												int juju = 0;
												for ( a = 0; a < roomObstructions.Length; a++ )
												{
													if ( roomObstructions[a].GetComponent<Collider>().bounds.Intersects(bounds ) )
													{
														putDown = true;
													}
												}
												
												// This scans only row 0 of roomObjects. Objects
												// tagged as this wall are skipped so the wall does
												// not block itself.
												for ( a = 0; a < totalRoomObjects[juju]; a++)
												{
													if ( roomObjects[juju,a] == null )
													{
														continue;
													}
													
													if ( roomObjects[juju,a] == furnitureSelected )
													{
														continue;
													}
													
													if (  roomObjects[juju,a].GetComponent<Collider>().gameObject.tag == ("Left Wall" + (roomNumber+1)) )
													{
														continue;
													}
													
													if ( roomObjects[juju,a].GetComponent<Collider>().bounds.Intersects(bounds ) )
													{
														putDown = true;
													}
												}
												
												// find which position is widest from spot the furniture is casting down to so we know which side of the
												// wall to place the furniture
												if ( ! putDown && ( Vector3.Distance(newPos, newFurnPos) < distResultant ) )
												{
													distResultant = Vector3.Distance(newPos, newFurnPos);
													
													newXPos = newPos.x;
													newZPos = newPos.z;
													
													temp1.y = 90.0f;
													
													furniturePositionGoto.x = newXPos;
													furniturePositionGoto.y = newPos.y;
													furniturePositionGoto.z = newZPos;
												}
											}
										}
										// right wall
										else if ( hit2.collider.gameObject.tag == ("Right Wall" + (roomNumber+1)) )
										{
											temp1.y = 270.0f;
											
											// wheres this wall going to mark the position for furniture to stick to
											newXPos = hit2.collider.bounds.center.x - hit2.collider.bounds.size.x;
											
											// halfed so its on the wall from one side and not in it by being halfed 
											float furnitureBoundsSizeZHalf = furnitureSelected.GetComponent<Collider>().bounds.size.z / 2;
											
											float startPos = roomBottomLimitZ + furnitureBoundsSizeZHalf;
											
											if ( roomNumber == 2 )
											{
												startPos = roomStartPosZ + 1 + furnitureBoundsSizeZHalf;
											}
											
											for ( newZPos = startPos; newZPos < roomTopLimitZ-furnitureBoundsSizeZHalf; newZPos += 0.25f)
											{
												// this settings the following varaible so we can use it on the next like for fine tuning the position of the furniture on the wall
												newPos.x = newXPos;
												newPos.z = newZPos;
												newPos.y = newHight;
												
												bounds.center = newPos;
												
												// i guess i'll reset this
												putDown = false;

												int nina = 0;
												
												for ( a = 0; a < roomObstructions.Length; a++ )
												{
													if ( roomObstructions[a].GetComponent<Collider>().bounds.Intersects(bounds ) )
													{
														putDown = true;
													}
												}
												
												for ( a = 0; a < totalRoomObjects[nina]; a++)
												{
													if ( roomObjects[nina,a] == null )
													{
														continue;
													}
													
													if ( roomObjects[nina,a] == furnitureSelected )
													{
														continue;
													}
													
													if (  roomObjects[nina,a].GetComponent<Collider>().gameObject.tag == ("Right Wall" + (roomNumber+1)) )
													{
														continue;
													}
													
													if ( roomObjects[nina,a].GetComponent<Collider>().bounds.Intersects(bounds ) )
													{
														putDown = true;
													}
												}
												
												if ( ! putDown  && ( Vector3.Distance(newPos, newFurnPos) < distResultant ) )
												{
													distResultant = Vector3.Distance(newPos, newFurnPos);
													
													newXPos = newPos.x;
													newZPos = newPos.z;
													
													
													furniturePositionGoto.x = newXPos;
													furniturePositionGoto.y = bounds.center.y;
													furniturePositionGoto.z = newZPos;
													
												}
											}
										}
										// facing wall
										else if ( hit2.collider.gameObject.tag == ("Facing Wall" + (roomNumber+1)) )
										{
											temp1.y = 180.0f;
											
											// wheres this wall going to mark the position for furniture to stick to
											newZPos = hit2.collider.bounds.center.z - hit2.collider.bounds.size.z;
											
											// halfed so its on the wall from one side and not in it by being halfed 
											float furnitureBoundsSizeXHalf = furnitureSelected.GetComponent<Collider>().bounds.size.x / 2;
											
											float startPos = roomLeftLimitX + furnitureBoundsSizeXHalf;
											
											for ( newXPos = startPos; newXPos < roomRightLimitX-furnitureBoundsSizeXHalf; newXPos += 0.25f)
											{
												
												// this settings the following varaible so we can use it on the next like for fine tuning the position of the furniture on the wall
												newPos.x = newXPos;
												newPos.z = newZPos;
												newPos.y = newHight;
												
												putDown = false;
												bounds.center = newPos;

												int nat_geo = 0;
												
												for ( a = 0; a < roomObstructions.Length; a++ )
												{
													if ( roomObstructions[a].GetComponent<Collider>().bounds.Intersects(bounds ) )
													{
														putDown = true;
													}
												}
												
												
												for ( a = 0; a < totalRoomObjects[nat_geo]; a++)
												{
													if ( roomObjects[nat_geo,a] == null )
													{
														continue;
													}
													
													if ( roomObjects[nat_geo,a] == furnitureSelected )
													{
														continue;
													}
													
													if (  roomObjects[nat_geo,a].GetComponent<Collider>().gameObject.tag == ("Facing Wall" + (roomNumber+1)) )
													{
														continue;
													}
													
													if ( roomObjects[nat_geo,a].GetComponent<Collider>().bounds.Intersects(bounds ) )
													{
														putDown = true;
													}
												}
												
												if ( ! putDown  && ( Vector3.Distance(newPos, newFurnPos) < distResultant ) )
												{
													distResultant = Vector3.Distance(newPos, newFurnPos);
													
													newXPos = newPos.x;
													newZPos = newPos.z;
													
													furniturePositionGoto.x = newXPos;
													furniturePositionGoto.y = bounds.center.y;
													furniturePositionGoto.z = newZPos;
												}
											}
										}
									}
									
									// Items named with "Wall" face the opposite way to the wall's
									// direction, so a right wall gives 270 + 180 = 450, which
									// Unity reads as 90.
									if ( furnitureSelected.name.Contains("Wall") )
									{
										temp1.y += 180.0f;
									}
									
									if ( furnitureSelected.name.Contains("Furniture21") )
									{
										temp1.y -= 90.0f;
									}
									
									rot.eulerAngles = temp1;
									furnitureSelected.transform.rotation = rot;
									
									if ( distResultant == 1000.0f )
									{
										positionFurnitureObject(ray.GetPoint(floorDist), false, false);
									}
									else
									{
										// let this destructive variable take over
										furnitureSelected.transform.position = furniturePositionGoto;
									}
								}
								else
								{
									positionFurnitureObject(newFurnPos, false, false);
								}
							}
						}
					}
				}
			}
		}
		
		
		// player dragged a tv
		if ( ! mapWasDragged && furnitureSelectedID == 3 && Input.GetMouseButtonUp(0) && ! rotatingFurniture && ! holdingFurniture && movingFurniture && ( furnitureGlowTime > Time.time ) )
		{
			// The turn is applied here only to test for overlaps and is always undone below. If no
			// overlap is found, rotatingFurniture stays true, and the block near the top of this
			// method applies rotatingFurnitureRotationGoto on a later call and places the TV
			// there.
			oldFurnitureRot = furnitureSelected.transform.rotation;
			newFurnitureRot = furnitureSelected.transform.rotation;
			
			// make a 90 degree turn for the TV
			rotatingFurnitureRotationGoto = furnitureSelected.transform.rotation.eulerAngles;
			rotatingFurnitureRotationGoto.y += 90.0f;
			
			newFurnitureRot.eulerAngles = rotatingFurnitureRotationGoto;
			
			rotatingFurniture = true;
			
			Debug.Log("VT: fgt set 1");
 			furnitureGlowTime = Time.time + 5;
			
			// forgot why this is here but its ok to have i guess
			swallowEvent = true;
			
			furnitureSelected.transform.rotation = newFurnitureRot;
			
			int si = roomNumber;
			for ( a = 0; a < totalRoomObjects[si]; a++ )
			{
				if (roomObjects[si,a] != null)
				{
					// An object at exactly the TV's position is taken to be the TV itself and is
					// skipped. Any other object sharing that position is skipped too.
					if ( roomObjects[si,a].transform.position == furnitureSelected.transform.position )
					{
						continue;
					}
					
					bounds = furnitureSelected.GetComponent<Collider>().bounds;
					
					if ( roomObjects[si,a].GetComponent<Collider>().bounds.Intersects( bounds ) )
					{
						// back to previuos rotation as a rotation can't occur
						furnitureSelected.transform.rotation = oldFurnitureRot;
						rotatingFurniture = false;
						
						break;
					}
				}
			}
			
			// if new rotation doesn't work then back to original previuos rotation
			if ( rotatingFurniture )
			{
				// Reached only when no overlap was found. The rotation goes back here, and the
				// real turn happens in the rotatingFurniture block on a later call.
				furnitureSelected.transform.rotation = oldFurnitureRot;
			}
			
		}
		
		// put furniture back into inventory
		if ( Input.GetMouseButton(0) == false )
		{
			if ( movingFurniture )
			{
				if ( ! mapWasDragged )
				{
					// play sound FX
					sfx.playSoundFX(SoundFXController.fx.SFX_PLACE_FURNITURE);
					
					if ( furnitureObjectIsOnGround && ! rotatingFurniture )
					{
						positionFurnitureObject(furnitureSelected.transform.position, true, false);
					}
				}
			}
			
			if ( holdingFurniture )
			{
				updateRoomPaths();
				
				// forgot why this is here but its ok to have i guess
				swallowEvent = true;
				
				endDecorate();
			}
			
			movingFurniture = false;
			holdingFurniture = false;
			holdFurnitureTime = 0.0f;
			
			// The room is saved only on the frame the button is released, not on every frame it is
			// up.
			if ( Input.GetMouseButtonUp(0) )
			{
				saveRoomObjects("PlayerRoom");
			}
		}
		
		if ( furnitureSelected != null && furnitureSelectedGlow != null )
		{
			// && binds tighter than ||, so IDs 12 and 16 take this branch whatever the glow timer
			// says. The timer check below still removes an expired glow.
			if ( ( furnitureGlowTime > Time.time ) && furnitureSelectedID == 3 || furnitureSelectedID == 12 || furnitureSelectedID == 16 )
			{
				furnitureSelectedGlow.transform.position = furnitureSelected.transform.position;
				furnitureSelectedGlow.transform.rotation = furnitureSelected.transform.rotation;
			}
			else
			{
				Destroy(furnitureSelectedGlow);
			}
		}
		
		if ( furnitureSelectedGlow != null && furnitureGlowTime < Time.time )
		{
			Destroy(furnitureSelectedGlow);
		}
		
		if ( furnitureSelectedGlow != null )
		{
			if ( furnitureGlowTime > Time.time )
			{
				MeshRenderer[] meshGlow = furnitureSelectedGlow.GetComponentsInChildren<MeshRenderer>();
				
				for ( a = 0; a < meshGlow.Length; a++ )
				{
					for ( int b = 0; b < meshGlow[a].materials.Length; b++ )
					{
						// Alpha pulses as 0.75 + sin(glowVal degrees) * 0.25, which ranges from
						// 0.5 to 1.0. With glowVal rising by 5 per call, one pulse takes 72 calls.
						meshGlow[a].materials[b].color = new Color(0f, 1f, 0f, 0.75f + (Mathf.Sin(glowVal * 3.1415926f / 180)) * 0.25f );
					}
				}
				
				glowVal += 5.0f;
			}
		}
		
		// return true to inform the game that the event shouldn't be used through out the code
		
		return swallowEvent;
	}
	
	/// <summary>
	/// This leaves decorate mode with nothing selected and the glow timer cleared.
	/// </summary>
	void endDecorateMode()
	{
		if ( furnitureSelectedGlow != null )
		{
			Destroy(furnitureSelectedGlow);
		}
		
		movingFurniture = false;
		holdingFurniture = false;
		rotatingFurniture = false;
		
		furnitureSelected = null;
		furnitureGlowTime = 0.0f;
	}
	
	/// <summary>
	/// This returns the pending drop item (itemIDToDrop, itemIDTypeToDrop, itemColorToDrop) to the
	/// inventory and leaves the room arrays unchanged.
	/// </summary>
	void putFurnitureSelectedBackIntoInventory2(bool remove)
	{
		// also disable asynch drag and drop
		dragAndDropFurniture = false;
		
		navigating = false;
		holdingFurniture = false;
		movingFurniture = false;
		
		hudcontrol.addObjectToInventory((HUDControl.UIObjectID)itemIDToDrop,itemIDTypeToDrop, false, itemColorToDrop);
		return;
	}
	
	/// <summary>
	/// remove == false only adds the item to the inventory. remove == true also destroys the scene
	/// object, closes the gap in row 0 of the room arrays and saves.
	/// </summary>
	void putFurnitureSelectedBackIntoInventory(bool remove)
	{
		int rn = 0;
		int a;
		
		// also disable asynch drag and drop
		dragAndDropFurniture = false;
		
		navigating = false;
		holdingFurniture = false;
		movingFurniture = false;
		
		for ( a = 0; a < totalRoomObjects[rn]; a++)
		{
			if ( roomObjects[rn,a] == null )
			{
				continue;
			}
			
			// The object is matched by position, not by reference. With no match, a ends at
			// totalRoomObjects[rn].
			if ( roomObjects[rn,a].transform.position == furnitureSelected.transform.position )
			{
				break;
			}
		}
		
		hudcontrol.addObjectToInventory((HUDControl.UIObjectID)furnitureSelectedID,roomObjectsType[rn,a], false, roomObjectsColor[rn,a]);
		
		// for dragging furniture from the hud inventory
		if ( remove == false)
		{
			return;
		}
		
		Destroy(roomObjects[rn,a]);
		
		// This shift reads index a + 1 up to totalRoomObjects[rn], so each row needs at least one
		// spare column past the count.
		for ( ; a < totalRoomObjects[rn]; a++ )
		{
			roomObjects[rn,a] = roomObjects[rn,a+1];
			roomObjectsId[rn,a] = roomObjectsId[rn,a+1];
			roomObjectsType[rn,a] = roomObjectsType[rn,a+1];
			roomObjectsColor[rn,a] = roomObjectsColor[rn,a+1];
		}
		
		totalRoomObjects[rn]--;
		
		// save user settings
        saveRoomObjects("PlayerRoom");
        
        resetMouse();
	}
	
	// figure out which room the player hits with their mouse while performing a raycast
	void getRoomNumber()
	{
        // The tags are tested in order 1 to 4, and the last match wins. If the ray hits nothing,
        // roomNumber keeps its value. A tag such as "Left Wall2" gives roomNumber 1.
        Ray ray = maincamera.ScreenPointToRay(Input.mousePosition);
		
		RaycastHit hit;
		
		// cast the ray to see what bit of wall you clicked on
		if(Physics.Raycast(ray,out hit))
		{
			if ( hit.collider.gameObject.tag.Contains("1") )
			{
				roomNumber = 0;
			}
			
			if ( hit.collider.gameObject.tag.Contains("2") )
			{
				roomNumber = 1;
			}
			
			if ( hit.collider.gameObject.tag.Contains("3") )
			{
				roomNumber = 2;
			}
			
			if ( hit.collider.gameObject.tag.Contains("4") )
			{
				roomNumber = 3;
			}
		}
	}
	
	// what room number is the player currently in, workaround so can move player around without making it stuy to the mouse to figure out room number
	int getPlayerRoomNumber()
	{
		// x is tested before z, so a position past both the x and z limits reports room 1.
		if ( player.transform.position.x > 193 )
		{
			return 1;
		}
		
		if ( player.transform.position.x < 172 )
		{
			return 2;
		}
		
		if ( player.transform.position.z > 221 )
		{
			return 3;
		}
		
		return 0;
	}

    // again the same but used for finding the room number for all furniture in test room
    int getPositionRoomNumber( Vector3 pos )
    {
        // This uses the same limits and order as getPlayerRoomNumber, so both stay in step.
        if (pos.x > 193)
        {
            return 1;
        }

        if (pos.x < 172)
        {
            return 2;
        }

        if (pos.z > 221)
        {
            return 3;
        }

        return 0;
    }
}

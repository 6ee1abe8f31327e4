/*
 * Keeps grass tufts and dropped items in the world as parallel arrays filled from index 0 up to a
 * running count (totalGrass, totalDroppedObjects), and removal shifts later entries down to keep
 * them packed. dropObject routes a dragged inventory item in order: clothing (ids 6, 17, 24) goes
 * onto the player, adopted child or an NPC under the pointer; decoration ids inside a room go to
 * furniture placement; food goes to an NPC or the child; anything left spawns a ground object. The
 * spawning and restore methods mostly set droppingObject to 1, and updateDroppedObjects then
 * animates those objects each frame in a bounce arc until they land and get their resting scale,
 * rotation and grid position. saveRoomDecoration and restoreRoomDecoration store four
 * wallpaper/flooring records as one comma-separated string under a PlayerPrefs key.
 */
using UnityEngine;
using System;
using JsonFx.Json;

public partial class PlayerBehaviourScript : MonoBehaviour
{
	private void initGrassAt(int x, int z)
	{
		int i;
		
		// Only posOfTile[0] feeds the overlap test below, so the 3x1x3 box is centred on (x, 0.1,
		// z) and reaches 1.5 units each way.
		Vector3		sizeOfTile = new Vector3(3.0f, 1.0f, 3.0f);
		Vector3[]		posOfTile = new Vector3[5];
		
		posOfTile[0].y = 0.1f;
		posOfTile[1].y = posOfTile[0].y;
		posOfTile[2].y = posOfTile[0].y;
		posOfTile[3].y = posOfTile[0].y;
		posOfTile[4].y = posOfTile[0].y;
		
		posOfTile[0].x = x;
		posOfTile[0].z = z;
		posOfTile[1].x = (x - 1);
		posOfTile[1].z = z;
		posOfTile[2].x = (x + 1);
		posOfTile[2].z = z;
		posOfTile[3].x = x;
		posOfTile[3].z = (z + 1);
		posOfTile[4].x = x;
		posOfTile[4].z = (z - 1);
		
		Bounds		b = new Bounds(posOfTile[0], sizeOfTile);
		bool		foundWalkable = false;
		
		// Grass is created only if no collider outside layer 15 overlaps the box. Null entries and
		// entries with no GameObject are skipped rather than counted as overlaps.
		for (i = 0; i < collisionObjects.Length; i++)
		{
			if (collisionObjects[i] == null)
				continue;
			if (collisionObjects[i].gameObject == null)
				continue;
			
			if (collisionObjects[i].gameObject.layer == 15)
				continue;
			
			if (collisionObjects[i].bounds.Intersects(b))
			{
				foundWalkable = true;
				break;
			}
		}
		
		if (!foundWalkable)
		{
			// World coordinates become grid cells by integer division. For example x = 10, z = 7
			// gives cell (5, 3), which createGrass places at world (10, -0.05, 6), so odd
			// coordinates snap down.
			createGrass(0, x / 2, z / 2, systemTime, false);
		}
	}
	
	public void createGrass(int id, int gridx, int gridz, long time, bool restoring)
	{
		// At capacity the request is dropped silently, so callers cannot tell whether a tuft was
		// made.
		if (totalGrass >= maxGrass)
			return;
		
		Vector3    grassVector;
		GameObject		grassObj;
		
		grassVector = new Vector3(gridx * 2, -0.05f, gridz * 2);
		// Cells beyond world z 170 are refused. For example gridz 86 gives z 172 and is rejected,
		// while 85 gives 170 and is accepted.
		if (grassVector.z > 170) return;

		// The prefab changes every eight tufts: counts 0 to 7 use prefab 0, 8 to 15 use prefab 1,
		// 16 to 23 use prefab 2, and 24 wraps back to 0.
		grassObj = (GameObject)Instantiate(grassInitObject [((totalGrass >> 3) % 3)]);
		grassObj.SetActive(true);
		grassObj.transform.position = grassVector;
		
		grassPlantedTime[totalGrass] = time;
		
		grassID[totalGrass] = id;
		grassX[totalGrass] = gridx;
		grassZ[totalGrass] = gridz;
		grassObject[totalGrass] = grassObj;
		// Full height is random in the range 50 to 80 and stays with the slot.
		grassHeight[totalGrass] = 50 + (UnityEngine.Random.value * 30.0f);
		
		// Growth fraction runs linearly from 0.1 at planting to 1.0 once grassGrowTime has passed.
		// For example, half the grow time gives 0.1 + 0.5 * 0.9 = 0.55, and a tuft planted at the
		// current systemTime starts at 0.1.
		float h = 0.1f + (float)(systemTime - grassPlantedTime[totalGrass]) / (float)grassGrowTime * 0.9f;
		if (h > 1.0f)
			h = 1.0f;
		
		// grassScale is a shared field overwritten on every call, so only the value assigned to
		// localScale matters.
		grassScale.x = 60.0f;
		grassScale.y = 60.0f;
		grassScale.z = grassHeight[totalGrass] * h;
		
		grassObject[totalGrass].transform.localScale = grassScale;
		
		totalGrass++;
	}
	
	/// <summary>
	/// Moves every later entry down one slot so the grass arrays stay packed. The GameObject in
	/// slot pos is not destroyed here, so the caller must deal with it first.
	/// </summary>
	private void removeGrassAt(int pos)
	{		
		for (int i = pos; i < totalGrass; i++)
		{
			grassID[i] = grassID[i + 1];
			grassX[i] = grassX[i + 1];
			grassZ[i] = grassZ[i + 1];
			grassObject[i] = grassObject[i + 1];
			grassHeight[i] = grassHeight[i + 1];
			grassPlantedTime[i] = grassPlantedTime[i + 1];
		}
		
		totalGrass--;
	}

	public bool dropObject(int id, int item, int col, int used, int count, bool restoring)
	{
		Debug.Log("VT: Drop object count = " + count);

		// Ids 6, 17 and 24 are the clothing and glasses cases. If they don't reach a character
		// they fall through to the general drop logic below and end up on the ground.
		if (id == 6 || id == 17 || id == 24)
		{
				// A full or nearly full pocket blocks the change, because swapping clothes needs
				// room for the item that is taken off.
				if (hudcontrol.arePocketsFull())
				{
					hudcontrol.showMessage(dialogControl.dt.getPocketsFullText(), 3.0f);
					return	false;
				}
				else if (hudcontrol.arePocketsNearlyFull())
				{
					hudcontrol.showMessage("Please make some more room in your pockets before changing clothes!", 3.0f);
					return	false;
				}

			// A drop in the left 200 screen units, scaled by touchxadj, always targets the player
			// and returns the swap result directly, with no distance check.
			if (mousePos.x < (200 * touchxadj))
			{
				if (playerOPC.cg.npcGender == CharacterGeneration.gender.MALE && id == 17)
				{
					hudcontrol.showMessage("These clothes are for girls!", 2.0f);
					return	false;
				}
				else if (playerOPC.cg.npcGender == CharacterGeneration.gender.FEMALE && id == 6)
				{
					hudcontrol.showMessage("These clothes are for boys!", 2.0f);
					return	false;
				}
				else
				{	
					if (id == 24)
						return	townFeatureUI.removeGlasses(playerOPC.cg, true);

					return	townFeatureUI.swapNewClothes(item, playerOPC.cg, false);
				}
			}
			else
			{
				Vector3 screenPos = maincamera.WorldToScreenPoint(player.transform.position);
				float distance = 0;
				
				distance = Vector3.Distance(screenPos, Input.mousePosition);

				// Hit-testing is done in screen space: a character counts as the target when its
				// projected position lies within 150 * touchxadj of the pointer. The player is
				// tested first, then the adopted child, then each NPC in array order, and the
				// first hit wins.
				if (distance < (150.0f * touchxadj))
				{
					if (playerOPC.cg.npcGender == CharacterGeneration.gender.MALE && id == 17)
					{
						hudcontrol.showMessage("These clothes are for girls!", 2.0f);
						return	false;
					}
					else if (playerOPC.cg.npcGender == CharacterGeneration.gender.FEMALE && id == 6)
					{
						hudcontrol.showMessage("These clothes are for boys!", 2.0f);
						return	false;
					}
					else
					{
						Debug.Log("VT: Drop clothing on Player");
						if (id == 24)
							townFeatureUI.removeGlasses(playerOPC.cg, true);
						else
							townFeatureUI.swapNewClothes(item, playerOPC.cg, false);

						// Unlike the left-strip branch, this one returns true whatever the swap
						// call reports.
						return	true;
					}
				}
				else if (childAdopted == true)
				{
					Vector3 screenPos2 = maincamera.WorldToScreenPoint(adoptedChild.transform.position);
					distance = Vector3.Distance(screenPos2, Input.mousePosition);

					if (distance < (150.0f * touchxadj))
					{
						NPCControl	ncont = adoptedChild.GetComponent<NPCControl>();
						if (ncont.cg.npcGender == CharacterGeneration.gender.MALE && id == 17)
						{
							hudcontrol.showMessage("These clothes are for girls!", 2.0f);
							return	false;
						}
						else if (ncont.cg.npcGender == CharacterGeneration.gender.FEMALE && id == 6)
						{
							hudcontrol.showMessage("These clothes are for boys!", 2.0f);
							return	false;
						}
						else
						{
							Debug.Log("VT: Drop clothing on Child");
							if (id == 24)
								townFeatureUI.removeGlasses(ncont.cg, false);
							else
								townFeatureUI.swapNewClothes(item, ncont.cg, true);

							return	true;
						}
					}
				}
					
				for (int i = 0; i < totalNPCs; i++)
				{
					Vector3 screenPos2 = maincamera.WorldToScreenPoint(otherCharacters[i].transform.position);
					
					distance = Vector3.Distance(screenPos2, Input.mousePosition);
						
					if (distance < (150.0f * touchxadj))
					{
						NPCControl ncont = otherCharacters[i].GetComponent<NPCControl>();
						if (ncont.cg.npcGender == CharacterGeneration.gender.MALE && id == 17)
						{
							hudcontrol.showMessage("These clothes are for girls!", 2.0f);
							return	false;
						}
						else if (ncont.cg.npcGender == CharacterGeneration.gender.FEMALE && id == 6)
						{
							hudcontrol.showMessage("These clothes are for boys!", 2.0f);
							return	false;
						}
						else
						{
							Debug.Log("VT: Drop clothing on NPC");
							if (id == 24)
								townFeatureUI.removeGlasses(ncont.cg, false);
							else
								townFeatureUI.swapNewClothes(item, ncont.cg, true);

							return	true;
						}
					}
				}
			}
		}
		
		// Every path that reaches this point clears the drag state, including the ground-drop and
		// furniture paths.
		resetMouse();
		
		// Because && binds tighter than ||, this matches ids 1, 2, 3, 4, 5, 8, 12 and 16. Outside
		// the ROOM interior these ids skip placement and are dropped on the ground like any other
		// item.
		if (id == 12 || id == 16 || id == 8 || id == 2 || id == 1 || id >= 3 && id <= 5)
		{
			if (isInside && insideRoomID == ROOMIDS.ROOM)
			{
				// The pending item is parked in these fields for dropFurniture and decorate mode
				// to pick up. That is why they are written before enableDecorate and dropFurniture
				// run.
				itemIDToDrop = id;
				itemIDTypeToDrop = item;
				itemColorToDrop = col;
				itemUsedToDrop = used;
				
				hudcontrol.enableDecorate(true);
				
				if (id == 3)
					swrve.sendCustomEvent("VT.ECONOMY.USE_FURNITURE", "itemId", hudcontrol.getObjectStringID(id, item));
				
				if (id == 4)
					swrve.sendCustomEvent("VT.ECONOMY.USE_WALLPAPER", "itemId", hudcontrol.getObjectStringID(id, item));
				
				if (id == 5)
					swrve.sendCustomEvent("VT.ECONOMY.USE_FLOORING", "itemId", hudcontrol.getObjectStringID(id, item));
				
				if (id == 5 || id == 4 || id == 12 || id == 3 || id == 16)
				{
					// Wallpaper and flooring (5, 4) swap out what is already on the wall or floor,
					// so they need a free pocket slot.
					if (id == 5 || id == 4)
					{
						if (hudcontrol.arePocketsFull())
						{
							hudcontrol.showMessage("Please make some more room in your pockets before decorating!", 3.0f);
							return	false;
						}
					}
					
					if (dropFurniture())
					{
						return	true;
					}
					else
					{
						hudcontrol.showMessage("No room to drop this!", 3.0f);
						return	false;
					}
				}
					
				// Ids 1, 2 and 8 reach this point and return the placement result without showing
				// a message.
				return	dropFurniture();
			}
		}
	
		// Food (id 20, item below 6): NPCs are checked before the adopted child, the reverse of
		// the clothing order. A hit puts the character into EATING, adds one hit point and marks
		// it fed today. If nobody is hit, the food is dropped on the ground.
		if (id == 20 && item < 6)
		{
			for (int i = 0; i < totalNPCs; i++)
			{
				Vector3 screenPos = maincamera.WorldToScreenPoint(otherCharacters[i].transform.position);
				float distance = 0;
				
				distance = Vector3.Distance(screenPos, Input.mousePosition);
				Debug.Log("VT: Drop fruit distance = " + distance);
				
				if (distance < (150.0f * touchxadj))
				{
					Debug.Log("VT: Drop food on NPC");
					NPCControl ncont = otherCharacters[i].GetComponent<NPCControl>();
					ncont.getNextBehaviour(true, NPCControl.behaviours.EATING);
					ncont.changeHitPoints(1);
					ncont.forceFedToday = 1;

					swrve.sendCustomEvent("VT.FOOD.GIVEN", "itemId", "Veg");

					return true;
				}
			}

			if (childAdopted)
			{
				Vector3 screenPosv2 = maincamera.WorldToScreenPoint(adoptedChild.transform.position);
				
				float distancev2 = Vector3.Distance(screenPosv2, Input.mousePosition);
				
				if (distancev2 < (150.0f * touchxadj))
				{
					Debug.Log("VT: Drop food on Child");
					NPCControl ncontv2 = adoptedChild.GetComponent<NPCControl>();
					ncontv2.getNextBehaviour(true, NPCControl.behaviours.EATING);
					ncontv2.changeHitPoints(1);
					ncontv2.forceFedToday = 1;
						
					return true;
					
				}
				
			}
		}
		
		// This method never sets droppedObjectX/Z itself. The landing cell that
		// updateDroppedObjects uses is whatever those arrays hold for this slot after
		// findNearestEmptyGridPos.
		if (!findNearestEmptyGridPos(totalDroppedObjects))
		{
			hudcontrol.showMessage(dialogControl.dt.noRoomToDrop, 3.0f, true);
			return	false;
		}
			
		// Id 10 creates a town feature instead of a ground object, so no slot is used and the
		// count is unchanged.
		if (id == 10)
		{
			tfc.createTownFeature(item);
			hudcontrol.closeTheUI();
		}
		else
		{
			if (id == 2)
			{
				droppedObjects[totalDroppedObjects] = (GameObject)Instantiate(droppedPlantObject);
				Debug.Log("VT: Dropped plant");
			}
			else
			{
				droppedObjects[totalDroppedObjects] = (GameObject)Instantiate(droppedObject);
			}
			// The second MeshRenderer stays hidden while the object falls. updateDroppedObjects
			// turns it on after landing, except for ids 8 and 18 and hidden objects. Prefabs need
			// at least two MeshRenderers, or the [1] index fails.
			droppedObjects[totalDroppedObjects].GetComponentsInChildren<MeshRenderer>()[1].enabled = false;
			
			droppedObjectID[totalDroppedObjects] = id;
			droppedObjectUsed[totalDroppedObjects] = used;
			droppedObjectCount[totalDroppedObjects] = count;
			droppedObjectTypeID[totalDroppedObjects] = item;
			droppedObjectHidden[totalDroppedObjects] = false;
			
			// The fall starts from the player's position at height 2.5. The horizontal position is
			// then eased toward the grid cell during the bounce.
			droppedObjects[totalDroppedObjects].transform.position = player.transform.position;
			droppedObjectColor[totalDroppedObjects] = col;			
			Vector3 tempVec3 = droppedObjects[totalDroppedObjects].transform.position;
			tempVec3.y = 2.5f;
			droppedObjects[totalDroppedObjects].transform.position = tempVec3;
			droppedObjects[totalDroppedObjects].GetComponent<Renderer>().material.SetTexture("_MainTex", hudcontrol.getIconTexture((HUDControl.UIObjectID)id, item));

			droppedObjects[totalDroppedObjects].GetComponent<Renderer>().material.color = townFeatureUI.getIconColor(col);
			
			droppedObjects[totalDroppedObjects].SetActive(true);
			
			// droppingObject = 1 starts the bounce, with height 2.5 and upward speed 0.5 per 60
			// fps frame.
			droppingObject[totalDroppedObjects] = 1;
			droppingObjectY[totalDroppedObjects] = 2.5f;
			droppingObjectYAdj[totalDroppedObjects] = 0.5f;
			
			// Room 99 marks outdoors. While the player is inside, updateDroppedObjects hides any
			// object whose room differs from insideRoomID. That check does not run while the
			// player is outside.
			if (isInside)
				droppedObjectRoom[totalDroppedObjects] = (int)insideRoomID;
			else
				droppedObjectRoom[totalDroppedObjects] = 99;
			
			if (id == 24)
			{
				hudcontrol.removeDragAndDropObjectSelected();
				Debug.Log("VT: Drop glasses case on floor ");
			}

			// Incrementing the count is what commits the slot. Everything above writes into index
			// totalDroppedObjects before it becomes part of the list.
			totalDroppedObjects++;
		}
		
		return true;
	}

	/// <summary>
	/// Places an item exactly at atpos with no free-cell search and no bounce: droppingObject is 0
	/// and the second mesh is shown straight away.
	/// </summary>
	public bool dropObjectAtPos(int id, int item, int col, Vector3 atpos)
	{
		resetMouse();

		Debug.Log("VT: Dropped object at " + atpos);

		if (id == 2)
		{
			droppedObjects[totalDroppedObjects] = (GameObject)Instantiate(droppedPlantObject);
			Debug.Log("VT: Dropped plant");
		}
		else
		{
			droppedObjects[totalDroppedObjects] = (GameObject)Instantiate(droppedObject);
		}

		droppedObjects[totalDroppedObjects].GetComponentsInChildren<MeshRenderer>()[1].enabled = true;
		
		droppedObjectID[totalDroppedObjects] = id;
		droppedObjectUsed[totalDroppedObjects] = 0;
		droppedObjectTypeID[totalDroppedObjects] = item;
		droppedObjects[totalDroppedObjects].transform.position = atpos;
		droppedObjectColor[totalDroppedObjects] = col;			
		Vector3 tempVec3 = droppedObjects[totalDroppedObjects].transform.position;
		tempVec3.y = 0.9f;
		droppedObjects[totalDroppedObjects].transform.position = tempVec3;
		// The grid cell is derived by truncating position / 2. For example atpos x 7.6, z 13.2
		// gives cell (3, 6). The object itself stays at 7.6, 13.2 because it is never animated
		// toward the cell.
		droppedObjectX[totalDroppedObjects] = (int)(tempVec3.x / 2.0f);
		droppedObjectZ[totalDroppedObjects] = (int)(tempVec3.z / 2.0f);
		droppedObjects[totalDroppedObjects].GetComponent<Renderer>().material.SetTexture("_MainTex", hudcontrol.getToolTexture(id, item));
		droppedObjects[totalDroppedObjects].GetComponent<Renderer>().material.color = townFeatureUI.getIconColor(col);
		
		droppedObjects[totalDroppedObjects].SetActive(true);


		// Because droppingObject is 0 and hidden is false, an id 18 object placed this way is
		// removed on the next updateDroppedObjects pass.
		droppingObject[totalDroppedObjects] = 0;
		droppingObjectY[totalDroppedObjects] = 2.5f;
		droppingObjectYAdj[totalDroppedObjects] = 0.5f;
		droppedObjectCount[totalDroppedObjects] = 0;
		droppedObjectHidden[totalDroppedObjects] = false;
		if (isInside)
			droppedObjectRoom[totalDroppedObjects] = (int)insideRoomID;
		else
			droppedObjectRoom[totalDroppedObjects] = 99;

		totalDroppedObjects++;

		return true;
	}
	
	/// <summary>
	/// Spawns an item at sourcePos that bounces to a free cell from findNearestEmptyGridPos. The
	/// slot is marked as dugHiddenObject, so particles trail it while it falls.
	/// </summary>
	public bool dropObjectFromGrass(int id, int item, bool restoring, Vector3 sourcePos)
	{
		if (isInside && insideRoomID == ROOMIDS.ROOM)
		{
			// Furniture, wallpaper and flooring inside the room go to placement instead, and the
			// method reports true whatever dropFurniture returns.
			if (id >= 3 && id <= 5)
			{
				if (isInside)
				{
					itemIDToDrop = id;
					itemIDTypeToDrop = item;
					
					hudcontrol.enableDecorate(true);
					
					dropFurniture();
					
					return true;
				}
			}
		}

		if (!findNearestEmptyGridPos(totalDroppedObjects))
		{
			Debug.Log("VT: Can't drop object!!");
			return	false;
		}

		if (id == 2)
		{
			droppedObjects[totalDroppedObjects] = (GameObject)Instantiate(droppedPlantObject);
		}
		else if (id == 8)
		{
			// Id 8 uses the no-billboard prefab.
			droppedObjects[totalDroppedObjects] = (GameObject)Instantiate(droppedObjectNoBillboard);
		}
		else
		{
			droppedObjects[totalDroppedObjects] = (GameObject)Instantiate(droppedObject);
		}
		droppedObjects[totalDroppedObjects].GetComponentsInChildren<MeshRenderer>()[1].enabled = false;
		
		droppedObjectID[totalDroppedObjects] = id;
		droppedObjectTypeID[totalDroppedObjects] = item;

		droppedObjects[totalDroppedObjects].transform.position = sourcePos;
		droppedObjectColor[totalDroppedObjects] = 0;			
		droppedObjectUsed[totalDroppedObjects] = 0;			
		droppedObjectHidden[totalDroppedObjects] = false;

		Vector3 tempVec3 = droppedObjects[totalDroppedObjects].transform.position;
		tempVec3.y = 2.5f;
		droppedObjects[totalDroppedObjects].transform.position = tempVec3;

		droppedObjects[totalDroppedObjects].GetComponent<Renderer>().material.SetTexture("_MainTex", hudcontrol.getToolTexture(id, item));

		droppedObjects[totalDroppedObjects].SetActive(true);


		droppingObject[totalDroppedObjects] = 1;
		droppingObjectY[totalDroppedObjects] = 2.5f;
		droppingObjectYAdj[totalDroppedObjects] = 0.5f;
		droppedObjectCount[totalDroppedObjects] = 0;
		if (isInside)
			droppedObjectRoom[totalDroppedObjects] = (int)insideRoomID;
		else
			droppedObjectRoom[totalDroppedObjects] = 99;
		// Only one object is tracked this way: a later drop overwrites it, and
		// updateDroppedObjects clears it to -1 when the object lands.
		dugHiddenObject = totalDroppedObjects;

		sfx.playSoundFX(SoundFXController.fx.SFX_PICKUP);

		totalDroppedObjects++;

		return true;
	}
	
	/// <summary>
	/// Does the same as dropObjectFromGrass but skips the free-cell search. The landing cell is
	/// simply the cell under sourcePos.
	/// </summary>
	public bool dropObjectFromPosition(int id, int item, bool restoring, Vector3 sourcePos)
	{
		if (isInside && insideRoomID == ROOMIDS.ROOM)
		{
			if (id >= 3 && id <= 5)
			{
				if (isInside)
				{
					itemIDToDrop = id;
					itemIDTypeToDrop = item;
					
					hudcontrol.enableDecorate(true);
					
					dropFurniture();
					
					return true;
				}
			}
		}

		if (id == 2)
		{
			droppedObjects[totalDroppedObjects] = (GameObject)Instantiate(droppedPlantObject);
		}
		else if (id == 8)
		{
			droppedObjects[totalDroppedObjects] = (GameObject)Instantiate(droppedObjectNoBillboard);
		}
		else
		{
			droppedObjects[totalDroppedObjects] = (GameObject)Instantiate(droppedObject);
		}
		droppedObjects[totalDroppedObjects].GetComponentsInChildren<MeshRenderer>()[1].enabled = false;
		
		droppedObjectID[totalDroppedObjects] = id;
		droppedObjectTypeID[totalDroppedObjects] = item;
		
		droppedObjects[totalDroppedObjects].transform.position = sourcePos;
		droppedObjectColor[totalDroppedObjects] = 0;			
		droppedObjectUsed[totalDroppedObjects] = 0;			
		droppedObjectHidden[totalDroppedObjects] = false;
		
		Vector3 tempVec3 = droppedObjects[totalDroppedObjects].transform.position;
		tempVec3.y = 2.5f;
		droppedObjects[totalDroppedObjects].transform.position = tempVec3;
		
		droppedObjects[totalDroppedObjects].GetComponent<Renderer>().material.SetTexture("_MainTex", hudcontrol.getToolTexture(id, item));
		
		droppedObjects[totalDroppedObjects].SetActive(true);

		
		droppingObject[totalDroppedObjects] = 1;
		// Truncation picks the landing cell. For example sourcePos x 9.4 gives cell 4, so the
		// object comes to rest at x 8.
		droppedObjectX[totalDroppedObjects] = (int)(sourcePos.x / 2.0f);
		droppedObjectZ[totalDroppedObjects] = (int)(sourcePos.z / 2.0f);
		droppedObjectCount[totalDroppedObjects] = 0;
		if (isInside)
			droppedObjectRoom[totalDroppedObjects] = (int)insideRoomID;
		else
			droppedObjectRoom[totalDroppedObjects] = 99;
		droppingObjectY[totalDroppedObjects] = 2.5f;
		droppingObjectYAdj[totalDroppedObjects] = 0.5f;
		dugHiddenObject = totalDroppedObjects;
		
		sfx.playSoundFX(SoundFXController.fx.SFX_PICKUP);
		
		totalDroppedObjects++;
		
		return true;
	}
	
	/// <summary>
	/// Rebuilds one saved object directly into the next slot. The count is capped at 512, and past
	/// that the record is logged and skipped.
	/// </summary>
	public void restoreDroppedObject(int id, int item, int x, int z, bool hidden, int col, int used, int room, int count)
	{
		if (totalDroppedObjects >= 512)
		{
			Debug.Log("VT: Too many dropped objects!!");
			return;
		}
		
		droppedObjectID[totalDroppedObjects] = id;
		if (droppedObjectID[totalDroppedObjects] == 2)
		{
			droppedObjects[totalDroppedObjects] = (GameObject)Instantiate(droppedPlantObject);
		}
		else
		{
			droppedObjects[totalDroppedObjects] = (GameObject)Instantiate(droppedObject);
		}
		
		droppedObjectTypeID[totalDroppedObjects] = item;
		droppedObjectHidden[totalDroppedObjects] = hidden;
		droppedObjectColor[totalDroppedObjects] = col;
		droppedObjectUsed[totalDroppedObjects] = used;
		droppedObjectRoom[totalDroppedObjects] = room;
		droppedObjectCount[totalDroppedObjects] = count;
		
		// Hidden objects get the tool texture for item -1 and have their second mesh turned off.
		if (hidden)
		{
			droppedObjects[totalDroppedObjects].GetComponent<Renderer>().material.SetTexture("_MainTex", hudcontrol.getToolTexture(id, -1));
			droppedObjects[totalDroppedObjects].GetComponentsInChildren<MeshRenderer>()[1].enabled = false;
		}
		else
		{
			droppedObjects[totalDroppedObjects].GetComponent<Renderer>().material.SetTexture("_MainTex", hudcontrol.getToolTexture(id, item));
		}

		if	(droppedObjectID[totalDroppedObjects] == 8)
		{
			droppedObjects[totalDroppedObjects].GetComponentsInChildren<MeshRenderer>()[1].enabled = false;
		}
		
		droppedObjects[totalDroppedObjects].SetActive(true);
		
		
		// Height starts at the resting value 0.9. droppingObject = 1 still routes the object
		// through updateDroppedObjects' landing step, which applies the resting scale, rotation
		// and snapped position.
		droppingObject[totalDroppedObjects] = 1;
		droppingObjectY[totalDroppedObjects] = 0.9f;
		
		Vector3	droppedPos = new Vector3(x*2.0f, 0.9f, z*2.0f);
		
		// An outdoor object whose saved cell fails the walkable check with size 6.0 is moved to
		// the nearest empty cell without a hard surface and re-snapped. For example a result x of
		// 15.3 becomes cell 7, which is world x 14.
		if (droppedObjectRoom[totalDroppedObjects] == 99 && !pfc.getWalkableLarge(droppedPos, 6.0f))
		{
			Vector3 dropPos = findNearestEmptyGridSpaceForTargetNoHardSurface(droppedPos);
			x = (int)(dropPos.x / 2.0f);
			z = (int)(dropPos.z / 2.0f);
			
			droppedPos = new Vector3((float)(x*2.0f), 0.9f, (float)(z*2.0f));
		}
		
		droppedObjectX[totalDroppedObjects] = x;
		droppedObjectZ[totalDroppedObjects] = z;
		droppedObjects[totalDroppedObjects].transform.position = droppedPos;
		totalDroppedObjects++;
	}
	
	public void restoreDroppedObjects()
	{
		// Only the missing-key case does anything here: random pickups are generated. A saved
		// string is just kept in droppedObjectSave.
		droppedObjectSave = PreviewLabs.PlayerPrefs.GetString("Objects");
		
		if (droppedObjectSave == null)
		{
			initRandomPickups();
			return;
		}
	}
	
	/// <summary>
	/// Destroys the object in slot item, then shifts all 15 parallel arrays down by one. After this
	/// every later object's index is one lower, so any slot index held elsewhere refers to a
	/// different object.
	/// </summary>
	private void removeDroppedObject(int item)
	{
		int i;

		Vector3 destroyPos = droppedObjects[item].transform.position;
		Vector3 destroyRect = new Vector3(destroyPos.x, 0.5f, destroyPos.z);
		Vector3 destroyPosSize = new Vector3(1.0f, 0.5f, 1.0f);


		
		UnityEngine.Object.Destroy(droppedObjects[item]);
		
		droppedObjects[item] = null;
		
		// The last slot needs no shifting, only the count drops.
		if (item == totalDroppedObjects - 1)
		{
			totalDroppedObjects--;
		}
		else
		{	
			for (i = item; i < totalDroppedObjects - 1; i++)
			{
				droppedObjectX[i] = droppedObjectX[i + 1];
				droppedObjectZ[i] = droppedObjectZ[i + 1];
				droppedObjects[i] = droppedObjects[i + 1];
				droppedObjectID[i] = droppedObjectID[i + 1];
				droppedObjectUsed[i] = droppedObjectUsed[i + 1];
				droppedObjectCount[i] = droppedObjectCount[i + 1];
				droppedObjectTypeID[i] = droppedObjectTypeID[i + 1];
				droppedObjectHidden[i] = droppedObjectHidden[i + 1];
				droppedObjectRoom[i] = droppedObjectRoom[i + 1];
				droppingObjectY[i] = droppingObjectY[i + 1];
				droppingObject[i] = droppingObject[i + 1];
				droppingObjectYAdj[i] = droppingObjectYAdj[i + 1];
				droppedObjectColor[i] = droppedObjectColor[i + 1];
				droppedObjectFlash[i] = droppedObjectFlash[i + 1];
				droppedObjectFlash2[i] = droppedObjectFlash2[i + 1];
			}
			
			totalDroppedObjects--;
		}
	}
	
	public void setDroppedObjectFlash(int i)
	{
		// Flashing lasts five seconds from now. updateDroppedObjects flips visibility every 0.25
		// s, so there are about 20 toggles.
		droppedObjectFlash[i] = Time.time + 5.0f;
	}

	
	private void updateDroppedObjects()
	{
		int i;

		// j scales per-frame constants to a 60 fps baseline. At 30 fps j is about 2, so each step
		// moves twice as far.
		float j = Time.smoothDeltaTime * 60;
		
		for (i = 0; i < totalDroppedObjects; i++)
		{
			// Objects from other rooms are switched off and skip all other processing, including
			// the fall.
			if (isInside && droppedObjectRoom[i] != (int)insideRoomID)
			{
				droppedObjects[i].SetActive(false);
				continue;
			}
			// While a flash is running, visibility toggles on a 0.25 s timer held in
			// droppedObjectFlash2. Once it ends the object is forced visible again.
			if (droppedObjectFlash[i] > Time.time)
			{
				if (droppedObjectFlash2[i] < Time.time)
				{
					droppedObjects[i].SetActive(!droppedObjects[i].activeSelf);
					droppedObjectFlash2[i] = Time.time + 0.25f;
				}
			}
			else
			{
				if (!droppedObjects[i].activeSelf)
				{
					droppedObjects[i].SetActive(true);
				}
			}
			
			if (droppedObjectID[i] == 18 && droppingObject[i] == 0 && !droppedObjectHidden[i]) // if bank notes and not digging them up
			{
				// Removal shifts the arrays, so the loop stops for this frame rather than continue
				// with stale indices.
				removeDroppedObject(i);
				break;
			}
			
			if (droppingObject[i] > 0)
			{
				Vector3 finalObjectPos = new Vector3(droppedObjectX[i] * 2, droppingObjectY[i], droppedObjectZ[i] * 2);

				// Simple ballistic arc: height grows by the speed, then speed drops by 0.02 per 60
				// fps frame. At j = 1, starting from 2.5 with speed 0.5, the object rises 6.5 to
				// peak near 9.0 and falls back to 0.9 after about 54 frames.
				droppingObjectY[i] += droppingObjectYAdj[i] * j;
				droppingObjectYAdj[i] -= 0.02f * j;
				
				if (dugHiddenObject == i)
				{
					// Particles follow the tracked object and emit 8 at a time, with at most one
					// burst every 0.10 s, using eTime.
					netParticles.gameObject.SetActive(true);
					netParticles.transform.position = droppedObjects[i].transform.position;
					if (Time.time > eTime)
					{
						netParticles.Emit(8);
						eTime = Time.time + 0.10f;
					}
				}
				
				if (droppingObjectY[i] <= 0.9f)
				{
					// Hidden objects lie flat at height 0.3, rotated 90 degrees about x, at scale
					// 3 (5, 3, 5 for id 18). Visible ones rest at 0.9 (plants at 1.3), tilted 30
					// degrees, at scale 1.5.
					if (droppedObjectHidden[i])
					{
						droppingObjectY[i] = 0.3f;
						
						Vector3 tempScale = new Vector3(3.0f, 3.0f, 3.0f);
						if (droppedObjectID[i] == 18)
						{
							tempScale.x = 5;
							tempScale.y = 3;
							tempScale.z = 5;
						}
						
						droppedObjects[i].transform.localScale = tempScale;
						
						Quaternion tempQ = droppedObjects[i].transform.rotation;
						Vector3 tempRotation = new Vector3(90.0f, 0.0f, 0.0f);
						tempQ.eulerAngles = tempRotation;
						droppedObjects[i].transform.rotation = tempQ;
					}
					else
					{
						if (droppedObjectID[i] == 2) // plants
						{
							droppingObjectY[i] = 1.3f;
						}
						else
						{
							droppingObjectY[i] = 0.9f;
						}

						Vector3 tempScale = new Vector3(1.5f, 1.5f, 1.5f);
						droppedObjects[i].transform.localScale = tempScale;

						
						Quaternion tempQ = droppedObjects[i].transform.rotation;
						Vector3 tempRotation = new Vector3(30.0f, 0.0f, 0.0f);
						tempQ.eulerAngles = tempRotation;
						droppedObjects[i].transform.rotation = tempQ;
					}
						
					droppingObject[i] = 0;
					
					// When an id 18 object lands, the slot named by dugHiddenObject is removed,
					// not necessarily slot i, and the loop stops because indices shift.
					if (droppedObjectID[i] == 18 && dugHiddenObject >= 0)
					{
						Debug.Log("VT: Remove bank notes");
						
						droppedObjects[dugHiddenObject].SetActive(false);
						
						removeDroppedObject(dugHiddenObject);
						
						break;
					}
					
					dugHiddenObject = -1;
					
					// On landing, the position snaps exactly to the grid cell, cancelling any
					// leftover lerp offset.
					finalObjectPos = new Vector3(droppedObjectX[i] * 2, droppingObjectY[i], droppedObjectZ[i] * 2);
					droppedObjects[i].transform.position = finalObjectPos;

					if (!droppedObjectHidden[i])
					{
						if (droppedObjectID[i] != 8 && droppedObjectID[i] != 18) // no mesh
						{
							droppedObjects[i].GetComponentsInChildren<MeshRenderer>()[1].enabled = true;
						}
					}
				}
				else
				{
					// While airborne, the height follows the arc and the position eases 5% per 60
					// fps frame toward the cell's position.
					Vector3 posTemp = droppedObjects[i].transform.position;
					posTemp.y = droppingObjectY[i];
					droppedObjects[i].transform.position = posTemp;
					
					droppedObjects[i].transform.position = Vector3.Lerp (droppedObjects[i].transform.position, finalObjectPos, 0.05f * j);
				}
			}
		}
	}
	
	private void initDroppedObjects()
	{
	}

	public void saveRoomDecoration(string roomName)
	{
		int i;
		int	x, z;

		string	tempString = string.Empty;

		roomObjectsSave = string.Empty;

		// Each of the four slots is written as "wallpaper,flooring,0,0,". For example wallpaper 3
		// with flooring 7 becomes "3,7,0,0,", so the whole string always ends with a comma.
		for (i = 0; i < 4; i++)
		{
			x = 0; // room no longer has corners
			z = 0;
			tempString = string.Empty + roomWallPaper[i] +
				"," + roomFlooring[i] +
				"," + x +
				"," + z + ",";

			roomObjectsSave += tempString;
		}
	
		PreviewLabs.PlayerPrefs.SetString(roomName, roomObjectsSave);


		Debug.Log("VT: Room Dec save = " + roomObjectsSave);
	}

	/// <summary>
	/// Reads the string that saveRoomDecoration wrote, one character at a time. Each comma closes a
	/// field, and every fourth field fills the next wall/floor slot.
	/// </summary>
	private void restoreRoomDecoration(string roomName)
	{

		int i;
		int wallPaperID = 0;
		int flooringID = 0;

		int temp;
		int lastCommaPos = 0;
		int startPos = 0;
		int fieldID = 0;
		int fieldValueLength = 0;
		int wallPaperCount = 0;

		int	paperX = 0;
		int	paperZ = 0;

		roomObjectsSave = PreviewLabs.PlayerPrefs.GetString(roomName);
		Debug.Log("VT: Room Dec load = " + roomObjectsSave);

		// A null string returns without redecorating. An empty string still reaches the final loop
		// and reapplies the current arrays.
		if (roomObjectsSave == null)
			return;
		
		wallPaperCount = 0;
		
		fieldID = 0;
		fieldValueLength = 0;
		
		for (i=0;i<roomObjectsSave.Length;i++)
		{
			// fieldValueLength counts the characters since the last comma. For "3,7,0,0," the
			// first comma is at index 1 with length 1, so Substring(0, 1) gives "3".
			if (roomObjectsSave.Substring(i,1) == ",") // end of field
			{
				if (fieldID == 0)
				{
					// A field that fails to parse leaves temp at 0 from TryParse, so a bad value
					// becomes id 0.
					int.TryParse(roomObjectsSave.Substring(lastCommaPos, fieldValueLength), out temp);
					wallPaperID = temp;
					startPos = lastCommaPos;
				}
				if (fieldID == 1)
				{
					int.TryParse(roomObjectsSave.Substring(lastCommaPos, fieldValueLength), out temp);
					flooringID = temp;
					startPos = lastCommaPos;
				}
				if (fieldID == 2)
				{
					int.TryParse(roomObjectsSave.Substring(lastCommaPos, fieldValueLength), out temp);
					paperX = temp;
					startPos = lastCommaPos;
				}
				if (fieldID == 3)
				{
					int.TryParse(roomObjectsSave.Substring(lastCommaPos, fieldValueLength), out temp);
					paperZ = temp;
					startPos = lastCommaPos;
				}
				
				// The value is set to -1 because the increment at the end of this same iteration
				// brings it to 0 for the next field.
				fieldValueLength = -1;
				lastCommaPos = i + 1;
				fieldID++;
				
				if (fieldID == 4)
				{
					Debug.Log ("VT: dec id = " + wallPaperID);
					
					// Saved strings carry no colours, so every restored slot gets colour 0.
					roomWallPaperColor[wallPaperCount] = 0;
					roomFlooringColor[wallPaperCount] = 0;
					
					roomWallPaper[wallPaperCount] = wallPaperID;
					roomFlooring[wallPaperCount] = flooringID;
					
					fieldID = 0;
					
					wallPaperCount++;
				}

			}
			
			fieldValueLength++;
		}
		
		// All four slots are applied, so any slot missing from the string keeps its previous
		// wallpaper and flooring.
		for (i = 0; i < 4; i++)
		{
			decorateWall(roomWallPaper[i], roomWallPaperColor[i], i, true);
			decorateFloor(roomFlooring[i], roomFlooringColor[i], i, true);
		}
	}

}

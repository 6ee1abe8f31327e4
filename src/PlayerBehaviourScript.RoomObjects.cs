/*
 * Saves room furnishings as comma-separated text in PreviewLabs.PlayerPrefs and rebuilds them,
 * stores the four-slot interior layout as a short char string, switches interior lights by in-game
 * hour, and searches for free spots near the player or a target. saveRoomObjects writes seven
 * fields per object from the parallel arrays roomObjects, roomObjectsId, roomObjectsType and
 * roomObjectsColor for room index 0. restoreRoomObjects parses that text back into the same
 * arrays, creates objects through townFeatureUI or Instantiate, and moves some PlayerRoom items
 * out of corners that depend on townFeatureUI.interiorRoomLayout, so those moves use whatever
 * layout is set when it runs. The search methods round a point to even coordinates and walk the
 * (dx, dz) offset pairs in gridFind, rejecting points that pfc.getWalkable reports as not
 * walkable.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using JsonFx.Json;
using Facebook.Unity;

public partial class PlayerBehaviourScript : MonoBehaviour
{
	/// <summary>
	/// Serializes room 0 only: each non-null slot below totalRoomObjects[0] appends
	/// "id,type,color,x,y,z,rotation," with a comma after every field, the last included, so the
	/// restore parser counts exactly seven commas per object. Example: id 3, type 21, color 2 at
	/// (180.5, 0, 214) with yaw 90 gives "3,21,2,180.5,0,214,90,". Null slots are skipped, so the
	/// saved list is packed and slot numbers can shift after a restore.
	/// </summary>
	public void saveRoomObjects(string roomName)
	{
		int i, k, c;
		int rotation = 0;
		
		string saveObjectString = string.Empty;
		
		roomObjectsSave = string.Empty;
		// The for initializer sets k to 0 again, so only room 0 is ever written.
		k = 0; // which room
					
		for (k = 0, i = 0; i < totalRoomObjects[k]; i++)
			{	
				if (roomObjects[k,i] == null)
					continue;
				
				c = roomObjectsColor[k, i];
								
				// Unity reports eulerAngles.y in the range 0 to 360, and the cast truncates it, so
				// a yaw of -90 is saved as 270 and 89.9 as 89.
				rotation = (int)roomObjects[k, i].transform.rotation.eulerAngles.y;
				saveObjectString = string.Empty + roomObjectsId[k,i].ToString() + "," + roomObjectsType[k,i].ToString() + "," + c.ToString() + "," + roomObjects[k, i].transform.position.x + "," + roomObjects[k, i].transform.position.y + "," + roomObjects[k,i].transform.position.z + "," + rotation + ",";
				
				roomObjectsSave += saveObjectString;
			}
		Debug.Log("VT: Save RoomObjects = " + roomObjectsSave);
		// The room name is the storage key, so each call replaces that room's earlier save;
		// roomObjectsSave keeps the same text.
		PreviewLabs.PlayerPrefs.SetString(roomName, roomObjectsSave);
	}
	
	/// <summary>
	/// Clears the object counts for rooms 0 to 3, resets the wallpaper and flooring defaults for
	/// five slots, then scans the saved text one character at a time. start and length mark the
	/// field being read, and each comma closes it; comma says which of the seven fields it was.
	/// After the seventh field the object is built into slot totalRoomObjects[0] of room 0. A field
	/// that fails TryParse becomes 0. Characters after the last complete group of seven fields are
	/// ignored.
	/// </summary>
	private void restoreRoomObjects(string roomName)
	{
		int k, i = 0, objectId = 0;
		int comma = 0;
		int start = 0;
		int length = 0;
		int value = 0;
		float fValue = 0;
		
		int objectOffset = 0;
		int objectIdRestored = 0;
		int objectTypeRestored = 0;
		float x = 0; float y = 0; float z = 0;
		int rotationRestored = 0;
		int colorRestored = 0;

		// The key is the same room name that saveRoomObjects wrote to.
		roomObjectsSave = PreviewLabs.PlayerPrefs.GetString(roomName);
		
		totalRoomObjects[0] = 0; totalRoomObjects[1] = 0; totalRoomObjects[2] = 0; totalRoomObjects[3] = 0;
		
		// These defaults are applied on every call, even when a save exists; nothing in the saved
		// text sets them.
		for (i = 0; i < 5; i++)
		{
			roomWallPaper[i] = 21;
			roomFlooring[i] = 10;
			roomWallPaperColor[i] = 0;
			roomFlooringColor[i] = 0;
		}
		
		// With no saved text, every count stays 0 and the method returns before any object is
		// created or deactivated.
		if (roomObjectsSave == null)
		{
			roomObjects[0, 0] = null;
			return;
		}
	
		Debug.Log("VT: restored RoomObjects = " + roomName + "  " + roomObjectsSave);

		k = 0;
		
		// each object is saved as: id, type, color, x, y, z, rotation
		
		Debug.Log("VT: Restoring = " + k + " " + roomObjectsSave.Length);
		
		// length counts the characters read since start; the increment at the bottom of the loop
		// runs for every character.
		for (i = 0; i < roomObjectsSave.Length; i++)
		{
			if (roomObjectsSave.Substring(i,1) == ",")         //if char in question is (,) comma
			{
				// Field 0 is the category that picks the branch below (3, 16, 8, 1, 2 or 12). Any
				// other category is parsed and then dropped without advancing the slot count.
				if (comma == 0)
				{
					int.TryParse(roomObjectsSave.Substring(start, length), out value);
					objectId = value;
					objectOffset = start;
				}
				
				// Field 1 is the type within the category. It is passed to the factory and texture
				// calls and stored in roomObjectsType.
				if (comma == 1)
				{
					int.TryParse(roomObjectsSave.Substring(start, length), out value);
					objectIdRestored = value; 
					objectOffset = start;
				}
				
				if (comma == 2)
				{
					int.TryParse(roomObjectsSave.Substring(start, length), out value);
					colorRestored = value; 
					objectOffset = start;
				}
				
				// Fields 3 to 5 are the world position. Field 6 is the yaw, which only categories
				// 3 and 12 use.
				if (comma == 3)
				{
					float.TryParse(roomObjectsSave.Substring(start, length), out fValue);
					x = fValue;
				}
				
				if (comma == 4)
				{
					float.TryParse(roomObjectsSave.Substring(start, length), out fValue);
					y = fValue;
				}
				
				if (comma == 5)
				{
					float.TryParse(roomObjectsSave.Substring(start, length), out fValue);
					z = fValue;
				}
				
				if (comma == 6)
				{
					int.TryParse(roomObjectsSave.Substring(start, length), out value);
					rotationRestored = value;
				}
				
				// length is set to -1 because the length++ at the end of this iteration brings it
				// to 0 for the character after the comma. Example: for "3,21," the comma at index
				// 1 sets start 2, the characters at indexes 2 and 3 raise length to 2, and the
				// comma at index 4 reads Substring(2, 2) = "21".
				length = -1;
				start = (i + 1);
				comma += 1;
				
				// Seven fields complete one object; comma is reset to 0 at the end of this block.
				if (comma == 7)
				{
					Debug.Log("VT: Restore Room id = " + objectId);
					Debug.Log("VT: Restore Room type = " + objectIdRestored);
					
					// The color goes into the next free slot before the category is checked, so
					// the factory calls below can read it back from the array.
					roomObjectsColor[k, totalRoomObjects[k]] = colorRestored;

					// Category 3 objects come from townFeatureUI.getNewFurnitureObject with the
					// saved type and color, then get the saved position and yaw.
					if (objectId == 3)
					{
						roomObjectsId[k, totalRoomObjects[k]] = objectId;
						roomObjectsType[k, totalRoomObjects[k]] = objectIdRestored;

						roomObjects[k, totalRoomObjects[k]] = townFeatureUI.getNewFurnitureObject(objectIdRestored, roomObjectsColor[k, totalRoomObjects[k]]);
						
						Vector3 tempPos = new Vector3(x, y, z);
						roomObjects[k, totalRoomObjects[k]].transform.position = tempPos;
						
						// The current rotation is overwritten through its Euler angles, so the
						// result has the saved yaw with x and z set to 0.
						Quaternion tempRot = roomObjects[k, totalRoomObjects[k]].transform.rotation;
						Vector3 tempRotEuler = new Vector3(0, rotationRestored, 0);
						tempRot.eulerAngles = tempRotEuler;
						roomObjects[k, totalRoomObjects[k]].transform.rotation = tempRot;
						
						// Handle cabinet positioning
						if (objectIdRestored == 144 || objectIdRestored == 150)
						{
							// Corrections for types 144 and 150 (cabinets, per the comment) run
							// only in the room named "PlayerRoom". Each rule checks a corner
							// region for one interiorRoomLayout value (2 or 3) and one yaw, then
							// snaps x or z to a fixed value. The rules are separate ifs, so
							// several can apply, and later rules test the already moved tempPos.
							if (roomName == "PlayerRoom")
							{						
								// The window-corner rules apply only when layout slots 1 to 3 are
								// all 0; slot 0 then chooses the thresholds. Example: layout
								// [2,0,0,0] and a cabinet at z 209 with yaw 270 and x 180 passes z
								// < 211 and x > 177, so x becomes 175.8.
								if (townFeatureUI.interiorRoomLayout[1] == 0 && townFeatureUI.interiorRoomLayout[2] == 0 && townFeatureUI.interiorRoomLayout[3] == 0)
								{
									if (townFeatureUI.interiorRoomLayout[0] == 2)
									{
										if (tempPos.z < 211f) // in the window corner
										{
												if (rotationRestored == 270 && tempPos.x > 177f)
												{
													tempPos.x = 175.8f;
												}
												if (rotationRestored == 0 && tempPos.z < 211f)
												{
													tempPos.z = 213.75f;
												}
												if (rotationRestored == 90 && tempPos.x < 188f)
												{
													tempPos.x = 189.1f;
												}
										}
									}
									if (townFeatureUI.interiorRoomLayout[0] == 3)
									{
										if (tempPos.z < 218f) // in the window corner
										{
											if (rotationRestored == 270 && tempPos.x > 173f)
											{
												tempPos.x = 172.5f;
											}
											if (rotationRestored == 0 && tempPos.z < 215f)
											{
												tempPos.z = 220.6f;
											}
											if (rotationRestored == 90 && tempPos.x < 191f)
											{
												tempPos.x = 192.5f;
											}
										}
									}
								}
								// Each of slots 1 to 3 checks its own corner whatever the other
								// slots hold. Values 2 and 3 use different thresholds and
								// different target positions.
								if (townFeatureUI.interiorRoomLayout[1] == 2)
								{
									if (tempPos.x > 195f) // in the bunk bed corner
									{
										if (rotationRestored == 0 && tempPos.z < 217)
										{
											tempPos.z = 217.7f;
										}
										if (rotationRestored == 90 && tempPos.x < 205f)
										{
											tempPos.x = 207f;
										}
									}
								}
								if (townFeatureUI.interiorRoomLayout[1] == 3)
								{
									if (tempPos.x > 194f) // bunk bed corner
									{
										if (rotationRestored == 0 && tempPos.z < 219f)
										{
											tempPos.z = 221.2f;
										}
										if (rotationRestored == 90 && tempPos.x < 210f)
										{
											tempPos.x = 213.7f;
										}
									}
								}
		
								if (townFeatureUI.interiorRoomLayout[2] == 2)
								{
									if (tempPos.x < 171.5f) // bunk bed corner
									{
										if (rotationRestored == 0 && tempPos.z < 217f)
										{
											tempPos.z = 217.7f;
										}
										if (rotationRestored == 270 && tempPos.x > 160f)
										{
											tempPos.x = 158f;
										}
									}
								}
								if (townFeatureUI.interiorRoomLayout[2] == 3)
								{
									if (tempPos.x < 171.5f) // bunk bed corner
									{
										if (rotationRestored == 0 && tempPos.z < 219f)
										{
											tempPos.z = 221.2f;
										}
										if (rotationRestored == 270 && tempPos.x > 155f)
										{
											tempPos.x = 151.2f;
										}
									}
								}
								if (townFeatureUI.interiorRoomLayout[3] == 2)
								{
									if (tempPos.z > 222f) // bunk bed corner
									{
										if (rotationRestored == 0 && tempPos.z < 234f)
										{
											tempPos.z = 235.9f;
										}
										if (rotationRestored == 270 && tempPos.x > 176.5f)
										{
											tempPos.x = 175.8f;
										}
										if (rotationRestored == 90 && tempPos.x < 188f)
										{
											tempPos.x = 189f;
										}
									}	
								}
								if (townFeatureUI.interiorRoomLayout[3] == 3)
								{
									if (tempPos.z > 222f) // bunk bed corner
									{
										if (rotationRestored == 0 && tempPos.z < 240f)
										{
											tempPos.z = 242.5f;
										}
										if (rotationRestored == 270 && tempPos.x > 174.5f)
										{
											tempPos.x = 172.4f;
										}
										if (rotationRestored == 90 && tempPos.x < 190f)
										{
											tempPos.x = 192.5f;
										}
									}
								}
								// The corrected position is written back only inside the
								// PlayerRoom branch; in other rooms the saved position stays
								// unchanged.
								roomObjects[k, totalRoomObjects[k]].transform.position = tempPos;
							}
						}

						// Handle beds positioning
						
						if (objectIdRestored == 21 && roomName == "PlayerRoom") // bed
						{
							// Beds (type 21) in PlayerRoom use the same regions, thresholds and
							// targets as the cabinets, but each yaw test is 90 degrees further on:
							// the cabinet rule for 270 is the bed rule for 0, 0 becomes 90, and 90
							// becomes 180.
							if (townFeatureUI.interiorRoomLayout[1] == 0 && townFeatureUI.interiorRoomLayout[2] == 0 && townFeatureUI.interiorRoomLayout[3] == 0)
							{
								if (townFeatureUI.interiorRoomLayout[0] == 2)
								{
									if (tempPos.z < 211f) // in the window corner
									{
										if (rotationRestored == 0 && tempPos.x > 177f)
										{
											tempPos.x = 175.8f;
										}
										if (rotationRestored == 90 && tempPos.z < 211f)
										{
											tempPos.z = 213.75f;
										}
										if (rotationRestored == 180 && tempPos.x < 188f)
										{
											tempPos.x = 189.1f;
										}
									}
								}
								if (townFeatureUI.interiorRoomLayout[0] == 3)
								{
									if (tempPos.z < 218f) // in the window corner
									{
										if (rotationRestored == 0 && tempPos.x > 173f)
										{
											tempPos.x = 172.5f;
										}
										if (rotationRestored == 90 && tempPos.z < 215f)
										{
											tempPos.z = 220.6f;
										}
										if (rotationRestored == 180 && tempPos.x < 191f)
										{
											tempPos.x = 192.5f;
										}
									}
								}
							}
							if (townFeatureUI.interiorRoomLayout[1] == 2)
							{
								if (tempPos.x > 195f) // in the bunk bed corner
								{
									if (rotationRestored == 90 && tempPos.z < 217f)
									{
										tempPos.z = 217.7f;
									}
									if (rotationRestored == 180 && tempPos.x < 205f)
									{
										tempPos.x = 207f;
									}
								}
							}
							if (townFeatureUI.interiorRoomLayout[1] == 3)
							{
								if (tempPos.x > 194f) // bunk bed corner
								{
									if (rotationRestored == 90 && tempPos.z < 219f)
									{
										tempPos.z = 221.2f;
									}
									if (rotationRestored == 180 && tempPos.x < 210f)
									{
										tempPos.x = 213.7f;
									}
								}
							}

							if (townFeatureUI.interiorRoomLayout[2] == 2)
							{
								if (tempPos.x < 171.5f) // bunk bed corner
								{
									if (rotationRestored == 90 && tempPos.z < 217f)
									{
										tempPos.z = 217.7f;
									}
									if (rotationRestored == 0 && tempPos.x > 160f)
									{
										tempPos.x = 158f;
									}
								}
							}
							if (townFeatureUI.interiorRoomLayout[2] == 3)
							{
								if (tempPos.x < 171.5f) // bunk bed corner
								{
									if (rotationRestored == 90 && tempPos.z < 219f)
									{
										tempPos.z = 221.2f;
									}
									if (rotationRestored == 0 && tempPos.x > 155f)
									{
										tempPos.x = 151.2f;
									}
								}
							}
							if (townFeatureUI.interiorRoomLayout[3] == 2)
							{
								if (tempPos.z > 222f) // bunk bed corner
								{
									if (rotationRestored == 90 && tempPos.z < 234f)
									{
										tempPos.z = 235.9f;
									}
									if (rotationRestored == 0 && tempPos.x > 176.5f)
									{
										tempPos.x = 175.8f;
									}
									if (rotationRestored == 180 && tempPos.x < 188f)
									{
										tempPos.x = 189f;
									}
								}	
							}
							if (townFeatureUI.interiorRoomLayout[3] == 3)
							{
								if (tempPos.z > 222f) // bunk bed corner
								{
									if (rotationRestored == 90 && tempPos.z < 240f)
									{
										tempPos.z = 242.5f;
									}
									if (rotationRestored == 0 && tempPos.x > 174.5f)
									{
										tempPos.x = 172.4f;
									}
									if (rotationRestored == 180 && tempPos.x < 190f)
									{
										tempPos.x = 192.5f;
									}
								}
							}
							
							// Beds outside PlayerRoom skip this write and keep the saved position.
							roomObjects[k, totalRoomObjects[k]].transform.position = tempPos;
						}
						// Every category-3 object takes a slot, whether or not it was moved.
						totalRoomObjects[k] += 1;
					}
					
					// Category 16 objects come from getNewMiscObject. Their saved yaw is ignored:
					// they get a fixed yaw of 180, or 0 for types 31 and up.
					if (objectId == 16) // misc objects
					{
						roomObjectsId[k, totalRoomObjects[k]] = objectId;
						roomObjectsType[k, totalRoomObjects[k]] = objectIdRestored;
						
						roomObjects[k, totalRoomObjects[k]] = townFeatureUI.getNewMiscObject(objectIdRestored, roomObjectsColor[k, totalRoomObjects[k]]);
						
						Vector3 tempPos = new Vector3(x, y, z);
						roomObjects[k, totalRoomObjects[k]].transform.position = tempPos;
						
						Quaternion tempRot = roomObjects[k, totalRoomObjects[k]].transform.rotation;
						Vector3 tempRotEuler = new Vector3(0, 180, 0);
						
						if (objectIdRestored >= 31) // ground or grass tiles
							tempRotEuler.y = 0;
						
						tempRot.eulerAngles = tempRotEuler;
						roomObjects[k, totalRoomObjects[k]].transform.rotation = tempRot;
						
						totalRoomObjects[k] += 1;
					}

					// Categories 8 and 1 both instantiate droppedObjectNoBillboard and texture it
					// with hudcontrol.getToolTexture(category, type). No rotation is applied, so
					// the prefab's own rotation stays.
					if (objectId == 8)
					{
						roomObjectsId[k, totalRoomObjects[k]] = objectId;
						roomObjectsType[k, totalRoomObjects[k]] = objectIdRestored;
						
						roomObjects[k, totalRoomObjects[k]] = Instantiate(droppedObjectNoBillboard);
						roomObjects[k, totalRoomObjects[k]].gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", hudcontrol.getToolTexture(objectId, objectIdRestored));
						// GetComponentsInChildren also returns the object's own renderer, so index
						// 1 is the second MeshRenderer found, the one the comment calls the shadow
						// projector.
						roomObjects[k, totalRoomObjects[k]].gameObject.GetComponentsInChildren<MeshRenderer>() [1].enabled = false; //shadow projector
						
						Vector3 tempPos = new Vector3(x, y, z);
						roomObjects[k, totalRoomObjects[k]].transform.position = tempPos;
						
						totalRoomObjects[k] += 1;
					}
					
					if (objectId == 1)
					{
						roomObjectsId[k, totalRoomObjects[k]] = objectId;
						roomObjectsType[k, totalRoomObjects[k]] = objectIdRestored;
						
						roomObjects[k, totalRoomObjects[k]] = Instantiate(droppedObjectNoBillboard);
						roomObjects[k, totalRoomObjects[k]].gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", hudcontrol.getToolTexture(objectId, objectIdRestored));
						roomObjects[k, totalRoomObjects[k]].gameObject.GetComponentsInChildren<MeshRenderer>() [1].enabled = false; //shadow projector
						
						Vector3 tempPos = new Vector3(x, y, z);
						roomObjects[k, totalRoomObjects[k]].transform.position = tempPos;
						
						totalRoomObjects[k] += 1;
					}
					
					// Category 2 uses droppedPlantObject with the same texture lookup but leaves
					// all of its renderers enabled.
					if (objectId == 2)
					{
						roomObjectsId[k, totalRoomObjects[k]] = objectId;
						roomObjectsType[k, totalRoomObjects[k]] = objectIdRestored;
						
						roomObjects[k, totalRoomObjects[k]] = Instantiate(droppedPlantObject);
						roomObjects[k, totalRoomObjects[k]].gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", hudcontrol.getToolTexture(objectId, objectIdRestored));
						
						Vector3 tempPos = new Vector3(x, y, z);
						roomObjects[k, totalRoomObjects[k]].transform.position = tempPos;
						
						totalRoomObjects[k] += 1;
					}
					
					// Paintings come from getNewPaintingObject with the saved yaw. A painting with
					// y below 3 gets a -30 degree x tilt and skips the corner rules. Higher
					// paintings in PlayerRoom get the cabinet rules shifted by 180 degrees
					// (cabinet 270 becomes painting 90, 0 becomes 180, 90 becomes 270).
					if (objectId == 12) // paintings
					{
						roomObjectsId[k, totalRoomObjects[k]] = objectId;
						roomObjectsType[k, totalRoomObjects[k]] = objectIdRestored;
						
						roomObjects[k, totalRoomObjects[k]] = townFeatureUI.getNewPaintingObject(objectIdRestored, roomObjectsColor[k, totalRoomObjects[k]]);
						Vector3 tempPos = new Vector3(x, y, z);
						roomObjects[k, totalRoomObjects[k]].transform.position = tempPos;
						
						Quaternion tempRot = roomObjects[k, totalRoomObjects[k]].transform.rotation;
						Vector3 tempRotEuler = new Vector3(0, rotationRestored, 0);
						
						if (y < 3)
						{
							tempRotEuler.x = -30; // slight slant for ground paintings
						}
						else
						if (roomName == "PlayerRoom")
						{						
							if (townFeatureUI.interiorRoomLayout[1] == 0 && townFeatureUI.interiorRoomLayout[2] == 0 && townFeatureUI.interiorRoomLayout[3] == 0)
							{
								if (townFeatureUI.interiorRoomLayout[0] == 2)
								{
									if (tempPos.z < 211f) // in the window corner
									{
											if (rotationRestored == 90 && tempPos.x > 177f)
											{
												tempPos.x = 175.8f;
											}
											if (rotationRestored == 180 && tempPos.z < 211f)
											{
												tempPos.z = 213.75f;
											}
											if (rotationRestored == 270 && tempPos.x < 188f)
											{
												tempPos.x = 189.1f;
											}
									}
								}
								if (townFeatureUI.interiorRoomLayout[0] == 3)
								{
									if (tempPos.z < 218f) // in the window corner
									{
										if (rotationRestored == 90 && tempPos.x > 173f)
										{
											tempPos.x = 172.5f;
										}
										if (rotationRestored == 180 && tempPos.z < 215f)
										{
											tempPos.z = 220.6f;
										}
										if (rotationRestored == 270 && tempPos.x < 191f)
										{
											tempPos.x = 192.5f;
										}
									}
								}
							}							
							if (townFeatureUI.interiorRoomLayout[1] == 2)
							{
								if (tempPos.x > 195f) // in the bunk bed corner
								{
									if (rotationRestored == 180 && tempPos.z < 217)
									{
										tempPos.z = 217.7f;
									}
									if (rotationRestored == 270 && tempPos.x < 205f)
									{
										tempPos.x = 207f;
									}
								}
							}
							if (townFeatureUI.interiorRoomLayout[1] == 3)
							{
								if (tempPos.x > 194f) // bunk bed corner
								{
									if (rotationRestored == 180 && tempPos.z < 219f)
									{
										tempPos.z = 221.2f;
									}
									if (rotationRestored == 270 && tempPos.x < 210f)
									{
										tempPos.x = 213.7f;
									}
								}
							}
	
							if (townFeatureUI.interiorRoomLayout[2] == 2)
							{
								if (tempPos.x < 171.5f) // bunk bed corner
								{
									if (rotationRestored == 180 && tempPos.z < 217f)
									{
										tempPos.z = 217.7f;
									}
									if (rotationRestored == 90 && tempPos.x > 160f)
									{
										tempPos.x = 158f;
									}
								}
							}
							if (townFeatureUI.interiorRoomLayout[2] == 3)
							{
								if (tempPos.x < 171.5f) // bunk bed corner
								{
									if (rotationRestored == 180 && tempPos.z < 219f)
									{
										tempPos.z = 221.2f;
									}
									if (rotationRestored == 90 && tempPos.x > 155f)
									{
										tempPos.x = 151.2f;
									}
								}
							}
							if (townFeatureUI.interiorRoomLayout[3] == 2)
							{
								if (tempPos.z > 222f) // bunk bed corner
								{
									if (rotationRestored == 180 && tempPos.z < 234f)
									{
										tempPos.z = 235.9f;
									}
									if (rotationRestored == 90 && tempPos.x > 176.5f)
									{
										tempPos.x = 175.8f;
									}
									if (rotationRestored == 270 && tempPos.x < 188f)
									{
										tempPos.x = 189f;
									}
								}	
							}
							if (townFeatureUI.interiorRoomLayout[3] == 3)
							{
								if (tempPos.z > 222f) // bunk bed corner
								{
									if (rotationRestored == 180 && tempPos.z < 240f)
									{
										tempPos.z = 242.5f;
									}
									if (rotationRestored == 90 && tempPos.x > 174.5f)
									{
										tempPos.x = 172.4f;
									}
									if (rotationRestored == 270 && tempPos.x < 190f)
									{
										tempPos.x = 192.5f;
									}
								}
							}
							// The tilt or yaw is applied after this in both branches; only the
							// position write depends on the room.
							roomObjects[k, totalRoomObjects[k]].transform.position = tempPos;
						}
						
						tempRot.eulerAngles = tempRotEuler;
						roomObjects[k, totalRoomObjects[k]].transform.rotation = tempRot;

						totalRoomObjects[k] += 1;
					}

					// Resetting here starts the next object at field 0; start already points past
					// the comma.
					comma = 0;
				}
			}
			length++;
		}
		
		// Deactivate room objects to save memory space
		for (i = 0; i < totalRoomObjects[k]; i++)
		{
			// Every restored object in room 0 is left inactive, so it stays hidden until something
			// activates it.
			if (roomObjects[k ,i] == null)
				continue;
			
			roomObjects[k, i].SetActive(false);
		}
		Debug.Log("VT: Room Objects restored!!");
	}
	
	/// <summary>
	/// Stores each of the four layout values as a character whose code is the value plus 1,
	/// followed by two '\0' characters. The unused array entries are also '\0', so the string is
	/// always 8 characters long. Example: layout [2,0,0,0] becomes the codes 3,1,1,1,0,0,0,0.
	/// </summary>
	public void saveRoomLayout()
	{
		int i;
		string spaceLayout;
		
		char[] tempLayout = new char[8];
		
		for (i = 0; i < 4; i++)
		{
			tempLayout[i] = (char)(townFeatureUI.interiorRoomLayout[i] + 1);
		}
		
		// The loop ends with i equal to 4, so these writes fill entries 4 and 5.
		tempLayout[i] = (char)(0);
		tempLayout[i + 1] = (char)(0); // end string
		
		spaceLayout = new string(tempLayout);
		
		PreviewLabs.PlayerPrefs.SetString("RoomLayout1", spaceLayout);
	}
	
	/// <summary>
	/// Reverses saveRoomLayout by taking 1 from the code of each of the first four characters. With
	/// no stored string it sets the layout to (1,0,0,0) and saves it at once, so later reads find a
	/// value.
	/// </summary>
	public void restoreRoomLayout()
	{
		char[] restoredSpaceLayout = new char[8];
		Debug.Log("VT: Restore room layout");
		string spaceLayout = PreviewLabs.PlayerPrefs.GetString("RoomLayout1");
		if (spaceLayout != null)
		{
			restoredSpaceLayout = spaceLayout.ToCharArray();
			townFeatureUI.setInteriorRoomLayout(restoredSpaceLayout[0] - 1, restoredSpaceLayout[1] - 1, restoredSpaceLayout[2] - 1, restoredSpaceLayout[3] - 1);
		}
		else
		{
			townFeatureUI.setInteriorRoomLayout(1, 0, 0, 0);
			saveRoomLayout();
		}
	}

	/// <summary>
	/// Daylight is on for hours above 7 and below 17; lamps are on above 17 or below 8. At exactly
	/// 17 both flags are 0. The objects in the scene are changed only when a flag differs from its
	/// stored previous value.
	/// </summary>
	private void setInteriorLighting()
	{
		if (hudcontrol.timeofdayhours > 7 && hudcontrol.timeofdayhours < 17)
		{
			interiorDaylightOn = 1;
		}
		else
		{
			interiorDaylightOn = 0;
		}
		
		if (hudcontrol.timeofdayhours > 17 || hudcontrol.timeofdayhours < 8)
		{
			interiorLightsOn = 1;
		}
		else
		{
			interiorLightsOn = 0;
		}

		int i, j, k;
		// Window panes are tinted gray by outsideLight and darkened by half while lamps are on;
		// for example outsideLight 0.8 gives 0.4. Only active panes are changed.
		float globalLight = (outsideLight) * 1.0f;
		if (interiorLightsOn > 0)
			globalLight = (outsideLight) * 0.5f;

		for (i = 0; i < windowPanes.Length; i++)
		{
			if (windowPanes[i].activeSelf == true)
			{
                MeshRenderer[] paneMesh = windowPanes[i].GetComponentsInChildren<MeshRenderer>();
				for (k = 0; k < paneMesh.Length; k++)
				{
					for (j = 0; j < paneMesh[k].materials.Length; j++)
					{
						paneMesh[k].materials[j].color = new Color(globalLight, globalLight, globalLight, 1f);
					}
				}
			}
		}

		// pinteriorDaylightOn holds the last state applied, so the daylight objects are switched
		// once per change and not on every call.
		if (interiorDaylightOn != pinteriorDaylightOn)
		{
			for (i = 0; i < interiorDayLights.Length; i++)
			{
				if (interiorDaylightOn == 1)
				{
					interiorDayLights[i].SetActive(true);
				}
				else
				{
					interiorDayLights[i].SetActive(false);
				}
			}
			pinteriorDaylightOn = interiorDaylightOn;
			Debug.Log("VT: Set interior daylight");
		}
		
		// Lamps on turns on the lamp objects and turns off interiorLight1 and 2; lamps off does
		// the reverse. Those two lights are set inside the loop, so if interiorLampLights is empty
		// they are never changed.
		if (interiorLightsOn != pinteriorLightsOn)
		{
			for (i = 0; i < interiorLampLights.Length; i++)
			{
				if (interiorLightsOn == 1)
				{
					interiorLampLights[i].SetActive(true);
					interiorLight1.SetActive(false);
					interiorLight2.SetActive(false);
				}
				else
				{
					interiorLampLights[i].SetActive(false);
					interiorLight1.SetActive(true);
					interiorLight2.SetActive(true);
				}
			}
			pinteriorLightsOn = interiorLightsOn;
			Debug.Log("VT: Set interior Lamp Light");
		}
	}

	/// <summary>
	/// Only clears holeSave; nothing is written to storage.
	/// </summary>
	private void saveHoles()
	{
		holeSave = string.Empty;
	}
	
	private void restoreHoles()
	{
	}

	/// <summary>
	/// Rounds the player's x and z (truncated toward zero) to even numbers by moving odd values
	/// away from zero, then halves them to get a 2-unit grid cell. It tries each gridFind pair in
	/// order at the point (cell × 2, 0.5, cell × 2). A point is taken if no dropped object is in
	/// that cell and it passes the inside or outside tests and the walkability test. The first free
	/// cell is written to droppedObjectX/Z[obj] and the method returns true; if every pair fails it
	/// returns false.
	/// </summary>
	private bool findNearestEmptyGridPos(int obj)
	{
		int i;
		int counter;
		int tempGridX = (int)player.transform.position.x;
		int tempGridZ = (int)player.transform.position.z;
		
		// The bitwise test also catches negative odd numbers: -5 & 1 is 1, so -5 becomes -6 and
		// then -3 after halving. For a positive value, 13 becomes 14 and then 7.
		if ((tempGridX & 0x001) == 1)
		{
			if (tempGridX < 0)
				tempGridX--;
			else
				tempGridX++;
		}
		if ((tempGridZ & 0x001) == 1)
		{
			if (tempGridZ < 0)
				tempGridZ--;
			else
				tempGridZ++;
		}
		
		tempGridX /= 2;
		tempGridZ /= 2;
		
		for (i = 0; i < gridFind.Length; i += 2)
		{
			bool found = false;
			for (counter = 0; counter < totalDroppedObjects; counter++)
			{
				if ((droppedObjectX[counter] == tempGridX + gridFind[i]) && (droppedObjectZ[counter] == tempGridZ + gridFind[i + 1]))
				{
					found = true;
				}
			}
			
			Vector3 point = new Vector3((tempGridX + gridFind[i]) * 2, 0.5f, (tempGridZ + gridFind[i + 1]) * 2);
			
			// Indoors, a point is rejected if it overlaps a collider of a room-0 object, lies
			// below z 1, lies inside any collision object, or lies outside the x-z extent of every
			// collider whose tag contains "Floor".
			if (isInside) // check if point is on a collision object
			{
				Vector3 tempSize = new Vector3(1f, 1f, 1f);
				Bounds tempBounds = new Bounds(point, tempSize);
				
				for (counter = 0; counter < totalRoomObjects[0]; counter++)
				{
					if (roomObjects[0, counter] == null)
						continue;
					
					if (roomObjects[0, counter].GetComponent<Collider>() == null)
						continue;

					if(roomObjects[0,counter].GetComponent<Collider>().bounds.Intersects(tempBounds))
					{
						found = true;
					}
				}
				
				if (point.z < 1f)
				{
					found = true;
				}

				// insideFlag compares only x and z with the floor bounds; height is ignored.
				bool insideFlag = false;
				for (counter = 0; counter < collisionObjects.Length; counter++)
				{
					if (collisionObjects[counter] != null)
					{
						if (collisionObjects[counter].bounds.Contains(point))
						{
							found = true;
							break;
						}
						else if (collisionObjects[counter].gameObject.tag.Contains("Floor"))
						{
							Bounds tempGround = collisionObjects[counter].bounds;
							if (point.x >= tempGround.center.x - (tempGround.size.x / 2f))
							{
								if (point.x <= tempGround.center.x + (tempGround.size.x / 2f))
								{
									if (point.z >= tempGround.center.z - (tempGround.size.z / 2f))
									{
										if (point.z <= tempGround.center.z + (tempGround.size.z / 2f))
										{
											insideFlag = true;
										}
									}
								}
							}
						}
					}
				}
				
				if (! insideFlag)
				{
					found = true;
				}

				if (!pfc.getWalkable(point))
				{
					found = true;
				}
			}
			else // check if point is on a collision object
			{
				for (counter = 0; counter < collisionObjects.Length; counter++)
				{
					if (collisionObjects[counter] != null)
					{
						if (collisionObjects[counter].bounds.Contains(point))
						{
							found = true;
							break;
						}
					}
				}
			}

			if (!pfc.getWalkable(point))
			{
				found = true;
			}
			
			if (! found)
			{
				break;
			}
		}
		
		// i reaches gridFind.Length only when every pair was rejected.
		if (i >= gridFind.Length)
		{
			i = 0;
			return false;
		}
		
		droppedObjectX[obj] = tempGridX + gridFind[i];
		droppedObjectZ[obj] = tempGridZ + gridFind[i + 1];

		return true;
	}
	
	/// <summary>
	/// Uses the same rounding and grid as findNearestEmptyGridPos but checks only walkability. It
	/// returns the world point of the first walkable offset, or Vector3.zero when none is found.
	/// </summary>
	public Vector3 findNearestEmptySpace()
	{
		int i;
		int tempGridX = (int)player.transform.position.x;
		int tempGridZ = (int)player.transform.position.z;
		
		if ((tempGridX & 0x001) == 1)
		{
			if (tempGridX < 0)
				tempGridX--;
			else
				tempGridX++;
		}
		if ((tempGridZ & 0x001) == 1)
		{
			if (tempGridZ < 0)
				tempGridZ--;
			else
				tempGridZ++;
		}
		
		tempGridX /= 2;
		tempGridZ /= 2;
		
		for (i = 0; i < gridFind.Length; i += 2)
		{
			bool found = false;
			Vector3 point = new Vector3((tempGridX + gridFind[i]) * 2, 0.5f, (tempGridZ + gridFind[i + 1]) * 2);

			if (!pfc.getWalkable(point))
			{
				found = true;
			}
			
			if (! found)
			{
				break;
			}
		}
		
		if (i >= gridFind.Length)
		{
			i = 0;
			return Vector3.zero;
		}

		Vector3 point2 = new Vector3((tempGridX + gridFind[i]) * 2, 0.5f, (tempGridZ + gridFind[i + 1]) * 2);
		
		return point2;
	}
	
	/// <summary>
	/// Rounds the player position to even x and z but does not halve it, so offsets are in world
	/// units. It searches with each gridFind pair scaled by 1 to 31 in turn and takes the first
	/// point that passes. Example: player at (10.4, y, 7.9) gives (10, 8); the pair (1, 0) at scale
	/// 2 gives (12, 0.12, 8).
	/// </summary>
	public Vector3 findNearestEmptySpaceForPlayer()
	{
		Debug.Log("VT: Find nearest empty space for player");
		int i = 0;
		int counter;
		int objectIndex;
		int emergencyCounter = 0;
		int tempGridX = (int)player.transform.position.x;
		int tempGridZ = (int)player.transform.position.z;
		
		if ((tempGridX & 0x001) == 1)
		{
			if (tempGridX < 0)
				tempGridX--;
			else
				tempGridX++;
		}
		if ((tempGridZ & 0x001) == 1)
		{
			if (tempGridZ < 0)
				tempGridZ--;
			else
				tempGridZ++;
		}
		bool found0 = false;
		for (counter = 1; counter < 32; counter++)
		{
			for (i = 0; i < gridFind.Length; i += 2)
			{
				found0 = false;
				Vector3 point = new Vector3((tempGridX + gridFind[i] * counter) * 1, 0.12f, (tempGridZ + gridFind[i + 1] * counter) * 1);
				
				if (isInside) // check if point is on a collision object
				{
					Vector3 tempSize = new Vector3(1f, 1f, 1f);
					Bounds tempBounds = new Bounds(point, tempSize);

					// In the player room (insideRoomID 0), a point is rejected if it is at or past
					// the centers of the left or right wall or at or past the facing wall. The
					// walls are found by tag with getPlayerRoomNumber() + 1, and the lookup runs
					// again for every candidate point.
					if ((int) insideRoomID == 0) // Player is in the Player Room
					{
						int roomNumberId = getPlayerRoomNumber();
						
						playerRoomLeftLimitX = GameObject.FindGameObjectWithTag("Left Wall" + (roomNumberId + 1)).GetComponent<Collider>().bounds.center.x;
						playerRoomRightLimitX = GameObject.FindGameObjectWithTag("Right Wall" + (roomNumberId + 1)).GetComponent<Collider>().bounds.center.x;
						playerRoomTopLimitZ = GameObject.FindGameObjectWithTag("Facing Wall" + (roomNumberId + 1)).GetComponent<Collider>().bounds.center.z;
						

						if (point.x <= playerRoomLeftLimitX || point.x >= playerRoomRightLimitX || point.z >= playerRoomTopLimitZ)
						{
							found0 = true;
						}

						if (!pfc.getWalkable(point))
						{
							found0 = true;
						}
					}
					else if (!pfc.getWalkable(point))
					{
						found0 = true;
					}

					if (point.z < 1f)
					{
						found0 = true;
					}
				}
				else // check if point is on a collision object
				{
					for (objectIndex = 0; objectIndex < collisionObjects.Length; objectIndex++)
					{
						if (collisionObjects[objectIndex] != null)
						{
							if (collisionObjects[objectIndex].bounds.Contains(point))
							{
								// Outdoors, colliders on layer 16 do not block a point; any other
								// collider containing the point rejects it.
								if (collisionObjects[objectIndex].gameObject.layer != 16)
								{
									found0 = true;
									Debug.Log("VT: gid = " + collisionObjects[objectIndex].gameObject.name);
									break;
								}
							}
						}
					}
					
					if (!pfc.getWalkable(point))
					{
						found0 = true;
					}
				}

				// On success, emergencyCounter keeps the scale and setting counter to 32 ends the
				// outer loop after this break, so i still points at the successful pair.
				if (! found0)
				{			
					emergencyCounter = counter;
					counter = 32;
					break;
				}
			}
		}

		// found0 is false only after a success, so true here means every scale and pair failed,
		// and the fixed position (0, 0.12, -80) is returned.
		if (found0)
		{
			i = 0;
			return new Vector3(0f, 0.12f, -80f); // hidden on the bottom far right of the scene
		}
		Debug.Log("VT: RESET PLAYER POS " + emergencyCounter);
		Vector3 point2 = new Vector3((tempGridX + gridFind[i] * emergencyCounter) * 1, 0.12f, (tempGridZ + gridFind[i + 1] * emergencyCounter) * 1);

		return point2;
	}
	
	
	/// <summary>
	/// Runs the same scaled search as findNearestEmptySpaceForPlayer around target, with no
	/// rounding by halves. It checks walkability, and rejects points below z 1 only when testInside
	/// and isInside are both true. If nothing passes it returns (0, 0.12, -80).
	/// </summary>
	public Vector3 findNearestEmptySpaceForTarget(Vector3 target, bool testInside)
	{
		int i = 0;
		int emergencyCounter = 0;
		int tempGridX = (int)target.x;
		int tempGridZ = (int)target.z;
		
		if ((tempGridX & 0x001) == 1)
		{
			if (tempGridX < 0)
				tempGridX--;
			else
				tempGridX++;
		}
		if ((tempGridZ & 0x001) == 1)
		{
			if (tempGridZ < 0)
				tempGridZ--;
			else
				tempGridZ++;
		}
		bool found0 = false;
		for (int counter = 1; counter < 32; counter++)
		{
			for (i = 0; i < gridFind.Length; i += 2)
			{
				found0 = false;
				Vector3 point = new Vector3(tempGridX + gridFind[i] * counter, 0.12f, tempGridZ + gridFind[i + 1] * counter);
				
				if (testInside && isInside) // check if point is on a collision object
				{	
					if (!pfc.getWalkable(point))
					{
						found0 = true;
					}
					if (point.z < 1f)
					{
						found0 = true;
					}
				}
				else // check if point is on a collision object
				{					
					if (!pfc.getWalkable(point))
					{
						found0 = true;
					}
				}
	
				if (! found0)
				{			
					emergencyCounter = counter;
					counter = 32;
					break;
				}
			}
		}
		
		if (found0)
		{
			i = 0;
			return new Vector3(0f, 0.12f, -80f); // hidden on the bottom far right of the scene
		}
		
		if (i >= gridFind.Length)
		{
			i = 0;
			emergencyCounter = 0;
		}
		
		// i and emergencyCounter still hold the pair and scale that passed, so this rebuilds the
		// accepted point.
		Vector3 point2 = new Vector3(tempGridX + gridFind[i] * emergencyCounter, 0.12f, tempGridZ + gridFind[i + 1] * emergencyCounter);
		
		return point2;
	}

}

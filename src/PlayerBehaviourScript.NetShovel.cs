/*
 * Drives the player's net, shovel and plant-target tools once per frame, and tells insect code
 * whether a net swing caught something. doNetLogic keeps the net on the hand and eases two net
 * bones toward the hit point. While a catch is held, it freezes the swing clip until holdNetCaught
 * passes; netCaptureInAir and netCaptureOnGround accept a catch only in set frames of that clip,
 * and they set holdNetCaught. doShovelLogic and doPlantTargetLogic run a targeting mode: the touch
 * is cast onto a plane, snapped to the grid and marked green or red, and a tap on the label walks
 * the player there. Outside targeting, the shovel follows the dig clip's frame to find buried
 * objects and make the hole. OnGUI draws the plant label that doPlantTargetLogic fills in, and
 * breakTool ends the tool in hand.
 */
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public partial class PlayerBehaviourScript : MonoBehaviour
{
	void doNetLogic()
	{
		Vector3 v = player.transform.position;
		
		// Read each frame so both capture methods can get the swing clip's current frame; until
		// this has run they return false.
		swingnetanimation = playerOPC.cg.GetComponent<Animation>()["swingnet"];
		
		// The net is put back on the hand hold point every frame, with netRotation added as an
		// Euler offset to the hold point's rotation.
		playerOPC.cg.butterflyNet.transform.position = playerOPC.cg.npcHoldPoint.transform.position;
		Quaternion q = playerOPC.cg.npcHoldPoint.transform.rotation;		
		Vector3 euler = q.eulerAngles;
		euler += netRotation;
		q.eulerAngles = euler;
		playerOPC.cg.butterflyNet.transform.rotation = q;
		
		v.y = 0.5f;
		
		Vector3 hittingPos = new Vector3();
		hittingPos.y = 0;
		// The offset swings with netdangley, which rises by one per call, with an amplitude of
		// 0.1; only x is used below. For example, netdangley 0 gives cos(45°)*0.1 ≈ 0.071.
		hittingPos.x = 0 + Mathf.Cos((netdangley + 45) * Mathf.Deg2Rad) * 0.1f;
		hittingPos.z = 0 + Mathf.Cos((netdangley) * Mathf.Deg2Rad) * 0.1f;
		
		v = playerOPC.cg.netHitPoint.transform.position;
		v.x += hittingPos.x;
		
		// netStarts drops by one per call; while it is still positive the bone snaps straight to
		// its target, so the net starts in place instead of sweeping in from an old position.
		if (netStarts > 0)
		{
			netBone1Start = v;
		}
		else
		{
			// The blend scales with frame time. At 60 fps, 0.2*0.0167*100 ≈ 0.33 of the gap closes
			// per frame; Slerp clamps this at 1, so a very slow frame snaps the bone.
			netBone1Start = Vector3.Slerp(netBone1Start, v, 0.2f * Time.smoothDeltaTime * 100);
		}
		
		//extend
		v = netBone1Start;
		// The second bone hangs 0.45 below the first.
		v.y -= 0.45f;
		
		if (netStarts > 0)
		{
			netBone2Start = v;
		}
		else
		{
			netBone2Start = Vector3.Slerp(netBone2Start, v, 0.2f * Time.smoothDeltaTime * 100);
		}
		
		// With no swing playing, the lower bone keeps its smoothed, trailing position; during a
		// swing it is pinned directly under the first bone and NPC hits are tested.
		if (playerOPC.cg.GetComponent<Animation>()["swingnet"].enabled == false)
		{
			playerOPC.cg.netBone2.transform.position = netBone2Start;
		}
		else
		{
			v = netBone1Start;
			v.y -= 0.45f;
			playerOPC.cg.netBone2.transform.position = v;
			testHitNPC("net");
		}
		
		netdangley++;
		netStarts--;
		
		//capture
		if (holdNetCaught > 0)
		{
			// holdNetCaught is a Time.time deadline, set one second ahead by a capture. Until then
			// the swing is held at its midpoint at almost zero speed.
			if (holdNetCaught > Time.time)
			{
				playerOPC.cg.GetComponent<Animation>()["swingnet"].normalizedTime = 0.5f;
				playerOPC.cg.GetComponent<Animation>()["swingnet"].speed = 0.01f;
			}
			else
			{
				// Once the deadline passes, it is cleared, the swing resumes at normal speed, 8
				// particles burst at the hit point and the capture flags reset so a later swing
				// can catch again.
				holdNetCaught = 0;
				playerOPC.cg.GetComponent<Animation>()["swingnet"].speed = 1;
				netParticles.transform.position = playerOPC.cg.netHitPoint.transform.position;
				netParticles.gameObject.SetActive(true);
				netParticles.Clear();
				netParticles.Emit(8);
				
				capturedSomething = false;
				netCaughtInAir = false;
			}
		}
		testButterflySwipe();
	}
	
	public bool netCaptureInAir(Vector3 pos, AllInsectControl.InsectType it)
	{
		if (swingnetanimation == null)
		{
			return false;
		}
		
		// Clip time becomes a frame number: 0.5 s at 30 fps is frame 15, inside the 12–16 air
		// window.
		float f = swingnetanimation.time * swingnetanimation.clip.frameRate;
		
		// Reach grows with netLevel: with netCaptureArea 2 and netLevel 1, the target must be
		// within 4 units of the hit point.
		if (Vector3.Distance(playerOPC.cg.netHitPoint.transform.position, pos) < netCaptureArea + (netLevel+1))
		{
			if (f > 12 && f < 16)
			{
				// pf holds the frame seen on the previous call, so a frame lower than pf (the clip
				// has gone backwards) is refused. Every exit below the null check stores f into
				// pf.
				if (f >= pf)
				{
					// A catch is only tried with room for it: types from BIRD_MAGPIE onwards are
					// caught even with a full inventory, earlier types need a free slot.
					if (!capturedSomething && (it >= AllInsectControl.InsectType.BIRD_MAGPIE || !hudcontrol.isInventoryFull(true)))
					{
						// A catch inside the cave lowers the saved CaveInsects count, stopping at
						// zero.
						if (isInside && insideRoomID == ROOMIDS.CAVE)
						{
							int totalInsects = PlayerPrefs.GetInt("CaveInsects");
							if (totalInsects > 0)
							{
								totalInsects --;
							}
							PlayerPrefs.SetInt("CaveInsects", totalInsects);
						}
						
						// Each catch shrinks the capture radius by 0.3 while it is above 1.5: 2.0
						// → 1.7 → 1.4, then it stays at 1.4.
						if (netCaptureArea > 1.5f)
						{
							netCaptureArea -= 0.3f;
						}
						
						pf = f;
						
						// Starts the one-second hold read by doNetLogic and netHoldActive.
						// capturedSomething blocks further catches until doNetLogic clears it
						// after the hold.
						holdNetCaught = Time.time + 1;
						capturedSomething = true;
						
						// Only the air catch sets this flag; doNetLogic clears it when the hold
						// ends.
						netCaughtInAir = true;	
						if (childAdopted)
						{
							adoptedChild.GetComponent<NPCControl>().advanceChildLearning(1);
						}
						
						swrve.sendCustomEvent("VT.ECONOMY.USE_TOOL", "itemId", "Net");
						addToPlayerPrefs("Net_Uses");
						return true;
					}
					
				}
			}
		}
		
		// This frame is recorded even on a miss, so the next call compares against it.
		pf = f;
		
		return false;
	}
	
	public bool netCaptureOnGround(Vector3 pos, AllInsectControl.InsectType it)
	{
		if (swingnetanimation == null)
		{
			return false;
		}
		
		float f = swingnetanimation.time * swingnetanimation.clip.frameRate;
		
		if (Vector3.Distance(playerOPC.cg.netHitPoint.transform.position, pos) < netCaptureArea + netLevel+1)
		{
			// Ground catches use the later 16–22 frame window of the same swing. The air and
			// ground windows meet at 16, but neither includes frame 16 itself.
			if (f > 16 && f < 22)
			{
				if (f >= pf)
				{
					//check its not full of  crap
					if (!capturedSomething && (it >= AllInsectControl.InsectType.BIRD_MAGPIE || !hudcontrol.isInventoryFull(true)))
					{
						Debug.Log ("VT: net capture area = " + netCaptureArea);
						if (netCaptureArea > 1.5f)
						{
							netCaptureArea -= 0.3f;
						}
						
						pf = f;
						
						if (isInside && insideRoomID == ROOMIDS.CAVE)
						{
							int totalInsects = PlayerPrefs.GetInt("CaveInsects");
							if (totalInsects > 0)
							{
								totalInsects --;
							}
							PlayerPrefs.SetInt("CaveInsects", totalInsects);
						}						
						
						holdNetCaught = Time.time + 1;
						capturedSomething = true;
						swrve.sendCustomEvent("VT.ECONOMY.USE_TOOL", "itemId", "Net");
						addToPlayerPrefs("Net_Uses");
						
						if (childAdopted)
						{
							adoptedChild.GetComponent<NPCControl>().advanceChildLearning(1);
						}
						
						return true;
						
					}
					
				}
			}
		}
		
		pf = f;
		
		return false;
		}
	
	/// <summary>
	/// True while a catch hold from either capture method is still running.
	/// </summary>
	public bool netHoldActive()
	{
		if (holdNetCaught > Time.time)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Same deadline test, against the child's own hold time.
	/// </summary>
	public bool childnetHoldActive()
	{
		if (childholdNetCaught > Time.time)
		{
			return true;
		}
		return false;
	}
	
	public bool testClothesRemoval()
	{
		return false;
	}
	
	/// <summary>
	/// Runs once the player reaches a pending dig point. A hole already there starts the fill
	/// sequence at phase 1; otherwise the dig animation starts with the player frozen on the spot.
	/// In both cases digPending is cleared so this happens once.
	/// </summary>
	public void initiateDigOrFill()
	{
		if (testHoleExistsAt(digPoint))
		{
			//the hole is already there
			Debug.Log ("VT: Hole Exists Here!!!");
			// holeExistsNumber is used as the index of the matching hole.
			playerHoleSelected = holes[holeExistsNumber];
			playerFillingHole = true;
			playerHoleFillingPhase = 1;
			playerHoleNumberSelected = holeExistsNumber;
			holeFilled = false;
			holeRemoved = false;
		}
		else
		{
			playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.DIG;
			
			Animation animplayer;
			animplayer = playerOPC.cg.GetComponent<Animation>();
			animplayer["dig"].speed = 1f;
			
			// Movement and turning stop so the dig plays in place; the dig sound starts 0.5 s
			// later.
			playerOPC.forceStop = true;
			playerOPC.speed = 0;
			playerOPC.playershouldrun = false;
			playerOPC.noTurn = true;
			sfx.playSoundFXDelayed(SoundFXController.fx.SFX_SHOVEL_DIG, 0.5f);
			
			disableGreenMarker();
		}
		digPending = false;
	}
	
	/// <summary>
	/// Returns true when shovel input used up this frame (a confirm tap, or the delay at the start
	/// of targeting), otherwise false. shovelInUse is reset on each call and set again while a hole
	/// is being filled or while the dig clip is past frame 0.
	/// </summary>
	bool doShovelLogic()
	{
		shovelInUse = false;
		
		//first check shovel logic is not fighting the hole filling logic
		if (playerFillingHole)
		{
			// While a hole is being filled the dig logic is skipped, but the shovel still counts
			// as busy.
			shovelInUse = true;
			return false;
		}
		
		//user has chosen dig from inventory
		if (targetWithShovel)
		{
			//signifies a tap on 'dig here'

			if (!mouseDown && hudcontrol.testIconTapped(shovelLabel, 2 * touchyadj) &&
				shovelLabel.gameObject.activeSelf == true && targetWithShovelButtonsAvailableTime < Time.time)
			{
				// A confirm is a released touch on the visible label. It is only accepted 0.5 s
				// after the target was last placed, so the tap that placed the target does not
				// also confirm it.
				Debug.Log ("VT: Icon tapped");
				digPoint = mHit;
				
				// Of the first four digGrid offsets around the dig point, the one nearest the
				// player becomes the walk destination; offset 0 wins ties.
				Vector3 Destination = digPoint + digGrid[0];
				
				//test each direction & join with greenmarker
				for (int i=0; i<4; i++)
				{
					if (Vector3.Distance(digPoint + digGrid[i], player.transform.position)
						< Vector3.Distance(Destination, player.transform.position))
					{
						Destination = digPoint + digGrid[i];
					}
				}
				enableGreenMarker(digPoint, 0, true, 1);
				initMarkers(player.transform.position, digPoint);
				makePlayerWalkTo(Destination, true);
				
				// With runWithTools, the walk becomes a run at speed 12.
				if (runWithTools)
				{
					playerOPC.speed = 12;
					playerOPC.playershouldrun = true;
					playerOPC.playerWasRunning = true;
				}
				// digPending marks the dig for when the player arrives; initiateDigOrFill clears
				// it.
				digPending = true;
				targetWithShovel = false;
				
				shovelTarget.SetActive(true);
				return true;
			}
			
			//detect tap and move
			if (mouseDown)
			{
				// touchStart at zero means no touch is being tracked. If the finger moves more
				// than 16 pixels from it, the touch becomes a drag that moves the target instead
				// of placing it.
				if (touchStart == Vector2.zero)
				{
					touchStart = Input.mousePosition;
				}
				
				touchContinue = Input.mousePosition;
				
				if (Vector3.Distance(touchStart, touchContinue) > 16)
				{
					shovelTargetMoveActive = true;
				}
			}
			else
			{
				touchStart = Vector3.zero;
				shovelTargetMoveActive = false;				
			}
			
			//test for valid placements
			playerOPC.setTargetReached();
			// The green walk marker stays hidden while aiming.
			disableGreenMarker();
			
			// For a short time after targeting starts, the frame is used up without updating the
			// target.
			if (targetWithShovelStart > Time.time)
			{
				return true;
			}
			
			// The low 22 bits of the UTC tick count cycle endlessly; the target shows while they
			// are in the lower half, so it blinks.
			if ((System.DateTime.UtcNow.Ticks & 4194303) < 2097151)
			{
				shovelTarget.SetActive(true);
			}
			else
			{
				shovelTarget.SetActive(false);
			}

			
			shovelLabel.gameObject.SetActive(true);
			
			Plane hPlane = new Plane(planeorient, planePoint);
			
			//two-for-one tap/move logic
			if (!shovelTargetMoveActive)
			{
				// Without a drag, the target moves only when the touch is released, and the label
				// then ignores taps for 0.5 s. During a drag the target follows the finger every
				// frame.
				if (Input.GetMouseButtonUp(0))
				{
					shovelTargetPos = Input.mousePosition;
					targetWithShovelButtonsAvailableTime = Time.time + 0.5f;
				}
			}
			else
			{
				shovelTargetPos = Input.mousePosition;
			}

			Ray ray = maincamera.ScreenPointToRay(shovelTargetPos);
			
			float distToMarker;
			
			// If the ray misses the plane, mHit keeps its previous value.
			if (hPlane.Raycast(ray, out distToMarker))
			{
				mHit = ray.GetPoint(distToMarker);
				// Snapped to the grid and set to a fixed height of 0.35.
				mHit = getGridPos(mHit);
				mHit.y = 0.35f;
			}
			
			//two-for-one tap/move logic
			if (shovelTargetMoveActive)
			{
				// While dragging, the camera eases 2% of the way toward the target each frame.
				cameraFocus.x = Mathf.Lerp(cameraFocus.x, mHit.x, 0.02f);
				cameraFocus.z = Mathf.Lerp(cameraFocus.z, mHit.z, 0.02f);
			}
			
			shovelTarget.transform.position = mHit;
			
			Vector3 v1;
			
			v1 = maincamera.WorldToScreenPoint(mHit);
			// The label is a 128x128 scaled box, centred on the target's screen x, with its bottom
			// 150 scaled pixels below the target's screen point.
			shovelLabel.pixelInset = new Rect(v1.x - 64f * touchxadj, v1.y - 150f * touchyadj, 128f * touchxadj, 128f * touchyadj);
			
			ray = new Ray();
			
			ray.direction = new Vector3(0, -1, 0);
			// A downward ray from height 10 finds what is on the target cell.
			ray.origin = new Vector3(mHit.x , 10, mHit.z);
			
			// Starts as green with the dig texture. The checks below may switch to the fill
			// texture, or to red with the label hidden, which also blocks the confirm.
			shovelTarget.GetComponent<MeshRenderer>().material.color = Color.green;
			shovelLabel.texture = shovelTargetTextures[0];
			
			RaycastHit rch;
			if (Physics.Raycast(ray, out rch))
			{
				// An existing hole stays green but shows the fill texture.
				if (testHoleExistsAt(mHit))
				{
					shovelLabel.texture = shovelTargetTextures[1];
				}
				else
				if (!pfc.getWalkable(mHit) || farmingControl.vegExistsAt(mHit) || testAnyPlantAt(mHit) || mHit.x >= 248)
				{
					// Cells that are not walkable, that hold a vegetable or plant, or that lie at
					// x 248 or beyond are refused.
					shovelTarget.GetComponent<MeshRenderer>().material.color = Color.red;
					shovelLabel.gameObject.SetActive(false);
					
					if (!pfc.getWalkable(mHit))
					{
						Debug.Log ("not walkabale");
					}
					Debug.Log ("VT: Shovel target is non-walkable at " + mHit);
				}
				else
				{
					// A hit on any layer other than 15 or 9 also refuses the cell.
					if (rch.collider.gameObject.layer != 15 &&
					    rch.collider.gameObject.layer != 9)
					{
						Debug.Log ("Hit = " + rch.collider.gameObject.name);
						shovelTarget.GetComponent<MeshRenderer>().material.color = Color.red;
						shovelLabel.gameObject.SetActive(false);
					}
					else
					{
						// The northern lands can only be dug once the bridge is fixed.
						if (testTapOnNorthernLands(mHit))
						{
							if (!bridgeIsFixed)
							{
								shovelTarget.GetComponent<MeshRenderer>().material.color = Color.red;
								shovelLabel.gameObject.SetActive(false);
							}
						}
					}
				}
			}
			
			// The player turns to face the target while aiming.
			playerOPC.RotateTowards2(mHit - player.transform.position, 8f);
			
			return false;
		}
		
		// Outside targeting mode, the marker and label are hidden and the dig clip drives
		// everything below.
		shovelTarget.SetActive(false);
		shovelLabel.gameObject.SetActive(false);
		
		// The blend factor is 0.5 at 60 fps, so the shovel closes half the gap to its pose each
		// frame.
		float delta = 0.5f * Time.smoothDeltaTime * 60;
		
		//double tap?
		if (checkDoubleTap > 0)
		{
			playerOPC.RotateTowards2(shovelDir, 8f);
		}
		
		//normal shovel logic
		Animation ani;
		ani = playerOPC.cg.GetComponent<Animation>();
		
		// Current dig clip frame. Zero means the clip is at its start, which selects the carrying
		// pose.
		float time = ani["dig"].time * ani["dig"].clip.frameRate;
		if (time != 0)
		{
			shovelInUse = true;
		}
		if (time == 0)
		{	
			playerOPC.cg.shovel.transform.localPosition = Vector3.Lerp(playerOPC.cg.shovel.transform.localPosition, holdShovelNormal, delta);
		}
		else
		{
			playerOPC.cg.shovel.transform.localPosition = Vector3.Lerp(playerOPC.cg.shovel.transform.localPosition, holdShovelDigging, delta);
		}

		// Frames below 8 arm holeSet. Only the arming that starts a dig resets dugHiddenObject, so
		// each dig searches afresh.
		if (time < 8)
		{
			if (!holeSet)
			{
				dugHiddenObject = -1;
			}
			holeSet = true;
		}
		// From frame 17 on, while armed, this runs every frame: NPC and quest hits are tested,
		// then a hidden dropped object on the same whole-unit cell is searched for.
		if (time >= 17 && holeSet)
		{
			//aggravate NPCs and trigger quest
			testHitNPC("shovel");
			qc.testHits(digPoint);

			shovelGridPos = mHit;
			
			// Truncated to whole units and compared exactly with the object's position, so only
			// objects lying on whole coordinates match.
			int ix = (int)(mHit.x);
			int iz = (int)(mHit.z);
			
			//add check for hidden object placed
			for (int t=0; t<totalDroppedObjects; t++)
			{
				if (droppedObjectHidden[t] == true)
				{
					if (ix == droppedObjects[t].transform.position.x)
					{
						if (iz == droppedObjects[t].transform.position.z)
						{			
							string s = hudcontrol.getObjectStringID(droppedObjectID[t], droppedObjectTypeID[t]);
							tutorialControl.setTutorialPoint(8);
							// The reward is given only on the first match; after that
							// dugHiddenObject is 0 or more, and later frames just record the index
							// again.
							if (dugHiddenObject < 0)
							{
								// Object ID 18 reduces the swarm instead of showing a found
								// message.
								if (droppedObjectID[t] == 18)
								{
									reduceSwarmTotal();
								}
								else
								{							
									string s1 = dialogControl.dt.youFoundA;
									// The '*' in the text is replaced by the object's name.
									s1 = s1.Replace("*", s);
									hudcontrol.showMessage(s1, 2f, true);
									
									//tent talk
									if (droppedObjectID[t] == 1)
									{
										// Object 1 with type 18 or above, when TravellerID is 1,
										// moves the tent talk to phase 5 and saves it.
										if (droppedObjectTypeID[t] >= 18)
										{
											if (PlayerPrefs.GetInt("TravellerID") == 1)
											{
												tentControl.talkPhase = 5;
												PlayerPrefs.SetInt("tentTalk", 5);
											}
										}
									}
								}
								
								// Stats are counted for the latest portrait slot,
								// totalPortraits-1.
								playerOPC.setMiscData(ObjectPathController.TOTALTREASURESFOUND, -1);
								portraitGrabber.pmStats[portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALTREASURESEXCAVATED]++;
								sfx.playSoundFX(SoundFXController.fx.SFX_PICKUP);
							}
							
							dugHiddenObject = t;
							break;
						}
					}
				}
			}
		}
		
		// From frame 25 the hole is created and saved, and any found object is revealed; clearing
		// holeSet makes this happen once per dig. On a rose cell it returns early with holeSet
		// still set, so the check repeats on later frames.
		if (time >= 25 && holeSet)
		{	
			if (testPlantAt(shovelGridPos, 29))	//cannot plant on roses
			{	return false;	}
			
			swrve.sendCustomEvent("VT.ECONOMY.USE_TOOL", "itemId", "Shovel");
			addToPlayerPrefs("Shovel_Uses");
			
			initHole(mHit, false);
			checkHoles = 0;	//flag so that holes are checked in udate cos broken otherwise
			portraitGrabber.pmStats[portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALHOLESDUG]++;

			saveHoles();
			holeSet = false;
			hudcontrol.useTool(-1);
			
			if (childAdopted)
			{
				adoptedChild.GetComponent<NPCControl>().mayorDigPoint = mHit;
			}
			
			//destroy any plant planted
			if (testPlantExistsAt(shovelGridPos))
			{
				plantDestruction.transform.position = playerOPC.cg.shovelDirt.transform.position;
				plantDestruction.Play ();
			}
			
			//drop object hidden	
			if (dugHiddenObject >= 0)
			{
				// The found object gets its tool texture, starts dropping from a raised Y, is
				// scaled by 1.5 and tilted 30° on X. It no longer counts as hidden, so later digs
				// skip it.
				droppedObjects[dugHiddenObject].GetComponent<Renderer>().material.SetTexture("_MainTex", hudcontrol.getToolTexture(droppedObjectID[dugHiddenObject], droppedObjectTypeID[dugHiddenObject]));
				droppingObject[dugHiddenObject] = 1;
				
				//shift all above ground objects higher
				droppingObjectY[dugHiddenObject] = 1;
				droppingObjectYAdj[dugHiddenObject] = 0.5f;
				
				//scale objects to 1.5 times size
				Vector3 scale = new Vector3(1.5f,1.5f,1.5f);
				droppedObjects[dugHiddenObject].transform.localScale = scale;
				
				Quaternion q = droppedObjects[dugHiddenObject].transform.rotation;
				Vector3 euler = new Vector3(30f,0f,0f);
				q.eulerAngles = euler;
				droppedObjects[dugHiddenObject].transform.rotation = q;
				
				droppedObjectHidden[dugHiddenObject] = false;
				
				setTutorialActionCompleted(MrsMottersheadControl.playerRequiredActions.DIGBURIED);
			}
		}
		
		if (time >= 25 && time < 37)
		{
			// Dirt on the shovel shows from frame 25 up to frame 37.
			playerOPC.cg.shovelDirt.SetActive(true);
			playerOPC.cg.shovelDirt.transform.position = playerOPC.cg.shovelDirt.transform.position;
		}
		else
		{
			playerOPC.cg.shovelDirt.SetActive(false);
		}
		
		Vector3 vk = -player.transform.forward / 10;
		// Dust goes 0.1 behind the player. In frames 35–37 it restarts with a burst of 16 on each
		// frame; after that it drifts back by 0.1 per frame and emits one particle every 0.025 s.
		if (time > 35 && time < 37)
		{
			shovelDust.transform.position = playerOPC.cg.shovelDirt.transform.position;
			shovelDust.transform.position += vk;
			shovelDust.Stop();
			shovelDust.Clear();
			shovelDust.Emit(16);
		}
		else if (time >= 37)
		{
			shovelDust.transform.position += vk;
			if (Time.time > dirtEmitTime)
			{
				shovelDust.Emit(1);			
				dirtEmitTime = Time.time + 0.025f;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Draws the plant label from state set by doPlantTargetLogic. With no grown plant under the
	/// target (plantID &lt; 0) it draws an arrow; otherwise it draws the name and rarity with a
	/// black shadow, plus the plant icon above. With fertilizer 4 selected, nothing is drawn.
	/// </summary>
	void OnGUI()
	{
		if (targetWithPlant)
		{
			Rect k;
			
			if (plantID < 0)
			{
				// plantLabelPos is a zero-size rect at the target's GUI point. The arrow is 80x60
				// scaled, centred on it and raised by 58.
				k = plantLabelPos;
				k.width = 80 * touchxadj;
				k.height = 60 * touchyadj;
				k.x -= 40 * touchxadj;
				k.y -= 58 * touchyadj;
				GUI.DrawTexture(k, plantArrow);
			}
			else
			{
				if (plantFertilizerSelected == 4)
				{
					return;	//UI Graphic does instead
				}
				
				GUIStyle s = new GUIStyle();
				s.font = hudcontrol.sFont;
				s.fontSize = (int)(24f * touchxadj);
				s.fontStyle = FontStyle.Normal;
				s.alignment = TextAnchor.UpperCenter;
				s.normal.textColor = Color.black;
				
				k = plantLabelPos;
				// The shadow is drawn first, shifted left 2 and down 2, then the coloured text
				// goes on top at the true position.
				k.x -= 2;
				k.y += 2;
				GUI.Label(k, plantLabelText, s);
				s.normal.textColor = plantLabelColor;
				GUI.Label(plantLabelPos, plantLabelText, s);
				
				// The icon is 100x100 scaled, centred and 128 scaled pixels above the shadow rect.
				k.width = 100 * touchxadj;
				k.height = 100 * touchyadj;
				k.x -= 50 * touchxadj;
				k.y -= 128 * touchyadj;
				GUI.DrawTexture(k, hudcontrol.getToolTexture((int)HUDControl.UIObjectID.PLANT, plantID));
			}
		}
	}
	
	/// <summary>
	/// Plant counterpart of the shovel targeting; it returns true when a confirm tap or the start
	/// delay used up the frame. On confirm, fertilizer 7 fires a fertilizer bomb; any other choice
	/// walks the player to the chosen plant with fertilizing at phase 1.
	/// </summary>
	bool doPlantTargetLogic()
	{
		plantTargetInUse = false;
		//user has chosen plant food from inventory
		if (targetWithPlant)
		{
			// On the first frame, the camera focus is anchored to the player and map dragging is
			// switched on.
			if (!dragMap)
			{
				cameraFocus = player.transform.position;
				cameraFocusStart = player.transform.position;
			}
			dragMap = true;
			
			if (!mouseDown && hudcontrol.testIconTapped(shovelLabel, 2 * touchyadj) &&
				shovelLabel.gameObject.activeSelf == true && targetWithShovelButtonsAvailableTime < Time.time)
			{
				Debug.Log ("VT: Icon tapped");
				digPoint = mHit;
				
				if (plantFertilizerSelected == 7)	//fertilizer bomb - different logic
				{   
					// If the bomb hits a garden (a result other than -1), removeObjectSelected is
					// called for gardening items 0 through 6 and the bomb sound plays.
					int botGardenNum = plantControl.testFertilizerBomb(mHit);
					if (botGardenNum != -1)
					{
						for (int t=0; t<7; t++)
						{
							hudcontrol.removeObjectSelected(HUDControl.UIObjectID.GARDENING, t);
						}
						sfx.playSoundFX(SoundFXController.fx.SFX_PLANT_BOMB);
					}
				}
				else
				{
					// plantTab is the plant index that the checks below stored on an earlier
					// frame.
					playerPlantSelected = plantControl.plantObject[plantTab];
					Vector3 destination = plantControl.plantObject[plantTab].transform.position;
					playerFertilizing = true;
					playerFertilizingPhase = 1;
					playerPlantNumberSelected = plantTab;
					
					enableGreenMarker(destination, 0, true, 1);
					initMarkers(player.transform.position, destination);
					
					if (runWithTools)
					{
						playerOPC.speed = 12;
						playerOPC.playershouldrun = true;
						playerOPC.playerWasRunning = true;
					}
					makePlayerWalkTo(destination, true);	
				}
								
				// Leaving targeting clears the label text and plantID, so OnGUI goes back to its
				// arrow branch.
				targetWithPlant = false;
				
				shovelTarget.SetActive(false);
				shovelLabel.gameObject.SetActive(false);
				plantLabelText = string.Empty;
				plantID = -1;
				return true;
			}
			
			//logic for tap or drag
			if (mouseDown)
			{
				if (touchStart == Vector2.zero)
				{
					touchStart = Input.mousePosition;
				}
				
				touchContinue = Input.mousePosition;
				
				if (Vector3.Distance(touchStart, touchContinue) > 16)
				{
					plantTargetMoveActive = true;
				}
			}
			else
			{
				touchStart = Vector3.zero;
				plantTargetMoveActive = false;
			}
			
			//test for valid plant placements
			
			playerOPC.setTargetReached();
			disableGreenMarker();
			
			if (targetWithPlantStart > Time.time)
			{
				return true;
			}
			
			if ((System.DateTime.UtcNow.Ticks & 4194303) < 2097151)
			{
				shovelTarget.SetActive(true);
			}
			else
			{
				shovelTarget.SetActive(false);
			}

			
			shovelLabel.gameObject.SetActive(true);
			
			Plane hPlane = new Plane(planeorient, planePoint);
			
			// On the first frame, the target is placed at the centre of the screen.
			if (initTargetWithPlant == true)
			{
				plantTargetPos = new Vector3(Screen.width/2, Screen.height/2);
				initTargetWithPlant = false;
			}
			
			if (!plantTargetMoveActive)
			{
				if (Input.GetMouseButtonUp(0))
				{
					plantTargetPos = Input.mousePosition;
					targetWithShovelButtonsAvailableTime = Time.time + 0.5f;
				}
			}
			else
			{
				plantTargetPos = Input.mousePosition;
			}
			
			Ray ray = maincamera.ScreenPointToRay(plantTargetPos);
			
			float distToMarker;
			
			if (hPlane.Raycast(ray, out distToMarker))
			{
				mHit = ray.GetPoint(distToMarker);
				mHit = getGridPos(mHit);
				mHit.y = 0.35f;
			}
			
			if (plantTargetMoveActive)
			{
				cameraFocus.x = Mathf.Lerp(cameraFocus.x, mHit.x, 0.02f);
				cameraFocus.z = Mathf.Lerp(cameraFocus.z, mHit.z, 0.02f);
			}
			
			shovelTarget.transform.position = mHit;
			Vector3 v1;
			
			v1 = maincamera.WorldToScreenPoint(mHit);
			// The label is 256x64 scaled and centred on the target, 120 scaled pixels below its
			// screen point. plantLabelPos turns screen y into GUI space (origin at the top) and
			// raises it by 150.
			shovelLabel.pixelInset = new Rect(v1.x - 128f * touchxadj, v1.y - 120f * touchyadj, 256f * touchxadj, 64f * touchyadj);

			plantLabelPos = new Rect(v1.x, Screen.height - (v1.y + (150 * touchyadj)), 0, 0);
			
			ray = new Ray();
			
			ray.direction = new Vector3(0, -1, 0);
			ray.origin = new Vector3(mHit.x , 10, mHit.z);
			
			shovelTarget.GetComponent<MeshRenderer>().material.color = Color.green;
			shovelLabel.texture = shovelTargetTextures[2];
			
			RaycastHit rch;
			if (Physics.Raycast(ray, out rch))
			{
				// Index of the plant on the target cell, negative when there is none.
				int k = getAnyPlantAt(mHit);
				
				// The bomb (7) needs a botanical garden or a housing plot; whatever plant is on
				// the cell does not matter.
				if (plantFertilizerSelected == 7)
				{
					if (plantControl.isObjectInBotanicalGarden(shovelTarget))
					{
						//all good
					}
					else
					{
						if (plantControl.isObjectInHousingPlot(shovelTarget.transform.position))
						{
							//all good
						}
						else
						{
							shovelTarget.GetComponent<MeshRenderer>().material.color = Color.red;
							shovelLabel.gameObject.SetActive(false);
							plantLabelText = string.Empty;
							plantID = -1;
						}
					}
				}
				else if (k >= 0 && plantFertilizerSelected == 4 && plantControl.plantGrowthComplete[k] == true)
				{
					// Fertilizer 4 is refused on a fully grown plant.
					shovelTarget.GetComponent<MeshRenderer>().material.color = Color.red;
					shovelLabel.gameObject.SetActive(false);
					plantLabelText = string.Empty;
					plantID = -1;
				}
				else
				{
					
					if (k >= 0)
					{
						// Fertilizers 5 and 6 need a fully grown plant. This returns at once,
						// skipping the label and plantTab updates.
						if (plantFertilizerSelected == 5 || plantFertilizerSelected == 6)
						{
							if (plantControl.plantGrowthComplete[k] == false)
							{
								shovelTarget.GetComponent<MeshRenderer>().material.color = Color.red;
								shovelLabel.gameObject.SetActive(false);
								plantLabelText = string.Empty;
								plantID = -1;
								return false;
							}
						}
					}
					
					if (k >= 0)
					{
						// A growing plant is a valid target without a label; a grown one shows its
						// name and rarity in its rarity colour. Either way plantTab records it for
						// the confirm, while an empty cell turns red.
						if (plantControl.plantGrowthComplete[k] == false)
						{
							plantLabelText = string.Empty;
							plantID = -1;
						}
						else
						{
							plantID = plantControl.plantID[k];
							plantLabelText = plantControl.getPlantName(plantID) + "\n" + rarityStrings[plantControl.getPlantRarity(plantID)];
							plantLabelColor = hudcontrol.getObjectRarityColor((int)HUDControl.UIObjectID.PLANT, plantID);
						}
						plantTab = k;
					}
					else
					{
						shovelTarget.GetComponent<MeshRenderer>().material.color = Color.red;
						shovelLabel.gameObject.SetActive(false);
						plantLabelText = string.Empty;
						plantID = -1;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Ends the tool in hand with 3 break particles at the hand, a consumed item and a sound.
	/// Nothing happens until ready is true.
	/// </summary>
	public void breakTool()
	{
		if (ready == false)
		{
			return;
		}
		
		Vector3 v = playerOPC.cg.npcHoldPoint.transform.position;
		
		macheteBreak.transform.position = v;
		macheteBreak.Stop ();
		macheteBreak.Clear ();
		macheteBreak.Emit (3);
		
		hudcontrol.consumeToolSelected();
		removePlayerTool();
		sfx.playSoundFX(SoundFXController.fx.SFX_TOOL_BREAK);
		
		// The tool-in-use flags are cleared along with the tool.
		macheteInUse = false;
		axeInUse = false;
		shovelInUse = false;
		usingAxe = false;
	}
}

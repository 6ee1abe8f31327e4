/*
 * Drives the main camera and the player's touch and mouse input. makeCameraFollowPlayer builds a
 * target position each call and moves the working position cameramainpos toward it with Lerp or
 * SmoothDamp, then copies it to the camera transform. pinchToZoomPC and pinchToZoom2 change the
 * height directly for automatic and two-finger zoom, and pinchToZoom2 also handles drag-to-pan,
 * with momentum, and drag-to-move for the player. cameramainpos and cameraFocus (the pan target)
 * are shared across these paths and clamped by testCameraLimits. The limit setters must run before
 * any clamping, and initDragMap must record the drag start before pinchToZoom2 measures drags from
 * it.
 */
using UnityEngine;
using System;

public partial class PlayerBehaviourScript : MonoBehaviour {

	/// <summary>
	/// Picks a target position by case: zoom mode, indoor rooms, speech dialog, building placement,
	/// map drag or normal follow. Outdoors the distance behind the target grows with camera height.
	/// A smoothness of 20 or more forces an immediate snap.
	/// </summary>
	private void makeCameraFollowPlayer(float smoothness) {
		
		if(cutsceneOn && cutscenePhase>1) return;
		
		//if user clicked adoption button and we are waiting on mayor dialog then don't move camera
		if(mayorAdoptionControl.mayorAdoptionScreenOn || mayorAdoptionControl.childAdoptionScreenOn ||  mayorAdoptionControl.successionAdoptionScreenOn) {
			
			
			return;
		}
		
		if(zoomCamera) {
		
			// Each call covers a fixed tenth of the remaining gap, so a camera 10 units away moves
			// 1 unit.
			cameramainpos = Vector3.Lerp(cameramainpos, zoomCameraPoint, .1f);
			maincamera.transform.position = cameramainpos;
			// A zoomCameraTime of 0 means no timeout; otherwise zoom mode ends once Time.time
			// passes it.
			if(zoomCameraTime>0 && zoomCameraTime<Time.time) {
				turnOffZoomCamera();
			}
			return;
			
		}
		
		Vector3 newcameraPos;
	
		newcameraPos = maincamera.transform.position;
	
		// At 60 fps this is about 0.083, so each frame closes roughly 8% of the gap.
		float smoothspeed = 5f*Time.smoothDeltaTime;
		float zoomoffset = 0f;
		
		
		speechDialogCameraAdjust = 0f;
		// Also triggers on the frame zoomBack changes. A factor of 20 is above 1, and Vector3.Lerp
		// clamps it, so the camera jumps straight to the target.
		if(smoothness>=20 || pzoomBack!=zoomBack) {
		
			smoothspeed = 20f;
		}
		// Rooms not in this list get a fixed camera based on the room's start position; the listed
		// rooms track cameraFocus instead.
		if(isInside) {
			//adjust camera for inside room
			
			if(insideRoomID!=ROOMIDS.MUSEUM_BUGS && 
			   insideRoomID!=ROOMIDS.ROOM &&
				insideRoomID!=ROOMIDS.NPC_ROOM && 
				insideRoomID!=ROOMIDS.MUSEUM_PLANTS &&
				insideRoomID!=ROOMIDS.MUSEUM_MINERALS &&
				insideRoomID!=ROOMIDS.MUSEUM_LOBBY && 
				insideRoomID!=ROOMIDS.CINEMA_LOBBY) {
				
				// Centred on the room's start x, 18.8 units high and 23 units toward lower z from
				// roomStartPosZ.
				newcameraPos.x = roomStartPosX;
				if(insideRoomID==ROOMIDS.TOWN_HALL) {
					newcameraPos.y = 18.8f;
					newcameraPos.z = roomStartPosZ - 23f;
				}
				else {
					newcameraPos.y = 18.8f;
					newcameraPos.z = roomStartPosZ - 23f;
				}
				
			}
			else {
				// Follows cameraFocus from 18.8 units up and 25 units back in z.
				newcameraPos.x = cameraFocus.x;
				newcameraPos.y = 18.8f;
				newcameraPos.z = cameraFocus.z - 25f;
				if(insideRoomID==ROOMIDS.ROOM) {
					//make facing wall transparent
					if(player.transform.position.z>facingWall.transform.position.z || newcameraPos.z > roomStartPosZ) {
						setFacingWallTransparency(0f);
					}
					else {
						setFacingWallTransparency(1.0f);
					}
				}
			
			}
			
			if(speechDialogOn) {
				// In these rooms the camera centres on the NPC and returns early, skipping the
				// shared Lerp, angle call and transform assignment below.
				if(insideRoomID==ROOMIDS.NPC_ROOM || insideRoomID==ROOMIDS.ROOM) {
					if(npcTarget!=null) {
						newcameraPos.x = npcTarget.GetComponent<NPCControl>().transform.position.x;
						newcameraPos.z = npcTarget.GetComponent<NPCControl>().transform.position.z-25f;
					}
					
					newcameraPos.y = 19f;
					
					speechDialogCameraAdjust = -5f;
				
					// Angle target is 30 plus the -5 adjustment, so 25 degrees.
					smoothCameraAngle = Mathf.SmoothDamp(smoothCameraAngle,30 + speechDialogCameraAdjust,ref smoothVelocity, smoothCameraSpeed);
					
					cameramainpos = Vector3.SmoothDamp(cameramainpos,newcameraPos,ref cameraVelocity, smoothCameraSpeed);
				   	return;
				}
				else {
					//Center camera when speechbox comes up
					if(interiorSpeechTarget.x==0 || npcTarget==adoptedChild) {
						interiorSpeechTarget = player.transform.position;
					}
					
					cameraFocus.x = interiorSpeechTarget.x;
					cameraFocus.z = interiorSpeechTarget.z;

					//Camera altitude
					newcameraPos.y = 20f;
					// At height 20 the camera sits 25 units behind the focus.
					float speechDistance = newcameraPos.y*1.25f;
					newcameraPos.x = cameraFocus.x;
					newcameraPos.z = cameraFocus.z - speechDistance;


					speechDialogCameraAdjust = -5f;
					smoothCameraAngle = Mathf.SmoothDamp(smoothCameraAngle,30 + speechDialogCameraAdjust,ref smoothVelocity, smoothCameraSpeed);
				
				}
				
				
			}
			
			

			// The indoor path ends here and returns before the outdoor clamping done by
			// testCameraLimits.
			cameramainpos = Vector3.Lerp(cameramainpos,newcameraPos,smoothspeed);
			setCameraAngleForPlayer(30, smoothspeed);


			maincamera.transform.position = cameramainpos;
			
			// Records the current field of view.
			pfieldofview = maincamera.fieldOfView;
			return;
		}
				

		// Outdoor follow distance is 1.5 times the current height, clamped to 25..60. For example,
		// height 10 gives 15, raised to 25; height 20 gives 30; height 50 gives 75, cut to 60.
		float altitudeAdjust = cameramainpos.y*1.5f;
		if(altitudeAdjust<25f) altitudeAdjust = 25f;
		if (altitudeAdjust > 60f) altitudeAdjust = 60f;
		
		// temp is the z distance behind the target used below; the speech, start and placement
		// branches override it.
		float temp = altitudeAdjust;



		if(speechDialogOn) {
			
			// Speech view: height 25 and distance 25 × 1.7 = 42.5.
			newcameraPos.y = 25f;

			temp = newcameraPos.y*1.7f;

			
			speechDialogCameraAdjust= -5f;
			
			//Smooth camera angle bit

			smoothCameraAngle = Mathf.SmoothDamp(smoothCameraAngle,30 + speechDialogCameraAdjust,ref smoothVelocity, smoothCameraSpeed);

			
		}
		
		//smooth to normal position on start
		
		else if(smoothCameraToNormalPosition) {
			// Preset 0 gives height 20 and distance 30, preset 2 gives height 39 and distance
			// 58.5, and any other value gives height 4 and distance 20.
			if(newCameraPosition==0) {
				newcameraPos.y = 20f;
				temp = newcameraPos.y*1.5f;
			}
			else if(newCameraPosition==2) {
				newcameraPos.y = 39f;
				temp = newcameraPos.y*1.5f; 
			
			}
			else {
				newcameraPos.y = 4f;
				temp = 20f;
			}
		}
		
		// Bird's-eye view: height 39 and distance 58.5 around cameraFocus, with the angle damped
		// to 32 degrees over 0.1 s.
		if(tfc.placingFeature ||  (cutsceneOn && cutscenePhase>2)) {
			//zoom out for bird's eye view when building
			
			newcameraPos.y = 39f;
			temp = newcameraPos.y*1.5f; 

			newcameraPos.x = cameraFocus.x;
			newcameraPos.z = cameraFocus.z - temp;
			smoothCameraAngle = Mathf.SmoothDamp(smoothCameraAngle,32f,ref smoothVelocity, .1f);
			
		}
		else {
			if(!dragMap) {
				if(speechDialogOn && npcTarget!=null) {
					// Halfway between player and NPC in x. For example, player x 10 and NPC x 20
					// give 10 − (−10)/2 = 15.
					newcameraPos.x = player.transform.position.x - (player.transform.position.x - npcTarget.gameObject.transform.position.x)/2;
				}
				else {
					newcameraPos.x = player.transform.position.x;
				}
				newcameraPos.z = player.transform.position.z - temp;
			}
			else {
				//create map swipe camera view
				newcameraPos.x = cameraFocus.x;
				newcameraPos.z = cameraFocus.z - temp;
				
				
				
			}
		}
		
		if((speechDialogOn || mrsMottershead.holdPlayer)) {
			// Outdoors with this NPC talking or holding the player, the camera centres on the NPC,
			// sets the SmoothDamp time to 0.5 s and keeps a distance of 1.5 × height.
			if(npcTarget==mrsMottershead.gameObject && isInside== false) {
				smoothCameraSpeed = .5f;
				cameraFocus.x = mrsMottershead.transform.position.x;
				cameraFocus.z = mrsMottershead.transform.position.z;
				
				temp = newcameraPos.y*1.5f; 
				
				newcameraPos.x = cameraFocus.x;
				newcameraPos.z = cameraFocus.z - temp;
			}
		}
		// SmoothDamp is used only while easing to the normal position with no placement, shovel or
		// plant targeting; every other case halves the gap each call.
		if(smoothCameraToNormalPosition && !tfc.placingFeature && !targetWithShovel && !targetWithPlant) {
			cameramainpos = Vector3.SmoothDamp(cameramainpos,newcameraPos,ref cameraVelocity, smoothCameraSpeed);
				
			maincamera.transform.position = cameramainpos;

			float playerforwardz = player.transform.position.z;
			
		if(speechDialogOn || mrsMottershead.holdPlayer) {
			if(npcTarget==mrsMottershead.gameObject) {
				playerforwardz = mrsMottershead.transform.position.z;
			}
		}
			// Pitch from the camera down to a point 2 units above ground at the target's z. Height
			// 20 at 30 units back gives atan2(18, 30) ≈ 31 degrees.
			float tempangle = Mathf.Atan2(newcameraPos.y - 2f,playerforwardz-newcameraPos.z)* Mathf.Rad2Deg;
		
			// Updated only while the camera is not in front of the target, so the negative
			// distance that would push atan2 past 90 degrees is never used.
			if(cameramainpos.z <= playerforwardz) {
				smoothCameraAngle = Mathf.SmoothDamp(smoothCameraAngle,tempangle + speechDialogCameraAdjust,ref smoothVelocity, smoothCameraSpeed);
			}

			makeCameraLookAtPlayer(1000f, 0f);
		}
		else {
			// A factor of 0.5 halves the remaining gap on each call.
			cameramainpos = Vector3.Lerp(cameramainpos,newcameraPos,.5f);
			maincamera.transform.position = cameramainpos;
			makeCameraLookAtPlayer(1000f, 0f);
		}
			
		// Clamps cameramainpos and cameraFocus after the transform was already assigned, so the
		// clamped values take effect from the next call.
		testCameraLimits();
		pfieldofview = maincamera.fieldOfView;

		// Remembering zoomBack makes the snap check at the top fire only once per toggle.
		pzoomBack = zoomBack;
		
	}
	
	

	
	/// <summary>
	/// Automatic zoom built on a fake touch point. ix grows by 10 per call, so the pinch distance
	/// (10 × ix) grows by 100 each call. The first call, when initAutoZoom is set, chooses a
	/// direction: above height 200 it picks 1 and zooms down; otherwise it picks 0 and zooms up.
	/// autoZoom is cleared when height passes 400 or falls to 4.
	/// </summary>
	private void pinchToZoomPC() {
		
		if(initAutoZoom) {
			ix = Input.mousePosition.x;
			iy = Input.mousePosition.y;
			ix = 0;
			iy = 0;
			
			if(cameramainpos.y>200) {
				autoZoomDir = 1;
			}
			else {
				autoZoomDir = 0;
			}
			
		
		}
		else {
			if(autoZoomDir==0) {
				ix+=10;
				if(cameramainpos.y>400) autoZoom = false;
			}
			else {
				if(cameramainpos.y<=4) autoZoom = false;
				ix+=10;
			}
			
			
		}
		// Height only feeds the clamp below; the direction chosen on the first call decides
		// whether the constant delta of 100 raises or lowers the camera.
		Vector3 worldpoint = new Vector3(0,570f,0);
		if(initAutoZoom) {
			initAutoZoom = false;

		
			Vector2 touch1pos;

			touch1pos = new Vector2(ix,iy);
			startPinch = new Vector2(ix,iy);
			

			selectedCamera = maincamera;
			// Ray from the fake touch point onto the ground plane, giving pinchPoint.
			Ray ray = maincamera.ScreenPointToRay(touch1pos);
			Plane grounddeterminer = new Plane(planeorient,planePoint);
			float distance= 0;
			Vector3 rayDirection = maincamera.transform.TransformDirection(Vector3.forward);
			rayDirection.y = 0;
			
			rayDirection = rayDirection.normalized;
			

			
			grounddeterminer.Raycast(ray, out distance);
			pinchPoint = ray.GetPoint(distance);

		
			// A far-clip world point, moved 50 units back in z, sets the normalized zoomdirection
			// from the camera.
			worldPoint = selectedCamera.ScreenToWorldPoint(new Vector3(touch1pos.x, touch1pos.y, selectedCamera.farClipPlane));
			worldPoint.z -= 50f;
		
			
			zoomdirection = worldPoint - selectedCamera.transform.position;
			zoomdirection.Normalize();
			
			pinchzoom = true;
			zoomInOnPlayer = false;
			smoothCameraToNormalPosition = false;
			
			cameraxmomentum = 0;
			camerazmomentum = 0;
			
			
			// curDist and prevDist both start at zero, so the first pinch frame changes nothing.
			curDist = Vector2.zero;
			prevDist = curDist;
			
			
			initialPinchDistance = curDist.magnitude;
			
			initialCameraPos = selectedCamera.transform.position;
			
			makeCameraLookAtScreenCenter();
		}
		
		if(pinchzoom) {
		
			Vector2 touch1pos = new Vector2(ix,iy);
			curDist = (startPinch - touch1pos)*10;
			
			touchDelta = curDist.magnitude - prevDist.magnitude;
			// Flipping the sign makes direction 1 lower the camera, since the pinch distance only
			// ever grows.
			if(autoZoomDir==1) {
				touchDelta = -touchDelta;
			}

			
			
			float pinchScale = curDist.magnitude / initialPinchDistance;
			
			Quaternion prevRotation = maincamera.transform.rotation;
			Vector3 prevEuler = prevRotation.eulerAngles;
		
			float tempangle = 0;
			
		
			// Finer steps near the ground: a delta of 100 moves 0.5 units below height 40 and 2.5
			// units above it.
			if(cameramainpos.y<40) {
				cameramainpos.y += touchDelta*.005f;
			}
			else {
				cameramainpos.y += touchDelta*.025f;
			}
			
			
			// Keeps the camera 1.5 × height behind the focus or player, clamped to 15..60; the
			// touch version uses 25..60.
			float altitudeAdjust = cameramainpos.y*1.5f;
			
			if(altitudeAdjust<15f) altitudeAdjust = 15f;
			if (altitudeAdjust > 60f) altitudeAdjust = 60f;
			
			if(dragMap) {
				cameramainpos.z = cameraFocus.z - altitudeAdjust;
			}
			else {
				cameramainpos.z = player.transform.position.z - altitudeAdjust;
			}
			
			
			testCameraLimits();
			
			// Height is clamped to 7..20 indoors and 4..maxAltitude outdoors, after the limit
			// test.
			if(isInside) {
				
				if(cameramainpos.y>20) {
					cameramainpos.y = 20;
				}
				if(cameramainpos.y<7) {
					cameramainpos.y = 7;
				}
			}
			else {
				if(cameramainpos.y>maxAltitude) {
					cameramainpos.y = maxAltitude;
				}
				if(cameramainpos.y<4) {
					cameramainpos.y = 4;
				}
				
			}
			
			maincamera.transform.position = cameramainpos;
			//rotate camera on x axis to look past player at 10 meters above midpoint and 10 meters 
			
			maincamera.transform.LookAt(worldPointLookAt);
			
			
			maincamera.transform.position = cameramainpos;
			
			Quaternion adjustedrotation = maincamera.transform.rotation;
			Vector3 adjustedEuler = adjustedrotation.eulerAngles;
			adjustedEuler.y = 0;
			adjustedrotation.eulerAngles = adjustedEuler;
			maincamera.transform.rotation = adjustedrotation;
			prevDist = curDist;
			
			navigating = true;
			
			cameraxmomentum = 0;
			camerazmomentum = 0;
			
			// Resets the drag references to the current mouse position and clears mouseDown so the
			// zoom is not read as a drag.
			touchStart = Input.mousePosition;
			touchContinue = Input.mousePosition;
			touchDiff =  Input.mousePosition;
			
			mouseDown = false;
		}
		
		
	
		// Releasing the mouse ends the zoom.
		if(Input.GetMouseButtonUp(0)) {

			mouseDown = false;
			pinchzoom = false;
		}
	}
	
	/// <summary>
	/// Sets the zoom look-at target to cameraFocus raised 10 units.
	/// </summary>
	private void makeCameraLookAtScreenCenter() {
		Vector3 lookatpoint = cameraFocus;
		
		worldPointLookAt = lookatpoint;
		//raise end lookat point for more
		worldPointLookAt.y += 10;
		
	}
	
	/// <summary>
	/// Handles two-finger pinch zoom outdoors, then single-pointer input: pan the map by dragging,
	/// or move the player by dragging when a net is held. It does nothing during speech or the
	/// mayor adoption screen.
	/// </summary>
	private void pinchToZoom2() {
		
		Vector3 worldpoint = new Vector3(0,570f,0);

		if(speechDialogOn) {
			return;
		}
		else if(mayorAdoptionControl.mayorAdoptionScreenOn) {
			return;
		}
		
		
		if (Input.touchCount == 2) {
			
			// When either finger starts, the pinch is set up from the finger midpoint. curDist is
			// 5 × finger separation, and prevDist equals it so the first move starts from zero.
			if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began) {
					
				if(isInside==false) {

					Vector2 touch1pos;
					Vector2 touch2pos;
					Vector3 mid;
					
					touch1pos = Input.GetTouch(0).position;
					touch2pos = Input.GetTouch(1).position;
					
					//zoom on fingers
					mid = new Vector3(((touch1pos.x+touch2pos.x)/2f), ((touch1pos.y+touch2pos.y)/2f), 0);
					startPinch = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
					selectedCamera = maincamera;
					Ray ray = maincamera.ScreenPointToRay(mid);
					Plane grounddeterminer = new Plane(planeorient,planePoint);
					float distance= 0;
					Vector3 rayDirection = maincamera.transform.TransformDirection(Vector3.forward);
					rayDirection.y = 0;
					
					rayDirection = rayDirection.normalized;
					
					grounddeterminer.Raycast(ray, out distance);
					pinchPoint = ray.GetPoint(distance);
					
					worldPoint = selectedCamera.ScreenToWorldPoint(new Vector3(mid.x, mid.y, selectedCamera.farClipPlane));
					worldPoint.z -= 50f;
					
					
					zoomdirection = worldPoint - selectedCamera.transform.position;
					zoomdirection.Normalize();
					
					pinchzoom = true;
					zoomInOnPlayer = false;
					cameraxmomentum = 0;
					camerazmomentum = 0;
					
					curDist = Input.GetTouch(0).position - Input.GetTouch(1).position;
					curDist *= 5;
					prevDist = curDist;
					
					
					initialPinchDistance = curDist.magnitude;
					
					initialCameraPos = selectedCamera.transform.position;
					smoothCameraToNormalPosition = false;
					
					makeCameraLookAtScreenCenter();
					
				}
			}
		}
		// When both fingers move, delta is the change in 5 × separation. Spreading from 200 to 220
		// px gives 1000 → 1100, a delta of 100, which lowers the camera by 0.5 below height 40.
		if (Input.touchCount == 2) {
			
			if (Input.GetTouch(0).phase == TouchPhase.Moved) {
				if(Input.GetTouch(1).phase == TouchPhase.Moved) {
					if(isInside==false) {
						
						Vector2 touch1pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
						curDist = Input.GetTouch(0).position - Input.GetTouch(1).position;
						curDist *= 5;
						
						touchDelta = curDist.magnitude - prevDist.magnitude;
						
						
						float pinchScale = curDist.magnitude / initialPinchDistance;
						
						Quaternion prevRotation = maincamera.transform.rotation;
						Vector3 prevEuler = prevRotation.eulerAngles;
						
						float tempangle = 0;
						
						
						if(cameramainpos.y<40) {
							cameramainpos.y -= touchDelta*.005f;
						}
						else {
							// Above height 40 the factor is 0.05, twice the PC step.
							cameramainpos.y -= touchDelta*.05f;
						}
						
						
						float altitudeAdjust = cameramainpos.y*1.5f;

						if(altitudeAdjust<25f) altitudeAdjust = 25f;
						if (altitudeAdjust > 60f) altitudeAdjust = 60f;
						
						if(dragMap) {
							cameramainpos.z = cameraFocus.z - altitudeAdjust;
						}
						else {
							cameramainpos.z = player.transform.position.z - altitudeAdjust;
						}
						
					
						testCameraLimits();
						
						if(isInside) {
						
							if(cameramainpos.y>20) {
								cameramainpos.y = 20;
							}
							if(cameramainpos.y<7) {
								cameramainpos.y = 7;
							}
						}
						else {
							if(cameramainpos.y>maxAltitude) {
								cameramainpos.y = maxAltitude;
							}
							if(cameramainpos.y<4) {
								cameramainpos.y = 4;
							}

						}
						
						maincamera.transform.position = cameramainpos;
						//rotate camera on x axis to look past player at 10 meters above midpoint and 10 meters 

						maincamera.transform.LookAt(worldPointLookAt);
						
						
						maincamera.transform.position = cameramainpos;
						
					Quaternion adjustedrotation = maincamera.transform.rotation;
					Vector3 adjustedEuler = adjustedrotation.eulerAngles;
					adjustedEuler.y = 0;
					adjustedrotation.eulerAngles = adjustedEuler;
					maincamera.transform.rotation = adjustedrotation;
						prevDist = curDist;
						
						navigating = true;
						
						cameraxmomentum = 0;
						camerazmomentum = 0;
						
						touchStart = Input.mousePosition;
						touchContinue = Input.mousePosition;
						touchDiff =  Input.mousePosition;
						
						mouseDown = false;
						
					}
					
				}
				
			}
		}
		
		
		
		if(mayorAdoptionControl.gameStartDelay>Time.time || 
			mayorAdoptionControl.mayorAdoptionScreenOn || 
			mayorAdoptionControl.childAdoptionScreenOn ||  
			mayorAdoptionControl.successionAdoptionScreenOn)  {
			
			
			return;	//Doesn't zoom if the user is in screen prior to game start or next gen screen
		}
		
		// On release, a finished map drag sets ignoremouseup. navigating is cleared only when no
		// pinch was active.
		if(Input.GetMouseButtonUp(0)) {

			if(mapWasDragged) {
				mapWasDragged = false;
				ignoremouseup = true;
			}
			if(pinchzoom == false) {
				navigating = false;
			}
		
			mouseDown = false;
			pinchzoom = false;
		}

		
		if(tfc.placingFeature ||  targetWithShovel || hudcontrol.hudDragAndDrop()  || hudcontrol.isStorageOn() || targetWithPlant) {
			//no touch actions while moving items
			return;
		}
		
		
		// While furniture is held, the drag references are pinned to touchStart and momentum is
		// zeroed, so no pan builds up.
		if(holdingFurniture) {
			touchContinue = touchStart;
			touchDiff = touchStart;
			
			cameraxmomentum = 0;
			camerazmomentum = 0;
			mouseDown = false;
			return;
		}
		
		
		
		if(pinchzoom == false) {
			
			Vector3 cameraseeshereoffset = new Vector3(1f,1f,1f);
			
			Vector3 playerpos = player.transform.position;
					
			// Pans only while the mouse is held, the player is not picked up, no move drag is
			// running and no furniture glow is selected. Movement over 16 px from touchStart
			// counts as a drag rather than a tap.
			if(mouseDown && !playerPickedUp && !distanceMove && furnitureSelectedGlow==null) {
				touchContinue = Input.mousePosition;
				if(Vector2.Distance(touchStart,touchContinue)>16f) {
					// On the first drag frame, the focus and its start point are seeded from the
					// player, so panning begins where the follow camera was.
					if(dragMap==false) {
						cameraFocus = player.transform.position;
						cameraFocusStart = player.transform.position;
					}
						dragMap = true;
						mapWasDragged = true;
						
						movingFurniture = false;
						
						
						smoothCameraToNormalPosition = false;
						
					
					Vector3 lookatpoint = cameraFocus;
					// Pixel-to-world scale grows with camera distance. At 80 units, getangle is 2,
					// so xvalue = 0.06 / touchxadj; each scale is capped at 100.
					float getangle = Vector3.Distance(maincamera.transform.position,lookatpoint)/40f;
		
					float xvalue = getangle*0.03f/touchxadj;
					float zvalue = getangle*0.04f/touchyadj;
					
					if(xvalue>100) xvalue = 100;
					if(zvalue>100) zvalue = 100;

					
					// Momentum sums the per-frame pixel change since touchDiff, times the scale.
					cameraxmomentumcount += (touchContinue.x - touchDiff.x)*(xvalue);
					camerazmomentumcount += (touchContinue.y - touchDiff.y)*(zvalue);
		
					// The offset is measured from the drag start, not per frame, and opposes the
					// finger. A 100 px drag right at xvalue 0.06 moves the focus 6 units toward
					// lower x.
					cameraFocus.x = cameraFocusStart.x - (touchContinue.x - touchStart.x)*xvalue;
					cameraFocus.z = cameraFocusStart.z - (touchContinue.y - touchStart.y)*zvalue;
				
					testCameraLimits();
					
					testCameraLimits();
						

					navigating = true;
						
					mousedowncount++;
						
					// Momentum is the running average per frame until 10 samples. Then it becomes
					// the sum × half the scale, and the counters restart.
					cameraxmomentum = cameraxmomentumcount/mousedowncount;
					camerazmomentum = camerazmomentumcount/mousedowncount;
						
					if(mousedowncount>=10) {
							//only calculate momentum once per 10 movements
						cameraxmomentum = cameraxmomentumcount*(xvalue/2);
						camerazmomentum = camerazmomentumcount*(zvalue/2);
						cameraxmomentumcount = 0;
						camerazmomentumcount = 0;
						
						mousedowncount = 0;
					}
					
				}
					
					// Advances touchDiff every held frame so the next momentum delta starts here.
					touchDiff = touchContinue;
					
					
				
			}
			

		// Everything below, including drag-to-move, runs only when playerHasNet is true.
		if(playerHasNet==false)
		{
			return;
		}
		// After a move drag is released, the player returns to idle and walk/run speeds reset to
		// 1.5× and 2× characterSpeed. Skid dust plays if the player was running with a drag
		// distance of at least 14.
		if(mouseDown == false && distanceMove) {
		
			playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.IDLE;
			playerOPC.cg.GetComponent<Animation>()["walk"].speed = 1.5f * characterSpeed;
			playerOPC.cg.GetComponent<Animation>()["run"].speed = 2*characterSpeed;
			distanceMove = false;
				
				
			if(playershouldrun && dragDistance>=14f) {
						//Correct run animation if player goes too far forward
						//this overrides the auotmatic stopping at the end of a path
				playSkidDust();
			
			}
		}

		if(mouseDown == true) {
			
		
			touchContinue = Input.mousePosition;
			
			// Player movement runs only while distanceMove is already set.
			if(distanceMove) {
				navigating = false;			//initially true so that the camera follows player, becomes false after distanceMove = true;
				
				distanceMove = true;
				
				followPlayer = true;
				
								
				playerOPC.canMove = false;
				
				// If the ray misses the ground plane, hitPoint keeps its previous value.
				Ray ray = maincamera.ScreenPointToRay(Input.mousePosition);
				Plane grounddeterminer = new Plane(planeorient,planePoint);
				float distance;
				if(grounddeterminer.Raycast(ray, out distance)) {	
					hitPoint = ray.GetPoint(distance);
			
				}
		
				initMarkers(player.transform.position, hitPoint);
				
				hitPoint.y = player.transform.position.y;
				
			Vector3 heading = hitPoint - player.transform.position;
				
				heading.y = 0;
				
				// Step length is clamped to 3..14, then with a net capped at 8 and halved, giving
				// 1.5..4. A point 10 units away becomes 10 → 8 → 4.
				float distanceMovePlayer = Vector3.Distance(hitPoint,player.transform.position);
				
				if(distanceMovePlayer>14f) {
					distanceMovePlayer = 14;
				}
				
			
				if(distanceMovePlayer<3) {
					distanceMovePlayer = 3;
				}
				
				if(playerHasNet) {
					if(distanceMovePlayer>8f) {
						distanceMovePlayer = 8;
					}
					distanceMovePlayer/=2;
				}
				
				dragDistance = distanceMovePlayer;
				
				// Half the step times characterSpeed; a step of 4 gives 2 × characterSpeed.
				float changewalkspeed = distanceMovePlayer/2 *characterSpeed;
				
				playerOPC.RotateTowards2(heading, 5f);
				
				playerOPC.cg.GetComponent<Animation>().Stop("skid");
				Vector3 playerB4Move = player.transform.position;
				// Moves first, then reverts if getWalkable rejects the new spot, then clamps to
				// the player limits.
				playerOPC.move(heading.normalized*distanceMovePlayer*1f);
			
				if(pfc.getWalkable(player.transform.position)==false) {
					player.transform.position = playerB4Move;
				}
				
				testPlayerLimits();
				
				playerDirVector = heading.normalized*distanceMovePlayer*1f;
				playerOPC.cg.GetComponent<Animation>()["walk"].speed = changewalkspeed*.75f;
				
				
				if(playerHasNet) {
					playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.SNEAKUPWITHNET;
				
					playerOPC.cg.GetComponent<Animation>()["sneakupwithnet"].speed = changewalkspeed*1.25f;
					
				}
				else {
					
					// Above 2.5 the player runs, with the run animation at 0.35 × that speed.
					if(changewalkspeed > 2.5f) {
						playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.RUN;
						playerOPC.cg.GetComponent<Animation>()["run"].speed = changewalkspeed*.35f; ;
						playershouldrun = true;
					}
					else {
						playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.WALK;
					}
				}
				
				
			}
			
			
			//drag on screen to move player
			
		
		}
		
		}
		else {
			// In pinch mode, the flag is cleared once no fingers remain.
			if(Input.touchCount==0) {
			//doing everything on pinchzoom up
				pinchzoom = false;
			}
		}
		
		
	}
	
	/// <summary>
	/// Projects a screen point onto the ground plane; returns Vector3.zero when the ray does not
	/// hit the plane.
	/// </summary>
	private Vector3 get3DTouchPos(Vector3 pos) {
		Vector3 worldPosition = Vector3.zero;
		Ray ray = maincamera.ScreenPointToRay(pos);
		Plane grounddeterminer = new Plane(planeorient,planePoint);
		float distance= 0;
		if(grounddeterminer.Raycast(ray, out distance)) {		
			worldPosition = ray.GetPoint(distance);
		}
		return worldPosition;
	}
	
	/// <summary>
	/// Returns the ray distance from the mouse to the ground plane, whether or not Raycast
	/// succeeds. Unity sets it to 0 for a parallel ray and to a negative value when the plane is
	/// behind.
	/// </summary>
	private float get3DDistance() {
		Vector3 worldPosition = Vector3.zero;
		
		Ray ray = maincamera.ScreenPointToRay(Input.mousePosition);
		Plane grounddeterminer = new Plane(planeorient,planePoint);
		float distance= 0;
		if(grounddeterminer.Raycast(ray, out distance)) {	
			
		}
		return distance;
	}
	
	/// <summary>
	/// Records the drag start references and zeroes the momentum counters. pinchToZoom2 measures
	/// pan offsets and momentum from these.
	/// </summary>
	private void initDragMap() {
		
		Debug.Log ("VT: Init drag map");
		touchStart = Input.mousePosition;
		
		Vector3 tempposition = new Vector3(Screen.width/2, 0f, Screen.height/2);
		
		touch3DStart = get3DTouchPos(tempposition);
		touchDiff =  Input.mousePosition;
		//had to change this for newversion, should be touchHold = camera.transform.position, but touchHold.y=camera.transform.position.y 
		touchHold = cameramainpos;
		
		touchPlayerPos = maincamera.WorldToScreenPoint(player.transform.position);


		// Only a drag already in progress resumes from the current focus; otherwise pinchToZoom2
		// seeds the start from the player on the first drag frame.
		if(dragMap == true) {
			cameraFocusStart = cameraFocus;
		}
		
		
	
		mousedowncount = 0;
		cameraxmomentum = 0;
		camerazmomentum = 0;
		
		cameraxmomentumcount = 0;
		camerazmomentumcount = 0;
	}
	

	private void testButterflySwipe() {
	}

	private void testMacheteSwipe() {
	}
	
	/// <summary>
	/// Clamps cameramainpos x to the left/right limits and z between the back limit and the forward
	/// limit. zoomBack lowers the back limit by 40. Past x 200 the forward limit shrinks by the
	/// excess, so x 230 lowers it by 30. Also keeps cameraFocus inside the player limits.
	/// </summary>
	private void testCameraLimits() {
		
		float setcameraforwardlimit = cameraforwardlimit;
		int pullback = 0;
		if(zoomBack) {
			pullback = 40;
		}
		
		if(cameramainpos.x<cameraleftlimit) cameramainpos.x = cameraleftlimit;
		if(cameramainpos.x>camerarightlimit) cameramainpos.x = camerarightlimit;

		
		if(cameramainpos.z<camerabacklimit-pullback) cameramainpos.z = camerabacklimit-pullback;
		
		//make border of left portion of town birds eye view
		if(cameramainpos.x>200) {
			setcameraforwardlimit -= (cameramainpos.x-200f);
	
		}
		
		
		if(cameramainpos.z>setcameraforwardlimit)cameramainpos.z = setcameraforwardlimit;
		
		if(cameraFocus.x<playerleftlimit) cameraFocus.x = playerleftlimit;
		if(cameraFocus.x>playerrightlimit) cameraFocus.x = playerrightlimit;

		if(cameraFocus.z<playerbacklimit) cameraFocus.z = playerbacklimit;
		if(cameraFocus.z>playerforwardlimit) cameraFocus.z = playerforwardlimit;
		 
	}
	
	/// <summary>
	/// Clamps the player's x and z to the player limits and writes the position back.
	/// </summary>
	private void testPlayerLimits() {
		Vector3 pos = player.transform.position;
		if(pos.x<playerleftlimit) pos.x = playerleftlimit;
		if(pos.x>playerrightlimit) pos.x = playerrightlimit;
	
		if(pos.z<playerbacklimit) pos.z = playerbacklimit;
		if(pos.z>playerforwardlimit) pos.z = playerforwardlimit;
		player.transform.position = pos;
	}
	
	/// <summary>
	/// Expects limits in the order left, right, forward, back, with at least four entries. The x
	/// offset applies to the first two and the z offset to the last two.
	/// </summary>
	private void setCameraLimits(float[] limits,float xoffset, float zoffset) {
	
		cameraleftlimit = limits[0] + xoffset;
		camerarightlimit = limits[1] + xoffset;
	
		cameraforwardlimit = limits[2] + zoffset;
		
		camerabacklimit = limits[3] + zoffset;
		
	}
	
	
	/// <summary>
	/// Uses the same layout as setCameraLimits, applied to the player bounds.
	/// </summary>
	private void setPlayerLimits(float[] limits, float xoffset, float zoffset) {
		
		playerleftlimit = limits[0] + xoffset;
		playerrightlimit = limits[1] + xoffset;
		
		playerforwardlimit = limits[2] + zoffset;
		playerbacklimit = limits[3] + zoffset;
		Debug.Log ("VT: player right lim = " + playerrightlimit);
		
	}
	
	
	/// <summary>
	/// Starts a net swing: sets the run-then-swipe animation, stops the path controller and its
	/// turning, plays the swing sound 0.2 s later and hides the green marker. It stores the
	/// direction from the player to netPoint, which must be set beforehand.
	/// </summary>
	public void initiateNet() {
		//if not holding net and shovel, swipe does nothing 
		//if player has think net,  swipe is reaction to 3d touch on screen as well as play to 
		playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.RUNTHENSWIPE;
		AnimationState animState = playerOPC.cg.GetComponent<Animation>()["swingnet"];
		animState.speed = 1f;
		playerOPC.forceStop = true;
		playerOPC.speed = 0;
		playerOPC.playershouldrun = false;
		playerOPC.noTurn = true;
		
		sfx.playSoundFXDelayed(SoundFXController.fx.SFX_NET_SWING,.2f);
		
		disableGreenMarker();
		
		netDirection = netPoint  - playerOPC.transform.position;
		
	
		netPending=false;

	}
	
	
	
}

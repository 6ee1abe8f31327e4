/*
 * Manages the player's guidance and feedback as part of PlayerBehaviourScript. It shows a ground
 * marker and a floating arrow at the walk target and lays a trail of path markers along the
 * pathfinder's points. It drops pooled footprints and dust timed to the walk and run animation
 * frames, and it also removes tools, resets the camera and runs the tap-driven hole-filling,
 * plant-picking and vegetable-gathering actions. Each test method runs on a tap: it checks the
 * tool and movement flags, takes the first object within tap range, sets a selection, a busy flag
 * and phase 1, and shows the marker. The matching action methods are called repeatedly and step
 * their phase counter until the animation ends and the flags are cleared.
 */
using UnityEngine;
using JsonFx.Json;

using Facebook.Unity;

using ICSharpCode.SharpZipLib.Zip;


public partial class PlayerBehaviourScript : MonoBehaviour {

	
	/// <summary>
	/// Empty; Unity still calls it after every Update.
	/// </summary>
	void LateUpdate () {

	}

	/// <summary>
	/// Shows the target marker at pos and places the arrow above it. Two is added to scale, so the
	/// usual argument of 1.0 gives a ground scale of 3. timedelay picks the mode: 0 shows both at
	/// once; -1 shows them and restarts the path trail from the player to pos without moving
	/// either; any other value only positions them and stamps greenMarkerEnableDelay, without
	/// activating them or changing their scale.
	/// </summary>
	void enableGreenMarker(Vector3 pos, float timedelay, bool action, float scale)
	{
		Debug.Log ("VT: Marker enabled");

		scale += 2.0f;
		// Action targets tint the marker, arrow and trail cyan-blue; plain walk targets tint them
		// amber.
		if (action) {
			pathColor = new Color (0, 0.8f, 1.0f, 1);
		} else {
			pathColor = new Color (1.0f, 0.8f, 0, 1);
		}

		if (timedelay == 0)
		{
			greenMarker.SetActive (true);
			greenMarkerArrow.SetActive (true);
			// The ground disc always sits at y 0.2, whatever height was passed in.
			pos.y = 0.2f;
			greenMarker.transform.position = pos;
			greenMarker.transform.localScale = new Vector3(scale,scale,scale);

			// Arrow height is 8 when an NPC is targeted, otherwise 5 for actions and 2 for plain
			// walks; it is kept in greenMarkerArrowYPos.
			if (npcTarget != null) {
				greenMarkerArrowYPos = 8.0f;
			
			} else {
				if (action) {
					greenMarkerArrowYPos = 5.0f;
				} else {
					greenMarkerArrowYPos = 2.0f;
				}
			}
			
			pos.y = greenMarkerArrowYPos;
			
			greenMarkerArrow.transform.position = pos;
			
			// Immediate mode clears the timestamp that the delayed mode sets.
			greenMarkerEnableDelay = 0;
		}
		else if (timedelay == -1)
		{
			greenMarker.SetActive(true);
			greenMarkerArrow.SetActive(true);
			greenMarkerEnableDelay = 0;
			// In this mode pos is not applied to either marker; it only becomes the trail's end
			// point.
			initMarkers(player.transform.position, pos);
		}
		else
		{
			pos.y = 0.2f;
			greenMarker.transform.position = pos;

			if (npcTarget != null) {
				greenMarkerArrowYPos = 8.0f;
				
			} else {
				if (action) {
					greenMarkerArrowYPos = 5.0f;
				} else {
					greenMarkerArrowYPos = 2.0f;
				}
			}
			
			pos.y = greenMarkerArrowYPos;

			greenMarkerArrow.transform.position = pos;

			// Delayed mode stamps a time half a second ahead instead of activating anything.
			greenMarkerEnableDelay = Time.time+0.5f;
		}
		
	}

	/// <summary>
	/// Matches enableGreenMarker except in immediate mode, where the arrow is always at height 2
	/// and shifted 2.5 units toward -z, whatever npcTarget and action are.
	/// </summary>
	void enableGreenMarkerWithIcon(Vector3 pos, float timedelay, bool action, float scale, int icon)
	{
		Debug.Log ("VT: Marker enabled");

		scale += 2.0f;
		if (action) {
			pathColor = new Color (0, 0.8f, 1.0f, 1);
		} else {
			pathColor = new Color (1.0f, 0.8f, 0, 1);
		}
		
		if (timedelay == 0)
		{
			greenMarker.SetActive (true);
			greenMarkerArrow.SetActive (true);
			pos.y = 0.2f;
			greenMarker.transform.position = pos;
			greenMarker.transform.localScale = new Vector3(scale,scale,scale);
			
			greenMarkerArrowYPos = 2.0f;
			
			pos.y = greenMarkerArrowYPos;
			pos.z -= 2.5f;
			
			greenMarkerArrow.transform.position = pos;
			
			greenMarkerEnableDelay = 0;
		}
		else if (timedelay == -1)
		{
			greenMarker.SetActive(true);
			greenMarkerArrow.SetActive(true);
			greenMarkerEnableDelay = 0;
			initMarkers(player.transform.position, pos);
		}
		else
		{
			pos.y = 0.2f;
			greenMarker.transform.position = pos;
			
			if (npcTarget != null) {
				greenMarkerArrowYPos = 8.0f;
				
			} else {
				if (action) {
					greenMarkerArrowYPos = 5.0f;
				} else {
					greenMarkerArrowYPos = 2.0f;
				}
			}
			
			pos.y = greenMarkerArrowYPos;
			
			greenMarkerArrow.transform.position = pos;
			
			greenMarkerEnableDelay = Time.time+0.5f;
		}
		
	}

	
	/// <summary>
	/// Hides the marker and arrow, clears the delay stamp, and hides every path marker through
	/// removeMarkers.
	/// </summary>
	public void disableGreenMarker()
	{
		greenMarker.SetActive (false);
		greenMarkerArrow.SetActive (false);
		greenMarkerEnableDelay = 0;
		removeMarkers ();

	}

	/// <summary>
	/// markerAlpha and markerScale are indexed by the same counter, so they must be at least as
	/// long as pathMarkers.
	/// </summary>
	void removeMarkers()
	{
		for (int c=0;c<(int)pathMarkers.Length;c++) 
		{	
			markerAlpha[c] = 1.0f;
			markerScale[c] = 0.5f;
			pathMarkers[c].SetActive (false);
		}

	}
	/// <summary>
	/// Records the start and end of a new trail, hides and resets every path marker, sets the lit
	/// range to 0..1 and drops the cached path points and progress index.
	/// </summary>
	void initMarkers(Vector3 start, Vector3 end)
	{
		pathMarkerStart = start;
		pathMarkerEnd = end;

		for (int c=0;c<(int)pathMarkers.Length;c++) 
		{	
			markerAlpha[c] = 1.0f;
			markerScale[c] = 0.5f;
			pathMarkers[c].SetActive(false);
		}
		
		markerLitStart = 0;
		markerLitEnd = 1;


		pathPoints = null;
		currentPathPoint = 0;
	}

	/// <summary>
	/// Redraws the trail on each call. It fetches the points of the player's current path, spreads
	/// up to pathMarkers.Length markers along them at a fixed stride and hides the ones already
	/// passed. It also enlarges every fourth marker in a pattern that advances on a timer, so the
	/// large markers appear to run along the trail.
	/// </summary>
	void drawMarkers()
	{


		int c;
		
		Quaternion rot = maincamera.transform.rotation;
		
		Vector3 eulers = rot.eulerAngles;

		// With no path found, the trail is hidden before any colour is touched.
		if (playerOPC.noPathFound) {
						removeMarkers ();
						return;
				}
		
		// While the marker is hidden, drawing goes on only if the door arrow is on screen or a
		// house-entry phase is running.
		if (!greenMarker.activeSelf)
		{
			if (doorArrow.transform.position == offscreen && playerEntersHousePhase == 0)
			{
				return;
			}
		}

		greenMarker.GetComponent<Renderer>().material.color = pathColor;
		greenMarkerArrow.GetComponent<Renderer>().material.color = pathColor;
		
		// Decorating hides the trail but keeps the colour update made above.
		if (isDecorating)
		{
			for (c=0;c<(int)pathMarkers.Length;c++) 
			{
				pathMarkers[c].SetActive (false);
			}
			return;
		}

		// Points are fetched afresh on every call from the player's path bank and length.
		pathPoints = pfc.getPathPoints(playerOPC.pathBank, playerOPC.pathLength);
		
		if (pathPoints != null ) 
		{
			// Stride through the points: 50 points and 20 markers give 50/20+1 = 3, so points 0,
			// 3, 6 and so on are used. The minimum of 2 means short paths still skip every other
			// point; 10 points and 20 markers give 0+1, which is raised to 2.
			int pinc = (int)pathPoints.Length/(int)pathMarkers.Length+1;
			
			if (pinc < 2)
			{
				pinc = 2;
			}
			
			// Markers below pathLocation[0] divided by the stride, plus one, are hidden. For
			// example, 7 with a stride of 3 gives 7/3+1 = 3, which hides markers 0 to 2.
			currentPathPoint = playerOPC.pathLocation[0]/pinc+1;
			int d = 0;	
			for (c=0;c<(int)pathPoints.Length;c+=pinc) 
			{
				
				if (d >= (int)pathMarkers.Length)
				{
					break;
				}
				
				if (d < currentPathPoint) 
				{
					pathMarkers[d].SetActive (false);
				}
				else
				{
					pathMarkers[d].SetActive (true);
				}

				// runMarkers cycles through 0 to 3, so each marker whose index mod 4 matches it is
				// drawn large.
				if (runMarkers == (d & 3))
				{
					pathMarkers[d].transform.localScale = largePathMarker;
				}
				else
				{
					pathMarkers[d].transform.localScale = smallPathMarker;
				}

				pathMarkers[d].GetComponent<Renderer>().material.color = pathColor;
				
				Vector3 pnt = pathPoints[c];
				pnt.y = 0.45f;
				
				// Inside this fixed x/z rectangle, markers are raised from 0.45 to 1.4.
				if (pnt.x >= -148 && pnt.x <= -136 && pnt.z > 14 && pnt.z < 36)
				{
					pnt.y = 1.4f;
				}
				
				pathMarkers[d].transform.position = pnt;
				pathMarkers[d].transform.rotation = rot;
				
				d++;
			}
			
			// Markers left over after the points run out are hidden.
			for (;d<(int)pathMarkers.Length;d++)
			{
				pathMarkers[d].SetActive(false);
			}
			
			
			
			// The pattern advances every 0.125 s while running and every 0.25 s otherwise; the
			// mask wraps 3 back to 0.
			if (Time.time > runMarkerTimer)
			{
				runMarkers++;
				runMarkers &= 3;
				
				if (playerOPC.playershouldrun)
				{
					runMarkerTimer = Time.time+0.125f;
				}
				else
				{
					runMarkerTimer = Time.time+0.25f;
				}
			}
			
			return;
		}
	}

	/// <summary>
	/// Moves the skid particle system to the player's position at ground level and starts it.
	/// </summary>
	public void playSkidDust()
	{
		Vector3 skidpos = player.transform.position;
		skidpos.y = 0.0f;
		skidDust.transform.position = skidpos;
		skidDust.Play ();
	}

	public void stopSkidDust()
	{
		skidDust.Stop ();
		
		Debug.Log ("VT: skidDust.Stop ()");
	}


	/// <summary>
	/// Handles one footstep at pos and is skipped during house-entry phases 3 to 5 and above 12. It
	/// counts the step, puffs dust from alternating feet while running outdoors, and raycasts to
	/// choose a hard or soft footstep sound. When the ray hits layer 15 or nothing at all, it also
	/// places a pooled footprint.
	/// </summary>
	void initFootPrint(Vector3 pos)
	{
		if (playerEntersHousePhase > 2 && playerEntersHousePhase < 6)
		{
			return;
		}

		if (playerEntersHousePhase > 12)
		{
			return;
		}

		if (portraitGrabber.totalPortraits > 0)
		{
			// Steps are credited to the most recent portrait entry; with no portraits, nothing is
			// counted.
			portraitGrabber.pmStats[portraitGrabber.totalPortraits-1,PortraitGrabber.TOTALSTEPS]++;
		}

		int c;
		
		Vector3 ascreenpoint = maincamera.WorldToScreenPoint(pos);
		// Screen y grows upward, so subtracting 20 aims the ray 20 pixels below the foot on
		// screen.
		ascreenpoint.y -= 20;
		
		Ray aray = maincamera.ScreenPointToRay(ascreenpoint);
		
		Plane plane = new Plane (planeorient, planePoint);
		
		float distance = 0.0f;
		Vector3 ulpos = Vector3.zero;
		
		RaycastHit hit;
		// Dust is shown only while the run clip is enabled and the player is not inside.
		if (playerOPC.cg.GetComponent<Animation>()["run"].enabled && !isInside)
		{
			Vector3 dustpos = pos;
			dustpos.y = 0.2f;

			if (whichFoot == 0)
			{
				rightFootDust.transform.position = dustpos;
				rightFootDust.Play();
			}
			else
			{
				leftFootDust.transform.position = dustpos;
				leftFootDust.Play();
			}

			// whichFoot toggles between 0 and 1, so the right and left dust systems take turns.
			whichFoot = 1 - whichFoot;
		}
		if (Physics.Raycast(aray, out hit))
		{
			if (hit.collider.gameObject.layer == 16 && weather != weatherType.SNOWING)
			{
				// Five footstep sounds are played in turn, which relies on five consecutive enum
				// values from each 1 entry. Layer 16 sounds like path (the hard steps) unless it is
				// snowing; everything else sounds like mud (the soft steps).
				sfx.playSoundFX((SoundFXController.fx)((int)SoundFXController.fx.SFX_FOOTSTEP_HARD1+(nextfootstep%5)));
			}
			else
			{
				sfx.playSoundFX((SoundFXController.fx)((int)SoundFXController.fx.SFX_FOOTSTEP_SOFT1+(nextfootstep%5)));
			}
			nextfootstep++;
			
			
			// A hit on any layer other than 15 ends the step here with sound only.
			if (hit.collider.gameObject.layer != 15)
			{
				return;
			}
		}
		
		int foundfp = 0;
		// Pool of 16 footprints: the first inactive one is reused, and if all 16 are showing the
		// step leaves no print.
		for (c=0;c<16;c++)
		{
			if (!(footprints[c].activeSelf)) 
			{
				footprints[c].SetActive (true);
				footprints[c].transform.position = pos;
				
				Quaternion rot = player.transform.rotation;
				
				Vector3 eulers = rot.eulerAngles;
				
				Quaternion fprot = footprints[c].transform.rotation;
				Vector3 fpeulers = fprot.eulerAngles;
				
				Vector3 fpscale = new Vector3(0.75f,0.75f,0.75f);
				footprints[c].transform.localScale = fpscale;
				
				// The print takes only the player's yaw and keeps its own x and z rotation.
				fpeulers.y = eulers.y;
				
				fprot.eulerAngles = fpeulers;
				
				footprints[c].transform.rotation = fprot;
				
				// A print starts at alpha 0.7 and is faded by drawFootPrints.
				footPrintAlpha[c] = 0.7f;
				break;
			}
			foundfp++;
		}
	}

	/// <summary>
	/// Samples the walk and run animation frames to drop a right and then a left footprint once per
	/// stride, and fades each active print. pWalkCycle and pRunCycle make each foot fire only once
	/// per loop, even though several frames fall inside a trigger window.
	/// </summary>
	void drawFootPrints()
	{
		if (playerOPC.cg == null)
		{
			return;
		}

		int c;
		if (playerOPC.cg.GetComponent<Animation>()["walk"].enabled)
		{
			AnimationState state = playerOPC.cg.GetComponent<Animation>()["walk"];
			
			// The frame count comes from clip length times frame rate, and the modulo folds looped
			// playback time back into one cycle.
			int frames = (int)(state.length * state.clip.frameRate);
			
			int currentframe = (int)(state.time * state.clip.frameRate) % frames;
			
			// Work happens only when the frame number changes, so repeat calls on the same frame
			// do nothing.
			if (currentframe != pWalkFrame) 
			{
				// Frames 0 to 3 rearm the cycle; the right foot fires in frames 4 to 7 and the
				// left in 26 to 29.
				if (currentframe < 4)
				{
					pWalkCycle = 0;
				}
				Vector3 lfpos = playerOPC.cg.npcLeftFoot.transform.position;
				Vector3 rfpos = playerOPC.cg.npcRightFoot.transform.position;
				
				lfpos.y = 0.4f;
				rfpos.y = 0.4f;
				
				// Walking prints are nudged 0.3 toward -z; running prints are not.
				lfpos.z -= 0.3f;
				rfpos.z -= 0.3f;
				
			
				if (currentframe >= 4 && currentframe < 8 && pWalkCycle == 0)
				{
					initFootPrint (rfpos);
					pWalkCycle = 1;
				}

				if (currentframe >= 26 && currentframe < 30 && pWalkCycle == 1)
				{
					initFootPrint (lfpos);
					pWalkCycle = 2;
				}
				
				pWalkFrame = currentframe;
			}
		}
		
		if (playerOPC.cg.GetComponent<Animation>()["run"].enabled)
		{
			AnimationState state = playerOPC.cg.GetComponent<Animation>()["run"];
			
			// The run cycle is taken as 27 frames rather than measured from the clip.
			int frames = 27;
			
			int currentframe = (int)(state.time * state.clip.frameRate) % frames;

			if (currentframe != pRunFrame) 
			{
				// A run rearms in frames 0 to 1 or 23 to 26; the right foot fires in 2 to 9 and
				// the left from frame 15 on.
				if (currentframe < 2 || currentframe >22)
				{
					pRunCycle = 0;
				}
				Vector3 lfpos = playerOPC.cg.npcLeftFoot.transform.position;
				Vector3 rfpos = playerOPC.cg.npcRightFoot.transform.position;
				
				lfpos.y = 0.4f;
				rfpos.y = 0.4f;


				
				if (currentframe >= 2 && currentframe < 10 && pRunCycle == 0)
				{
					initFootPrint (rfpos);
					pRunCycle = 1;
				}
				
				if (currentframe >= 15 && pRunCycle == 1)
				{
					initFootPrint (lfpos);
					pRunCycle = 2;
				}
				
				pRunFrame = currentframe;
			}
		}
		
		
		for (c=0;c<16;c++)
		{
			if (footprints[c].activeSelf)
			{
				footprints[c].GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,footPrintAlpha[c]);

				// Fades 0.5 alpha per second, so a print starting at 0.7 lasts about 1.4 s. The
				// colour is set before the decrement, so the last alpha shown is above zero.
				footPrintAlpha[c] -= Time.smoothDeltaTime*0.5f;
				if (footPrintAlpha[c] <= 0)
				{
					footprints[c].SetActive(false);
				}
			}
		}
	}


	/// <summary>
	/// While the mouse button is held, three strips in the bottom 40 pixels of the screen (x scaled
	/// by touchxadj) control the HUD clock. The strip from 380 to 430 steps one minute back, 430 to
	/// 472 returns to automatic time, and 472 to 522 steps one minute forward. It acts on every
	/// call while the button is held, so the clock moves one minute per call.
	/// </summary>
	void doTimeOfDayControl()
	{
		Vector2 mpos = Input.mousePosition;
		if (isDecorating)
		{
			return;
		}

		if (!Input.GetMouseButton(0))
		{
			return;
		}
		
		if (mpos.x >= 380*touchxadj && mpos.x < 430*touchxadj && mpos.y < 40)
		{
			hudcontrol.settingTimeManually = true;
			hudcontrol.timeofdayminutes--;
			// Borrow: minute -1 becomes 59 and the hour drops, with 0 wrapping to 23; 00:00
			// becomes 23:59.
			if (hudcontrol.timeofdayminutes < 0)
			{
				hudcontrol.timeofdayminutes += 60;
				hudcontrol.timeofdayhours--;
				if(hudcontrol.timeofdayhours < 0)
				{
					hudcontrol.timeofdayhours = 23;
				}
			}
		}
		
		if (mpos.x >= 430*touchxadj && mpos.x < 472*touchxadj && mpos.y < 40)
		{
			hudcontrol.settingTimeManually = false;
		}
		
		if (mpos.x >= 472*touchxadj && mpos.x < 522*touchxadj && mpos.y < 40)
		{
			hudcontrol.settingTimeManually = true;
			hudcontrol.timeofdayminutes++;
			// Carry: minute 60 becomes 0 and the hour rises, with 23 wrapping to 0; 23:59 becomes
			// 00:00.
			if (hudcontrol.timeofdayminutes >= 60)
			{
				hudcontrol.timeofdayminutes -= 60;
				hudcontrol.timeofdayhours++;
				if (hudcontrol.timeofdayhours > 23)
				{
					hudcontrol.timeofdayhours = 0;
				}
			}
		}
		
	}

	/// <summary>
	/// Puts away any held tool. It hides the marker and trail, hides each held tool's model, clears
	/// its HUD icon and clears its flag and pending action. Unless a planting, fertilising,
	/// gathering or filling action is running, it also stops the player and clears usingAxe.
	/// </summary>
	public void removePlayerTool()
	{
		disableGreenMarker ();
		
		if (playerHasShovel)
		{
			playerOPC.cg.shovel.SetActive(false);
			// The icon index is the base tool ID plus the tool's level, so each upgrade level has
			// its own entry.
			hudcontrol.disableSelectedIcon(HUDControl.UIObjectID.TOOL, (int)(HUDControl.ToolID.SHOVEL+shovelLevel), 0);
			
			playerHasShovel = false;
			
			digPending = false;
		}

		if (targetWithPlant){
			targetWithPlant=false;
			shovelTarget.SetActive(false);
			shovelLabel.gameObject.SetActive(false);
		}

		if (playerHasNet) 
		{
			playerOPC.cg.butterflyNet.SetActive (false);
			// During an action the net is lowered by crossfading to walk; otherwise the stopnet
			// animation is used.
			if (playerPlanting || playerGatheringPlant || playerGatheringVeg || playerGatheringObject || playerFillingHole)
			{
				playerOPC.cg.GetComponent<Animation>().CrossFade("walk");
			}
			else
			{
				playerOPC.cg.GetComponent<Animation>().CrossFade("stopnet");
			}
			hudcontrol.disableSelectedIcon(HUDControl.UIObjectID.TOOL, (int)(HUDControl.ToolID.NET+netLevel), 0);
			
			playerHasNet=false;
			
			distanceMoveWithNet=false;
			checkDoubleTapHold=false;
			
			netPending = false;
		}

		if (playerHasMachete)
		{
			playerOPC.cg.machete.SetActive(false);
			hudcontrol.disableSelectedIcon(HUDControl.UIObjectID.TOOL, (int)(HUDControl.ToolID.MACHETE+macheteLevel), 0);
			
			playerHasMachete = false;
		}

		if (playerHasPickaxe)
		{
			playerOPC.cg.pickaxe.SetActive(false);
			hudcontrol.disableSelectedIcon(HUDControl.UIObjectID.TOOL, (int)(HUDControl.ToolID.PICKAXE+pickaxeLevel), 0);
			
			playerHasPickaxe = false;
			
			pickaxePending = false;
		}

		if (playerHasAxe)
		{
			playerOPC.cg.axe.SetActive(false);
			hudcontrol.disableSelectedIcon(HUDControl.UIObjectID.TOOL, (int)(HUDControl.ToolID.AXE+axeLevel), 0);
			
			playerHasAxe = false;
			axePending = false;
		}

		if (playerHasWateringCan)
		{
			playerOPC.cg.wateringCan.SetActive(false);
			hudcontrol.disableSelectedIcon(HUDControl.UIObjectID.TOOL, (int)(HUDControl.ToolID.WATERINGCAN+wateringcanLevel), 0);
			
			playerHasWateringCan = false;
		}

		// A running action keeps control of the player's movement, so the stop below is skipped.
		if (playerFertilizing || playerPlanting || playerGatheringPlant || playerGatheringVeg || playerGatheringObject || playerFillingHole) 
		{
			return;
		}

		playerOPC.forceStop = true;
		playerOPC.speed = 0.0f;
		
		usingAxe = false;
	}

	/// <summary>
	/// Moves the camera target straight to the player, since dividing by 1.0 takes the full step. x
	/// matches the player, z is 10 plus zoomin units toward -z, height returns to camerayposinit,
	/// and the z distance is 1.5 times that height.
	/// </summary>
	void resetCameraToStandardPosition()
	{
		cameramainpos.x += (player.transform.position.x-cameramainpos.x)/1.0f;

		cameramainpos.y = camerayposinit;
		cameramainpos.z += ((player.transform.position.z-10-zoomin)-cameramainpos.z)/1.0f;

		cameraZdistance = cameramainpos.y*1.5f;
	}

	/// <summary>
	/// Same move as the standard reset, but with the height fixed at 10, which makes
	/// cameraZdistance 15.
	/// </summary>
	void resetCameraToDecoratePosition()
	{
		cameramainpos.x += (player.transform.position.x-cameramainpos.x)/1.0f;
		
		cameramainpos.y = 10;
		cameramainpos.z += ((player.transform.position.z-10-zoomin)-cameramainpos.z)/1.0f;
		
		cameraZdistance = cameramainpos.y*1.5f;
	}

	/// <summary>
	/// Tap test for filling a hole, allowed only with a shovel, while distanceMove is off and when
	/// not already filling. The first hole within tap range 1.0 is selected, fill phase 1 starts
	/// and the marker is shown at once. Returns true only when a hole was taken.
	/// </summary>
	bool testHoleFilling(Vector3 hitPoint)
	{
		if (!playerHasShovel)
		{
			return false;
		}

		if (distanceMove)
		{
			return false;
		}

		if (playerFillingHole)
		{
			return false;
		}

		for (int c=0;c<totalholes;c++)
		{
			if (holes[c] == null)
			{
				continue;
			}

			Vector3 villagePosition = holes[c].transform.position;
			
			if (testTapOnObject(villagePosition, 1.0f) != -1)
			{
				Debug.Log ("VT: Tap on Hole");
				
				playerHoleSelected = holes[c];
				
				playerFillingHole = true;
				playerHoleFillingPhase = 1;
				playerHoleNumberSelected = c;
				
				holeFilled = false;
				holeRemoved = false;

				enableGreenMarker (villagePosition, 0,true, 1.0f);

				playerOPC.noTurn = false;
				
				return true;
			}
		}
		return false;
		
	}

	/// <summary>
	/// Runs one step of the fill sequence per call. Phase 1 stops the player and hides the marker,
	/// phase 2 turns toward the hole, and phase 3 starts the FILLHOLE animation. Phase 4 follows
	/// the fillhole clip's frame to throw dirt, remove the hole and play sounds until the clip
	/// stops, then frees the player.
	/// </summary>
	void doHoleFillingAction()
	{
		float frameadj = Time.smoothDeltaTime*60.0f;

		switch(playerHoleFillingPhase)
		{
		case 1:
			
			playerOPC.forceStop = true;
			
			Debug.Log ("VT: mpw 9");
			
			playerOPC.playershouldrun = false;
			
			
			playerHoleFillingPhase=2;
			disableGreenMarker();
			holeRemoved = false;
			
			break;
			
		case 2:
			
			Vector3 horsedir = (playerHoleSelected.transform.position - player.transform.position);
			
			Debug.Log ("VT: weeddir = "+horsedir);
			playerOPC.RotateTowards2(horsedir, 100.0f);
			
			playerHoleFillingPhase = 3;
			break;
			
		case 3:
			
			playerOPC.ignoreIdle = true;
			playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.FILLHOLE;
			playerHoleFillingPhase = 4;
			
			holeFillSoundPhase = 0;
			break;
			
		case 4:
			
			// A lerp factor of 1.0 puts the shovel straight into the digging hold position.
			playerOPC.cg.shovel.transform.localPosition = Vector3.Lerp(playerOPC.cg.shovel.transform.localPosition, holdShovelDigging, 1.0f);
			
			AnimationState state = playerOPC.cg.GetComponent<Animation>()["fillhole"];
			
			// cf is the current clip frame; 0.5 s at 30 fps gives frame 15.
			float cf = state.time*state.clip.frameRate;
			
			state.speed = 1.0f;
			
			// Between frames 8 and 60, the first call places and resets the dirt emitter at the
			// hole, and later calls emit 4 particles every 0.25 s.
			if (cf > 8 && cf < 60)
			{
				if (!holeFilled)
				{
					Vector3 partpos = playerHoleSelected.transform.position;
					
					if (childAdopted)
					{
						adoptedChild.GetComponent<NPCControl>().mayorFillPoint = partpos;
					}
					
					partpos.y = 1;
					
					shovelFillDirt.transform.position = partpos;
					shovelFillDirt.Stop();	
					shovelFillDirt.Clear();
					
					holeFilled = true;
					dirtFillTime = Time.time+0.25f;
				}
				else
				{
					if (Time.time > dirtFillTime)
					{
						shovelFillDirt.Emit(4);
						dirtFillTime = Time.time+0.25f;
					}
				}
			}
			
			// After frame 20 the hole is removed once, guarded by holeRemoved.
			if (cf > 20)
			{
				if (!holeRemoved)
				{
					removeHole(playerHoleNumberSelected);
					
					holeRemoved = true;
					
					if (childAdopted)
					{
						adoptedChild.GetComponent<NPCControl>().advanceChildLearning(2);

					}
				}
			}

			// Sounds play in order, each once: earth fill after frame 8, then pat after frame 54.
			if (holeFillSoundPhase == 0 && cf > 8)
			{
				holeFillSoundPhase = 1;
				
				sfx.playSoundFXDelayed(SoundFXController.fx.SFX_SHOVEL_FILL_EARTH,0.2f);
			}
			else if (holeFillSoundPhase == 1 && cf > 54)
			{
				holeFillSoundPhase = 2;
				
				sfx.playSoundFXDelayed(SoundFXController.fx.SFX_SHOVEL_PAT_EARTH,0.2f);
			}
			
			
			// When the clip stops, the player goes back to the path controller and an event names
			// the shovel by level: 0, 1, or anything higher as gold.
			if (!playerOPC.cg.GetComponent<Animation>()["fillhole"].enabled)
			{
				playerFillingHole = false;
				playerHoleFillingPhase = 0;
				playerOPC.ignoreIdle = false;
				playerOPC.pathControllerActive = true;
				
				if (shovelLevel == 0)
				{
					swrve.sendCustomEvent("VT.ECONOMY.CLEAN_TOWN", "itemID", "brass shovel");
				}
				else if (shovelLevel == 1)
				{
					swrve.sendCustomEvent("VT.ECONOMY.CLEAN_TOWN", "itemID", "silver shovel");
				}
				else
				{
					swrve.sendCustomEvent("VT.ECONOMY.CLEAN_TOWN", "itemID", "gold shovel");
				}
			}
			break;
		}
		
	}



	/// <summary>
	/// Tap test for picking, skipped while holding a net, watering can or shovel, or while
	/// distanceMove is on. For the first plant within tap range 2.0 it checks the inventory and, if
	/// the plant qualifies, selects it and walks the player there. Returns true when the tap was
	/// used.
	/// </summary>
	bool testPlantGathering(Vector3 hitPoint)
	{
		if (playerHasNet)
		{
			return false;
		}

		if (playerHasWateringCan)
		{
			return false;
		}

		if (playerHasShovel)
		{
			return false;
		}
		if (distanceMove)
		{
			return false;
		}

		//	check if player inventory space is open
		bool isInventoryFull = hudcontrol.isInventoryFull (false);

		for (int d=0;d<plantControl.totalPlants;d++)
		{
				//	player tap on plant
				if (plantControl.plantObject[d] == null)
				{
					continue;
				}

				// Plant grid coordinates are doubled to get world units; grid (3, 5) becomes world
				// (6, 0.2, 10).
				Vector3 plantPosition = new Vector3(plantControl.plantX[d]*2,0.2f,plantControl.plantZ[d]*2);
				
				if (testTapOnObject (plantPosition, 2.0f) != -1) 
				{
					bool nocheck = false;
					// Ripe carrot, beetroot and basil skip the inventory check. For other plants a
					// full inventory ends the test here, returning true so the tap still counts as
					// handled.
					if (plantControl.plantID[d] == (int)PlantControl.plantType.RIPECARROT || plantControl.plantID[d] == (int)PlantControl.plantType.RIPEBEETROOT || plantControl.plantID[d] == (int)PlantControl.plantType.RIPEBASIL)
					{
						nocheck = true;
					}
					else 
					{	
						if (isInventoryFull)
						{
							//	inventory space not available
							hudcontrol.isInventoryFull(true);
							return true;
						}
					}

					// && binds tighter than ||, so a plant qualifies if its growth is complete, or
					// if its ID is at or past RIPECARROT and is not RIPEMINT.
					if (plantControl.plantGrowthComplete[d] || plantControl.plantID[d] >= (int)PlantControl.plantType.RIPECARROT && plantControl.plantID[d] != (int)PlantControl.plantType.RIPEMINT)
					{
						playerPlantSelected = plantControl.plantObject[d];
						
						playerGatheringPlant = true;
						playerGatheringPlantPhase = 1;
						playerPlantNumberSelected = d;
						
						enableGreenMarker(plantPosition, 0, true, 1.0f);
						initMarkers (player.transform.position, plantPosition);
						
						Debug.Log ("VT: mpw 10");
						makePlayerWalkTo(plantPosition, true);
						
						return true;
					}
				}
		}
		return false;
	}


	/// <summary>
	/// Steps the pick sequence, and a null selection resets it to phase 0. Phase 1 waits for the
	/// player to come within 1.5 units, and phase 2 turns to the plant. From there, IDs below
	/// RIPECARROT and RIPEMINT go to phase 3, which asks first; others go straight to phase 4,
	/// which starts PULLWEED. Phase 5 carries the plant to the hand and finishes, and phase 6
	/// cancels.
	/// </summary>
	void doPlantGatheringAction()
	{
		float frameadj = Time.smoothDeltaTime*60.0f;

		if (playerPlantSelected == null)
		{
			Debug.Log ("VT: No plant");
			playerGatheringPlantPhase = 0;
			return;
		}


		
		switch(playerGatheringPlantPhase)
		{
		case 1:
			
			if (Vector3.Distance(player.transform.position, playerPlantSelected.transform.position) < 1.5f)
			{
				playerOPC.setTargetReached();
				
				playerOPC.playershouldrun = false;
				
				
				playerGatheringPlantPhase=2;
				disableGreenMarker();
				
				
				plantSelectedPos = playerPlantSelected.transform.position;
				plantHoleCreated = false;
				
				// Sets the half-second window during which phase 3 discards mouse input.
				pickDelay = Time.time+0.5f;
			}
			
			break;
			
		case 2:

			//	turn to face plant
			
			Vector3 plantdir = (playerPlantSelected.transform.position - player.transform.position);
			
			playerOPC.RotateTowards2(plantdir, 100.0f);
			
			if (plantControl.plantID[playerPlantNumberSelected] < (int)PlantControl.plantType.RIPECARROT || plantControl.plantID[playerPlantNumberSelected] == (int)PlantControl.plantType.RIPEMINT)
			{
				playerGatheringPlantPhase = 3;
			}
			else
			{
				playerGatheringPlantPhase = 4;
			}
			break;

		case 3:
			//	show pick button and waiting for tap pick or not ok
			if (Vector3.Distance(player.transform.position, playerPlantSelected.transform.position) > 3)
			{
				//	cancel pick, not in range
				playerGatheringPlantPhase = 6;

			}
			else if (!playerOPC.cg.npcBody.GetComponent<Renderer>().isVisible)
			{
				//	cancel pick, not visible
				playerGatheringPlantPhase = 6;
				
			}
			else if (Time.time < pickDelay)
			{
				//	before menu appears, absorb mouse clicks
				resetMouse();
				
			}
			else
			{
				// The labels sit on either side of the plant's screen point: Pick 150 pixels left,
				// Cancel 32 right, both 50 below, all scaled by the touch adjustments.
				Vector3 pos = maincamera.WorldToScreenPoint(playerPlantSelected.transform.position);
				
				
				pickLabel.gameObject.SetActive(true);
				pickLabel.pixelInset = new Rect(pos.x-150*touchxadj, pos.y-50*touchyadj, 128*touchxadj, 44*touchyadj);
				
				pickCancelLabel.gameObject.SetActive(true);
				pickCancelLabel.pixelInset = new Rect(pos.x+32*touchxadj, pos.y-50*touchyadj, 128*touchxadj, 44*touchyadj);
				
				if (hudcontrol.testIconTapped(pickLabel, 2.0f*touchyadj))
				{
					playerGatheringPlantPhase = 4;
				}
				else if (hudcontrol.testIconTapped(pickCancelLabel, 2.0f*touchyadj))
				{
					playerGatheringPlantPhase = 6;
				}
				
				break;
			}
			
			
			break;
			
		case 4:
			
			pickLabel.gameObject.SetActive(false);
			pickCancelLabel.gameObject.SetActive(false);
			
			playerOPC.ignoreIdle = true;
			playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.PULLWEED;
			
			playerGatheringPlantPhase = 5; 
			
			plantPickScale = 1.0f;
			
			
			
			break;
			
		case 5:
			//	pull up weed
			
			
			AnimationState state = playerOPC.cg.GetComponent<Animation>()["pullweed"];
			
			float cf = state.time*state.clip.frameRate;
			
			state.speed = 1.0f;
			
			// After frame 20 the plant leaves the ground. The first pass removes the earth bump,
			// then either leaves a saved hole (IDs below RIPECARROT, or RIPEMINT) or reports the
			// pulled weed. Every later call draws the plant toward the hand.
			if (cf > 20)
			{
				//	detach from ground and place in hand
				
				if (!plantHoleCreated)
				{
					
					plantControl.removeEarthBump(playerPlantNumberSelected);
					
					if (plantControl.plantID[playerPlantNumberSelected] < (int)PlantControl.plantType.RIPECARROT || plantControl.plantID[playerPlantNumberSelected] == (int)PlantControl.plantType.RIPEMINT)
					{
						initHole(plantSelectedPos, true);
						saveHoles();
					}
					else
					{
						mrsMottershead.setActionComplete(MrsMottersheadControl.playerRequiredActions.PULLWEED);
					}
					
					plantHoleCreated = true;
					
					
					if (plantControl.plantID[playerPlantNumberSelected] < (int)PlantControl.plantType.RIPECARROT || plantControl.plantID[playerPlantNumberSelected] == (int)PlantControl.plantType.RIPEMINT)
					{
						sfx.playSoundFXDelayed(SoundFXController.fx.SFX_PICK_FLOWER,0.2f);
						
						tutorialControl.setTutorialPointOverRide(28);
					}
					else
					{
						swrve.sendCustomEvent("VT.ECONOMY.CLEAN_TOWN", "itemID", "weed");
						
						sfx.playSoundFXDelayed(SoundFXController.fx.SFX_WEED_PULL,0.25f);
						
						if (plantControl.plantID[playerPlantNumberSelected] == 28)
						{
							reduceSwarmTotal();
						}
						
						if (childAdopted)
						{
							adoptedChild.GetComponent<NPCControl>().advanceChildLearning(2);
							adoptedChild.GetComponent<NPCControl>().mayorWeedingPoint = adoptedChild.transform.position;
						}
						
					}
					
				}
				
				//	Move weed to hand point
				playerPlantSelected.transform.position = Vector3.Slerp(playerPlantSelected.transform.position, playerOPC.cg.npcHoldPoint.transform.position, 0.25f*frameadj);
				
				Quaternion barnrot = playerOPC.cg.npcHoldPoint.transform.rotation;
				Vector3 eulers = barnrot.eulerAngles;
				
				// Only the hold point's x and z rotation are kept; yaw is zeroed.
				eulers.y = 0;
				
				barnrot.eulerAngles = eulers;
				
				playerPlantSelected.transform.rotation = Quaternion.Slerp(playerPlantSelected.transform.rotation, barnrot,1.0f*frameadj);
				
				Vector3 plantScale = new Vector3(plantPickScale,plantPickScale,plantPickScale);
				
				// Shrinks 0.01 per frame at 60 fps (frameadj is 1 there) and is held between 0.25
				// and 0.5. From its start of 1.0 it drops to 0.5 at once, then reaches 0.25 about
				// 25 frames later.
				plantPickScale-=(0.01f*frameadj);
				if (plantPickScale < 0.25f) 
				{
					plantPickScale = 0.25f;
				}
				
				if (plantPickScale > 0.5f) 
				{
					plantPickScale = 0.5f;
				}
				
				playerPlantSelected.transform.localScale = plantScale;
				
			}
			
			// When the clip ends, picked plants go to the inventory with their watered time and
			// fertilised state, weeds count toward the latest portrait's stats, and the scene
			// object is destroyed.
			if (!playerOPC.cg.GetComponent<Animation>()["pullweed"].enabled) 
			{
				playerGatheringPlant = false;
				playerGatheringPlantPhase = 0;
				playerOPC.ignoreIdle = false;
				playerOPC.pathControllerActive = true;
				
				if (plantControl.plantID[playerPlantNumberSelected] < (int)PlantControl.plantType.RIPECARROT || plantControl.plantID[playerPlantNumberSelected] == (int)PlantControl.plantType.RIPEMINT)
				{
					hudcontrol.addObjectToInventoryWithData(HUDControl.UIObjectID.PLANT, plantControl.plantID[playerPlantNumberSelected], false, 0, plantControl.plantWateredTime[playerPlantNumberSelected], plantControl.plantFertilized[playerPlantNumberSelected]);
				}
				else
				{
					if (portraitGrabber.totalPortraits > 0)
					{
						portraitGrabber.pmStats[portraitGrabber.totalPortraits-1,PortraitGrabber.TOTALWEEDS]++;
					}
				}
				
				Destroy(playerPlantSelected);
				playerPlantSelected = null;
			}
			break;

		case 6:
			//	tapped no ok
			
			playerGatheringPlant = false;
			playerGatheringPlantPhase = 0;
			playerOPC.ignoreIdle = false;
			playerOPC.pathControllerActive = true;

			pickLabel.gameObject.SetActive(false);
			pickCancelLabel.gameObject.SetActive(false);
			
			ignoremouseup = true;
			
			break;
		}
		

	}



	/// <summary>
	/// Tap test for harvesting, with the same tool and movement gates as plant picking. The first
	/// vegetable within tap range 2.0 that has finished growing, with room in the inventory, is
	/// selected; the marker and trail are set and the player walks there. A full inventory or an
	/// unripe vegetable lets the loop try later entries.
	/// </summary>
	bool testVegGathering(Vector3 hitPoint)
	{
		if (playerHasNet)
		{
			return false;
		}
		
		if (playerHasWateringCan)
		{
			return false;
		}

		if (playerHasShovel)
		{
			return false;
		}
		
		if (distanceMove)
		{
			return false;
		}

		for (int d=0;d<farmingControl.totalVeg;d++)
		{
			if (farmingControl.vegObjects[d] == null)
			{
				continue;
			}

				//	player tap on plant
				
				Vector3 plantPosition = farmingControl.vegObjects[d].transform.position;
				
				if (testTapOnObject (plantPosition, 2.0f) != -1) 
				{
					if (!(hudcontrol.isInventoryFull(true)))
					{
						if (farmingControl.vegGrowthComplete[d] == true && hudcontrol.isInventoryFull(true) == false)
						{
							playerPlantSelected = farmingControl.vegObjects[d];
							
							playerGatheringVeg = true;
							playerGatheringVegPhase = 1;
							playerPlantNumberSelected = d;
							
							enableGreenMarker(plantPosition, 0, true, 1.0f);
							initMarkers (player.transform.position, plantPosition);
							
							Debug.Log ("VT: mpw farming");
							makePlayerWalkTo(plantPosition, true);

							return true;
						}
					}



				}
		}
		return false;
	}
}

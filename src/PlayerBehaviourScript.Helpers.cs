using System;
using UnityEngine;
using Prime31;
using UnityEngine.UI;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public partial class PlayerBehaviourScript : MonoBehaviour {

	public enum ROOMIDS {
	
		ROOM 		= 0,
		MUSEUM_LOBBY 	= 1,
		MUSEUM_BUGS	= 2,
		GENERAL_STORE	= 3,
		CAVE		= 4,
		TOWN_HALL	= 5,
		BANK		= 6,
		TENT		= 7,
		MUSEUM_PLANTS	= 8,
		MUSEUM_MINERALS	= 9,
		CLOTHES_STORE	= 10,
		NPC_ROOM	= 11,
		CINEMA_LOBBY	= 12
	}
	
	private enum animationType {
		IDLE	= 0,
		WALK	= 1,
		RUN	= 2
	}
	
	public enum playerActionType {
		NONE,
		PLAYERHASNET,
		PLAYERHASSHOVEL,
		PLAYERISWEEDING,
		PLAYERISPLANTING
	}

	public enum weatherType {
		SUNNY,
		RAINING,
		SNOWING,
		CLOUDY,
		FOGGY,
		STARTRAINING,
		STOPRAINING,
		STARTSNOWING,
		STOPSNOWING
	};
	
	/// <summary>
	/// Jumps the game clock by 8 hours (28800 seconds) and steps the hour counter once per hour, so
	/// grass updates, day rollover and the five o'clock reset all happen as they would in real
	/// time.
	/// </summary>
	public void timeAdvance() {
		hudcontrol.timeofdayAdvance +=28800;
		systemTime = getSystemTime();

		for (int i = 0; i < 8; i++) {
			hudcontrol.timeofdayhours++;
			hudcontrol.timeofdayhours%=24;
			// Hour 0 after the modulo means midnight was passed, e.g. 20 plus 8 steps crosses 0
			// once and adds one day.
			if (hudcontrol.timeofdayhours==0) {
				hudcontrol.timeofdaydays++;
				
			}
			setRandomGrass();
		
			// check for five oclock
			if (hudcontrol.timeofdayhours==5) {
				fiveOClockReset = true;
			}
		}	
		// The advance, day and hour are saved right away, so the offset that getSystemTime adds is
		// still there after a restart.
		PlayerPrefs.SetLong("TODA",hudcontrol.timeofdayAdvance);
		PlayerPrefs.SetInt("TODAD",hudcontrol.timeofdaydays);
		PlayerPrefs.SetInt("TODAH",hudcontrol.timeofdayhours);
		hudcontrol.settingTimeManually = true;
		setLightingForTimeOfDay();
		// Stops the tap that started the skip from also counting as a release on the game world.
		ignoremouseup = true;
		mouseDown = false;
	}
	
	public int findNearestHole(Vector3 pos, float maxDistance) {
		int i;
		int tholes = -1;
		float tallestdistance = 9999;
		for (i = 0;i<totalholes;i++) {
			float distance = Vector3.Distance(pos,holes[i].transform.position);
			if (distance<tallestdistance&&distance<maxDistance) {
				tallestdistance = distance;
				tholes = i;
			}
			
		}
		return tholes;
	}
	
	void constructChildDialog() {
		
		NPCControl npc = adoptedChild.GetComponent<NPCControl>();
		
		int ctr = 0;
		
		// A non-negative childIsLearning selects the fixed command list; outside the list has four
		// entries, inside it has three.
		if (npc.childIsLearning>=0) {
			if (isInside==false) {
				
				playerDialog[0] = "> " + dialogControl.dt.childLearningCommandsOutside[0];
				playerDialog[1] = "> " + dialogControl.dt.childLearningCommandsOutside[1];
				playerDialog[2] = "> " + dialogControl.dt.childLearningCommandsOutside[2];
				playerDialog[3] = "> " + dialogControl.dt.childLearningCommandsOutside[3];
			} else {
				playerDialog[0] = "> " + dialogControl.getAdoptedChildCommands(0);
				playerDialog[1] = "> " + dialogControl.getAdoptedChildCommands(1);
				playerDialog[2] = "> " + dialogControl.getAdoptedChildCommands(2);
			}
		} else {
			// code for asking the player what to do.
			if (npc.childNeedsToLearn==1) {
			
				playerDialog[0] = dialogControl.getPlayerChildSalutation() + dialogControl.SWITCH_DIALOG_TO_THE_NPC;
				dialogControl.getChildDialog(npc, 0);

				// Slot 0 holds the salutation, so directives for skills not learned yet go in
				// slots 1 onward.
				ctr = 1;
				if (npc.childHasLearned[0]==0) {
					playerDialog[ctr] = "> " + dialogControl.getAdoptedChildHelpDirectives(1);
					ctr++;
				}
				if (npc.childHasLearned[1]==0) {
					playerDialog[ctr] = "> " + dialogControl.getAdoptedChildHelpDirectives(2);
					ctr++;
				}
				if (npc.childHasLearned[2]==0) {
					playerDialog[ctr] = "> " + dialogControl.getAdoptedChildHelpDirectives(3);
					ctr++;
				}
				dialogControl.getChildDialogFollowUp(npc, 4);
			} else if (npc.childNeedsToLearn==2) {
				playerDialog[0] = dialogControl.getPlayerChildSalutation() + dialogControl.SWITCH_DIALOG_TO_THE_NPC;
				dialogControl.getChildDialog(npc, 9);
				// The state-2 dialog is shown once, after which the child goes back to the normal
				// menu.
				npc.childNeedsToLearn = 0;
			} else {
				for (ctr = 0; ctr < 8; ctr++) playerDialogFollowup[ctr] = string.Empty;

				dialogControl.getChildDialog(npc, 0);
				dialogControl.getChildDialogFollowUp(npc, 4);
			
				ctr = 0;
				if (npc.childHasLearned[0]>0) {
					playerDialog[ctr] = "> " + dialogControl.getAdoptedChildHelpDirectives(10);
					ctr++;
				}
				if (npc.childHasLearned[1]>0) {
					playerDialog[ctr] = "> " + dialogControl.getAdoptedChildHelpDirectives(11);
					ctr++;
				}
				if (npc.childHasLearned[2]>0) {
					playerDialog[ctr] = "> " + dialogControl.getAdoptedChildHelpDirectives(12);
					ctr++;
				}
				playerDialog[ctr] = "> " + dialogControl.getAdoptedChildCommands(0);
				ctr++;	
				playerDialog[ctr] = "> " + dialogControl.getAdoptedChildCommands(1);
				ctr++;	
				playerDialog[ctr] = "> " + dialogControl.getAdoptedChildCommands(2);
				ctr++;	
				playerDialog[ctr] = "> " + dialogControl.dt.childLearningCommandsOutside[3];
				ctr++;
				// When the menu has more than four entries, slot 3 becomes "Something else..." and
				// the entries from slot 3 on move to the follow-up list, e.g. 7 entries leave 4
				// visible and 4 in the follow-up.
				if (ctr>4) {
					for (int i=0; i < ctr-3; i++) {
						playerDialogFollowup[i] = playerDialog[i+3];
						if (i==0) { 
							playerDialog[i+3] = "> Something else...";
						} else {
							playerDialog[i+3] = string.Empty;
						}
					}	
				}
			}
		}
	}
	
	public bool getTapToDebug() {
		return TAPTODEBUG;
	}
	
	public bool getTapToDebugEnabled() {
		return TAPTODEBUGENABLED;
	}
	
	public void enableTapToDebug() {
		TAPTODEBUGENABLED = true;
		PlayerPrefs.SetBool("TAPTODEBUG",true);
	}
	
	public long getSystemTime() {
		// Whole UTC seconds plus the manual time skip, so skipped hours count as elapsed time.
		long csht = DateTime.UtcNow.Ticks/TimeSpan.TicksPerSecond;
		if (hudcontrol!=null)
			csht += hudcontrol.timeofdayAdvance;
		return csht;
	}
	
	public string getTotalDaysPlayed() {
		long days = 0;
		long fpts = PlayerPrefs.GetLong("FirstPlayedTimeStamp");
		// With no stored first-play stamp, elapsed time is zero, so the count equals DaysPlayed
		// alone.
		if (fpts==0) fpts = systemTime;
		int dp = PlayerPrefs.GetInt("DaysPlayed");
		// A stored DaysPlayed above 100 is reset to zero and written back.
		if (dp>100) {
			dp = 0;
			PlayerPrefs.SetInt("DaysPlayed",0);	
		}
		days = (systemTime - fpts)/86400;
		days += dp;
		return string.Empty+days;
	}
	
	public int getTotalDaysPlayedInt() {
		long days = 0;
		long fpts = PlayerPrefs.GetLong("FirstPlayedTimeStamp");
		if (fpts==0) fpts = systemTime;
		int dp = PlayerPrefs.GetInt("DaysPlayed");
		if (dp>100) {
			dp = 0;
			PlayerPrefs.SetInt("DaysPlayed",0);	
		}
		days = (systemTime - fpts)/86400;
		days += dp;
		return (int)days;		
	}
	
	void doPlayerStuckDetection() {
		bool isStuck = false;
		if (enteringAd) return;
		
		if (playerEntersHousePhase==0) stuckTime = 0;
		// Each phase range starts one 15-second timer; stuckTime stays set until the phase goes
		// back to 0 or unStickPlayer runs.
		if (playerEntersHousePhase>=3&&playerEntersHousePhase<10&&stuckTime==0) stuckTime = Time.time+15;
		if (playerEntersHousePhase>=15&&stuckTime==0) stuckTime = Time.time+15;
		// Phases 1, 2 and 10 to 14 never set a timer, so a player in those phases is only reset
		// when a timer was already running.
		if (playerEntersHousePhase>0&&stuckTime>0&&Time.time>stuckTime) isStuck = true;
		
		if (isStuck) {
			unStickPlayer();
		}
	}
	
	void unStickPlayer() {
		stuckTime = 0;
		playerEntersHousePhase = 0;
		playerGatheringPlantPhase = 0;
		playerGatheringVegPhase = 0;
		playerGatheringMineralPhase = 0;
		playerGatheringObjectPhase = 0;
		playerGatheringGarbagePhase = 0;
		playerWateringPlantPhase = 0;
		playerHoleFillingPhase = 0;
		playerPlantingPhase = 0;
		playerGatheringPlant = false;
		playerGatheringVeg = false;
		playerGatheringMineral = false;
		playerGatheringObject = false;
		playerGatheringGarbage = false;
		playerWateringPlant = false;
		playerFillingHole = false;
		playerPlanting = false;
		cutsceneOn = false;
		macheteInUse = false;
		axeInUse = false;
		shovelInUse = false;
		usingAxe = false;
		objectHandOver = false;
		turnOffSpeechDialog(false);
		restartPlayer();
	}
	
	void resetAllActions() {
		stuckTime = 0;
		playerEntersHousePhase = 0;
		playerGatheringPlantPhase = 0;
		playerGatheringVegPhase = 0;
		playerGatheringMineralPhase = 0;
		playerGatheringObjectPhase = 0;
		playerGatheringGarbagePhase = 0;
		playerWateringPlantPhase = 0;
		playerHoleFillingPhase = 0;
		playerPlantingPhase = 0;
		playerGatheringPlant = false;
		playerGatheringVeg = false;
		playerGatheringMineral = false;
		playerGatheringObject = false;
		playerGatheringGarbage = false;
		playerWateringPlant = false;
		playerFillingHole = false;
		playerPlanting = false;
		cutsceneOn = false;
		macheteInUse = false;
		axeInUse = false;
		shovelInUse = false;
		usingAxe = false;
		objectHandOver = false;
	}
	
	public void setupLocalNotification(int secondsFromNow, string message) {

		Debug.Log("VT: Set Notification "+message);
		setLocalNotification(secondsFromNow,  message);
		swrve.sendCustomEvent("VT.NOTIFICATION.LOCAL_NOTIFICATION_TRIGGER","notification_ID",message);

	}

	public void cancelLastNotification() {
		// NOTID holds the last scheduled id plus one, as written by setLocalNotification.
		int i = PlayerPrefs.GetInt("NOTID")-1;
		EtceteraAndroid.cancelNotification(i);
	}
	
	public int getInteriorRooms() {
		int i = 0;
		for (int j=0;j<townFeatureUI.interiorRoomLayout.Length;j++) {
				i+=townFeatureUI.interiorRoomLayout[j];
		}
		return i;
	}

	public bool isAmazonBuild() {
		return isAmazon;
	}
	
	public void setLocalNotification(int secondsFromNow, string message) {
		Debug.Log ("VT: Android notification fires in " + secondsFromNow + " seconds!");
		AndroidNotificationConfiguration config = new AndroidNotificationConfiguration(secondsFromNow, "Virtual Town", message, string.Empty);

		int notid = EtceteraAndroid.scheduleNotification(config);
		PlayerPrefs.SetInt("NOTID",notid+1);
	}
	
	void fixTime() {
		Debug.Log ("FIX TIME");
	}

	public bool testTimeCheat() {
		if (checkForTimeCheat) 
			return true;
		
		// With no server time or no network there is nothing to compare, so no tampering is
		// reported.
		if (serverTime == 0) return false;

		if (Application.internetReachability == NetworkReachability.NotReachable) return false;

		// Compares whole hours of device time and server time; more than 13 hours apart either way
		// counts as tampering, which leaves room for time-zone offsets.
		long sys = DateTime.UtcNow.Ticks/TimeSpan.TicksPerSecond/3600;
		long ser = serverTime/3600;
		if (ser-sys<-13||ser-sys>13) {
			return true;
		}
		return false;
		
	}
	
	public bool getReduceMemory() {
		if (menuControl.debugSet[6]>0) return true;
		// Devices reporting under 1200 MB of memory are treated as low spec.
		if (SystemInfo.systemMemorySize<1200) return true;
		return false;
	}
	
	public bool getIsLowSpec() {
		if (SystemInfo.systemMemorySize<1200) return true;
		return false;
	}
	
	public int getMaxAdopteeAge() {
		return maxAdopteeAge;
	}
	
	public void turnOffFinderArrow(int i) {
		if (i==toolToFind) {
			toolFinderOn = false;
		}
	}
	
	private void updateFinderArrow() {
		if (!toolFinderOn) {
			finderRing.SetActive (false);
			finderIcon.SetActive (false);
			return;
		} 
		Vector3 targetPos = player.transform.position;
		targetPos.y = 1;
		finderRing.transform.position = targetPos;
		finderIcon.SetActive (true);
	
		
		
		Vector3 finderTargetPos = tutorialControl.getInitialToolLocation(toolToFind);
		float finderDistance = Vector3.Distance(targetPos,finderTargetPos);
		
		if (finderDistance<12||speechDialogOn||isInside||playerEntersHousePhase>0) {
			finderRing.SetActive (false);
			finderIcon.SetActive (false);
			return;
		}
		if (finderTargetPos!=Vector3.zero) {
			
			// control ring flash
			if (Time.time>finderRingFlashTime) {
				finderRing.SetActive(!finderRing.activeSelf);
				// control flash by distance from target
				float lengthTime = Vector3.Distance(finderTargetPos,player.transform.position);
				// The flash interval is limited to 1..20 units of distance and divided by 50,
				// giving 0.02 to 0.4 seconds, so the ring flashes faster as the player gets
				// closer.
				if (lengthTime>20) lengthTime = 20;
				else if (lengthTime<1) lengthTime = 1;
				
				lengthTime/=50;
				finderRingFlashTime=Time.time+lengthTime;
			}
			// point in direction of target area
			
			
			Vector3 dirVec = finderTargetPos - player.transform.position;
			Vector3 fwd = transform.forward;
			
			float rot = Vector3.Angle(dirVec, fwd);		
			// Vector3.Angle only gives 0..180, so targets on the negative x side are mirrored to
			// 180..360 to get a full heading.
			if (finderTargetPos.x<player.transform.position.x)
				rot = 360-rot;
			
			Quaternion tr = finderRing.transform.rotation;
			Vector3 rotate = tr.eulerAngles;
			rotate.y = rot;
			tr.eulerAngles = rotate;
			finderRing.transform.rotation = tr;	
			// 0.0174532924 converts degrees to radians; the icon sits 6 units from the player
			// along the heading.
			targetPos.x +=Mathf.Sin(rot*0.0174532924F)*6;;
			targetPos.z +=Mathf.Cos(rot*0.0174532924F)*6;
			targetPos.y=4;
			finderIcon.transform.position = targetPos;
			
			float incrementFinderSize = Mathf.Sin(finderSize*0.0174532924F)*0.2f;
			// finderSize is an angle in degrees that advances 600 per second, so the icon pulses
			// by ±0.2 about once every 0.6 seconds.
			finderSize+=Time.deltaTime*600f;
			
			finderIcon.transform.localScale = new Vector3(3f+incrementFinderSize,3f+incrementFinderSize,0);
			finderIcon.GetComponent<MeshRenderer>().material.mainTexture = hudcontrol.getToolTexture(0,ftools[toolToFind]);
			
			

		} else {
			finderRing.SetActive (false);
		}
		
	}
	
	public bool isObjectInThisLocation(int id,int type, Vector3 pos) {
		for (int i = 0; i < totalDroppedObjects; i++) {
			if (droppedObjectID[i]==id&&droppedObjectTypeID[i]==type&&Vector3.Distance(pos,droppedObjects[i].transform.position)<2)
				return true;
		}
		return false;
	}
	
	private void addToPlayerPrefs(string pref) {

		int i = PlayerPrefs.GetInt(pref);
		i++;
		PlayerPrefs.SetInt(pref,i);
	
	}
	
	void setupVerifySave() {
		
	}
	
	bool verifyServerSave() {
	
		bool check = true;
		// A save without the Intro flag or under 25000 bytes is treated as a fresh game and fails
		// the check.
		if (!PlayerPrefs.GetBool("Intro")) // This will trip it when starting anew
			check = false;
		if (socialAPIControl.gameSaveSize<25000) // better to have too high a value as nobody should have a game save this small asming anew as above
			check = false;
		return check;	
		
	}
	
	void showSwarms() {
		for (int i=0;i<17;i++) {
			Debug.Log ("SwarmT" + i + " = " +PlayerPrefs.GetInt("SwarmT"+i));
			Debug.Log ("SwarmL" + i + " = " +PlayerPrefs.GetInt("SwarmL"+i));
			Debug.Log ("SwarmES"+ i + " = " +PlayerPrefs.GetInt("SwarmES"+i));
			Debug.Log ("Swarm"  + i + " = " +PlayerPrefs.GetInt("Swarm"+i));
		}
	}
		
	/// <summary>
	/// Returns a point near target on the even-numbered grid, searching rings s = 1..31 along the
	/// gridFind2 offset pairs; returns Vector3.zero when every ring is blocked.
	/// </summary>
	public Vector3 findNearestEmptyGridSpaceForPlant(Vector3 target) {
		int spot = 0;
		int i = 0;
		int gs = 0;
		
		int x = (int) target.x;
		int z = (int) target.z;
		// Odd coordinates are pushed away from zero to the next even value, so 3 becomes 4 and -3
		// becomes -4; plant cells are two world units wide.
		if ((x&1)==1) {
			if (x<0) x--; else x++;
		}
		
		if ((z&1)==1) if (z<0) z--; else z++;
		// spiral outwards from the target until a free spot is found
		bool blocked=false;
		
		
		for (int s=1;s<32;s++) {
			spot = 0;
			// The loop bound comes from gridFind while the offsets are read from gridFind2 in x,z
			// pairs, so gridFind2 needs at least gridFind.Length entries.
			for (;spot<gridFind.Length;spot+=2) {
				
				blocked = false;
				Vector3 spotPos = new Vector3(x + (gridFind2[spot]*s),0.12f,z + (gridFind2[spot+1]*s));
				// Truncating by half and doubling snaps toward zero onto even cells, e.g. 7.0
				// gives 6 and -7.0 gives -6.
				spotPos.x = (int)(spotPos.x/2);
				spotPos.z = (int)(spotPos.z/2);
				spotPos.x *= 2;
				spotPos.z *= 2;
				Vector3 scale = new Vector3(0.5F,0.5F,0.5F);
				Bounds spotBounds = new Bounds(spotPos,scale);
				
				if (pfc.getWalkable(spotPos)==false) blocked = true;
				
				
				if (!blocked)
					for (i = 0;i<collisionObjects.Length;i++) {
						if (collisionObjects[i]==null) continue;
						if (collisionObjects[i].gameObject==null) continue;
						// Objects on layer 15 never block a spot here.
						if (collisionObjects[i].gameObject.layer==15) continue;
						if (collisionObjects[i].bounds.Intersects(spotBounds)) {
							blocked = true;
							break;
						}
					}
				
				// check lakes
				if (Vector3.Distance(spotPos,generatedTown.lake1Pos)<50) blocked = true;
				if (Vector3.Distance(spotPos,generatedTown.lake2Pos)<50) blocked = true;
				
				
				// 2 Check vs plants
				for (i = 0;i<plantControl.totalPlants;i++) {
					if (plantControl.plantObject[i] == null)
						continue;
					
					
					if (Vector3.Distance(plantControl.plantObject[i].transform.position,spotPos)<4) {
						blocked = true;
						break;
					}
				} 
				
				// 2 Check vs vegies
				for (i = 0;i<farmingControl.totalVeg;i++) {
					if (farmingControl.vegObjects[i]==null) continue;
					if (Vector3.Distance(farmingControl.vegObjects[i].transform.position,spotPos)<4) {
						blocked = true;
						break;
					}
				} 
				
				
				// 3 Check vs dropped objects
				for (i = 0;i<totalDroppedObjects;i++) {
					// Unlike the plant, veg and mineral loops, this one has no null check, so
					// every dropped object below totalDroppedObjects must still exist.
					if (Vector3.Distance(spotPos,droppedObjects[i].transform.position)<4) {
						blocked = true;
						break;
					}
				} 
				
				// 4 Check vs minerals
				for (i = 0;i<mineralControl.mineralObjects.Length;i++) {
					if (mineralControl.mineralObjects[i]==null) continue;
					if (Vector3.Distance(spotPos,mineralControl.mineralObjects[i].transform.position)<5) {
						blocked = true;
						break;
					}
				} 
				
				// final check for blockage
				if (!blocked) {
					
					// Setting s to 32 ends the outer loop, and the break leaves spot at the free
					// offset used for the result.
					gs = s;
					s = 32;
					break;
				} 
			}
			
		}
		// all blocked return the 0,0
		if (blocked) {
			spot = 0;
			return Vector3.zero;
		}
		
		// The result uses the even-snapped x,z plus the offset, without the second
		// halve-and-double snap used in the test above.
		Vector3 ret = new Vector3(x + (gridFind2[spot]*gs)*1,0.12f,z + (gridFind2[spot+1]*gs)*1);
		return ret;
	}
	
	private void restoreAndFixPlants() {
		int i = 0;
		int j;
		int k = 0;
		
		Vector3 spotPos = Vector3.zero;
	
		
		// Plants are stored in half-size grid units, so plantX 5 sits at world x 10.
		for (i = 0;i<plantControl.totalPlants;i++) {
			if (plantControl.plantObject[i] == null)
				continue;
			Vector3 targPos = new Vector3(plantControl.plantX[i]*2,0.2F,plantControl.plantZ[i]*2);
			
			// verify that its spot is walkable otherwise find a new spot for it and reset plant
			if (!pfc.isTargetWalkableTo(targPos.x,targPos.z)) {
				// A Vector3.zero result from the search still goes to createPlant, as cell 0,0.
				Vector3 newTargPos = findNearestEmptyGridSpaceForPlant(targPos);
				// The replacement is created before the old object is destroyed, because it reads
				// plantID, plantedTime, watered and fertilized data from slot i.
				plantControl.createPlant(2,plantControl.plantID[i],(int)newTargPos.x/2,(int)newTargPos.z/2,plantControl.plantedTime[i],false,plantControl.plantWateredTime[i],plantControl.plantFertilized[i]);
				plantControl.removeEarthBump(i);
				Destroy (plantControl.plantObject[i]);
				plantControl.plantObject[i] = null;
				continue;
			}
			
			
			// also test against any other thing its collided with
			Vector3 scale = new Vector3(0.1F,0.5F,0.1F);
			spotPos = new Vector3(targPos.x,0,targPos.z);
			Bounds spotBounds = new Bounds(spotPos,scale);
			bool error = false;
			
			for (j = 0;j<collisionObjects.Length;j++) {
				if (collisionObjects[j]==null) continue;
				if (collisionObjects[j].gameObject==null) continue;
				// This pass only checks colliders on layer 16.
				if (collisionObjects[j].gameObject.layer!=16) continue;
				if (collisionObjects[j].bounds.Intersects(spotBounds)) {
					error = true;
					Vector3 newTargPos = findNearestEmptyGridSpaceForPlant(targPos);
					plantControl.createPlant(2,plantControl.plantID[i],(int)newTargPos.x/2,(int)newTargPos.z/2,plantControl.plantedTime[i],false,plantControl.plantWateredTime[i],plantControl.plantFertilized[i]);
					plantControl.removeEarthBump(i);
					Destroy (plantControl.plantObject[i]);
					plantControl.plantObject[i] = null;
					break;
				}
			}
			
		}
	}
	
	public void pauseGame() {
		sfx.muteAllSoundFX(true);
		sfx.muteMusicVolume(true);
		videoPauseOn = true;
		// A time scale of zero freezes Time.time and deltaTime, which the stuck timer and finder
		// flash depend on.
		Time.timeScale = 0f;
	}
	
	public bool getTestIrrigationIAP() {
		return TESTIRRIGATIONIAP;
	}
	
	public void unPauseGame() {
		sfx.muteAllSoundFX(false);
		sfx.muteMusicVolume(false);
		videoPauseOn = false;
		Time.timeScale = 1;	
	}
}

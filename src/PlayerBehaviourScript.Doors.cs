/*
 * Handles taps on doors and building exits, and places the player outside when leaving a building.
 * testDoors casts a ray from the mouse position and returns true whenever the tap is used up: a
 * refusal message, the start of an exit (playerEntersHousePhase 10) or the start of an entry
 * (phase 1, with openingDoor, openingDoorPos, the door arrow and doorObject set up).
 * initExitBuilding sets phase 17, opens a door, puts the player just outside it and starts a short
 * walk away from it. Both methods refresh the shared doors array from the "Door" tag, and both set
 * openingDoor and rotateDoorAmount.
 */
using UnityEngine;
using System;
using Supersonic;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public partial class PlayerBehaviourScript : MonoBehaviour {

	/// <summary>
	/// The hitpoint argument is not read; the ray comes from Input.mousePosition. A false return
	/// means nothing door-related was handled, and in that case any pending highlighted door is
	/// cleared first.
	/// </summary>
	bool testDoors(Vector3 hitpoint){ //precondition: all buildingPlots AND all doors have been assigned tags.
		Vector3 inputPosition = Input.mousePosition;
		Ray rayInput = maincamera.ScreenPointToRay (inputPosition);
		// A nonzero phase means an enter or exit sequence is already running, so the tap is
		// ignored and false is returned.
		if (playerEntersHousePhase > 0) return false;
		if (mrsMottershead.houseTutorialPhase > 0 && mrsMottershead.houseTutorialPhase < 14 && !isInside) {
			if (mrsMottershead.houseTutorialPhase == 9) { //player could get stuck on upstairs if they walk through this phase.
				Debug.Log("VT: testDoors returns true (mm test)");
				return true;
			}
		}
		RaycastHit hitt;
		// Inside a building, only a collider tagged "Exit" ends the visit. Any other hit falls
		// through to the door test below.
		if (isInside && Physics.Raycast(rayInput,out hitt)) {
			Debug.Log ("VT: Player knocked on exit " + hitt.collider.gameObject.name);
			if (hitt.collider.gameObject.tag == "Exit") {
				// With an unclaimed reward in the cinema lobby, leaving is refused until the
				// reward is picked.
				if (videoRewardAvailable && insideRoomID == ROOMIDS.CINEMA_LOBBY) {
					hudcontrol.showMessage("Please select your reward from one of the vending machines!", 5f, false);
					return true;
				}
				// Phase 10 starts the exit sequence, and the player's tool is removed first.
				playerEntersHousePhase = 10;
				removePlayerTool();
				return true;
			}
		}

		int i;
		bool playerHouseDoor = false;
		bool npcHomeDoor = false;
		if (Physics.Raycast(rayInput,out hitt)) {
			if (hitt.collider.gameObject.tag == "Door") {
				Debug.Log("VT: Tap on a door");
				doors = GameObject.FindGameObjectsWithTag ("Door");
				// Finds the first tagged door within 3 units of the hit door. If none is close
				// enough, i ends at doors.Length, and later checks use that value to mean "no
				// door".
				for(i = 0;i<doors.Length;i++){
					if(Vector3.Distance(hitt.collider.gameObject.transform.position,doors[i].transform.position) < 3.0f){ 
						Debug.Log("VT: Player knocked on door"); 
						break;
					}
				}
				// A zero house position means the player has no house. Otherwise, a hit within 20
				// units of it counts as the player's own door.
				if (tfc.getPlayerHousePos() != Vector3.zero) {
					if (Vector3.Distance(hitt.collider.gameObject.transform.position, tfc.getPlayerHousePos()) < 20f) {
						playerHouseDoor = true;
					}
				} else{
					Debug.Log ("VT: No player house door");
				}
				// Only the first house in tfc.houses within 20 units is checked. A positive
				// housesForSale entry refuses entry, and otherwise the search simply stops there.
				if (i != doors.Length) { //cehck if house is for sale so player cannot enter
					for(int j = 0;j<tfc.houses.Length;j++){
						if(tfc.houses[j] != null && Vector3.Distance(doors[i].transform.position, tfc.houses[j].transform.position) < 20.0f){ 
							if(tfc.housesForSale[j]>0){
								hudcontrol.showMessage("This house is vacant!", 2f, false);
								return true;
							}
							break;
						}
					}
				}



				// npcDoor is reset on every tap. It only takes an NPC index when that NPC's plot
				// is near the hit, is not the player's plot, and the NPC is at home in ATHOME
				// behaviour.
				npcDoor = -1;
				for (int j = 0; j < totalNPCs; j++) {
					BuildingPlotControl buildingPlot = otherCharacters [j].GetComponent<NPCControl> ().bp;
					if (Vector3.Distance (hitt.collider.gameObject.transform.position, buildingPlot.transform.position) < 20f) {
						Debug.Log ("VT: Tap on building plot door");
						if (!buildingPlot.isPlayerPlot) {
							if (!otherCharacters [j].GetComponent<NPCControl> ().atHome){
								// The "*" in the dialog is replaced by the NPC's name. The
								// analytics event carries the counts from before this attempt is
								// added.
								string dialog = dialogControl.dt.npcAtHome[0];
								dialog = dialog.Replace("*",otherCharacters [j].GetComponent<NPCControl> ().characterName);
								hudcontrol.showMessage(dialog, 2f, false);
								swrve.sendCustomEvent("VT.GAME.VILLAGE_HOME_ENTRY_ATTEMPT","attempts",""+npcAttempts,"successful_attempts",""+npcSuccessfulAttempts,"unsuccessful_attempts",""+npcUnSuccessfulAttempts);
								npcUnSuccessfulAttempts++;
								npcAttempts++;
								return true;
							} else if (otherCharacters [j].GetComponent<NPCControl> ().atHome && otherCharacters [j].GetComponent<NPCControl> ().currentBehaviour == NPCControl.behaviours.ATHOME) {
								string dialog = dialogControl.dt.npcAtHome[1];
								dialog = dialog.Replace("*",otherCharacters [j].GetComponent<NPCControl> ().characterName);
								hudcontrol.showMessage(dialog, 2f, false);
								swrve.sendCustomEvent("VT.GAME.VILLAGE_HOME_ENTRY_ATTEMPT","attempts",""+npcAttempts,"successful_attempts",""+npcSuccessfulAttempts,"unsuccessful_attempts",""+npcUnSuccessfulAttempts);
								npcSuccessfulAttempts++;
								npcAttempts++;
								npcDoor = j;
								npcHomeDoor = true;
								break;
							}
						}
					}	
				}
				// Name checks run in order: boarded up, then store, then bank. Stores and banks
				// are refused only while isStoreOpen() is false.
				if (hitt.collider.gameObject.name.Contains ("BoardedUp")) {
					tutorialControl.setTutorialPointOverRide(48);	//special boarded up building tutorial.
					return true;
				} else if (hitt.collider.gameObject.name.Contains ("Store") && !isStoreOpen()) {
					string storeName = "General Store";
					if (hitt.collider.gameObject.name.Contains ("lothes")) {
						storeName = "Clothes Store";
					}
					Debug.Log(storeName + " is closed!");
					// Ordinance 0 is tested before 1, so only the first enabled one is reported.
					if(menuControl.isOrdinanceEnabled(0)){
						swrve.sendCustomEvent("VT.GAME.STORE_HOURS_CLOSED","buildingId",storeName,"ordinance",dialogControl.dt.ordinanceText[0],"just_closed",storeJustClosed);
					} else if(menuControl.isOrdinanceEnabled(1)){
						swrve.sendCustomEvent("VT.GAME.STORE_HOURS_CLOSED","buildingId",storeName,"ordinance",dialogControl.dt.ordinanceText[1],"just_closed",storeJustClosed);
					} else{
						swrve.sendCustomEvent("VT.GAME.STORE_HOURS_CLOSED","buildingId",storeName,"ordinance","none","just_closed",storeJustClosed);
					}
					string tellStoreIsClosed = dialogControl.dt.storeClosed;
					// A closing hour below 5 is shown as is with "p.m." turned into "a.m.".
					// Otherwise 12 is subtracted, so a closing time of 18 shows as 6.
					tellStoreIsClosed = tellStoreIsClosed.Replace("*open", ""+storeOpenTime);
					if(storeCloseTime < 5){
						tellStoreIsClosed = tellStoreIsClosed.Replace("*closed", ""+storeCloseTime);
						tellStoreIsClosed = tellStoreIsClosed.Replace("p.m.","a.m.");
					} else{
						tellStoreIsClosed = tellStoreIsClosed.Replace("*closed", ""+(storeCloseTime-12));
					}
					hudcontrol.showMessage(tellStoreIsClosed, 4f, false);
					return true;
				} else if (hitt.collider.gameObject.name.Contains ("Bank") && !isStoreOpen()) {
					if(menuControl.isOrdinanceEnabled(0)){
						swrve.sendCustomEvent("VT.GAME.STORE_HOURS_CLOSED","buildingId","Bank","ordinance",dialogControl.dt.ordinanceText[0],"just_closed",storeJustClosed);
					} else if(menuControl.isOrdinanceEnabled(1)){
						swrve.sendCustomEvent("VT.GAME.STORE_HOURS_CLOSED","buildingId","Bank","ordinance",dialogControl.dt.ordinanceText[1],"just_closed",storeJustClosed);
					} else{
						swrve.sendCustomEvent("VT.GAME.STORE_HOURS_CLOSED","buildingId","Bank","ordinance","none","just_closed",storeJustClosed);
					}
					string tellStoreIsClosed = dialogControl.dt.bankClosed;
					// Same hour formatting as the store message: for example, a close time of 3
					// shows "3" with a.m., and 17 shows "5".
					tellStoreIsClosed = tellStoreIsClosed.Replace("*open", ""+storeOpenTime);
					if(storeCloseTime < 5){
						tellStoreIsClosed = tellStoreIsClosed.Replace("*closed", ""+storeCloseTime);
						tellStoreIsClosed = tellStoreIsClosed.Replace("p.m.","a.m.");
					} else{
						tellStoreIsClosed = tellStoreIsClosed.Replace("*closed", ""+(storeCloseTime-12));
					}
					hudcontrol.showMessage(tellStoreIsClosed, 4f, false);
					return true;
				}

				// This second lookup uses this class's houses array with a 10-unit radius.
				// playerInHouse becomes the first matching index, or -1 when none matches.
				if(i != doors.Length){
					int j;
					for(j=0;j<houses.Length;j++){
						if(houses[j] == null){
							continue;
						}
						if(Vector3.Distance(doors[i].transform.position, houses[j].transform.position) < 10.0f){
							break;
						}
					}
					if(j != houses.Length){
						playerInHouse = j;
					} else{
						playerInHouse = -1;
					}
					enteringCave = false;
					if(hitt.collider.gameObject.name.Contains("Cave")){
						enteringCave = true;
					}
					enteringTent = false;
					if(hitt.collider.gameObject.name.Contains("Tent")){
						enteringTent = true;
					}
					// A cinema door is refused while the cinema is not open. With no pending
					// reward, it is also refused when ads are unavailable, the session ad count is
					// zero or the daily limit is zero, and again when the device is offline.
					if(hitt.collider.gameObject.name.Contains("Cinema")){
						if(!swrve.cinemaOpen){
							hudcontrol.showMessage("The new cinema will open soon.", 4f, false);
							return true;
						}
						if(!videoRewardAvailable){
							if(!swrve.adsAvailable || sessionAdsAvailable == 0 || PlayerPrefs.GetInt("DailyAdLimit") == 0){
								if(PlayerPrefs.GetInt("DailyAdLimit")==0){
									Debug.Log("Daily ad limit reached");
								}
								hudcontrol.showMessage("No movies are available right now. Please try later.", 4f, false);
								swrve.sendCustomEvent("VT.ADS.ADS_DISABLED","sessions",""+PlayerPrefs.GetInt("Session"),"inCinema","false");
								return true;
							}
						}
						if(!videoRewardAvailable && Application.internetReachability == NetworkReachability.NotReachable){
							hudcontrol.showMessage("Please check your internet connection. You need to be online to view movies!", 4f, false);
							return true;
						}
					}
					enteringAd = false;
					// The checks run in order, so each failure returns before the video system is
					// initialized. A pending reward also blocks a new ad.
					if(hitt.collider.gameObject.name.Contains("PlayAd")){
						if(!videoRewardAvailable){
							if(!swrve.adsAvailable || sessionAdsAvailable == 0 || PlayerPrefs.GetInt("DailyAdLimit") == 0){
								hudcontrol.showMessage("No movies are available right now. Please try later.", 4f, false);
								swrve.sendCustomEvent("VT.ADS.ADS_DISABLED","sessions",""+PlayerPrefs.GetInt("Session"),"inCinema","true");
								return true;
							}
						}
						if(!Supersonic.Agent.isRewardedVideoAvailable() && Application.isMobilePlatform){
							swrve.sendCustomEvent("VT.ADS.AD_VIEW_FAILED","Provider","Supersonic","reason","Ad Unavailable");
							hudcontrol.showMessage("The projectionist is still preparing the movie. Please try later.", 4f, false);
							swrve.sendCustomEvent("VT.ADS.ADS_DISABLED","sessions",""+PlayerPrefs.GetInt("Session"),"inCinema","true");
							return true;
						}
						if(videoRewardAvailable){
							hudcontrol.showMessage("Please select your reward from one of the vending machines!", 5f, false);
							return true;
						}
						if(Application.internetReachability == NetworkReachability.NotReachable){
							hudcontrol.showMessage("Please check your internet connection. You need to be online to view movies!", 4f, false);
							return true;
						}
						// The rewarded video is initialized once, with the key chosen by isAmazon
						// and the UUID from socialAPIControl.
						if(!videoSystemInitialized){
							if(isAmazon){
								Supersonic.Agent.initRewardedVideo("YOUR_AMAZON_APP_KEY", socialAPIControl.getUUID());
							} else{
								Supersonic.Agent.initRewardedVideo("YOUR_APP_KEY", socialAPIControl.getUUID());
							}
						}
						// On mobile, a video must also be reported as available before entry is
						// allowed.
						if(Application.isMobilePlatform){
							if(!videoAdAvailable){
								hudcontrol.showMessage("The projectionist is still preparing the movie. Please try later.", 4f, false);
								return true;
							}
						}
						enteringAd = true;
						advertOn = false;
					}
					openingDoor = i;
					// A door named "Door3" can only be entered when it is the at-home NPC's door
					// or the player's house door.
					if(doors [openingDoor].name == "Door3"){
						if(!npcHomeDoor && !playerHouseDoor){
							hudcontrol.showMessage("No one's home!", 3f, false);
							return true;
						}
					}
					Debug.Log("VT: doors [openingDoor].name = " + doors [openingDoor].name);
					openingDoorPos = doors[i].transform.position;
					Debug.Log("VT: openingDoor = " + i);
					if(enteringTent){
						Debug.Log("VT: Entering tent");
					}
					openingDoorAngle = 0.0f;
					removePlayerTool();
					// Phase 1 begins the entry, with the door angle and rotateDoorAmount both
					// starting at zero.
					playerEntersHousePhase = 1;
					Vector3 pathWalkTo = doors[i].transform.position;
					// The walk target sits in front of the door. For example, a door at (10, 0,
					// 20) gives (11.5, 0.4, 18), or (10, 0.4, 18) for a tent. The arrow is then
					// drawn at x + 0.6 and y 0.6, so (12.1, 0.6, 18) in the first case.
					if(enteringTent){
						pathWalkTo.y = 0.4f;
						pathWalkTo.z = pathWalkTo.z-2f;
					} else{
						pathWalkTo.y = 0.4f;
						pathWalkTo.x = pathWalkTo.x+1.5f; 
						pathWalkTo.z = pathWalkTo.z-2f;
					}
					
					Vector3 doorArrowPos = pathWalkTo;
					doorArrowPos.y = 0.6f;
					doorArrowPos.x = doorArrowPos.x+0.6f;
					doorArrow.transform.position = doorArrowPos;
					rotateDoorAmount = 0f;
					doorObject = hitt.collider.gameObject;
					return true;
				}
			}
		}
		// This is reached when nothing was hit, the hit was not a door, or no door matched within
		// 3 units.
		if (openingDoorPending != -1) {	//Revert highlighting door. Only one building can be selected to enter at a time.
			highlightDoor(openingDoorPending,false);
			openingDoorPending = -1;
			doorArrow.transform.position = offscreen;
		}
		return false;
	}

	/// <summary>
	/// Picks the door to reappear at. That is the first door within 20 units of the player's house;
	/// if there is no house, or no door is near it, it is the first door whose name contains
	/// "Hall".
	/// </summary>
	public void initExitBuilding(){
		// Nothing changes while the mayor adoption screen is showing.
		if (mayorAdoptionControl.mayorAdoptionScreenOn) {
			return;
		}
		turnOffSpeechDialog(false);
		// Phase 17 marks the exit as under way before the player is moved.
		playerEntersHousePhase = 17;
		doors = GameObject.FindGameObjectsWithTag ("Door");
		int i;
		Vector3 doorGoToPos = tfc.getPlayerHousePos();
		Debug.Log ("VT: Player exits building = " + doorGoToPos);
		if (doorGoToPos == Vector3.zero) {
			for (i = 0; i < doors.Length; i++) {
				if (doors [i].name.Contains ("Hall")) {
					break;
				}
			}
		} else {
			for (i = 0; i < doors.Length; i++) {
				if (Vector3.Distance (doors [i].transform.position, doorGoToPos) < 20f) {
					break;
				}
			}
			Debug.Log ("VT: Player house pos door = " + i);
			if (i == doors.Length) {
				Debug.Log ("VT: Player house pos door not found ");
				for (i = 0; i < doors.Length; i++) {
					if (doors [i].name.Contains ("Hall")) {
						break;
					}
				}
			}
		}
		
		// The chosen door is shown open by turning it 90 degrees about the vertical axis through
		// its own position.
		rotateDoorAmount = 90.0f;
		openingDoor = i;
		doors[openingDoor].transform.rotation = new Quaternion(0,0,0,0);
		doors[openingDoor].transform.RotateAround(doors[openingDoor].transform.position, Vector3.up, rotateDoorAmount);
		doorGoToPos = doors[openingDoor].transform.position;
		
		// The player is placed 1.5 units along +x and 3.5 along -z from the door, then sent 6 more
		// along -z. For a door at the origin, the player starts at (1.5, 0, -3.5) and walks to
		// (1.5, 0, -9.5).
		doorGoToPos.x = doorGoToPos.x+1.5f;
		doorGoToPos.z = doorGoToPos.z-3.5f;
		player.transform.position = doorGoToPos;
		playertarget.position = doorGoToPos;

		doorGoToPos.z = doorGoToPos.z-6.0f;	//walk forward 6
		initWalkToPos = doorGoToPos;
		
		Debug.Log("VT: Init Child pos " + childAdopted);
		// An adopted child is reset and given the EXITHOUSE behaviour so that it leaves together
		// with the player.
		if (childAdopted) {	//init child to be at door and to be idle
			adoptedChild.GetComponent<NPCControl>().initAdoptedChild(false);
			adoptedChild.GetComponent<NPCControl>().getNextBehaviour(true,NPCControl.behaviours.EXITHOUSE);
		}
		
		// makeCameraFollowPlayer is called twenty times in a row with 100f before the walk starts.
		for(i = 0;i<20;i++){
			makeCameraFollowPlayer(100f);
		}
		
		makePlayerWalkTo(initWalkToPos,true);
		playerOPC.cg.GetComponent<Animation>().Play("idlemove");
		// initWalkToPos and initWalkTo are cleared once the walk has been issued. Lighting and
		// weather are then refreshed for the outdoor scene.
		initWalkToPos = Vector3.zero;
		initWalkTo = false;
		setLightingForTimeOfDay();
		doWeather();
	}
}

/*
 * Handles the app being paused, resumed or losing focus, and runs a stepwise sync with the social
 * API that can replace local prefs with the server save and then restart. The pause and focus
 * handlers save or time-stamp the session, reset FBSyncPhase to 0 and re-arm testForExternalPlay
 * and checkForTimeCheat. checkForExternalGame then advances those phases one step per call as the
 * social API's flags change, using restoreDelay and linkToFBTimeLimit as Time.time deadlines. Each
 * call handles only one of restoreLogin, checkForTimeCheat and testForExternalPlay, in that
 * priority. A set loadCloudGame drives a second run of phases that ends by setting restart.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;


public partial class PlayerBehaviourScript : MonoBehaviour {

	/// <summary>
	/// Returns early with no network or while a social post is pending, leaving all phase fields
	/// untouched so the sequence resumes on a later call.
	/// </summary>
	void checkForExternalGame(){

		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}

		if (menuControl.postToFacebook || menuControl.postToTwitter) {
			return;
		}

		// Phase 0 logs in once restoreDelay has passed, 1 waits for login and sets a 1s delay, 2
		// loads the server game, and 3 clears restoreLogin on success or goes back to 0 on
		// failure. Each if checks the phase just set, so more than one step can run in a single
		// call.
		if (restoreLogin) {					
			if (FBSyncPhase == 0 && restoreDelay < Time.time) {
				socialAPIControl.login ();
				FBSyncPhase = 1;
			}
			if (FBSyncPhase == 1 && socialAPIControl.loggedIntoSocialAPI) { 
				restoreDelay = Time.time + 1f;
				FBSyncPhase = 2;
			}
			if (FBSyncPhase == 2 && restoreDelay < Time.time) {
				socialAPIControl.loadGame (false);
				FBSyncPhase = 3;
			}
			if (FBSyncPhase == 3) {
				if (socialAPIControl.gameLoadSucceeded) {
					restoreLogin = false;
				}
				if (socialAPIControl.gameLoadFailed) {				
					FBSyncPhase = 0;
				}
			}			 
		}else if(checkForTimeCheat){

			// cftc is 1 while a server-time request is outstanding. If the request ends with no
			// result, cftc returns to 0 so the next call asks again, and checkForTimeCheat stays
			// set until a time arrives.
			if (!socialAPIControl.gettingServerTime && cftc == 0) {
				Debug.Log ("check for time cheat");
				socialAPIControl.getServerTime ();
				cftc = 1;
			} else if (socialAPIControl.serverTimeReceived) {
				checkForTimeCheat = false;
				Debug.Log("server time received");
				cftc = 0;
			} else if (cftc == 1 && !socialAPIControl.serverTimeReceived && !socialAPIControl.gettingServerTime) {
				Debug.Log ("server time NOT received");
				cftc = 0;
			}
		}

			else if (testForExternalPlay) {


			// If prefs say a login happened but fb is not linked, mobile builds try one link test
			// and a 10s deadline is set; once it passes, login is forced. For example, a start at
			// Time.time 100 gives a limit of 110. The return keeps the later phases from running
			// in this call.
			if (FBSyncPhase == 0) {
				if (!fb.IsLinkedToFB && PreviewLabs.PlayerPrefs.GetBool ("FBLOGIN")) {
					restoreDelay = Time.time + 1;
					if (linkToFBTimeLimit == 0f) {
						if (Application.isMobilePlatform) {
							fb.linkFBTest ();
						}
						linkToFBTimeLimit = Time.time + 10f;
					}

					if (Time.time > linkToFBTimeLimit) {
						socialAPIControl.login ();
						linkToFBTimeLimit = 0f;
						FBSyncPhase = 1;
					}
					return;
				} else {
					if (restoreDelay < Time.time) {
						if (socialAPIControl.gameFailedLinkToFB) {
							Debug.Log ("VT: FAILED Link to FB...");
						}
						if (!socialAPIControl.gameLinkedToFB) {
							Debug.Log ("VT: Not Linked to FB...");
							socialAPIControl.login ();
						}
						FBSyncPhase = 1;
						linkToFBTimeLimit = 0f;
					}
				}
			}
			// While linking is still in progress, a 5s limit runs and its expiry drops back to
			// phase 0; otherwise the load waits 3s.
			if (FBSyncPhase == 1 && socialAPIControl.loggedIntoSocialAPI) {
				if (socialAPIControl.gameLinkingFB && !socialAPIControl.gameLinkedToFB) {
					if (linkToFBTimeLimit == 0f) {
						linkToFBTimeLimit = Time.time + 5f;
						Debug.Log ("VT: Waiting for Link To FB...");
					}
					if (Time.time > linkToFBTimeLimit) {
						FBSyncPhase = 0;
						linkToFBTimeLimit = 0f;
					}
					restoreDelay = Time.time + 1f;
					return;
				} else {
					restoreDelay = Time.time + 3f;
					FBSyncPhase = 2;
				}
			}
			if (FBSyncPhase == 2 && restoreDelay < Time.time) {
				linkToFBTimeLimit = 0f;
				socialAPIControl.loadGame (false);
				FBSyncPhase = 3;

				// Phase 3 gets 5s. If neither success nor failure is reported by then, the else
				// branch below returns to phase 2 and loads again.
				restoreDelay = Time.time + 5f;
			}
			if (FBSyncPhase == 3) {
				if (socialAPIControl.gameLoadSucceeded) {
					testForExternalPlay = false;
					FBSyncPhase = 0;
					if (socialAPIControl.introPlayed) {

						// A cloud game is taken only when the server hash differs from the stored
						// ServerSaveHash. It is then loaded if the last save came from another
						// device (an id that is neither null nor "x"), or if support restore or
						// allowRestore is set.
						if (SocialApiManager.Instance.getSaveHash() != PreviewLabs.PlayerPrefs.GetString ("ServerSaveHash")) {
							if ((socialAPIControl.lastServerSaveDeviceID != null) && (socialAPIControl.lastServerSaveDeviceID != "x") && (socialAPIControl.lastServerSaveDeviceID != SystemInfo.deviceUniqueIdentifier)) {
								loadCloudGame = true;
								swrve.sendCustomEvent ("VT.GAME.SOCAPI_ACCOUNT_LINKED","loadExisting","true");
							}
							  
							if (socialAPIControl.supportRestore || allowRestore) {
								if (socialAPIControl.supportRestore) {
									string restoreDate = System.DateTime.Now.ToShortDateString () + "  " + System.DateTime.Now.ToShortTimeString ();
									PreviewLabs.PlayerPrefs.SetString ("SupportDate", restoreDate);
								}								
								loadCloudGame = true;
							}
						} else {
							Debug.Log ("VT: Game NOT Modified Externally");
						}
					}
				} else if (socialAPIControl.gameLoadFailed) {
					Debug.Log ("VT: Game Re-Load failed");
					FBSyncPhase = 0;
					// With no server save there is nothing to load, so testing stops. Any other
					// failure logs in again from phase 0.
					if (socialAPIControl.noGameSave) {
						testForExternalPlay = false;
					} else {
						socialAPIControl.login ();
					}
				} else {				
					if (Time.time > restoreDelay) {
						FBSyncPhase = 2;
					}
				}
			}
		}

		if (loadCloudGame && Application.internetReachability != NetworkReachability.NotReachable) {


			// At phase 0 the restore goes through the menu: the restore flags are set and the
			// social menu is opened, unless it is already open.
			if (FBSyncPhase == 0) {
				if (menuControl.getOpenMenu () != MenuControl.Menus.FACEBOOK_MENU) {

					menuControl.restoreGame = true;
					menuControl.restoreGameAfterFB = true;
					{
						hudcontrol.activateFBMenu ();
						PreviewLabs.PlayerPrefs.SetBool ("FBDONE", true);
					}
				}
			}  

			else if (FBSyncPhase == 1) {
			FBSyncPhase = 2;
			restoreDelay = Time.time + 2f;				
			} else if (FBSyncPhase == 2 && restoreDelay < Time.time) {
				// firstuuid and FBUserID are read before DeleteAll wipes prefs and are written
				// back after the server data loads, so they carry over. setupVerifySave runs
				// before the wipe; verifyServerSave afterwards decides whether slot 0 is written.
				firstuuid = PreviewLabs.PlayerPrefs.GetString ("firstuuid");
				string keepfbuserid = PreviewLabs.PlayerPrefs.GetString ("FBUserID");


				setupVerifySave ();
				PreviewLabs.PlayerPrefs.DeleteAll ();
				socialAPIControl.getServerSaveData ();
				bool support = PreviewLabs.PlayerPrefs.GetBool("Support");
				Debug.Log ("VT: SUPPORT = "+support);
				int forceBackup = PreviewLabs.PlayerPrefs.GetInt ("ForceBackup");
				// Support and ForceBackup come from the freshly loaded server data. If both are
				// set and that device backup exists, the backup replaces the server data. Both are
				// then reset so the restore does not repeat.
				if (support && forceBackup > 0) {
					if(PreviewLabs.PlayerPrefs.verifyGameSaveExists(forceBackup)){
						Debug.Log ("VT: Load Backup = "+forceBackup);
						PreviewLabs.PlayerPrefs.DeleteAll();
						PreviewLabs.PlayerPrefs.loadGameFromDevice (forceBackup);
					}
				}

				PreviewLabs.PlayerPrefs.SetBool ("CloudLoad", true);

				if (firstuuid != null) {
				PreviewLabs.PlayerPrefs.SetString ("firstuuid", firstuuid);
				}
				if (keepfbuserid != null) {
				PreviewLabs.PlayerPrefs.SetString ("FBUserID", keepfbuserid);
				}

				if (!support) {
				PreviewLabs.PlayerPrefs.SetBool ("setuuid", true);
				}

				if (support) {
					string restoreDate = System.DateTime.Now.ToShortDateString () + "  " + System.DateTime.Now.ToShortTimeString ();
					PreviewLabs.PlayerPrefs.SetString ("SupportDate", restoreDate);
				}

				PreviewLabs.PlayerPrefs.SetBool ("Support", false);
				PreviewLabs.PlayerPrefs.SetInt ("ForceBackup", 0);
				if (verifyServerSave () || support) {
					PreviewLabs.PlayerPrefs.saveGameOnDevice (0);
				}

				restart = true;
			}
		}
	}	

    public void bigSaveAll()
    {
        saveAll();
        PreviewLabs.PlayerPrefs.saveGameOnDevice(0);
        // With debugUUID set, uploads happen only if allowDebugUUIDSave is also set. Without it,
        // uploads happen only when no restore, external-play test or login restore is pending, so
        // nothing is uploaded while a cloud game may still replace local data.
        if ((debugUUID && allowDebugUUIDSave) || (!menuControl.restoreGame && !testForExternalPlay && !restoreLogin && !debugUUID))
        {
            PreviewLabs.PlayerPrefs.handleServerSave(this);
        }
    }

	/// <summary>
	/// Pausing records timePaused and saves slot 0 only when loaded, and re-arms the sync tests so
	/// the resume checks for play on another device.
	/// </summary>
	void OnApplicationPause(bool pause){			
		
		
        if (pause)
        {
            Supersonic.Agent.onPause();
            timePaused = systemTime;
			Debug.Log ("VT: App paused " + timePaused);
			blackoutScreen();

			FBSynched = false;
			if(!dontCheckForExternalPlayUntilSave){
				testForExternalPlay = true;
			}
			checkForTimeCheat = true;
			Debug.Log("VT: testForExternalPlay set to true");

			if(loaded){
				savePlayerPos();
				saveAll ();
				PreviewLabs.PlayerPrefs.saveGameOnDevice(0);
				Debug.Log("VT: Game Save Done!");
			}
			FBSyncPhase = 0;
			
		} else {
            Supersonic.Agent.onResume();
            Debug.Log("VT: App unpaused");
			systemTime = getSystemTime();
			if(!dontCheckForExternalPlayUntilSave){
				testForExternalPlay = true;
			}
			checkForTimeCheat = true;					
			FBSyncPhase = 0;
			swrve.resourceTimer = 0f;

			if(!advertOn){
				sessionAdsAvailable = swrve.sessionCap;
			}


			// Gaps are in the units getSystemTime returns. Above 7200 the player is restarted
			// outside; above 60, NPCs on capital projects are flagged to re-initialise. A gap of
			// 7300 does both.
			if(systemTime - timePaused > 7200){
				Debug.Log ("VT: time diff = "+(systemTime-timePaused));
				restartPlayer();
			}
			if(systemTime - timePaused > 60){
				checkNPCUpdate();
			}

			unblackoutScreen();
		}
	}

	void checkNPCUpdate(){
		// Empty NPC slots are skipped, and only WORKONCAPITALPROJECT NPCs are flagged.
		for (int i = 0; i < totalNPCs; i++) {
			if (otherCharacters [i] != (GameObject)null) {
				NPCControl n = otherCharacters [i].GetComponent<NPCControl> ();
				if (n.currentBehaviour == NPCControl.behaviours.WORKONCAPITALPROJECT) {
					n.justInitialised = true;
				}				
			}
		}
	}

	void restartPlayer(){
		// Does nothing while playerEntersHousePhase is positive. Setting it to 17 makes later
		// calls return early for as long as it stays positive.
		if(playerEntersHousePhase>0){
			return;
		}
		Debug.Log("VT: RESTART PLAYER");
		zoomCamera = false;
		if(hudcontrol!=null){
			hudcontrol.setFadeUp();
		}
		playerEntersHousePhase = 17;
		finishPlayerSitDown();
		menuControl.closeAllMenus();

		initWalkTo = true;

		// The interior is unloaded and the exterior enabled before isInside is cleared.
		if (isInside) {
			Debug.Log("VT: RESTART PLAYER FROM INSIDE");
			townFeatureUI.turnOffFeatureMenu();
			storeInteractionControl.closeStore();
			unloadInterior ();
			enableExterior ();
			isInside = false;
		}

		dragMap = false;

	}

	void restartPlayer2(){
		if(playerEntersHousePhase>0){
			return;
		}
		zoomCamera = false;			
		playerEntersHousePhase = 15;
		menuControl.forceClosePopup ();
		storeInteractionControl.closeStore();
		townFeatureUI.turnOffFeatureMenu ();	
	}
	
	void OnApplicationFocus(bool focus){
		if (focus) {
						Debug.Log ("VT: App resumed");
			if(hudcontrol!=null){					
				systemTime = getSystemTime();				
			}else{
				systemTime = getSystemTime();
			}


			videoFinished = true;
			if (loaded) {
				// AdStarted holds when an ad began. A reward becomes available when more than 30
				// has passed since then; for example, a start at 1000 and a current time of 1045
				// gives a diff of 45. The value is then reset to 0 so it counts once.
				long lastAdStarted = PreviewLabs.PlayerPrefs.GetLong ("AdStarted");

				if (lastAdStarted > 0) {//v0.8.6 allow reward after 30s gameplay
					long timediff = systemTime - lastAdStarted;
					if (timediff > 30) {
						videoRewardAvailable = true;
					}
				}
				PreviewLabs.PlayerPrefs.SetLong ("AdStarted", 0);
			}
			if(!dontCheckForExternalPlayUntilSave){
				testForExternalPlay = true;
			}
			FBSyncPhase = 0;
			if(systemTime - timePaused > 7200 ){
				Debug.Log ("VT: time diff = "+(systemTime-timePaused));				
				restartPlayer();
			}
			unblackoutScreen();
			
		} else {
            // Losing focus records timePaused for the two-hour check on refocus, but unlike
            // pausing it does not save.
            timePaused = systemTime;			
			FBSynched = false;
			if(!dontCheckForExternalPlayUntilSave){
				testForExternalPlay = true;
				Debug.Log("VT: testForExternalPlay set to true");
			}
			FBSyncPhase = 0;
			Debug.Log("VT: App lost focus");
            if (!TESTVERSION)
            {
                blackoutScreen();
            }
					}
		
		
	}
	void blackoutScreen(){
	}

	void unblackoutScreen(){
	}
	
}

/*
 * Runs the game's startup as a phased loader and then handles periodic saving and login retries.
 * loadGame runs one numbered phase per call and then advances loadPhase. The phases scale the
 * splash and loading bar, find scene objects, and pick a device or server save. They then restore
 * the town, plants, grass and player, and finally fade the splash out. Phases that return early
 * leave loadPhase unchanged, so the same phase runs again on the next call. After ready is set,
 * handleSaveGame saves on a timer through nextSave. updateLogin retries social login at most once
 * a minute.
 */
using System;
using System.IO;
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public partial class PlayerBehaviourScript : MonoBehaviour
{
	private static int MAXROOMOBJECTS = 256;

	private static int maxGrass = 512;
	public static long grassGrowTime = 57600; // 16 hours in seconds

	private static int MAXDROPPEDOBJECTS = 512;

	public static int SUMMER = 1;
	public static int AUTUMN = 2;
	public static int WINTER = 3;

	/// <summary>
	/// Caps rendering at 60 frames per second and starts the rewarded-video agent before any load
	/// phase runs, so that phase 11 can initialise rewarded video on it.
	/// </summary>
	public void Start()
	{
		Application.targetFrameRate = 60;
		Supersonic.Agent.start();
	}

	/// <summary>
	/// Returns the second colon-separated piece of versionText, so "v:1.2:x" yields "1.2". Text
	/// with no colon throws IndexOutOfRangeException.
	/// </summary>
	public string getLocalVersion()
	{
		String[] splitArray = versionText.Split(new char[] {':'});
		return splitArray[1];
	}

	/// <summary>
	/// Performs one step of the startup sequence per call. The layout values below are recomputed
	/// on every call, so a screen size change during loading is picked up. Phases 0 to 18 each
	/// advance once. Phase 20 repeats until the HUD fade completes, because loadPhase stops at 20.
	/// </summary>
	private void loadGame()
	{
		int i;

		float screenHeight = Screen.height;
		// Scales the splash to screen height at a 1024:577 ratio and centres it. On a 1024x600
		// screen the width is about 1064.8 and x about -20.4, so the sides are cropped.
		float splashWidth = Screen.height / 577f * 1024f;
		float screenWtoW = Screen.width/1024f;
		float screenHtoH = Screen.height/600f;

		Rect r = new Rect( (Screen.width - splashWidth) / 2f, 0f, splashWidth, screenHeight);

		if (getIsIpad())
		{
			// On 4:3 screens the splash is instead widened by 128 scaled pixels on each side. At a
			// width of 2048 (scale 2), x is -256 and the width 2560.
			r = new Rect(-128f * screenWtoW, 0f, Screen.width + 256f * screenWtoW, (float)Screen.height);
		}

		splash.pixelInset = r;

		// Screen.width/2 is integer division before the float subtraction. At width 1024 the bar
		// starts at 512 - 144 = 368, centring the 288-pixel bar.
		loadingbarX = Screen.width/2;
		loadingbarX -= 144f*screenWtoW;
		loadingbarY = 54f*screenHtoH;

		loadingCover.pixelInset = new Rect(loadingbarX, loadingbarY, 288f*screenWtoW, 32f*screenHtoH);
		loadingUnderlay.pixelInset = new Rect(loadingbarX, loadingbarY, 288f*screenWtoW, 32f*screenHtoH);

		switch(loadPhase)
		{
			case 0:
				sfx.muteAllSoundFX(true);

				if (getIsIpad())
				{
					Debug.Log("VT: 4/3 Screen Res Detected");
					splash.texture = (Texture)Resources.Load("SplashScreen");
				}
				else
				{
					splash.texture = (Texture)Resources.Load("SplashScreen");
				}
				splash.pixelInset = r;
				splash.enabled = true;
				loadingbar.enabled = true;
				loadingText2.enabled = true;
				loadingText2.fontSize = (int)(26f*screenWtoW);
				loadingText2.pixelOffset = new Vector2(Screen.width/2 - 2, 42f*screenHtoH);
				loadingText3.enabled = true;
				loadingText3.fontSize = (int)(20f*screenWtoW);
				loadingText3.pixelOffset = new Vector2(6f, Screen.height - 6f*screenHtoH);
				loadingCover.enabled = true;
				loadingUnderlay.enabled = true;
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
				linkFBTimeOut = Time.time + 5f;

				String path1 = Application.persistentDataPath + "/localstorage.txt";
				String path2 = Application.persistentDataPath + "/c.txt";
				// On non-mobile builds with debugUUID set, the stored login token file is removed
				// so login starts fresh.
				if (debugUUID && !Application.isMobilePlatform)
				{
					Debug.Log("VT: Deleting Login Token on PC!!");
					File.Delete(path1);
				}
				// Hands this object to the prefs wrapper before any later phase loads or saves
				// through it.
				PlayerPrefs.setPbs(this);
			break;

			case 1:
				Shader.WarmupAllShaders();
				Debug.Log("VT: Warm Up Shaders");
				sfx.setMusicToPlay(10);
				socialAPIControl.login();
			break;

			case 2:
				systemTime = getSystemTime();

				// GameObject.Find returns null when no active object has that name. A missing "New
				// Town" would make the GetComponent call on the next lines throw.
				playertarget = GameObject.Find("Male1 Target").transform;
				minimapcamera = GameObject.Find("HUD Mini Map Container");
				maincameraobject = GameObject.Find("MainCamera");
				thetown = GameObject.Find("New Town");
				generatedTown = thetown.GetComponent<TownGeneration>();

				for (i = 0; i < interiors.Length; i++)
				{
					interiors[i].SetActive(false);
				}
			break;

			case 3:
				windows = GameObject.FindGameObjectsWithTag("Window");
				lampposts = GameObject.FindGameObjectsWithTag("LampPost");
				pathMarkers = GameObject.FindGameObjectsWithTag("Path Marker");

				for (i = 0; i < pathMarkers.Length; i++)
				{
					pathMarkers[i].SetActive(false);
				}
			break;

			case 4:
				// Depends on maincameraobject, playertarget and minimapcamera found in phase 2.
				// Dividing by 1f puts the camera straight over the player: x matches the player, z
				// sits 15 behind, and height is 20, so cameraZdistance is 30.
				maincamera = maincameraobject.GetComponent<Camera>();
				playertarget.position = player.transform.position;
				cameramainpos = maincamera.transform.position;
				camerayposinit = 20f;
				zoomin = 15f;
				cameramainpos.x += (player.transform.position.x - cameramainpos.x)/1f;
				cameramainpos.y = camerayposinit;
				cameramainpos.z += ((player.transform.position.z - zoomin) - cameramainpos.z)/1f;
				cameraZdistance = cameramainpos.y*1.5f;
				cameramainposcopy = cameramainpos;

				playerOPC = player.GetComponent<ObjectPathController>();
				playerOPC.initFaces ();
				playerOPC.thisobjectselected = true;
				playerOPC.playerTargetReached = false;

				hudcontrol = minimapcamera.GetComponent<HUDControl>();
				hudcontrol.fadeSpeed = 0.5f;

				pfc.InitializePathfinder();

				for (i = 0; i < 64; i++)
				{
					housesObscure[i] = 0;
				}
			break;


			case 5:
				doorArrow.transform.position = offscreen;

				Vector3 pemPos = new Vector3(0f, 0f, 0f);
				netParticles.gameObject.SetActive(true);
				netParticles.transform.position = pemPos;
				netParticles.Clear();

				turnOffSpeechDialog(false);

				// Touch scale factors map screen coordinates to a 1024x600 reference layout. At
				// 2048x1200 both are 2.
				touchxadj = Screen.width/1024f;
				touchyadj = Screen.height/600f;

				setAmbientLightOnly(false);

				snowEffect.SetActive(false);
				rainEffect.SetActive(false);
				clouds1.SetActive(false);

				setPlayerLimits(townPlayerLimits, 0f, 0f);
				setCameraLimits(townCameraLimits, 0f, 0f);

				zoomBack = false;

				// Resets the server-load sub-state so that phase 6 starts its cloud check from the
				// beginning.
				loadGameFromServerPhase = 0;

			break;

			case 6:

				// With no internet the phase goes on with the device save. Otherwise it returns
				// and retries each call while login is pending and its timeout is still ahead.
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
        			Debug.Log("VT: Internet not reachable!!");
				}
				else if (!socialAPIControl.loggedIntoSocialAPI && socialAPIControl.socialAPILoginTimeout > Time.time)
				{
					return;
				}

				if (FORCELOADFROMSERVER || debugUUID)
				{
					cloudLoad = true;
				}

				// A forced device load, without debugUUID, skips the whole server branch.
				// Otherwise the sub-state below moves from 0 (start the request) to 1 (wait for
				// the result).
				if (FORCELOADFROMDEVICE && !debugUUID)
				{
					cloudLoad = false;
				}
				else
				{
					if (socialAPIControl.loggedIntoSocialAPI && loadGameFromServerPhase == 0)
					{
						testForExternalPlay = true;
						FBSyncPhase = 0;
						loadGameFromServerPhase = 1;

						// Clears the in-memory prefs and reloads device save slot 0, so the flags
						// read below come from the saved file and not from earlier state.
						PlayerPrefs.DeleteAll();

						PlayerPrefs.loadGameFromDevice(0);

						if (PlayerPrefs.GetString("ServerSaveHash") == null)
						{
							noLocalSaveHashFound = true;
						}

						// A device save with the CloudLoad flag keeps its identity values (first
						// uuid, setuuid, user id) so they can be written back after the server
						// data replaces the prefs.
						if(PlayerPrefs.GetBool("CloudLoad"))
        				{
        					cloudLoad = true;
							firstuuid = PlayerPrefs.GetString("firstuuid");
							setUUID = PlayerPrefs.GetBool("setuuid");
							Debug.Log("VT: set uuid = " + setUUID);
							fbid = PlayerPrefs.GetString("FBUserID");
						    testForExternalPlay = false;
							Debug.Log("VT: testForExternalPlay set to false");
						}

						if (cloudLoad)
						{
							Debug.Log("VT: LOAD GAME FROM CLOUD ON INIT!!");
							if (this.debugUUID)
							{
								PlayerPrefs.DeleteAll();
								socialAPIControl.loadGame(true);
							}
							else
							{
								socialAPIControl.loadGame(false);
							}
							FBSynched = true;
						}
					}

					if (loadGameFromServerPhase == 1)
					{
						// Returns, so the phase repeats, until the server load succeeds or its
						// timeout passes. A failed load falls back to the device save by clearing
						// cloudLoad.
						if (socialAPIControl.gameLoadSucceeded == false && socialAPIControl.socialAPILoadGameTimeout > Time.time)
						{
							return;
						}
						else
						{
							if (socialAPIControl.gameLoadFailed)
							{
								Debug.Log("VT: Veltalia game load failed!!");
								cloudLoad = false;
								FBSynched = false;
							}
							else
							{
								// A server save larger than 20000 with no local save hash makes
								// the later external-play test run, unless a cloud load is already
								// under way.
								if (noLocalSaveHashFound && socialAPIControl.gameSaveSize > 20000)
								{
									Debug.Log("VT: Veltalia no local save hash found but game on server saved");

									if (!cloudLoad)
									{
										testForExternalPlay = true;
									}
								}
							}
						}
					}
				}

				bool startOverLoaded = false;

				if (allowDebugUUIDSave)
				{
					testForExternalPlay = false;
					PlayerPrefs.DeleteAll();
					PlayerPrefs.loadGameFromDevice(0);
					PlayerPrefs.SetString("FBUserID", String.Empty);
					PlayerPrefs.SetString("FBToken", String.Empty);
				}

				// Reloads the device save again. If it carries StartOver, the purchase-related
				// values and play statistics are kept while everything else, including backups, is
				// wiped. TotalResets goes up by one and Session restarts at 1.
				if (!debugUUID)
				{
					PlayerPrefs.DeleteAll();

					PlayerPrefs.loadGameFromDevice(0);

					if(PlayerPrefs.GetBool("StartOver"))
					{
						startOverLoaded = true;
					   	int[] IAPVal = new int[8];
					   	IAPVal[0] = PlayerPrefs.GetInt("IAP0");
					   	IAPVal[1] = PlayerPrefs.GetInt("IAP1");
					   	IAPVal[2] = PlayerPrefs.GetInt("IAP2");
					   	IAPVal[3] = PlayerPrefs.GetInt("IAP3");
					   	IAPVal[4] = PlayerPrefs.GetInt("IAP4");
					   	IAPVal[5] = PlayerPrefs.GetInt("IAP5");
                        // The coin balance written back after the reset is the total from
                        // purchases, taken from iapControl, not the saved coin count.
                        int coins = iapControl.getBoughtIAPValue();
                        bool luckyCharm = PlayerPrefs.GetBool("LuckyCharm");
                        bool broker = PlayerPrefs.GetBool("Broker");
                        bool irrigation = PlayerPrefs.GetBool("Irrigation");
                        int currentSessions = PlayerPrefs.GetInt("Session");
                        int totalMinutesPlayed = PlayerPrefs.GetInt("MinutesPlayed");
                        int totalResets = PlayerPrefs.GetInt("TotalResets");
                        int totalDaysPlayed = getTotalDaysPlayedInt();
                        int totalSessions = PlayerPrefs.GetInt("SessionTot");

						swrve.sendCustomEvent("VT.GAME.RESET_SAVE", "days", string.Empty + totalDaysPlayed,
						    "sessions", string.Empty + currentSessions, "coinsBalance", string.Empty + hudcontrol.coins, "generation", string.Empty + portraitGrabber.totalPortraits);
						PlayerPrefs.deleteBackups();
						PlayerPrefs.DeleteAll();
                        PlayerPrefs.SetInt("Coins", coins );
                        PlayerPrefs.SetBool("LuckyCharm", luckyCharm);
                        PlayerPrefs.SetBool("Broker", broker);
                        PlayerPrefs.SetBool("Irrigation", irrigation);
                        PlayerPrefs.SetInt("IAP0", IAPVal[0]);
                        PlayerPrefs.SetInt("IAP1", IAPVal[1]);
                        PlayerPrefs.SetInt("IAP2", IAPVal[2]);
                        PlayerPrefs.SetInt("IAP3", IAPVal[3]);
                        PlayerPrefs.SetInt("IAP4", IAPVal[4]);
                        PlayerPrefs.SetInt("IAP5", IAPVal[5]);
                        PlayerPrefs.SetInt("Session", 1);
                        PlayerPrefs.SetInt("SessionTot", totalSessions);
                        PlayerPrefs.SetInt("MinutesPlayed", totalMinutesPlayed);
                        totalResets++;
                        PlayerPrefs.SetInt("TotalResets", totalResets);
                        PlayerPrefs.SetInt("DaysPlayed", totalDaysPlayed);
                        PlayerPrefs.SetInt("sessionsSinceReset", 0);

						nextSave = Time.time + 60f;

                        // The lucky charm cannot be granted here because the full load has not run
                        // yet. rfPending defers it to phase 12. The broker purchase is made at
                        // once.
                        if(luckyCharm)
                        {
                            rfPending = true;
                        }

                        if(broker)
                        {
                            iapControl.makePurchase(7);
                        }
					}
				}  //END debugUUID

				// mmRestorePending is set for any cloud attempt. mmRestoreFailed records the
				// outcome, and a success restores the saved identity keys into the fresh prefs.
				if (cloudLoad)
				{
					mmRestorePending = true;
					if (socialAPIControl.gameLoadSucceeded)
					{
						Debug.Log("VT: Game Load Succeeded from server " + setUUID);
						mmRestoreFailed = false;

						PlayerPrefs.SetBool("Support", false);

						if (setUUID)
						{
							if (fbid != null)
							{
								PlayerPrefs.SetString("FBUserID", fbid);
							}

							Debug.Log("VT: Original UUID = " + firstuuid);
							Debug.Log("VT: Current UUID = " + socialAPIControl.getServerUUID());
							Debug.Log("VT: Current FBID = " + PlayerPrefs.GetString("FBUserID"));

							PlayerPrefs.SetString("firstuuid", firstuuid);
							PlayerPrefs.SetString("currentuuid", socialAPIControl.getServerUUID());
							swrve.sendUserAttributes();
						}
					}

					if (socialAPIControl.gameLoadFailed)
					{
						mmRestoreFailed = true;
					}
				}

				if (debugUUID)
				{
					PlayerPrefs.saveGameOnDevice(0);
				}

				// The true-load check is skipped after a start-over, since the prefs were just
				// rebuilt by hand.
				if (!startOverLoaded)
				{
					PlayerPrefs.verifyTrueLoad();
				}

				// A cloud-loaded save clears its CloudLoad marker and schedules the first save
				// after 20 seconds, so the merged state is written back to device.
				if(PlayerPrefs.GetBool("CloudLoad"))
				{
					PlayerPrefs.SetBool("CloudLoad", false);
					nextSave = Time.time + 20f;
				}

				PlayerPrefs.SetInt("House Bought", 0);
				
				version = PlayerPrefs.GetInt("version");

				hudcontrol.timeofdayAdvance = (int)PlayerPrefs.GetLong("TODA");
				systemTime = getSystemTime();

				// A positive time-of-day advance switches the HUD to manual time using the stored
				// days and hours.
				if (hudcontrol.timeofdayAdvance > 0)
				{
					hudcontrol.timeofdaydays = PlayerPrefs.GetInt("TODAD");
					hudcontrol.timeofdayhours = PlayerPrefs.GetInt("TODAH");
					hudcontrol.settingTimeManually = true;
				}

				tfc.restoreTownFeatures();

			break;

			case 7:
				initNewTown ();
			break;

			case 8:
				socialAPIControl.getServerTime();
			break;

			case 9:
				nightlights = GameObject.FindGameObjectsWithTag("Light");
				for (i = 0; i < nightlights.Length; i++)
				{
					nightlights[i].SetActive(false);
				}

				setWeather((weatherType)PlayerPrefs.GetInt("weather"));

				break;
			case 10:
				initialiseGrass();
			break;


			case 11:
				if (isAmazon)
				{
					Supersonic.Agent.initRewardedVideo("YOUR_SUPERSONIC_APP_KEY_AMAZON", socialAPIControl.getUUID());
				}
				else
				{
					Supersonic.Agent.initRewardedVideo ("YOUR_SUPERSONIC_APP_KEY", socialAPIControl.getUUID());
				}
			break;

			case 12:
				// Sets isIpad, runs loadAll, and trims sounds when memory is low. It then consumes
				// the pending lucky charm grant from phase 6 after the load, so the grant is not
				// overwritten.
				if (getIsIpad())
				{
					isIpad = true;
				}

				loadAll();

				if (getReduceMemory())
				{
					Debug.Log("REDUCE MEMORY VIA SOUNDS");
					sfx.reduceSounds();
					sfx.muteAllSoundFX(false);
				}

                if (FORCETIMECHEAT)
                {
                    PlayerPrefs.SetBool("TimeCheat", true);
                }

                if (PlayerPrefs.GetBool("TimeCheat"))
                {
                    IGNORETIMECHEAT = true;
                }

				// If an ad was started and the current system time is more than 30 past that
				// start, the video reward is made available. The start stamp is then cleared so
				// this check runs once per ad.
				long systime = PlayerPrefs.GetLong("AdStarted");
				long systimenow = systemTime;

				if (systime > 0)
				{
					long tdiff = systimenow - systime;
					if (tdiff > 30)
					{
						videoRewardAvailable = true;
					}
				}

				PlayerPrefs.SetLong("AdStarted", 0);

				if (PlayerPrefs.GetBool("VRA"))
				{
					videoRewardAvailable = true;
				}

				if (rfPending)
				{
					rfPending = false;
					iapControl.makePurchase(6);
				}
				
				swrve.getResource();

			break;

			case 13:
				restorePlants();
			break;


			case 14:
				restoreHoles();
			break;

			case 15:
				restoreDroppedObjects();
			break;

			case 16:
				restorePlayerPos();
			break;

			case 17:
				createRandomWalkToPositions();
			break;

			case 18:
				ready = true;
				Debug.Log ("VT: Game Initialised End of Load");
			break;


            // Starts the HUD fade that phase 20 waits on. Phase 20 does nothing until fadeamount
            // is exactly 1.
            case 19:
                holidayControl.updateHolidayEvents();
                hudcontrol.setFadeDown();
                break;

            case 20:
				if (hudcontrol.fadeamount == 1f)
				{
					splash.enabled = false;
					loadingbar.enabled = false;
					loadingText.enabled = false;
					loadingText2.enabled = false;
					loadingText3.enabled = false;
					loadingCover.enabled = false;
					loadingUnderlay.enabled = false;
					loaded = true;

					if (PlayerPrefs.GetBool("OnlineTest") && !TESTVERSION)
					{
						fiveOClockResetOnlineTest = true;
						fiveOClockResetOnlineTestDone = false;
					}

					// The daily ad limit is seeded from the remote cap only when the key is
					// absent, so a stored count survives restarts.
					if(!PlayerPrefs.doesHashKeyExist("DailyAdLimit"))
					{
						PlayerPrefs.SetInt("DailyAdLimit", swrve.dailyCap);
					}

					sessionAdsAvailable = swrve.sessionCap;


      				// Counts the session. When SessionTot is 0 it is seeded from the
      				// just-incremented Session and then incremented. Session 0 gives Session 1 and
      				// SessionTot 2.
      				int numVal = PlayerPrefs.GetInt("Session");
					numVal++;
					PlayerPrefs.SetInt("Session", numVal);

					numVal = PlayerPrefs.GetInt("SessionTot");
					if (numVal == 0)
					{
						numVal = PlayerPrefs.GetInt("Session");
					}
					numVal++;
					PlayerPrefs.SetInt("SessionTot", numVal);

					int resets = PlayerPrefs.GetInt("TotalResets");
					if (resets > 0)
					{
						int sessionReset = PlayerPrefs.GetInt("sessionsSinceReset");
						sessionReset++;
						PlayerPrefs.SetInt("sessionsSinceReset", sessionReset);
					}

					numVal = PlayerPrefs.GetInt("Session");
					// Per-session events are sent only for the first 35 sessions, tagged by
					// whether the game has ever been reset.
					if (numVal <= 35)
					{
						if (resets > 0)
						{
							swrve.sendCustomEvent("VT.SESSION." + numVal + "_SESSION", "days", getTotalDaysPlayed(), "reset", "true");
						}
						else
						{
							swrve.sendCustomEvent("VT.SESSION." + numVal + "_SESSION", "days", getTotalDaysPlayed(), "reset", "false");
						}
					}

					// The splash texture is unloaded once hidden to free its memory.
					Resources.UnloadAsset(splash.texture);
					splash.texture = null;
					hudcontrol.setFadeUp();
					
					iapControl.initIAP();

					introPlayed = PlayerPrefs.GetBool("Intro");

					// A first launch plays the intro and marks it played. Later launches report
					// the start, plus an after-hours event when the store is closed and ordinance
					// 0 or 1 is on.
					if (!introPlayed)
					{
						playIntro = true;
						introControl.initIntro();
						PlayerPrefs.SetBool("Intro", true);
					}
					else
					{
						getLatestGameVersion = true;
						swrve.sendCustomEvent("VT.GAME.START_GAME", "sessions", string.Empty + PlayerPrefs.GetInt("Session"), "days", getTotalDaysPlayed());
						if (!isStoreOpen())
						{
							if (menuControl.isOrdinanceEnabled(0))
							{
								swrve.sendCustomEvent("VT.GAME.START_GAME_AFTER_HOURS", "ordinance", dialogControl.dt.ordinanceText[0]);
							}
							else if (menuControl.isOrdinanceEnabled(1))
							{
								swrve.sendCustomEvent("VT.GAME.START_GAME_AFTER_HOURS", "ordinance", dialogControl.dt.ordinanceText[1]);
							}
						}
					}
				}
			break;
		}

		// Refreshes the tip text on every call. It shows the uuid once the server has assigned
		// one.
		loadingText2.text = dialogControl.dt.getLoadingTip();

		if (socialAPIControl.getServerUUID() != null)
		{
			loadingText3.text = socialAPIControl.getUUID();
		}

		// The bar fills in twentieths of 288 scaled pixels and is computed before the increment.
		// At width 1024, phase 10 gives 144 and phase 20 the full 288.
		loadingbarWidth = 288f*screenWtoW/20*loadPhase;
		Rect cc = new Rect(loadingbarX,loadingbarY,loadingbarWidth, 32f*screenHtoH);
		loadingbar.pixelInset = cc;

		if (loadPhase < 20)
		{
			loadPhase++;
		}
	}

	/// <summary>
	/// Stores the last system time and yearMinutes as strings on quit.
	/// </summary>
	void OnApplicationQuit()
	{
	    Debug.Log ("VT: OnApplicationQuit()");
		PlayerPrefs.SetString("LastPlayTime", systemTime.ToString());
		PlayerPrefs.SetString("YearMinutes", yearMinutes.ToString());
	}
	
	public void setNextSave(float seconds)
	{
		nextSave = Time.time + seconds;
	}

	/// <summary>
	/// Saves on a timer once loading is ready, but not while the mayor adoption screen is open. It
	/// also drives the save indicator and the periodic server-time fetch.
	/// </summary>
	private void handleSaveGame()
	{
		if (mayorAdoptionControl.mayorAdoptionScreenOn) return;
		if (!ready) return;

		socialAPIControl.loggedIntoSocialAPI = SocialApiManager.Instance.getLoggedIn();

		// The indicator shows during the first 2 seconds after a save is scheduled, while more
		// than saveInterval-2 seconds remain. A failed server save shows it green. Otherwise the
		// hold on the external-play check is released.
		if (nextSave-Time.time > saveInterval-2f && nextSave != 0f)
		{
			if (socialAPIControl.gameSaveFailed)
			{
				gameSaved.color = Color.green;
			}
			else
			{
				dontCheckForExternalPlayUntilSave = false;
			}

			gameSaved.pixelOffset = new Vector2(Screen.width - 300f*touchxadj, 40f);
			gameSaved.gameObject.SetActive(true);
		}
		else
		{
			gameSaved.gameObject.SetActive(false);
		}

		// A zero nextSave means nothing is scheduled, so the first call only schedules a save. It
		// does not save.
		if (nextSave == 0f)
		{
			nextSave = Time.time + saveInterval;
			gameSaved.pixelOffset = new Vector2(Screen.width - 200f*touchxadj, 40f);
		}
		else
		if (nextSave < Time.time)
		{
			saveAll();
			gameSaved.color = Color.green;
			PlayerPrefs.saveGameOnDevice(0);

			nextSave = Time.time + saveInterval;

			serverSaveCount++;

			// The counter is incremented just before, so a server save is tried on every device
			// save unless a restore, an external-play test or a login restore is pending.
			if (serverSaveCount >= 1)
			{
				if (!menuControl.restoreGame && !testForExternalPlay && !restoreLogin)
				{
					gameSaved.color = Color.yellow;
					PlayerPrefs.handleServerSave(this);
				}

				serverSaveCount = 0;
			}
			serverTimeCount++;
			// Server time is refreshed on every 11th save.
			if (serverTimeCount == 11)
			{
				socialAPIControl.getServerTime();
				serverTimeCount = 0;
			}

			menuControl.createReviewList();

		}
	}

	/// <summary>
	/// Tries social login when online, not logged in and not in an external-play test. tryLogin
	/// spaces attempts 60 seconds apart, and 0 allows the first attempt at once.
	/// </summary>
	private void updateLogin()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return;

		if (socialAPIControl.loggedIntoSocialAPI)
			return;

		if (testForExternalPlay)
			return;

		if (tryLogin == 0 || Time.time > tryLogin)
		{
			tryLogin = Time.time + 60f;
			loggingIn = false;

			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				Debug.Log("VT: Internet not reachable!!");
				return;
			}


			if (!socialAPIControl.loggedIntoSocialAPI)
			{
				if (!loggingIn)
				{
					socialAPIControl.login();
					loggingIn = true;
				}

				return;
			}
		}
	}
}

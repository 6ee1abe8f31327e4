/*
 * Runs the game clock on each call of updateGameTime, in a fixed order. It starts a pending daily
 * task, compares device and server hours and stops while they disagree, and loads saved play times
 * on first call. Once a minute it does play-time bookkeeping. It then steps the saved last-played
 * day and hour forward one hour at a time until they match the current day and hour. Reaching hour
 * 5 during that catch-up sets fiveOClockReset, and once the online check has passed,
 * testFiveOClockReset applies a new game day. The two methods share fields such as
 * fiveOClockReset, totalDaysPast and firstTimePlay, plus PreviewLabs.PlayerPrefs keys.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class PlayerBehaviourScript : MonoBehaviour
{
    void updateGameTime()
    {
        // The equality test fires only when the counter reaches exactly 4; later increments move
        // past it, so plants are not restored again by this path.
        plantTimer++;
        if (plantTimer == 4)
        {
            restoreAndFixPlants();
            allPlantsDone = true;
        }

		// DO WE NEED TO START A TASK?
		if(!isInside)
		{
			// The persisted flag lets a task requested before the app closed still start after a
			// restart; both flags are cleared before creation so the task is created once.
			if (newDailyEventPending || PreviewLabs.PlayerPrefs.GetBool("PendingEvent"))
			{
				// While playerEntersHousePhase is not 0 the flags stay set and this check repeats
				// on a later call.
				if (playerEntersHousePhase == 0)
				{
					Debug.Log("VT: DAILY EVENT CREATED");
					newDailyEventPending = false;
					PreviewLabs.PlayerPrefs.SetBool("PendingEvent", false);
					createDailyEventSub(swarmType, false);
					swrve.sendCustomEvent("VT.TASK.START_TASK", "taskId", dialogControl.dt.getDailyEventName(swarmType), "days", getTotalDaysPlayed());
				}
			}
		}	// END OF DO WE NEED TO START A TASK?

        // The clock comparison needs a network connection and a server time already received;
        // serverTime and the device values below are in seconds.
        if (!IGNORETIMECHEAT && Application.internetReachability != NetworkReachability.NotReachable && serverTime > 0)
        {
            // Once checkForTimeCheat is set, every call returns here, skipping catch-up, resets
            // and everything else below.
            if (checkForTimeCheat)
            {
                return;
            }

            // DateTime ticks are 100 ns units, so dividing by 10,000,000 gives whole seconds, and
            // a further 3600 gives whole hours.
            long tc = DateTime.UtcNow.Ticks / 10000000;
            long ufHour = DateTime.UtcNow.Ticks / 10000000 / 3600;
            long sfHour = serverTime / 3600;
            // A gap of more than 12 hours between when the server time was received and the device
            // hour sets checkForTimeCheat, which halts all later calls at the check above.
            long play_serverHour = (socialAPIControl.serverTimeReceivedAt / 3600) - ufHour;

            if (play_serverHour < -12 || play_serverHour > 12)
            {
                checkForTimeCheat = true;
                return;
            }

            // Example: server hour 1000 against device hour 1020 gives -20, outside ±13, so the
            // menu opens; timeCheatEvidence stops it reopening on each call until the gap returns
            // within range.
            if ((sfHour - ufHour) < -13 || (sfHour - ufHour) > 13)
            {
                if (!timeCheatEvidence)
                {
                    menuControl.closeAllMenus();
                    timeCheatEvidence = true;
                    menuControl.openMenu(MenuControl.Menus.TIME_CHEAT_MENU);
                    Debug.Log("Time cheat set to true");
                }
            }
            else
            {
                timeCheatEvidence = false;
            }
        }

        // While the hours disagree, nothing below runs, so no catch-up hours or day resets are
        // applied.
        if (timeCheatEvidence)
            return;

		// FIRST TIME INITIALISATION !!!!!!!!!!!!!!!!!!!!!

		if(lastPlayedHour == -1)
		{
			// lastPlayedHour of -1 marks values not yet loaded this session; loading replaces it,
			// so this block runs once.
			lastPlayedHour = PreviewLabs.PlayerPrefs.GetInt("LastPlayedHour");
			lastPlayedDay = PreviewLabs.PlayerPrefs.GetInt("LastPlayedDay");

			lastPlayedTimeStamp = PreviewLabs.PlayerPrefs.GetLong("LastPlayedTimeStamp");
			firstPlayedTimeStamp = PreviewLabs.PlayerPrefs.GetLong("FirstPlayedTimeStamp");

			Debug.Log("VT: LAST PLAYED DAY = "+lastPlayedDay);
			Debug.Log("VT: FIRST PLAYED TIME = "+firstPlayedTimeStamp);

			// Both saved values being 0 is treated as a first launch.
			if(lastPlayedHour == 0 && lastPlayedDay == 0)
			{
                firstTimePlay = true;
				isFirstTimePlay = true;
				// Setting fiveOClockReset and marking the online test done lets the first call
				// into testFiveOClockReset set up day one without the online check.
				fiveOClockReset = true;           
				lastPlayedTimeStamp = systemTime;
				firstPlayedTimeStamp = systemTime;
				PreviewLabs.PlayerPrefs.SetLong("LastPlayedTimeStamp", lastPlayedTimeStamp);
				PreviewLabs.PlayerPrefs.SetLong("FirstPlayedTimeStamp", systemTime);
				// 3600 * 24 * 14 = 1,209,600 seconds added to the current system time.
				if(SELFDESTRUCT) PreviewLabs.PlayerPrefs.SetLong("DestructTime", systemTime + (3600 * 24  * 14)); // two weeks

				fiveOClockResetOnlineTestDone = true;

				Debug.Log("VT: First Time Play!!");


		   		if(PreviewLabs.PlayerPrefs.GetInt("TotalResets")>0)
	 				swrve.sendCustomEvent("VT.SESSION.FIRST_SESSION", "reset", "true");
				else
					swrve.sendCustomEvent("VT.SESSION.FIRST_SESSION", "reset", "false");

				PreviewLabs.PlayerPrefs.SetString("firstuuid", socialAPIControl.getServerUUID());
				firstuuid = socialAPIControl.getServerUUID();

				swrve.sendUserAttributes();

				PreviewLabs.PlayerPrefs.SetBool("ForceOpen", true);			//Only force open on first playtime

			}
        }
        // Runs on every call, not only on the first.
        swrve.updateResources();

		// PASSIVE INCOME => TIME PLAYED !!!!!!!!!!!!!!!!!!!!!

		if(Time.time > nextMinutePlayed)
		{
			// The count is reread from PlayerPrefs before incrementing, so the stored value stays
			// the running total.
			totalMinutesPlayed = PreviewLabs.PlayerPrefs.GetInt("MinutesPlayed");

			nextMinutePlayed = Time.time + 60;            
			totalMinutesPlayed++;           
			PreviewLabs.PlayerPrefs.SetInt("MinutesPlayed", totalMinutesPlayed);

			swrve.sendUserAttributes();

			// CinemaChaser - Alert the player that their reward is available

			if (!isInside && videoRewardAvailable)
			{
				hudcontrol.showMessage("You have a reward available in the cinema!", 4);
			}

			// AUTOSAVE !!!!!!!!!!!!!!!!!!!!!

			backupSaveTimer++;
			// One increment per played minute, so a backup save is made every fifth minute.
			if(backupSaveTimer == 5)
			{
				backupSaveTimer = 0;
				PreviewLabs.PlayerPrefs.makeBackupSave();
			}


			// RATE THE APP !!!!!!!!!!!!!!!!!!!!!

			// ask for a rating after 24 hours has passed


			if(mrsMottershead.houseTutorialPhase>=13 && !isInside)
			{
				
				// The first time the threshold is met while online, RIDONE is set and adjustRateIt
				// moves 5 minutes ahead. Example: reaching it at minute 300 sets adjustRateIt to
				// 305, and the prompt below shows at minute 305.
				if(totalMinutesPlayed>=adjustRateIt || totalMinutesPlayed>=1440)
				{
					if(Application.internetReachability != NetworkReachability.NotReachable)
					{
						
						if(!PreviewLabs.PlayerPrefs.GetBool("RIDONE"))
						{
							PreviewLabs.PlayerPrefs.SetBool("RIDONE", true);
							adjustRateIt = totalMinutesPlayed+5;
						}
					}
				}

				// Exact equality means the prompt shows only in the single minute that hits
				// adjustRateIt or minute 1440 (24 hours); the views value is 1 for the first case
				// and 2 for the second.
				if(totalMinutesPlayed==adjustRateIt || totalMinutesPlayed==1440)
				{
					if(Application.internetReachability != NetworkReachability.NotReachable)
					{	

						Prime31.EtceteraAndroid.askForReviewNow("Rate Virtual Town!", "Support small developers: if you like the game, please give us a 5-star rating! Thanks!", isAmazon);


						if(totalMinutesPlayed==adjustRateIt)
							swrve.sendCustomEvent("VT.SOCIAL.RATING_PROMPT", "days",getTotalDaysPlayed(), "sessions", ""+PreviewLabs.PlayerPrefs.GetInt("Session"), "views", "1");
						else
							swrve.sendCustomEvent("VT.SOCIAL.RATING_PROMPT", "days",getTotalDaysPlayed(), "sessions", ""+PreviewLabs.PlayerPrefs.GetInt("Session"), "views", "2");

					} 
				}
			}

			Debug.Log("VT: Total minutes played = "+totalMinutesPlayed);

			if(SELFDESTRUCT)
			{
				long destructTime = PreviewLabs.PlayerPrefs.GetLong("DestructTime");
				// The server day test is checked first; either expiry sets quitGame five seconds
				// ahead, shows the popup and returns before catch-up runs.
				if(serverDayOfYear >0 && serverDayOfYear >= (selfDestructDayOfYear))
				{
					quitGame = true;
					quitGameTime = Time.time + 5;
					menuControl.showPopup("TIME LIMIT REACHED\nServer "+serverDayOfYear+ "", "", "Version:0.7.14:24/08/16\nThis game will self destruct\nin 5 seconds", MenuControl.ButtonTypes.OK, MenuControl.ButtonTypes.NONE, false);
					Debug.Log("VT: Self destruct !!!");
					return;
				}
				else if(destructTime > 0 )
				{
					// DestructTime is stored in seconds, so it is compared against the current
					// time in seconds.
					if(destructTime < (System.DateTime.UtcNow.Ticks/10000000))
					{
						quitGame = true;
						quitGameTime = Time.time + 5;
						menuControl.showPopup("TIME LIMIT REACHED\nGame "+destructTime+ "", "", "Version:0.7.14:24/08/16\nThis game will self destruct\nin 5 seconds", MenuControl.ButtonTypes.OK, MenuControl.ButtonTypes.NONE, false);
						Debug.Log("VT: Self destruct !!!");
						return;
					}
				}
			}
		}


        // With the time set manually from the HUD, the first-play seeding of the last-played
        // values below is skipped.
        if(hudcontrol.settingTimeManually)
		{
			currentPlayedDay = hudcontrol.timeofdaydays;
			currentPlayedHour = hudcontrol.timeofdayhours;;

		}
		else
		{
			// DayOfYear runs 1 to 366 and Hour 0 to 23, both in local time.
			currentPlayedDay = System.DateTime.Now.DayOfYear;
			currentPlayedHour = System.DateTime.Now.Hour;

			// this will be first playthrough

			if(firstTimePlay)
			{
				// Seeding last-played with now makes the catch-up loop below find nothing to
				// replay on first play.
				lastPlayedDay = currentPlayedDay;
				lastPlayedHour = currentPlayedHour;

				PreviewLabs.PlayerPrefs.SetInt("LastPlayedHour", lastPlayedHour);
				PreviewLabs.PlayerPrefs.SetInt("LastPlayedDay", lastPlayedDay);
			}
		}

		// if our last played timstamp is somehow ahead of the system time, adjust accordingly
		// no cheating !!!

		if(lastPlayedTimeStamp>systemTime)
		{
			// After clamping, the timestamp equals systemTime, so the catch-up loop below is
			// skipped for this call.
			lastPlayedTimeStamp = systemTime;

			lastPlayedDay = currentPlayedDay;
			lastPlayedHour = currentPlayedHour;

			PreviewLabs.PlayerPrefs.SetInt("LastPlayedHour", lastPlayedHour);
			PreviewLabs.PlayerPrefs.SetInt("LastPlayedDay", lastPlayedDay);
		}

		if(lastPlayedTimeStamp<systemTime)
		{
			// Example: last played day 100 hour 22, now day 101 hour 7. The loop passes hours 23,
			// 0 (day 101), then 1 to 7. That is 9 iterations, with one day reset on reaching hour
			// 5.
			while (lastPlayedDay != currentPlayedDay || lastPlayedHour != currentPlayedHour)
			{
				if(!fiveOClockReset)
				{
					Debug.Log("VT: Start of Time Catchup lastPlayedDay = "+lastPlayedDay);
					Debug.Log("VT: Start of Time Catchup currentPlayedDay = "+currentPlayedDay);
					Debug.Log("VT: Start of Time Catchup lastPlayedHour = "+lastPlayedHour);
					Debug.Log("VT: Start of Time Catchup currentPlayedHour = "+currentPlayedHour);
				}
				totalHoursPast ++;
				Debug.Log("VT: CATCHUP HOURS = "+totalHoursPast);


				// DO HOURLY CATCHUP FOR HUMAN PATCHES

				doRandomGrassGrowing();

				// INCREMENT BY HOUR ------------------------------------------------------------------------
				lastPlayedHour++;
				// The hour-5 test comes before the wrap at 24, so each replayed day triggers it
				// once.
				if(lastPlayedHour==5)
				{
					fiveOClockReset = true;

					// DO CATCH UP TASKS FOR EVERY DAY !!!
					if(!firstTimePlay)
					{
						restartPlayer();
						fiveOClockResetOnlineTestDone = false;
						fiveOClockResetOnlineTest = false;
					}
					if(hudcontrol!=null)
					{
						hudcontrol.setFadeUp();
					}

					if(!firstTimePlay)
					{
						totalDaysPast++;

						// When the limit is hit exactly, last-played jumps to now, so the loop
						// ends after this pass and any further days are not replayed.
						if(totalDaysPast == catchupDaysMax)
						{
							// STOP CATCH UP AT THIS POINT !!!
							lastPlayedDay = currentPlayedDay;
							lastPlayedHour = currentPlayedHour;
						}
					}
				}
				if(lastPlayedHour>=24)
				{
					lastPlayedHour = 0;
					lastPlayedDay++;
					// Day 366 wraps to 0 so replay can continue into a new year. If now is day 365
					// or 366, last-played jumps straight to now and the loop ends.
					if(lastPlayedDay > 365)
					{
						lastPlayedDay = 0;
						if(currentPlayedDay>=365)
						{
							lastPlayedDay = currentPlayedDay;
							lastPlayedHour = currentPlayedHour;
						}
					}
				}
				//------------------------------------------------------------------------------------------

				if( lastPlayedDay == currentPlayedDay && lastPlayedHour == currentPlayedHour)
				{
					// Values are only saved once catch-up reaches the current day and hour.
					PreviewLabs.PlayerPrefs.SetInt("LastPlayedHour", lastPlayedHour);
					PreviewLabs.PlayerPrefs.SetInt("LastPlayedDay", lastPlayedDay);
					PreviewLabs.PlayerPrefs.SetLong("LastPlayedTimeStamp", systemTime);

					Debug.Log("VT: LAST PLAYED HOUR SAVED!!!");
				}
			}
		}


		if(TESTVERSION)
		{
			fiveOClockResetOnlineTestDone = true;
		}
		else
		{
			// && binds tighter than ||, so this reads (test not done and a day reset pending) or a
			// persisted OnlineTest flag; the inner test groups the same way.
			if(!fiveOClockResetOnlineTestDone && fiveOClockReset || PreviewLabs.PlayerPrefs.GetBool("OnlineTest"))
			{
				if(!fiveOClockResetOnlineTest && fiveOClockReset || PreviewLabs.PlayerPrefs.GetBool("OnlineTest"))
				{
					if(Application.internetReachability == NetworkReachability.NotReachable )
					{// OFFLINE
						// Offline, the day reset is held. Days already counted are added to the
						// stored DaysPassed, and totalDaysPast is zeroed, before returning.
						// Example: 2 stored plus 1 new gives 3.
						fiveOClockResetOnlineTest = true;

						menuControl.openMenu(MenuControl.Menus.FIVE_OCLOCK_TEST_MENU);

						int storedDaysPassed = PreviewLabs.PlayerPrefs.GetBool("OnlineTest") ? PreviewLabs.PlayerPrefs.GetInt("DaysPassed") : 0;
						PreviewLabs.PlayerPrefs.SetBool("OnlineTest", true);
						PreviewLabs.PlayerPrefs.SetInt("DaysPassed", storedDaysPassed + totalDaysPast);
						totalDaysPast = 0;
						return;
					}
					else
					{// ONLINE
						// While the check is up, its own retry (server clock, cloud load) runs the held reset.
						if(menuControl.getOpenMenu() == MenuControl.Menus.FIVE_OCLOCK_TEST_MENU)
							return;
						// Marking the test done lets testFiveOClockReset run further down in this
						// same call, with stored days added back into totalDaysPast.
						fiveOClockResetOnlineTest = false;
						fiveOClockResetOnlineTestDone = true;

						// get server time
						socialAPIControl.getServerTime();

						if(PreviewLabs.PlayerPrefs.GetBool("OnlineTest"))
							totalDaysPast += PreviewLabs.PlayerPrefs.GetInt("DaysPassed");

						PreviewLabs.PlayerPrefs.SetBool("OnlineTest", false);
					}
				}
			}
		}

		if(testTimer<Time.time)
		{
			Debug.Log("VT: SalaryFollowup = "+PreviewLabs.PlayerPrefs.GetBool("SalaryFollowup") );
			Debug.Log("VT: SalaryFollowupTime = "+PreviewLabs.PlayerPrefs.GetLong("SalaryFollowupTime") );
			Debug.Log("VT: systemTime = "+systemTime);
			Debug.Log("VT: dailySalaryDue = "+dailySalaryDue);
			// Logs the salary state at most once every 30 seconds.
			testTimer = Time.time+30;
		}

		// Always check for 2nd daily event - except if we just need to open the store during catchup !!!
		if(PreviewLabs.PlayerPrefs.GetBool("SalaryFollowup") && PreviewLabs.PlayerPrefs.GetLong("SalaryFollowupTime")>0 && PreviewLabs.PlayerPrefs.GetLong("SalaryFollowupTime") < systemTime && !dailySalaryDue)
		{
			Debug.Log("VT: TEST FOR 2ND DAILY EVENT FIRED");
			// The follow-up flag is cleared even when a swarm is active, so the second event is
			// dropped in that case rather than retried.
			PreviewLabs.PlayerPrefs.SetBool("SalaryFollowup", false);
			if(!dailySalaryDue && swarmTotal==0)
			{
				dailySalaryDue = true;
				PreviewLabs.PlayerPrefs.SetBool("SalaryDue", true);
	            Debug.Log("VT: 2ND DAILY EVENT FIRED");
				// TRIGGER NEW DAILY EVENT
				hudcontrol.showMessage(dialogControl.dt.getNextTutorialDialog(32), 8);
			}
		}

		if(!isStoreOpen())
		{
            if (isInside)
            {
                if (insideRoomID == ROOMIDS.BANK ||
                    insideRoomID == ROOMIDS.CLOTHES_STORE ||
                    insideRoomID == ROOMIDS.GENERAL_STORE)
                {
                    // Runs while the stores are closed and the player is inside the bank, clothes
                    // store or general store.
                    restartPlayer2();
                }
            }
		}

		if(getLatestGameVersion)
		{
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				// Set by the day reset; the flag stays set until a call happens while online.
				socialAPIControl.setGetCurrentGameVersion();
				getLatestGameVersion = false;
			}
		}

		if(fiveOClockResetOnlineTestDone)
		{
			testFiveOClockReset();
			if (checkForTimeCheat)
			{
				return;
			}

			if (System.DateTime.Today.DayOfWeek == DayOfWeek.Sunday || System.DateTime.Today.DayOfWeek == DayOfWeek.Wednesday)
			{
				// On Sundays and Wednesdays this runs on every call while the ship object is
				// inactive.
				if(!generatedTown.ship.activeSelf)
					testForNewTraveller(false);
			}
		}
	}


	/// <summary>
	/// Runs when fiveOClockReset or fiveOClockResetPending is set. It uses totalDaysPast from the
	/// catch-up loop and clears it near the end. fiveOClockReset and firstTimePlay are cleared
	/// late, because steps before them branch on them.
	/// </summary>
	private void testFiveOClockReset()
	{
		// BACKSTORY -------------------------------
		// USE CAREFULLY !!!
		// FiveOClockResetOnline = true initiates test based on a five o'clock crossover
		// FiveOClockReset is the actual game day change start !!!
		// -----------------------------------------

		if(fiveOClockReset || fiveOClockResetPending)
		{
			if (checkForTimeCheat)
			{
				return;
			}

			fiveOClockResetPending = false;

			// 1st TIME IN 

			PreviewLabs.PlayerPrefs.SetLong("ServerDayReset", serverDayOfYear);

			PreviewLabs.PlayerPrefs.SetInt("previousTB", getTownBeauty());
			Debug.Log("VT: FIVE OCLOCK RESET!!!  Server Day = "+serverDayOfYear);
			Debug.Log("VT: FIVE OCLOCK RESET!!!  Days Past = "+totalDaysPast);
			Debug.Log("VT: first play timestamp = "+firstPlayedTimeStamp);

			PreviewLabs.PlayerPrefs.SetInt("NPCDiedGender", 0);

			PreviewLabs.PlayerPrefs.SetInt("DailyAdLimit",swrve.dailyCap);

			// HP counts days in a row with no NPC below 9 hit points. Any such NPC zeroes it
			// before the increment, so a day with a loss leaves 1; the gift is flagged at 5, 10,
			// 15 and 30.
			int hp = PreviewLabs.PlayerPrefs.GetInt("HP");

			// NPC stuff
			for(int i=0; i<totalNPCs; i++)
			{
				if(otherCharacters[i]!=null)
				{
					otherCharacters[i].GetComponent<NPCControl>().fiveOClockReset();
					if(otherCharacters[i].GetComponent<NPCControl>().hitPoints < 9)
						hp = 0;
				}
			}

			hp++;
			PreviewLabs.PlayerPrefs.SetInt("HP", hp);
			Debug.Log("VT: No HP Loss Days = "+hp);
			if(hp == 5 || hp == 10 || hp == 15 || hp == 30)
			{
				PreviewLabs.PlayerPrefs.SetInt("HPGift", 1);
			}


			// RE-SPAWN GIFT BOXES
			initRandomPickups();

			// RESPAWN PLANTS

			long time = systemTime;
			if(totalDaysPast>0)
			{
				// Example: 3 days past starts 2 days back, so updatePlants runs for two days ago,
				// one day ago and now, with the clamp keeping the last step at systemTime.
				time = systemTime - (3600 * 24 * (totalDaysPast-1));

				farmingControl.fiveOClockReset();
				treeControl.fiveOClockReset(totalDaysPast);
				irrigationControl.testIrrigation();

				ccc.fiveOClockReset = true;

				// TO MAKE RE-OCCURRING PLANTS GROW PROPERLY
				for(int i=0; i<totalDaysPast; i++)
				{
					plantControl.fiveOClockReset = true;
					plantControl.updatePlants(time);
					time+=(3600 * 24);  // one day in seconds
					if(time > systemTime)
						time = systemTime;
				}

				// FOR ALL OTHER PLANTS
				for(int i=0; i<totalDaysPast; i++)
				{
					// One batch of 4 common plants per day missed; with no days counted, a single
					// batch is added.
					plantControl.initRandomPlants(80f, 0f, 0f, 4,true);// THESE SHOULD BE COMMON
				}
			}
			else
				plantControl.initRandomPlants(80f, 0f, 0f, 4,true);// THESE SHOULD BE COMMON

			Debug.Log("VT: TOTAL PLANTS = "+plantControl.totalPlants);

			// RESPAWN MINERALS
			mineralControl.spawnRandomMinerals(6+(int)(Random.value*3));
			// Random.value includes both 0 and 1, so this spawns 6 to 8 minerals, and 9 only when
			// the value is exactly 1.
			mineralControl.spawnRandomCaveMinerals(false);
			PreviewLabs.PlayerPrefs.SetInt("CaveInsects", 3);

			menuControl.clearMessages();

			// RESTOCK STORES
			PreviewLabs.PlayerPrefs.SetBool("ResetStore", true);
			PreviewLabs.PlayerPrefs.SetBool("ResetClothes", true);

			// RE_SPAWN INSECTS
			aic.fiveOClockReset();

			// RESET CHILD QUEST

			qc.fiveOClockReset();
			PreviewLabs.PlayerPrefs.SetBool("ChildReadyToLearn", true);

            if(PreviewLabs.PlayerPrefs.GetBool("Lottery"))
			{
				// A lottery flagged on the previous day forces the winner to show; the flag is
				// then cleared and set again only on Tuesday, Thursday, Saturday or Sunday (or
				// first play) before 19:00 local time.
				townEventsControl.forceShowLotteryWinner = true;
				Debug.Log("VT: FORCE SHOW LOTTERY");
			}

			PreviewLabs.PlayerPrefs.SetBool("Lottery", false);

			if(firstTimePlay || System.DateTime.Now.DayOfWeek == DayOfWeek.Tuesday || System.DateTime.Now.DayOfWeek == DayOfWeek.Thursday || System.DateTime.Now.DayOfWeek == DayOfWeek.Saturday || System.DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
			{
				if(System.DateTime.Now.Hour<19)
				{
					PreviewLabs.PlayerPrefs.SetBool("Lottery", true);
                }
			}

			if(firstTimePlay)
			{
				isFirstDayOfPlay = true;
				dailyTaskAvailable = false;
				garbageControl.fiveOClockReset();

                ///////////////////////////////////////////////
                PreviewLabs.PlayerPrefs.SetInt("PHI", -1);
                ////////////////////////////////////////////

				PreviewLabs.PlayerPrefs.SetLong("GAMESTARTTIME", systemTime); // use this time to ACTIVATE ECHO GAME
				PreviewLabs.PlayerPrefs.SetInt("Party", 1); // make the whole town a party town
				PreviewLabs.PlayerPrefs.SetInt("AWTP", 1);	// one visiting pilgram

				// First play starts the day counter at 1; later resets increment it.
				PreviewLabs.PlayerPrefs.SetInt("Day", 1);	// day one now !!!
                qc.resetQuest();
				qc.setUpNextQuest();
			}
			else

			{
				dailyTaskAvailable = true;

				// BACK TO PLAYING OUT OUR CATCH UP...

				int day = PreviewLabs.PlayerPrefs.GetInt("Day");
				day ++;

				PreviewLabs.PlayerPrefs.SetInt("Day", day);
				isFirstDayOfPlay = false;
				partyTown.SetActive(false);
				PreviewLabs.PlayerPrefs.SetInt("Party", 0);

				// ALL NPCS!!!
				generatedTown.rebuildTownSquareCollision();

				// remove the old task
				removeOldDailyEvent();
				
				// setupNext daily event based upon QUEST STATUS

				qc.setUpNextQuest();

				// RESET THE FORCE OPEN
				PreviewLabs.PlayerPrefs.SetBool("ForceOpen", false);
			}

			if(!firstTimePlay)	// does nothing on first time play.
			{
				testForNewTraveller(false); // use this variable, so we can move this into the ECHO effect later

				garbageControl.fiveOClockReset();
				getLatestGameVersion = true;
			}


			testAdoptionWomanDue(firstTimePlay, totalDaysPast); // MUST BE AFTER setUpNextQuest

			storeInteractionControl.deleteSoldItems();

			if(firstTimePlay)
			{
				setNewWeather(false);
			}
			else
			{
				setNewWeather(false);
			}

			fiveOClockReset = false;
			// Interest is paid as coins × rate / 7 × days past, with Broker doubling the rate.
			// Example: 1000 coins, rate 0.05 and 2 days give 14.28, cut to 14. With 0 days
			// counted, nothing is paid.
			interestValue = PreviewLabs.PlayerPrefs.GetFloat("Interest");
			if(interestValue>0)
			{
				if(PreviewLabs.PlayerPrefs.GetBool("Broker"))
					interestValue*=2;

				int cbi = hudcontrol.coins;
				int newInterestInt = (int)(cbi * interestValue / 7 * totalDaysPast);


				// LastPayDay allows one payout per played day; the analytics call and the
				// LastPayDay update happen either way.
				if(currentPlayedDay != PreviewLabs.PlayerPrefs.GetInt("LastPayDay"))
				{
					hudcontrol.addToCoins(newInterestInt);
				}
				else
				{
					Debug.Log("VT: Already paid today!");
				}
				SwrveComponent.Instance.SDK.CurrencyGiven("coins", newInterestInt);
				PreviewLabs.PlayerPrefs.SetInt("LastPayDay", currentPlayedDay);

				if(PreviewLabs.PlayerPrefs.GetBool("Broker"))
					interestValue/=2;
            }
			else
				interestValue = 0.05f;

			hudcontrol.fiveOClockReset();

			newNPCAvailable = true;

			// The rate moves by between -0.002 and +0.0021 and is clamped to 0.039–0.061. Example:
			// 0.060 plus 0.0021 gives 0.0621, stored as 0.061.
			interestValue = interestValue - 0.0020f + (Random.value*0.0041f);
			if(interestValue<0.039f) interestValue = 0.039f;	// stay in the desired limit
			if(interestValue>0.061f) interestValue = 0.061f;	// stay in the desired limit

			PreviewLabs.PlayerPrefs.SetFloat("Interest", interestValue);

			// The stored rate stays un-doubled, while the field keeps the Broker-doubled value.
			if(PreviewLabs.PlayerPrefs.GetBool("Broker"))
				interestValue *=2;

			if(cpc.capitalProjectIsComplete(CapitalProjectsControl.capitalProjects.REPAIR_STONE_CIRCLE))
			{
				calculateMoonPhase();
				// MoonStone limits the spawn to once per phase-3 stretch; any other phase clears
				// it for the next one.
				if(moonPhase == 3 && PreviewLabs.PlayerPrefs.GetInt("MoonStone") != 1)
				{
					Debug.Log("VT: Spawn Moon Mineral");
					mineralControl.spawnRandomMineral(mineralControl.getRandomMineral(), new Vector3(34,0.5f,180), false, true);
					PreviewLabs.PlayerPrefs.SetInt("MoonStone", 1);
				}
				else if(moonPhase != 3)
				{
					PreviewLabs.PlayerPrefs.SetInt("MoonStone", 0);
				}
			}

			// 20% of days, then an even split between a mineral and a common seed at a random
			// beach drop location.
			if(cpc.capitalProjectIsComplete(CapitalProjectsControl.capitalProjects.REPAIR_BEACH) && Random.value < 0.2f)
			{
				if(Random.value < 0.5f)
					mineralControl.spawnRandomMineral(mineralControl.getRandomMineral(), cpc.beachDropLocations[(int)(Random.value*3)], false, true);
				else
					dropObjectAtPos(1, plantControl.getRandomCommonSeed(), 0, cpc.beachDropLocations[(int)(Random.value*3)]);
			}

			nextSave = Time.time+30;

			PreviewLabs.PlayerPrefs.SetInt("NPCReady", 1);
			dailySalaryDue = true;
			PreviewLabs.PlayerPrefs.SetBool("SalaryDue", true);
			PreviewLabs.PlayerPrefs.SetBool("SalaryFollowup", true);
			// The follow-up time starts at 0, and the second-event check in updateGameTime
			// requires it above 0, so the second event stays inactive until a time is set.
			PreviewLabs.PlayerPrefs.SetLong("SalaryFollowupTime", 0);

			// test for vacant houses
			tfc.checkVacantHouses();

			// TURN OFF ALL OUTLINED BUILDING PLOTS THAT WERE NOT PURCHASED
			for(int i=0;i<generatedTown.buildingPlots.Length;i++)
			{
				if(generatedTown.buildingPlots[i]!=null)
				{
					generatedTown.buildingPlots[i].GetComponent<BuildingPlotControl>().setFiveOclockReset();
				}
			}

			cpc.fiveoclockreset = true;

			// Update LATEST ADMIN STATS !!!
						
			if(portraitGrabber.totalPortraits>=1)
			{
				// Adds the days past to the newest portrait's days-in-office stat.
				portraitGrabber.pmStats[portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALDAYSOFCURRENTADMIN]+=totalDaysPast;
			}

			// BACK TO THE FIVE OCLOCK RESETS BABY
			if(PreviewLabs.PlayerPrefs.GetInt("NewNPC")==1)
			{
				initNewNPC(true);
				PreviewLabs.PlayerPrefs.SetInt("NewNPC", 0);
			}

			Debug.Log("VT: Total Days Past Since Last Play = "+totalDaysPast);
			// Zeroed only after every step above that reads it.
			totalDaysPast = 0;
			iapControl.bonusActive = -1;

			if(PreviewLabs.PlayerPrefs.GetBool("Irrigation"))
			{
				Debug.Log("IRRIGATION PRE INIT");
				irrigationControl.initIrrigationSystem(); // call ONCE for daily supply of water
			}
			else
			{
				Debug.Log("IRRIGATION NOT PRE INIT");
			}
			// Cleared last because several steps above choose their branch by it.
			firstTimePlay = false;
		}
	}

	/// <summary>
	/// The stored counter is incremented each day. At exactly 1 the day stays sunny, unless cloudy
	/// is forced. At 2 or more, a 50% roll gives snow (66% in winter) or rain, with half of the
	/// rain days thundery. The counter then returns to 1. Example: starting from 0, day one gives 1
	/// and no rain, then every later day reaches 2 and rolls. Any lower count gives a 50% cloudy
	/// chance.
	/// </summary>
	private void setNewWeather(bool forceCloudy)
	{
		int rainCountDown = PreviewLabs.PlayerPrefs.GetInt("raindaycount");

		if(forceCloudy)
		{
			setWeather(weatherType.CLOUDY);
		}
		else
		{
			setWeather(weatherType.SUNNY);
		}

		sporadicRain = false;
		sporadicSnow = false;
		lightningOn = 0;

		rainCountDown++;
		if(rainCountDown==1)
		{
			// RESET RAIN REGARDLESS
		}
		else if(rainCountDown>=2)
		{
			// RAIN TIME
			if(Random.value<0.5f)
			{
				if(getSeason() == WINTER && Random.value<0.66f)
					sporadicSnow = true;
				else
				{
					sporadicRain = true;
					if(Random.value<0.5f)
						thunderStorm = true;
				}
			}

            rainCountDown = 1;
		}
		else
		{
			// NON RAIN
			if(Random.value<0.5f)
			{
				setWeather(weatherType.CLOUDY);
			}
		}

		PreviewLabs.PlayerPrefs.SetInt("raindaycount", rainCountDown);
		Debug.Log("VT: Weather set to "+weather);
	}


	/// <summary>
	/// Truncates x and z toward zero and pushes odd values one step away from zero to the next even
	/// value, with y left at 0. Example: 3.7 becomes 3, then 4; -3.2 becomes -3, then -4; -0.5
	/// becomes 0.
	/// </summary>
	public Vector3 getGridPos(Vector3 hitPoint)
	{
		Vector3 t = Vector3.zero;

		int tx = (int)hitPoint.x;
		int tz = (int)hitPoint.z;

		if((tx&1)==1)
		{
			if(tx<0)
			{
				tx--;
			}
			else
			{
				tx++;
			}
		}
		if((tz&1)==1)
		{
			if(tz<0)
			{
				tz--;
			}
			else
			{
				tz++;
			}
		}

		t.x = tx;
		t.z = tz;

		return t;
	}

	/// <summary>
	/// When no "Plants" entry is returned, fresh plants are seeded in four batches: 2 using the
	/// butterflies' x and z, 5 common, 32 to 64 with the last argument true, and 16 using the
	/// botanical garden position.
	/// </summary>
	public void restorePlants()
	{
		plantSave = PreviewLabs.PlayerPrefs.GetString("Plants");
		if(plantSave==null)
		{

			Vector3 bfpos = generatedTown.allButterflies.transform.position;
			plantControl.initRandomPlants(6f, bfpos.x, bfpos.z, 2,false);// THESE SHOULD BE COMMON
			
			// Random +++++++++++++++++++++++++++++++++++++++++++++++

			plantControl.initRandomPlants(80f, 0f, 0f, 5,false);// THESE SHOULD BE COMMON

			// EXTRA RARE PLANT SPAWNING +++++++++++++++++++++++++++

			plantControl.initRandomPlants(80f, 0f, 0f, 32+(int)(Random.value*32),true);
			
			// Botanical Gardens +++++++++++++++++++++++++++++++++++

			plantControl.initRandomPlants(10f, generatedTown.botGardenPos.x,generatedTown.botGardenPos.z, 16,true);// THESE SHOULD BE COMMON
				
			return;
		}
	}
}

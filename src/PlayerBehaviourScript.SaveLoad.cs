/*
 * Saves and restores the game's world state to PlayerPrefs, and runs the post-event celebrations,
 * fireworks and camera cutscenes. saveAll packs plants, weeds, holes, dropped objects and NPCs
 * into strings where each field is one char, offset so a zero char never appears inside a record,
 * and hands the remaining state to the other controllers' save methods. loadAll reads the same
 * keys back in the same field order and rebuilds objects before calling the matching restore
 * methods. A cutscene is driven frame by frame through doCutscene's phases; it starts
 * celebrations, and updateCelebrations and updateFireworks then place NPCs and play the effects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public partial class PlayerBehaviourScript : MonoBehaviour {
	
	
	/// <summary>
	/// Writes every savable system in one pass, reusing one 30000-char buffer for each section;
	/// each section restarts at position 0 and ends with two zero chars.
	/// </summary>
	void saveAll() 
	{
		int i, testBytesPos = 0, pos = -1;

		// While the mayor adoption screen is open, nothing at all is saved, including the other
		// controllers' data further down.
		if (mayorAdoptionControl.mayorAdoptionScreenOn)
			return;

		string str;
		char[] testBytes = new char[30000];
		Debug.Log( "VT: SAVE PLANTS TOTAL = " + plantControl.totalPlants);
		for (i = 0; i < plantControl.totalPlants; i++)
		{
			if (plantControl.plantObject[i] == null)
				continue;
			// A plant record is 3 position chars, two 11-char times and a fertilised char: 26
			// chars when both times have 11 digits.
			testBytes[testBytesPos] = (char)(plantControl.plantID[i]+1);	// 0 = reserved terminator
			// The sign is chosen by the object's world position and carried in the low bit: if
			// plantX is -3 and the plant sits at negative x, this gives 7, and the increment below
			// makes 8; loadAll subtracts 1, sees the odd 7, makes it -6 and halves it to -3. A
			// positive 3 is stored as 6+1 = 7 and loads back as 3.
			if (plantControl.plantObject[i].transform.position.x < 0)
				testBytes[testBytesPos+1] = (char)((0-(plantControl.plantX[i]*2))+1);
			else
				testBytes[testBytesPos+1] = (char)(plantControl.plantX[i]*2);
			testBytes[testBytesPos+1]++;	// 0 = reserverd terminator
			if (plantControl.plantObject[i].transform.position.z < 0)
				testBytes[testBytesPos+2] = (char)((0-(plantControl.plantZ[i]*2))+1);
			else
				testBytes[testBytesPos+2] = (char)(plantControl.plantZ[i]*2);
			testBytes[testBytesPos+2]++;	// 0 = reserverd terminator
		
			testBytesPos += 3;
		
			// saveTime returns the position after the digits it wrote, so the watered time goes
			// right after the planted time.
			testBytesPos = saveTime(testBytes, plantControl.plantedTime[i], testBytesPos);
			testBytesPos = saveTime(testBytes, plantControl.plantWateredTime[i], testBytesPos);
			testBytes[testBytesPos] = (char)(plantControl.plantFertilized[i]+1);
		
			testBytesPos++;
		
		}
		testBytes[testBytesPos] = (char)0; // 0 = reserverd terminator
		testBytes[testBytesPos+1] = (char)0; // 0 = reserved terminator
		// The string is built from the whole buffer, not just up to the terminator.
		str = new string(testBytes);
		PlayerPrefs.SetString("Plants",str);

		testBytesPos = 0;
		// A weed record is two position chars and one 11-char planted time (13 chars). Coordinates
		// are truncated to whole numbers by the ushort cast and are not doubled here, unlike
		// plants.
		for (i = 0; i < totalGrass; i++)
		{
			if (grassObject[i] == null)
				continue;
			if (grassObject[i].transform.position.x < 0)
				testBytes[testBytesPos] = (char)((ushort)(0-grassObject[i].transform.position.x)+1);
			else
				testBytes[testBytesPos] = (char)((ushort)grassObject[i].transform.position.x);
			testBytes[testBytesPos]++;	// Zero is terminator so add 1
			if (grassObject[i].transform.position.z < 0)
				testBytes[testBytesPos+1] = (char)((ushort)(0-grassObject[i].transform.position.z)+1);
			else
				testBytes[testBytesPos+1] = (char)((ushort)grassObject[i].transform.position.z);
			testBytes[testBytesPos+1]++; // Zero is terminator so add 1

			testBytesPos += 2;
		
			testBytesPos = saveTime(testBytes, grassPlantedTime[i], testBytesPos);
		}
		testBytes[testBytesPos] = (char)0; // 0 = reserverd terminator
		testBytes[testBytesPos+1] = (char)0; // 0 = reserved terminator
		str = new string(testBytes);
		PlayerPrefs.SetString("Grass",str);

		testBytesPos = 0;
		// A hole record is just two position chars, using the same sign-in-low-bit encoding as
		// weeds.
		for (i = 0; i < totalholes; i++)
		{
			if (holes[i] == null)
				continue;
			if (holes[i].transform.position.x < 0)
				testBytes[testBytesPos] = (char)((ushort)(0-holes[i].transform.position.x)+1);
			else
				testBytes[testBytesPos] = (char)((ushort)holes[i].transform.position.x);
			testBytes[testBytesPos]++;	// Zero is terminator so add 1
			if (holes[i].transform.position.z < 0)
				testBytes[testBytesPos+1] = (char)((ushort)(0-holes[i].transform.position.z)+1);
			else
				testBytes[testBytesPos+1] = (char)((ushort)holes[i].transform.position.z);
			testBytes[testBytesPos+1]++; // Zero is terminator so add 1
		
			testBytesPos += 2;
		
		}
		testBytes[testBytesPos] = (char)0; // 0 = reserved terminator
		testBytes[testBytesPos+1] = (char)0; // 0 = reserved terminator
		str = new string(testBytes);
		PlayerPrefs.SetString("Holes",str);

		testBytesPos = 0;
		// A dropped-object record is always 11 chars: id, type, x, z, hidden flag, colour, two
		// slots always written as 1, then used, room and count, each kept above zero.
		for (i = 0; i < totalDroppedObjects; i++)
		{
			if (droppedObjects[i] == null)
				continue;
			testBytes[testBytesPos] = (char)(droppedObjectID[i]+1);	// 0 = reserved terminator
			testBytes[testBytesPos+1] = (char)(droppedObjectTypeID[i]+1);	// 0 = reserved terminator
			if (droppedObjects[i].transform.position.x < 0)
				testBytes[testBytesPos+2] = (char)((ushort)(0-droppedObjects[i].transform.position.x)+1);
			else
				testBytes[testBytesPos+2] = (char)((ushort)droppedObjects[i].transform.position.x);
			testBytes[testBytesPos+2]++;	// 0 = reserverd terminator
			if (droppedObjects[i].transform.position.z < 0)
				testBytes[testBytesPos+3] = (char)((ushort)(0-droppedObjects[i].transform.position.z)+1);
			else
				testBytes[testBytesPos+3] = (char)((ushort)droppedObjects[i].transform.position.z);
			testBytes[testBytesPos+3]++;	// 0 = reserverd terminator
			// Hidden is stored as 2 and visible as 1, so neither value is the zero terminator.
			if (droppedObjectHidden[i] == true)
				testBytes[testBytesPos+4] = (char)2;
			else
				testBytes[testBytesPos+4] = (char)1;
			// Colour is written as is, and only a colour of 0 is lifted to 1.
			testBytes[testBytesPos+5] = (char)(droppedObjectColor[i]);
			if (testBytes[testBytesPos+5] == 0)
				testBytes[testBytesPos+5] = (char)1;
			testBytes[testBytesPos+6] = (char)(0);
			if (testBytes[testBytesPos+6] == 0)
				testBytes[testBytesPos+6] = (char)1;
			testBytes[testBytesPos+7] = (char)(0);
			if (testBytes[testBytesPos+7] == 0)
				testBytes[testBytesPos+7] = (char)1;
			testBytes[testBytesPos+8] = (char)(droppedObjectUsed[i]+1);
			testBytes[testBytesPos+9] = (char)(droppedObjectRoom[i]+1);
			testBytes[testBytesPos+10] = (char)(droppedObjectCount[i]+1);
			testBytesPos += 11;
		
		}
		testBytes[testBytesPos] = (char)0; // 0 = reserverd terminator
		testBytes[testBytesPos+1] = (char)0; // 0 = reserved terminator
		str = new string(testBytes);
		PlayerPrefs.SetString("Objects",str);

		hudcontrol.saveUI();
		mineralControl.saveMinerals();
		museumCollections.saveCollections();
		farmingControl.saveFarming();
		menuControl.saveMessages();
		storeInteractionControl.saveSoldFruitAndVeg();

		testBytesPos = 0;
		// Each NPC appends its own record through saveNPC, which returns the next free position;
		// loading relies on restoreNPCs calling loadNPC in the same order.
		for (i = 0; i < totalNPCs; i++)
		{
			testBytesPos = otherCharacters[i].GetComponent<NPCControl>().saveNPC(testBytes,testBytesPos);
		}
		testBytes[testBytesPos] = (char)0; // 0 = reserved terminator
		testBytes[testBytesPos+1] = (char)0; // 0 = reserved terminator
		str = new string(testBytes);
		PlayerPrefs.SetString("NPCS",str);
		
		// The adopted child's save happens only when a child exists, as does its learning save
		// further down.
		if (childAdopted)
		{
			adoptedChild.GetComponent<NPCControl>().saveAdoptedChild();
		}
		
		playerOPC.saveCharacter();

		saveRoomLayout();

		savePlayerPos();

		treeControl.saveTrees();

		cpc.saveProjects();

		saveAdoptionWoman();

		menuControl.saveSettings();

		portraitGrabber.savePortraitData();

		saveDailyEvent();

		garbageControl.saveGarbage();

		if (childAdopted)
			adoptedChild.GetComponent<NPCControl>().saveChildLearning();

		// Device UUID
		// For the debug version we need to override this...
		if (!debugUUID)
			PlayerPrefs.SetString("DeviceUUID",SystemInfo.deviceUniqueIdentifier);

		Debug.Log ("VT: Saved Game On " + SystemInfo.deviceUniqueIdentifier);

		// Last
		PlayerPrefs.SetString("VersionNum",versionText);
	}
	
	/// <summary>
	/// Writes a time as its decimal digits starting at bpos and returns the position just past
	/// them. A value with fewer than 11 digits, such as 0, is written as eleven '1' chars instead,
	/// so every record keeps a fixed 11-char slot; 12345678901 is written digit for digit. A value
	/// with more than 11 digits writes all of its digits.
	/// </summary>
	public int saveTime(char[] testBytes, long stime, int bpos)
	{
		string timestr = ""+stime;
		char[] numstr = timestr.ToCharArray();
		int i;
		
		if (numstr.Length < 11)
		{
			for (i = 0; i < 11; i++)
				testBytes[bpos+i] = '1';
		}
		else
		{
			for (i = 0; i < numstr.Length; i++)
				testBytes[bpos+i] = numstr[i];
		}
		// After either loop, i equals the number of chars written, so this is the next free
		// position.
		return bpos+i;
	}

	/// <summary>
	/// Reads exactly 11 chars from bpos and parses them into the retTime field rather than
	/// returning the value, so callers must read retTime straight after calling. If the chars are
	/// not a number, TryParse leaves retTime at 0. Returns bpos+11.
	/// </summary>
	public int loadTime(char[] testBytes, int bpos)
	{
		string tstr = "";
		int i;

		for (i = 0; i < 11; i++)
		{
			tstr += testBytes[bpos+i];
		}
		long.TryParse(tstr, out retTime);

		return bpos+i;
	}
	
	/// <summary>
	/// Rebuilds the world from the keys written by saveAll, decoding each section with the same
	/// record layout and the same minus-one offsets, then calls the other controllers' load
	/// methods.
	/// </summary>
	void loadAll() 
	{
		int i, j=0, testBytesPos = 0;
		int xp, xn, zp, zn, roomID, mcol;
		string str;
		long plantTime, plantWateredTime;
		Vector3 pos = Vector3.zero;
		char[] testBytes = new char[30000];
		
		int plants = 0;

		// Plants
		str = PlayerPrefs.GetString("Plants");
		if (str != null)
		{
			testBytes = str.ToCharArray();
			// Each pass consumes one 26-char plant record: 3 position chars, two 11-char times and
			// the fertilised char.
			while (j < testBytes.Length)
			{
				plants++;
			
				// The first char was saved from plantID+1 and is read into roomID here.
				roomID = testBytes[j] - 1;
				xp = testBytes[j+1] - 1;
				// An odd value means the coordinate was negative: 7 becomes 6 and then -6, and the
				// halving in createPlant's arguments gives -3.
				if ((xp & 1) == 1)
				{
					xp--; 
					xp = 0-xp;
				}
				zp = testBytes[j+2] - 1;
				if ((zp & 1) == 1)
				{
					zp--; 
					zp = 0-zp;
				}
				j += 3;
				j = loadTime(testBytes, j);
				plantTime = retTime;
				j = loadTime(testBytes, j);
				plantWateredTime = retTime;

				// The fertilised char sits at j after both times have been read, so it is read
				// here before j moves past it.
				plantControl.createPlant(2, roomID, xp/2,zp/2, plantTime, false, plantWateredTime, (testBytes[j]-1));
				j++;
			}
		}

		// Weeds
		str = PlayerPrefs.GetString("Grass");
		j = 0;
		if (str != null)
		{
			testBytes = str.ToCharArray();
			// Each pass consumes 2 position chars plus an 11-char time; the loop stops 3 chars
			// short of the end.
			while (j < testBytes.Length-3)
			{
				// Weeds were saved at whole-unit positions without doubling, yet they are halved
				// when passed to createGrass: a weed saved at x = 4 is stored as 5, decodes to 4
				// and is created at 2.
				xp = testBytes[j] - 1;
				if ((xp & 1) == 1)
				{
					xp--; 
					xp = 0-xp;
				}
				zp = testBytes[j+1] - 1;
				if ((zp & 1) == 1)
				{
					zp--; 
					zp = 0-zp;
				}

				j += 2;

				j = loadTime(testBytes, j);
				plantTime = retTime;
				
				// Weeds get their saved planted time back, as plants do.
				createGrass(0,xp/2,zp/2,plantTime, false);
			}
		}
		
		// Big holes
		str = PlayerPrefs.GetString("Holes");
		j = 0;
		if (str != null)
		{
			testBytes = str.ToCharArray();
			while (j < testBytes.Length)
			{
				// Holes are decoded the same way but passed to initHole without halving, at a
				// fixed height of 0.5: a hole at x = -4 is stored as 6, decodes as 5, which is
				// odd, and gives -4.
				xp = testBytes[j] - 1;
				if ((xp & 1) == 1)
				{
					xp--; 
					xp = 0-xp;
				}
				zp = testBytes[j+1] - 1;
				if ((zp & 1) == 1)
				{
					zp--; 
					zp = 0-zp;
				}
				pos = new Vector3(xp,0.5f,zp);
				j+= 2;
				
				initHole(pos,true);
			}
		}
		
		str = PlayerPrefs.GetString("Objects");
		j = 0;
		int dropObjectColor = 0;
		roomID = 0;
		if (str != null)
		{
			testBytes = str.ToCharArray();
			Debug.Log( "VT: Loading objects Length = " + testBytes.Length);
			while (j < testBytes.Length)
			{
				// roomID and plantTime are reused here to hold the object's id and type from the
				// first two chars.
				roomID = testBytes[j] - 1;
				plantTime = testBytes[j+1] - 1;
				xp = testBytes[j+2] - 1;
				if ((xp & 1) == 1)
				{
					xp--; 
					xp = 0-xp;
				}
				zp = testBytes[j+3] - 1;
				if ((zp & 1) == 1)
				{
					zp--; 
					zp = 0-zp;
				}
				bool hid = false;
				if (testBytes[j+4] == 2)
					hid = true;
				// The save writes colour 0 as 1, so a stored 1 loads as colour 0.
				dropObjectColor = testBytes[j+5] == 1 ? 0 : testBytes[j+5];
				// Slots 8, 9 and 10, written from used, room and count, are passed in that order
				// after subtracting 1; slots 6 and 7 are skipped.
				int count = testBytes[j+8] - 1;
				restoreDroppedObject(roomID, (int)plantTime, xp/2,zp/2, hid, dropObjectColor, count, testBytes[j+9]-1, testBytes[j+10]-1);
				// Records are fixed at 11 chars, so the position moves by exactly that much
				// whatever the content.
				j += 11;
			}
		}
		
		// The room layout and the controller restores below run after the saved objects have been
		// created.
		restoreRoomLayout();
		
		hudcontrol.loadHUD();
		hudcontrol.updateTimeOfDay();
		
		testForExistingTraveller();

		// restoreNPCs resets and rebuilds totalNPCs, so the boutique check below has to come after
		// it.
		restoreNPCs();

		mineralControl.restoreMinerals();

		museumCollections.loadCollections();

		menuControl.loadOrdinances();

		mrsMottershead.loadTutorial();

		cpc.loadProjects();

		loadAdoptionWoman();

		menuControl.loadSettings();

		portraitGrabber.initPictureCanvases();

		portraitGrabber.loadPortraitData();

		// The NPC tag lookup is repeated here because restoreNPCs has just created new NPC
		// objects.
		otherNPCs = GameObject.FindGameObjectsWithTag("NPC");

		restoreDailyEvent();

		garbageControl.restoreGarbage();

		qc.setUpNextQuest();

		tutorialControl.loadTutorial();

		holidayControl.getCurrentHoliday();

		farmingControl.loadFarming();
		menuControl.loadMessages();
		storeInteractionControl.loadSoldFruitAndVeg();

		if (childAdopted)
			adoptedChild.GetComponent<NPCControl>().loadChildLearning();

		// Having 5 or more NPCs sets the boutique flag permanently, since it is written back to
		// PlayerPrefs.
		if (totalNPCs >= 5)
		{
			PlayerPrefs.SetInt("Boutique",1);
		}

		if (PlayerPrefs.GetInt("Boutique") == 1 || TESTVERSION)
		{
			boutiqueBoardedUp = false;
			generatedTown.boutiqueOld.SetActive(false);
			generatedTown.boutiqueNew.SetActive(true);
		}
		
		// A party flag of 0 hides the party area and rebuilds the town square collision for normal
		// movement.
		if (PlayerPrefs.GetInt("Party") == 0)
		{
			partyTown.SetActive(false);
			
			// Adjust navmesh for player movement during party - Positions the BIG boundaries down south
			generatedTown.rebuildTownSquareCollision();
		}

		dailySalaryDue = PlayerPrefs.GetBool("SalaryDue");

		fb.FirstName = PlayerPrefs.GetString("FBFirstName");
		fb.LastName = PlayerPrefs.GetString("FBLastName");

		TAPTODEBUGENABLED = PlayerPrefs.GetBool("TAPTODEBUG");

		if (PlayerPrefs.GetBool("LuckyCharm") == true)
			luckValue = 0.1f;
		// With the broker flag, the saved interest is doubled, so 0.05 becomes 0.1.
		interestValue = PlayerPrefs.GetFloat("Interest");
		if (PlayerPrefs.GetBool("Broker") == true)
			interestValue *= 2.0f;

		// Empty names replace nulls so later code can use the names directly.
		if (fb.FirstName == null)
			fb.FirstName = "";
		if (fb.LastName == null)
			fb.LastName = "";
	}
	
	/// <summary>
	/// Starts a crowd celebration around an existing object; with fade set, the screen fades down
	/// first and updateCelebrations places the crowd once the fade is complete.
	/// </summary>
	public void initCelebrationsAroundObject(GameObject o, bool fade)
	{
		celebrationFade = fade;
		if (fade)
			hudcontrol.setFadeDown();
		celebrationsOn = true;
		// The end time is pushed 20 seconds ahead; maintainInitialCelebration sets it the same way
		// again.
		celebrationsTime = Time.time + 20.0f;
		celebrationsPhase = 1;
		celebrationObject = o;
		// Leaving celebrationPosDone false makes updateCelebrations pick the crowd positions
		// itself.
		celebrationPosDone = false;
		Debug.Log ("VT: initCelebrationsAroundObject");
	}
	
	/// <summary>
	/// Same as initCelebrationsAroundObject, but it creates an empty GameObject at the given point
	/// to act as the target, so the crowd gathers around a bare position.
	/// </summary>
	public void initCelebrationsAroundPosition2(Vector3 o, bool fade)
	{
		celebrationFade = fade;
		if (fade)
			hudcontrol.setFadeDown();
		celebrationsOn = true;
		celebrationsTime = Time.time + 20.0f;
		celebrationsPhase = 1;
		celebrationObject = new GameObject();
		celebrationObject.transform.position = o;
		celebrationPosDone = false;
		Debug.Log ("VT: initCelebrationsAroundObject");

	}
		
	/// <summary>
	/// Places the capital project's workers and other NPCs at the project's fixed celebrate
	/// locations, then marks positioning as done so updateCelebrations only fades up and starts the
	/// sound and fireworks.
	/// </summary>
	public void initCelebrationsAroundPosition(Vector3 o, bool fade)
	{
		int i, j;
                        // getNPCWorkers must return at least 3 indices, because the first loop
                        // reads npcs[0] to npcs[2].
                        int[] npcs = cpc.getNPCWorkers();
		
		celebrationFade = fade;
		if (fade)
			hudcontrol.setFadeDown();
		celebrationsOn = true;
		celebrationsTime = Time.time + 20.0f;
		celebrationsPhase = 1;
		celebrationObject = new GameObject();
		celebrationObject.transform.position = o;
		celebrationPos = o;
		// This overrides the fade argument: celebrationFade always ends true here, so
		// updateCelebrations always fades up and starts the fireworks for this path.
		celebrationFade = true;
		celebrationPosDone = true;

		Debug.Log ("VT: initCelebrationsAroundObject");

		// get 3 NPCs and move them behind object
		j = 0;
		// The first 3 celebrate locations go to the worker NPCs; a location that is not walkable
		// is skipped and that worker stays where it is.
		for (i = 0; i < 3; i++)
		{
			j = npcs[i];
			if (otherCharacters[j] != null && j < totalNPCs)
			{
				if (pfc.getWalkable(cpc.celebrateLocations[i]))
				{
					otherCharacters[j].transform.position = cpc.celebrateLocations[i];
					otherCharacters[j].GetComponent<NPCControl>().RotateTowards2(celebrationObject.transform.position - otherCharacters[j].transform.position, 100.0f);
					otherCharacters[j].GetComponent<NPCControl>().initCelebration(Time.time + 8.0f);
				}
			}
		}

		j = 0;
		// The remaining locations are filled with other NPCs in index order, skipping the 3
		// workers; j moves on only after a successful placement, so a location that is not
		// walkable tries the same NPC again at the next location.
		for (i = 3; i < cpc.celebrateLocations.Length; i++)
		{
			while (j == npcs[0] ||j == npcs[1] || j == npcs[2])
				j++;
			if (otherCharacters[j] != null && j < totalNPCs)
			{
				if (pfc.getWalkable(cpc.celebrateLocations[i]))
				{
					otherCharacters[j].transform.position = cpc.celebrateLocations[i];
					otherCharacters[j].GetComponent<NPCControl>().RotateTowards2(celebrationObject.transform.position - otherCharacters[j].transform.position, 100.0f);
					otherCharacters[j].GetComponent<NPCControl>().initCelebration(Time.time + 8.0f);

					j++;
				}
			}
		}

	}
	
	/// <summary>
	/// Moves the 20-second celebration end time forward again from now.
	/// </summary>
	public void maintainInitialCelebration()
	{
		celebrationsTime = Time.time + 20.0f;
	}
	
	/// <summary>
	/// Plays a four-step firework show, one step per second, around the celebration object; setting
	/// fireworkSequence to 1 starts it, and the last step sets it back to 0.
	/// </summary>
	void updateFireworks()
	{
		if (fireworkSequence > 0)
		{
			// Without a target, the sequence stays pending and resumes once one is set.
			if (celebrationObject == null)
				return;
			Vector3 firePos = celebrationObject.transform.position;
			firePos.y = 12.0f;
			// nextFirework spaces the steps: each step sets it 1 second ahead.
			if (nextFirework > Time.time)
				return;

			// Steps 1 and 2 burst 128 particles from fireworks[3] and fireworks[4] at heights 20
			// and 15 (the second 10 units to the left); steps 3 and 4 play the popper fireworks[5]
			// at heights 12 and 10.
			switch(fireworkSequence)
			{
				case 1:
					firePos.y = 20.0f;
					fireworks[3].transform.position = firePos;
					fireworks[3].Stop();
					fireworks[3].Clear();
					fireworks[3].Emit(128);
				
					sfx.playSoundFX(global::SoundFXController.fx.SFX_FIREWORK);
					nextFirework = Time.time + 1.0f;
					fireworkSequence++;
					break;
				case 2:			
					firePos.y = 15.0f;
					firePos.x -= 10.0f;
					fireworks[4].transform.position = firePos;
					fireworks[4].Stop();
					fireworks[4].Clear();
					fireworks[4].Emit(128);
				
					sfx.playSoundFX(global::SoundFXController.fx.SFX_FIREWORK);
					nextFirework = Time.time + 1.0f;
					fireworkSequence++;
					break;
				case 3:		
					fireworks[5].transform.position = firePos;
					fireworks[5].Play();
					sfx.playSoundFX(global::SoundFXController.fx.SFX_POPPER);
					nextFirework = Time.time + 1.0f;
					fireworkSequence++;
					break;
				case 4:		
					firePos.y -= 2.0f;
					firePos.x -= 4.0f;
					fireworks[5].transform.position = firePos;
					fireworks[5].Play();
					sfx.playSoundFX(global::SoundFXController.fx.SFX_POPPER);
					nextFirework = Time.time + 1.0f;
					fireworkSequence = 0;
					break;
			}

		}
	}
	
	/// <summary>
	/// Called each frame; the fireworks keep updating even after celebrationsOn has been cleared,
	/// because updateFireworks runs before the early return.
	/// </summary>
	void updateCelebrations()
	{
		Bounds b = new Bounds();
		int j;
		float w, d;

		updateFireworks();
		
		if (!celebrationsOn)
			return;
		
		// The crowd area comes from the target's collider, with each side at least 10: a 6 by 20
		// footprint gives w = 10 and d = 20. Without a collider it is 32 by 32.
		if (celebrationObject.GetComponent<Collider>() != null)
		{
			b = celebrationObject.GetComponent<Collider>().bounds;
			Vector3 addin = new Vector3(3,3,3);
			w = b.size.x;
			d = b.size.z;
			if (w < 10.0f)
				w = 10.0f;
			if (d < 10.0f)
				d = 10.0f;
		}
		else
		{
			w = 32.0f;
			d = 32.0f;
		}
		
		switch (celebrationsPhase)
		{
			case 1:
				// Waits for a full fade-out unless this celebration does not fade.
				if (hudcontrol.fadeamount >= 1.0f || !celebrationFade)
				{
					bool posOk = false;
					// Positions were already set by initCelebrationsAroundPosition, so no NPC is
					// moved here.
					if (celebrationPosDone == true)
					{
					}
					else if (celebrationFade || (cutsceneOn == true && cutscene == CUTSCENE_ANY_OBJECT))
					{
						// Get a random location on the site for the crowd to be around. Minimum of 10 m square.
						// This is from the centre of the project's collission.
						collisionObjects = (Collider[])FindObjectsOfType(typeof(Collider));
						Debug.Log( "VT: Get collision objects");
						// Only the first 4 characters are placed. Each gets up to 100 random tries
						// within w/1.4 of the centre on each axis (for w = 10, about ±7.1) until
						// testAvatarCollision reports no collision.
						for (int i = 0; i < 4; i++)
						{
							if (otherCharacters[i] == null)
								continue;
							posOk = false;
							for (j = 0; (posOk == false && j < 100); j++)
							{
								Vector3 newpos = celebrationObject.transform.position;
								newpos.y = 0.25f;
								newpos.x -= w/1.4f;
								newpos.z -= d/1.4f;
								newpos.x += UnityEngine.Random.value * (w/0.7f);
								newpos.z += UnityEngine.Random.value * (d/0.7f);
								
								if (testAvatarCollision(newpos) == false)
								{
									newpos.y = otherCharacters[i].transform.position.y; // preserve NPC y val
									otherCharacters[i].transform.position = newpos;
									otherCharacters[i].GetComponent<NPCControl>().RotateTowards2(celebrationObject.transform.position - newpos, 100.0f);
									// Stop what they were doing and celebrate
									posOk = true;
									break;
								}
							}
							// The celebration starts even when no free spot was found in 100
							// tries, leaving that NPC where it was.
							otherCharacters[i].GetComponent<NPCControl>().initCelebration(Time.time + 5.0f);
						}
					}
					else
					{
						// Without a fade, the 4 characters stand on a circle of radius 5 at 30,
						// 130, 230 and 330 degrees around the target.
						for (int i = 0; i < 4; i++)
						{
							if (otherCharacters[i] == null)
								continue;
							int range = 5;
							Vector3 newpos = celebrationObject.transform.position;
							newpos.x += Mathf.Cos((i*100+30)*Mathf.Deg2Rad)*range;
							newpos.z += Mathf.Sin((i*100+30)*Mathf.Deg2Rad)*range;
	
							newpos.y = otherCharacters[i].transform.position.y; // preserve NPC y val
							otherCharacters[i].transform.position = newpos;
							otherCharacters[i].GetComponent<NPCControl>().RotateTowards2(celebrationObject.transform.position - newpos, 100.0f);
							otherCharacters[i].GetComponent<NPCControl>().initCelebration(Time.time + 5.0f);
						}
					}
					if (celebrationFade)
					{
						hudcontrol.setFadeUp();
						Debug.Log ("VT: Play celebrate sound delayed by 0.5");
						sfx.playSoundFXDelayed(global::SoundFXController.fx.SFX_CROWD_CELEBRATION,0.5f);

						// Do the sequence like done for opening the boutique
						fireworkSequence = 1;
					}
					else
					{
						Debug.Log ("VT: Play celebrate sound delayed by 3");
					}

					// Phase 1 runs only once; clearing the flag stops further placement while the
					// fireworks go on.
					celebrationsOn = false;
					posOk = false;
					j = 0;
				}
				break;
		}
	}	
	
	/// <summary>
	/// Switches off the snow, rain, cloud, fog and snow-cover effects together, and calls
	/// snowHouse(false).
	/// </summary>
	void turnOffWeatherEffects()
	{
		snowEffect.SetActive(false);
		rainEffect.SetActive(false);
		clouds1.SetActive(false);
		RenderSettings.fog = false;
		snowGroundCover.SetActive(false);

		snowHouse(false);
	}
			
	/// <summary>
	/// Starts a cutscene at a position, or if one is already running, pushes it onto the stacked
	/// arrays to be played when the current one finishes.
	/// </summary>
	public void initCutscene(int scene,Vector3 pos, string s, float toYPos)
	{
		if (cutsceneOn == true)
		{
			// The stacked arrays have a fixed capacity that is never checked here.
			cutscenePosStacked[stackCutsceneTot] = pos;
			cutsceneStringStacked[stackCutsceneTot] = s;
			cutsceneYPosStacked[stackCutsceneTot] = toYPos;
			cutsceneSceneStacked[stackCutsceneTot] = scene;
			stackCutsceneTot++;
			return;
		}
		cutsceneOn = true;
		cutscenePos = pos;
		cutsceneString = s;
		cutscenePhase = 0;
		cutsceneYPos = toYPos;
		cutscene = scene;
	}

	/// <summary>
	/// Object version: the camera target is 10 units in -z from the object, and the object is kept
	/// for celebrations that use it. A stacked entry is later restarted through the position
	/// overload.
	/// </summary>
	public void initCutscene(int scene, GameObject o, string s, float toYPos)
	{
		if (cutsceneOn == true)
		{
			cutscenePosStacked[stackCutsceneTot] = o.transform.position;
			cutsceneStringStacked[stackCutsceneTot] = s;
			cutsceneYPosStacked[stackCutsceneTot] = toYPos;
			cutsceneSceneStacked[stackCutsceneTot] = scene;
			cutsceneGameObjectStacked[stackCutsceneTot] = o;
			stackCutsceneTot++;
			return;
		}
		cutsceneOn = true;
		cutscenePos = o.transform.position;
		cutscenePos.z -= 10.0f;
		cutsceneObject = o;
		cutsceneString = s;
		cutscenePhase = 0;
		cutsceneYPos = toYPos;
		cutscene = scene;
	}

	/// <summary>
	/// Advances the running cutscene by one phase step per call. Returns true while the cutscene
	/// controls the camera (phase 2 and later) or when a stacked cutscene has just been started,
	/// and false otherwise.
	/// </summary>
	bool doCutscene()
	{
		Quaternion r;
		Vector3 v;
		// Phase 0 waits until the player is outside, has no NPC target, is not entering a house,
		// and no UI is open.
		if (cutscenePhase == 0)
		{
			if (isInside || npcTarget != null || playerEntersHousePhase > 0)
				return false;

			if (hudcontrol.uiIsActive2() == true)
				return false;
		}
		
		if (cutsceneOn == true && cutscenePhase > 1)
			menuControl.closeAllMenus();

		if (cutscene == CUTSCENE_ANY_OBJECT || cutscene == CUTSCENE_ADOPTION)
			updateFireworks();
		
		switch (cutscenePhase)
		{
			case 0:
				cutscenePhase = 1;
				if (cutscene == CUTSCENE_ANY_OBJECT || cutscene == CUTSCENE_ADOPTION)
				{
					// Celebration cutscenes fade out at once and start the fireworks; the crowd
					// sound is delayed by 2 seconds.
					cutSceneStartTime = Time.time;
					// Gave a delay here because at game start the player was walking towards hole in ground but
					// all the crowd cheering and fireworks sounds in viewport
					sfx.playSoundFXDelayed(global::SoundFXController.fx.SFX_CROWD_CELEBRATION,2.0f);
					// Do the sequence like done for opening the boutique
					fireworkSequence = 1;
					nextFirework = Time.time + 1.0f;
				}
				else
				{
					// Other cutscenes wait 2 seconds before fading.
					cutSceneStartTime = Time.time + 2.0f;
				}

				if (pendingDragonFlies == true)
				{
					aic.initDragonFliesAtLake1();
					pendingDragonFlies = false;
				}

				break;
			case 1:
				// Delay sounds first
				if (cutSceneStartTime != 0f && Time.time > cutSceneStartTime)
				{
					hudcontrol.closeTheUI();
					hudcontrol.setFadeDown();
					cutSceneStartTime = 0f;
				}

				// Everything below runs only after the screen is fully dark, so NPC and camera
				// moves are not seen.
				if (hudcontrol.fadeamount >= 1.0f)
				{
					cutscenePhase = 2;
					maincamera.farClipPlane = 200;
					maincamera.nearClipPlane = 5;
					if (cutscene == CUTSCENE_ANY_OBJECT)
					{
						Vector3 cpos = cutscenePos;
						cpos.z -= 20.0f;

						initCelebrationsAroundObject(cutsceneObject, false);
					}
					else if (cutscene == CUTSCENE_CAPITAL_PROJECT)
					{
						Vector3 cpos = cutscenePos;
						cpos.z += 20.0f;
						initCelebrationsAroundPosition(cpos, false);
					}
					else if (cutscene == CUTSCENE_BOT_GARDEN)
					{
						Vector3 cpos = cutscenePos;
						cpos.z += 20.0f;
						cpos.x -= 2;
						initCelebrationsAroundPosition2(cpos, false);
					}
					else if (cutscene == CUTSCENE_ADOPTION)
					{
						Vector3 cpos = cutscenePos;
						initCelebrationsAroundObject(adoptionWoman, false);
					}

					// NEW or OLD NPC entrance all in same scene
					else if (cutscene == CUTSCENE_NEW_NPC)
					{
						Vector3 v1 = cutscenePos;
						v1.y = 0.12f;
						// The newest NPC, at index totalNPCs-1, is placed at the cutscene
						// position, given its intro behaviour and turned to face -z.
						otherCharacters[totalNPCs-1].GetComponent<NPCControl>().transform.position = v1;
						otherCharacters[totalNPCs-1].GetComponent<NPCControl>().getNextBehaviour(true, NPCControl.behaviours.INTRO);
						otherCharacters[totalNPCs-1].GetComponent<NPCControl>().RotateTowards(new Vector3(0,0,-1000.0f), 100.0f);
					}
					else if (cutscene == CUTSCENE_OLD_NPC)
					{	
						Vector3 v1 = cutscenePos;
						v1.y = 0.12f;
					}
					
				}
				break;
			case 2:
				// Move in with sliding doors
				v = cutscenePos;
				v.z -= 80.0f;
				v.y = 150.0f;
				v.x -= 2.0f;	// Since the house is rotated this compensates for the move
				maincamera.transform.position = v;
				v.z += 60.0f;
				cutsceneCameraEndPos = v;
				cutsceneLookAt = cutscenePos;
				cutsceneLookAt.z += 20.0f;
				cutsceneLookAt.y += 2.0f;
				cutsceneLookAt.x -= 2.0f;	// Since the house is rotated this compensates for the move

				hudcontrol.setFadeUp();
				
				cutscenePhase = 3;
				hudcontrol.showMessage(cutsceneString, 10.0f, false);
				sfx.playSoundFX(global::SoundFXController.fx.SFX_HOUSE_COMPLETE);

				break;
			case 3:
				v = maincamera.transform.position;
				// Height and depth ease in separately over about 2 seconds toward the requested
				// height and the end depth.
				v.y = Mathf.SmoothDamp(v.y, cutsceneYPos, ref cutsceneVel, 2.0f);
				v.z = Mathf.SmoothDamp(v.z, cutsceneCameraEndPos.z, ref cutsceneVel2, 2.0f);

				maincamera.transform.position = v;
				maincamera.transform.LookAt(cutsceneLookAt);

				cameraFocus = v;
				cameramainpos = v;
				
				smoothCameraAngle = 5.0f;
				
				dragMap = false;
				smoothCameraToNormalPosition = true;
				// The camera descends from 150, so the phase ends once it is within 0.1 of the
				// target height.
				if (v.y < (cutsceneYPos + 0.1f))
				{
					cutscenePhase = 4;
					hudcontrol.setFadeDown();
					smoothCameraAngle = 30.0f;
					if (cutscene == CUTSCENE_TRAVELLER)
					{
						generatedTown.initTent();
						partyTown.SetActive(false);
					}
				}
				break;
			case 4:
				// After the final fade-out, the camera returns to its standard pose, with its
				// pitch set to the 30 degrees set in phase 3 and no yaw or roll.
				if (hudcontrol.fadeamount >= 1.0f)
				{
					resetCameraToStandardPosition();

					if (cutscene == CUTSCENE_ADOPTION)
						adoptionWoman.GetComponent<AdoptionWomanControl>().adoptionWomanFinished();
	
					r = maincamera.transform.rotation;
					
					Vector3 p = r.eulerAngles;
					p.y = 0.0f;
					p.z = 0.0f;
					p.x = smoothCameraAngle;
					r.eulerAngles = p;
					maincamera.transform.rotation = r;
					hudcontrol.setFadeUp();
					cutsceneOn = false;
					cutscenePhase = 0;
					// The most recently stacked cutscene starts next, so pending cutscenes play
					// last-in, first-out.
					if (stackCutsceneTot > 0)
					{
						stackCutsceneTot--;
						initCutscene(cutsceneSceneStacked[stackCutsceneTot], cutscenePosStacked[stackCutsceneTot], 
							cutsceneStringStacked[stackCutsceneTot], cutsceneYPosStacked[stackCutsceneTot]);
						return true;
					}
				}
				break;
		}
		
		setLightingForTimeOfDay();

		if (cutscenePhase < 2)
			return false;
		return true;
	}
	
	/// <summary>
	/// True while a cutscene is running or any are waiting on the stack.
	/// </summary>
	public bool isCutsceneOnOrPending()
	{
		if (cutsceneOn == true)
			return true;
		if (stackCutsceneTot > 0)
			return true;
		return false;
	}
	
	/// <summary>
	/// Rebuilds all NPCs from the NPCS key: each loadNPC call consumes one record and returns the
	/// next position, so the NPC count is however many records fill the string.
	/// </summary>
	void restoreNPCs()
	{
		int i;
		char[] testBytes = new char[4096];
		totalNPCs = 0;
		
		int testBytesPos;
		string str = PlayerPrefs.GetString("NPCS");
		testBytesPos = 0;
		if (str != null)
		{
			testBytes = str.ToCharArray();
			Debug.Log( "VT: testBytes Length = " + str.Length);
			while (testBytesPos < str.Length)
			{
				otherCharacters[totalNPCs] = Instantiate(NPC) as GameObject;
				otherCharacters[totalNPCs].SetActive(true);
				testBytesPos = otherCharacters[totalNPCs].GetComponent<NPCControl>().loadNPC(testBytes,testBytesPos);
				totalNPCs++;
			}
			
			tfc.restoreHouses();
			houses = GameObject.FindGameObjectsWithTag("House");
		}
		else
		{
			// When there is no saved string, 3 fresh NPCs are created instead.
			for (i = 0; i < 3; i++)
				initNewNPC(false);
			
			// Houses are restored after the NPCs in both branches, and then gathered by tag.
			tfc.restoreHouses();
			houses = GameObject.FindGameObjectsWithTag("House");
		}
	}

	/// <summary>
	/// Converts the object's position to screen pixels; a point exactly on the screen edge counts
	/// as on screen.
	/// </summary>
	public bool isObjectOnScreen(GameObject o)
	{
		Vector3 point = maincamera.WorldToScreenPoint(o.transform.position);
		if (point.x <0 || point.x > Screen.width || point.y <0 || point.y > Screen.height)
			return false;
		return true;
	}
	
}

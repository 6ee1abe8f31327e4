/*
 * Runs the town's repair projects. A player picks one through the menu text from
 * getCapitalProjectsText, and startCapitalProject charges one day's cost, picks three nearby NPC
 * workers and opens a work window that ends at the next 5 am. While a window is open, Update
 * redraws the project's parts from getProjectPercentComplete every frame, so more old parts are
 * hidden and new ones shown as the percentage rises. When the window closes, Update adds one
 * finished day, idles the workers and redraws. At the full percentage the area is opened through
 * playerOPC graph updates and a cutscene plays once. Progress, window times and worker indices
 * persist in one PlayerPrefs string through saveProjects and loadProjects.
 */
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class CapitalProjectsControl : MonoBehaviour {
	/// <summary>
	/// Enum values double as indices into every per-project array here and into projectSigns, so
	/// reordering them shifts all those tables.
	/// </summary>
	public enum capitalProjects {NONE, REPAIR_BRIDGE, REPAIR_LAKE, REPAIR_BEACH, REPAIR_STONE_CIRCLE, REPAIR_CAVE};
	
	/// <summary>
	/// Coins charged each time a day of work is started, indexed by capitalProjects; slot 0 is
	/// NONE.
	/// </summary>
	private int[] capitalProjectsDailyCost = {0,500,400,600,1000,750};
	/// <summary>
	/// Finished days that make a project complete, indexed the same way; for example the bridge
	/// needs 5.
	/// </summary>
	private int[] capitalProjectsDaysToComplete = {0,5,4,4,5,5};
	
	/// <summary>
	/// Three worker positions per project in enum order starting with the bridge, read from
	/// (project-1)*3; the cave's group starts at 12.
	/// </summary>
	private Vector3[] capitalProjectsLocations = {
		new Vector3(-134,0,14), new Vector3(-148,0,12), new Vector3(-146,0,12),
		new Vector3(-184,0,-156), new Vector3(-218,0,-118), new Vector3(-162,0,-130),
		new Vector3(-228,0,36), new Vector3(-210,0,70), new Vector3(-208,0,94),
		new Vector3(34,0,168), new Vector3(26,0,174), new Vector3(44,0,176),
		new Vector3(-108,0,196), new Vector3(-92,0,196), new Vector3(-90,0,198)
	};
	/// <summary>
	/// Handed to celebrateLocations when the bridge completes; the lake, beach, stone circle and
	/// cave arrays below serve their projects the same way.
	/// </summary>
	private 
	Vector3[] bridgeLocations = {
		new Vector3(-134,0,14), new Vector3(-148,0,12), new Vector3(-146,0,12), new Vector3(-152,0,40)
	};
	private 
	Vector3[] lakeLocations = {
		new Vector3(-184,0,-154), new Vector3(-210,0,-150), new Vector3(-170,0,-136), new Vector3(-174,0,-120)
	};
	private 
	Vector3[] beachLocations = {
		new Vector3(-228,0,36), new Vector3(-210,0,70), new Vector3(-208,0,94), new Vector3(-208,0,66)
	};
	public 
	Vector3[] beachDropLocations = {
		new Vector3(-220,0,54), new Vector3(-231,0,34), new Vector3(-214,0,97)
	};
		
	private 
	Vector3[] stoneCircleLocations = {
		new Vector3(34,0,168), new Vector3(26,0,174), new Vector3(44,0,176), new Vector3(48,0,186)
	};
	private 
	Vector3[] caveLocations = {
		new Vector3(-108,0,196), new Vector3(-92,0,196), new Vector3(-90,0,198), new Vector3(-96,0,182)
	};
	
	public PlayerBehaviourScript pbs;
	
	/// <summary>
	/// Old and new arrays are paired by index: step i hides old[i] and shows new[i], so a new array
	/// needs at least as many entries as its old one. Cave and beach parts are only hidden.
	/// </summary>
	public GameObject[] oldBridgeParts, newBridgeParts, oldLakeParts, newLakeParts, oldStoneCircleParts, newStoneCircleParts, caveParts, beachParts;
	public bool bridgeFixed;
	private int projectPhase;
	
	private long projectStartTime; // load-save this	
	private long projectEndTime; // load-save this	
    private int totalProjectParts; // calc on load
	/// <summary>
	/// Set from outside to end the current work window on the next Update by pulling projectEndTime
	/// back to the current time.
	/// </summary>
	public bool fiveoclockreset = false;

	public capitalProjects currentProject; // load-save this	
	public capitalProjects potentialProject; // not loadsave
	
	public GameObject[] projectSigns;
	/// <summary>
	/// Whole days of work done per project, indexed by capitalProjects; a project counts as
	/// complete once this reaches its days-to-complete entry.
	/// </summary>
	private int[] projectsFinished = new int[8];
	/// <summary>
	/// Set to 1 once a project's completion cutscene has been started, so it plays only once; saved
	/// with the rest.
	/// </summary>
	private int[] projectsInformed = new int[8];
	public Vector3[] celebrateLocations;
	/// <summary>
	/// Written as a side effect by getProjectPercentComplete and reused by updateProjectBuild and
	/// the menu text.
	/// </summary>
	private float percentComplete;
	private float dayPercentComplete;
	
	public Vector3 projectCenter = Vector3.zero; // set by project
	
	public bool projectAvailable, projectAffordable;
	/// <summary>
	/// Minimum pbs.totalNPCs needed before a new project is offered, indexed by capitalProjects;
	/// for example the stone circle needs 8.
	/// </summary>
	private int[] projectPop = {6,4,3,6,8,8,3,3};
	private bool restore = true;
	
	public string capText = "";
	/// <summary>
	/// Extra menu lines filled by getCapitalProjectsText when a project can't be started; other
	/// paths leave their earlier values in place.
	/// </summary>
	public string minPopMade ="", minDaysMade = "", minCostMade = "", minBottomLine = "";
	
	/// <summary>
	/// Indices into pbs.otherCharacters of the three assigned workers; startCapitalProject resets
	/// them to -1 before choosing.
	/// </summary>
	private int[] npcWorkers = new int[3];

	
	// Use this for initialization
	void Start () {

	
	}
	
	// Update is called once per frame
	void Update () {
		if(!pbs.ready){ // Wait till ready to proceed
			return;
		}
		
		if(projectStartTime==0){ // No active project, return to save lots of processing
			return;
		}
		if(pbs.hudcontrol.fading!=0){ // Wait till not fading to proceed
			return;
		}
        int i;

		// Days finished before this frame. It is passed as phase, but updateProjectBuild
		// recomputes the phase from the percentage anyway.
		float prevProjectBuild = projectsFinished[(int)currentProject];

		// A pending reset moves the end to now, so the switch below takes the completion branch in
		// this same frame.
		if(fiveoclockreset){
			fiveoclockreset = false;
			projectEndTime = pbs.systemTime;
		}

		// Every project case runs the same logic. Before the end time, the parts are redrawn from
		// the live percentage. At or after it, one more day is recorded and the window is cleared,
		// which makes later Updates return early. The workers then go idle and the parts are
		// redrawn with the new day count.
		switch(currentProject){
			case capitalProjects.REPAIR_BRIDGE:
				if(pbs.systemTime<projectEndTime){ // Allow debug window to override this projects progress
					updateProjectBuild(currentProject, (int)prevProjectBuild);
				}else{ // Project Complete
					projectsFinished[(int)currentProject]++;
					projectStartTime = 0;
					npcsStopWork();
					updateProjectBuild(currentProject, projectsFinished[(int)currentProject]);
				}
				break;
			case capitalProjects.REPAIR_LAKE:
				if(pbs.systemTime<projectEndTime){ // Allow debug window to override this projects progress
					updateProjectBuild(currentProject, (int)prevProjectBuild);
				}else{ // Project Complete
					projectsFinished[(int)currentProject]++;
					projectStartTime = 0;
					npcsStopWork();
					updateProjectBuild(currentProject, projectsFinished[(int)currentProject]);
				}
				break;
			case capitalProjects.REPAIR_BEACH:
			case capitalProjects.REPAIR_STONE_CIRCLE:
			case capitalProjects.REPAIR_CAVE:
				if(pbs.systemTime<projectEndTime){ // Allow debug window to override this projects progress
					updateProjectBuild(currentProject, (int)prevProjectBuild);
				}else{ // Project Complete
					projectsFinished[(int)currentProject]++;
					projectStartTime = 0;
					npcsStopWork();
					updateProjectBuild(currentProject, projectsFinished[(int)currentProject]);
				}
				break;
		}
		// While a window stays open, any worker that has drifted into another behaviour is sent
		// back to WORKONCAPITALPROJECT. Talking to the player and a town square event are left
		// alone.
		if(projectStartTime!=0){ // Check NPCs are all working
			for (i=0; i<npcWorkers.Length; i++){
				if(pbs.otherCharacters[npcWorkers[i]]==null) continue;
				if(npcWorkers[i]>=pbs.totalNPCs)continue;
				NPCControl npc_be = pbs.otherCharacters[npcWorkers[i]].GetComponent<NPCControl>();
				if(npc_be.currentBehaviour != NPCControl.behaviours.WORKONCAPITALPROJECT && 
				   npc_be.currentBehaviour != NPCControl.behaviours.TALKTOPLAYER && 
				   npc_be.currentBehaviour != NPCControl.behaviours.TOWN_SQUARE_EVENT)
					npc_be.getNextBehaviour(true, NPCControl.behaviours.WORKONCAPITALPROJECT);
			}
		}
	}
	/// <summary>
	/// The number of parts to swap is parts times percent; for example 10 parts at 40% swaps the
	/// first 4. At a full phase the area is opened, and once per project a cutscene starts at the
	/// center shifted by -20 on z. The stone circle only plays the cutscene.
	/// </summary>
	private void updateProjectBuild(capitalProjects cp, int phase){
		// Same function, so first work out phase to check for capital project end
		percentComplete = getProjectPercentComplete(cp);
		switch(cp){
			case capitalProjects.REPAIR_BRIDGE:{
				totalProjectParts = oldBridgeParts.Length;
				phase = (int) (totalProjectParts * (percentComplete/100));
                // Swapping is skipped if phase exceeds the part count, which keeps the loop inside
                // the arrays; a full or higher phase still opens the area below.
                if (phase <= totalProjectParts)
                {
                    for (int i = 0; i < phase; i++)
                    {
                        oldBridgeParts[i].SetActive(false);
                        newBridgeParts[i].SetActive(true);
                    }
                }
                if (phase >= totalProjectParts)
                {
                    openBridge();
					// projectsInformed stops the cutscene and celebration setup from repeating on
					// later frames and after loads.
					if(projectsInformed[(int)cp]==0){
						findProjectCenter(cp); projectCenter.z-=20;
						pbs.initCutscene(2, projectCenter, pbs.dialogControl.dt.capitalProjectFixed[0],5 );
						celebrateLocations = bridgeLocations;
						projectsInformed[(int)cp]=1;
					}

                }
				break;
			}
			case capitalProjects.REPAIR_LAKE:{
				totalProjectParts = oldLakeParts.Length;
				phase = (int) (totalProjectParts * (percentComplete/100));
                if (phase <= totalProjectParts)
                {
                    for (int i = 0; i < phase; i++)
                    {
                        oldLakeParts[i].SetActive(false);
                        newLakeParts[i].SetActive(true);
                    }
                }
                if (phase >= totalProjectParts)
                {
                    openLake();
					if(projectsInformed[(int)cp]==0){
						findProjectCenter(cp); projectCenter.z-=20;
						Debug.Log("Init cutscene for lake");
						pbs.initCutscene(2, projectCenter, pbs.dialogControl.dt.capitalProjectFixed[1],5 );
						celebrateLocations = lakeLocations;
						pbs.pendingDragonFlies = true;
						projectsInformed[(int)cp]=1;
					}

                }
				break;
			}
			case capitalProjects.REPAIR_STONE_CIRCLE:{
				totalProjectParts = oldStoneCircleParts.Length;
				phase = (int) (totalProjectParts * (percentComplete/100));
                if (phase <= totalProjectParts)
                {
                    for (int i = 0; i < phase; i++)
                    {
                        oldStoneCircleParts[i].SetActive(false);
                        newStoneCircleParts[i].SetActive(true);
                    }
                }
                if (phase >= totalProjectParts)
                {
						if(projectsInformed[(int)cp]==0){
							findProjectCenter(cp); projectCenter.z-=20;
							pbs.initCutscene(2, projectCenter, pbs.dialogControl.dt.capitalProjectFixed[3],5 );
							celebrateLocations = stoneCircleLocations;
							projectsInformed[(int)cp]=1;
						}
                }
				break;
			}
			case capitalProjects.REPAIR_CAVE:{
				totalProjectParts = caveParts.Length;
				phase = (int) (totalProjectParts * (percentComplete/100));
                if (phase <= totalProjectParts)
                {
                    for (int i = 0; i < phase; i++)
                    {
                        caveParts[i].SetActive(false);
					}
                }
                if (phase >= totalProjectParts)
                {
                    openCave();
					if(projectsInformed[(int)cp]==0){
						findProjectCenter(cp); projectCenter.z-=20;
						projectCenter.x+=4;
						pbs.initCutscene(2, projectCenter, pbs.dialogControl.dt.capitalProjectFixed[4],5 );
						celebrateLocations = caveLocations;
						projectsInformed[(int)cp]=1;
					}

                }
				break;
			}
			case capitalProjects.REPAIR_BEACH:{
				totalProjectParts = beachParts.Length;
				phase = (int) (totalProjectParts * (percentComplete/100));
                if (phase <= totalProjectParts)
                {
                    for (int i = 0; i < phase; i++)
                    {
                        beachParts[i].SetActive(false);
					}
                }
                if (phase >= totalProjectParts)
                {
                    openBeach();
					if(projectsInformed[(int)cp]==0){
						findProjectCenter(cp); projectCenter.z-=20; projectCenter.x+=20;
						pbs.initCutscene(2, projectCenter, pbs.dialogControl.dt.capitalProjectFixed[2],5 );
						celebrateLocations = beachLocations;
						projectsInformed[(int)cp]=1;
					}

                }
				break;
			}
		}
		
	}
	
	/// <summary>
	/// Combines whole days with, for the project whose window is open, the share of today's window
	/// already elapsed. Example: bridge (5 days) with 2 days done and half the window gone gives
	/// base 40, daysWorth = (1/5 - 0.5/5)*100 = 10, result 50. Only the active case is capped at
	/// 100.
	/// </summary>
	public int getProjectPercentComplete(capitalProjects cp){
		percentComplete = (int)(((float)projectsFinished[(int)cp] / (float)capitalProjectsDaysToComplete[(int)cp]) * 100);
		dayPercentComplete = 0;
		
		if(projectStartTime>0 && currentProject == cp){ // Calculate percentage for today
			float secondDiff = projectEndTime - projectStartTime;
			float secondDiffMade = projectEndTime - pbs.systemTime;
			// Past the end time the remaining span counts as zero, so today adds its full 1/days
			// share.
			if(secondDiffMade<0) secondDiffMade = 0;
			dayPercentComplete = 100-((secondDiffMade / secondDiff)*100);			
			// dayPercentComplete is floored at 1 so a moment just after start never reads as 0.
			if((int)dayPercentComplete==0)
				dayPercentComplete = 1;
			
			float daysWorth = ((1/(float)capitalProjectsDaysToComplete[(int)cp])-(secondDiffMade/secondDiff)/(float)capitalProjectsDaysToComplete[(int)cp]);
			daysWorth*=100;
			
			percentComplete+=(int)daysWorth;
			if(percentComplete>100)percentComplete = 100;
		}
		
		return (int)percentComplete;
	}
	
	/// <summary>
	/// Checks each visible sign from index 1, since NONE has no sign, and handles the first one
	/// tapped. It returns true for any hit, even when a tutorial prompt is shown instead of the
	/// menu.
	/// </summary>
	public bool testTapOnCapitalProjects(){
		for(int i = 1 ; i < projectSigns.Length; i++){
			Vector3 v = projectSigns[i].transform.position; v.y+=3;
			if(projectSigns[i].activeSelf && pbs.testTapOnObject(v,4)!=-1){
				// Bridge and lake taps go to tutorial points 10 and 9 until those are completed;
				// after that they fall through to the final else and open the menu.
				if(i==(int)capitalProjects.REPAIR_BRIDGE && !pbs.tutorialControl.getTutorialPointCompleted(10)){
					pbs.tutorialControl.setTutorialPointOverRide(10);
				}else if(i==(int)capitalProjects.REPAIR_LAKE && !pbs.tutorialControl.getTutorialPointCompleted(9)){
					pbs.tutorialControl.setTutorialPointOverRide(9);
				}else if(i==(int)capitalProjects.REPAIR_BEACH ||i==(int)capitalProjects.REPAIR_STONE_CIRCLE ||i==(int)capitalProjects.REPAIR_CAVE ){
					
					// Beach, stone circle and cave stay locked until the bridge is complete; until
					// then tutorial point 20 is shown.
					if(projectsFinished[(int)capitalProjects.REPAIR_BRIDGE]<capitalProjectsDaysToComplete[(int)capitalProjects.REPAIR_BRIDGE]){
						pbs.tutorialControl.setTutorialPointOverRide(20);
					}else{
						pbs.hudcontrol.activateCapitalProjectsMenu();
						potentialProject = (capitalProjects)i;
						capText = getCapitalProjectsText();
						return true;
					}
					
				}else{
					pbs.hudcontrol.activateCapitalProjectsMenu();
					potentialProject = (capitalProjects)i;
					capText = getCapitalProjectsText();
				}
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Sends three overlapping boxes (center, size) around the lake to playerOPC.updateAllGraphs;
	/// does nothing without playerOPC.
	/// </summary>
	public void openLake(){
		if(pbs.playerOPC==null)
			return;
		Debug.Log ("OPEN LAKE");
        Vector3 v = new Vector3(-182, 0, -120);
        Vector3 s = new Vector3(4, 0.5f, 4);
        pbs.playerOPC.updateAllGraphs(v, s, true, 1);
        v = new Vector3(-184, 0, -124);
        s = new Vector3(4, 0.5f, 4);
        pbs.playerOPC.updateAllGraphs(v, s, true, 1);
        v = new Vector3(-182, 0, -122);
        s = new Vector3(2, 0.5f, 2);
        pbs.playerOPC.updateAllGraphs(v, s, true, 1);
    }
	/// <summary>
	/// Hides every new bridge part except the last and updates the graphs with one wide box, then
	/// two narrower ones passing false. It then re-collects objects tagged Lake Bench1 and flags
	/// pbs.bridgeIsFixed.
	/// </summary>
	public void openBridge(){		
		if(pbs.playerOPC==null)
			return;
		for (int i = 0; i < newBridgeParts.Length-1; i++)
        {
            newBridgeParts[i].SetActive(false);
        }
        Vector3 v = new Vector3(-142, 0, 27.7f);
        Vector3 s = new Vector3(12, 0.5f, 40);
        pbs.playerOPC.updateAllGraphs(v, s, true, 1);
        
        v = new Vector3(-148, 0, 27.7f);
        s = new Vector3(4, 0.5f, 28);
        pbs.playerOPC.updateAllGraphs(v, s, false, 1);
        
        v = new Vector3(-136, 0, 27.7f);
        s = new Vector3(4, 0.5f, 28);
        pbs.playerOPC.updateAllGraphs(v, s, false, 1);
        
		pbs.generatedTown.lakeBenches1 = GameObject.FindGameObjectsWithTag("Lake Bench1"); 
		
		pbs.bridgeIsFixed = true;
	}
	/// <summary>
	/// Same pattern as openBridge: one box passed true, then two passed false, here with y at -1.5
	/// and a height of 50.5.
	/// </summary>
	private void openCave(){
		if(pbs.playerOPC==null)
			return;
		Vector3 v = new Vector3(-99, -1.5f, 195);
        Vector3 s = new Vector3(8, 50.5f, 24);
        pbs.playerOPC.updateAllGraphs(v, s, true, 1);
        
        v = new Vector3(-99, -1.5f, 210);
        s = new Vector3(18, 50.5f, 8);
        pbs.playerOPC.updateAllGraphs(v, s, false, 1);
        
        v = new Vector3(-106, -1.5f, 202);
        s = new Vector3(8, 50.5f, 8);
        pbs.playerOPC.updateAllGraphs(v, s, false, 1);
	}
	
	/// <summary>
	/// A single box covering the beach, sent with true; skipped without playerOPC.
	/// </summary>
	private void openBeach(){
		if(pbs.playerOPC==null)
			return;
		Vector3 v = new Vector3(-230, -1.5f, 60);
        Vector3 s = new Vector3(34, 50.5f, 100);
        pbs.playerOPC.updateAllGraphs(v, s, true, 1);
	}
	
	// Starts the rebuilding process, journey to repair will be completed in Xseconds
	public void startCapitalProject(capitalProjects cp)
    {
        // Everything below runs only if spendCoins accepts the day's cost. It runs once per day of
        // work, because each window ends at 5 am and the project must be started again.
        if(pbs.hudcontrol.spendCoins(capitalProjectsDailyCost[(int)cp]))
        {
			// save last capital project
			int lastCP = PlayerPrefs.GetInt ("LastCP");
			if(cp!=(capitalProjects)lastCP && lastCP>0 && !capitalProjectIsComplete ((capitalProjects)lastCP) ){
				pbs.swrve.sendCustomEvent("VT.GAME.CAPITAL_PROJECT_SWITCH","itemId",pbs.dialogControl.dt.capitalProjectsTitle[(int)cp], pbs.dialogControl.dt.capitalProjectsTitle[lastCP],"1", "coinsBalance", ""+pbs.hudcontrol.coins);
			}
			PlayerPrefs.SetInt("LastCP",(int)cp);

			if(cp==capitalProjects.REPAIR_LAKE){
				pbs.tutorialControl.setTutorialPoint(37);
			}
			
			
			// Adds the day's cost to the spending stat of the last portrait slot.
			pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALSPENTONCAPITALPROJECTS]+=capitalProjectsDailyCost[(int)cp];
			int i;
			// Remove NPC from selected list
			for(i=0; i<npcWorkers.Length; i++){
				npcWorkers[i] = -1;
			}
			
			currentProject = cp;
        	projectStartTime = (long)pbs.systemTime;
			if(projectsFinished[(int)currentProject]==0){
				pbs.swrve.sendCustomEvent("VT.GAME.CAPITAL_PROJECT_START","itemId",pbs.dialogControl.dt.capitalProjectsTitle[(int)cp],"days",""+pbs.getTotalDaysPlayed(),"sessions",""+PlayerPrefs.GetInt ("Session"));
			}
			
			
			// Hours until the next 5 am by the device clock, minutes ignored. At 14:40 it gives
			// 29-14 = 15, ending at 5:40. At 3:00 it gives 5-3 = 2, and during the 5 o'clock hour
			// a full 24.
			int hour = System.DateTime.Now.Hour;
			if(hour>=5){
				hour = 29-hour;
			}else{
				hour = 5-hour;
			}
			
        	// The 3600 factor treats pbs.systemTime as seconds.
        	projectEndTime =(long)(projectStartTime+(3600*(hour))); // build until 5am
			findProjectCenter(cp);
			fiveoclockreset = false;

			// First of this project's three entries in capitalProjectsLocations: bridge 0, lake 3,
			// beach 6, stone circle 9, cave 12.
			int index = (((int)cp)-1)*3;
			
			//--- Get closest NPCs to project location ---//
			Vector3 start = projectCenter;
			float distance = 9999;
			int closestNPC = 0;
			
			// For each slot, picks the active NPC nearest to that slot's position among those not
			// yet chosen, keeping the smallest distance seen.
			for(int j = 0; j<npcWorkers.Length; j++){
				distance = 9999;
				start = capitalProjectsLocations[index+j];
				for(i=0; i<pbs.totalNPCs; i++){
					if(pbs.otherCharacters[i].activeSelf && Vector3.Distance(pbs.otherCharacters[i].transform.position,start)<distance &&
					   i!=npcWorkers[0] && i!=npcWorkers[1] && i!=npcWorkers[2]){
						distance = Vector3.Distance(pbs.otherCharacters[i].transform.position, start);
						npcWorkers[j] = i;		
					}
				}
			}
			
			// Each worker gets its own slot position and is pushed straight into
			// WORKONCAPITALPROJECT.
			NPCControl npc_be = pbs.otherCharacters[npcWorkers[0]].GetComponent<NPCControl>();

			npc_be.capitalProjectLocation = capitalProjectsLocations[index];
			npc_be.getNextBehaviour(true, NPCControl.behaviours.WORKONCAPITALPROJECT);
			
			npc_be = pbs.otherCharacters[npcWorkers[1]].GetComponent<NPCControl>();
			npc_be.capitalProjectLocation = capitalProjectsLocations[index+1];
			npc_be.getNextBehaviour(true, NPCControl.behaviours.WORKONCAPITALPROJECT);
			
			npc_be = pbs.otherCharacters[npcWorkers[2]].GetComponent<NPCControl>();
			npc_be.capitalProjectLocation = capitalProjectsLocations[index+2];
			npc_be.getNextBehaviour(true, NPCControl.behaviours.WORKONCAPITALPROJECT);
		}
	}
	
	/// <summary>
	/// Sets the days done to the target and redraws. updateProjectBuild derives its own phase from
	/// the percentage, so the phase argument has no effect.
	/// </summary>
	public void completeCapitalProject(capitalProjects cp){
		projectsFinished[(int)cp] = capitalProjectsDaysToComplete[(int)cp];
		updateProjectBuild(cp, projectsFinished[(int)currentProject]);
	}
	
	/// <summary>
	/// True once the days done reach the target; more days than needed also count.
	/// </summary>
	public bool capitalProjectIsComplete(capitalProjects cp){
		if(projectsFinished[(int)cp]>=capitalProjectsDaysToComplete[(int)cp])
			return true;
		return false;
	}
    /// <summary>
    /// Sets projectCenter and totalProjectParts for one project, and NONE leaves both unchanged.
    /// Callers offset projectCenter afterwards for cutscenes, and the lake's center comes from the
    /// generated town.
    /// </summary>
    private void findProjectCenter(capitalProjects cp)
    {
        switch (cp)
        {
            case capitalProjects.REPAIR_BRIDGE:
                {
                    totalProjectParts = oldBridgeParts.Length;
                    projectCenter = new Vector3(-142, 0, 27.7f);
                    break;
                }
            case capitalProjects.REPAIR_LAKE:
                {
                    totalProjectParts = oldLakeParts.Length;

                    projectCenter = pbs.generatedTown.lake1Pos;
                    break;
                }
            case capitalProjects.REPAIR_STONE_CIRCLE:
                {
                    totalProjectParts = oldStoneCircleParts.Length;

                    projectCenter = new Vector3(36, 0, 184);
                    break;
                }
            case capitalProjects.REPAIR_CAVE:
                {
                    totalProjectParts = caveParts.Length;

                    projectCenter = new Vector3(-100, 0, 210);
                    break;
                }
            case capitalProjects.REPAIR_BEACH:
                {
                    totalProjectParts = beachParts.Length;

                    projectCenter = new Vector3(-250, 0, 68);
                    break;
                }
        }
    }
	/// <summary>
	/// Gives each of the three workers a 2-second idle action when a window ends.
	/// </summary>
	private void npcsStopWork(){
		if(pbs.otherCharacters[npcWorkers[0]]!=null){
			NPCControl npc_be;
			npc_be = pbs.otherCharacters[npcWorkers[0]].GetComponent<NPCControl>();
			npc_be.setActionIdle(2.0f);
		}
		NPCControl npc_be2 = pbs.otherCharacters[npcWorkers[1]].GetComponent<NPCControl>();
		npc_be2.setActionIdle(2.0f);
		
		npc_be2 = pbs.otherCharacters[npcWorkers[2]].GetComponent<NPCControl>();
		npc_be2.setActionIdle(2.0f);
		
	}
	
	/// <summary>
	/// Builds menu text for potentialProject and sets projectAvailable and projectAffordable. The
	/// checks run in order: bridge lock, another project busy, this project busy, restartable, too
	/// costly or too few NPCs, new. A return of * means the min fields carry the message.
	/// </summary>
	public string getCapitalProjectsText(){
		string t = "";
		
		if(potentialProject == capitalProjects.REPAIR_BEACH || potentialProject == capitalProjects.REPAIR_CAVE || potentialProject == capitalProjects.REPAIR_STONE_CIRCLE){
			if(projectsFinished[(int)capitalProjects.REPAIR_BRIDGE]<capitalProjectsDaysToComplete[(int)capitalProjects.REPAIR_BRIDGE]){
				projectAvailable = false;
				projectAffordable = true;
				// Every unavailable outcome bumps a per-project view count stored under CPV plus
				// the enum number, and sends it with the reason as a custom event.
				int views = PlayerPrefs.GetInt("CPV"+(int)potentialProject); views++; PlayerPrefs.SetInt("CPV"+(int)potentialProject, views);
				pbs.swrve.sendCustomEvent("VT.GAME.CAPITAL_PROJECT_UNAVAILABLE","itemId",pbs.dialogControl.dt.capitalProjectsTitle[(int)potentialProject],"views",""+views,"reason", "Bridge Not Repaired");
				return pbs.dialogControl.dt.needToFixBridge;
			}
		}
		if(potentialProject!=currentProject && projectStartTime>0){
			projectAvailable = false;
			projectAffordable = true;
			int views = PlayerPrefs.GetInt("CPV"+(int)potentialProject); views++; PlayerPrefs.SetInt("CPV"+(int)potentialProject, views);
			pbs.swrve.sendCustomEvent("VT.GAME.CAPITAL_PROJECT_UNAVAILABLE","itemId",pbs.dialogControl.dt.capitalProjectsTitle[(int)potentialProject],"views",""+views,"reason", "Project Already Started");
			return pbs.dialogControl.dt.townsFolkAlreadyOccupied;
		}
		
		// Reached only for the project already running, since the check above catches any other.
		// Days left after today are target - done - 1; the bridge with 2 done gives 2, and 0 or
		// less selects the final-day text.
		if(projectStartTime>0){
			projectAvailable = false;
			projectAffordable = true;
			if((capitalProjectsDaysToComplete[(int)potentialProject] - projectsFinished[(int)potentialProject]-1)<=0){
				t = pbs.dialogControl.dt.capitalProjectsUpdate5[(int)potentialProject];
			}else{
				t = pbs.dialogControl.dt.capitalProjectsUpdate4[(int)potentialProject];
				t = t.Replace("#",pbs.dialogControl.dt.dayOfProject[projectsFinished[(int)potentialProject]]);			
				t = t.Replace("*",""+(capitalProjectsDaysToComplete[(int)potentialProject] - projectsFinished[(int)potentialProject]-1));
			}
			return t;
		}else if(projectStartTime==0 && projectsFinished[(int)potentialProject]>0){ // Restartable Project
			projectAvailable = true;
			projectAffordable = true;
			if(capitalProjectsDailyCost[(int)potentialProject] > pbs.hudcontrol.coins){	// Unaffordable
				t = "*";
				projectAvailable = false;
				projectAffordable = false;
				int views = PlayerPrefs.GetInt("CPV"+(int)potentialProject); views++; PlayerPrefs.SetInt("CPV"+(int)potentialProject, views);
				pbs.swrve.sendCustomEvent("VT.GAME.CAPITAL_PROJECT_UNAVAILABLE","itemId",pbs.dialogControl.dt.capitalProjectsTitle[(int)potentialProject],"views",""+views,"reason", "Unaffordable");
				minPopMade = pbs.dialogControl.dt.minPercentComplete.Replace("*p", ""+getProjectPercentComplete(potentialProject));
				minDaysMade = pbs.dialogControl.dt.minCostContinue.Replace("*c",""+capitalProjectsDailyCost[(int)potentialProject]);
				
				string subbie = pbs.dialogControl.dt.capitalProjectContinueFinancing;
				subbie = subbie.Replace("*cost",""+(capitalProjectsDailyCost[(int)potentialProject] - pbs.hudcontrol.coins));
				minBottomLine = subbie;
			}else{
				t = pbs.dialogControl.dt.capitalProjectsRestart[(int)potentialProject];
			}
			
			
			percentComplete = getProjectPercentComplete(potentialProject);
			t = t.Replace("*p", ""+percentComplete);
			t = t.Replace("*c", ""+capitalProjectsDailyCost[(int)potentialProject]);
			return t;
		}else if(capitalProjectsDailyCost[(int)potentialProject] > pbs.hudcontrol.coins || (pbs.totalNPCs < projectPop[(int)potentialProject])){ // Too Expensive
			projectAvailable = false;
			projectAffordable = true;
			if(capitalProjectsDailyCost[(int)potentialProject] > pbs.hudcontrol.coins){
				projectAffordable = false;
			}
			int views = PlayerPrefs.GetInt("CPV"+(int)potentialProject); views++; PlayerPrefs.SetInt("CPV"+(int)potentialProject, views);
			pbs.swrve.sendCustomEvent("VT.GAME.CAPITAL_PROJECT_UNAVAILABLE","itemId",pbs.dialogControl.dt.capitalProjectsTitle[(int)potentialProject],"views",""+views,"reason", "Population too low.");
			minPopMade = pbs.dialogControl.dt.minPopulation3;
			minDaysMade = pbs.dialogControl.dt.minDaysToComplete.Replace("*d",""+capitalProjectsDaysToComplete[(int)potentialProject]);
			minCostMade = pbs.dialogControl.dt.minProjectCost.Replace("*c",""+capitalProjectsDailyCost[(int)potentialProject]);
			if(pbs.totalNPCs< projectPop[(int)potentialProject]){
				string subbie = pbs.dialogControl.dt.needPopIncrease;
				subbie = subbie.Replace("*amount",""+(projectPop[(int)potentialProject] - pbs.totalNPCs));
				minBottomLine = subbie;
			}else{
				minBottomLine = "\nYou need another "+(capitalProjectsDailyCost[(int)potentialProject] - pbs.hudcontrol.coins)+" coins\nto finance this project!";
				projectAffordable = false;
			}
			
			return "*";
		}else if(projectStartTime==0 && projectsFinished[(int)potentialProject]==0){ // New Project
			projectAvailable = true;
			return pbs.dialogControl.dt.capitalProjectsDescription[(int)potentialProject];
		}

		return t;
	}
	/// <summary>
	/// Each small number in the PROJECTS string is stored as a char of value+1. The order is
	/// informed flags (8), finished days (8), current project, start and end time as 11 digits
	/// each, then three worker indices.
	/// </summary>
	public void loadProjects(){		
		char[] carr = new char[64];
		int i = 0;
		
		
		
		Debug.Log ("Load Projects");
		
		int m, n;
		
		string projects = PlayerPrefs.GetString("PROJECTS");
		// With nothing saved yet, writes the default state so the next load finds a full record.
		if(string.IsNullOrEmpty(projects)){
			saveProjects();
			return;
		}
		
		carr = projects.ToCharArray();

		for(int j=0; j<projectsFinished.Length; j++){
			projectsInformed[j] = carr[i]-1; i++;
		}

		for(int j=0; j<projectsFinished.Length; j++){
			projectsFinished[j] = carr[i]-1; i++;
		}
		
		currentProject = (capitalProjects)(carr[i]-1); i++;
		
		// Each timestamp is read as exactly 11 characters, so the layout lines up only while saved
		// non-zero times print as 11 digits. A failed parse leaves the time at 0.
		string subS = "";
		for(int j = 0; j<11; j++) subS += carr[i+j];
		long.TryParse(subS, out projectStartTime);
		i+=11;
		
		subS = "";
		for(int j = 0; j<11; j++) subS += carr[i+j];
		long.TryParse(subS, out projectEndTime);
		
		i+=11;
		
		// Redraws every project with at least one finished day so completed areas reopen; the 0
		// passed as phase has no effect.
		for (m=0; m<projectsFinished.Length; m++){
			if(projectsFinished[m]>0)
				updateProjectBuild((capitalProjects)m, 0);
		}
		
		
		// Worker indices are read only when a window was open; a stored -1 comes back as -1
		// through char 0.
		if(projectStartTime>0){ // Update NPCs if we are busy on a project

			findProjectCenter(currentProject);
			
			npcWorkers[0] = carr[i]-1; i++;
			npcWorkers[1] = carr[i]-1; i++;
			npcWorkers[2] = carr[i]-1; i++;
			Debug.Log("Set NPC pos");
			int index = (((int)currentProject)-1)*3;

			NPCControl npc_be;
			// Each worker is restored only if its object exists and its index is below
			// pbs.totalNPCs, and is then flagged justInitialised.
			if(pbs.otherCharacters[npcWorkers[0]]!=null && npcWorkers[0]<pbs.totalNPCs){
				npc_be = pbs.otherCharacters[npcWorkers[0]].GetComponent<NPCControl>();
				npc_be.capitalProjectLocation = capitalProjectsLocations[index];
				npc_be.getNextBehaviour(true, NPCControl.behaviours.WORKONCAPITALPROJECT);
				npc_be.justInitialised = true;
			}
			
			if(pbs.otherCharacters[npcWorkers[1]]!=null && npcWorkers[1]<pbs.totalNPCs){
				npc_be = pbs.otherCharacters[npcWorkers[1]].GetComponent<NPCControl>();
				npc_be.capitalProjectLocation = capitalProjectsLocations[index+1];
				npc_be.getNextBehaviour(true, NPCControl.behaviours.WORKONCAPITALPROJECT);
				npc_be.justInitialised = true;
			}
			
			if(pbs.otherCharacters[npcWorkers[2]]!=null && npcWorkers[2]<pbs.totalNPCs){
				npc_be = pbs.otherCharacters[npcWorkers[2]].GetComponent<NPCControl>();
				npc_be.capitalProjectLocation = capitalProjectsLocations[index+2];
				npc_be.getNextBehaviour(true, NPCControl.behaviours.WORKONCAPITALPROJECT);
				npc_be.justInitialised = true;
			}
		}
	}
	/// <summary>
	/// Writes the layout that loadProjects reads into a 64-char buffer. Unused trailing positions
	/// stay char 0, and the saved string keeps all 64.
	/// </summary>
	public void saveProjects(){
		string s;
		
		char[] carr = new char[64];
		int i = 0;
		int j, m, n;
		
		j=0;
		for (j=0; j<projectsFinished.Length; j++){
			carr[i] = (char)(projectsInformed[j]+1); i++;
		}
		j=0;
		for (j=0; j<projectsFinished.Length; j++){
			carr[i] = (char)(projectsFinished[j]+1); i++;
		}
		carr[i] = (char)((int)currentProject+1);i++;
		
		string d = ""+projectStartTime;
		char[] d_c = d.ToCharArray();
		
		// A zero time is written as eleven '0' characters so the field keeps its width.
		if(projectStartTime==0){
			for (j=0; j<11; j++) carr[i+j] = '0';
		}else
			for (j=0; j<d_c.Length; j++) carr[i+j] = d_c[j];
		// j is left at the number of characters written, so i advances past the field.
		i+=j;
		d = ""+projectEndTime;
		d_c = d.ToCharArray();

		if(projectEndTime==0){
			for (j=0; j<11; j++) carr[i+j] = '0';
		}else
			for (j=0; j<d_c.Length; j++) carr[i+j] = d_c[j];
		i+=j;
		
		
		// An empty worker slot of -1 is written as char 0.
		carr[i] = (char)(npcWorkers[0]+1);i++;
		carr[i] = (char)(npcWorkers[1]+1);i++;
		carr[i] = (char)(npcWorkers[2]+1);i++;

		carr[i] = (char)(0);
		carr[i+1] = (char)(0);
		s = new string(carr);
		
		PlayerPrefs.SetString("PROJECTS", s);
		
	}
	
	/// <summary>
	/// Returns the live array, so changes made by callers alter the assigned workers.
	/// </summary>
	public int[] getNPCWorkers(){
		return npcWorkers;
	}

	/// <summary>
	/// Counts completed projects, skipping NONE at index 0.
	/// </summary>
	public int getCapitalProjectsFinished(){
		int j;
		int total = 0;
		for(j=1; j<capitalProjectsDaysToComplete.Length; j++){
			if(projectsFinished[j]>=capitalProjectsDaysToComplete[j])total++;
		}
		return total;
	}
	
	/// <summary>
	/// Same test as capitalProjectIsComplete, taking a raw index.
	/// </summary>
	public bool getCapitalProjectFinished(int i){
		if(projectsFinished[i]>=capitalProjectsDaysToComplete[i])return true;
		return false;
	}
	
	public string getCapitalProjectsTitle(){
		return pbs.dialogControl.dt.capitalProjectsTitle[(int)potentialProject];
	}
	
	/// <summary>
	/// With the end time at 0, the next Update with an open window takes the completion branch for
	/// any non-negative system time, closing today's work.
	/// </summary>
	public void setProjectEnd(){
		projectEndTime = 0;
	}
}

/*
 * Runs a sequence of one-off in-game hints and timed reminders in a Unity game, polling game state
 * each frame through the shared PlayerBehaviourScript reference. Update passes a series of gates
 * (UI, fades, camera zoom, dialogs, house entry), then calls updateTutorial, which scans hint
 * indices in ascending order and opens panels for those whose triggers are met. It then calls
 * updateReminders, which arms timed reminders and periodically forces the next informational hint.
 * Progress lives in tutorialPoints and is saved as a string through PreviewLabs.PlayerPrefs
 * whenever a hint is marked; override flags, delayed starts and reminder times are kept only in
 * memory. Public methods such as setTutorialPointOverRide, brokenTool, addLumberForFirstHome and
 * setNonUrgentMessageDelay let other code feed triggers in.
 */
using UnityEngine;

public class TutorialControl : MonoBehaviour {

    /// <summary>
    /// The constants are indices into the per-hint arrays below, scanned from 0 up to
    /// TOTAL_TUTORIALS - 1 (51). The same values are also passed as bare numbers to other calls,
    /// such as tool texture indices, dropped tool ids and panel ids, where only the number matters.
    /// For example, BROKEN_MACHETE_TUTORIAL (15) also serves as the tool id of the fifth starting
    /// tool.
    /// </summary>
    public const int WEED_TUTORIAL              = 0;
    public const int NEAR_TOOL_TUTORIAL         = 1;
    public const int BUG_NET_TUTORIAL           = 2;
    public const int SHOVEL_TUTORIAL            = 3;
    public const int MACHETE_TUTORIAL           = 4;
    public const int PICKAXE_TUTORIAL           = 5;
    public const int AXE_TUTORIAL               = 6;
    public const int PICKAXE_TUTORIAL2          = 7;
    public const int SHOVEL_TUTORIAL2           = 8;
    public const int LAKE_TUTORIAL              = 9;
    public const int BRIDGE_TUTORIAL            = 10;
    public const int MACHETE2_TUTORIAL          = 11;
    public const int BOTANICAL_GARDEN_TUTORIAL  = 12;
    public const int FIRST_HOME_TUTORIAL        = 13;
    public const int BROKEN_SHOVEL_TUTORIAL     = 14;
    public const int BROKEN_MACHETE_TUTORIAL    = 15;
    public const int BROKEN_PICKAXE_TUTORIAL    = 16;
    public const int BROKEN_AXE_TUTORIAL        = 17;
    public const int FIRST_HOME_TUTORIAL2       = 18;
    public const int FIRST_HOME_TUTORIAL3       = 19;
    public const int FIX_BRIDGE_TUTORIAL        = 20;
    public const int MORE_TOOLS_TUTORIAL        = 21;
    public const int MORE_LUMBER_TUTORIAL       = 22;
    public const int DONT_FORGET_DEED_TUTORIAL  = 23;
    public const int DONT_FORGET_DAILY_TASK_TUTORIAL= 24;
    public const int HALLOWEEN_HOLIDAY          = 25;
    public const int CHRISTMAS_HOLIDAY          = 26;
    public const int THANKSGIVING_HOLIDAY       = 27;
    public const int PLANT_TUTORIAL             = 28;
    public const int FACEBOOK2                  = 29;
    public const int TOWN_BEAUTY2               = 30;
    public const int REAL_TIME2                 = 31;
    public const int MUSEUM_DONATIONS2          = 32;
    public const int BANK_INTEREST2             = 33;
    public const int AGING2                     = 34;
    public const int TOWN_UPGRADES2             = 35;
    public const int HOUSE_PLACEMENT2           = 36;
    public const int POND_RESTORATION2          = 37;
    public const int SELLING2                   = 38;
    public const int ORDINANCES2                = 39;
    public const int ADOPTION2                  = 40;
    public const int HOUSE_UPGRADES2            = 41;
    public const int FARMING2                   = 42;
    public const int FERTILIZE2                 = 43;
    public const int FARMING_TUTORIAL           = 44;
    public const int HPGIFT_TUTORIAL            = 45;
    public const int FIRST_DELIVERY_TUTORIAL    = 46;
    public const int SHOVEL_DRAG_TUTORIAL       = 47;
    public const int BOUTIQUE_TUTORIAL          = 48;
    public const int STORAGE_TUTORIAL           = 49;
    public const int BOTANICAL_GARDEN_CLEARED   = 50;
    public const int FIRST_TOWN_UPGRADE         = 51;
    /// <summary>
    /// TOTAL_TUTORIALS bounds the scan in updateTutorial. The arrays hold 64 slots, so indices 52
    /// to 63 exist but are never scanned, though saveTutorial still writes them.
    /// </summary>
    public const int TOTAL_TUTORIALS            = 52;

    public PlayerBehaviourScript pbs;
    /// <summary>
    /// Index most recently examined by the updateTutorial scan, starting at -1.
    /// setDelayBeforeNextTutorial reads it to choose where to zoom the camera, so its value depends
    /// on where the last scan stopped or returned.
    /// </summary>
    private int lastTutorial = -1;
    public GameObject highlightRing;
    public bool startTutorial;
    /// <summary>
    /// Persisted under "TutorialPhase". 0 means the opening setup in Update has not run yet; it
    /// becomes NEAR_TOOL_TUTORIAL (1) once the starting tools are dropped.
    /// </summary>
    public int tutorialPhase;
    /// <summary>
    /// Absolute Time.time at which the first tutorial may start. Left at 0, it keeps Update from
    /// ever setting startTutorial itself.
    /// </summary>
    float delayBeforeFirstTutorial;
    float delayBeforeNextTutorial;
    /// <summary>
    /// flashHighlight is when the highlight ring stops blinking; flashHighlight2 is the time of its
    /// next on/off toggle.
    /// </summary>
    float flashHighlight;
    float flashHighlight2;
    public Texture tutorialHelpIcon;
    public Texture tutorialHelpIcon2;
    public string tutorialText = "";
    public string tutorialTitle = "";
    public string tutorialSubTitle = "";
    public bool force;
    /// <summary>
    /// Reminder intervals in pbs.systemTime units. moreToolsTimer1 (240) is used when the
    /// more-tools reminder is first armed or has just shown; moreToolsTimer2 (180) is used after a
    /// tool-related hint.
    /// </summary>
    int moreToolsTimer1 = 240;
    int moreToolsTimer2 = 180;
    /// <summary>
    /// Drop positions of the five starting tools. Entry k belongs to tool ids 0, 3, 6, 9 and 15 in
    /// that order, and k is also the finder arrow index and the pbs.toolToFind value for that tool.
    /// </summary>
    Vector3 []initialToolLocations = new Vector3[5] {new Vector3(-10,0,-114),
                                                     new Vector3(246,0,-34),
                                                     new Vector3(-76,0,8),
                                                     new Vector3(-172,0,-10),
                                                     new Vector3(134,0,-188)};
    /// <summary>
    /// Time.time at which the all-tools congratulation may show, set 10 seconds after the count of
    /// missing tools falls to zero.
    /// </summary>
    float allToolsFoundTimer;
    float floatingMessageTimer;
    /// <summary>
    /// 12*60 = 720 seconds between forced informational hints (FACEBOOK2 to FERTILIZE2) in
    /// updateReminders.
    /// </summary>
    int floatingMessageDelay = 12*60;
    /// <summary>
    /// Hints that test this value wait until Time.time passes it; setNonUrgentMessageDelay pushes
    /// it 60 seconds ahead.
    /// </summary>
    float messageDelay;
    /// <summary>
    /// Per-index progress: 0 means not shown and 1 means shown, while FIRST_HOME_TUTORIAL also
    /// takes 2 once the lumber quota is met. Only this array is persisted.
    /// </summary>
    int []tutorialPoints = new int[64];
    /// <summary>
    /// Set to 1 by setTutorialPointOverRide to force an index regardless of its normal trigger.
    /// Some cases clear it after showing; others leave it set.
    /// </summary>
    int []tutorialPointsOverRide = new int[64];
    /// <summary>
    /// Time.time at which a broken tool hint may show, set by brokenTool; 0 means the tool has not
    /// broken.
    /// </summary>
    float []tutorialPointsDelayedStart = new float[64];
    /// <summary>
    /// Absolute pbs.systemTime at which a reminder index fires. 0 means not armed, and several
    /// cases reset it to 0 after showing.
    /// </summary>
    long []tutorialPointsReminder = new long[64];
    /// <summary>
    /// Lumber count the first home quest asks for, compared against pbs.hudcontrol.getTotalLumber()
    /// in several places.
    /// </summary>
    int totalLumberNeeded = 4;
    /// <summary>
    /// Missing tool count seen by the previous updateReminders call. Starting at -1 means a game
    /// loaded with every tool already found never shows the congratulation.
    /// </summary>
    int ptotToolsRemaining = -1;

    // Use this for initialization
    void Start () {
        // Reads the saved phase, holds off all tutorial processing for 5 seconds, and schedules
        // the first forced informational hint 720 seconds out.
        tutorialPhase = PreviewLabs.PlayerPrefs.GetInt("TutorialPhase");
        delayBeforeNextTutorial = Time.time + 5;
        floatingMessageTimer = Time.time + floatingMessageDelay;
    }
	
    /// <summary>
    /// A saved phase above 0 resumes at once. Otherwise the opening sequence is armed to start 30
    /// seconds later and the help icon is cleared.
    /// </summary>
    public void initTutorial() {
        tutorialPhase = PreviewLabs.PlayerPrefs.GetInt("TutorialPhase");
        if (tutorialPhase > 0) {
            startTutorial = true;
        } else {
            delayBeforeFirstTutorial = Time.time + 30;
            tutorialPhase = 0;
            tutorialHelpIcon = null;
            Debug.Log("Init Tutorial");
        }
    }


    /// <summary>
    /// Each early return below skips all tutorial work for the frame. The highlight update runs
    /// before the camera zoom check, so the ring keeps flashing while the camera zooms onto it.
    /// </summary>
    void Update () {
        if (!pbs.ready)
            return;
        if (pbs.hudcontrol.uiIsActive2())
            return;
        if (pbs.hudcontrol.fading != 0)
            return;
        updateHighlight();
        if (pbs.zoomCamera)
            return;
        if (delayBeforeNextTutorial > Time.time)
            return;
        if (pbs.speechDialogOn || pbs.npcTarget!=null) {
            return;
        }
        if (pbs.playerEntersHousePhase > 0) {
            return;
        }
        
        // Scans and reminders run every frame once the gates pass, even before startTutorial is
        // set.
        updateTutorial();
        updateReminders();
        
        if (!startTutorial) {
            // A zero delay means initTutorial has not armed the opening sequence, so it never
            // starts here.
            if (delayBeforeFirstTutorial > Time.time || delayBeforeFirstTutorial == 0)
                return;
            else
                startTutorial = true;
        }
        // Phase 0 runs once. It shows the first panel, drops the five starting tools at their
        // fixed spots, and creates a plant dated one day (24*60*60) before pbs.systemTime. It then
        // moves to phase 1 and saves it, so a reload does not repeat the drops.
        switch(tutorialPhase) {
        case 0:
            if (pbs.hudcontrol.uiIsActive2())
                break;
            tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, 3);
            tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, 0);
            pbs.hudcontrol.activateTutorialPanel(WEED_TUTORIAL, null);
            pbs.dropObjectAtPos(0, 0, 0, initialToolLocations[0]);
            pbs.dropObjectAtPos(0, 3, 0, initialToolLocations[1]);
            pbs.dropObjectAtPos(0, 6, 0, initialToolLocations[2]);
            pbs.dropObjectAtPos(0, 9, 0, initialToolLocations[3]);
            pbs.dropObjectAtPos(0, BROKEN_MACHETE_TUTORIAL, 0, initialToolLocations[4]);

            pbs.plantControl.createPlant(2,8,-2,-76,pbs.systemTime-24*60*60, false, 0, 0);


            // Hides tutorials for 2 seconds and zooms the camera according to lastTutorial, which
            // the updateTutorial scan earlier in this frame has just set.
            setDelayBeforeNextTutorial(2);
            tutorialPhase = NEAR_TOOL_TUTORIAL;
            PreviewLabs.PlayerPrefs.SetInt("TutorialPhase", tutorialPhase);
            break;
        }
    }

    /// <summary>
    /// Walks indices 0 to 51 in ascending order, skipping any already marked in tutorialPoints, so
    /// priority follows the index and not the order of the switch cases. A firing case usually sets
    /// the two help icons, marks the index (which also saves) and opens a panel. Cases that return
    /// stop the scan for this frame, while cases that break let a later index fire in the same
    /// frame. The panel id passed is often the index plus one, e.g. WEED_TUTORIAL (0) opens panel
    /// 1.
    /// </summary>
    void updateTutorial() {
        int i, j;

        if (pbs.mayorAdoptionControl.mayorAdoptionScreenOn) {
            return;
        }
        for (i=0; i < TOTAL_TUTORIALS; i++) {
            if (tutorialPoints[i] >= 1)
                continue;

            lastTutorial = i;

            switch(i) {
            // Holiday hints fire once their reminder time is armed and earlier than
            // pbs.systemTime; nothing in this class arms them.
            case HALLOWEEN_HOLIDAY:
                if (tutorialPointsReminder[i] > 0 && tutorialPointsReminder[i] < pbs.systemTime) {
                    tutorialHelpIcon = pbs.holidayControl.holidayIcons[0];
                    tutorialHelpIcon2 = pbs.holidayControl.holidayIcons[1];
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (AGING2, null);
                    return;
                }
                break;
            case CHRISTMAS_HOLIDAY:
                if (tutorialPointsReminder[i] > 0 && tutorialPointsReminder[i] < pbs.systemTime) {
                    tutorialHelpIcon = pbs.holidayControl.holidayIcons[2];
                    tutorialHelpIcon2 = pbs.holidayControl.holidayIcons[2];
                    setTutorialPoint (i);
                    pbs.initRandomChristmasPickups();
                    pbs.hudcontrol.activateTutorialPanel (TOWN_UPGRADES2, null);
                    return;
                }
                break;
            case THANKSGIVING_HOLIDAY:
                if (tutorialPointsReminder[i] > 0 && tutorialPointsReminder[i] < pbs.systemTime) {
                    tutorialHelpIcon = pbs.holidayControl.holidayIcons[3];
                    tutorialHelpIcon2 = pbs.holidayControl.holidayIcons[3];
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (HOUSE_PLACEMENT2, null);
                    return;
                }
                break;
            case WEED_TUTORIAL:
                // Fires when the nearest weed is within 16 units of the player, the player is
                // outdoors and no non-urgent delay is active. It breaks rather than returns, so
                // later indices are still checked this frame.
                if (Vector3.Distance(pbs.plantControl.getClosestWeedToPlayer(), pbs.player.transform.position) < 16 && !pbs.isInside && messageDelay < Time.time) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(2, 24);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(2, 23);
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (NEAR_TOOL_TUTORIAL, null);
                }
                break;
            case NEAR_TOOL_TUTORIAL:
                // Passes 30 (TOWN_BEAUTY2) as a number to getNearestDroppedTool; a negative result
                // means no tool qualified.
                int droppedObject = pbs.getNearestDroppedTool(TOWN_BEAUTY2);
                if (droppedObject >= 0 && !pbs.isInside) {
                    pbs.setDroppedObjectFlash(droppedObject);
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, 3);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, 0);
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (BUG_NET_TUTORIAL, null);
                    return;
                }
                break;
            case BUG_NET_TUTORIAL:
                // Each tool pickup hint needs the player to hold the tool and the tool to be gone
                // from its drop spot. It then grants 500 coins and switches off that tool's finder
                // arrow; all but the shovel hint also re-arm the more-tools reminder. The return
                // sits outside the location check, so while the tool is held but still reported at
                // its spot, the scan stops here every frame.
                if (pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, 0) && !pbs.isInside) {
                    if (!pbs.isObjectInThisLocation(0,0,initialToolLocations[0])) {
                        tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, 2);
                        tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, 0);
                        setTutorialPoint (i);
                        pbs.hudcontrol.activateTutorialPanel (SHOVEL_TUTORIAL, null);
                        pbs.hudcontrol.addToCoins(500);
                        setReminderTutorial(MORE_TOOLS_TUTORIAL,moreToolsTimer2);
                        pbs.turnOffFinderArrow(0);
                    }
                    return;
                }
                break;
            case SHOVEL_TUTORIAL:
                if (pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, 3) && !pbs.isInside) {
                    if (!pbs.isObjectInThisLocation(0,3,initialToolLocations[1])) {
                        tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, 5);
                        tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, 3);
                        setTutorialPoint (i);
                        pbs.hudcontrol.activateTutorialPanel (MACHETE_TUTORIAL, null);
                        pbs.hudcontrol.addToCoins(500);
                        pbs.turnOffFinderArrow(1);
                    }
                    return;
                }
                break;
            // SHOVEL_TUTORIAL2 (8) is tested after PICKAXE_TUTORIAL2 (7), despite being placed
            // earlier in the switch. It waits for a tell-tale, with Vector3.zero meaning none was
            // found.
            case SHOVEL_TUTORIAL2:
                if (pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, 3) && !pbs.isInside && 
                    messageDelay < Time.time && pbs.getNearestTellTale(FIX_BRIDGE_TUTORIAL) != Vector3.zero) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, 5);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, 3);
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (LAKE_TUTORIAL, null);
                    setReminderTutorial(MORE_TOOLS_TUTORIAL,moreToolsTimer2);
                    return;
                }
                break;
            case MACHETE_TUTORIAL:
                if (pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, 6) && !pbs.isInside) {
                    if (!pbs.isObjectInThisLocation(0,6,initialToolLocations[2])) {
                        tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, 8);
                        tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, 6);
                        setTutorialPoint (i);
                        pbs.hudcontrol.activateTutorialPanel (PICKAXE_TUTORIAL, null);
                        pbs.hudcontrol.addToCoins(500);
                        setReminderTutorial(MORE_TOOLS_TUTORIAL,moreToolsTimer2);
                        pbs.turnOffFinderArrow(2);
                    }
                    return;
                }
                break;
            case MACHETE2_TUTORIAL:
                if (pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, 6) && pbs.getNearestGrass(BOTANICAL_GARDEN_TUTORIAL) && !pbs.isInside && messageDelay < Time.time) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, 8);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, 6);
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (BOTANICAL_GARDEN_TUTORIAL, null);
                    setReminderTutorial(MORE_TOOLS_TUTORIAL,moreToolsTimer2);
                    return;
                }
                break;
            case PICKAXE_TUTORIAL:
                if (pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, 9) && !pbs.isInside) {
                    if (!pbs.isObjectInThisLocation(0,9,initialToolLocations[3])) {
                        tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, MACHETE2_TUTORIAL);
                        tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, 9);
                        setTutorialPoint (i);
                        pbs.hudcontrol.activateTutorialPanel (AXE_TUTORIAL, null);
                        pbs.hudcontrol.addToCoins(500);
                        setReminderTutorial(MORE_TOOLS_TUTORIAL,moreToolsTimer2);
                        pbs.turnOffFinderArrow(3);
                    }
                    return;
                }
                break;
            case AXE_TUTORIAL:
                // The axe uses tool id 15 and drop slot 4, matching the fifth drop in Update.
                if (pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, BROKEN_MACHETE_TUTORIAL) && !pbs.isInside) {
                    if (!pbs.isObjectInThisLocation(0,BROKEN_MACHETE_TUTORIAL,initialToolLocations[4])) {
                        tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, BROKEN_AXE_TUTORIAL);
                        tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, BROKEN_MACHETE_TUTORIAL);
                        setTutorialPoint (i);
                        pbs.hudcontrol.activateTutorialPanel (PICKAXE_TUTORIAL2, null);
                        pbs.hudcontrol.addToCoins(500);
                        setReminderTutorial(MORE_TOOLS_TUTORIAL,moreToolsTimer2);
                        pbs.turnOffFinderArrow(4);
                    }
                    return;
                }
                break;
            case PICKAXE_TUTORIAL2:
                // Fires when the player holds tool 9 and the nearest mineral is within 16 units.
                if (pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, 9) && !pbs.isInside && Vector3.Distance(pbs.mineralControl.getNearestMineral(), pbs.player.transform.position) < 16) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, MACHETE2_TUTORIAL);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, 9);
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (SHOVEL_TUTORIAL2, null);
                    setReminderTutorial(MORE_TOOLS_TUTORIAL,moreToolsTimer2);
                    return;
                }
                break;
            case LAKE_TUTORIAL:
                // The lake and bridge hints fire on proximity (40 and 30 units) when no delay is
                // active, or unconditionally once their override flag is set.
                if ( (Vector3.Distance(pbs.generatedTown.lake1Pos, pbs.player.transform.position) < 40 && messageDelay < Time.time)
                  || tutorialPointsOverRide[i] > 0) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(7, FIRST_HOME_TUTORIAL);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(7, BROKEN_SHOVEL_TUTORIAL);
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (BRIDGE_TUTORIAL, null);
                    return;
                }
                break;
            case BRIDGE_TUTORIAL:
                if ( (Vector3.Distance(pbs.bridgeCenter, pbs.player.transform.position) < 30 && messageDelay < Time.time)
                  || tutorialPointsOverRide[i] > 0) {
                    tutorialHelpIcon = null;
                    tutorialHelpIcon2 = null;
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (MACHETE2_TUTORIAL, null);
                    return;
                }
                break;
            // updateReminders arms the farming hint 300 units ahead. After it shows, the reminder
            // is cleared and the point is set, so updateReminders does not arm it again.
            case FARMING_TUTORIAL:
                if (pbs.isInside)
                    break;
                if (tutorialPointsReminder[i] > 0 && tutorialPointsReminder[i] < pbs.systemTime && messageDelay < Time.time) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(FIX_BRIDGE_TUTORIAL, 0);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(FIX_BRIDGE_TUTORIAL, 1);
                    pbs.hudcontrol.activateTutorialPanel (55, null);
                    setTutorialPoint (i);
                    tutorialPointsReminder[i] = 0;
                    return;
                }
                break;
            case BOUTIQUE_TUTORIAL:
                // The boutique hint does not set its point; it only clears the override, so every
                // new override shows it again.
                if (tutorialPointsOverRide[i] > 0) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(6, 0);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(BROKEN_AXE_TUTORIAL, 2);
                    pbs.hudcontrol.activateTutorialPanel (57, null);
                    tutorialPointsOverRide[i] = 0;
                    return;
                }
                break;
            case STORAGE_TUTORIAL:
                if (tutorialPointsOverRide[i] > 0) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(3, HALLOWEEN_HOLIDAY);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(3, REAL_TIME2);
                    pbs.hudcontrol.activateTutorialPanel (58, null);
                    tutorialPointsOverRide[i] = 0;
                    setTutorialPoint (i);
                    return;
                }
                break;
            // HPGift follows a pref handshake: updateReminders arms this reminder while "HPGift"
            // is 1, and showing the panel stores 2, so it is not re-armed. The reminder is only
            // checked for being armed, not compared with pbs.systemTime, and the hint waits for
            // free pocket space. The panel gets the stored "HP" value as its text.
            case HPGIFT_TUTORIAL:
                if (pbs.isInside)
                    break;
                if (tutorialPointsReminder[i] > 0 && !pbs.hudcontrol.arePocketsFull()) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(FIX_BRIDGE_TUTORIAL, 0);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(FIX_BRIDGE_TUTORIAL, 1);
                    pbs.hudcontrol.activateTutorialPanel (56, ""+PreviewLabs.PlayerPrefs.GetInt("HP"));
                    tutorialPointsReminder[i] = 0;
                    PreviewLabs.PlayerPrefs.SetInt("HPGift", 2);
                    return;
                }
                break;
            case BOTANICAL_GARDEN_TUTORIAL:
                if (Vector3.Distance(pbs.generatedTown.botGardenPos, pbs.player.transform.position) < 20 && messageDelay < Time.time) {
                    tutorialHelpIcon = null;
                    tutorialHelpIcon2 = null;
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (FIRST_HOME_TUTORIAL, null);
                    return;
                }
                break;
            case FIX_BRIDGE_TUTORIAL:
                // Like the boutique hint, this clears the override without setting the point, so
                // it shows again each time it is forced.
                if (tutorialPointsOverRide[i] > 0) {
                    tutorialHelpIcon = null;
                    tutorialHelpIcon2 = null;
                    pbs.hudcontrol.activateTutorialPanel (FIX_BRIDGE_TUTORIAL, null);
                    tutorialPointsOverRide[i] = 0;
                    return;
                }
                break;
            case PLANT_TUTORIAL:
                if (tutorialPointsOverRide[i] > 0) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(2, 5);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(2, BOTANICAL_GARDEN_TUTORIAL);
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (ORDINANCES2, null);
                }
                break;
            // Tracked by the "BGC" pref instead of tutorialPoints, so this index is never marked
            // and stays in every scan; the pref check limits the cutscene to a single showing. The
            // cutscene marker is the garden position with z reduced by 20 and x increased by 2.
            case BOTANICAL_GARDEN_CLEARED:
                if (!pbs.grassInBotanicalGarden && !pbs.plantControl.weedsInBotanicalGarden &&
                        !PreviewLabs.PlayerPrefs.GetBool("BGC") && !pbs.gameStartActive) {
                    PreviewLabs.PlayerPrefs.SetBool("BGC",true);
                    Vector3 marker = pbs.generatedTown.botGardenPos;
                    marker.z -= 20;
                    marker.x += 2;
                    pbs.initCutscene(7,marker,"Wow you are already making a huge difference here in a short time. Now what we need here are lush, exotic plants. Get to planting (and breeding)!",10);
                }
                break;
            case FIRST_TOWN_UPGRADE:
                if (tutorialPointsOverRide[i] > 0) {
                    Debug.Log("Force upgrade message");
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(BRIDGE_TUTORIAL, 0);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(BRIDGE_TUTORIAL, 0);
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (59, null);
                }
                break;
            // These informational hints fire only when their override is set, which
            // updateReminders does one at a time. The panel id is the index plus 11, e.g.
            // FACEBOOK2 (29) opens panel 40 and FERTILIZE2 (43) opens panel 54. The override is
            // left set, but the marked point makes later scans skip the index.
            case FACEBOOK2:
            case TOWN_BEAUTY2:
            case REAL_TIME2:
            case MUSEUM_DONATIONS2:
            case BANK_INTEREST2:
            case AGING2:
            case TOWN_UPGRADES2:
            case HOUSE_PLACEMENT2:
            case POND_RESTORATION2:
            case SELLING2:
            case ORDINANCES2:
            case ADOPTION2:
            case HOUSE_UPGRADES2:
            case FARMING2:
            case FERTILIZE2:
                if (tutorialPointsOverRide[i] > 0) {
                    if (i == MUSEUM_DONATIONS2) {
                        tutorialHelpIcon = pbs.hudcontrol.getToolTexture(7, FIRST_HOME_TUTORIAL);
                        tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(8, 2);
                    } else if (i == SELLING2) {
                        tutorialHelpIcon = pbs.hudcontrol.getToolTexture(1, 2);
                        tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(8, 3);
                    } else if (i == HOUSE_UPGRADES2) {
                        tutorialHelpIcon = pbs.townFeatureUI.houseLayoutTextures[0];
                        tutorialHelpIcon2 = pbs.townFeatureUI.houseLayoutTextures[1];
                    } else if (i == POND_RESTORATION2) {
                        tutorialHelpIcon = pbs.hudcontrol.getToolTexture(7, FIRST_HOME_TUTORIAL);
                        tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(7, BROKEN_PICKAXE_TUTORIAL);
                    } else if (i == HOUSE_PLACEMENT2) {
                        tutorialHelpIcon = pbs.hudcontrol.deedTexture;
                        tutorialHelpIcon2 = pbs.hudcontrol.deedTexture;
                    } else if (i == TOWN_UPGRADES2) {
                        tutorialHelpIcon = pbs.hudcontrol.scrollTexture;
                        tutorialHelpIcon2 = pbs.hudcontrol.scrollTexture;
                    } else if (i == BANK_INTEREST2) {
                        tutorialHelpIcon = pbs.menuControl.coinsIcons[0];
                        tutorialHelpIcon2 = pbs.menuControl.coinsIcons[0];
                    } else if (i == FARMING2) {
                        tutorialHelpIcon = pbs.hudcontrol.getToolTexture(FIX_BRIDGE_TUTORIAL, 0);
                        tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(FIX_BRIDGE_TUTORIAL, 2);
                    } else if (i == FACEBOOK2) {
                        tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, 3);
                        tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, 0);
                    } else {
                        tutorialHelpIcon = pbs.hudcontrol.getToolTexture(2, 5);
                        tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(2, BOTANICAL_GARDEN_TUTORIAL);
                    }
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (i+MACHETE2_TUTORIAL, null);
                }
                break;
            case FIRST_HOME_TUTORIAL:
                // Fires once the axe hint has been marked; atLeastOne is true exactly when
                // tutorialPoints[AXE_TUTORIAL] is nonzero.
                bool atLeastOne = true;
                if (tutorialPoints [AXE_TUTORIAL] == 0)
                    atLeastOne = false;
                if (atLeastOne) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(2, HALLOWEEN_HOLIDAY);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(2, CHRISTMAS_HOLIDAY);
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (BROKEN_SHOVEL_TUTORIAL, null);
                }
                break;
            
            case BROKEN_SHOVEL_TUTORIAL:
                // Broken tool hints wait for the time brokenTool stored. All four open panel 17
                // with the tool name as text, and each shows only once because its point is then
                // marked.
                if (tutorialPointsDelayedStart[i] > 0 && tutorialPointsDelayedStart[i] < Time.time) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, 5);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, 3);
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (BROKEN_AXE_TUTORIAL, "shovel");
                    return;
                }
                break;
            case BROKEN_MACHETE_TUTORIAL:
                if (tutorialPointsDelayedStart[i] > 0 && tutorialPointsDelayedStart[i] < Time.time) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, 8);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, 6);
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (BROKEN_AXE_TUTORIAL, "machete");
                    return;
                }
                break;
            case BROKEN_PICKAXE_TUTORIAL:
                if (tutorialPointsDelayedStart[i] > 0 && tutorialPointsDelayedStart[i] < Time.time) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, MACHETE2_TUTORIAL);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, 9);
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (BROKEN_AXE_TUTORIAL, "pickaxe");
                    return;
                }
                break;
            case BROKEN_AXE_TUTORIAL:
                if (tutorialPointsDelayedStart[i] > 0 && tutorialPointsDelayedStart[i] < Time.time) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, BROKEN_AXE_TUTORIAL);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, BROKEN_MACHETE_TUTORIAL);
                    setTutorialPoint (i);
                    pbs.hudcontrol.activateTutorialPanel (BROKEN_AXE_TUTORIAL, "axe");
                    return;
                }
                break;
            // Inside the town hall, with no NPC already targeted, holding exactly the needed
            // lumber makes the NPC start talking. Setting npcTarget also makes Update return early
            // on later frames until something clears it.
            case FIRST_HOME_TUTORIAL2:
                if (!pbs.isInside)
                    break;
                if (pbs.insideRoomID != PlayerBehaviourScript.ROOMIDS.TOWN_HALL)
                    break;
                if (pbs.npcTarget != null)
                    break;
                if (pbs.hudcontrol.getTotalLumber() == pbs.tutorialControl.getTotalLumberNeeded()) {
                    pbs.dialogSpeechControl.destroySpeechBubbles();
                    pbs.mrsMottershead.GetComponent<NPCControl>().initTalkToPlayer(1);
                    pbs.npcTarget = pbs.mrsMottershead.gameObject;
                    setTutorialPoint(i);
                    return;
                }
                break;
            // Same flow as the step above, triggered by holding a deed instead of the lumber.
            case FIRST_HOME_TUTORIAL3:
                if (!pbs.isInside)
                    break;
                if (pbs.insideRoomID != PlayerBehaviourScript.ROOMIDS.TOWN_HALL)
                    break;
                if (pbs.npcTarget != null)
                    break;
                if (pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.DEED, 0)) {
                    pbs.dialogSpeechControl.destroySpeechBubbles();
                    pbs.mrsMottershead.GetComponent<NPCControl>().initTalkToPlayer(1);
                    pbs.npcTarget = pbs.mrsMottershead.gameObject;
                    setTutorialPoint(i);
                    return;
                }
                break;
            // Counts unfound tools as unmarked indices 2 to 6. With none left, the reminder is
            // just disarmed; otherwise the first missing tool selects panel 21 plus its offset and
            // becomes the finder target. Example: the bug net is found and the shovel is missing,
            // so j stops at 3, panel 22 opens and toolToFind is 1, the shovel's drop slot. The
            // break keeps j within 2 to 6 here.
            case MORE_TOOLS_TUTORIAL:
                if (pbs.isInside)
                    break;
                if (tutorialPointsReminder[i] > 0 && tutorialPointsReminder[i] < pbs.systemTime && 
                    messageDelay < Time.time) {
                    int totToolsLeft = 0;
                    for (j=BUG_NET_TUTORIAL; j <= AXE_TUTORIAL; j++) {
                        if (tutorialPoints[j] == 0)
                            totToolsLeft ++;
                    }
                    if (totToolsLeft == 0) {
                        tutorialPointsReminder[i] = 0;
                    } else {
                        tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, BROKEN_AXE_TUTORIAL);
                        tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, BROKEN_MACHETE_TUTORIAL);
                        for (j=BUG_NET_TUTORIAL; j <= AXE_TUTORIAL; j++) {
                            if (tutorialPoints[j] == 0) {
                                pbs.hudcontrol.activateTutorialPanel (MORE_TOOLS_TUTORIAL+j-BUG_NET_TUTORIAL, null);
                                break;
                            }
                        }
                        pbs.toolFinderOn = true;
                        pbs.toolToFind = j-BUG_NET_TUTORIAL;
                        setReminderTutorial(MORE_TOOLS_TUTORIAL,moreToolsTimer1);
                        return;
                    }
                }
                break;
            // The lumber reminder is disarmed once the lumber handover is done, a deed is held or
            // a building plot exists. Otherwise it fires during store hours, or outside them if
            // the player holds tool 15, 16 or 17, and only while lumber is short. Example: 1 of 4
            // lumber gives panel 26 with text "3", then a new reminder 180 units later.
            case MORE_LUMBER_TUTORIAL:
                if (pbs.isInside)
                    break;
                if (tutorialPointsReminder[i] > 0 && tutorialPointsReminder[i] < pbs.systemTime && 
                    messageDelay < Time.time) {
                    if (getTutorialPointCompleted(FIRST_HOME_TUTORIAL2) || pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.DEED, 0) || (pbs.tfc.getPlayerBuildingPlot()!=null) ) {
                        tutorialPointsReminder[i] = 0;
                    } else {
                        if (pbs.hudcontrol.timeofdayhours >= pbs.storeOpenTime && pbs.hudcontrol.timeofdayhours < pbs.storeCloseTime) {
                            if (pbs.hudcontrol.getTotalLumber() < totalLumberNeeded) {
                                tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, BROKEN_AXE_TUTORIAL);
                                tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, BROKEN_MACHETE_TUTORIAL);
                                pbs.hudcontrol.activateTutorialPanel (CHRISTMAS_HOLIDAY, ""+(totalLumberNeeded-pbs.hudcontrol.getTotalLumber()));
                                tutorialPointsReminder[i] = 0;
                                setReminderTutorial(MORE_LUMBER_TUTORIAL,180);
                                return;
                            }
                        } else {
                            if (pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, 15) ||
                                pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, 16) ||
                                pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.TOOL, 17)) {
                                if (pbs.hudcontrol.getTotalLumber() < totalLumberNeeded) {
                                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(0, BROKEN_AXE_TUTORIAL);
                                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(0, BROKEN_MACHETE_TUTORIAL);
                                    pbs.hudcontrol.activateTutorialPanel (CHRISTMAS_HOLIDAY, ""+(totalLumberNeeded-pbs.hudcontrol.getTotalLumber()));
                                    tutorialPointsReminder[i] = 0;
                                    setReminderTutorial(MORE_LUMBER_TUTORIAL,180);
                                    return;
                                }
                            }
                        }
                    }
                }
                break;
            case DONT_FORGET_DEED_TUTORIAL:
                if (pbs.isInside)
                    break;
                // The deed reminder is disarmed once FIRST_HOME_TUTORIAL3 is marked; otherwise it
                // shows panel 27 once it is due and no delay is active.
                if (getTutorialPointCompleted(FIRST_HOME_TUTORIAL3)) {
                    tutorialPointsReminder[i] = 0;
                } else if (tutorialPointsReminder[i] > 0 && tutorialPointsReminder[i] < pbs.systemTime && 
                    messageDelay < Time.time) {
                    tutorialHelpIcon = pbs.hudcontrol.getToolTexture(FIRST_HOME_TUTORIAL, 0);
                    tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(FIRST_HOME_TUTORIAL, 0);
                    pbs.hudcontrol.activateTutorialPanel (THANKSGIVING_HOLIDAY, null);
                    tutorialPointsReminder[i] = 0;
                    return;
                }
                break;
            case DONT_FORGET_DAILY_TASK_TUTORIAL:
                if (pbs.isInside)
                    break;

                // Nothing happens unless a salary is due. Without a building plot, the reminder is
                // pushed 120 units ahead every frame, so it can only fire once a plot exists. When
                // due, the message text comes from dialog entry 31 on the first day of play and 32
                // afterwards, and dailyTaskAvailable is set.
                if (!pbs.dailySalaryDue) {
                    break;
                }
                if (pbs.tfc.getPlayerBuildingPlot() == null) {
                    setReminderTutorial(DONT_FORGET_DAILY_TASK_TUTORIAL,120);
                } else if (tutorialPointsReminder[i] > 0 && tutorialPointsReminder[i] < pbs.systemTime) {
                    if (pbs.isFirstDayOfPlay) {
                        pbs.hudcontrol.showMessage(pbs.dialogControl.dt.getNextTutorialDialog(REAL_TIME2), 8, false);
                    } else {
                        pbs.hudcontrol.showMessage(pbs.dialogControl.dt.getNextTutorialDialog(MUSEUM_DONATIONS2), 8, false);
                    }
                    pbs.dailyTaskAvailable = true;
                    tutorialPointsReminder[i] = 0;
                    return;
                }
                break;
            }
        }
    }

    public int getTotalLumberNeeded() {
        return totalLumberNeeded;
    }

    /// <summary>
    /// Accepts lumber while the first home point is 1, or while it is 2 with 1 to 3 lumber held.
    /// Each accepted call adds a quest object with id 5. It then shows either the quota-met panel
    /// 16, moving the point to 2 and saving, or panel 15 with the remaining count. Example: holding
    /// 2 after adding gives text "2".
    /// </summary>
    public void addLumberForFirstHome() {
            if (tutorialPoints [FIRST_HOME_TUTORIAL] == 1 || 
                 (tutorialPoints [FIRST_HOME_TUTORIAL] == 2 && pbs.hudcontrol.getTotalLumber()>0 && 
                    pbs.hudcontrol.getTotalLumber() < totalLumberNeeded)) {
                    pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.QUEST_OBJECTS, 5, false, 0);
                    if (pbs.hudcontrol.getTotalLumber() == totalLumberNeeded) {
                        tutorialHelpIcon = pbs.hudcontrol.getToolTexture(FIRST_HOME_TUTORIAL, 0);
                        tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(FIRST_HOME_TUTORIAL, 0);
                        pbs.hudcontrol.activateTutorialPanel (BROKEN_PICKAXE_TUTORIAL, null);
                        tutorialPoints[FIRST_HOME_TUTORIAL] = 2;
                        saveTutorial();
                    } else {
                        tutorialHelpIcon = pbs.hudcontrol.getToolTexture(2, HALLOWEEN_HOLIDAY);
                        tutorialHelpIcon2 = pbs.hudcontrol.getToolTexture(2, CHRISTMAS_HOLIDAY);
                        pbs.hudcontrol.activateTutorialPanel (BROKEN_MACHETE_TUTORIAL, ""+(totalLumberNeeded-pbs.hudcontrol.getTotalLumber()));
                    }
            }
    }

    /// <summary>
    /// Maps a broken tool id to its hint, shown 4 seconds later: 15 or 16 to the axe hint, 3 or 4
    /// to the shovel, 9 or 10 to the pickaxe, and 6 or 7 to the machete. Other ids do nothing.
    /// Breaking again before the hint shows just restarts the 4 second wait.
    /// </summary>
    public void brokenTool(int tool) {
        if (tool == BROKEN_MACHETE_TUTORIAL || tool == BROKEN_PICKAXE_TUTORIAL) {
            tutorialPointsDelayedStart[BROKEN_AXE_TUTORIAL] = Time.time+4;
        }
        if (tool == 3 || tool == 4) {
            tutorialPointsDelayedStart[BROKEN_SHOVEL_TUTORIAL] = Time.time+4;
        }
        if (tool == 9 || tool == BRIDGE_TUTORIAL) {
            tutorialPointsDelayedStart[BROKEN_PICKAXE_TUTORIAL] = Time.time+4;
        }
        if (tool == 6 || tool == 7) {
            tutorialPointsDelayedStart[BROKEN_MACHETE_TUTORIAL] = Time.time+4;
        }
    }

    /// <summary>
    /// Any positive value, whether 1 or the 2 used by the first home step, counts as completed.
    /// </summary>
    public bool getTutorialPointCompleted(int i) {
        if (tutorialPoints[i] > 0)
            return true;
        return false;
    }

    /// <summary>
    /// Besides delaying further tutorials by t seconds, this flashes the ring and zooms the camera
    /// on the subject of lastTutorial. The zoom matches a hint only when lastTutorial still holds
    /// the index that fired. Indices not listed only get the delay. Here getNearestDroppedTool
    /// receives 20 as its number.
    /// </summary>
    public void setDelayBeforeNextTutorial(int t) {
        delayBeforeNextTutorial = Time.time + t;
        Debug.Log("Last tutorial = "+lastTutorial);
        switch (lastTutorial) {
        case WEED_TUTORIAL:
            Vector3 weedPos = pbs.plantControl.getClosestWeedToPlayer();
            setHighlightFlash(weedPos);
            pbs.initZoomCameraOnPoint(weedPos, 4, 3,3);
            break;
        case NEAR_TOOL_TUTORIAL:
            int droppedObject = pbs.getNearestDroppedTool(FIX_BRIDGE_TUTORIAL);
            if (droppedObject >= 0) {
                pbs.setDroppedObjectFlash(droppedObject);
                setHighlightFlash(pbs.droppedObjects[droppedObject].transform.position);
                Vector3 toolPos = pbs.droppedObjects[droppedObject].transform.position;
                pbs.initZoomCameraOnPoint(toolPos, 4, 3,3);
            }
            break;
        case PICKAXE_TUTORIAL2:
            Vector3 mineralPos = pbs.mineralControl.getNearestMineral();
            setHighlightFlash(mineralPos);
            pbs.initZoomCameraOnPoint(mineralPos, 4, 3,3);
            break;
        case SHOVEL_TUTORIAL2:
            mineralPos = pbs.getNearestTellTale(FIX_BRIDGE_TUTORIAL);
            if (mineralPos != Vector3.zero) {
                setHighlightFlash(mineralPos);
                pbs.initZoomCameraOnPoint(mineralPos, 4, 3,3);
            }
            break;
        case BOTANICAL_GARDEN_TUTORIAL:
            // Garden and lake views aim 8 units lower on z than the stored position and use zoom
            // arguments 8, 6, 3 instead of the 4, 3, 3 used for single objects.
            Vector3 pos = pbs.generatedTown.botGardenPos;
            pos.z -= 8;
            pbs.initZoomCameraOnPoint(pos, 8, 6,3);
            break;
        case BRIDGE_TUTORIAL:
            pbs.initZoomCameraOnPoint(pbs.bridgeCenter, 8, 6,3);
            break;
        case LAKE_TUTORIAL:
            pos = pbs.generatedTown.lake1Pos;
            pos.z -= 8;
            pbs.initZoomCameraOnPoint(pos, 8, 6,3);
            break;
        }
    }

    /// <summary>
    /// Places the ring at y 0.35 over the target and blinks it for 3 seconds via updateHighlight.
    /// </summary>
    public void setHighlightFlash(Vector3 pos) {
        pos.y = 0.35f;
        highlightRing.transform.position = pos;
        highlightRing.SetActive(true);
        flashHighlight = Time.time + 3;
    }

    /// <summary>
    /// Toggles visibility every 0.25 seconds until flashHighlight passes, about 12 toggles over 3
    /// seconds, then forces the ring off. Because it calls SetActive every frame, the ring stays
    /// hidden outside a flash.
    /// </summary>
    void updateHighlight() {
        if (flashHighlight > Time.time) {
            if (flashHighlight2 < Time.time) {
                highlightRing.SetActive(!highlightRing.activeSelf);
                flashHighlight2 = Time.time + 0.25f;
            }
        } else {
            highlightRing.SetActive(false);
        }
    }

    public void setTutorialPointOverRide(int i) {
        tutorialPointsOverRide[i] = 1;
    }
    /// <summary>
    /// Marks the index as shown and persists all points immediately, so every call also writes
    /// PlayerPrefs.
    /// </summary>
    public void setTutorialPoint(int i) {
        tutorialPoints[i] = 1;
        saveTutorial();
        Debug.Log("Tutorial Point Set = "+i);
    }

    /// <summary>
    /// Encodes each of the 64 points as the character value point+1, so 0, 1 and 2 become
    /// characters 1, 2 and 3 and no entry is character zero. Two zero characters follow, and the
    /// remaining slots of the 128-character array are also zero; the result is stored under
    /// "TutorialControl".
    /// </summary>
    public void saveTutorial() {
        int i;

        int index = 0;
        char []data = new char[64 + 64];

        for (i=0; i < 64; i++) {
            data[index] = (char)(tutorialPoints[i]+1);
            index++;
        }
        data[index] = (char)'\0';
        data[index+1] = (char)'\0';

        string s = new string(data);
        PreviewLabs.PlayerPrefs.SetString("TutorialControl", s);
    }

    /// <summary>
    /// Reverses saveTutorial by subtracting 1 from each of the first 64 characters. It indexes up
    /// to 63, so the stored string needs at least 64 characters, which saveTutorial's 128
    /// satisfies. A null string leaves the points unchanged.
    /// </summary>
    public void loadTutorial() {
        int index = 0;
        char []data = new char[64 + 64];

        string gs = PreviewLabs.PlayerPrefs.GetString("TutorialControl");
        if (gs != null) {
            data = gs.ToCharArray (); 
            for (index=0; index < 64; index++) {
                tutorialPoints[index] = (int)data[index]-1;
            }
        }
    }

    /// <summary>
    /// Stores an absolute due time in pbs.systemTime units for index t; a second call replaces the
    /// earlier due time.
    /// </summary>
    public void setReminderTutorial(int t, long time) {
        tutorialPointsReminder[t] = pbs.systemTime + time;
    }

    /// <summary>
    /// Counts missing tools as unmarked indices 2 to 6 (bug net to axe), so the result ranges from
    /// 0 to 5.
    /// </summary>
    public int getToolsRemaining() {
        int totToolsLeft = 0;
        for (int j=BUG_NET_TUTORIAL; j <= AXE_TUTORIAL; j++) {
            if (tutorialPoints[j] == 0)
                totToolsLeft ++;
        }
        return totToolsLeft;
    }

    /// <summary>
    /// Does nothing during phase 0. Otherwise it arms each reminder only when its slot is 0, so
    /// this method never pushes back an armed reminder; the showing cases in updateTutorial disarm
    /// or re-arm them.
    /// </summary>
    void updateReminders() {

        if (tutorialPhase == WEED_TUTORIAL)
            return;

        int i;
        int totToolsLeft = getToolsRemaining();
        // The congratulation needs the count to drop from positive to zero while running. Example:
        // one tool was left last frame and none now, so the first pass sets the timer 10 seconds
        // out. Once that passes with no menu open, the message shows and ptotToolsRemaining
        // becomes 0, so this branch is not entered again.
        if (ptotToolsRemaining > 0 && totToolsLeft == 0) {
            if (allToolsFoundTimer == 0) {
                allToolsFoundTimer = Time.time + 10;
            } else if (allToolsFoundTimer < Time.time && !pbs.menuControl.isMenuOpen()) {
                pbs.hudcontrol.showMessage("Congratulations! You found all the old tools!", 4, false);
                ptotToolsRemaining = totToolsLeft;
            }
        } else {
            ptotToolsRemaining = totToolsLeft;
        }

        if (PreviewLabs.PlayerPrefs.GetInt("HPGift") == 1 && tutorialPointsReminder[HPGIFT_TUTORIAL] == 0) {
            setReminderTutorial(HPGIFT_TUTORIAL,30);
        }

        if (tutorialPointsReminder[FARMING_TUTORIAL] == 0 && tutorialPoints[FARMING_TUTORIAL] == 0) {
            setReminderTutorial(FARMING_TUTORIAL,300);
            Debug.Log("Set reminder tutorial for farming");
        }


        // Re-arms the more-tools reminder whenever it is disarmed, tools remain and the opening
        // phase is past.
        if (tutorialPointsReminder[MORE_TOOLS_TUTORIAL] == 0 && totToolsLeft > 0 && tutorialPhase>=NEAR_TOOL_TUTORIAL) {
            setReminderTutorial(MORE_TOOLS_TUTORIAL,moreToolsTimer1);
            Debug.Log("Set reminder tutorial MORE TOOLS "+ moreToolsTimer1);
        }
        // Lumber and deed reminders apply only while the first home point is exactly 1, so moving
        // it to 2 in addLumberForFirstHome stops both. Lumber below the quota arms the lumber
        // reminder; lumber at the quota arms the deed reminder.
        if (tutorialPoints[FIRST_HOME_TUTORIAL] == 1 && tutorialPoints[FIRST_HOME_TUTORIAL2] == 0 &&
             tutorialPointsReminder[MORE_LUMBER_TUTORIAL] == 0 &&
             pbs.hudcontrol.getTotalLumber() < totalLumberNeeded) {
            setReminderTutorial(MORE_LUMBER_TUTORIAL,240);
        }
        if (tutorialPoints[FIRST_HOME_TUTORIAL] == 1 && tutorialPoints[FIRST_HOME_TUTORIAL2] == 0 &&
             tutorialPointsReminder[DONT_FORGET_DEED_TUTORIAL] == 0 &&
             pbs.hudcontrol.getTotalLumber() == totalLumberNeeded) {
            setReminderTutorial(DONT_FORGET_DEED_TUTORIAL,240);
        }
        // On the first day of play, the daily task reminder waits 8*60 = 480 units; on later days
        // it waits 4*60 = 240.
        if (pbs.dailySalaryDue && tutorialPointsReminder[DONT_FORGET_DAILY_TASK_TUTORIAL] == 0) {
            Debug.Log("SALARY REMINDER SET UP."+pbs.dailySalaryDue);
            if (pbs.isFirstDayOfPlay)
                setReminderTutorial(DONT_FORGET_DAILY_TASK_TUTORIAL,8*60);
            else
                setReminderTutorial(DONT_FORGET_DAILY_TASK_TUTORIAL,4*60);
        }

        // Every 720 seconds, forces the lowest-indexed unseen informational hint by setting its
        // override. If that hint is HOUSE_UPGRADES2 and no building plot exists, the interval
        // passes without forcing anything. Later indices are not tried, so the hints after it wait
        // until a plot exists.
        for (i=FACEBOOK2; i <= FERTILIZE2; i++) {
            if (tutorialPoints[i] == 0 && Time.time > floatingMessageTimer) {
                floatingMessageTimer = Time.time + floatingMessageDelay;
                if (i == HOUSE_UPGRADES2 && pbs.tfc.getPlayerBuildingPlot() == null) {
                    //house upgrades have no meaning until
                    //the player has a plot.
                    break;
                } else {
                    setTutorialPointOverRide(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Postpones the hints that check messageDelay by 60 seconds; other hints are unaffected.
    /// </summary>
    public void setNonUrgentMessageDelay() {
        messageDelay = Time.time + 60;
    }

    /// <summary>
    /// Valid i is 0 to 4, the same slots used by the drop calls in Update.
    /// </summary>
    public Vector3 getInitialToolLocation(int i) {
        return initialToolLocations[i];
    }
}

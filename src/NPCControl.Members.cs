using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// The townsperson's state and types: what the other NPCControl pieces read and write, and the
/// few helpers they call.
/// </summary>
public partial class NPCControl : MonoBehaviour {

	/// <summary>
	/// IDLE stays 0: a chat or argument partner is one whose behaviour value is 0.
	/// </summary>
	public enum behaviours {IDLE, STANDANDWAIT, WALKTOPOINT, RUNTOPOINT, FINDSOMESPACE, TALKTOPLAYER, CHAT, ARGUMENT,
		ASKAFAVOUR, REQUESTFEATURE, TELLSTORY, FIND_PLAYER_GIVE_GIFT, FOLLOWPLAYER, FOLLOWPLAYERHOME, FOLLOWPLAYERINSIDE, FOLLOWNPC,
		EXITHOUSE, GOOUTSIDE, GOHOME, ATHOME, CHILDATHOME, GOTOBANK, GOTOSTORE, GOTOSITDOWN, GOTOSITDOWNBYLAKE, WALKTOPLAZA,
		TOWN_SQUARE_EVENT, RUNTOSHELTER, DEPRESSED, MOURNING, HAPPY, FEELINGLONELY, CHILDFEELINGLONELY, FEELINGHUNGRY, FEELINGHUNGRY2,
		LOOKINGFORFOOD, LOOKINGFORSOMETHING, GATHERFOOD, EATING, ALLERGIES, STARINGATTHECLOUDS, LOOKINGATTHEMOONORSUNSET,
		ADMIRINGTREES, ADMIRINGGRASS, EXPLORING, JOG, ENJOYINGTHEBEECH, EXAMINEFLOWER, EXAMINEWEED, EXAMINEHOLE, EXAMINEOBJECT,
		EXAMINEBUG, TOUCHBUGTHENRUN, CHASINGBUG, RUNAWAYFROMBUG, BUGCATCHING, PICKWEEDS, COLLECTGARBAGE, HARVESTING,
		DIGGINGANDPLANTING, FILLINGHOLES, WORKONCAPITALPROJECT, TAICHI, WHISTLING, HIPS, KICK, RUNONSPOT, WAVE, INTRO,
		SPINAROUND, RUNINCIRCLE, RUNANDFALL, RUNANDJUMP, CELEBRATE1, CELEBRATE2, CELEBRATE3, CELEBRATE4, CELEBRATE5,
		BIG_CELEBRATION, WAITAFTERINITIALCELEBRATION, CHILDNEEDSTOLEARN, LEARNEDSOMETHING, CHILDHASLEARNT};

	public enum npcAnimations {IDLE, IDLE2, IDLE3, IDLEWITHNET, WALK, RUN, RUNONSPOT, SNEAKUPWITHNET, SWINGNET, TALK, ARGUMENT,
		WAVE, HIPS, KICK, JUMP, TAICHI, WHISTLE, DIG, FILL, PULLWEED, USEPICKAXE, WORKONBEACH, WORKONBRIDGE,
		CELEBRATE1, CELEBRATE2, CELEBRATE3, CELEBRATE4};

	/// <summary>
	/// The player's commands to the adopted child. PlayerBehaviourScript casts the chosen command
	/// index straight to this type and shows getAdoptedChildCommands of the same index, so the
	/// three menu commands are 0 to 2. NONE and MEET sit below every command, as the
	/// "currentChildCommand >= MEET" test needs. The HELP and LEARN entries go farming, bugs, town
	/// maintenance, the order of childHasLearned and advanceChildLearning.
	/// </summary>
	public enum childCommands {NONE = -2, MEET = -1, STAY_CLOSE = 0, GO_PLAY, GO_INSIDE,
		HELP_GROW_FOOD, HELP_FIND_BUGS, HELP_MAINTAIN_TOWN,
		LEARN_FARMING, LEARN_BUG_CATCHING, LEARN_TOWN_MAINTENANCE};

	/// <summary>
	/// 0 is the ordinary townsperson: only 0 is capped at 100 hearts and can become a bestie, only
	/// 0 shows its name label, and 0 gets no character dialog.
	/// </summary>
	public enum characterType {TOWNPERSON_M_DAVE, MRSMOTTERSHEAD, ADOPTION_WOMAN, MUSEUM_CURATOR, REAL_ESTATE_AGENT,
		BANK_TELLER, SHOPKEEPER, SELLKEEPER, CLOTHESSTOREKEEPER, FORTUNE_TELLER, ARTIST_TRAVELLER, BOTANIST_TRAVELLER,
		FLEA_MARKET_TRAVELLER};

	/// <summary>
	/// Favour and task object types: the HUD's object types, as PlayerBehaviourScript casts them
	/// to int and to HUDControl.UIObjectID.
	/// </summary>
	public enum favourTypes {TOOL = (int)HUDControl.UIObjectID.TOOL, SEED = (int)HUDControl.UIObjectID.SEED,
		PLANT = (int)HUDControl.UIObjectID.PLANT, FURNITURE = (int)HUDControl.UIObjectID.FURNITURE,
		BUG = (int)HUDControl.UIObjectID.BUG, MINERAL = (int)HUDControl.UIObjectID.MINERAL};

	public enum personalityType {SILLY, CRANKY, BRAGGY, HYPER};

	/// <summary>
	/// The gender SoundFXController compares npcGender and the player's cg.npcGender with.
	/// </summary>
	public static class npcGenderDef {
		public const CharacterGeneration.gender Male = CharacterGeneration.gender.MALE;
	}

	public PlayerBehaviourScript pbs;
	public CharacterGeneration cg;
	public CharacterController cc;
	public Texture thoughtBubble;
	public Texture[] chatIcons;

	// Who this is
	public characterType characterID;
	public string characterName = "";
	public CharacterGeneration.gender npcGender;
	public personalityType personality;
	public BuildingPlotControl bp;
	public bool isInternal;
	public bool isAdopted;
	public bool isAdoptionWomanChild;
	public bool ready;
	public bool resetAnimations;
	public bool justInitialised;

	// Behaviour and animation
	public behaviours currentBehaviour = behaviours.IDLE;
	private npcAnimations currentAnimation = npcAnimations.IDLE;
	private string activityText2 = "";
	private float behaviourTime;
	private bool startBehaviourTime;
	private float timeToNextBehaviour;
	private float timeToNextAnimationChange;
	private float timeToNextIdleAnim;
	private float timeToNextMove;
	private float standAndWaitTime;
	private float followSAWT = 5.0f;
	private float followClosestDistance = 5.0f;
	private int nextAction;
	private bool actionComplete;
	private int objectToInteractWith = -1;
	private bool initCelebrate;
	private Vector3 idleDirection;

	// Movement
	public Vector3 pathTarget;
	private Vector3 positionToFollow;
	private Vector3 targetDirection;
	private Vector3 currentDir;
	private float currentSpeed = 1.5f;
	private float footSpeed;
	private float npcHeight = 1.0f;
	private float heightSpeedAdjust = 1.0f;
	private float personalitySpeedAdjust = 1.0f;
	private float normalWalkAnimAdjust = 0.335f;
	private float normalRunAnimAdjust = 0.15f;
	public int[] pathBank = new int[4000];
	public int[] pathLocation = new int[1];
	public int[] pathLength = new int[1];
	public bool noPathFound;
	private Vector3 previousPos;
	private Vector3 trappedPos;
	private float trappedTime;
	private bool npcHasCollided;
	private float waitForUncollide;
	private Vector3 exitTarget;
	private Vector3 wanderCenterPoint;
	private int jogPoint;
	private float runCircleAngle;
	private float runCircleDir = 1.0f;
	public int NPCToFollow = -1;

	// Hidden NPCs (at home, in the bank or store) are parked here, off the path grid.
	private Vector3 offScreen = new Vector3(10000f, 0f, 10000f);
	private Vector3 bankEntryPoint;

	// The bridge at x -142: walkway x -146 to -138, hump from z 15 to 41. Southbound routes walk
	// the lane at x -140 (bridgeStart south end to bridgeEnd north end), northbound routes the
	// lane at x -144 (bridgeEnd2 to bridgeStart2).
	private Vector3 bridgePos = new Vector3(-142f, 0f, 27.7f);
	private Vector3 bridgeStart = new Vector3(-140f, 0f, 10f);
	private Vector3 bridgeEnd = new Vector3(-140f, 0f, 46f);
	private Vector3 bridgeStart2 = new Vector3(-144f, 0f, 10f);
	private Vector3 bridgeEnd2 = new Vector3(-144f, 0f, 46f);

	// Way points. The southern town spans x -220 to 235 and z -190 to -31; the northern lands,
	// over the bridge, reach z 189 (beach at x -250 to -208, stone circle at 36,184, cave at
	// -100,210). The sets ending in 1 stay south for while the bridge is broken.
	private Vector3[] outerTownWayPoints1 = new Vector3[] {new Vector3(-200f, 0f, -170f), new Vector3(214f, 0f, -170f),
		new Vector3(214f, 0f, -50f), new Vector3(-200f, 0f, -50f)};
	private Vector3[] outerTownWayPoints2 = new Vector3[] {new Vector3(-200f, 0f, -170f), new Vector3(214f, 0f, -170f),
		new Vector3(30f, 0f, 160f), new Vector3(-190f, 0f, 120f)};
	private Vector3[] outerTownExplorePoints1 = new Vector3[] {new Vector3(-210f, 0f, -184f), new Vector3(-100f, 0f, -186f),
		new Vector3(0f, 0f, -186f), new Vector3(100f, 0f, -186f), new Vector3(224f, 0f, -180f)};
	private Vector3[] outerTownExplorePoints2 = new Vector3[] {new Vector3(-142f, 0f, 60f), new Vector3(-60f, 0f, 120f),
		new Vector3(30f, 0f, 160f), new Vector3(-90f, 0f, 180f), new Vector3(-200f, 0f, 120f)};
	private Vector3[] beechWayPoints = new Vector3[] {new Vector3(-226f, 0f, 40f), new Vector3(-222f, 0f, 56f),
		new Vector3(-216f, 0f, 72f), new Vector3(-212f, 0f, 88f)};
	private Vector3[] lonelyWayPoints1 = new Vector3[] {new Vector3(-210f, 0f, -184f), new Vector3(224f, 0f, -184f),
		new Vector3(224f, 0f, -40f), new Vector3(-210f, 0f, -40f)};
	private Vector3[] lonelyWayPoints2 = new Vector3[] {new Vector3(-226f, 0f, 40f), new Vector3(40f, 0f, 170f),
		new Vector3(-90f, 0f, 190f), new Vector3(224f, 0f, -184f)};
	private Vector3[] plazaWayPoints = new Vector3[] {new Vector3(0f, 0f, -100f), new Vector3(8f, 0f, -100f),
		new Vector3(0f, 0f, -108f), new Vector3(8f, 0f, -108f)};
	private Vector3 townSquareGatheringPos = new Vector3(4f, 0f, -104f);
	public Vector3 capitalProjectLocation;
	private float projectSpeed = 1.0f;
	private bool oneSound;

	// Sitting
	private Vector3 sitDownPos;
	private Vector3 sitDownDirection;
	private Vector3 standUpPos;
	private float sitDownDelayTime;

	// Chats and arguments
	public NPCControl chatNPC;
	private int chatAbout;
	private int chatAboutSubject;
	private bool targetOfAnger;
	private bool startConversation;

	// Working with the mayor: a point is set when the mayor does the job, Vector3.zero when none.
	public Vector3 mayorDigPoint;
	public Vector3 mayorPlantPoint;
	public Vector3 mayorHarvestPoint;
	public Vector3 mayorWeedingPoint;
	public Vector3 mayorFillPoint;
	public Vector3 mayorGarbagePoint;
	private int diggingPhase;
	private Vector3 digPos;
	private int holePos = -1;
	private bool onlyPlant;
	private int bugToExamine = -1;
	private float holdBug;
	private bool caughtBug;
	private float delayBeforeNextBugHunt;

	// Home
	public bool atHome;
	public bool playerIsInThisHome;

	// Daily state, saved by saveNPC
	public bool urgentStateFeedbackPending;
	public bool globalUrgentStateFeedbackPending;
	private float urgentFeedbackTimeout;
	public int spokenToTodayTimes;
	public bool favourAskedToday;
	public bool favourAskedTodayComplete;
	public bool favourPending;
	public bool dailyGiftPending;
	private bool specialAskedToday;
	private bool storyArcAskedToday;
	public bool dialogPending;
	public int heartScale;
	public bool isBestie;
	public bool bestieQuestionPending;
	public int favourObject;
	public favourTypes favourType;
	public bool favourIsFedEx;
	private int favourLocation;
	private int favourQuantity;
	private int favourLocationRange;
	private int favourFollowupCount;
	private int favourPref;
	private int payoutPref;
	public int taskObject = -1;
	public favourTypes taskType;
	private int taskCol;
	public int taskNPCNo = -1;
	public NPCControl taskNPC;
	public int featureRequest = -1;
	public int featureRequestMade;
	public int hitPoints = 10;
	public int eatenToday;
	public int forceFedToday;
	public long lastInteractionTime;
	public bool handOverObject;
	public bool handOverObject2;
	public string[] otherDialog = new string[16];

	// The adopted child
	public childCommands currentChildCommand = childCommands.NONE;
	private float currentChildCommandTimer;
	public int[] childHasLearned = new int[3];
	public int childIsLearning = -1;
	private int childLearningTimes;
	public int childNeedsToLearn;
	// Offsets from the player tried, in order, for a free spot to place the child.
	private Vector3[] childInitPos = new Vector3[] {new Vector3(2f, 0f, 0f), new Vector3(-2f, 0f, 0f),
		new Vector3(0f, 0f, -2f), new Vector3(0f, 0f, 2f)};

	// Behaviour lists picked from at random by getNextBehaviour
	private behaviours[] sharedBehaviours = new behaviours[] {behaviours.WALKTOPOINT, behaviours.CHAT,
		behaviours.STARINGATTHECLOUDS, behaviours.LOOKINGATTHEMOONORSUNSET, behaviours.FOLLOWNPC, behaviours.REQUESTFEATURE,
		behaviours.GOTOSITDOWN, behaviours.GOTOSITDOWNBYLAKE, behaviours.GOTOBANK, behaviours.GOTOSTORE,
		behaviours.EXAMINEFLOWER, behaviours.EXAMINEWEED, behaviours.EXAMINEHOLE, behaviours.EXAMINEOBJECT, behaviours.EXAMINEBUG,
		behaviours.ADMIRINGTREES, behaviours.ADMIRINGGRASS, behaviours.WALKTOPLAZA, behaviours.EXPLORING,
		behaviours.ENJOYINGTHEBEECH, behaviours.JOG, behaviours.TAICHI, behaviours.WHISTLING, behaviours.PICKWEEDS,
		behaviours.FINDSOMESPACE, behaviours.FEELINGLONELY, behaviours.HAPPY, behaviours.WAVE};
	private behaviours[] sillyBehaviours = new behaviours[] {behaviours.SPINAROUND, behaviours.RUNINCIRCLE, behaviours.RUNANDFALL,
		behaviours.RUNANDJUMP, behaviours.ALLERGIES, behaviours.TOUCHBUGTHENRUN, behaviours.HIPS, behaviours.KICK};
	private behaviours[] crankyBehaviours = new behaviours[] {behaviours.ARGUMENT, behaviours.DEPRESSED, behaviours.KICK,
		behaviours.HIPS, behaviours.STARINGATTHECLOUDS, behaviours.LOOKINGFORSOMETHING};
	private behaviours[] braggyBehaviours = new behaviours[] {behaviours.TELLSTORY, behaviours.WAVE, behaviours.HIPS,
		behaviours.WHISTLING, behaviours.WALKTOPLAZA, behaviours.CHAT};
	private behaviours[] hyperBehaviours = new behaviours[] {behaviours.JOG, behaviours.RUNONSPOT, behaviours.RUNTOPOINT,
		behaviours.RUNANDJUMP, behaviours.RUNINCIRCLE, behaviours.CHASINGBUG, behaviours.EXPLORING};
	private behaviours[] adultBehavioursStayClose = new behaviours[] {behaviours.TAICHI, behaviours.WHISTLING, behaviours.WAVE,
		behaviours.STARINGATTHECLOUDS, behaviours.LOOKINGFORSOMETHING, behaviours.TELLSTORY};
	private behaviours[] adolescentBehavioursStayClose = new behaviours[] {behaviours.HIPS, behaviours.KICK, behaviours.WAVE,
		behaviours.RUNONSPOT, behaviours.LOOKINGFORSOMETHING, behaviours.TELLSTORY};
	private behaviours[] childBehavioursStayClose = new behaviours[] {behaviours.SPINAROUND, behaviours.RUNINCIRCLE,
		behaviours.RUNONSPOT, behaviours.WAVE, behaviours.LOOKINGFORSOMETHING, behaviours.TELLSTORY};
	private behaviours[] adultBehavioursGoAndPlay = new behaviours[] {behaviours.WALKTOPOINT, behaviours.JOG, behaviours.EXPLORING,
		behaviours.ADMIRINGTREES, behaviours.ADMIRINGGRASS, behaviours.WALKTOPLAZA, behaviours.GOTOSITDOWN};
	private behaviours[] adolescentBehavioursGoAndPlay = new behaviours[] {behaviours.RUNTOPOINT, behaviours.RUNANDJUMP,
		behaviours.EXAMINEBUG, behaviours.CHASINGBUG, behaviours.EXPLORING, behaviours.WALKTOPLAZA};
	private behaviours[] childBehavioursGoAndPlay = new behaviours[] {behaviours.RUNANDJUMP, behaviours.RUNANDFALL,
		behaviours.RUNINCIRCLE, behaviours.TOUCHBUGTHENRUN, behaviours.CHASINGBUG, behaviours.CHILDFEELINGLONELY};
	private behaviours[] childBehavioursGoInside = new behaviours[] {behaviours.GOHOME};
	private behaviours[] childBehavioursHungry = new behaviours[] {behaviours.LOOKINGFORFOOD, behaviours.FEELINGHUNGRY,
		behaviours.FEELINGHUNGRY2};
	private behaviours[] adoptionWomanChildBehaviours = new behaviours[] {behaviours.WAVE, behaviours.SPINAROUND,
		behaviours.RUNONSPOT, behaviours.HIPS, behaviours.KICK};

	// Labels and icons
	private GUIStyle myStyle = new GUIStyle();
	private float npcLabelXAdj;
	private float npcLabelYAdj;
	// Exclamation pulse, read at 30 entries a second and scaled three times.
	private float[] urgentScale = new float[] {0.30f, 0.31f, 0.32f, 0.33f, 0.34f, 0.35f, 0.36f, 0.37f, 0.38f, 0.39f,
		0.40f, 0.39f, 0.38f, 0.37f, 0.36f, 0.35f, 0.34f, 0.33f, 0.32f, 0.31f};
	private float urgentScalePnt;

	// Screen scale against the 1024-wide reference layout, as the menus use.
	private float xoff { get { return Screen.width / 1024f; } }
	private float yoff { get { return pbs.getIsIpad() ? Screen.height / 700f : Screen.height / 600f; } }

	/// <summary>
	/// The name of the object asked for as today's favour.
	/// </summary>
	public string favourObjectName {
		get { return pbs.hudcontrol.getObjectStringID((int)favourType, favourObject); }
	}

	/// <summary>
	/// Sets up the NPC as male or female, adopted or not. A name, when given, becomes its name.
	/// When restoring, the loaded state is kept; otherwise a new townsperson gets a personality
	/// and, while a building plot is free, a house of its own (saved with the town's houses, so
	/// restoreHouses builds it).
	/// </summary>
	public void initNPC(bool male, bool adopted, string name, bool restoring) {
		npcGender = male ? CharacterGeneration.gender.MALE : CharacterGeneration.gender.FEMALE;
		cg.npcGender = npcGender;
		isAdopted = adopted;
		cg.isAdopted = adopted;
		if (name != null) {
			characterName = name;
		}
		if (restoring) {
			return;
		}
		personality = (personalityType)Mathf.Min((int)(Random.value * 4), 3);
		if (adopted) {
			return;
		}
		for (int i = 0; i < pbs.generatedTown.totalBuildingPlots && i < pbs.generatedTown.buildingPlots.Length; i++) {
			BuildingPlotControl plot = pbs.generatedTown.buildingPlots[i].GetComponent<BuildingPlotControl>();
			if (plot.houseRef == -1 && !plot.isPlayerPlot) {
				bp = pbs.tfc.addNewHouse(-1, 0, houseStyle(), houseStyle(), houseStyle(), -1, pbs.totalNPCs);
				pbs.tfc.saveHouses();
				break;
			}
		}
	}

	// One of the five house styles.
	private int houseStyle() {
		return Mathf.Min((int)(Random.value * 5), 4);
	}

	/// <summary>
	/// Eating raises hit points (up to 10) and counts as a meal today; a negative amount is a loss.
	/// </summary>
	public void changeHitPoints(int amount) {
		hitPoints += amount;
		if (hitPoints > 10) {
			hitPoints = 10;
		}
		if (hitPoints < 0) {
			hitPoints = 0;
		}
		if (amount > 0) {
			eatenToday++;
		}
	}

	/// <summary>
	/// The five o'clock reset: a day without a meal costs a hit point, the day's counts and favour
	/// flags start over, and a bestie has a gift ready.
	/// </summary>
	public void fiveOClockReset() {
		if (eatenToday == 0 && forceFedToday == 0) {
			changeHitPoints(-1);
		}
		eatenToday = 0;
		forceFedToday = 0;
		spokenToTodayTimes = 0;
		favourAskedToday = false;
		favourAskedTodayComplete = false;
		specialAskedToday = false;
		storyArcAskedToday = false;
		if (isBestie) {
			dailyGiftPending = true;
		}
	}

	/// <summary>
	/// The adopted child is outside the town's five o'clock reset, so its day turns over here once
	/// the town's reset day (ServerDayReset) has moved on since the child's last one.
	/// </summary>
	void getChildHunger() {
		long day = PlayerPrefs.GetLong("ServerDayReset");
		long childDay = PlayerPrefs.GetLong("ChildHungerDay");
		if (day == childDay) {
			return;
		}
		PlayerPrefs.SetLong("ChildHungerDay", day);
		if (childDay == 0) {
			return;
		}
		if (eatenToday == 0 && forceFedToday == 0) {
			changeHitPoints(-1);
		}
		eatenToday = 0;
		forceFedToday = 0;
	}

	/// <summary>
	/// While a bestie question waits to be asked, the exclamation stays up; it is renewed every
	/// frame, so it drops a second after the question has been answered.
	/// </summary>
	void testBestie() {
		if (bestieQuestionPending) {
			urgentStateFeedbackPending = true;
			urgentFeedbackTimeout = Time.time + 1.0f;
		}
	}

	void facePlayer() {
		Vector3 dir = pbs.player.transform.position - transform.position;
		dir.y = 0;
		RotateTowards(dir, 5.0f);
	}

	/// <summary>
	/// Counts one lesson (0 farming, 1 bug catching, 2 town maintenance) when the child was told
	/// to learn that skill and has not learned it yet. LEARNEDSOMETHING completes the skill after
	/// nine lessons.
	/// </summary>
	public void advanceChildLearning(int skill) {
		if (currentChildCommand != childCommands.LEARN_FARMING + skill || childHasLearned[skill] > 0) {
			return;
		}
		childIsLearning = skill;
		childLearningTimes++;
		getNextBehaviour(true, behaviours.LEARNEDSOMETHING);
	}

	public void saveChildLearning() {
		for (int i = 0; i < 3; i++) {
			PlayerPrefs.SetInt("ChildHasLearned" + i, childHasLearned[i]);
		}
		// Stored one up, so the -1 of "learning nothing" reads back from an unset key.
		PlayerPrefs.SetInt("ChildIsLearning", childIsLearning + 1);
		PlayerPrefs.SetInt("ChildLearningTimes", childLearningTimes);
	}

	public void loadChildLearning() {
		for (int i = 0; i < 3; i++) {
			childHasLearned[i] = PlayerPrefs.GetInt("ChildHasLearned" + i);
		}
		childIsLearning = PlayerPrefs.GetInt("ChildIsLearning") - 1;
		childLearningTimes = PlayerPrefs.GetInt("ChildLearningTimes");
	}

	/// <summary>
	/// Stores the adopted child's record (the saveNPC layout) under "AdoptedChild" and its current
	/// command under "AdoptedChildCommand".
	/// </summary>
	public void saveAdoptedChild() {
		char[] data = new char[4096];
		int pos = saveNPC(data, 0);
		PlayerPrefs.SetString("AdoptedChild", new string(data, 0, pos));
		PlayerPrefs.SetInt("AdoptedChildCommand", (int)currentChildCommand);
	}
}

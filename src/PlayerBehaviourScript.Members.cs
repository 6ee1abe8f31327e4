using System;
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// The fields, constants and small helpers that the other pieces of PlayerBehaviourScript use
/// without declaring them. Scene objects and art are set on the component in the scene; game
/// state starts at the values the code expects on a fresh start.
/// </summary>
public partial class PlayerBehaviourScript : MonoBehaviour
{
	// ---- Switches (as in a build for players) ----

	private const bool DEBUGENABLED = false;
	private const bool TESTVERSION = false;
	private const bool FORCELOADFROMSERVER = false;
	private const bool FORCELOADFROMDEVICE = false;
	private const bool FORCETIMECHEAT = false;
	private const bool TAPTODEBUG = false;
	private const bool TESTIRRIGATIONIAP = false;
	// Set when the device has a stored time cheat; then the online time check is skipped.
	private bool IGNORETIMECHEAT = false;
	private bool TAPTODEBUGENABLED = false;
	public bool debugUUID = false;
	public bool allowDebugUUIDSave = false;
	public bool isAmazon = false;

	// The time limit: the game stops fourteen days after first play.
	private const bool SELFDESTRUCT = true;

	/// <summary>
	/// The server's day count (seconds since 0001 / 86400, as serverDayOfYear) on which the
	/// fourteen days from first play end. DestructTime is stored once, at first play, as the
	/// first-play time plus fourteen days; without it the first-play time stamp gives the same day.
	/// </summary>
	private long selfDestructDayOfYear
	{
		get
		{
			long destructTime = PlayerPrefs.GetLong("DestructTime");
			if (destructTime > 0)
				return destructTime / 86400L;
			return firstPlayedTimeStamp / 86400L + 14;
		}
	}

	// ---- Constants ----

	public static int SPRING = 0;

	public const int CUTSCENE_NEW_NPC = 0;
	public const int CUTSCENE_OLD_NPC = 1;
	public const int CUTSCENE_CAPITAL_PROJECT = 2;
	public const int CUTSCENE_TRAVELLER = 3;
	public const int CUTSCENE_ANY_OBJECT = 4;
	public const int CUTSCENE_ADOPTION = 5;
	public const int CUTSCENE_BOT_GARDEN = 7;
	private const int MAXSTACKEDCUTSCENES = 16;

	// initHole adds no more once 256 exist.
	private const int MAXHOLES = 256;
	// houses is indexed up to 64 (housesObscure); shader slots per house.
	private const int MAXHOUSES = 64;
	private const int MAXHOUSESHADERS = 64;
	// Rooms 0-4 of a home (wallpaper and flooring are kept for five).
	private const int MAXROOMS = 5;
	// At least as many as the scene's path markers.
	private const int MAXPATHMARKERS = 256;
	// 256 random walk-to slots, then the town feature positions.
	private const int MAXWALKTOPOSITIONS = 512;

	private const int catchupDaysMax = 7;
	private const int maxAdopteeAge = 18;
	private const int playerStartAge = 20;
	private const float maxAltitude = 200f;
	private const float characterSpeed = 1f;
	private const float windspeed = 1f;
	private const float saveInterval = 60f;

	// (dx, dz) cell offsets in pairs, nearest first, spiralling out to three cells.
	private static readonly int[] gridFind = {
		0,0, 1,0, 0,1, -1,0, 0,-1, 1,1, -1,1, -1,-1, 1,-1,
		2,0, 0,2, -2,0, 0,-2, 2,1, 1,2, -1,2, -2,1, -2,-1, -1,-2, 1,-2, 2,-1,
		2,2, -2,2, -2,-2, 2,-2,
		3,0, 0,3, -3,0, 0,-3, 3,1, 1,3, -1,3, -3,1, -3,-1, -1,-3, 1,-3, 3,-1,
		3,2, 2,3, -2,3, -3,2, -3,-2, -2,-3, 2,-3, 3,-2,
		3,3, -3,3, -3,-3, 3,-3
	};
	private static readonly int[] gridFind2 = gridFind;
	private static readonly int[] gridFindArea = gridFind;

	// Where the player stands around a dig, pickaxe, axe or net target.
	private static readonly Vector3[] digGrid = { new Vector3(0f, 0f, -1.5f), new Vector3(-1.5f, 0f, 0f), new Vector3(1.5f, 0f, 0f), new Vector3(0f, 0f, 1.5f) };
	private static readonly Vector3[] axeGrid = { new Vector3(0f, 0f, -3f), new Vector3(-3f, 0f, 0f), new Vector3(3f, 0f, 0f), new Vector3(0f, 0f, 3f) };
	private static readonly Vector3[] netGrid = { new Vector3(0f, 0f, -2.5f), new Vector3(-2.5f, 0f, 0f), new Vector3(2.5f, 0f, 0f), new Vector3(0f, 0f, 2.5f) };

	// Starter furniture for a townsperson's room, one set per style (Gothic, Modern, Country,
	// Chic), as furniture type ids of TownFeatureUI.
	private static readonly int[] randomBeds = { 6, 18, 30, 41 };
	private static readonly int[] randomTable = { 5, 17, 29, 40 };
	private static readonly int[] randomCouch = { 3, 15, 26, 38 };
	private static readonly int[] randomCredenza = { 4, 16, 28, 39 };
	private static readonly float[] randomBedRot = { 180f, 180f, 180f, 180f };
	private static readonly float[] randomTableRot = { 0f, 0f, 0f, 0f };
	private static readonly float[] randomCouchRot = { 270f, 270f, 270f, 270f };
	private static readonly float[] randomCredenzaRot = { 0f, 0f, 0f, 0f };

	// Tool ids of the five starter tools, in the order TutorialControl finds them.
	private static readonly int[] ftools = {
		(int)HUDControl.ToolID.NET, (int)HUDControl.ToolID.SHOVEL, (int)HUDControl.ToolID.MACHETE,
		(int)HUDControl.ToolID.PICKAXE, (int)HUDControl.ToolID.AXE
	};

	private static readonly string[] rarityStrings = { "Common", "Uncommon", "Rare", "Very Rare" };
	private static readonly string[] weatherTexts = {
		"Sunny", "Raining", "Snowing", "Cloudy", "Foggy", "Start Raining", "Stop Raining", "Start Snowing", "Stop Snowing"
	};

	// First names for new townspeople.
	private static readonly string[] maleNames = { "Arthur", "Bernard", "Cyril", "Douglas", "Edgar", "Frank", "Gordon", "Harold", "Ivan", "Jack" };
	private static readonly string[] femaleNames = { "Alice", "Beatrice", "Clara", "Doris", "Edith", "Flora", "Grace", "Hilda", "Irene", "Joan" };

	// Star offsets from the camera's x, and heights, for the six night stars.
	private static readonly float[] starsx = { -60f, -35f, -12f, 8f, 30f, 55f };
	private static readonly float[] starsy = { 34f, 42f, 30f, 45f, 36f, 40f };

	// Daily event (swarm) spots, in the order of DialogText's location names: the first five on
	// open ground south of the river (createDailyEvent picks from these while the bridge is
	// broken), then the northern beach, the stone circle and the cave hills.
	public Vector3[] dailyEventLocations = {
		new Vector3(-10f, 0f, -114f), new Vector3(60f, 0f, -90f), new Vector3(-90f, 0f, -70f), new Vector3(120f, 0f, -120f),
		new Vector3(-136f, 0f, -116f), new Vector3(-200f, 0f, 60f), new Vector3(36f, 0f, 160f), new Vector3(-96f, 0f, 170f)
	};

	// Limits as {left, right, forward, back}: the town's in world units, a room's relative to its
	// start position (roomStartPosX, roomStartPosZ).
	public float[] townPlayerLimits = { -250f, 250f, 250f, -250f };
	public float[] townCameraLimits = { -250f, 250f, 230f, -280f };
	public float[] room1PlayerLimits = { -13f, 9f, 13f, 1f };
	public float[] room1CameraLimits = { -10f, 6f, 0f, -20f };
	public float[] room2PlayerLimits = { -13f, 9f, 13f, 1f };
	public float[] room2CameraLimits = { -10f, 6f, 0f, -20f };
	public float[] room3PlayerLimits = { -13f, 9f, 13f, 1f };
	public float[] room3CameraLimits = { -10f, 6f, 0f, -20f };
	public float[] room4PlayerLimits = { -13f, 9f, 13f, 1f };
	public float[] room4CameraLimits = { -10f, 6f, 0f, -20f };
	public float[] room5PlayerLimits = { -13f, 9f, 13f, 1f };
	public float[] room5CameraLimits = { -10f, 6f, 0f, -20f };
	public float[] museumLobbyPlayerLimits = { -13f, 9f, 13f, 1f };
	public float[] museumLobbyCameraLimits = { -10f, 6f, 0f, -20f };
	public float[] museumBugsPlayerLimits = { -13f, 9f, 13f, 1f };
	public float[] museumBugsCameraLimits = { -10f, 6f, 0f, -20f };
	public float[] museumPlantsPlayerLimits = { -13f, 9f, 13f, 1f };
	public float[] museumPlantsCameraLimits = { -10f, 6f, 0f, -20f };
	public float[] museumMineralsPlayerLimits = { -13f, 9f, 13f, 1f };
	public float[] museumMineralsCameraLimits = { -10f, 6f, 0f, -20f };
	public float[] cinemaLobbyPlayerLimits = { -13f, 9f, 13f, 1f };
	public float[] cinemaLobbyCameraLimits = { -10f, 6f, 0f, -20f };

	// The bridge over the river to the northern lands: its south and north ends and its middle,
	// where CapitalProjectsControl.openBridge opens the path grid (x -142, z 8 to 48). The river
	// crosses the map at z 14 to 42 there.
	public Vector3 bridgeStart = new Vector3(-142f, 0f, 10f);
	public Vector3 bridgeEnd = new Vector3(-142f, 0f, 46f);
	public Vector3 bridgeCenter = new Vector3(-142f, 0f, 27.7f);

	public Vector3 offscreen = new Vector3(0f, -1000f, 0f);
	public Vector3 planeorient = Vector3.up;
	public Vector3 planePoint = Vector3.zero;
	public Vector3 planeorient2 = Vector3.up;
	public Vector3 planePoint2 = Vector3.zero;
	public Vector3 largePathMarker = new Vector3(1f, 1f, 1f);
	public Vector3 smallPathMarker = new Vector3(0.5f, 0.5f, 0.5f);
	public Vector3 holdShovelNormal = Vector3.zero;
	public Vector3 holdShovelDigging = Vector3.zero;
	public Vector3 netRotation = Vector3.zero;
	public Vector3 dosize = new Vector3(1f, 1f, 1f);
	public Color windowsDayColor = new Color(0.5f, 0.6f, 0.7f, 1f);
	public Color windowsNightColor = new Color(1f, 0.85f, 0.4f, 1f);

	// Light by hour: 24 per season (timeColors), 24 for the sky, three bands per hour for the
	// sky gradient.
	public Color[] timeColors = buildHourColors(4, new Color(1f, 0.95f, 0.85f));
	public Color[] skyColors = buildHourColors(1, new Color(0.55f, 0.75f, 1f));
	public Color[] skyGradingColors = buildSkyGrading();

	// ---- Scene objects ----

	public GameObject player;
	public Transform playertarget;
	public Camera maincamera;
	public GameObject maincameraobject;
	public Camera selectedCamera;
	public GameObject minimapcamera;
	public GameObject thetown;
	public GameObject theBorder;
	public GameObject thehills;
	public GameObject theclouds;
	public GameObject thesun;
	public GameObject themoon;
	public GameObject sunlights;
	public Light sunlight;
	public GameObject horizonSky;
	public GameObject horizonStars;
	public GameObject horizonCloudBank1;
	public GameObject horizonCloudBank2;
	public GameObject highClouds;
	public GameObject clouds1;
	public GameObject cloudsMaterial1;
	public GameObject cloudsMaterial2;
	public GameObject shootingStar;
	public GameObject starsAndShoot;
	public GameObject[] stars; // 6
	public GameObject rainEffect;
	public GameObject snowEffect;
	public GameObject snowGroundCover;
	public GameObject snowGroundCover2;
	public GameObject leaves;
	public GameObject blowingLeaves;
	public GameObject partyTown;
	public GameObject sea1;
	public GameObject scum4;
	public GameObject scum5;
	public GameObject scum6;
	public GameObject area1Ground;
	public GameObject area2Ground;
	public GameObject area3Ground;
	public GameObject area4Ground;
	public GameObject area5Ground;
	public GameObject area6Ground;
	public GameObject area7Ground;
	public GameObject area8Ground;
	public GameObject area1Paving;
	public GameObject[] interiors; // one per ROOMIDS value, in its order
	public GameObject[] interiorDayLights;
	public GameObject[] interiorLampLights;
	public GameObject[] windowPanes;
	public GameObject interiorLight1;
	public GameObject interiorLight2;
	public GameObject interiorExitArrow;
	public GameObject interiorExitPoint;
	public GameObject townhallCurator;
	public GameObject houseConstruction;
	public GameObject forSaleSign;
	public GameObject torch;
	public GameObject doorArrow;
	public GameObject greenMarker;
	public GameObject greenMarkerArrow;
	public GameObject shovelTarget;
	public GameObject finderRing;
	public GameObject finderIcon;
	public GameObject playerLocator;
	public GameObject speechBubbleTransferObject;
	public GameObject swipeTrail;
	public GameObject debugInterface;
	public GameObject exceptionUI;
	public GameObject housePurchaseScreen;
	public GameObject housePurchaseDialog;
	public GameObject houseCompleteDialog;
	public GameObject leftSliderArrow;
	public GameObject rightSliderArrow;
	public GameObject[] floorSliderIcons;
	public GameObject[] wallPaperSliderIcons;
	public GameObject[] furnitureSliderIcons;
	public GameObject[] footprints; // 16
	public GameObject adoptedChild;
	public GameObject adoptionWoman;
	public MrsMottersheadControl mrsMottershead;

	// Found by tag while loading.
	public GameObject[] doors;
	public GameObject[] houses;
	public GameObject[] allhouses;
	public GameObject[] windows;
	public GameObject[] lampposts;
	public GameObject[] nightlights;
	public GameObject[] pathMarkers;
	public GameObject[] grass;
	public GameObject[] otherNPCs;
	public GameObject[] roomObstructions;
	public Collider[] collisionObjects;
	public GameObject facingWall;
	public MeshRenderer[] facingWallMeshes;

	// Loading screen and HUD texts
	public GUITexture splash;
	public GUITexture loadingbar;
	public GUITexture loadingCover;
	public GUITexture loadingUnderlay;
	public GUIText loadingText;
	public GUIText loadingText2;
	public GUIText loadingText3;
	public GUIText gameSaved;
	public GUIText hourText;
	public GUITexture shovelLabel;
	public GUITexture pickLabel;
	public GUITexture pickCancelLabel;
	public GUITexture speechBubbleLeft;
	public GUITexture speechBubbleRight;
	public GUITexture speechBubbleHeart;
	public GUITexture speechBubbleHeartFill;
	public GUITexture speechBubbleThought;
	public GUITexture speechBubbleThoughtIcon;
	public GUIText speechBubbleThoughtText;
	public GUIText playerSpeech;
	public GUIText playerSpeechName;
	public GUIText otherSpeech;
	public GUIText otherSpeechName;

	// Particles
	public ParticleSystem netParticles;
	public ParticleSystem grassParticles;
	public ParticleSystem woodChips;
	public ParticleSystem sparks;
	public ParticleSystem macheteBreak;
	public ParticleSystem shovelDust;
	public ParticleSystem shovelFillDirt;
	public ParticleSystem particleFertilizer;
	public ParticleSystem sprayParticles;
	public ParticleSystem wateringCanParticles;
	public ParticleSystem wateringCanAreaParticles;
	public ParticleSystem leftFootDust;
	public ParticleSystem rightFootDust;
	public ParticleSystem skidDust;
	public ParticleSystem plantDestruction;
	public ParticleSystem[] fireworks; // 6

	// ---- Art and prefabs ----

	public GameObject Hole;
	public GameObject NPC;
	public GameObject droppedObject;
	public GameObject droppedObjectNoBillboard;
	public GameObject droppedPlantObject;
	public GameObject[] grassInitObject; // 3
	public Texture[] grasses; // 3
	public Texture[] greenMarkerTextures; // 3
	public Texture[] shovelTargetTextures; // 3
	public Texture hillNormalTexture;
	public Texture hillSnowTexture;
	public Texture doorNormalTexture;
	public Texture doorHighlightTexture;
	public Texture soldTexture;
	public Texture cloudCookie;
	public Texture plantArrow;
	public Texture2D swipeImage;

	// ---- Other components of the game ----

	public HUDControl hudcontrol;
	public ObjectPathController playerOPC;
	public Pathfinder pfc;
	public TownGeneration generatedTown;
	public SoundFXController sfx;
	public MenuControl menuControl;
	public SwrveControl swrve;
	public SocialAPIControl socialAPIControl;
	public FacebookControl fb;
	public InAppPurchaseControl iapControl;
	public TutorialControl tutorialControl;
	public IntroStoryControl introControl;
	public DialogControl dialogControl;
	public DialogSpeechControl dialogSpeechControl;
	public QuestControl qc;
	public HolidayControl holidayControl;
	public TownEventsControl townEventsControl;
	public ClockChimes clockChimes;
	public CaptureScreenShot captureScreenShot;
	public PortraitGrabber portraitGrabber;
	public TownFeatureControl tfc;
	public TownFeatureUI townFeatureUI;
	public CapitalProjectsControl cpc;
	public PlantControl plantControl;
	public FarmingControl farmingControl;
	public TreeControl treeControl;
	public MineralControl mineralControl;
	public GarbageControl garbageControl;
	public AllInsectControl aic;
	public IrrigationControl irrigationControl;
	public MuseumCollections museumCollections;
	public MuseumCuratorControl museumCurator;
	public TownHallInteractionControl townHallInteractionControl;
	public StoreInteractionControl storeInteractionControl;
	public ClothesStoreInteractionControl clothesStoreInteractionControl;
	public BankInteractionControl bankInteractionControl;
	public TentControl tentControl;
	public CinemaInteriorControl cic;
	public CinemaChaserControl ccc;
	public MayorAdoptionControl mayorAdoptionControl;
	public TwitterControl twitter;

	// ---- Loading, saving and the server ----

	public string versionText = "Version:0.7.14:24/08/16";
	public int version;
	public int loadPhase;
	public bool loaded;
	public bool done;
	public bool ready;
	public bool restart;
	public float loadingbarX;
	public float loadingbarY;
	public float loadingbarWidth;
	public bool firstTimePlay;
	public bool isFirstTimePlay;
	public bool isFirstDayOfPlay;
	public bool isIpad;
	public bool playIntro;
	public bool introPlayed;
	public float nextSave;
	public int backupSaveTimer;
	public bool noLocalSaveHashFound;
	public string droppedObjectSave;
	public string plantSave;
	public string holeSave;
	public string roomObjectsSave;
	public bool loadCloudGame;
	public bool cloudLoad;
	public bool rfPending;
	public int loadGameFromServerPhase;
	public float restoreDelay;
	public bool restoreLogin;
	public float restoreLoginTimeout;
	public bool allowRestore;
	public bool mmRestorePending;
	public bool mmRestoreFailed;
	public bool loggingIn;
	public float tryLogin;
	public string firstuuid;
	public bool setUUID;
	public string fbid;
	public int FBSyncPhase;
	public bool FBSynched;
	public float linkFBTimeOut;
	public float linkToFBTimeLimit;
	public bool testForExternalPlay;
	public bool dontCheckForExternalPlayUntilSave;
	public float checkExternalPlayTime;
	public bool getLatestGameVersion;
	public int serverSaveCount;
	public long serverTime;
	public long serverDayOfYear;
	public int serverTimeCount;
	public long retTime;
	public bool quitGame;
	public float quitGameTime;
	public float testTimer;

	// ---- Game clock ----

	public long systemTime;
	public long timePaused;
	public long firstPlayedTimeStamp;
	public long lastPlayedTimeStamp;
	// -1 until the stored last-played time is read on the first clock update.
	public int lastPlayedHour = -1;
	public int lastPlayedDay;
	public int currentPlayedHour;
	public int currentPlayedDay;
	public int totalDaysPast;
	public int totalHoursPast;
	public int totalMinutesPlayed;
	public float nextMinutePlayed;
	public int timeSinceLastPlayed;
	public int yearMinutes;
	public bool checkForTimeCheat;
	public bool timeCheatEvidence;
	public int cftc;
	public bool fiveOClockReset;
	public bool fiveOClockResetPending;
	public bool fiveOClockResetOnlineTest;
	public bool fiveOClockResetOnlineTestDone;
	public bool dailySalaryDue;
	public bool dailyTaskAvailable;
	public bool newDailyEventPending;
	public int adjustRateIt;
	public long rggTime;
	public long houseCompletionTime;
	public bool houseReady;
	public int storeOpenTime = 8;
	public int storeCloseTime = 22;
	public string storeJustClosed = "false";
	public float interestValue;
	public float luckValue;
	public int moonPhase;

	// ---- Player ----

	public long playerBornTime;
	public int playerAge;
	public bool forceSuccession;
	public bool succession;
	public int playerInHouse = -1;
	public bool isInside;
	public ROOMIDS insideRoomID;
	public int roomNumber;
	public float roomStartPosX = 182.5f;
	public float roomStartPosZ = 200f;
	public float roomLeftLimitX;
	public float roomRightLimitX;
	public float roomTopLimitZ;
	public float roomBottomLimitZ;
	public float playerRoomLeftLimitX;
	public float playerRoomRightLimitX;
	public float playerRoomTopLimitZ;
	public bool playerShouldInitInside;
	public int playerEntersHousePhase;
	public Vector3 newplayerpos;
	public Vector3 playerExitVector;
	public Vector3 playerExternalExitVector;
	public Vector3 initWalkToPos;
	public bool initWalkTo;
	public bool navigating;
	public bool playershouldrun;
	public bool playershouldskid;
	public bool playertappedonce;
	public float runtime;
	public float dragDistance;
	public Vector3 playerDirVector;
	public bool runWithTools;
	public bool followPlayer;
	public float stuckTime;
	public bool testNoPath;
	public bool reachpoint;
	public int whichFoot;
	public int nextfootstep;
	public float[] footPrintAlpha = new float[16];
	public int pWalkCycle;
	public int pWalkFrame;
	public int pRunCycle;
	public int pRunFrame;
	public float animationSpeed;
	public bool animationComplete;
	public bool ambientLightOnly;
	public int[] walkToX = new int[MAXWALKTOPOSITIONS];
	public int[] walkToZ = new int[MAXWALKTOPOSITIONS];
	public int totalWalkToPositions;

	// Path markers
	public Vector3[] pathPoints;
	public int currentPathPoint;
	public Vector3 pathMarkerStart;
	public Vector3 pathMarkerEnd;
	public int markerLitStart;
	public int markerLitEnd;
	public float[] markerAlpha = new float[MAXPATHMARKERS];
	public float[] markerScale = new float[MAXPATHMARKERS];
	public int runMarkers;
	public float runMarkerTimer;
	public Color pathColor = new Color(0f, 1f, 1f);
	public float greenMarkerArrowYPos = 5f;
	public float greenMarkerBob;
	public float greenMarkerEnableDelay;
	public float playerLocatorFlash;
	public float exitArrowFlash;
	public bool toolFinderOn;
	public int toolToFind;
	public float finderSize;
	public float finderRingFlashTime;

	// ---- Input and camera ----

	public Vector3 mousePos;
	public Vector3 cmousepos;
	public Vector3 pmousepos;
	public bool mouseDown;
	public int mousedowncount;
	public bool ignoremouseup;
	public bool userTappedUI;
	public float doubleclicktime;
	public float checkDoubleTap;
	public bool checkDoubleTapHold;
	public float checkDoubleTapHoldTime;
	public GameObject lastTap;
	public Vector2 touchStart;
	public Vector3 touchContinue;
	public Vector3 touchBegin;
	public Vector3 touchDiff;
	public float touchDelta;
	public Vector3 touchHold;
	public Vector3 touchPlayerPos;
	public Vector3 touch3DStart;
	public Vector3 dtouchStart;
	public Vector3 dtouchContinue;
	public float dTouchHoldPosX;
	public float dTouchHoldPosY;
	public float dTouchMomentumX;
	public float dScrollAmountX;
	public float dScrollAmountY;
	public float touchxadj = 1f;
	public float touchyadj = 1f;
	public float ix;
	public float iy;
	public Vector2 startPinch;
	public Vector2 curDist;
	public Vector2 prevDist;
	public float initialPinchDistance;
	public Vector3 pinchPoint;
	public bool pinchzoom;
	public bool pcPinchMode;
	public float pinchZoomLimitIn = 5f;
	public float pinchZoomLimitOut = 25f;
	public Vector3 worldPoint;
	public Vector3 worldPointLookAt;
	public Vector3 zoomdirection;
	public Vector3 hitPoint;
	public Vector3 hitPointOriginal;
	public Vector3 mHit;
	public bool dragMap;
	public bool mapWasDragged;
	public Vector3 cameramainpos;
	public Vector3 cameramainposcopy;
	public Vector3 cameraStartPos;
	public Vector3 camerapos;
	public Vector3 ccamerapos;
	public Vector3 ccamerapos2;
	public Vector3 initialCameraPos;
	public Vector3 cameraFocus;
	public Vector3 cameraFocusStart;
	public Vector3 cameraVelocity;
	public bool cameraFollowingRun;
	public float camerayposinit;
	public float cameraZdistance;
	public float zoomin;
	public float cameraxmomentum;
	public float camerazmomentum;
	public float cameraxmomentumcount;
	public float camerazmomentumcount;
	public float cameraleftlimit;
	public float camerarightlimit;
	public float cameraforwardlimit;
	public float camerabacklimit;
	public float playerleftlimit;
	public float playerrightlimit;
	public float playerforwardlimit;
	public float playerbacklimit;
	public float pfieldofview;
	public bool zoomBack;
	public bool pzoomBack;
	public bool zoomCamera;
	public Vector3 zoomCameraPoint;
	public float zoomCameraTime;
	public bool zoomInOnPlayer;
	public bool autoZoom;
	public int autoZoomDir;
	public bool initAutoZoom;
	public bool altitudeCull;
	public bool overviewOn;
	public int newCameraPosition;
	public float smoothCameraAngle = 30f;
	public float smoothCameraSpeed = 0.5f;
	public float smoothVelocity;
	public bool smoothCameraStart;
	public bool smoothCameraToNormalPosition;
	public float speechDialogCameraAdjust;
	public float speechAdjustCameraX;
	public Vector3 interiorSpeechTarget;
	public float enterHouseZoomdx;
	public float enterHouseZoomdy;
	public float enterHouseZoomdz;
	public bool gameStartActive;
	public bool gameStartZoom;
	public bool debugOn;
	public bool debugSet;
	public bool soundInit;
	public bool videoPauseOn;

	// ---- Weather, sky and light ----

	public weatherType weather;
	public int weatherinc;
	public bool sporadicRain;
	public bool sporadicSnow;
	public bool thunderStorm;
	public long timeToNextWeatherChange;
	public float timeToNextThunder;
	public float lightningOn;
	public float rainFade = 1f;
	public float snowTransparencyLevel;
	public float cloudRollEffect = 1f;
	public float cloudRollTime;
	public float cloudRollValue = 270f;
	public float horizonScrollXPos;
	public int timeofday;
	public int ptimeofday = -1;
	public float pTimeOfDayMinutes = -1f;
	public float sunmoonxrot;
	public float sunmoonyrot;
	public float outsideLight;
	public int interiorLightsOn;
	public int pinteriorLightsOn = -1;
	public int interiorDaylightOn;
	public int pinteriorDaylightOn = -1;
	public float[] starstwinkle = new float[6];
	public float timeToNextShootingStar;
	public float shootingStarLifeTime;
	public float shootingStarAlpha;
	public float shootingStarStartRot;
	public float shootingStarXPos;
	public float shootingStarYPos;
	public int[] housesObscure = new int[MAXHOUSES];
	public Shader[,] housesShaders = new Shader[MAXHOUSES, MAXHOUSESHADERS];
	public Color facingWallColor = new Color(0.8f, 0.8f, 0.8f, 1f);
	public Vector3 facingWallPos;
	public float wallTrans = 1f;

	// ---- Grass ----

	public GameObject[] grassObject = new GameObject[maxGrass + 1];
	public int[] grassID = new int[maxGrass + 1];
	public int[] grassX = new int[maxGrass + 1];
	public int[] grassZ = new int[maxGrass + 1];
	public float[] grassHeight = new float[maxGrass + 1];
	public long[] grassPlantedTime = new long[maxGrass + 1];
	public float[] grassBlow = new float[360];
	public int totalGrass;
	public int grassUpdate;
	public bool grassOn = true;
	public bool grassTableMade;
	public bool grassInBotanicalGarden;
	public bool gIBG;
	public Vector3 grassScale;
	public int blow;

	// ---- Dropped objects ----

	public GameObject[] droppedObjects = new GameObject[MAXDROPPEDOBJECTS + 1];
	public int[] droppedObjectID = new int[MAXDROPPEDOBJECTS + 1];
	public int[] droppedObjectTypeID = new int[MAXDROPPEDOBJECTS + 1];
	public int[] droppedObjectColor = new int[MAXDROPPEDOBJECTS + 1];
	public int[] droppedObjectUsed = new int[MAXDROPPEDOBJECTS + 1];
	public int[] droppedObjectCount = new int[MAXDROPPEDOBJECTS + 1];
	public int[] droppedObjectRoom = new int[MAXDROPPEDOBJECTS + 1];
	public int[] droppedObjectX = new int[MAXDROPPEDOBJECTS + 1];
	public int[] droppedObjectZ = new int[MAXDROPPEDOBJECTS + 1];
	public bool[] droppedObjectHidden = new bool[MAXDROPPEDOBJECTS + 1];
	public float[] droppedObjectFlash = new float[MAXDROPPEDOBJECTS + 1];
	public float[] droppedObjectFlash2 = new float[MAXDROPPEDOBJECTS + 1];
	public int[] droppingObject = new int[MAXDROPPEDOBJECTS + 1];
	public float[] droppingObjectY = new float[MAXDROPPEDOBJECTS + 1];
	public float[] droppingObjectYAdj = new float[MAXDROPPEDOBJECTS + 1];
	public int totalDroppedObjects;
	public int dugHiddenObject = -1;
	public int itemIDToDrop;
	public int itemIDTypeToDrop;
	public int itemColorToDrop;
	public int itemUsedToDrop;
	public bool initTutorialPickups;
	public bool playerPickedUp;
	public bool playerDropped;

	// ---- Holes and digging ----

	public GameObject[] holes = new GameObject[MAXHOLES];
	public float[] holeScale = new float[MAXHOLES];
	public int[] foundHolesPnt = new int[MAXHOLES];
	public int totalholes;
	public int totalFoundHoles;
	public int checkHoles;
	public int holeExistsNumber;
	public Vector3 holeToWalkTo;
	public bool holeSet;
	public bool holeFilled;
	public bool holeRemoved;
	public int holeFillSoundPhase;
	public bool playerFillingHole;
	public int playerHoleFillingPhase;
	public GameObject playerHoleSelected;
	public int playerHoleNumberSelected;
	public bool playerHasShovel;
	public int shovelLevel;
	public bool shovelInUse;
	public bool targetWithShovel;
	public float targetWithShovelStart;
	public float targetWithShovelButtonsAvailableTime;
	public bool shovelTargetMoveActive;
	public Vector3 shovelTargetPos;
	public Vector3 shovelGridPos;
	public Vector3 shovelDir;
	public bool digPending;
	public Vector3 digPoint;
	public float dirtEmitTime;
	public float dirtFillTime;
	public float eTime;

	// ---- Tools ----

	public bool playerHasNet;
	public int netLevel;
	public int netType;
	public bool netPending;
	public Vector3 netPoint;
	public Vector3 netDirection;
	public float netCaptureArea;
	public bool netCaughtInAir;
	public int netStarts;
	public int netTutorialTime;
	public int netdangley;
	public float pf;
	public Vector3 netBone1Start;
	public Vector3 netBone2Start;
	public bool swingingNet;
	public AnimationState swingnetanimation;
	public bool distanceMove;
	public bool distanceMoveWithNet;
	public bool playerReleasedNet4;
	public float holdNetCaught;
	public float childholdNetCaught;
	public int holdButterflyCaught = -1;
	public int butterflySwiped = -1;
	public bool capturedSomething;
	public bool pendingDragonFlies;
	public bool playerHasMachete;
	public int macheteLevel;
	public bool macheteInUse;
	public bool machetePending;
	public bool macheteHasCut;
	public Vector3 machetePoint;
	public bool swingingMachete;
	public Vector3[] swipeLine = new Vector3[16];
	public int swipeLinePos;
	public bool playerHasPickaxe;
	public int pickaxeLevel;
	public bool pickaxePending;
	public bool pickaxeHasCut;
	public Vector3 pickaxePoint;
	public bool playerHasAxe;
	public int axeLevel;
	public bool axeInUse;
	public bool axePending;
	public bool usingAxe;
	public bool treeTargetedWithAxe;
	public bool playerHasWateringCan;
	public int wateringcanLevel;
	public bool playerWateringPlant;
	public int playerWateringPlantPhase;
	public Vector3 spoutPos;

	// ---- Plants, veg, minerals and garbage ----

	public bool playerHasSeed;
	public int seedID;
	public bool playerHasPlanted;
	public bool playerPlanting;
	public int playerPlantingPhase;
	public GameObject playerPlantingHoleSelected;
	public int playerPlantingHoleID;
	public bool plantHoleCreated;
	public int plantIDToPlant;
	public int plantID = -1;
	public int plantTab;
	public int plantTimer;
	public bool targetWithPlant;
	public float targetWithPlantStart;
	public bool initTargetWithPlant;
	public bool plantTargetInUse;
	public bool plantTargetMoveActive;
	public Vector3 plantTargetPos;
	public Vector3 plantSelectedPos;
	public Rect plantLabelPos;
	public string plantLabelText;
	public Color plantLabelColor;
	public float plantPickScale;
	public bool playerFertilizing;
	public int playerFertilizingPhase;
	public int plantFertilizerSelected;
	public bool playerGatheringPlant;
	public int playerGatheringPlantPhase;
	public bool playerGatheringVeg;
	public int playerGatheringVegPhase;
	public GameObject playerPlantSelected;
	public int playerPlantNumberSelected;
	public bool allPlantsDone;
	public bool autoBotanicalGarden;
	public bool playerGatheringMineral;
	public int playerGatheringMineralPhase;
	public GameObject playerMineralSelected;
	public int playerMineralNumberSelected;
	public bool mineralGathered;
	public bool playerGatheringGarbage;
	public int playerGatheringGarbagePhase;
	public GameObject playerGarbageSelected;
	public int playerGarbageNumberSelected;
	public bool garbageGathered;
	public bool playerGatheringObject;
	public int playerGatheringObjectPhase;
	public GameObject playerObjectSelected;
	public int objectSelected;
	public bool objectGathered;
	public float pickDelay;

	// ---- Buildings, doors and interiors ----

	public int openingDoor = -1;
	public int openingDoorPending = -1;
	public int openingExternalDoor;
	public Vector3 openingDoorPos;
	public float openingDoorAngle;
	public float rotateDoorAmount;
	public float currentVel;
	public AnimationState opendooranimation;
	public bool doorIsOpen;
	public Vector3 doorPos;
	public float doorTimeout;
	public GameObject doorObject;
	public int npcDoor = -1;
	public int npcAttempts;
	public int npcSuccessfulAttempts;
	public int npcUnSuccessfulAttempts;
	public bool enteringCave;
	public bool enteringTent;
	public bool enteringAd;
	public bool advertOn;
	public bool withChild;
	public int passdelay;
	public bool boutiqueBoardedUp;
	public bool bridgeIsFixed;
	public bool buyHouse;
	public bool housePurchaseDialogScreen;
	public bool housePurchaseDialogEnd;
	public float hpVPos = -500f;
	public float yscale;
	public bool goingToBed;
	public int goingToBedPhase;
	public Vector3 goingToBedPos;
	public int goingToBedSide;
	public float bedDir;
	public bool goingToOpenSomething;
	public int goingToOpenSomethingPhase;
	public Vector3 goingToOpenSomethingPos;
	public Vector3 goingToOpenObjectPos;
	public Transform cupboardDoor;
	public float cupboardDoorAngle;

	// ---- Sitting down ----

	public int playerSitDown;
	public Vector3 playerSitDownPos;
	public Vector3 playerPreSitDownPos;
	public Vector3 playerBenchPos;
	public Vector3 sitDownPoint;
	public GameObject benchToSitOnObject;
	public bool quickSit;
	public bool firstMPWT;
	public float rTimeSD;

	// ---- Home decorating ----

	public GameObject[,] roomObjects = new GameObject[MAXROOMS, MAXROOMOBJECTS + 1];
	public int[,] roomObjectsId = new int[MAXROOMS, MAXROOMOBJECTS + 1];
	public int[,] roomObjectsType = new int[MAXROOMS, MAXROOMOBJECTS + 1];
	public int[,] roomObjectsColor = new int[MAXROOMS, MAXROOMOBJECTS + 1];
	public int[] totalRoomObjects = new int[MAXROOMS];
	public int[] roomWallPaper = new int[MAXROOMS];
	public int[] roomWallPaperColor = new int[MAXROOMS];
	public int[] roomFlooring = new int[MAXROOMS];
	public int[] roomFlooringColor = new int[MAXROOMS];
	public bool isDecorating;
	public int decorateMode;
	public bool decorateButtonDown;
	public bool dragIconMode;
	public bool dragAndDropFurniture;
	public bool scrollingDecorateIcons;
	// 9999 marks a scroll offset that was never set.
	public float[] iconsPositionX = { 9999f, 9999f, 9999f };
	public GameObject furnitureSelected;
	public int furnitureSelectedID;
	public int furnitureSelectedType;
	public GameObject furnitureSelectedGlow;
	public int furnitureSelectedGlowID;
	public int furnitureSelectedGlowType;
	public float furnitureGlowTime;
	public float glowVal;
	public bool holdingFurniture;
	public float holdFurnitureTime;
	public bool movingFurniture;
	public bool rotatingFurniture;
	public Vector3 rotatingFurnitureRotationGoto;
	public bool furnitureObjectIsOnGround;
	public Vector3 furniturePositionGoto;
	public Vector3 oldFurniturePos;
	public Quaternion oldFurnitureRot;
	public Quaternion newFurnitureRot;
	public Bounds hitbounds;
	public int temp;

	// ---- Townspeople and conversations ----

	public GameObject[] otherCharacters = new GameObject[64];
	public int totalNPCs;
	public int otherCharacterTargeted = -1;
	public GameObject npcTarget;
	public bool childAdopted;
	public bool adoptionWomanCalled;
	public int adoptedChildOptionMade;
	public bool newNPCAvailable;
	public bool speechDialogOn;
	public bool closeSpeechDialog;
	public bool setSpeechBubblePos;
	public float timeToSpeechDialogAppear;
	public float nextSpeechTime;
	public float speechBubbleTimeDelay;
	public int speechTurn;
	public bool npcFinishedTalking;
	public string[] playerDialog = new string[15];
	public string[] playerDialogFollowup = new string[8];
	public int playerDialogPnt;
	public int otherDialogPnt;
	public bool dialogChoice;
	public bool dialogChoice3;
	public bool dialogChoice3Pending;
	public int dialogChoiceOption;
	public int dialogChoiceOptionMade;
	public string playerSpeechText;
	public string playerSpeechTextFull;
	public float playerSpeechTicker;
	public int playerSpeechPosition;
	public string otherSpeechText;
	public string otherSpeechTextFull;
	public float otherSpeechTicker;
	public float inflateSpeechBubbleLeft;
	public float inflateSpeechBubbleRight;
	public float inflateThoughtBubble;
	public bool thoughtBubbleOn;
	public bool thoughtBubblePending;
	public int thoughtBubblePhase;
	public int thoughtBubbleType;
	public string thoughtBubbleObjectName;
	public float showThoughtBubbleTime;
	public bool askingFavour;
	public bool isFavor;
	public bool favourObjectRequiresSpawn;
	public bool playerTaskPending;
	public int tutorialHandOverItem;
	public int tutorialHandOverType;
	public bool objectHandOver;
	public int handOverPhase;
	public float handOverDelay;
	public GameObject handOverFrom;
	public GameObject handOverTo;
	public Vector3 handOverToPos;
	public float handOverToPosYAdj;
	public float handOverYPos;
	public int handOverObject;
	public int handOverType;
	public bool handOverObjectIsRare;
	public bool objectHandOverDropped;
	public bool objectHandOverMissed;

	// ---- Daily events, ads and cutscenes ----

	public int swarmType;
	public int swarmTotal;
	public int swarmLocation;
	public int swarmReward;
	public int swarmRewardSmall;
	public int sessionAdsAvailable;
	public int adViews;
	public float adTimeout;
	public float adTimeout2;
	public bool videoFinished;
	public bool videoRewardAvailable;
	public bool videoAdAvailable;
	public bool videoSystemInitialized;
	public bool playVideo;
	public string openCoinStoreMethod;
	public float nextNewTown;
	public bool cutsceneOn;
	public int cutscene;
	public int cutscenePhase;
	public Vector3 cutscenePos;
	public string cutsceneString;
	public float cutsceneYPos;
	public GameObject cutsceneObject;
	public Vector3 cutsceneLookAt;
	public Vector3 cutsceneCameraEndPos;
	public float cutsceneVel;
	public float cutsceneVel2;
	public float cutSceneStartTime;
	public int stackCutsceneTot;
	public Vector3[] cutscenePosStacked = new Vector3[MAXSTACKEDCUTSCENES];
	public string[] cutsceneStringStacked = new string[MAXSTACKEDCUTSCENES];
	public float[] cutsceneYPosStacked = new float[MAXSTACKEDCUTSCENES];
	public int[] cutsceneSceneStacked = new int[MAXSTACKEDCUTSCENES];
	public GameObject[] cutsceneGameObjectStacked = new GameObject[MAXSTACKEDCUTSCENES];
	public bool celebrationsOn;
	public int celebrationsPhase;
	public float celebrationsTime;
	public bool celebrationFade;
	public GameObject celebrationObject;
	public Vector3 celebrationPos;
	public bool celebrationPosDone;
	public int fireworkSequence;
	public float nextFirework;
	public int nextTBA;

	// ---- Input ----

	/// <summary>
	/// Reads the pointer for this frame. A press starts a new touch: mouseDown is set and the drag
	/// anchors are taken from the press point.
	/// </summary>
	void getMouseUpdates()
	{
		mousePos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			mouseDown = true;
			initDragMap();
		}
	}

	/// <summary>
	/// Ends the current touch, so the press that a menu or button has used does not also act on
	/// the town when it is released.
	/// </summary>
	public void resetMouse()
	{
		mouseDown = false;
		ignoremouseup = true;
		distanceMove = false;
		mousedowncount = 0;
		touchStart = Input.mousePosition;
		touchContinue = Input.mousePosition;
		touchDiff = Input.mousePosition;
	}

	/// <summary>
	/// The opening camera move while gameStartActive: the camera comes down onto the player, then
	/// the normal camera follow takes over.
	/// </summary>
	void doGameStart()
	{
		Vector3 target = player.transform.position;
		target.y = camerayposinit;
		target.z -= zoomin;
		cameramainpos = Vector3.Lerp(cameramainpos, target, 0.05f);
		maincamera.transform.position = cameramainpos;
		dragMap = false;
		if (Vector3.Distance(cameramainpos, target) < 1f)
		{
			gameStartActive = false;
			gameStartZoom = false;
			cameraFocus = player.transform.position;
			smoothCameraToNormalPosition = true;
			followPlayer = true;
		}
	}

	/// <summary>
	/// True north of the river, which the bridge crosses.
	/// </summary>
	public bool testTapOnNorthernLands(Vector3 pos)
	{
		return pos.z > bridgeCenter.z;
	}

	// ---- Town ----

	/// <summary>
	/// Moon phase 0-7 (0 new, 4 full) on the real synodic month of 29.53 days, counted from the new
	/// moon of 6 January 2000, 18:14 UTC, in the game's seconds (systemTime).
	/// </summary>
	void calculateMoonPhase()
	{
		const double synodicMonth = 29.530588;
		long newMoon = new DateTime(2000, 1, 6, 18, 14, 0, DateTimeKind.Utc).Ticks / TimeSpan.TicksPerSecond;
		double age = ((systemTime - newMoon) / 86400.0) % synodicMonth;
		if (age < 0)
			age += synodicMonth;
		moonPhase = (int)(age / synodicMonth * 8.0 + 0.5) % 8;
	}

	/// <summary>
	/// Town beauty in percent, 0 to 100. Town features, flowers and museum donations raise it;
	/// holes, garbage, weeds, items dropped outdoors and uncut grass lower it. Once a day, reaching
	/// the level getNextNPCTime names sets NewNPC, and a new townsperson moves in at the next five
	/// o'clock reset.
	/// </summary>
	public int getTownBeauty()
	{
		int i;
		int flowers = 0;
		int weeds = 0;
		for (i = 0; i < plantControl.totalPlants; i++)
		{
			if (plantControl.plantObject[i] == null)
				continue;
			if (plantControl.plantID[i] >= PlantControl.WEEDS)
				weeds++;
			else
				flowers++;
		}
		int garbage = 0;
		for (i = 0; i < garbageControl.totalGarbage; i++)
		{
			if (garbageControl.garbageObjects[i] != null)
				garbage++;
		}
		int litter = 0;
		for (i = 0; i < totalDroppedObjects; i++)
		{
			if (droppedObjects[i] != null && !droppedObjectHidden[i] && droppedObjectRoom[i] == 99)
				litter++;
		}
		int uncut = 0;
		for (i = 0; i < totalGrass; i++)
		{
			if (grassObject[i] != null && grassObject[i].activeSelf)
				uncut++;
		}
		int donations = museumCollections.getTotalBugDonations() + museumCollections.getTotalPlantDonations() + museumCollections.getTotalMineralDonations();

		int beauty = 20 + tfc.getTotTownFeatures() * 4 + flowers / 2 + donations
			- totalholes * 2 - garbage * 2 - weeds - litter - uncut / 8;
		beauty = Mathf.Clamp(beauty, 0, 100);

		if (newNPCAvailable && totalNPCs < 10 && beauty >= getNextNPCTime())
		{
			newNPCAvailable = false;
			PlayerPrefs.SetInt("NewNPC", 1);
		}
		return beauty;
	}

	/// <summary>
	/// The town beauty that brings the next townsperson: 8 more for each one already living here,
	/// so the tenth needs 100.
	/// </summary>
	public int getNextNPCTime()
	{
		return Mathf.Min(28 + totalNPCs * 8, 100);
	}

	/// <summary>
	/// The nearest weed to the player, as an index into plantControl's plants; -1 when there is none.
	/// </summary>
	public int getClosestWeed()
	{
		int closest = -1;
		float nearest = float.MaxValue;
		for (int i = 0; i < plantControl.totalPlants; i++)
		{
			if (plantControl.plantObject[i] == null || plantControl.plantID[i] < PlantControl.WEEDS)
				continue;
			float d = Vector3.Distance(plantControl.plantObject[i].transform.position, player.transform.position);
			if (d < nearest)
			{
				nearest = d;
				closest = i;
			}
		}
		return closest;
	}

	/// <summary>
	/// Any one weed, picked at random, as an index into plantControl's plants; -1 when there is none.
	/// </summary>
	public int getRandomWeed()
	{
		int count = 0;
		int i;
		for (i = 0; i < plantControl.totalPlants; i++)
		{
			if (plantControl.plantObject[i] != null && plantControl.plantID[i] >= PlantControl.WEEDS)
				count++;
		}
		if (count == 0)
			return -1;
		int pick = Mathf.Min((int)(UnityEngine.Random.value * count), count - 1);
		for (i = 0; i < plantControl.totalPlants; i++)
		{
			if (plantControl.plantObject[i] != null && plantControl.plantID[i] >= PlantControl.WEEDS)
			{
				if (pick == 0)
					return i;
				pick--;
			}
		}
		return -1;
	}

	/// <summary>
	/// Four metres in front of the town hall door; the player's position if the town has none.
	/// </summary>
	Vector3 getTownHallFront()
	{
		if (doors == null)
			doors = GameObject.FindGameObjectsWithTag("Door");
		for (int i = 0; i < doors.Length; i++)
		{
			if (doors[i] != null && doors[i].name.Contains("Hall"))
			{
				Vector3 pos = doors[i].transform.position;
				pos.z -= 4f;
				pos.y = 0.12f;
				return pos;
			}
		}
		return player.transform.position;
	}

	// ---- Townspeople ----

	/// <summary>
	/// A new townsperson, added as the last of otherCharacters: male or female at random, with a
	/// first name no one in town has, a personality and a room of starter furniture. With the
	/// cutscene the town sees them arrive in front of the town hall.
	/// </summary>
	void initNewNPC(bool withCutscene)
	{
		if (totalNPCs >= otherCharacters.Length)
			return;

		bool male = UnityEngine.Random.value < 0.5f;
		string[] names = male ? maleNames : femaleNames;
		string name = names[Mathf.Min((int)(UnityEngine.Random.value * names.Length), names.Length - 1)];
		for (int n = 0; n < names.Length && isNPCNameTaken(name); n++)
			name = names[n];

		otherCharacters[totalNPCs] = Instantiate(NPC) as GameObject;
		otherCharacters[totalNPCs].SetActive(true);
		NPCControl npc = otherCharacters[totalNPCs].GetComponent<NPCControl>();
		npc.initNPC(male, false, name, false);
		totalNPCs++;

		createRandomRoomContents(name);

		if (withCutscene)
			initCutscene(CUTSCENE_NEW_NPC, getTownHallFront(), name + " has moved into town!", 20f);
	}

	bool isNPCNameTaken(string name)
	{
		for (int i = 0; i < totalNPCs; i++)
		{
			if (otherCharacters[i] != null && otherCharacters[i].GetComponent<NPCControl>().characterName == name)
				return true;
		}
		return false;
	}

	/// <summary>
	/// True when one of the townspeople is the player's bestie.
	/// </summary>
	public bool playerHasBestie()
	{
		for (int i = 0; i < totalNPCs; i++)
		{
			if (otherCharacters[i] != null && otherCharacters[i].GetComponent<NPCControl>().isBestie)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Plays one of the five thinking sounds in the character's voice; a voice outside 0-4 picks
	/// one at random.
	/// </summary>
	public void playMaleOrFemaleHmmm(CharacterGeneration cg, int voice)
	{
		if (voice < 0 || voice > 4)
			voice = Mathf.Min((int)(UnityEngine.Random.value * 5), 4);
		SoundFXController.fx first = cg.npcGender == CharacterGeneration.gender.MALE ? SoundFXController.fx.SFX_MALE1_HMMM : SoundFXController.fx.SFX_FEMALE1_HMMM;
		sfx.playSoundFX((SoundFXController.fx)((int)first + voice));
	}

	void setTutorialActionCompleted(MrsMottersheadControl.playerRequiredActions action)
	{
		mrsMottershead.setActionComplete(action);
	}

	// ---- The adoption woman ----

	/// <summary>
	/// Called from the town hall (200 coins paid): the adoption woman comes at the next five
	/// o'clock reset.
	/// </summary>
	public void initAdoptionWoman(bool called)
	{
		adoptionWomanCalled = called;
		saveAdoptionWoman();
	}

	/// <summary>
	/// At the five o'clock reset: a visiting adoption woman leaves once a day has passed, and she
	/// comes when called, or once on her own from the third day of play, while no child is adopted.
	/// </summary>
	void testAdoptionWomanDue(bool firstPlay, int daysPast)
	{
		if (adoptionWoman.activeSelf && daysPast > 0)
			adoptionWoman.SetActive(false);

		if (!firstPlay && !childAdopted && !adoptionWoman.activeSelf &&
			(adoptionWomanCalled || (!PlayerPrefs.GetBool("AdoptionWomanBeen") && getTotalDaysPlayedInt() >= 3)))
		{
			adoptionWomanCalled = false;
			PlayerPrefs.SetBool("AdoptionWomanBeen", true);
			adoptionWoman.SetActive(true);
			adoptionWoman.transform.position = getTownHallFront();
		}
		saveAdoptionWoman();
	}

	void saveAdoptionWoman()
	{
		PlayerPrefs.SetBool("AdoptionWomanCalled", adoptionWomanCalled);
		PlayerPrefs.SetBool("AdoptionWomanInTown", adoptionWoman.activeSelf);
	}

	void loadAdoptionWoman()
	{
		adoptionWomanCalled = PlayerPrefs.GetBool("AdoptionWomanCalled");
		bool inTown = PlayerPrefs.GetBool("AdoptionWomanInTown");
		adoptionWoman.SetActive(inTown);
		if (inTown)
			adoptionWoman.transform.position = getTownHallFront();
	}

	// ---- The travelling trader ----

	/// <summary>
	/// On loading: a trader who was in town when the game was saved sets up the tent again.
	/// </summary>
	void testForExistingTraveller()
	{
		if (PlayerPrefs.GetBool("TravellerInTown"))
		{
			tentControl.setCurrentTrader(PlayerPrefs.GetInt("TravellerID"));
			generatedTown.ship.SetActive(true);
			generatedTown.initTent();
		}
	}

	/// <summary>
	/// A trader visits on Sundays and Wednesdays and leaves at the next five o'clock reset on other
	/// days; force brings a new one now. A new trader is one of the four at random, with new stock,
	/// and the town sees the tent go up.
	/// </summary>
	public void testForNewTraveller(bool force)
	{
		DayOfWeek today = System.DateTime.Today.DayOfWeek;
		bool visitingDay = today == DayOfWeek.Sunday || today == DayOfWeek.Wednesday;
		bool inTown = PlayerPrefs.GetBool("TravellerInTown");

		if (!force)
		{
			if (!visitingDay)
			{
				if (inTown)
				{
					PlayerPrefs.SetBool("TravellerInTown", false);
					generatedTown.ship.SetActive(false);
				}
				return;
			}
			if (inTown)
				return;
		}

		int trader = Mathf.Min((int)(UnityEngine.Random.value * 4), 3);
		PlayerPrefs.SetInt("TravellerID", trader);
		PlayerPrefs.SetBool("TravellerInTown", true);
		PlayerPrefs.DeleteKey("Traveller");
		tentControl.setCurrentTrader(trader);
		generatedTown.ship.SetActive(true);
		initCutscene(CUTSCENE_TRAVELLER, generatedTown.tent.transform.position, "A travelling trader has pitched a tent in town!", 20f);
	}

	// ---- Interiors ----

	// The museum's donations are read on the way in and kept on the way out.
	void loadMuseum()
	{
		museumCollections.loadCollections();
	}

	void unloadMuseum()
	{
		museumCollections.turnOffObjectIDText();
		museumCollections.saveCollections();
	}

	void loadMuseumBugs()
	{
		museumCollections.loadCollections();
	}

	void unloadMuseumBugs()
	{
		museumCollections.turnOffObjectIDText();
		museumCollections.activateBugDisplay(false);
		museumCollections.saveCollections();
	}

	void loadMuseumPlants()
	{
		museumCollections.loadCollections();
	}

	void unloadMuseumPlants()
	{
		museumCollections.turnOffObjectIDText();
		museumCollections.activatePlantDisplay(false);
		museumCollections.saveCollections();
	}

	void loadMuseumMinerals()
	{
		museumCollections.loadCollections();
	}

	void unloadMuseumMinerals()
	{
		museumCollections.turnOffObjectIDText();
		museumCollections.activateMineralDisplay(false);
		museumCollections.saveCollections();
	}

	/// <summary>
	/// The player's home, once its objects and decoration are restored: not decorating, and lit
	/// for the hour.
	/// </summary>
	void loadRoom()
	{
		isDecorating = false;
		decorateMode = 0;
		setInteriorLighting();
	}

	/// <summary>
	/// Leaving the player's home: its objects, decoration and layout are saved and its objects
	/// removed, since restoreRoomObjects builds them anew on the next visit.
	/// </summary>
	void unloadRoom()
	{
		saveRoomObjects("PlayerRoom");
		saveRoomDecoration("PlayerRoomDec");
		saveRoomLayout();
		for (int r = 0; r < MAXROOMS; r++)
		{
			for (int i = 0; i < totalRoomObjects[r]; i++)
			{
				if (roomObjects[r, i] != null)
					Destroy(roomObjects[r, i]);
				roomObjects[r, i] = null;
			}
			totalRoomObjects[r] = 0;
		}
	}

	// The store's produce for sale is read on the way in; what was sold is kept on the way out.
	void loadStore()
	{
		storeInteractionControl.loadSoldFruitAndVeg();
	}

	void unloadStore()
	{
		storeInteractionControl.closeStore();
		storeInteractionControl.saveSoldItems();
		storeInteractionControl.saveSoldFruitAndVeg();
	}

	/// <summary>
	/// Colours for each hour of the day, repeated for each block (season): dark at night, full
	/// from 07:00 to 18:00, ramping in between.
	/// </summary>
	private static Color[] buildHourColors(int blocks, Color day)
	{
		Color night = new Color(day.r * 0.25f, day.g * 0.25f, day.b * 0.4f);
		Color[] colours = new Color[24 * blocks];
		for (int b = 0; b < blocks; b++)
		{
			for (int h = 0; h < 24; h++)
			{
				colours[h + b * 24] = Color.Lerp(night, day, daylight(h));
			}
		}
		return colours;
	}

	/// <summary>
	/// Three sky bands per hour: horizon (+0), middle (+1) and top (+2).
	/// </summary>
	private static Color[] buildSkyGrading()
	{
		Color[] bands = { new Color(0.85f, 0.9f, 1f), new Color(0.6f, 0.78f, 1f), new Color(0.35f, 0.55f, 0.95f) };
		Color[] colours = new Color[72];
		for (int h = 0; h < 24; h++)
		{
			for (int b = 0; b < 3; b++)
			{
				Color night = new Color(bands[b].r * 0.1f, bands[b].g * 0.1f, bands[b].b * 0.25f);
				colours[h * 3 + b] = Color.Lerp(night, bands[b], daylight(h));
			}
		}
		return colours;
	}

	private static float daylight(int hour)
	{
		if (hour >= 7 && hour <= 18)
			return 1f;
		if (hour == 5 || hour == 20)
			return 0.3f;
		if (hour == 6 || hour == 19)
			return 0.65f;
		return 0f;
	}
}

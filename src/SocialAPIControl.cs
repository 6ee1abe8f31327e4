/*
 * Wraps the SocialApiManager singleton so the game can log in, save and load its cloud save, fetch
 * the server time and version, link a Facebook account, and check whether a newer build is
 * required. Each request method subscribes a success and a failure handler just before calling the
 * manager. Each completion handler, except the critical-error one, then removes both handlers and
 * records the outcome in the public bool and int fields, which callers read. The object pbs
 * carries results into other game systems: menus, coins, tutorial and prefs. loadGame stores its
 * init argument, and the load handler later uses it to pick one of two prefs paths.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Veltalia.SocialApi;

/// <summary>
/// Start and OnDestroy keep the critical-error subscription for exactly this component's lifetime;
/// every other subscription is made per request.
/// </summary>
public class SocialAPIControl : MonoBehaviour
{
	/// <summary>
	/// Supplies the version data, local build version, menus, coins, Facebook state and tutorial
	/// hooks that the handlers write into; it must be assigned before any handler runs.
	/// </summary>
	public PlayerBehaviourScript pbs;
	/// <summary>
	/// These three stay "x" until a load made with init false reads them from the server save's
	/// metadata.
	/// </summary>
	public string lastServerSaveTime = "x";
	public string lastServerSaveDevice = "x";
	public string lastServerSaveDeviceID = "x";
	/// <summary>
	/// Status flags that only this class writes; login reads gameLinkingFB and attemptGameLoad back
	/// to refuse overlapping work.
	/// </summary>
	public bool loggedIntoSocialAPI = false;
	public bool loginToSocialAPIFailed = false;
	public bool gameLoadFailed = false;
	public bool noGameSave = false;
	public bool gameSaveFailed = false;
	public bool gameModifiedExternally = false;
	public bool gameLoadSucceeded = false;
	public bool gameSaveSucceeded = false;
	public bool gameLinkingFB = false;
	public bool gameLinkedToFB = false;
	public bool gameFailedLinkToFB = false;
	public int gameSaveSize = 0;
	public bool attemptGameLoad = false;
	public bool serverTimeReceived = false;
	public bool gettingServerTime = false;
	/// <summary>
	/// Deadlines stored as Time.time plus 5 or 10 seconds by login, loginWithUUID and loadGame;
	/// nothing in this class compares against them.
	/// </summary>
	public float socialAPILoginTimeout = 0f;
	public float socialAPILoadGameTimeout = 0f;
	public bool supportRestore = false;
	public bool introPlayed = false;
	
	private WWW www;
	private int getVersioning = 1;
	public bool getLatestGameVersion = false;
	private int fileVersionExists = 0;
	private string googleTestURL = "https://cdn.example/vt/google/test/currentVersion";
	private string amazonTestURL = "https://cdn.example/vt/amazon/test/currentVersion";
	private string iosTestURL = "https://cdn.example/vt/ios/test/currentVersion";
	private string googleLiveURL = "https://cdn.example/vt/google/live/currentVersion";
	private string amazonLiveURL = "https://cdn.example/vt/amazon/live/currentVersion";
	private string iosLiveURL = "https://cdn.example/vt/ios/live/currentVersion";
	private string fd = string.Empty;
	private byte[] tb = new byte[2];
	public string updateString = string.Empty;
	private int cacheVersion = 1;
	private int fileVersion = 1;
	private string lastLoadedVersionText = string.Empty;
	private string saveGameData = string.Empty;
	/// <summary>
	/// Holds the object last passed to SaveGameData or last read by a successful load; it is null
	/// until one of those happens, and getServerSaveData depends on it.
	/// </summary>
	private ExampleSaveGameData m_SaveData = null;
	/// <summary>
	/// Copy of loadGame's init argument, read by HandleOnGameDataLoaded to choose which prefs path
	/// handles the loaded string.
	/// </summary>
	private bool firstTimeInit = false;
	/// <summary>
	/// Whole seconds from DateTime's zero point, taken from the device's UTC clock when the server
	/// time arrived.
	/// </summary>
	public long serverTimeReceivedAt = 0;
	
	
	/// <summary>
	/// Object serialized by SaveGameData and read back through JsonFx; the game's own save travels
	/// as the data string, and the other fields keep their constructor defaults.
	/// </summary>
	public class ExampleSaveGameData
	{
		/// <summary>
		/// The m_ currency.
		/// </summary>
		public int currency;
		
		/// <summary>
		/// The is a bool.
		/// </summary>
		public bool isABool;
		
		public string data;
		public int[] inf;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SocialAPIControl.ExampleSaveGameData"/> class.
		/// </summary>
		public ExampleSaveGameData()
		{
			// inf holds four ints: the first three stay 0 and the last is 1.
			inf = new int[4];
			inf[3] = 1;
			currency = 0;
			isABool = true;
			data = "Test data";
		}
	}
	
	void Start(){
		SocialApiManager.Instance.OnCriticalErrorEvent += HandleOnCriticalErrorEvent;
	}
	
	void OnDestroy(){
		SocialApiManager.Instance.OnCriticalErrorEvent -= HandleOnCriticalErrorEvent;
	}
	
	
	
	private void Log(string s){
		UnityEngine.Debug.Log(s);
	}

	public void getGame(){
	}
	
	/// <summary>
	/// Arms a single run of getCurrentGameVersionUpdate and resets the versioning counters.
	/// </summary>
	public void setGetCurrentGameVersion(){
		getLatestGameVersion = true;
		getVersioning = 1;
		fileVersion = 1;
		fileVersionExists = 0;
	}

	private static bool IsValidVersionFormat(string versionString)
	{
		string[] versionParts = versionString.Split ('.');
		return versionParts.Length == 3;
	}

	public void getCurrentGameVersionUpdate(){
		// One-shot guard: the flag is cleared right away, so a later call does nothing until
		// setGetCurrentGameVersion runs again.
		if (!getLatestGameVersion)
			return;
		
		getLatestGameVersion = false;
		string serverVersion = pbs.swrve.versionMinVersion;
		// "-1" is the value that marks a failed fetch here, so the update check is abandoned with
		// ForceUpdate cleared.
		if (serverVersion == "-1") {
			Debug.LogError("Couldn't get latest version from Swrve");
			PreviewLabs.PlayerPrefs.SetBool("ForceUpdate", false);
			return;
		}
		
		string buildVersion = pbs.getLocalVersion();

		// Each ':'-separated piece of the notes fills one text slot after the two header slots.
		// For example, "Fixes:New map" gives 2 pieces, so newVersionTextAmount becomes 4 and slots
		// 2 and 3 hold the notes.
		string [] nn = pbs.swrve.versionNotes.Split (':');
		string updateText = "info";
		// The update type is "info" with no update button, "optional" when a dismiss button is
		// also offered, and "force" otherwise.
		if (pbs.swrve.versionUpdateButton)
		{
			updateText = pbs.swrve.versionDismissButton ? "optional" : "force";
		}
		pbs.menuControl.newVersionTextAmount = nn.Length+2;
		pbs.menuControl.newVersion = serverVersion;
		pbs.menuControl.newVersionText[0] = serverVersion;
		pbs.menuControl.newVersionText[1] = updateText;
		
		for(int ii=0;ii<nn.Length;ii++){
			pbs.menuControl.newVersionText[ii+2] = nn[ii];
		}
		
		Debug.Log("Server version available = "+pbs.menuControl.newVersionText[0]);
		
		System.Version serverVersionNumber = null;
		System.Version buildVersionNumber = null;
		bool isError = false;

		// A malformed server or build version, or one of the listed server versions, sets isError,
		// which is then handled exactly like being up to date.
		if (!IsValidVersionFormat(serverVersion))
		{
			isError = true;
		}
		else if (!IsValidVersionFormat(buildVersion))
		{
			isError = true;
		}
		else if (serverVersion == "0.6.1" || serverVersion == "0.7.4") // test run
		{
			isError = true;
		}
		else
		{
			serverVersionNumber = new System.Version(serverVersion);
			buildVersionNumber = new System.Version(buildVersion);
		}

		// For example, build 1.2.0 against server 1.3.0 compares lower and opens the versioning
		// menu, while 1.3.0 against 1.3.0 counts as no update. ForceUpdate is only ever cleared
		// here and never set.
		if (isError || buildVersionNumber >= serverVersionNumber)
		{
			Debug.Log("No update needed");
			PreviewLabs.PlayerPrefs.SetBool("ForceUpdate", false);
		}
		else
		{
			Debug.Log("Update required!");
			pbs.hudcontrol.activateVersioningMenu();
		}
	}
	
	public void login(){
		// Login is refused while a Facebook link or a game load is still waiting on its handler.
		if (gameLinkingFB || attemptGameLoad)
			return;
		
		Debug.Log("Veltalia LOGIN TO SOCIAL API START");
		loggedIntoSocialAPI = false;
		socialAPILoginTimeout = Time.time + 5f;
		
		// The handlers are added on every call and removed only when one of them fires.
		SocialApiManager.Instance.OnLoginSuccessful += HandleOnLoginSuccessful;
		SocialApiManager.Instance.OnLoginFailed += HandleOnLoginFailed;
		
		// The game key follows the build store; the version string and server are fixed, and Init
		// starts the login.
		if (pbs.isAmazonBuild()) {
			SocialApiManager.Instance.Settings.GameKey = "GAME_KEY_AMAZON";
		}else{
			SocialApiManager.Instance.Settings.GameKey = "GAME_KEY_GOOGLE";
		}
		
		SocialApiManager.Instance.Settings.GameVersion = "0.0.3.7";
		SocialApiManager.Instance.Settings.Server = "https://api.example";
		SocialApiManager.Instance.Init();
	}

	public void loginWithUUID(int platform, string uuid){
		loggedIntoSocialAPI = false;
		socialAPILoginTimeout = Time.time + 5f;
		
		SocialApiManager.Instance.OnLoginSuccessful += HandleOnLoginSuccessful;
		SocialApiManager.Instance.OnLoginFailed += HandleOnLoginFailed;
		
		// Platform 0 and 1 get their own keys, and any other value falls back to the Amazon key;
		// the uuid is passed to Init.
		if (platform == 0) {
			SocialApiManager.Instance.Settings.GameKey = "GAME_KEY_GOOGLE";
		}else if (platform == 1) {
			SocialApiManager.Instance.Settings.GameKey = "GAME_KEY_PLATFORM_1";
		}else{
			SocialApiManager.Instance.Settings.GameKey = "GAME_KEY_AMAZON";
		}
		
		SocialApiManager.Instance.Settings.GameVersion = "0.0.3.7";
		SocialApiManager.Instance.Settings.Server = "https://api.example";
		SocialApiManager.Instance.Init(uuid);
	}

	/// <summary>
	/// Saves the game data to the Veltalia Social API.
	/// </summary>
	/// <param name='saveData'>
	/// Save data for veltalia
	/// </param>
	public void saveGame(string saveData) {
		// A fresh object is built on every save, so only data carries the caller's state and the
		// other fields go out at their defaults.
		m_SaveData = new ExampleSaveGameData();
		m_SaveData.data = saveData;
		if (m_SaveData != null)
		{
			// The handlers are subscribed before the call so that a result raised during
			// SaveGameData is not missed.
			SocialApiManager.Instance.OnSaveSuccess += HandleOnSaveSuccess;
			SocialApiManager.Instance.OnSaveFailed += HandleOnSaveFailed;
			SocialApiManager.Instance.SaveGameData(m_SaveData);
		}
		else
		{
			Log("Save failed; Nothing to save!");			
		}
	}
	
	public void loadGame(bool init){
		UnityEngine.Debug.Log(" Veltalia Social API Load Game Data..." + init);
			
		firstTimeInit = init;
		socialAPILoadGameTimeout = Time.time + 10f;
		// Clearing the earlier results first keeps a stale success or failure from being read as
		// this load's result. attemptGameLoad stays true, blocking login, until a load handler
		// clears it.
		gameLoadFailed = false;
		gameLoadSucceeded = false;
		gameModifiedExternally = false;
		attemptGameLoad = true;
		noGameSave = false;
		gameSaveSize = 0;
		introPlayed = false;
		
		
		SocialApiManager.Instance.OnGameDataLoaded += HandleOnGameDataLoaded;
		SocialApiManager.Instance.OnGameDataLoadFail += HandleOnGameDataLoadFail;
		SocialApiManager.Instance.LoadGameData();
		
		
	}
		
	
	/// <summary>
	/// serverTimeReceived becomes true only on success; gettingServerTime is cleared on both
	/// outcomes.
	/// </summary>
	public void getServerTime(){
		UnityEngine.Debug.Log("Veltalia get server time...");
		serverTimeReceived = false;
		gettingServerTime = true;
		SocialApiManager.Instance.OnGetTimeFailed += HandleOnGetTimeFailed;
		SocialApiManager.Instance.OnServerTimeRecieved += HandleOnServerTimeReceived;
		SocialApiManager.Instance.GetServerTime();
	}

	
	public void getServerVersion(){
		UnityEngine.Debug.Log("Veltalia get server version...");
		SocialApiManager.Instance.OnGetVersionFailed += HandleOnGetVersionFailed;
		SocialApiManager.Instance.OnServerVersionRecieved += HandleOnServerVersionReceived;
		SocialApiManager.Instance.GetServerVersion();
	}
	
	public void LinkFacebookAccount(string id, string tkn, string fname, string lname){
		// gameLinkingFB blocks login until one of the link handlers runs.
		gameLinkingFB = true;
		gameLinkedToFB = false;
		gameFailedLinkToFB = false;
		Log("Veltalia Link Facebook Account..."+id+" "+fname+" "+lname);
		SocialApiManager.Instance.OnFacebookAccountLinked += HandleOnFacebookAccountLinked;
		SocialApiManager.Instance.OnFacebookAccountLinkFailed += HandleOnFacebookAccountLinkFailed;
		SocialApiManager.Instance.UpdateFacebookAccountInformation(id, tkn, fname, lname);
	}

	public string getServerUUID(){
		return SocialApiManager.Instance.getServerUUID();
	}

	public string getUUID(){
		return SocialApiManager.Instance.getUUID();
	}

	#region EventHandler
	
	private void HandleOnFacebookAccountLinkFailed(ClientError error)
	{
		SocialApiManager.Instance.OnFacebookAccountLinked -= HandleOnFacebookAccountLinked;
		SocialApiManager.Instance.OnFacebookAccountLinkFailed -= HandleOnFacebookAccountLinkFailed;
		
		Log("Link Facebook failed with error: " + error.ErrorCode + ": " + error.ErrorMessage);
		gameLinkingFB = false;
		gameLinkedToFB = false;
		gameFailedLinkToFB = true;
	}
	
	/// <summary>
	/// Success marks Facebook as synced. When the server reports new data, it flags external play
	/// and restarts the sync phase at 0.
	/// </summary>
	private void HandleOnFacebookAccountLinked(bool bNewData)
	{
		SocialApiManager.Instance.OnFacebookAccountLinked -= HandleOnFacebookAccountLinked;
		SocialApiManager.Instance.OnFacebookAccountLinkFailed -= HandleOnFacebookAccountLinkFailed;
		
		gameLinkingFB = false;
		gameLinkedToFB = true;
		Log("Veltalia Facebook Account linked successfully! New Data: "+bNewData);
		pbs.menuControl.restoreGame = false;
		//
		// UPDATE FB SOCIAL API
		//
		pbs.FBSynched = true;
		pbs.fb.IsLinkedToFB = true;
		if(bNewData){
			pbs.testForExternalPlay = true;
			pbs.FBSyncPhase = 0;
			Debug.Log("VT: Veltalia New FB Game Data Save Found!!");
		}
		//
		// Check to see if already been paid for this
		//
		if(PreviewLabs.PlayerPrefs.GetBool("FBPAID") == false){
			if(!pbs.fb.IsPostingScreenshot){
			pbs.townFeatureUI.closeUI();
			pbs.hudcontrol.menuActivated = 22;  // Here's our free Coins!
			}
			pbs.hudcontrol.addToCoins(500);   // Give 500 gold coins
			pbs.hudcontrol.showMessage("500 Coins granted for Facebook Login!",2f,false);
			PreviewLabs.PlayerPrefs.SetBool("FBPAID", true);
			pbs.tutorialControl.setTutorialPoint(29);

			// Setting allowRestore in case the following situation:
			// User plays the game, then play offline, then log into FB again to record their score
			// allowRestore will allow the user to login with this FB account
			pbs.allowRestore = true;  
		}
	}
	
	/// <summary>
	/// Handled like a failed login; this handler stays subscribed until OnDestroy.
	/// </summary>
	private void HandleOnCriticalErrorEvent()
	{
		Log("Veltalia API CRITICAL ERROR! Restart game ASAP.");
		loggedIntoSocialAPI = false;
		loginToSocialAPIFailed = true;
	}

	private void HandleOnGetTimeFailed(ClientError error)
	{
		SocialApiManager.Instance.OnGetTimeFailed -= HandleOnGetTimeFailed;
		SocialApiManager.Instance.OnServerTimeRecieved -= HandleOnServerTimeReceived;
		
		Log("Veltalia Get Server Time Failed!");
		gettingServerTime = false;
	}
	
	private void HandleOnGetVersionFailed(ClientError error)
	{
		SocialApiManager.Instance.OnGetVersionFailed -= HandleOnGetVersionFailed;
		SocialApiManager.Instance.OnServerVersionRecieved -= HandleOnServerVersionReceived;
		
		Log("Veltalia Get Server Time Failed!");
		gettingServerTime = false;
	}

	private void HandleOnServerTimeReceived(DateTime dt)
	{
		SocialApiManager.Instance.OnGetTimeFailed -= HandleOnGetTimeFailed;
		SocialApiManager.Instance.OnServerTimeRecieved -= HandleOnServerTimeReceived;
		
		Log("Veltalia Get Server Time Succeeded!"+dt);
		// Converts ticks to whole seconds; dividing by 86400 seconds per day then gives a
		// whole-day count from the same zero point, so 172800 seconds gives 2.
		pbs.serverTime = dt.Ticks/TimeSpan.TicksPerSecond;
		pbs.serverDayOfYear = pbs.serverTime / 86400L;
		Debug.Log("Veltalia Local Time = "+pbs.systemTime);
		Debug.Log("Veltalia Server Time = "+dt.Ticks/TimeSpan.TicksPerSecond);
		Debug.Log("Veltalia Server Day Of Year = "+pbs.serverDayOfYear);
		
		serverTimeReceived = true;
		gettingServerTime = false;

		this.serverTimeReceivedAt = System.DateTime.UtcNow.Ticks/TimeSpan.TicksPerSecond;

	}

	private void HandleOnServerVersionReceived(string version)
	{
		SocialApiManager.Instance.OnGetVersionFailed -= HandleOnGetVersionFailed;
		SocialApiManager.Instance.OnServerVersionRecieved -= HandleOnServerVersionReceived;
		
		UnityEngine.Debug.Log("Veltalia Server Version = "+ version);
	}
	
	private void HandleOnLoginSuccessful(string uuid)
	{
		SocialApiManager.Instance.OnLoginSuccessful -= HandleOnLoginSuccessful;
		SocialApiManager.Instance.OnLoginFailed -= HandleOnLoginFailed;
		
		UnityEngine.Debug.Log("Veltalia Login To Veltalia Social API successful!");
		loggedIntoSocialAPI = true;
		loginToSocialAPIFailed = false;
	}
	
	private void HandleOnLoginFailed(ClientError error)
	{
		SocialApiManager.Instance.OnLoginSuccessful -= HandleOnLoginSuccessful;
		SocialApiManager.Instance.OnLoginFailed -= HandleOnLoginFailed;
		
		UnityEngine.Debug.Log("Login To Veltalia Social API  failed with error: " + error.ErrorCode + ": " + error.ErrorMessage);
		
		// Reachability is only logged; the flags below are set the same way either way.
		if(Application.internetReachability == NetworkReachability.NotReachable){
			UnityEngine.Debug.Log("Veltalia No Connectivity!");
		}else{
			UnityEngine.Debug.Log("Veltalia Connectivity is OK");
		}
		
		loggedIntoSocialAPI = false;
		loginToSocialAPIFailed = true;
	}
	
	/// <summary>
	/// Handlers are removed first, so a second event from the manager is ignored.
	/// </summary>
	private void HandleOnGameDataLoaded(string data, bool mod)
	{
		introPlayed = false;
		
		UnityEngine.Debug.Log("Veltalia API Save Data Loaded OK! mod = "+mod);
		SocialApiManager.Instance.OnGameDataLoaded -= HandleOnGameDataLoaded;
		SocialApiManager.Instance.OnGameDataLoadFail -= HandleOnGameDataLoadFail;

		// If data is not valid JSON for this type, the load is reported as failed and
		// attemptGameLoad is cleared, so login() is not blocked.
		ExampleSaveGameData loaded = null;
		try {
			loaded = JsonFx.Json.JsonReader.Deserialize<ExampleSaveGameData>(data);
		} catch (Exception e) {
			Log("Veltalia API Save Data could not be read: " + e.Message);
		}
		if (loaded == null || loaded.data == null) {
			gameLoadFailed = true;
			gameLoadSucceeded = false;
			attemptGameLoad = false;
			return;
		}
		// Only a parsed object with non-null data replaces m_SaveData; a failed parse leaves the
		// previous one in place.
		m_SaveData = loaded;
		saveGameData = m_SaveData.data;
	
		gameLoadFailed = false;
		attemptGameLoad = false;
		noGameSave = false;
		gameLoadSucceeded = true;
		gameModifiedExternally = mod;
		gameSaveSize = saveGameData.Length;

		// With init false, the string goes to handleServerLoad2 and the save's metadata is read
		// through the ...2 getters. With init true, it goes to handleServerLoad, Intro is read
		// with plain GetBool, and the loaded size is recorded.
		if(firstTimeInit == false){
		PreviewLabs.PlayerPrefs.handleServerLoad2(saveGameData);
		lastServerSaveTime = PreviewLabs.PlayerPrefs.GetString2("ServerSaveTime");
		lastServerSaveDevice = PreviewLabs.PlayerPrefs.GetString2("ServerSaveDevice");
		lastServerSaveDeviceID = PreviewLabs.PlayerPrefs.GetString2("DeviceUUID");
		supportRestore = PreviewLabs.PlayerPrefs.GetBool2("Support");
		introPlayed = PreviewLabs.PlayerPrefs.GetBool2("Intro");
		}else{
		
		PreviewLabs.PlayerPrefs.handleServerLoad(saveGameData);
		introPlayed = PreviewLabs.PlayerPrefs.GetBool("Intro");
		PreviewLabs.PlayerPrefs.lastLoadedFileSize = saveGameData.Length;
		
		
		UnityEngine.Debug.Log("Game loaded from server!");
		}
	}
	
	/// <summary>
	/// Needs m_SaveData set by an earlier saveGame or successful load.
	/// </summary>
	public void getServerSaveData(){
		PreviewLabs.PlayerPrefs.handleServerLoad(m_SaveData.data);
		
	}
	
	private void HandleOnGameDataLoadFail(ClientError error)
	{
		SocialApiManager.Instance.OnGameDataLoaded -= HandleOnGameDataLoaded;
		SocialApiManager.Instance.OnGameDataLoadFail -= HandleOnGameDataLoadFail;
		
		gameLoadFailed = true;
		gameLoadSucceeded = false;
		attemptGameLoad = false;
		
		UnityEngine.Debug.Log("Veltalia API Game Data Load Fail: "+ error.ErrorCode + ": " + error.ErrorMessage);
		
		// A ResourceNotFound code also sets noGameSave, so callers can tell "no save yet" apart
		// from other failures; gameLoadFailed is still true.
		if(error.ErrorCode.ToString().Contains("ResourceNotFound")){
		noGameSave = true;
		}
	}
	
	private void HandleOnSaveSuccess()
	{
		SocialApiManager.Instance.OnSaveSuccess -= HandleOnSaveSuccess;
		SocialApiManager.Instance.OnSaveFailed -= HandleOnSaveFailed;
		
		gameSaveFailed = false;
		gameSaveSucceeded = true;
		
		// Records the manager's save hash and marks that a server save exists.
		PreviewLabs.PlayerPrefs.SetString("ServerSaveHash", SocialApiManager.Instance.getSaveHash());		
		PreviewLabs.PlayerPrefs.SetBool("ServerSave", true);
		string d = System.DateTime.Now.ToLongDateString();
		// TimeOfDay is cut at its first dot, so "14:05:09.1234567" becomes "14:05:09" and the
		// stored text reads "<long date> at 14:05:09" in device local time.
		string t = System.DateTime.Now.TimeOfDay.ToString();
		int dot = t.IndexOf(".");
		if (dot >= 0) t = t.Remove(dot);
		PreviewLabs.PlayerPrefs.SetString("ServerSaveTime", d+" at "+t);
		PreviewLabs.PlayerPrefs.SetString("ServerSaveDevice", SystemInfo.deviceModel);
		
		
		UnityEngine.Debug.Log("Veltalia API Save Succeeded!");
	}
	
	private void HandleOnSaveFailed(ClientError error)
	{
		SocialApiManager.Instance.OnSaveSuccess -= HandleOnSaveSuccess;
		SocialApiManager.Instance.OnSaveFailed -= HandleOnSaveFailed;
		
		// Only the flags change on failure; the stored save hash and time keep their earlier
		// values.
		gameSaveFailed = true;
		gameSaveSucceeded = false;
		
		UnityEngine.Debug.Log("Veltalia API Save Failed with error: " + error.ErrorCode + ": " + error.ErrorMessage);
	}
	#endregion
	
}

/*
 * Lays out and drives the game's menu and popup layer. Start converts fixed design sizes into
 * pixels for the current screen. It does this with separate horizontal and vertical scale factors,
 * then sets every menu's Y position to minus the screen height. Update switches between menu music
 * and the game's music, based on whether the HUD reports an active menu. It stays idle until pbs
 * is ready. updateMenuUI waits until menuDelay has passed, then runs either the popup or the open
 * menu, and runs the close step when the open-menu step returns true.
 */
using UnityEngine;
using System;
using JsonFx.Json;
using ICSharpCode.SharpZipLib.GZip;
using Facebook.Unity;

public partial class MenuControl : MonoBehaviour {

	/// <summary>
	/// Shared game object; the code here reads its ready flag, iPad check, sound controller and HUD
	/// controller.
	/// </summary>
	public PlayerBehaviourScript pbs;

	public Texture[] buttons;
	public GUITexture[] menuTextures;

	private Menus menuOpen;
	private Menus menuOpenPending;
	private Menus menuClose;
	/// <summary>
	/// Update checks lastMenuOpen before menuOpen, so a tutorial, capital-projects or Facebook last
	/// menu overrides the settings-menu case.
	/// </summary>
	private Menus lastMenuOpen;

	private float uiTitleWidth = 250.9f;
	private float uiTitleHeight = 54.6f;
	
	/// <summary>
	/// One Y position per menu slot; the 26 here must match the hard-coded loop bound in Start.
	/// </summary>
	private float[] menuYPos = new float[26];
	/// <summary>
	/// Design-space size, multiplied in place by xoff and yoff in Start; on a 1024x768 non-iPad
	/// screen this becomes 716.8 by 512.4 * 1.28 ≈ 655.9 pixels.
	/// </summary>
	private float menuWidth = 716.8f;
	private float menuHeight = 512.39996f;
	
	private float menuXPos;
	private float menuYPosStop;
	private float menuYPosStop2;
	
	private float popupWidth = 552f;
	private float popupHeight = 350f;
	private float popupXPos;
	private float popupTextXOffset;
	private float menuExitOffsetX = 640f;
	private float menuExitOffsetY = 420f;
	private float menuExitSizeX = 120f;
	private float menuExitSizeY = 120f;
	private float xoff;
	private float yoff;

	public GUIText popupDescription, capitalProjectsDescription;
	public GUITexture capitalProjectsConfirmButton, capitalProjectsCancelButton;
	public GUIText popupCost, popupQuestion;
	public Texture popupCoin;
	public Texture busy;

	private int buttonResponse = -1;
	private ButtonTypes popupButton1, popupButton2;
	private float confirmButtonX, cancelButtonX;
	private float buttonWidth, buttonHeight;
	public GUITexture confirmButton, cancelButton;
	public GUITexture backgroundGreyout;
	public GUITexture facebookButton;
	public GUIText postingToFacebook;
	public GUITexture twitterButton;
	public GUITexture menuTitle;
	private float facebookButtonWidth = 210f;
	private float facebookButtonHeight = 50f;
	private float facebookButtonX, facebookButtonY;
	public GUITexture screenShot;
	public GUITexture screenShotFrame;
	public Texture pictureFrame;
	public Texture infoBackTexture;
	public Texture infoBackTexture2;
	public Texture tutorialTitleTexture;
	private float busySymbolRot;

	public GUITexture townHallStatsButton;
	public GUITexture townHallStatsTitle;
	public GUITexture townHallStatsIcon;
	public GUITexture townHallTownButton;
	public GUITexture townHallTownTitle;
	public GUITexture townHallTownIcon;
	public GUITexture townHallAdoptionButton;
	public GUITexture townHallAdoptionTitle;
	public GUITexture townHallAdoptionIcon;
	public GUITexture townHallOrdinancesButton;
	public GUITexture townHallOrdinancesTitle;
	public GUITexture townHallOrdinancesIcon;
	public GUITexture townHallMenuTitle;

	public GUITexture pauseMenuSocialButton;
	public GUITexture pauseMenuSocialTitle;
	public GUITexture pauseMenuSocialIcon;
	public GUITexture pauseMenuSettingsButton;
	public GUITexture pauseMenuSettingsTitle;
	public GUITexture pauseMenuSettingsIcon;
	public GUITexture pauseMenuCoinsButton;
	public GUITexture pauseMenuCoinsTitle;
	public GUITexture pauseMenuCoinsIcon;
	public GUITexture pauseMenuHelpButton;
	public GUITexture pauseMenuHelpTitle;
	public GUITexture pauseMenuHelpIcon;
	public GUITexture pauseMenuMenuTitle;

	public GUITexture[] coinsMenuButtons;
	public GUIText[] coinsMenuCosts;
	private int coinsBoughtIndex;
	public Texture[] coinsIcons;
	public GUITexture coinsMenuTitle;

	public GUITexture coinsMenu1Icon;
	public GUIText coinsMenu1Title;
	public GUIText coinsMenu1Title2;
	public GUITexture coinsMenu2Icon;
	public GUIText coinsMenu2Title;
	public GUIText coinsMenu2Title2;
	public GUITexture coinsMenu3Icon;
	public GUIText coinsMenu3Title;
	public GUIText coinsMenu3Title2;
	public GUITexture coinsMenu4Icon;
	public GUIText coinsMenu4Title;
	public GUIText coinsMenu4Title2;
	public GUITexture coinsMenu5Icon;
	public GUIText coinsMenu5Title;
	public GUIText coinsMenu5Title2;
	public GUITexture coinsMenu6Icon;
	public GUIText coinsMenu6Title;
	public GUIText coinsMenu6Title2;
	public GUIText coinsMenuWait;
	public GUITexture coinsMenuCancelButton;

	public GUIText bankBalance1, bankBalance2, bankBalance3, bankBalance4, bankBalance1a, bankBalance2a, bankBalance3a, bankBalance4a, bankBalance5;
	public GUITexture[] bankBalanceBars;
	public GUITexture bankBalanceGraphBack;
	public GUITexture[] bankBalanceGraph;
	/// <summary>
	/// Seven green shades: green stays at 0.8 while red and blue rise together from 0.1 to 0.4 in
	/// steps of 0.05.
	/// </summary>
	private UnityEngine.Color[] bbCols = new UnityEngine.Color[] {new Color(0.1f, 0.8f, 0.1f), new Color(0.15f, 0.8f, 0.15f), new Color(0.2f, 0.8f, 0.2f), new Color(0.25f, 0.8f, 0.25f), new Color(0.3f, 0.8f, 0.3f), new Color(0.35f, 0.8f, 0.35f), new Color(0.4f, 0.8f, 0.4f)};
	public GUITexture bankBalanceTitle;
	public GUIText bankBalanceLeft, bankBalanceRight;

	public GUITexture adoptionTitle;
	public GUIText adoptionText;
	public GUITexture adoptionConfirmButton, adoptionCancelButton;

	public GUITexture[] helpPanels;
	public GUIText[] helpTexts;
	public GUITexture arrow;
	public GUITexture helpTitle;

	public GUIText successorText;

	public GUITexture settingsMenuTitle;
	public GUITexture[] settingsBars;
	public GUITexture[] settingsBarsKnobs;
	public GUIText[] volumeText;
	public GUIText[] debugText;
	public GUITexture[] debugKnobs;
	public Texture[] settingsOnOff;
	
	public Texture mayorHistoryTitle, taskReviewTitle, supportTitle, foodStatusTitle, townBeautyTitle, fbLogin, supportButton, messageRecap, updateButton, restorePurchases;
	
	public GUITexture ordinanceMenuTitle;
	public GUITexture[] ordinanceBars;
	public GUITexture[] ordinanceCoins;
	public GUITexture[] ordinanceTicks;
	public GUIText ordinanceSelect;
	public GUIText[] ordinances;
	public GUIText[] ordinanceCost;
	
	/// <summary>
	/// Parallel to ordinancesEnabled: six ordinances at 750 each, all starting disabled.
	/// </summary>
	private int[] ordinancesCost = new int[]{750, 750, 750, 750, 750, 750};
	private bool[] ordinancesEnabled = new bool[6];
	
	public GUITexture townStatsTitle;
	private int[] townStatsValues = new int[60];
	
	public int[] debugSet = new int[8];
	private int[] settingsDown = new int[2];

	private int tapToDebugCount;
	
	private bool busyOn;
	private float bonusCounter;
	
	private float[] purchaseCoords = new float[128];
	
	public bool postToFacebook;
	public bool postToTwitter;
	public float delayBeforeInput;
	private float tryReconnectToInternet;
	private float tryReconnectToGogii;
	public bool timeProblem;
	
	// Restore popup
	private bool startRestoringGame;
	private float restoringPurchases;
	
	// message popup
	private bool enterMessage;
	private float enterMessageY;
	
	public string skuJustBought = "";
	public string message = "";
	private int startOver;
	
	private bool menuMusicPlaying;
	private int currentMusicPlaying;

	/// <summary>
	/// Codes for where a queued message came from, stored per entry in messageSourceList alongside
	/// the text in messageSourceRepList; both lists hold 128 entries.
	/// </summary>
	private int MESSAGE_FROM_TUTORIAL = 1, MESSAGE_FROM_QUEST1 = 2, MESSAGE_FROM_QUEST2 = 3;
	private int[] messageSourceList = new int[128];
	private string[] messageSourceRepList = new string[128];
	public float menuDelay;
	
	private bool restoreMessageOn;
	private float restoreMessageTimeout;
	private string restoreMessage = "";
	
	// task review
	private string[] reviewList = new string[32];
	public int reviewListTot;
	
	private float facebookLinkYPos;
	private float supportLinkYPos;
	private float loadGameFromCloudYPos;
	private float facebookLoginYPos;
	private float UUIDYPos;
	
	// new version
	public String newVersion = "0.6.0";
	public String[] newVersionText = new string[8];
	public int newVersionTextAmount;

	public bool restoreGame;
	public bool restoreGameAfterFB;
	public int messageListTot;

	private bool popupCantAfford;
	private bool popupMenuOn;
	private bool closePopup;

	private bool scrollDown;
	private bool scrolling;
	private float scrollY;
	private float scrollYMomentum;
	private float scrollYPMouse;
	private float scrollYP;
	private float scrollStartY;
	private float scrollLimit;
	private bool scrollLeft;
	private float scrollX;
	private float scrollXMomentum;
	private float scrollXPMouse;
	private float scrollXP;
	private float scrollStartX;
	private float scrollLimitX;
	private float helpScreenPos;

	private int ordinanceChosen = -1;
	
	/// <summary>
	/// Display strings from 3.9 to 6.1 in steps of 0.1, giving 23 entries, so valid indexes run
	/// from 0 to 22.
	/// </summary>
	private string[] interestRatesText = new string[]{ "3.9", "4.0", "4.1", "4.2", "4.3", "4.4", "4.5", "4.6", "4.7", "4.8", "4.9", "5.0", "5.1", "5.2", "5.3", "5.4", "5.5", "5.6", "5.7", "5.8", "5.9", "6.0", "6.1" };

	private int[] tutorialDialogs = new int[]{40, 41, 42, 43, 44, 45, 49, 50, 51, 52, 53};

	void Start () {

		// Width is always measured against 1024, but height against 700 on iPad and 600 elsewhere,
		// so the two axes scale independently; a 1024x768 iPad gives xoff 1 and yoff ≈ 1.097.
		if(pbs.getIsIpad()) {
			xoff = Screen.width / 1024f;
			yoff = Screen.height / 700f;
		}
		else {
			xoff = Screen.width / 1024f;
			yoff = Screen.height / (600f);
		}

		// These multiplications scale the field initialisers in place, so this setup assumes it
		// runs once; running it again would scale every size a second time.
		menuWidth *= xoff;
		menuHeight *= yoff;

		popupWidth *= xoff;
		popupHeight *= yoff;
		
		menuExitOffsetX *= xoff;
		menuExitOffsetY *= yoff;
		
		menuExitSizeX *= xoff;
		menuExitSizeY *= yoff;

		facebookButtonWidth *= xoff;
		facebookButtonHeight *= yoff;

		// Centres the menu; with the 1024x768 non-iPad numbers, menuXPos = (1024 - 716.8) / 2 =
		// 153.6 and menuYPosStop ≈ (768 - 655.9) / 2 ≈ 56.1.
		menuXPos = (Screen.width - menuWidth) / 2;
		menuYPosStop = (Screen.height - menuHeight) / 2;

		// Every menu starts a full screen height into negative Y, so no menu sits in the visible
		// area until something moves it.
		for (int a = 0; a < 26; a++) {
			menuYPos[a] = -(float)Screen.height;
		}

		// Font sizes follow the horizontal scale only and are truncated to int, e.g. a 2048-wide
		// screen gives 56 and a 1000-wide screen gives 27.
		popupDescription.fontSize = (int)(28f * xoff);
		popupCost.fontSize = (int)(28f * xoff);
		popupQuestion.fontSize = (int)(28f * xoff);
		
		postingToFacebook.fontSize = (int)(28f * xoff);

		// Popup button size, in the same scaled pixels as the popup it sits in.
		buttonWidth = 128f * xoff;
		buttonHeight = 52.5f * yoff;
		
		// Title sizes are scaled last, like the other sizes, from their design-space initialisers.
		uiTitleWidth *= xoff;
		uiTitleHeight *= yoff;
	}

	void Update() {

		// Music is left untouched until the player object reports ready.
		if (!pbs.ready) {
			return;
		}

		// This branch is deliberately empty: after these three menus the current music state is
		// kept as it is.
		if(lastMenuOpen == Menus.TUTORIAL_MENU || lastMenuOpen == Menus.CAPITAL_PROJECTS_MENU || lastMenuOpen == Menus.FACEBOOK_MENU) {
		}
		else if (menuOpen == Menus.SETTINGS_MENU) {
			// Runs on every frame the settings menu is open, and clears the flag so menu music
			// restarts once the settings menu closes.
			pbs.sfx.stopMenuMusicPlaying();
			menuMusicPlaying = false;
		}
		else {

			// The flag makes the start happen once per menu activation; the game track that was
			// playing is saved first, before menu music replaces it.
			if (pbs.hudcontrol.isMenuActive() && !menuMusicPlaying) {
				currentMusicPlaying = pbs.sfx.currentMusic;
				pbs.sfx.startMenuMusicPlaying();
				menuMusicPlaying = true;
			}
			// This is the mirror case: once the HUD has no active menu, menu music stops and the
			// flag resets so the next activation starts it again.
			if (!pbs.hudcontrol.isMenuActive() && menuMusicPlaying) {
				menuMusicPlaying = false;
				pbs.sfx.stopMenuMusicPlaying();
			}

		}
	}

	public void updateMenuUI() {

		// menuDelay is an absolute Time.time value, so menus stay frozen until the game clock
		// passes it.
		if(menuDelay > Time.time) {
			return;
		}

		// While a popup is up, the open menu is neither advanced nor closed.
		if (popupMenuOn) {
			updatePopupMenu();
		}
		else {
			// updateMenuOpen's true result is the only trigger for running the close step in this
			// method.
			bool remove = updateMenuOpen();
			if (remove) {
				updateMenuClose();
			}
		}
	}
}

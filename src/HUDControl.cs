using UnityEngine;
using System;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// The heads-up display: the coins, the pockets (a tool tray of 6 slots that is always shown and
/// 24 pocket slots shown while the pockets are open), the storage chest, icon taps and drag and
/// drop, messages, screen fades, the clock of the day and the buttons that open the menus.
/// Screen rects here use the Input origin (bottom-left), as GUITexture.pixelInset does; OnGUI turns
/// them into GUI rects (top-left).
/// </summary>
public class HUDControl : MonoBehaviour {

	/// <summary>
	/// The tool types of the TOOL group: each tool has three levels, base + 0 to 2, which index
	/// townFeatureUI.toolTextures. Levels 0 and 1 wear out; level 2 and the torch never break.
	/// </summary>
	public enum ToolID {
		NET				= 0,
		SHOVEL			= 3,
		MACHETE			= 6,
		PICKAXE			= 9,
		WATERINGCAN		= 12,
		AXE				= 15,
		TORCH			= 18
	};

	/// <summary>
	/// The object groups. The values are stored as ints in the saves, the dropped objects, the
	/// store lists and the NPC favours (NPCControl.favourTypes casts straight to this), so they
	/// must not be renumbered. Aliases: a dropped tool (ROD) is a TOOL, FOOD01 is a SEED handed
	/// over by a townsperson, FRUITVEG is FRUITANDVEG.
	/// </summary>
	public enum UIObjectID {
		TOOL			= 0,
		SEED			= 1,
		PLANT			= 2,
		FURNITURE		= 3,
		WALLPAPER		= 4,
		FLOORING		= 5,
		MALECLOTHES		= 6,
		BUG				= 7,
		MINERAL			= 8,
		COIN			= 9,
		SCROLL			= 10,
		GARDENING		= 11,
		PAINTING		= 12,
		HOUSE			= 13,
		DEED			= 14,
		DEMOLITION		= 15,
		MISCROOM		= 16,
		FEMALECLOTHES	= 17,
		BALLOON			= 18,
		QUEST_OBJECTS	= 19,
		FRUITANDVEG		= 20,
		VEGSEEDPACKS	= 21,
		LOTTERY			= 22,
		LUCKY_CHARM		= 23,
		GLASSES_CASE	= 24,
		ADOPT			= 25,
		SEED_BAG		= 26,
		ROD				= TOOL,
		FOOD01			= SEED,
		FRUITVEG		= FRUITANDVEG
	};

	/// <summary>
	/// Plant ids as the inventory and the plants keep them (PLANTnn is plant id nn).
	/// </summary>
	public enum UIPlantID {
		PLANT00, PLANT01, PLANT02, PLANT03, PLANT04, PLANT05, PLANT06, PLANT07, PLANT08, PLANT09,
		PLANT10, PLANT11, PLANT12, PLANT13, PLANT14, PLANT15, PLANT16, PLANT17, PLANT18, PLANT19,
		PLANT20, PLANT21, PLANT22, PLANT23, PLANT24, PLANT25, PLANT26, PLANT27, PLANT28, PLANT29,
		PLANT30, PLANT31, PLANT32
	};

	public const int TOOLTRAYSLOTS = 6;
	public const int POCKETSLOTS = 30;			// the tool tray (0-5) and 24 pockets (6-29)
	public const int STORAGESLOTS = 250;
	public const int STORAGECOLUMNS = 3;
	public const int STORAGEPAGE = 15;			// 3 columns, 5 rows
	const int LONGMESSAGELENGTH = 80;			// longer messages are shown in the box a tap closes

	// Uses before a level 0 or level 1 tool breaks.
	private int[] toolLife = {50, 150};
	// Store prices by rarity (common, uncommon, rare, special) for flowers; a seed costs half.
	private int[] plantValues = {40, 120, 400, 1000};

	public PlayerBehaviourScript pbs;

	public int coins;
	public int menuActivated = -1;
	public bool hudIsActive;
	public bool UIOpen;
	public int fading;							// 1 fading to black, -1 fading back, 0 still
	public float fadeamount;
	public float fadeSpeed = 1f;
	public bool settingTimeManually;
	public int timeofdayhours = -1;				// -1 until the clock has been read
	public int timeofdayminutes;
	public int timeofdaydays;
	public long timeofdayAdvance;				// seconds added to the real clock by time skips
	public Vector3 playerinsidepos;
	public CharacterGeneration playerBodyHUD;
	public int[] uiIconIsFedex = new int[POCKETSLOTS];	// NPC number + 1 of a delivery, 0 none

	public Font sFont;
	public Texture fadeImage;
	public Texture whiteLine;
	public Texture deedTexture;
	public Texture demolitionTexture;
	public Texture scrollTexture;
	public Texture lotteryTicketTexture;
	public Texture coinTexture;
	public Texture balloonTexture;
	public Texture luckyCharmTexture;
	public Texture glassesCaseTexture;
	public Texture adoptTexture;
	public Texture seedBagTexture;
	public Texture hiddenObjectTexture;
	public Texture[] questObjectTextures;
	public Texture iconBoxTexture;
	public Texture iconSelectedTexture;
	public Texture pocketsButtonTexture;
	public Texture pointerTexture;
	public Texture panelTexture;
	public Texture buttonTexture;
	public Texture messageBoxTexture;

	// Debug panel texts and the mini map's light dot; PlayerBehaviourScript places them.
	public GUIText timeofday;
	public GUIText weatherText;
	public GUIText fpstext;
	public GUIText resetText;
	public GUIText restartText;
	public GUIText memory;
	public GUIText exceptiontext;
	public GUIText playerName;
	public GUITexture debugBackground;
	public GUITexture lightDot;

	// The pockets: one entry per slot, id -1 when empty.
	private int[] uiIconID = new int[POCKETSLOTS];
	private int[] uiIconType = new int[POCKETSLOTS];
	private int[] uiIconColor = new int[POCKETSLOTS];
	private int[] uiIconUsed = new int[POCKETSLOTS];
	private int[] uiIconCount = new int[POCKETSLOTS];
	private long[] uiIconData1 = new long[POCKETSLOTS];
	private int[] uiIconData2 = new int[POCKETSLOTS];

	private int[] storageID = new int[STORAGESLOTS];
	private int[] storageType = new int[STORAGESLOTS];
	private int[] storageColor = new int[STORAGESLOTS];
	private int[] storageUsed = new int[STORAGESLOTS];
	private int[] storageCount = new int[STORAGESLOTS];
	private long[] storageData1 = new long[STORAGESLOTS];
	private int[] storageData2 = new int[STORAGESLOTS];

	private int iconSelected = -1;
	private int pointAtSlot = -1;
	private bool storageOn;
	private bool donateOn;
	private int storagePage;

	// The touch: what it began on, and a drag of a pocket icon.
	private bool pressing;
	private int pressSlot = -1;
	private int pressStorageSlot = -1;
	private int pressButton = -1;
	private Vector3 pressPos;
	private int dragSlot = -1;
	private int releasedSlot = -1;
	private int releasedFrame;
	private int tappedSlot = -1;
	private int tappedFrame;
	private Vector3 touchStartPos;
	private int tappedOnceFrame = -1;

	private string messageText = "";
	private float messageOffTime;
	private bool messageAtPlayer;

	private int hudOffFrame = -10;
	private int hudKeepCoinsFrame = -10;
	private int lastMenuActivated = -1;
	private float clockSeconds;

	// An icon flying from where it was picked up to its slot.
	private int iconMoveSlot = -1;
	private Vector3 iconMoveFrom;
	private float iconMoveStart;

	// Buttons of the HUD, see buttonRect.
	const int BUTTON_POCKETS = 0;
	const int BUTTON_CLOSEPANEL = 1;
	const int BUTTON_PAGEDOWN = 2;
	const int BUTTON_PAGEUP = 3;
	const int BUTTON_MENUS = 10;
	private string[] menuButtonNames = {"Menu", "Tasks", "News", "Food", "Beauty", "Mayors", "Share"};
	private MenuControl.Menus[] menuButtonMenus = {MenuControl.Menus.PAUSE_MENU, MenuControl.Menus.REVIEW_MENU,
		MenuControl.Menus.MESSAGE_SUMMARY_MENU, MenuControl.Menus.FOOD_MENU, MenuControl.Menus.TOWN_BEAUTY_MENU,
		MenuControl.Menus.PREVIOUS_MAYORS_MENU, MenuControl.Menus.SCREENSHOT_MENU};

	private string[] toolNames = {"Bug Net", "Bug Net Level 2", "Bug Net Level 3", "Shovel", "Shovel Level 2", "Shovel Level 3",
		"Machete", "Machete Level 2", "Machete Level 3", "Pickaxe", "Pickaxe Level 2", "Pickaxe Level 3",
		"Watering Can", "Watering Can Level 2", "Watering Can Level 3", "Axe", "Axe Level 2", "Axe Level 3", "Torch"};

	void Awake () {
		// The delivery marks are kept per pocket slot.
		if (uiIconIsFedex == null || uiIconIsFedex.Length != POCKETSLOTS) {
			uiIconIsFedex = new int[POCKETSLOTS];
		}
		clearPockets();
		clearStorage();
	}

	void Update () {
		if (pbs == null) {
			return;
		}

		// Fades move fadeSpeed * 2 of the way per second and stop exactly at 0 or 1.
		if (fading == 1) {
			fadeamount += fadeSpeed * 2f * Time.deltaTime;
			if (fadeamount >= 1f) {
				fadeamount = 1f;
				fading = 0;
			}
		} else if (fading == -1) {
			fadeamount -= fadeSpeed * 2f * Time.deltaTime;
			if (fadeamount <= 0f) {
				fadeamount = 0f;
				fading = 0;
			}
		}

		// The manual clock runs on from where it was set, a game minute per real minute.
		if (settingTimeManually && timeofdayhours >= 0) {
			clockSeconds += Time.deltaTime;
			while (clockSeconds >= 60f) {
				clockSeconds -= 60f;
				timeofdayminutes++;
				if (timeofdayminutes >= 60) {
					timeofdayminutes = 0;
					timeofdayhours = (timeofdayhours + 1) % 24;
					if (timeofdayhours == 0) {
						timeofdaydays++;
					}
				}
			}
		}
		updateTimeOfDay();
		updateTouchStart();

		if (!pbs.ready) {
			return;
		}

		// A menu asked for by number (menuActivated) is opened once; MenuControl sets -1 when it
		// closes.
		if (menuActivated > 0 && menuActivated != lastMenuActivated && menuActivated < (int)MenuControl.Menus.MENU_TOT) {
			// openMenu refuses while another menu is still sliding closed (none open, one
			// closing), so the menu is asked for again each frame until that close has ended.
			bool closing = !pbs.menuControl.openMenu((MenuControl.Menus)menuActivated) && pbs.menuControl.isMenuOpen() && pbs.menuControl.getOpenMenu() == MenuControl.Menus.NO_MENU;
			if (closing) {
				return;
			}
		}
		lastMenuActivated = menuActivated;

		if (fpstext != null && Time.deltaTime > 0f) {
			fpstext.text = "FPS = " + (int)(1f / Time.deltaTime);
		}
	}

	void LateUpdate () {
		// hudIsActive marks the touch as the HUD's; it lasts until the touch has ended.
		if (!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0) && !Input.GetMouseButtonDown(0)) {
			hudIsActive = false;
		}
	}

	// ---------------------------------------------------------------- coins

	public void addToCoins(int amount) {
		coins += amount;
		PlayerPrefs.SetInt("Coins", coins);
	}

	/// <summary>
	/// Takes the coins if there are enough, and saves the new total. Refuses with a message
	/// otherwise.
	/// </summary>
	public bool spendCoins(int amount) {
		if (amount > coins) {
			showMessage("You can't afford this!", 2f, false);
			return false;
		}
		coins -= amount;
		PlayerPrefs.SetInt("Coins", coins);
		return true;
	}

	/// <summary>
	/// When the coins are short the coin store is offered.
	/// </summary>
	public bool hasCoins(int amount) {
		if (coins >= amount) {
			return true;
		}
		activateCoinsMenu();
		return false;
	}

	public bool hasCoinsNoPopup(int amount) {
		return coins >= amount;
	}

	// ---------------------------------------------------------------- pockets

	void clearPockets() {
		for (int i = 0; i < POCKETSLOTS; i++) {
			clearSlot(i);
		}
		iconSelected = -1;
		pointAtSlot = -1;
	}

	void clearStorage() {
		for (int i = 0; i < STORAGESLOTS; i++) {
			storageID[i] = -1;
			storageType[i] = 0;
			storageColor[i] = 0;
			storageUsed[i] = 0;
			storageCount[i] = 0;
			storageData1[i] = 0;
			storageData2[i] = 0;
		}
	}

	void clearSlot(int s) {
		uiIconID[s] = -1;
		uiIconType[s] = 0;
		uiIconColor[s] = 0;
		uiIconUsed[s] = 0;
		uiIconCount[s] = 0;
		uiIconData1[s] = 0;
		uiIconData2[s] = 0;
		uiIconIsFedex[s] = 0;
	}

	/// <summary>
	/// Empties a slot; a selected or pointed-at slot stops being so.
	/// </summary>
	void removeSlot(int s) {
		if (s < 0 || s >= POCKETSLOTS) {
			return;
		}
		clearSlot(s);
		if (iconSelected == s) {
			iconSelected = -1;
		}
		if (pointAtSlot == s) {
			pointAtSlot = -1;
		}
		if (iconMoveSlot == s) {
			iconMoveSlot = -1;
		}
	}

	/// <summary>
	/// Uses one of a stack (seed packs hold several); the last one empties the slot.
	/// </summary>
	void consumeUnit(int s) {
		if (s < 0 || s >= POCKETSLOTS || uiIconID[s] < 0) {
			return;
		}
		if (uiIconCount[s] > 1) {
			uiIconCount[s]--;
		} else {
			removeSlot(s);
		}
	}

	bool slotMatches(int s, int id, int type) {
		if (s < 0 || s >= POCKETSLOTS || uiIconID[s] < 0) {
			return false;
		}
		return uiIconID[s] == id && (type < 0 || uiIconType[s] == type);
	}

	/// <summary>
	/// The first slot holding this object; a type below 0 matches any type.
	/// </summary>
	int findSlot(int id, int type) {
		for (int i = 0; i < POCKETSLOTS; i++) {
			if (slotMatches(i, id, type)) {
				return i;
			}
		}
		return -1;
	}

	int findFreeSlot() {
		for (int i = 0; i < POCKETSLOTS; i++) {
			if (uiIconID[i] < 0) {
				return i;
			}
		}
		return -1;
	}

	int findFreeStorage() {
		for (int i = 0; i < STORAGESLOTS; i++) {
			if (storageID[i] < 0) {
				return i;
			}
		}
		return -1;
	}

	void swapSlots(int a, int b) {
		if (a == b) {
			return;
		}
		int t;
		long l;
		t = uiIconID[a]; uiIconID[a] = uiIconID[b]; uiIconID[b] = t;
		t = uiIconType[a]; uiIconType[a] = uiIconType[b]; uiIconType[b] = t;
		t = uiIconColor[a]; uiIconColor[a] = uiIconColor[b]; uiIconColor[b] = t;
		t = uiIconUsed[a]; uiIconUsed[a] = uiIconUsed[b]; uiIconUsed[b] = t;
		t = uiIconCount[a]; uiIconCount[a] = uiIconCount[b]; uiIconCount[b] = t;
		t = uiIconData2[a]; uiIconData2[a] = uiIconData2[b]; uiIconData2[b] = t;
		t = uiIconIsFedex[a]; uiIconIsFedex[a] = uiIconIsFedex[b]; uiIconIsFedex[b] = t;
		l = uiIconData1[a]; uiIconData1[a] = uiIconData1[b]; uiIconData1[b] = l;
		if (iconSelected == a) {
			iconSelected = b;
		} else if (iconSelected == b) {
			iconSelected = a;
		}
		if (pointAtSlot == a) {
			pointAtSlot = b;
		} else if (pointAtSlot == b) {
			pointAtSlot = a;
		}
	}

	/// <summary>
	/// Puts an object in the first free slot (the tool tray first) and returns the slot, or -1 when
	/// the pockets are full. With toStorage it goes to the storage chest instead (the slot returned
	/// is then the storage slot).
	/// </summary>
	public int addObjectToInventory(UIObjectID id, int type = 0, bool toStorage = false, int color = 0) {
		return addObjectToInventoryWithData(id, type, toStorage, color, pbs.systemTime, 0);
	}

	/// <summary>
	/// data1 and data2 travel with the object: for a plant dug up, its watered time and its
	/// fertilised value, given back by getIconData1/2 when it is planted again.
	/// </summary>
	public int addObjectToInventoryWithData(UIObjectID id, int type, bool toStorage, int color, long data1, int data2) {
		if (toStorage) {
			int k = findFreeStorage();
			if (k < 0) {
				showMessage("Your storage is full!", 3f, false);
				return -1;
			}
			storageID[k] = (int)id;
			storageType[k] = type;
			storageColor[k] = color;
			storageUsed[k] = 0;
			storageCount[k] = 1;
			storageData1[k] = data1;
			storageData2[k] = data2;
			return k;
		}

		int s = findFreeSlot();
		if (s < 0) {
			showMessage(pbs.dialogControl.dt.getPocketsFullText(), 3f, false);
			return -1;
		}
		clearSlot(s);
		uiIconID[s] = (int)id;
		uiIconType[s] = type;
		uiIconColor[s] = color;
		uiIconCount[s] = 1;
		uiIconData1[s] = data1;
		uiIconData2[s] = data2;
		pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_OBTAIN_ITEM);
		return s;
	}

	/// <summary>
	/// Adds a picked-up object, which flies on the screen from where it lay to its slot.
	/// </summary>
	public void initUIIconMove(Vector3 worldPos, int id, int type, int col, int used, int count) {
		int s = addObjectToInventory((UIObjectID)id, type, false, col);
		if (s < 0) {
			return;
		}
		uiIconUsed[s] = used;
		if (count > 1) {
			uiIconCount[s] = count;
		}
		iconMoveSlot = s;
		iconMoveFrom = pbs.maincamera.WorldToScreenPoint(worldPos);
		iconMoveStart = Time.time;
	}

	public void setUIIconCount(int slot, int count) {
		if (slot >= 0 && slot < POCKETSLOTS && uiIconID[slot] >= 0) {
			uiIconCount[slot] = count;
		}
	}

	public int getTotalInventorySlotsAvailable() {
		int free = 0;
		for (int i = 0; i < POCKETSLOTS; i++) {
			if (uiIconID[i] < 0) {
				free++;
			}
		}
		return free;
	}

	public bool isInventoryFull(bool showFullMessage) {
		if (getTotalInventorySlotsAvailable() > 0) {
			return false;
		}
		if (showFullMessage) {
			showMessage(pbs.dialogControl.dt.getPocketsFullText(), 3f, false);
		}
		return true;
	}

	public bool arePocketsFull() {
		return getTotalInventorySlotsAvailable() == 0;
	}

	/// <summary>
	/// Changing clothes gives back the worn ones, so it needs two free slots.
	/// </summary>
	public bool arePocketsNearlyFull() {
		return getTotalInventorySlotsAvailable() < 2;
	}

	public int getEmptyStorage() {
		int free = 0;
		for (int i = 0; i < STORAGESLOTS; i++) {
			if (storageID[i] < 0) {
				free++;
			}
		}
		return free;
	}

	public bool doesPlayerHaveThis(UIObjectID id, int type) {
		return findSlot((int)id, type) >= 0;
	}

	/// <summary>
	/// Lumber for the first home is quest object 5.
	/// </summary>
	public int getTotalLumber() {
		int total = 0;
		for (int i = 0; i < POCKETSLOTS; i++) {
			if (slotMatches(i, (int)UIObjectID.QUEST_OBJECTS, 5)) {
				total += Mathf.Max(1, uiIconCount[i]);
			}
		}
		return total;
	}

	public int findTotalSeedsInInventory() {
		int total = 0;
		for (int i = 0; i < POCKETSLOTS; i++) {
			if (uiIconID[i] == (int)UIObjectID.VEGSEEDPACKS) {
				total += Mathf.Max(1, uiIconCount[i]);
			}
		}
		return total;
	}

	/// <summary>
	/// Uses one of the first such object and returns its type, or -1 when there is none.
	/// </summary>
	public int useObjectInInventory(UIObjectID id) {
		int s = findSlot((int)id, -1);
		if (s < 0) {
			return -1;
		}
		int type = uiIconType[s];
		consumeUnit(s);
		return type;
	}

	/// <summary>
	/// The selected slot if it holds this object, otherwise the first slot that does.
	/// </summary>
	public int getIconSelected(UIObjectID id, int type) {
		if (slotMatches(iconSelected, (int)id, type)) {
			return iconSelected;
		}
		return findSlot((int)id, type);
	}

	public long getIconData1(int slot) {
		if (slot < 0 || slot >= POCKETSLOTS) {
			return pbs.systemTime;
		}
		return uiIconData1[slot];
	}

	public int getIconData2(int slot) {
		if (slot < 0 || slot >= POCKETSLOTS) {
			return 0;
		}
		return uiIconData2[slot];
	}

	/// <summary>
	/// The slot carrying a delivery for this townsperson, or -1.
	/// </summary>
	public int getIsFedexObject(NPCControl npc, int obj, int type) {
		int n = -1;
		for (int i = 0; i < pbs.totalNPCs; i++) {
			if (pbs.otherCharacters[i] == npc.gameObject) {
				n = i;
				break;
			}
		}
		if (n < 0) {
			return -1;
		}
		for (int s = 0; s < POCKETSLOTS; s++) {
			if (uiIconIsFedex[s] == n + 1 && slotMatches(s, obj, type)) {
				return s;
			}
		}
		return -1;
	}

	/// <summary>
	/// Moves an object into the tool tray, swapping with the first tray slot when none is free.
	/// </summary>
	public void swapToToolTray(int slot) {
		if (slot < TOOLTRAYSLOTS || slot >= POCKETSLOTS) {
			return;
		}
		int t = 0;
		for (int i = 0; i < TOOLTRAYSLOTS; i++) {
			if (uiIconID[i] < 0) {
				t = i;
				break;
			}
		}
		swapSlots(slot, t);
	}

	public void removeObject(UIObjectID id) {
		removeSlot(getIconSelected(id, -1));
	}

	public void removeObjectID(UIObjectID id, int type) {
		removeSlot(findSlot((int)id, type));
	}

	/// <summary>
	/// Uses up one of the object in hand; nothing when the selected slot holds another.
	/// </summary>
	public void removeObjectSelected(UIObjectID id, int type) {
		if (slotMatches(iconSelected, (int)id, type)) {
			consumeUnit(iconSelected);
		}
	}

	public void removeObjectTapped() {
		removeSlot(tappedSlot);
		tappedSlot = -1;
	}

	public void removeDragAndDropObjectSelected() {
		int s = getDragSlot();
		removeSlot(s);
		dragSlot = -1;
		releasedSlot = -1;
	}

	/// <summary>
	/// A sold object leaves the pockets.
	/// </summary>
	public void consumeTool(int slot) {
		removeSlot(slot);
	}

	public void consumeToolSelected() {
		removeSlot(iconSelected);
	}

	/// <summary>
	/// Wears the tool in the slot (-1: the selected one). A level 0 or 1 tool breaks when it is
	/// worn out.
	/// </summary>
	public void useTool(int slot) {
		int s = slot < 0 ? iconSelected : slot;
		if (s < 0 || s >= POCKETSLOTS || uiIconID[s] != (int)UIObjectID.TOOL) {
			return;
		}
		uiIconUsed[s]++;
		int type = uiIconType[s];
		if (type >= (int)ToolID.TORCH || type % 3 >= toolLife.Length) {
			return;
		}
		if (uiIconUsed[s] >= toolLife[type % 3]) {
			showMessage("Your " + getObjectStringID((int)UIObjectID.TOOL, type) + " broke!", 3f, false);
			pbs.tutorialControl.brokenTool(type);
			if (s == iconSelected) {
				pbs.breakTool();
			} else {
				removeSlot(s);
			}
		}
	}

	// ---------------------------------------------------------------- selection

	/// <summary>
	/// Marks the icon holding this object as selected; used is added to its wear.
	/// </summary>
	public void setIconEnabled(UIObjectID id, int type, int used) {
		int s = getIconSelected(id, type);
		if (s >= 0) {
			iconSelected = s;
			uiIconUsed[s] += used;
		}
	}

	/// <summary>
	/// Clears the selection if it is this object; used is added to its wear. The tool itself is put
	/// away by the caller.
	/// </summary>
	public void disableSelectedIcon(UIObjectID id, int type, int used) {
		if (slotMatches(iconSelected, (int)id, type)) {
			uiIconUsed[iconSelected] += used;
			iconSelected = -1;
		}
	}

	/// <summary>
	/// No pocket selected and no tool in hand. The caller (a tap on a townsperson) has just started
	/// the walk to them, so the walk goes on.
	/// </summary>
	public void disableAllTools() {
		iconSelected = -1;
		if (!pbs.playerHasShovel && !pbs.playerHasNet && !pbs.playerHasMachete && !pbs.playerHasPickaxe && !pbs.playerHasAxe && !pbs.playerHasWateringCan) {
			return;
		}
		float speed = pbs.playerOPC.speed;
		pbs.removePlayerTool();
		pbs.playerOPC.forceStop = false;
		pbs.playerOPC.speed = speed;
	}

	/// <summary>
	/// A tap on a pocket icon takes the object in hand (or puts it away if it was in hand).
	/// </summary>
	void useSlot(int s) {
		int id = uiIconID[s];
		int type = uiIconType[s];
		if (iconSelected == s) {
			iconSelected = -1;
			pbs.enableTool((UIObjectID)id, type, false);
			return;
		}
		if (iconSelected >= 0) {
			int prev = iconSelected;
			iconSelected = -1;
			pbs.enableTool((UIObjectID)uiIconID[prev], uiIconType[prev], false);
		}
		iconSelected = s;
		if (!pbs.enableTool((UIObjectID)id, type, true)) {
			iconSelected = -1;
		}
	}

	// ---------------------------------------------------------------- what objects are

	public Texture getIconTexture(UIObjectID id, int type) {
		return getToolTexture((int)id, type);
	}

	/// <summary>
	/// The icon of an object; a type below 0 gives the mark of something buried.
	/// </summary>
	public Texture getToolTexture(int id, int type) {
		if (type < 0) {
			return hiddenObjectTexture;
		}
		switch ((UIObjectID)id) {
		case UIObjectID.TOOL:
			return pbs.townFeatureUI.toolTextures[type];
		case UIObjectID.SEED:
			return pbs.plantControl.seedTextures[type];
		case UIObjectID.PLANT:
			return pbs.plantControl.plantTextures[type];
		case UIObjectID.FURNITURE:
			return pbs.townFeatureUI.furnitureIcons[type];
		case UIObjectID.WALLPAPER:
			return pbs.townFeatureUI.getWallpaperTexture(type);
		case UIObjectID.FLOORING:
			return pbs.townFeatureUI.getFlooringTexture(type);
		case UIObjectID.MALECLOTHES:
			return pbs.townFeatureUI.maleClothesIcons[type];
		case UIObjectID.BUG:
			return pbs.aic.insectUIIcons[type];
		case UIObjectID.MINERAL:
			return pbs.mineralControl.mineralUIIcons[type];
		case UIObjectID.COIN:
			return coinTexture;
		case UIObjectID.SCROLL:
			return scrollTexture;
		case UIObjectID.GARDENING:
			return pbs.townFeatureUI.gardeningTextures[type];
		case UIObjectID.PAINTING:
			return pbs.townFeatureUI.artworkTextures[type];
		case UIObjectID.HOUSE:
			return pbs.townFeatureUI.houseLayoutTextures[type];
		case UIObjectID.DEED:
			return deedTexture;
		case UIObjectID.DEMOLITION:
			return demolitionTexture;
		case UIObjectID.MISCROOM:
			return pbs.townFeatureUI.miscIcons[type];
		case UIObjectID.FEMALECLOTHES:
			return pbs.townFeatureUI.femaleClothesIcons[type];
		case UIObjectID.BALLOON:
			return balloonTexture;
		case UIObjectID.QUEST_OBJECTS:
			return questObjectTextures[type];
		case UIObjectID.FRUITANDVEG:
			return pbs.farmingControl.uiVegTextures[type];
		case UIObjectID.VEGSEEDPACKS:
			return pbs.farmingControl.uiVegSeedPackTextures[type];
		case UIObjectID.LOTTERY:
			return lotteryTicketTexture;
		case UIObjectID.LUCKY_CHARM:
			return luckyCharmTexture;
		case UIObjectID.GLASSES_CASE:
			return glassesCaseTexture;
		case UIObjectID.ADOPT:
			return adoptTexture;
		case UIObjectID.SEED_BAG:
			return seedBagTexture;
		}
		return hiddenObjectTexture;
	}

	/// <summary>
	/// The object's name as the player reads it (and as analytics and reward names use it).
	/// </summary>
	public string getObjectStringID(int id, int type) {
		switch ((UIObjectID)id) {
		case UIObjectID.TOOL:
			if (type >= 0 && type < toolNames.Length) {
				return toolNames[type];
			}
			return "Tool";
		case UIObjectID.SEED:
			return pbs.plantControl.getPlantName(type) + " Seed";
		case UIObjectID.PLANT:
			return pbs.plantControl.getPlantName(type);
		case UIObjectID.FURNITURE:
			return pbs.townFeatureUI.getFurnitureItemName(type);
		case UIObjectID.WALLPAPER:
			return pbs.townFeatureUI.getWallpaperName(type) + " Wallpaper";
		case UIObjectID.FLOORING:
			return pbs.townFeatureUI.getFlooringName(type) + " Flooring";
		case UIObjectID.MALECLOTHES:
			return pbs.dialogControl.dt.maleClothingItemsName2[type];
		case UIObjectID.BUG:
			return pbs.aic.getCritterTypeName(type);
		case UIObjectID.MINERAL:
			return pbs.dialogControl.dt.mineralNames[type];
		case UIObjectID.COIN:
			return type + " coins";
		case UIObjectID.SCROLL:
			return pbs.dialogControl.dt.featureName2[type];
		case UIObjectID.GARDENING:
			return pbs.dialogControl.dt.gardeningItemsName2[type];
		case UIObjectID.PAINTING:
			return pbs.townFeatureUI.getArtworksName(type);
		case UIObjectID.HOUSE:
			return "House Upgrade";
		case UIObjectID.DEED:
			return "House Deed";
		case UIObjectID.DEMOLITION:
			return "Demolition Permit";
		case UIObjectID.MISCROOM:
			return pbs.townFeatureUI.getMiscItemName(type);
		case UIObjectID.FEMALECLOTHES:
			return pbs.dialogControl.dt.femaleClothingItemsName2[type];
		case UIObjectID.BALLOON:
			return "Balloon";
		case UIObjectID.QUEST_OBJECTS:
			if (type == 3) {
				return "Seedling";
			}
			if (type == 5) {
				return "Lumber";
			}
			return "Quest Item";
		case UIObjectID.FRUITANDVEG:
			return pbs.farmingControl.getFruitAndVegName(type);
		case UIObjectID.VEGSEEDPACKS:
			return pbs.farmingControl.seedPackNames[type];
		case UIObjectID.LOTTERY:
			return "Lottery Ticket";
		case UIObjectID.LUCKY_CHARM:
			return "Lucky Charm";
		case UIObjectID.GLASSES_CASE:
			return "Glasses Case";
		case UIObjectID.ADOPT:
			return "Adoption Papers";
		case UIObjectID.SEED_BAG:
			return "Seed Bag";
		}
		return "Object";
	}

	/// <summary>
	/// The store price of an object (slot is the pocket slot, or -1 for a store item).
	/// </summary>
	public int getObjectValue(int slot, int id, int type) {
		switch ((UIObjectID)id) {
		case UIObjectID.TOOL:
			return pbs.townFeatureUI.getToolCost(type);
		case UIObjectID.SEED:
			return plantValues[pbs.plantControl.getPlantRarity(type)] / 2;
		case UIObjectID.PLANT:
			return plantValues[pbs.plantControl.getPlantRarity(type)];
		case UIObjectID.FURNITURE:
			return pbs.townFeatureUI.getFurnitureItemCost(type);
		case UIObjectID.WALLPAPER:
			return pbs.townFeatureUI.getWallpaperCost(type);
		case UIObjectID.FLOORING:
			return pbs.townFeatureUI.getFlooringCost(type);
		case UIObjectID.MALECLOTHES:
		case UIObjectID.FEMALECLOTHES:
			return pbs.townFeatureUI.getClothingCost(id, type);
		case UIObjectID.BUG:
			return 60;
		case UIObjectID.MINERAL:
			return 80;
		case UIObjectID.COIN:
			return type;
		case UIObjectID.SCROLL:
			return pbs.townFeatureUI.getFeatureCost(type);
		case UIObjectID.GARDENING:
			return pbs.townFeatureUI.getGardeningCost(type);
		case UIObjectID.PAINTING:
			return pbs.townFeatureUI.getArtworksCost(type);
		case UIObjectID.HOUSE:
			return pbs.townFeatureUI.getHouseUpgradeCost();
		case UIObjectID.DEMOLITION:
			return 500;
		case UIObjectID.MISCROOM:
			return pbs.townFeatureUI.getMiscItemCost(type);
		case UIObjectID.FRUITANDVEG:
			return 30;
		case UIObjectID.VEGSEEDPACKS:
			return 50;
		case UIObjectID.LOTTERY:
			return 100;
		}
		return 0;
	}

	/// <summary>
	/// What the store pays for an object: half its price. Quest objects, deeds, permits, scrolls
	/// and the like can't be sold (0).
	/// </summary>
	public int getObjectSaleValue(int slot, int id, int type) {
		switch ((UIObjectID)id) {
		case UIObjectID.TOOL:
		case UIObjectID.SEED:
		case UIObjectID.PLANT:
		case UIObjectID.FURNITURE:
		case UIObjectID.WALLPAPER:
		case UIObjectID.FLOORING:
		case UIObjectID.MALECLOTHES:
		case UIObjectID.FEMALECLOTHES:
		case UIObjectID.BUG:
		case UIObjectID.MINERAL:
		case UIObjectID.GARDENING:
		case UIObjectID.PAINTING:
		case UIObjectID.MISCROOM:
		case UIObjectID.FRUITANDVEG:
		case UIObjectID.VEGSEEDPACKS:
			return getObjectValue(slot, id, type) / 2;
		}
		return 0;
	}

	/// <summary>
	/// 0 common, 1 uncommon, 2 rare, 3 special.
	/// </summary>
	public int getObjectRarity(int slot, int id, int type, int col) {
		switch ((UIObjectID)id) {
		case UIObjectID.TOOL:
			return type < (int)ToolID.TORCH ? type % 3 : 0;
		case UIObjectID.SEED:
		case UIObjectID.PLANT:
			return pbs.plantControl.getPlantRarity(type);
		case UIObjectID.FURNITURE:
			return pbs.townFeatureUI.getFurnitureItemRarity(type);
		case UIObjectID.WALLPAPER:
			return getRarityFromCost(pbs.townFeatureUI.getWallpaperCost(type));
		case UIObjectID.FLOORING:
			return getRarityFromCost(pbs.townFeatureUI.getFlooringCost(type));
		case UIObjectID.MALECLOTHES:
		case UIObjectID.FEMALECLOTHES:
			return pbs.townFeatureUI.getClothingRarity(id, type);
		case UIObjectID.PAINTING:
			return pbs.townFeatureUI.getArtworksRarity(type);
		case UIObjectID.MISCROOM:
			return pbs.townFeatureUI.getMiscItemRarity(type);
		}
		return 0;
	}

	// Wallpaper and flooring rarity follows the price: up to 195 common, up to 850 uncommon.
	int getRarityFromCost(int cost) {
		if (cost <= 195) {
			return 0;
		}
		if (cost <= 850) {
			return 1;
		}
		return 2;
	}

	public Color getObjectRarityColor(int id, int type) {
		int rarity = getObjectRarity(-1, id, type, 0);
		if (rarity == 1) {
			return new Color(0f, 0.5f, 1f);
		} else if (rarity == 2) {
			return new Color(0.5f, 0f, 1f);
		} else if (rarity == 3) {
			return Color.Lerp(Color.white, Color.green, 0.5f);
		}
		return Color.white;
	}

	// ---------------------------------------------------------------- taps, drags and the layout

	float xoff() {
		return Screen.width / 1024f;
	}

	float yoff() {
		return Screen.height / 600f;
	}

	float cell() {
		return 80f * yoff();
	}

	float iconSize() {
		return 72f * yoff();
	}

	// The tray starts right of the player's corner (150 x 100), which PlayerBehaviourScript tests.
	float trayX() {
		return 150f * xoff();
	}

	float trayY() {
		return 8f * yoff();
	}

	bool isHudVisible() {
		if (!pbs.ready) {
			return false;
		}
		if (Time.frameCount - hudOffFrame <= 1 || Time.frameCount - hudKeepCoinsFrame <= 1) {
			return false;
		}
		return !pbs.menuControl.isMenuOpen();
	}

	bool areCoinsVisible() {
		if (!pbs.ready || Time.frameCount - hudOffFrame <= 1) {
			return false;
		}
		return Time.frameCount - hudKeepCoinsFrame <= 1 || !pbs.menuControl.isMenuOpen();
	}

	bool isSlotVisible(int s) {
		return s < TOOLTRAYSLOTS || UIOpen;
	}

	Rect slotRect(int s) {
		if (s < TOOLTRAYSLOTS) {
			return new Rect(trayX() + (s + 1) * cell(), trayY(), iconSize(), iconSize());
		}
		int p = s - TOOLTRAYSLOTS;
		return new Rect(trayX() + (p % 6 + 1) * cell(), trayY() + (p / 6 + 1) * cell(), iconSize(), iconSize());
	}

	// The storage (or donate) panel sits at the right edge, clear of the open pockets; its
	// bottom row holds the page and close buttons.
	Rect storagePanelRect() {
		float w = STORAGECOLUMNS * cell() + 16f * yoff();
		float h = (STORAGEPAGE / STORAGECOLUMNS + 1) * cell() + 16f * yoff();
		return new Rect(Screen.width - w - 8f * xoff(), trayY(), w, h);
	}

	Rect storageSlotRect(int k) {
		Rect p = storagePanelRect();
		int n = k - storagePage * STORAGEPAGE;
		return new Rect(p.x + 8f * yoff() + (n % STORAGECOLUMNS) * cell(), p.y + 8f * yoff() + (STORAGEPAGE / STORAGECOLUMNS - n / STORAGECOLUMNS) * cell(), iconSize(), iconSize());
	}

	Rect buttonRect(int b) {
		if (b == BUTTON_POCKETS) {
			return new Rect(trayX(), trayY(), iconSize(), iconSize());
		}
		Rect p = storagePanelRect();
		if (b == BUTTON_CLOSEPANEL) {
			return new Rect(p.x + 8f * yoff() + 2 * cell(), p.y + 8f * yoff(), iconSize(), iconSize());
		}
		if (b == BUTTON_PAGEDOWN) {
			return new Rect(p.x + 8f * yoff(), p.y + 8f * yoff(), iconSize(), iconSize());
		}
		if (b == BUTTON_PAGEUP) {
			return new Rect(p.x + 8f * yoff() + cell(), p.y + 8f * yoff(), iconSize(), iconSize());
		}
		int m = b - BUTTON_MENUS;
		return new Rect(Screen.width - 120f * xoff(), Screen.height - (m + 1) * 44f * yoff(), 112f * xoff(), 40f * yoff());
	}

	int slotAt(Vector3 pos) {
		for (int i = 0; i < POCKETSLOTS; i++) {
			if (isSlotVisible(i) && slotRect(i).Contains(pos)) {
				return i;
			}
		}
		return -1;
	}

	int storageSlotAt(Vector3 pos) {
		if (!storageOn) {
			return -1;
		}
		for (int n = 0; n < STORAGEPAGE; n++) {
			int k = storagePage * STORAGEPAGE + n;
			if (k < STORAGESLOTS && storageSlotRect(k).Contains(pos)) {
				return k;
			}
		}
		return -1;
	}

	int buttonAt(Vector3 pos) {
		if (buttonRect(BUTTON_POCKETS).Contains(pos)) {
			return BUTTON_POCKETS;
		}
		if (storageOn || donateOn) {
			if (buttonRect(BUTTON_CLOSEPANEL).Contains(pos)) {
				return BUTTON_CLOSEPANEL;
			}
		}
		if (storageOn) {
			if (buttonRect(BUTTON_PAGEDOWN).Contains(pos)) {
				return BUTTON_PAGEDOWN;
			}
			if (buttonRect(BUTTON_PAGEUP).Contains(pos)) {
				return BUTTON_PAGEUP;
			}
		}
		if (!storageOn && !donateOn && !isSellOn()) {
			for (int m = 0; m < menuButtonNames.Length; m++) {
				if (buttonRect(BUTTON_MENUS + m).Contains(pos)) {
					return BUTTON_MENUS + m;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// The HUD's part of a frame's input: taps on the pocket icons and buttons and the drag and
	/// drop of icons out of the pockets. PlayerBehaviourScript calls it every frame that no long
	/// message is up.
	/// </summary>
	public void testUITaps() {
		Vector3 pos = Input.mousePosition;

		if (!isHudVisible() || pbs.menuControl.isPopupOn()) {
			pressing = false;
			dragSlot = -1;
			return;
		}

		if (Input.GetMouseButtonDown(0)) {
			releasedSlot = -1;
			pressSlot = slotAt(pos);
			pressStorageSlot = storageSlotAt(pos);
			pressButton = buttonAt(pos);
			pressPos = pos;
			pressing = pressSlot >= 0 || pressStorageSlot >= 0 || pressButton >= 0 || (storageOn && storagePanelRect().Contains(pos));
			if (pressing) {
				hudIsActive = true;
			}
		}

		// A touch the HUD takes is no long press on the town (the move of a town feature).
		if (pressing) {
			pbs.tfc.resetTD();
		}

		if (pressing && Input.GetMouseButton(0) && dragSlot < 0 && pressSlot >= 0 && uiIconID[pressSlot] >= 0) {
			if (Vector3.Distance(pos, pressPos) > 16f * yoff()) {
				dragSlot = pressSlot;
			}
		}

		if (pressing && Input.GetMouseButtonUp(0)) {
			pressing = false;
			if (dragSlot >= 0) {
				endDrag(pos);
			} else if (pressSlot >= 0 && slotAt(pos) == pressSlot) {
				tapSlot(pressSlot);
			} else if (pressStorageSlot >= 0 && storageSlotAt(pos) == pressStorageSlot) {
				moveFromStorage(pressStorageSlot);
			} else if (pressButton >= 0 && buttonAt(pos) == pressButton) {
				tapButton(pressButton);
			}
		}
	}

	void tapSlot(int s) {
		if (uiIconID[s] < 0) {
			return;
		}
		pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);
		tappedSlot = s;
		tappedFrame = Time.frameCount;
		if (storageOn) {
			moveToStorage(s);
			return;
		}
		// While an object is handed over, sold or donated, a tap only reports the icon.
		if (pbs.objectHandOver || donateOn || isSellOn()) {
			return;
		}
		useSlot(s);
	}

	void tapButton(int b) {
		pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);
		switch (b) {
		case BUTTON_POCKETS:
			if (UIOpen) {
				closeTheUI();
			} else {
				openTheUI();
			}
			break;
		case BUTTON_CLOSEPANEL:
			closeTheUI();
			break;
		case BUTTON_PAGEDOWN:
			if (storagePage > 0) {
				storagePage--;
			}
			break;
		case BUTTON_PAGEUP:
			if ((storagePage + 1) * STORAGEPAGE < STORAGESLOTS) {
				storagePage++;
			}
			break;
		default:
			int m = b - BUTTON_MENUS;
			if (menuButtonMenus[m] == MenuControl.Menus.REVIEW_MENU) {
				pbs.menuControl.createReviewList();
			}
			activateMenu(menuButtonMenus[m]);
			break;
		}
	}

	/// <summary>
	/// An icon let go: back in the pockets it changes place; on the storage, sell or donate panel
	/// it goes there; during a hand-over it is reported; anywhere else the player drops or uses it.
	/// </summary>
	void endDrag(Vector3 pos) {
		int s = dragSlot;
		dragSlot = -1;
		releasedSlot = s;
		releasedFrame = Time.frameCount;
		if (uiIconID[s] < 0) {
			return;
		}

		if (storageOn && storagePanelRect().Contains(pos)) {
			moveToStorage(s);
			return;
		}
		int t = slotAt(pos);
		if (t >= 0) {
			swapSlots(s, t);
			return;
		}
		if (pos.y < getUIYpos() && pos.x < getUIWidth()) {
			return;
		}
		if (isSellOn() && pbs.storeInteractionControl.sellImage.pixelInset.Contains(pos)) {
			pbs.storeInteractionControl.attemptToSellItem(s, uiIconID[s], uiIconType[s], uiIconColor[s], uiIconUsed[s]);
			return;
		}
		if (donateOn) {
			if (storagePanelRect().Contains(pos)) {
				donateSlot(s);
			}
			return;
		}
		if (pbs.objectHandOver) {
			Vector3 npcPos = pbs.maincamera.WorldToScreenPoint(pbs.npcTarget.transform.position);
			if (Vector3.Distance(new Vector3(npcPos.x, npcPos.y, 0f), new Vector3(pos.x, pos.y, 0f)) < 150f * xoff()) {
				pbs.objectHandOverDropped = true;
			} else {
				pbs.objectHandOverMissed = true;
			}
			return;
		}

		UIOpen = false;
		if (pbs.dropObject(uiIconID[s], uiIconType[s], uiIconColor[s], uiIconUsed[s], uiIconCount[s], false)) {
			// dropObject may already have taken it (the glasses case).
			if (releasedSlot == s) {
				removeSlot(s);
			}
		}
	}

	void donateSlot(int s) {
		if (pbs.museumCollections.donateObject(uiIconID[s], uiIconType[s])) {
			showMessage("Thank you for your donation of the " + getObjectStringID(uiIconID[s], uiIconType[s]) + "!", 3f, false);
			removeSlot(s);
		} else {
			showMessage("The museum can't take this.", 3f, false);
		}
	}

	void moveToStorage(int s) {
		int k = findFreeStorage();
		if (k < 0) {
			showMessage("Your storage is full!", 3f, false);
			return;
		}
		storageID[k] = uiIconID[s];
		storageType[k] = uiIconType[s];
		storageColor[k] = uiIconColor[s];
		storageUsed[k] = uiIconUsed[s];
		storageCount[k] = uiIconCount[s];
		storageData1[k] = uiIconData1[s];
		storageData2[k] = uiIconData2[s];
		removeSlot(s);
	}

	void moveFromStorage(int k) {
		if (storageID[k] < 0) {
			return;
		}
		int s = findFreeSlot();
		if (s < 0) {
			showMessage(pbs.dialogControl.dt.getPocketsFullText(), 3f, false);
			return;
		}
		pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);
		clearSlot(s);
		uiIconID[s] = storageID[k];
		uiIconType[s] = storageType[k];
		uiIconColor[s] = storageColor[k];
		uiIconUsed[s] = storageUsed[k];
		uiIconCount[s] = storageCount[k];
		uiIconData1[s] = storageData1[k];
		uiIconData2[s] = storageData2[k];
		storageID[k] = -1;
	}

	int getDragSlot() {
		if (dragSlot >= 0) {
			return dragSlot;
		}
		if (releasedSlot >= 0 && Time.frameCount - releasedFrame <= 1) {
			return releasedSlot;
		}
		return -1;
	}

	public bool hudDragAndDrop() {
		return dragSlot >= 0;
	}

	public bool isThisObjectInDragAndDrop(int slot) {
		return slot >= 0 && getDragSlot() == slot;
	}

	public bool isThisObjectInDragAndDrop(UIObjectID id, int type) {
		return slotMatches(getDragSlot(), (int)id, type);
	}

	public bool wasThisObjectTapped(int slot) {
		return slot >= 0 && tappedSlot == slot && Time.frameCount - tappedFrame <= 1;
	}

	public bool wasThisObjectTapped(UIObjectID id, int type) {
		return Time.frameCount - tappedFrame <= 1 && slotMatches(tappedSlot, (int)id, type);
	}

	public void pointAt(int slot) {
		pointAtSlot = slot;
	}

	public void pointAt(UIObjectID id, int type) {
		pointAtSlot = findSlot((int)id, type);
	}

	public void removePointAt() {
		pointAtSlot = -1;
	}

	/// <summary>
	/// The top of the HUD strip at the bottom left (higher while the pockets are open); 0 while the
	/// HUD is hidden.
	/// </summary>
	public float getUIYpos() {
		if (!isHudVisible()) {
			return 0f;
		}
		if (UIOpen) {
			return trayY() + 5 * cell();
		}
		return trayY() + cell();
	}

	/// <summary>
	/// The strip runs from the player's corner (150 x 100, which PlayerBehaviourScript tests) to
	/// the end of the tool tray. PlayerBehaviourScript measures it from the left edge, so a touch
	/// in the corner's column gets no width and is left to it.
	/// </summary>
	public float getUIWidth() {
		if (!isHudVisible() || Input.mousePosition.x < trayX()) {
			return 0f;
		}
		return trayX() + (TOOLTRAYSLOTS + 1) * cell();
	}

	public void openTheUI() {
		UIOpen = true;
	}

	/// <summary>
	/// Closes the pockets and any storage, sell or donate panel. An icon being dragged stays in
	/// the hand (a hand-over closes the pockets as the drag starts).
	/// </summary>
	public void closeTheUI() {
		UIOpen = false;
		if (storageOn) {
			storageOn = false;
			pbs.closeStorage();
		}
		donateOn = false;
		if (isSellOn()) {
			pbs.storeInteractionControl.closeSellUI();
		}
	}

	public bool uiIsActive() {
		return UIOpen || dragSlot >= 0 || hudIsActive;
	}

	public bool uiIsActive2() {
		return uiIsActive() || storageOn || donateOn || isSellOn() || pbs.menuControl.isMenuOpen() || pbs.townFeatureUI.townStoreUIOn || pbs.townFeatureUI.townFeatureUIOn;
	}

	public bool uiIsActive3() {
		return UIOpen || storageOn || donateOn || isSellOn();
	}

	public void setHudActive() {
		hudIsActive = true;
	}

	public void turnOnHUD() {
		hudOffFrame = -10;
		hudKeepCoinsFrame = -10;
	}

	/// <summary>
	/// Hides the HUD for this frame and the next: callers repeat it for as long as it must stay off.
	/// </summary>
	public void turnOffHUD() {
		hudOffFrame = Time.frameCount;
		pressing = false;
		dragSlot = -1;
	}

	public void turnOffHUDKeepCoins() {
		hudKeepCoinsFrame = Time.frameCount;
		pressing = false;
		dragSlot = -1;
	}

	public void enableDecorate(bool enable) {
		pbs.initDecorate(enable);
	}

	// ---------------------------------------------------------------- panels and menus

	public void activateStoragePanel() {
		storageOn = true;
		donateOn = false;
		storagePage = 0;
		openTheUI();
	}

	public void activateDonatePanel() {
		donateOn = true;
		storageOn = false;
		openTheUI();
	}

	public void activateSellPanel() {
		pbs.storeInteractionControl.sellActivated = true;
		pbs.storeInteractionControl.sellOpen = true;
		openTheUI();
	}

	public bool isStorageOn() {
		return storageOn;
	}

	public bool isDonateOn() {
		return donateOn;
	}

	public bool isSellOn() {
		return pbs.storeInteractionControl != null && pbs.storeInteractionControl.sellOpen;
	}

	void activateMenu(MenuControl.Menus menu) {
		closeTheUI();
		turnOffHUD();
		menuActivated = (int)menu;
		lastMenuActivated = pbs.menuControl.openMenu(menu) ? menuActivated : -1;
	}

	public bool isMenuActive() {
		return menuActivated > 0 || pbs.menuControl.isMenuOpen();
	}

	public void activateTownHallMenu() {
		activateMenu(MenuControl.Menus.TOWNHALL_MENU);
	}

	public void activateCapitalProjectsMenu() {
		activateMenu(MenuControl.Menus.CAPITAL_PROJECTS_MENU);
	}

	public void activateBankBalanceMenu() {
		activateMenu(MenuControl.Menus.BANK_BALANCE_MENU);
	}

	public void activateFBMenu() {
		activateMenu(MenuControl.Menus.FACEBOOK_MENU);
	}

	public void activateVersioningMenu() {
		activateMenu(MenuControl.Menus.VERSIONING_MENU);
	}

	public void activateCoinsMenu() {
		pbs.iapControl.getIAPList();
		activateMenu(MenuControl.Menus.COINS_MENU);
	}

	/// <summary>
	/// Shows tutorial dialog id in the tutorial menu. Its first line is the title, a third line
	/// makes the second the subtitle; a * in it is replaced by param.
	/// </summary>
	public void activateTutorialPanel(int id, string param) {
		string s = pbs.dialogControl.dt.getNextTutorialDialog(id);
		if (s == null) {
			s = "";
		}
		if (param != null) {
			s = s.Replace("*", param);
		}
		string[] lines = s.Split(new char[] {'\n'}, 3);
		if (lines.Length >= 3) {
			pbs.tutorialControl.tutorialTitle = lines[0];
			pbs.tutorialControl.tutorialSubTitle = lines[1];
			pbs.tutorialControl.tutorialText = lines[2];
		} else if (lines.Length == 2) {
			pbs.tutorialControl.tutorialTitle = lines[0];
			pbs.tutorialControl.tutorialSubTitle = "";
			pbs.tutorialControl.tutorialText = lines[1];
		} else {
			pbs.tutorialControl.tutorialTitle = "Tutorial";
			pbs.tutorialControl.tutorialSubTitle = "";
			pbs.tutorialControl.tutorialText = s;
		}
		pbs.sfx.playSoundFX(SoundFXController.fx.SFX_TUTORIAL_NEW_ITEM);
		activateMenu(MenuControl.Menus.TUTORIAL_MENU);
	}

	// ---------------------------------------------------------------- area tests

	void updateTouchStart() {
		if (Input.GetMouseButtonDown(0)) {
			touchStartPos = Input.mousePosition;
		}
	}

	bool releasedIn(Rect r) {
		updateTouchStart();
		return Input.GetMouseButtonUp(0) && r.Contains(Input.mousePosition);
	}

	/// <summary>
	/// True when the touch is released inside the area (bottom-left x, y) this frame.
	/// </summary>
	public bool testAreaTapped(float x, float y, float w, float h) {
		if (releasedIn(new Rect(x, y, w, h))) {
			pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);
			return true;
		}
		return false;
	}

	/// <summary>
	/// As testAreaTapped, silently, and only for a touch that also began inside the area.
	/// </summary>
	public bool testAreaTapped2(float x, float y, float w, float h) {
		Rect r = new Rect(x, y, w, h);
		return releasedIn(r) && r.Contains(touchStartPos);
	}

	/// <summary>
	/// As testAreaTapped, but a release is reported once only, to the first area that asks.
	/// </summary>
	public bool testAreaTappedOnce(float x, float y, float w, float h) {
		if (tappedOnceFrame == Time.frameCount) {
			return false;
		}
		if (testAreaTapped(x, y, w, h)) {
			tappedOnceFrame = Time.frameCount;
			return true;
		}
		return false;
	}

	/// <summary>
	/// As testAreaTapped for an area given by its centre.
	/// </summary>
	public bool testCentralAreaTapped(float x, float y, float w, float h) {
		return testAreaTapped(x - w / 2f, y - h / 2f, w, h);
	}

	public bool testCentralAreaTapped2(float x, float y, float w, float h) {
		return testAreaTapped2(x - w / 2f, y - h / 2f, w, h);
	}

	public bool testMouseOverArea(float x, float y, float w, float h) {
		return new Rect(x - w / 2f, y - h / 2f, w, h).Contains(Input.mousePosition);
	}

	/// <summary>
	/// True when the touch is released on the icon (its pixelInset grown by margin on each side).
	/// </summary>
	public bool testIconTapped(GUITexture icon, float margin = 0f) {
		Rect r = icon.pixelInset;
		return testAreaTapped(r.x - margin, r.y - margin, r.width + margin * 2f, r.height + margin * 2f);
	}

	public bool testMouseOverIcon(GUITexture icon, float w = 0f, float h = 0f) {
		Rect r = icon.pixelInset;
		return new Rect(r.x - w, r.y - h, r.width + w * 2f, r.height + h * 2f).Contains(Input.mousePosition);
	}

	// ---------------------------------------------------------------- messages and fades

	/// <summary>
	/// Shows text for time seconds (a time below 0 ends the message). atPlayer puts it over the
	/// player's head instead of the message box.
	/// </summary>
	public void showMessage(string text, float time, bool atPlayer = false) {
		if (time < 0f) {
			endMessage();
			return;
		}
		messageText = text;
		messageOffTime = Time.time + time;
		messageAtPlayer = atPlayer;
	}

	public void endMessage() {
		messageText = "";
		messageOffTime = 0f;
	}

	public void setLastMessageOffTime(float time) {
		if (isMessageOn()) {
			messageOffTime = Time.time + time;
		}
	}

	bool isMessageOn() {
		return messageText.Length > 0 && Time.time < messageOffTime;
	}

	/// <summary>
	/// A long message fills the box; any tap closes it (PlayerBehaviourScript tests for that).
	/// </summary>
	public bool isLongMessageOn() {
		return isMessageOn() && !messageAtPlayer && messageText.Length > LONGMESSAGELENGTH;
	}

	public void setFadeDown() {
		fading = 1;
	}

	public void setFadeUp() {
		fading = -1;
	}

	// ---------------------------------------------------------------- the clock

	/// <summary>
	/// Reads the device clock unless the time has been set by hand (then Update runs it on).
	/// </summary>
	public void updateTimeOfDay() {
		if (!settingTimeManually || timeofdayhours < 0) {
			DateTime now = DateTime.Now;
			timeofdayhours = now.Hour;
			timeofdayminutes = now.Minute;
			timeofdaydays = now.DayOfYear;
		}
		if (timeofday != null) {
			timeofday.text = "Time = " + timeofdayhours.ToString("00") + ":" + timeofdayminutes.ToString("00");
		}
	}

	/// <summary>
	/// The daily reset: deliveries not made by five o'clock are off, so their objects become
	/// ordinary ones.
	/// </summary>
	public void fiveOClockReset() {
		for (int i = 0; i < POCKETSLOTS; i++) {
			uiIconIsFedex[i] = 0;
		}
		saveUI();
	}

	// ---------------------------------------------------------------- save and load

	/// <summary>
	/// Saves the pockets ("HUDPockets"), the storage ("HUDStorage") and the coins ("Coins"). An
	/// object is "id,type,colour,used,count,data1,data2,delivery" and objects are separated by ';'.
	/// </summary>
	public void saveUI() {
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for (int i = 0; i < POCKETSLOTS; i++) {
			if (i > 0) {
				sb.Append(';');
			}
			sb.Append(uiIconID[i]).Append(',').Append(uiIconType[i]).Append(',').Append(uiIconColor[i]).Append(',');
			sb.Append(uiIconUsed[i]).Append(',').Append(uiIconCount[i]).Append(',').Append(uiIconData1[i]).Append(',');
			sb.Append(uiIconData2[i]).Append(',').Append(uiIconIsFedex[i]);
		}
		PlayerPrefs.SetString("HUDPockets", sb.ToString());

		sb = new System.Text.StringBuilder();
		for (int i = 0; i < STORAGESLOTS; i++) {
			if (i > 0) {
				sb.Append(';');
			}
			sb.Append(storageID[i]).Append(',').Append(storageType[i]).Append(',').Append(storageColor[i]).Append(',');
			sb.Append(storageUsed[i]).Append(',').Append(storageCount[i]).Append(',').Append(storageData1[i]).Append(',');
			sb.Append(storageData2[i]).Append(",0");
		}
		PlayerPrefs.SetString("HUDStorage", sb.ToString());

		PlayerPrefs.SetInt("Coins", coins);
	}

	public void loadHUD() {
		clearPockets();
		clearStorage();
		dragSlot = -1;
		releasedSlot = -1;
		tappedSlot = -1;

		string str = PlayerPrefs.GetString("HUDPockets");
		if (str != null && str.Length > 0) {
			string[] items = str.Split(';');
			for (int i = 0; i < items.Length && i < POCKETSLOTS; i++) {
				string[] f = items[i].Split(',');
				if (f.Length < 8) {
					continue;
				}
				uiIconID[i] = int.Parse(f[0]);
				uiIconType[i] = int.Parse(f[1]);
				uiIconColor[i] = int.Parse(f[2]);
				uiIconUsed[i] = int.Parse(f[3]);
				uiIconCount[i] = int.Parse(f[4]);
				uiIconData1[i] = long.Parse(f[5]);
				uiIconData2[i] = int.Parse(f[6]);
				uiIconIsFedex[i] = int.Parse(f[7]);
			}
		}

		str = PlayerPrefs.GetString("HUDStorage");
		if (str != null && str.Length > 0) {
			string[] items = str.Split(';');
			for (int i = 0; i < items.Length && i < STORAGESLOTS; i++) {
				string[] f = items[i].Split(',');
				if (f.Length < 7) {
					continue;
				}
				storageID[i] = int.Parse(f[0]);
				storageType[i] = int.Parse(f[1]);
				storageColor[i] = int.Parse(f[2]);
				storageUsed[i] = int.Parse(f[3]);
				storageCount[i] = int.Parse(f[4]);
				storageData1[i] = long.Parse(f[5]);
				storageData2[i] = int.Parse(f[6]);
			}
		}

		coins = PlayerPrefs.GetInt("Coins");
	}

	// ---------------------------------------------------------------- drawing

	Rect guiRect(Rect r) {
		return new Rect(r.x, Screen.height - r.y - r.height, r.width, r.height);
	}

	GUIStyle textStyle(int size, TextAnchor anchor) {
		GUIStyle sty = new GUIStyle();
		sty.font = sFont;
		sty.fontSize = (int)(size * yoff());
		sty.normal.textColor = Color.white;
		sty.alignment = anchor;
		sty.wordWrap = true;
		return sty;
	}

	void drawTexture(Rect r, Texture t) {
		if (t != null) {
			GUI.DrawTexture(guiRect(r), t);
		}
	}

	void drawIcon(Rect r, int id, int type, int col) {
		Texture t = getToolTexture(id, type);
		if (t == null) {
			return;
		}
		GUI.color = pbs.townFeatureUI.getIconColor(col);
		GUI.DrawTexture(guiRect(r), t);
		GUI.color = Color.white;
	}

	void drawSlot(int s) {
		Rect r = slotRect(s);
		drawTexture(r, s == iconSelected ? iconSelectedTexture : iconBoxTexture);
		if (uiIconID[s] < 0 || s == dragSlot || s == iconMoveSlot) {
			return;
		}
		drawIcon(r, uiIconID[s], uiIconType[s], uiIconColor[s]);
		if (uiIconCount[s] > 1) {
			GUI.Label(guiRect(r), "" + uiIconCount[s], textStyle(18, TextAnchor.LowerRight));
		}
	}

	void OnGUI () {
		if (pbs == null) {
			return;
		}

		if (areCoinsVisible()) {
			float cs = 40f * yoff();
			drawTexture(new Rect(8f * xoff(), Screen.height - cs - 8f * yoff(), cs, cs), coinTexture);
			GUI.Label(new Rect(16f * xoff() + cs, 8f * yoff(), 300f * xoff(), cs), "Coins: " + coins, textStyle(28, TextAnchor.MiddleLeft));
		}

		if (isHudVisible()) {
			GUI.Label(new Rect(16f * xoff() + 40f * yoff(), 52f * yoff(), 300f * xoff(), 30f * yoff()),
				"Day " + timeofdaydays + "  " + timeofdayhours.ToString("00") + ":" + timeofdayminutes.ToString("00"), textStyle(22, TextAnchor.MiddleLeft));

			drawTexture(buttonRect(BUTTON_POCKETS), pocketsButtonTexture);
			GUI.Label(guiRect(buttonRect(BUTTON_POCKETS)), UIOpen ? "Close" : "Pockets", textStyle(16, TextAnchor.LowerCenter));
			for (int s = 0; s < POCKETSLOTS; s++) {
				if (isSlotVisible(s)) {
					drawSlot(s);
				}
			}
			if (pointAtSlot >= 0 && isSlotVisible(pointAtSlot)) {
				Rect p = slotRect(pointAtSlot);
				p.y += cell() * (0.8f + 0.1f * Mathf.Sin(Time.time * 8f));
				drawTexture(p, pointerTexture);
			}

			if (storageOn || donateOn) {
				Rect p = storagePanelRect();
				drawTexture(p, panelTexture);
				drawTexture(buttonRect(BUTTON_CLOSEPANEL), buttonTexture);
				GUI.Label(guiRect(buttonRect(BUTTON_CLOSEPANEL)), "Close", textStyle(20, TextAnchor.MiddleCenter));
			} else if (!isSellOn()) {
				for (int m = 0; m < menuButtonNames.Length; m++) {
					Rect b = buttonRect(BUTTON_MENUS + m);
					drawTexture(b, buttonTexture);
					GUI.Label(guiRect(b), menuButtonNames[m], textStyle(20, TextAnchor.MiddleCenter));
				}
			}
			if (storageOn) {
				for (int n = 0; n < STORAGEPAGE; n++) {
					int k = storagePage * STORAGEPAGE + n;
					if (k >= STORAGESLOTS) {
						break;
					}
					Rect r = storageSlotRect(k);
					drawTexture(r, iconBoxTexture);
					if (storageID[k] >= 0) {
						drawIcon(r, storageID[k], storageType[k], storageColor[k]);
					}
				}
				drawTexture(buttonRect(BUTTON_PAGEDOWN), buttonTexture);
				GUI.Label(guiRect(buttonRect(BUTTON_PAGEDOWN)), "<", textStyle(28, TextAnchor.MiddleCenter));
				drawTexture(buttonRect(BUTTON_PAGEUP), buttonTexture);
				GUI.Label(guiRect(buttonRect(BUTTON_PAGEUP)), ">", textStyle(28, TextAnchor.MiddleCenter));
				Rect p = storagePanelRect();
				GUI.Label(guiRect(new Rect(p.x, p.y + p.height, p.width, 30f * yoff())),
					"Storage " + (storagePage + 1) + "/" + ((STORAGESLOTS + STORAGEPAGE - 1) / STORAGEPAGE), textStyle(20, TextAnchor.LowerCenter));
			}
			if (donateOn) {
				GUI.Label(guiRect(storagePanelRect()), "Drop an object here\nto donate it to the museum", textStyle(26, TextAnchor.MiddleCenter));
			}
		}

		// The general store's sell panel and buy-back row (it also lays out the sell panel's areas).
		if (pbs.isInside && pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.GENERAL_STORE) {
			pbs.storeInteractionControl.drawSellPanel();
		}

		// The icon being dragged follows the touch.
		if (dragSlot >= 0 && uiIconID[dragSlot] >= 0) {
			Vector3 m = Input.mousePosition;
			float sz = iconSize();
			drawIcon(new Rect(m.x - sz / 2f, m.y - sz / 2f, sz, sz), uiIconID[dragSlot], uiIconType[dragSlot], uiIconColor[dragSlot]);
		}

		// A picked-up object flies to its slot in half a second.
		if (iconMoveSlot >= 0) {
			float t = (Time.time - iconMoveStart) * 2f;
			if (t >= 1f || uiIconID[iconMoveSlot] < 0) {
				iconMoveSlot = -1;
			} else {
				Rect to = slotRect(iconMoveSlot);
				if (!isSlotVisible(iconMoveSlot)) {
					to = buttonRect(BUTTON_POCKETS);
				}
				float sz = iconSize();
				Vector2 from = new Vector2(iconMoveFrom.x - sz / 2f, iconMoveFrom.y - sz / 2f);
				drawIcon(new Rect(Mathf.Lerp(from.x, to.x, t), Mathf.Lerp(from.y, to.y, t), sz, sz),
					uiIconID[iconMoveSlot], uiIconType[iconMoveSlot], uiIconColor[iconMoveSlot]);
			}
		}

		if (isMessageOn()) {
			if (messageAtPlayer && pbs.player != null && pbs.maincamera != null) {
				Vector3 p = pbs.maincamera.WorldToScreenPoint(pbs.player.transform.position);
				Rect r = new Rect(p.x - 250f * xoff(), p.y + 80f * yoff(), 500f * xoff(), 60f * yoff());
				drawTexture(r, messageBoxTexture);
				GUI.Label(guiRect(r), messageText, textStyle(24, TextAnchor.MiddleCenter));
			} else {
				float h = isLongMessageOn() ? 220f * yoff() : 90f * yoff();
				Rect r = new Rect(Screen.width / 2f - 350f * xoff(), Screen.height - h - 90f * yoff(), 700f * xoff(), h);
				drawTexture(r, messageBoxTexture);
				GUI.Label(guiRect(r), messageText, textStyle(26, TextAnchor.MiddleCenter));
			}
		}

		if (fadeamount > 0f && fadeImage != null) {
			GUI.color = new Color(1f, 1f, 1f, fadeamount);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeImage);
			GUI.color = Color.white;
		}
	}
}

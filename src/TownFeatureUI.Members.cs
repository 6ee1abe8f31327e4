using UnityEngine;

/// <summary>
/// The rarity, design and size constants, the item table look-ups, and the opening, switching and
/// closing of the town features, store, clothes store and bank screens.
/// </summary>
public partial class TownFeatureUI : MonoBehaviour
{
	// Item rarities, as the rarity tables hold them.
	public const int COMMON = 0;
	public const int UNCOMMON = 1;
	public const int RARE = 2;

	// Furniture designs, by block of furnitureItemsName: Gothic 0-11, Modern 12-24, Country 25-34,
	// Chic 35-46, the patterned sets 47-124 (MIXED). The single items from 125 have none (-1).
	public const int GOTHIC = 0;
	public const int MODERN = 1;
	public const int COUNTRY = 2;
	public const int CHIC = 3;
	public const int MIXED = 4;

	// Items a store category can hold.
	private const int MAXITEMS = 32;

	// Distance between neighbouring item boxes in the carousel.
	private float xgap = 0.5f;

	// The tints named by colorStrings, same order.
	private Color[] fcolor = {Color.white, new Color(0.85f, 0.15f, 0.15f), new Color(1f, 0.55f, 0.1f), new Color(0.2f, 0.35f, 0.9f),
		new Color(0.25f, 0.7f, 0.25f), new Color(1f, 0.6f, 0.75f), new Color(0.55f, 0.8f, 1f), new Color(1f, 0.9f, 0.25f)};

	// Where the clothing item numbers start for each slot worn: top, bottom, whole outfit,
	// footwear, glasses. Male items: 0-82 tops, 83-100 bottoms, 101-138 outfits, 139-146 footwear
	// (maleFootwearItemsName), 147-156 glasses (maleGlassesItemsName). Female items: 0-109 tops,
	// 110-126 bottoms, 127-188 dresses and the pieces after them, 189-198 footwear
	// (femaleFootwearItemsName), 199-208 glasses.
	private const int SLOTTOP = 0, SLOTBOTTOM = 1, SLOTSUIT = 2, SLOTFOOTWEAR = 3, SLOTGLASSES = 4;
	private int[] maleClothingSlotStart = {0, 83, 101, 139, 147};
	private int[] femaleClothingSlotStart = {0, 110, 127, 189, 199};

	public string getFurnitureItemName(int i) {
		return furnitureItemsName[i];
	}

	public int getFurnitureItemCost(int i) {
		return furniture_items_cost[i];
	}

	public int getFurnitureItemRarity(int i) {
		return furniture_items_rarity[i];
	}

	public int getFurnitureDesign(int i) {
		if (i < 12) return GOTHIC;
		if (i < 25) return MODERN;
		if (i < 35) return COUNTRY;
		if (i < 47) return CHIC;
		if (i < 125) return MIXED;
		return -1;
	}

	public int getTotalFurniture() {
		return (int)furniture_items.total;
	}

	public int getMiscItemCost(int i) {
		return miscItemsCost[i];
	}

	public int getMiscItemRarity(int i) {
		return miscItemsRarity[i];
	}

	public int getArtworksRarity(int i) {
		return artworksRarity[i];
	}

	/// <summary>
	/// id 6 is the male clothing list, 17 the female one.
	/// </summary>
	public int getClothingRarity(int id, int i) {
		if (id == 6) {
			return maleClothingItemsRarity[i];
		}
		return femaleClothingItemsRarity[i];
	}

	public int getClothingCost(int id, int i) {
		if (id == 6) {
			return maleClothingItemsCost[i];
		}
		return femaleClothingItemsCost[i];
	}

	public string getMiscItemName(int i) {
		return miscItemsName[i];
	}

	public string getArtworksName(int i) {
		return artworksName[i];
	}

	public int getArtworksCost(int i) {
		return artworksCost[i];
	}

	public string getWallpaperName(int i) {
		return wallpaperName[i];
	}

	public int getWallpaperCost(int i) {
		return wallpaperCost[i];
	}

	public string getFlooringName(int i) {
		return flooringName[i];
	}

	public int getFlooringCost(int i) {
		return flooringCost[i];
	}

	public int getToolCost(int i) {
		return toolCost[i];
	}

	public int getGardeningCost(int i) {
		return gardeningCosts[i];
	}

	public string getFeatureName(int i) {
		return pbs.dialogControl.dt.featureName2[i];
	}

	public int getFeatureCost(int i) {
		return featureCost[i];
	}

	/// <summary>
	/// The scale a feature has in the town. The menu shrinks the feature objects, so their own
	/// scale is kept from before the first shrink.
	/// </summary>
	public Vector3 getFeatureOriginalScale(int i) {
		keepFeatureOriginalScales();
		float s = featureOriginalScales[i];
		return new Vector3(s, s, s);
	}

	private bool featureScalesKept;

	private void keepFeatureOriginalScales() {
		if (featureScalesKept) {
			return;
		}
		for (int i = 0; i < totalFeatures; i++) {
			featureOriginalScales[i] = features[i].transform.localScale.x;
		}
		featureScalesKept = true;
	}

	public Color getIconColor(int col) {
		return fcolor[col];
	}

	/// <summary>
	/// The height a misc item stands at, which is the height its object is set at.
	/// </summary>
	public float getMiscObjectYPos(int type) {
		return miscBillboardItems[type].transform.position.y;
	}

	// Textures and furniture load on first use, as the store does for wallpaper and flooring.
	public Texture getWallpaperTexture(int i) {
		if (wallpaperTextures[i] == null) {
			wallpaperTextures[i] = Resources.Load("Wallpaper/Wall" + i) as Texture;
		}
		return wallpaperTextures[i];
	}

	public Texture getFlooringTexture(int i) {
		if (flooringTextures[i] == null) {
			flooringTextures[i] = Resources.Load("Flooring/Floor" + i) as Texture;
		}
		return flooringTextures[i];
	}

	void getNewFurniture(int type) {
		if (furnitureItems[type] == null) {
			furnitureItems[type] = Resources.Load("Furniture/Furniture" + type) as GameObject;
		}
	}

	/// <summary>
	/// A piece of furniture for a room, tinted like the store's: Modern and Chic pieces take the
	/// colour on their "DT Shaders/Diffuse Fast" materials.
	/// </summary>
	public GameObject getNewFurnitureObject(int type, int col) {
		getNewFurniture(type);
		GameObject o = Instantiate(furnitureItems[type]) as GameObject;
		if (furnitureItemsName[type].Contains("Modern") || furnitureItemsName[type].Contains("Chic")) {
			MeshRenderer[] mr = o.GetComponentsInChildren<MeshRenderer>();
			for (int j = 0; j < mr.Length; j++) {
				for (int i = 0; i < mr[j].materials.Length; i++) {
					if (mr[j].materials[i].shader.name == "DT Shaders/Diffuse Fast") mr[j].materials[i].color = fcolor[col];
				}
			}
		}
		setRoomObject(o);
		return o;
	}

	public GameObject getNewMiscObject(int type, int col) {
		GameObject o = Instantiate(miscBillboardItems[type]) as GameObject;
		setRoomObject(o);
		return o;
	}

	/// <summary>
	/// A framed artwork for a room: the frame as the store picks it, every renderer after the
	/// frame's own showing the artwork.
	/// </summary>
	public GameObject getNewPaintingObject(int type, int col) {
		GameObject o = Instantiate(pictureFrames[type & 5]) as GameObject;
		MeshRenderer[] mr = o.GetComponentsInChildren<MeshRenderer>();
		for (int i = 1; i < mr.Length; i++) {
			for (int j = 0; j < mr[i].materials.Length; j++) {
				mr[i].materials[j].SetTexture("_MainTex", artworkTextures[type]);
			}
		}
		setRoomObject(o);
		return o;
	}

	// Room objects are seen by the main camera, not the menu's preview layer.
	private void setRoomObject(GameObject o) {
		o.SetActive(true);
		Transform[] t = o.GetComponentsInChildren<Transform>();
		for (int i = 0; i < t.Length; i++) {
			t[i].gameObject.layer = 0;
		}
	}

	/// <summary>
	/// A reward for an ad kiosk showing the given icon: {object id, item}. rarity holds the
	/// percentages of common, uncommon, rare (and a fourth, counted as rare), e.g. "100,0,0,0";
	/// the item's price must lie from minValue up to maxValue. Coins give {9, -1}, a random amount.
	/// </summary>
	public int[] getRandomRewardBasedOnIconName(string icon, string rarity, int minValue, int maxValue) {
		int[] result = new int[2];
		int r = pickRarity(rarity);
		int[] f;
		switch (icon) {
		case "furniture":
			f = getRandomFurniture(r, minValue, maxValue);
			result[0] = f[0];
			result[1] = f[1];
			return result;
		case "wallpaper":
			result[0] = 4;
			result[1] = pickReward(wallpaperCost, wallpaperRarity, r, minValue, maxValue);
			return result;
		case "flooring":
			result[0] = 5;
			result[1] = pickReward(flooringCost, flooringRarity, r, minValue, maxValue);
			return result;
		case "maleclothes":
			result[0] = 6;
			result[1] = pickReward(maleClothingItemsCost, maleClothingItemsRarity, r, minValue, maxValue);
			return result;
		case "femaleclothes":
			result[0] = 17;
			result[1] = pickReward(femaleClothingItemsCost, femaleClothingItemsRarity, r, minValue, maxValue);
			return result;
		case "gardening":
			result[0] = 11;
			result[1] = pickReward(gardeningCosts, null, r, minValue, maxValue);
			return result;
		case "tools":
			result[0] = 0;
			result[1] = pickReward(toolCost, null, r, minValue, maxValue);
			return result;
		case "features":
			result[0] = 10;
			result[1] = pickReward(featureCost, null, r, minValue, maxValue);
			return result;
		}
		result[0] = 9;
		result[1] = -1;
		return result;
	}

	// Rolls a rarity from "common,uncommon,rare,fourth" percentages.
	private int pickRarity(string rarity) {
		string[] parts = rarity.Split(',');
		float roll = Random.value * 100f;
		float total = 0;
		for (int i = 0; i < parts.Length; i++) {
			int p;
			int.TryParse(parts[i].Trim(), out p);
			total += p;
			if (roll < total) {
				return Mathf.Min(i, RARE);
			}
		}
		return COMMON;
	}

	// A random item priced from minValue up to maxValue and, where the list has rarities, of the
	// rarity asked for; without such an item the rarity is let go, then the price.
	private int pickReward(int[] costs, int[] rarities, int rarity, int minValue, int maxValue) {
		System.Collections.Generic.List<int> fits = new System.Collections.Generic.List<int>();
		for (int pass = 0; pass < 3 && fits.Count == 0; pass++) {
			for (int i = 0; i < costs.Length; i++) {
				bool priced = costs[i] >= minValue && costs[i] <= maxValue;
				bool rated = rarities == null || i >= rarities.Length || rarities[i] == rarity;
				if ((pass == 0 && priced && rated) || (pass == 1 && priced) || pass == 2) {
					fits.Add(i);
				}
			}
		}
		return fits[(int)(Random.value * fits.Count) % fits.Count];
	}

	/// <summary>
	/// Shows the features of one feature category in the carousel, from its first.
	/// </summary>
	void initCategory(int[] cat) {
		if (category != null) {
			for (int i = 0; i < category.Length; i++) {
				features[category[i]].SetActive(false);
			}
		}
		category = cat;
		for (int i = 0; i < uiBoxID.Length; i++) {
			uiBoxID[i] = -1;
		}
		resetScroll();
	}

	/// <summary>
	/// Shows one store category in the carousel, from its first item; the other categories' items
	/// are hidden.
	/// </summary>
	void initStoreCategory(int cat) {
		currentCat = cat;
		for (int c = 0; c < 5; c++) {
			for (int i = 0; i < categorytots[c]; i++) {
				if (categoryItems[c, i] != null) {
					categoryItems[c, i].SetActive(c == cat);
				}
			}
		}
		for (int i = 0; i < uiBoxID.Length; i++) {
			uiBoxID[i] = (i < categorytots[cat]) ? i : 0;
			// Boxes wait beside the carousel (x 10) until its update moves one into view.
			uiBox[i].transform.position = new Vector3(10f, 0f, 0f);
		}
		resetScroll();
	}

	private void resetScroll() {
		totalXScroll = 0;
		ptotalXScroll = 0;
		momentumX = 0;
		closestBox = -1;
		mousedown = false;
		dragging = false;
	}

	/// <summary>
	/// Takes a sold item out of its category; the items after it move up one place.
	/// </summary>
	void removeItemFromCategory(int cat, int pos) {
		if (categoryItems[cat, pos] != null) {
			Destroy(categoryItems[cat, pos]);
		}
		for (int i = pos; i < categorytots[cat] - 1; i++) {
			categoryItemID[cat, i] = categoryItemID[cat, i + 1];
			categoryItemType[cat, i] = categoryItemType[cat, i + 1];
			categoryItemCol[cat, i] = categoryItemCol[cat, i + 1];
			categoryItems[cat, i] = categoryItems[cat, i + 1];
		}
		categorytots[cat]--;
		categoryItems[cat, categorytots[cat]] = null;
		for (int i = 0; i < uiBoxID.Length; i++) {
			if (uiBoxID[i] >= categorytots[cat]) {
				uiBoxID[i] = 0;
			}
		}
		closestBox = -1;
	}

	/// <summary>
	/// Scales the layout from the 1024-wide reference to the screen, once, and starts a screen
	/// sliding in from below.
	/// </summary>
	private void openUI(Texture title, Texture[] categoryTextures, int categories) {
		if (!hasStarted) {
			if (pbs.getIsIpad()) {
				xoff = Screen.width / 1024f;
				yoff = Screen.height / 700f;
			}
			else {
				xoff = Screen.width / 1024f;
				yoff = Screen.height / 600f;
			}
			uiWidth *= xoff;
			uiTitleWidth *= xoff;
			uiTitleHeight *= yoff;
			uiCategoryXStart *= xoff;
			uiCategoryYStart *= yoff;
			uiCategoryWidth *= xoff;
			uiCategoryHeight *= xoff;
			uiCategoryXSpace *= xoff;
			fontSizeAdjust = xoff;
			hasStarted = true;
		}
		uiHeight = 527.15f * yoff;
		uiPanelX = (Screen.width - uiWidth) / 2;
		uiPanelY = (Screen.height - uiHeight) / 2;
		uiYPos = -Screen.height;
		uiClose = false;
		buyingProcess = 0;
		bigInform = false;
		featureDescriptionTimer = 0;

		uiPanel.enabled = true;
		uiTitle.texture = title;
		uiTitle.enabled = true;
		totalCategories = categories;
		for (int i = 0; i < categoryBox.Length; i++) {
			categoryBox[i].enabled = (i < categories);
			if (i < categories && categoryTextures != null && i < categoryTextures.Length) {
				categoryBox[i].texture = categoryTextures[i];
			}
		}
		tryButton.gameObject.SetActive(false);
		featuresCamera.gameObject.SetActive(true);
		hidePreviews();
	}

	// Hides the features and store items the preview camera may still show from before.
	private void hidePreviews() {
		if (category != null) {
			for (int i = 0; i < category.Length; i++) {
				features[category[i]].SetActive(false);
			}
		}
		for (int c = 0; c < 5; c++) {
			for (int i = 0; i < categorytots[c]; i++) {
				if (categoryItems[c, i] != null) {
					categoryItems[c, i].SetActive(false);
				}
			}
		}
	}

	public void initTownFeaturesUI() {
		keepFeatureOriginalScales();
		for (int i = 0; i < totalFeatures; i++) {
			features[i].transform.localScale = Vector3.one * featureScales[i] * globalScale;
			features[i].SetActive(false);
		}
		townFeatureUIOn = true;
		townStoreUIOn = false;
		bankOn = false;
		openUI(featureTitle, featureCategoryTextures, 5);
		featureDescription.text = "Welcome to Town Upgrades!\nTake a look around. We have lots to buy.";
		currentCat = 0;
		initCategory(category_waterFeatures);
	}

	/// <summary>
	/// Opens the stock that initStore or a traveller's stall set up.
	/// </summary>
	public void initTownStoreUI() {
		townStoreUIOn = true;
		townFeatureUIOn = false;
		bankOn = false;
		clothesStoreOn = false;
		// A traveller's stall in the tent has one category and no tabs.
		if (pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.TENT) {
			openUI(storeTitle, null, 0);
			featureDescription.text = pbs.dialogControl.dt.welcomeToTent;
		}
		else {
			openUI(storeTitle, storeCategoryTextures, 5);
			featureDescription.text = pbs.dialogControl.dt.welcomeToStore;
		}
		initStoreCategory(0);
	}

	/// <summary>
	/// Opens the clothes stock (categories 0 boys, 1 girls, 2 footwear, 3 glasses) at the player's
	/// own clothes.
	/// </summary>
	public void initClothesStoreUI() {
		townStoreUIOn = true;
		townFeatureUIOn = false;
		bankOn = false;
		clothesStoreOn = true;
		bool male = pbs.playerOPC.cg.npcGender == CharacterGeneration.gender.MALE;
		openUI(storeTitle, male ? maleClothesCategoryTextures : femaleClothesCategoryTextures, 4);
		featureDescription.text = pbs.dialogControl.dt.welcomeToClothesStore;
		initStoreCategory(male ? 0 : 1);
	}

	/// <summary>
	/// Opens the bank's house screen: room expansions in category 0, restyles in category 1. With
	/// every room built there are no expansions, and only the restyles show. initBank builds them
	/// from the player's house; before a house is placed the screen offers nothing and says what
	/// its buy tap says then, that a house must be built first.
	/// </summary>
	public void initTownBankUI() {
		townStoreUIOn = true;
		townFeatureUIOn = false;
		clothesStoreOn = false;
		bankOn = true;
		openUI(bankTitle, bankCategoryTextures, 2);
		if (pbs.tfc.getPlayerHousePos() == Vector3.zero) {
			categorytots[0] = 0;
			categorytots[1] = 0;
			featureDescription.text = pbs.dialogControl.dt.needToBuildHouseFirst;
			initStoreCategory(0);
			return;
		}
		initBank();
		houseInteriorComplete = (categorytots[0] == 0);
		if (houseInteriorComplete) {
			for (int i = 0; i < categoryBox.Length; i++) {
				categoryBox[i].enabled = false;
			}
			featureDescription.text = bankCat1Text;
			initStoreCategory(1);
		}
		else {
			featureDescription.text = bankCat0Text;
			initStoreCategory(0);
		}
	}

	/// <summary>
	/// Slides the open screen away, as its close button does.
	/// </summary>
	public void closeUI() {
		if (!townFeatureUIOn && !townStoreUIOn) {
			return;
		}
		uiClose = true;
		if (clothesStoreOn) {
			showPlayerClothesOnHUD();
		}
	}

	/// <summary>
	/// Shuts the screen at once, with everything it shows.
	/// </summary>
	public void turnOffFeatureMenu() {
		bool wasOn = townFeatureUIOn || townStoreUIOn;
		if (clothesStoreOn && wasOn) {
			showPlayerClothesOnHUD();
		}
		townFeatureUIOn = false;
		townStoreUIOn = false;
		bankOn = false;
		uiClose = false;
		buyingProcess = 0;
		uiPanel.enabled = false;
		uiTitle.enabled = false;
		featureDescription.enabled = false;
		tryButton.gameObject.SetActive(false);
		for (int i = 0; i < categoryBox.Length; i++) {
			categoryBox[i].enabled = false;
		}
		for (int i = 0; i < uiBox.Length; i++) {
			uiBox[i].SetActive(false);
			textTitle[i].enabled = false;
			textCost[i].enabled = false;
		}
		hidePreviews();
		featuresCamera.gameObject.SetActive(false);
		if (wasOn) {
			pbs.hudcontrol.turnOnHUD();
		}
	}

	// The HUD body shows what the player wears, so a try-on ends.
	private void showPlayerClothesOnHUD() {
		CharacterGeneration p1 = pbs.hudcontrol.playerBodyHUD;
		CharacterGeneration p2 = pbs.playerOPC.cg;
		p1.randomSuit = p2.randomSuit;
		p1.randomTop = p2.randomTop;
		p1.randomBottom = p2.randomBottom;
		p1.randomGlasses = p2.randomGlasses;
		p1.randomFootwear = p2.randomFootwear;
		p1.setModel();
		p1.setHairColor(p2.age);
		tryingClothesOnCat = -1;
		tryingClothesOnType = -1;
	}

	/// <summary>
	/// Dresses the HUD body in a store item; closing, buying or being refused puts it back.
	/// </summary>
	void tryClothesOn(int type) {
		CharacterGeneration p1 = pbs.hudcontrol.playerBodyHUD;
		wearClothes(p1, pbs.playerOPC.cg.npcGender == CharacterGeneration.gender.MALE, type);
		p1.setModel();
		p1.setHairColor(pbs.playerOPC.cg.age);
		tryingClothesOnCat = currentCat;
		tryingClothesOnType = type;
	}

	/// <summary>
	/// Puts a clothing item from the pockets on the player (npc false) or a townsperson. What it
	/// replaces goes into the pockets, and so does an outfit that a top or bottom is put on over.
	/// False when that very item is already worn.
	/// </summary>
	public bool swapNewClothes(int item, CharacterGeneration cg, bool npc) {
		bool male = cg.npcGender == CharacterGeneration.gender.MALE;
		HUDControl.UIObjectID clothes = male ? HUDControl.UIObjectID.MALECLOTHES : HUDControl.UIObjectID.FEMALECLOTHES;
		int[] start = male ? maleClothingSlotStart : femaleClothingSlotStart;
		int slot = getClothingSlot(start, item);
		if (getWorn(cg, slot) == item - start[slot]) {
			return false;
		}
		int[] off = wearClothes(cg, male, item);
		for (int i = 0; i < off.Length; i++) {
			if (off[i] >= 0) {
				pbs.hudcontrol.addObjectToInventory(clothes, off[i]);
			}
		}
		cg.setModel();
		if (!npc) {
			showPlayerClothesOnHUD();
		}
		return true;
	}

	/// <summary>
	/// Takes off the glasses of the player (player true) or a townsperson into the pockets. False
	/// when none are worn.
	/// </summary>
	public bool removeGlasses(CharacterGeneration cg, bool player) {
		if (cg.randomGlasses < 0) {
			return false;
		}
		bool male = cg.npcGender == CharacterGeneration.gender.MALE;
		int[] start = male ? maleClothingSlotStart : femaleClothingSlotStart;
		pbs.hudcontrol.addObjectToInventory(male ? HUDControl.UIObjectID.MALECLOTHES : HUDControl.UIObjectID.FEMALECLOTHES, start[SLOTGLASSES] + cg.randomGlasses);
		cg.randomGlasses = -1;
		cg.setModel();
		if (player) {
			showPlayerClothesOnHUD();
		}
		return true;
	}

	private int getClothingSlot(int[] start, int item) {
		int slot = SLOTTOP;
		for (int s = 1; s < start.Length; s++) {
			if (item >= start[s]) {
				slot = s;
			}
		}
		return slot;
	}

	// The worn item of a slot, counted from the slot's first item; negative is none.
	private int getWorn(CharacterGeneration cg, int slot) {
		switch (slot) {
		case SLOTTOP: return cg.randomTop;
		case SLOTBOTTOM: return cg.randomBottom;
		case SLOTSUIT: return cg.randomSuit;
		case SLOTFOOTWEAR: return cg.randomFootwear;
		}
		return cg.randomGlasses;
	}

	private void setWorn(CharacterGeneration cg, int slot, int value) {
		switch (slot) {
		case SLOTTOP: cg.randomTop = value; break;
		case SLOTBOTTOM: cg.randomBottom = value; break;
		case SLOTSUIT: cg.randomSuit = value; break;
		case SLOTFOOTWEAR: cg.randomFootwear = value; break;
		default: cg.randomGlasses = value; break;
		}
	}

	/// <summary>
	/// Sets the item on cg and returns the item numbers taken off (-1 for none): what the slot
	/// held, and the outfit when a top or bottom is put on over it. An outfit is worn over the
	/// top and bottom, which stay on underneath.
	/// </summary>
	private int[] wearClothes(CharacterGeneration cg, bool male, int item) {
		int[] start = male ? maleClothingSlotStart : femaleClothingSlotStart;
		int slot = getClothingSlot(start, item);
		int[] off = {-1, -1};
		int worn = getWorn(cg, slot);
		if (worn >= 0) {
			off[0] = start[slot] + worn;
		}
		setWorn(cg, slot, item - start[slot]);
		if ((slot == SLOTTOP || slot == SLOTBOTTOM) && cg.randomSuit >= 0) {
			off[1] = start[SLOTSUIT] + cg.randomSuit;
			cg.randomSuit = -1;
		}
		return off;
	}
}

/*
 * Holds the shared state of a partial MonoBehaviour that shows an in-game menu built from Unity's
 * legacy GUITexture and GUIText elements. Unity serializes the public fields, so the textures,
 * prefabs, camera and GUI elements they reference are set in the Inspector. The private fields
 * keep runtime state such as drag and scroll values, counters, house choices and display indices.
 * Every part of the partial class shares these fields.
 */
using UnityEngine;

public partial class TownFeatureUI : MonoBehaviour
{	
	/// <summary>
	/// Public bools default to false, so each of these flags starts off until the Inspector or code
	/// sets it. Other scripts holding a reference can read or change them directly.
	/// </summary>
	public bool townFeatureUIOn;
	public bool townStoreUIOn;
	public bool clothesStoreOn;
	public bool fiveoclockresetstore;
	public bool fiveoclockresetclothes;
	
	public PlayerBehaviourScript pbs;

	public GUITexture uiPanel;
	public GUITexture uiTitle;

	//textures
	public Texture storeTitle;
	public Texture featureTitle;
	public Texture bankTitle;

	/// <summary>
	/// Each public array is sized and filled in the Inspector, and an empty array has length zero.
	/// Nothing in these declarations keeps any two arrays the same length, so code that indexes
	/// several of them with one index depends on that setup.
	/// </summary>
	public GameObject[] features;

	public Texture[] wallpaperTextures;
	public Texture[] flooringTextures;
	public Texture[] gardeningTextures;
	public Texture[] houseTextures;

	public Texture[] artworkTextures;

	public Texture[] featureIcons;

	public GameObject femaleClothingDummy;
	public GameObject maleClothingDummy;
	public Texture[] maleClothingTextures;
	public Texture[] femaleClothingTextures;
	public Texture[] maleBottomClothingTextures;
	public Texture[] femaleBottomClothingTextures;
	public Texture[] maleTextures;
	public Texture[] femaleTextures;
	public GameObject[] maleHairStyles;
	public GameObject[] femaleHairStyles;

	public Texture[] storeCategoryTextures;
	public Texture[] femaleClothesCategoryTextures;
	public Texture[] maleClothesCategoryTextures;
	public Texture[] featureCategoryTextures;
	public Texture[] bankCategoryTextures;

	public Texture[] houseLayoutTextures;

	public GameObject[] furnitureItems;
	public GameObject[] toolItems;

	public Texture[] toolTextures;

	public GameObject wallpaperItem;
	public GameObject flooringItem;
	public GameObject gardeningItem;
	public GameObject plantItem;
	public GameObject houseItem;
	public GameObject[] pictureFrames;
	public GameObject[] houses;
	public GameObject[] housesWithPlots;
	public GameObject[] miscBillboardItems;

	public GameObject[] interiorRoomLayouts;

	public GameObject[] doorBlockers;

	public Texture[] furnitureIcons;
	public Texture[] miscIcons;

	public Texture[] maleClothesIcons;
	public Texture[] femaleClothesIcons;

	public GUITexture[] categoryBox;
	public GUITexture[] categoryBoxStore;
	public GUITexture[] categoryBoxBank;

	public GUITexture buyButton;
	public GUITexture tryButton;
	public GUITexture confirmButton;
	public GUITexture cancelButton;

	public GameObject[] uiBox;
	public GUIText[] textTitle;
	public GUIText[] textCost;

	public GUIText featureDescription;
	private float featureDescriptionTimer = 0;
	private bool bigInform;

	/// <summary>
	/// This field has no initializer, so it is null until something assigns an array to it.
	/// Indexing it before then throws a NullReferenceException.
	/// </summary>
	private int[] category;
	
	public Camera featuresCamera;

	/// <summary>
	/// Unity does not serialize private fields, so these start each time the component is created
	/// at their C# defaults (zero, false, Vector3.zero) or at the initializers given here. The
	/// Inspector never sets them.
	/// </summary>
	private float uiPanelX;
	private float uiPanelY;

	private float buyButtonX;
	private float buyButtonY;
	private float buyButtonWidth;
	private float buyButtonHeight;
	
	private float xoff;
	private float yoff;

	private bool mousedown;
	private Vector3 touchStart;
	private Vector3 touchContinue;
	private Vector3 ptouchContinue;
	private Vector3 touchDiff;
	private bool dragging;
	private float dragAmountX;
	private float momentumX;
	private float totalXScroll = 0;
	private float ptotalXScroll = 0;
	private ParticleSystem[] ps;
	private int closestBox;
	private int currentCat;
	private int buyingProcess;
	private int chosenItem;
	public float uiYPos;
	public int playerHouseStyle;
	
	private bool uiClose;

	private bool hasStarted;
	private bool itemsMade;
	private bool bankOn;

	private bool houseInteriorComplete;

	private int wallpaperListPnt;
	private int flooringListPnt;
	private int miscItemsListPnt;
	private int furnItemsListPnt;
	private int artworkItemsListPnt;
	private int travellerItemsListPnt;
	private int clothingItemsListPnt;

	private bool testDone;
	
	//house
	private int wall = 0;
	private int roof = 0;
	private int window = 0;
	private int extras = 0;
	private int wallTypeBought = 0;
	private int roofTypeBought = 0;
	private int windowsTypeBought = 0;
	private int extrasBought = 0;
	private int colorTypeBought = 0;
	
	//displays
	private int floorDisplayPos = 6;
	private int floorEdgeDisplayPos = 0;
	private int floorBackWallDisplayPos = 0;
	private int shelfDisplayPos = 0;
	private int shelfDisplayBackPos = 0;
	
	//deposit box
	private int storeCopiesPos = 0;

	//old random clothes selections
	private int oldrandomTop = 0;
	private int oldrandomBottom = 0;
	private int oldrandomSuit = 0;
	private int oldrandomFootwear = 0;
	private int oldrandomGlasses = 0;

	public BoxCollider sc;
}

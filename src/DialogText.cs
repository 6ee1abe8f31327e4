/*
 * Holds the game's fixed English text as arrays and single strings, most of them public fields
 * that other classes read directly, and a few private lists reached only through the lookup
 * methods at the end. The two clothing name lists are built once, while each instance is set up,
 * by buildClothing. It fills every slot with a colour and garment name in a fixed order, so each
 * clothing category lands in a fixed index range. The lookups check the index and return an empty
 * string (or "town" for a place) instead of throwing, pick an entry at random, or, for the cinema,
 * save the chosen film's index in PlayerPrefs so the same film can be returned later. Markers such
 * as '*', '*name', '*p' or '#' stay in the text for whoever shows it to fill in.
 */
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// The game's text: labels over the townspeople's heads, messages, menu and store texts, names of
/// things, tutorial panels, quest letters and the intro story. A '*' (or a named marker such as
/// "*name") in a line is filled in by the caller.
/// </summary>
public class DialogText {

	// ---- Names of things ----

	// One per mineral id (MineralControl).
	public string[] mineralNames = {
		"Quartz", "Flint", "Granite", "Obsidian", "Amethyst", "Jade", "Topaz", "Garnet",
		"Turquoise", "Opal", "Sapphire", "Ruby", "Emerald", "Diamond", "Moonstone", "Gold Nugget"
	};

	// One per plant id (PlantControl.plantType).
	public string[] plantNames = {
		"Daisy", "Buttercup", "Poppy", "Bluebell", "Tulip", "Daffodil", "Sunflower", "Lavender",
		"Foxglove", "Marigold", "Rose", "Iris", "Orchid", "Lily", "Peony", "Lotus",
		"Bird of Paradise", "Blue Poppy", "Golden Rose", "Wild Carrot", "Wild Beetroot", "Wild Basil",
		"Mint", "Dandelion", "Nettle", "Oak Sapling", "Pine Sapling", "Birch Sapling",
		"Knotweed", "Giant Pumpkin", "Apple Sapling", "Pear Sapling", "Cherry Sapling"
	};

	// One per town feature (TownFeatureUI, 43 features).
	public string[] featureName2 = {
		"3 Tier Fountain", "Large Flower Pot", "Bin", "Binoculars", "Bird House", "Clock Post",
		"Red Fire Hydrant", "Metal Chair", "Metal Table", "Scarecrow", "Butterfly Sign", "Well",
		"Flower Wheelbarrow", "Wooden Arch", "Wooden Bin", "Horse Statue", "Owl Statue", "Cube Statue",
		"Disc Statue", "Fat Baby Statue", "Triangle Statue", "Wolf Statue", "Coit Landmark",
		"Pyramid Landmark", "Tower Landmark", "2 Tier Fountain", "1 Tier Fountain", "Yellow Fire Hydrant",
		"Spider Sign", "Water Sign", "Metal Bench", "Round Streetlamp", "Square Streetlamp",
		"Gold Buddha Statue", "Silver Buddha Statue", "Stone Buddha Statue", "Jade Buddha Statue",
		"Blue Vase", "Red Vase", "White Vase", "Green Vase", "Spiky Statue", "Spiky Fountain"
	};

	// The seven gardening items: plant food for plants of rarity 1 to 3, seedling booster, hybrid
	// spray, mutation tonic and the fertilizer bomb.
	public string[] gardeningItemsName2 = {
		"Plant Food", "Super Plant Food", "Mega Plant Food", "Seedling Booster", "Hybrid Spray",
		"Mutation Tonic", "Fertilizer Bomb"
	};

	/// <summary>
	/// Private and read only through getGardeningItemDescription. It is kept in the same order as
	/// gardeningItemsName2, so one index gives both an item's name and its description.
	/// </summary>
	private string[] gardeningItemDescriptions = {
		"Makes a common plant grow twice as fast.",
		"Makes a plant up to uncommon grow twice as fast.",
		"Makes any plant grow twice as fast.",
		"Gives a seedling a head start.",
		"Helps a grown plant spread new plants around it.",
		"May turn a grown plant into a rarer kind.",
		"Feeds and waters a whole garden at once."
	};

	// The five house styles.
	public string[] houseItemsName = {"Gothic", "Modern", "Country", "Chic", "Seaside"};

	// Clothing item numbers as TownFeatureUI lays them out. Male: 0-82 tops, 83-100 bottoms,
	// 101-138 outfits, 139-146 footwear, 147-156 glasses. Female: 0-109 tops, 110-126 bottoms,
	// 127-188 dresses and outfits, 189-198 footwear, 199-208 glasses.
	public string[] maleClothingItemsName2 = buildClothing(
		new string[] {"T-Shirt", "Shirt", "Sweater", "Hoodie", "Polo Shirt", "Jacket", "Vest", "Tank Top"}, 83,
		new string[] {"Jeans", "Shorts", "Trousers"}, 18,
		new string[] {"Suit", "Overalls", "Tracksuit", "Tuxedo"}, 38,
		new string[] {"Flip Flops", "Flip Flops", "Flip Flops", "Sneakers", "Sneakers", "Sneakers", "Sneakers", "Shoes"},
		new string[] {"Glasses", "Glasses", "Glasses", "Glasses", "Glasses", "Glasses", "Glasses", "Glasses", "Glasses", "Sunglasses"});

	/// <summary>
	/// Same layout as the male list but with 209 entries. The 110 tops come out exactly as ten
	/// garments times eleven colours, followed by 17 bottoms, 62 outfits, 10 footwear and 10
	/// glasses.
	/// </summary>
	public string[] femaleClothingItemsName2 = buildClothing(
		new string[] {"T-Shirt", "Blouse", "Sweater", "Hoodie", "Cardigan", "Jacket", "Tank Top", "Top", "Vest", "Tunic"}, 110,
		new string[] {"Jeans", "Skirt", "Shorts"}, 17,
		new string[] {"Dress", "Sundress", "Gown", "Jumpsuit", "Overalls", "Tracksuit"}, 62,
		new string[] {"Flip Flops", "Flip Flops", "Flip Flops", "Sneakers", "Sneakers", "Sneakers", "Sneakers", "Shoes", "Ballet Shoes", "Ballet Shoes"},
		new string[] {"Glasses", "Glasses", "Glasses", "Glasses", "Glasses", "Glasses", "Glasses", "Glasses", "Glasses", "Sunglasses"});

	/// <summary>
	/// This is static so the instance field initializers above can pass through buildClothing to
	/// it. C# does not allow an instance field to be read in a field initializer, and static fields
	/// are set before any instance is built. The eleven entries set the length of the colour cycle
	/// in addColoured.
	/// </summary>
	private static string[] clothingColours = {"White", "Red", "Orange", "Blue", "Green", "Pink", "Light Blue", "Yellow", "Black", "Grey", "Purple"};

	// Coloured garments in turn (every colour of the first garment, then the next), then the
	// footwear and glasses lists as they are.
	private static string[] buildClothing(string[] tops, int totTops, string[] bottoms, int totBottoms,
		string[] outfits, int totOutfits, string[] footwear, string[] glasses) {
		// The size is the three coloured totals plus the lengths of the two plain lists. For the
		// male call that is 83 + 18 + 38 + 8 + 10 = 157 slots.
		string[] names = new string[totTops + totBottoms + totOutfits + footwear.Length + glasses.Length];
		// n is the next free slot. Each step hands n on to the next one, so the categories sit
		// back to back in call order.
		int n = 0;
		// Tops, then bottoms, then outfits fix the index ranges. Swapping two calls would move
		// every range that comes after them.
		n = addColoured(names, n, tops, totTops);
		n = addColoured(names, n, bottoms, totBottoms);
		n = addColoured(names, n, outfits, totOutfits);
		// Footwear gets no colour prefix. Each entry is copied once, so repeated names such as the
		// three 'Flip Flops' stay as separate slots.
		for (int i = 0; i < footwear.Length; i++) {
			names[n++] = footwear[i];
		}
		// Glasses come last: slots 147 to 156 for the male list and 199 to 208 for the female
		// list.
		for (int i = 0; i < glasses.Length; i++) {
			names[n++] = glasses[i];
		}
		// Every slot is filled, because the array was sized from the same totals and lengths that
		// the loops walk.
		return names;
	}

	/// <summary>
	/// Writes exactly total names starting at slot n and returns the slot after the last one
	/// written.
	/// </summary>
	private static int addColoured(string[] names, int n, string[] garments, int total) {
		// The loop runs total times no matter how many garments there are. The garment list only
		// sets how the names repeat, not how many slots are filled.
		for (int i = 0; i < total; i++) {
			// The colour changes on every item and the garment changes every eleven items. For
			// male tops, i = 0 gives 'White T-Shirt' and i = 11 gives 'White Shirt'. At i = 82 the
			// colour is 82 % 11 = 5, 'Pink', and the garment is 82 / 11 = 7, 'Tank Top'. The
			// garment index wraps if total is more than eleven times the number of garments.
			// garments must not be empty when total is above zero, because its length is used as a
			// divisor.
			names[n++] = clothingColours[i % clothingColours.Length] + " " + garments[(i / clothingColours.Length) % garments.Length];
		}
		// Returned so buildClothing can start the next category at this slot.
		return n;
	}

	// ---- What the townspeople are doing (the label over their heads) ----

	public string[] meetUpText = {"Meeting up with *", "Going to see *", "Off to chat with *", "Looking for *", "Catching up with *", "Heading over to *"};
	/// <summary>
	/// These lines have no '*', unlike most of the label lists around them.
	/// </summary>
	public string[] chattingText = {"Talking about the weather", "Sharing some gossip", "Talking about the town", "Swapping recipes", "Laughing at a joke", "Talking about the mayor"};
	/// <summary>
	/// '*' is the person being argued with or avoided.
	/// </summary>
	public string[] madAtText = {"Mad at *!", "Arguing with *", "Not talking to *", "Cross with *", "Telling * off", "Fed up with *"};
	/// <summary>
	/// '*' is the one being followed.
	/// </summary>
	public string[] followingText = {"Following *", "Walking with *", "Keeping up with *"};
	/// <summary>
	/// The child has two follow lists, each with a '*' for a name. childFollowingNPCText is the
	/// variant for following a townsperson.
	/// </summary>
	public string[] childFollowingText = {"Following *", "Tagging along with *", "Staying close to *"};
	public string[] childFollowingNPCText = {"Following *", "Playing with *", "Tagging along with *"};
	/// <summary>
	/// '*' is the one being missed or remembered.
	/// </summary>
	public string[] thinkingMourning = {"Missing *", "Thinking about *", "Remembering *"};
	/// <summary>
	/// No marker; these lines stand alone.
	/// </summary>
	public string[] thinkingHungerText = {"So hungry...", "I need something to eat", "My tummy is rumbling"};
	public string[] sadText = {"Feeling down", "Having a bad day", "Feeling sad"};
	public string[] staringAtCloudsText = {"Watching the clouds", "That cloud looks like a rabbit", "Daydreaming"};
	/// <summary>
	/// A single entry, so any valid pick from this list gives this line.
	/// </summary>
	public string[] lookingAtSunsetText = {"What a lovely sunset"};
	public string[] lookingAtMoonText = {"Looking at the moon"};
	public string[] walkingInTheRainText = {"Walking in the rain", "Getting wet", "Splashing in puddles"};
	public string[] headingSomewhereText = {"Going for a walk", "Heading somewhere", "Out and about", "Taking a stroll"};
	public string[] allergiesText = {"Achoo!", "Hay fever again...", "Sneezing"};
	public string[] feelingLonelyText = {"Feeling lonely", "Wish I had company", "Nobody to talk to"};
	public string[] happyRainText = {"I love the rain!", "Dancing in the rain", "Rain is good for the plants"};
	public string[] happyText = {"Feeling happy!", "What a great day", "Life is good"};
	public string[] headingToForestText = {"Off to the trees", "Going to the woods", "Walking to the forest"};
	public string[] headingToGrassText = {"Off to the meadow", "Going to the long grass", "Walking in the fields"};
	public string[] gotoBankText = {"Going to the bank", "Off to save some money", "Need to see the bank"};
	public string[] gotoStoreText = {"Going shopping", "Off to the store", "Need some groceries"};
	public string[] taichiTexts = {"Doing tai chi", "Finding my balance", "Slow and steady"};
	public string[] whistleTexts = {"Whistling a tune", "Whistling", "Tweet tweet"};
	public string[] hipsTexts = {"Hmph!", "Hands on hips", "Not impressed"};
	public string[] runonspotTexts = {"Warming up", "Running on the spot", "Keeping fit"};
	public string[] kickTexts = {"Kicking a stone", "Take that!", "Kicking about"};
	public string[] waveText = {"Hello!", "Waving", "Hi there!"};
	/// <summary>
	/// A single line each for heading home and for being at home.
	/// </summary>
	public string[] npcHeadingHome = {"Going home"};
	public string[] npcInHome = {"At home"};
	public string[] hurryingText = {"In a hurry!", "Running late", "Got to go!", "Hurrying along", "Hurrying back"};
	public string[] havingFunText = {"Having fun!", "Wheee!", "This is great!", "Yippee!"};
	public string[] jogText = {"Going for a jog", "Jogging", "Getting some exercise"};
	public string[] goingToExploreText = {"Going exploring", "Off on an adventure", "What's over there?"};
	public string[] shelterText = {"Running for shelter", "Getting out of the rain", "Must stay dry!"};
	public string[] lookingForFood = {"Looking for food", "Searching for a snack", "Anything to eat?"};
	public string[] childLookingForSomethingText = {"Looking for my toy", "Where did it go?", "Searching"};
	public string[] lookingForSomethingText = {"Looking for something", "Where did I put it?", "Searching around"};
	public string[] sitDownText = {"Having a rest", "Sitting down", "Taking a break"};
	/// <summary>
	/// From here down to lookingAtObjectText, each list holds just one line.
	/// </summary>
	public string[] sitDownByLakeText = {"Sitting by the lake"};
	public string[] relaxingText = {"Relaxing"};
	public string[] chasingBugText = {"Chasing a bug"};
	public string[] followingBeetleText = {"Following a beetle"};
	public string[] watchingButterfliesText = {"Watching the butterflies"};
	public string[] lookingAtBugText = {"Looking at a bug"};
	public string[] admiringTreesText = {"Admiring the trees"};
	public string[] admiringGrassText = {"Enjoying the meadow"};
	public string[] exploringText = {"Exploring"};
	public string[] enjoyingBeachText = {"Enjoying the beach"};
	public string[] lookingAtWeedText = {"Ugh, a weed"};
	public string[] lookingAtFlowerText = {"Smelling the flowers"};
	public string[] lookingAtHoleText = {"Who dug this hole?"};
	public string[] lookingAtObjectText = {"What is this?"};
	/// <summary>
	/// Plain strings rather than arrays, with no variants and no marker.
	/// </summary>
	public string lotteryText = "Off to the lottery!";
	public string lotteryWaitText = "Waiting for the draw";

	// One per capital project being worked on (the project id minus one).
	public string[] capitalProjectsText = {"Fixing the bridge", "Cleaning the lake", "Tidying the beach", "Rebuilding the stone circle", "Clearing the cave"};

	// ---- Capital projects (indexed by CapitalProjectsControl.capitalProjects, 0 is none) ----

	public string[] capitalProjectsTitle = {"None", "Repair Bridge", "Restore Lake", "Restore Beach", "Restore Stone Circle", "Open Cave"};
	/// <summary>
	/// Index 0 is empty to match the 'None' title, so a project's title and its text share one
	/// index.
	/// </summary>
	public string[] capitalProjectsDescription = {
		"",
		"The old bridge to the northern lands is broken. Fix it so everyone can cross the river.",
		"The lake is full of weeds and mud. Clean it up and the wildlife will come back.",
		"The beach is covered in driftwood. Clear it for sunny days by the sea.",
		"The stone circle has fallen down. Stand the stones up again.",
		"Rocks block the old cave. Clear them and see what is inside."
	};
	/// <summary>
	/// '#' fits an ordinal word like those in dayOfProject, and '*' is the number of days left.
	/// Both go into the same line.
	/// </summary>
	public string[] capitalProjectsUpdate4 = {
		"",
		"The townsfolk are on the # day of the bridge. * more days to go.",
		"The townsfolk are on the # day of the lake. * more days to go.",
		"The townsfolk are on the # day of the beach. * more days to go.",
		"The townsfolk are on the # day of the stone circle. * more days to go.",
		"The townsfolk are on the # day of the cave. * more days to go."
	};
	/// <summary>
	/// Same index layout as capitalProjectsUpdate4, but with no markers.
	/// </summary>
	public string[] capitalProjectsUpdate5 = {
		"",
		"Today is the last day of work on the bridge!",
		"Today is the last day of work on the lake!",
		"Today is the last day of work on the beach!",
		"Today is the last day of work on the stone circle!",
		"Today is the last day of work on the cave!"
	};
	/// <summary>
	/// '*p' takes the percentage done and '*c' the daily cost. Both begin with '*', so a plain '*'
	/// replacement would damage them.
	/// </summary>
	public string[] capitalProjectsRestart = {
		"",
		"The bridge is *p% done. Carry on for *c coins a day?",
		"The lake is *p% done. Carry on for *c coins a day?",
		"The beach is *p% done. Carry on for *c coins a day?",
		"The stone circle is *p% done. Carry on for *c coins a day?",
		"The cave is *p% done. Carry on for *c coins a day?"
	};
	/// <summary>
	/// Five entries with no empty slot at 0, unlike the six-entry lists above. Each project
	/// therefore sits one index lower here, as it does in capitalProjectsText.
	/// </summary>
	public string[] capitalProjectFixed = {
		"The bridge is fixed! Now you can cross to the northern lands.",
		"The lake is clean again! Look at all the wildlife.",
		"The beach is beautiful again!",
		"The stone circle stands tall once more!",
		"The cave is open! Who knows what you will find inside."
	};
	// The day of a project, counted from the first.
	public string[] dayOfProject = {"first", "second", "third", "fourth", "fifth", "sixth"};
	public string needToFixBridge = "You need to fix the bridge before the townsfolk can work over the river.";
	public string townsFolkAlreadyOccupied = "The townsfolk are already busy on another project.";
	/// <summary>
	/// '*p' is the percentage done.
	/// </summary>
	public string minPercentComplete = "Done so far: *p%";
	/// <summary>
	/// '*c' is the coins per day; the wording is the same as minProjectCost.
	/// </summary>
	public string minCostContinue = "Cost per day: *c coins";
	/// <summary>
	/// The leading newline puts this on its own line after whatever text it is added to. '*cost'
	/// begins with '*c', so replacing '*c' in this string would also change it.
	/// </summary>
	public string capitalProjectContinueFinancing = "\nYou need another *cost coins\nto carry on with this project!";
	public string minPopulation3 = "Population: enough townsfolk for the work";
	/// <summary>
	/// '*d' is the number of days.
	/// </summary>
	public string minDaysToComplete = "Days to complete: *d";
	public string minProjectCost = "Cost per day: *c coins";
	/// <summary>
	/// '*amount' is how many more townsfolk are needed. The leading newline places it under the
	/// text before it.
	/// </summary>
	public string needPopIncrease = "\nGrow the population by *amount\nto start this project!";

	// ---- Town, houses and stores ----

	public string newHouseReady = "Your new house is ready! Go and take a look.";
	/// <summary>
	/// Begins with a space because it is meant to follow another sentence.
	/// </summary>
	public string newHouseReadyTomorrow = " It will be ready tomorrow.";
	public string upgradedHouse = "Your house is being upgraded.";
	/// <summary>
	/// '*name' takes a style name such as those in houseItemsName.
	/// </summary>
	public string houseRestyle = "Your house will be rebuilt in the *name style.";
	public string rebuildHouseInNewStyle = "Rebuild your house in a new style.";
	public string needToBuildHouseFirst = "You need to build a house first.";
	public string houseStillIncomplete = "Your house is still being built.";
	/// <summary>
	/// Index 0 is the general prompt, 1 to 3 name the left, right and back rooms, and 4 is the
	/// message once no room can be added.
	/// </summary>
	public string[] houseExpansionText = {
		"Make your house bigger with a new room.",
		"Add a room to the left of your house.",
		"Add a room to the right of your house.",
		"Add a room at the back of your house.",
		"Your house is as big as it can be."
	};
	public string newFeature = "A new feature for the town!";
	public string newFeature2 = "The townsfolk asked for this. They will love it!";
	public string dragHouse = "Drag the house to where you want it, then tap it to place it.";
	public string goodPlace = "That looks like a good place. Tap to place it here.";
	public string needPlot = "Houses can only go on an empty building plot.";
	public string cannotPlace = "You can't place it here.";
	public string demolish = "Tap the feature you want to remove.";
	public string demolishNothing = "There is nothing here to remove.";
	/// <summary>
	/// The '\n' breaks each store greeting onto two lines.
	/// </summary>
	public string welcomeToStore = "Welcome to the store!\nTake a look around.";
	public string welcomeToClothesStore = "Welcome to the clothes store!\nTry something on.";
	public string welcomeToTent = "Welcome to my tent!\nI have things from far away.";
	/// <summary>
	/// Both '*name' and '*cost' are filled. Neither marker is a prefix of the other, so they can be
	/// replaced in either order.
	/// </summary>
	public string buyObject = "Buy *name for *cost coins?";
	/// <summary>
	/// Asks the player to confirm a purchase of clothing marked for boys; isGirlsClothing is its
	/// mirror.
	/// </summary>
	public string isBoysClothing = "This is boys' clothing. Buy it anyway?";
	public string isGirlsClothing = "This is girls' clothing. Buy it anyway?";
	/// <summary>
	/// '*open' and '*closed' take the hours. bankClosed uses the same two markers.
	/// </summary>
	public string storeClosed = "The store is closed. It opens at *open a.m. and closes at *closed p.m.";
	public string bankClosed = "The bank is closed. It opens at *open a.m. and closes at *closed p.m.";
	/// <summary>
	/// Index 0 is the text for someone away and 1 for someone at home, so a false/true flag maps to
	/// 0 and 1.
	/// </summary>
	public string[] npcAtHome = {"* is not at home.", "* is at home. Come in!"};
	public string[] bankHeaders = {"Balance:", "Interest rate:", "Interest today:", "Balance tomorrow:", "Balance history"};

	// ---- Messages ----

	public string youFoundA = "You found a *!";
	/// <summary>
	/// The marker here is '*plant', not a bare '*'.
	/// </summary>
	public string mustBeNearHole = "Stand next to a hole to plant the *plant.";
	public string noRoomToDrop = "There is no room to drop that here.";
	/// <summary>
	/// Private; getPocketsFullText returns one of these at random.
	/// </summary>
	private string[] pocketsFullTexts = {"Your pockets are full!", "No more room in your pockets!", "Your pockets are stuffed!"};
	/// <summary>
	/// Indexes 0 and 2 are questions about the time capsule and its box; 1 is the reply that puts
	/// the talk off.
	/// </summary>
	public string[] questQuestions = {
		"Do you remember where Ronald buried his time capsule?",
		"I'll come back later.",
		"What should we do with Ronald's box?"
	};
	// The four choices for the child while it is learning outdoors: keep learning, stay close, go
	// and play, never mind.
	public string[] childLearningCommandsOutside = {"Keep practising!", "Stay close to me.", "Go and play.", "Never mind."};

	// ---- Menus ----

	// Index 0 is the panel's title.
	public string[] townHallChildAdoption = {
		"Adoption",
		"A child in town needs a home. Would you like to adopt?",
		"The adoption lady will visit you soon.",
		"You have already adopted a child.",
		"You need a house of your own before you can adopt."
	};
	/// <summary>
	/// '*name' is the retiring mayor.
	/// </summary>
	public string mayorRetires = "Mayor *name has served the town well and is ready to retire.";
	/// <summary>
	/// Six ordinances, kept in the same order as ordinanceDescription4 so one index gives a name
	/// and its rule.
	/// </summary>
	public string[] ordinanceText = {"Night Owl", "Early Bird", "Town Pride", "Bigger Stock", "Shop Local", "Clean Town"};
	/// <summary>
	/// These lines only describe each rule; nothing in this class applies them.
	/// </summary>
	public string[] ordinanceDescription4 = {
		"Stores stay open from 8 a.m. until 1 a.m.",
		"Stores open from 5 a.m. until 10 p.m.",
		"Town upgrades cost 15% less.",
		"The stores carry more items.",
		"Store items and house upgrades cost 15% less.",
		"The townsfolk pull weeds when they see them."
	};
	/// <summary>
	/// Six labels for the town's statistics.
	/// </summary>
	public string[] townStats = {"Townsfolk", "Projects completed", "Town features", "Trees", "Plants", "Mayors"};
	// One per PortraitGrabber stat column.
	public string[] mayorStatsList = {
		"Steps taken", "Weeds pulled", "Seeds planted", "Money", "Bugs donated", "Plants donated",
		"Minerals donated", "Conversations", "Favors completed", "Grass cut", "Bugs caught",
		"Rare bugs caught", "Minerals mined", "Rare minerals mined", "Treasures dug up",
		"Treasures found in grass", "Trees felled", "Holes dug", "Shovels used", "Axes used",
		"Pickaxes used", "Machetes used", "Spent on clothes", "Spent on houses", "Spent on furniture",
		"Spent on accessories", "Spent on art", "Spent on tools", "Spent on seeds",
		"Spent on fertilizer", "Spent on projects", "Spent on town upgrades", "Spent at vendors",
		"Earned from sales", "Earned from salary", "Total earned", "People moved in",
		"People moved out", "Days in office", "Hours played"
	};
	/// <summary>
	/// Title first, then the message. postingFailed, connectFailed and noConnection follow the same
	/// two-part form.
	/// </summary>
	public string[] inAppPurchaseFailed = {"Purchase failed", "Your purchase could not be completed. Please try again later."};
	/// <summary>
	/// Index 0 is the heading, 1 carries '*amount' for coins, and 2 and 3 are the texts for the
	/// other two purchases.
	/// </summary>
	public string[] inAppPurchaseSuccessful2 = {
		"Your purchase was successful!",
		"*amount coins have been added.",
		"Your lucky charm is ready. Good luck!",
		"Your broker will make the most of your savings."
	};
	public string inAppPurchaseSuccessfulIrrigation = "Your sprinklers will water the gardens every day.";
	public string[] postingFailed = {"Posting failed", "Please check your connection and try again."};
	public string[] connectFailed = {"Could not connect", "Please try again later."};
	public string[] noConnection = {"No connection", "Please connect to the internet and try again."};
	public string postingToFacebook = "Posting to Facebook...";
	public string postingToTwitter = "Posting to Twitter...";
	public string screenShotPosted = "Your picture has been posted!";

	// ---- Daily events (PlayerBehaviourScript.swarmType 0-16) ----

	private string[] dailyEventNames = {
		"killer bees", "locusts", "cockroaches", "hornets", "knotweed", "berries", "litter",
		"red balloons", "mushrooms", "toadstools", "thistles", "blue balloons", "green balloons",
		"yellow balloons", "purple balloons", "slugs", "giant spiders"
	};
	/// <summary>
	/// Same order as dailyEventNames, one entry per event type. These short names fill '*name' in
	/// getDailyEventConclusion, and the balloon types (7 and 11 to 14) all use the plural
	/// 'balloons'.
	/// </summary>
	private string[] dailyEventNamesShort = {
		"killer bee", "locust", "cockroach", "hornet", "knotweed", "berries", "piece of litter",
		"balloons", "mushroom", "toadstool", "thistle", "balloons", "balloons",
		"balloons", "balloons", "slug", "giant spider"
	};
	// The event spots: the first five are south of the river.
	private string[] dailyEventLocations = {"town square", "east meadow", "west fields", "south woods", "lakeside", "northern beach", "stone circle", "cave hills"};

	// ---- Cinema ----

	private string[] movieTitles = {
		"The Long Walk Home", "Return of the Beetles", "Moonlight Picnic", "The Last Lighthouse",
		"Mayor for a Day", "Giant Pumpkin", "Lost in the Cave", "Summer at the Lake"
	};

	// ---- Loading tips ----

	private string[] loadingTips = {
		"Tip: Pull weeds to make your town more beautiful.",
		"Tip: A happy town brings new townsfolk.",
		"Tip: Talk to the townsfolk every day.",
		"Tip: Sell things you find at the store.",
		"Tip: Donate bugs, plants and minerals to the museum.",
		"Tip: Water your plants so they grow.",
		"Tip: Save your coins in the bank to earn interest.",
		"Tip: Finish the daily task for a salary bonus."
	};

	// ---- The intro story: three captions per scene ----

	private string[] introTexts = {
		"Once there was a happy little town.",
		"Its people planted flowers and looked after each other.",
		"But one day the old mayor went away.",
		"Weeds grew over the paths.",
		"The bridge broke and the lake filled with mud.",
		"One by one, the townsfolk left.",
		"Only a few stayed behind.",
		"They wrote a letter asking for help.",
		"And the letter found you.",
		"Now you are the new mayor.",
		"Make the town beautiful again.",
		"And the townsfolk will come home.",
		"Good luck, Mayor!",
		"",
		"",
		"",
		"",
		""
	};

	// ---- Tutorial panels: the title, then the text; a '*' is filled in by the caller ----

	private string[] tutorialDialogs = {
		"Welcome, Mayor!\nYour old tools are lying around town. Find them and pick them up.",
		"Weeds\nWeeds make the town ugly. Tap a weed to pull it up.",
		"A tool!\nThere is a tool nearby. Tap it to pick it up.",
		"Bug Net\nYou found the bug net! Tap a bug to catch it. Here are 500 coins.",
		"Shovel\nYou found the shovel! Dig holes and plant seeds. Here are 500 coins.",
		"Machete\nYou found the machete! Cut down long grass. Here are 500 coins.",
		"Pickaxe\nYou found the pickaxe! Break rocks to find minerals. Here are 500 coins.",
		"Axe\nYou found the axe! Chop trees for lumber. Here are 500 coins.",
		"Rocks\nTap a rock with the pickaxe to break it and find minerals.",
		"Buried Things\nSee those marks on the ground? Dig there with the shovel.",
		"The Lake\nThe lake is full of mud. One day the townsfolk can clean it.",
		"The Bridge\nThe bridge is broken. Fix it to reach the northern lands.",
		"Long Grass\nCut long grass with the machete. You may find things in it.",
		"Botanical Garden\nClear the garden of weeds and grass, then plant flowers.",
		"A Home\nYou need a home. Chop trees with the axe to collect lumber.",
		"Lumber\nYou need * more lumber for your home.",
		"Lumber\nYou have all the lumber! Take it to Mrs Mottershead at the Town Hall.",
		"Broken Tool\nYour * broke! Buy a new one at the store.",
		"Your Deed\nPlace your house on a free plot with your deed.",
		"Your House\nYour house is being built. It will be ready tomorrow.",
		"Fix the Bridge\nStart the bridge project at the Town Hall.",
		"Bug Net\nThe bug net is still out there. Follow the arrow to find it.",
		"Shovel\nThe shovel is still out there. Follow the arrow to find it.",
		"Machete\nThe machete is still out there. Follow the arrow to find it.",
		"Pickaxe\nThe pickaxe is still out there. Follow the arrow to find it.",
		"Axe\nThe axe is still out there. Follow the arrow to find it.",
		"More Lumber\nYou still need * lumber. You can buy an axe at the store.",
		"Your Deed\nDon't forget to place your house with your deed.",
		"Plant Seeds\nDig a hole and plant a seed in it.",
		"Share\nShare your town with your friends.",
		"Town Beauty\nFlowers and features make the town more beautiful.",
		"Your First Day\nFinish today's task to earn your salary.",
		"Daily Task\nA new task is waiting for you. Finish it for a bonus.",
		"Bank\nSave your coins in the bank to earn interest.",
		"Happy Halloween!\nThe town is spooky tonight. Look out for treats.",
		"Merry Christmas!\nPresents have appeared around town. Go and find them.",
		"Happy Thanksgiving!\nThe townsfolk are thankful for their mayor.",
		"Pond\nThe lake can be cleaned up with a town project.",
		"Selling\nSell things you find to the store for coins.",
		"Plants\nWater your plants every day so they grow.",
		"Share\nShare pictures of your town with your friends.",
		"Town Beauty\nA more beautiful town brings more townsfolk.",
		"Real Time\nThe town lives in real time. Come back every day.",
		"Museum\nDonate bugs, plants and minerals to the museum.",
		"Bank Interest\nYour savings grow a little every day.",
		"Growing Older\nYou grow older every day. One day a new mayor will take over.",
		"Town Upgrades\nBuy new features for the town at the Town Hall.",
		"Houses\nPlace new houses on free plots for new townsfolk.",
		"The Lake\nRestore the lake with a town project.",
		"Selling\nThe store buys what you find.",
		"Ordinances\nPass laws at the Town Hall to change how the town works.",
		"Adoption\nAdopt a child who can one day become mayor.",
		"House Upgrades\nMake your house bigger at the bank.",
		"Farming\nGrow vegetables in your garden.",
		"Fertilizer\nPlant food makes your plants grow faster.",
		"Farming\nPlant vegetable seeds and harvest them when they are ripe.",
		"A Gift\nYou have a gift of * coins!",
		"The Boutique\nBuy new clothes at the clothes store.",
		"Storage\nKeep things you don't need in storage at home.",
		"Town Upgrade\nYou bought a town upgrade! Tap the scroll in your pockets to place it."
	};

	// ---- Quest letters and talk. Quest 1: Ronald Crutchley's time capsule. Quest 2: the lost
	// delivery for Felix Middlesome's store. The speaker of each line goes with its index (see
	// MenuControl's message history). ----

	private string[] questStrings1 = {
		"Dear Mayor, I am Ronald Crutchley. I was mayor of this town long ago.",
		"Before I left, I buried a time capsule somewhere in town.",
		"It holds things the townsfolk gave me when I was mayor.",
		"I am too old to travel back and look for it myself.",
		"My memory is not what it was. I can't remember where I buried it.",
		"Please ask around. Mrs Mottershead has lived in the town a long time.",
		"Ronald's time capsule? Yes, I remember the day he buried it!",
		"He dug a hole just in front of the Town Hall. Take your shovel and dig there.",
		"You found it! Ronald will be so happy.",
		"What a lovely idea. Take it to the museum curator. It will be safe there.",
		"The curator is in the museum. Show the box to them.",
		"Thank you, Mayor! My time capsule is in the museum now. Please take these * coins as thanks."
	};

	/// <summary>
	/// Twenty-seven lines fetched one at a time by getQuestString2. Only the last line has a '*',
	/// which holds the coin reward.
	/// </summary>
	private string[] questStrings2 = {
		"Dear Mayor, Ronald Crutchley again. I have news from my old friend Felix.",
		"His delivery cart lost its crates on the way into town.",
		"Felix runs the general store. Without the crates his shelves are empty.",
		"Please go and see Felix at the store.",
		"Oh, Mayor! Thank goodness you came.",
		"My cart hit a bump and three crates fell off.",
		"One fell near the town square.",
		"One rolled into the east meadow.",
		"And one landed in the west fields.",
		"They might be hidden in the grass, under a tree or among the rocks.",
		"Could you look for them with your tools?",
		"Bring them back and I will fill the shelves again.",
		"You found all three crates! Well done.",
		"Where should I take them?",
		"Felix will be so pleased. Take them to the store.",
		"Did you check that nothing is missing?",
		"Let me count. One, two, three. They are all here.",
		"Wonderful. Off you go, then.",
		"I'll take them to Felix now.",
		"Tell him I said hello.",
		"And ask him to save me some biscuits!",
		"My crates! You found them all!",
		"Now the shelves will be full again.",
		"Thank you so much, Mayor.",
		"I will tell all my customers how kind you are.",
		"Come back soon. There will always be something new on the shelves.",
		"Thank you for helping Felix, Mayor. Please take these * coins from both of us."
	};


	// ---- Lookups ----

	public string getPocketsFullText() {
		// Random.Range with int bounds excludes the upper one, so this gives 0 to 2 for the three
		// texts.
		return pocketsFullTexts[Random.Range(0, pocketsFullTexts.Length)];
	}

	/// <summary>
	/// Any index outside 0 to 6 returns an empty string instead of throwing.
	/// </summary>
	public string getGardeningItemDescription(int i) {
		if (i < 0 || i >= gardeningItemDescriptions.Length) {
			return "";
		}
		return gardeningItemDescriptions[i];
	}

	/// <summary>
	/// type is a swarm type from 0 to 16; any other value gives an empty string.
	/// </summary>
	public string getDailyEventName(int type) {
		if (type < 0 || type >= dailyEventNames.Length) {
			return "";
		}
		return dailyEventNames[type];
	}

	/// <summary>
	/// Same bounds rule as getDailyEventName, applied to the short names.
	/// </summary>
	public string getDailyEventNameShort(int type) {
		if (type < 0 || type >= dailyEventNamesShort.Length) {
			return "";
		}
		return dailyEventNamesShort[type];
	}

	/// <summary>
	/// An out-of-range location returns the word 'town', so a sentence built around it still reads.
	/// </summary>
	public string getDailyEventLocation(int location) {
		if (location < 0 || location >= dailyEventLocations.Length) {
			// This is the only lookup whose fallback is not empty.
			return "town";
		}
		return dailyEventLocations[location];
	}

	/// <summary>
	/// The message when the last one is done: *name is the short name, *reward the coins.
	/// </summary>
	public string getDailyEventConclusion(int type) {
		// Type 4 is the only weed event and gets the 'pulled up' wording.
		if (type == 4) {
			return "You pulled up all the *name! Here is your bonus of *reward coins.";
		}
		// The balloon types are checked before the 5 to 10 range because 7 falls inside that range
		// and would otherwise get the 'cleared away' text.
		if (type == 7 || (type >= 11 && type <= 14)) {
			return "You found all the *name! Here is your bonus of *reward coins.";
		}
		// Covers types 5, 6, 8, 9 and 10. For type 9 the result is 'You cleared away every
		// *name!…', with 'toadstool' as the short name.
		if (type >= 5 && type <= 10) {
			return "You cleared away every *name! Here is your bonus of *reward coins.";
		}
		// Types 0 to 3, 15 and 16, along with any out-of-range type, end up here.
		return "You caught every last *name! Here is your bonus of *reward coins.";
	}

	/// <summary>
	/// Picks a new film for the cinema and makes it the current one.
	/// </summary>
	public string getRandomMovieTitle() {
		// The upper bound is exclusive, giving 0 to 7 for the eight titles.
		int i = Random.Range(0, movieTitles.Length);
		// Saved so getCurrentMovieTitle returns this same film until a new one is picked.
		PlayerPrefs.SetInt("MovieTitle", i);
		return movieTitles[i];
	}

	public string getCurrentMovieTitle() {
		// Reads the index saved by getRandomMovieTitle.
		int i = PlayerPrefs.GetInt("MovieTitle");
		// A stored value outside the list falls back to the first title rather than throwing.
		if (i < 0 || i >= movieTitles.Length) {
			i = 0;
		}
		return movieTitles[i];
	}

	/// <summary>
	/// A random pick over all eight tips, using the same bound rule as getPocketsFullText.
	/// </summary>
	public string getLoadingTip() {
		return loadingTips[Random.Range(0, loadingTips.Length)];
	}

	/// <summary>
	/// An out-of-range index gives an empty caption.
	/// </summary>
	public string getIntroText(int i) {
		if (i < 0 || i >= introTexts.Length) {
			return "";
		}
		return introTexts[i];
	}

	/// <summary>
	/// id selects one panel. The string holds the title and text together, split at the first
	/// newline, and some panels keep a '*' for the caller to fill.
	/// </summary>
	public string getNextTutorialDialog(int id) {
		if (id < 0 || id >= tutorialDialogs.Length) {
			return "";
		}
		return tutorialDialogs[id];
	}

	/// <summary>
	/// Same bounds check as getQuestString2; valid values of i run from 0 to 11 here.
	/// </summary>
	public string getQuestString1(int i) {
		if (i < 0 || i >= questStrings1.Length) {
			return "";
		}
		return questStrings1[i];
	}

	/// <summary>
	/// Valid values of i run from 0 to 26; anything past that returns empty text.
	/// </summary>
	public string getQuestString2(int i) {
		if (i < 0 || i >= questStrings2.Length) {
			return "";
		}
		return questStrings2[i];
	}
}

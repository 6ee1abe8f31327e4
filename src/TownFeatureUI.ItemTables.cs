/*
 * Holds the fixed catalogue tables and layout values of TownFeatureUI as field initializers, with
 * no methods of its own. The tables cover furniture, miscellaneous items, artworks, wallpaper,
 * flooring, footwear, glasses, clothing and town features. They are laid out side by side by
 * index, so an item's name, cost and rarity sit at the same position in their own arrays.
 * Reordering or inserting into one array without the others moves every later item onto the wrong
 * price or rarity. Rarity entries use COMMON, UNCOMMON and RARE, and the category grids use
 * MAXITEMS. Instance field initializers cannot refer to instance members, so these must be
 * constants or static members of the class. The remaining arrays are sized here and start zero- or
 * null-filled.
 */
using UnityEngine;
using System;

public partial class TownFeatureUI : MonoBehaviour
{
		/// <summary>
		/// Set to 43, which is the length of featureCost, featureNameRequest, featureScales and
		/// featureYPos. The five category_ arrays together list every index from 0 to 42, so adding
		/// a feature means extending all of these and this count together.
		/// </summary>
		private int totalFeatures = 43;
		private int totalStoreItems = 50;
		/// <summary>
		/// Set to 5, matching the five category_ arrays, the length of categorytots and the first
		/// dimension of the categoryItem grids.
		/// </summary>
		private int totalCategories = 5;
		/// <summary>
		/// Three x positions, all 0 until something assigns them.
		/// </summary>
		private float[] uiBoxXPos = new float[3];
		/// <summary>
		/// This field and the next two are public, so Unity serializes them. A value saved in the
		/// Inspector for a component replaces the initial 100 given here.
		/// </summary>
		public int featureDiscount = 100;
		public int storeDiscount = 100;
		public int houseDiscount = 100;
		/// <summary>
		/// This field and the next start at -1, which lies below every valid array index. Their
		/// starting state can therefore never be mistaken for category 0 or item 0.
		/// </summary>
		private int tryingClothesOnCat = -1;
		private int tryingClothesOnType = -1;
		/// <summary>
		/// Sixteen zero-filled slots, the same length as each of the seven ItemsList arrays
		/// declared further down.
		/// </summary>
		private int[] uiBoxID = new int[16];
		/// <summary>
		/// Sized at 64, which leaves room beyond the 43 features that the feature tables describe.
		/// Every entry starts at 0f.
		/// </summary>
		private float[] featureOriginalScales = new float[64];
		private float globalScale = 0.5f;
		/// <summary>
		/// Eight colour names, valid indices 0 to 7. Any index of 8 or more throws
		/// IndexOutOfRangeException.
		/// </summary>
		private string[] colorStrings = {"White", "Red", "Orange",	"Blue",	"Green", "Pink", "Light Blue", "Yellow"};
		/// <summary>
		/// Five ascending values that start at 1 and step by 4 (1, 5, 9, 13, 17).
		/// </summary>
		private int[] tiers = {	1, 5, 9, 13, 17};
		/// <summary>
		/// Holds 151 prices, one per entry of furnitureItemsName at the same index. For example,
		/// index 0 is the Gothic Bookshelf at 3125, and the six Stripe and Dot armchairs at 47 to
		/// 52 all cost 350. The Grand Piano at index 138 costs 19590, the highest value in the
		/// table.
		/// </summary>
		private int[] furniture_items_cost = {3125, 1650, 3150, 4395, 5195, 6150, 4850, 3165, 2760, 1995, 2195, 1300, 1095, 250, 450, 1100, 2115, 975, 1995, 795, 750, 425, 600, 1125, 100, 325, 45, 145, 635, 300, 255, 250, 155, 165, 30, 2656, 871, 1827, 2885, 4415, 3527, 3272, 1610, 2528, 845, 1865, 740, 350, 350, 350, 350, 350, 350, 1350, 1350, 1350, 950, 950, 950, 1350, 3650, 2650, 2950, 2650, 3650, 2650, 2950, 2650, 3650, 3650, 2650, 2950, 2650, 1695, 1695, 1659, 2695, 2695, 2965, 1695, 1695, 1695, 2295, 2295, 2295, 2695, 1350, 1350, 1350, 350, 350, 350, 350, 350, 350, 950, 950, 950, 1350, 3625, 3625, 3625, 1625, 1625, 1625, 2225, 2225, 2225, 1625, 1625, 1625, 3625, 3080, 3080, 3080, 1080, 1080, 1080, 1780, 1780, 1780, 1080, 1080, 1080, 3080, 1450, 1100, 750, 1000, 850, 400, 1025, 2195, 1250, 8500, 1700, 2650, 11100, 19590, 3550, 860, 1200, 1000, 1800, 250, 950, 50, 235, 1200, 54, 4200
		};
		
		/// <summary>
		/// Rarity for each furniture item, read by the same index as furniture_items_cost and
		/// furnitureItemsName. The first twelve entries are RARE, and these line up with the twelve
		/// Gothic pieces at indices 0 to 11.
		/// </summary>
		private int[] furniture_items_rarity = {RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, RARE, RARE, RARE, UNCOMMON, UNCOMMON, UNCOMMON, RARE, RARE, COMMON, UNCOMMON, COMMON, RARE, COMMON, UNCOMMON, COMMON, RARE, RARE, COMMON, UNCOMMON, COMMON, COMMON, COMMON, COMMON, RARE, RARE, RARE, COMMON, COMMON, COMMON, UNCOMMON, UNCOMMON, UNCOMMON, RARE, RARE, RARE, RARE, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, UNCOMMON, UNCOMMON, UNCOMMON, RARE, RARE, RARE, RARE, COMMON, COMMON, COMMON, UNCOMMON, UNCOMMON, UNCOMMON, COMMON, COMMON, COMMON, RARE, RARE, RARE, RARE, COMMON, COMMON, COMMON, UNCOMMON, UNCOMMON, UNCOMMON, COMMON, COMMON, COMMON, RARE, COMMON, UNCOMMON, UNCOMMON, COMMON, UNCOMMON, RARE, UNCOMMON, RARE, UNCOMMON, RARE, UNCOMMON, UNCOMMON, RARE, RARE, UNCOMMON, COMMON, COMMON, UNCOMMON, UNCOMMON, COMMON, UNCOMMON, COMMON, UNCOMMON, COMMON, UNCOMMON, RARE};
		/// <summary>
		/// Names of the 151 furniture items. They are grouped first by style (Gothic, Modern,
		/// Country, Chic), then by pattern and piece (armchairs, double and single beds, chairs,
		/// couches, sofas). Single items run from the Louis IV Dresser at index 125 to the Pachinko
		/// at 150. A name can appear more than once, so the index, not the text, identifies an
		/// item.
		/// </summary>
		private string[] furnitureItemsName = {	"Gothic Bookshelf", "Gothic Chair",	"Gothic Coffee Table", "Gothic Couch", "Gothic Credenza" , "Gothic Dinner Table" , "Gothic Double Bed", "Gothic Dresser", "Gothic Mirror", "Gothic Nightstand", "Gothic Single Bed", "Gothic Stool", "Modern Bookshelf", "Modern Chair", "Modern Coffee Table", "Modern Couch", "Modern Credenza", "Modern Dinner Table", "Modern Double Bed", "Modern Dresser", "Modern File Cabinet", "Modern Mirror", "Modern Nightstand", "Modern Single Bed", "Modern Stool", "Country Bookshelf", "Country Chair", "Country Coffee Table", "Country Credenza", "Country Dinner Table", "Country Double Bed", "Country Dresser", "Country Nightstand", "Country Single Bed", "Country Stool", 
	"Chic Bookshelf", "Chic Chair", "Chic Coffee Table", "Chic Couch", "Chic Credenza", "Chic Dinner Table", "Chic Double Bed", "Chic Dresser", "Chic Sofa", "Chic Nightstand", "Chic Single Bed", "Chic Stool", 
	"Red Stripe Armchair", "Yellow Stripe Armchair", "Blue Stripe Armchair", "Blue Dot Armchair", "Yellow Dot Armchair", "Red Dot Armchair", "Red Rose Armchair", "Yellow Rose Armchair", "Blue Rose Armchair", "Blue Check Armchair", "Yellow Check Armchair", "Red Check Armchair", "Zebra Armchair", "Blue Rose Double Bed", "Blue Dot Double Bed", "Yellow Rose Double Bed", "Red Stripe Double Bed", "Zebra Double Bed", "Yellow Stripe Double Bed", "Red Check Double Bed", "Yellow Dot Double Bed", "Yellow Rose Double Bed", "Red Rose Double Bed", "Red Dot Double Bed", "Blue Check Double Bed", "Blue Stripe Double Bed", "Blue Dot Single Bed", "Red Dot Single Bed", "Yellow Dot Single Bed", "Red Rose Single Bed", "Yellow Rose Single Bed", "Blue Rose Single Bed", "Red Stripe Single Bed", "Blue Stripe Single Bed", "Yellow Stripe Single Bed", "Yellow Check Single Bed", "Blue Check Single Bed", "Yellow Check Single Bed", "Zebra Single Bed", "Blue Rose Chair", "Red Rose Chair", "Yellow Rose Chair", "Yellow Stripe Chair", "Red Stripe Chair", "Blue Stripe Chair", "Blue Dot Chair", "Red Dot Chair", "Yellow Dot Chair", "Yellow Check Chair", "Red Check Chair", "Blue Check Chair", "Zebra Chair", "Yellow Rose Couch", "Red Rose Couch", "Blue Rose Couch", "Blue Stripe Couch", "Red Stripe Couch", "Yellow Stripe Couch", "Yellow Check Couch", "Red Check Couch", "Blue Check Couch", "Blue Dot Couch", "Red Dot Couch", "Yellow Dot Couch", "Zebra Couch", "Yellow Rose Sofa", "Red Rose Sofa", "Blue Rose Sofa", "Blue Stripe Sofa", "Red Stripe Sofa", "Yellow Stripe Sofa", "Yellow Check Sofa", "Red Check Sofa", "Blue Check Sofa", "Blue Dot Sofa", "Red Dot Sofa", "Yellow Dot Sofa", "Zebra Sofa", "Louis IV Dresser", "Air Conditioner", "Basketball Hoop", "Bath", "Barbeque", "Small Barbeque", "Dishwasher", "Drumset", "Fusball", "GrandFather Clock", "Guitar", "JukeBox", "Piano", "Grand Piano", "Pinball Machine", "Popcorn Machine", "Safe", "Shower", "Violin", "Wallclock", "Washer Dryer", "Waste Basket", "Water Cooler", "Vending Machine", "Yoga Ball", "Pachinko"};
		
		/// <summary>
		/// Twenty-five scale factors between 0.02f and 0.15f. No names are listed beside them in
		/// this file.
		/// </summary>
		private float[] variousItemsScale = {0.05f, 0.045f, 0.025f, 0.025f, 0.025f, 0.025f, 0.03f, 0.025f, 0.025f, 0.05f,
											0.025f, 0.025f, 0.025f, 0.025f, 0.1f, 0.05f, 0.02f, 0.07f, 0.15f, 0.025f,
											0.05f, 0.03f, 0.02f, 0.05f, 0.05f};
	
		/// <summary>
		/// Holds 53 names, matched by index with miscItemsCost, miscItemsScale and miscItemsRarity.
		/// For example, index 41 is the Laptop, which costs 2975 and is RARE.
		/// </summary>
		private string[] miscItemsName = {"Banker's Lamp", "Gondola Keepsake", "Trophy", "Pisa Tower", "Telescope", "Sword", "Sushi Plate", "Snow Globe", "Scale", "Rocket", "Pizza", "Piggy Bank", "Picnic basket", "Microscope", "Iron", "Hourglass", "Golf Bag", "Genie's Lamp", "Encyclopedia", "Eiffel Tower", "Miniature House", "Desk Flag", "Bucket", "Ship in a Bottle", "Birthday Cake", "Bath Mat", "Golden Gate", "Compass", "Candles", "Pyramid", "Rubix Cube", "Candy Machine", "BasketBall", "Box of Chocolates", "Coffee Grinder", "Coffee Machine", "Desk Lamp", "Espresso Machine", "Ice Maker", "Jewellery Box", "Juicer", "Laptop", "Letter Set", "Microwave", "Printer", "Retro Computer", "Retro Radio", "Router", "Sewing Machine", "Soccer Ball", "Tissue Box", "TV", "Ipad"};
		
		/// <summary>
		/// Names of the 71 artworks, matched by index with artworksCost and artworksRarity. Titles
		/// such as Flowers and Lagoon appear twice, so only the index tells those entries apart.
		/// </summary>
		private string[] artworksName = {"Dog", "Fat Cat", "Gazelle", "Giraffe",	"Horse", "Lion", "Rhino", "Zebra", "Angel", "Bathing Woman", "Big Wave", "Busy Port", "Carousel",	"Day at the Beach",	"Flowers", "Fruit", "Jungle", "Lagoon", "Man with Big Nose", "Sunday by the Lake", "Tall Tower", "The Elephant", "Thinking About You", "Tired Dancers", "Woman by Sea", "Woman in White", "Dark Haired Woman", "Woman in Red", "Man and Horse", "Blue Rose", "Clouds", "Storm Faces", "Flowers", "Sunset Foliage", "Lagoon", "Orange Sunset", "Sunrise",	"Pacific Sunset",	"Symmetry",	"Banyan", "Island of Isola", "Seeds of Pacific", "Family Portrait", "Feet of the Forest", "First Child", "Girl at Sunset", "Going To College", "Man Without Mask", "Baby",	"Bench", "Embrace",	"Moon", "Wedding", "War", "Woods", "Cats Eyes",	"Dots",	"Grass", "Lines", "Pink Sky", "Rain", "Rectangles", "Flying Fish", "Flora", "Marina and Flora", "Three Fish", "Two Fish", "Arthur", "Generations", "Keyboardist", "Painter"};
		/// <summary>
		/// Holds 71 prices. The first eight animal pictures (Dog to Zebra) each cost 350. Dark
		/// Haired Woman at index 26 costs 9800, the highest artwork price.
		/// </summary>
		private int[] artworksCost = {350,	350, 350, 350, 350,	350, 350, 350, 4150, 4555, 3178, 5454, 2250, 1565, 2110, 975, 375, 980, 975, 4211, 5675, 3455, 7670, 6500, 2475, 6500, 9800, 8600, 100, 435, 544, 450, 250, 375, 980, 780, 980, 870, 500,	1200, 2195, 370, 1200, 375, 400, 560, 100, 760,	350, 450, 657, 350, 570, 1860, 780,	1200, 1150,	1450, 1260,	1245, 1350,	 1670, 	560, 	100, 	540, 	800, 	780, 	1000, 	1200, 	320, 	340};
		/// <summary>
		/// Holds artwork rarities by the same index as artworksName. The first eight entries are
		/// COMMON, matching the eight 350-cost animal pictures.
		/// </summary>
		private int[] artworksRarity = {COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, RARE, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON};
		
		/// <summary>
		/// Holds 53 prices in miscItemsName order. They range from 25 (Bucket, Rubix Cube, Box of
		/// Chocolates) up to 2975 for the Laptop.
		/// </summary>
		private int[] miscItemsCost = {145, 125, 250, 333, 950, 1350, 45, 450, 130, 65, 58, 40, 85, 575, 95, 125, 1150, 440, 900, 75, 475, 95, 25, 1195, 45, 75, 45, 54, 65, 40, 25, 100, 65, 25, 95, 175, 375, 465, 560, 695, 125, 2975, 186, 765, 450, 50, 850, 125, 690, 95, 40, 1350, 650
		};
		
		/// <summary>
		/// Holds a scale factor for each misc item at the same index. The earlier entries are all
		/// 0.3f, and the later ones drop to values between 0.04f and 0.16f.
		/// </summary>
		private float[] miscItemsScale = {0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.08f, 0.08f, 0.16f, 0.16f, 0.08f, 0.06f, 0.16f, 0.05f, 0.16f, 0.08f, 0.16f, 0.16f, 0.12f, 0.16f, 0.08f, 0.08f, 0.16f, 0.08f, 0.16f, 0.12f, 0.04f, 0.08f};

		/// <summary>
		/// Holds misc item rarity by index. For example, index 0 (Banker's Lamp) is COMMON and
		/// index 1 (Gondola Keepsake) is RARE.
		/// </summary>
		private int[] miscItemsRarity = {COMMON, RARE, RARE, UNCOMMON, RARE, RARE, UNCOMMON, RARE, COMMON, RARE, COMMON, RARE, COMMON, RARE, COMMON, UNCOMMON, UNCOMMON, RARE, COMMON, UNCOMMON, RARE, RARE, COMMON, RARE, RARE, COMMON, RARE, UNCOMMON, COMMON, COMMON, RARE, COMMON, COMMON, UNCOMMON, COMMON, UNCOMMON, UNCOMMON, RARE, RARE, RARE, COMMON, RARE, UNCOMMON, UNCOMMON, COMMON, COMMON, RARE, COMMON, UNCOMMON, COMMON, COMMON, RARE, UNCOMMON};

		/// <summary>
		/// Twenty-seven wallpaper names, matched by index with wallpaperCost and wallpaperRarity.
		/// </summary>
		private string[] wallpaperName = {"Wood Panel", "Rock Wall", "Flowers 1", "Flowers 2", "Flowers 3", "Stripes 1",	"Stripes 2", "Computer Squares", "Polka Dots", "Plaid", "Snowflakes",	"Clouds", "Mountain", "Stars", "Galaxy",	"Words", "Baby Letters", "Toile de Joie", "Florence", "Animals", "Green", "Blue", "Acqua", "Yellow", "Pink", "Dark Blue", "Violet"};
		/// <summary>
		/// Wallpaper prices. For example, index 10 (Snowflakes) costs 2975. The last seven plain
		/// colours, Green through Violet, cost 150 or 195.
		/// </summary>
		private int[] wallpaperCost = {100, 695, 599, 599, 599,	195, 195, 750, 650,	1195, 2975,	2850, 3295,	850, 2895, 3295, 695, 550, 1295, 2995, 150, 150, 195, 150, 150, 195, 195};
		/// <summary>
		/// Wallpaper rarity by index. Snowflakes at index 10 is RARE, and the seven plain colours
		/// at the end are all COMMON.
		/// </summary>
		private int[] wallpaperRarity = {COMMON, UNCOMMON, UNCOMMON, UNCOMMON, UNCOMMON, COMMON, COMMON, UNCOMMON, UNCOMMON, RARE, RARE, RARE, RARE, UNCOMMON, RARE, RARE, UNCOMMON, UNCOMMON, RARE, RARE, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON};
		/// <summary>
		/// Twenty-five floor names. The name, cost and rarity of a floor share one index.
		/// </summary>
		private string[] flooringName = {"Wood Floor", "Parquet", "Red Geo Flowers", "Blue Chess", "Green Chess", "Small Squares", "Beehive", "Linoleum", "Carpet", "Seventies", "Concrete", "Las Vegas", "Roses", "Arabic", "Pink Flowers", "Pink/White Flowers", "Patchwork", "Circles", "Pink Leopard", "Pink Giraffe", "Grey Stripes", "Blue Stripes", "Jigsaw", "Interior Lawn", "Padded Cells"};
		/// <summary>
		/// Holds 25 floor prices in flooringName order. They run from 100 for Linoleum to 3500 for
		/// both Interior Lawn (index 23) and Padded Cells (index 24).
		/// </summary>
		private int[] flooringCost = {150, 500, 600, 210, 210, 225, 1100, 100, 120, 1150, 1200, 2250, 1200, 2250, 275, 300, 750, 650, 3200, 3250, 275, 275, 2750, 3500, 3500};
		/// <summary>
		/// Floor rarity. The entry at index k describes the floor named at index k of flooringName,
		/// so for example Beehive at index 6 is RARE.
		/// </summary>
		private int[] flooringRarity = {COMMON, UNCOMMON, UNCOMMON, COMMON, COMMON, COMMON, RARE, COMMON, COMMON, RARE, RARE, RARE,	RARE, RARE,	COMMON, COMMON, UNCOMMON, UNCOMMON, RARE, RARE,	COMMON, COMMON,	RARE, RARE, RARE, COMMON, COMMON, COMMON};

		/// <summary>
		/// Eight male footwear names. Several entries share the same text, so variants are told
		/// apart only by their index.
		/// </summary>
		private string[] maleFootwearItemsName = {"Flip Flops",
											"Flip Flops",
											"Flip Flops",
											"Sneakers",
											"Sneakers",
											"Sneakers",
											"Sneakers",
											"Shoes"};
		/// <summary>
		/// Every one of the eight male footwear items costs 100.
		/// </summary>
		private int[] maleFootwearItemsCost = {100, 100, 100, 100, 100, 100, 100, 100};
		/// <summary>
		/// Every one of the eight male footwear items is COMMON.
		/// </summary>
		private int[] maleFootwearItemsRarity = {COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON};
		/// <summary>
		/// Ten female footwear names. The first eight read the same as the male list, and indices 8
		/// and 9 add two Ballet Shoes entries.
		/// </summary>
		private string[] femaleFootwearItemsName = {"Flip Flops",
											"Flip Flops",
											"Flip Flops",
											"Sneakers",
											"Sneakers",
											"Sneakers",
											"Sneakers",
											"Shoes",
											"Ballet Shoes",
											"Ballet Shoes"};
		/// <summary>
		/// All ten female footwear prices are 100.
		/// </summary>
		private int[] femaleFootwearItemsCost = {100, 100, 100, 100, 100, 100, 100, 100, 100, 100};
		/// <summary>
		/// All ten female footwear rarities are COMMON.
		/// </summary>
		private int[] femaleFootwearItemsRarity = {COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON};
		/// <summary>
		/// Ten male glasses names. Indices 0 to 8 all read "Glasses" and index 9 is "Sunglasses".
		/// </summary>
		private string[] maleGlassesItemsName = {"Glasses",
											"Glasses",
											"Glasses",
											"Glasses",
											"Glasses",
											"Glasses",
											"Glasses",
											"Glasses",
											"Glasses",
											"Sunglasses"};
		/// <summary>
		/// All ten male glasses cost 100.
		/// </summary>
		private int[] maleGlassesItemsCost = {100, 100, 100, 100, 100, 100, 100, 100, 100, 100};
		/// <summary>
		/// All ten male glasses are COMMON.
		/// </summary>
		private int[] maleGlassesItemsRarity = {COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON, COMMON};	
											
		/// <summary>
		/// Male clothing prices, from 105 up to 1299. The blank lines inside this initializer are
		/// ignored by the compiler, so they add no entries, and positions count straight across
		/// them. Inserting a value anywhere shifts every later item's price, and
		/// maleClothingItemsRarity must shift in the same way.
		/// </summary>
		private int[] maleClothingItemsCost = {329,
											329,
											110,
											139,
											319,
											129,
											119,
											119,										
											119,
											339,
											339,
											339,
											349,
											119,
											119,
											319,
											319,
											849,
											865,
											129,
											129,
											129,
											329,
											829,
											999,
											129,											
											799,
											799,
											325,
											825,
											325,
											325,
											125,
											125,
											119,
											119,
											819,
											825,
											110,
											110,
											110,											
											799,
											849,
											349,
											349,
											339,
											339,
											339,
											319,
											329,
											325,											
											879,
											799,
											995,
											399,
											110,											
											319,
											319,
											319,
											849,
											865,
											899,
											110,
											995,
											315,
											110,
											899,
											110,											
											319,
											329,											
											849,
											110,											
											799,
											319,
											799,
											799,											
											125,
											125,
											125,											
											799,
											110,
											110,
											110,
											
											
											105,
											105,
											129,
											129,
											
											125,
											299,
											125,
											299,
											299,
											799,
											799,
											319,
											129,
											349,
											349,
											
											849,
											299,
											299,
											349,
											849,
											849,
											
											139,
											139,
											295,
											139,
											825,
											139,
											139,
											295,
											139,
											825,
											879,
											139,
											139,
											139,
											139,
											829,
											
											829,
											325,
											325,
																						
											139,
											1025,
											1029,
											1299,
											399,
											
											399,
											1049,
											1029,
											399,
											899,
											849,
											
											129,
											129,
											129,
											129,
											1000,
											129,
											
											
											129,
											129,
											229,
											229,
											229,
											229,
											449,
											
											195,
											195,
											195,
											
																						
											349,
											349,
											349,
											349,
											349,
											349,
											799};
		/// <summary>
		/// Male clothing rarity, read at the same index as maleClothingItemsCost. Position alone
		/// decides which price a rarity belongs to, because the blank-line groups here are only
		/// visual spacing.
		/// </summary>
		private int[] maleClothingItemsRarity = {UNCOMMON,
											UNCOMMON,
											COMMON,
											COMMON,
											UNCOMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											COMMON,
											COMMON,
											UNCOMMON,
											UNCOMMON,
											RARE,
											RARE,
											COMMON,
											COMMON,
											COMMON,
											UNCOMMON,
											RARE,
											RARE,
											COMMON,
											RARE,
											RARE,
											UNCOMMON,
											RARE,
											UNCOMMON,
											UNCOMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											RARE,
											RARE,
											COMMON,
											COMMON,
											COMMON,
											RARE,
											RARE,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											RARE,
											RARE,
											RARE,
											UNCOMMON,
											COMMON,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											RARE,
											RARE,
											RARE,
											COMMON,
											RARE,
											UNCOMMON,
											COMMON,
											RARE,
											COMMON,
											UNCOMMON,
											UNCOMMON,
											RARE,
											COMMON,
											RARE,
											UNCOMMON,
											RARE,
											RARE,
											COMMON,
											COMMON,
											COMMON,
											RARE,
											COMMON,
											COMMON,
											COMMON,
											
											
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											
											
											COMMON,
											UNCOMMON,
											COMMON,
											UNCOMMON,
											UNCOMMON,
											RARE,
											RARE,
											UNCOMMON,
											COMMON,
											UNCOMMON,
											UNCOMMON,
											
											RARE,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											RARE,
											RARE,
											
											COMMON,
											COMMON,
											UNCOMMON,
											COMMON,
											RARE,
											COMMON,
											COMMON,
											UNCOMMON,
											COMMON,
											RARE,
											RARE,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											RARE,
											
											RARE,
											UNCOMMON,
											UNCOMMON,
																						
											COMMON,
											RARE,
											RARE,
											RARE,
											UNCOMMON,
											UNCOMMON,
											RARE,
											RARE,
											UNCOMMON,
											RARE,
											RARE,
											
											
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											RARE,
											
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											
											
											COMMON,
											COMMON,
											COMMON,
											
																						
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											RARE};
		
		/// <summary>
		/// Female clothing prices, from 109 up to 1199. As in the male list, blank lines separate
		/// groups visually but carry no entries, and the index counts every value in order.
		/// </summary>
		private int[] femaleClothingItemsCost = {119,
											119,
											839,
											315,
											315,
											869,
											119,
											119,
											149,
											149,
											849,
											869,
											119,
											119,
											119,
											325,
											329,
											925,
											119,
											799,
											799,
											849,
											825,
											315,
											149,
											119,
											
											119,
											119,
											119,
											119,
											119,
											119,
											119,
											119,
											119,
											119,
											
											1019,
											1125,
											999,
											1025,
											1099,
											325,
											339,
											325,
											829,
											915,
											
											120,
											125,
											125,
											865,
											899,
											
											175,
											825,
											835,
											129,
											128,
											325,
											325,
											335,
											875,
											799,
											925,
											
											345,
											120,
											325,
											320,
											320,
											799,
											829,
											879,
											135,
											925,
											
											325,
											130,
											925,
											125,
											329,
											335,
											845,
											135,
											339,
											329,

											
											259,
											259,
											129,
											299,
											129,
											
											825,
											130,
											125,
											135,
											325,
											120,
											
											110,
											110,	
											110,
											110,
											110,
											328,
											110,
											
											
											1025,
											1045,
											925,
											1045,
											999,
											929,
											
											310,
											349,
											325,
											129,
											329,
											
											129,
											129,
											129,
											129,
											
											345,
											349,
											349,
											
											1019,
											329,
											899,
											329,
											1199,
											310,
											1099,
											1099,
											1150,
											
											
											109,
											109,
											109,
											305,
											109,
											109,
											309,
											319,
											309,
											309,
											
											349,
											899,
											109,
											329,
											109,
											
											
											349,
											899,
											825,
											129,
											129,
											
											349,
											349,
											849,
											849,
											329,
											329,
											
											
											899,
											325,
											349,
											799,
											349,
											
											129,
											
											129,
											129,
											1099,
											
											
											
											1199,
											349,
											1099,
											899,
											349,
											
											349,
											799,
											349,
											
											
											129,
											
											349,
											
											399,
											399,
											899,
											899,
											129,
											
											349,
											129,
											129,
											349,
											1019,
											1025,
											329,
											329,
											1199,
											
											339,
											349,
											899,
											
											129,
											129,
											129,
											229,
											229,
											229,
											229,
											449,
											
											339,
											
											339,
											195,
											195,
											195,
											
											
											345,
											345,
											345,
											345,
											345,
											345,
											799};
		/// <summary>
		/// Female clothing rarity, paired with femaleClothingItemsCost by position. For example,
		/// index 2 costs 839 and is RARE.
		/// </summary>
		private int[] femaleClothingItemsRarity = {COMMON,
											COMMON,
											RARE,
											UNCOMMON,
											UNCOMMON,
											RARE,
											COMMON,
											COMMON,
											RARE,
											RARE,
											RARE,
											RARE,
											COMMON,
											COMMON,
											COMMON,
											UNCOMMON,
											UNCOMMON,
											RARE,
											COMMON,
											RARE,
											RARE,
											RARE,
											RARE,
											UNCOMMON,
											COMMON,
											COMMON,
											
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											
											RARE,
											RARE,
											RARE,
											RARE,
											RARE,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											RARE,
											RARE,
											
											COMMON,
											COMMON,
											COMMON,
											RARE,
											RARE,
											
											COMMON,
											RARE,
											RARE,
											COMMON,
											COMMON,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											RARE,
											RARE,
											RARE,
											
											RARE,
											COMMON,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											RARE,
											RARE,
											RARE,
											COMMON,
											RARE,
											
											UNCOMMON,
											COMMON,
											RARE,
											COMMON,
											UNCOMMON,
											UNCOMMON,
											RARE,
											COMMON,
											UNCOMMON,
											UNCOMMON,
											
											UNCOMMON,
											UNCOMMON,
											COMMON,
											UNCOMMON,
											COMMON,
											
											RARE,
											COMMON,
											COMMON,
											COMMON,
											UNCOMMON,
											COMMON,
											
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											UNCOMMON,
											COMMON,
											
											RARE,
											RARE,
											RARE,
											RARE,
											RARE,
											RARE,
											
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											COMMON,
											UNCOMMON,
											
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											
											RARE,
											UNCOMMON,
											RARE,
											UNCOMMON,
											RARE,
											UNCOMMON,
											RARE,
											RARE,
											RARE,
											
											COMMON,
											COMMON,
											COMMON,
											UNCOMMON,
											COMMON,
											COMMON,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											UNCOMMON,
											
											UNCOMMON,
											RARE,
											COMMON,
											UNCOMMON,
											COMMON,
											
											UNCOMMON,
											RARE,
											RARE,
											COMMON,
											COMMON,
											
											UNCOMMON,
											UNCOMMON,
											RARE,
											RARE,
											UNCOMMON,
											UNCOMMON,
											
											RARE,
											UNCOMMON,
											UNCOMMON,
											RARE,
											UNCOMMON,
											
											COMMON,
											COMMON,
											COMMON,
											RARE,
											
											RARE,
											UNCOMMON,
											RARE,
											RARE,
											UNCOMMON,
											
											UNCOMMON,
											RARE,
											UNCOMMON,
											
											COMMON,
											
											UNCOMMON,
											
											UNCOMMON,
											UNCOMMON,
											RARE,
											RARE,
											COMMON,
											
											UNCOMMON,
											COMMON,
											COMMON,
											UNCOMMON,
											RARE,
											RARE,
											UNCOMMON,
											UNCOMMON,
											RARE,
											
											UNCOMMON,
											UNCOMMON,
											RARE,
											
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											
											COMMON,
											
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON,
											COMMON};
		
		/// <summary>
		/// Holds 43 scale factors, one per feature index. Indices 0, 25 and 26, the three tiered
		/// fountains, use 3f, while every other feature uses a value between 0.02f and 0.1f. The
		/// line breaks group values in pairs for reading only.
		/// </summary>
		private float[] featureScales = {3f, 0.1f, 0.1f, 0.08f, 0.03f, 0.04f, 0.1f, 0.03f, 0.03f, 0.08f, 
0.06f, 0.06f,
0.1f, 0.06f,
0.1f, 0.06f,
0.06f, 0.06f,
0.06f, 0.06f,
0.06f, 0.06f,
0.02f, 0.02f,
0.02f, 3f,
3f, 0.1f,
0.06f, 0.06f,
0.02f, 0.08f,
0.08f, 0.05f,
0.05f, 0.05f,
0.05f, 0.05f,
0.05f, 0.05f,
0.05f, 0.03f, 0.03f};

		/// <summary>
		/// Holds 43 vertical offsets, one per feature index, all between -0.46f and -0.32f. The
		/// three tiered fountains at 0, 25 and 26 share -0.35f. The blank lines inside the
		/// initializer are spacing only.
		/// </summary>
		private float[] featureYPos = {	-0.35f, -0.4f, -0.4f, -0.4f, -0.45f, -0.42f, -0.4f, -0.4f, -0.4f, -0.46f, 
-0.43f, -0.43f,
-0.4f, -0.4f,
-0.4f, -0.4f,
-0.4f, -0.4f,
-0.4f, -0.4f,
-0.4f, -0.4f,
-0.4f, -0.4f,
-0.4f,
-0.35f, -0.35f,
-0.4f, -0.4f,
-0.4f, -0.4f,

-0.42f, -0.42f,
-0.42f, -0.42f,
-0.42f, -0.42f,
-0.42f, -0.42f,
-0.42f, -0.42f,

-0.32f, -0.35f};

		/// <summary>
		/// Holds 43 feature names, each already starting with "a", "an" or "some". Indices 33 to 36
		/// are four identical Fat Buddha Statue entries, and indices 37 to 40 are four identical
		/// Large Vase entries. Each of these copies is a separate feature index with its own scale,
		/// position and cost.
		/// </summary>
		private string[] featureNameRequest = {	"a 3 Tier Fountain", 
"a Large Flower Pot",
"a Bin", 
"some Binoculars",
"a Bird House", 
"a Clock Post", 
"a Red Fire Hydrant", 
"a Metal Chair", 
"a Metal Table",
"a Scarecrow", 
"a Butterfly Sign",
"a Well",
"a Flower Wheelbarrow",
"a Wooden Arch",
"a Wooden Bin",
"a Horse Statue",
"an Owl Statue",
"a Cube Statue",
"a Disc Statue",
"a Fat Baby Statue",
"a Triangle Statue",
"a Wolf Statue", 
"a Huge Coit Landmark", 
"a Huge Pyramid Landmark", 
"a Huge Tower Landmark",
"a 2 Tier Fountain", 
"a 1 Tier Fountain", 
"a Yellow Fire Hydrant", 
"a Spider Sign",
"a Water Sign", 
"a Metal Bench", 
"a Round Streetlamp", 
"a Square Streetlamp", 
"a Fat Buddha Statue", 
"a Fat Buddha Statue", 
"a Fat Buddha Statue", 
"a Fat Buddha Statue", 
"a Large Vase", 
"a Large Vase", 
"a Large Vase", 
"a Large Vase", 
"a Spikey Statue",
"a Spikey Fountain"};

		/// <summary>
		/// Holds 43 feature prices in feature index order. For example, the 3 Tier Fountain at
		/// index 0 costs 2400, the four Fat Buddha Statues at 33 to 36 cost 1200 each, and the
		/// Spikey Fountain at 42 costs 2500, the highest.
		/// </summary>
		private int[] featureCost = {2400, 250, 650, 1120, 750, 1450, 450, 600, 1150, 850, 350, 1400, 645, 1700, 350, 1400, 1150, 600, 400, 1200, 500, 1400, 950, 950, 750, 1600, 600, 450, 350, 350, 550, 1000, 1000, 1200, 1200, 1200, 1200, 600, 600, 600, 600, 1500, 2500};
		
		/// <summary>
		/// Fourteen upgrade prices that start at 0, rise steadily, and level off at 25000 for the
		/// last three entries.
		/// </summary>
		private int[] houseUpgradeCost = {0, 500, 1000, 2000, 3000, 5000, 8000, 15000, 18000, 20000, 22000, 25000, 25000, 25000};
		/// <summary>
		/// Holds 18 tool prices that repeat the pattern 100, 300, 1000 six times, so the price
		/// depends only on the index modulo 3. For example, index 4 gives 4 % 3 = 1, which is 300.
		/// </summary>
		private int[] toolCost = {100, 300, 1000, 100, 300, 1000, 100, 300, 1000, 100, 300, 1000, 100, 300, 1000, 100, 300, 1000};
		/// <summary>
		/// Per-feature grid offsets. Only index 0, the 3 Tier Fountain, has a non-zero offset,
		/// moving it one unit along x.
		/// </summary>
		private Vector3[] featureGridOffset = {	new Vector3(1,0,0),	 new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), 
											new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), 
											new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), 
											new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0)};
		/// <summary>
		/// Feature indices shown under the statues category: the animal and shape statues (15 to
		/// 21), the three Huge landmarks (22 to 24), the four Fat Buddha Statues (33 to 36) and the
		/// Spikey Statue (41). Together the five category_ arrays list every feature index from 0
		/// to 42 exactly once.
		/// </summary>
		private int[] category_statues = {15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 33, 34, 35, 36, 41};
		/// <summary>
		/// The four fountains: 3 Tier at index 0, 2 Tier at 25, 1 Tier at 26 and Spikey at 42.
		/// </summary>
		private int[] category_waterFeatures = {0, 25, 26, 42};
		/// <summary>
		/// Seven feature indices: the Metal Chair (7), Metal Table (8), Metal Bench (30) and the
		/// four Large Vases (37 to 40).
		/// </summary>
		private int[] category_seating = {7, 8, 30, 37, 38, 39, 40};
		/// <summary>
		/// The Clock Post (5) and the Round and Square Streetlamps (31, 32).
		/// </summary>
		private int[] category_lightingClocks = {5, 31, 32};
		/// <summary>
		/// The fourteen feature indices that belong to none of the other four lists.
		/// </summary>
		private int[] category_misc = {1, 2, 3, 4, 6, 9, 10, 11, 12, 13, 14, 27, 28, 29};
		
		/// <summary>
		/// Fixed panel width and height. Nothing in this file scales them; globalScale and
		/// fontSizeAdjust are separate fields.
		/// </summary>
		private float uiWidth = 665.6f;
		private float uiHeight = 527.14996f;
		/// <summary>
		/// Fixed width and height of the title area.
		/// </summary>
		private float uiTitleWidth = 250.9f;
		private float uiTitleHeight = 54.6f;
		/// <summary>
		/// Starting x and y for the row of category buttons.
		/// </summary>
		private float uiCategoryXStart = 78;
		private float uiCategoryYStart = 390;
		/// <summary>
		/// Each category button is 83.2 wide and 83.2 high, which is narrower than the 104 given as
		/// uiCategoryXSpace.
		/// </summary>
		private float uiCategoryWidth = 83.2f;
		private float uiCategoryHeight = 83.2f;
		private float uiCategoryXSpace = 104;
		/// <summary>
		/// Starts at 1, so it leaves any value it multiplies unchanged until it is reassigned.
		/// </summary>
		private float fontSizeAdjust = 1;
		/// <summary>
		/// Seven gardening prices in ascending order, from 50 to 1500.
		/// </summary>
		private int[] gardeningCosts = {50, 100, 150, 175, 175, 300, 1500};
		
		/// <summary>
		/// Thirty-two entries that all start as null, not String.Empty, so reading one before it is
		/// assigned yields null.
		/// </summary>
		private string[] houseDesignName = new string[32];
		/// <summary>
		/// This array and the six ItemsList arrays below each hold 16 ints that start at 0. Because
		/// 0 is also the first valid item index, a value of 0 alone cannot show whether a slot has
		/// been set.
		/// </summary>
		private int[] miscItemsList = new int[16];
		private int[] furnItemsList = new int[16];
		private int[] travellerItemsList = new int[16];
		private int[] wallpaperItemsList = new int[16];
		private int[] artworkItemsList = new int[16];
		private int[] flooringItemsList = new int[16];
		private int[] clothingItemsList = new int[16];
		/// <summary>
		/// This field and the next start as String.Empty rather than null.
		/// </summary>
		private string bankCat0Text = String.Empty;
		private string bankCat1Text = String.Empty;
		
		/// <summary>
		/// Holds one count per category, five in all, each starting at 0.
		/// </summary>
		private int[] categorytots = new int[5];
	    /// <summary>
	    /// This grid and the three below share the index pair [category, slot], with category from
	    /// 0 to 4 and slot below MAXITEMS. An entry in one grid relates to the entries at the same
	    /// pair in the others.
	    /// </summary>
	    private int[,] categoryItemID = new int[5, MAXITEMS];
		private int[,] categoryItemType = new int[5, MAXITEMS];
		private int[,] categoryItemCol = new int[5, MAXITEMS];
		/// <summary>
		/// Holds GameObject references, all null until assigned.
		/// </summary>
		private GameObject[,] categoryItems = new GameObject[5, MAXITEMS];
		
		/// <summary>
		/// Six floor display positions, with x of 177, 182.5 or 188 and z of 218 or 223, at y = 0.
		/// </summary>
		private Vector3[] storeFloorDisplayPositions = {	new Vector3(188, 0, 218),
															new Vector3(177, 0, 218),  new Vector3(177, 0, 223), 
															new Vector3(188, 0, 223),  new Vector3(182.5f, 0, 218),
															new Vector3(182.5f, 0, 223)};
															
		/// <summary>
		/// Holds the same six x values as storeFloorDisplayPositions, in the same order. Only z
		/// moves, from 218 to 216 and from 223 to 219.
		/// </summary>
		private Vector3[] tentFloorDisplayPositions = {	new Vector3(188, 0, 216),
															new Vector3(177, 0, 216),  new Vector3(177, 0, 219), 
															new Vector3(188, 0, 219),  new Vector3(182.5f, 0, 216),
															new Vector3(182.5f, 0, 219)};
															
		/// <summary>
		/// Six edge positions at y = 0, with x of 174 or 190.5 and z of 214, 219 or 224.
		/// </summary>
		private Vector3[] storeFloorEdgeDisplayPositions = {new Vector3(174, 0, 214),
															new Vector3(190.5f, 0, 224),  new Vector3(174, 0, 219), 
															new Vector3(190.5f, 0, 214),  new Vector3(174, 0, 224),
															new Vector3(190.5f, 0, 219)};
		/// <summary>
		/// Nine back-wall positions at y = 0 and z = 214. Their x values are the odd numbers from
		/// 175 to 191, listed out of numeric order, so the index does not follow left-to-right
		/// placement.
		/// </summary>
		private Vector3[] storeBackWallDisplayPositions = { new Vector3(185, 0, 214),
															new Vector3(177, 0, 214),  new Vector3(187, 0, 214), 
															new Vector3(179, 0, 214),  new Vector3(183, 0, 214),
															new Vector3(181, 0, 214),  new Vector3(189, 0, 214), 
															new Vector3(191, 0, 214),  new Vector3(175, 0, 214)}; 
														 
		/// <summary>
		/// Eight shelf positions at y = 5, with x of 173 or 192 and z stepping by 4 from 210 to
		/// 222.
		/// </summary>
		private Vector3[] storeShelfDisplayPositions = { new Vector3(173, 5, 210),
    															new Vector3(173, 5, 214),  new Vector3(173, 5, 218),
																new Vector3(192, 5, 210),  new Vector3(192, 5, 214),
																new Vector3(192, 5, 218),  new Vector3(192, 5, 222),
																new Vector3(173, 5, 222)}; 
														    
		/// <summary>
		/// Eight positions at y = 5, with x of 172, 173, 192 or 193 and z of 223 or 224.
		/// </summary>
		private Vector3[] storeShelfDisplayBackPositions = { new Vector3(172, 5, 224),	new Vector3(173, 5, 224),
    															new Vector3(192, 5, 224),  new Vector3(193, 5, 224),
																new Vector3(172, 5, 223),  new Vector3(173, 5, 223),
																new Vector3(192, 5, 223),  new Vector3(193, 5, 223)};
		/// <summary>
		/// Sixty-four GameObject slots, all null at start.
		/// </summary>
		private GameObject[] storeCopies = new GameObject[64];
        /// <summary>
        /// Public, so Unity serializes these four ints and an Inspector value replaces the
        /// zero-filled start.
        /// </summary>
        public int[] interiorRoomLayout =  new int[4];
		/// <summary>
		/// Three ints, all 0 at start.
		/// </summary>
		private int[] rcf = new int[3];
}

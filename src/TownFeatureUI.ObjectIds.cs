/*
 * Maps an item or reward name to a pair of ints, category then index, by checking the name against
 * many name tables in a fixed order. The tables come from the HUD, farming, dialog data, critter,
 * furniture, wallpaper, flooring, misc, mineral, feature, artwork and clothing lists, and the
 * first match wins. If nothing matches, the method sends a custom event through pbs.swrve and
 * returns category 9 with index -1. Two private enums give numeric ids for furniture items and
 * interior room layouts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;


public partial class TownFeatureUI : MonoBehaviour
{
    /// <summary>
    /// Values run without gaps from 0 to 150 and are grouped by style. The style groups differ in
    /// size: Country has no couch or mirror, and only Modern has a file cabinet. Values are written
    /// out explicitly, so inserting a member means renumbering everything after it.
    /// </summary>
    private enum furniture_items
    {
       //gothic
        Gothic_Bookshelf = 0,
        Gothic_Chair = 1,
        Gothic_Coffee_Table = 2,
        Gothic_Couch = 3,
        Gothic_Credenza = 4,
        Gothic_Dinner_Table = 5,
        Gothic_Double_Bed = 6,
        Gothic_Dresser = 7,
        Gothic_Mirror = 8,
        Gothic_Nightstand = 9,
        Gothic_Single_Bed = 10,
        Gothic_Stool = 11,

        //modern
        Modern_Bookshelf = 12,
        Modern_Chair = 13,
        Modern_Coffee_Table = 14,
        Modern_Couch = 15,
        Modern_Credenza = 16,
        Modern_Dinner_Table = 17,
        Modern_Double_Bed = 18,
        Modern_Dresser = 19,
        Modern_File_Cabinet = 20,
        Modern_Mirror = 21,
        Modern_Nightstand = 22,
        Modern_Single_Bed = 23,
        Modern_Stool = 24,

        //country
        Country_Bookshelf = 25,
        Country_Chair = 26,
        Country_Coffee_Table = 27,
        Country_Credenza = 28,
        Country_Dinner_Table = 29,
        Country_Double_Bed = 30,
        Country_Dresser = 31,
        Country_Nightstand = 32,
        Country_Single_Bed = 33,
        Country_Stool = 34,

        //chic
        Chic_Bookshelf = 35,
        Chic_Chair = 36,
        Chic_Coffee_Table = 37,
        Chic_Couch = 38,
        Chic_Credenza = 39,
        Chic_Dinner_Table = 40,
        Chic_Double_Bed = 41,
        Chic_Dresser = 42,
        Chic_Sofa = 43,
        Chic_Nightstand = 44,
        Chic_Single_Bed = 45,
        Chic_Stool = 46,
        
        //mixed items start here
        //arm chairs
        Mixed_ArmChair1 =47,
        Mixed_ArmChair2 =48,
        Mixed_ArmChair3 =49,
        Mixed_ArmChair4 =50,
        Mixed_ArmChair5 =51,
        Mixed_ArmChair6 =52,
        Mixed_ArmChair7 =53,
        Mixed_ArmChair8 =54,
        Mixed_ArmChair9 =55,
        Mixed_ArmChair10 =56,
        Mixed_ArmChair11 =57,
        Mixed_ArmChair12 =58,
        Mixed_ArmChair13 =59,

        //double beds
        Mixed_Double_Bed1 =60,
        Mixed_Double_Bed2 =61,
        Mixed_Double_Bed3 =62,
        Mixed_Double_Bed4 =63,
        Mixed_Double_Bed5 =64,
        Mixed_Double_Bed6 =65,
        Mixed_Double_Bed7 =66,
        Mixed_Double_Bed8 =67,
        Mixed_Double_Bed9 =68,
        Mixed_Double_Bed10 =69,
        Mixed_Double_Bed11 =70,
        Mixed_Double_Bed12 =71,
        Mixed_Double_Bed13 =72,

        //single beds
        Mixed_Single_Bed1 =73,
        Mixed_Single_Bed2 =74,
        Mixed_Single_Bed3 =75,
        Mixed_Single_Bed4 =76,
        Mixed_Single_Bed5 =77,
        Mixed_Single_Bed6 =78,
        Mixed_Single_Bed7 =79,
        Mixed_Single_Bed8 =80,
        Mixed_Single_Bed9 =81,
        Mixed_Single_Bed10 =82,
        Mixed_Single_Bed11 =83,
        Mixed_Single_Bed12 =84,
        Mixed_Single_Bed13 =85,

        //chairs
        Mixed_Chair1 =86,
        Mixed_Chair2 =87,
        Mixed_Chair3 =88,
        Mixed_Chair4 =89,
        Mixed_Chair5 =90,
        Mixed_Chair6 =91,
        Mixed_Chair7 =92,
        Mixed_Chair8 =93,
        Mixed_Chair9 =94,
        Mixed_Chair10 =95,
        Mixed_Chair11 =96,
        Mixed_Chair12 =97,
        Mixed_Chair13 =98,

        //couches
        Mixed_Couch1 =99,
        Mixed_Couch2 =100,
        Mixed_Couch3 =101,
        Mixed_Couch4 =102,
        Mixed_Couch5 =103,
        Mixed_Couch6 =104,
        Mixed_Couch7 =105,
        Mixed_Couch8 =106,
        Mixed_Couch9 =107,
        Mixed_Couch10 =108,
        Mixed_Couch11 =109,
        Mixed_Couch12 =110,
        Mixed_Couch13 =111,

        //sofa
        Mixed_Sofa1 =112,
        Mixed_Sofa2 =113,
        Mixed_Sofa3 =114,
        Mixed_Sofa4 =115,
        Mixed_Sofa5 =116,
        Mixed_Sofa6 =117,
        Mixed_Sofa7 =118,
        Mixed_Sofa8 =119,
        Mixed_Sofa9 =120,
        Mixed_Sofa10 =121,
        Mixed_Sofa11 =122,
        Mixed_Sofa12 =123,
        Mixed_Sofa13 =124,

        //dresser
        Mixed_Dresser =125,


        //misc items start here
        Misc_Aircon =126,
        Misc_Basketballhoop =127,
        Misc_Bath =128,
        Misc_BBQ =129,
        Misc_BBQ_SMALL =130,
        Misc_Dishwasher =131,
        Misc_Drumset =132,
        Misc_Fusball =133,
        Misc_Grandfather_clock =134,
        Misc_Guitar =135,
        Misc_JukeBox =136,
        Misc_PianoBasic =137,
        Misc_PianoTail =138,
        Misc_Pinball =139,
        Misc_Popcorn =140,
        Misc_Safe =141,
        Misc_Shower =142,
        Misc_Violin =143,
        Misc_Wallclock =144,
        Misc_WasherDryer =145,
        Misc_WasteBasket =146,
        Misc_WaterCooler =147,
        Misc_VendingMachine =148,
        Misc_YogaBall =149,
        Misc_Pachinko =150,

        /// <summary>
        /// Equals 151, one past the last item, so it works as a count of the members above it.
        /// </summary>
        total
    };


    /// <summary>
    /// Only lowercase input can match, because every table entry is lowercased before the exact ==
    /// comparison. Tables are checked in a fixed order, so a name found in two tables gets the
    /// earlier category. A new array is allocated and returned on every call.
    /// </summary>
    public int[] findObjectID(string name)
    {
        UnityEngine.Debug.Log("Find Object Id " + name);

        int i;
        // Slot 0 holds the category code and slot 1 holds the index within that category's table.
        int[] result = new int[2];


        // Compares against the first 18 HUD object ids, category 0. This exact pass runs before
        // the stripped pass, so an exact match is preferred.
        for (i = 0; i < 18; i++)
        {
            if (name == pbs.hudcontrol.getObjectStringID(0,i).ToLower())
            {           
                result[0] = 0;
                result[1] = i;
                return result;              
            }      
        }

        //also match names with the " level" suffix removed
        for (i = 0; i < 18; i++)
        {
            // Replace removes every occurrence of " level", not only a trailing one. For example,
            // "barn level" becomes "barn", which then matches the name "barn".
            var sName = pbs.hudcontrol.getObjectStringID(0, i).ToLower();
            sName = sName.Replace(" level",string.Empty);
            // Logs every candidate that is compared, so a single lookup can write up to 18 lines.
            UnityEngine.Debug.Log("Find Object  " + sName);
            if (name == sName)
            {
                result[0] = 0;
                result[1] = i;
                return result;
            }
        }

        // Seed packs, category 21, are checked before the fixed list of 7 fruit and veg names,
        // category 20.
        for (i = 0; i < pbs.farmingControl.seedPackNames.Length; i++)
        {
            if (name == pbs.farmingControl.seedPackNames[i].ToLower())
            {           
                result[0] = 21;
                result[1] = i;
                return result;              
            }      
        }

        //fruit and veg


        for (i = 0; i < 7; i++)
        {
            // Fruit and veg names are matched as given. A name that also appears in the plant list
            // returns category 20, because this check runs first.
            if (name == pbs.farmingControl.getFruitAndVegName(i).ToLower())
            {
                result[0] = 20;
                result[1] = i;
                return result;
            }
        }

        //crops
        for (i = 0; i < pbs.dialogControl.dt.plantNames.Length; i++)
        {
            // Adding " seed" to a plant name gives category 1 for its seed, for example "tomato
            // seed". The bare plant name is matched in the next loop as category 2, and both use
            // the same index into plantNames.
            if (name == pbs.dialogControl.dt.plantNames[i].ToLower() + " seed")
            {
                result[0] = 1;
                result[1] = i;
                return result;
            }
        }

        for (i = 0; i < pbs.dialogControl.dt.plantNames.Length; i++)
        {
            if (name == pbs.dialogControl.dt.plantNames[i].ToLower())
            {
                result[0] = 2;
                result[1] = i;
                return result;
            }
        }

        // Critter types are matched over a fixed count of 56 and use category 7.
        for (i = 0; i < 56; i++)
        {
            if (name == pbs.aic.getCritterTypeName(i).ToLower())
            {                  
                result[0] = 7;
                result[1] = i;
                return result;
            }
        }

        // The upper bound comes from the instance held at pbs.townFeatureUI, while the names come
        // from this instance's getFurnitureItemName. Matches use category 3.
        for (i = 0; i < pbs.townFeatureUI.getTotalFurniture(); i++)
        {
            if (name == getFurnitureItemName(i).ToLower())
            {
                result[0] = 3;
                result[1] = i;
                return result;
            }
        }

        for (i = 0; i < wallpaperName.Length; i++)
        {
            // Table entries get " wallpaper" added before comparison, category 4. An entry "x"
            // therefore matches only the name "x wallpaper".
            if (name == wallpaperName[i].ToLower() + " wallpaper")
            {
                result[0] = 4;
                result[1] = i;
                return result;
            }
        }

        for (i = 0; i < flooringName.Length; i++)
        {
            // Works the same way as wallpaper, but with the " flooring" suffix and category 5.
            if (name == flooringName[i].ToLower() + " flooring")
            {
                result[0] = 5;
                result[1] = i;
                return result;
            }
        }

        for (i = 0; i < pbs.dialogControl.dt.gardeningItemsName2.Length; i++)
        {
            // Gardening items use category 11 and are matched as given.
            if (name == pbs.dialogControl.dt.gardeningItemsName2[i].ToLower())
            {
                result[0] = 11;
                result[1] = i;
                return result;
            }
        }

        for (i = 0; i < miscItemsName.Length; i++)
        {
            // Misc items use category 16.
            if (name == miscItemsName[i].ToLower())
            {
                result[0] = 16;
                result[1] = i;
                return result;
            }
        }



        for (i = 0; i < pbs.dialogControl.dt.mineralNames.Length; i++)
        {
            // Minerals use category 8.
            if (name == pbs.dialogControl.dt.mineralNames[i].ToLower())
            {
                result[0] = 8;
                result[1] = i;
                return result;
            }
        }

        for (i = 0; i < pbs.dialogControl.dt.featureName2.Length; i++)
        {
            // Features use category 10.
            if (name == pbs.dialogControl.dt.featureName2[i].ToLower())
            {
                result[0] = 10;
                result[1] = i;
                return result;
            }
        }

        for (i = 0; i < artworksName.Length; i++)
        {
            // Artworks use category 12.
            if (name == artworksName[i].ToLower())
            {
                result[0] = 12;
                result[1] = i;
                return result;
            }
        }

        for (i = 0; i < pbs.dialogControl.dt.femaleClothingItemsName2.Length; i++)
        {
            // Female clothing, category 17, is checked before male clothing, category 6. A name
            // listed in both tables therefore returns 17.
            if (name == pbs.dialogControl.dt.femaleClothingItemsName2[i].ToLower())
            {
               
                result[0] = 17;
                result[1] = i;
                return result;
            }
        }

        for (i = 0; i < pbs.dialogControl.dt.maleClothingItemsName2.Length; i++)
        {
            if (name == pbs.dialogControl.dt.maleClothingItemsName2[i].ToLower())
            {
                result[0] = 6;
                result[1] = i;
                return result;
            }
        }

        // "coins" is checked after every table, so a table entry with that name takes precedence.
        // Its index 0 sets it apart from the not-found result below, which shares category 9.
        if (name == "coins")
        {
            result[0] = 9;
            result[1] = 0;
            return result;
        }

        // The unmatched name is passed as the "rewardNameGiven" value of the event before the
        // fallback is returned.
        pbs.swrve.sendCustomEvent("VT.ADS.REWARD_NOT_RECOGNIZED", "rewardNameGiven", name);

        // Index -1 marks a name that matched nothing. Only the index tells this case apart from
        // coins, because the category is 9 in both.
        result[0] = 9;
        result[1] = -1;
        return result;
    }

    /// <summary>
    /// Values are implicit, running from 0 to 18 in declaration order. The first three members are
    /// main room sizes. The next seven are size-3 main rooms with every combination of right, left
    /// and back doors, then come right, left and back side rooms in three sizes each.
    /// </summary>
    private enum interior_rooms
    {
        MAIN_SIZE_1,
        MAIN_SIZE_2,
        MAIN_SIZE_3,

        MAIN_SIZE_3_RIGHT_DOOR,
        MAIN_SIZE_3_LEFT_DOOR,
        MAIN_SIZE_3_BACK_DOOR,

        MAIN_SIZE_3_RIGHT_BACK_DOOR,
        MAIN_SIZE_3_LEFT_BACK_DOOR,
        MAIN_SIZE_3_LEFT_RIGHT_DOOR,

        MAIN_SIZE_3_LEFT_RIGHT_BACK_DOOR,

        RIGHT_ROOM_SIZE_1,
        RIGHT_ROOM_SIZE_2,
        RIGHT_ROOM_SIZE_3,

        LEFT_ROOM_SIZE_1,
        LEFT_ROOM_SIZE_2,
        LEFT_ROOM_SIZE_3,

        BACK_ROOM_SIZE_1,
        BACK_ROOM_SIZE_2,
        BACK_ROOM_SIZE_3
    }
}

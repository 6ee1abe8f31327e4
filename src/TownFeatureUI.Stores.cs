/*
 * Fills the in-game shops with stock and keeps that stock across sessions. The shops are a general
 * store, a clothes store and three traveller stalls (artist, market and botanist). initStore
 * zeroes the category totals, display positions and list pointers. It then reloads the saved stock
 * unless a reset flag is set, and otherwise rolls new items by rarity. Each roll is rejection
 * sampling: a random index is kept only if it has the wanted rarity and is not already in that
 * kind's pick list. Every accepted item goes through addItemToStoreCategory. The save and load
 * pairs pack the category totals and each item's three fields into a char string kept in
 * PlayerPrefs, and reloading feeds each item back through the same add call.
 */
using System;
using System.Text;
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public partial class TownFeatureUI : MonoBehaviour
{

    /// <summary>
    /// Builds the clothes store when clothes is true and the general store otherwise. The first
    /// part is a reset of shared counters and pick lists, which must run before anything is added.
    /// Each branch first tries to reload saved stock and returns early on success. If it rerolls,
    /// it saves the result and clears that store's reset flag, so the next call reloads the same
    /// stock.
    /// </summary>
    public void initStore(bool clothes)
    {
        int iu = 0, u, p;
        int rand;
        // variant raises the general store's common, uncommon and rare tiers from 3, 2 and 1 picks
        // to 4, 3 and 2 when ordinance 3 is enabled. It has no effect on the clothes store.
        int variant = 0;
        if (pbs.menuControl.isOrdinanceEnabled(3))
        {
            variant = 1;
        }
        bool foundmatch = false;

        // Totals for the five store categories. They are zeroed before any load or roll adds to
        // them.
        categorytots[0] = 0;
        categorytots[1] = 0;
        categorytots[2] = 0;
        categorytots[3] = 0;
        categorytots[4] = 0;

        // saveStore and loadStore walk this many categories, and the clothes load and save loops
        // use it too.
        totalCategories = 5;

        floorDisplayPos = 0;
        floorEdgeDisplayPos = 0;
        floorBackWallDisplayPos = 0;
        shelfDisplayPos = 0;

        // Each pointer counts how many indices have been picked so far for its kind. The duplicate
        // scans only compare entries below the pointer.
        miscItemsListPnt = 0;
        furnItemsListPnt = 0;
        travellerItemsListPnt = 0;
        flooringListPnt = 0;
        wallpaperListPnt = 0;
        artworkItemsListPnt = 0;

        // Fills the general-store pick lists with -1 and zeroes the traveller pointer. It does not
        // touch clothingItemsList, which is reset through its pointer before each group below.
        resetLists();

        clothesStoreOn = clothes;

        if (clothesStoreOn)
        {
            // Rolls new clothes only when the reset flag is set or the saved clothes store fails
            // to load.
            if ((!PlayerPrefs.GetBool("ResetClothes")) && (loadClothesStore()))
            {
                return;
            }

            // Four COMMON type-6 items go to category 0. The clothing pick list is emptied for
            // each rarity group, so duplicates are only checked against the current group's own
            // picks.
            u = COMMON;
            clothingItemsListPnt = 0;
            for (p = 0; p < 4; p++)
            {
                foundmatch = false;
                while (!foundmatch)
                {
                    // The roll covers indices 0 to 138 of type 6. The loop repeats until an unused
                    // item of rarity u turns up, so the catalogue needs at least as many items of
                    // that rarity as the group asks for.
                    iu = (int)(UnityEngine.Random.value * 139);
                    if (getClothingRarity(6, iu) == u)
                    {
                        // This scan reuses the outer counter p. It ends with p equal to the
                        // group's count before the add, which is also the outer index, so the
                        // outer loop still runs exactly four times. For example, after the second
                        // pick p is 1, then it becomes 2 and the third pick starts.
                        for (p = 0; p < clothingItemsListPnt; p++)
                        {
                            if (clothingItemsList[p] == iu)
                                break;
                        }
                        if (p == clothingItemsListPnt)
                        {
                            foundmatch = true;
                            addItemToStoreCategory(0, 6, iu, 0);
                            clothingItemsList[clothingItemsListPnt] = iu;
                            clothingItemsListPnt++;
                        }
                    }
                }
            }
            // Two UNCOMMON type-6 items, added to category 0 after the commons.
            u = UNCOMMON;
            clothingItemsListPnt = 0;
            for (p = 0; p < 2; p++)
            {
                foundmatch = false;
                while (!foundmatch)
                {
                    iu = (int)(UnityEngine.Random.value * 139);
                    if (getClothingRarity(6, iu) == u)
                    {
                        for (p = 0; p < clothingItemsListPnt; p++)
                        {
                            if (clothingItemsList[p] == iu)
                                break;
                        }
                        if (p == clothingItemsListPnt)
                        {
                            foundmatch = true;
                            addItemToStoreCategory(0, 6, iu, 0);
                            clothingItemsList[clothingItemsListPnt] = iu;
                            clothingItemsListPnt++;
                        }
                    }
                }
            }
            // Two RARE type-6 items, also added to category 0.
            u = RARE;
            clothingItemsListPnt = 0;
            for (p = 0; p < 2; p++)
            {
                foundmatch = false;
                while (!foundmatch)
                {
                    iu = (int)(UnityEngine.Random.value * 139);
                    if (getClothingRarity(6, iu) == u)
                    {
                        for (p = 0; p < clothingItemsListPnt; p++)
                        {
                            if (clothingItemsList[p] == iu)
                                break;
                        }
                        if (p == clothingItemsListPnt)
                        {
                            foundmatch = true;
                            addItemToStoreCategory(0, 6, iu, 0);
                            clothingItemsList[clothingItemsListPnt] = iu;
                            clothingItemsListPnt++;
                        }
                    }
                }
            }


            // The same 4, 2 and 2 split by rarity for type 17, drawn from indices 0 to 188 and
            // placed in category 1.
            u = COMMON;
            clothingItemsListPnt = 0;
            for (p = 0; p < 4; p++)
            {
                foundmatch = false;
                while (!foundmatch)
                {
                    // 189 matches the index range for type 17, just as 139 does for type 6.
                    iu = (int)(UnityEngine.Random.value * 189);
                    if (getClothingRarity(17, iu) == u)
                    {
                        for (p = 0; p < clothingItemsListPnt; p++)
                        {
                            if (clothingItemsList[p] == iu)
                                break;
                        }
                        if (p == clothingItemsListPnt)
                        {
                            foundmatch = true;
                            addItemToStoreCategory(1, 17, iu, 0);
                            clothingItemsList[clothingItemsListPnt] = iu;
                            clothingItemsListPnt++;
                        }
                    }
                }
            }
            u = UNCOMMON;
            clothingItemsListPnt = 0;
            for (p = 0; p < 2; p++)
            {
                foundmatch = false;
                while (!foundmatch)
                {
                    iu = (int)(UnityEngine.Random.value * 189);
                    if (getClothingRarity(17, iu) == u)
                    {
                        for (p = 0; p < clothingItemsListPnt; p++)
                        {
                            if (clothingItemsList[p] == iu)
                                break;
                        }
                        if (p == clothingItemsListPnt)
                        {
                            foundmatch = true;
                            addItemToStoreCategory(1, 17, iu, 0);
                            clothingItemsList[clothingItemsListPnt] = iu;
                            clothingItemsListPnt++;
                        }
                    }
                }
            }
            u = RARE;
            clothingItemsListPnt = 0;
            for (p = 0; p < 2; p++)
            {
                foundmatch = false;
                while (!foundmatch)
                {
                    iu = (int)(UnityEngine.Random.value * 189);
                    if (getClothingRarity(17, iu) == u)
                    {
                        for (p = 0; p < clothingItemsListPnt; p++)
                        {
                            if (clothingItemsList[p] == iu)
                                break;
                        }
                        if (p == clothingItemsListPnt)
                        {
                            foundmatch = true;
                            addItemToStoreCategory(1, 17, iu, 0);
                            clothingItemsList[clothingItemsListPnt] = iu;
                            clothingItemsListPnt++;
                        }
                    }
                }
            }
            // Categories 2 and 3 each get one type-6 item and one type-17 item. The gender value
            // only decides which of the two is added first.
            if ((int)pbs.playerOPC.cg.npcGender == 0)
            {
                // Category 2 gets a type-6 index from 139 to 146 and category 3 gets one from 147
                // to 156. These ranges sit just past the 0 to 138 range rolled above.
                iu = 139 + (int)(UnityEngine.Random.value * 8);
                addItemToStoreCategory(2, 6, iu, 0);
                iu = 147 + (int)(UnityEngine.Random.value * 10);
                addItemToStoreCategory(3, 6, iu, 0);

                // Category 2 gets a type-17 index from 189 to 198 and category 3 gets one from 199
                // to 208. These ranges sit just past the 0 to 188 range rolled above.
                iu = 189 + (int)(UnityEngine.Random.value * 10);
                addItemToStoreCategory(2, 17, iu, 0);
                iu = 199 + (int)(UnityEngine.Random.value * 10);
                addItemToStoreCategory(3, 17, iu, 0);
            }
            else
            {
                iu = 189 + (int)(UnityEngine.Random.value * 10);
                addItemToStoreCategory(2, 17, iu, 0);
                iu = 199 + (int)(UnityEngine.Random.value * 10);
                addItemToStoreCategory(3, 17, iu, 0);

                iu = 139 + (int)(UnityEngine.Random.value * 8);
                addItemToStoreCategory(2, 6, iu, 0);
                iu = 147 + (int)(UnityEngine.Random.value * 10);
                addItemToStoreCategory(3, 6, iu, 0);
            }
            // The rolled stock is saved before the reset flag is cleared, so the next
            // initStore(true) reloads exactly this stock.
            saveClothesStore();
            PlayerPrefs.SetBool("ResetClothes", false);
        }
        else
        {
            // Saved stock is reused only when debug slot 0 is 0 and no reset has been asked for.
            // With debugSet[0] set to 1 the store is rerolled on every call.
            if ((pbs.menuControl.debugSet[0] == 0) && (!PlayerPrefs.GetBool("ResetStore")))
            {
                Debug.Log("Trying to load store");
                if (loadStore())
                {
                    return;
                }
                Debug.Log("Did not load store");
            }
            Debug.Log("flooringListPnt = " + flooringListPnt);
            // This is the price cap for furniture and misc picks. A player within 86400 seconds
            // (one day) of first play gets 500, within two days 1000, and 99999 after that. For
            // example, 90000 seconds since first play selects 1000.
            int price = 99999;
            if ((pbs.systemTime - pbs.firstPlayedTimeStamp) < 86400)
            // first day
            {
                price = 500;
            }
            else

            if ((pbs.systemTime - pbs.firstPlayedTimeStamp) < 86400 * 2)
            // second day
            {
                price = 1000;
            }
            // Common tier. It picks 3 items, or 4 when variant is 1, from a pool that mixes
            // furniture and misc items in category 0.
            u = 0;
            while (u < 3 + variant)
            {
                foundmatch = false;
                while (!foundmatch)
                {

                    // The roll gives 0 to 150. Results of 125 and up are mapped to misc indices 0
                    // to 25, about one roll in six. Lower results are tried as furniture indices.
                    iu = (int)(UnityEngine.Random.value * 151);
                    if (iu >= 125)
                    {
                        iu -= 125;

                        // Misc items must be of rarity 0 and cost at most the day's price cap.
                        if ((getMiscItemRarity(iu) == 0) && (getMiscItemCost(iu) <= price))
                        {
                            for (p = 0; p < miscItemsListPnt; p++)
                            {
                                if (miscItemsList[p] == iu)
                                    break;
                            }
                            if (p == miscItemsListPnt)
                            {
                                foundmatch = true;
                                addItemToStoreCategory(0, 16, iu, 0);
                                miscItemsList[miscItemsListPnt] = iu;
                                miscItemsListPnt++;
                            }
                        }
                    }
                    else
                    if ((getFurnitureItemRarity(iu) == 0) && (getFurnitureDesign(iu)==MODERN) && (getFurnitureItemCost(iu) <= price))
                    {
                        // A common MODERN furniture piece is accepted only when rand comes up 3 or
                        // 4, and that rand is passed as the item's last argument. When rand
                        // misses, the piece is not retried under the plain branch below, because
                        // the else-if choice depends on the item, not on rand.
                        rand = (int)(UnityEngine.Random.value * 5);
                        if ((rand == 3) || (rand==4))
                        {
                            for (p = 0; p < furnItemsListPnt; p++)
                            {
                                if (furnItemsList[p] == iu)
                                    break;
                            }
                            if (p == furnItemsListPnt)
                            {
                                foundmatch = true;
                                addItemToStoreCategory(0, 3, iu, rand);
                                furnItemsList[furnItemsListPnt] = iu;
                                furnItemsListPnt++;
                            }
                        }
                    }
                    else
                    if ((getFurnitureItemRarity(iu) == 0) && (getFurnitureDesign(iu) == CHIC) && (getFurnitureItemCost(iu) <= price))
                    {
                        // CHIC rand runs from 5 to 7, and the common tier keeps only 7. So a CHIC
                        // piece is accepted here one roll in three.
                        rand = (int)(UnityEngine.Random.value * 3) + 5;
                        if (rand==7)
                        {                            
                            for (p = 0; p < furnItemsListPnt; p++)
                            {
                                if (furnItemsList[p] == iu)
                                    break;
                            }
                            if (p == furnItemsListPnt)
                            {
                                foundmatch = true;
                                addItemToStoreCategory(0, 3, iu, rand);
                                furnItemsList[furnItemsListPnt] = iu;
                                furnItemsListPnt++;
                            }
                        }
                    }
                    else
                    if ((getFurnitureItemRarity(iu) == 0) && (getFurnitureItemCost(iu) <= price))
                    {
                        // Common furniture of any other design is accepted with 0 as its last
                        // argument.
                        rand = 0;
                        for (p = 0; p < furnItemsListPnt; p++)
                        {
                            if (furnItemsList[p] == iu)
                                break;
                        }
                        if (p == furnItemsListPnt)
                        {
                            foundmatch = true;
                            addItemToStoreCategory(0, 3, iu, rand);
                            furnItemsList[furnItemsListPnt] = iu;
                            furnItemsListPnt++;
                        }
                    }
                }
                u++;
            }

            // Uncommon tier. It picks 2 items, or 3 with the ordinance, and shares the misc and
            // furniture pick lists with the common tier, so no index appears twice across tiers.
            u = 0;
            while (u < 2 + variant)
            {
                foundmatch = false;
                while (!foundmatch)
                {
                    iu = (int)(UnityEngine.Random.value * 151);
                    if (iu >= 125)
                    {
                        iu -= 125;

                        // Misc items in this tier must be of rarity 1.
                        if ((getMiscItemRarity(iu) == 1) && (getMiscItemCost(iu) <= price))
                        {
                            for (p = 0; p < miscItemsListPnt; p++)
                            {
                                if (miscItemsList[p] == iu)
                                    break;
                            }
                            if (p == miscItemsListPnt)
                            {
                                foundmatch = true;
                                addItemToStoreCategory(0, 16, iu, 0);
                                miscItemsList[miscItemsListPnt] = iu;
                                miscItemsListPnt++;
                            }
                        }
                    }
                    else
                    if ((getFurnitureItemRarity(iu) == 0) && (getFurnitureDesign(iu) == MODERN) && (getFurnitureItemCost(iu) <= price))
                    {
                        // Common-rarity MODERN pieces also feed this tier, but only with rand
                        // equal to 1. This splits the MODERN values 0 to 4 across tiers: 3 and 4
                        // go to common, 1 to uncommon, and 0 and 2 to rare.
                        rand = (int)(UnityEngine.Random.value * 5);
                        if (rand == 1)
                        {
                            for (p = 0; p < furnItemsListPnt; p++)
                            {
                                if (furnItemsList[p] == iu)
                                    break;
                            }
                            if (p == furnItemsListPnt)
                            {
                                foundmatch = true;
                                addItemToStoreCategory(0, 3, iu, rand);
                                furnItemsList[furnItemsListPnt] = iu;
                                furnItemsListPnt++;
                            }
                        }
                    }
                    else
                    if ((getFurnitureItemRarity(iu) == 0) && (getFurnitureDesign(iu) == CHIC) && (getFurnitureItemCost(iu) <= price))
                    {
                        // CHIC pieces with rand 5 or 6 belong to this tier, and 7 belongs to the
                        // common tier.
                        rand = (int)(UnityEngine.Random.value * 3) + 5;
                        if (rand < 7)
                        {

                            for (p = 0; p < furnItemsListPnt; p++)
                            {
                                if (furnItemsList[p] == iu)
                                    break;
                            }
                            if (p == furnItemsListPnt)
                            {
                                foundmatch = true;
                                addItemToStoreCategory(0, 3, iu, rand);
                                furnItemsList[furnItemsListPnt] = iu;
                                furnItemsListPnt++;
                            }
                        }
                    }
                    else
                   
                    if ((getFurnitureItemRarity(iu) == 1) && (getFurnitureItemCost(iu) <= price))
                    {
                        // Furniture outside those designs must itself be of rarity 1.
                        rand = 0;
                        for (p = 0; p < furnItemsListPnt; p++)
                        {
                            if (furnItemsList[p] == iu)
                                break;
                        }
                        if (p == furnItemsListPnt)
                        {
                            foundmatch = true;
                            addItemToStoreCategory(0, 3, iu, rand);
                            furnItemsList[furnItemsListPnt] = iu;
                            furnItemsListPnt++;
                        }
                    }
                }
                u++;
            }

            // Rare tier. It picks 1 item, or 2 with the ordinance.
            u = 0;
            while (u < 1 + variant)
            {
                foundmatch = false;
                while (!foundmatch)
                {
                    iu = (int)(UnityEngine.Random.value * 151);
                    if (iu >= 125)
                    {
                        iu -= 125;

                        // For rare misc items the cost must be strictly below the cap, while the
                        // tiers above allow it to equal the cap.
                        if ((getMiscItemRarity(iu) == 2) && (getMiscItemCost(iu) < price))
                        {
                            for (p = 0; p < miscItemsListPnt; p++)
                            {
                                if (miscItemsList[p] == iu)
                                    break;
                            }
                            if (p == miscItemsListPnt)
                            {
                                foundmatch = true;
                                addItemToStoreCategory(0, 16, iu, 0);
                                miscItemsList[miscItemsListPnt] = iu;
                                miscItemsListPnt++;
                            }
                        }
                    }
                    else
                    if ((getFurnitureItemRarity(iu) == 0) && (getFurnitureDesign(iu) == MODERN) && (getFurnitureItemCost(iu) <= price))
                    {
                        // Common-rarity MODERN pieces with rand 0 or 2 are taken as rare-tier
                        // stock.
                        rand = (int)(UnityEngine.Random.value * 5);
                        if ((rand == 0) || (rand == 2))
                        {
                            for (p = 0; p < furnItemsListPnt; p++)
                            {
                                if (furnItemsList[p] == iu)
                                    break;
                            }
                            if (p == furnItemsListPnt)
                            {
                                foundmatch = true;
                                addItemToStoreCategory(0, 3, iu, rand);
                                furnItemsList[furnItemsListPnt] = iu;
                                furnItemsListPnt++;
                            }
                        }
                    }
                    else
                    if ((getFurnitureItemRarity(iu) == 2) && (getFurnitureItemCost(iu) <= price))
                    {
                        // There is no CHIC branch here. Any other furniture must be of rarity 2.
                        rand = 0;
                        for (p = 0; p < furnItemsListPnt; p++)
                        {
                            if (furnItemsList[p] == iu)
                                break;
                        }
                        if (p == furnItemsListPnt)
                        {
                            foundmatch = true;
                            addItemToStoreCategory(0, 3, iu, rand);
                            furnItemsList[furnItemsListPnt] = iu;
                            furnItemsListPnt++;
                        }
                    }
                }
                u++;
            }
            // Two artworks go into category 0. The counter u is also the wanted rarity, so this
            // adds one of rarity 0 and then one of rarity 1.
            u = 0;
            while (u < 2)
            {
                foundmatch = false;
                while (!foundmatch)
                {
                    iu = (int)(UnityEngine.Random.value * artworkTextures.Length);
                    if (getArtworksRarity(iu) == u)
                    {
                        for (p = 0; p < artworkItemsListPnt; p++)
                        {
                            if (artworkItemsList[p] == iu)
                                break;
                        }
                        if (p == artworkItemsListPnt)
                        {
                            foundmatch = true;
                            addItemToStoreCategory(0, 12, iu, 0);
                            artworkItemsList[artworkItemsListPnt] = iu;
                            artworkItemsListPnt++;
                        }
                    }
                }
                u++;
            }
            // The third artwork's rarity is rolled from 0 to 99. Results 0 to 7 (8 percent) give
            // rarity 2, 8 to 19 (12 percent) give rarity 1, and the other 80 percent give rarity
            // 0.
            iu = (int)(UnityEngine.Random.value * 100);
            if (iu < 8)
            {
                u = 2;
            }
            else
            if (iu < 20)
            {
                u = 1;
            }
            else
            {
                u = 0;
            }
            foundmatch = false;
            while (!foundmatch)
            {
                iu = (int)(UnityEngine.Random.value * artworkTextures.Length);
                if (getArtworksRarity(iu) == u)
                {
                    for (p = 0; p < artworkItemsListPnt; p++)
                    {
                        if (artworkItemsList[p] == iu)
                            break;
                    }
                    if (p == artworkItemsListPnt)
                    {
                        foundmatch = true;
                        addItemToStoreCategory(0, 12, iu, 0);
                        artworkItemsList[artworkItemsListPnt] = iu;
                        artworkItemsListPnt++;
                    }
                }
            }
            // Flooring goes into category 3 with type 5: two COMMON entries, then one UNCOMMON and
            // one RARE. The flooring pick list prevents repeats across all four.
            u = 0;
            while (u < 2)
            {
                foundmatch = false;
                while (!foundmatch)
                {
                    // The roll covers the whole flooringName table. flooringRarity is indexed with
                    // the same number, so the two arrays must be the same length.
                    iu = (int)(UnityEngine.Random.value * flooringName.Length);
                    if (flooringRarity[iu] == COMMON)
                    {
                        for (p = 0; p < flooringListPnt; p++)
                        {
                            if (flooringItemsList[p] == iu)
                                break;
                        }
                        if (p == flooringListPnt)
                        {
                            foundmatch = true;
                            addItemToStoreCategory(3, 5, iu, 0);
                            flooringItemsList[flooringListPnt] = iu;
                            flooringListPnt++;
                        }
                    }
                }
                u++;
            }
            foundmatch = false;
            while (!foundmatch)
            {
                iu = (int)(UnityEngine.Random.value * flooringName.Length);
                if (flooringRarity[iu]==UNCOMMON)
                {
                    for (p = 0; p < flooringListPnt; p++)
                    {
                        if (flooringItemsList[p] == iu)
                            break;
                    }
                    if (p == flooringListPnt)
                    {
                        foundmatch = true;
                        addItemToStoreCategory(3, 5, iu, 0);
                        flooringItemsList[flooringListPnt] = iu;
                        flooringListPnt++;
                    }
                }
            }
            foundmatch = false;
            while (!foundmatch)
            {
                iu = (int)(UnityEngine.Random.value * flooringName.Length);
                if (flooringRarity[iu] == RARE)
                {
                    for (p = 0; p < flooringListPnt; p++)
                    {
                        if (flooringItemsList[p] == iu)
                            break;
                    }
                    if (p == flooringListPnt)
                    {
                        foundmatch = true;
                        addItemToStoreCategory(3, 5, iu, 0);
                        flooringItemsList[flooringListPnt] = iu;
                        flooringListPnt++;
                    }
                }
            }

            // Wallpaper follows the same pattern as flooring: two COMMON, one UNCOMMON and one
            // RARE, in category 2 with type 4. wallpaperName and wallpaperRarity must be the same
            // length.
            u = 0;
            while (u < 2)
            {
                foundmatch = false;
                while (!foundmatch)
                {
                    iu = (int)(UnityEngine.Random.value * wallpaperName.Length);
                    if (wallpaperRarity[iu] == COMMON)
                    {
                        for (p = 0; p < wallpaperListPnt; p++)
                        {
                            if (wallpaperItemsList[p] == iu)
                                break;
                        }
                        if (p == wallpaperListPnt)
                        {
                            foundmatch = true;
                            addItemToStoreCategory(2, 4, iu, 0);
                            wallpaperItemsList[wallpaperListPnt] = iu;
                            wallpaperListPnt++;
                        }
                    }
                }
                u++;
            }
            foundmatch = false;
            while (!foundmatch)
            {
                iu = (int)(UnityEngine.Random.value * wallpaperName.Length);
                if (wallpaperRarity[iu] == UNCOMMON)
                {
                    for (p = 0; p < wallpaperListPnt; p++)
                    {
                        if (wallpaperItemsList[p] == iu)
                            break;
                    }
                    if (p == wallpaperListPnt)
                    {
                        foundmatch = true;
                        addItemToStoreCategory(2, 4, iu, 0);
                        wallpaperItemsList[wallpaperListPnt] = iu;
                        wallpaperListPnt++;
                    }
                }
            }
            foundmatch = false;
            while (!foundmatch)
            {
                iu = (int)(UnityEngine.Random.value * wallpaperName.Length);
                if (wallpaperRarity[iu] == RARE)
                {
                    for (p = 0; p < wallpaperListPnt; p++)
                    {
                        if (wallpaperItemsList[p] == iu)
                            break;
                    }
                    if (p == wallpaperListPnt)
                    {
                        foundmatch = true;
                        addItemToStoreCategory(2, 4, iu, 0);
                        wallpaperItemsList[wallpaperListPnt] = iu;
                        wallpaperListPnt++;
                    }
                }
            }

            // The lottery ticket is offered only while the player does not hold one.
            if (!PlayerPrefs.GetBool("HASLOTTERYTICKET"))
            {
                addItemToStoreCategory(1, 22, 0, 0);
            }

            // Tools are type 0 in category 1. Each tool adds two standard indices, then a gold
            // index once a progress threshold is met or debug slot 0 is 1.
            addItemToStoreCategory(1, 0, 15, 0);

            addItemToStoreCategory(1, 0, 16, 0);
            // The gold axe (index 17) needs 50 trees chopped.
            if ((pbs.playerOPC.miscData[ObjectPathController.TOTALTREESCHOPPED] >= 50) || (pbs.menuControl.debugSet[0] == 1))
            {
                addItemToStoreCategory(1, 0, 17, 0);
                if (!PlayerPrefs.GetBool("GAXE"))
                {
                    // The unlock event is sent only the first time the gold tool appears, because
                    // the flag is set right after it.
                    pbs.swrve.sendCustomEvent("VT.ECONOMY.TOOL_UNLOCKED", "itemId", "Gold Axe");
                    PlayerPrefs.SetBool("GAXE", true);
                }
            }

            // Machete
            addItemToStoreCategory(1, 0, 6, 0);
            addItemToStoreCategory(1, 0, 7, 0);
            // The gold machete (index 8) needs 300 grass cut, read from row 0 of the portrait
            // stats.
            if ((pbs.portraitGrabber.pmStats[0, PortraitGrabber.TOTALGRASSCUT] >= 300) || (pbs.menuControl.debugSet[0] == 1))
            { 
                addItemToStoreCategory(1, 0, 8, 0);
                if (!PlayerPrefs.GetBool("GMACH"))
                {
                    pbs.swrve.sendCustomEvent("VT.ECONOMY.TOOL_UNLOCKED", "itemId", "Gold Machete");
                    PlayerPrefs.SetBool("GMACH", true);
                }
            }

            // Net
            addItemToStoreCategory(1, 0, 0, 0);
            addItemToStoreCategory(1, 0, 1, 0);
            // The gold net (index 2) needs all three insect totals: 11 common, 10 uncommon and 7
            // rare caught.
            if ((pbs.menuControl.debugSet[0] == 1) ||
                ((pbs.playerOPC.miscData[ObjectPathController.TOTALCOMMONINSECTSCAUGHT] >= 11) &&
                    (pbs.playerOPC.miscData[ObjectPathController.TOTALUNCOMMONINSECTSCAUGHT] >= 10) &&
                    (pbs.playerOPC.miscData[ObjectPathController.TOTALRAREINSECTSCAUGHT] >= 7)) )
            { 
                addItemToStoreCategory(1, 0, 2, 0);
                if (!PlayerPrefs.GetBool("GNET"))
                {
                    pbs.swrve.sendCustomEvent("VT.ECONOMY.TOOL_UNLOCKED", "itemId", "Gold Net");
                    PlayerPrefs.SetBool("GNET", true);
                }
            }

            // Pick
            addItemToStoreCategory(1, 0, 9, 0);
            addItemToStoreCategory(1, 0, 10, 0);
            // The gold pick (index 11) needs 50 minerals found.
            if ((pbs.playerOPC.miscData[ObjectPathController.TOTALMINERALSFOUND] >= 50) || (pbs.menuControl.debugSet[0] == 1))
            { 
                addItemToStoreCategory(1, 0, 11, 0);
                if (!PlayerPrefs.GetBool("GPAXE"))
                {
                    pbs.swrve.sendCustomEvent("VT.ECONOMY.TOOL_UNLOCKED", "itemId", "Gold Pick");
                    PlayerPrefs.SetBool("GPAXE", true);
                }
            }

            // Shovel
            addItemToStoreCategory(1, 0, 3, 0);
            addItemToStoreCategory(1, 0, 4, 0);
            // The town stats are refreshed just before the treasure total is read, so the
            // 50-treasure check for the gold shovel (index 5) sees current numbers.
            pbs.menuControl.getTownStats();
            if ((pbs.menuControl.getTotalTreasuresFound() >= 50) || (pbs.menuControl.debugSet[0] == 1))
            { 
                addItemToStoreCategory(1, 0, 5, 0);
                if (!PlayerPrefs.GetBool("GSHOV"))
                {
                    pbs.swrve.sendCustomEvent("VT.ECONOMY.TOOL_UNLOCKED", "itemId", "Gold Shovel");
                    PlayerPrefs.SetBool("GSHOV", true);
                }
            }

            addItemToStoreCategory(1, 0, 12, 0);
            addItemToStoreCategory(1, 0, 13, 0);
            // The gold watering can (index 14) needs 15 plant species bred.
            if ((pbs.playerOPC.miscData[ObjectPathController.TOTALPLANTSPECIESBRED] >= 15) || (pbs.menuControl.debugSet[0] == 1))
            { 
                addItemToStoreCategory(1, 0, 14, 0);
                if (!PlayerPrefs.GetBool("GCAN"))
                {
                    pbs.swrve.sendCustomEvent("VT.ECONOMY.TOOL_UNLOCKED", "itemId", "Gold Watering Can");
                    PlayerPrefs.SetBool("GCAN", true);
                }
            }
            // Category 4 takes five type-1 items. Each index is one less than the matching tiers
            // entry, so tiers must hold at least five values of 1 or more.
            for (iu = 0; iu < 5; iu++)
            {
                addItemToStoreCategory(4, 1, tiers[iu] - 1, 0);
            }

            // Fixed category 4 stock follows: type 21 indices 0 to 2, type 2 indices 30 to 32 and
            // 25 to 27, and type 11 indices 0 to 6.
            addItemToStoreCategory(4, 21, 0, 0);
            addItemToStoreCategory(4, 21, 1, 0);
            addItemToStoreCategory(4, 21, 2, 0);

            addItemToStoreCategory(4, 2, 30, 0);
            addItemToStoreCategory(4, 2, 31, 0);
            addItemToStoreCategory(4, 2, 32, 0);

            addItemToStoreCategory(4, 2, 25, 0);
            addItemToStoreCategory(4, 2, 26, 0);
            addItemToStoreCategory(4, 2, 27, 0);

            for (iu = 0; iu < 7; iu++)
            {
                addItemToStoreCategory(4, 11, iu, 0);
            }
            // One type-15 item is added to category 1 after the tools.
            addItemToStoreCategory(1, 15, 0, 0);

            // Debug rolls are not saved. The reset flag is still cleared, which is harmless
            // because debug mode skips the load anyway.
            if (pbs.menuControl.debugSet[0] == 0)
            {
                saveStore();
            }
            PlayerPrefs.SetBool("ResetStore", false);
        }
    }

    /// <summary>
    /// Marks every general-store pick list entry as -1 and zeroes the traveller pointer. The pick
    /// pointers themselves are zeroed in initStore, not here.
    /// </summary>
    void resetLists()
    {
        travellerItemsListPnt = 0;
        for (int i = 0; i < artworkItemsList.Length; i++)
        {
            artworkItemsList[i] = -1;
        }
        for (int i = 0; i < miscItemsList.Length; i++)
        {
            miscItemsList[i] = -1;
        }
        for (int i = 0; i < furnItemsList.Length; i++)
        {
            furnItemsList[i] = -1;
        }
        for (int i = 0; i < wallpaperItemsList.Length; i++)
        {
            wallpaperItemsList[i] = -1;
        }
        for (int i = 0; i < flooringItemsList.Length; i++)
        {
            flooringItemsList[i] = -1;
        }
    }

    /// <summary>
    /// Stocks the artist stall with six distinct artworks in category 0. Three rounds each add one
    /// of rarity 1 and one of rarity 2, with repeats checked through travellerItemsList. It only
    /// zeroes floorDisplayPos, not the category totals.
    /// </summary>
    public void initArtistStore()
    {
        int iu, u, p;

        resetLists();

        floorDisplayPos = 0;

        // The loop runs until it finds unused artworks, so there must be at least three artworks
        // of each of rarities 1 and 2.
        for (int k = 0; k < 3; k++)
        {
            for (u = 1; u < 3; u++)
            {
                bool foundmatch = false;
                while (!foundmatch)
                {
                    iu = (int)(UnityEngine.Random.value * artworkTextures.Length);
                    if (getArtworksRarity(iu) == u)
                    {
                        for (p = 0; p < travellerItemsListPnt; p++)
                        {
                            if (travellerItemsList[p] == iu)
                                break;
                        }
                        if (p == travellerItemsListPnt)
                        {
                            foundmatch = true;
                            addItemToStoreCategory(0, 12, iu, 0);
                            travellerItemsList[travellerItemsListPnt] = iu;
                            travellerItemsListPnt++;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stocks the market stall the same way, with six distinct furniture pieces of type 3: three of
    /// rarity 1 and three of rarity 2, all given 0 as the last argument.
    /// </summary>
    public void initMarketStore()
    {
        int iu, u, p;

        resetLists();

        floorDisplayPos = 0;

        for (int k = 0; k < 3; k++)
        {
            for (u = 1; u < 3; u++)
            {
                bool foundmatch = false;
                while (!foundmatch)
                {
                    // This uses the same 0 to 150 range as the general store's furniture roll, but
                    // it has no misc split, no price cap and no design check.
                    iu = (int)(UnityEngine.Random.value * 151);
                    if (getFurnitureItemRarity(iu) == u)
                    {
                        for (p = 0; p < travellerItemsListPnt; p++)
                        {
                            if (travellerItemsList[p] == iu)
                                break;
                        }
                        if (p == travellerItemsListPnt)
                        {
                            foundmatch = true;
                            addItemToStoreCategory(0, 3, iu, 0);
                            travellerItemsList[travellerItemsListPnt] = iu;
                            travellerItemsListPnt++;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stocks the botanist stall with six distinct plants of type 2: three of rarity 1 and three of
    /// rarity 2. The candidates are drawn from the plant name table and rated by the plant
    /// controller.
    /// </summary>
    public void initBotanistStore()
    {
        int iu, u, p;

        resetLists();

        floorDisplayPos = 0;

        for (int k = 0; k < 3; k++)
        {
            for (u = 1; u < 3; u++)
            {
                bool foundmatch = false;
                while (!foundmatch)
                {
                    // Indices come from the length of the plant name table, so getPlantRarity must
                    // accept every index in that table.
                    iu = (int)(UnityEngine.Random.value * pbs.dialogControl.dt.plantNames.Length);
                    if (pbs.plantControl.getPlantRarity(iu) == u)
                    {
                        for (p = 0; p < travellerItemsListPnt; p++)
                        {
                            if (travellerItemsList[p] == iu)
                                break;
                        }
                        if (p == travellerItemsListPnt)
                        {
                            foundmatch = true;
                            addItemToStoreCategory(0, 2, iu, 0);
                            travellerItemsList[travellerItemsListPnt] = iu;
                            travellerItemsListPnt++;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Saves the traveller stall to the Traveller key. It writes three header chars (current
    /// trader, category 0 count and fortune-teller object), then three chars for each category 0
    /// item. Every value is stored plus one, so a trader of -1 is written as char 0 and an item
    /// field of 15 as char 16.
    /// </summary>
    public void saveTraveller()
    {
        int ii, iu, p;
        string st;
        char[] ba = new char[1024];
        p = 0;
        iu = 0;
        ba[p] = (char)(pbs.tentControl.currentTrader + 1);
        p++;
        ba[p] = (char)(categorytots[iu] + 1);
        p++;
        ba[p] = (char)(pbs.tentControl.fortuneTellerObject + 1);
        p++;
        // Only category 0 is written, since the traveller stalls place all their stock there.
        for (ii = 0; ii < categorytots[0]; ii++)
        {
            ba[p] = (char)(categoryItemID[iu, ii] + 1);
            ba[p + 1] = (char)(categoryItemType[iu, ii] + 1);
            ba[p + 2] = (char)(categoryItemCol[iu, ii] + 1);
            p += 3;
        }
        // Two NUL chars follow the last item, and the rest of the 1024-char buffer is also NUL.
        // The saved string is therefore always 1024 chars long, and at most 339 items fit (3 + 3 ×
        // 339 + 2 = 1022).
        ba[p] = '\0';
        ba[p + 1] = '\0';
        st = new String(ba);
        PlayerPrefs.SetString("Traveller", st);
        Debug.Log("Traveller Saved");
    }

    /// <summary>
    /// Restores the traveller stall from the Traveller key by reversing saveTraveller: it subtracts
    /// one from each char and re-adds each item to category 0. It zeroes the category 0 total and
    /// the floor position first so re-added items start from a clean count. A null string returns
    /// false and leaves the tent state unchanged.
    /// </summary>
    public bool loadTraveller()
    {
        int ii, iu, p, temp_categorytots;
        char[] ba = new char[1024];
        categorytots[0] = 0;
        floorDisplayPos = 0;
        string st = PlayerPrefs.GetString("Traveller");
        if (st != null)
        {
            ba = st.ToCharArray();
            Debug.Log("Loading Traveller " + ba.Length);
            p = 0;
            iu = 0;

            // The header order must match saveTraveller: trader, then count, then fortune-teller
            // object.
            pbs.tentControl.currentTrader = ba[p] - 1;
            p++;
            temp_categorytots = ba[p] - 1;
            p++;
            pbs.tentControl.fortuneTellerObject = ba[p] - 1;
            p++;
            // Each item's three fields are stored into the category arrays and then passed back to
            // addItemToStoreCategory in the same order.
            for (ii = 0; ii < temp_categorytots; ii++)
            {
                categoryItemID[iu, ii] = ba[p] - 1;
                categoryItemType[iu, ii] = ba[p + 1] - 1;
                categoryItemCol[iu, ii] = ba[p + 2] - 1;
                addItemToStoreCategory(iu, categoryItemID[iu, ii], categoryItemType[iu, ii], categoryItemCol[iu, ii]);
                p += 3;
            }
            return (true);
        }
        return (false);

    }

    /// <summary>
    /// Saves the general store to the Store key. It writes one char per category holding the raw
    /// item count, with no plus one, followed by the items of every category in order, each as
    /// three chars holding the value plus one.
    /// </summary>
    void saveStore()
    {
        int ii, iu, p;
        string st;
        char[] ba = new char[1024];

        p = 0;

        for (iu = 0; iu < totalCategories; iu++)
        {
            Debug.Log("Save store cat tot = " + categorytots[iu]);
            // Counts are stored as the char's code, so a count of 12 becomes char 12, and
            // loadStore reads it back without adjustment.
            ba[p] = (char)(categorytots[iu]);
            p++;
        }

        for (iu = 0; iu < totalCategories; iu++)
        {
            for (ii = 0; ii < categorytots[iu]; ii++)
            {
                // A field of 0 is stored as char 1, and a field of -1 as char 0.
                ba[p] = (char)(categoryItemID[iu, ii] + 1);
                ba[p + 1] = (char)(categoryItemType[iu, ii] + 1);
                ba[p + 2] = (char)(categoryItemCol[iu, ii] + 1);
                p += 3;
            }
        }
        // The buffer holds 5 count chars, 3 chars per item and 2 closing NULs, which limits the
        // save to 339 items in all (5 + 3 × 339 + 2 = 1024).
        ba[p] = '\0';
        ba[p + 1] = '\0';
        st = new String(ba);
        PlayerPrefs.SetString("Store", st);
        Debug.Log("Store Saved");
    }

    /// <summary>
    /// Rebuilds the general store from the Store key by reversing saveStore. initStore zeroes the
    /// category totals and display positions before calling this. Any non-null string is treated as
    /// a successful load.
    /// </summary>
    public bool loadStore()
    {
        int ii, iu, p;
        char[] ba = new char[1024];
        int[] temp_categorytots = new int[5];
        string st = PlayerPrefs.GetString("Store");
        if (st != null)
        {
            ba = st.ToCharArray();
            Debug.Log("Loading Store " + ba.Length);
            p = 0;

            // The first five chars give the saved item count for each category. They are read into
            // a local array so the shared totals only change through the add calls.
            for (iu = 0; iu < totalCategories; iu++)
            {
                temp_categorytots[iu] = ba[p];
                Debug.Log("categorytots[j] " + temp_categorytots[iu]);
                p++;
            }

            for (iu = 0; iu < totalCategories; iu++)
            {
                for (ii = 0; ii < temp_categorytots[iu]; ii++)
                {
                    // The fields come back as the char code minus one and are re-added in the
                    // order saved, so the restored categories are in the same order as before.
                    categoryItemID[iu, ii] = ba[p] - 1;
                    categoryItemType[iu, ii] = ba[p + 1] - 1;
                    categoryItemCol[iu, ii] = ba[p + 2] - 1;
                    addItemToStoreCategory(iu, categoryItemID[iu, ii], categoryItemType[iu, ii], categoryItemCol[iu, ii]);
                    p += 3;
                }
            }
            return (true);
        }
        return (false);
    }

    /// <summary>
    /// Saves the clothes store to the ClothesStore key. It writes counts for categories 0 to 3
    /// only, since clothes generation fills just those four. It then writes three plus-one chars
    /// per item, using the same layout as saveStore minus the fifth count.
    /// </summary>
    void saveClothesStore()
    {
        int ii, iu, p;
        string st;
        char[] ba = new char[1024];

        p = 0;
        for (iu = 0; iu < 4; iu++)
        {
            ba[p] = (char)(categorytots[iu]);
            Debug.Log("Clothes store cat tot = " + categorytots[iu]);
            p++;
        }

        // This loop covers every category, but only categories 0 to 3 have stored counts, so the
        // loader reads items for those four alone.
        for (iu = 0; iu < totalCategories; iu++)
        {

            for (ii = 0; ii < categorytots[iu]; ii++)
            {
                ba[p] = (char)(categoryItemID[iu, ii] + 1);
                ba[p + 1] = (char)(categoryItemType[iu, ii] + 1);
                ba[p + 2] = (char)(categoryItemCol[iu, ii] + 1);
                p += 3;
            }
        }
        ba[p] = '\0';
        ba[p + 1] = '\0';
        st = new String(ba);
        PlayerPrefs.SetString("ClothesStore", st);
        Debug.Log("Clothes Store Saved");
    }

    /// <summary>
    /// Rebuilds the clothes store by reversing saveClothesStore. initStore has zeroed the totals
    /// before calling it. A null string returns false, which makes initStore roll new clothes.
    /// </summary>
    public bool loadClothesStore()
    {
        int ii, iu, p;
        char[] ba = new char[1024];
        int[] temp_totals = new int[5];
        string st = PlayerPrefs.GetString("ClothesStore");
        if (st != null)
        {
            ba = st.ToCharArray();
            p = 0;
            // Only four counts are read. temp_totals[4] stays 0, so the category-4 pass of the
            // loop below adds nothing.
            for (iu = 0; iu < 4; iu++)
            {
                temp_totals[iu] = ba[p];
                p++;
            }


            for (iu = 0; iu < totalCategories; iu++)
            {

                for (ii = 0; ii < temp_totals[iu]; ii++)
                {
                    // Each item's three fields are decoded by subtracting one and passed back to
                    // addItemToStoreCategory in the order they were saved.
                    categoryItemID[iu, ii] = ba[p] - 1;
                    categoryItemType[iu, ii] = ba[p + 1] - 1;
                    categoryItemCol[iu, ii] = ba[p + 2] - 1;
                    addItemToStoreCategory(iu, categoryItemID[iu, ii], categoryItemType[iu, ii], categoryItemCol[iu, ii]);
                    p += 3;
                }
            }
            return (true);
        }
        return (false);
    }
}

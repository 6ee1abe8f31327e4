/*
 * Builds and lays out the 3D item previews for this UI's store categories, and also places display
 * copies in the walk-around store. initBank fills category 0 with house-layout expansions and
 * category 1 with exterior restyles. addItemToStoreCategory creates one preview per call at the
 * next free slot and may also call a createStoreItemCopy helper to put a clone on a floor, wall or
 * shelf spot. The wall, roof, window and extras fields are shared state: initBank sets them before
 * each call, and the house preview reads them. Other methods activate interior room meshes from
 * the layout, toggle door blockers, price upgrades and pick random furniture, misc, mineral or
 * seed rewards, returned through the shared rcf array.
 */
using UnityEngine;

public partial class TownFeatureUI : MonoBehaviour
{
    public void initBank()
    {
        int i = 0;
        int found = 0;
        // Both bank categories are rebuilt from slot 0, so each call below overwrites the previews
        // from any earlier initBank.
        categorytots[0] = 0;
        categorytots[1] = 0;
        featureDescription.text = pbs.dialogControl.dt.houseExpansionText[0];

        // A main-room value below 3 means the main room itself is offered next, and its value is
        // used directly as the layout texture index.
        if (pbs.townFeatureUI.interiorRoomLayout[0] < 3) {
           addItemToStoreCategory(0,13,pbs.townFeatureUI.interiorRoomLayout[0],0);
            
        } else {
            i=1;
            // Looks for the first side room (1 right, 2 left, 3 back) that is built but below 3,
            // and offers its next step. Right uses types 3-5, left 6-8, back 9-11. Example: layout
            // {3,2,0,0} hits i=1 and gives type 3+2=5 with text 1.
            for (;i<4;i++) {
                if (pbs.townFeatureUI.interiorRoomLayout[i] >= 1 && pbs.townFeatureUI.interiorRoomLayout[i] < 3) {
                    found = 1;
                    if (i==1) {
                        addItemToStoreCategory(0,13,3 + pbs.townFeatureUI.interiorRoomLayout[i],0);
                        featureDescription.text = pbs.dialogControl.dt.houseExpansionText[1];
                    } else if (i==2) {
                        addItemToStoreCategory(0,13,6 + pbs.townFeatureUI.interiorRoomLayout[i],0);
                        featureDescription.text = pbs.dialogControl.dt.houseExpansionText[2];
                    } else {
                        addItemToStoreCategory(0,13,9 + pbs.townFeatureUI.interiorRoomLayout[i],0);
                        featureDescription.text = pbs.dialogControl.dt.houseExpansionText[3];
                    }
                    break;
                }
                
            }
            
            // No side room is part-built, so every side room still at 0 is offered at its base
            // type (3, 6 or 9); rooms already at 3 or more offer nothing.
            if (found == 0) {
                i = 1;
                for (;i<4;i++) {
                    if (pbs.townFeatureUI.interiorRoomLayout[i] == 0) {
                        if (i==1) {
                         addItemToStoreCategory(0,13,3,0);
                        } else if (i==2) {
                            addItemToStoreCategory(0,13,6,0);
                        }else {
                            addItemToStoreCategory(0,13,9,0);
                        }
                        found++;
                    }
                }
                featureDescription.text = pbs.dialogControl.dt.houseExpansionText[4];
            }
        }
        
        
        Debug.Log("pbs.tfc.getPlayerHouse () = " + pbs.tfc.getPlayerHouse());
        
        // The player's current exterior style indexes are read once and kept in locals, because
        // the fields below are overwritten while the previews are built.
        int tWall = pbs.tfc.housesWall [pbs.tfc.getPlayerHouse ()];
        int tRoof = pbs.tfc.housesRoof [pbs.tfc.getPlayerHouse ()];
        int tWindow = pbs.tfc.housesWindows [pbs.tfc.getPlayerHouse ()];
        int tExtras = pbs.tfc.housesExtra[pbs.tfc.getPlayerHouse()];
        
        wall = tWall;
        roof = tRoof;
        window = tWindow;
        extras = tExtras;
        
        int tpos = 0;
        Debug.Log("Houses extra = " + tExtras);
        
        // The loops rely on the call order: each sets one style field, and addItemToStoreCategory
        // reads all four fields when it builds the house preview. Each loop skips the current
        // style and then restores the field, so later previews show the rest of the house as it is
        // now. When each current value lies in 0..4, walls fill types 0-3, roofs 4-7 and
        // doors/windows 8-11. Those ranges are what the transparency branches in case 13 test.
        for (i=0; i<5; i++) {
            wall = i;
            if (wall == tWall) continue;
            
            addItemToStoreCategory (1, 13, tpos, 0);
            houseDesignName [tpos]  = pbs.dialogControl.dt.houseItemsName[i] + " Wall";
            tpos++;
        }
        wall = tWall;
        
        for (i=0; i<5; i++) {
            
            roof = i;
            if (roof == tRoof) continue;
            addItemToStoreCategory (1,13,tpos,0);
            houseDesignName [tpos]   = pbs.dialogControl.dt.houseItemsName[i] + " Roof";
            tpos++;
        }
        roof = tRoof;
        
        for (i=0; i<5; i++) {
            window = i;
            if (window == tWindow) continue;
            addItemToStoreCategory (1,13,tpos,0);
            houseDesignName [tpos]  = pbs.dialogControl.dt.houseItemsName[i] + " Door/Windows";
            tpos++;
        }
        window = tWindow;
        // Extras are not skipped: all five are offered, at types 12-16. The current one sets
        // extras to -1 and is named "Remove ...". This name is written before the add call because
        // case 13 reads houseDesignName[type] to decide transparency.
        for (i=0; i<5; i++) {
            extras = i;
            
            if (extras == tExtras) extras = -1;
            if (extras == -1) {
                houseDesignName [tpos] = "Remove " + pbs.dialogControl.dt.houseItemsName[i];
            } else {
                houseDesignName [tpos]  = pbs.dialogControl.dt.houseItemsName[i] + " Features";
            }
            addItemToStoreCategory (1,13,tpos,0);
            tpos++;
        }
        // Keeps the description text for each category so that it can be shown again later without
        // rebuilding.
        bankCat0Text = featureDescription.text;
        bankCat1Text = pbs.dialogControl.dt.rebuildHouseInNewStyle;
    }
    
    /// <summary>
    /// Appends one preview at index categorytots[catnum] and then increments that count. id chooses
    /// the kind of item and prefab. type indexes within that kind. col is a colour index used for
    /// furniture tinting and house style. Any object already in the slot is destroyed first.
    /// </summary>
    public void addItemToStoreCategory(int catnum, int id, int type, int col) {
        int itemPos = categorytots[catnum];
        
        categoryItemID[catnum,itemPos] = id;
        categoryItemType[catnum,itemPos] = type;
        categoryItemCol[catnum,itemPos] = col;
        // reScale stays at 1.0 for an id with no branch below. At 1.0 the prefab's own scale is
        // kept.
        float reScale = 1.0f;
        float yadjust = 0.4f;
        
        
        int extra = 0;
        if (pbs.tfc.getPlayerHouse() >= 0) {
            extra = pbs.tfc.housesExtra[pbs.tfc.getPlayerHouse()];
        }
        if (categoryItems[catnum,itemPos] != null) {
            Destroy(categoryItems[catnum,itemPos]);
        }
        switch (id) {
        case 0:
            // Tools also get a back-wall clone in the store, raised 2.5, scaled by 15 and turned
            // 180 about x.
            categoryItems[catnum,itemPos] = Instantiate(toolItems[type]) as GameObject;
            createStoreItemCopyOnBackWall(categoryItems[catnum,itemPos],2.5f,15.0f,180);
            break;
        case 1:
            categoryItems[catnum,itemPos] = Instantiate(gardeningItem) as GameObject;
            categoryItems[catnum,itemPos].GetComponent<Renderer>().material.SetTexture("_MainTex", pbs.plantControl.seedTextures[type]);
            createStoreItemCopyOnShelfBack(categoryItems[catnum,itemPos],-2f,2f);
            reScale = 0.3f;
            break;
        case 2:
            categoryItems[catnum,itemPos] = Instantiate(plantItem) as GameObject;
            categoryItems[catnum,itemPos].GetComponent<Renderer>().material.SetTexture("_MainTex", pbs.plantControl.plantTextures[type]);
            createStoreItemCopyOnFloor(categoryItems[catnum,itemPos],2.5f,3f);
            reScale = 0.3f;
            break;
        case 21:
            categoryItems[catnum,itemPos] = Instantiate(gardeningItem) as GameObject;
            categoryItems[catnum,itemPos].GetComponent<Renderer>().material.SetTexture("_MainTex", pbs.farmingControl.uiVegSeedPackTextures[type]);
            reScale = 0.3f;
            break;
        case 12:
            // type & 5 keeps only bits 0 and 2 of type, so the frame prefab is one of 0, 1, 4 or
            // 5. Example: type 6 gives frame 4, while the artwork still uses index 6.
            categoryItems[catnum,itemPos] = Instantiate(pictureFrames[type & 5]) as GameObject;
            categoryItems[catnum,itemPos].SetActive(true);
            
            MeshRenderer[] tChildren = categoryItems[catnum,itemPos].GetComponentsInChildren<MeshRenderer>();
            
            // Starts at renderer 1, so the first MeshRenderer returned keeps its own material and
            // only the later ones receive the artwork texture.
            for (int i=1; i<tChildren.Length; i++) {
                for (int j=0; j<tChildren[i].materials.Length; j++) {
                    tChildren[i].materials[j].SetTexture("_MainTex", artworkTextures[type]);
                }
            }
            reScale = 0.1f;
            
            if (pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.TENT) {
                createStoreItemCopyOnFloor(categoryItems[catnum,itemPos],1.5f,0.5f);
            } else {
                createStoreItemCopyOnShelf(categoryItems[catnum,itemPos],-1.5f,0.5f);
            }
            break;
        case 3:
            // getNewFurniture(type) is called before the furniture prefab is instantiated.
            getNewFurniture(type);
            categoryItems[catnum,itemPos] = Instantiate(furnitureItems[type]) as GameObject;
            // Only Modern and Chic pieces are tinted. Every material on the "DT Shaders/Diffuse
            // Fast" shader takes fcolor[col], and other materials keep their colours.
            if (furnitureItemsName[type].Contains("Modern") || furnitureItemsName[type].Contains("Chic")) {
                MeshRenderer[] tChildren2 = categoryItems[catnum,itemPos].GetComponentsInChildren<MeshRenderer>();
                
                for (int j=0; j<tChildren2.Length; j++) {
                    for (int i=0; i< tChildren2[j].materials.Length; i++) {
                        if (tChildren2[j].materials[i].shader.name == "DT Shaders/Diffuse Fast") tChildren2[j].materials[i].color = fcolor[col];
                    }
                }
            }
            createStoreItemCopyOnFloor(categoryItems[catnum,itemPos],0f,0.8f);
            
            Debug.Log("Init furniture type " + type + " with color " + col);
            
            // MIXED designs use small fixed scales. Otherwise type 126 and above read
            // variousItemsScale from index 0, so type 130 uses entry 4.
            if (getFurnitureDesign(type) == MIXED) {
                if (furnitureItemsName[type].Contains("Sofa")) {
                    reScale = 0.07f;
                } else {
                    reScale = 0.05f;
                }
            } else {
                if (furnitureItemsName[type].Contains("Modern Mirror"))  reScale = 0.95f;
                else if (type >= 126) reScale = variousItemsScale[type-126];
                else reScale = 0.14f;
            }
            break;
        case 6:
        case 17:
            // catnum picks the dummy: category 0 male, category 1 female, higher categories male
            // for id 6 and female for id 17. In categories 0 and 1 the larger types are shown at
            // 0.12 instead of 0.18.
            if (catnum == 0) {
                categoryItems[catnum,itemPos] = Instantiate(maleClothingDummy) as GameObject;
                categoryItems[catnum,itemPos].SetActive(true);
                MaleDummyControl clothesDummy = categoryItems[catnum,itemPos].GetComponent<MaleDummyControl>();
                clothesDummy.initClothes(type);
                if (catnum == 0) {
                    if (type < 124) reScale = 0.18f; else reScale = 0.12f;
                } else {
                    reScale = 0.25f;
                }

            } else if (catnum == 1) {
                categoryItems[catnum,itemPos] = Instantiate(femaleClothingDummy) as GameObject;
                categoryItems[catnum,itemPos].SetActive(true);
                StoreDummyControl clothesDummy = categoryItems[catnum,itemPos].GetComponent<StoreDummyControl>();
                clothesDummy.initClothes(type);
                if (catnum == 1) {
                    if (type < 127) {
                        reScale = 0.18f;
                    } else if (type < 142) {
                        reScale = 0.18f;
				} else {
					reScale = 0.12f;
				}
				} else {
				    reScale = 0.25f;
				}
			} else if (catnum >= 2) {
				if (id == 6) {
					categoryItems[catnum,itemPos] = Instantiate(maleClothingDummy) as GameObject;
					categoryItems[catnum,itemPos].SetActive(true);
					MaleDummyControl clothesDummy = categoryItems[catnum,itemPos].GetComponent<MaleDummyControl>();
					clothesDummy.initClothes(type);
				} else {
					categoryItems[catnum,itemPos] = Instantiate(femaleClothingDummy) as GameObject;
					categoryItems[catnum,itemPos].SetActive(true);
					StoreDummyControl clothesDummy = categoryItems[catnum,itemPos].GetComponent<StoreDummyControl>();
					clothesDummy.initClothes(type);
				}
				
				reScale = 0.25f;
			}
			
			// Every clothing dummy is turned to face 180 on y, whatever rotation its prefab has.
			Quaternion rot2 = categoryItems [catnum, itemPos].transform.rotation;
			Vector3 e2 = rot2.eulerAngles;
			e2.y = 180;
			rot2.eulerAngles = e2;
			categoryItems [catnum, itemPos].transform.rotation = rot2;
			break;
		case 16:
            categoryItems [catnum, itemPos] = Instantiate (miscBillboardItems [type]) as GameObject;
            // Misc items take their scale from miscItemsScale. Types from 31 up are also turned to
            // 180 on y before the shelf copy is made, so the copy keeps that rotation.
            reScale = miscItemsScale [type];
            
            if (type >= 31) {
				Quaternion rot = categoryItems [catnum, itemPos].transform.rotation;
				Vector3 e = rot.eulerAngles;
				e.y = 180;
				rot.eulerAngles = e;
				categoryItems [catnum, itemPos].transform.rotation = rot;
			}
			createStoreItemCopyOnShelf(categoryItems[catnum,itemPos],-1.5f,1f);
			break;
		case 4:
			categoryItems [catnum, itemPos] = Instantiate (wallpaperItem) as GameObject;
			// Wallpaper textures load from Resources the first time they are needed and are cached
			// in the array, so later previews skip the load.
			if (wallpaperTextures [type] == null) {
					wallpaperTextures [type] = Resources.Load ("Wallpaper/Wall" + type) as Texture;
			}
			categoryItems [catnum, itemPos].GetComponent<Renderer>().material.SetTexture ("_MainTex", wallpaperTextures [type]);
			categoryItems [catnum, itemPos].GetComponent<Renderer>().material.color = Color.white;
            reScale = 0.3f;
            break;
			case 5:
				// Flooring is handled like wallpaper: each texture is loaded once, then cached.
				if (flooringTextures [type] == null) {
					flooringTextures [type] = Resources.Load ("Flooring/Floor" + type) as Texture;
				}
				categoryItems [catnum, itemPos] = Instantiate (flooringItem) as GameObject;
				categoryItems [catnum, itemPos].GetComponent<Renderer>().material.SetTexture ("_MainTex", flooringTextures [type]);
				categoryItems [catnum, itemPos].GetComponent<Renderer>().material.color = Color.white;
			reScale = 0.3f;
			break;
        case 11:
            categoryItems[catnum,itemPos] = Instantiate(gardeningItem) as GameObject;
            categoryItems[catnum,itemPos].GetComponent<Renderer>().material.SetTexture("_MainTex", gardeningTextures[type]);
            reScale = 0.3f;
            createStoreItemCopyOnBackWall(categoryItems[catnum,itemPos],1,2f,0f);
            break;
        case 15:
            categoryItems[catnum,itemPos] = Instantiate(gardeningItem) as GameObject;
            categoryItems[catnum,itemPos].GetComponent<Renderer>().material.SetTexture("_MainTex", pbs.hudcontrol.demolitionTexture);
            reScale = 0.3f;
            break;
        case 22:
            categoryItems[catnum,itemPos] = Instantiate(gardeningItem) as GameObject;
            categoryItems[catnum,itemPos].GetComponent<Renderer>().material.SetTexture("_MainTex", pbs.hudcontrol.lotteryTicketTexture);
            reScale = 0.3f;
            break;
            
        case 13:
            // Category 0 shows a flat layout picture chosen by type. Any other category shows a
            // full house model of the player's house size, styled by the shared wall, roof, window
            // and extras fields.
            if (catnum == 0) {
                
                categoryItems[catnum,itemPos] = Instantiate(gardeningItem) as GameObject;
                categoryItems[catnum,itemPos].SetActive(true);
                categoryItems[catnum,itemPos].GetComponent<Renderer>().material.SetTexture("_MainTex", houseLayoutTextures[type]);
                reScale=0.4f;
            } else {
                
                categoryItems[catnum,itemPos] = Instantiate(houses[pbs.tfc.getPlayerHouseSize()]) as GameObject;
                categoryItems[catnum,itemPos].SetActive(true);
                colorTypeBought = col;
                categoryItems[catnum,itemPos].GetComponent<HouseControl>().initHouseStyle((HouseControl.houseStyles)wall,(HouseControl.houseStyles)roof,(HouseControl.houseStyles)window,col,extras);
                // Every part except the one being offered is made transparent. A "Remove" extras
                // entry sets nothing transparent, so the whole house shows.
                if (type < 4) {
                    categoryItems[catnum,itemPos].GetComponent<HouseControl>().setWindowsTransparent();
                    categoryItems[catnum,itemPos].GetComponent<HouseControl>().setRoofTransparent();
                    categoryItems[catnum,itemPos].GetComponent<HouseControl>().setExtrasTransparent();
                } else if (type < 8) {
                    categoryItems[catnum,itemPos].GetComponent<HouseControl>().setWindowsTransparent();
                    categoryItems[catnum,itemPos].GetComponent<HouseControl>().setWallTransparent();
                    categoryItems[catnum,itemPos].GetComponent<HouseControl>().setExtrasTransparent();
                } else if (type < 12) {
                    categoryItems[catnum,itemPos].GetComponent<HouseControl>().setWallTransparent();
                    categoryItems[catnum,itemPos].GetComponent<HouseControl>().setRoofTransparent();
                    categoryItems[catnum,itemPos].GetComponent<HouseControl>().setExtrasTransparent();
                } else {
                    if (!houseDesignName[type].Contains("Remove")) {
                        categoryItems[catnum,itemPos].GetComponent<HouseControl>().setWallTransparent();
                        categoryItems[catnum,itemPos].GetComponent<HouseControl>().setRoofTransparent();
                        categoryItems[catnum,itemPos].GetComponent<HouseControl>().setWindowsTransparent();
                    }
                }
                reScale = 0.01f;
                yadjust = 1.5f;
                // col is stored in colorTypeBought before being cleared, so the slot's stored
                // colour for house previews is 0.
                col = 0;
            }
            
            break;
        }
        // The preview and all its children go on layer 23, while the store copies made by the
        // helpers go on layer 0.
        categoryItems[catnum,itemPos].SetActive(true);
        Transform[] tempChildren = categoryItems[catnum,itemPos].GetComponentsInChildren<Transform>();
        for (int i=0; i<tempChildren.Length; i++) {
            tempChildren[i].gameObject.layer = 23;
        }
        categoryItems[catnum,itemPos].layer = 23;
        
        // Previews are placed in a row by slot. Example: itemPos 2 sits at x = 2*xgap, with height
        // yadjust (0.4, or 1.5 for house models).
        Vector3 pos = new Vector3(itemPos * xgap,yadjust,0.6f);
        Vector3 scale = new Vector3(reScale,reScale,reScale);
        if (reScale != 1.0f) {
            categoryItems[catnum,itemPos].transform.localScale = scale * globalScale;
        }
        categoryItems[catnum,itemPos].transform.position = pos;
        // This overwrites the colour stored at the top of the method, so any change made to col
        // inside the switch is what stays.
        categoryItemCol[catnum,itemPos] = col;
        
        categorytots[catnum] ++;
        
         
    }
    
    /// <summary>
    /// Clones a preview into the next floor display spot. Tent spots are used while the player is
    /// inside the tent, and store spots otherwise. Once the store spots are used up it returns with
    /// nothing made. Each clone is added to storeCopies so destroyStore can remove it.
    /// </summary>
    void createStoreItemCopyOnFloor(GameObject o,float yadjust, float reScale) {
        if (floorDisplayPos >=storeFloorDisplayPositions.Length) return;
        
        
        GameObject newItem = Instantiate(o) as GameObject;
        Vector3 storePos;
        if (pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.TENT) {
            storePos = tentFloorDisplayPositions[floorDisplayPos];
        } else {
            storePos = storeFloorDisplayPositions[floorDisplayPos];
        }
        storePos.y += yadjust;
        newItem.transform.position = storePos;
        // reScale multiplies the clone's current scale, including any scale already set on the
        // source.
        newItem.transform.localScale *= reScale;
        newItem.layer = 0;
        newItem.SetActive(true);
        
        floorDisplayPos ++;
        storeCopies[storeCopiesPos] = newItem;
        storeCopiesPos ++;
        
    }
    
    /// <summary>
    /// Works like the floor helper, but walks its own cursor over the floor-edge positions and has
    /// no tent variant.
    /// </summary>
    void createStoreItemCopyOnFloorEdge(GameObject o,float yadjust, float reScale) {
        if (floorEdgeDisplayPos >=storeFloorEdgeDisplayPositions.Length) return;
        
        GameObject newItem = Instantiate(o) as GameObject;
        Vector3 storePos = storeFloorEdgeDisplayPositions[floorEdgeDisplayPos];
        storePos.y += yadjust;
        newItem.transform.position = storePos;
        newItem.transform.localScale *= reScale;
        newItem.layer = 0;
        newItem.SetActive(true);
        
        floorEdgeDisplayPos ++;
        storeCopies[storeCopiesPos] = newItem;
        storeCopiesPos ++;
        
    }
    /// <summary>
    /// Back-wall copies also turn by rotx about x after scaling. The tool case passes 180 here.
    /// </summary>
    void createStoreItemCopyOnBackWall(GameObject o,float yadjust, float reScale, float rotx ) {
        if (floorBackWallDisplayPos >=storeBackWallDisplayPositions.Length) return;
        
        GameObject newItem = Instantiate(o) as GameObject;
        newItem.layer = 0;
        Vector3 storePos = storeBackWallDisplayPositions[floorBackWallDisplayPos];
        storePos.y += yadjust;
        newItem.transform.position = storePos;
        newItem.transform.localScale *= reScale;
        newItem.transform.Rotate(rotx,0,0);
        
        newItem.SetActive(true);
        
        floorBackWallDisplayPos ++;
        storeCopies[storeCopiesPos] = newItem;
        storeCopiesPos ++;
        
    }
    
    /// <summary>
    /// This helper also stops when storeCopies is full, not only when the shelf spots run out.
    /// </summary>
    void createStoreItemCopyOnShelf(GameObject o,float yadjust, float reScale) {
        if (shelfDisplayPos >=storeShelfDisplayPositions.Length) return;
        if (storeCopiesPos >= storeCopies.Length) return;
        
        GameObject newItem = Instantiate(o) as GameObject;
        Vector3 storePos = storeShelfDisplayPositions[shelfDisplayPos];
        storePos.y += yadjust;
        newItem.transform.position = storePos;
        newItem.transform.localScale *= reScale;
        // Copies are angled by which side of x = 180 their spot lies: below it they turn -30 on y,
        // otherwise +30.
        if (storePos.x<180) {
            newItem.transform.Rotate(0,-30,0);
        } else {
            newItem.transform.Rotate(0,30,0);
        }
        newItem.layer = 0;
        newItem.SetActive(true);
        
        shelfDisplayPos ++;
        storeCopies[storeCopiesPos] = newItem;
        storeCopiesPos ++;
        
    }
    
    /// <summary>
    /// Works like the shelf helper but uses the back-shelf positions and cursor. Seed packs use it.
    /// </summary>
    void createStoreItemCopyOnShelfBack(GameObject o,float yadjust, float reScale) {
        if (shelfDisplayBackPos >=storeShelfDisplayBackPositions.Length) return;
        
        GameObject newItem = Instantiate(o) as GameObject;
        Vector3 storePos = storeShelfDisplayBackPositions[shelfDisplayBackPos];
        storePos.y += yadjust;
        newItem.transform.position = storePos;
        newItem.transform.localScale *= reScale;
        if (storePos.x<180) {
            newItem.transform.Rotate(0,-30,0);
        } else {
            newItem.transform.Rotate(0,30,0);
        }
        newItem.layer = 0;
        newItem.SetActive(true);
        
        shelfDisplayBackPos ++;
        storeCopies[storeCopiesPos] = newItem;
        storeCopiesPos ++;
        
    }
        
    /// <summary>
    /// Destroys every store copy made since the last call and rewinds storeCopiesPos. The per-area
    /// display cursors (floor, edge, back wall, shelf, back shelf) are not reset here.
    /// </summary>
    public void destroyStore() {
        for (int i=0; i<storeCopiesPos; i++) {
            Destroy(storeCopies[i]);
        }
        storeCopiesPos = 0;
    }
    
    /// <summary>
    /// Values are one main size and three side-room sizes, where 0 means that side room is absent.
    /// All layout objects are switched off first, so exactly the chosen set ends up active.
    /// </summary>
    public void setInteriorRoomLayout(int main, int right, int left , int back) {
        
        Debug.Log("main = " + main);
        interiorRoomLayout[0] = main; interiorRoomLayout[1] = right; interiorRoomLayout[2] = left; interiorRoomLayout[3] = back;
        for (int i=0; i<interiorRoomLayouts.Length; i++) {
            interiorRoomLayouts[i].SetActive(false);
        }
        
        // The main value only picks the mesh when there are no side rooms: main 1..3 maps to
        // objects 0..2.
        if (right == 0 && left == 0 && back == 0) {
            interiorRoomLayouts[main-1].SetActive(true);
        } else if (right > 0 && left == 0 && back == 0)  {
            interiorRoomLayouts[3].SetActive(true);
            interiorRoomLayouts[10 +(right -1)].SetActive(true);
        } else if (left > 0 && right == 0 && back == 0)  {
            interiorRoomLayouts[4].SetActive(true);
            interiorRoomLayouts[13 +(left -1)].SetActive(true);
        } else if (left > 0 && right > 0 && back == 0)  {
            interiorRoomLayouts[8].SetActive(true);
            interiorRoomLayouts[13 +(left -1)].SetActive(true);
            interiorRoomLayouts[10 +(right -1)].SetActive(true);
        } else if (back > 0 && right == 0 && left == 0)  {
            interiorRoomLayouts[5].SetActive(true);
            interiorRoomLayouts[16 +(back -1)].SetActive(true);
        } else if (back > 0 && right > 0 && left == 0)  {
            interiorRoomLayouts[6].SetActive(true);
            interiorRoomLayouts[16 +(back -1)].SetActive(true);
            interiorRoomLayouts[10 +(right -1)].SetActive(true);
        } else if (back > 0 && left > 0 && right == 0)  {
            interiorRoomLayouts[7].SetActive(true);
            interiorRoomLayouts[16 +(back -1)].SetActive(true);
            interiorRoomLayouts[13 +(left -1)].SetActive(true);
        } else if (back > 0 && left > 0 && right > 0)  {
            interiorRoomLayouts[9].SetActive(true);
            interiorRoomLayouts[16 +(back -1)].SetActive(true);
            interiorRoomLayouts[13 +(left -1)].SetActive(true);
            interiorRoomLayouts[10 +(right -1)].SetActive(true);
        }
        
    }
    
    /// <summary>
    /// Blockers exist only for the three side rooms, and each one is switched only if its room is
    /// built.
    /// </summary>
    public void blockInteriorDoors(bool block) {
        if (interiorRoomLayout[1] > 0) doorBlockers[0].SetActive(block);
        if (interiorRoomLayout[2] > 0) doorBlockers[1].SetActive(block);
        if (interiorRoomLayout[3] > 0) doorBlockers[2].SetActive(block);
    }
    
    /// <summary>
    /// The cost is indexed by the total of all four layout values. Example: {3,2,0,0} sums to 5 and
    /// reads houseUpgradeCost[5].
    /// </summary>
    public int getHouseUpgradeCost() {
        int i;
        int tots = 0;
        for (i=0; i<4; i++) {
            tots += interiorRoomLayout[i];
        }
        return houseUpgradeCost[tots];
    }
    
    /// <summary>
    /// Returns rcf as {id, type, colour}. rcf is one shared array, so a later call to this or a
    /// getRandomFurniture overload overwrites what an earlier caller got back. A choice of -1 picks
    /// 0..3 at random.
    /// </summary>
    public int[] getRandomCommonItem(bool rare, int choice, int favourObject) {
        
        int pos = 0;
        bool found = false;
        if (choice == -1) choice = (int)(Random.value * 4f);
        // favourObject steers the choice: 0 turns seeds into minerals, 8 turns minerals into
        // seeds, and 3 turns misc into minerals.
        if (favourObject >= 0) {
            if (favourObject == 0 && choice == 3) choice = 2;
            if (favourObject == 8 && choice == 2) choice = 3;
            if (favourObject == 3 && choice < 2) choice = 2;
        }
        int getType = COMMON;
        if (rare) getType = RARE;
        if (choice == 0 || choice == 1) {
            // A rare misc pick goes half the time to getRandomFurniture with rarity 0 and a cost
            // cap of 500.
            if (rare && Random.value < 0.5f) {
                return getRandomFurniture(false,0,500);
            }
            pos = (int)(Random.value * miscItemsName.Length);
            // Rejection-samples misc items until one has the wanted rarity. The loop has no
            // attempt limit.
            while (!found) {
                pos = (int)(Random.value * miscItemsName.Length);
                if (miscItemsRarity[pos] == getType) {
                    rcf[0] = 16; rcf[1] = pos; rcf[2] = 0;
                    found = true;
                }
            }
            
        }
        if (choice == 2) {
            pos = pbs.mineralControl.getRandomMineral();
            rcf[0] = 8; rcf[1] = pos; rcf[2] = 0;
        }
        if (choice == 3) {
            // Only every third seed index from 0 to 15 can be chosen, returned under id 0.
            int[] seeds = new int[] {0,3,6,9,12,15};
            pos = seeds[(int)(Random.value * seeds.Length)];
            rcf[0] = 0; rcf[1] = pos; rcf[2] = 0;
        }
        return rcf;
        
    }
    
    /// <summary>
    /// Samples 151 slots. With includeMisc, slots 0-124 are furniture and 125-150 map to misc items
    /// 0-25. Without it, all 151 are furniture. Any rarity above 0 raises maxCost to 3000. The loop
    /// has no attempt limit.
    /// </summary>
    public int[] getRandomFurniture(bool includeMisc, int rarity, int maxCost) {
        int pos;
        int sentPos;
        int col = 0;
        
        int miscExtra = 26;
        if (!includeMisc) miscExtra = 0;
        
        if (rarity > 0) maxCost = 3000;
        
        Debug.Log("Get random furniture " + rarity + " max cost = " + maxCost);
        
        int adjustFurniturePos = 151-miscExtra;
        bool found = false;
        
        found = false;
        while (!found) {
            pos = (int)(Random.value * (adjustFurniturePos + miscExtra));
            
            // The Mirror test uses furnitureItemsName[pos] for misc-range slots too, before pos is
            // shifted into the misc range.
            if (furnitureItemsName[pos].Contains ("Mirror")) continue;

            if (pos >= adjustFurniturePos) {
                pos = pos - adjustFurniturePos;
                
                if (getMiscItemRarity(pos) == rarity && getMiscItemCost(pos) < maxCost) {
                    found = true;
                    rcf[0] = 16; rcf[1] = pos;  rcf[2] = 0;
                }
            } else {
                if (getFurnitureItemRarity(pos) == rarity && getFurnitureDesign(pos) == MODERN)  {
                    // Modern pieces draw colour 0-4 but keep only 3 or 4, so a matching piece
                    // passes this step 2 times in 5. Chic pieces draw 5-7 and keep only 7, so 1
                    // time in 3.
                    col = (int)(Random.value * 5);
                    if (col == 3 || col == 4) {
                        if (getFurnitureItemCost(pos) < maxCost) {
                            rcf[0] = 3; rcf[1] = pos;  rcf[2] = col;
                            found = true;
                        }
                    }
                } else if (getFurnitureItemRarity(pos) == rarity && getFurnitureDesign(pos) == CHIC) {
                    col = (int)(Random.value * 3) + 5;
                    if (col == 7 && getFurnitureItemCost(pos) < maxCost) {
                        found = true;
                        rcf[0] = 3; rcf[1] = pos;  rcf[2] = col;
                    }
                } else if (getFurnitureItemRarity(pos) == rarity && getFurnitureItemCost(pos) < maxCost) {
                    col = 0;
                    found = true;
                    rcf[0] = 3; rcf[1] = pos;  rcf[2] = col;
                }
                
            }  
        }
        return rcf;
    }
    /// <summary>
    /// Always includes the misc slots, and asks for minCost &lt;= cost &lt; maxCost. Sampling stops
    /// after 500 draws. Once the counter reaches 500, rcf is set to furniture 26 with colour 0.
    /// </summary>
    public int[] getRandomFurniture(int rarity, int minCost, int maxCost) {
        int pos;
        int sentPos;
        int col = 0;
        int found2 = 0;
        int miscExtra = 26;
        int adjustFurniturePos = 151-miscExtra;
        bool found = false;
        
        found = false;
        while (!found && found2 < 500) {
            found2 ++;
            pos = (int)(Random.value * (adjustFurniturePos + miscExtra));
            
            if (furnitureItemsName[pos].Contains ("Mirror")) continue;
            
            if (pos >= adjustFurniturePos) {
                pos = pos - adjustFurniturePos;
                
                if (getMiscItemRarity(pos) == rarity &&  getMiscItemCost(pos) < maxCost && getMiscItemCost(pos) >= minCost) {
                    found = true;
                    rcf[0] = 16; rcf[1] = pos;  rcf[2] = 0;
                }
            } else {
                if (getFurnitureItemRarity(pos) == rarity && getFurnitureDesign(pos) == MODERN)  {
                    col = (int)(Random.value * 5);
                    if (col == 3 || col == 4) {
                        if (getFurnitureItemCost(pos) < maxCost && getFurnitureItemCost(pos) >= minCost) {
                            rcf[0] = 3; rcf[1] = pos;  rcf[2] = col;
                            found = true;
                        }
                    }
                } else if (getFurnitureItemRarity(pos) == rarity && getFurnitureDesign(pos) == CHIC) {
                    col = (int)(Random.value * 3) + 5;
                    if (col == 7 && getFurnitureItemCost(pos) < maxCost && getFurnitureItemCost(pos) >= minCost) {
                        found = true;
                        rcf[0] = 3; rcf[1] = pos;  rcf[2] = col;
                    }
                } else if (getFurnitureItemRarity(pos) == rarity && getFurnitureItemCost(pos) < maxCost && getFurnitureItemCost(pos) >= minCost) {
                    col = 0;
                    found = true;
                    rcf[0] = 3; rcf[1] = pos;  rcf[2] = col;
                }
                
            }  
        }
        if (found2 >= 500) {
            rcf[0] = 3; rcf[1] = 26;  rcf[2] = 0;
        }
        
        return rcf;
    }
    
	/// <summary>
	/// The panel's y position is the sum of its base offset and its current offset.
	/// </summary>
	public float getFeaturePanelYPos() {
		return uiPanelY + uiYPos;
	}
}

/*
 * Runs one frame of a slide-in shop panel that serves both the town feature menu and the town
 * store, including its bank, clothes-store and tent variants, which are picked by flags held on
 * the class. Each call animates the panel open or closed and lays out the category tabs. It then
 * turns mouse or touch drags into a scrolling strip of 3D previews that snaps to the nearest item
 * and picks the most central one as the current choice. A two-step purchase flow keeps its
 * progress in buyingProcess across frames. A tap on the centre opens a confirm popup, and a later
 * frame reads the popup's answer, grants the item or house change, records spending, reports
 * events and spends the coins. Rendering, selection and buying all share the same fields, so the
 * method expects to be called once per frame while either UI flag is set.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class TownFeatureUI : MonoBehaviour
{
    /// <summary>
    /// Call once per frame. Nothing runs until pbs is ready and one of townFeatureUIOn or
    /// townStoreUIOn is set. The steps must keep their order: layout, then scroll, then slot
    /// assignment, then the chosen item, then buying. Each step reads values the step before it
    /// wrote in the same frame.
    /// </summary>
    public void updateFeatureMenu() {
        int i;
        int j;
        int k;
        bool loopCheck = false;
        // With xoff 1 the selected tab grows by 8 pixels in each dimension and is shifted left and
        // down by 4, so it stays centred on its normal spot.
        float ex = 8.0f * xoff;        //outline expansion

        if (!pbs.ready)
        {
            return;
        }

        if (!townFeatureUIOn && !townStoreUIOn) {
            return;
        }


        // The HUD is hidden on every frame the menu runs, with only the coin display left visible.
        pbs.hudcontrol.turnOffHUDKeepCoins();
        // While any popup is showing, the whole frame is skipped. So the buyingProcess 1 branch
        // below only reads the popup answer on a frame where no popup is up.
        if (pbs.menuControl.isPopupOn()) {
            return;
        }

        // Closing slides uiYPos 10% of the remaining distance toward -Screen.height each frame.
        // The UI is only switched off once it gets within 16 pixels, so the slide takes several
        // frames.
        if (uiClose) {                    //closing down the UI
            uiYPos = Mathf.Lerp(uiYPos, -Screen.height, 0.1f);
            if (uiYPos < -Screen.height + 16) {
                // Exactly one UI flag is cleared: the feature menu's flag if it is on, otherwise
                // the store's flag. Each one hands control back to a different HUD state.
                if (townFeatureUIOn) {

                    townFeatureUIOn = false;
                    // The town hall menu is not reactivated if the coins menu is the one open, so
                    // the two menus never show together.
                    if (pbs.menuControl.getOpenMenu() != MenuControl.Menus.COINS_MENU) {
                        pbs.hudcontrol.activateTownHallMenu();
                    }
                }
                else
                {
                    townStoreUIOn=false;
                    pbs.hudcontrol.turnOnHUD();
                }
                // Returning here skips all drawing on the frame the panel finishes closing.
                uiClose=false;
                return;
            }
        } else {
            // When not closing, the panel eases toward its resting offset 0 by 10% per frame. This
            // gives the slide-in.
            uiYPos = Mathf.Lerp(uiYPos, 0, 0.1f);
        }

        // Inside the tent, the panel is shorter and is centred vertically 50*yoff below the
        // middle. Elsewhere uiPanelY keeps whatever value it already had.
        if (pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.TENT) {
            uiHeight = 446.05f * yoff;

            uiPanelY = (Screen.height - uiHeight) / 2 - 50 * yoff;
            uiPanel.pixelInset = new Rect(uiPanelX, uiPanelY + uiYPos, uiWidth, uiHeight);
        } else {
            uiHeight = 527.15f * yoff;
            uiPanel.pixelInset = new Rect(uiPanelX, uiPanelY + uiYPos, uiWidth, uiHeight);
        }
        // The title is centred horizontally on the panel and sits 54*yoff below the panel's top
        // edge. It follows uiYPos, so it slides with the panel.
        uiTitle.pixelInset = new Rect(uiPanelX + (uiWidth - uiTitleWidth) * 0.5f, uiPanelY + uiYPos + uiHeight - 54*yoff, uiTitleWidth, uiTitleHeight);

        // bigInform uses a 32-point description placed above the panel's bottom. Otherwise a
        // 22-point line sits below it, lower on iPad. Both sizes are scaled by fontSizeAdjust.
        if (bigInform) {
            featureDescription.fontSize = (int)(32f * fontSizeAdjust);
            featureDescription.pixelOffset = new Vector2(Screen.width / 2, (uiPanelY+200*yoff) + uiYPos);
        } else {
            featureDescription.fontSize = (int)(22f * fontSizeAdjust);
            if (pbs.getIsIpad())
            {
                featureDescription.pixelOffset = new Vector2(Screen.width / 2, (uiPanelY-80*yoff) + uiYPos);
            }
            else
                featureDescription.pixelOffset = new Vector2(Screen.width / 2, (uiPanelY-50*yoff) + uiYPos);

        }
        featureDescription.enabled=true;

        // The tent view has no title and no category tabs, so the whole tab loop is skipped there.
        if (pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.TENT) {
            uiTitle.enabled=false;
        } else {
            for (i=0;i<totalCategories;i++) {
                uiTitle.enabled=true;

                // In the bank, once houseInteriorComplete is set, every tab is skipped: none are
                // drawn, repositioned or tap-tested.
                if (bankOn && houseInteriorComplete) {
                    continue;
                }
                // The tab rectangle is read before this frame's resize. The tap test below
                // therefore uses last frame's size, which is larger for the selected tab.
                float xx, yy, ww, hh;
                xx = categoryBox[i].pixelInset.x;
                yy = categoryBox[i].pixelInset.y;
                ww = categoryBox[i].pixelInset.width;
                hh = categoryBox[i].pixelInset.height;

                categoryBox[i].enabled = true;

                // The selected tab is drawn brighter, 0.5 grey, and enlarged by ex. The others are
                // 0.25 grey at normal size, spaced uiCategoryXSpace apart from uiCategoryXStart.
                if (currentCat == i)
                {
                    categoryBox[i].color = new Color(0.5f, 0.5f, 0.5f, 1f);
                    categoryBox[i].pixelInset = new Rect(uiPanelX + uiCategoryXStart + uiCategoryXSpace * i - ex / 2, uiCategoryYStart - ex / 2 + uiYPos, uiCategoryWidth + ex, uiCategoryHeight + ex);
                }
                else
                {
                    categoryBox[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
                    categoryBox[i].pixelInset = new Rect(uiPanelX + uiCategoryXStart + uiCategoryXSpace * i, uiCategoryYStart + uiYPos, uiCategoryWidth, uiCategoryHeight);
                }

                // A tab only switches on a tap, not at the end of a drag, so swiping the strip
                // across a tab does not change category.
                if (pbs.hudcontrol.testAreaTapped(xx, yy, ww, hh) && !dragging){
                    pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);
                    currentCat = i;
                    // The bank has only two description texts: index 0 uses bankCat0Text and every
                    // other index uses bankCat1Text.
                    if (bankOn) {
                        if (i==0) {
                            featureDescription.text=bankCat0Text;
                        } else {
                            featureDescription.text=bankCat1Text;
                        }
                    }

                    // Store tabs rebuild their item list by index. Feature tabs load one of five
                    // fixed category lists. Indexes above 4 match no case, so they only change
                    // currentCat.
                    if (townStoreUIOn) {
                        switch(i) {
                            case 0:
                                initStoreCategory(0);
                                break;
                            case 1:
                                initStoreCategory(1);
                                break;
                            case 2:
                                initStoreCategory(2);
                                break;
                            case 3:
                                initStoreCategory(3);
                                break;
                            case 4:
                                initStoreCategory(4);
                                break;
                        }
                    } else {
                        switch(i) {
                            case 0:
                                initCategory(category_waterFeatures);
                                break;
                            case 1:
                                initCategory(category_statues);
                                break;
                            case 2:
                                initCategory(category_lightingClocks);
                                break;
                            case 3:
                                initCategory(category_seating);
                                break;
                            case 4:
                                initCategory(category_misc);
                                break;
                        }
                    }
                }
            }
        }

        //toggle features render ON
        featuresCamera.gameObject.SetActive(true);

        Vector3 pos3d = featuresCamera.transform.position;
        pos3d.y = -uiYPos / 850f;

        //Dragging stuff
        float rotSpeed = 0.16f * (1024f/Screen.width);

        // On the first frame of a press, every touch marker is set to the current position and any
        // drag and momentum are cleared. The mousedown flag stops this from repeating while the
        // button stays held.
        Vector3 mpos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0) && !mousedown) {

            touchStart = mpos;
            touchDiff = mpos;
            touchContinue = mpos;
            ptouchContinue = mpos;
            mousedown = true;
            dragging = false;
            dragAmountX = 0;
            momentumX = 0;
        }

        if (Input.GetMouseButton(0)) {

            touchContinue = mpos;
            // A drag starts once the pointer has moved more than 16 pixels from where the press
            // began. After that, dragging stays true until the next press, even if the pointer
            // comes back.
            if (Vector2.Distance(touchStart, touchContinue) > 16 || dragging) {
                dragging = true;

                // Momentum eases 20% per frame toward the pointer's horizontal movement since last
                // frame, scaled by rotSpeed. rotSpeed is 0.16 at a width of 1024 and 0.08 at 2048,
                // so a drag covers the same fraction of the screen at any width.
                momentumX = Mathf.Lerp(momentumX, (touchContinue.x - ptouchContinue.x) * rotSpeed, 0.2f);

                ptouchContinue = touchContinue;

            }
        }

        // Here L is the index of the last item, used only for the scroll limit. Further down it is
        // set again to the item count, for laying out the slots.
        int L=0;
        if (townStoreUIOn) {
            L=categorytots[currentCat]-1;
        } else {
            L=category.Length-1;
        }
        // Momentum 5 moves the strip 0.05 units per frame. Positive momentum raises totalXScroll
        // toward 0, which brings earlier items into view.
        totalXScroll += momentumX * 0.01f;

        // totalXScroll is kept within [-xgap*L, 0]. At 0 the first item is centred, and at the
        // lower limit the last one is. With xgap 0.5 and 7 items (L 6), the range is [-3, 0].
        if (totalXScroll > 0) {
            totalXScroll = 0;
        }
        if (totalXScroll < -xgap * L) {
            totalXScroll = -xgap*L;
        }

        //Make sure it centers on a product box
        if (momentumX > -2 && momentumX < 2 && !mousedown && closestBox == -1) {
            //find the closest box
            float lowest1 = 1000;

            // Each candidate i is scored by the distance between |totalXScroll| and xgap*i. With
            // xgap 0.5 and totalXScroll -1.2, i=2 scores 0.2 and i=3 scores 0.3, so closestBox
            // becomes 2.
            for (i = 0; i < 300; i++) {
                float val1 = Mathf.Abs(totalXScroll) - Mathf.Abs(xgap * i);
                if (val1 < 0) {
                    val1 = Mathf.Abs(xgap * i) - Mathf.Abs(totalXScroll);
                }

                if (val1 < lowest1) {
                    lowest1 = val1;
                    closestBox = i;
                }
            }

            // Leftover momentum moves the snap one item in the direction of travel. Continuing the
            // example with negative momentum, -1.0 > -1.2, so closestBox becomes 3.
            if (momentumX < 0 && -xgap * closestBox > totalXScroll) {
                closestBox++;
            } else if (momentumX > 0 && -xgap * closestBox < totalXScroll) {
                closestBox--;
            }

        }
        // After release, the strip eases 20% per frame toward the snapped item's position.
        if (!mousedown && closestBox >= 0) {
            totalXScroll = Mathf.Lerp(totalXScroll, -xgap * closestBox, 0.2f);
        }

        // ptotalXScroll holds the last snapped index, not a scroll amount. A tick plays once each
        // time the snap target changes.
        if (ptotalXScroll != closestBox && closestBox != -1) {
            pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_TICK);
            ptotalXScroll = closestBox;
        }

        if (townStoreUIOn) {
            L=categorytots[currentCat];
        } else {
            L=category.Length;
        }

        //Reset all objects
        for (i = 0; i < 16; i++) {
            uiBox[i].SetActive(false);
            textTitle[i].enabled = false;
            textCost[i].enabled = false;
        }

        int u = 0;
        // The slot index u runs 0 to 15 and wraps, so item i always uses slot i mod 16. For
        // example, item 18 uses slot 2. An item is shown only while its x lies in [-1, 1).
        for (i = 0; i < L; i++) {       //Thing limiter to around 16 things on screen for optimization!
            Vector3 ppos = uiBox[u].transform.position;
            ppos.x = totalXScroll + i * xgap;
            // A slot's y follows uiYPos, so the previews slide with the panel. The iPad uses a
            // larger divisor.
            if (ppos.x >= -1 && ppos.x < 1) {
                if (pbs.getIsIpad())
                {
                    ppos.y = -0.8f + uiYPos / (900f * yoff);
                }
                else {
                    ppos.y = -0.8f + uiYPos / (750f * yoff);
                }
                uiBox[u].SetActive(true);
                uiBox[u].transform.position = ppos;
                // uiBoxID maps a slot back to its item index. A slot that is not on screen this
                // frame keeps the item index it was given last.
                uiBoxID[u] = i;
            }
            u++;
            u &= 15;
        }

        //Now start setting the objects' positions
        int chosen = 0;     //the most central thing
        if (townStoreUIOn) {
            u = 0;
            float trackerpos = uiBox[u].transform.position.x;

            // Store previews are only placed for the first min(16, L) slots, one item per slot,
            // taken from uiBoxID.
            int total = 16;
            if (total > L) { total = L; }

            for (u = 0; u < total; u++) {

                // Each preview object is moved to its slot's x. Its y starts at a default height,
                // and the item kind may replace it below.
                Vector3 ppos = categoryItems[currentCat, uiBoxID[u]].transform.position;
                ppos.x = uiBox[u].transform.position.x;
                ppos.y = -0.37f + uiYPos / (750f * yoff);

                categoryItems[currentCat, uiBoxID[u]].transform.position = ppos;
                float rotV = 1;

                // Items matching this condition sit at a fixed height and are not spun. The
                // condition is every category from 2 up outside the clothes store, plus item ID 12
                // anywhere.
                if ((currentCat >= 2 && !clothesStoreOn) || categoryItemID[currentCat,uiBoxID[u]]==12) {    //I dunno why I did this. >_<
                    ppos.y = -0.3f + uiYPos/ (750f * yoff);
                    categoryItems[currentCat, uiBoxID[u]].transform.position = ppos;
                    Quaternion fp = categoryItems[currentCat, uiBoxID[u]].transform.rotation;
                    Vector3 euler = fp.eulerAngles;
                    fp.eulerAngles = euler;
                    categoryItems[currentCat, uiBoxID[u]].transform.rotation = fp;

                    Transform[] ts = categoryItems[currentCat, uiBoxID[u]].GetComponentsInChildren<Transform>();
                    for (int l = 0; l < ts.Length; l++) {
                        // Every child of the preview is put on layer 23, as in every other preview
                        // branch in this method.
                        ts[l].gameObject.layer = 23;
                    }
                } else if (categoryItemID[currentCat, uiBoxID[u]] == 2 || categoryItemID[currentCat, uiBoxID[u]] == 21 || categoryItemID[currentCat, uiBoxID[u]] == 22 || categoryItemID[currentCat, uiBoxID[u]] == 15) {       //flower or seed packs, fancy business card for premium members
                    ppos.y = -0.28f + uiYPos/ (750f * yoff);
                    categoryItems[currentCat, uiBoxID[u]].transform.position = ppos;
                    Quaternion fp = categoryItems[currentCat, uiBoxID[u]].transform.rotation;
                    Vector3 euler = fp.eulerAngles;
                    fp.eulerAngles = euler;
                    categoryItems[currentCat, uiBoxID[u]].transform.rotation = fp;

                    Transform[] ts = categoryItems[currentCat, uiBoxID[u]].GetComponentsInChildren<Transform>();
                    for (int l = 0; l < ts.Length; l++) {
                        ts[l].gameObject.layer = 23;
                    }

                } else if (categoryItemID[currentCat, uiBoxID[u]]==16) {
                    // Misc billboard items are offset by one twentieth of their billboard's y
                    // position. Type 4 is dropped a further 0.05.
                    float pos = miscBillboardItems[categoryItemType[currentCat,uiBoxID[u]]].transform.position.y/20;
                    if (categoryItemType[currentCat, uiBoxID[u]]==4) {
                        ppos.y = -0.4f+pos + uiYPos/ (750f * yoff);
                    } else {
                        ppos.y = -0.35f+pos + uiYPos/ (750f * yoff);
                    }
                    categoryItems[currentCat, uiBoxID[u]].transform.position = ppos;
                    rotV = 0;
                    Quaternion fp = categoryItems[currentCat, uiBoxID[u]].transform.rotation;
                    Vector3 euler = fp.eulerAngles;
                    // Types 31 and above face a fixed 30 degrees. Other billboard types face 180.
                    if (categoryItemType[currentCat, uiBoxID[u]] >= 31) {         //a pet!
                        euler.y = 30f;
                    } else {
                        euler.y = 180;
                    }
                    fp.eulerAngles = euler;
                    categoryItems[currentCat, uiBoxID[u]].transform.rotation = fp;

                    Transform[] ts = categoryItems[currentCat, uiBoxID[u]].GetComponentsInChildren<Transform>();
                    for (int l = 0; l < ts.Length; l++) {
                        ts[l].gameObject.layer = 23;
                    }
                } else if (categoryItemID[currentCat, uiBoxID[u]] == 13) {       //pet food

                    // Category 0 pet food keeps its rotation. Other categories are lowered, face a
                    // fixed 200 degrees, and the western house style (0) shifts them 0.03 to the
                    // right.
                    if (currentCat == 0) {                  //regular food
                        ppos.y=-0.3f + uiYPos/ (750f * yoff);
                        categoryItems[currentCat, uiBoxID[u]].transform.position = ppos;
                    } else {                                //flavoured & fancy
                        ppos.y=-0.35f + uiYPos/ (750f * yoff);
                        if (playerHouseStyle == 0) {        //western
                            ppos.x+=0.03f;                      //these need different 'centering'
                        }
                        categoryItems[currentCat, uiBoxID[u]].transform.position = ppos;
                        rotV = 0;
                        Quaternion fp = categoryItems[currentCat, uiBoxID[u]].transform.rotation;
                        Vector3 euler = fp.eulerAngles;
                        euler.y = 200;
                        fp.eulerAngles = euler;
                        categoryItems[currentCat, uiBoxID[u]].transform.rotation = fp;




                    }

                    Transform[] ts = categoryItems[currentCat, uiBoxID[u]].GetComponentsInChildren<Transform>();
                    for (int l = 0; l < ts.Length; l++) {
                        ts[l].gameObject.layer = 23;
                    }


                } else {

                    // Clothing (IDs 6 and 17) gets a height by category and type range, checked in
                    // order. For example, a category 1 item of type 150 falls in the hairband
                    // range and gets -0.42, and type 130 falls to the dress case and gets -0.5.
                    if (categoryItemID[currentCat, uiBoxID[u]] == 6 || categoryItemID[currentCat, uiBoxID[u]] == 17) {
                        if (currentCat < 2) {            //clothing normalize height
                            if (currentCat == 0) {          //boys suits & clothes positioning
                                if (categoryItemType[currentCat, uiBoxID[u]] < 83) {
                                    ppos.y = -0.56f+ uiYPos/ (750f * yoff);
                                } else if (categoryItemType[currentCat, uiBoxID[u]] >= 101) {
                                    ppos.y = -0.42f+ uiYPos/ (750f * yoff);
                                } else {
                                    ppos.y = -0.46f+ uiYPos/ (750f * yoff);
                                }
                            } else {                           //girls/accessories positioning
                                if (categoryItemType[currentCat, uiBoxID[u]] < 110) {     //girls clothing
                                    ppos.y = -0.56f+ uiYPos/ (750f * yoff);
                                } else if (categoryItemType[currentCat, uiBoxID[u]] >= 142 && categoryItemType[currentCat, uiBoxID[u]] < 167) {  //hairbands
                                    ppos.y = -0.42f+ uiYPos/ (750f * yoff);
                                } else if (categoryItemType[currentCat, uiBoxID[u]] >= 167) {    //novelties
                                    ppos.y = -0.46f+ uiYPos/ (750f * yoff);
                                } else if (categoryItemType[currentCat, uiBoxID[u]] >= 127) {           //dresses
                                    ppos.y = -0.5f+ uiYPos/ (750f * yoff);
                                } else {
                                    ppos.y = -0.44f+ uiYPos/ (750f * yoff);
                                }
                            }
                        } else {                                 //hats always up high
                            // For categories above 1, only 2 and 3 get a set height. Any other
                            // category keeps the default height given above.
                            if (currentCat == 2) {
                                ppos.y = -0.3f+ uiYPos/ (750f * yoff);
                            } else if (currentCat == 3) {
                                ppos.y = -0.85f+ uiYPos/ (750f * yoff);
                            }
                        }
                        categoryItems[currentCat, uiBoxID[u]].transform.position = ppos;
                  }

                  // Only this general branch spins its previews. Names containing "Wall" face a
                  // fixed 30 degrees. All others turn by rotV, which is 1 degree per frame on this
                  // path.
                  Quaternion q = categoryItems[currentCat, uiBoxID[u]].transform.rotation;
                  Vector3 euler = q.eulerAngles;
                  if (categoryItems[currentCat, uiBoxID[u]].name.Contains("Wall")) {
                        euler.y = 30;
                  } else {
                        euler.y += rotV;
                  }
                  q.eulerAngles = euler;
                  categoryItems[currentCat, uiBoxID[u]].transform.rotation = q;

                  //recolourise
                  MeshRenderer[] mer = categoryItems[currentCat, uiBoxID[u]].GetComponentsInChildren<MeshRenderer>();
                  // Only materials that use the named shader are tinted, using the item's colour
                  // index into fcolor. Other materials keep their own colour.
                  for (int wd = 0; wd < mer.Length; wd++) {
                    for (k = 0; k < mer[wd].materials.Length; k++) {
                        if (mer[wd].materials[k].shader.name == "DT Shaders/Diffuse Fast") {
                            mer[wd].materials[k].color = fcolor[categoryItemCol[currentCat,uiBoxID[u]]];
                        }
                    }
                  }

                  Transform[] ts = categoryItems[currentCat, uiBoxID[u]].GetComponentsInChildren<Transform>();
                  for (int l = 0; l < ts.Length; l++) {
                        ts[l].gameObject.layer = 23;
                  }
                }
                trackerpos += xgap;
            }

            // Labels go through the same ring of 16 slots as the boxes. u advances on every item
            // whether the label is shown or not, so label u always belongs to box u.
            u = 0;
            for (i = 0; i < L; i++) {
                Vector3 pos = textTitle[u].transform.position;

                if (pbs.getIsIpad())
                {
                    // The label x is taken from the box's x: 0.5 + x*1.35, or *1.7 on iPad. A box
                    // at x 0.2 gives 0.77. Labels are only drawn while that value stays within
                    // [-1, 2].
                    pos.x = 0.5f + uiBox[u].transform.position.x * 1.7f;
                }
                else { 
                    pos.x = 0.5f + uiBox[u].transform.position.x * 1.35f;
                }
                if (pos.x < -1 || pos.x > 2) {
                    u++;
                    u &= 15;
                } else {
                    textTitle[u].enabled = true;
                    textCost[u].enabled = true;
                    textTitle[u].transform.position = pos;
                    string newtext=pbs.hudcontrol.getObjectStringID(categoryItemID[currentCat, uiBoxID[u]], categoryItemType[currentCat, uiBoxID[u]]);
                    // Names containing Modern or Chic are prefixed with the item's colour name, so
                    // colour versions of the same piece can be told apart.
                    if (newtext.Contains("Modern") || newtext.Contains("Chic")) {
                        newtext=colorStrings[categoryItemCol[currentCat,uiBoxID[u]]]+ " " + newtext;
                    }
                    textTitle[u].text = newtext;
                    pos.y = 0.26f;
                    textCost[u].transform.position = pos;
                    //Item rarity colour, quick!
                    int rarity = pbs.hudcontrol.getObjectRarity(-1, categoryItemID[currentCat, uiBoxID[u]], categoryItemType[currentCat, uiBoxID[u]], categoryItemCol[currentCat, uiBoxID[u]]);
                    // Rarity sets the title colour: 1 is blue, 2 is purple, 3 is pale green, and
                    // anything else is white.
                    if (rarity == 1) {
                        textTitle[u].color = new Color(0f, 0.5f, 1f);
                    } else if (rarity == 2) {
                        textTitle[u].color = new Color(0.5f, 0f, 1f);
                    } else if (rarity == 3) {
                        textTitle[u].color = Color.Lerp(Color.white, Color.green, 0.5f);
                    } else {
                        textTitle[u].color = Color.white;
                    }
                    // Prices are percentages with whole-number division. A value of 250 at 80%
                    // shows 200, and 99 at 50% shows 49. The bank uses houseDiscount, and every
                    // other store uses storeDiscount.
                    int val = pbs.hudcontrol.getObjectValue(-1, categoryItemID[currentCat, uiBoxID[u]], categoryItemType[currentCat, uiBoxID[u]]);
                    int discount2 = storeDiscount;
                    if (bankOn) {
                        val=val*houseDiscount/100;
                    } else {
                        val=val*discount2/100;
                    }
                    textCost[u].text = "" + (val)+" coins";
                    textTitle[u].pixelOffset = new Vector2(0, uiYPos);
                    textCost[u].pixelOffset = new Vector2(0, uiYPos);

                    // A label whose x lies in [0.1, 0.9] makes its slot the chosen one. If several
                    // match, the last one in loop order wins.
                    if (pos.x >= 0.1f && pos.x <= 0.9f) {
                        chosen=u;
                    }
                    u++;
                    u &= 15;
                }
            }
        }
        else {      //featuresCamera
            // Feature mode walks slots by index, skips any slot whose stored item index is outside
            // the category list, and places that feature's preview at its slot's x and stored base
            // height.
            for (i = 0; i < category.Length; i++) {
                if (uiBoxID[i]<0 || uiBoxID[i]>=category.Length) {
                    continue;
                }
                Vector3 ppos = features[category[uiBoxID[i]]].transform.position;
                ppos.x = uiBox[i].transform.position.x;
                ppos.y = featureYPos[category[uiBoxID[i]]] + 0.03f+ uiYPos/ (750f * yoff);
                features[category[uiBoxID[i]]].transform.position = ppos;

                features[category[uiBoxID[i]]].SetActive(true);
                // Particle effects on preview features are stopped every frame. The preview turns
                // 1 degree per frame about y.
                ps = features[category[uiBoxID[i]]].GetComponentsInChildren <ParticleSystem>();
                foreach (ParticleSystem p in ps) {
                    p.Stop();
                }
                features[category[uiBoxID[i]]].transform.Rotate(new Vector3(0f, 1, 0f));
                Transform[] ts = features[category[uiBoxID[i]]].GetComponentsInChildren<Transform>();
                for (int l = 0; l < ts.Length; l++) {
                    ts[l].gameObject.layer = 23;
                }
            }

            u = 0;
            for (i = 0; i < category.Length; i++) {
                if (uiBoxID[i]<0 || uiBoxID[i]>=category.Length) {
                    textTitle[i].enabled = false;
                    textCost[i].enabled = false;
                } else {

                    textTitle[i].enabled = true;
                    textCost[i].enabled = true;
                    Vector3 pos = textTitle[i].transform.position;
                    if (pbs.getIsIpad())
                    {
                        pos.x = 0.5f + uiBox[i].transform.position.x * 1.7f;
                    }
                    else
                    {
                        // Feature labels spread less than store labels, with a factor of 1.25
                        // instead of 1.35 (1.7 on iPad). A narrower central window, [0.25, 0.75],
                        // picks the chosen slot.
                        pos.x = 0.5f + uiBox[i].transform.position.x * 1.25f;
                    }
                    textTitle[i].transform.position = pos;
                    textTitle[i].color = Color.white;
                    textTitle[i].text = pbs.dialogControl.dt.featureName2 [category[uiBoxID[i]]];
                    pos.y = 0.26f;
                    textCost[i].transform.position = pos;
                    // The feature price is the base cost times featureDiscount percent, using
                    // whole-number division. For example, 500 at 90% gives 450.
                    textCost[i].text = "" + (featureCost[category[uiBoxID[i]]]*featureDiscount/100)+" coins";

                    textTitle[i].pixelOffset = new Vector2(0, uiYPos);
                    textCost[i].pixelOffset = new Vector2(0, uiYPos);

                    if (pos.x >= 0.25f && pos.x <= 0.75f) {
                        chosen=i;
                    }
                }
            }

        }

        //Any 'try this' buttons here
        if (clothesStoreOn) {
            if (pbs.getIsIpad())
            {
                tryButton.pixelInset = new Rect(uiPanelX + uiWidth / 2 - 50 * xoff, uiYPos + 110 * yoff, 100 * xoff, 40 * yoff);
            }
            else { 
                tryButton.pixelInset = new Rect(uiPanelX + uiWidth / 2 - 50 * xoff, uiYPos + 60 * yoff, 100 * xoff, 40 * yoff);
            }
            // The try button is hidden for a male player on category 1 or item ID 17, and for a
            // female player on category 0 or item ID 6. The && binds tighter than ||, so each
            // gender has its own pair of tests.
            if (pbs.playerOPC.cg.npcGender == CharacterGeneration.gender.MALE && currentCat == 1 || pbs.playerOPC.cg.npcGender == CharacterGeneration.gender.MALE && categoryItemID[currentCat, uiBoxID[chosen]] == 17) {
                tryButton.gameObject.SetActive(false);
            } else if (pbs.playerOPC.cg.npcGender == CharacterGeneration.gender.FEMALE && currentCat == 0 || pbs.playerOPC.cg.npcGender == CharacterGeneration.gender.FEMALE && categoryItemID[currentCat, uiBoxID[chosen]] == 6) {
                tryButton.gameObject.SetActive(false);
            } else {
                // featureDescriptionTimer is pushed 3 seconds ahead after a clothes purchase, so
                // the try button stays hidden while the purchase message shows.
                if (featureDescriptionTimer > Time.time) {
                    tryButton.gameObject.SetActive(false);
                } else {
                    tryButton.gameObject.SetActive(true);
                    // When the try button shows, the description is cleared so the two do not
                    // overlap.
                    featureDescription.text = "";
                    if (pbs.hudcontrol.testIconTapped(tryButton,32f)) {
                        Debug.Log ("TRY THIS!! "+uiBoxID[chosen]);
                        tryClothesOn(categoryItemType[currentCat,uiBoxID[chosen]]);
                    }
                }
            }
        }

        // Releasing ends the press and sets closestBox to -1. That lets the snap search run again
        // once momentum falls inside (-2, 2).
        if (Input.GetMouseButtonUp(0)) {        //user lifts off touch
            mousedown = false;
            closestBox=-1;
            dragAmountX=0;

            if (!dragging) {            //test tap on item
                if (pbs.hudcontrol.testCentralAreaTapped(Screen.width/2, Screen.height/2, 256, 256)) {
                    Debug.Log ("Tap on item");
                }
            }

        }

        // Momentum decays 10% per frame whether or not the user is dragging. A value of 10 becomes
        // 9, then 8.1.
        momentumX = Mathf.Lerp(momentumX, 0, 0.1f);


        //Main UI

        int cost;
        string name="";

        // The price and name of the chosen item are worked out with the same discount and
        // colour-prefix rules as the labels, so the popup matches what is displayed.
        if (townStoreUIOn) {
            cost = pbs.hudcontrol.getObjectValue(-1, categoryItemID[currentCat, uiBoxID[chosen]], categoryItemType[currentCat, uiBoxID[chosen]]);
            int discount2 = storeDiscount;
            if (bankOn) {
                cost=cost*houseDiscount/100;
            } else {
                cost=cost*discount2/100;
            }
            name=pbs.hudcontrol.getObjectStringID(categoryItemID[currentCat, uiBoxID[chosen]], categoryItemType[currentCat, uiBoxID[chosen]]);
            if (name.Contains("Modern") || name.Contains("Chic")) {
                name=colorStrings[categoryItemCol[currentCat,uiBoxID[chosen]]]+" "+name;
            }
            // In category 4, gardening items (ID 11) show their own description. All other items
            // there show the store welcome.
            if (currentCat==4) {        //town store
                Debug.Log ("chosen = "+chosen);
                if (categoryItemID[currentCat, uiBoxID[chosen]]==11) {      //gardening section
                    featureDescription.text=pbs.dialogControl.dt.getGardeningItemDescription(categoryItemType[currentCat, uiBoxID[chosen]]);
                } else {
                    featureDescription.text=pbs.dialogControl.dt.welcomeToStore;
                }
            } else if (!bankOn) {                       //for non bank sections
                // A showing try button keeps the description empty. Otherwise the tent, the
                // clothes store and the general store each have their own welcome text.
                if (clothesStoreOn && tryButton.gameObject.activeSelf) {
                    featureDescription.text="";
                } else if (pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.TENT) {
                    featureDescription.text = pbs.dialogControl.dt.welcomeToTent;
                } else {
                    if (clothesStoreOn) {
                        featureDescription.text=pbs.dialogControl.dt.welcomeToClothesStore;
                    } else {
                        featureDescription.text=pbs.dialogControl.dt.welcomeToStore;
                    }
                }


            }
        } else {
            // Feature mode uses the same discount formula as its labels. Its name comes from the
            // feature name table.
            cost = featureCost[category[uiBoxID[chosen]]]*featureDiscount/100;
            name = pbs.dialogControl.dt.featureName2[category[uiBoxID[chosen]]];
        }


        // buyingProcess 0 means browsing. 1 means a purchase popup was opened and its answer is
        // waited for.
        if (buyingProcess == 0) {
            // Taps left or right of centre set momentum to 2 or -2 to step the strip. Momentum
            // must first decay inside (-2, 2) before a snap can land on the next item.
            if (!dragging && pbs.hudcontrol.testAreaTapped(Screen.width / 2 - 350 * xoff, Screen.height / 2-160*xoff, 200 * xoff, 256 * yoff)) {        //switching items
                momentumX = 2f;
            }
            if (!dragging && pbs.hudcontrol.testAreaTapped(Screen.width / 2 + 150 * xoff, Screen.height / 2-160*xoff, 200 * xoff, 256 * yoff)) {
                momentumX = -2f;
            }
            // A tap on the central box starts a purchase. This is ignored during a drag or while
            // the panel is closing.
            if (!dragging && pbs.hudcontrol.testAreaTapped(Screen.width / 2 - 128*xoff, Screen.height / 2-200*yoff, 256 * xoff, 256 * yoff) && !uiClose) {        //tapping on a box - BUY ITEM
                pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_DESELECT);

                // Bank purchases need a player house that has been placed, shown by a non-zero
                // position, and fully built. Each failing check shows its own message instead of a
                // popup.
                if (bankOn && pbs.tfc.getPlayerHousePos()==Vector3.zero) {
                    featureDescription.text = pbs.dialogControl.dt.needToBuildHouseFirst;
                } else if (bankOn && pbs.tfc.getPlayerHousePos()!=Vector3.zero && !pbs.tfc.getPlayerHouseComplete()) {
                    featureDescription.text = pbs.dialogControl.dt.houseStillIncomplete;
                } else if (!pbs.hudcontrol.hasCoins(cost)) {
                    // When coins are short in the clothes store, the HUD body model is reset to
                    // the outfit the player is wearing and rebuilt. This happens before the coin
                    // offer is requested.
                    if (clothesStoreOn) {               //revert back to previous clothes
                        CharacterGeneration p1 = pbs.hudcontrol.playerBodyHUD;
                        CharacterGeneration p2 = pbs.playerOPC.cg;
                        p1.randomSuit=p2.randomSuit;
                        p1.randomTop=p2.randomTop;
                        p1.randomBottom=p2.randomBottom;
                        p1.randomGlasses=p2.randomGlasses;
                        p1.randomFootwear=p2.randomFootwear;
                        p1.setModel();
                        p1.setHairColor(p2.age);
                    }
                    pbs.openCoinStoreMethod = "Insufficient";           //popup the offer for coins
                    // The event carries the shortfall. A cost of 300 with 120 coins reports "180".
                    pbs.swrve.sendCustomEvent("VT.ECONOMY.INSUFFICIENT_FUNDS", "itemid", name, "difference", ""+(cost - pbs.hudcontrol.coins).ToString(),"store", "false");
                } else if (bankOn || categoryItemID[currentCat, uiBoxID[chosen]] == 22 || !pbs.hudcontrol.isInventoryFull(true)) {
                    if (clothesStoreOn) {
                        // Buying clothing for the other gender shows a notice text in place of the
                        // usual buy text. It goes through the same confirm popup.
                        if (currentCat == 0 && pbs.playerOPC.cg.npcGender == CharacterGeneration.gender.FEMALE) {
                            if (pbs.menuControl.showPopup(name, ""+cost, pbs.dialogControl.dt.isBoysClothing, MenuControl.ButtonTypes.CONFIRM, MenuControl.ButtonTypes.CANCEL)) {
                                buyingProcess=1;
                            }
                        } else if (currentCat == 1 && pbs.playerOPC.cg.npcGender == CharacterGeneration.gender.MALE) {
                            if (pbs.menuControl.showPopup(name, ""+cost, pbs.dialogControl.dt.isGirlsClothing, MenuControl.ButtonTypes.CONFIRM, MenuControl.ButtonTypes.CANCEL)) {
                                buyingProcess=1;
                            }
                        } else {
                            // The buy text template has its *name and *cost placeholders filled
                            // before the popup shows.
                            string txt2 = pbs.dialogControl.dt.buyObject;
                            txt2=txt2.Replace("*name", name);
                            txt2=txt2.Replace("*cost", ""+cost);
                            // buyingProcess only moves to 1 if the popup really opened, so a
                            // refused popup leaves browsing as it was.
                            if (pbs.menuControl.showPopup(name, ""+cost, txt2, MenuControl.ButtonTypes.CONFIRM, MenuControl.ButtonTypes.CANCEL)) {
                                buyingProcess=1;
                            }
                        }
                    } else {
                        string txt2 = pbs.dialogControl.dt.buyObject;
                        txt2=txt2.Replace("*name", name);
                        txt2=txt2.Replace("*cost", ""+cost);
                        if (pbs.menuControl.showPopup(name, ""+cost, txt2, MenuControl.ButtonTypes.CONFIRM, MenuControl.ButtonTypes.CANCEL)) {
                            buyingProcess=1;
                        }

                    }
                }
            }
        } else if (buyingProcess == 1) {
            // Response 0 closes the flow with nothing spent. The bank, clothes store and tent keep
            // their current text, and the others reset their welcome text.
            if (pbs.menuControl.getButtonResponse(0)) {
                buyingProcess=0;

                pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);

                if (bankOn || clothesStoreOn || pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.TENT) {
                } else if (townStoreUIOn) {
                    featureDescription.text=pbs.dialogControl.dt.welcomeToStore;
                } else {
                    featureDescription.text = "Welcome to Town Upgrades!\nTake a look around. We have lots to buy.";
                }



            } else if (pbs.menuControl.getButtonResponse(1)) {
                // Response 1 carries out the purchase. Every path below ends at spendCoins, after
                // the item is granted.
                buyingProcess=0;
                string purchasedItem="";

                if (bankOn) {       //Buying a new house style
                    // In the bank, category 1 restyles the house. Any other category buys a room
                    // upgrade.
                    if (currentCat == 1) {
                        string txt2 = pbs.dialogControl.dt.houseRestyle;
                        txt2=txt2.Replace("*name", name);
                        purchasedItem=txt2;
                        HouseControl h = categoryItems[currentCat, uiBoxID[chosen]].GetComponent<HouseControl>();
                        // The five style parts are packed into one integer, 4 bits apart, with
                        // wall style at bit 16, plus 1. Wall 1, roof 2, window 3, colour 4 and
                        // extras 5 give 74566. The stored value is one more again, 74567.
                        int combinedHouseStyle = ((int)h.wallStyle << 16) + ((int)h.roofStyle << 12) + ((int)h.windowStyle << 8) + ((int)h.windowColor << 4) + ((int)h.extrasStyle) + 1;
                        PreviewLabs.PlayerPrefs.SetInt("HouseStyle", combinedHouseStyle + 1);

                        // Spending is added to the last row of pmStats, under the column for that
                        // kind of purchase.
                        pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALSPENTONHOUSE]+=cost;
                        pbs.swrve.sendCustomEvent("VT.ECONOMY.BUY_HOUSE", "itemId", ""+purchasedItem);
                        SwrveComponent.Instance.SDK.Purchase(purchasedItem,"coins",cost,1);
                        PreviewLabs.PlayerPrefs.SetBool("HouseRebuild", true);
                        // The rebuild flag is set before construction restarts. The tabs, boxes
                        // and both bank categories' previews are then hidden, and the bank UI is
                        // built again.
                        pbs.tfc.restartPlayerHouseConstruction();
                        //unload town features
                        for (i = 0; i < 5; i++) {
                            categoryBox[i].enabled=false;
                        }
                        for (i = 0; i < 16; i++) {
                            uiBox[i].SetActive(false);
                        }
                        for (i = 0; i < categorytots[0]; i++) {
                            categoryItems[0, i].SetActive(false);
                        }
                        for (i = 0; i < categorytots[1]; i++) {
                            categoryItems[1, i].SetActive(false);
                        }

                        initTownBankUI();
                        featureDescription.text = purchasedItem+pbs.dialogControl.dt.newHouseReadyTomorrow;
                        PreviewLabs.PlayerPrefs.SetInt("PHI", 0);       //force refresh before closing UI in case you squirrel

                        // The notification is set for the next 5 am local time. At hour 3 that is
                        // 2 hours away, and at hour 14 it is 15 hours, or 54000 seconds.
                        int hourCounter2 = System.DateTime.Now.Hour;
                        if (hourCounter2 < 5) {           //5am
                            hourCounter2 = 5-hourCounter2;
                        } else {
                            hourCounter2 = (24-hourCounter2)+5;
                        }
                        pbs.setupLocalNotification(hourCounter2*60*60,"Your new house restyle is complete!");



                    } else {        //BUILD UPGRADES
                        purchasedItem = pbs.dialogControl.dt.upgradedHouse;
                        // The upgrade stored is the chosen item's index plus 1.
                        PreviewLabs.PlayerPrefs.SetInt("RoomUpgrade", uiBoxID[chosen] + 1);
                        PreviewLabs.PlayerPrefs.SetBool("HouseRebuild", true);
                        pbs.tfc.restartPlayerHouseConstruction();
                        //unload town features
                        for (i = 0; i < 5; i++) {
                            categoryBox[i].enabled=false;
                        }
                        for (i = 0; i < 16; i++) {
                            uiBox[i].SetActive(false);
                        }
                        for (i = 0; i < categorytots[0]; i++) {
                            categoryItems[0, i].SetActive(false);
                        }
                        for (i = 0; i < categorytots[1]; i++) {
                            categoryItems[1, i].SetActive(false);
                        }

                        initTownBankUI();
                        featureDescription.text = purchasedItem+pbs.dialogControl.dt.newHouseReadyTomorrow;

                        int hourCounter2 = System.DateTime.Now.Hour;
                        if (hourCounter2 < 5) {           //5am
                            hourCounter2 = 5-hourCounter2;
                        } else {
                            hourCounter2 = (24-hourCounter2)+5;
                        }
                        pbs.setupLocalNotification(hourCounter2*60*60,"Your upgraded house is complete!");


                        // The interior room count and the hours to completion, in minutes, go into
                        // the upgrade start event.
                        int currentHouse = pbs.getInteriorRooms();

                        pbs.swrve.sendCustomEvent("VT.BUILDING.START_UPGRADE", "upgradeid", ""+currentHouse,"days", pbs.getTotalDaysPlayed(), "timeRemaining", ""+(hourCounter2*60));
                        pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALSPENTONHOUSE]+=cost;
                        SwrveComponent.Instance.SDK.Purchase(purchasedItem,"coins",cost,1);
                    }
                } else {
                    // The buy message for non-bank purchases is built in code, not taken from the
                    // dialog table.
                    featureDescription.text = "Congratulations! You just bought\nthe "+name + ".";
                    if (clothesStoreOn) {
                        // After a clothes purchase, the HUD body model is reset to the worn
                        // outfit, the same as on cancel and close.
                        CharacterGeneration p1 = pbs.hudcontrol.playerBodyHUD;
                        CharacterGeneration p2 = pbs.playerOPC.cg;
                        p1.randomSuit=p2.randomSuit;
                        p1.randomTop=p2.randomTop;
                        p1.randomBottom=p2.randomBottom;
                        p1.randomGlasses=p2.randomGlasses;
                        p1.randomFootwear=p2.randomFootwear;
                        p1.setModel();
                        p1.setHairColor(p2.age);
                        // Category 0 goes to the male clothes list and category 1 to the female
                        // list. From category 2 up, ID 6 items go to the male list and all other
                        // items to the female list.
                        if (currentCat == 0) {
                            pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.MALECLOTHES, categoryItemType[currentCat,uiBoxID[chosen]]);
                        } else if (currentCat == 1) {
                            pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.FEMALECLOTHES, categoryItemType[currentCat,uiBoxID[chosen]]);
                        } else if (currentCat >= 2) {

                            if (categoryItemID[currentCat,uiBoxID[chosen]]==6) {        //these are unisex! Hats, ties...
                                pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.MALECLOTHES, categoryItemType[currentCat,uiBoxID[chosen]]);
                            } else {
                                pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.FEMALECLOTHES, categoryItemType[currentCat,uiBoxID[chosen]]);
                            }

                            // Category 3 purchases also add a glasses case and set its saved flag.
                            if (currentCat == 3) {      //glasses small storage space!
                                pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.GLASSES_CASE);
                                PreviewLabs.PlayerPrefs.SetBool("HasGlassesCase", true);
                            }
                        }


                        featureDescriptionTimer=Time.time+3f;
                        Debug.Log ("Set new model");
                        pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALSPENTONCLOTHES]+=cost;
                        pbs.swrve.sendCustomEvent("VT.ECONOMY.BUY_CLOTHING", "itemId", name);
                        SwrveComponent.Instance.SDK.Purchase(name,"coins",cost,1);
                    } else if (townStoreUIOn) {
                        Debug.Log ("town store on");
                        // slot starts at 1 so that ID 22, which is never added to the inventory,
                        // still gets past later slot checks. A seed pack only sets its count of 5
                        // if adding it returned a slot of 0 or more.
                        int slot=1;
                        if (categoryItemID[currentCat,uiBoxID[chosen]]!=22) {      //this is a 'fake' ID to initiate the lottery, which are no longer item numbers. F this code.
                            slot = pbs.hudcontrol.addObjectToInventory((HUDControl.UIObjectID)categoryItemID[currentCat,uiBoxID[chosen]], categoryItemType[currentCat,uiBoxID[chosen]], false,categoryItemCol[currentCat,uiBoxID[chosen]]);
                        }
                        if (categoryItemID[currentCat, uiBoxID[chosen]]==21 && slot >= 0) {     //seed pack
                            pbs.hudcontrol.setUIIconCount(slot, 5);
                            pbs.swrve.sendCustomEvent("VT.FOOD.GET_FOOD", "itemId", "Seed Pack");
                            pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALSPENTONSEEDS]+=cost;
                            SwrveComponent.Instance.SDK.Purchase("Seed Pack","coins",cost,1);
                        }
                        if (categoryItemID[currentCat, uiBoxID[chosen]]==1) {   //seed

                            // Seeds and lottery tickets are taken out of the category list once
                            // bought, so each can only be bought once.
                            removeItemFromCategory(currentCat, uiBoxID[chosen]);

                            pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALSPENTONSEEDS]+=cost;
                            SwrveComponent.Instance.SDK.Purchase("Seed","coins",cost,1);
                        }

                        if (categoryItemID[currentCat, uiBoxID[chosen]]==22) {   //lottery ticket
                            removeItemFromCategory(currentCat, uiBoxID[chosen]);
                            PreviewLabs.PlayerPrefs.SetBool("HASLOTTERYTICKET", true);
                            SwrveComponent.Instance.SDK.Purchase("Lottery Ticket","coins",cost,1);
                        }

                        if (categoryItemID[currentCat, uiBoxID[chosen]]==4) {       //wallpaper
                            pbs.swrve.sendCustomEvent("VT.ECONOMY.BUY_WALLPAPER", "itemId", name);
                            SwrveComponent.Instance.SDK.Purchase(name,"coins",cost,1);
                        }
                        if (categoryItemID[currentCat, uiBoxID[chosen]]==5) {     //flooring
                            pbs.swrve.sendCustomEvent("VT.ECONOMY.BUY_FLOORING", "itemId", name);
                            SwrveComponent.Instance.SDK.Purchase(name,"coins",cost,1);
                        }
                        if (categoryItemID[currentCat, uiBoxID[chosen]]==2) {       //flowers
                            pbs.swrve.sendCustomEvent("VT.ECONOMY.BUY_PLANT", "itemId", name);
                            SwrveComponent.Instance.SDK.Purchase(name,"coins",cost,1);
                        }

                        if (categoryItemID[currentCat, uiBoxID[chosen]]==0) {       //gardening utensils
                            pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALSPENTONTOOLS]+=cost;
                            pbs.swrve.sendCustomEvent("VT.ECONOMY.BUY_TOOL", "itemId", name);
                            SwrveComponent.Instance.SDK.Purchase(name,"coins",cost,1);
                        }
                        if (categoryItemID[currentCat, uiBoxID[chosen]]==12) {
                            pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALSPENTONART]+=cost;
                            SwrveComponent.Instance.SDK.Purchase(name,"coins",cost,1);
                        }
                        if (categoryItemID[currentCat, uiBoxID[chosen]]==3) {    //furniture
                            pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALSPENTONFURNITURE]+=cost;
                            pbs.swrve.sendCustomEvent("VT.ECONOMY.BUY_FURNITURE", "itemId", name);
                            SwrveComponent.Instance.SDK.Purchase(name,"coins",cost,1);
                        }

                        if (categoryItemID[currentCat, uiBoxID[chosen]]==16) {      //miscellaneous
                            pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALSPENTONACCESSORIES]+=cost;
                            SwrveComponent.Instance.SDK.Purchase(name,"coins",cost,1);
                        }

                        if (categoryItemID[currentCat, uiBoxID[chosen]]==11) {        //gardening item - fertilizer
                            pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALSPENTONFERTILIZER]+=cost;
                            SwrveComponent.Instance.SDK.Purchase(name,"coins",cost,1);
                        }


                        // Tent purchases are counted as vendor spending. Elsewhere the store is
                        // saved, unless debugSet[0] is non-zero.
                        if (pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.TENT) {
                            pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALSPENTONVENDORS]+=cost;
                        } else {
                            if (pbs.menuControl.debugSet[0]==0) {
                                saveStore();
                            }
                        }
                    } else  {       //UPGRADES BASIC UI

                        // A town upgrade grants a scroll holding the feature's index from the
                        // category list, and sets tutorial override point 51.
                        pbs.tutorialControl.setTutorialPointOverRide(51);
                        pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.SCROLL, category [uiBoxID[chosen]]);
                        pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALSPENTONTOWNUPGRADES]+=cost;
                        pbs.swrve.sendCustomEvent("VT.ECONOMY.BUY_UPGRADE", "itemId", ""+categoryItemType[currentCat,uiBoxID[chosen]]);
                        SwrveComponent.Instance.SDK.Purchase(name,"coins",cost,1);
                    }
                }
                // Coins are spent only after the item and the statistics have been recorded, and a
                // cash sound plays.
                pbs.hudcontrol.spendCoins(cost);
                pbs.sfx.playSoundFX(SoundFXController.fx.SFX_CASH);
            }
        }

        // A tap near the panel's top-right corner starts the closing slide. The UI turns off on a
        // later frame, once the slide finishes.
        if (pbs.hudcontrol.testCentralAreaTapped(uiPanelX + uiWidth - 40*xoff, uiPanelY + uiHeight - 40 * yoff, 120*xoff, 120*yoff)) {
            uiClose=true;
            pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_IN);
            pbs.resetMouse();
            // Closing the clothes store resets the HUD body model to the worn outfit, so any trial
            // outfit is dropped.
            if (clothesStoreOn) {
                CharacterGeneration p1 = pbs.hudcontrol.playerBodyHUD;
                CharacterGeneration p2 = pbs.playerOPC.cg;
                p1.randomSuit=p2.randomSuit;
                p1.randomTop=p2.randomTop;
                p1.randomBottom=p2.randomBottom;
                p1.randomGlasses=p2.randomGlasses;
                p1.randomFootwear=p2.randomFootwear;
                p1.setModel();
                p1.setHairColor(p2.age);
            }
        }

    } //eof
} //eoc

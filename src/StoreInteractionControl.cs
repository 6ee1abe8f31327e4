/*
 * Runs the store interior: both shopkeepers turn toward the player each frame, a sell panel slides
 * in and out, and the panel confirms selling an inventory item or buying back an earlier sale.
 * attemptToSellItem records a pending sale, drawSellPanel lays out the panel and draws the
 * scrollable buy-back row, and Update turns taps into sales, buy-backs, scrolling and shopkeeper
 * dialogue. Update reads the panel rectangle that drawSellPanel last computed, and drawSellPanel
 * sets the buy-back choice that Update then confirms. Sold items and fruit-and-veg counts are kept
 * in PreviewLabs.PlayerPrefs as character-encoded strings.
 */
using UnityEngine;

public class StoreInteractionControl : MonoBehaviour {

	public PlayerBehaviourScript pbs;
	public NPCControl storeSeller;
	public NPCControl storeBuyer;
	/// <summary>
	/// Dialogue phases are saved under "storeSellerTalk" and "storeBuyerTalk", and a seller phase
	/// of 0 makes Update start the seller's dialogue without a tap.
	/// </summary>
	public int storeSellerTalkPhase;
	public int storeBuyerTalkPhase;
	/// <summary>
	/// Horizontal offset of the sell panel: 0 when it is fully shown, 500 * xoff when it has slid
	/// off to the right.
	/// </summary>
	public float sellPanelXScroll = 50f;
	/// <summary>
	/// Set by drawSellPanel and read by Update for its tap areas, so they lag the drawing by up to
	/// one frame.
	/// </summary>
	float sellPanelX;
	float sellPanelY;
	float sellPanelWidth;
	float sellPanelHeight;

	/// <summary>
	/// -1 means no sale is pending; sellItemPos is the inventory slot handed to consumeTool when
	/// the sale is confirmed.
	/// </summary>
	public int sellItemID = -1;
	public int sellItemType = -1;
	int sellItemPos = -1;
	/// <summary>
	/// Time until which the "can't sell" message shows and the buy-back row is hidden.
	/// </summary>
	float sellOnlyTime;
	public GUITexture sellImage;
	public GUITexture cancelButton;
	public GUIText sellText;
	public GUIText sellOnlyText;
	public GUIText buyBackText;
	public GUITexture sellItem;
	public int sellItemColor;
	public GameObject sellItem3D;
	public bool sellOpen;
	public bool sellActivated;

	public GUITexture buyBackBox;
	/// <summary>
	/// Number of used entries in the parallel soldItems arrays, at most their length of 64.
	/// </summary>
	int totalBuyBacks;

	float buyBackBoxStartXScroll;
	float buyBackBoxStartX;
	float buyBackBoxStartY;
	float buyBackBoxWidth;
	float buyBackBoxHeight;
	/// <summary>
	/// Index into the soldItems arrays of the entry picked for buy-back, or -1 for none.
	/// </summary>
	int buyBackItem =-1;
	int[] soldItemsID = new int[64];
	int[] soldItemsType = new int[64];
	int[] soldItemsColor = new int[64];
	float itemWidth = 128f;
	float itemHeight = 128f;

	/// <summary>
	/// Screen scale factors against a 1024-wide reference, with a height of 700 on iPad and 600
	/// otherwise.
	/// </summary>
	float xoff;
	float yoff;

	float xgap = 112f;
	bool mousedown;
	Vector3 touchStart;
	Vector3 touchContinue;
	Vector3 ptouchContinue;
	Vector3 touchDiff;
	bool dragging;
	/// <summary>
	/// momentumX is the smoothed horizontal drag speed, and totalXScroll is the buy-back row
	/// offset, kept between -xgap * (totalBuyBacks - 1) and 0.
	/// </summary>
	float dragAmountX;
	float momentumX;
	float totalXScroll;
	float ptotalXScroll;
	/// <summary>
	/// Index of the buy-back box the row snaps to once released, or -1 until it is chosen.
	/// </summary>
	int closestBox;
	/// <summary>
	/// Set by attemptToSellItem so that the input of that frame is skipped once and the drop is not
	/// taken as a confirming tap.
	/// </summary>
	bool ignoreInput;

	/// <summary>
	/// Count sold per fruit-and-veg type; only the first six entries are saved, summed or consumed.
	/// </summary>
	int[] soldFruitAndVeg = new int[16];

	// Use this for initialization
	void Start () {
		// For example, a 2048x1400 iPad screen gives xoff = 2 and yoff = 2.
		if (pbs.getIsIpad() == true) {
			xoff = Screen.width/1024f;
			yoff = Screen.height/700f;
		} else {
			xoff = Screen.width/1024f;
			yoff = Screen.height/600f;
		}
		// The panel starts slid off screen.
		sellPanelXScroll = 500f * xoff;
		buyBackBoxStartXScroll = 0f;

		xgap *= xoff;
		itemWidth *= xoff;
		itemHeight *= yoff;

		sellText.fontSize = (int) (32f * xoff);
		sellOnlyText.fontSize = (int) (32f * xoff);
		buyBackText.fontSize = (int) (32f * xoff);


		storeSellerTalkPhase = PreviewLabs.PlayerPrefs.GetInt("storeSellerTalk");
		storeBuyerTalkPhase = PreviewLabs.PlayerPrefs.GetInt("storeBuyerTalk");
	}
	
	// Update is called once per frame
	void Update () {
		if (pbs.hudcontrol == null) {
			return;
		}
		storeSeller.RotateTowards(pbs.player.transform.position - storeSeller.transform.position, 5f);
		storeBuyer.RotateTowards(pbs.player.transform.position - storeBuyer.transform.position, 5f);
		if (sellOpen == true) {
			// Moves 20% of the remaining distance each frame, so the slide eases out at a rate
			// that depends on the frame rate.
			sellPanelXScroll = Mathf.Lerp(sellPanelXScroll, 0f, 0.2f);
		} else {
			sellPanelXScroll = Mathf.Lerp(sellPanelXScroll, 500f * xoff, 0.2f);
		}

		sellImage.pixelInset = new Rect(sellPanelX, sellPanelY, sellPanelWidth, sellPanelHeight);
		if (sellOpen == true) {
			cancelButton.enabled = true;
			// The close area is a strip at the top-right corner of the open panel.
			if (pbs.hudcontrol.testAreaTapped2(sellPanelX + sellPanelWidth - 128f * xoff, sellPanelY + sellPanelHeight - 64f * yoff, 128f * xoff, 80f * yoff) == true) {
				closeSellUI();
			}
		}

		// A new press resets the gesture, and the drag only counts as scrolling after the pointer
		// moves more than 16 pixels.
		if (Input.GetMouseButtonDown(0) == true && mousedown == false) {
			touchStart = Input.mousePosition;
			touchDiff = Input.mousePosition;
			touchContinue = Input.mousePosition;
			ptouchContinue = Input.mousePosition;
			mousedown = true;
			dragging = false;
			dragAmountX = 0f;
			momentumX = 0f;
		}
		// Drags only count when the pointer is to the right of the panel's left edge.
		if (Input.GetMouseButton(0) == true && touchContinue.x > sellPanelX) {
			touchContinue = Input.mousePosition;
			if (Vector2.Distance(touchStart, touchContinue) > 16f || dragging == true) {
				dragging = true;
				// Half of each frame's pointer delta is blended into the momentum.
				momentumX = Mathf.Lerp(momentumX, (touchContinue.x - ptouchContinue.x)/2f, 0.2f);
				ptouchContinue = touchContinue;
			}
		}

		totalXScroll += momentumX * 1.01f;
		if (totalXScroll > 0f) {
			totalXScroll = 0f;
		}
		// With 5 buy-backs and xgap 112, the row can scroll to at most -448, which shows the last
		// box.
		if (totalXScroll < -xgap * (totalBuyBacks-1)) {
			totalXScroll = -xgap * (totalBuyBacks-1);
		}

		// Once the row is released and slow, the box nearest the scroll is picked, then moved one
		// further in the direction of the remaining momentum. With xgap 112 and scroll -130, box 1
		// is nearest; if momentum is negative, -112 > -130 moves the choice to box 2.
		if (momentumX > -2f && momentumX < 2f && mousedown == false && closestBox == -1) {
			float dist = 1000f;
			for (int i = 0; i < 64; i++) {
				float dif = Mathf.Abs(totalXScroll) - Mathf.Abs(xgap * (float)i);
				if (dif < 0f) {
					dif = Mathf.Abs(xgap * (float)i) - Mathf.Abs(totalXScroll);
				}
				if (dif < dist) {
					dist = dif;
					closestBox = i;
				}
			}
			if (momentumX < 0f && -xgap * (float)closestBox > totalXScroll) {
				closestBox++;
			} else if (momentumX > 0f && -xgap * (float) closestBox < totalXScroll) {
				closestBox--;
			}
		}
		if (mousedown == false && closestBox >= 0) {
			totalXScroll = Mathf.Lerp(totalXScroll, -xgap * (float) closestBox, 0.2f);
		}
		// Releasing clears the snap target so that it is worked out again on the next idle frame.
		if (Input.GetMouseButtonUp(0) == true) {
			mousedown = false;
			closestBox = -1;
		}
		// Momentum decays by 10% per frame.
		momentumX = Mathf.Lerp(momentumX, 0f, 0.1f);

		if (ignoreInput == true) {
			ignoreInput = false;
			return;
		}
		if (buyBackItem >= 0) {
			// A tap on the top strip cancels the buy-back; a tap on the item area, when not
			// dragging, pays its sale value, takes it off the latest portrait's earnings stats,
			// reports it and puts it back in the inventory.
			if (pbs.hudcontrol.testCentralAreaTapped2(sellPanelX + sellPanelWidth/2f, sellPanelY + 50f * yoff, itemWidth, 64f) == true) {
				buyBackItem = -1;
				pbs.hudcontrol.setHudActive();
			} else if (dragging == false && pbs.hudcontrol.testCentralAreaTapped2(sellPanelX + sellPanelWidth/2f, sellPanelY + 300f * yoff, itemWidth, 200f * yoff) == true) {
				pbs.hudcontrol.spendCoins(pbs.hudcontrol.getObjectSaleValue(-1, soldItemsID[buyBackItem], soldItemsType[buyBackItem]));
				pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALEARNEDFROMSALES] -= pbs.hudcontrol.getObjectSaleValue(-1, soldItemsID[buyBackItem], soldItemsType[buyBackItem]);
				pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALEARNED] -= pbs.hudcontrol.getObjectSaleValue(-1, soldItemsID[buyBackItem], soldItemsType[buyBackItem]);
				pbs.swrve.sendCustomEvent("VT.ECONOMY.BUYBACK_ITEM", "itemId", "" + pbs.hudcontrol.getObjectStringID(soldItemsID[buyBackItem], soldItemsType[buyBackItem]), "coinLevel", "" + pbs.hudcontrol.getObjectSaleValue(-1, soldItemsID[buyBackItem], soldItemsType[buyBackItem]));

				pbs.hudcontrol.addObjectToInventory((HUDControl.UIObjectID) soldItemsID[buyBackItem], soldItemsType[buyBackItem], false, soldItemsColor[buyBackItem]);
				// Removes the entry by shifting the later ones down; removing index 1 of 4 moves
				// entries 2 and 3 to 1 and 2.
				for (int i = buyBackItem; i < totalBuyBacks-1; i++) {
					soldItemsID[i] = soldItemsID[i+1];
					soldItemsType[i] = soldItemsType[i+1];
					soldItemsColor[i] = soldItemsColor[i+1];
				}
				totalBuyBacks--;
				if (totalBuyBacks <= 0) {
					totalBuyBacks = 0;
				}
				buyBackItem = -1;
				totalXScroll = 0f;
				pbs.sfx.playSoundFX(SoundFXController.fx.SFX_CASH);
				saveSoldItems();
			}
		}
		if (sellItemID >= 0) {
			// The top strip cancels the pending sale; the item area confirms it.
			if (pbs.hudcontrol.testCentralAreaTapped2(sellPanelX + sellPanelWidth/2f, sellPanelY + 50f * yoff, itemWidth, 64f) == true) {
				sellItemID = -1;
				sellItem.gameObject.SetActive(false);
				sellItemID = -1;
				sellOnlyText.gameObject.SetActive(false);
				pbs.hudcontrol.setHudActive();
			} else if ((pbs.hudcontrol.testCentralAreaTapped2(sellPanelX + sellPanelWidth / 2f, sellPanelY + 250f * yoff, itemWidth, 200f * yoff) == true)) {
				// When all 64 buy-back slots are full, the sale still goes through but is not
				// recorded for buy-back.
				if (totalBuyBacks < soldItemsID.Length) {
					// Fruit and veg only raise a per-type counter and never enter the buy-back
					// list.
					if (sellItemID == (int) HUDControl.UIObjectID.FRUITVEG) {
						UnityEngine.Debug.Log("Sold Fruit & Veg Type " + sellItemType);
						soldFruitAndVeg[sellItemType] ++;
						pbs.swrve.sendCustomEvent("VT.FOOD.SELL_FOOD", "itemId", pbs.hudcontrol.getObjectStringID((int) HUDControl.UIObjectID.FRUITVEG, sellItemType));

					} else {
						soldItemsID[totalBuyBacks] = sellItemID;
						soldItemsType[totalBuyBacks] = sellItemType;
						soldItemsColor[totalBuyBacks] = sellItemColor;
						pbs.swrve.sendCustomEvent("VT.ECONOMY.SELL_ITEM", "itemId", pbs.hudcontrol.getObjectStringID(sellItemID, sellItemType), "coinLevel", "" + pbs.hudcontrol.getObjectSaleValue (-1, sellItemID, sellItemType));

						totalBuyBacks++;
					}
					// Saves only the buy-back list; fruit-and-veg counts are saved only through
					// saveSoldFruitAndVeg.
					saveSoldItems();
				}
				pbs.tutorialControl.setTutorialPoint(38);
				pbs.hudcontrol.consumeTool(sellItemPos);
				pbs.hudcontrol.addToCoins(pbs.hudcontrol.getObjectSaleValue(-1, sellItemID, sellItemType));
				pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALEARNEDFROMSALES] += pbs.hudcontrol.getObjectSaleValue(-1, sellItemID, sellItemType);
				pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, PortraitGrabber.TOTALEARNED] += pbs.hudcontrol.getObjectSaleValue(-1, sellItemID, sellItemType);
				sellItem.gameObject.SetActive(false);
				sellItemID = -1;
				sellOnlyText.gameObject.SetActive(false);
				pbs.hudcontrol.setHudActive();
				pbs.sfx.playSoundFX(SoundFXController.fx.SFX_CASH);
				// Returning here keeps the confirming tap from also reaching the shopkeeper checks
				// below.
				return;
			}
		}

		// Shopkeeper taps are ignored during dialogue, while other UI is active or while the
		// player is entering a house.
		if (pbs.speechDialogOn == true || pbs.hudcontrol.uiIsActive2() == true || pbs.playerEntersHousePhase > 0) {
			return;
		}

		// Talks on a release tap within 6 units of the seller, or at once while the phase is 0;
		// each talk moves the saved phase on and closes the sell UI.
		if ((pbs.testTapOnObject(storeSeller.transform.position, 6f) != -1 && (Input.GetMouseButtonUp(0))) || storeSellerTalkPhase == 0) {
			storeSeller.initTalkToPlayer(storeSellerTalkPhase);
			Vector3 tp = storeSeller.gameObject.transform.position;
			// The speech camera target sits beside the seller, to +x here and to -x for the buyer.
			tp.x += 4f;
			tp.z -= 2f;
			pbs.interiorSpeechTarget = tp;
			pbs.npcTarget = storeSeller.gameObject;
			storeSeller.characterName = "Felix Middlesome";
			storeSellerTalkPhase ++;
			PreviewLabs.PlayerPrefs.SetInt("storeSellerTalk", storeSellerTalkPhase);
			pbs.playMaleOrFemaleHmmm(storeSeller.cg, 1);
			closeSellUI();
			pbs.dialogSpeechControl.testDialogNeeded(20f);
		}
		// Same as the seller, but only on a tap and without closing the sell UI.
		if (pbs.testTapOnObject(storeBuyer.transform.position, 6f) != -1 && (Input.GetMouseButtonUp(0))) {
			storeBuyer.initTalkToPlayer(storeBuyerTalkPhase);
			Vector3 tp = storeBuyer.gameObject.transform.position;
			tp.x -= 4f;
			tp.z -= 2f;
			pbs.interiorSpeechTarget = tp;
			pbs.npcTarget = storeBuyer.gameObject;
			storeBuyer.characterName = "Oscar Comfortola";
			Debug.Log("Init Talk To Bank Teller");
			storeBuyerTalkPhase ++;
			PreviewLabs.PlayerPrefs.SetInt("storeBuyerTalk", storeBuyerTalkPhase);
			pbs.playMaleOrFemaleHmmm(storeBuyer.cg, 2);
			pbs.dialogSpeechControl.testDialogNeeded(20f);
		}
		
	}
	
	/// <summary>
	/// Hides the panel texts and the item and drops the pending sale; with sellOpen false, Update
	/// slides the panel off over the next frames.
	/// </summary>
	public void closeSellUI() {
		sellActivated = false;
		sellOpen = false;
		sellText.gameObject.SetActive(false);
		sellOnlyText.gameObject.SetActive(false);
		buyBackText.gameObject.SetActive(false);
		sellItem.gameObject.SetActive(false);
		sellItemID = -1;
		pbs.resetMouse();
	}
	
	public void initStoreHolders() {
		storeBuyer.cg.GetComponent<Animation>().CrossFade("idlemove");
		storeSeller.cg.GetComponent<Animation>().CrossFade("idlemove");
	}
	
	/// <summary>
	/// Always reports no tap.
	/// </summary>
	public bool testTapOnStoreHolders() {
		
		return false;
	}
	
	/// <summary>
	/// Uses immediate-mode GUI calls, so it must run inside a Unity OnGUI pass. With xoff 1, the
	/// open panel sits at x 694 and is about 333 pixels wide.
	/// </summary>
	public void drawSellPanel() {
		sellPanelX = 150f * xoff + 544f * xoff + sellPanelXScroll;
		sellPanelY = 24f * yoff;
		sellPanelWidth = 512f * xoff * 0.65f;
		sellPanelHeight = 745f * yoff * 0.65f;
		cancelButton.pixelInset = new Rect(sellPanelX + (sellPanelWidth - 128f * xoff)/2f, sellPanelY + 20f * yoff, 128f*xoff, 50f * yoff);
		if (sellOpen == true) {
			sellOnlyText.pixelOffset = new Vector2(sellPanelX + sellPanelWidth/2f, sellPanelY + 170f * yoff);
			// The drag prompt shows only when nothing is waiting to be sold or bought back.
			if (sellItemID == -1 && buyBackItem == -1) {
				sellText.text = "Drag Item\nTo Sell\nHERE";
				
				sellText.pixelOffset = new Vector2(sellPanelX + sellPanelWidth/2f, sellPanelY + 380f * yoff);
				sellText.gameObject.SetActive(true);
				sellOnlyText.gameObject.SetActive(false);
				cancelButton.gameObject.SetActive(false);
			} else {
				sellText.gameObject.SetActive(false);
			}

			if (sellOnlyTime > Time.time) {
				sellOnlyText.text = "You can't sell\nthis item!";
				sellOnlyText.gameObject.SetActive(true);
			}
			if (sellItemID >= 0) {
				sellOnlyText.text = "Sell this item\nfor " + pbs.hudcontrol.getObjectSaleValue(-1, sellItemID, sellItemType) + " coins?";
				sellOnlyText.gameObject.SetActive(true);
				sellItem.pixelInset = new Rect(sellPanelX + sellPanelWidth/2f - itemWidth/2f, sellPanelY + 240f * yoff, itemWidth, itemHeight);
				sellItem.gameObject.SetActive(true);
				cancelButton.gameObject.SetActive(true);

			} else {
				sellItem.gameObject.SetActive(false);
			}
			if (buyBackItem >= 0) {
				sellOnlyText.text = "Buy back this item\nfor " + pbs.hudcontrol.getObjectSaleValue(-1, soldItemsID[buyBackItem], soldItemsType[buyBackItem]) + " coins?";
				sellItem.pixelInset = new Rect(sellPanelX + sellPanelWidth/2f - itemWidth/2f, sellPanelY + 240f * yoff, itemWidth, itemHeight);
				sellOnlyText.gameObject.SetActive(true);
				sellItem.gameObject.SetActive(true);
				// The buy-back texture is set here every frame, while a pending sale's texture is
				// set once in attemptToSellItem.
				sellItem.texture = pbs.hudcontrol.getToolTexture(soldItemsID[buyBackItem], soldItemsType[buyBackItem]);
				cancelButton.gameObject.SetActive(true);
			}
			// The row start follows totalXScroll, and the box rectangles are relative to the GUI
			// group opened below.
			buyBackBoxStartX = 100f * xoff + totalXScroll;
			if (pbs.getIsIpad() == true) {
				buyBackBoxStartY = 500f*yoff;
			} else {
				buyBackBoxStartY = 400f*yoff;
			}
			buyBackBoxWidth = 108f * xoff;
			buyBackBoxHeight = 108f * yoff;

			float iwidth = 80f;
						
			Rect boxRect = new Rect(buyBackBoxStartX, buyBackBoxStartY, buyBackBoxWidth, buyBackBoxHeight);
			Rect iconRect = new Rect(buyBackBoxStartX + (buyBackBoxWidth-iwidth)/2f, buyBackBoxStartY + (buyBackBoxWidth-iwidth)/2f, iwidth, iwidth);
			// The row is drawn, and its boxes take taps, only when nothing is pending and no
			// "can't sell" message is showing.
			if (sellItemID == -1 && buyBackItem == -1 && sellOnlyTime < Time.time) {
				GUI.BeginGroup(new Rect(sellPanelX + 14f * xoff, 0, 500, 2000));
				for (int i = 0; i < totalBuyBacks; i++) {
					GUI.DrawTexture(boxRect, buyBackBox.texture);
					GUI.color = pbs.townFeatureUI.getIconColor(soldItemsColor[i]);
					GUI.DrawTexture(iconRect, pbs.hudcontrol.getToolTexture(soldItemsID[i], soldItemsType[i]));
					GUI.color = Color.white;
					// The tap test adds the group origin back to the box x and uses a fixed y; a
					// drag never selects a box.
					if (dragging == false && pbs.hudcontrol.testAreaTapped2(sellPanelX + 14f * xoff + boxRect.x, 100f * yoff, boxRect.width, boxRect.height) == true) {
						if (pbs.hudcontrol.getObjectSaleValue(-1, soldItemsID[i], soldItemsType[i]) > pbs.hudcontrol.coins) {
							pbs.hudcontrol.showMessage("You can't afford to buy this back!", 3f, false);
						} else {
							Debug.Log("Tap on buy back box " + i);
							buyBackItem = i;
						}
					} 
					// Each next box is placed xgap to the right.
					boxRect.x += xgap;
					iconRect.x += xgap;
				}
				GUI.EndGroup();
			}
			// The buy-back label shows only when there are sold items and nothing is pending.
			if (totalBuyBacks > 0 && sellItemID == -1 && buyBackItem == -1) {
				buyBackText.pixelOffset = new Vector2(sellPanelX + sellPanelWidth/2f, sellPanelY + 56f * yoff);
				buyBackText.gameObject.SetActive(true);
			} else {
				buyBackText.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// c is the inventory slot, col a colour index and used a use count. The item is recorded as
	/// pending, then refused when its sale value is 0, when it is a seed bag, when it has been used
	/// or when its slot is flagged in uiIconIsFedex. A refused item clears sellItemID and shows the
	/// message for 2 seconds.
	/// </summary>
	public void attemptToSellItem(int c, int id, int type, int col, int used) {
		sellItemID = id;
		sellItemType = type;
		sellItemPos = c;
		sellItemColor = col;
		sellItem.texture = pbs.hudcontrol.getToolTexture(id, sellItemType);
		sellItem.color = pbs.townFeatureUI.getIconColor(col);
		// for dup colors pull them up
		if (sellItem.color.r == 1 && sellItem.color.g == 1 && sellItem.color.b == 1) {
			// A white tint is replaced with mid-grey.
			sellItem.color = new Color(0.5f,0.5f,0.5f);
		}
		Debug.Log("sellItem color = " + sellItem.color);

		if (pbs.hudcontrol.getObjectSaleValue (c, sellItemID, sellItemType) == 0 || sellItemID == (int) HUDControl.UIObjectID.SEED_BAG || used > 0 ||  pbs.hudcontrol.uiIconIsFedex[c] > 0) {
			sellItemID = -1;
			sellOnlyTime = Time.time + 2f;
		}
		ignoreInput = true;
	}

	/// <summary>
	/// Encodes the list as chars: first the count + 1, then for each entry its id, type and colour,
	/// each + 1. Entries (5,0,3) and (7,1,-1) encode as 3,6,1,4,8,2,0. The string keeps all 1024
	/// chars, and the unused tail is '\0'.
	/// </summary>
	public void saveSoldItems() {
		char[] chrs = new char[1024];
		int chrpos = 0;
		if (totalBuyBacks < 0) {
			totalBuyBacks = 0;
		}
		chrs[chrpos] = (char)(totalBuyBacks + 1); 
		chrpos ++;
		for (int i = 0; i < totalBuyBacks; i++) {
			chrs[chrpos + 0] = (char) (soldItemsID[i] + 1);
			chrs[chrpos + 1] = (char) (soldItemsType[i] + 1);
			chrs[chrpos + 2] = (char) (soldItemsColor[i] + 1);
			chrpos += 3;
		}
		chrs[chrpos] = '\0';
		chrs[chrpos+1] = '\0';
		string newstr = new string(chrs);
		PreviewLabs.PlayerPrefs.SetString("SoldItems", newstr);
	}
	
	/// <summary>
	/// Reverses saveSoldItems. An empty string leaves the current list as it is.
	/// </summary>
	public void loadSoldItems() {
		int chrpos = 0;
		char[] chrs = new char[1024];
		string str = PreviewLabs.PlayerPrefs.GetString("SoldItems");
		if (str != null) {
			if (str.Length == 0) {
				Debug.Log("Sold items length = zero!!");
				return;
			}
			chrs = str.ToCharArray();
			totalBuyBacks = chrs[chrpos] - 1;
			chrpos += 1;
			for (int i = 0; i < totalBuyBacks; i++) {
				soldItemsID[i] = (int)chrs[chrpos + 0] - 1;
				soldItemsType[i] = (int)chrs[chrpos + 1] - 1;
				soldItemsColor[i] = (int)chrs[chrpos + 2] - 1;
				chrpos += 3;
			}
		}
	}

	/// <summary>
	/// Stores the first six counts, each + 1, as one char each under "SoldFAV".
	/// </summary>
	public void saveSoldFruitAndVeg() {
		char[] chrs = new char[1024];
		int chrpos = 0;
		Debug.Log ("SAVE SOLD F AND V");
		for (int i = 0; i < 6; i ++) {
			chrs[chrpos] = (char) (soldFruitAndVeg[i] + 1);
			chrpos ++;
		}
		chrs[chrpos] = '\0';
		chrs[chrpos+1] = '\0';
		string newstr = new string(chrs);
		PreviewLabs.PlayerPrefs.SetString("SoldFAV", newstr);
	}
	
	/// <summary>
	/// Reverses saveSoldFruitAndVeg for the first six types.
	/// </summary>
	public void loadSoldFruitAndVeg() {
		int chrpos = 0;
		char[] chrs = new char[1024];
		Debug.Log ("LOAD SOLD F AND V");
		string str = PreviewLabs.PlayerPrefs.GetString("SoldFAV");
		if (str != null) {
			if (str.Length == 0) {
				Debug.Log("Sold items length = zero!!");
				return;
			}
			chrs = str.ToCharArray();
			for (int i = 0; i < 6; i++) {
				soldFruitAndVeg[i] = (int) chrs[chrpos] - 1;
				chrpos ++;
			}
		}
	}

	public void closeStore() {
		closeSellUI();
	}

	public int getTotalSoldFood() {
		int total = 0;
		for (int i = 0; i < 6; i++) {
			total += soldFruitAndVeg[i];
		}
		return total;
	}

	public int getTotalSoldFoodType(int type) {
		int total = 0;
		return soldFruitAndVeg[type];
	}

	/// <summary>
	/// Takes one from the lowest-index type that has any; [0,2,1,...] becomes [0,1,1,...]. Returns
	/// false when all six are zero.
	/// </summary>
	public bool consumeSoldFood() {
		for (int i = 0; i < 6; i ++) {
			if (soldFruitAndVeg[i] > 0) {
				soldFruitAndVeg[i] --;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same shift-down removal as the buy-back in Update, but without clamping the count or saving.
	/// </summary>
	void removeSoldItem(int buyBackItem) {
		for (int i = buyBackItem; i < totalBuyBacks-1; i++) {
			soldItemsID[i] = soldItemsID[i+1];
			soldItemsType[i] = soldItemsType[i+1];
			soldItemsColor[i] = soldItemsColor[i+1];
		}
		totalBuyBacks--;
	}

	/// <summary>
	/// Clears the buy-back list and its saved key, reports the total food count as expired, then
	/// zeroes the six fruit-and-veg counters.
	/// </summary>
	public void deleteSoldItems() {
		totalBuyBacks = 0;
		PreviewLabs.PlayerPrefs.DeleteKey("SoldItems");
		int total = 0;
		for (int i = 0; i < 6; i++) {
			total += soldFruitAndVeg[i];
		}
		pbs.swrve.sendCustomEvent("VT.FOOD.EXPIRE", "amount", "" + total, "inventory", "0");

		for (int i = 0; i < 6; i++) {
			soldFruitAndVeg[i] = 0;
		}
	}

}

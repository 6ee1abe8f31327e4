/*
 * Animates menus sliding off the bottom of the screen, one frame at a time, and lays out several
 * menus whose positions follow that slide. closeMenu starts a close by moving the menu from
 * menuOpen to menuClose. updateMenuClose then eases that menu's entry in menuYPos toward
 * -Screen.height each frame, and once it is nearly there it clears menuClose and opens any menu
 * queued in menuOpenPending. The pause and town hall layouts use pixelInset rectangles, which are
 * measured from the screen bottom, and they are re-laid out on every close frame so their buttons
 * move with the panel. The coins menu is drawn with immediate-mode GUI instead, and it also shows
 * the timed message set by setRestoreMessage.
 */
using UnityEngine;
using System;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public partial class MenuControl : MonoBehaviour {
	
	/// <summary>
	/// Lerp with factor 0.2 closes a fifth of the remaining gap each frame and never lands exactly
	/// on the target, so each case stops once it is within 32 pixels. With Screen.height 1000 and a
	/// start of 0, the gap is 1000·0.8^n: 200 after 7 frames and about 28 after 16, when the close
	/// finishes. Without the threshold, menuClose would never return to NO_MENU and a pending menu
	/// would never open.
	/// </summary>
	private void updateMenuClose()
	{
		switch(menuClose)
		{
			// The screenshot menu keeps its own slot in menuYPos, indexed by the enum value, not
			// slot 0. Every element is re-placed from that slot each frame, so the whole panel
			// slides as one.
			case Menus.SCREENSHOT_MENU:
				menuYPos[(int)menuClose] = Mathf.Lerp(menuYPos[(int)menuClose], -Screen.height, 0.2f);

                menuTextures[(int)menuClose].pixelInset = new Rect(menuXPos, menuYPosStop + menuYPos[(int)menuClose], menuWidth, menuHeight);
                screenShot.pixelInset = new Rect(menuXPos + menuWidth / 4f, menuYPosStop + menuYPos[(int)menuClose] + 190 * yoff, menuWidth / 2f, menuHeight / 2f);

                menuTextures[(int)menuClose].enabled = true;
                menuTitle.pixelInset = new Rect(menuXPos + (menuWidth - uiTitleWidth) * 0.5f, menuYPosStop + menuYPos[(int)menuClose] + menuHeight - 54 * yoff, uiTitleWidth, uiTitleHeight);

                facebookButton.pixelInset = new Rect(menuXPos + (menuWidth - facebookButtonWidth) * 0.5f, menuYPosStop + menuYPos[(int)menuClose] + 40 * yoff, facebookButtonWidth, facebookButtonHeight);
                twitterButton.pixelInset = new Rect(menuXPos + ((menuWidth - facebookButtonWidth) * 0.75f), menuYPosStop + menuYPos[(int)menuClose] + 40 * yoff, facebookButtonWidth, facebookButtonHeight);

                screenShotFrame.pixelInset = new Rect(menuXPos + menuWidth / 4f - 8 * xoff, menuYPosStop + menuYPos[(int)menuClose] + 190 * yoff - 8 * yoff, menuWidth / 2f + 16 * xoff, menuHeight / 2f + 16 * yoff);

                // The Facebook controls are reset on every close frame, so the menu reopens with
                // the post button showing and neither post flag left set.
                postingToFacebook.gameObject.SetActive(false);
                facebookButton.gameObject.SetActive(true);

                postToTwitter = false;
	            postToFacebook = false;
	            enterMessageY = menuYPosStop + menuYPos[(int)menuClose] + 170 * yoff;

	            // On the frame that finishes the close, the screenshot and its frame are pushed to
	            // y -10000 so they stay out of view after the panel has gone.
	            if (menuYPos[(int)menuClose] < -Screen.height + 32)
				{
	                screenShot.pixelInset = new Rect(menuXPos + menuWidth / 4f, -10000f, menuWidth / 2f, menuHeight / 2f);
                    screenShotFrame.pixelInset = new Rect(menuXPos + menuWidth / 4f - 8 * xoff, -10000, menuWidth / 2f + 16 * xoff, menuHeight / 2f + 16 * yoff);
                    menuClose = Menus.NO_MENU;
					// A queued menu opens only after the current one has fully left, so two panels
					// never slide at the same time.
					if(menuOpenPending != Menus.NO_MENU)
					{
						menuOpen = menuOpenPending;
						pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
						menuOpenPending = Menus.NO_MENU;
					}
				}
			break;
			// Only slot 0 is moved here. drawCoinsMenu reads menuYPos[0], so its panel follows
			// this slide whenever it is drawn.
			case Menus.COINS_MENU:
				menuYPos[0] = Mathf.Lerp(menuYPos[0], -Screen.height, 0.2f);
				if(menuYPos[0] < -Screen.height + 32)
				{
					menuClose = Menus.NO_MENU;
					if(menuOpenPending != Menus.NO_MENU)
					{
						menuOpen = menuOpenPending;
						pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
						menuOpenPending = Menus.NO_MENU;
					}
				}
			break;
			// These menus all share slot 0 and need nothing beyond the position update and the
			// hand-off to any pending menu.
			case Menus.SUPPORT_MENU:
            case Menus.FACEBOOK_MENU:
            case Menus.FOOD_MENU:
            case Menus.FIVE_OCLOCK_TEST_MENU:
            case Menus.TOWN_BEAUTY_MENU:
            case Menus.FACEBOOK_LINKED_MENU:
            case Menus.TIME_CHEAT_MENU:
            case Menus.VERSIONING_MENU:
				menuYPos[0] = Mathf.Lerp(menuYPos[0], -Screen.height, 0.2f);
                if (menuYPos[0] < -Screen.height + 32) {
                    menuClose = Menus.NO_MENU;
                    if (menuOpenPending != Menus.NO_MENU) {
						menuOpen = menuOpenPending;
						pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
						menuOpenPending = Menus.NO_MENU;
					}
				}
			break;
			case Menus.SETTINGS_MENU: 
				menuYPos[0] = Mathf.Lerp(menuYPos[0], -Screen.height, 0.2f);
				// The draw routine runs on every frame of the slide so that its pixelInset
				// rectangles are rebuilt from the falling menuYPos[0]. Otherwise the buttons would
				// stay where the menu was open.
				drawSettingsMenu();
				if(menuYPos[0] < -Screen.height + 32)
				{
					menuClose = Menus.NO_MENU;
					if(menuOpenPending != Menus.NO_MENU)
					{
						menuOpen = menuOpenPending;
						pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
						menuOpenPending = Menus.NO_MENU;
					}
				}
			break;
			case Menus.POPUP_MENU:
                // menuYPosStop is reset for the popup, and the popup then slides on its own slot,
                // like the screenshot menu.
                menuYPosStop = 100 * yoff;
				menuYPos[(int)menuClose] = Mathf.Lerp(menuYPos[(int)menuClose], -Screen.height, 0.2f);
				if(menuYPos[(int)menuClose] < -Screen.height + 32)
				{
					menuClose = Menus.NO_MENU;
					if(menuOpenPending != Menus.NO_MENU)
					{
						menuOpen = menuOpenPending;
						pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
						menuOpenPending = Menus.NO_MENU;
					}
				}
			break;
			case Menus.TOWNHALL_MENU:
				menuYPos[0] = Mathf.Lerp(menuYPos[0], -Screen.height, 0.2f);
				drawTownHallMenu();
				if(menuYPos[0] < -Screen.height + 32)
				{
					menuClose = Menus.NO_MENU;
					// From this case on, menus also turn the HUD back on when they finish closing.
					// The settings, coins, popup, pause, ordinance, screenshot and grouped support
					// menus leave the HUD as it is.
					pbs.hudcontrol.turnOnHUD();
					if(menuOpenPending != Menus.NO_MENU)
					{
						menuOpen = menuOpenPending;
						pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
						menuOpenPending = Menus.NO_MENU;
					}
				}
			break;
			case Menus.PREVIOUS_MAYORS_MENU:
				menuYPos[0] = Mathf.Lerp(menuYPos[0], -Screen.height, 0.2f);
				if(menuYPos[0] < -Screen.height + 32)
				{
					menuClose = Menus.NO_MENU;
					pbs.hudcontrol.turnOnHUD();
					if(menuOpenPending != Menus.NO_MENU)
					{
						menuOpen = menuOpenPending;
						pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
						menuOpenPending = Menus.NO_MENU;
					}
				}
			break;
			case Menus.TOWN_STATS_MENU:
				menuYPos[0] = Mathf.Lerp(menuYPos[0], -Screen.height, 0.2f);
				if(menuYPos[0] < -Screen.height + 32)
				{
					menuClose = Menus.NO_MENU;
					pbs.hudcontrol.turnOnHUD();
					if(menuOpenPending != Menus.NO_MENU)
					{
						menuOpen = menuOpenPending;
						pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
						menuOpenPending = Menus.NO_MENU;
					}
				}
			break;
			case Menus.HELP_MENU:
				menuYPos[0] = Mathf.Lerp(menuYPos[0], -Screen.height, 0.2f);
				if(menuYPos[0] < -Screen.height + 32)
				{
					menuClose = Menus.NO_MENU;
					pbs.hudcontrol.turnOnHUD();
					if(menuOpenPending != Menus.NO_MENU)
					{
						menuOpen = menuOpenPending;
						pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
						menuOpenPending = Menus.NO_MENU;
					}
				}
			break;
			case Menus.CAPITAL_PROJECTS_MENU:
				menuYPos[0] = Mathf.Lerp(menuYPos[0], -Screen.height, 0.2f);
				if(menuYPos[0] < -Screen.height + 32)
				{
					menuClose = Menus.NO_MENU;
					pbs.hudcontrol.turnOnHUD();
					if(menuOpenPending != Menus.NO_MENU)
					{
						menuOpen = menuOpenPending;
						pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
						menuOpenPending = Menus.NO_MENU;
					}
				}
			break;
			case Menus.BANK_BALANCE_MENU:
				menuYPos[0] = Mathf.Lerp(menuYPos[0], -Screen.height, 0.2f);
				drawBankBalanceMenu();
				if(menuYPos[0] < -Screen.height + 32)
				{
					menuClose = Menus.NO_MENU;
					pbs.hudcontrol.turnOnHUD();
					if(menuOpenPending != Menus.NO_MENU)
					{
						menuOpen = menuOpenPending;
						pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
						menuOpenPending = Menus.NO_MENU;
					}
				}
			break;
			case Menus.TUTORIAL_MENU:
				menuYPos[0] = Mathf.Lerp(menuYPos[0], -Screen.height, 0.2f);
				if(menuYPos[0] < -Screen.height + 32)
				{
					menuClose = Menus.NO_MENU;
					pbs.hudcontrol.turnOnHUD();
					if(menuOpenPending != Menus.NO_MENU)
					{
						menuOpen = menuOpenPending;
						pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
						menuOpenPending = Menus.NO_MENU;
					}
				}
			break;
			case Menus.REVIEW_MENU:
            case Menus.MESSAGE_SUMMARY_MENU:
				menuYPos[0] = Mathf.Lerp(menuYPos[0], -Screen.height, 0.2f);
				if(menuYPos[0] < -Screen.height + 32)
				{
					menuClose = Menus.NO_MENU;
					pbs.hudcontrol.turnOnHUD();
					if(menuOpenPending != Menus.NO_MENU)
					{
						menuOpen = menuOpenPending;
						pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
						menuOpenPending = Menus.NO_MENU;
					}
				}
			break;
            case Menus.ADOPTION_WOMAN_MENU:
				menuYPos[0] = Mathf.Lerp(menuYPos[0], -Screen.height, 0.2f);
				drawAdoptionWomanMenu();
				if(menuYPos[0] < -Screen.height + 32)
				{
					menuClose = Menus.NO_MENU;
					pbs.hudcontrol.turnOnHUD();
					if(menuOpenPending != Menus.NO_MENU)
					{
						menuOpen = menuOpenPending;
						pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
						menuOpenPending = Menus.NO_MENU;
					}
				}
			break;
            case Menus.SUCCESSOR_MENU:
                menuYPos[0] = Mathf.Lerp(menuYPos[0], -Screen.height, 0.2f);
                drawSuccessorMenu();
                if (menuYPos[0] < -Screen.height + 32) {
                    menuClose = Menus.NO_MENU;
                    pbs.hudcontrol.turnOnHUD();
                    if (menuOpenPending != Menus.NO_MENU) {
                        menuOpen = menuOpenPending;
                        pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
                        menuOpenPending = Menus.NO_MENU;
                    }
                }
                break;
            case Menus.PAUSE_MENU:
                menuYPos[0] = Mathf.Lerp(menuYPos[0], -Screen.height, 0.2f);
                drawPauseMenu();
                if(menuYPos[0] < -Screen.height + 32) {
                    menuClose = Menus.NO_MENU;
                    if(menuOpenPending != Menus.NO_MENU) {
                        menuOpen = menuOpenPending;
                        pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
                        menuOpenPending = Menus.NO_MENU;
                    }
                }
                break;
            case Menus.ORDINANCE_MENU:
                menuYPos[0] = Mathf.Lerp(menuYPos[0], -Screen.height, 0.2f);
                drawOrdinanceMenu();
                if(menuYPos[0] < -Screen.height + 32) {
                    menuClose = Menus.NO_MENU;
                    if(menuOpenPending != Menus.NO_MENU) {
                        menuOpen = menuOpenPending;
                        pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
                        menuOpenPending = Menus.NO_MENU;
                    }
                }
                break;
		}
	}

    /// <summary>
    /// Starts a close. menuOpen is cleared and menuClose is set, so on the next frame
    /// updateMenuClose takes over the animation. Clearing menuActivated to -1 and resetting the
    /// mouse keeps a press from carrying over to whatever is under the menu.
    /// </summary>
    private void closeMenu(Menus menu) {
        menuOpen = Menus.NO_MENU;
        menuClose = menu;
        pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_IN);
        pbs.hudcontrol.menuActivated = -1;
        pbs.resetMouse();
    }
    
    // Pause menu
    private void drawPauseMenu() {
        // pixelInset y counts upward from the screen bottom, so adding menuYPos[0] (negative while
        // closing) lowers every element with the panel.
        menuTextures[0].pixelInset = new Rect(menuXPos, menuYPosStop + menuYPos[0], menuWidth, menuHeight);

        // The title is 226 wide, so subtracting half of that (113) centres it on the panel's
        // midline.
        float menuX = menuXPos + menuWidth * 0.5f - 113 * xoff;
        float menuY = menuYPosStop + menuYPos[0] + 460 * yoff;

        pauseMenuMenuTitle.pixelInset = new Rect(menuX, menuY, 226 * xoff, 48 * yoff);
        pauseMenuMenuTitle.enabled = true;

        // The buttons form a 2×2 grid of 220×200 cells. Left cells start 230 left of centre and
        // right cells 10 right of it, which leaves a 20-pixel gap that straddles the midline. The
        // rows sit at 20 and 230 above the panel base, with the title above them at 460.
        menuX = menuXPos + menuWidth * 0.5f - 230 * xoff;
        menuY = menuYPosStop + menuYPos[0] + 230 * yoff;
        pauseMenuSettingsButton.pixelInset = new Rect(menuX, menuY, 220 * xoff, 200 * yoff);
        pauseMenuSettingsButton.enabled = true;
        // A 128-wide icon inset by 46 leaves 46 on each side of the 220-wide button, which centres
        // it.
        pauseMenuSettingsIcon.pixelInset = new Rect(menuX + 46 * xoff, menuY + 20 * yoff, 128 * xoff, 128 * yoff);
        pauseMenuSettingsIcon.enabled = true;
        pauseMenuSettingsTitle.pixelInset = new Rect(menuX + 8 * xoff, menuY + 170 * yoff, 200 * xoff, 25 * yoff);
        pauseMenuSettingsTitle.enabled = true;

        menuX = menuXPos + menuWidth * 0.5f + 10 * xoff;
        menuY = menuYPosStop + menuYPos[0] + 230 * yoff;
        pauseMenuCoinsButton.pixelInset = new Rect(menuX, menuY, 220 * xoff, 200 * yoff);
        pauseMenuCoinsButton.enabled = true;
        // The coins icon is twice as wide as the others (256), so it starts left of the button and
        // overhangs both sides.
        pauseMenuCoinsIcon.pixelInset = new Rect(menuX - 16 * xoff, menuY + 20 * yoff, 256 * xoff, 128 * yoff);
        pauseMenuCoinsIcon.enabled = true;
        pauseMenuCoinsTitle.pixelInset = new Rect(menuX + 8 * xoff, menuY + 170 * yoff, 200 * xoff, 25 * yoff);
        pauseMenuCoinsTitle.enabled = true;

        menuX = menuXPos + menuWidth * 0.5f - 230 * xoff;
        menuY = menuYPosStop + menuYPos[0] + 20 * yoff;
        pauseMenuHelpButton.pixelInset = new Rect(menuX, menuY, 220 * xoff, 200 * yoff);
        pauseMenuHelpButton.enabled = true;
        pauseMenuHelpIcon.pixelInset = new Rect(menuX + 46 * xoff, menuY + 20 * yoff, 128 * xoff, 128 * yoff);
        pauseMenuHelpIcon.enabled = true;
        pauseMenuHelpTitle.pixelInset = new Rect(menuX + 8 * xoff, menuY + 170 * yoff, 200 * xoff, 25 * yoff);
        pauseMenuHelpTitle.enabled = true;

        menuX = menuXPos + menuWidth * 0.5f + 10 * xoff;
        menuY = menuYPosStop + menuYPos[0] + 20 * yoff;
        pauseMenuSocialButton.pixelInset = new Rect(menuX, menuY, 220 * xoff, 200 * yoff);
        pauseMenuSocialButton.enabled = true;
        pauseMenuSocialIcon.pixelInset = new Rect(menuX + 46 * xoff, menuY + 20 * yoff, 128 * xoff, 128 * yoff);
        pauseMenuSocialIcon.enabled = true;
        pauseMenuSocialTitle.pixelInset = new Rect(menuX + 8 * xoff, menuY + 170 * yoff, 200 * xoff, 25 * yoff);
        pauseMenuSocialTitle.enabled = true;
    }

	/// <summary>
	/// The timeout is absolute. For example, setRestoreMessage(m, 3) called at Time.time 12 keeps
	/// the message on screen until 15. After that drawCoinsMenu ignores it even though
	/// restoreMessageOn stays true.
	/// </summary>
	private void setRestoreMessage(string mes, float time)
	{
	    restoreMessage = mes;
		restoreMessageTimeout = Time.time + time;
		restoreMessageOn = true;
	}

    // Coins menu
    private void drawCoinsMenu()
    {
        // The panel is centred vertically. With Screen.height 800 and menuHeight 600, menuYPosStop
        // is 100.
        menuYPosStop = (Screen.height - menuHeight) / 2f;

        // Immediate-mode GUI measures y from the top, so the bottom-up panel position is flipped.
        // Continuing the example, menuYPos[0] = 0 gives y = 800 − 100 − 600 = 100. As menuYPos[0]
        // goes negative, y grows and the panel moves down.
        float y = Screen.height - (menuYPosStop + menuYPos[0]) - menuHeight;

	    float x, yy;
        int temp;
        Rect r;
        // A fresh style is built on every call, and the font size scales with xoff, the same
        // factor used for the other widths.
        GUIStyle tStyle = new GUIStyle();
        tStyle.fontStyle = FontStyle.Normal;
        tStyle.normal.textColor = Color.white;
        tStyle.alignment = TextAnchor.UpperCenter;
        tStyle.font = pbs.hudcontrol.sFont;
        tStyle.fontSize = (int)(30 * xoff);

        r = new Rect(menuXPos, y, menuWidth, menuHeight);
        GUI.DrawTexture(r, menuTextures[0].texture);

        r = new Rect(menuXPos + (menuWidth / 2f) - 128 * xoff, y, 256 * xoff, 48 * yoff);
        GUI.DrawTexture(r, coinsMenuTitle.texture);

	    // While a restore message is active it replaces the whole purchase grid, because the early
	    // return skips everything below.
	    if(restoreMessageOn && restoreMessageTimeout > Time.time)
	    {
		    // A zero-size rect works as an anchor at the horizontal middle. Screen.width / 2 is
		    // integer division, so a width of 1081 gives 540.
		    r = new Rect((float)(Screen.width / 2), y + 100 * yoff, 0, 0);
		    tStyle.fontSize = (int)(28 * xoff);
		    tStyle.normal.textColor = new Color(1f, 1f, 1f, 1f);
		    GUI.Label(r, restoreMessage, tStyle);
		    return;
	    }

        // A purchase in progress also hides the grid, so the tiles cannot be pressed while it is
        // pending.
        if(pbs.iapControl.purchaseInProgress)
		{
			r = new Rect(Screen.width / 2, y + 200 * yoff, 0, 0);
		    tStyle.fontSize = (int)(28 * xoff);
		    tStyle.normal.textColor = new Color(1f, 1f, 1f, 1f);
			GUI.Label(r, "\nPurchase In Progress\n\nPlease Wait...", tStyle);
			return;
		}

        // The restore-purchases graphic is drawn only when isAmazonBuild() returns false. It sits
        // just past the right edge of the panel.
        if(!pbs.isAmazonBuild())
        {
            r = new Rect(menuXPos + menuWidth - 8 * xoff, y + menuHeight / 2 - 20 * yoff, 160 * xoff, 80 * yoff);
		    GUI.DrawTexture(r, restorePurchases);
        }

        // Tiles are drawn inside this group, so their coordinates are relative to a strip that
        // starts 80 below the panel top and is 410 tall. Anything outside that strip is clipped.
        GUI.BeginGroup(new Rect(0, y + (80 * yoff), Screen.width, 410 * yoff));

        float yyy = 0 * yoff;
        float xxx = -340 * xoff;
        int xc = 0;

        // bonusCounter runs for as long as the menu is drawn and drives the bonus label's wobble
        // further down.
        bonusCounter += Time.deltaTime;

        for (temp = 0; temp < 9; temp++)
        {
            // Items 6, 7 and 8 drop out once their PlayerPrefs flag is set. xxx and xc advance
            // only for drawn tiles, so the next item moves up into the freed grid slot.
            if ((temp == 6) && PlayerPrefs.GetBool("LuckyCharm"))
            {
                continue;
            }
            if ((temp == 7) && PlayerPrefs.GetBool("Broker"))
            {
                continue;
            }
            if ((temp == 8) && PlayerPrefs.GetBool("Irrigation"))
            {
                continue;
            }

            // There are three columns, starting 340 left of centre and stepping 224: −340, −116
            // and 108. With 220-wide tiles that leaves a 4-pixel gap between them. Rows move down
            // by 200 because yy = scrollY − yyy and yyy decreases.
            x = (Screen.width / 2) + xxx;
            yy = scrollY - yyy;

            GUI.color = new Color(1f, 1f, 1f, 1f);

            r = new Rect(x, yy, 220 * xoff, 200 * yoff);
            // Each tile stores four floats at index temp·4 (x, flipped y, width, height), so
            // purchaseCoords must hold at least 36 entries. The y is converted to bottom-up with
            // an extra fixed offset, and anything that hit-tests these values must use the same
            // system.
            purchaseCoords[temp * 4] = x;
            purchaseCoords[temp * 4 + 1] = Screen.height - yy - 320 * yoff;
            purchaseCoords[temp * 4 + 2] = r.width;
            purchaseCoords[temp * 4 + 3] = r.height;
            GUI.DrawTexture(r, coinsMenuButtons[0].texture);

            // Item 0 and items 6 and above use a 100×100 icon near the tile's centre. The others
            // use a 200-wide icon.
            if(temp == 0 || temp >= 6)
            {
                r = new Rect(x + 62 * xoff, yy + 50 * yoff, 100 * xoff, 100 * yoff);
                GUI.DrawTexture(r, coinsIcons[temp]);
            }
            else
            {
                r = new Rect(x + 12 * xoff, yy + 50 * yoff, 200 * xoff, 100 * yoff);
                GUI.DrawTexture(r, coinsIcons[temp]);
            }

            // The length of coinAmounts2 limits the text, but coinHeadings2 and coinCosts2 are the
            // arrays indexed here, so they must be at least as long.
            if (temp < pbs.iapControl.coinAmounts2.Length)
            {
                // Each label is drawn twice: first in black offset by 2 pixels, then in the final
                // colour on top, which gives a drop shadow.
                GUI.color = new Color(0f, 0f, 0f, 1f);
                r = new Rect(x + 110 * xoff, yy + 10 * yoff, 0, 60);
                GUI.Label(r, pbs.iapControl.coinHeadings2[temp], tStyle);
                GUI.color = new Color(1f, 1f, 1f, 1f);
                r = new Rect(x + 108 * xoff, yy + 8 * yoff, 0, 60);
                GUI.Label(r, pbs.iapControl.coinHeadings2[temp], tStyle);

                if(pbs.iapControl.bonusActive == temp)
                {
                    // The angle swings ±10 degrees over about 6.3 seconds, and the scale swings
                    // between 0.9 and 1.1 twice as fast. Both pivot on the label's anchor point.
                    float angle = Mathf.Sin(bonusCounter) * 10;
                    float scale = 1.0f + Mathf.Sin(bonusCounter * 2) * 0.1f;
                    GUIUtility.RotateAroundPivot(angle, new Vector2(x + 108 * xoff, yy + 38 * yoff));
                    GUIUtility.ScaleAroundPivot (new Vector2(scale, scale), new Vector2(x + 108 * xoff, yy + 38 * yoff));
                    GUI.color = new Color(0f, 0f, 0f, 1f);
                    r = new Rect(x + 110 * xoff, yy + 40 * yoff, 0, 60);
                    GUI.Label(r, "+ " + pbs.iapControl.bonusAmount + "!", tStyle);
                    GUI.color = new Color(1f, 1f, 0.2f, 1f);
                    r = new Rect(x + 108 * xoff, yy + 38 * yoff, 0, 60);
                    GUI.Label(r, "+ " + pbs.iapControl.bonusAmount + "!", tStyle);
                    // RotateAroundPivot and ScaleAroundPivot change GUI.matrix. Resetting it to
                    // identity keeps the cost label and the later tiles from inheriting the
                    // wobble.
                    GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 0f, 0f), Vector3.one);
                }

                GUI.color = new Color(0f, 0f, 0f, 1f);
                r = new Rect(x + 110 * xoff, yy + 156 * yoff, 0, 60);
                GUI.Label(r, pbs.iapControl.coinCosts2[temp], tStyle);
            }

            // After three tiles, xc wraps and the next tile starts a new row at the left column.
            xxx += 224 * xoff;

            xc++;
            if (xc == 3)
            {
                xc = 0;
                xxx = -340 * xoff;
                yyy -= 200 * yoff;
            }
        }

        GUI.EndGroup();

        // scrollLimit is set on every draw, so it always reflects the value used here and not one
        // computed earlier.
        scrollLimit = 300 * yoff;
    }

    // Town Hall menu
    private void drawTownHallMenu()
    {
        // The layout uses the same 2×2 grid arithmetic as drawPauseMenu, except the title is 400
        // wide and is therefore centred with −200.
        menuTextures[0].pixelInset = new Rect(menuXPos, menuYPosStop + menuYPos[0], menuWidth, menuHeight);

        float menuX = menuXPos + menuWidth * 0.5f - 200 * xoff;
        float menuY = menuYPosStop + menuYPos[0] + 460 * yoff;

        townHallMenuTitle.pixelInset = new Rect(menuX, menuY, 400 * xoff, 48 * yoff);
        townHallMenuTitle.enabled = true;

        menuX = menuXPos + menuWidth * 0.5f - 230 * xoff;
        menuY = menuYPosStop + menuYPos[0] + 230 * yoff;
        townHallStatsButton.pixelInset = new Rect(menuX, menuY, 220 * xoff, 200 * yoff);
        townHallStatsButton.enabled = true;
        townHallStatsIcon.pixelInset = new Rect(menuX + 46 * xoff, menuY + 20 * yoff, 128 * xoff, 128 * yoff);
        townHallStatsIcon.enabled = true;
        townHallStatsTitle.pixelInset = new Rect(menuX + 8 * xoff, menuY + 170 * yoff, 200 * xoff, 25 * yoff);
        townHallStatsTitle.enabled = true;

        menuX = menuXPos + menuWidth * 0.5f + 10 * xoff;
        menuY = menuYPosStop + menuYPos[0] + 230 * yoff;
        townHallTownButton.pixelInset = new Rect(menuX, menuY, 220 * xoff, 200 * yoff);
        townHallTownButton.enabled = true;
        townHallTownIcon.pixelInset = new Rect(menuX + 46 * xoff, menuY + 20 * yoff, 128 * xoff, 128 * yoff);
        townHallTownIcon.enabled = true;
        townHallTownTitle.pixelInset = new Rect(menuX + 8 * xoff, menuY + 170 * yoff, 200 * xoff, 25 * yoff);
        townHallTownTitle.enabled = true;

        // When AdoptionWomanBeen is set, the ordinances button takes the bottom-left cell next to
        // the adoption button. When it is not set, −110 centres the 220-wide button alone on the
        // bottom row.
        if(PlayerPrefs.GetBool("AdoptionWomanBeen")) {
            menuX = menuXPos + menuWidth * 0.5f - 230 * xoff;
        } else {
            menuX = menuXPos + menuWidth * 0.5f - 110 * xoff;
        }
        menuY = menuYPosStop + menuYPos[0] + 20 * yoff;
        townHallOrdinancesButton.pixelInset = new Rect(menuX, menuY, 220 * xoff, 200 * yoff);
        townHallOrdinancesButton.enabled = true;
        townHallOrdinancesIcon.pixelInset = new Rect(menuX + 46 * xoff, menuY + 20 * yoff, 128 * xoff, 128 * yoff);
        townHallOrdinancesIcon.enabled = true;
        townHallOrdinancesTitle.pixelInset = new Rect(menuX + 8 * xoff, menuY + 170 * yoff, 200 * xoff, 25 * yoff);
        townHallOrdinancesTitle.enabled = true;
        
        menuX = menuXPos + menuWidth * 0.5f + 10 * xoff;
        menuY = menuYPosStop + menuYPos[0] + 20 * yoff;
        // The adoption button, icon and title are positioned and enabled only when the flag is
        // set. This method does not touch them otherwise.
        if(PlayerPrefs.GetBool("AdoptionWomanBeen")) {
            townHallAdoptionButton.pixelInset = new Rect(menuX, menuY, 220 * xoff, 200 * yoff);
            townHallAdoptionButton.enabled = true;
            townHallAdoptionIcon.pixelInset = new Rect(menuX + 46 * xoff, menuY + 20 * yoff, 128 * xoff, 128 * yoff);
            townHallAdoptionIcon.enabled = true;
            townHallAdoptionTitle.pixelInset = new Rect(menuX + 8 * xoff, menuY + 170 * yoff, 200 * xoff, 25 * yoff);
            townHallAdoptionTitle.enabled = true;
        }
    }
}

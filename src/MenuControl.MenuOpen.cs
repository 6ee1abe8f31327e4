/*
 * Runs the input and animation logic for whichever menu `menuOpen` names, one step per call. Each
 * case centres the panel vertically and eases its slide offset toward zero. Some cases also draw
 * their panel. Each case then tests taps to close itself, to queue another menu through
 * `menuOpenPending`, or to call into game systems reached through `pbs`. The scroll fields are
 * shared by every list-style menu. `startOver` and `coinsBoughtIndex` carry a choice from one call
 * to a later call that reads the popup answer through `getButtonResponse`. The method returns
 * false when a case stops early, for example on a restart, a store link, a pending purchase, popup
 * or keyboard, and true after a normal pass.
 */
using System;
using System.Runtime.CompilerServices;
using JsonFx.Json;
using PreviewLabs;
using UnityEngine;
using UnityEngine.UI;
using PlayerPrefs = PreviewLabs.PlayerPrefs;


public partial class MenuControl : MonoBehaviour
{

    /// <summary>
    /// Works only when called repeatedly. Slides, drags, momentum and the multi-step confirmations
    /// each advance a little per call and keep their progress in fields between calls.
    /// </summary>
    private bool updateMenuOpen()
	{
        // Keeps the last real menu, so `lastMenuOpen` still names it after `menuOpen` drops back
        // to NO_MENU.
        if (this.menuOpen != MenuControl.Menus.NO_MENU)
        {
            this.lastMenuOpen = this.menuOpen;
        }
        switch (this.menuOpen)
		{
		case MenuControl.Menus.PAUSE_MENU:
			// Centres the panel vertically. For example, Screen.height 1080 and menuHeight 600
			// give a resting y of 240. The same formula opens every case below.
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuTextures[0].pixelInset = new Rect(this.menuXPos, this.menuYPosStop + this.menuYPos[0], this.menuWidth, this.menuHeight);
			this.menuTextures[0].enabled = true;
			// Eases the slide offset 20% of the way to zero per call, so an offset of 100 becomes
			// 80, then 64, and so on, giving a decelerating slide-in. The inset above uses the
			// offset from before this step.
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			this.drawPauseMenu();
			// Closing through the exit area sets the menu fields directly rather than calling
			// `closeMenu`. It resets `menuActivated` to -1 and plays the slide sound.
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.menuOpen = MenuControl.Menus.NO_MENU;
				this.menuClose = MenuControl.Menus.PAUSE_MENU;
				this.pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_IN);
				this.pbs.hudcontrol.menuActivated = -1;
			}
			// Each button closes the pause menu and queues its target in `menuOpenPending` instead
			// of opening it here. Only one menu is open per pass as a result.
			if (this.pbs.hudcontrol.testIconTapped(this.pauseMenuCoinsButton))
			{
				this.closeMenu(MenuControl.Menus.PAUSE_MENU);
				Debug.Log((object)"VT: IAP List Called");
				// The product list is requested before the coin store opens. `openCoinStoreMethod`
				// and the cleared `skuJustBought` decide what the store's close event reports
				// later.
				this.pbs.iapControl.getIAPList();
				this.menuOpenPending = MenuControl.Menus.COINS_MENU;
				this.pbs.openCoinStoreMethod = "UI";
				this.skuJustBought = string.Empty;
			}
			if (this.pbs.hudcontrol.testIconTapped(this.pauseMenuSettingsButton))
			{
				this.closeMenu(MenuControl.Menus.PAUSE_MENU);
				// Opening settings resets the start-over stage and the tap counter, so a confirm
				// left over from an earlier visit can't reach stages 1 or 2.
				this.startOver = 0;
				this.menuOpenPending = MenuControl.Menus.SETTINGS_MENU;
				this.tapToDebugCount = 0;
			}
			if (this.pbs.hudcontrol.testIconTapped(this.pauseMenuSocialButton))
			{
				this.closeMenu(MenuControl.Menus.PAUSE_MENU);
				this.menuOpenPending = MenuControl.Menus.SUPPORT_MENU;
				// Falls back to the names stored in preferences when the in-memory first name is
				// empty or null. The string == comparison handles null without throwing.
				if (this.pbs.fb.FirstName == string.Empty || this.pbs.fb.FirstName == null)
				{
					this.pbs.fb.FirstName = PlayerPrefs.GetString("FBFirstName");
                    this.pbs.fb.LastName = PlayerPrefs.GetString("FBLastName");
				}
			}
			if (this.pbs.hudcontrol.testIconTapped(this.pauseMenuHelpButton))
			{
				this.closeMenu(MenuControl.Menus.PAUSE_MENU);
				this.menuOpenPending = MenuControl.Menus.HELP_MENU;
			}
			break;
		case MenuControl.Menus.SETTINGS_MENU:
		{
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuTextures[0].pixelInset = new Rect(this.menuXPos, this.menuYPosStop + this.menuYPos[0], this.menuWidth, this.menuHeight);
			this.menuTextures[0].enabled = true;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			this.drawSettingsMenu();
			// Handles a confirm on a popup raised in an earlier call, because the knob loop below
			// is what raises the popups. `startOver` says which popup it was. At 0 it is the
			// quality-mode switch, 1 is the first start-over warning, and 2 is the final warning.
			if (this.getButtonResponse(1))
			{
				if (this.startOver == 0)
				{
					// Flips the quality-mode flag between 0 and 1 and saves it and the game. It
					// then flags a restart and returns at once, so nothing else in settings runs
					// this pass.
					this.debugSet[6] = 1 - this.debugSet[6];
					this.saveSettings();
					PlayerPrefs.saveGameOnDevice(0);
					this.pbs.restart = true;
					return false;
				}
				if (this.startOver == 1)
				{
					// Asks a second time before erasing anything. Only a confirm on this follow-up
					// (stage 2) writes the StartOver preference.
					this.showPopup("Starting over will erase both your\ndevice and cloud game!", string.Empty, "Your existing town will be lost\nforever! Are you sure?", MenuControl.ButtonTypes.CONFIRM, MenuControl.ButtonTypes.CANCEL, false);
					this.startOver = 2;
				}
				else if (this.startOver == 2)
				{
					PlayerPrefs.SetBool("StartOver", true);
					PlayerPrefs.saveGameOnDevice(0);
					this.pbs.restart = true;
					Debug.Log((object)"Start Over!!!");
				}
			}
			// Only when `getTapToDebug()` is true is an area counted, 200x100 scaled, centred
			// horizontally on the exit button's row. Ten taps or more call `enableTapToDebug`, and
			// every later tap calls it again.
			if (this.pbs.getTapToDebug() && this.testAreaTapped((float)(Screen.width / 2) - 100f * this.xoff, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, 200f * this.xoff, 100f * this.yoff))
			{
				Debug.Log((object)"Tap SETTINGS");
				this.tapToDebugCount++;
				if (this.tapToDebugCount >= 10)
				{
					this.pbs.enableTapToDebug();
				}
			}
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.menuOpen = MenuControl.Menus.NO_MENU;
				this.menuClose = MenuControl.Menus.SETTINGS_MENU;
				this.pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_IN);
				this.pbs.hudcontrol.menuActivated = -1;
			}
			// Left edge of both volume bars, 256 scaled pixels left of the panel centre. With a
			// bar width of 512 scaled pixels, a panel centre of 640 and xoff 1 give a left edge of
			// 384.
			float num = this.menuXPos + this.menuWidth * 0.5f - 256f * this.xoff;
			for (int i = 0; i < 2; i++)
			{
				// A slider stays grabbed through `settingsDown` once pressed, so dragging off the
				// 32x32 knob keeps adjusting it until the pointer is released.
				if ((this.pbs.hudcontrol.testMouseOverIcon(this.settingsBarsKnobs[i], 32f, 32f) && Input.GetMouseButton(0)) || this.settingsDown[i] > 0)
				{
					if (i == 0)
					{
						// Maps pointer x to 0..1 along the bar. With the example edge of 384,
						// x=640 gives 0.5. x=1000 gives about 1.2, which the next checks clamp to
						// 1.
						this.pbs.sfx.maxMusicVolume = (this.pbs.mousePos.x - num) / (512f * this.xoff);
						if (this.pbs.sfx.maxMusicVolume < 0f)
						{
							this.pbs.sfx.maxMusicVolume = 0f;
						}
						if (this.pbs.sfx.maxMusicVolume > 1f)
						{
							this.pbs.sfx.maxMusicVolume = 1f;
						}
						this.pbs.sfx.setMusicVolume(this.pbs.sfx.maxMusicVolume);
					}
					else
					{
						this.pbs.sfx.maxSoundVolume = (this.pbs.mousePos.x - num) / (512f * this.xoff);
						if (this.pbs.sfx.maxSoundVolume < 0f)
						{
							this.pbs.sfx.maxSoundVolume = 0f;
						}
						if (this.pbs.sfx.maxSoundVolume > 1f)
						{
							this.pbs.sfx.maxSoundVolume = 1f;
						}
						this.pbs.sfx.setSoundVolume(this.pbs.sfx.maxSoundVolume);
					}
					this.settingsDown[i] = 1;
					// On release the grab is cleared. Only the sound-effects slider (i == 1) plays
					// a click, which lets the player hear the new level.
					if (!Input.GetMouseButton(0))
					{
						this.settingsDown[i] = 0;
						if (i == 1)
						{
							this.pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);
						}
					}
				}
			}
			int num2 = 8;
			for (int j = 0; j < num2; j++)
			{
				// Eight toggle knobs are hit-tested with an 8-pixel margin. Knobs 4 and 6 only
				// raise popups, and the popup answer is handled by the confirm branch above in a
				// later call.
				if (this.pbs.hudcontrol.testIconTapped(this.debugKnobs[j], 8f))
				{
					if (j == 4)
					{
						// Picks the start-over warning wording. The plain text is used when no
						// coins were bought and none of the three one-time items is owned.
						// Otherwise the text says purchases are preserved, naming the coin total
						// when `getBoughtIAPValue()` is nonzero.
						if (this.pbs.iapControl.getBoughtIAPValue() == 0 && !PlayerPrefs.GetBool("LuckyCharm") && !PlayerPrefs.GetBool("Broker") && !PlayerPrefs.GetBool("Irrigation"))
						{
							this.showPopup("Are you sure you want to\nstart over ?", string.Empty, "Your existing town will be lost\nforever!", MenuControl.ButtonTypes.CONFIRM, MenuControl.ButtonTypes.CANCEL, false);
						}
						else if (this.pbs.iapControl.getBoughtIAPValue() == 0)
						{
							this.showPopup("Are you sure you want to\nstart over ?", string.Empty, "Your existing town will be lost\nforever! (Your In App Purchases\nwill be preserved)", MenuControl.ButtonTypes.CONFIRM, MenuControl.ButtonTypes.CANCEL, false);
						}
						else
						{
							this.showPopup("Are you sure you want to\nstart over ?", string.Empty, string.Concat(new object[]
							{
								"Your existing town will be lost\nforever! (Your In App Purchases of\n",
								this.pbs.iapControl.getBoughtIAPValue(),
								" coins will be preserved)"
							}), MenuControl.ButtonTypes.CONFIRM, MenuControl.ButtonTypes.CANCEL, false);
						}
						// Marks stage 1, so the next confirm shows the second warning instead of
						// erasing the game.
						this.startOver = 1;
					}
					else if (j == 6)
					{
						// Stage 0 ties the next confirm to the quality-mode switch. On low-spec
						// devices the knob does nothing more, not even the click sound.
						this.startOver = 0;
                        if (this.pbs.getIsLowSpec())
						{
							continue;
						}
						if (this.debugSet[j] == 0)
						{
							this.showPopup("Are you sure you want to switch\nto low demand mode ?", string.Empty, "The game will re-load.", MenuControl.ButtonTypes.CONFIRM, MenuControl.ButtonTypes.CANCEL, false);
						}
						else
						{
							this.showPopup("Are you sure you want to switch\nto high demand mode ?", string.Empty, "The game will re-load.", MenuControl.ButtonTypes.CONFIRM, MenuControl.ButtonTypes.CANCEL, false);
						}
					}
					else if (j != 5 && j != 6 && j != 4 && j != 7 && ((!this.pbs.getTapToDebugEnabled() || j != 2) && !this.pbs.getDebugEnabled()))
					{
						continue;
					}
					// Knobs 4 and 6 are not flipped here; their state changes only after the popup
					// is confirmed.
					if (j != 6 && j != 4)
					{
						this.debugSet[j] = 1 - this.debugSet[j];
					}
					this.pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);
					// Knob 1 only completes the bridge project when switched on, and knob 3 only
					// forces a traveller check when switched on. Switching either off has no
					// further effect.
					if (j == 1 && this.debugSet[j] == 1)
					{
						this.pbs.cpc.completeCapitalProject(CapitalProjectsControl.capitalProjects.REPAIR_BRIDGE);
					}
					if (j == 3 && this.debugSet[j] == 1)
					{
						this.pbs.testForNewTraveller(true);
					}
					if (j == 5)
					{
						// Knob 5 sets the time of day to -1 on every tap, whichever way its flag
						// now points.
						this.pbs.pTimeOfDayMinutes = -1f;
					}
					if (j == 7)
					{
						// Copies knob 7's 0/1 state into `runWithTools`, so the flag and the game
						// setting stay in step.
						if (this.debugSet[j] > 0)
						{
							this.pbs.runWithTools = true;
						}
						else
						{
							this.pbs.runWithTools = false;
						}
					}
				}
			}
			break;
		}
		case MenuControl.Menus.TOWN_BEAUTY_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			// This menu and the next only slide and watch their exit area; they draw nothing and
			// set no texture inset here.
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.TOWN_BEAUTY_MENU);
			}
			break;
		case MenuControl.Menus.FOOD_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.FOOD_MENU);
			}
			break;
		case MenuControl.Menus.SUPPORT_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.SUPPORT_MENU);
			}
			// Tapping the wide band around `UUIDYPos` builds a percent-encoded mail body. The body
			// holds a prompt, the server UUID, the device model, the OS and RAM with spaces
			// removed, a fixed version line, and the store flavour chosen by `isAmazonBuild()`. It
			// then opens a mailto link.
			if (this.testAreaTapped(256f * this.xoff, this.UUIDYPos - 40f * this.yoff, (float)Screen.width - 512f * this.xoff, 80f * this.yoff))
			{
				string text = "Please%20describe%20the%20issue%20you're%20experiencing%20with%20Virtual%20Town:%0D%0A%0D%0A%0D%0A%0D%0A%0D%0A%0D%0A";
				// `%0D%0A` is an encoded CRLF, so each appended item starts a new line in the mail
				// body.
				text = text + this.pbs.socialAPIControl.getServerUUID() + "%0D%0ADevice%20=%20";
				string text2 = SystemInfo.deviceModel;
				text2 = text2.Replace(" ", string.Empty);
				text += text2;
				text2 = SystemInfo.operatingSystem;
				text2 = text2.Replace(" ", string.Empty);
				text = text + "%0D%0A" + text2;
				text2 = "RAM=" + SystemInfo.systemMemorySize;
				text2 = text2.Replace(" ", string.Empty);
				text = text + "%0D%0A" + text2;
				text += "%0D%0AVersion:0.7.14:24/08/16";
				if (this.pbs.isAmazonBuild())
				{
					text += "%0D%0AAmazon";
				}
				else
				{
					text += "%0D%0AGoogle";
				}
				Application.OpenURL("mailto:support@helpdesk.example?subject=Virtual%20Town&body=" + text);
			}
			if (this.testAreaTapped(0f, this.facebookLinkYPos - 40f * this.yoff, (float)Screen.width, 80f * this.yoff))
			{
				Debug.Log((object)"Tap FB Link");
				Application.OpenURL("https://social.example/townpage");
			}
			// The login row is live only until the FBDONE preference is set. Without a network it
			// shows a message and leaves the switch, so the rest of this case is skipped.
			if (!PlayerPrefs.GetBool("FBDONE") && this.testAreaTapped(0f, this.facebookLoginYPos - 40f * this.yoff, (float)Screen.width, 80f * this.yoff))
			{
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					this.pbs.hudcontrol.showMessage("You have no internet connectivity!", 3f, false);
					break;
				}
				Debug.Log((object)"Tap Log into FB");
				// Sets the linking flags before `initFB` so that code sees a fresh link attempt.
				this.pbs.socialAPIControl.gameLinkingFB = true;
				this.pbs.socialAPIControl.gameLinkedToFB = false;
				this.pbs.fb.initFB();
			}
			break;
		case MenuControl.Menus.FACEBOOK_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			// Input is ignored until `delayBeforeInput` passes. After a cloud restore has started,
			// the menu takes no more input at all.
			if (this.delayBeforeInput > Time.time)
			{
				break;
			}
			if (this.startRestoringGame)
			{
				break;
			}
			// When `restoreGame` is set, the cloud load starts automatically without a tap. It
			// marks the game unsynced, sets sync phase 1 and sets `loadCloudGame`, and
			// `startRestoringGame` stops it starting twice.
			if (this.restoreGame)
			{
				this.startRestoringGame = true;
				this.pbs.FBSynched = false;
				this.pbs.FBSyncPhase = 1;
				this.pbs.loadCloudGame = true;
				Debug.Log((object)"Tap Load From Cloud");
			}
			else
			{
				if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
				{
					// Declining keeps the device game. It sets `restoreLogin` with a 10-second
					// timeout, returns the sync phase to 0, and suppresses the external-play check
					// until the next save.
					this.closeMenu(MenuControl.Menus.FACEBOOK_MENU);
					this.pbs.loadCloudGame = false;
					this.pbs.restoreLogin = true;
					this.pbs.restoreLoginTimeout = Time.time + 10f;
					this.pbs.FBSyncPhase = 0;
					this.pbs.testForExternalPlay = false;
					this.pbs.dontCheckForExternalPlayUntilSave = true;
				}
				if (!this.restoreGame)
				{
					// The full-width row at `supportLinkYPos` also closes the menu and keeps the
					// device game, but unlike the exit it does not set `restoreLogin`.
					if (this.testAreaTapped(0f, this.supportLinkYPos - 40f * this.yoff, (float)Screen.width, 80f * this.yoff))
					{
						this.closeMenu(MenuControl.Menus.FACEBOOK_MENU);
						this.pbs.loadCloudGame = false;
						this.pbs.FBSyncPhase = 0;
						this.pbs.testForExternalPlay = false;
						this.pbs.dontCheckForExternalPlayUntilSave = true;
					}
				}
				else if (this.testAreaTapped((float)(Screen.width / 2), this.supportLinkYPos - 60f * this.yoff, (float)(Screen.width / 2), 100f * this.yoff))
				{
					this.closeMenu(MenuControl.Menus.FACEBOOK_MENU);
					this.restoreGame = false;
					this.pbs.FBSynched = true;
					this.pbs.loadCloudGame = false;
					this.pbs.restoreLogin = true;
					this.pbs.restoreLoginTimeout = Time.time + 10f;
					this.pbs.testForExternalPlay = false;
					this.pbs.dontCheckForExternalPlayUntilSave = true;
				}
			}
			break;
		case MenuControl.Menus.FACEBOOK_LINKED_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			if (this.delayBeforeInput > Time.time)
			{
				break;
			}
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.FACEBOOK_LINKED_MENU);
			}
			// Tapping either the exit or the right half of the screen at the button row closes
			// this notice.
			if (this.testAreaTapped((float)(Screen.width / 2), this.supportLinkYPos - 60f * this.yoff, (float)(Screen.width / 2), 100f * this.yoff))
			{
				this.closeMenu(MenuControl.Menus.FACEBOOK_LINKED_MENU);
			}
			break;
		case MenuControl.Menus.VERSIONING_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			// When `newVersionText[1]` is "force", the cancel button is ignored and the player can
			// only go to the store. Both hit areas grow the button by 32 scaled pixels on every
			// side. They also turn the inset y into `Screen.height - y - height`, which measures
			// it from the opposite screen edge.
			if (this.newVersionText[1] != "force" && this.testAreaTapped(this.capitalProjectsCancelButton.pixelInset.x - 32f * this.xoff, (float)Screen.height - this.capitalProjectsCancelButton.pixelInset.y - this.capitalProjectsCancelButton.pixelInset.height - 32f * this.yoff, this.capitalProjectsCancelButton.pixelInset.width + 64f * this.xoff, this.capitalProjectsCancelButton.pixelInset.height + 64f * this.yoff))
			{
				this.closeMenu(MenuControl.Menus.VERSIONING_MENU);
			}
			else if (this.testAreaTapped(this.capitalProjectsConfirmButton.pixelInset.x - 32f * this.xoff, (float)Screen.height - this.capitalProjectsConfirmButton.pixelInset.y - this.capitalProjectsConfirmButton.pixelInset.height - 32f * this.yoff, this.capitalProjectsConfirmButton.pixelInset.width + 64f * this.xoff, this.capitalProjectsConfirmButton.pixelInset.height + 64f * this.yoff))
			{
				// The store page depends on `isAmazonBuild()`. The menu stays open and the method
				// returns false.
				if (!this.pbs.isAmazonBuild())
				{
					Application.OpenURL("https://store.example/apps/details?id=APP_ID_PLACEHOLDER");
				}
				else
				{
					Application.OpenURL("http://store2.example/town-app/dp/APP_ID_PLACEHOLDER");
				}
				return false;
			}
			break;
		case MenuControl.Menus.TIME_CHEAT_MENU:
		{
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			// A tap anywhere rechecks the clock.
			if (this.testAreaTapped(0f, 0f, (float)Screen.width, (float)Screen.height))
			{
				// Ticks are 100 ns, so dividing by 10,000,000 and then 3600 gives whole hours.
				// `serverTime / 3600` is taken the same way, and a gap beyond 13 hours either way
				// counts as a mismatch. For example, 400000 against 400015 is a gap of 15, which
				// fails and asks the server for its time again. The menu stays open until a later
				// tap passes.
				long num3 = DateTime.UtcNow.Ticks / 10000000L / 3600L;
				long num4 = this.pbs.serverTime / 3600L;
				if ((float)(num4 - num3) < -13f || (float)(num4 - num3) > 13f)
				{
					this.pbs.socialAPIControl.getServerTime();
				}
				else
				{
					this.closeMenu(MenuControl.Menus.TIME_CHEAT_MENU);
					this.pbs.timeCheatEvidence = false;
					Debug.Log((object)"Time cheat set to false");
				}
				return false;
			}
			break;
		}
		case MenuControl.Menus.FIVE_OCLOCK_TEST_MENU:
		{
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			if (this.testAreaTapped(0f, 0f, (float)Screen.width, (float)Screen.height))
			{
				// A tap starts a 10-second internet window and clears the second window, shows
				// busy, and clears `timeProblem`. Later calls then run through the two stages
				// below.
				this.tryReconnectToInternet = Time.time + 10f;
				this.tryReconnectToGogii = 0f;
				this.timeProblem = false;
				this.busyOn = true;
				return false;
			}
			// Second stage: runs while the 10-second window set after login is open. Nothing
			// happens until logged in, and the server time is requested once and then awaited.
			if (this.tryReconnectToGogii > Time.time)
			{
				if (this.pbs.socialAPIControl.loggedIntoSocialAPI)
				{
					if (this.pbs.socialAPIControl.gettingServerTime && !this.pbs.socialAPIControl.serverTimeReceived)
					{
						break;
					}
					if (!this.pbs.socialAPIControl.gettingServerTime && !this.pbs.socialAPIControl.serverTimeReceived)
					{
						this.pbs.socialAPIControl.getServerTime();
						break;
					}
					long num5 = DateTime.UtcNow.Ticks / 10000000L / 3600L;
					long num6 = this.pbs.serverTime / 3600L;
					Debug.Log((object)("Gogii Device UTC = " + num5));
					Debug.Log((object)("Gogii Server UTC = " + num6));
					// The same 13-hour hour-difference test as the time cheat menu. A mismatch
					// sets `timeProblem` and stops busy. A match loads the game and sets the five
					// o'clock flags to done and pending.
					if ((float)(num6 - num5) < -13f || (float)(num6 - num5) > 13f)
					{
						this.timeProblem = true;
						this.busyOn = false;
						break;
					}
					this.busyOn = false;
					this.pbs.socialAPIControl.loadGame(false);
					this.closeMenu(MenuControl.Menus.FIVE_OCLOCK_TEST_MENU);
					this.pbs.fiveOClockResetOnlineTest = false;
					this.pbs.fiveOClockResetOnlineTestDone = true;
					this.pbs.fiveOClockResetPending = true;
				}
			}
			else if (this.tryReconnectToInternet > Time.time)
			{
				// First stage: once the network is reachable, clears the server time flags, logs
				// in and opens the second window. A later call then checks the time.
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					this.pbs.socialAPIControl.serverTimeReceived = false;
					this.pbs.socialAPIControl.gettingServerTime = false;
					this.pbs.socialAPIControl.login();
					this.tryReconnectToGogii = Time.time + 10f;
				}
			}
			else
			{
				// Both windows have expired. The second window always starts after the first, so
				// it has too. Busy is turned off and the player can tap to try again.
				this.busyOn = false;
			}
			break;
		}
		case MenuControl.Menus.COINS_MENU:
		{
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			// While a purchase is in progress, the store ignores all input and the scroll doesn't
			// move.
			if (this.pbs.iapControl.purchaseInProgress)
			{
				return false;
			}
			// During the 10-second restore window only success is checked for. The first restored
			// product ends the window early and shows a confirmation.
			if (this.restoringPurchases > Time.time)
			{
				if (this.pbs.iapControl.restoredProducts > 0)
				{
					this.pbs.iapControl.restoringProducts = false;
					this.restoringPurchases = 0f;
					this.setRestoreMessage("\n\n\n\nWe just restored your purchases!", 3f);
				}
				break;
			}
			// The window ran out with the restore flag still set, so nothing was restored and
			// "none found" is shown.
			if (this.pbs.iapControl.restoringProducts)
			{
				this.pbs.iapControl.restoringProducts = false;
				this.setRestoreMessage("\n\n\n\nNo previous purchases found!", 3f);
			}
			// Input is blocked while a restore message is on screen.
			if (this.restoreMessageTimeout > Time.time)
			{
				return false;
			}
			// Drag scrolling starts with a press inside the panel. `scrollDown` keeps the drag
			// alive after the pointer leaves the panel, until release.
			if ((this.pbs.hudcontrol.testMouseOverArea(Screen.width / 2, Screen.height / 2, this.menuWidth, this.menuHeight) && Input.GetMouseButton(0)) || this.scrollDown)
			{
				if (!this.scrollDown)
				{
					this.scrollStartY = this.pbs.mousePos.y;
					this.scrollYP = this.scrollY;
					this.scrollDown = true;
					this.scrolling = false;
				}
				if (!Input.GetMouseButton(0))
				{
					this.scrollDown = false;
					// Release speed is the last call's pointer movement, clamped to ±10 pixels.
					// For example, a final move of 25 pixels gives 10.
					this.scrollYMomentum = this.scrollYPMouse - this.pbs.mousePos.y;
					if (this.scrollYMomentum < -10f)
					{
						this.scrollYMomentum = -10f;
					}
					if (this.scrollYMomentum > 10f)
					{
						this.scrollYMomentum = 10f;
					}
				}
				if (this.scrollDown)
				{
					this.scrollY = this.scrollYP + (this.scrollStartY - this.pbs.mousePos.y);
					// More than 8 pixels of travel marks the touch as a scroll, so the purchase
					// tiles below ignore it as a tap.
					if (this.scrollStartY - this.pbs.mousePos.y > 8f || this.scrollStartY - this.pbs.mousePos.y < -8f)
					{
						this.scrolling = true;
					}
					this.scrollYPMouse = this.pbs.mousePos.y;
				}
			}
			if (!this.scrollDown)
			{
				// Applies the glide after release. Momentum decays to 90% each call, so 10 becomes
				// 9, then 8.1, and so on.
				this.scrollY += this.scrollYMomentum;
			}
			// Keeps the list between the top (0) and `-scrollLimit`.
			if (this.scrollY > 0f)
			{
				this.scrollY = 0f;
			}
			if (this.scrollY < -this.scrollLimit)
			{
				this.scrollY = -this.scrollLimit;
			}
			this.scrollYMomentum *= 0.9f;
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.COINS_MENU);
				this.restoreMessageOn = false;
				// Closing the store sends an analytics event. The event carries the source stored
				// when the store opened, and says a purchase happened only if `skuJustBought` is
				// non-empty.
				if (this.skuJustBought == string.Empty)
				{
					this.pbs.swrve.sendCustomEvent("VT.IAP.STORE_PROMPT", "source", this.pbs.openCoinStoreMethod, "purchase", "false", "sku", "na");
				}
				else
				{
					this.pbs.swrve.sendCustomEvent("VT.IAP.STORE_PROMPT", "source", this.pbs.openCoinStoreMethod, "purchase", "true", "sku", this.skuJustBought);
				}
			}
			// Restore area, just right of the panel, shown only when `isAmazonBuild()` is false.
			// When all three one-time items are already active, only a message is shown.
			if (!this.pbs.isAmazonBuild() && this.testAreaTapped(this.menuXPos + this.menuWidth - 8f * this.xoff, this.menuYPosStop + this.menuHeight / 2f - 50f * this.yoff, 160f * this.xoff, 120f * this.yoff))
			{
				if (PlayerPrefs.GetBool("LuckyCharm") && PlayerPrefs.GetBool("Broker") && PlayerPrefs.GetBool("Irrigation"))
				{
					this.setRestoreMessage("\n\n\n\nAll your purchases are already\nactive!", 3f);
					break;
				}
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					this.restoreMessageOn = false;
					this.closeMenu(MenuControl.Menus.COINS_MENU);
					this.pbs.hudcontrol.showMessage("Please connect to a network to perform this operation.", 4f, false);
					break;
				}
				Debug.Log((object)"Hit Restore");
				this.pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);
				this.pbs.iapControl.restoreTransactions();
				this.setRestoreMessage("These one time purchases:\n\nLucky Charm\nBroker & Irrigation System\n\ncan be restored if they are missing and you\nalready purchased them.\n\nWe're checking your previous purchases.\n\nPlease wait.", 10f);
				// Starts the 10-second window checked above and returns at once, so no tile tap is
				// read this pass.
				this.restoringPurchases = Time.time + 10f;
				return false;
			}
			else if (!this.scrolling)
			{
				// Nine tiles with four floats each in `purchaseCoords` (x, y, width, height). Tile
				// 2, for example, reads indices 8 to 11. Tiles 0 to 5 are coin packs, and 6 to 8
				// are the one-time items.
				for (int k = 0; k < 9; k++)
				{
					if (this.pbs.hudcontrol.testAreaTapped2(this.purchaseCoords[k * 4] + 1f, this.purchaseCoords[k * 4 + 1] + 1f, this.purchaseCoords[k * 4 + 2], this.purchaseCoords[k * 4 + 3]))
					{
						// Without a network the store closes. The `break` leaves the tile loop,
						// not the switch.
						if (Application.internetReachability == NetworkReachability.NotReachable)
						{
							this.closeMenu(MenuControl.Menus.COINS_MENU);
							this.pbs.hudcontrol.showMessage("Please connect to a network to perform this operation.", 4f, false);
							break;
						}
						this.pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);
						if (k == 6 && !PlayerPrefs.GetBool("LuckyCharm"))
						{
							this.showPopup("The lucky rabbit's foot permanently\nenhances your luck in all things!", string.Empty, "Buy the Lucky Rabbit's Foot?\nThis will cost you " + this.pbs.iapControl.coinCosts2[k], MenuControl.ButtonTypes.CONFIRM, MenuControl.ButtonTypes.CANCEL, false);
						}
						else if (k == 7 && !PlayerPrefs.GetBool("Broker"))
						{
							this.showPopup("A broker will get you 2 X interest\nrates on your banked money!", string.Empty, "Buy the Broker?\nThis will cost you " + this.pbs.iapControl.coinCosts2[k], MenuControl.ButtonTypes.CONFIRM, MenuControl.ButtonTypes.CANCEL, false);
						}
						else if (k == 8 && !PlayerPrefs.GetBool("Irrigation"))
						{
							this.showPopup("Auto irrigate the entire Botanical\nGarden and all housing plots!", string.Empty, "Buy the Irrigation System?\nThis will cost you " + this.pbs.iapControl.coinCosts2[k], MenuControl.ButtonTypes.CONFIRM, MenuControl.ButtonTypes.CANCEL, false);
						}
						else if (k < 6)
						{
							this.showPopup("Buy Coins", "    " + this.pbs.iapControl.coinAmounts2[k], string.Concat(new object[]
							{
								"Buy ",
								this.pbs.iapControl.coinAmounts2[k],
								" coins?\nThis will cost you ",
								this.pbs.iapControl.coinCosts2[k]
							}), MenuControl.ButtonTypes.CONFIRM, MenuControl.ButtonTypes.CANCEL, false);
						}
						// Remembers the tile, so a confirm on its popup in a later call buys it.
						// The index is stored even when an owned one-time item raised no popup.
						this.coinsBoughtIndex = k;
						break;
					}
				}
			}
			// Buys the remembered item only on a confirm. The reset to -1 stops a second confirm
			// from buying it twice.
			if (this.getButtonResponse(1) && this.coinsBoughtIndex >= 0)
			{
				this.pbs.resetMouse();
				Debug.Log((object)("Coins bought " + this.pbs.iapControl.coinAmounts2[this.coinsBoughtIndex]));
				this.pbs.iapControl.purchaseIAP(this.coinsBoughtIndex);
				this.coinsBoughtIndex = -1;
			}
			break;
		}
		case MenuControl.Menus.HELP_MENU:
		{
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			// Here the exit does `break`, so the page taps below don't run on the same tap.
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.HELP_MENU);
				break;
			}
			// While not dragging, taps on the 200-pixel strips at the panel's left and right edges
			// turn one page. Pages run from 0 to 15.
			if (!this.scrollLeft)
			{
				if (this.testAreaTapped(this.menuXPos, this.menuYPosStop, 200f * this.xoff, this.menuHeight) && this.helpScreenPos > 0f)
				{
					this.helpScreenPos -= 1f;
				}
				if (this.testAreaTapped(this.menuXPos + this.menuWidth - 200f * this.xoff, this.menuYPosStop, 200f * this.xoff, this.menuHeight) && this.helpScreenPos < 15f)
				{
					this.helpScreenPos += 1f;
				}
			}
			float num7 = this.scrollStartX - this.pbs.mousePos.x;
			// On the last page, a tap inside the panel opens the link only if the pointer moved
			// less than 32 pixels from where the drag started. This keeps a swipe from opening it.
			if (num7 < 32f && num7 > -32f && this.testAreaTapped(this.menuXPos, this.menuYPosStop, this.menuWidth, this.menuHeight) && this.helpScreenPos == 15f)
			{
				Application.OpenURL("http://social.example/townpage");
			}
			// A horizontal drag starts with a press in a 320x320 area at the screen centre. While
			// held, the pages follow the finger.
			if ((this.pbs.hudcontrol.testMouseOverArea(Screen.width / 2, Screen.height / 2, 320f, 320f) && Input.GetMouseButton(0)) || this.scrollLeft)
			{
				if (!this.scrollLeft)
				{
					this.scrollStartX = this.pbs.mousePos.x;
					this.scrollXP = this.scrollX;
					this.scrollLeft = true;
				}
				if (!Input.GetMouseButton(0))
				{
					this.scrollLeft = false;
					this.scrollXMomentum = this.pbs.mousePos.x - this.scrollXPMouse;
					if (this.scrollXMomentum < -10f)
					{
						this.scrollXMomentum = -10f;
					}
					if (this.scrollXMomentum > 10f)
					{
						this.scrollXMomentum = 10f;
					}
					// On release, more than 32 pixels of travel turns one page in the swipe
					// direction, clamped to 0..15. Dragging left (start x greater than end x)
					// moves forward.
					float num8 = this.scrollStartX - this.pbs.mousePos.x;
					if (num8 < -32f || num8 > 32f)
					{
						if (num8 > 0f)
						{
							this.helpScreenPos += 1f;
						}
						else
						{
							this.helpScreenPos -= 1f;
						}
					}
					if (this.helpScreenPos > 15f)
					{
						this.helpScreenPos = 15f;
					}
					if (this.helpScreenPos < 0f)
					{
						this.helpScreenPos = 0f;
					}
				}
				if (this.scrollLeft)
				{
					this.scrollX = this.scrollXP - (this.scrollStartX - this.pbs.mousePos.x);
					this.scrollXPMouse = this.pbs.mousePos.x;
				}
			}
			if (!this.scrollLeft)
			{
				// When released, the strip eases 10% per call toward the current page. With a
				// menuWidth of 800 and page 3, the target is -2400.
				this.scrollX = Mathf.Lerp(this.scrollX, -this.menuWidth * this.helpScreenPos, 0.1f);
			}
			// Stops the strip from moving right of the first page.
			if (this.scrollX > 0f)
			{
				this.scrollX = 0f;
			}
			this.scrollXMomentum *= 0.9f;
			break;
		}
		case MenuControl.Menus.TOWNHALL_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuTextures[0].pixelInset = new Rect(this.menuXPos, this.menuYPosStop + this.menuYPos[0], this.menuWidth, this.menuHeight);
			this.menuTextures[0].enabled = true;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			// The draw call comes before the tap tests, so the buttons it sets up are current for
			// this pass.
			this.drawTownHallMenu();
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.TOWNHALL_MENU);
			}
			if (this.pbs.hudcontrol.testIconTapped(this.townHallTownButton))
			{
				this.closeMenu(MenuControl.Menus.TOWNHALL_MENU);
				// The town button opens the features UI directly instead of queuing a menu, and
				// moves the tutorial to point 35.
				this.pbs.townFeatureUI.initTownFeaturesUI();
				this.pbs.tutorialControl.setTutorialPoint(35);
			}
			if (this.pbs.hudcontrol.testIconTapped(this.townHallOrdinancesButton))
			{
				this.closeMenu(MenuControl.Menus.TOWNHALL_MENU);
				this.menuOpenPending = MenuControl.Menus.ORDINANCE_MENU;
			}
			// The adoption button responds only once the AdoptionWomanBeen preference is set.
			if (PlayerPrefs.GetBool("AdoptionWomanBeen") && this.pbs.hudcontrol.testIconTapped(this.townHallAdoptionButton))
			{
				this.closeMenu(MenuControl.Menus.TOWNHALL_MENU);
				this.menuOpenPending = MenuControl.Menus.ADOPTION_WOMAN_MENU;
			}
			if (this.pbs.hudcontrol.testIconTapped(this.townHallStatsIcon))
			{
				this.closeMenu(MenuControl.Menus.TOWNHALL_MENU);
				this.menuOpenPending = MenuControl.Menus.TOWN_STATS_MENU;
			}
			break;
		case MenuControl.Menus.PREVIOUS_MAYORS_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.PREVIOUS_MAYORS_MENU);
			}
			// This list and the three below scroll the same way as the store, with the same ±10
			// clamp, 0.9 decay and `[-scrollLimit, 0]` limits. They don't track the 8-pixel tap
			// threshold.
			if ((this.pbs.hudcontrol.testMouseOverArea(Screen.width / 2, Screen.height / 2, this.menuWidth, this.menuHeight) && Input.GetMouseButton(0)) || this.scrollDown)
			{
				if (!this.scrollDown)
				{
					this.scrollStartY = this.pbs.mousePos.y;
					this.scrollYP = this.scrollY;
					this.scrollDown = true;
				}
				if (!Input.GetMouseButton(0))
				{
					this.scrollDown = false;
					this.scrollYMomentum = this.scrollYPMouse - this.pbs.mousePos.y;
					if (this.scrollYMomentum < -10f)
					{
						this.scrollYMomentum = -10f;
					}
					if (this.scrollYMomentum > 10f)
					{
						this.scrollYMomentum = 10f;
					}
				}
				if (this.scrollDown)
				{
					this.scrollY = this.scrollYP + (this.scrollStartY - this.pbs.mousePos.y);
					this.scrollYPMouse = this.pbs.mousePos.y;
				}
			}
			if (!this.scrollDown)
			{
				this.scrollY += this.scrollYMomentum;
			}
			if (this.scrollY > 0f)
			{
				this.scrollY = 0f;
			}
			if (this.scrollY < -this.scrollLimit)
			{
				this.scrollY = -this.scrollLimit;
			}
			this.scrollYMomentum *= 0.9f;
			break;
		case MenuControl.Menus.TOWN_STATS_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.TOWN_STATS_MENU);
				// Closing the stats returns the player to the town hall through the pending slot.
				this.menuOpenPending = MenuControl.Menus.TOWNHALL_MENU;
			}
			if ((this.pbs.hudcontrol.testMouseOverArea(Screen.width / 2, Screen.height / 2, this.menuWidth, this.menuHeight) && Input.GetMouseButton(0)) || this.scrollDown)
			{
				if (!this.scrollDown)
				{
					this.scrollStartY = this.pbs.mousePos.y;
					this.scrollYP = this.scrollY;
					this.scrollDown = true;
				}
				if (!Input.GetMouseButton(0))
				{
					this.scrollDown = false;
					this.scrollYMomentum = this.scrollYPMouse - this.pbs.mousePos.y;
					if (this.scrollYMomentum < -10f)
					{
						this.scrollYMomentum = -10f;
					}
					if (this.scrollYMomentum > 10f)
					{
						this.scrollYMomentum = 10f;
					}
				}
				if (this.scrollDown)
				{
					this.scrollY = this.scrollYP + (this.scrollStartY - this.pbs.mousePos.y);
					this.scrollYPMouse = this.pbs.mousePos.y;
				}
			}
			if (!this.scrollDown)
			{
				this.scrollY += this.scrollYMomentum;
			}
			if (this.scrollY > 0f)
			{
				this.scrollY = 0f;
			}
			if (this.scrollY < -this.scrollLimit)
			{
				this.scrollY = -this.scrollLimit;
			}
			this.scrollYMomentum *= 0.9f;
			break;
		case MenuControl.Menus.CAPITAL_PROJECTS_MENU:
		{
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.CAPITAL_PROJECTS_MENU);
			}
			// Button row 20 scaled pixels above the panel's base y. Buttons are 160x80. With a
			// centre of 640 and xoff 1, start covers 410 to 570, cancel 710 to 870, and the single
			// button 560 to 720.
			float num9 = this.menuYPosStop + this.menuYPos[0] + 20f * this.yoff;
			float num = this.menuXPos + this.menuWidth * 0.5f - 230f * this.xoff;
			if (this.pbs.cpc.projectAvailable)
			{
				if (this.testAreaTapped(num, num9, 160f * this.xoff, 80f * this.yoff))
				{
					this.closeMenu(MenuControl.Menus.CAPITAL_PROJECTS_MENU);
					// Starts whichever project `potentialProject` names.
					this.pbs.cpc.startCapitalProject(this.pbs.cpc.potentialProject);
					Debug.Log((object)"Start cap proj");
				}
				num = this.menuXPos + this.menuWidth * 0.5f + 70f * this.xoff;
				if (this.testAreaTapped(num, num9, 160f * this.xoff, 80f * this.yoff))
				{
					this.closeMenu(MenuControl.Menus.CAPITAL_PROJECTS_MENU);
				}
			}
			else
			{
				num = this.menuXPos + this.menuWidth * 0.5f - 80f * this.xoff;
				if (this.testAreaTapped(num, num9, 160f * this.xoff, 80f * this.yoff))
				{
					this.closeMenu(MenuControl.Menus.CAPITAL_PROJECTS_MENU);
					// The single button closes the panel. When the project isn't affordable, it
					// also opens the coin store.
					if (!this.pbs.cpc.projectAffordable)
					{
						this.pbs.hudcontrol.activateCoinsMenu();
					}
				}
			}
			break;
		}
		case MenuControl.Menus.BANK_BALANCE_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuTextures[0].pixelInset = new Rect(this.menuXPos, this.menuYPosStop + this.menuYPos[0], this.menuWidth, this.menuHeight);
			this.menuTextures[0].enabled = true;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			this.drawBankBalanceMenu();
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.BANK_BALANCE_MENU);
			}
			if (this.pbs.hudcontrol.testIconTapped(this.capitalProjectsCancelButton))
			{
				this.closeMenu(MenuControl.Menus.BANK_BALANCE_MENU);
			}
			break;
		case MenuControl.Menus.TUTORIAL_MENU:
		{
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			// Both tutorial buttons wait for `delayBeforeInput`, which stops a tap carried over
			// from the last screen from dismissing this one.
			if (this.delayBeforeInput < Time.time && this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.TUTORIAL_MENU);
				this.pbs.tutorialControl.setDelayBeforeNextTutorial(2);
			}
			float num = this.menuXPos + this.menuWidth * 0.5f - 80f * this.xoff;
			float num9 = this.menuYPosStop + this.menuYPos[0] + 20f * this.yoff;
			if (this.delayBeforeInput < Time.time && this.testAreaTapped(num, num9, 160f * this.xoff, 80f * this.yoff))
			{
				// A tutorial titled "Facebook" calls `initFB` and stays open. Any other tutorial
				// closes. Both paths delay the next tutorial by 2.
				if (this.pbs.tutorialControl.tutorialTitle == "Facebook")
				{
					Debug.Log((object)"Tap Log into FB");
					this.pbs.fb.initFB();
				}
				else
				{
					this.closeMenu(MenuControl.Menus.TUTORIAL_MENU);
				}
				this.pbs.tutorialControl.setDelayBeforeNextTutorial(2);
			}
			break;
		}
		case MenuControl.Menus.REVIEW_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.REVIEW_MENU);
			}
			if ((this.pbs.hudcontrol.testMouseOverArea(Screen.width / 2, Screen.height / 2, this.menuWidth, this.menuHeight) && Input.GetMouseButton(0)) || this.scrollDown)
			{
				if (!this.scrollDown)
				{
					this.scrollStartY = this.pbs.mousePos.y;
					this.scrollYP = this.scrollY;
					this.scrollDown = true;
				}
				if (!Input.GetMouseButton(0))
				{
					this.scrollDown = false;
					this.scrollYMomentum = this.scrollYPMouse - this.pbs.mousePos.y;
					if (this.scrollYMomentum < -10f)
					{
						this.scrollYMomentum = -10f;
					}
					if (this.scrollYMomentum > 10f)
					{
						this.scrollYMomentum = 10f;
					}
				}
				if (this.scrollDown)
				{
					this.scrollY = this.scrollYP + (this.scrollStartY - this.pbs.mousePos.y);
					this.scrollYPMouse = this.pbs.mousePos.y;
				}
			}
			if (!this.scrollDown)
			{
				this.scrollY += this.scrollYMomentum;
			}
			if (this.scrollY > 0f)
			{
				this.scrollY = 0f;
			}
			if (this.scrollY < -this.scrollLimit)
			{
				this.scrollY = -this.scrollLimit;
			}
			this.scrollYMomentum *= 0.9f;
			break;
		case MenuControl.Menus.MESSAGE_SUMMARY_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.MESSAGE_SUMMARY_MENU);
			}
			if ((this.pbs.hudcontrol.testMouseOverArea(Screen.width / 2, Screen.height / 2, this.menuWidth, this.menuHeight) && Input.GetMouseButton(0)) || this.scrollDown)
			{
				if (!this.scrollDown)
				{
					this.scrollStartY = this.pbs.mousePos.y;
					this.scrollYP = this.scrollY;
					this.scrollDown = true;
				}
				if (!Input.GetMouseButton(0))
				{
					this.scrollDown = false;
					this.scrollYMomentum = this.scrollYPMouse - this.pbs.mousePos.y;
					if (this.scrollYMomentum < -10f)
					{
						this.scrollYMomentum = -10f;
					}
					if (this.scrollYMomentum > 10f)
					{
						this.scrollYMomentum = 10f;
					}
				}
				if (this.scrollDown)
				{
					this.scrollY = this.scrollYP + (this.scrollStartY - this.pbs.mousePos.y);
					this.scrollYPMouse = this.pbs.mousePos.y;
				}
			}
			if (!this.scrollDown)
			{
				this.scrollY += this.scrollYMomentum;
			}
			if (this.scrollY > 0f)
			{
				this.scrollY = 0f;
			}
			if (this.scrollY < -this.scrollLimit)
			{
				this.scrollY = -this.scrollLimit;
			}
			this.scrollYMomentum *= 0.9f;
			break;
		case MenuControl.Menus.ADOPTION_WOMAN_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuTextures[0].pixelInset = new Rect(this.menuXPos, this.menuYPosStop + this.menuYPos[0], this.menuWidth, this.menuHeight);
			this.menuTextures[0].enabled = true;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			this.drawAdoptionWomanMenu();
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.ADOPTION_WOMAN_MENU);
				this.menuOpenPending = MenuControl.Menus.TOWNHALL_MENU;
			}
			if (this.pbs.hudcontrol.testIconTapped(this.adoptionCancelButton))
			{
				this.closeMenu(MenuControl.Menus.ADOPTION_WOMAN_MENU);
				this.menuOpenPending = MenuControl.Menus.TOWNHALL_MENU;
			}
			// `spendCoins(200)` runs only when the confirm button is tapped, because of &&.
			// Adoption goes ahead only if it returns true.
			if (this.pbs.hudcontrol.testIconTapped(this.adoptionConfirmButton) && this.pbs.hudcontrol.spendCoins(200))
			{
				this.pbs.initAdoptionWoman(true);
				this.closeMenu(MenuControl.Menus.ADOPTION_WOMAN_MENU);
				this.menuOpenPending = MenuControl.Menus.TOWNHALL_MENU;
			}
			break;
		case MenuControl.Menus.SUCCESSOR_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuTextures[0].pixelInset = new Rect(this.menuXPos, this.menuYPosStop + this.menuYPos[0], this.menuWidth, this.menuHeight);
			this.menuTextures[0].enabled = true;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			this.drawSuccessorMenu();
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.SUCCESSOR_MENU);
				this.pbs.resetMouse();
				// Closing or confirming both start the succession process.
				this.pbs.mayorAdoptionControl.initSuccession();
			}
			if (this.pbs.hudcontrol.testIconTapped(this.adoptionConfirmButton))
			{
				this.closeMenu(MenuControl.Menus.SUCCESSOR_MENU);
				this.pbs.resetMouse();
				this.pbs.mayorAdoptionControl.initSuccession();
			}
			break;
		case MenuControl.Menus.ORDINANCE_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			this.menuTextures[0].enabled = true;
			this.menuYPos[0] = Mathf.Lerp(this.menuYPos[0], 0f, 0.2f);
			this.drawOrdinanceMenu();
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[0] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.closeMenu(MenuControl.Menus.ORDINANCE_MENU);
				this.menuOpenPending = MenuControl.Menus.TOWNHALL_MENU;
			}
			break;
		case MenuControl.Menus.SCREENSHOT_MENU:
			this.menuYPosStop = (float)Screen.height / 2f - this.menuHeight / 2f;
			// This menu indexes `menuTextures` and `menuYPos` by its own enum value instead of
			// slot 0, and its panel is 10% taller.
			this.menuTextures[(int)this.menuOpen].pixelInset = new Rect(this.menuXPos, this.menuYPosStop + this.menuYPos[(int)this.menuOpen], this.menuWidth, this.menuHeight * 1.1f);
			this.menuTitle.pixelInset = new Rect(this.menuXPos + (this.menuWidth - this.uiTitleWidth) * 0.5f, this.menuYPosStop + this.menuYPos[(int)this.menuOpen] + this.menuHeight - 54f * this.yoff, this.uiTitleWidth, this.uiTitleHeight);
			// Shows the capture at 45% of its size, with 40% height on iPad. For example, a
			// 1280x720 capture gives 576x324 (iPad height 288). The frame is 8 scaled pixels
			// larger on each side.
			float num10 = (float)this.pbs.captureScreenShot.screenBackdropCapture.width * 0.45f;
			float num11 = (float)this.pbs.captureScreenShot.screenBackdropCapture.height * 0.45f;
			if (this.pbs.getIsIpad())
			{
				num11 = (float)this.pbs.captureScreenShot.screenBackdropCapture.height * 0.4f;
			}
			this.screenShot.pixelInset = new Rect(this.menuXPos + (this.menuWidth - num10) / 2f, this.menuYPosStop + this.menuYPos[(int)this.menuOpen] + 190f * this.yoff, num10, num11);
			this.screenShotFrame.pixelInset = new Rect(this.menuXPos + (this.menuWidth - num10) / 2f - 8f * this.xoff, this.menuYPosStop + this.menuYPos[(int)this.menuOpen] + 190f * this.yoff - 8f * this.yoff, num10 + 16f * this.xoff, num11 + 16f * this.yoff);
			// The two share buttons sit at 25% and 75% of the panel's spare width.
			this.facebookButton.pixelInset = new Rect(this.menuXPos + (this.menuWidth - this.facebookButtonWidth) * 0.25f, this.menuYPosStop + this.menuYPos[(int)this.menuOpen] + 20f * this.yoff, this.facebookButtonWidth, this.facebookButtonHeight);
			this.twitterButton.pixelInset = new Rect(this.menuXPos + (this.menuWidth - this.facebookButtonWidth) * 0.75f, this.menuYPosStop + this.menuYPos[(int)this.menuOpen] + 20f * this.yoff, this.facebookButtonWidth, this.facebookButtonHeight);
			this.enterMessageY = this.menuYPosStop + this.menuYPos[(int)this.menuOpen] + 170f * this.yoff;
			// While a popup is open, layout still updates but input and the slide animation wait.
			if (this.popupMenuOn)
			{
				return false;
			}
			if (this.testAreaTapped(this.menuXPos + this.menuExitOffsetX, this.menuYPosStop + this.menuYPos[(int)this.menuOpen] + this.menuExitOffsetY, this.menuExitSizeX, this.menuExitSizeY))
			{
				this.menuOpen = MenuControl.Menus.NO_MENU;
				this.menuClose = MenuControl.Menus.SCREENSHOT_MENU;
				this.pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_IN);
				this.pbs.hudcontrol.menuActivated = -1;
				this.postToTwitter = false;
				this.postToFacebook = false;
				this.busyOn = false;
			}
			else
			{
				// Taps are ignored while the on-screen keyboard is up.
				if (TouchScreenKeyboard.visible)
				{
					return false;
				}
				if (!this.postToFacebook && !this.postToTwitter)
				{
					this.facebookButton.gameObject.SetActive(true);
					this.twitterButton.gameObject.SetActive(true);
				}
				if (this.postToFacebook)
				{
					// While `getFBResult()` returns 0, busy is shown, the posting label appears
					// and both buttons hide. The method returns before the slide, capture refresh
					// or new taps.
					if (this.pbs.fb.getFBResult() == 0)
					{
						this.busyOn = true;
						this.postingToFacebook.gameObject.SetActive(true);
						this.postingToFacebook.text = this.pbs.dialogControl.dt.postingToFacebook;
						this.postingToFacebook.pixelOffset = new Vector2((float)(Screen.width / 2), this.menuYPosStop + this.menuYPos[(int)this.menuOpen] + 80f * this.yoff);
						this.facebookButton.gameObject.SetActive(false);
						this.twitterButton.gameObject.SetActive(false);
						return false;
					}
					this.busyOn = false;
					// A result of 2 leaves the label showing the posted text. Any other result
					// hides the label and brings the buttons back.
					if (this.pbs.fb.getFBResult() == 2)
					{
						this.postingToFacebook.text = this.pbs.dialogControl.dt.screenShotPosted;
					}
					else
					{
						this.postingToFacebook.gameObject.SetActive(false);
						this.facebookButton.gameObject.SetActive(true);
						this.twitterButton.gameObject.SetActive(true);
					}
				}
				if (this.postToTwitter)
				{
					// Same handling for the other share target, reusing the same label object.
					if (this.pbs.twitter.getTwitterResult() == 0)
					{
						this.busyOn = true;
						this.postingToFacebook.gameObject.SetActive(true);
						this.postingToFacebook.text = this.pbs.dialogControl.dt.postingToTwitter;
						this.postingToFacebook.pixelOffset = new Vector2((float)(Screen.width / 2), this.menuYPosStop + this.menuYPos[(int)this.menuOpen] + 80f * this.yoff);
						this.twitterButton.gameObject.SetActive(false);
						this.facebookButton.gameObject.SetActive(false);
						return false;
					}
					this.busyOn = false;
					if (this.pbs.twitter.getTwitterResult() == 2)
					{
						this.postingToFacebook.text = this.pbs.dialogControl.dt.screenShotPosted;
					}
					else
					{
						this.postingToFacebook.gameObject.SetActive(false);
						this.facebookButton.gameObject.SetActive(true);
						this.twitterButton.gameObject.SetActive(true);
					}
				}
				// The capture texture is reassigned on each pass that gets this far.
				this.screenShot.texture = this.pbs.captureScreenShot.screenBackdropCapture;
				this.menuTextures[(int)this.menuOpen].enabled = true;
				this.menuYPos[(int)this.menuOpen] = Mathf.Lerp(this.menuYPos[(int)this.menuOpen], 0f, 0.2f);
				// Buttons take taps only while shown, with a 16-pixel margin. Setting the post
				// flag starts the result polling above on the next call.
				if (this.facebookButton.gameObject.activeSelf && this.pbs.hudcontrol.testIconTapped(this.facebookButton, 16f))
				{
					this.pbs.fb.initFBWithScreenshot(this.message);
					this.postToFacebook = true;
				}
				if (this.twitterButton.gameObject.activeSelf && this.pbs.hudcontrol.testIconTapped(this.twitterButton, 16f))
				{
					this.pbs.twitter.initTwitterWithScreenshot(this.message);
					this.postToTwitter = true;
				}
			}
			break;
		}
		// Reached after any `break`, including the early exits that leave a case without finishing
		// it.
		return true;
	}
}

/*
 * Lays out and draws the game's slide-in menus and a modal popup, and passes the popup's button
 * taps back to the code that opened it. Menu state lives in menuOpen, menuClose and
 * menuOpenPending: openMenu closes whatever is open before queuing the new one, and OnGUI draws
 * any menu that is either open or still closing. showPopup fills the popup fields and sets
 * popupMenuOn; updatePopupMenu slides the popup through menuYPos[4], detects taps and stores
 * buttonResponse (1 confirm, 0 cancel), which getButtonResponse hands out once. Sizes are pixels
 * scaled by xoff/yoff; pixelInset positions count up from the screen bottom, while OnGUI converts
 * them to top-down GUI coordinates with Screen.height minus the value.
 */
using PreviewLabs;
using System;
using UnityEngine;
using UnityEngine.UI;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public partial class MenuControl : MonoBehaviour
{
	/// <summary>
	/// Shows the adoption panel with one of four texts. The checks run in order and the first match
	/// wins: an adopted child, then a visible adoption woman, then a pending call. Only the last
	/// case offers a confirm button next to cancel.
	/// </summary>
	private void drawAdoptionWomanMenu()
	{
		this.menuTextures[0].pixelInset = new Rect((float)this.menuXPos, (float)this.menuYPosStop + this.menuYPos[0], (float)this.menuWidth, (float)this.menuHeight);
		// Centres the 250*xoff-wide title by subtracting half its width; with menuXPos 100,
		// menuWidth 600 and xoff 1, x = 100 + 300 - 125 = 275.
		float x = (float)this.menuXPos + 0.5f * (float)this.menuWidth - 125f * this.xoff;
		// num is the title's baseline, 460*yoff above the panel's bottom edge; the text and
		// buttons below are placed by subtracting from it.
		float num = (float)this.menuYPosStop + this.menuYPos[0] + 460f * this.yoff;
		this.adoptionTitle.pixelInset = new Rect(x, num, 250f * this.xoff, 48f * this.yoff);
		this.adoptionTitle.gameObject.SetActive(true);
		this.adoptionText.gameObject.SetActive(true);
		this.adoptionText.pixelOffset = new Vector2((float)this.menuXPos + 0.5f * (float)this.menuWidth, num - 50f * this.yoff);
		this.adoptionText.fontSize = (int)(34f * this.xoff);
		if (this.pbs.childAdopted)
		{
			this.adoptionText.text = this.pbs.dialogControl.dt.townHallChildAdoption[1];
			this.adoptionConfirmButton.gameObject.SetActive(false);
			this.adoptionCancelButton.gameObject.SetActive(true);
			// The cancel button is 1.25 times the normal size and centred: its left edge is the
			// panel centre minus half that width.
			this.adoptionCancelButton.pixelInset = new Rect((float)this.menuXPos + 0.5f * (float)this.menuWidth - (float)this.buttonWidth * 1.25f / 2f, num - 420f * this.yoff, (float)this.buttonWidth * 1.25f, (float)this.buttonHeight * 1.25f);
		}
		else if (this.pbs.adoptionWoman.activeSelf)
		{
			this.adoptionText.text = this.pbs.dialogControl.dt.townHallChildAdoption[2];
			this.adoptionConfirmButton.gameObject.SetActive(false);
			this.adoptionCancelButton.gameObject.SetActive(true);
			this.adoptionCancelButton.pixelInset = new Rect((float)this.menuXPos + 0.5f * (float)this.menuWidth - (float)this.buttonWidth * 1.25f / 2f, num - 420f * this.yoff, (float)this.buttonWidth * 1.25f, (float)this.buttonHeight * 1.25f);
		}
		else if (this.pbs.adoptionWomanCalled)
		{
			this.adoptionText.text = this.pbs.dialogControl.dt.townHallChildAdoption[3];
			this.adoptionConfirmButton.gameObject.SetActive(false);
			this.adoptionCancelButton.gameObject.SetActive(true);
			this.adoptionCancelButton.pixelInset = new Rect((float)this.menuXPos + 0.5f * (float)this.menuWidth - (float)this.buttonWidth * 1.25f / 2f, num - 420f * this.yoff, (float)this.buttonWidth * 1.25f, (float)this.buttonHeight * 1.25f);
		}
		else
		{
			this.adoptionText.text = this.pbs.dialogControl.dt.townHallChildAdoption[4];
			this.adoptionConfirmButton.gameObject.SetActive(true);
			// The confirm button's left edge is 1.5 widths left of centre, and the cancel button's
			// is half a width right of it. With buttonWidth 160 (w = 200), confirm spans
			// centre-300 to centre-100 and cancel spans centre+100 to centre+300, leaving one
			// width of gap.
			this.adoptionConfirmButton.pixelInset = new Rect((float)this.menuXPos + 0.5f * (float)this.menuWidth - (float)this.buttonWidth * 1.25f * 1.5f, num - 420f * this.yoff, (float)this.buttonWidth * 1.25f, (float)this.buttonHeight * 1.25f);
			this.adoptionCancelButton.gameObject.SetActive(true);
			this.adoptionCancelButton.pixelInset = new Rect((float)this.menuXPos + 0.5f * (float)this.menuWidth + (float)this.buttonWidth * 1.25f / 2f, num - 420f * this.yoff, (float)this.buttonWidth * 1.25f, (float)this.buttonHeight * 1.25f);
		}
	}

	/// <summary>
	/// Reuses the adoption title and confirm button to announce the mayor's retirement, with the
	/// player's name put in place of the "*name" token.
	/// </summary>
	private void drawSuccessorMenu()
	{
		this.menuTextures[0].pixelInset = new Rect((float)this.menuXPos, (float)this.menuYPosStop + this.menuYPos[0], (float)this.menuWidth, (float)this.menuHeight);
		float x = (float)this.menuXPos + 0.5f * (float)this.menuWidth - 125f * this.xoff;
		float num = (float)this.menuYPosStop + this.menuYPos[0] + 460f * this.yoff;
		this.adoptionTitle.pixelInset = new Rect(x, num, 250f * this.xoff, 48f * this.yoff);
		this.adoptionTitle.gameObject.SetActive(true);
		string text = this.pbs.dialogControl.dt.mayorRetires;
		text = text.Replace("*name", this.pbs.hudcontrol.playerName.text);
		this.successorText.text = text;
		num -= 70f * this.yoff;
		this.successorText.gameObject.SetActive(true);
		this.successorText.pixelOffset = new Vector2((float)this.menuXPos + 0.5f * (float)this.menuWidth, num);
		this.successorText.fontSize = (int)(38f * this.xoff);
		this.adoptionConfirmButton.gameObject.SetActive(true);
		// Centres the lone enlarged button by subtracting half of its 1.25-scaled width from the
		// panel centre.
		this.adoptionConfirmButton.pixelInset = new Rect((float)this.menuXPos + 0.5f * (float)this.menuWidth - (float)this.buttonWidth * 1.25f * 0.5f, num - 350f * this.yoff, (float)this.buttonWidth * 1.25f, (float)this.buttonHeight * 1.25f);
	}

	/// <summary>
	/// Lays out two volume sliders and then up to eight toggle rows. Which toggle rows appear
	/// depends on the low-spec, tap-to-debug and debug flags read from pbs.
	/// </summary>
	private void drawSettingsMenu()
	{
		this.menuTextures[0].pixelInset = new Rect((float)this.menuXPos, (float)this.menuYPosStop + this.menuYPos[0], (float)this.menuWidth, (float)this.menuHeight);
		float x = (float)this.menuXPos + 0.5f * (float)this.menuWidth - 125f * this.xoff;
		float num = (float)this.menuYPosStop + this.menuYPos[0] + 460f * this.yoff;
		this.settingsMenuTitle.pixelInset = new Rect(x, num, 250f * this.xoff, 48f * this.yoff);
		this.settingsMenuTitle.gameObject.SetActive(true);
		num -= 30f * this.yoff;
		// Row 0 is music and row 1 is sound; each row sits 100*yoff below the previous one.
		for (int i = 0; i < 2; i++)
		{
			num -= 100f * this.yoff;
			x = (float)this.menuXPos + 0.5f * (float)this.menuWidth - 256f * this.xoff;
			this.settingsBars[i].pixelInset = new Rect(x, num, 512f * this.xoff, 32f * this.yoff);
			this.settingsBars[i].gameObject.SetActive(true);
			this.settingsBarsKnobs[i].gameObject.SetActive(true);
			if (i == 0)
			{
				// Places the 48-wide knob so its centre lands at volume*512*xoff along the bar. At
				// volume 0.5 the knob's left edge is 256-24 = 232 pixels in (xoff 1), which
				// centres it on the bar's middle.
				this.settingsBarsKnobs[i].pixelInset = new Rect(x + this.pbs.sfx.maxMusicVolume * 512f * this.xoff - 24f * this.xoff, num - 8f * this.yoff, 48f * this.xoff, 48f * this.yoff);
			}
			else
			{
				this.settingsBarsKnobs[i].pixelInset = new Rect(x + this.pbs.sfx.maxSoundVolume * 512f * this.xoff - 24f * this.xoff, num - 8f * this.yoff, 48f * this.xoff, 48f * this.yoff);
			}
			this.volumeText[i].gameObject.SetActive(true);
			// The slider's caption is centred 70*yoff above its bar.
			this.volumeText[i].pixelOffset = new Vector2((float)this.menuXPos + 0.5f * (float)this.menuWidth, num + 70f * this.yoff);
			this.volumeText[i].fontSize = (int)(30f * this.xoff);
		}
		num += 20f * this.yoff;
		float num2 = (float)this.menuXPos - 120f * this.xoff;
		// Row 4's label is overwritten every draw, whatever text it held before.
		this.debugText[4].text = "Start Over";
		for (int j = 0; j < 8; j++)
		{
			// Row 7 starts a second column: it moves 340*xoff right and 135*yoff back up before
			// the usual 45 step.
			if (j == 7)
			{
				num2 += 340f * this.xoff;
				num += 135f * this.yoff;
			}
			if (j == 6)
			{
				// A hidden row 6 still takes its 45*yoff step, so row 7 ends up in the same place
				// whether or not the device is low-spec.
				if (this.pbs.getIsLowSpec())
				{
					this.debugText[j].gameObject.SetActive(false);
					this.debugKnobs[j].gameObject.SetActive(false);
					num -= 45f * this.yoff;
					continue;
				}
			}
			else if (j != 5 && j != 4 && j != 7)
			{
				// While tap-to-debug exists but is not yet enabled, rows 0 to 3 are hidden.
				// Otherwise a row shows only if debug is on, with one exception: row 2 also shows
				// when tap-to-debug is enabled.
				if (this.pbs.getTapToDebug() && !this.pbs.getTapToDebugEnabled())
				{
					this.debugText[j].gameObject.SetActive(false);
					this.debugKnobs[j].gameObject.SetActive(false);
					continue;
				}
				if (!(this.pbs.getTapToDebugEnabled() && j == 2) && !this.pbs.getDebugEnabled())
				{
					this.debugText[j].gameObject.SetActive(false);
					this.debugKnobs[j].gameObject.SetActive(false);
					continue;
				}
			}
			num -= 45f * this.yoff;
			this.debugText[j].gameObject.SetActive(true);
			this.debugText[j].pixelOffset = new Vector2(num2 + 150f * this.xoff, num);
			this.debugText[j].fontSize = (int)(30f * this.xoff);
			this.debugKnobs[j].gameObject.SetActive(true);
			// The knob's x adds the slider bar's left edge (x from the slider loop) to the row's
			// column offset.
			this.debugKnobs[j].pixelInset = new Rect(x + num2 + 150f * this.xoff, num - 36f * this.yoff, 48f * this.xoff, 48f * this.yoff);
			// debugSet[j] is used directly as an index, so it must be a valid index into
			// settingsOnOff.
			this.debugKnobs[j].texture = this.settingsOnOff[this.debugSet[j]];
		}
	}

	/// <summary>
	/// Lays out six ordinance rows, which stack upward 60*yoff apart, and also handles input.
	/// Tapping a row opens a purchase popup and records ordinanceChosen. On a later frame, a
	/// confirm response from that popup enables the ordinance and charges its cost.
	/// </summary>
	private void drawOrdinanceMenu()
	{
		this.menuTextures[0].pixelInset = new Rect((float)this.menuXPos, (float)this.menuYPosStop + this.menuYPos[0], (float)this.menuWidth, (float)this.menuHeight);
		float x = (float)this.menuXPos + 0.5f * (float)this.menuWidth - 140f * this.xoff;
		float num = (float)this.menuYPosStop + this.menuYPos[0] + 460f * this.yoff;
		this.ordinanceMenuTitle.pixelInset = new Rect(x, num, 250f * this.xoff, 48f * this.yoff);
		this.ordinanceMenuTitle.enabled = true;
		this.ordinanceSelect.pixelOffset = new Vector2((float)this.menuXPos + 32f * this.xoff, (float)this.menuYPosStop + this.menuYPos[0] + 420f * this.yoff);
		this.ordinanceSelect.fontSize = (int)(34f * this.xoff);
		this.ordinanceSelect.enabled = true;
		for (int i = 0; i < 6; i++)
		{
			this.ordinanceBars[i].pixelInset = new Rect((float)this.menuXPos + 30f * this.xoff, (float)this.menuYPosStop + this.menuYPos[0] + (float)(i * 60) * this.yoff + 40f * this.yoff, 470f * this.xoff, 32f * this.yoff);
			this.ordinanceBars[i].enabled = true;
			this.ordinances[i].pixelOffset = new Vector2((float)this.menuXPos + 36f * this.xoff, (float)this.menuYPosStop + this.menuYPos[0] + (float)(i * 60) * this.yoff + 66f * this.yoff);
			this.ordinances[i].text = this.pbs.dialogControl.dt.ordinanceText[i];
			this.ordinances[i].fontSize = (int)(28f * this.xoff);
			this.ordinances[i].enabled = true;
			this.ordinanceCost[i].pixelOffset = new Vector2((float)this.menuXPos + 566f * this.xoff, (float)this.menuYPosStop + this.menuYPos[0] + (float)(i * 60) * this.yoff + 66f * this.yoff);
			this.ordinanceCost[i].text = string.Empty + this.ordinancesCost[i];
			this.ordinanceCost[i].fontSize = (int)(32f * this.xoff);
			this.ordinanceCost[i].enabled = true;
			this.ordinanceCoins[i].pixelInset = new Rect((float)this.menuXPos + 506f * this.xoff, (float)this.menuYPosStop + this.menuYPos[0] + (float)(i * 60) * this.yoff + 38f * this.yoff, 40f * this.xoff, 40f * this.yoff);
			this.ordinanceCoins[i].enabled = true;
			// Only the tick's position is set here; whether it shows is decided at the end of the
			// loop body from ordinancesEnabled.
			this.ordinanceTicks[i].pixelInset = new Rect((float)this.menuXPos + 462f * this.xoff, (float)this.menuYPosStop + this.menuYPos[0] + (float)(i * 60) * this.yoff + 44f * this.yoff, 40f * this.xoff, 40f * this.yoff);
			
			// The response is checked inside the row loop, but getButtonResponse clears it on
			// success, so a purchase is applied at most once. A can't-afford popup reports 0
			// instead of 1, so it never reaches this branch.
			if (this.getButtonResponse(1) && this.ordinanceChosen >= 0)
			{
				if (this.ordinancesEnabled[this.ordinanceChosen])
				{
					// Returning here uses up the response without charging, and the rows after
					// this one skip this frame's layout.
					return;
				}
				// Ordinances 0 and 1 exclude each other: enabling either one clears the other. The
				// analytics event sends "override" as true, and purchaseToggled is stored, only
				// when the other one was on.
				this.ordinancesEnabled[this.ordinanceChosen] = true;
				if (this.ordinanceChosen == 0)
				{
					if (this.ordinancesEnabled[1])
					{
						this.pbs.swrve.sendCustomEvent("VT.ECONOMY.BUY_ORDINANCE_" + this.ordinances[this.ordinanceChosen].text, "sessions", string.Empty + PlayerPrefs.GetInt("Session"), "days", this.pbs.getTotalDaysPlayed(), "override", "true");
						PlayerPrefs.SetBool("purchaseToggled", true);
					}
					else
					{
						this.pbs.swrve.sendCustomEvent("VT.ECONOMY.BUY_ORDINANCE_" + this.ordinances[this.ordinanceChosen].text, "sessions", string.Empty + PlayerPrefs.GetInt("Session"), "days", this.pbs.getTotalDaysPlayed(), "override", "false");
					}
					this.ordinancesEnabled[1] = false;
				}
				else if (this.ordinanceChosen == 1)
				{
					if (this.ordinancesEnabled[0])
					{
						this.pbs.swrve.sendCustomEvent("VT.ECONOMY.BUY_ORDINANCE_" + this.ordinances[this.ordinanceChosen].text, "sessions", string.Empty + PlayerPrefs.GetInt("Session"), "days", this.pbs.getTotalDaysPlayed(), "override", "true");
						PlayerPrefs.SetBool("purchaseToggled", true);
					}
					else
					{
						this.pbs.swrve.sendCustomEvent("VT.ECONOMY.BUY_ORDINANCE_" + this.ordinances[this.ordinanceChosen].text, "sessions", string.Empty + PlayerPrefs.GetInt("Session"), "days", this.pbs.getTotalDaysPlayed(), "override", "false");
					}
					this.ordinancesEnabled[0] = false;
				}
				else
				{
					this.pbs.swrve.sendCustomEvent("VT.ECONOMY.BUY_ORDINANCE_" + this.ordinances[this.ordinanceChosen].text, "sessions", string.Empty + PlayerPrefs.GetInt("Session"), "days", this.pbs.getTotalDaysPlayed(), "override", "false");
				}
				// No coin check happens here; affordability was decided when the popup was opened.
				this.pbs.hudcontrol.coins -= this.ordinancesCost[this.ordinanceChosen];
				this.pbs.resetMouse();
				// Saves before calling setOrdinances, so the stored flags already match the ones
				// being applied.
				this.saveOrdinances();
				this.setOrdinances();
			}
			else if (this.getButtonResponse(0))
			{
				// A cancel response (0) is used up here so it cannot trigger anything later.
				this.pbs.resetMouse();
			}
			else if (this.pbs.hudcontrol.testIconTapped(this.ordinanceBars[i], 20f * this.yoff))
			{
				// An ordinance that is already enabled only gets an OK popup with its description,
				// with no cost and no second button.
				if (this.ordinancesEnabled[i])
				{
					this.showPopup(this.pbs.dialogControl.dt.ordinanceText[i], string.Empty, this.pbs.dialogControl.dt.ordinanceDescription4[i], MenuControl.ButtonTypes.OK, MenuControl.ButtonTypes.NONE, false);
				}
				else if (!this.pbs.hudcontrol.hasCoinsNoPopup(this.ordinancesCost[i]))
				{
					this.showPopup(this.pbs.dialogControl.dt.ordinanceText[i], string.Empty + this.ordinancesCost[i], this.pbs.dialogControl.dt.ordinanceDescription4[i], MenuControl.ButtonTypes.ENACT, MenuControl.ButtonTypes.CANCEL, true);
				}
				else
				{
					string text = string.Empty;
					// Before enabling one of the two exclusive ordinances, the popup text warns
					// that it will switch off the other.
					if (i == 0 && this.ordinancesEnabled[1])
					{
						text = "\nWARNING: Cancels 'Early Bird'!";
					}
					else if (i == 1 && this.ordinancesEnabled[0])
					{
						text = "\nWARNING: Cancels 'Night Owl'!";
					}
					this.showPopup(this.pbs.dialogControl.dt.ordinanceText[i], string.Empty + this.ordinancesCost[i], this.pbs.dialogControl.dt.ordinanceDescription4[i] + text, MenuControl.ButtonTypes.ENACT, MenuControl.ButtonTypes.CANCEL, false);
				}
				this.pbs.tutorialControl.setTutorialPoint(39);
				// Remembers the tapped row so the confirm response, which arrives on a later
				// frame, applies to this row.
				this.ordinanceChosen = i;
			}
			// Ticks follow the enabled flags every frame, so a purchase shows up as soon as the
			// arrays change.
			this.ordinanceTicks[i].enabled = this.ordinancesEnabled[i];
		}
	}

	/// <summary>
	/// Fills in and shows the popup. It returns true only when no popup was already showing; if one
	/// was, its contents are replaced in place and false is returned. button2's texture is looked
	/// up even when it is NONE, so buttons needs an entry for NONE as well.
	/// </summary>
	public bool showPopup(string desc, string cost, string question, MenuControl.ButtonTypes button1, MenuControl.ButtonTypes button2, bool cantAfford = false)
	{
		this.popupDescription.gameObject.SetActive(true);
		this.popupCost.gameObject.SetActive(true);
		this.popupQuestion.gameObject.SetActive(true);
		this.confirmButton.gameObject.SetActive(true);
		this.cancelButton.gameObject.SetActive(true);
		this.confirmButton.texture = this.buttons[(int)button1];
		this.cancelButton.texture = this.buttons[(int)button2];
		this.popupDescription.text = desc;
		this.popupCost.text = cost;
		this.popupQuestion.text = question;
		this.popupCantAfford = cantAfford;
		this.popupXPos = 50f * this.xoff;
		this.popupTextXOffset = 300f * this.xoff;
		// With two buttons, confirm starts 160*xoff left of the screen centre and cancel 30*xoff
		// right of it; a single confirm starts 60*xoff left of centre. Screen.width/2 is integer
		// division.
		if (button2 != MenuControl.ButtonTypes.NONE)
		{
			this.confirmButtonX = (float)(Screen.width / 2) - 160f * this.xoff;
			this.cancelButtonX = (float)(Screen.width / 2) + 30f * this.xoff;
		}
		else
		{
			this.confirmButtonX = (float)(Screen.width / 2) - 60f * this.xoff;
		}
		this.popupButton1 = button1;
		this.popupButton2 = button2;
		// Clearing closePopup reverses a popup that is still sliding out, and clearing busyOn
		// hides the spinner while the popup is up.
		this.closePopup = false;
		this.busyOn = false;
		if (this.popupMenuOn)
		{
			return false;
		}
		this.popupMenuOn = true;
		return true;
	}

	/// <summary>
	/// Returns true only when the menu opens straight away. If the same menu is open or pending, or
	/// another menu is closing, nothing happens. If another menu is open, it starts closing and the
	/// new menu waits in menuOpenPending. For example, with HELP_MENU open, openMenu(FOOD_MENU)
	/// sets menuClose to HELP_MENU, sets pending to FOOD_MENU, and returns false.
	/// </summary>
	public bool openMenu(MenuControl.Menus menu)
	{
		if (this.menuOpen == menu || this.menuOpenPending == menu)
		{
			return false;
		}
		if (this.menuClose != MenuControl.Menus.NO_MENU)
		{
			return false;
		}
		if (this.menuOpen != MenuControl.Menus.NO_MENU)
		{
			this.menuClose = this.menuOpen;
			this.pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_IN);
			this.menuOpenPending = menu;
			this.menuOpen = MenuControl.Menus.NO_MENU;
			return false;
		}
		this.menuOpen = menu;
		this.pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_OUT);
		// Opening any menu other than the popup menu closes the town feature or store UI if either
		// is showing.
		if (menu != MenuControl.Menus.POPUP_MENU && (this.pbs.townFeatureUI.townFeatureUIOn || this.pbs.townFeatureUI.townStoreUIOn))
		{
			this.pbs.townFeatureUI.closeUI();
		}
		return true;
	}

	/// <summary>
	/// Reports a hit only on the frame the left mouse button is released inside the rectangle,
	/// edges included. It uses Input.mousePosition, which counts up from the bottom-left.
	/// </summary>
	private bool testAreaTapped(float x, float y, float w, float h)
	{
		Vector3 mousePosition = Input.mousePosition;
		if (Input.GetMouseButtonUp(0) && mousePosition.x >= x && mousePosition.x <= x + w && mousePosition.y >= y && mousePosition.y <= y + h)
		{
			this.pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);
			return true;
		}
		return false;
	}

	public bool isMenuOpen()
	{
		// Depends on the enum order, with every real menu greater than NO_MENU. A menu that is
		// still closing counts as open.
		return this.menuOpen > MenuControl.Menus.NO_MENU || this.menuClose > MenuControl.Menus.NO_MENU;
	}

	/// <summary>
	/// Clears the open and closing menus at once, without any animation; the pending menu and the
	/// popup are left as they are.
	/// </summary>
	public void endAllMenus()
	{
		this.menuOpen = MenuControl.Menus.NO_MENU;
		this.menuClose = MenuControl.Menus.NO_MENU;
	}

	/// <summary>
	/// Starts closing the open menu and the popup, then calls updateMenuUI 32 times back to back
	/// within this call rather than over later frames.
	/// </summary>
	public void closeAllMenus()
	{
		if (this.menuOpen != MenuControl.Menus.NO_MENU)
		{
			this.closeMenu(this.menuOpen);
		}
		if (this.popupMenuOn)
		{
			this.closePopup = true;
		}
		for (int i = 0; i < 32; i++)
		{
			this.updateMenuUI();
		}
	}

	/// <summary>
	/// Returns true only for the matching code, then resets buttonResponse to -1, so each popup
	/// answer is acted on once.
	/// </summary>
	public bool getButtonResponse(int res)
	{
		if (this.buttonResponse != res)
		{
			return false;
		}
		this.buttonResponse = -1;
		return true;
	}

	public bool isPopupOn()
	{
		return this.popupMenuOn;
	}

	/// <summary>
	/// Hides the popup instantly with no slide-out; closePopup and buttonResponse are left
	/// unchanged.
	/// </summary>
	public void forceClosePopup()
	{
		this.popupMenuOn = false;
	}

	private void updatePopupMenu()
	{
		// menuYPosStop2 is the bottom edge that centres the popup vertically; menuYPos[4] is its
		// slide offset from there.
		this.menuYPosStop2 = ((float)Screen.height - this.popupHeight) / 2f;
		if (!this.closePopup)
		{
			this.menuYPos[4] = Mathf.Lerp(this.menuYPos[4], 0f, 0.2f);
		}
		else
		{
			// Each call covers 20% of the remaining distance. With Screen.height 1000, the gap to
			// -1000 shrinks as 1000*0.8^n and drops below 32 after 16 calls, which is when the
			// popup switches off.
			this.menuYPos[4] = Mathf.Lerp(this.menuYPos[4], (float)(-Screen.height), 0.2f);
			if (this.menuYPos[4] < -Screen.height + 32)
			{
				this.popupMenuOn = false;
				this.pbs.resetMouse();
				return;
			}
		}
		// The confirm and cancel tests are separate ifs, not else-if, and each uses a 200-by-200
		// scaled area around its button's centre.
		if (this.pbs.hudcontrol.testCentralAreaTapped(this.confirmButtonX + this.confirmButton.pixelInset.width / 2f, this.menuYPosStop2 + 50f + this.menuYPos[4], 200f * this.xoff, 200f * this.yoff))
		{
			// Pressing confirm on a can't-afford popup acts like cancel: it returns response 0 and
			// shows a brief message.
			if (this.popupCantAfford)
			{
				this.pbs.hudcontrol.showMessage("You can't afford this!", 2f, false);
				this.pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_IN);
				this.pbs.hudcontrol.menuActivated = -1;
				this.buttonResponse = 0;
				this.closePopup = true;
				return;
			}
			this.pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_IN);
			this.pbs.hudcontrol.menuActivated = -1;
			this.buttonResponse = 1;
			this.closePopup = true;
		}
		// The cancel area is only tested when a second button is shown.
		if (this.popupButton2 != MenuControl.ButtonTypes.NONE && this.pbs.hudcontrol.testCentralAreaTapped(this.cancelButtonX + this.cancelButton.pixelInset.width / 2f, this.menuYPosStop2 + 50f + this.menuYPos[4], 200f * this.xoff, 200f * this.yoff))
		{
			this.pbs.sfx.playSoundFX(SoundFXController.fx.SFX_MENU_SLIDE_IN);
			this.pbs.hudcontrol.menuActivated = -1;
			this.buttonResponse = 0;
			this.closePopup = true;
		}
	}

	/// <summary>
	/// Draws every menu that is open or still closing, so a closing menu stays visible while it
	/// slides out. It then draws the popup overlay and finally the busy spinner, so those appear on
	/// top of the menus.
	/// </summary>
	private void OnGUI()
	{
		if (this.menuOpen == MenuControl.Menus.PREVIOUS_MAYORS_MENU || this.menuClose == MenuControl.Menus.PREVIOUS_MAYORS_MENU)
		{
			this.drawPreviousMayorsMenu();
		}
		if (this.menuOpen == MenuControl.Menus.TOWN_STATS_MENU || this.menuClose == MenuControl.Menus.TOWN_STATS_MENU)
		{
			this.drawTownStatsMenu();
		}
		if (this.menuOpen == MenuControl.Menus.HELP_MENU || this.menuClose == MenuControl.Menus.HELP_MENU)
		{
			this.drawHelpMenu();
		}
		if (this.menuOpen == MenuControl.Menus.CAPITAL_PROJECTS_MENU || this.menuClose == MenuControl.Menus.CAPITAL_PROJECTS_MENU)
		{
			this.drawCapitalProjectsMenu();
		}
		if (this.menuOpen == MenuControl.Menus.TUTORIAL_MENU || this.menuClose == MenuControl.Menus.TUTORIAL_MENU)
		{
			this.drawTutorialMenu();
		}
		if (this.menuOpen == MenuControl.Menus.REVIEW_MENU || this.menuClose == MenuControl.Menus.REVIEW_MENU)
		{
			this.drawReviewMenu();
		}
		if (this.menuOpen == MenuControl.Menus.MESSAGE_SUMMARY_MENU || this.menuClose == MenuControl.Menus.MESSAGE_SUMMARY_MENU)
		{
			this.drawMessageSummaryMenu();
		}
		if (this.menuOpen == MenuControl.Menus.COINS_MENU || this.menuClose == MenuControl.Menus.COINS_MENU)
		{
			this.drawCoinsMenu();
		}
		if (this.menuOpen == MenuControl.Menus.SUPPORT_MENU || this.menuClose == MenuControl.Menus.SUPPORT_MENU)
		{
			this.drawSupportMenu();
		}
		if (this.menuOpen == MenuControl.Menus.FACEBOOK_MENU || this.menuClose == MenuControl.Menus.FACEBOOK_MENU)
		{
			this.drawFacebookMenu();
		}
		if (this.menuOpen == MenuControl.Menus.FACEBOOK_LINKED_MENU || this.menuClose == MenuControl.Menus.FACEBOOK_LINKED_MENU)
		{
			this.drawFacebookLinkedMenu();
		}
		if (this.menuOpen == MenuControl.Menus.FOOD_MENU || this.menuClose == MenuControl.Menus.FOOD_MENU)
		{
			this.drawFoodMenu();
		}
		if (this.menuOpen == MenuControl.Menus.TOWN_BEAUTY_MENU || this.menuClose == MenuControl.Menus.TOWN_BEAUTY_MENU)
		{
			this.drawTownBeautyMenu();
		}
		if (this.menuOpen == MenuControl.Menus.FIVE_OCLOCK_TEST_MENU || this.menuClose == MenuControl.Menus.FIVE_OCLOCK_TEST_MENU)
		{
			this.drawFiveOClockMenu();
		}
		if (this.menuOpen == MenuControl.Menus.TIME_CHEAT_MENU || this.menuClose == MenuControl.Menus.TIME_CHEAT_MENU)
		{
			this.drawTimeCheatMenu();
		}
		if (this.menuOpen == MenuControl.Menus.VERSIONING_MENU || this.menuClose == MenuControl.Menus.VERSIONING_MENU)
		{
			this.drawVersioningMenu();
		}
		if (this.menuOpen == MenuControl.Menus.SCREENSHOT_MENU || this.menuClose == MenuControl.Menus.SCREENSHOT_MENU)
		{
			this.drawScreenShotMenu();
		}
		if (this.popupMenuOn)
		{
			Rect screenRect = new Rect(0f, 0f, (float)Screen.width, (float)Screen.height);
			this.menuYPosStop2 = ((float)Screen.height - this.popupHeight) / 2f;
			// The fade's alpha follows the slide: 0.5 when the popup is in place, 0 when it is a
			// full screen height away. At menuYPos[4] = -500 on a 1000-high screen, alpha = 0.5 -
			// 0.25 = 0.25.
			float a = 0.5f - this.menuYPos[4] / (float)(-Screen.height) / 2f;
			GUI.color = new Color(0f, 0f, 0f, a);
			GUI.DrawTexture(screenRect, this.pbs.hudcontrol.fadeImage);
			GUI.color = new Color(1f, 1f, 1f, 1f);
			// Converts the bottom-up offset into GUI's top-down y by subtracting the popup's top
			// edge from Screen.height.
			Rect position = new Rect(((float)Screen.width - this.popupWidth) / 2f, (float)Screen.height - (this.menuYPosStop2 + this.menuYPos[4]) - this.popupHeight, this.popupWidth, this.popupHeight);
			GUI.DrawTexture(position, this.menuTextures[4].texture);
			Rect position2 = new Rect((float)(Screen.width / 2), (float)Screen.height - (this.menuYPosStop2 + this.menuYPos[4] + 310f * this.yoff), 0f, 100f);
			// Without a cost line, the description is drawn 30*yoff lower to close the gap.
			if (this.popupCost.text == string.Empty)
			{
				position2 = new Rect((float)(Screen.width / 2), (float)Screen.height - (this.menuYPosStop2 + this.menuYPos[4] + 280f * this.yoff), 0f, 100f);
			}
			// The labels take their look from the popupDescription element. They are drawn in
			// zero-width rects at the screen centre, so the anchor decides which way the text
			// extends.
			GUIStyle gUIStyle = new GUIStyle();
			gUIStyle.fontSize = this.popupDescription.fontSize;
			gUIStyle.fontStyle = this.popupDescription.fontStyle;
			gUIStyle.normal.textColor = this.popupDescription.color;
			gUIStyle.alignment = this.popupDescription.anchor;
			GUI.Label(position2, this.popupDescription.text, gUIStyle);
			gUIStyle.normal.textColor = Color.white;
			if (this.popupCost.text != string.Empty)
			{
				position2 = new Rect(position.x + 170f * this.xoff, position.y + 74f * this.yoff, 48f * this.xoff, 48f * this.xoff);
				GUI.DrawTexture(position2, this.popupCoin);
				position2 = new Rect((float)(Screen.width / 2), (float)Screen.height - (this.menuYPosStop2 + this.menuYPos[4] + 264f * this.yoff), 0f, 100f);
				GUI.Label(position2, this.popupCost.text, gUIStyle);
			}
			position2 = new Rect((float)(Screen.width / 2), (float)Screen.height - (this.menuYPosStop2 + this.menuYPos[4] + 194f * this.yoff), 0f, 100f);
			GUI.Label(position2, this.popupQuestion.text, gUIStyle);
			position2 = new Rect(this.confirmButtonX, (float)Screen.height - (this.menuYPosStop2 + this.menuYPos[4] + 94f * this.yoff), (float)this.buttonWidth, (float)this.buttonHeight);
			GUI.DrawTexture(position2, this.confirmButton.texture);
			if (this.popupButton2 != MenuControl.ButtonTypes.NONE)
			{
				position2 = new Rect(this.cancelButtonX, (float)Screen.height - (this.menuYPosStop2 + this.menuYPos[4] + 94f * this.yoff), (float)this.buttonWidth, (float)this.buttonHeight);
				GUI.DrawTexture(position2, this.cancelButton.texture);
			}
			if (this.popupCantAfford)
			{
				gUIStyle.normal.textColor = Color.red;
				gUIStyle.fontSize = this.popupDescription.fontSize - 6;
				position2 = new Rect((float)(Screen.width / 2), (float)Screen.height - (this.menuYPosStop2 + this.menuYPos[4] + 222f * this.yoff), 0f, 400f);
				GUI.Label(position2, "You can't afford this presently!", gUIStyle);
			}
		}
		if (this.busyOn)
		{
			// The GUI matrix is saved and restored so the spinner's rotation does not affect
			// anything drawn afterwards.
			Matrix4x4 matrix = GUI.matrix;
			// On the five o'clock test menu, both the pivot and the image move 100*yoff lower, so
			// the spinner still turns around its own centre.
			if (this.menuOpen == MenuControl.Menus.FIVE_OCLOCK_TEST_MENU)
			{
				GUIUtility.RotateAroundPivot(this.busySymbolRot, new Vector2((float)(Screen.width / 2), (float)(Screen.height / 2) + 100f * this.yoff));
			}
			else
			{
				GUIUtility.RotateAroundPivot(this.busySymbolRot, new Vector2((float)(Screen.width / 2), (float)(Screen.height / 2)));
			}
			Rect position3 = new Rect((float)(Screen.width / 2 - 50), (float)(Screen.height / 2 - 50), 100f, 100f);
			if (this.menuOpen == MenuControl.Menus.FIVE_OCLOCK_TEST_MENU)
			{
				position3.y += 100f * this.yoff;
			}
			GUI.color = new Color(1f, 1f, 1f, 1f);
			GUI.DrawTexture(position3, this.busy);
			GUI.matrix = matrix;
			// Time.smoothDeltaTime * 100 turns the spinner about 100 degrees per second.
			this.busySymbolRot += Time.smoothDeltaTime * 100f;
		}
	}

	/// <summary>
	/// Draws a scrolling list of past mayors, newest first. Each entry has a framed portrait, a
	/// name and one row per stat, clipped to a group 400*yoff tall. It also works out scrollLimit
	/// for the scrolling code.
	/// </summary>
	private void drawPreviousMayorsMenu()
	{
		float num = (float)Screen.height - (this.menuYPosStop + this.menuYPos[0]) - (float)this.menuHeight;
		Rect position = new Rect((float)this.menuXPos, num, (float)this.menuWidth, (float)this.menuHeight);
		GUI.DrawTexture(position, this.menuTextures[0].texture);
		Rect position2 = new Rect((float)this.menuXPos + (float)this.menuWidth / 2f - 160f * this.xoff, num, 320f * this.xoff, 54f * this.yoff);
		GUI.DrawTexture(position2, this.mayorHistoryTitle);
		num += 90f * this.yoff;
		GUIStyle gUIStyle = new GUIStyle();
		gUIStyle.fontSize = (int)(32f * this.xoff);
		gUIStyle.fontStyle = FontStyle.Normal;
		gUIStyle.normal.textColor = Color.white;
		gUIStyle.alignment = TextAnchor.UpperCenter;
		gUIStyle.font = this.pbs.hudcontrol.sFont;
		GUI.BeginGroup(new Rect(0f, num, (float)Screen.width, 400f * this.yoff));
		// Inside BeginGroup, positions are relative to the group, so num restarts at scrollY, the
		// current scroll offset.
		num = (float)this.scrollY;
		for (int i = this.pbs.portraitGrabber.totalPortraits - 1; i >= 0; i--)
		{
			position2 = new Rect((float)this.menuXPos + (float)this.menuWidth / 2f - 64f * this.xoff, num, 128f * this.xoff, 128f * this.yoff);
			GUI.DrawTexture(position2, this.pbs.portraitGrabber.previousMayors[i]);
			GUI.DrawTexture(position2, this.pictureFrame);
			num += 140f * this.yoff;
			position2 = new Rect((float)this.menuXPos + (float)this.menuWidth / 2f, num, 0f, 128f * this.yoff);
			gUIStyle.alignment = TextAnchor.UpperCenter;
			gUIStyle.normal.textColor = Color.white;
			GUI.Label(position2, "Mayor " + this.pbs.portraitGrabber.pNames[i], gUIStyle);
			gUIStyle.alignment = TextAnchor.UpperLeft;
			// Every entry's hours-played stat is overwritten with the current total on each draw;
			// minutes are divided as integers, so 125 minutes shows as 2.
			this.pbs.portraitGrabber.pmStats[i, PortraitGrabber.TOTALHOURSPLAYED] = this.pbs.totalMinutesPlayed / 60;
			for (int j = 0; j < this.pbs.dialogControl.dt.mayorStatsList.Length; j++)
			{
				num += 50f * this.yoff;
				position2 = new Rect((float)this.menuXPos + 80f * this.xoff, num, (float)this.menuWidth - 160f * this.xoff, 38f * this.yoff);
				GUI.DrawTexture(position2, this.infoBackTexture);
				gUIStyle.normal.textColor = Color.white;
				position2 = new Rect((float)this.menuXPos + 90f * this.xoff, num + 4f * this.yoff, 0f, 128f * this.yoff);
				GUI.Label(position2, this.pbs.dialogControl.dt.mayorStatsList[j], gUIStyle);
				gUIStyle.normal.textColor = Color.yellow;
				position2 = new Rect((float)this.menuXPos + 500f * this.xoff, num + 4f * this.yoff, 0f, 128f * this.yoff);
				GUI.Label(position2, string.Empty + this.pbs.portraitGrabber.pmStats[i, j], gUIStyle);
			}
			num += 60f * this.yoff;
		}
		// num minus scrollY is the full content height; the scroll limit is that height minus half
		// the menu height.
		this.scrollLimit = num - (float)this.scrollY - (float)this.menuHeight / 2f;
		GUI.EndGroup();
	}
}

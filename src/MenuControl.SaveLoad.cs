/*
 * Draws the town statistics and help menus with Unity's immediate-mode GUI, and saves and loads
 * ordinances, settings and message records as encoded strings in PlayerPrefs. Ordinance and debug
 * flags are stored one character each, with 2 for on and 1 for off, so a zero character never
 * encodes a flag. Loading ordinances or settings ends by calling setOrdinances, which pushes store
 * hours and discounts into pbs. The stats menu calls getTownStats on every draw, so
 * townStatsValues is refreshed before each row is drawn.
 */
using Facebook.Unity;
using UnityEngine;
using System;
using System.Linq;
using System.Text;

using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public partial class MenuControl : MonoBehaviour {

	/// <summary>
	/// MENU_TOT is the last member, so its value equals the number of menus listed before it.
	/// </summary>
	public enum Menus {NO_MENU, PAUSE_MENU, SETTINGS_MENU, COINS_MENU, POPUP_MENU, SCREENSHOT_MENU, TOWNHALL_MENU, ORDINANCE_MENU, 
		CAPITAL_PROJECTS_MENU, BANK_BALANCE_MENU, ADOPTION_WOMAN_MENU, SUCCESSOR_MENU, PREVIOUS_MAYORS_MENU, HELP_MENU, 
		TOWN_STATS_MENU, TUTORIAL_MENU, REVIEW_MENU,  SUPPORT_MENU, FACEBOOK_MENU, FOOD_MENU, FIVE_OCLOCK_TEST_MENU, TOWN_BEAUTY_MENU,
		FACEBOOK_LINKED_MENU, TIME_CHEAT_MENU, MESSAGE_SUMMARY_MENU, VERSIONING_MENU, MENU_TOT};

	public enum ButtonTypes {
		NONE,
		CONFIRM,
		CANCEL,
		OK,
		ENACT
	}

	/// <summary>
	/// Rows are laid out inside a group. The first townStats.Length rows read townStatsValues[i],
	/// and the mayor rows read townStatsValues[i+6].
	/// </summary>
	private void drawTownStatsMenu() {
		int i;

		float ypos = Screen.height - (menuYPosStop + menuYPos[0]) - menuHeight;

		Rect r;

		r = new Rect (menuXPos, ypos, menuWidth, menuHeight);
		GUI.DrawTexture(r, menuTextures[0].texture);

		r = new Rect(menuXPos+menuWidth/2-160*xoff, ypos, 320*xoff, 54*yoff);
		GUI.DrawTexture(r, townStatsTitle.texture);

		ypos = ypos + 90*yoff;

		GUIStyle sty = new GUIStyle();
		sty.fontSize = (int)(32 * xoff);
		sty.fontStyle = FontStyle.Normal;
		sty.normal.textColor = Color.white;
		sty.alignment = TextAnchor.UpperCenter;
		sty.font = pbs.hudcontrol.sFont;

		GUI.BeginGroup(new Rect(0,ypos,Screen.width,400*yoff));

		// Coordinates inside the group are relative to its top, so rows restart at the scroll
		// offset instead of the screen position.
		ypos = scrollY;

		sty.alignment = TextAnchor.UpperLeft;

		// Recomputed every frame, so the values shown are always current.
		getTownStats();

		for (i = 0; i < pbs.dialogControl.dt.townStats.Length; i++) {

			ypos += 50*yoff;

			r = new Rect(menuXPos+80*xoff, ypos, menuWidth-160*xoff, 38*yoff);
			GUI.DrawTexture(r, infoBackTexture);

			sty.normal.textColor = Color.white;
			r = new Rect(menuXPos+90*xoff, ypos+4*yoff, 0, 128*yoff);
			GUI.Label(r, pbs.dialogControl.dt.townStats[i], sty);

			sty.normal.textColor = Color.yellow;
			r = new Rect(menuXPos+500*xoff, ypos+4*yoff, 0, 128*yoff);
			GUI.Label(r, string.Empty+townStatsValues[i], sty);
		}



		for (i = 0; i < pbs.dialogControl.dt.mayorStatsList.Length; i++) {
			
			ypos += 50*yoff;
			
			r = new Rect(menuXPos+80*xoff, ypos, menuWidth-160*xoff, 38*yoff);
			GUI.DrawTexture(r, infoBackTexture);
			
			sty.normal.textColor = Color.white;
			r = new Rect(menuXPos+90*xoff, ypos+4*yoff, 0, 128*yoff);

			// Row 38 of the mayor list shows a fixed label in place of its list text.
			if(i == 38) {
				GUI.Label(r, string.Concat("Days of All Administrations"), sty);
			} else {
				GUI.Label(r, pbs.dialogControl.dt.mayorStatsList[i], sty);
			}
			
			sty.normal.textColor = Color.yellow;
			r = new Rect(menuXPos+500*xoff, ypos+4*yoff, 0, 128*yoff);
			// The first six slots hold town counts, so mayor stat i lives at slot i+6.
			GUI.Label(r, string.Empty+townStatsValues[i+6], sty);
		}


		ypos += 60*yoff;
		// Gives how far the content can scroll: total row height minus half the menu height. For
		// example, with scrollY 0 and 30 rows at yoff 1, ypos ends at 1560, so the limit is 1560 -
		// menuHeight/2.
		scrollLimit = ypos - scrollY - menuHeight/2;
		
		GUI.EndGroup();


	}

	/// <summary>
	/// Lays out 16 help pages side by side, each one menuWidth wide and shifted by scrollX. Pages
	/// 0-4 show a panel with its text, pages 5-14 show tutorial dialogs tutorialDialogs[i-5], and
	/// page 15 shows helpPanels[5].
	/// </summary>
	private void drawHelpMenu() {
		int i;
		
		float ypos = Screen.height - (menuYPosStop + menuYPos[0]) - menuHeight;
		float xpos = menuXPos + scrollX;

		Rect r;

		r = new Rect (menuXPos, ypos, menuWidth, menuHeight);
		GUI.DrawTexture(r, menuTextures[0].texture);
		
		r = new Rect(menuXPos+menuWidth/2-120*xoff, ypos, 240*xoff, 54*yoff);
		GUI.DrawTexture(r, helpTitle.texture);

		GUIStyle sty = new GUIStyle();
		
		sty.fontSize = (int)(32 * xoff);
		sty.fontStyle = FontStyle.Normal;
		sty.normal.textColor = Color.white;
		sty.alignment = TextAnchor.UpperCenter;
		sty.font = pbs.hudcontrol.sFont;
		
		// The group starts near menuXPos, so each page subtracts menuXPos to convert back to group
		// coordinates.
		GUI.BeginGroup(new Rect(menuXPos+16*xoff,0,menuWidth-46*xoff,Screen.height));

		for (i = 0; i < 16 ; i++) {

			if(i < 5) {
				r = new Rect(xpos+menuWidth/2-266*xoff-menuXPos, ypos + 128*yoff, 512*xoff, 256*yoff);
				GUI.DrawTexture(r, helpPanels[i].texture);	

				r = new Rect(xpos - menuXPos, ypos + 400*yoff, menuWidth, menuHeight);
				GUI.Label(r,helpTexts[i].text, sty);
			} else if (i < 15) {
				r = new Rect(xpos- menuXPos-16*xoff , ypos + 160*yoff, menuWidth, menuHeight);
				GUI.Label(r, pbs.dialogControl.dt.getNextTutorialDialog(tutorialDialogs[i-5]), sty);

			} else {
				r = new Rect(xpos+menuWidth/2-266*xoff-menuXPos, ypos + 128*yoff, 512*xoff, 256*yoff);
				GUI.DrawTexture(r, helpPanels[5].texture);	
				
				r = new Rect(xpos -menuXPos, ypos + 400*yoff, menuWidth, menuHeight);
				GUI.Label(r, helpTexts[5].text, sty);
			}
			
			xpos += menuWidth;

		}

		if(helpScreenPos < 15) {

			r = new Rect(menuXPos + 442*xoff, ypos + 350*yoff, 64*xoff, 64*yoff);
			GUI.DrawTexture(r, arrow.texture);
		}

		if(helpScreenPos > 0) {
			
			// The negative width draws the arrow mirrored, so it points back toward earlier pages.
			r = new Rect(menuXPos -82*xoff, ypos + 350*yoff, -64*xoff, 64*yoff);
			GUI.DrawTexture(r, arrow.texture);
		}

		GUI.EndGroup();


		
	}

	public bool isOrdinanceEnabled(int i) {
		return ordinancesEnabled[i];
	}

	/// <summary>
	/// After the loop i is 6, so the two zero characters land at 6 and 7, and the rest of the
	/// 16-character array is also zero.
	/// </summary>
	public void saveOrdinances() {
		int i;

		char[] orders = new char[16];

		for (i = 0; i < 6; i++) {
			if (ordinancesEnabled[i] == true) {
				orders[i] = (char)2;
			} else {
				orders[i] = (char)1;
			}
		}

		orders[i] = (char) 0;
		orders[i + 1] = (char) 0;
		
		string ord = new String(orders);
		
		PlayerPrefs.SetString("Ordinances", ord);

	}

	/// <summary>
	/// Any character other than 1 counts as enabled. The stored string must hold at least six
	/// characters.
	/// </summary>
	public void loadOrdinances() {
		int i;
	
		char[] orders = new char[16];

		string ord = PlayerPrefs.GetString ("Ordinances");
		
		if (ord != null) {
			
			orders = ord.ToCharArray();
			
			for (i = 0; i < 6; i++) {
				if (orders[i] == 1) {
					ordinancesEnabled[i] = false;
				} else {
					ordinancesEnabled[i] = true;
				}
			}
			
		} else {
			
			// With nothing stored, the current flags are written so the next load finds them.
			saveOrdinances();
			
		}

		setOrdinances();
	}

	/// <summary>
	/// Values are only assigned when a flag is on, so turning a flag off does not restore earlier
	/// hours or discounts. If flags 0 and 1 are both on, flag 1 runs later and wins, giving 5 to
	/// 22. Flag 3 has no effect here.
	/// </summary>
	private void setOrdinances() {

		if (ordinancesEnabled[0]) {
			pbs.storeOpenTime = 8;
			pbs.storeCloseTime = 1;
		} 
		
		if (ordinancesEnabled[1]) {
			pbs.storeOpenTime = 5;
			pbs.storeCloseTime = 22;
		}
		
		if (ordinancesEnabled[2]) {
			pbs.townFeatureUI.featureDiscount = 85;
		}
		
		if (ordinancesEnabled[4]) {
			pbs.townFeatureUI.storeDiscount = 85;
			pbs.townFeatureUI.houseDiscount = 85;
		}
		
		if (ordinancesEnabled[3]) {
			//encourage house remodeling
		}


	}

	//set up debug features, turned on first for tweaked values, then for testing of the live game, going to be counterintuitive
	//0 automatically spawn stores
	//1 automatically spawn town features
	//2 town design includes unlockable features from the start
	//3 all treasures are already found
	//4 buy houses with 0 OL and for free
	//5 account for OLs leaving before completion
	//6 spend no money

	public void saveSettings() {
		// Characters 0-7 hold the eight debug flags, 8 holds the music volume and 9 holds the
		// sound volume.
		int i;
		
		char[] settings = new char[16];
		
		for (i = 0; i < 8; i++) {
			if (debugSet[i] == 1) {
				settings[i] = (char)2;
			} else {
				settings[i] = (char)1;
			}
		}

		// The volume is stored as a percentage plus one, so volume 0 is written as 1, not as a
		// zero character. For example, 0.5 is stored as 51.
		settings[i] = (char) (pbs.sfx.maxMusicVolume*100f + 1);
		i++;
		settings[i] = (char) (pbs.sfx.maxSoundVolume*100f + 1);
		i++;
		
		settings[i] = (char) 0;
		settings[i + 1] = (char) 0;
		
		string set = new String(settings);
		
		PlayerPrefs.SetString("Settings", set);
		
	}
	
	public void loadSettings() {
		int i;
		
		char[] settings = new char[16];
		
		string set = PlayerPrefs.GetString ("Settings");
		
		if (set != null) {
			
			settings = set.ToCharArray();
			
			for (i = 0; i < 8; i++) {
				if (settings[i] == 1) {
					debugSet[i] = 0;
				} else {
					debugSet[i] = 1;
				}
			}

			// The loop leaves i at 8, so this reads the music slot: (51 - 1) / 100 gives 0.5.
			pbs.sfx.maxMusicVolume = (settings[i] - 1) / 100f;
			i++;
			pbs.sfx.maxSoundVolume = (settings[i] - 1) / 100f;
			i++;

			pbs.sfx.setMusicVolume(pbs.sfx.maxMusicVolume);
			pbs.sfx.setSoundVolume(pbs.sfx.maxSoundVolume);

			// Flag 7 only turns tools on. Loading with the flag off leaves runWithTools unchanged.
			if (debugSet[7] == 1) {
				pbs.runWithTools = true;
			}

		} else {
			
			saveSettings();
			
		}
		
		setOrdinances();
	}

	
	public void saveMessages() {
		int i;

		string mess = string.Empty;
		
		// messageListTot counts source entries, two per record, so each record becomes "a.b.rep."
		// with its rep string at index i/2. For example, 3, 7 and "x" give "3.7.x.".
		for (i = 0; i < messageListTot; i += 2) {
			mess += string.Concat(string.Empty, messageSourceList[i], '.', messageSourceList[i+1], '.', messageSourceRepList[i/2], '.');
		}
		
		
		PlayerPrefs.SetString("MesRec", mess);
	}
	
	public void loadMessages() {
		int i;
		
		string mess = PlayerPrefs.GetString ("MesRec");
		
		if (mess == null) {
			return;
		}

		int start = 0;
		int end = 0;
		int temp;
		
		int listLength = mess.Length;

		int count = 0;

		messageListTot = 0;

		// Each pass reads one triple. The loop stops when no further dot is found, which makes the
		// first length negative. An empty string yields no records.
		while(end < listLength) {

			end = mess.IndexOf(".", start);
			
			i = (int)(end-start);
			if(i < 0) {
				break;
			}
			// If parsing fails, temp is 0, so a malformed number is stored as 0.
			int.TryParse(mess.Substring(start, i), out temp );
			messageSourceList[count] = temp;
			
			start = end + 1;
			end = mess.IndexOf(".", start);
			
			i = (int)(end-start);
			int.TryParse(mess.Substring(start, i), out temp );
			messageSourceList[count+1] = temp;
			
			
			start = end + 1;
			end = mess.IndexOf(".", start);
			i = end - start;
			messageSourceRepList[count/2] = mess.Substring(start, i);
			
			start = end + 1;
			count += 2;
		}

		messageListTot = count;
		
	}

	public Menus getOpenMenu() {
		return menuOpen;
	}

	public void resetButtons() {
		buttonResponse = -1;
	}

	/// <summary>
	/// Slots 0-5 hold current town counts. Slots from 6 onward are zeroed and then summed over
	/// every portrait's pmStats row.
	/// </summary>
	public void getTownStats() {
		townStatsValues[0] = pbs.totalNPCs; //total active npcs is the active town size
		townStatsValues[1] = pbs.cpc.getCapitalProjectsFinished();
		townStatsValues[2] = pbs.tfc.getTotTownFeatures();
		townStatsValues[3] = pbs.treeControl.getTotalExistingTrees();
		townStatsValues[4] = pbs.plantControl.getTotalPlants();
		townStatsValues[5] = pbs.portraitGrabber.totalPortraits;

		int i;
		for(i = 0; i < pbs.dialogControl.dt.mayorStatsList.Length; i++) {
			townStatsValues[i+6] = 0;
		}

		int j;
		for(j = 0; j < pbs.portraitGrabber.totalPortraits; j++) {
			for(i = 0; i < pbs.dialogControl.dt.mayorStatsList.Length; i++) {
				townStatsValues[i+6] += pbs.portraitGrabber.pmStats[j,i];
			}
		}
	}

	public int getTotalTreasuresFound() {
		// Slot 20 is mayor stat 14 (20 - 6), summed across all portraits.
		return townStatsValues[20];
	}

	public bool getOrdinanceEnabled(int i) {
		return ordinancesEnabled[i];
	}
}

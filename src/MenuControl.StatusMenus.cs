/*
 * Draws the modal status screens in immediate-mode GUI: a device-clock error, a new-version
 * notice, lost connection, the task review, the message history, capital projects and the bank
 * balance. Most screens take the panel top as Screen.height minus (menuYPosStop + menuYPos[0])
 * minus menuHeight, draw a backing texture, and then stack centered labels by adding yoff-scaled
 * steps to a running y. The review and history screens draw their content inside a clipped GUI
 * group that starts at scrollY, and both set scrollLimit from the final y. The history screen
 * reads the flat pair list that addToMessageSummary fills and clearMessages resets. The bank
 * screen instead sets text, offsets and insets on persistent objects, measuring y upward from
 * menuYPosStop + menuYPos[0].
 */
using UnityEngine;
using PreviewLabs;
using System;



public partial class MenuControl : MonoBehaviour
{








    //////////////////////

    #region Time Cheat Menu Control

    /// <summary>
    /// Draws the time cheat menu.
    /// </summary>
    private void drawTimeCheatMenu()	{

					// don't know why some dimensions don't work unless the old scaling is bypassed
		float menuYPos_Adjust = (menuHeight+(32.0f*yoff));
		// Top edge of the panel in top-down GUI coordinates, e.g. Screen.height 1080, menuYPosStop
		// + menuYPos[0] = 100 and menuHeight 800 give 180. The backing height computed above is
		// menuHeight + 32*yoff, so the backing runs a little past the usual panel bottom.
		float menuYPos_Adjusted = Screen.height-(menuYPosStop+menuYPos[0]) - menuHeight;

					// fill screen with image (from Preferences Script)
		GUI.color = new Color(0f,0f,0f,0.8f);
		Rect fullScreen = new Rect(0,0,Screen.width,Screen.height);
		// GUI.color tints every later draw, so it is set back to opaque white straight after the
		// dimming. Otherwise the panel, portrait and text would also be drawn dark and 80%
		// transparent.
		GUI.DrawTexture(fullScreen,pbs.hudcontrol.fadeImage);
		GUI.color = new Color(1f,1f,1f,1f);
					// back it up
		Rect rectt = new Rect(menuXPos, menuYPos_Adjusted, menuWidth, menuYPos_Adjust);
		// menuTextures[4] is the backing used by the three alert screens. The list screens use
		// menuTextures[0].
		GUI.DrawTexture(rectt,menuTextures[4].texture);

					// icon 
		Rect iconRect = new Rect(menuXPos+(menuWidth/2) - (128.0f*xoff), menuYPos_Adjusted,256.0f*xoff,54.0f*yoff);
		// Title is centered on the panel: x starts half its 256*xoff width left of the panel's
		// middle.
		GUI.DrawTexture(iconRect,supportTitle);
		rectt = new Rect(menuXPos+(50.0f*xoff), menuYPos_Adjusted + (40.0f*yoff), 128.0f*xoff, 224.0f*yoff);
		// Portrait sits 50*xoff in from the panel's left edge and 40*yoff below its top, so it
		// overlaps the title band.
		GUI.DrawTexture(rectt, pbs.mrsMottershead.headdir);

					// init style
		GUIStyle centeredStyle = new GUIStyle();
		// Font size scales with xoff and the cast truncates, e.g. xoff 1.5 gives 48 and xoff 0.7
		// gives 22.
		centeredStyle.fontSize = (int) (32*xoff);
		centeredStyle.fontStyle = FontStyle.Normal; 
		centeredStyle.normal.textColor = Color.white;
		centeredStyle.alignment = TextAnchor.UpperCenter;
		centeredStyle.font = pbs.hudcontrol.sFont;
		centeredStyle.alignment = TextAnchor.UpperCenter;
		centeredStyle.normal.textColor = Color.white;

		// Labels use a zero-size rect whose x is the screen's middle. With UpperCenter alignment
		// the text is centered on that x and flows downward from it.
		menuYPos_Adjusted+=(106.0f*yoff);				// *YOFF not working on rect's y pos for some reason
		rectt = new Rect(Screen.width/2,menuYPos_Adjusted, 0, 0);
		GUI.Label(rectt,"We found a problem!",centeredStyle);
		// Second text block starts 140*yoff below the heading, which leaves room for its
		// multi-line body.
		menuYPos_Adjusted+=(140.0f*yoff);
		centeredStyle.normal.textColor = Color.yellow;
		rectt = new Rect(Screen.width/2,menuYPos_Adjusted, 0, 0);

		// The size change must come before the label call, because the style is read at draw time.
		centeredStyle.fontSize = (int) (28*xoff);
		GUI.Label(rectt,"Please correct your device clock.\n\nTap anywhere to continue when\nyou have corrected this issue.",centeredStyle);

    	return;
    }

    #endregion
    ///////////////////////////////

    #region Versioning Menu Control

    /// <summary>
    /// Draws the versioning menu.
    /// </summary>
    private void drawVersioningMenu()	{

					// don't know why some dimensions don't work unless the old scaling is bypassed
		float menuYPos_Adjust = (menuHeight+(32.0f*yoff));
		// Same panel geometry and dimming as the clock screen, so all three alert screens line up.
		float menuYPos_Adjusted = Screen.height-(menuYPosStop+menuYPos[0]) - menuHeight;

					// fill screen with image (from Preferences Script)
		GUI.color = new Color(0f,0f,0f,0.8f);
		Rect fullScreen = new Rect(0,0,Screen.width,Screen.height);
		GUI.DrawTexture(fullScreen,pbs.hudcontrol.fadeImage);
		GUI.color = new Color(1f,1f,1f,1f);
					// back it up
		Rect rectt = new Rect(menuXPos, menuYPos_Adjusted, menuWidth, menuYPos_Adjust);
		GUI.DrawTexture(rectt,menuTextures[4].texture);

					// icon 
		Rect iconRect = new Rect(menuXPos+(menuWidth/2) - (128.0f*xoff), menuYPos_Adjusted,256.0f*xoff,54.0f*yoff);
		GUI.DrawTexture(iconRect,supportTitle);
		rectt = new Rect(menuXPos+(50.0f*xoff), menuYPos_Adjusted + (40.0f*yoff), 128.0f*xoff, 224.0f*yoff);
		GUI.DrawTexture(rectt, pbs.mrsMottershead.headdir);

					// init style
		GUIStyle centeredStyle = new GUIStyle();
		centeredStyle.fontSize = (int) (32*xoff);
		centeredStyle.fontStyle = FontStyle.Normal; 
		centeredStyle.normal.textColor = Color.white;
		centeredStyle.alignment = TextAnchor.UpperCenter;
		centeredStyle.font = pbs.hudcontrol.sFont;
		centeredStyle.alignment = TextAnchor.UpperCenter;
		centeredStyle.normal.textColor = Color.white;

		menuYPos_Adjusted+=(106.0f*yoff);				// *YOFF not working on rect's y pos for some reason
		rectt = new Rect(Screen.width/2,menuYPos_Adjusted, 0, 0);
// The heading names the store for the build and inserts newVersion into the text.
if(pbs.isAmazonBuild()){
		GUI.Label(rectt,"Version "+newVersion+" of Virtual Town\nis now available\non the Amazon App Store!",centeredStyle);
} else {
		GUI.Label(rectt,"Version "+newVersion+" of Virtual Town\nis now available\non Google Play!",centeredStyle);
}
		menuYPos_Adjusted+=(140.0f*yoff);
		centeredStyle.normal.textColor = Color.yellow;
		centeredStyle.fontSize = (int) (28*xoff);

		// Detail lines start at index 2 because index 1 holds the mode word tested below. Each
		// line sits 40*yoff under the previous one. With newVersionTextAmount of 2 or less, no
		// detail lines are drawn.
		for (int i = 2; i < newVersionTextAmount; i++){
			rectt = new Rect(Screen.width/2,menuYPos_Adjusted, 0, 0);
			GUI.Label(rectt,newVersionText[i],centeredStyle);
			menuYPos_Adjusted+=(40.0f*yoff);
		}

		// "force" shows only the update button, centered: 64*xoff is half its 128*xoff width. The
		// drawn rect is stored in the shared confirm button's pixelInset, so that object carries
		// the position last drawn.
		if(newVersionText[1] == "force"){										// update required

			float targetXPos = menuXPos+menuWidth*0.5f - 64.0f*xoff;
			// The bottom-up offset is flipped with Screen.height. The button's top lands 80*yoff
			// above the panel bottom, and its 50*yoff height leaves 30*yoff below it.
			float targetYPos = menuYPosStop+menuYPos[0] + 80*yoff;
			capitalProjectsConfirmButton.pixelInset = new Rect(targetXPos,Screen.height-targetYPos,128*xoff,50*yoff);
			GUI.DrawTexture(capitalProjectsConfirmButton.pixelInset,updateButton); 

		} else if(newVersionText[1] == "info"){										// update suggested

			// "info" shows only the cancel button, drawn with its own texture and centered the
			// same way.
			float targetXPos = menuXPos+menuWidth*0.5f - 64.0f*xoff;
			float targetYPos = menuYPosStop+menuYPos[0] + 80*yoff;
			capitalProjectsCancelButton.pixelInset = new Rect(targetXPos,Screen.height-targetYPos,128*xoff,50*yoff);
			GUI.DrawTexture(capitalProjectsCancelButton.pixelInset,capitalProjectsCancelButton.texture); 

		} else {																	// assuming normal

			// Any other mode word shows both buttons. Update spans center-230 to center-102 and
			// cancel spans center+102 to center+230, so the pair is symmetric with a 204*xoff gap.
			float targetXPos = menuXPos+menuWidth*0.5f - 230.0f*xoff;
			float targetYPos = menuYPosStop+menuYPos[0] + 80*yoff;
			capitalProjectsConfirmButton.pixelInset = new Rect(targetXPos,Screen.height-targetYPos,128*xoff,50*yoff);
			GUI.DrawTexture(capitalProjectsConfirmButton.pixelInset,updateButton); 

			targetXPos = menuXPos+menuWidth*0.5f + 102.0f*xoff;
			targetYPos = menuYPosStop+menuYPos[0] + 80*yoff;
			capitalProjectsCancelButton.pixelInset = new Rect(targetXPos,Screen.height-targetYPos,128*xoff,50*yoff);
			GUI.DrawTexture(capitalProjectsCancelButton.pixelInset,capitalProjectsCancelButton.texture); 

		}
    }

    #endregion
    ///////////////////////////////

    #region Unable To Connect Menu Control

    /// <summary>
    /// Draws the five o'clock menu.
    /// </summary>
    private void drawFiveOClockMenu()	{
		
					// don't know why some dimensions don't work unless the old scaling is bypassed
		float menuYPos_Adjust = (menuHeight+(32.0f*yoff));
		// Same panel layout again. Only the body text differs.
		float menuYPos_Adjusted = Screen.height-(menuYPosStop+menuYPos[0]) - menuHeight;

					// fill screen with image (from Preferences Script)
		GUI.color = new Color(0f,0f,0f,0.8f);
		Rect fullScreen = new Rect(0,0,Screen.width,Screen.height);
		GUI.DrawTexture(fullScreen,pbs.hudcontrol.fadeImage);
		GUI.color = new Color(1f,1f,1f,1f);
					// back it up
		Rect rectt = new Rect(menuXPos, menuYPos_Adjusted, menuWidth, menuYPos_Adjust);
		GUI.DrawTexture(rectt,menuTextures[4].texture);

					// icon 
		Rect iconRect = new Rect(menuXPos+(menuWidth/2) - (128.0f*xoff), menuYPos_Adjusted,256.0f*xoff,54.0f*yoff);
		GUI.DrawTexture(iconRect,supportTitle);
		rectt = new Rect(menuXPos+(50.0f*xoff), menuYPos_Adjusted + (40.0f*yoff), 128.0f*xoff, 224.0f*yoff);
		GUI.DrawTexture(rectt, pbs.mrsMottershead.headdir);

					// init style
		GUIStyle centeredStyle = new GUIStyle();
		centeredStyle.fontSize = (int) (32*xoff);
		centeredStyle.fontStyle = FontStyle.Normal; 
		centeredStyle.normal.textColor = Color.white;
		centeredStyle.alignment = TextAnchor.UpperCenter;
		centeredStyle.font = pbs.hudcontrol.sFont;
		centeredStyle.alignment = TextAnchor.UpperCenter;
		centeredStyle.normal.textColor = Color.white;

		menuYPos_Adjusted+=(106.0f*yoff);				// *YOFF not working on rect's y pos for some reason
		rectt = new Rect(Screen.width/2,menuYPos_Adjusted, 0, 0);
		GUI.Label(rectt,"Unable to connect!",centeredStyle);
		menuYPos_Adjusted+=(140.0f*yoff);
		centeredStyle.normal.textColor = Color.yellow;
		rectt = new Rect(Screen.width/2,menuYPos_Adjusted, 0, 0);

		centeredStyle.fontSize = (int) (28*xoff);
        
		  // Checked in priority order: a clock problem beats everything else. The two reconnect
		  // fields hold Time.time deadlines, e.g. a deadline of 10.5 set at time 7 shows the retry
		  // text until 10.5. A value of 0 or a passed deadline falls through to the next case.
		  if(timeProblem){
			GUI.Label(rectt,"Please correct your device clock.\n\nTap anywhere to try again.",centeredStyle);
		} else if(tryReconnectToInternet > 0.0f && Time.time < tryReconnectToInternet) {
			GUI.Label(rectt,"Attempting to Re-Connect",centeredStyle);
		} else  if(tryReconnectToGogii > 0.0f && Time.time < tryReconnectToGogii) {
			GUI.Label(rectt,"Logging In...",centeredStyle);
        	} else {
			GUI.Label(rectt,"Uh Oh! We can't reach Virtual Town!\n\nYou need to be online at least once a day\nto check in on things!\n\nPlease check your connection.\n\nTap anywhere to try reconnecting.",centeredStyle);
        	}
    }

    #endregion
    ////////////////

    #region Review Menu Control

    /// <summary>
    /// Draws the review menu.
    /// </summary>
    private void drawReviewMenu()	{

					// the task list

		float targetYPos = Screen.height-(menuYPosStop+menuYPos[0]) - menuHeight;
		// Keeps the panel top, because targetYPos is reused inside the scroll group and the corner
		// ticket below is drawn outside it.
		float targetYPos2 = targetYPos;
		// Set when a task row already drew the lottery ticket, so the corner copy is skipped.
		bool drawLotIcon = false;

					// back it up
		Rect rectt = new Rect(menuXPos,targetYPos,menuWidth,menuHeight);
		GUI.DrawTexture(rectt,menuTextures[0].texture);
					// icon 
		Rect iconRect = new Rect(menuXPos+(menuWidth/2) - (160.0f*xoff),targetYPos,320.0f*xoff,54.0f*yoff);
		GUI.DrawTexture(iconRect,taskReviewTitle);

 					// init style
		GUIStyle centeredStyle = new GUIStyle();
		// List content starts 90*yoff below the panel top, under the title.
		targetYPos+=(90.0f*yoff);
		centeredStyle.fontSize = (int) (32*xoff);
		centeredStyle.fontStyle = FontStyle.Normal; 
		centeredStyle.normal.textColor = Color.white;
		centeredStyle.alignment = TextAnchor.UpperCenter;
		centeredStyle.font = pbs.hudcontrol.sFont;

					// scrollbar stuff

		GUI.BeginGroup (new Rect (0,targetYPos,Screen.width,400.0f*yoff));
		// Inside the group, rects are relative to the group's origin and are clipped to its
		// 400*yoff height. Restarting y at scrollY moves the whole list as scrollY changes.
		targetYPos = scrollY;

		// Index of the newest portrait, clamped to 0 when no portrait exists yet.
		int r = pbs.portraitGrabber.totalPortraits - 1;
		if(r<0) r = 0;
		
		// The canvases are created on first use so the array can be indexed this frame.
		if(pbs.portraitGrabber.previousMayors.Length == 0){
			pbs.portraitGrabber.initPictureCanvases();
		}

		iconRect = new Rect(menuXPos+(menuWidth/2) - (64.0f*xoff),targetYPos,128.0f*xoff,128.0f*yoff);
		// The portrait is drawn only when the index is in range, but the frame is drawn always, so
		// an empty frame shows until portraits exist.
		if(r < pbs.portraitGrabber.previousMayors.Length){
			GUI.DrawTexture(iconRect,pbs.portraitGrabber.previousMayors[r]);
		}
		GUI.DrawTexture(iconRect,pictureFrame); 

		targetYPos+=140.0f*yoff;

		iconRect = new Rect(menuXPos+(menuWidth/2),targetYPos,0.0f,128.0f*yoff);
		centeredStyle.alignment = TextAnchor.UpperCenter;

		centeredStyle.normal.textColor = Color.white;
		// The name comes from the same index r, so pNames has to hold at least r+1 entries.
		GUI.Label(iconRect,"Mayor "+pbs.portraitGrabber.pNames[r]+" Checklist:",centeredStyle);

		if(reviewListTot == 0){
			targetYPos+=50.0f*yoff;
			centeredStyle.normal.textColor = Color.yellow;
			iconRect = new Rect(menuXPos+(menuWidth/2),targetYPos+(4*yoff),0.0f,128.0f*yoff);
			GUI.Label(iconRect,"No Outstanding Tasks.",centeredStyle);
		}

		// Stores total hours played into the current portrait's stats each time this menu is
		// drawn, computed from the minute count divided by 60.
		pbs.portraitGrabber.pmStats[r,PortraitGrabber.TOTALHOURSPLAYED] = pbs.totalMinutesPlayed / 60;

		// Each task takes a 50*yoff step. A 25%-alpha dark strip under the text sets off each row.
		for (int i = 0; i < reviewListTot; i++) {
		
			targetYPos+=50.0f*yoff;
			GUI.color = new Color(0f,0f,0f,0.25f);
			iconRect = new Rect(menuXPos+(40.0f*xoff),targetYPos,menuWidth-(80.0f*xoff),38.0f*yoff);
			GUI.DrawTexture(iconRect,infoBackTexture2);
			GUI.color = new Color(1f,1f,1f,1f);

			centeredStyle.alignment = TextAnchor.UpperCenter;
			centeredStyle.normal.textColor = Color.yellow;
			iconRect = new Rect(menuXPos+(menuWidth/2),targetYPos+(4*yoff),0.0f,128.0f*yoff);
			GUI.Label(iconRect,reviewList[i],centeredStyle);

			// Matching "ottery" catches both capitalizations of the word. The ticket is drawn
			// beside the row only while the saved flag is set.
			if(reviewList[i].Contains("ottery") && PreviewLabs.PlayerPrefs.GetBool("HASLOTTERYTICKET")){		// draw a lottery ticket for those that have one

				Rect tkeSp = new Rect(menuXPos+(32.0f*xoff),targetYPos-14.0f*yoff,64.0f*xoff,64.0f*yoff);
				GUI.DrawTexture(tkeSp,pbs.hudcontrol.lotteryTicketTexture);
            			drawLotIcon = true;
            }

			// These tasks take more vertical space than one row, so the following rows are pushed
			// down by an extra 30 or 60*yoff.
			if(reviewList[i].Contains("coin bonus")){
				targetYPos+=30.0f*yoff;
			}

			if(reviewList[i].Contains("green house")){
				targetYPos+=60.0f*yoff;
			}

		}

		targetYPos+=60.0f*yoff;
		// Scroll range is the content height below scrollY minus half the panel, e.g. final y 900
		// with scrollY 0 and menuHeight 800 gives 500.
		scrollLimit = targetYPos - scrollY - (menuHeight/2);
		GUI.EndGroup();

		// Drawn after EndGroup, in screen coordinates, at 128*yoff below the saved panel top, so
		// scrolling does not move it.
		if(PreviewLabs.PlayerPrefs.GetBool("HASLOTTERYTICKET") && !drawLotIcon){			// draw lottery ticket in bottom left corner if not drawn in menu
			Rect tkeSp = new Rect(menuXPos+(32.0f*xoff),targetYPos2 + 128.0f*yoff,64.0f*xoff,64.0f*yoff);
			GUI.DrawTexture(tkeSp,pbs.hudcontrol.lotteryTicketTexture);
		}

		return;

    }

    #endregion
    ////////////////////

    #region Message Recap Control

    /// <summary>
    /// Determines whether to add a message to the message summary or not (history list)
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="r">The message index.</param>
    /// <param name="rep">Replacement text for the * in the message.</param>
    public void addToMessageSummary(int type, int r, string rep)	{

		// messageSourceList holds (type, index) pairs in even and odd slots, and
		// messageSourceRepList holds one replacement per pair at slot/2. messageListTot counts
		// ints, so it grows by 2 per message.
		int a = messageListTot;
		
		// When the arrays are full, new messages are dropped without error until clearMessages
		// resets the count.
		if(a >= messageSourceList.Length) return;		// allow to come round loop again - should only happen after a *lot* of messages

		a = 0;
		// An exact repeat of type, index and replacement is ignored, so the history never lists
		// the same message twice.
		while(a < messageListTot){
			if(messageSourceList[a] == type && messageSourceList[a+1] == r && messageSourceRepList[a/2] == rep) return;
			a+=2;
		}

		// Appends at the end, e.g. with messageListTot 4 the pair goes to slots 4 and 5, the
		// replacement to slot 2, and the count becomes 6.
		a = messageListTot;
		messageSourceList[a] = type;
		messageSourceList[a+1] = r;
		messageSourceRepList[a/2] = rep;

		messageListTot+=2;
    }


    /// <summary>
    /// Clears the messages.
    /// </summary>
    public void clearMessages()	{

		// Only the count is reset. The old entries stay in the arrays but are never read past
		// messageListTot, and new messages overwrite them.
		messageListTot = 0;
    }

    
    /// <summary>
    /// Draws the message summary menu.
    /// </summary>
    private void drawMessageSummaryMenu()	{

					// the task list
		int i;
		string s;

		float targetYPos = Screen.height-(menuYPosStop+menuYPos[0]) - menuHeight;
		float targetYPos2 = targetYPos;
		 s = string.Empty;
	
					// back it up
		Rect rectt = new Rect(menuXPos, targetYPos, menuWidth, menuHeight);
		GUI.DrawTexture(rectt,menuTextures[0].texture);

					// icon 
		Rect iconRect = new Rect(menuXPos+(menuWidth/2) - (160.0f*xoff),targetYPos,320.0f*xoff,54.0f*yoff);
		GUI.DrawTexture(iconRect,messageRecap);

					// init style
		GUIContent content = new GUIContent();
		GUIStyle centeredStyle = new GUIStyle();
		targetYPos+=(90.0f*yoff);
		centeredStyle.fontSize = (int) (32 * xoff);
		centeredStyle.fontStyle = FontStyle.Normal; 
		centeredStyle.normal.textColor = Color.white;
		centeredStyle.alignment = TextAnchor.UpperCenter;
		centeredStyle.font = pbs.hudcontrol.sFont;

					// scrollbar stuff

		GUI.BeginGroup (new Rect (0,targetYPos,Screen.width,400.0f*yoff));
		// Same scroll-group scheme as the review list. Positions restart at scrollY inside the
		// 400*yoff clipped area.
		targetYPos = scrollY;

		int r = pbs.portraitGrabber.totalPortraits - 1;
		if(r<0) r = 0;

		if(pbs.portraitGrabber.previousMayors.Length == 0){
			pbs.portraitGrabber.initPictureCanvases();
		}

		iconRect = new Rect(menuXPos+(menuWidth/2) - (64.0f*xoff),targetYPos,128.0f*xoff,128.0f*yoff);
		if(r < pbs.portraitGrabber.previousMayors.Length){
			GUI.DrawTexture(iconRect,pbs.portraitGrabber.previousMayors[r]);
		}
		GUI.DrawTexture(iconRect,pictureFrame); 

		targetYPos+=140.0f*yoff;

		iconRect = new Rect(menuXPos+(menuWidth/2),targetYPos,0.0f,128.0f*yoff);
		centeredStyle.alignment = TextAnchor.UpperCenter;

		centeredStyle.normal.textColor = Color.white;
		GUI.Label(iconRect,"Mayor "+pbs.portraitGrabber.pNames[r]+" Message History:",centeredStyle);

		targetYPos += 50.0f*yoff;

		// History entries use a smaller 24-point base font than the header.
		centeredStyle.fontSize = (int) (24*xoff);

		if(messageListTot == 0){
			centeredStyle.normal.textColor = Color.yellow;
			iconRect = new Rect(menuXPos+(menuWidth/2),targetYPos+(4*yoff),0.0f,1000.0f*yoff);
			GUI.Label(iconRect,"No messages so far today.",centeredStyle);
		}

		// Walks pairs from the last one added back to the first, so the newest message is shown at
		// the top.
		for (i = messageListTot-2; i >= 0; i-= 2) {
		
			if(messageSourceList[i] == MESSAGE_FROM_TUTORIAL){

				s = pbs.dialogControl.dt.getNextTutorialDialog(messageSourceList[i+1]);
				// The replacement "x" means no substitution. Any other value replaces every "*" in
				// the text.
				if(messageSourceRepList[i/2] != "x"){
					s =s.Replace("*",messageSourceRepList[i/2]);
				}
			} else if(messageSourceList[i] == MESSAGE_FROM_QUEST1){

				s = pbs.dialogControl.dt.getQuestString1(messageSourceList[i+1]);
				if(messageSourceRepList[i/2] != "x"){
					s =s.Replace("*",messageSourceRepList[i/2]);
				}
				// Quest text is passed through getSplitString with 60 before the speaker line is
				// added. Tutorial text is not.
				s = pbs.dialogControl.getSplitString(s,60);

				// The speaker line is chosen from the index range: 5 and below or 11 and above get
				// one name, and 6 to 10 get the other.
				if(messageSourceList[i+1] <= 5 || messageSourceList[i+1] >= 11){
					s = "Ronald Crutchley:\n"+s;
				} else {
					s = "Mrs Mottershead:\n"+s;
				}

			} else if(messageSourceList[i] == MESSAGE_FROM_QUEST2){

				s = pbs.dialogControl.dt.getQuestString2(messageSourceList[i+1]);
				if(messageSourceRepList[i/2] != "x"){
					s =s.Replace("*",messageSourceRepList[i/2]);
				}
				s = pbs.dialogControl.getSplitString(s,60);

				// Quest-2 speakers by index: 3 and below or 26 and above, then 4–11 or 21–25, then
				// the listed ids 12, 14, 15, 17, 19 and 20. The remaining ids 13, 16 and 18 use
				// the player's entered name.
				if(messageSourceList[i+1] <= 3 || messageSourceList[i+1] >= 26){
					s = "Ronald Crutchley:\n"+s;
				} else if (( messageSourceList[i+1] >= 4 && messageSourceList[i+1] <= 11) || ( messageSourceList[i+1] >= 21 && messageSourceList[i+1] <= 25)){
					s = "Felix Middlesome:\n"+s;
				} else if(messageSourceList[i+1] == 12 || messageSourceList[i+1] == 14 || messageSourceList[i+1] == 15 || messageSourceList[i+1] == 17 || messageSourceList[i+1] == 19 || messageSourceList[i+1] == 20){
					s = "Mrs Mottershead:\n"+s;
				} else {
					s = pbs.hudcontrol.playerName.text+":\n"+s;
				}
			}

			centeredStyle.normal.textColor = Color.yellow;
			// The 1000*yoff height keeps long multi-line entries from being clipped by their own
			// rect.
			iconRect = new Rect(menuXPos+(menuWidth/2),targetYPos+(4*yoff),0.0f,1000.0f*yoff);
			GUI.Label(iconRect,s,centeredStyle);
			content.text = s;

			// CalcSize measures the text with the same style it was drawn with, so the next entry
			// starts exactly below this one.
			Vector2 rr = centeredStyle.CalcSize(content);

			targetYPos+=(rr.y);
			targetYPos+=10.0f*yoff;	
			GUI.color = new Color(1f,1f,1f,1f);
			// Separator sits 10*yoff under the text, inset 200*xoff from both panel edges, and the
			// next entry starts 20*yoff below it.
			rectt = new Rect(menuXPos+ 200.0f*xoff,targetYPos, menuWidth - 400.0f*xoff, 2.0f * yoff);
			GUI.DrawTexture(rectt,pbs.hudcontrol.whiteLine);
			GUI.color = new Color(1f,1f,1f,1f);

			targetYPos+=20.0f*yoff;
		}

		scrollLimit = targetYPos - scrollY - (menuHeight/2);
		GUI.EndGroup();

	}
    
    #endregion
    ////////////////////////

    #region Capital Projects Menu Control

    private void drawCapitalProjectsMenu()	{

					// full menu backing
		float targetXPos;
		float targetYPos;
		// Panel top in top-down coordinates. The local is moved down as rows are drawn.
		float targetYPos2 = Screen.height-(menuYPosStop+menuYPos[0]) - menuHeight;

		Rect rectt = new Rect(menuXPos,targetYPos2,menuWidth,menuHeight);
		GUI.DrawTexture(rectt,menuTextures[0].texture);

					// icon 
		Rect iconRect = new Rect(menuXPos+(menuWidth/2) - (200.0f*xoff),targetYPos2,400.0f*xoff,48.0f*yoff);
		GUI.DrawTexture(iconRect,townHallMenuTitle.texture);
					// subtitle 
		targetYPos2+=(80.0f*yoff);

					// init style
		GUIStyle centeredStyle = new GUIStyle();
		centeredStyle.fontSize = (int) (36*xoff);
		centeredStyle.fontStyle = FontStyle.Normal; 
		centeredStyle.normal.textColor = Color.white;
		centeredStyle.alignment = TextAnchor.UpperCenter;
		centeredStyle.font = pbs.hudcontrol.sFont;

		centeredStyle.normal.textColor = Color.white;
		rectt = new Rect(menuXPos+(menuWidth/2),targetYPos2+(4*yoff),0.0f,0.0f);
		GUI.Label(rectt,pbs.cpc.getCapitalProjectsTitle(),centeredStyle);

					// text
		targetYPos2+=50.0f*yoff;

		centeredStyle.normal.textColor = Color.yellow;
		centeredStyle.fontSize = (int) (30*xoff);

		rectt = new Rect(menuXPos+(menuWidth/2),targetYPos2+(4*yoff),0.0f,0.0f);
		// A capText of "*" signals the detailed view: four requirement lines in place of one
		// message.
		if(pbs.cpc.capText == "*"){

			rectt = new Rect(menuXPos+(menuWidth/2),targetYPos2+(4*yoff),0.0f,0.0f);

			// The population line turns red when the bottom-line text mentions population.
			if(pbs.cpc.minBottomLine.Contains("population")){
				centeredStyle.normal.textColor = new Color(1.0f, 0.4f, 0.4f);
			} else {
				centeredStyle.normal.textColor = Color.yellow;
			}
			GUI.Label(rectt,pbs.cpc.minPopMade,centeredStyle);
			targetYPos2+=80.0f*yoff;

			rectt = new Rect(menuXPos+(menuWidth/2),targetYPos2+(4*yoff),0.0f,0.0f);

			centeredStyle.normal.textColor = Color.yellow;
			GUI.Label(rectt,pbs.cpc.minDaysMade,centeredStyle);
			targetYPos2+=40.0f*yoff;

			rectt = new Rect(menuXPos+(menuWidth/2),targetYPos2+(4*yoff),0.0f,0.0f);
			// The cost line turns red when the project cannot be paid for.
			if(!pbs.cpc.projectAffordable){
				centeredStyle.normal.textColor = new Color(1.0f, 0.4f, 0.4f);
			} else {
				centeredStyle.normal.textColor = Color.yellow;
			}
			GUI.Label(rectt,pbs.cpc.minCostMade,centeredStyle);
			targetYPos2+=40.0f*yoff;

			rectt = new Rect(menuXPos+(menuWidth/2),targetYPos2+(4*yoff),0.0f,0.0f);
			centeredStyle.normal.textColor = new Color(1.0f, 0.4f, 0.4f);
			// The bottom line is always drawn in red.
			GUI.Label(rectt,pbs.cpc.minBottomLine,centeredStyle);
			targetYPos2+=40.0f*yoff;

		} else {
			GUI.Label(rectt,pbs.cpc.capText,centeredStyle);
		}

					// button
		if(pbs.cpc.projectAvailable){

			targetXPos = menuXPos+menuWidth*0.5f - 230.0f*xoff;
			targetYPos = menuYPosStop+menuYPos[0] + 80*yoff;
			capitalProjectsConfirmButton.pixelInset = new Rect(targetXPos,Screen.height-targetYPos,160.0f*xoff,60.0f*yoff);
			GUI.DrawTexture(capitalProjectsConfirmButton.pixelInset,capitalProjectsConfirmButton.texture); 
			
			targetXPos = menuXPos+menuWidth*0.5f + 70.0f*xoff;
			targetYPos = menuYPosStop+menuYPos[0] + 80*yoff;
			capitalProjectsCancelButton.pixelInset = new Rect(targetXPos,Screen.height-targetYPos,160.0f*xoff,60.0f*yoff);
			GUI.DrawTexture(capitalProjectsCancelButton.pixelInset,capitalProjectsCancelButton.texture); 

		} else {
			
			// Both button objects are deactivated, and a single centered button (center-80 for a
			// 160*xoff width) is then drawn by hand with buttons[3] in the cancel button's rect.
			capitalProjectsCancelButton.gameObject.SetActive(false);
			capitalProjectsConfirmButton.gameObject.SetActive(false);
			
			targetXPos = menuXPos+menuWidth*0.5f - 80.0f*xoff;
			targetYPos = menuYPosStop+menuYPos[0] + 80*yoff;
			capitalProjectsCancelButton.pixelInset = new Rect(targetXPos,Screen.height-targetYPos,160.0f*xoff,60.0f*yoff);
			GUI.DrawTexture(capitalProjectsCancelButton.pixelInset,buttons[3]); 
		}
    }
    
    #endregion
    ////////////////////

    #region Bank Menu Control

    private void drawBankBalanceMenu()	{

		float targetXPos;
		float targetYPos;
		int i;

		// tbb is coins times interestValue over 7, and tbb2 adds seven of those back, e.g. 1000
		// coins at 0.05 give tbb ≈ 7.14 and tbb2 = 1050.
		int bb = pbs.hudcontrol.coins;
		float tbb = (float)bb * pbs.interestValue / 7;
		int tbb2 = (int)(bb + (tbb * 7));

		// update menu background

		menuTextures[0].pixelInset = new Rect(menuXPos,menuYPosStop+menuYPos[0],menuWidth,menuHeight);
		
		// update bank balance title

		targetXPos = menuXPos+menuWidth*0.5f - 150.0f*xoff;
		// Title sits 460*yoff above the panel base, so it is the highest item.
		targetYPos = menuYPosStop+menuYPos[0] + 460*yoff;
		bankBalanceTitle.pixelInset = new Rect(targetXPos,targetYPos,300.0f*xoff,48.0f*yoff);
		bankBalanceTitle.gameObject.SetActive(true); 
		
		// update bank balance bars
		
		for (i = 0; i < 4; i++) {
			// Four row bars at 390, 340, 290 and 240*yoff, matching the four info rows that step
			// down 50*yoff from 420.
			bankBalanceBars[i].pixelInset = new Rect(menuXPos+60.0f*xoff,menuYPosStop+menuYPos[0] + (390.0f*yoff -(50.0f*yoff*i)),570.0f*xoff,38.0f*yoff);
			bankBalanceBars[i].gameObject.SetActive(true); 
		}
		
		// update bank balance info
		
		targetXPos = menuXPos+80.0f*xoff;
		targetYPos = menuYPosStop+menuYPos[0] + 420*yoff;

		bankBalance1.gameObject.SetActive(true);
		bankBalance1.text = pbs.dialogControl.dt.bankHeaders[0];
		bankBalance1.pixelOffset = new Vector2(targetXPos, targetYPos);
		bankBalance1.fontSize = (int) (30*xoff);

		bankBalance1a.gameObject.SetActive(true);
		bankBalance1a.text = string.Empty+bb;
		// Each value is drawn 400*xoff to the right of its header on the same row.
		bankBalance1a.pixelOffset = new Vector2(targetXPos+(400.0f*xoff), targetYPos);
		bankBalance1a.fontSize = (int) (30*xoff);

		targetYPos-=(50.0f*yoff);
		
		bankBalance2.gameObject.SetActive(true);
		bankBalance2.text = pbs.dialogControl.dt.bankHeaders[1];
		bankBalance2.pixelOffset = new Vector2(targetXPos, targetYPos);
		bankBalance2.fontSize = (int) (30*xoff);
		
		bankBalance2a.gameObject.SetActive(true);
		int bb3 = (int)(pbs.interestValue * 1000);
		// Shown with one decimal: 0.05 gives 50 and then "5.0%", while 0.0125 truncates to 12 and
		// then "1.2%".
		bankBalance2a.text = ((int)(bb3/10f))+"."+((int)(bb3%10))+"%";
		bankBalance2a.pixelOffset = new Vector2(targetXPos+(400.0f*xoff), targetYPos);
		bankBalance2a.fontSize = (int) (30*xoff);
		
		targetYPos-=(50.0f*yoff);
		
		bankBalance3.gameObject.SetActive(true);
		bankBalance3.text = pbs.dialogControl.dt.bankHeaders[2];
		bankBalance3.pixelOffset = new Vector2(targetXPos, targetYPos);
		bankBalance3.fontSize = (int) (30*xoff);
		
		bankBalance3a.gameObject.SetActive(true);
		// With the example above, this row shows 7 and the next shows 1007.
		bankBalance3a.text = string.Empty+((int)tbb);
		bankBalance3a.pixelOffset = new Vector2(targetXPos+(400.0f*xoff), targetYPos);
		bankBalance3a.fontSize = (int) (30*xoff);
		
		targetYPos-=(50.0f*yoff);
		
		bankBalance4.gameObject.SetActive(true);
		bankBalance4.text = pbs.dialogControl.dt.bankHeaders[3];
		bankBalance4.pixelOffset = new Vector2(targetXPos, targetYPos);
		bankBalance4.fontSize = (int) (30*xoff);
		
		bankBalance4a.gameObject.SetActive(true);
		bankBalance4a.text = string.Empty+((int)(bb+tbb));
		bankBalance4a.pixelOffset = new Vector2(targetXPos+(400.0f*xoff), targetYPos);
		bankBalance4a.fontSize = (int) (30*xoff);

		// update bank balance chart
		
		targetXPos = menuXPos+menuWidth*0.5f;
		// Chart heading is centered on the panel, 80*yoff below the last info row.
		targetYPos-=(80.0f*yoff);
		
		bankBalance5.gameObject.SetActive(true);
		bankBalance5.text = pbs.dialogControl.dt.bankHeaders[4];
		bankBalance5.pixelOffset = new Vector2(targetXPos, targetYPos);
		bankBalance5.fontSize = (int) (30*xoff);
		bankBalanceGraphBack.pixelInset = new Rect(targetXPos-(200.0f*xoff),targetYPos-(160.0f*yoff),400.0f*xoff,200.0f*yoff);
		bankBalanceGraphBack.gameObject.SetActive(true);

		// Bar height step per day, capped at 5, e.g. (1050-1000)/7 = 7 is capped to 5, giving bar
		// heights 60, 65 … 90*yoff.
		float mo = ((tbb2-bb)/7);
		if(mo > 5) mo = 5;
		
		for (i = 0; i < 7; i++) {
			// Seven bars 40*xoff wide and 50*xoff apart, the first 170*xoff left of center, all
			// rising from one base line.
			bankBalanceGraph[i].pixelInset = new Rect(targetXPos-(170.0f*xoff)+(50.0f*xoff*i),targetYPos-(140.0f*yoff),40.0f*xoff,(60 + (i * mo))*yoff);
			bankBalanceGraph[i].color = bbCols[i];
			bankBalanceGraph[i].gameObject.SetActive(true);
		
			if(i == 0){
				bankBalanceLeft.gameObject.SetActive(true);
				bankBalanceLeft.text = string.Empty+bb;
				// Label y is the bar's base plus its height, which is the top of the bar given the
				// upward y. The left label shows current coins.
				bankBalanceLeft.pixelOffset = new Vector2(bankBalanceGraph[i].pixelInset.x - 40.0f*xoff, bankBalanceGraph[i].pixelInset.y + ((60 + (i * mo))*yoff));
				bankBalanceLeft.fontSize = (int) (30*xoff);
			}

			if(i == 6){
				bankBalanceRight.gameObject.SetActive(true);
				bankBalanceRight.text = string.Empty+tbb2;
				// The label over the seventh bar shows the projected total tbb2, placed 80*xoff to
				// the right of the bar's x.
				bankBalanceRight.pixelOffset = new Vector2(bankBalanceGraph[i].pixelInset.x + 80.0f*xoff, bankBalanceGraph[i].pixelInset.y + ((60 + (i * mo))*yoff));
				bankBalanceRight.fontSize = (int) (30*xoff);
			}
		}
    }
    
    #endregion
    //////////////////////
}

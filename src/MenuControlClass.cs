/*
 * Draws several immediate-mode GUI panels of the MenuControl class: tutorial, support, food
 * status, town beauty, two Facebook account panels and a screenshot message box. It also builds
 * the list of outstanding goals. Each draw method works out its menu top from Screen.height,
 * menuYPosStop and menuYPos[0], draws the shared background texture, then steps a running posY
 * down the panel. Sizes and offsets are scaled by xoff and yoff. Several methods also store button
 * or link positions in fields such as supportLinkYPos and facebookLoginYPos, measured from the
 * bottom of the screen. createReviewList fills reviewList and reviewListTot from game state
 * instead of drawing.
 */
using UnityEngine;
using Facebook.Unity;

public partial class MenuControl : MonoBehaviour {

	/// <summary>
	/// Draws the tutorial panel: background, title art, a portrait, up to two optional help icons,
	/// three centred text lines and one bottom button whose texture depends on the tutorial title.
	/// </summary>
	void drawTutorialMenu()
	{

		//draw back of menu
		float posX=menuXPos;

		//North menu
		float posY=Screen.height-(menuYPosStop+menuYPos[0])-menuHeight;
		// menuYPosStop+menuYPos[0] is the menu's bottom measured upward from the screen bottom, so
		// subtracting it and menuHeight from Screen.height gives the top-down GUI y of the panel's
		// top edge.
		Rect myRect = new Rect(posX, posY, menuWidth, menuHeight);
		GUI.DrawTexture(myRect, menuTextures[0].texture); 

		// The 300-wide title is centred by starting 150 scaled units left of the panel's midpoint.
		myRect = new Rect(menuXPos+(menuWidth/2.0f)-(150*xoff), posY, 300*xoff, 48*yoff);
		GUI.DrawTexture(myRect, tutorialTitleTexture);

		myRect = new Rect(menuXPos+(32*xoff),posY+(40*yoff), 128*xoff, 224*yoff);
		GUI.DrawTexture(myRect,pbs.mrsMottershead.headdir);

		if(pbs.tutorialControl.tutorialHelpIcon!=null)
		{
			// The negative width makes this rect run leftward from its x, which sits 50 scaled
			// units inside the panel's right edge.
			myRect=new Rect(menuXPos+menuWidth-(50*xoff), posY+(140*yoff),-108*xoff,108*yoff);
			GUI.DrawTexture(myRect,pbs.tutorialControl.tutorialHelpIcon);
		}

		if(pbs.tutorialControl.tutorialHelpIcon2!=null)
		{
			myRect=new Rect(menuXPos+menuWidth-(250*xoff),posY+(80*yoff),108*xoff,108*yoff);
			GUI.DrawTexture(myRect,pbs.tutorialControl.tutorialHelpIcon2);
		}

		// A new style is built on each call and shared by the three labels below, which change
		// only fontSize between them.
		GUIStyle myStyle = new GUIStyle();
		myStyle.fontStyle = FontStyle.Normal;
		myStyle.normal.textColor=Color.white;
		myStyle.alignment = TextAnchor.UpperCenter;
		myStyle.font=pbs.hudcontrol.sFont;
		posY=posY+(90*yoff);


		myStyle.normal.textColor=Color.white;
		// A zero-sized rect with UpperCenter alignment centres the label horizontally on the given
		// x, so the text is centred on the panel's midpoint.
		myRect = new Rect(menuXPos+(menuWidth/2.0f), posY, 0, 0);
		myStyle.fontSize=(int)(38*xoff);
		GUI.Label(myRect, pbs.tutorialControl.tutorialTitle, myStyle);

		posY=posY+(60*yoff);

		myRect = new Rect(menuXPos+(menuWidth/2.0f), posY, 0, 0);
		myStyle.fontSize=(int)(34*xoff);
		GUI.Label(myRect, pbs.tutorialControl.tutorialSubTitle, myStyle);

		posY=posY+(60*yoff);

		myRect = new Rect(menuXPos+(menuWidth/2.0f), posY, 0, 0);
		myStyle.fontSize=(int)(26*xoff);
		GUI.Label(myRect, pbs.tutorialControl.tutorialText, myStyle);

		//bottom text and button

		float buttonPosX,buttonPosY;
		
		// The "Facebook" tutorial step shows a wider (200 instead of 160) login texture in place
		// of the usual confirm button, centred the same way.
		if(pbs.tutorialControl.tutorialTitle=="Facebook")
		{

			buttonPosX=menuXPos+menuWidth*.5f-100*xoff;
			buttonPosY=menuYPosStop+menuYPos[0]+70*yoff;
			// buttonPosY is measured upward from the screen bottom, so Screen.height-buttonPosY
			// turns it back into a top-down GUI y. Storing the rect in pixelInset and then drawing
			// at that same rect keeps them in step.
			capitalProjectsConfirmButton.pixelInset = new Rect(buttonPosX, Screen.height-buttonPosY,200*xoff,50*yoff);
			GUI.DrawTexture(capitalProjectsConfirmButton.pixelInset, fbLogin);

		}
		else
		{
			buttonPosX=menuXPos+menuWidth*.5f-80*xoff;
			buttonPosY=menuYPosStop+menuYPos[0]+70*yoff;
			capitalProjectsConfirmButton.pixelInset = new Rect(buttonPosX, Screen.height-buttonPosY,160*xoff,50*yoff);
			GUI.DrawTexture(capitalProjectsConfirmButton.pixelInset, buttons[3]);
			
		}

	}


	/// <summary>
	/// Rebuilds reviewList as a list of goal strings, appending each one at index reviewListTot and
	/// then incrementing it. The final reviewListTot is the number of valid entries; slots past it
	/// keep stale text from earlier calls.
	/// </summary>
	public void createReviewList()
	{

		// The count is reset before the early return, so while the tutorial is running the list
		// reads as empty.
		reviewListTot=0;


		// No goals are listed while tutorialOn is set or while the stored TutorialPhase is still
		// 0.
		if(pbs.mrsMottershead.tutorialOn || PreviewLabs.PlayerPrefs.GetInt("TutorialPhase")==0)
			return;

		if(pbs.swarmTotal>0)
		{
			// Swarm types 0 to 3 read as "Capture" goals that include a location. Higher types
			// read as "Find" goals.
			if(pbs.swarmType<=3)
			{
				reviewList[reviewListTot]="Capture "+pbs.dialogControl.dt.getDailyEventName(pbs.swarmType)+" in the "+pbs.dialogControl.dt.getDailyEventLocation(pbs.swarmLocation)+"\narea for "+pbs.swarmReward+" coin bonus.";
				reviewListTot++;

			}
			else
			{
				// Types 7, 11, 12, 13 and 14 leave out the location text. Every other type above 3
				// includes it, as in the capture case.
				if(pbs.swarmType==7 || pbs.swarmType==11 || pbs.swarmType==12 || pbs.swarmType==13  || pbs.swarmType==14)
				{
					reviewList[reviewListTot]="Find "+pbs.dialogControl.dt.getDailyEventName(pbs.swarmType)+" for "+pbs.swarmReward+" coin bonus.";
					
				}
				else
				{
					reviewList[reviewListTot]="Find "+pbs.dialogControl.dt.getDailyEventName(pbs.swarmType)+" in the "+pbs.dialogControl.dt.getDailyEventLocation(pbs.swarmLocation)+"\narea for "+pbs.swarmReward+" coin bonus.";
				}

				reviewListTot++;

			}
		}

		// For each of the first totalNPCs characters, there can be up to two goals: a pending
		// delivery (taskObject of 0 or more) and a favour that was asked today and not yet done.
		for(int i=0;i<pbs.totalNPCs;i++)
		{

			NPCControl npcControl=pbs.otherCharacters[i].GetComponent<NPCControl>();

			if(npcControl.taskObject>=0)
			{
				reviewList[reviewListTot]="Deliver "+pbs.hudcontrol.getObjectStringID((int)npcControl.taskType,npcControl.taskObject)+" to "+npcControl.characterName+".";
				reviewListTot++;
			}

			if(npcControl.favourAskedToday==true && npcControl.favourAskedTodayComplete==false)
			{
				reviewList[reviewListTot]="Find "+pbs.hudcontrol.getObjectStringID((int)npcControl.favourType,npcControl.favourObject)+" for "+npcControl.characterName+".";
				reviewListTot++;

			}
			
		}


		// Goals for the house deed and home building depend on tutorial points 13, 18 and 19. The
		// three checks below exclude each other, so at most one of those messages is added.
		if(pbs.tutorialControl.getToolsRemaining()>0)
		{
			reviewList[reviewListTot]="Find remaining tools.";
			reviewListTot++;
		}


		//house deed review
		if(pbs.tutorialControl.getTutorialPointCompleted(13) && pbs.tutorialControl.getTutorialPointCompleted(18)==false)
		{
			// Lumber at or above the needed total shows the house-deed message; less shows the
			// chop-trees message.
			if(pbs.hudcontrol.getTotalLumber()>=pbs.tutorialControl.getTotalLumberNeeded())
			{
				reviewList[reviewListTot]="Get house deed from Town Hall.";
				reviewListTot++;

			}
			else
			{
				reviewList[reviewListTot]="Chop down trees to build house.";
				reviewListTot++;
			}

		}
		
		// Point 18 done but point 19 not yet done: the deed still has to be fetched.
		if(pbs.tutorialControl.getTutorialPointCompleted(13) && pbs.tutorialControl.getTutorialPointCompleted(18) && pbs.tutorialControl.getTutorialPointCompleted(19)==false)
		{
			reviewList[reviewListTot]="Get house deed from Town Hall.";
			reviewListTot++;
		}

		// Points 13, 18 and 19 are all done but no building plot is assigned yet, so the deed
		// still has to be used.
		if(pbs.tutorialControl.getTutorialPointCompleted(13) && pbs.tutorialControl.getTutorialPointCompleted(18) && pbs.tutorialControl.getTutorialPointCompleted(19) && pbs.tfc.getPlayerBuildingPlot()==null)
		{
			reviewList[reviewListTot]="Use house deed to build home. (Tap on it\nin your inventory, and drag the green house\nto an empty plot when you're outside).";
			reviewListTot++;
		}

		// The plot GameObject's BuildingPlotControl decides the construction message, and only
		// while constructionComplete is false.
		if(pbs.tfc.getPlayerBuildingPlot()!=null)
		{
			BuildingPlotControl plot=pbs.tfc.getPlayerBuildingPlot().GetComponent<BuildingPlotControl>();
			if(plot.constructionComplete==false)
			{

				// A stored FirstConstruction above 0 picks the construction wording. Otherwise the
				// expansion wording is used.
				if(PreviewLabs.PlayerPrefs.GetInt("FirstConstruction")>0)
				{
					reviewList[reviewListTot]="Wait for house construction.";
				}
				else
				{
					reviewList[reviewListTot]="Wait for house expansion.";

				}
				reviewListTot++;
			}

		}

		// The lottery reminder depends only on the stored Lottery flag, not on the time of day.
		if(PreviewLabs.PlayerPrefs.GetBool("Lottery"))
		{
			reviewList[reviewListTot]="Lottery at 7:00 p.m. tonight.";
			reviewListTot++;
		}
		
	}
	
	/// <summary>
	/// Draws the support panel: title, a version label, a support button, a read-only-looking text
	/// field with the server UUID, help text, and a Facebook login area when the FBDONE flag is not
	/// set. The y values it stores let taps be matched to these items.
	/// </summary>
	void drawSupportMenu()
	{
		
		
		// This local value shadows the field so that only the background grows by 32 scaled units.
		// posY below still uses this.menuHeight, so the extra height extends the panel downward.
		float menuHeight=this.menuHeight+(32*yoff);


		// When FBDONE is set, each later vertical step gets another 20 scaled units to spread the
		// shorter layout out, and the method returns before drawing the login area.
		bool fbLoggedIn=PreviewLabs.PlayerPrefs.GetBool("FBDONE");
		float extraYOffset=0.0f;
		if(fbLoggedIn)
		{
			extraYOffset=(20f*yoff);
		}



		//draw back of menu
		float posX=menuXPos;
		posX=menuXPos;

		//North menu
		float posY=Screen.height-(menuYPosStop+menuYPos[0])-this.menuHeight;
		Rect myRect = new Rect(posX, posY, menuWidth, menuHeight);
		GUI.DrawTexture(myRect, menuTextures[0].texture); 
		

		myRect = new Rect(menuXPos+(menuWidth/2.0f)-(128*xoff), posY, 256*xoff, 54*yoff);
		GUI.DrawTexture(myRect, supportTitle);

		posY=posY+(32*yoff)+(34*yoff);
		posY=posY+extraYOffset;

		GUIStyle myStyle = new GUIStyle();
		myStyle.fontSize = (int)(32*xoff); 
		myStyle.fontStyle = FontStyle.Normal;
		myStyle.normal.textColor=Color.white;
		myStyle.alignment = TextAnchor.UpperCenter;
		myStyle.font=pbs.hudcontrol.sFont;

		myStyle.alignment = TextAnchor.UpperCenter;
		myStyle.normal.textColor=Color.white;
		myStyle.fontSize = (int)(22*xoff);


		// The version label sits 16 scaled units above the panel's bottom edge, independent of
		// posY.
		myRect = new Rect(Screen.width/2,Screen.height - (menuYPosStop+menuYPos[0])-(16*yoff), 0, 0);
		GUI.Label(myRect, "Version:0.7.14:24/08/16", myStyle);

		myRect = new Rect(Screen.width/2, posY, 0, 0);


		posY=posY+(40*yoff);

		myRect = new Rect(Screen.width/2, posY, 0, 0);

		posY=posY+extraYOffset;
		
		myStyle.normal.textColor=Color.yellow;
		myRect = new Rect(Screen.width/2-256*xoff, posY, 512*xoff, 48*yoff);
		myStyle.fontSize = (int)(22*xoff); 
		GUI.DrawTexture(myRect,supportButton);
		// Stored as Screen.height-posY, so it is measured from the bottom, the opposite direction
		// to GUI's top-down y.
		UUIDYPos=Screen.height-posY;

		
		myStyle.normal.textColor=Color.white;
		myRect = new Rect(Screen.width/2-256*xoff,posY+(70*yoff),512*xoff,48*yoff);
		// The UUID is redrawn from getServerUUID each frame and the TextField's return value is
		// discarded, so edits in the field do not persist.
		GUI.TextField(myRect,""+pbs.socialAPIControl.getServerUUID(),myStyle);

		posY=posY+(120*yoff);
		posY=posY+extraYOffset;
		
		myStyle.normal.textColor=Color.yellow;
		myRect = new Rect(Screen.width/2, posY, 0, 0);
		myStyle.fontSize = (int)(22*xoff); 
		GUI.Label(myRect, "If you are stuck in the game, find help from\nother players on Facebook!", myStyle);

		posY=posY+(50*yoff);
		posY=posY+extraYOffset;

		myStyle.normal.textColor=Color.white;
		myRect = new Rect(Screen.width/2, posY, 0, 0);
		myStyle.fontSize = (int)(26*xoff); 
		GUI.Label(myRect, "https://www.facebook.com/samplegamepage", myStyle);
		// Records the link's vertical position, measured from the bottom, for matching taps
		// elsewhere.
		facebookLinkYPos=Screen.height-(posY);

		posY=posY+(50*yoff);
		posY=posY+extraYOffset;

		myStyle.normal.textColor=Color.white;
		myRect = new Rect(Screen.width/2, posY, 0, 0);
		myStyle.fontSize = (int)(26*xoff); 
		supportLinkYPos=Screen.height-(posY);


		if(fbLoggedIn)
		{
			return;
		}
		//Login developer area
		
		posY=posY+(40*yoff);
		
		myStyle.normal.textColor=Color.yellow;
		myRect = new Rect(Screen.width/2, posY, 0, 0);
		myStyle.fontSize = (int)(22*xoff); 
		// The login prompt and button appear only when the SDK reports no login and the FBPAID
		// flag is false. Otherwise a "Logged Into Facebook" label is shown.
		if(FB.IsLoggedIn==false && PreviewLabs.PlayerPrefs.GetBool("FBPAID")==false)
		{
			
			GUI.Label(myRect, "Log into Facebook to ensure secure backups of your game\nprogress or to restore the game from another device.", myStyle);
		}
		else
		{
			GUI.Label(myRect, "Logged Into Facebook", myStyle);
			
		}
		
		posY=posY+(60*yoff);

		if(FB.IsLoggedIn==false && PreviewLabs.PlayerPrefs.GetBool("FBPAID")==false)
		{
			myRect = new Rect(Screen.width/2-128*xoff, posY, 256*xoff, 54*yoff);
			GUI.DrawTexture(myRect, fbLogin);
			facebookLoginYPos=Screen.height-(posY);
		}
		else
		{
			// With no login button drawn, the stored y is set to -1000, well below the screen, so
			// no tap position can match it.
			facebookLoginYPos=-1000f;
		}
		
		// The gap to the cloud-load position is 90 scaled units without a Facebook login and 50
		// with one.
		if(FB.IsLoggedIn==false)
		{
			posY=posY+(90*yoff);
		}
		else
		{
			posY=posY+(50*yoff);
		}

		myStyle.normal.textColor=Color.white;
		myRect = new Rect(Screen.width/2, posY, 0, 0);
		myStyle.fontSize = (int)(28*xoff); 
		loadGameFromCloudYPos=Screen.height-(posY);
	}
	
	/// <summary>
	/// Draws the food status panel: six produce icons with counts in two columns, then an estimate
	/// of how many days the town's food lasts.
	/// </summary>
	void drawFoodMenu()
	{
		int t;
		float menuHeight=this.menuHeight;
		
		//draw back of menu
		float posX=menuXPos;
		
		//North menu
		float posY=Screen.height-(menuYPosStop+menuYPos[0])-menuHeight;
		float extraOffset=0;

		Rect myRect = new Rect(posX, posY, menuWidth, menuHeight);
		GUI.DrawTexture(myRect, menuTextures[0].texture); 
		
		
		myRect = new Rect(menuXPos+(menuWidth/2.0f)-(128*xoff), posY, 300*xoff, 54*yoff);
		GUI.DrawTexture(myRect, foodStatusTitle);

		posY=posY+(32*yoff)+(54*yoff);
		
		GUIStyle myStyle = new GUIStyle();
			myStyle.fontSize = (int)(24*xoff); 
			myStyle.fontStyle = FontStyle.Normal;
			myStyle.normal.textColor=Color.white;
		myStyle.alignment = TextAnchor.UpperLeft;
		myStyle.font=pbs.hudcontrol.sFont;
		float oldPosY=posY;

		// Items 0 to 2 fill the left column. At i==2 posY returns to the column top and x shifts
		// right by 300 scaled units, so items 3 to 5 form the right column.
		for(int i=0;i<6;i++)
		{

			myStyle.fontSize = (int)(24*xoff); 
			myStyle.normal.textColor=Color.white;

			Rect iconRect=new Rect(menuXPos+(64*xoff)+(extraOffset), posY, 64*xoff, 64*yoff);
			myRect = new Rect(menuXPos+(140*xoff)+(extraOffset), posY+(20*yoff), 0, 0);


			// Only the first three produce types get a second, yellow "harvestable" line. The last
			// three show just their available count.
			if(i>=3)
			{
				GUI.DrawTexture(iconRect,pbs.farmingControl.uiVegTextures[i]);

				GUI.Label(myRect, pbs.farmingControl.getFruitAndVegNameUI(i)+"  X  "+pbs.farmingControl.getTotalAvailableVegType(i),myStyle);

			}
			else
			{
				GUI.DrawTexture(iconRect,pbs.farmingControl.uiVegTextures[i]);
				
				GUI.Label(myRect, pbs.farmingControl.getFruitAndVegNameUI(i)+"  X  "+pbs.farmingControl.getTotalAvailableVegType(i),myStyle);

				myRect = new Rect(menuXPos+(140*xoff)+(extraOffset), posY+(50*yoff), 0, 0);
				myStyle.fontSize = (int)(22*xoff); 
				myStyle.normal.textColor=Color.yellow;
				GUI.Label(myRect, "("+pbs.farmingControl.getTotalHarvestableVegType(i)+" harvestable)",myStyle);
			}

			posY=posY+(86*yoff);

			if(i==2)
			{
				posY=oldPosY;
				extraOffset=(300*xoff);
			}
		}
		
		// Every label after this point is centred on the screen's midpoint.
		myStyle.alignment = TextAnchor.UpperCenter;
		
		
		//work out how many days they can sustain for with current food level

		t=1+(1*pbs.totalNPCs);



		// t is the daily food need: one unit for the player plus one for each NPC, so 4 NPCs give
		// t=5.
		myRect = new Rect(Screen.width/2,posY, 0, 0);

		//food in town
		int npcEatenAlreadyToday=0;
		// NPCs that have already eaten today are counted back in, so food they consumed still
		// counts toward today's supply.
		for(int i=0;i<pbs.totalNPCs;i++)
		{

			if(pbs.otherCharacters[i].GetComponent<NPCControl>().eatenToday>0)
			{
				npcEatenAlreadyToday++;

			}
			
		}

		// Today's supply is available veg plus food sold to the store plus the meals already
		// eaten.
		int totalFirstDayFood=pbs.farmingControl.getTotalAvailableVeg()+pbs.storeInteractionControl.getTotalSoldFood()+npcEatenAlreadyToday;

		//get any food available for tomorrow
		int tmpVeg=pbs.farmingControl.getTotalAvailableVegNoFallenFruit();

		// Fallen fruit is counted only when there is a full day's worth of it (at least t), and
		// then only t of it is added.
		if(pbs.farmingControl.getTotalFallenFruit()>=t)
		{
			tmpVeg=tmpVeg+t;
		}

		// Integer division gives whole days. With t=5, tmpVeg=7 and 2 eaten, (7+2)/5=1 day. If
		// sold food is at least 5, that rises to 2.
		int totalExtraDays=(tmpVeg+npcEatenAlreadyToday)/t;

		//only allow store visitors to count food if there's enough food for the town
		if(pbs.storeInteractionControl.getTotalSoldFood()>=t)
		{
			totalExtraDays++;

		}

		// The warning is shown if today's supply is below t or no whole day is covered. Otherwise
		// the wording depends on the day count: 1, 2, or 3 or more.
		if(totalFirstDayFood < t || totalExtraDays==0)
		{
			myStyle.fontSize = (int)(24*xoff); 
			myStyle.normal.textColor=new Color(1.0f,0.5f,0.5f,1.0f);
			GUI.Label(myRect, "There is insufficient food available for the town.\nWith this population, you should have\nat least "+t+" sources of food (including harvestable, or sold\nto the general store!)",myStyle);
		}
		else
		{

			myStyle.fontSize = (int)(26*xoff); 
			myStyle.normal.textColor=Color.yellow;
			if(totalExtraDays==1)
			{
				GUI.Label(myRect, "You have enough food to sustain\nthe town for "+totalExtraDays+" day.",myStyle);
			}
			else if(totalExtraDays>=3)
			{
				GUI.Label(myRect, "You have enough food to sustain\nthe town for "+totalExtraDays+" days.\nFood is abundant! Nice work!",myStyle);
			}
			else
			{
				GUI.Label(myRect, "You have enough food to sustain\nthe town for "+totalExtraDays+" days.",myStyle);
			}

			myRect = new Rect(Screen.width/2,posY+(100*yoff), 0, 0);
			GUI.Label(myRect, ""+npcEatenAlreadyToday+" out of "+pbs.totalNPCs+" of your town's residents have eaten today",myStyle);

		}
		
	}
	
	/// <summary>
	/// Draws the town beauty panel: four corner plant icons, the current beauty percentage, a
	/// status message and food and upkeep advice.
	/// </summary>
	void drawTownBeautyMenu()
	{
		
		float menuHeight=this.menuHeight;

		
		//draw back of menu
		float posX=menuXPos;
		
		//North menu
		float posY=Screen.height-(menuYPosStop+menuYPos[0])-menuHeight;
		float extraOffset=0;
		
		Rect myRect = new Rect(posX, posY, menuWidth, menuHeight);
		GUI.DrawTexture(myRect, menuTextures[0].texture); 
		
		
		myRect = new Rect(menuXPos+(menuWidth/2.0f)-(128*xoff), posY, 300*xoff, 54*yoff);
		GUI.DrawTexture(myRect, townBeautyTitle);
		
		posY=posY+(32*yoff)+(44*yoff);
		

			
			GUIStyle myStyle = new GUIStyle();
			myStyle.fontSize = (int)(24*xoff); 
			myStyle.fontStyle = FontStyle.Normal;
			myStyle.normal.textColor=Color.white;
		myStyle.alignment = TextAnchor.UpperLeft;
		myStyle.font=pbs.hudcontrol.sFont;
		float oldPosY=posY;





		// The four plant icons sit in the panel corners: 30 scaled units from the left or 120 from
		// the right, and at the top or 180 scaled units above the bottom.
		myRect=new Rect(menuXPos+(30*xoff)+(extraOffset), posY, 80*xoff, 80*yoff);
		GUI.DrawTexture(myRect,pbs.plantControl.plantTextures[12]);


		myRect=new Rect(menuXPos+menuWidth-(120*xoff)+(extraOffset), posY, 80*xoff, 80*yoff);
		GUI.DrawTexture(myRect,pbs.plantControl.plantTextures[13]);

		myRect=new Rect(menuXPos+(30*xoff)+(extraOffset), posY+menuHeight-(180*yoff), 80*xoff, 80*yoff);
		GUI.DrawTexture(myRect,pbs.plantControl.plantTextures[15]);


		myRect=new Rect(menuXPos+menuWidth-(120*xoff)+(extraOffset), posY+menuHeight-(180*yoff), 80*xoff, 80*yoff);
		GUI.DrawTexture(myRect,pbs.plantControl.plantTextures[10]);

		
		myStyle.alignment = TextAnchor.UpperCenter;
		
		
		//work out how many days they can sustain for with current food level
		
		int t=1+(1*pbs.totalNPCs);
		
		posY=posY-(20*yoff);



		
		myRect = new Rect(Screen.width/2,posY+(50*yoff), 0, 0);
		
		
		
		
		
		myStyle.fontSize = (int)(28*xoff); 
		myStyle.normal.textColor=new Color(1.0f,1.0f,1.0f,1.0f);
		
		myRect = new Rect(Screen.width/2,posY+(50*yoff), 0, 0);
		GUI.Label(myRect, "The town's beauty level is currently "+pbs.getTownBeauty()+"%", myStyle);

		// Reaching 10 or more NPCs takes priority over full beauty. Below both, the message gives
		// the getNextNPCTime percentage still needed.
		if(pbs.totalNPCs>=10)
		{
			posY=posY+(40*yoff);
			myRect = new Rect(Screen.width/2, posY+(50*yoff), 0, 0);
			GUI.Label(myRect, "Congratulations on achieving the maximum\npopulation for your town!", myStyle);
		}
		else if(pbs.getTownBeauty()>=100)
		{
			posY=posY+(40*yoff);
			myRect = new Rect(Screen.width/2, posY+(50*yoff), 0, 0);
			GUI.Label(myRect, "Congratulations on achieving the highest possible\nbeauty level for your town!", myStyle);
		}
		else
		{
			posY=posY+(40*yoff);
			myRect = new Rect(Screen.width/2, posY+(50*yoff), 0, 0);
			GUI.Label(myRect, "This needs to reach "+pbs.getNextNPCTime()+"% to encourage\nnew people to move in to the town.", myStyle);
		}


		//food in town
		int npcEatenAlreadyToday=0;
		for(int i=0;i<pbs.totalNPCs;i++)
		{
			
			if(pbs.otherCharacters[i].GetComponent<NPCControl>().eatenToday>0)
			{
				npcEatenAlreadyToday++;
				
			}
			
		}
		
		
		
		// Today's supply is worked out as in the food panel, but the days figure here has no
		// fallen-fruit or store adjustment.
		int totalFirstDayFood=pbs.farmingControl.getTotalAvailableVeg()+pbs.storeInteractionControl.getTotalSoldFood()+npcEatenAlreadyToday;

		int tmpVeg=totalFirstDayFood;

		int totalExtraDays=(tmpVeg)/t;

		myStyle.normal.textColor=new Color(1.0f, 1.0f, 0.0f, 1.0f);

		{
			myRect = new Rect(Screen.width/2,posY+(50*yoff), 0, 0);

			posY=posY+(80*yoff);
			myRect = new Rect(Screen.width/2, posY+(50*yoff), 0, 0);
			// The "also" wording is used while the town can still grow, following the beauty
			// target message above.
			if(pbs.getTownBeauty()>=100 || pbs.totalNPCs>=10 )
			{
				GUI.Label(myRect, "You will need at least "+t+" sources of food.\nto maintain the town's population levels.",myStyle);
			}
			else
			{
				GUI.Label(myRect, "You will also need at least "+t+" sources of food.",myStyle);
			}




			myStyle.normal.textColor=new Color(0.0f, 1.0f, 0.0f, 1.0f);
			posY=posY+(60*yoff);


			// At 100% or more the tips talk about maintaining beauty. Below that they talk about
			// increasing it.
			if(pbs.getTownBeauty()>=100)
			{
				myRect = new Rect(Screen.width/2, posY+(50*yoff), 0, 0);
				GUI.Label(myRect, "You can maintain the town beauty by keeping\nthe town free from holes, garbage, weeds, dropped\nitems and grass. Adding new features and\nflowers and donating items to the museum\nwill all maintain the town beauty!",myStyle);
			}
			else
			{
				myRect = new Rect(Screen.width/2, posY+(50*yoff), 0, 0);
				GUI.Label(myRect, "You can increase the town beauty by keeping\nthe town free from holes, garbage, weeds, dropped\nitems and grass. Adding new features and\nflowers and donating items to the museum\nwill all improve the town beauty!",myStyle);
			}





		}
		
	}

	/// <summary>
	/// Draws the Facebook save panel. While restoreGame is set it shows a wait message; otherwise
	/// it explains that saves are linked to the account and draws a confirm button.
	/// </summary>
	void drawFacebookMenu()
	{

		// As in the support panel, only the background grows by 32 scaled units. The top position
		// uses the field's height.
		float menuHeight=this.menuHeight+(32*yoff);

		//draw back of menu
		float posX=menuXPos;
		
		//North menu
		float posY=Screen.height-(menuYPosStop+menuYPos[0])-this.menuHeight;

		// While the mayor adoption screen is on, the whole screen is covered with the fade image
		// at 80% black before the panel is drawn.
		if(pbs.mayorAdoptionControl.mayorAdoptionScreenOn==true)
		{
			GUI.color=new Color(0.0f,0.0f,0.0f, 0.8f);
			Rect fadeRect = new Rect(0, 0, Screen.width, Screen.height);
			GUI.DrawTexture(fadeRect, pbs.hudcontrol.fadeImage); 
		}

		// GUI.color is global to later GUI calls, so it is reset to opaque white here. Otherwise
		// the panel itself would be drawn with the dark tint.
		GUI.color=new Color(1.0f,1.0f,1.0f, 1.0f);

		Rect myRect = new Rect(posX, posY, menuWidth, menuHeight);
		GUI.DrawTexture(myRect, menuTextures[0].texture); 
		
		


		myRect = new Rect(menuXPos+(menuWidth/2.0f)-(128*xoff), posY, 256*xoff, 54*yoff);
		GUI.DrawTexture(myRect, supportTitle);
		
		posY=posY+(32*yoff)+(54*yoff);
		
		GUIStyle myStyle = new GUIStyle();
		myStyle.fontSize = (int)(32*xoff); 
		myStyle.fontStyle = FontStyle.Normal;
		myStyle.normal.textColor=Color.white;
		myStyle.alignment = TextAnchor.UpperCenter;
		myStyle.font=pbs.hudcontrol.sFont;
		
		myStyle.alignment = TextAnchor.UpperCenter;
		myStyle.normal.textColor=Color.white;
		
		
		myRect = new Rect(Screen.width/2, posY, 0, 0);

	
		posY=posY+(30*yoff);
		
		myStyle.normal.textColor=Color.yellow;
		myRect = new Rect(Screen.width/2, posY, 0, 0);
		myStyle.fontSize = (int)(28*xoff); 

		if(restoreGame)
		{
			posY=posY+40*yoff;
			myRect = new Rect(Screen.width/2, posY, 0, 0);
			myStyle.fontSize = (int)(36*xoff); 

			// When a previous server save time is known, the next step down is 80 scaled units
			// instead of 40, moving the stored cloud-load position. The device string built here
			// is not used in any label.
			if(pbs.socialAPIControl.lastServerSaveTime!=null)
			{

				string serverDevice="\n";
				if(pbs.socialAPIControl.lastServerSaveDevice!=null)
				{
					serverDevice="\nOn Device "+pbs.socialAPIControl.lastServerSaveDevice;
				}
				if(restoreGameAfterFB)
				{
					GUI.Label(myRect, "\n\nWe are restoring your Virtual Town.\n\nPlease wait.", myStyle);
				}
				else
				{
					GUI.Label(myRect, "\n\nWe are restoring your Virtual Town.\n\nPlease wait.", myStyle);

				}

				posY=posY+80*yoff;

			}
			else
			{
				if(restoreGameAfterFB)
				{
					GUI.Label(myRect, "\n\nWe are restoring your Virtual Town.\n\nPlease wait.", myStyle);
				}
				else
				{
					GUI.Label(myRect, "\n\nWe are restoring your Virtual Town.\n\nPlease wait.", myStyle);
					
				}

				posY=posY+(40*yoff);
			}



		}
		else
		{

			GUI.Label(myRect, "Your game saves are now associated with your\nFacebook account.\n\nIf you wish to transfer your game progress\nto another device, log into Facebook from the\ngame on that device.\n\nYour original game will\nthen be restored.", myStyle);
		}

		// Set on every call, measured from the bottom, after whichever branch ran.
		loadGameFromCloudYPos=Screen.height-(posY);

		if(restoreGame==false)
		{
		// The confirm button's rect here is in top-down GUI y, unlike the tutorial button, whose y
		// is flipped from a bottom-up value.
		posY=posY+(330*yoff);
		float buttonPosX=menuXPos+menuWidth*.5f-80*xoff;
		capitalProjectsConfirmButton.pixelInset = new Rect(buttonPosX, posY,160*xoff,50*yoff);
		GUI.DrawTexture(capitalProjectsConfirmButton.pixelInset, buttons[3]);
		supportLinkYPos=Screen.height-(posY);
		}

	}

	/// <summary>
	/// Draws the linked-account panel with the same layout as drawFacebookMenu when not restoring.
	/// Its text says the player will be asked whether to restore, and it always draws the confirm
	/// button.
	/// </summary>
	void drawFacebookLinkedMenu()
	{
		
		float menuHeight=this.menuHeight+(32*yoff);
		
		//draw back of menu
		float posX=menuXPos;
		
		//North menu
		float posY=Screen.height-(menuYPosStop+menuYPos[0])-this.menuHeight;
		GUI.color=new Color(1.0f,1.0f,1.0f, 1.0f);
		
		Rect myRect = new Rect(posX, posY, menuWidth, menuHeight);
		GUI.DrawTexture(myRect, menuTextures[0].texture); 
		
		
		
		myRect = new Rect(menuXPos+(menuWidth/2.0f)-(128*xoff), posY, 256*xoff, 54*yoff);
		GUI.DrawTexture(myRect, supportTitle);
		
		posY=posY+(32*yoff)+(54*yoff);
		
		GUIStyle myStyle = new GUIStyle();
		myStyle.fontSize = (int)(32*xoff); 
		myStyle.fontStyle = FontStyle.Normal;
		myStyle.normal.textColor=Color.white;
		myStyle.alignment = TextAnchor.UpperCenter;
		myStyle.font=pbs.hudcontrol.sFont;
		
		myStyle.alignment = TextAnchor.UpperCenter;
		myStyle.normal.textColor=Color.white;
		
		
		myRect = new Rect(Screen.width/2, posY, 0, 0);
		
		
		posY=posY+(30*yoff);
		
		myStyle.normal.textColor=Color.yellow;
		myRect = new Rect(Screen.width/2, posY, 0, 0);
		myStyle.fontSize = (int)(28*xoff); 

		GUI.Label(myRect, "Your game saves are now associated with your\nFacebook account.\n\nIf you wish to transfer your game progress\nto another device, log into Facebook from the\ngame on that device.\n\nYou will then be asked if you wish to\nrestore your original game.", myStyle);
		posY=posY+(330*yoff);

		float buttonPosX=menuXPos+menuWidth*.5f-80*xoff;
		capitalProjectsConfirmButton.pixelInset = new Rect(buttonPosX, posY,160*xoff,50*yoff);
		GUI.DrawTexture(capitalProjectsConfirmButton.pixelInset, buttons[3]);
		supportLinkYPos=Screen.height-(posY);
	}

	/// <summary>
	/// Draws a translucent message box for a screenshot caption near the bottom, with placeholder
	/// text and keyboard focus held on it.
	/// </summary>
	void drawScreenShotMenu()
	{
		GUIStyle myStyle = new GUIStyle();
		myStyle.fontSize = (int)(32*xoff); 
		myStyle.fontStyle = FontStyle.Normal;
		myStyle.normal.textColor=Color.white;
		myStyle.alignment = TextAnchor.UpperCenter;
		myStyle.font=pbs.hudcontrol.sFont;

		GUIStyle textBoxStyle=new GUIStyle();
		textBoxStyle.fontSize = (int)(26f*xoff); 
		textBoxStyle.fontStyle = FontStyle.Normal;
		textBoxStyle.normal.textColor=Color.white;
		textBoxStyle.alignment = TextAnchor.UpperLeft;
		textBoxStyle.font=pbs.hudcontrol.sFont;
		textBoxStyle.wordWrap=true;

		// enterMessageY is measured from the bottom, and the box leaves 200 scaled units of margin
		// on each side.
		Rect textFieldRect = new Rect((200f*xoff),Screen.height-enterMessageY,(Screen.width-(400f*xoff)),(80f*yoff));


		// Returning before BeginGroup keeps BeginGroup and EndGroup paired. Nothing is drawn while
		// a popup menu is open.
		if(popupMenuOn)
		{
			return;
		}

		
		GUI.BeginGroup(textFieldRect);
		// Inside the group, coordinates are relative to the group's top-left corner, so the rect
		// is re-based to 0,0.
		textFieldRect = new Rect(0f,0f,(Screen.width-(400f*xoff)),(80f*yoff));
		// Names the next control, the TextArea, so that FocusControl below can target it.
		GUI.SetNextControlName("TextInput");
		GUI.color = new Color(0, 0, 0, 0.5f); 
		GUI.DrawTexture(textFieldRect, pbs.hudcontrol.fadeImage); 

		GUI.color=Color.white;
		
		// The TextArea caps input at 250 characters, and its return value replaces message each
		// frame.
		message=GUI.TextArea(textFieldRect, message, 250,textBoxStyle);

		GUIContent content = new GUIContent(message);
		float height = textBoxStyle.CalcHeight (content, textFieldRect.width);
		
		
		
		textFieldRect.x=0f;
		textFieldRect.y=30f*yoff;



		// The placeholder is drawn at 25% opacity only while the message is empty, and 30 scaled
		// units down inside the box.
		GUI.color=new Color(1.0f, 1.0f, 1.0f, 0.25f);
		if(message==string.Empty)
		{
			GUI.Label(textFieldRect, "Enter Your Message Here", myStyle);
		}
		
		// Focus is requested again on every call, so the text area keeps keyboard input while this
		// menu is shown.
		GUI.FocusControl("TextInput"); 
		
		
		GUI.EndGroup();
		
	}

	
}

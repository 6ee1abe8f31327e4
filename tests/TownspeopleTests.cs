using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// The townspeople and their chats, conversations with the mayor, adoption and the
// family, town features and travelling sellers.
[Collection("Engine")]
public class TownspeopleTests
{
	// ---- helpers: the user's taps, found on the screen ----

	/// A tap on a character in the town, as the game tests taps on them (a little above the feet).
	static string TapOn(PlayerBehaviourScript pbs, Vector3 world)
	{
		Vector3 s = pbs.maincamera.WorldToScreenPoint(world);
		return "1 tap " + (int)s.x + " " + (int)(s.y + 10);
	}

	/// A tap on what OnGUI drew with this text (or texture name); null when it isn't on the screen.
	static string TapOnScreen(string text)
	{
		ScreenRecord.Item it = ScreenRecord.Items.FirstOrDefault(i => (i.text != null && i.text.StartsWith(text)) || i.texture == text);
		if (it == null)
			return null;
		return TapOnItem(it);
	}

	/// A tap on the second of the player's choices (the "no").
	static string SecondChoice()
	{
		ScreenRecord.Item it = ScreenRecord.Items.Where(i => i.text != null && i.text.StartsWith("> ")).Skip(1).FirstOrDefault();
		if (it == null)
			return null;
		return TapOnItem(it);
	}

	/// A tap on the middle of what OnGUI drew.
	static string TapOnItem(ScreenRecord.Item it)
	{
		return "1 tap " + (int)(it.rect.x + it.rect.width / 2) + " " + (int)(Screen.height - it.rect.y - it.rect.height / 2);
	}

	static void Tap(string line)
	{
		Assert.NotNull(line);
		Play.Frames(3, line);
	}

	/// A new game, once the welcome to the new mayor has gone.
	static PlayerBehaviourScript NewTown()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		Play.Frames(120);
		return pbs;
	}

	/// A lesson that has come up is closed with its button, as the user does, and has slid away.
	static void CloseLesson(PlayerBehaviourScript pbs)
	{
		if (pbs.menuControl.getOpenMenu() == MenuControl.Menus.TUTORIAL_MENU)
			UntilClosingLessons(pbs, () => !pbs.menuControl.isMenuOpen(), 300);
	}

	/// Half a minute into a new game the first lesson comes and the mayor's old tools are put down
	/// about town; the lesson is closed with its button, as the user does.
	static void FirstLesson(PlayerBehaviourScript pbs)
	{
		Assert.True(UntilClosingLessons(pbs, () => pbs.tutorialControl.tutorialPhase != 0 && !pbs.menuControl.isMenuOpen(), 1500));
	}

	/// The townsperson stops what they are doing and stands beside the mayor.
	static NPCControl Beside(PlayerBehaviourScript pbs, int i, Vector3 offset)
	{
		NPCControl n = pbs.otherCharacters[i].GetComponent<NPCControl>();
		n.setActionIdle(5f);
		n.transform.position = pbs.player.transform.position + offset;
		return n;
	}

	/// A tap on the townsperson (a tutorial panel or message box that is up is closed first, as
	/// the user must).
	static void TapTownsperson(PlayerBehaviourScript pbs, NPCControl n)
	{
		CloseLesson(pbs);
		ClosePanel();
		if (pbs.hudcontrol.isLongMessageOn())
			Play.Frames(3, "1 tap 512 300");
		Play.Frames(2, TapOn(pbs, n.transform.position));
	}

	/// The mayor taps the townsperson, walks over and the conversation runs until the player has
	/// a choice to make (true), or until it has ended (false).
	static bool TalkUntilChoice(PlayerBehaviourScript pbs, NPCControl n)
	{
		TapTownsperson(pbs, n);
		Assert.True(Until(() => pbs.speechDialogOn, 300));
		Until(() => !pbs.speechDialogOn || ScreenRecord.Items.Any(i => i.text != null && i.text.StartsWith("> ")), 1200);
		return pbs.speechDialogOn;
	}

	// ---- the townspeople ----

	[Fact]
	public void TownspeopleHaveAPlotEachAndComeBackAsTheyWereFromTheSave()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		Assert.Equal(3, pbs.totalNPCs);
		NPCControl[] npcs = Enumerable.Range(0, 3).Select(i => pbs.otherCharacters[i].GetComponent<NPCControl>()).ToArray();
		Assert.Equal(3, npcs.Select(n => n.characterName).Distinct().Count());
		Assert.All(npcs, n => Assert.NotNull(n.bp));
		Assert.Equal(3, npcs.Select(n => n.bp.plotNumber).Distinct().Count());

		npcs[0].adjustHeartScale(40);
		npcs[1].adjustHeartScale(100);
		npcs[1].setAsBestie();
		npcs[2].favourType = NPCControl.favourTypes.BUG;
		npcs[2].favourPending = true;
		pbs.dialogControl.restoreNPCFavourDialog(npcs[2], 5);
		npcs[2].changeHitPoints(-4);
		int hitPoints = npcs[2].hitPoints;
		string[] names = npcs.Select(n => n.characterName).ToArray();
		int[] plots = npcs.Select(n => n.bp.plotNumber).ToArray();
		NPCControl.personalityType[] personalities = npcs.Select(n => n.personality).ToArray();
		Play.Frames(2, "1 pause");

		PlayerBehaviourScript again = Play.Reload(data);
		Assert.Equal(3, again.totalNPCs);
		NPCControl[] back = Enumerable.Range(0, 3).Select(i => again.otherCharacters[i].GetComponent<NPCControl>()).ToArray();
		Assert.Equal(names, back.Select(n => n.characterName).ToArray());
		Assert.Equal(plots, back.Select(n => n.bp.plotNumber).ToArray());
		Assert.All(back, n => Assert.True(n.bp.houseRef >= 0));
		Assert.Equal(personalities, back.Select(n => n.personality).ToArray());
		Assert.Equal(new[] { 40, 100, 0 }, back.Select(n => n.heartScale).ToArray());
		Assert.Equal(new[] { false, true, false }, back.Select(n => n.isBestie).ToArray());
		Assert.True(back[2].favourPending);
		Assert.Equal(NPCControl.favourTypes.BUG, back[2].favourType);
		Assert.Equal(5, back[2].favourObject);
		Assert.Equal(hitPoints, back[2].hitPoints);
		Assert.Empty(EngineHost.Exceptions);
	}

	static bool Playing(NPCControl n, string clip)
	{
		return n.cg.GetComponent<Animation>().IsPlaying(clip);
	}

	[Fact]
	public void TwoTownspeopleMeetToChatOrArgueAndPartWhenItIsOver()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		NPCControl a = pbs.otherCharacters[0].GetComponent<NPCControl>();
		NPCControl b = pbs.otherCharacters[1].GetComponent<NPCControl>();
		NPCControl c = pbs.otherCharacters[2].GetComponent<NPCControl>();

		// With everyone else busy there is nobody to chat with.
		b.getNextBehaviour(true, NPCControl.behaviours.JOG);
		c.getNextBehaviour(true, NPCControl.behaviours.JOG);
		a.setActionIdle(5f);
		a.getNextBehaviour(true, NPCControl.behaviours.CHAT);
		Assert.Equal(NPCControl.behaviours.IDLE, a.currentBehaviour);
		Assert.Null(a.chatNPC);

		// The first one free is asked; both walk to a meeting point and talk, then go their ways.
		b.setActionIdle(5f);
		a.transform.position = new Vector3(-20f, a.transform.position.y, -110f);
		b.transform.position = new Vector3(0f, b.transform.position.y, -110f);
		a.getNextBehaviour(true, NPCControl.behaviours.CHAT);
		Assert.Same(b, a.chatNPC);
		Assert.Same(a, b.chatNPC);
		Assert.Equal(NPCControl.behaviours.CHAT, b.currentBehaviour);
		Assert.True(Until(() => Vector3.Distance(a.transform.position, b.transform.position) < 5f && Playing(a, "talking") && Playing(b, "talking"), 600));
		Assert.True(Until(() => a.currentBehaviour != NPCControl.behaviours.CHAT && b.currentBehaviour != NPCControl.behaviours.CHAT, 900));
		Assert.Null(a.chatNPC);
		Assert.Null(b.chatNPC);

		// In an argument only the one who is cross argues; the other answers back talking.
		a.setActionIdle(5f);
		b.setActionIdle(5f);
		a.transform.position = new Vector3(-20f, a.transform.position.y, -110f);
		b.transform.position = new Vector3(0f, b.transform.position.y, -110f);
		c.getNextBehaviour(true, NPCControl.behaviours.JOG);
		b.getNextBehaviour(true, NPCControl.behaviours.ARGUMENT);
		Assert.Same(a, b.chatNPC);
		Assert.Equal(NPCControl.behaviours.ARGUMENT, a.currentBehaviour);
		Assert.True(Until(() => Playing(b, "argument") && Playing(a, "talking"), 900));
		Assert.True(Until(() => a.currentBehaviour != NPCControl.behaviours.ARGUMENT && b.currentBehaviour != NPCControl.behaviours.ARGUMENT, 900));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ABestieFollowsTheMayorAndOneNearlyHitWithAToolRunsOffAndComplains()
	{
		PlayerBehaviourScript pbs = NewTown();
		// Only a bestie (or someone with news, or the child) follows the mayor.
		NPCControl other = Beside(pbs, 2, new Vector3(0, 0, -25));
		other.urgentStateFeedbackPending = false;
		other.getNextBehaviour(true, NPCControl.behaviours.FOLLOWPLAYER);
		Assert.Equal(NPCControl.behaviours.IDLE, other.currentBehaviour);
		NPCControl bestie = Beside(pbs, 1, new Vector3(25, 0, 0));
		bestie.setAsBestie();
		bestie.getNextBehaviour(true, NPCControl.behaviours.FOLLOWPLAYER);
		Assert.Equal(NPCControl.behaviours.FOLLOWPLAYER, bestie.currentBehaviour);
		Assert.True(Until(() => Vector3.Distance(bestie.transform.position, pbs.player.transform.position) < 9f, 600));

		// The axe swung close by: the townsperson runs away, drops the favour and complains later.
		NPCControl n = Beside(pbs, 0, new Vector3(-3, 0, 0));
		n.favourPending = true;
		n.runAwayFromPlayer("axe");
		Assert.Equal(NPCControl.behaviours.RUNTOPOINT, n.currentBehaviour);
		Assert.False(n.favourPending);
		Assert.Equal(new Vector3(-63f, 0f, -120f), n.pathTarget);
		Play.Frames(30);
		n = Beside(pbs, 0, new Vector3(6, 0, 3));
		TapTownsperson(pbs, n);
		Assert.True(Until(() => pbs.otherSpeechTextFull.Contains("axe"), 900));
		Assert.True(Until(() => !pbs.speechDialogOn, 1200));
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- conversations ----

	[Fact]
	public void AFavourTakenOnIsThoughtAboutThenTheFoundBugIsHandedOverForHearts()
	{
		PlayerBehaviourScript pbs = NewTown();
		NPCControl n = Beside(pbs, 0, new Vector3(6, 0, 3));
		// The favour the townsperson has been waiting to ask (kept in the save as favourPending).
		n.favourType = NPCControl.favourTypes.BUG;
		n.favourPending = true;
		pbs.dialogControl.restoreNPCFavourDialog(n, 3);

		Assert.True(TalkUntilChoice(pbs, n));
		Assert.Contains("Could\\nyou catch one for me?", ScreenRecord.Describe());
		Tap(TapOnScreen("> "));
		Assert.Equal(3, n.taskObject);
		Assert.Equal(NPCControl.favourTypes.BUG, n.taskType);
		Assert.True(n.favourAskedToday);

		// When the talk is over the mayor thinks about where to find one.
		Assert.True(Until(() => pbs.thoughtBubbleOn, 900));
		Play.Frames(10);
		Assert.Contains("Where can I catch\\na Swallowtail Butterfly?", ScreenRecord.Describe());
		Assert.True(Until(() => !pbs.thoughtBubbleOn, 300));

		// With the butterfly in the pockets the townsperson asks for it, and a tap hands it over.
		pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.BUG, 3);
		n = Beside(pbs, 0, new Vector3(4, 0, 3));
		TapTownsperson(pbs, n);
		Assert.True(Until(() => pbs.objectHandOver, 1200));
		Play.Frames(5);
		Tap(TapOnScreen("insectUIIcons 3"));	// closes the tip
		Tap(TapOnScreen("insectUIIcons 3"));
		Assert.True(Until(() => !pbs.objectHandOver, 300));
		Assert.Equal(-1, n.taskObject);
		Assert.Equal(20, n.heartScale);
		Assert.Equal(1, pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits - 1, PortraitGrabber.TOTALFAVORSCOMPLETED]);
		Assert.False(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.BUG, 3));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AFriendAtAHundredHeartsAsksToBeBestieAndBringsADailyGiftToFullPockets()
	{
		PlayerBehaviourScript pbs = NewTown();
		FirstLesson(pbs);
		NPCControl n = Beside(pbs, 1, new Vector3(6, 0, 3));
		n.adjustHeartScale(120);
		Assert.Equal(100, n.heartScale);
		Assert.True(n.bestieQuestionPending);

		Assert.True(TalkUntilChoice(pbs, n));
		Assert.Contains("Will you be my bestie?", ScreenRecord.Describe());
		Tap(TapOnScreen("> "));
		Assert.True(n.isBestie);
		Assert.False(n.bestieQuestionPending);
		Assert.True(pbs.playerHasBestie());
		Assert.True(Until(() => !pbs.speechDialogOn, 900));

		// The next day the bestie comes to the mayor with a present; with the pockets full it is put
		// down at the mayor's feet.
		for (int i = 0; i < 40 && !pbs.hudcontrol.arePocketsFull(); i++)
			pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.MINERAL, i % 8);
		Assert.True(pbs.hudcontrol.arePocketsFull());
		int dropped = pbs.totalDroppedObjects;
		n.fiveOClockReset();
		Assert.True(n.dailyGiftPending);
		// (It may first be drawn into a chat across the town; back from afar it can stop short and
		// wait, and the mayor walks up to it.)
		Assert.True(UntilClosingLessons(pbs, () => n.currentBehaviour == NPCControl.behaviours.FIND_PLAYER_GIVE_GIFT, 3000));
		Assert.True(UntilClosingLessons(pbs, () => n.currentBehaviour == NPCControl.behaviours.TALKTOPLAYER, 3000));
		for (int leg = 0; leg < 5 && !Until(() => pbs.speechDialogOn, 60); leg++)
			Play.Frames(90, TapOn(pbs, Vector3.MoveTowards(pbs.player.transform.position, n.transform.position, 8f)));
		Assert.True(pbs.speechDialogOn);
		Assert.True(Until(() => pbs.objectHandOver, 900));
		Assert.True(Until(() => !pbs.objectHandOver, 300));
		Assert.False(n.dailyGiftPending);
		// (at Christmas the town's presents may be put down meanwhile)
		Assert.Contains(Enumerable.Range(dropped, pbs.totalDroppedObjects - dropped), k => pbs.droppedObjectID[k] == pbs.tutorialHandOverItem && pbs.droppedObjectTypeID[k] == pbs.tutorialHandOverType
			&& Vector3.Distance(pbs.droppedObjects[k].transform.position, pbs.player.transform.position) < 2f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SayingNoToAFavourOrToBeingBestiesLeavesNoTaskAndNoBestie()
	{
		PlayerBehaviourScript pbs = NewTown();
		NPCControl n = Beside(pbs, 2, new Vector3(6, 0, 3));
		n.favourType = NPCControl.favourTypes.MINERAL;
		n.favourPending = true;
		pbs.dialogControl.restoreNPCFavourDialog(n, 2);
		Assert.True(TalkUntilChoice(pbs, n));
		Tap(SecondChoice());
		Assert.True(Until(() => !pbs.speechDialogOn, 900));
		Assert.Equal(-1, n.taskObject);
		Assert.True(n.favourAskedTodayComplete);
		Play.Frames(30);
		Assert.False(pbs.thoughtBubbleOn);

		n = Beside(pbs, 2, new Vector3(4, 0, 3));
		n.adjustHeartScale(100);
		Assert.True(TalkUntilChoice(pbs, n));
		Assert.Contains("Will you be my bestie?", ScreenRecord.Describe());
		Tap(SecondChoice());
		Assert.True(Until(() => !pbs.speechDialogOn, 900));
		Assert.False(n.isBestie);
		Assert.False(n.bestieQuestionPending);
		Assert.False(pbs.playerHasBestie());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ADeliveryFavourHandsTheMayorAParcelForAnotherTownsperson()
	{
		PlayerBehaviourScript pbs = NewTown();
		NPCControl to = pbs.otherCharacters[1].GetComponent<NPCControl>();
		NPCControl n = Beside(pbs, 0, new Vector3(6, 0, 3));
		// The delivery asked (as DialogControl picks one): the parcel is the other one's task.
		to.taskType = NPCControl.favourTypes.SEED;
		to.taskObject = 4;
		n.favourIsFedEx = true;
		n.taskNPCNo = 1;
		n.taskNPC = to;
		n.favourType = to.taskType;
		n.favourPending = true;
		pbs.dialogControl.restoreNPCFavourDialog(n, 4);

		Assert.True(TalkUntilChoice(pbs, n));
		Assert.Contains(" to " + to.characterName + " for me?", ScreenRecord.Describe());
		Tap(TapOnScreen("> "));
		Assert.True(Until(() => pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.SEED, 4), 600));
		Assert.True(n.favourAskedTodayComplete);
		Assert.Equal(-1, n.taskObject);
		Assert.True(Until(() => !pbs.speechDialogOn, 900));

		// The parcel reaches the one it is for.
		to = Beside(pbs, 1, new Vector3(-5, 0, 3));
		TapTownsperson(pbs, to);
		Assert.True(Until(() => pbs.objectHandOver && pbs.handOverPhase == 1, 1200));
		Play.Frames(5);
		string seed = TapOnScreen(ScreenRecord.Items.First(i => i.texture != null && i.texture.StartsWith("seed")).texture);
		Tap(seed);	// closes the tip
		Tap(seed);
		Assert.True(Until(() => !pbs.objectHandOver, 300));
		Assert.Equal(-1, to.taskObject);
		Assert.Equal(20, to.heartScale);
		Assert.False(pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.SEED, 4));
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- adoption and the family ----

	/// Closes the tutorial's panel, if one is up, with its button.
	static void ClosePanel()
	{
		ScreenRecord.Item button = ScreenRecord.Items.LastOrDefault(i => i.texture == "buttons 3");
		if (button != null)
			Play.Frames(20, "1 tap " + (int)button.rect.center.x + " " + (int)(Screen.height - button.rect.center.y));
	}

	/// The adoption woman comes to town (as the daily reset brings her) and the mayor talks to her;
	/// when the talk is over her children are offered and the first is adopted.
	static NPCControl AdoptAChild(PlayerBehaviourScript pbs)
	{
		pbs.adoptionWoman.SetActive(true);
		pbs.adoptionWoman.transform.position = pbs.player.transform.position + new Vector3(5, 0, 4);
		Play.Frames(5);
		Play.Frames(2, TapOn(pbs, pbs.adoptionWoman.transform.position));
		Assert.True(Until(() => pbs.speechDialogOn, 300));
		Assert.Equal("Miss Goode", pbs.otherSpeechName.text);
		Assert.True(Until(() => pbs.mayorAdoptionControl.childAdoptionScreenOn, 1200));
		Play.Frames(2);
		Assert.Contains("Choose a child to adopt.", ScreenRecord.Describe());
		// The first child under 10 is adopted (one of 10 would first ask what to learn).
		ScreenRecord.Item[] adopt = ScreenRecord.Items.Where(i => i.text == "Adopt").ToArray();
		int[] ages = ScreenRecord.Items.Where(i => i.text != null && i.text.Contains(" of ")).Select(i => int.Parse(i.text.Substring(i.text.LastIndexOf(' ') + 1).TrimEnd('.'))).ToArray();
		Tap(TapOnItem(adopt[System.Array.FindIndex(ages, a => a < 10)]));
		Assert.True(pbs.childAdopted);
		return pbs.adoptedChild.GetComponent<NPCControl>();
	}

	[Fact]
	public void AChildAdoptedFromTheAdoptionWomanTakesCommandsAndComesBackFromTheSave()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		Play.Frames(120);
		AdoptionWomanControl awc = pbs.adoptionWoman.GetComponent<AdoptionWomanControl>();
		NPCControl child = AdoptAChild(pbs);
		Assert.Contains(child, awc.children);
		Assert.True(child.isAdopted);
		Assert.False(child.isAdoptionWomanChild);
		// The town celebrates, then she leaves with the other children.
		Assert.True(pbs.cutsceneOn);
		Assert.True(Until(() => !pbs.adoptionWoman.activeSelf, 1200));
		Assert.All(awc.children.Where(c => c != child), c => Assert.False(c.gameObject.activeSelf));
		Assert.True(child.gameObject.activeSelf);

		// The child's menu: "Go and play."
		Play.Frames(30);
		ClosePanel();
		child.setActionIdle(5f);
		child.transform.position = pbs.player.transform.position + new Vector3(5, 0, 3);
		Assert.True(TalkUntilChoice(pbs, child));
		Assert.Contains("> Stay close to me.", ScreenRecord.Describe());
		Tap(TapOnScreen("> Go and play."));
		Assert.Equal(NPCControl.childCommands.GO_PLAY, child.currentChildCommand);
		Assert.True(Until(() => pbs.otherSpeechTextFull.Contains("Playtime"), 600));
		Assert.True(Until(() => !pbs.speechDialogOn, 900));
		string name = child.characterName;
		float age = child.cg.age;
		Play.Frames(2, "1 pause");
		// The next run is a day later: the clock is moved on 24 hours (the game's time skip, kept
		// with the saved game) after the save.
		pbs.timeAdvance();
		pbs.timeAdvance();
		pbs.timeAdvance();
		PreviewLabs.PlayerPrefs.saveGameOnDevice(0);

		PlayerBehaviourScript again = Play.Reload(data);
		Assert.True(again.childAdopted);
		NPCControl back = again.adoptedChild.GetComponent<NPCControl>();
		Assert.Equal(name, back.characterName);
		Assert.True(back.isAdopted);
		Assert.Equal(NPCControl.childCommands.GO_PLAY, back.currentChildCommand);
		// A year for every 8 hours of the clock, as the mayor ages (the save keeps the age to a
		// hundredth of a year).
		Assert.InRange(back.cg.age, age + 2.995f, age + 3.1f);
		Assert.False(again.adoptionWoman.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	static void TapIcon(GUITexture icon)
	{
		Assert.True(icon.enabled && icon.gameObject.activeInHierarchy);
		Tap("1 tap " + (int)icon.pixelInset.center.x + " " + (int)icon.pixelInset.center.y);
	}

	[Fact]
	public void TheAdoptionWomanIsCalledFromTheTownHallForTwoHundredCoins()
	{
		PlayerBehaviourScript pbs = NewTown();
		ClosePanel();
		// She has been to town once; the town hall (where the mayor sits at the desk) can call her.
		PreviewLabs.PlayerPrefs.SetBool("AdoptionWomanBeen", true);
		pbs.hudcontrol.addToCoins(150);
		GoThrough(pbs, "TownHall", true);
		SitAtTheDesk(pbs);
		TapIcon(pbs.menuControl.townHallAdoptionButton);
		Play.Frames(30);
		TapIcon(pbs.menuControl.adoptionConfirmButton);
		Assert.Equal(150, pbs.hudcontrol.coins);
		Assert.False(pbs.adoptionWomanCalled);
		Assert.True(pbs.menuControl.isMenuOpen());

		pbs.hudcontrol.addToCoins(100);
		Play.Frames(60);
		TapIcon(pbs.menuControl.adoptionConfirmButton);
		Assert.Equal(50, pbs.hudcontrol.coins);
		Assert.True(pbs.adoptionWomanCalled);
		Assert.True(PreviewLabs.PlayerPrefs.GetBool("AdoptionWomanCalled"));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// A bug put out near the mayor, away from the child (as a swarm is), is netted with the net in
	/// hand: two quick taps on it (not where the child stands) walk the mayor up to it and swing.
	static void NetABug(PlayerBehaviourScript pbs)
	{
		Vector3 away = pbs.player.transform.position - pbs.adoptedChild.transform.position;
		away.y = 0;
		Vector3 centre = pbs.player.transform.position + away.normalized * 5f;
		pbs.aic.createSwarm(AllInsectControl.InsectType.LOCUST, centre, 1);
		pbs.aic.findNearestBug(centre);
		GameObject bug = pbs.aic.insectObjects[pbs.aic.nearestBug];
		for (int i = 0; i < 20 && bug != null; i++)
		{
			Settle(pbs);
			if (Vector3.Distance(bug.transform.position, pbs.adoptedChild.transform.position) > 3f)
				Play.Frames(90, TapOn(pbs, bug.transform.position), TapOn(pbs, bug.transform.position).Replace("1 tap", "4 tap"));
			else
				Play.Frames(30);
		}
		Assert.True(bug == null);
	}

	[Fact]
	public void TheChildLearnsToCatchBugsThenTakesOverFromTheRetiringMayor()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		Play.Frames(120);
		NPCControl child = AdoptAChild(pbs);
		float adopted = child.cg.age;
		Assert.True(Until(() => !pbs.cutsceneOn, 1200));
		ClosePanel();

		// The clock moves on (the game's time skip, 8 hours a time) and the child grows a year each
		// time, as the mayor does; at 10, ready to learn (the daily reset says so), it comes to ask.
		int years = 0;
		for (; adopted + years < 10f; years++)
			pbs.timeAdvance();
		Play.Frames(2);
		Assert.InRange(child.cg.age, adopted + years, adopted + years + 0.1f);
		Assert.Equal(20 + years, pbs.playerAge);
		child.changeHitPoints(10);
		child.setActionIdle(1f);
		Assert.True(UntilClosingLessons(pbs, () => pbs.speechDialogOn && ScreenRecord.Items.Any(i => i.text != null && i.text.StartsWith("> ")), 1800));
		Assert.Contains("What should I learn?", ScreenRecord.Describe());
		ClosePanel();
		Tap(TapOnScreen("> Let's learn to catch bugs."));
		Assert.Equal(NPCControl.childCommands.LEARN_BUG_CATCHING, child.currentChildCommand);
		Assert.True(Until(() => !pbs.speechDialogOn, 900));

		// Nine bugs netted with the child close by, four before a save and five after: it has
		// learned, and says so.
		string net = "1 tap " + (150 + (pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.TOOL, (int)HUDControl.ToolID.NET) + 1) * 80 + 36) + " 44";
		Settle(pbs);
		Play.Frames(10, net);
		for (int i = 0; i < 9; i++)
		{
			if (i == 4)
			{
				Play.Frames(2, "1 pause");
				pbs = Play.Reload(data);
				child = pbs.adoptedChild.GetComponent<NPCControl>();
				Assert.Equal(1, child.childIsLearning);
				Settle(pbs);
				Play.Frames(10, net);
			}
			NetABug(pbs);
		}
		Play.Frames(70);
		Assert.Equal(1, child.childHasLearned[1]);
		Assert.Equal(-1, child.childIsLearning);
		Assert.True(Until(() => pbs.otherSpeechTextFull.Replace("\n", " ").Contains("I learned all about catching bugs!"), 1800));
		Assert.True(Until(() => !pbs.speechDialogOn, 900));
		// Now it can be asked to help (beside the mayor, away from the old net lying by the start).
		child.setActionIdle(5f);
		child.transform.position = pbs.player.transform.position + new Vector3(5, 0, -3);
		Assert.True(TalkUntilChoice(pbs, child));
		Tap(TapOnScreen("> Help me find bugs."));
		Assert.Equal(NPCControl.childCommands.HELP_FIND_BUGS, child.currentChildCommand);
		Assert.True(Until(() => !pbs.speechDialogOn, 900));

		// A tap in the bottom-left corner turns the camera to the next view on the mayor; with the
		// pockets open it shows the mayor's record.
		string mayor = pbs.hudcontrol.playerName.text;
		int view = pbs.newCameraPosition;
		CloseLesson(pbs);
		Tap("1 tap 75 50");
		Assert.Equal(view + 1, pbs.newCameraPosition);
		Assert.False(pbs.mayorAdoptionControl.mayorSummaryScreenOn);
		Tap("1 tap 186 44");
		Tap("1 tap 75 50");
		Assert.Contains("Mayor " + mayor, ScreenRecord.Describe());
		Assert.Contains("Conversations: 4", ScreenRecord.Describe());
		Tap(TapOnScreen("Close"));
		Assert.False(pbs.mayorAdoptionControl.mayorSummaryScreenOn);

		// At 60 the mayor retires (seen when the clock's minute turns) and the child takes over.
		pbs.playerBornTime -= (60 - pbs.playerAge) * 28800;
		Play.Frames(2);
		Assert.Equal(60f, pbs.playerOPC.cg.age);
		pbs.pTimeOfDayMinutes = -1f;
		Assert.True(Until(() => pbs.succession, 60));
		Assert.True(Until(() => pbs.menuControl.isMenuOpen(), 60));
		Play.Frames(30);
		GUITexture confirm = pbs.menuControl.adoptionConfirmButton;
		Tap("1 tap " + (int)confirm.pixelInset.center.x + " " + (int)confirm.pixelInset.center.y);
		Assert.True(pbs.mayorAdoptionControl.successionAdoptionScreenOn);
		Play.Frames(2);
		Assert.Contains("Your child " + child.characterName + " will be the new mayor.", ScreenRecord.Describe());
		Tap(TapOnScreen("Continue"));
		Assert.Equal(child.characterName, pbs.hudcontrol.playerName.text);
		Assert.Equal(child.characterName, PreviewLabs.PlayerPrefs.GetString("MayorName"));
		Assert.False(pbs.childAdopted);
		Assert.False(child.gameObject.activeSelf);
		// As each new mayor, at 20 by the clock.
		Play.Frames(30);
		Assert.Equal(20, pbs.playerAge);
		Assert.Equal(20f, pbs.playerOPC.cg.age);
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- town features ----

	/// Closes what the tutorial and menus put up (tutorial panels, an open menu), as the user taps
	/// them away.
	static void Settle(PlayerBehaviourScript pbs)
	{
		for (int i = 0; i < 10; i++)
		{
			ClosePanel();
			if (pbs.menuControl.getOpenMenu() == MenuControl.Menus.TUTORIAL_MENU)
				Play.Frames(30, "1 tap 512 90");
			else if (pbs.menuControl.isMenuOpen())
				Play.Frames(30, "1 tap 850 520");
			else
				break;
		}
	}

	/// Taps the object in the town (a door, the way out) and waits until the player is through it.
	static void GoThrough(PlayerBehaviourScript pbs, string name, bool inside)
	{
		Settle(pbs);
		Vector3 s = pbs.maincamera.WorldToScreenPoint(GameObject.Find(name).transform.position);
		Play.Frames(3, "1 tap " + (int)s.x + " " + (int)s.y);
		Assert.True(Until(() => pbs.isInside == inside && pbs.playerEntersHousePhase == 0, 900));
		Play.Frames(30);
		Settle(pbs);
	}

	/// Sitting down at the town hall desk opens the town hall menu: Mrs Mottershead's greeting (to
	/// a first visitor) is heard out, then the desk (4 past where its curator stands) is tapped.
	static void SitAtTheDesk(PlayerBehaviourScript pbs)
	{
		Until(() => pbs.speechDialogOn, 60);
		for (int i = 0; i < 20 && pbs.speechDialogOn; i++)
			Play.Frames(30, "1 tap 512 300");
		Settle(pbs);
		Tap(TapOn(pbs, pbs.townhallCurator.transform.position + new Vector3(0f, 0f, 4f)));
		Assert.True(Until(() => pbs.menuControl.getOpenMenu() == MenuControl.Menus.TOWNHALL_MENU, 300));
		Play.Frames(30);
	}

	/// The town hall menu, then its Town Upgrades button.
	static void OpenTownUpgrades(PlayerBehaviourScript pbs)
	{
		SitAtTheDesk(pbs);
		TapIcon(pbs.menuControl.townHallTownButton);
		Play.Frames(60);
		Assert.True(pbs.townFeatureUI.townFeatureUIOn);
	}

	[Fact]
	public void AFountainATownspersonAskedForIsBoughtAtTheTownHallPlacedAndKept()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		Play.Frames(120);
		// A townsperson asks for a 3 Tier Fountain (feature 0).
		NPCControl n = Beside(pbs, 0, new Vector3(6, 0, 3));
		n.featureRequest = 0;
		TalkUntilChoice(pbs, n);
		Assert.Equal(1, n.featureRequestMade);
		Assert.True(Until(() => !pbs.speechDialogOn, 900));

		// Town Upgrades, at the town hall desk: too few coins buys nothing, and the coin store is
		// offered instead.
		GoThrough(pbs, "TownHall", true);
		OpenTownUpgrades(pbs);
		Assert.Contains("text=\"3 Tier Fountain\"", ScreenRecord.Describe());
		Assert.Contains("text=\"2400 coins\"", ScreenRecord.Describe());
		int coins = pbs.hudcontrol.coins;
		Assert.True(coins < 2400);
		Tap("1 tap 512 250");
		Play.Frames(10);
		Assert.Equal(MenuControl.Menus.COINS_MENU, pbs.menuControl.getOpenMenu());
		Assert.False(pbs.menuControl.isPopupOn());
		Assert.Equal(coins, pbs.hudcontrol.coins);
		Settle(pbs);

		// With the coins it is bought: a deed (scroll) for it goes into the pockets.
		pbs.hudcontrol.addToCoins(5000);
		OpenTownUpgrades(pbs);
		Tap("1 tap 512 250");
		Play.Frames(40);
		Assert.Contains("Buy 3 Tier Fountain for 2400 coins?", ScreenRecord.Describe());
		ScreenRecord.Item confirm = ScreenRecord.Items.Last(i => i.texture == "buttons 1");
		Tap("1 tap " + (int)confirm.rect.center.x + " " + (int)(Screen.height - confirm.rect.center.y));
		Assert.True(Until(() => !pbs.menuControl.isPopupOn(), 120));
		Play.Frames(2);
		Assert.Equal(coins + 5000 - 2400, pbs.hudcontrol.coins);
		int slot = pbs.hudcontrol.getIconSelected(HUDControl.UIObjectID.SCROLL, 0);
		Assert.True(slot >= 0);
		Rect panel = pbs.townFeatureUI.uiPanel.pixelInset;
		Tap("1 tap " + (int)(panel.x + panel.width - 40) + " " + (int)(panel.y + panel.height - 40));
		Play.Frames(60);
		GoThrough(pbs, "Exit", false);

		// Out in town the deed places it, and the townsperson's wish is granted.
		Tap("1 tap " + (266 + 80 * slot) + " 44");
		Play.Frames(30);
		Assert.True(pbs.tfc.placingFeature);
		// Dragged east as far as it goes, to the town's edge, then down onto free ground.
		Play.Frames(1600, "1 drag 600 300 1000 300 1500");
		Play.Frames(40, "1 drag 1000 300 1000 250 20");
		Assert.True(pbs.tfc.getFeatureToPlace().transform.position.x >= 244f);
		TapIcon(pbs.tfc.confirmButton);
		Assert.False(pbs.tfc.placingFeature);
		Assert.Equal(1, pbs.tfc.getTotTownFeatures());
		Assert.Equal(0, pbs.tfc.newTownFeatures[0]);
		Assert.True(pbs.hudcontrol.getIconSelected(HUDControl.UIObjectID.SCROLL, 0) < 0);
		Assert.Equal(2, n.featureRequestMade);
		GameObject fountain = pbs.tfc.getFeatureToPlace();
		Vector3 at = fountain.transform.position;
		Assert.True(Until(() => !pbs.cutsceneOn, 900));

		// The townsperson says thank you (20 hearts).
		n = Beside(pbs, 0, new Vector3(6, 0, 3));
		TalkUntilChoice(pbs, n);
		Assert.Equal(3, n.featureRequestMade);
		Assert.Equal(20, n.heartScale);
		Assert.True(Until(() => !pbs.speechDialogOn, 900));
		Play.Frames(2, "1 pause");

		PlayerBehaviourScript again = Play.Reload(data);
		Assert.Equal(1, again.tfc.getTotTownFeatures());
		Assert.Equal(0, again.tfc.newTownFeatures[0]);
		Assert.Contains(EngineHost.Objects, o => o.activeInHierarchy && o.name.StartsWith(fountain.name.Replace("(Clone)", "")) && o.transform.position.x == at.x && o.transform.position.z == at.z);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// The mayor walks to a spot of the town on the screen.
	static void WalkTo(PlayerBehaviourScript pbs, Vector3 spot)
	{
		Settle(pbs);
		Vector3 s = pbs.maincamera.WorldToScreenPoint(spot);
		Play.Frames(3, "1 tap " + (int)s.x + " " + (int)s.y);
		Assert.True(Until(() => Vector3.Distance(pbs.player.transform.position, new Vector3(spot.x, pbs.player.transform.position.y, spot.z)) < 3f, 600));
		Play.Frames(30);
	}

	[Fact]
	public void ATravellingSellersStallSellsToTheMayorAndKeepsItsStockInTheSave()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		Play.Frames(120);
		pbs.hudcontrol.addToCoins(20000);
		// A trader with a stall comes to town (the fortune teller has none).
		for (int i = 0; i < 10 && (i == 0 || pbs.tentControl.currentTrader == 0); i++)
		{
			pbs.testForNewTraveller(true);
			Assert.True(Until(() => !pbs.isCutsceneOnOrPending(), 1200));
		}
		Assert.NotEqual(0, pbs.tentControl.currentTrader);
		WalkTo(pbs, new Vector3(16f, 0f, -116f));
		GoThrough(pbs, "Tent Door", true);
		Assert.Equal(PlayerBehaviourScript.ROOMIDS.TENT, pbs.insideRoomID);

		// The trader greets with a name, then the stall opens; the middle item is bought.
		string trader = new[] { "Madame Vaduva", "Reginald Foster", "Wilburt Moss", "Cuthbert Gibbs" }[pbs.tentControl.currentTrader];
		Assert.True(Until(() => pbs.otherSpeechTextFull.Replace("\n", " ").Contains("Hello! I'm " + trader + ". I travel"), 900));
		Assert.True(Until(() => pbs.townFeatureUI.townStoreUIOn, 1800));
		Play.Frames(60);
		string item = ShownText("textTitle", 512f);
		Assert.NotNull(item);
		int cost = int.Parse(ShownText("textCost", 512f).Replace(" coins", ""));
		int coins = pbs.hudcontrol.coins;
		Tap("1 tap 512 250");
		Play.Frames(40);
		Assert.Contains("Buy " + item + " for " + cost + " coins?", ScreenRecord.Describe());
		ScreenRecord.Item confirm = ScreenRecord.Items.Last(i => i.texture == "buttons 1");
		Tap("1 tap " + (int)confirm.rect.center.x + " " + (int)(Screen.height - confirm.rect.center.y));
		Assert.True(Until(() => !pbs.menuControl.isPopupOn(), 120));
		Play.Frames(2);
		Assert.Equal(coins - cost, pbs.hudcontrol.coins);
		Assert.Equal(cost, pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits - 1, PortraitGrabber.TOTALSPENTONVENDORS]);
		Play.Frames(2, "1 pause");

		// The trader is still in town after a restart, with the same stall.
		PlayerBehaviourScript again = Play.Reload(data);
		Assert.True(again.generatedTown.tent.activeSelf);
		WalkTo(again, new Vector3(16f, 0f, -116f));
		GoThrough(again, "Tent Door", true);
		// Met before, the trader talks when tapped.
		Play.Frames(2, TapOn(again, again.tentControl.tentCharacter.transform.position));
		Assert.True(Until(() => again.townFeatureUI.townStoreUIOn, 1800));
		Play.Frames(60);
		Assert.Equal(item, ShownText("textTitle", 512f));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// The text of the named GUIText shown at that x (the middle of the stall).
	static string ShownText(string name, float x)
	{
		foreach (GUIText t in UnityEngine.Object.FindObjectsOfType<GUIText>())
		{
			if (t.enabled && t.gameObject.name.StartsWith(name) && Mathf.Abs(t.transform.position.x * Screen.width + t.pixelOffset.x - x) < 2f)
				return t.text;
		}
		return null;
	}
}

using UnityEngine;

/// <summary>
/// Runs a conversation once PlayerBehaviourScript has set it up (initialiseDialog): the player's
/// lines (playerDialog; a line starting "> " is a choice, one ending with the switch marker hands
/// over to the townsperson) and the townsperson's lines (NPCControl.otherDialog) are typed out in
/// speech bubbles over the two characters, a tap shows the whole line or moves on, a choice is
/// tapped in the player's bubble, and hand-overs of objects are started when the talking is done.
/// The bubbles are PlayerBehaviourScript's GUITextures and GUITexts; the choices are drawn with
/// the legacy GUI.
/// </summary>
public class DialogSpeechControl : MonoBehaviour {

	public PlayerBehaviourScript pbs;
	/// <summary>The quest question the player was offered (1 or 3), 0 for none.</summary>
	public int playerQuestion;

	// The stages of a conversation, kept in pbs.speechTurn.
	private const int TURN_START = 0;
	private const int TURN_PLAYER = 1;
	private const int TURN_CHOICE = 2;
	private const int TURN_NPC = 3;
	private const int TURN_HANDOVER = 4;
	private const int TURN_END = 5;

	// What a choice answers.
	private const int CHOICE_MENU = 0;
	private const int CHOICE_YESNO = 1;
	private const int CHOICE_QUESTION = 2;
	private const int CHOICE_CHILD = 3;

	private const float APPEAR_DELAY = 0.5f;
	private const float CHARS_PER_SECOND = 40f;
	private const float INFLATE_SPEED = 6f;
	private const int WRAP = 28;
	private const float BUBBLE_WIDTH = 320f;
	private const float LINE_HEIGHT = 30f;
	private const int MAXOPTIONS = 8;

	private string[] options = new string[MAXOPTIONS];
	private int totalOptions;
	private int choiceKind;
	private int optionsEnd;
	private bool optionsFromFollowUp;
	private Rect[] optionRects = new Rect[MAXOPTIONS];
	private bool optionsVisible;
	private int currentNPCLine = -1;
	private int playerLineIndex = -1;
	private NPCControl voiceNPC;
	private bool playerVoiceOn;

	/// <summary>
	/// Starts the conversation when the player has reached the townsperson (see
	/// PlayerBehaviourScript.testDialogNeeded).
	/// </summary>
	public void testDialogNeeded(float talkDistance) {
		pbs.testDialogNeeded(talkDistance);
	}

	/// <summary>
	/// A new conversation: nothing said yet, no bubbles.
	/// </summary>
	public void resetSpeechBubbles() {
		destroySpeechBubbles();
		resetVoices();
		playerQuestion = 0;
		pbs.speechTurn = TURN_START;
		pbs.playerDialogPnt = 0;
		pbs.otherDialogPnt = 0;
		pbs.playerSpeechText = string.Empty;
		pbs.playerSpeechTextFull = string.Empty;
		pbs.otherSpeechText = string.Empty;
		pbs.otherSpeechTextFull = string.Empty;
		pbs.playerSpeechTicker = 0f;
		pbs.otherSpeechTicker = 0f;
		pbs.nextSpeechTime = 0f;
		pbs.dialogChoice = false;
		pbs.dialogChoice3 = false;
		pbs.dialogChoiceOption = 0;
		pbs.dialogChoiceOptionMade = -1;
		totalOptions = 0;
		currentNPCLine = -1;
	}

	/// <summary>
	/// Hides the bubbles and their text; the conversation itself is not ended.
	/// </summary>
	public void destroySpeechBubbles() {
		bool wasShown = (pbs.speechBubbleLeft != null && pbs.speechBubbleLeft.enabled) || (pbs.speechBubbleRight != null && pbs.speechBubbleRight.enabled);
		setEnabled(pbs.speechBubbleLeft, false);
		setEnabled(pbs.speechBubbleRight, false);
		setEnabled(pbs.speechBubbleHeart, false);
		setEnabled(pbs.speechBubbleHeartFill, false);
		setEnabled(pbs.playerSpeech, false);
		setEnabled(pbs.otherSpeech, false);
		setEnabled(pbs.playerSpeechName, false);
		setEnabled(pbs.otherSpeechName, false);
		pbs.inflateSpeechBubbleLeft = 0f;
		pbs.inflateSpeechBubbleRight = 0f;
		optionsVisible = false;
		if (wasShown && pbs.sfx != null) {
			pbs.sfx.playSoundFX(SoundFXController.fx.SFX_CHAT_BUBBLE_DISAPPEAR);
		}
	}

	/// <summary>
	/// The townsperson starts over with new lines (which the caller adds next).
	/// </summary>
	public void resetNPCDialog() {
		if (pbs.npcTarget != null) {
			NPCControl npc = pbs.npcTarget.GetComponent<NPCControl>();
			if (npc != null) {
				npc.initDialog();
			}
		}
		stopNPCVoice();
		pbs.otherDialogPnt = 0;
		pbs.otherSpeechText = string.Empty;
		pbs.otherSpeechTextFull = string.Empty;
		pbs.otherSpeechTicker = 0f;
		currentNPCLine = -1;
	}

	public void resetVoices() {
		stopNPCVoice();
		if (playerVoiceOn && pbs.sfx != null && pbs.playerOPC != null && pbs.playerOPC.cg != null) {
			pbs.sfx.stopPlayerVoice();
		}
		playerVoiceOn = false;
	}

	/// <summary>
	/// An object has changed hands during the conversation: the townsperson goes on talking (a
	/// thank-you when the player gave it), then the conversation ends.
	/// </summary>
	public void transferObjectComplete(GameObject from) {
		if (!pbs.speechDialogOn || pbs.npcTarget == null) {
			return;
		}
		NPCControl npc = pbs.npcTarget.GetComponent<NPCControl>();
		if (nextNPCLine(npc, pbs.otherDialogPnt) < 0 && from == pbs.player) {
			npc.initDialog();
			npc.otherDialog[0] = "Thank you, Mayor!";
			pbs.otherDialogPnt = 0;
		}
		if (!startNPCLine(npc)) {
			endSoon(0.5f);
		}
	}

	/// <summary>
	/// Moves the conversation on; called every frame while it is open and nothing else has the
	/// screen. True when this frame's tap belonged to the conversation.
	/// </summary>
	public bool updateSpeechBubbles() {
		if (!pbs.speechDialogOn || pbs.npcTarget == null) {
			return false;
		}
		NPCControl npc = pbs.npcTarget.GetComponent<NPCControl>();
		if (npc == null) {
			return false;
		}
		bool tap = Input.GetMouseButtonUp(0);
		bool touching = tap || Input.GetMouseButtonDown(0) || Input.GetMouseButton(0);

		if (pbs.closeSpeechDialog) {
			pbs.turnOffSpeechDialog(true);
			return touching;
		}

		// An NPC that must hand something over straight away does not wait for its lines.
		if (npc.handOverObject2 && pbs.npcFinishedTalking && pbs.speechTurn != TURN_HANDOVER) {
			startNPCHandOver(npc);
		}

		switch (pbs.speechTurn) {
		case TURN_START:
			if (Time.time < pbs.timeToSpeechDialogAppear + APPEAR_DELAY) {
				return touching;
			}
			beginConversation(npc);
			break;
		case TURN_PLAYER:
			tickPlayer();
			if (lineDone(tap, pbs.playerSpeechText, pbs.playerSpeechTextFull, ref pbs.playerSpeechTicker)) {
				finishPlayerLine(npc);
			}
			break;
		case TURN_NPC:
			tickNPC(npc);
			if (lineDone(tap, pbs.otherSpeechText, pbs.otherSpeechTextFull, ref pbs.otherSpeechTicker)) {
				pbs.otherDialogPnt = currentNPCLine + 1;
				if (!startNPCLine(npc)) {
					afterNPCLines(npc);
				}
			}
			break;
		case TURN_CHOICE:
			if (tap) {
				int k = getOptionTapped(Input.mousePosition);
				if (k >= 0) {
					choose(npc, k);
				}
			}
			break;
		case TURN_HANDOVER:
			positionBubbles(npc);
			return false;
		case TURN_END:
			if (tap || Time.time >= pbs.nextSpeechTime) {
				pbs.turnOffSpeechDialog(true);
				return touching;
			}
			break;
		}
		if (pbs.speechDialogOn) {
			inflateBubbles();
			positionBubbles(npc);
		}
		return touching;
	}

	// ---- The order of a conversation ----

	// A quest question is offered first; otherwise the player's opening line, then the
	// townsperson, then what follows their lines.
	private void beginConversation(NPCControl npc) {
		if (playerQuestion > 0 && isOption(pbs.playerDialog[pbs.playerDialogPnt])) {
			showMenu(npc, CHOICE_QUESTION);
			return;
		}
		if (!string.IsNullOrEmpty(pbs.playerDialog[pbs.playerDialogPnt]) && !isOption(pbs.playerDialog[pbs.playerDialogPnt])) {
			startPlayerLine(pbs.playerDialog[pbs.playerDialogPnt], pbs.playerDialogPnt);
			return;
		}
		if (!startNPCLine(npc)) {
			afterNPCLines(npc);
		}
	}

	// After a line from playerDialog the next one follows unless it ended with the switch marker;
	// after a chosen line the townsperson answers.
	private void finishPlayerLine(NPCControl npc) {
		stopPlayerVoice();
		bool toNPC = true;
		if (playerLineIndex >= 0) {
			string said = pbs.playerDialog[playerLineIndex];
			pbs.playerDialogPnt = playerLineIndex + 1;
			toNPC = said != null && said.EndsWith(pbs.dialogControl.SWITCH_DIALOG_TO_THE_NPC);
		}
		if (!toNPC && pbs.playerDialogPnt < pbs.playerDialog.Length) {
			string next = pbs.playerDialog[pbs.playerDialogPnt];
			if (!string.IsNullOrEmpty(next) && !isOption(next)) {
				startPlayerLine(next, pbs.playerDialogPnt);
				return;
			}
		}
		pbs.playerSpeechTextFull = string.Empty;
		pbs.playerSpeechText = string.Empty;
		if (!startNPCLine(npc)) {
			afterNPCLines(npc);
		}
	}

	// When the townsperson has said everything: a hand-over, a question to answer, the player's
	// next choices, or the end.
	private void afterNPCLines(NPCControl npc) {
		stopNPCVoice();
		if (pbs.objectHandOver) {
			pbs.speechTurn = TURN_HANDOVER;
			return;
		}
		if (npc.handOverObject2) {
			startNPCHandOver(npc);
			return;
		}
		if (pbs.playerTaskPending && npc.taskObject >= 0) {
			pbs.initHandOverObject(pbs.player, npc.gameObject, (int)npc.taskType, npc.taskObject, true);
			pbs.speechTurn = TURN_HANDOVER;
			return;
		}
		if (npc.bestieQuestionPending) {
			showYesNo(pbs.dialogControl.getAffirmativePlayerResponse(), pbs.dialogControl.getNegativePlayerResponse());
			return;
		}
		if (pbs.askingFavour) {
			string yes = pbs.dialogControl.getAffirmativePlayerResponse();
			if (pbs.hudcontrol.doesPlayerHaveThis((HUDControl.UIObjectID)(int)npc.favourType, npc.favourObject)
				&& !pbs.favourObjectRequiresSpawn && !npc.favourIsFedEx) {
				yes = "Sure! Take mine.";
			}
			showYesNo(yes, pbs.dialogControl.getNegativePlayerResponse());
			return;
		}
		if (pbs.playerDialogPnt < pbs.playerDialog.Length && isOption(pbs.playerDialog[pbs.playerDialogPnt])) {
			showMenu(npc, pbs.npcTarget == pbs.adoptedChild ? CHOICE_CHILD : (playerQuestion > 0 ? CHOICE_QUESTION : CHOICE_MENU));
			return;
		}
		if (pbs.playerDialogPnt < pbs.playerDialog.Length && !string.IsNullOrEmpty(pbs.playerDialog[pbs.playerDialogPnt])) {
			startPlayerLine(pbs.playerDialog[pbs.playerDialogPnt], pbs.playerDialogPnt);
			return;
		}
		endSoon(0f);
	}

	private void startNPCHandOver(NPCControl npc) {
		npc.handOverObject2 = false;
		pbs.npcFinishedTalking = false;
		pbs.initHandOverObject(npc.gameObject, pbs.player, pbs.tutorialHandOverItem, pbs.tutorialHandOverType, false);
		pbs.speechTurn = TURN_HANDOVER;
	}

	private void endSoon(float delay) {
		stopNPCVoice();
		stopPlayerVoice();
		pbs.nextSpeechTime = Time.time + delay;
		pbs.speechTurn = TURN_END;
	}

	// ---- Choices ----

	// The "> " lines from playerDialogPnt on.
	private void showMenu(NPCControl npc, int kind) {
		totalOptions = 0;
		int i = pbs.playerDialogPnt;
		while (i < pbs.playerDialog.Length && totalOptions < MAXOPTIONS && isOption(pbs.playerDialog[i])) {
			options[totalOptions++] = pbs.playerDialog[i].Substring(2);
			i++;
		}
		optionsEnd = i;
		optionsFromFollowUp = false;
		openChoice(kind);
	}

	private void showYesNo(string yes, string no) {
		options[0] = yes;
		options[1] = no;
		totalOptions = 2;
		optionsEnd = pbs.playerDialogPnt;
		optionsFromFollowUp = false;
		openChoice(CHOICE_YESNO);
	}

	private void openChoice(int kind) {
		choiceKind = kind;
		pbs.dialogChoice = totalOptions == 2;
		pbs.dialogChoice3 = totalOptions >= 3;
		pbs.dialogChoiceOption = 0;
		pbs.dialogChoiceOptionMade = -1;
		pbs.playerSpeechText = string.Empty;
		pbs.playerSpeechTextFull = string.Empty;
		pbs.speechTurn = TURN_CHOICE;
		if (pbs.sfx != null) {
			pbs.sfx.playSoundFX(SoundFXController.fx.SFX_CHAT_BUBBLE_APPEAR);
		}
	}

	private void choose(NPCControl npc, int k) {
		string chosen = options[k];
		pbs.dialogChoiceOption = k;
		pbs.dialogChoiceOptionMade = k;
		pbs.dialogChoice = false;
		pbs.dialogChoice3 = false;
		optionsVisible = false;
		totalOptions = 0;
		pbs.playerDialogPnt = optionsEnd;
		if (pbs.sfx != null) {
			pbs.sfx.playSoundFX(SoundFXController.fx.SFX_UI_SELECT);
		}
		switch (choiceKind) {
		case CHOICE_YESNO:
		case CHOICE_QUESTION:
			if (k == 0) {
				pbs.playerAnswersYes();
			} else {
				pbs.playerAnswersNo();
			}
			break;
		case CHOICE_CHILD:
			if (chosen == "Something else..." && !optionsFromFollowUp) {
				showFollowUp();
				return;
			}
			int cmd = pbs.dialogControl.getChildCommandForLine(chosen);
			if (chosen == pbs.dialogControl.dt.childLearningCommandsOutside[0] && npc.childIsLearning >= 0) {
				cmd = (int)NPCControl.childCommands.LEARN_FARMING + npc.childIsLearning;
			}
			npc.childNeedsToLearn = 0;
			if (cmd < 0) {
				endSoon(0f);
				return;
			}
			if (cmd >= (int)NPCControl.childCommands.LEARN_FARMING) {
				npc.childIsLearning = cmd - (int)NPCControl.childCommands.LEARN_FARMING;
			}
			pbs.adoptedChildOptionMade = cmd;
			pbs.adoptedChildCommandChoice();
			startPlayerLine(pbs.playerDialog[0], 0);
			return;
		default:
			startPlayerLine(chosen, -1);
			return;
		}
		continueAfterChoice(npc);
	}

	// The child menu's further entries (playerDialogFollowup).
	private void showFollowUp() {
		totalOptions = 0;
		for (int i = 0; i < pbs.playerDialogFollowup.Length && totalOptions < MAXOPTIONS; i++) {
			if (isOption(pbs.playerDialogFollowup[i])) {
				options[totalOptions++] = pbs.playerDialogFollowup[i].Substring(2);
			}
		}
		optionsFromFollowUp = true;
		openChoice(CHOICE_CHILD);
	}

	private void continueAfterChoice(NPCControl npc) {
		if (pbs.objectHandOver) {
			pbs.speechTurn = TURN_HANDOVER;
			return;
		}
		if (pbs.otherDialogPnt < 0) {
			pbs.otherDialogPnt = 0;
		}
		if (!startNPCLine(npc)) {
			afterNPCLines(npc);
		}
	}

	private int getOptionTapped(Vector3 mouse) {
		for (int i = 0; i < totalOptions; i++) {
			if (optionRects[i].Contains(new Vector2(mouse.x, mouse.y))) {
				return i;
			}
		}
		return -1;
	}

	// ---- Lines ----

	// index is the line's slot in playerDialog, -1 for a chosen line.
	private void startPlayerLine(string line, int index) {
		playerLineIndex = index;
		pbs.playerSpeechTextFull = pbs.dialogControl.returnSplitString(cleanLine(line), WRAP);
		pbs.playerSpeechText = string.Empty;
		pbs.playerSpeechTicker = 0f;
		pbs.otherSpeechTextFull = string.Empty;
		pbs.otherSpeechText = string.Empty;
		pbs.speechTurn = TURN_PLAYER;
		stopNPCVoice();
		if (pbs.sfx != null && pbs.playerOPC != null && pbs.playerOPC.cg != null) {
			pbs.sfx.playPlayerVoice();
			playerVoiceOn = true;
		}
	}

	// The townsperson's next line from otherDialogPnt; false when there is none.
	private bool startNPCLine(NPCControl npc) {
		int i = nextNPCLine(npc, pbs.otherDialogPnt);
		if (i < 0) {
			return false;
		}
		currentNPCLine = i;
		pbs.otherSpeechTextFull = pbs.dialogControl.returnSplitString(npc.otherDialog[i], WRAP);
		pbs.otherSpeechText = string.Empty;
		pbs.otherSpeechTicker = 0f;
		pbs.playerSpeechTextFull = string.Empty;
		pbs.playerSpeechText = string.Empty;
		pbs.speechTurn = TURN_NPC;
		stopPlayerVoice();
		stopNPCVoice();
		if (pbs.sfx != null && npc.cg != null) {
			pbs.sfx.playVoice(npc);
			voiceNPC = npc;
		}
		return true;
	}

	private int nextNPCLine(NPCControl npc, int from) {
		for (int i = Mathf.Max(from, 0); i < npc.otherDialog.Length; i++) {
			if (!string.IsNullOrEmpty(npc.otherDialog[i])) {
				return i;
			}
		}
		return -1;
	}

	private void tickPlayer() {
		pbs.playerSpeechTicker += Time.deltaTime * CHARS_PER_SECOND;
		pbs.playerSpeechText = reveal(pbs.playerSpeechTextFull, pbs.playerSpeechTicker);
		if (pbs.playerSpeechText.Length >= pbs.playerSpeechTextFull.Length) {
			stopPlayerVoice();
		}
	}

	private void tickNPC(NPCControl npc) {
		pbs.otherSpeechTicker += Time.deltaTime * CHARS_PER_SECOND;
		pbs.otherSpeechText = reveal(pbs.otherSpeechTextFull, pbs.otherSpeechTicker);
		if (pbs.otherSpeechText.Length >= pbs.otherSpeechTextFull.Length) {
			stopNPCVoice();
		}
	}

	// A tap while typing shows the whole line; once it is all shown, a tap or the hold time moves
	// on.
	private bool lineDone(bool tap, string shown, string full, ref float ticker) {
		if (shown.Length < full.Length) {
			if (tap) {
				ticker = full.Length;
			}
			pbs.nextSpeechTime = Time.time + pbs.speechBubbleTimeDelay;
			return false;
		}
		return tap || Time.time >= pbs.nextSpeechTime;
	}

	private static string reveal(string full, float ticker) {
		int n = Mathf.Clamp((int)ticker, 0, full.Length);
		return full.Substring(0, n);
	}

	private string cleanLine(string line) {
		if (line == null) {
			return string.Empty;
		}
		string s = line.StartsWith("> ") ? line.Substring(2) : line;
		string marker = pbs.dialogControl.SWITCH_DIALOG_TO_THE_NPC;
		if (marker.Length > 0 && s.EndsWith(marker)) {
			s = s.Substring(0, s.Length - marker.Length);
		}
		return s;
	}

	private static bool isOption(string line) {
		return line != null && line.StartsWith("> ");
	}

	private void stopNPCVoice() {
		if (voiceNPC != null && pbs.sfx != null) {
			pbs.sfx.stopVoice(voiceNPC);
		}
		voiceNPC = null;
	}

	private void stopPlayerVoice() {
		if (playerVoiceOn && pbs.sfx != null) {
			pbs.sfx.stopPlayerVoice();
		}
		playerVoiceOn = false;
	}

	// ---- The bubbles ----

	private void inflateBubbles() {
		float step = Time.deltaTime * INFLATE_SPEED;
		pbs.inflateSpeechBubbleLeft = Mathf.Min(1f, pbs.inflateSpeechBubbleLeft + step);
		pbs.inflateSpeechBubbleRight = Mathf.Min(1f, pbs.inflateSpeechBubbleRight + step);
	}

	// The speaker's bubble faces away from the other character, 100 pixels over their head.
	private void positionBubbles(NPCControl npc) {
		if (pbs.maincamera == null) {
			return;
		}
		Vector3 p = pbs.maincamera.WorldToScreenPoint(pbs.player.transform.position);
		Vector3 n = pbs.maincamera.WorldToScreenPoint(pbs.npcTarget.transform.position);
		float px = p.x;
		float nx = n.x;
		if (px - nx > -16f && px - nx < 16f) {
			px -= 16f;
			nx += 16f;
		}
		p.y += 100f * pbs.touchyadj;
		n.y += 100f * pbs.touchyadj;
		bool playerShown = pbs.playerSpeechTextFull.Length > 0 || pbs.speechTurn == TURN_CHOICE;
		bool npcShown = pbs.otherSpeechTextFull.Length > 0;
		setEnabled(pbs.speechBubbleLeft, false);
		setEnabled(pbs.speechBubbleRight, false);
		setEnabled(pbs.playerSpeech, false);
		setEnabled(pbs.otherSpeech, false);
		setEnabled(pbs.playerSpeechName, false);
		setEnabled(pbs.otherSpeechName, false);
		setEnabled(pbs.speechBubbleHeart, false);
		setEnabled(pbs.speechBubbleHeartFill, false);
		optionsVisible = false;
		if (px < nx) {
			if (playerShown) {
				setLeftSpeechBubble(0, px, p.y, 1f);
			}
			if (npcShown) {
				setRightSpeechBubble(1, nx, n.y, 1f);
			}
		} else {
			if (playerShown) {
				setRightSpeechBubble(0, px, p.y, 1f);
			}
			if (npcShown) {
				setLeftSpeechBubble(1, nx, n.y, 1f);
			}
		}
	}

	/// <summary>
	/// A bubble to the left of screen point (x, y) for the player (who 0) or the townsperson (1).
	/// </summary>
	public void setLeftSpeechBubble(int who, float x, float y, float scale) {
		float w = BUBBLE_WIDTH * pbs.touchxadj * scale;
		Rect r = bubbleRect(who, x - w + 24f * pbs.touchxadj, y, w, scale, pbs.inflateSpeechBubbleLeft);
		placeBubble(pbs.speechBubbleLeft, who, r, pbs.inflateSpeechBubbleLeft);
	}

	/// <summary>
	/// A bubble to the right of screen point (x, y) for the player (who 0) or the townsperson (1).
	/// </summary>
	public void setRightSpeechBubble(int who, float x, float y, float scale) {
		float w = BUBBLE_WIDTH * pbs.touchxadj * scale;
		Rect r = bubbleRect(who, x - 24f * pbs.touchxadj, y, w, scale, pbs.inflateSpeechBubbleRight);
		placeBubble(pbs.speechBubbleRight, who, r, pbs.inflateSpeechBubbleRight);
	}

	// Tall enough for the text (or the choices), kept on screen, grown by inflate from its tail.
	private Rect bubbleRect(int who, float x, float y, float w, float scale, float inflate) {
		int lines;
		if (who == 0 && pbs.speechTurn == TURN_CHOICE) {
			lines = Mathf.Max(totalOptions, 1);
		} else {
			lines = countLines(who == 0 ? pbs.playerSpeechTextFull : pbs.otherSpeechTextFull);
		}
		float h = (lines * LINE_HEIGHT + 36f) * pbs.touchyadj * scale;
		x = Mathf.Clamp(x, 0f, Mathf.Max(0f, Screen.width - w));
		y = Mathf.Clamp(y, 0f, Mathf.Max(0f, Screen.height - h - 40f * pbs.touchyadj));
		return new Rect(x, y, w * inflate, h * inflate);
	}

	private void placeBubble(GUITexture bubble, int who, Rect r, float inflate) {
		if (bubble == null) {
			return;
		}
		bubble.pixelInset = r;
		bubble.enabled = true;
		bool full = inflate >= 1f;
		GUIText text = who == 0 ? pbs.playerSpeech : pbs.otherSpeech;
		GUIText name = who == 0 ? pbs.playerSpeechName : pbs.otherSpeechName;
		float top = r.y + r.height - 18f * pbs.touchyadj;
		float left = r.x + 18f * pbs.touchxadj;
		if (text != null) {
			text.text = who == 0 ? pbs.playerSpeechText : pbs.otherSpeechText;
			text.anchor = TextAnchor.UpperLeft;
			text.fontSize = (int)(24f * pbs.touchxadj);
			text.pixelOffset = new Vector2(left, top);
			text.enabled = full;
		}
		if (name != null) {
			name.anchor = TextAnchor.LowerLeft;
			name.fontSize = (int)(22f * pbs.touchxadj);
			name.pixelOffset = new Vector2(left, r.y + r.height + 6f * pbs.touchyadj);
			name.enabled = full;
		}
		if (who == 0 && pbs.speechTurn == TURN_CHOICE) {
			for (int i = 0; i < totalOptions; i++) {
				optionRects[i] = new Rect(r.x, top - (i + 1) * LINE_HEIGHT * pbs.touchyadj, r.width, LINE_HEIGHT * pbs.touchyadj);
			}
			optionsVisible = full;
		}
		if (who == 1) {
			placeHeart(r, full);
		}
	}

	// A townsperson's friendship shows as a heart beside their bubble, filled to their hearts.
	private void placeHeart(Rect r, bool full) {
		NPCControl npc = pbs.npcTarget.GetComponent<NPCControl>();
		if (npc.characterID != NPCControl.characterType.TOWNPERSON_M_DAVE || npc.isAdopted || pbs.speechBubbleHeart == null) {
			return;
		}
		float size = 48f * pbs.touchyadj;
		Rect heart = new Rect(r.x + r.width - size * 0.75f, r.y + r.height - size * 0.5f, size, size);
		pbs.speechBubbleHeart.pixelInset = heart;
		pbs.speechBubbleHeart.enabled = full;
		if (pbs.speechBubbleHeartFill != null) {
			float fill = Mathf.Clamp01(npc.heartScale / 100f);
			pbs.speechBubbleHeartFill.pixelInset = new Rect(heart.x, heart.y, heart.width, heart.height * fill);
			pbs.speechBubbleHeartFill.enabled = full && fill > 0f;
		}
	}

	private static int countLines(string s) {
		if (string.IsNullOrEmpty(s)) {
			return 1;
		}
		int n = 1;
		for (int i = 0; i < s.Length; i++) {
			if (s[i] == '\n') {
				n++;
			}
		}
		return n;
	}

	private static void setEnabled(Behaviour b, bool on) {
		if (b != null) {
			b.enabled = on;
		}
	}

	// The choices, one line each in the player's bubble.
	void OnGUI() {
		if (!optionsVisible || pbs.speechTurn != TURN_CHOICE || !pbs.speechDialogOn) {
			return;
		}
		for (int i = 0; i < totalOptions; i++) {
			Rect r = optionRects[i];
			GUI.Label(new Rect(r.x + 18f * pbs.touchxadj, Screen.height - r.y - r.height, r.width - 24f * pbs.touchxadj, r.height), "> " + options[i]);
		}
	}
}

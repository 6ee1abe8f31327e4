/*
 * Runs a conversation between the player and the NPC in npcTarget. initialiseDialog picks the
 * player's opening lines and the NPC's first speech from quest state, room and NPC flags. The yes
 * and no handlers react to the player's answer to a quest, bestie or favour question, and
 * turnOffSpeechDialog hides the bubbles and resets everything. All of these share state through
 * fields of the partial class, such as npcTarget, playerDialog, askingFavour, thoughtBubblePending
 * and handOverPhase. Every method except turnOffSpeechDialog reads npcTarget's NPCControl
 * directly, so npcTarget must be set first, and turnOffSpeechDialog clears it at the end.
 */
using UnityEngine;

public partial class PlayerBehaviourScript : MonoBehaviour
{
	/// <summary>
	/// Builds the player's lines first and then the NPC's speech. The quest and room tests are
	/// checked in order, so the first match wins; for example, quest 1 phase 6 applies to any NPC,
	/// Mrs Mottershead included.
	/// </summary>
	public void initialiseDialog()
	{
		dialogChoice3Pending = false;
		NPCControl component = npcTarget.GetComponent<NPCControl>();
		dialogSpeechControl.resetSpeechBubbles();
		Debug.Log("VT: Init Talk With " + component.characterName);
		if (npcTarget != mrsMottershead.gameObject)
		{
			// Talking to Mrs Mottershead is not added to this conversation count.
			this.portraitGrabber.pmStats[this.portraitGrabber.totalPortraits - 1, PortraitGrabber.TOTALCONVERSATIONS]++;
		}
		// Clears 15 player lines so text from an earlier conversation cannot reappear.
		// adoptedChildCommandChoice clears only the first 8.
		for (int i = 0; i < 15; i++)
		{
			this.playerDialog[i] = string.Empty;
		}
		// The adopted child gets its own dialog only while its cg.age is below 100; from 100 on it
		// is handled like any other NPC.
		if (npcTarget == this.adoptedChild && component.cg.age < 100f)
		{
			this.constructChildDialog();
		}
		else if (qc.questNumber == 1 && qc.questPhase == 6)
		{
			playerDialog[0] = "> " + dialogControl.getPlayerSalutation();
			playerDialog[1] = "> " + dialogControl.dt.questQuestions[0];
			// A nonzero playerQuestion marks a pending yes/no quest question, and playerAnswersYes
			// and playerAnswersNo check it before anything else.
			dialogSpeechControl.playerQuestion = 1;
		}
		else if (qc.questNumber == 1 && (qc.questPhase == 9 || qc.questPhase == 10) && npcTarget == mrsMottershead.gameObject)
		{
			playerDialog[0] = "> " + dialogControl.dt.questQuestions[1];
			playerDialog[1] = "> " + dialogControl.dt.questQuestions[2];
			// If the player answers no here, playerAnswersNo passes this 3 to qc.buildQuestDialog.
			dialogSpeechControl.playerQuestion = 3;
		}
		else if (qc.questNumber == 1 && qc.questPhase == 8 && npcTarget == mrsMottershead.gameObject)
		{
			this.qc.buildQuestDialog(2);
		}
		else if (isInside && insideRoomID == PlayerBehaviourScript.ROOMIDS.TENT)
		{
			// The tent, Mrs Mottershead outdoors or in the town hall and any NPC other than FIRSTBESTIE get no opening
			// player line.
			this.playerDialog[0] = string.Empty;
		}
		else if (npcTarget == mrsMottershead.gameObject && !isInside || (npcTarget == mrsMottershead.gameObject && isInside && this.insideRoomID == PlayerBehaviourScript.ROOMIDS.TOWN_HALL))
		{
			this.playerDialog[0] = string.Empty;
		}
		else if (npcTarget.GetComponent<NPCControl>().characterID != CharacterGeneration.NPCCHARACTERID.FIRSTBESTIE)
		{
			this.playerDialog[0] = string.Empty;
		}
		else
		{
			// Apart from the earlier cases, only FIRSTBESTIE gets a spoken salutation, and
			// SWITCH_DIALOG_TO_THE_NPC is appended so the turn passes to the NPC.
			this.playerDialog[0] = this.dialogControl.getPlayerSalutation() + this.dialogControl.SWITCH_DIALOG_TO_THE_NPC;
		}
		bool flag = false;
		this.otherSpeechTextFull = string.Empty;
		speechBubbleTimeDelay = 2f;
		this.setSpeechBubblePos = false;
		// The conversation counts as one with a wandering NPC only if npcTarget is among the first
		// totalNPCs entries of otherCharacters. Request, task, favour and gift dialog are chosen
		// only in that case.
		for (int j = 0; j < totalNPCs; j++)
		{
			if (otherCharacters[j] != null && otherCharacters[j] == npcTarget)
			{
				flag = true;
				Debug.Log("VT: Conversation is with wandering NPC");
				break;
			}
		}
		if (flag)
		{
			component.handOverObject = false;
			// Both request branches return early, so they skip the thought bubble, favour clearing
			// and lastInteractionTime updates below. featureRequestMade goes from 0 to 1 when the
			// request is asked and from 2 to 3 when its completion is acknowledged; the second
			// step also raises the heart scale by 20.
			if (component.featureRequest >= 0 && component.featureRequestMade == 0)
			{
				dialogControl.getNPCRequestDialog(component);
				dialogControl.setNPCDialog(component);
				component.spokenToTodayTimes++;
				component.featureRequestMade = 1;
				return;
			}
			if (component.featureRequest >= 0 && component.featureRequestMade == 2)
			{
				dialogControl.getNPCRequestCompleteDialog(component);
				dialogControl.setNPCDialog(component);
				component.spokenToTodayTimes++;
				component.featureRequestMade = 3;
				component.adjustHeartScale(20);
				return;
			}
			// When a bestie question is pending, no new NPC dialog is fetched here.
			if (!component.bestieQuestionPending)
			{
				// A task the player can fulfil takes priority over favours and gifts. It sets
				// playerTaskPending, which stops favourPending and dialogPending from being
				// cleared further down.
				if (component.taskObject >= 0 && hudcontrol.doesPlayerHaveThis((HUDControl.UIObjectID)component.taskType, component.taskObject))
				{
					dialogControl.getNPCDialog(component);
					playerTaskPending = true;
				}
				else if (component.favourPending)
				{
					dialogControl.getNPCFavourDialog(component);
				}
				else if (component.dailyGiftPending)
				{
					dialogControl.getNPCGiftDialog(component);
					this.npcHandOverGift(component, false);
				}
				else
				{
					dialogControl.getNPCDialog(component);
				}
			}
		}
		// Reached for NPCs that are not wandering and for wandering NPCs that took neither request
		// branch, so both kinds get setNPCDialog and a spokenToTodayTimes increment here.
		thoughtBubblePending = false;
		dialogControl.setNPCDialog(component);
		component.spokenToTodayTimes++;
		// Marks a favour being asked now as asked today. A FedEx favour is complete at once; any
		// other favour queues a thought bubble of its favourType, which turnOffSpeechDialog shows
		// when the conversation closes.
		if (component.favourPending && !playerTaskPending)
		{
			component.urgentStateFeedbackPending = false;
			component.favourAskedToday = true;
			if (component.favourIsFedEx)
			{
				component.favourAskedTodayComplete = true;
			}
			else
			{
				this.thoughtBubblePending = true;
				this.thoughtBubbleType = (int)component.favourType;
				Debug.Log("VT: Thought Bubble set pending for npc " + component.characterName);
			}
			askingFavour = true;
		}
		thoughtBubbleObjectName = npcTarget.GetComponent<NPCControl>().favourObjectName;
		// The thought-bubble icon and object name are set on every call, whether or not a favour
		// is pending.
		speechBubbleThoughtIcon.texture = getNPCFavourObject(npcTarget.GetComponent<NPCControl>());
		handOverPhase = 0;
		if (!playerTaskPending)
		{
			npcTarget.GetComponent<NPCControl>().favourPending = false;
			npcTarget.GetComponent<NPCControl>().dialogPending = false;
		}
		component.lastInteractionTime = systemTime;
	}

	/// <summary>
	/// Places the NPC's bubble (index 1) by room or by who is speaking, and places both bubbles
	/// through setLRSpeechBubbles for the adopted child and in the default case. Only the tutorial
	/// branch compares the player's x with the NPC's x.
	/// </summary>
	private void fixSpeechBubblePositions()
	{
		Vector3 vector = maincamera.WorldToScreenPoint(playerOPC.transform.position);
		Vector3 vector2 = maincamera.WorldToScreenPoint(npcTarget.transform.position);
		float num = vector.x;
		float num2 = vector2.x;
		// Screen x values closer than 16 pixels are pushed apart. For example, player x 100 and
		// NPC x 110 differ by -10, so they become 84 and 126, and the player counts as the one on
		// the left.
		if (num - num2 > -16f && num - num2 < 16f)
		{
			num -= 16f;
			num2 += 16f;
		}
		// Both anchor points are lifted by 100 pixels scaled by touchyadj, so the bubbles sit
		// above the characters.
		vector.y += 100f * touchyadj;
		vector2.y += 100f * touchyadj;
		if (npcTarget == this.adoptedChild)
		{
			this.setLRSpeechBubbles();
		}
		else if (isInside && insideRoomID == PlayerBehaviourScript.ROOMIDS.MUSEUM_LOBBY)
		{
			dialogSpeechControl.setRightSpeechBubble(1, num2, vector2.y, 1f);
		}
		else if (isInside && insideRoomID == PlayerBehaviourScript.ROOMIDS.TOWN_HALL)
		{
			dialogSpeechControl.setLeftSpeechBubble(1, num2, vector2.y, 1f);
		}
		else if (isInside && insideRoomID == PlayerBehaviourScript.ROOMIDS.BANK)
		{
			// In the bank the real estate agent's bubble goes left and everyone else's goes right;
			// the general store does the reverse for its seller.
			if (npcTarget == bankInteractionControl.realEstateAgent.gameObject)
			{
				dialogSpeechControl.setLeftSpeechBubble(1, num2, vector2.y, 1f);
			}
			else
			{
				dialogSpeechControl.setRightSpeechBubble(1, num2, vector2.y, 1f);
			}
		}
		else if (isInside && insideRoomID == PlayerBehaviourScript.ROOMIDS.GENERAL_STORE)
		{
			if (npcTarget == storeInteractionControl.storeSeller.gameObject)
			{
				dialogSpeechControl.setRightSpeechBubble(1, num2, vector2.y, 1f);
			}
			else
			{
				dialogSpeechControl.setLeftSpeechBubble(1, num2, vector2.y, 1f);
			}
		}
		else if (isInside && insideRoomID == PlayerBehaviourScript.ROOMIDS.CLOTHES_STORE)
		{
			dialogSpeechControl.setLeftSpeechBubble(1, num2, vector2.y, 1f);
		}
		else if (this.mrsMottershead.tutorialOn && npcTarget == mrsMottershead.gameObject)
		{
			if (num < num2)
			{
				dialogSpeechControl.setRightSpeechBubble(1, num2, vector2.y, 1f);
			}
			else
			{
				dialogSpeechControl.setLeftSpeechBubble(1, num2, vector2.y, 1f);
			}
		}
		else
		{
			this.setLRSpeechBubbles();
		}
	}

	/// <summary>
	/// Puts the player's bubble (index 0) on the side where the player stands and the NPC's bubble
	/// on the other side. The player's bubble is placed only when the current player line is
	/// non-empty or dialogChoice3 is on.
	/// </summary>
	private void setLRSpeechBubbles()
	{
		Vector3 vector = maincamera.WorldToScreenPoint(this.playerOPC.transform.position);
		Vector3 vector2 = maincamera.WorldToScreenPoint(this.npcTarget.transform.position);
		float num = vector.x;
		float num2 = vector2.x;
		if (num - num2 > -16f && num - num2 < 16f)
		{
			num -= 16f;
			num2 += 16f;
		}
		vector.y += 100f * this.touchyadj;
		vector2.y += 100f * this.touchyadj;
		if (num < num2)
		{
			if (this.playerDialog[this.playerDialogPnt] != string.Empty || this.dialogChoice3)
			{
				this.dialogSpeechControl.setLeftSpeechBubble(0, num, vector.y, 1f);
			}
			this.dialogSpeechControl.setRightSpeechBubble(1, num2, vector2.y, 1f);
		}
		else if (num >= num2)
		{
			if (this.playerDialog[this.playerDialogPnt] != string.Empty || this.dialogChoice3)
			{
				this.dialogSpeechControl.setRightSpeechBubble(0, num, vector.y, 1f);
			}
			this.dialogSpeechControl.setLeftSpeechBubble(1, num2, vector2.y, 1f);
		}
	}

	public void playerAnswersYes()
	{
		NPCControl component = npcTarget.GetComponent<NPCControl>();
		// A yes to a pending quest question only clears it and returns, so no favour or bestie
		// state changes.
		if (this.dialogSpeechControl.playerQuestion > 0)
		{
			this.dialogSpeechControl.playerQuestion = 0;
			return;
		}
		// Accepting a bestie question makes the NPC a bestie with a celebration behaviour and a
		// parting line.
		if (component.bestieQuestionPending)
		{
			this.dialogSpeechControl.resetNPCDialog();
			this.dialogControl.addPartingBestie(component, 0);
			component.getNextBehaviour(true, NPCControl.behaviours.CELEBRATE1);
			component.setAsBestie();
			component.bestieQuestionPending = false;
			return;
		}
		// Three favour cases are handled. In a FedEx favour, this NPC hands the player the task
		// NPC's object. If the favour object needs spawning, a mineral is spawned or a seed is
		// dropped at a random open spot, and the code falls through to the affirmative parting
		// line. If the player already holds the object, it goes to the NPC and the method returns.
		if (component.favourIsFedEx)
		{
			this.dialogChoiceOptionMade = -1;
			Debug.Log("VT: NPC hand over object!!");
			this.playerSpeechText = string.Empty;
			this.playerSpeech.text = string.Empty;
			this.askingFavour = false;
			this.playerDialog[this.playerDialogPnt] = string.Empty;
			component.favourAskedTodayComplete = true;
			// taskNPC is looked up from otherCharacters by taskNPCNo only when it is not already
			// cached.
			if (component.taskNPC == null)
			{
				component.taskNPC = this.otherCharacters[component.taskNPCNo].GetComponent<NPCControl>();
			}
			this.initHandOverObject(this.npcTarget, this.player, (int)component.taskNPC.taskType, component.taskNPC.taskObject, false);
		}
		else if (this.favourObjectRequiresSpawn)
		{
			if (component.favourType == NPCControl.favourTypes.MINERAL)
			{
				this.mineralControl.spawnRandomMineral(component.favourObject, Vector3.zero, false, true);
			}
			if (component.favourType == NPCControl.favourTypes.SEED)
			{
				this.dropObjectAtPos(1, component.favourObject, 0, findRandomOpenAreaPosition(true));
			}
			this.favourObjectRequiresSpawn = false;
		}
		else if (this.hudcontrol.doesPlayerHaveThis((HUDControl.UIObjectID)component.favourType, component.favourObject))
		{
			this.dialogChoiceOptionMade = -1;
			component.initDialog();
			this.dialogControl.setNPCFavourGiftResponse(component);
			this.initHandOverObject(this.player, this.npcTarget, (int)component.favourType, component.favourObject, false);
			this.askingFavour = false;
			return;
		}
		component.initDialog();
		this.dialogControl.addPartingFavourAffirmative(component, 0);
		this.otherDialogPnt = 0;
		this.askingFavour = false;
	}

	public void playerAnswersNo()
	{
		NPCControl component = this.npcTarget.GetComponent<NPCControl>();
		// Unlike playerAnswersYes, this checks a pending bestie question before a pending quest
		// question.
		if (component.bestieQuestionPending)
		{
			this.dialogControl.addPartingFavourNegative(component, 0);
			component.bestieQuestionPending = false;
		}
		else if (this.dialogSpeechControl.playerQuestion > 0)
		{
			if (this.npcTarget == this.mrsMottershead.gameObject)
			{
				// Declining Mrs Mottershead's question builds quest dialog from the question
				// number; for example, 3 after the quest 1 phase 9 or 10 questions.
				this.qc.buildQuestDialog(this.dialogSpeechControl.playerQuestion);
				this.dialogSpeechControl.playerQuestion = 0;
			}
			else
			{
				component.otherDialog[0] = this.dialogControl.getNPCNegativeCompanyHelpResponse(component);
				this.dialogSpeechControl.playerQuestion = 0;
			}
		}
		else
		{
			// Declining a favour marks it done for today and cancels the queued thought bubble.
			// Here otherDialogPnt is set to -1, whereas the yes path sets it to 0.
			component.initDialog();
			this.dialogControl.addPartingFavourNegative(component, 0);
			this.otherDialogPnt = -1;
			component.favourAskedTodayComplete = true;
			this.thoughtBubblePending = false;
			if (component.favourIsFedEx)
			{
				if (component.taskNPC == null)
				{
					component.taskNPC = this.otherCharacters[component.taskNPCNo].GetComponent<NPCControl>();
				}
				// Declining a FedEx favour resets the task on the NPC that would have received the
				// object.
				component.taskNPC.resetTask();
			}
			this.askingFavour = false;
		}
	}

	public void adoptedChildCommandChoice()
	{
		NPCControl component = npcTarget.GetComponent<NPCControl>();
		this.dialogChoice3 = false;
		this.dialogChoice = false;
		component.initDialog();
		this.dialogControl.addCommandResponse(component, NPCControl.childCommands.STAY_CLOSE);
		this.otherDialogPnt = 0;
		for (int i = 0; i < 8; i++)
		{
			this.playerDialog[i] = string.Empty;
		}
		this.playerSpeech.text = string.Empty;
		this.nextSpeechTime = 0f;
		this.playerSpeechTicker = 0f;
		// The player's line is shown in full at once: the text, the full text and the visible
		// label are set together and the ticker is zeroed. adoptedChildOptionMade is cast straight
		// to childCommands, so it must be a valid value of that enum.
		this.playerSpeechText = this.dialogControl.getAdoptedChildCommands(this.adoptedChildOptionMade);
		this.playerSpeechTextFull = this.playerSpeechText;
		this.playerSpeech.text = this.playerSpeechText;
		this.playerDialog[0] = this.playerSpeechText;
		component.currentChildCommand = (NPCControl.childCommands)this.adoptedChildOptionMade;
	}

	/// <summary>
	/// Writes the yes option at playerDialogPnt and the no option at playerDialogPnt + 1, so both
	/// indices must fit in playerDialog. The conditions for "Take mine." match the playerAnswersYes
	/// branch that hands the player's own object to the NPC.
	/// </summary>
	private void getPlayerFavourResponses(NPCControl npc)
	{
		if (hudcontrol.doesPlayerHaveThis((HUDControl.UIObjectID)npc.favourType, npc.favourObject) && !this.favourObjectRequiresSpawn && !npc.favourIsFedEx)
		{
			this.playerDialog[this.playerDialogPnt] = "> Sure! Take mine.";
		}
		else
		{
			this.playerDialog[this.playerDialogPnt] = "> " + this.dialogControl.getAffirmativePlayerResponse();
		}
		this.playerDialog[this.playerDialogPnt + 1] = "> " + this.dialogControl.getNegativePlayerResponse();
	}

	public void turnOffSpeechDialog(bool resetPlayer)
	{
		Debug.Log("VT: turn off speech");
		if (this.npcTarget != null)
		{
			this.npcTarget.GetComponent<NPCControl>().stopTalkToPlayer();
			// When the NPC carried the global urgent feedback, that flag is cleared on every other
			// NPC, their dialog is refreshed, and then the global state is reset.
			if (this.npcTarget.GetComponent<NPCControl>().globalUrgentStateFeedbackPending)
			{
				for (int i = 0; i < this.totalNPCs; i++)
				{
					if (this.otherCharacters[i].GetComponent<NPCControl>().globalUrgentStateFeedbackPending && i != this.otherCharacterTargeted)
					{
						this.otherCharacters[i].GetComponent<NPCControl>().globalUrgentStateFeedbackPending = false;
						this.otherCharacters[i].GetComponent<NPCControl>().urgentStateFeedbackPending = false;
						this.dialogControl.getNPCDialog(this.otherCharacters[i].GetComponent<NPCControl>());
					}
				}
				this.resetGlobalUrgentState();
			}
		}
		if (resetPlayer)
		{
			// With resetPlayer, the camera focus returns to the player's position.
			this.cameraFocus = this.player.transform.position;
		}
		this.speechBubbleRight.enabled = false;
		this.speechBubbleLeft.enabled = false;
		this.speechBubbleHeart.enabled = false;
		this.speechBubbleHeartFill.enabled = false;
		this.playerSpeech.enabled = false;
		this.otherSpeech.enabled = false;
		this.playerSpeechName.enabled = false;
		this.otherSpeechName.enabled = false;
		this.speechDialogOn = false;
		this.otherCharacterTargeted = -1;
		this.dialogChoiceOptionMade = -1;
		this.dialogChoiceOption = 0;
		this.dialogChoice = false;
		this.dialogChoice3 = false;
		this.askingFavour = false;
		this.inflateSpeechBubbleRight = 0f;
		this.inflateSpeechBubbleLeft = 0f;
		this.playerSpeechTicker = 0f;
		this.otherSpeechTicker = 0f;
		this.playerSpeechText = string.Empty;
		this.otherSpeechText = string.Empty;
		this.playerDialogPnt = 0;
		this.otherDialogPnt = 0;
		this.nextSpeechTime = 0f;
		this.closeSpeechDialog = false;
		this.disableGreenMarker();
		this.speechTurn = 0;
		this.npcTarget = null;
		if (this.playerOPC.cg != null)
		{
			this.playerOPC.cg.actionMod = CharacterGeneration.actionMods.NONE;
		}
		// A queued thought bubble appears only after the dialog has closed, and the flag is then
		// cleared so it shows once.
		if (this.thoughtBubblePending)
		{
			this.initThoughtBubble();
		}
		this.thoughtBubblePending = false;
		this.npcFinishedTalking = false;
		this.dialogSpeechControl.resetVoices();
		this.mrsMottershead.holdPlayer = false;
		this.handOverPhase = 0;
		this.menuControl.createReviewList();
	}

	/// <summary>
	/// tutorialHandOverObject and tutorialHandOverObject2 differ only in npcFinishedTalking, which
	/// is true here and false in the second.
	/// </summary>
	public void tutorialHandOverObject(NPCControl npc, int item, int type)
	{
		npc.handOverObject2 = true;
		this.handOverPhase = 0;
		this.npcFinishedTalking = true;
		this.tutorialHandOverItem = item;
		this.tutorialHandOverType = type;
	}

	public void tutorialHandOverObject2(NPCControl npc, int item, int type)
	{
		npc.handOverObject2 = true;
		this.handOverPhase = 0;
		this.npcFinishedTalking = false;
		this.tutorialHandOverItem = item;
		this.tutorialHandOverType = type;
	}

	/// <summary>
	/// initialiseDialog calls this with rare set to false for daily gifts. Resetting handOverPhase
	/// to 0 starts the hand-over from its first phase.
	/// </summary>
	public void npcHandOverGift(NPCControl npc, bool rare)
	{
		npc.handOverObject2 = true;
		this.handOverPhase = 0;
		this.handOverObjectIsRare = rare;
	}
}

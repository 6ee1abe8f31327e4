using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// The town's story quests and the daily task. Quest 1: Ronald Crutchley's letters (one a day)
/// ask the mayor to find his time capsule; Mrs Mottershead remembers where it is buried, the
/// mayor digs it up and the museum curator takes it. Quest 2: Felix Middlesome's lost crates are
/// found with the tools near three spots and brought back to his store. Progress is saved under
/// "QuestNumber", "QuestPhase", "QuestDay", "QuestCrates" and the dig spot "QuestX"/"QuestZ".
/// </summary>
public class QuestControl : MonoBehaviour {

	public PlayerBehaviourScript pbs;
	public int questNumber;
	public int questPhase;
	/// <summary>True while a quest conversation is under way with the curator or the store.</summary>
	public bool questTalk;

	// Quest 1 phases: 1-6 a letter a day (6: ask around), 7 dig at the spot, 8 show Mrs
	// Mottershead, 9-10 take the box to the museum, 11 done.
	private const int Q1_ASK = 6, Q1_DIG = 7, Q1_FOUND = 8, Q1_WHAT_NEXT = 9, Q1_MUSEUM = 10, Q1_DONE = 11;
	// Quest 2 phases: 1 the first letter, 3 (a day later) see Felix, 4 find the crates, 5 tell Mrs
	// Mottershead, 6 back to Felix, 7 done.
	private const int Q2_LETTER = 1, Q2_STORE = 3, Q2_CRATES = 4, Q2_MOTTERSHEAD = 5, Q2_RETURN = 6, Q2_DONE = 7;
	private const int QUEST1_REWARD = 500, QUEST2_REWARD = 1000;
	private const float DIGRANGE = 8f, CRATERANGE = 10f;
	private const int TOTALCRATES = 3;

	private bool loaded;
	private int questDay = -1;
	private int cratesFound;
	private Vector3 digSpot;

	void Update() {
		if (!pbs.ready) {
			return;
		}
		startDailyTask();
	}

	/// <summary>
	/// The day's turn: the daily task when one is due, and the story moves on once a day.
	/// </summary>
	public void setUpNextQuest() {
		load();
		startDailyTask();
		int day = PlayerPrefs.GetInt("Day");
		if (day == questDay) {
			return;
		}
		questDay = day;
		if (questNumber == 0) {
			if (day >= 2) {
				questNumber = 1;
				questPhase = 1;
				sendLetter(1, 0, "x");
			}
		} else if (questNumber == 1) {
			if (questPhase < Q1_ASK) {
				questPhase++;
				sendLetter(1, questPhase - 1, "x");
			} else if (questPhase == Q1_DONE) {
				questNumber = 2;
				questPhase = Q2_LETTER;
				sendLetter(2, 0, "x");
				sendLetter(2, 1, "x");
			}
		} else if (questNumber == 2 && questPhase == Q2_LETTER) {
			questPhase = Q2_STORE;
			sendLetter(2, 2, "x");
			sendLetter(2, 3, "x");
		}
		save();
	}

	// A daily task is due (after the five o'clock reset or the tutorial's reminder) and none is
	// running: the next one is set up.
	private void startDailyTask() {
		if (pbs.dailyTaskAvailable && pbs.swarmTotal == 0 && !pbs.newDailyEventPending) {
			pbs.dailyTaskAvailable = false;
			pbs.createDailyEvent();
		}
	}

	public void resetQuest() {
		questNumber = 0;
		questPhase = 0;
		questTalk = false;
		questDay = -1;
		cratesFound = 0;
		digSpot = Vector3.zero;
		loaded = true;
		save();
	}

	public void fiveOClockReset() {
		load();
		questTalk = false;
		save();
	}

	/// <summary>
	/// The quest talk with Mrs Mottershead after a quest question (1: where is the capsule, 3:
	/// what to do with it) or when the capsule is found (2).
	/// </summary>
	public void buildQuestDialog(int n) {
		load();
		if (pbs.npcTarget == null) {
			return;
		}
		NPCControl npc = pbs.npcTarget.GetComponent<NPCControl>();
		npc.initDialog();
		if (n == 1 && questNumber == 1 && questPhase == Q1_ASK) {
			digSpot = findDigSpot();
			say(npc, 0, 1, 6);
			say(npc, 1, 1, 7);
			questPhase = Q1_DIG;
		} else if (n == 2 && questNumber == 1 && questPhase == Q1_FOUND) {
			say(npc, 0, 1, 8);
			npc.otherDialog[1] = "What shall we do with it?";
			questPhase = Q1_WHAT_NEXT;
		} else if (n == 3 && questNumber == 1 && questPhase == Q1_WHAT_NEXT) {
			say(npc, 0, 1, 9);
			questPhase = Q1_MUSEUM;
		} else if (n == 3 && questNumber == 1 && questPhase == Q1_MUSEUM) {
			say(npc, 0, 1, 10);
		} else if (questNumber == 1 && questPhase == Q1_DIG) {
			say(npc, 0, 1, 7);
		} else {
			npc.otherDialog[0] = "Let me think about it, Mayor.";
		}
		pbs.otherDialogPnt = 0;
		save();
	}

	/// <summary>
	/// When the character the quest is waiting for is talked to (the curator with the capsule,
	/// Felix about his crates, Mrs Mottershead about the found crates), their quest lines replace
	/// their usual ones. True when they did.
	/// </summary>
	public bool takeQuestTalk(NPCControl npc) {
		load();
		if (npc.characterID == NPCControl.characterType.MUSEUM_CURATOR && questNumber == 1 && questPhase == Q1_MUSEUM) {
			npc.otherDialog[0] = "Ronald Crutchley's time capsule? What a treasure!";
			npc.otherDialog[1] = "I will put it on show for the whole town to see.";
			questTalk = true;
			return true;
		}
		if (npc.characterID == NPCControl.characterType.SHOPKEEPER && questNumber == 2 && questPhase == Q2_STORE) {
			for (int i = 4; i <= 11; i++) {
				say(npc, i - 4, 2, i);
			}
			questTalk = true;
			return true;
		}
		if (npc.characterID == NPCControl.characterType.SHOPKEEPER && questNumber == 2 && questPhase == Q2_RETURN) {
			for (int i = 21; i <= 25; i++) {
				say(npc, i - 21, 2, i);
			}
			questTalk = true;
			return true;
		}
		if (npc.characterID == NPCControl.characterType.MRSMOTTERSHEAD && questNumber == 2 && questPhase == Q2_MOTTERSHEAD) {
			// Her side of the talk; the mayor's lines (13, 16, 18) go to the message history.
			int[] lines = {12, 14, 15, 17, 19, 20};
			for (int i = 0; i < lines.Length; i++) {
				say(npc, i, 2, lines[i]);
			}
			pbs.menuControl.addToMessageSummary(3, 13, "x");
			pbs.menuControl.addToMessageSummary(3, 16, "x");
			pbs.menuControl.addToMessageSummary(3, 18, "x");
			questPhase = Q2_RETURN;
			save();
			return true;
		}
		return false;
	}

	/// <summary>
	/// The quest conversation with the curator or Felix has ended.
	/// </summary>
	public void questTalkEnded() {
		load();
		if (!questTalk) {
			return;
		}
		questTalk = false;
		if (questNumber == 1 && questPhase == Q1_MUSEUM) {
			questPhase = Q1_DONE;
			pbs.hudcontrol.addToCoins(QUEST1_REWARD);
			sendLetter(1, 11, "" + QUEST1_REWARD);
		} else if (questNumber == 2 && questPhase == Q2_STORE) {
			questPhase = Q2_CRATES;
			cratesFound = 0;
			pbs.hudcontrol.showMessage("Find Felix's three crates near the " + pbs.dialogControl.dt.getDailyEventLocation(0) + ", the "
				+ pbs.dialogControl.dt.getDailyEventLocation(1) + " and the " + pbs.dialogControl.dt.getDailyEventLocation(2) + ".", 6f);
		} else if (questNumber == 2 && questPhase == Q2_RETURN) {
			questPhase = Q2_DONE;
			pbs.hudcontrol.addToCoins(QUEST2_REWARD);
			sendLetter(2, 26, "" + QUEST2_REWARD);
		}
		save();
	}

	/// <summary>
	/// A tool has hit the ground at pos (shovel, machete, pickaxe or axe): the capsule or a crate
	/// may be there.
	/// </summary>
	public void testHits(Vector3 pos) {
		load();
		if (questNumber == 1 && questPhase == Q1_DIG) {
			if (flatDistance(pos, digSpot) < DIGRANGE) {
				questPhase = Q1_FOUND;
				pbs.hudcontrol.showMessage("You dug up an old tin box! Show it to Mrs Mottershead.", 5f);
				save();
			}
			return;
		}
		if (questNumber == 2 && questPhase == Q2_CRATES) {
			for (int c = 0; c < TOTALCRATES && c < pbs.dailyEventLocations.Length; c++) {
				if ((cratesFound & (1 << c)) != 0 || flatDistance(pos, pbs.dailyEventLocations[c]) >= CRATERANGE) {
					continue;
				}
				cratesFound |= 1 << c;
				int found = countCrates();
				if (found >= TOTALCRATES) {
					questPhase = Q2_MOTTERSHEAD;
					pbs.hudcontrol.showMessage("You found all of Felix's crates! Tell Mrs Mottershead.", 5f);
				} else {
					pbs.hudcontrol.showMessage("You found one of Felix's crates! (" + found + " of " + TOTALCRATES + ")", 4f);
				}
				save();
				return;
			}
		}
	}

	// ---- Helpers ----

	// The line goes to the NPC's slot and into the message history.
	private void say(NPCControl npc, int slot, int quest, int index) {
		npc.otherDialog[slot] = quest == 1 ? pbs.dialogControl.dt.getQuestString1(index) : pbs.dialogControl.dt.getQuestString2(index);
		pbs.menuControl.addToMessageSummary(quest == 1 ? 2 : 3, index, "x");
	}

	// A letter from Ronald Crutchley: shown now and kept in the message history.
	private void sendLetter(int quest, int index, string rep) {
		string s = quest == 1 ? pbs.dialogControl.dt.getQuestString1(index) : pbs.dialogControl.dt.getQuestString2(index);
		if (rep != "x") {
			s = s.Replace("*", rep);
		}
		pbs.hudcontrol.showMessage("A letter from Ronald Crutchley:\n" + s, 8f);
		pbs.menuControl.addToMessageSummary(quest == 1 ? 2 : 3, index, rep);
	}

	// In front of the Town Hall door, or where Mrs Mottershead stands.
	private Vector3 findDigSpot() {
		if (pbs.doors != null) {
			for (int i = 0; i < pbs.doors.Length; i++) {
				if (pbs.doors[i] != null && pbs.doors[i].name.Contains("Hall")) {
					Vector3 p = pbs.doors[i].transform.position;
					p.z -= 6f;
					return p;
				}
			}
		}
		return pbs.mrsMottershead.transform.position;
	}

	private int countCrates() {
		int n = 0;
		for (int c = 0; c < TOTALCRATES; c++) {
			if ((cratesFound & (1 << c)) != 0) {
				n++;
			}
		}
		return n;
	}

	private static float flatDistance(Vector3 a, Vector3 b) {
		a.y = 0f;
		b.y = 0f;
		return Vector3.Distance(a, b);
	}

	private void load() {
		if (loaded) {
			return;
		}
		loaded = true;
		questNumber = PlayerPrefs.GetInt("QuestNumber");
		questPhase = PlayerPrefs.GetInt("QuestPhase");
		questDay = PlayerPrefs.GetInt("QuestDay") - 1;
		cratesFound = PlayerPrefs.GetInt("QuestCrates");
		digSpot = new Vector3(PlayerPrefs.GetInt("QuestX"), 0f, PlayerPrefs.GetInt("QuestZ"));
	}

	private void save() {
		PlayerPrefs.SetInt("QuestNumber", questNumber);
		PlayerPrefs.SetInt("QuestPhase", questPhase);
		// Stored one up, so an unset key reads back as no day yet.
		PlayerPrefs.SetInt("QuestDay", questDay + 1);
		PlayerPrefs.SetInt("QuestCrates", cratesFound);
		PlayerPrefs.SetInt("QuestX", (int)digSpot.x);
		PlayerPrefs.SetInt("QuestZ", (int)digSpot.z);
	}
}

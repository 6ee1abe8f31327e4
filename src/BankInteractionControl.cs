/*
 * Runs the real estate agent and bank teller NPCs. Every frame, Update turns both to face the
 * player unless a speech dialog or UI is open. testTapOnStoreHolders turns a tap into a
 * conversation and sets the speech target and npcTarget. Each NPC's talk phase is saved in
 * PreviewLabs PlayerPrefs so the next conversation continues from the last one. Start loads the
 * saved phases.
 */
using UnityEngine;

public class BankInteractionControl : MonoBehaviour {
	
	public PlayerBehaviourScript pbs;
	public NPCControl realEstateAgent;
	public NPCControl bankTeller;
	
	/// <summary>
	/// Counts the conversations started with each NPC. The current value goes to initTalkToPlayer,
	/// then it is incremented and saved.
	/// </summary>
	public int realEstateAgentTalkPhase;
	public int bankTellerTalkPhase;

	void Start () {
		
		realEstateAgentTalkPhase = PreviewLabs.PlayerPrefs.GetInt("realEstateTalk");
		bankTellerTalkPhase = PreviewLabs.PlayerPrefs.GetInt("bankTellerTalk");

	}

	
	void Update () {
		if (pbs.speechDialogOn || pbs.hudcontrol.uiIsActive2()) {
			return;
		}

		// Both NPCs turn toward the player at a fixed rate of 5.
		realEstateAgent.RotateTowards(pbs.player.transform.position - realEstateAgent.transform.position, 5f);
		bankTeller.RotateTowards(pbs.player.transform.position - bankTeller.transform.position, 5f);
	
		
	}

	public void initBankClerks() {
		realEstateAgent.cg.GetComponent<Animation>().CrossFade("idlemove");
		realEstateAgent.cg.initSitDown();
		
		bankTeller.cg.GetComponent<Animation>().CrossFade("idlemove");
	}
	
	public bool testTapOnStoreHolders() {

		// Taps are ignored during dialogs, open UI or any player-enters-house phase above 0.
		if (pbs.speechDialogOn || pbs.hudcontrol.uiIsActive2() || pbs.playerEntersHousePhase > 0) {
			return false;
		}

		// A tap on the agent counts only when testTapOnObject finds it within 7 units (-1 means a
		// miss) and only on the frame the mouse button is released.
		if ( pbs.testTapOnObject(realEstateAgent.transform.position, 7f) != -1f && Input.GetMouseButtonUp(0) ) {
			pbs.playMaleOrFemaleHmmm(realEstateAgent.cg, 0);
			realEstateAgent.initTalkToPlayer(realEstateAgentTalkPhase);
			Vector3 speechTarget = realEstateAgent.gameObject.transform.position;
        	// The speech bubble sits 10 units left and 4 units back from the agent. The teller's
        	// bubble is 4 right and 4 back.
        	speechTarget.x -= 10;
        	speechTarget.z -= 4;
        	pbs.interiorSpeechTarget = speechTarget;
			pbs.npcTarget = realEstateAgent.gameObject;
			
			realEstateAgent.characterName = "Arthur Biggs";
			
			Debug.Log("Init Talk To Real Estate Agent");

			// initTalkToPlayer got the old phase, so the first talk passes 0 and saves 1.
			realEstateAgentTalkPhase = realEstateAgentTalkPhase + 1;
			PreviewLabs.PlayerPrefs.SetInt("realEstateTalk", realEstateAgentTalkPhase);
			
			pbs.dialogSpeechControl.testDialogNeeded(20.0f);
			// This conversation also moves the tutorial to point 41.
			pbs.tutorialControl.setTutorialPoint(41);

			return true;
		}
		else if ( pbs.testTapOnObject(bankTeller.transform.position, 7f) != -1f && Input.GetMouseButtonUp(0) && bankTeller.currentBehaviour != NPCControl.behaviours.TALKTOPLAYER ||
		          bankTellerTalkPhase == 0 ) {
			// && binds tighter than ||, so this branch also runs with no tap while
			// bankTellerTalkPhase is 0. Saving phase 1 below makes that happen only once.
			pbs.playMaleOrFemaleHmmm(bankTeller.cg, 0);
			bankTeller.initTalkToPlayer(bankTellerTalkPhase);
			Vector3 speechTarget = bankTeller.gameObject.transform.position;
        	speechTarget.x += 4;
        	speechTarget.z -= 4;
        	pbs.interiorSpeechTarget = speechTarget;
			pbs.npcTarget = bankTeller.gameObject;
			
			bankTeller.characterName = "Flora Krupps";
			
			Debug.Log("Init Talk To Bank Teller");
			
			bankTellerTalkPhase = bankTellerTalkPhase + 1;
			PreviewLabs.PlayerPrefs.SetInt("bankTellerTalk", bankTellerTalkPhase);
			
			pbs.dialogSpeechControl.testDialogNeeded(20.0f);

			return true;
		}
		else {
			return false;
		}
	}
}

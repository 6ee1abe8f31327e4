using UnityEngine;

/// <summary>
/// Mrs Mottershead at her desk in the town hall: she sits when the player comes in, turns to the
/// player, and talks when tapped (the very first time without a tap). Her talk phase is kept
/// under "townHallTalk".
/// </summary>
public class TownHallInteractionControl : MonoBehaviour {

	public PlayerBehaviourScript pbs;
	public NPCControl mrsMottershead;

	public int mrsMottersheadTalkPhase;

	void Update () {
		if (pbs.hudcontrol == null || pbs.speechDialogOn || pbs.hudcontrol.uiIsActive2()) {
			return;
		}

		mrsMottershead.RotateTowards(pbs.player.transform.position - mrsMottershead.transform.position, 5f);
	}

	public void initMrsMottershead() {
		mrsMottersheadTalkPhase = PreviewLabs.PlayerPrefs.GetInt("townHallTalk");

		mrsMottershead.cg.GetComponent<Animation>().CrossFade("idlemove");
		mrsMottershead.cg.initSitDown();
	}

	/// <summary>
	/// Returns true when a tap (or the first visit) starts a talk with her.
	/// </summary>
	public bool doTownHallInteraction() {

		if (pbs.speechDialogOn || pbs.hudcontrol.uiIsActive2() || pbs.playerEntersHousePhase > 0) {
			return false;
		}

		if ( pbs.testTapOnObject(mrsMottershead.transform.position, 5f) != -1f && Input.GetMouseButtonUp(0) ||
		     mrsMottersheadTalkPhase == 0 ) {
			pbs.playMaleOrFemaleHmmm(mrsMottershead.cg, 0);
			mrsMottershead.initTalkToPlayer(mrsMottersheadTalkPhase);
			Vector3 speechTarget = mrsMottershead.gameObject.transform.position;
			speechTarget.x -= 6;
			speechTarget.z -= 4;
			pbs.interiorSpeechTarget = speechTarget;
			pbs.npcTarget = mrsMottershead.gameObject;

			mrsMottershead.characterName = "Mrs Mottershead";

			Debug.Log("Init Talk To Mrs Mottershead");

			mrsMottersheadTalkPhase = mrsMottersheadTalkPhase + 1;
			PreviewLabs.PlayerPrefs.SetInt("townHallTalk", mrsMottersheadTalkPhase);

			pbs.dialogSpeechControl.testDialogNeeded(20.0f);

			return true;
		}
		return false;
	}
}

using UnityEngine;

/// <summary>
/// The clothes store keeper: turns to the player and talks when tapped (the very first time
/// without a tap); when the talk ends the clothes store opens. The talk phase is kept under
/// "clothesStoreTalk".
/// </summary>
public class ClothesStoreInteractionControl : MonoBehaviour {

	public PlayerBehaviourScript pbs;
	public NPCControl clothesStoreKeeper;

	public int clothesStoreKeeperTalkPhase;

	void Update () {
		if (pbs.hudcontrol == null || pbs.speechDialogOn || pbs.hudcontrol.uiIsActive2()) {
			return;
		}

		clothesStoreKeeper.RotateTowards(pbs.player.transform.position - clothesStoreKeeper.transform.position, 5f);
	}

	public void initStoreHolders() {
		clothesStoreKeeperTalkPhase = PreviewLabs.PlayerPrefs.GetInt("clothesStoreTalk");

		clothesStoreKeeper.cg.GetComponent<Animation>().CrossFade("idlemove");
	}

	/// <summary>
	/// Returns true when a tap (or the first visit) starts a talk with the keeper.
	/// </summary>
	public bool doClothesStoreInteraction() {

		if (pbs.speechDialogOn || pbs.hudcontrol.uiIsActive2() || pbs.playerEntersHousePhase > 0) {
			return false;
		}

		if ( pbs.testTapOnObject(clothesStoreKeeper.transform.position, 6f) != -1f && Input.GetMouseButtonUp(0) ||
		     clothesStoreKeeperTalkPhase == 0 ) {
			pbs.playMaleOrFemaleHmmm(clothesStoreKeeper.cg, 1);
			clothesStoreKeeper.initTalkToPlayer(clothesStoreKeeperTalkPhase);
			Vector3 speechTarget = clothesStoreKeeper.gameObject.transform.position;
			speechTarget.x += 4;
			speechTarget.z -= 2;
			pbs.interiorSpeechTarget = speechTarget;
			pbs.npcTarget = clothesStoreKeeper.gameObject;

			Debug.Log("Init Talk To Clothes Store Keeper");

			clothesStoreKeeperTalkPhase = clothesStoreKeeperTalkPhase + 1;
			PreviewLabs.PlayerPrefs.SetInt("clothesStoreTalk", clothesStoreKeeperTalkPhase);

			pbs.dialogSpeechControl.testDialogNeeded(20.0f);

			return true;
		}
		return false;
	}
}

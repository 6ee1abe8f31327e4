using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// The museum curator in the lobby: stands behind the desk, greets the player on the first visit
/// and talks (then opens the donations) when tapped. talkPhase 0 is the first meeting, 1 the usual
/// talk; NPCControl opens the donate panel after phases 0 to 2 and brings higher ones back to 1.
/// </summary>
public class MuseumCuratorControl : MonoBehaviour {

	public PlayerBehaviourScript pbs;
	public NPCControl museumCurator;
	public int talkPhase;

	/// <summary>Where the curator stands, from the room's start position.</summary>
	public Vector3 curatorOffset = new Vector3(0, 0.15f, 10f);
	/// <summary>The lobby's pictures, and the Resources paths of their textures (same order).</summary>
	public GameObject[] lobbyPictures = new GameObject[0];
	public string[] lobbyPicturePaths = new string[0];

	private Texture[] lobbyTextures;
	private bool talking;

	/// <summary>
	/// On entering the lobby: the curator takes his place facing the door.
	/// </summary>
	public void initMuseumCurator() {
		museumCurator.gameObject.SetActive(true);
		Vector3 pos = new Vector3(pbs.roomStartPosX, 0, pbs.roomStartPosZ) + curatorOffset;
		museumCurator.transform.position = pos;
		museumCurator.transform.rotation = Quaternion.Euler(0, 180f, 0);
		museumCurator.cg.transform.position = pos;
		museumCurator.cg.transform.rotation = museumCurator.transform.rotation;
		museumCurator.characterName = "The Curator";
		talkPhase = PlayerPrefs.GetBool("CuratorMet") ? 1 : 0;
		talking = false;
	}

	/// <summary>
	/// Puts the lobby pictures' textures on, loading them the first time.
	/// </summary>
	public void loadMuseumTextures() {
		if (lobbyTextures == null || lobbyTextures.Length != lobbyPicturePaths.Length) {
			lobbyTextures = new Texture[lobbyPicturePaths.Length];
		}
		for (int i = 0; i < lobbyPictures.Length && i < lobbyPicturePaths.Length; i++) {
			if (lobbyTextures[i] == null) {
				lobbyTextures[i] = Resources.Load(lobbyPicturePaths[i]) as Texture;
			}
			if (lobbyPictures[i] != null) {
				lobbyPictures[i].GetComponent<Renderer>().material.SetTexture("_MainTex", lobbyTextures[i]);
			}
		}
	}

	/// <summary>
	/// In the lobby: the first visit starts the greeting by itself, a tap on the curator starts a
	/// talk. True when the tap was taken.
	/// </summary>
	public bool updateMuseumCurator() {
		if (!pbs.isInside || pbs.insideRoomID != PlayerBehaviourScript.ROOMIDS.MUSEUM_LOBBY) {
			return false;
		}
		GameObject curator = museumCurator.gameObject;
		// The greeting is over once the talk has closed.
		if (talking && !pbs.speechDialogOn && pbs.npcTarget != curator) {
			talking = false;
			if (talkPhase == 0) {
				talkPhase = 1;
				PlayerPrefs.SetBool("CuratorMet", true);
			}
		}
		if (pbs.speechDialogOn || pbs.playerEntersHousePhase > 0 || pbs.hudcontrol.uiIsActive2()) {
			return false;
		}
		if (pbs.npcTarget == curator) {
			// Walking up to him: the talk opens when the player is close.
			pbs.testDialogNeeded(6f);
			return false;
		}
		// Within two units of him: a tap on a collection door, six units behind him, is the door's.
		bool tapped = Input.GetMouseButtonUp(0) && pbs.testTapOnObject(curator.transform.position, 2f) != -1f;
		if (!tapped && !(talkPhase == 0 && !talking)) {
			return false;
		}
		Vector3 speechTarget = curator.transform.position;
		speechTarget.x -= 6;
		speechTarget.z -= 4;
		pbs.interiorSpeechTarget = speechTarget;
		pbs.playMaleOrFemaleHmmm(museumCurator.cg, 0);
		Vector3 front = curator.transform.position;
		front.z -= 3f;
		// A walk clears the NPC target, so the target is set after it.
		pbs.makePlayerWalkTo(front, false);
		pbs.npcTarget = curator;
		talking = true;
		Debug.Log("Init Talk To Museum Curator " + talkPhase);
		return tapped;
	}
}

using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// The family screens, drawn with the legacy GUI:
/// - mayor adoption: in a new game, and at a succession with no child, the player picks the
///   mayor from a few people (each shown on the player's own model);
/// - succession: the adopted child takes over as mayor;
/// - child adoption: the player picks one of the adoption woman's children;
/// - mayor summary: the present mayor's record.
/// A new mayor starts at 20 with a new portrait; gameStartDelay holds the town still for a moment
/// after. Kept: "MayorAdopted", "MayorName", "ChildAdopted" (with NPCControl's "AdoptedChild").
/// </summary>
public class MayorAdoptionControl : MonoBehaviour {

	// The age a mayor starts at, as the player's age counts from.
	private const int MAYORSTARTAGE = 20;
	private const int TOTALCANDIDATES = 4;
	private const float STARTDELAY = 3f;

	public PlayerBehaviourScript pbs;

	public bool mayorAdoptionScreenOn;
	public bool childAdoptionScreenOn;
	public bool successionAdoptionScreenOn;
	public bool mayorSummaryScreenOn;
	/// <summary>Time.time until which a new mayor's town is held still.</summary>
	public float gameStartDelay;

	private string[] maleNames = new string[] {"Arthur", "George", "Henry", "Oliver", "Walter", "Albert"};
	private string[] femaleNames = new string[] {"Alice", "Edith", "Florence", "Mabel", "Rose", "Violet"};

	private bool started;
	private bool isSuccession;
	private bool fromPapers;
	private int currentCandidate;
	private string[] candidateNames = new string[TOTALCANDIDATES];
	private char[][] candidateLooks = new char[TOTALCANDIDATES][];

	void Update () {
		if (!pbs.ready) {
			return;
		}
		if (!started) {
			started = true;
			if (PlayerPrefs.GetBool("MayorAdopted")) {
				string name = PlayerPrefs.GetString("MayorName");
				if (name != null) {
					pbs.hudcontrol.playerName.text = name;
				}
				restoreAdoptedChild();
				pbs.tutorialControl.initTutorial();
			} else {
				initMayorAdoption(false);
			}
		}
		// The woman's children are out only while she is in town.
		if (!pbs.adoptionWoman.activeSelf && !childAdoptionScreenOn) {
			pbs.adoptionWoman.GetComponent<AdoptionWomanControl>().childrenLeave();
		}
	}

	/// <summary>
	/// While choosing a mayor: the camera looks at the player, who faces it.
	/// </summary>
	public void setCamera() {
		Vector3 p = pbs.player.transform.position;
		pbs.player.transform.rotation = Quaternion.Euler(0, 180f, 0);
		pbs.maincamera.transform.position = p + new Vector3(0, 3.5f, -9f);
		pbs.maincamera.transform.LookAt(p + new Vector3(0, 1.5f, 0));
	}

	/// <summary>
	/// The mayor's time is up: the adopted child takes over, or else a new mayor is chosen.
	/// </summary>
	public void initSuccession() {
		if (pbs.childAdopted && pbs.adoptedChild != null) {
			successionAdoptionScreenOn = true;
		} else {
			initMayorAdoption(true);
		}
	}

	/// <summary>
	/// Opens the choice of a child from those the adoption woman brought. Without her in town
	/// (adoption papers), the children come to the player.
	/// </summary>
	public void initChildAdoption() {
		childAdoptionScreenOn = true;
		fromPapers = !pbs.adoptionWoman.activeSelf;
		AdoptionWomanControl awc = pbs.adoptionWoman.GetComponent<AdoptionWomanControl>();
		if (!pbs.childAdopted && !awc.childrenOut) {
			awc.bringChildren(pbs.player.transform.position);
		}
	}

	public void initMayorSummary() {
		mayorSummaryScreenOn = true;
	}

	private void initMayorAdoption(bool succession) {
		isSuccession = succession;
		// The candidates are shown at the starting age; the birth time is kept only once one is
		// chosen (nothing is saved while this screen is up).
		pbs.playerBornTime = pbs.systemTime;
		pbs.playerAge = MAYORSTARTAGE;
		CharacterGeneration cg = pbs.playerOPC.cg;
		for (int i = 0; i < TOTALCANDIDATES; i++) {
			cg.npcGender = (i % 2 == 0) ? CharacterGeneration.gender.MALE : CharacterGeneration.gender.FEMALE;
			cg.generateLook();
			cg.age = MAYORSTARTAGE;
			string[] names = cg.npcGender == CharacterGeneration.gender.MALE ? maleNames : femaleNames;
			candidateNames[i] = names[Mathf.Min((int)(Random.value * names.Length), names.Length - 1)];
			candidateLooks[i] = new char[16];
			cg.saveCG(candidateLooks[i], 0);
		}
		showCandidate(0);
		mayorAdoptionScreenOn = true;
	}

	private void showCandidate(int i) {
		currentCandidate = (i + TOTALCANDIDATES) % TOTALCANDIDATES;
		pbs.playerOPC.cg.loadCG(candidateLooks[currentCandidate], 0);
	}

	/// <summary>
	/// The player's character becomes the new mayor with the given name.
	/// </summary>
	private void beginNewMayor(string name) {
		CharacterGeneration cg = pbs.playerOPC.cg;
		cg.age = MAYORSTARTAGE;
		cg.dontAge = false;
		pbs.playerBornTime = pbs.systemTime;
		pbs.playerAge = MAYORSTARTAGE;
		PlayerPrefs.SetString("PlayerBornTime", "" + pbs.systemTime);
		pbs.succession = false;

		pbs.hudcontrol.playerName.text = name;
		PlayerPrefs.SetString("MayorName", name);
		PlayerPrefs.SetBool("MayorAdopted", true);

		// The HUD's figure wears the same.
		char[] look = new char[16];
		cg.saveCG(look, 0);
		if (pbs.hudcontrol.playerBodyHUD != null) {
			pbs.hudcontrol.playerBodyHUD.loadCG(look, 0);
		}
		pbs.playerOPC.saveCharacter();
		pbs.portraitGrabber.takePortrait = 1;

		mayorAdoptionScreenOn = false;
		successionAdoptionScreenOn = false;
		gameStartDelay = Time.time + STARTDELAY;
		// Play begins: the tutorial starts (a first game drops the old tools 30 s in).
		pbs.tutorialControl.initTutorial();
		pbs.cameraFocus = pbs.player.transform.position;
		pbs.smoothCameraToNormalPosition = true;
		pbs.hudcontrol.showMessage("Welcome, Mayor " + name + "!", 4f);
		Debug.Log("New mayor " + name);
	}

	private void adoptChild(NPCControl c) {
		AdoptionWomanControl awc = pbs.adoptionWoman.GetComponent<AdoptionWomanControl>();
		c.isAdoptionWomanChild = false;
		pbs.adoptedChild = c.gameObject;
		pbs.childAdopted = true;
		c.initAdoptedChild(true);
		c.saveAdoptedChild();
		PlayerPrefs.SetBool("ChildAdopted", true);
		childAdoptionScreenOn = false;
		if (fromPapers) {
			pbs.hudcontrol.removeObject(HUDControl.UIObjectID.ADOPT);
			awc.childrenLeave();
			pbs.hudcontrol.showMessage(c.characterName + " has been adopted!", 4f);
		} else {
			// The town celebrates around the adoption woman; then she leaves.
			pbs.initCutscene(PlayerBehaviourScript.CUTSCENE_ADOPTION, pbs.adoptionWoman, c.characterName + " has been adopted!", 20f);
		}
		Debug.Log("Adopted " + c.characterName);
	}

	/// <summary>
	/// On loading: the adopted child comes back from its saved record.
	/// </summary>
	private void restoreAdoptedChild() {
		if (!PlayerPrefs.GetBool("ChildAdopted") || pbs.childAdopted) {
			return;
		}
		string record = PlayerPrefs.GetString("AdoptedChild");
		AdoptionWomanControl awc = pbs.adoptionWoman.GetComponent<AdoptionWomanControl>();
		if (record == null || awc.children.Length == 0 || awc.children[0] == null) {
			return;
		}
		NPCControl c = awc.children[0];
		c.gameObject.SetActive(true);
		c.isAdopted = true;
		c.isAdoptionWomanChild = false;
		c.loadNPC(record.ToCharArray(), 0);
		c.currentChildCommand = (NPCControl.childCommands)PlayerPrefs.GetInt("AdoptedChildCommand");
		c.loadChildLearning();
		pbs.adoptedChild = c.gameObject;
		pbs.childAdopted = true;
		c.initAdoptedChild(false);
	}

	/// <summary>
	/// The adopted child becomes the mayor, with its look and name.
	/// </summary>
	private void childSucceeds() {
		NPCControl child = pbs.adoptedChild.GetComponent<NPCControl>();
		char[] look = new char[16];
		child.cg.saveCG(look, 0);
		pbs.playerOPC.cg.loadCG(look, 0);
		string name = child.characterName;
		child.isAdopted = false;
		child.cg.isAdopted = false;
		child.gameObject.SetActive(false);
		pbs.childAdopted = false;
		pbs.adoptedChild = null;
		PlayerPrefs.SetBool("ChildAdopted", false);
		PlayerPrefs.DeleteKey("AdoptedChild");
		beginNewMayor(name);
	}

	void OnGUI () {
		float xoff = Screen.width / 1024f;
		float yoff = Screen.height / 600f;
		if (!pbs.ready || pbs.playIntro) {
			return;
		}
		if (mayorAdoptionScreenOn) {
			drawMayorAdoption(xoff, yoff);
		} else if (successionAdoptionScreenOn) {
			drawSuccession(xoff, yoff);
		} else if (childAdoptionScreenOn) {
			drawChildAdoption(xoff, yoff);
		} else if (mayorSummaryScreenOn) {
			drawMayorSummary(xoff, yoff);
		}
	}

	private void drawMayorAdoption(float xoff, float yoff) {
		Rect box = new Rect(Screen.width / 2 - 300 * xoff, Screen.height - 190 * yoff, 600 * xoff, 180 * yoff);
		GUI.Box(box, "");
		GUI.Label(new Rect(box.x + 20 * xoff, box.y + 10 * yoff, 560 * xoff, 30 * yoff),
			isSuccession ? "Choose the next mayor of the town." : "Choose the mayor of your new town.");
		CharacterGeneration.gender g = pbs.playerOPC.cg.npcGender;
		GUI.Label(new Rect(box.x + 20 * xoff, box.y + 45 * yoff, 560 * xoff, 30 * yoff),
			candidateNames[currentCandidate] + ", " + (g == CharacterGeneration.gender.MALE ? "a man" : "a woman") + " of " + MAYORSTARTAGE + ".");
		if (GUI.Button(new Rect(box.x + 20 * xoff, box.y + 100 * yoff, 80 * xoff, 60 * yoff), "<")) {
			showCandidate(currentCandidate - 1);
		}
		if (GUI.Button(new Rect(box.x + 500 * xoff, box.y + 100 * yoff, 80 * xoff, 60 * yoff), ">")) {
			showCandidate(currentCandidate + 1);
		}
		if (GUI.Button(new Rect(box.x + 180 * xoff, box.y + 100 * yoff, 240 * xoff, 60 * yoff), "Adopt this mayor")) {
			showCandidate(currentCandidate);
			beginNewMayor(candidateNames[currentCandidate]);
		}
	}

	private void drawSuccession(float xoff, float yoff) {
		Rect box = new Rect(Screen.width / 2 - 300 * xoff, Screen.height / 2 - 90 * yoff, 600 * xoff, 180 * yoff);
		GUI.Box(box, "");
		string name = pbs.adoptedChild.GetComponent<NPCControl>().characterName;
		GUI.Label(new Rect(box.x + 20 * xoff, box.y + 20 * yoff, 560 * xoff, 60 * yoff),
			"Your child " + name + " will be the new mayor.");
		if (GUI.Button(new Rect(box.x + 180 * xoff, box.y + 100 * yoff, 240 * xoff, 60 * yoff), "Continue")) {
			childSucceeds();
		}
	}

	private void drawChildAdoption(float xoff, float yoff) {
		AdoptionWomanControl awc = pbs.adoptionWoman.GetComponent<AdoptionWomanControl>();
		int rows = 0;
		for (int i = 0; i < awc.children.Length; i++) {
			if (awc.children[i] != null && awc.children[i].isAdoptionWomanChild) rows++;
		}
		Rect box = new Rect(Screen.width / 2 - 300 * xoff, 60 * yoff, 600 * xoff, (150 + 70 * rows) * yoff);
		GUI.Box(box, "");
		string title;
		if (pbs.childAdopted) {
			title = "You already have a child to look after.";
		} else if (rows == 0) {
			title = "There are no children to adopt right now.";
		} else {
			title = "Choose a child to adopt.";
		}
		GUI.Label(new Rect(box.x + 20 * xoff, box.y + 10 * yoff, 560 * xoff, 30 * yoff), title);
		float y = box.y + 50 * yoff;
		if (!pbs.childAdopted) {
			for (int i = 0; i < awc.children.Length; i++) {
				NPCControl c = awc.children[i];
				if (c == null || !c.isAdoptionWomanChild) continue;
				string who = c.characterName + ", " + (c.cg.npcGender == CharacterGeneration.gender.MALE ? "a boy" : "a girl") + " of " + (int)c.cg.age + ".";
				GUI.Label(new Rect(box.x + 20 * xoff, y + 15 * yoff, 360 * xoff, 30 * yoff), who);
				if (GUI.Button(new Rect(box.x + 400 * xoff, y, 180 * xoff, 60 * yoff), "Adopt")) {
					adoptChild(c);
					return;
				}
				y += 70 * yoff;
			}
		}
		if (GUI.Button(new Rect(box.x + 200 * xoff, y + 20 * yoff, 200 * xoff, 60 * yoff), rows == 0 || pbs.childAdopted ? "Close" : "Not now")) {
			childAdoptionScreenOn = false;
		}
	}

	private void drawMayorSummary(float xoff, float yoff) {
		int r = Mathf.Max(0, pbs.portraitGrabber.totalPortraits - 1);
		int[,] s = pbs.portraitGrabber.pmStats;
		string[] lines = new string[] {
			"Mayor " + pbs.hudcontrol.playerName.text,
			"Age: " + (int)pbs.playerOPC.cg.age,
			"Days played: " + pbs.getTotalDaysPlayed(),
			"Coins: " + pbs.hudcontrol.coins,
			"Coins earned: " + s[r, PortraitGrabber.TOTALEARNED],
			"Conversations: " + s[r, PortraitGrabber.TOTALCONVERSATIONS],
			"Favours done: " + s[r, PortraitGrabber.TOTALFAVORSCOMPLETED],
			"Bugs caught: " + s[r, PortraitGrabber.TOTALBUGSCAUGHT],
			"Trees felled: " + s[r, PortraitGrabber.TOTALTREESFELLED]
		};
		Rect box = new Rect(Screen.width / 2 - 250 * xoff, 40 * yoff, 500 * xoff, (lines.Length * 34 + 110) * yoff);
		GUI.Box(box, "");
		for (int i = 0; i < lines.Length; i++) {
			GUI.Label(new Rect(box.x + 20 * xoff, box.y + (15 + 34 * i) * yoff, 460 * xoff, 30 * yoff), lines[i]);
		}
		if (GUI.Button(new Rect(box.x + 150 * xoff, box.y + box.height - 80 * yoff, 200 * xoff, 60 * yoff), "Close")) {
			mayorSummaryScreenOn = false;
		}
	}
}

using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// Mrs Mottershead's first-steps tutorial. Each action point is one short message; talk points
/// move on once their message has been shown, the others wait for the player to do what they ask
/// (setActionComplete) or, for the town hall point, to go inside the town hall. Tapping her
/// repeats the current message. She also gives a one-off hint for each tool the first time it is
/// picked. Progress is kept under "MMTutorialPoint" and "MMHouseTutorialPhase".
/// </summary>
public class MrsMottersheadControl : MonoBehaviour {

	/// <summary>What the player must do to finish an action point. NONE points only talk.</summary>
	public enum playerRequiredActions {NONE, PULLWEED, CUTGRASS, DIGBURIED, PLACEHOUSE};

	/// <summary>The house part of the tutorial ends at this phase; from 13 on it counts as done.</summary>
	private const int HOUSETUTORIALDONE = 14;

	// The action point that waits for the player to enter the town hall; the house part starts
	// there.
	private const int TOWNHALLPOINT = 5;
	private const float MESSAGETIME = 6.0f;

	public PlayerBehaviourScript pbs;
	/// <summary>Her head, drawn beside the menus' text.</summary>
	public Texture headdir;

	public bool tutorialOn;
	public int tutorialActionPoint;
	public int houseTutorialPhase;
	/// <summary>True while she is talking the player through a point.</summary>
	public bool holdPlayer;

	private string[] tutorialMessages = new string[] {
		"Welcome, Mayor! I am Mrs Mottershead, and I will help you get started.",
		"Tap the ground to walk around your town.",
		"Weeds spoil the town. Tap a weed to pull it up.",
		"Well done! Now find the machete and cut some long grass.",
		"Something is buried nearby. Find the shovel and dig it up.",
		"Come and see me in the Town Hall about a home of your own.",
		"When you have a deed, place your house on a free plot.",
		"Your house is being built. Enjoy your town, Mayor!"
	};

	private playerRequiredActions[] tutorialActions = new playerRequiredActions[] {
		playerRequiredActions.NONE,
		playerRequiredActions.NONE,
		playerRequiredActions.PULLWEED,
		playerRequiredActions.CUTGRASS,
		playerRequiredActions.DIGBURIED,
		playerRequiredActions.NONE,
		playerRequiredActions.PLACEHOUSE,
		playerRequiredActions.NONE
	};

	// Net, shovel, machete, pickaxe, axe: the tool numbers the player's tool code passes.
	private string[] toolMessages = new string[] {
		"Tap a bug to swing the net and catch it.",
		"Tap the ground to dig a hole. Tap a hole to fill it in.",
		"Tap long grass to cut it with the machete.",
		"Tap a rock to break it with the pickaxe.",
		"Tap a tree to chop it with the axe."
	};

	private bool messageShown;
	private float messageEndTime;

	void Update () {
		if (!tutorialOn) {
			return;
		}
		if (!pbs.ready || pbs.playIntro || pbs.cutsceneOn || pbs.speechDialogOn) {
			return;
		}
		if (pbs.mayorAdoptionControl.mayorAdoptionScreenOn || pbs.mayorAdoptionControl.gameStartDelay > Time.time) {
			return;
		}
		if (!messageShown) {
			showCurrentMessage();
			return;
		}
		// Talk points move on once read; the town hall point waits for initInsideTownHall.
		if (tutorialActions[tutorialActionPoint] == playerRequiredActions.NONE && tutorialActionPoint != TOWNHALLPOINT) {
			if (Time.time > messageEndTime) {
				nextActionPoint();
			}
		} else if (Time.time > messageEndTime) {
			holdPlayer = false;
		}
	}

	/// <summary>
	/// Reads the saved progress. A game without any starts the tutorial from the beginning.
	/// </summary>
	public void loadTutorial() {
		tutorialActionPoint = PlayerPrefs.GetInt("MMTutorialPoint");
		houseTutorialPhase = PlayerPrefs.GetInt("MMHouseTutorialPhase");
		tutorialOn = tutorialActionPoint < tutorialMessages.Length;
		if (!tutorialOn) {
			houseTutorialPhase = HOUSETUTORIALDONE;
		}
		messageShown = false;
		holdPlayer = false;
	}

	/// <summary>
	/// The first time a tool is picked, a hint on how to use it.
	/// </summary>
	public void showTutorialMessage(int tool) {
		if (tool < 0 || tool >= toolMessages.Length) {
			return;
		}
		if (PlayerPrefs.GetBool("MMToolHint" + tool)) {
			return;
		}
		PlayerPrefs.SetBool("MMToolHint" + tool, true);
		pbs.hudcontrol.showMessage(toolMessages[tool], MESSAGETIME);
	}

	/// <summary>
	/// The player did something the tutorial may be waiting for.
	/// </summary>
	public void setActionComplete(playerRequiredActions action) {
		if (!tutorialOn || action == playerRequiredActions.NONE) {
			return;
		}
		if (tutorialActions[tutorialActionPoint] == action) {
			Debug.Log("Tutorial action complete: " + action);
			nextActionPoint();
		}
	}

	/// <summary>
	/// The player has come into the town hall.
	/// </summary>
	public void initInsideTownHall() {
		if (tutorialOn && tutorialActionPoint == TOWNHALLPOINT) {
			nextActionPoint();
		}
	}

	/// <summary>
	/// Back outside during the tutorial: the current message is shown again.
	/// </summary>
	public void resetOutside() {
		messageShown = false;
	}

	/// <summary>
	/// A tap on her repeats the current message. True when the tap was hers.
	/// </summary>
	public bool tapToRepeat() {
		if (!Input.GetMouseButtonUp(0) || pbs.speechDialogOn || !messageShown) {
			return false;
		}
		if (pbs.testTapOnObject(transform.position, 3f) == -1f) {
			return false;
		}
		showCurrentMessage();
		return true;
	}

	private void showCurrentMessage() {
		pbs.hudcontrol.showMessage(tutorialMessages[tutorialActionPoint], MESSAGETIME);
		messageShown = true;
		messageEndTime = Time.time + MESSAGETIME;
		holdPlayer = true;
	}

	private void nextActionPoint() {
		tutorialActionPoint++;
		messageShown = false;
		holdPlayer = false;
		if (tutorialActionPoint >= tutorialMessages.Length) {
			tutorialOn = false;
			houseTutorialPhase = HOUSETUTORIALDONE;
		} else if (tutorialActionPoint >= TOWNHALLPOINT) {
			// The house part: 1 on the way to the town hall, then one phase per point.
			houseTutorialPhase = tutorialActionPoint - TOWNHALLPOINT + 1;
		}
		PlayerPrefs.SetInt("MMTutorialPoint", tutorialActionPoint);
		PlayerPrefs.SetInt("MMHouseTutorialPhase", houseTutorialPhase);
	}
}

using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// Moves a character along the path the pathfinder found for it, turns it towards where it is
/// going and plays its idle, walk, run and action clips. On the player it also passes the game's
/// walkability changes to the pathfinder and keeps the saved character (appearance and misc totals).
/// </summary>
public class ObjectPathController : MonoBehaviour {

	// Callers treat (int)playerAnimationType <= 8 as "not busy with a tool", so the tool actions
	// start at 9.
	public enum animationType {
		IDLE = 0,
		WALK = 1,
		RUN = 2,
		SKID = 3,
		SNEAKUPWITHNET = 4,
		RUNTHENSWIPE = 5,
		CLIMBINTOBED = 6,
		CLIMBINTOBED2 = 7,
		DIG = 9,
		FILLHOLE = 10,
		PULLWEED = 11,
		USEAXE = 12,
		USEMACHETE = 13,
		USEPICKAXE = 14,
		USEWATERINGCAN = 15
	}

	// Passed as the cost of walkable cells by updateAllGraphs, like the 1 the other callers pass.
	public enum task {
		PATROLLING = 1
	}

	// miscData indices
	public static int TOTALTREESCHOPPED = 0;
	public static int TOTALGRASSCHOPPED = 1;
	public static int TOTALTREASURESFOUND = 2;
	public static int TOTALMINERALSFOUND = 3;
	public static int TOTALCOMMONINSECTSCAUGHT = 4;
	public static int TOTALUNCOMMONINSECTSCAUGHT = 5;
	public static int TOTALRAREINSECTSCAUGHT = 6;
	public static int TOTALPLANTSPECIESBRED = 7;
	private static int TOTALMISCDATA = 8;

	public PlayerBehaviourScript pbs;
	public CharacterGeneration cg;
	public GameObject playerhead;

	public float speed = 5.0f;
	public float height = 0.0f;
	public int beginMove = 0;
	public bool canMove = true;
	public bool forceStop = false;
	public bool noTurn = false;
	public bool ignoreIdle = false;
	public bool pathControllerActive = true;
	public bool noPathFound = false;
	public bool playerTargetReached = true;
	public bool playershouldrun = false;
	public bool playerWasRunning = false;
	public bool thisobjectselected = false;
	public bool testingDoubleTap = false;

	public Vector3 pathTarget;
	public int[] pathBank = new int[4000];
	public int[] pathLocation = new int[1];
	public int[] pathLength = new int[1];

	public animationType playerAnimationType = animationType.IDLE;
	public animationType playerAnimationTypeToPlay = animationType.IDLE;

	public int[] miscData = new int[TOTALMISCDATA];

	private bool followingPath = false;
	private bool idleHeldBack = false;
	private bool characterLoaded = false;
	private float turnSpeed = 10.0f;

	void Start () {
		height = transform.position.y;
	}

	void Update () {
		// The player's saved character is read once the game's load has finished.
		if (thisobjectselected && !characterLoaded && pbs != null && pbs.ready) {
			loadCharacter();
		}

		if (!pathControllerActive) {
			return;
		}

		if (beginMove == 1) {
			beginMove = 0;
			followingPath = true;
		}

		if (followingPath) {
			followPath();
		}

		updateAnimation();

		// the player stands at height (raised while climbing into bed)
		if (thisobjectselected) {
			Vector3 pos = transform.position;
			pos.y = height;
			transform.position = pos;
		}
	}

	private void followPath() {
		if (!canMove) {
			followingPath = false;
			return;
		}
		if (forceStop) {
			followingPath = false;
			if (isMovementAnimation(playerAnimationTypeToPlay)) {
				playerAnimationTypeToPlay = animationType.IDLE;
			}
			return;
		}

		Vector3 pos = transform.position;
		Vector3 next = pbs.pfc.getNextPathPoint(pathBank, pathLocation, pathLength, pos);
		bool lastStretch = pathLocation[0] > pathLength[0];
		if (lastStretch) {
			next = finalPoint(pos);
		}

		Vector3 dir = next - pos;
		dir.y = 0f;
		float dist = dir.magnitude;
		float step = speed * Time.deltaTime;

		if (lastStretch && dist <= step) {
			pos.x = next.x;
			pos.z = next.z;
			transform.position = pos;
			// the walk, or run, is over
			playershouldrun = false;
			playerWasRunning = false;
			setTargetReached();
			// the player has walked to where a tool is to be used: it is used now
			if (thisobjectselected) {
				if (pbs.digPending) {
					pbs.initiateDigOrFill();
				}
				if (pbs.machetePending) {
					pbs.initiateMachete();
				}
				if (pbs.pickaxePending) {
					pbs.initiatePickaxe();
				}
				if (pbs.axePending) {
					// initiateAxe clears the pickaxe's flag, not this one
					pbs.axePending = false;
					pbs.initiateAxe();
				}
				if (pbs.netPending) {
					pbs.initiateNet();
				}
			}
			return;
		}

		if (dist > 0.0001f) {
			if (!noTurn) {
				RotateTowards(dir);
			}
			pos += dir * (Mathf.Min(step, dist) / dist);
			transform.position = pos;
		}

		if (!isActionAnimation(playerAnimationTypeToPlay)) {
			if (playershouldrun) {
				playerAnimationTypeToPlay = animationType.RUN;
			} else if (thisobjectselected && pbs.playerHasNet) {
				playerAnimationTypeToPlay = animationType.SNEAKUPWITHNET;
			} else {
				playerAnimationTypeToPlay = animationType.WALK;
			}
		}
	}

	// The path ends on the centre of the target's cell; the tapped point in that cell is the end.
	private Vector3 finalPoint(Vector3 pos) {
		int n = pathLength[0];
		if (n <= 0) {
			return pos;
		}
		Vector3 lastPoint = new Vector3(pathBank[n * 2 - 2], pos.y, pathBank[n * 2 - 1]);
		Vector3 d = pathTarget - lastPoint;
		d.y = 0f;
		if (d.magnitude <= 1.5f && pbs.pfc.getWalkable(pathTarget)) {
			Vector3 p = pathTarget;
			p.y = pos.y;
			return p;
		}
		return lastPoint;
	}

	/// <summary>
	/// Ends the current walk where the character stands. A walk or run clip gives way to idle;
	/// an action clip set by the caller is left to play.
	/// </summary>
	public void setTargetReached() {
		followingPath = false;
		beginMove = 0;
		playerTargetReached = true;
		testingDoubleTap = false;
		pathLocation[0] = pathLength[0] + 1;
		if (isMovementAnimation(playerAnimationTypeToPlay)) {
			playerAnimationTypeToPlay = animationType.IDLE;
		}
	}

	/// <summary>
	/// Moves the character by velocity (units per second) for this frame, on x and z.
	/// </summary>
	public void move(Vector3 velocity) {
		Vector3 pos = transform.position;
		pos.x += velocity.x * Time.deltaTime;
		pos.z += velocity.z * Time.deltaTime;
		transform.position = pos;
	}

	public void RotateTowards(Vector3 direction) {
		RotateTowards2(direction, turnSpeed);
	}

	/// <summary>
	/// Turns the character towards direction (on x and z), rotationSpeed times the frame time of the
	/// way per call; a speed at or above the frame rate turns it at once.
	/// </summary>
	public void RotateTowards2(Vector3 direction, float rotationSpeed) {
		direction.y = 0f;
		if (direction.sqrMagnitude < 0.000001f) {
			return;
		}
		Quaternion target = Quaternion.LookRotation(direction);
		transform.rotation = Quaternion.Slerp(transform.rotation, target, Mathf.Clamp01(rotationSpeed * Time.deltaTime));
	}

	private static bool isMovementAnimation(animationType t) {
		return t == animationType.WALK || t == animationType.RUN || t == animationType.SNEAKUPWITHNET;
	}

	// Clips that play once: tools, the net swing, the skid and climbing into bed.
	private static bool isActionAnimation(animationType t) {
		return t != animationType.IDLE && !isMovementAnimation(t);
	}

	private string clipName(animationType t) {
		switch (t) {
		case animationType.IDLE:
			if (thisobjectselected && pbs != null && pbs.playerHasNet) {
				return "idlewithnet";
			}
			return "idlemove";
		case animationType.WALK: return "walk";
		case animationType.RUN: return "run";
		case animationType.SKID: return "skid";
		case animationType.SNEAKUPWITHNET: return "sneakupwithnet";
		case animationType.RUNTHENSWIPE: return "swingnet";
		case animationType.CLIMBINTOBED: return "bed";
		case animationType.CLIMBINTOBED2: return "bed2";
		case animationType.DIG: return "dig";
		case animationType.FILLHOLE: return "fillhole";
		case animationType.PULLWEED: return "pullweed";
		case animationType.USEAXE: return "useaxe";
		case animationType.USEMACHETE: return "usemachete";
		case animationType.USEPICKAXE: return "usepickaxe";
		case animationType.USEWATERINGCAN: return "usewateringcan";
		}
		return "idlemove";
	}

	private Animation getAnimation() {
		if (cg != null) {
			return cg.GetComponent<Animation>();
		}
		return GetComponent<Animation>();
	}

	// Plays playerAnimationTypeToPlay when it changes. An action clip that has run out hands back
	// to idle, so callers see the character free again.
	private void updateAnimation() {
		Animation anim = getAnimation();
		if (anim == null) {
			playerAnimationType = playerAnimationTypeToPlay;
			return;
		}

		if (playerAnimationType == playerAnimationTypeToPlay && isActionAnimation(playerAnimationType)) {
			if (!anim[clipName(playerAnimationType)].enabled) {
				playerAnimationTypeToPlay = animationType.IDLE;
			}
		}

		if (playerAnimationTypeToPlay != playerAnimationType || (idleHeldBack && !ignoreIdle)) {
			// the axe swing is over: the axe can be swung again
			if (playerAnimationType == animationType.USEAXE && playerAnimationTypeToPlay != animationType.USEAXE && thisobjectselected) {
				pbs.usingAxe = false;
			}
			playerAnimationType = playerAnimationTypeToPlay;
			idleHeldBack = false;
			if (playerAnimationType == animationType.IDLE && ignoreIdle) {
				// played once ignoreIdle is cleared
				idleHeldBack = true;
				return;
			}
			string clip = clipName(playerAnimationType);
			// idle, walk and run go round until something else is played
			if (!isActionAnimation(playerAnimationType)) {
				anim[clip].wrapMode = WrapMode.Loop;
			}
			anim.CrossFade(clip);
		}
	}

	public bool getWalkable(Vector3 pos) {
		return pbs.pfc.getWalkable(pos);
	}

	public bool getFreeArea(Bounds b) {
		return pbs.pfc.getFreeArea(b);
	}

	/// <summary>
	/// Makes the cells in the box (centre and size, x and z) walkable with cost, or blocked.
	/// </summary>
	public void updateAllGraphs(Vector3 center, Vector3 size, bool walkable, int cost) {
		pbs.pfc.updateNodes(center, size, walkable, cost);
	}

	public void updateAllGraphs(Vector3 center, Vector3 size, bool walkable, task t) {
		updateAllGraphs(center, size, walkable, (int)t);
	}

	/// <summary>
	/// Saves the cells in the box that an updateAllGraphs with the same walkable would change, for
	/// pfc.restoreNodes.
	/// </summary>
	public void updateAllGraphsSave(Vector3 center, Vector3 size, bool walkable) {
		pbs.pfc.saveNodes(center, size, walkable);
	}

	/// <summary>
	/// Finds the character model and its head, and puts on the default face.
	/// </summary>
	public void initFaces() {
		if (cg == null) {
			cg = GetComponentInChildren<CharacterGeneration>();
		}
		if (cg == null) {
			return;
		}
		cg.setFace(0);
		if (playerhead == null) {
			playerhead = cg.npcHead.transform.gameObject;
		}
	}

	/// <summary>
	/// Sets a misc total; a negative value counts one more.
	/// </summary>
	public void setMiscData(int index, int value) {
		if (value < 0) {
			miscData[index]++;
		} else {
			miscData[index] = value;
		}
	}

	public void saveCharacter() {
		// Nothing saved must be overwritten before it was read back.
		if (!characterLoaded) {
			loadCharacter();
		}
		for (int i = 0; i < TOTALMISCDATA; i++) {
			PlayerPrefs.SetInt("MiscData" + i, miscData[i]);
		}
		if (cg != null) {
			char[] data = new char[4096];
			int len = cg.saveCG(data, 0);
			PlayerPrefs.SetString("PlayerCharacter", new string(data, 0, len));
		}
	}

	private void loadCharacter() {
		characterLoaded = true;
		for (int i = 0; i < TOTALMISCDATA; i++) {
			miscData[i] = PlayerPrefs.GetInt("MiscData" + i);
		}
		string str = PlayerPrefs.GetString("PlayerCharacter");
		if (str != null && str.Length > 0 && cg != null) {
			cg.loadCG(str.ToCharArray(), 0);
		}
	}
}

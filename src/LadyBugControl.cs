/*
 * Moves a beetle that wanders, pauses and flees. Update waits for pbs.ready, then drops
 * non-exhibit beetles at a random plant landing point. Beyond 50 units from the camera, a beetle
 * does nothing. Exhibit beetles hover near their start while their museum entry is tapped. Others
 * either stay hidden once caught, back off and then fly along their heading when escaping, or walk
 * between random points with pauses. setEscape starts fleeing when the beetle leaves the pocket or
 * a player without a net comes near; it picks an open-area target away from the player and
 * searches a path to it.
 */
using UnityEngine;

public class LadyBugControl : MonoBehaviour {

	public PlayerBehaviourScript pbs;
	public GameObject treeBeetleObject;
	public GameObject treeBeetleShadow;
	public AllInsectControl aic;

	//Our avoidance distance from the player
	public float proximity = 6f;

	//bool to toggle our state for pausing from escaping
	private bool escape = false;
	private bool backOffTree;

	//Our escape maxspeed
	public float escapeMaxSpeed = 6f;
	//How random do we want this to be
	public float range = 10f;

	//Current move speed
	private float moveSpeed;

	//When we should repath next
	private float thisRepathRate;
	//Our current target
	private GameObject thisTarget;
	private GameObject originalTarget;

	public int id;
	public bool onFlower;

	private Vector3 backOffPos = Vector3.zero;
	private Vector3 gotoPosition = Vector3.zero;
	private float holdPosition;
	private float waitForUnCollide;
	private bool ready;
	public bool isExhibit;
	private Vector3 exhibitMoveTo = Vector3.zero;
	private float exhibitMoveTime;

	private Vector3 treeBeetleStart = Vector3.zero;

	// Use this for initialization
	void Start () {
		treeBeetleObject.GetComponent<Animation>()["Idle"].speed = 1f;
		treeBeetleObject.GetComponent<Animation>()["Flying"].speed = 4f;
		treeBeetleObject.GetComponent<Animation>().Play ("Idle");

		if (isExhibit) {
			treeBeetleStart = transform.position;
			treeBeetleStart.y = treeBeetleStart.y;
			transform.position = treeBeetleStart;
		}

		// Until the first target is chosen, the walk loop aims at the current position.
		gotoPosition = transform.position;

		if (Random.value < 0.5f) {
			onFlower = true;
		}
		onFlower = false;

		if (!onFlower) {
			Quaternion rot = treeBeetleObject.transform.rotation;
			Vector3 rota = rot.eulerAngles;
			rota.x = 0;
			rot.eulerAngles = rota;
			treeBeetleObject.transform.rotation = rot;
			moveSpeed = 1f;
		}

		controller = transform.GetComponent<CharacterController> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (!ready) {
			if (pbs.ready) {
				if (!isExhibit) {
					Vector3 v3;
					float holdY;

					v3 = pbs.plantControl.pickRandomPlantLandingPoint (Vector3.zero, 150f);
					holdY = v3.y;
					// The root sits at height 0.3. The landing height is applied only as a model
					// offset when onFlower is set.
					v3.y = 0.3f;
					transform.position = v3;

					if (onFlower) {
						v3.y = holdY;
						v3.x = 0f;
						v3.z = 0f;
						treeBeetleObject.transform.localPosition = v3;
					}

					gotoPosition = transform.position;
				}
				ready = true;
			}
			return;
		}

		float cameraDist = pbs.getCameraDistance (transform.position);

		if (cameraDist > 50f) {
			return;
		}

		if (isExhibit) {
			// tapped[id] holds the time until which the exhibit stays animated.
			if (pbs.museumCollections.tapped [id] > Time.time) {
				if (exhibitMoveTo == Vector3.zero || exhibitMoveTime < Time.time) {
					// A new target is picked within ±0.5 of the start on x and z every 0.5 to 1
					// second.
					exhibitMoveTo = treeBeetleStart + new Vector3 (-0.5f + (Random.value * 1f), 0f, -0.5f + (Random.value * 1f));
					exhibitMoveTime = Time.time + 0.5f + (Random.value * 0.5f);
				}
				treeBeetleObject.GetComponent<Animation> ().Play ("Flying");
				// A fraction of 0.1 moves the beetle a tenth of the remaining way each frame.
				transform.position = Vector3.Slerp (transform.position, exhibitMoveTo, 0.1f);
				treeBeetleObject.transform.localPosition = Vector3.Slerp (treeBeetleObject.transform.localPosition, new Vector3 (0f,2f,0f), 0.1f);
				RotateTowards (exhibitMoveTo - treeBeetleObject.transform.position, 5f);
			} else {
				treeBeetleObject.transform.position = Vector3.Slerp (treeBeetleObject.transform.position, treeBeetleStart, 0.1f);
				treeBeetleObject.transform.localPosition = Vector3.Slerp (treeBeetleObject.transform.localPosition, new Vector3 (0f,0f,0f), 0.1f);
				if (treeBeetleObject.transform.localPosition.y < 0.1f) {
					treeBeetleObject.GetComponent<Animation> ().CrossFade ("Idle");
				}
			}

			float setScale = 0.3f;
			transform.localScale = new Vector3 (setScale, setScale, setScale);

			Quaternion rot = treeBeetleObject.transform.rotation;
			Vector3 rota = rot.eulerAngles;
			rota.x = 0;
			rot.eulerAngles = rota;
			treeBeetleObject.transform.rotation = rot;

			return;
		}

		// About 1 at 60 fps, so the lerps below move roughly 1/30 of the way per frame.
		float timeVal = Time.smoothDeltaTime * 60f;

		// setEscape(true) sets backOffTree again, so the false here only holds until that call.
		if (aic.getInsectOutOfPocket (id)) {
			aic.setInsectTrueYPos (id, treeBeetleObject.transform.position.y);
			moveSpeed = 2f;
			backOffTree = false;
			Vector3 tvec = treeBeetleObject.transform.position;
			tvec.y = 2f;
			treeBeetleObject.transform.position = tvec;
			setEscape (true);
		} else if (aic.getInsectCaught (id)) {
			treeBeetleObject.transform.localPosition = Vector3.zero;
			treeBeetleShadow.SetActive (false);
			return;
		}

		// Only a player without a net scares the beetle, and only within proximity units while it
		// is not already escaping.
		if (!pbs.playerHasNet && !escape && Vector3.Distance (pbs.player.transform.position, transform.position) < proximity) {
			setEscape (true);
			return;
		}

		if (backOffTree) {
			// Backing off slides the beetle toward a point 3 units along -z and lifts the model
			// toward height 6. It ends within 0.5 of that point.
			transform.position = Vector3.Lerp (transform.position, backOffPos, timeVal / 30f);

			Vector3 treeVec = treeBeetleObject.transform.position;
			treeVec.y = 6f;
			treeBeetleObject.transform.position = Vector3.Lerp (treeBeetleObject.transform.position, treeVec, timeVal / 30f);


			if (Vector3.Distance (transform.position, backOffPos) < 0.5f) {
				backOffTree = false;
				thisRepathRate = 0f;
			}
		} else if (escape) {
			Vector3 screenPos;
			screenPos = pbs.maincamera.WorldToScreenPoint (transform.position);
			// Despawns when more than 40 pixels past the left or right edge or below the bottom;
			// the top is not tested.
			if (screenPos.x < -40f || screenPos.x > Screen.width + 40 || screenPos.y < -40f) {
				aic.despawnInsect (id);
			}

			RotateTowards (targetDirection, 2f);
			Vector3 pos = transform.position;
			float rot = transform.rotation.eulerAngles.y;
			// A unit vector along the current yaw, so yaw 90 gives (1, 0, 0).
			pos.x = (Mathf.Sin (rot * (Mathf.PI / 180f)) * 1f);
			pos.y = 0f;
			pos.z = (Mathf.Cos (rot * (Mathf.PI / 180f)) * 1f);

			Vector3 newpos3 = transform.position;
			newpos3.y = treeBeetleObject.transform.position.y;
			
			Ray ray = new Ray (newpos3, pos);
			RaycastHit hit;
			bool raycastHit = false;
			
			if (Physics.Raycast (ray, out hit)) {
				raycastHit = true;
			}
			
			
			// An obstacle within 5 units makes the beetle re-aim at a random nearby point, at most
			// once every 0.25 seconds. Between re-aims it keeps flying.
			if (hit.distance < 5f) {
				if (raycastHit) {
					if (waitForUncollide < Time.time) {
						getGotoPosition (transform.position);
						targetDirection = gotoPosition - transform.position;
						waitForUncollide = Time.time + 0.25f;
					} else {
						raycastHit = false;
					}
				}
			} else {
				raycastHit = false;
			}
			
			if (!raycastHit) {
				// moveSpeed 2 after leaving the pocket gives 10 units per second.
				transform.position +=  pos * moveSpeed * Time.deltaTime * 5f;
			}
		} else if (onFlower) {
		} else {
			// A positive holdPosition is a pause that lasts until that time.
			if (holdPosition > 0f) {
				treeBeetleObject.GetComponent<Animation>()["Idle"].speed = 1f;
				if (Time.time > holdPosition) {
					holdPosition = 0f;
					getGotoPosition (transform.position);
					waitForUnCollide = Time.time + 2f;
					treeBeetleObject.GetComponent<Animation>().Play ("Walk");
				}
			} else {
				moveSpeed = 1f;
				Vector3 pos = transform.position;
				float rot = transform.rotation.eulerAngles.y;
				// A point 5 units ahead; it is normalised below, so only the heading matters.
				pos.x += (Mathf.Sin (rot * (Mathf.PI / 180f)) * 5f);
				pos.z += (Mathf.Cos (rot * (Mathf.PI / 180f)) * 5f);
				treeBeetleObject.GetComponent<Animation>()["Walk"].speed = moveSpeed * 3f;

				RotateTowards (gotoPosition - transform.position, moveSpeed);

				Vector3 movevec = pos - transform.position;
				movevec.Normalize ();

				// SimpleMove applies gravity itself; moveSpeed 1 gives 2 units per second.
				controller.SimpleMove (movevec * moveSpeed * 2f);

				if (Vector3.Distance (transform.position, gotoPosition) < 2) {
					if (escape) {
						holdPosition = Time.time + 0.25f;
					} else {
						holdPosition = Time.time + 2f;
						treeBeetleObject.GetComponent<Animation>().Play ("Idle");
					}
				}

				// Side hits only count after the grace time set when the walk resumed. A hit
				// pauses the beetle, and it then picks a new target.
				if ((controller.collisionFlags & CollisionFlags.Sides) != 0) {
					if (Time.time > waitForUnCollide) {
						holdPosition = Time.time + 2f;
					}
				}
			}
		}
	}

	/// <summary>
	/// Both callers pass true, so every escape starts by backing off.
	/// </summary>
	private void setEscape (bool onTree) {
		escape = true;
		treeBeetleObject.GetComponent<Animation>().Play ("Flying");

		Quaternion rot = treeBeetleObject.transform.rotation;
		Vector3 rota = rot.eulerAngles;
		rota.x = 0;
		rot.eulerAngles = rota;
		treeBeetleObject.transform.rotation = rot;

		getEscapeTargetVector ();
		doSearchPath();

		Vector3 iopos1 = transform.position;
		iopos1.z -= 3;
		backOffPos = iopos1;

		thisRepathRate = Time.time + 2f;

		if (onTree) {
			backOffTree = true;
		}
	}

	/// <summary>
	/// Slerps by rotspeed*deltaTime, about 3.3 percent per frame for speed 2 at 60 fps, and keeps
	/// only yaw so the beetle stays level.
	/// </summary>
	private void RotateTowards (Vector3 dir, float rotspeed) {
		Quaternion rot;
		Quaternion target;

		rot = transform.rotation;
		target = Quaternion.LookRotation (dir);

		rot = Quaternion.Slerp (rot, target, rotspeed * Time.deltaTime);
		Vector3 rotVec;
		rotVec = rot.eulerAngles;
		rotVec.z = 0;
		rotVec.x = 0;
		rot = Quaternion.Euler (rotVec);
		transform.rotation = rot;
	}

	/// <summary>
	/// Points from the beetle toward a spot 10 units +z of the player. The vector is normalised,
	/// scaled to 20 and negated, so the open area is sought away from the player within 80.
	/// </summary>
	private void getEscapeTargetVector() {
		Vector3 playerpos = pbs.player.transform.position;

		float vx = playerpos.x - transform.position.x;
		float vz = playerpos.z + 10f - transform.position.z;

		Vector3 avec = new Vector3 (vx, playerpos.y, vz);
		avec.Normalize ();
		avec *= 20f;

		pathTarget = pbs.findRandomOpenAreaPosition (-avec, 80f);
	}

	private void getGotoPosition (Vector3 startPos) {
		gotoPosition = transform.position;
		// Random within ±range on x and z; with range 10 the spread is 20 units.
		gotoPosition.x = gotoPosition.x - range + (Random.value * range * 2f);
		gotoPosition.z = gotoPosition.z - range + (Random.value * range * 2f);
	}

	//The position we are currently pathing to
	public Vector3 pathTarget;
	private Vector3 targetDirection;
	
	private bool noPathFound;
	/// <summary>
	/// Buffers filled by pbs.pfc.FindPath and read by getNextPathPoint; the one-element arrays
	/// carry the current index and the length.
	/// </summary>
	private int[] pathBank = new int[4000];
	private int[] pathLocation = new int[1];
	private int[] pathLength = new int[1];

	private CharacterController controller;
	private float waitForUncollide;
	private bool doSearchPath() {
		
		noPathFound = false;

		// Targets more than 50 units away are rejected without a search.
		if (Vector3.Distance (transform.position, pathTarget) > 50f) {
			noPathFound = true;
			return false;
		}

		int returnVal = pbs.pfc.FindPath (pathBank, pathLocation, pathLength, transform.position.x, transform.position.z, pathTarget.x, pathTarget.z);
		if (returnVal == 1)
			return true;
		
		noPathFound = true;
		Debug.Log ("No path found from " + transform.position + " to " + pathTarget);
		return false;
	}

	/// <summary>
	/// Returns zero while no path exists. Otherwise it sets targetDirection toward the next path
	/// point and scales the offset by 7.5.
	/// </summary>
	private Vector3 CalculateVelocity (Vector3 currentPos) {
		float speed = 5f;

		if (noPathFound)
			return Vector3.zero;

		Vector3 vel = pbs.pfc.getNextPathPoint (pathBank, pathLocation, pathLength, transform.position);;
		targetDirection = vel - currentPos;

		return (vel - currentPos) * speed * 1.5f;
	}
}

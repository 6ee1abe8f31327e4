/*
 * Drives one catchable bee. The root moves on the ground, and the beeObject child carries height,
 * wobble and tilt. Update waits for pbs.ready and places the bee. After that it runs one of three
 * modes: museum exhibit (hovers only while tapped), caught (hidden), or free flight. In free
 * flight the bee follows pbs.pfc paths toward plant landing points, or random points in a swarm
 * area. Now and then it lands on a flower for 1 to 4 seconds. It flees and despawns off screen
 * when a player without a net comes near.
 */
using UnityEngine;


public class BeeControl : MonoBehaviour {
	
	public bool isSwarm = false;
	/// <summary>
	/// swarmPos is the swarm bee's start and fallback target. swarmPosCentral is the centre of its
	/// 20-unit wander area.
	/// </summary>
	public Vector3 swarmPos;
	public Vector3 swarmPosCentral;
	
	public PlayerBehaviourScript pbs;
	public GameObject beeObject;
	public GameObject beeShadow;
	public AllInsectControl aic;

	bool escape = false;
	bool backOffTree = false;
	
	/// <summary>
	/// Scales each frame's forward step. It eases toward beeCurrentSpeed, or climbs toward
	/// escapeMaxSpeed while escaping.
	/// </summary>
	float moveSpeed = 0;
	public float proximity = 6;
	public float escapeMaxSpeed = 6;
	public float normalMaxSpeed = 3;
	float beeCurrentSpeed = 1;
	/// <summary>
	/// Holds the Time.time at which the next target and path are chosen, not a rate.
	/// </summary>
	float thisRepathRate = 0;
	
	public float range = 10;
	
	public int id;
	public bool onFlower = false;
	float holdPosition = 0;
	float waitForUnCollide = 0;
	
	Vector3 backOffPos = Vector3.zero;
	Vector3 gotoPosition = Vector3.zero;
	
	bool ready = false;
	
	bool landOnFlower = false;
	float onFlowerTime = 0;
	
	float vMove = 0;
	float oscillateAmount = 1;
	
	float timeToNextHover = 0;
	bool hover = false;
	
	public bool isExhibit = false;
	float exhibitMoveTime = 0;
	Vector3 exhibitMoveTo = Vector3.zero;
	Vector3 exhibitYMoveTo;
	Vector3 beeStart = Vector3.zero;
	Vector3 eMove = Vector3.zero;
	Vector3 eMove2 = Vector3.zero;
	
	public Vector3 pathTarget;
	
	/// <summary>
	/// Path state passed to pbs.pfc.FindPath and getNextPathPoint on each call. The bee keeps no
	/// other record of its route.
	/// </summary>
	int[] pathBank = new int[4000];
	int[] pathLocation = new int[1];
	int[] pathLength = new int[1];
	
	Vector3 targetDirection;
	
	bool noPathFound = false;
	
	void Start () {

		beeObject.GetComponent<Animation>()["Idle"].speed = 1.0f;
		// Wings play four times faster than the idle clip.
		beeObject.GetComponent<Animation>()["Flying"].speed = 4.0f;
		beeObject.GetComponent<Animation>().Play("Flying");
		
		beeStart = transform.position;
		transform.position = beeStart;
		
		getGotoPosition(transform.position);

		if (onFlower == false) {
			Quaternion temp = beeObject.transform.rotation;
			Vector3 temp2 = temp.eulerAngles;
			
			temp2.x = 0;
			
			temp.eulerAngles = temp2;
			beeObject.transform.rotation = temp;
			
			moveSpeed = 1;
		}
	}
	
	void Update () {
		
		// Nothing moves until pbs.ready. On the first ready frame, ordinary bees jump to a plant
		// landing point within 150 of the world origin, with the root at y 0.3 and the child 5
		// above it. Swarm bees go to swarmPos. The first repath is delayed by a random 0 to 2
		// seconds.
		if (ready == false) {
			if (pbs.ready == true) {
				if (isExhibit == false && isSwarm == false) {
					Vector3 temp = pbs.plantControl.pickRandomPlantLandingPoint(Vector3.zero, 150);
					temp.y = 0.3f;
					transform.position = temp;
					
					temp.y = 5;
					temp.x = 0;
					temp.z = 0;
					
					beeObject.transform.localPosition = temp;
					gotoPosition = transform.position;
				}
				
				ready = true;
				thisRepathRate = Time.time + Random.value * 2;
				
				if (isSwarm) {
					transform.position = swarmPos;
					beeStart = swarmPos;
				}
			}
			
			return;
		}
		
		float temp1 = Time.smoothDeltaTime * 60;
		
		if (isExhibit == true) {
			
			// tapped[id] holds the time until which the exhibit stays active. Meanwhile the bee
			// picks a point within 1 unit of beeStart every 0.25 to 0.75 seconds and a height of 1
			// to 3.
			if (pbs.museumCollections.tapped[id] > Time.time) {
			
				if (exhibitMoveTo == Vector3.zero || exhibitMoveTime < Time.time) {
					
					exhibitMoveTo = beeStart + new Vector3(-1 + Random.value * 2, 0, -1 + Random.value * 2);
					exhibitMoveTime = Time.time + 0.25f + Random.value * 0.5f;
					
					exhibitYMoveTo = new Vector3(0, 1 + Random.value * 2, 0);
				}
				
				beeObject.GetComponent<Animation>().CrossFade("Flying");
				transform.position = Vector3.SmoothDamp(transform.position, exhibitMoveTo, ref eMove, 1);
				beeObject.transform.localPosition = Vector3.SmoothDamp(beeObject.transform.localPosition, exhibitYMoveTo, ref eMove2, 1);
				
				RotateTowards(exhibitMoveTo - beeObject.transform.position, 5f);
				
			}
			
			else {

				// When not tapped, the child sinks back to the root and switches to Idle once it
				// is below 0.4.
				beeObject.transform.localPosition = Vector3.SmoothDamp(beeObject.transform.localPosition, new Vector3(0,0,0), ref eMove, 1);
				
				if (beeObject.transform.localPosition.y < 0.4f) {
					beeObject.GetComponent<Animation>().CrossFade("Idle");
				}
			}
			
			float tempS = 0.4f;
			transform.localScale = new Vector3(tempS, tempS, tempS);
			
			Quaternion temp = beeObject.transform.rotation;
			Vector3 temp2 = temp.eulerAngles;
			temp2.x = 0;
			temp.eulerAngles = temp2;
			beeObject.transform.rotation = temp;
			
			return;
		}
		
		// While aic reports the bee out of the pocket, its true height is reported back and speed
		// is set to 2.
		if (aic.getInsectOutOfPocket(id) == true) {
			
			aic.setInsectTrueYPos(id, beeObject.transform.position.y);
			moveSpeed = 2;
			
			backOffTree = false;
		}

		else if (aic.getInsectCaught(id) == true) {
			
			beeObject.transform.localPosition = Vector3.zero;
			beeShadow.SetActive(false);
			
			return;
		}

		// escape is assigned only here, so once a player without a net comes within proximity, the
		// bee flees for the rest of its life. Swarm bees never flee.
		if (pbs.playerHasNet == false && escape == false && Vector3.Distance(pbs.player.transform.position, transform.position) < proximity && isSwarm == false) {
			escape = true;
			onFlowerTime = 0;
		}
		
		// While resting, the root stays on the flattened landing point and the child is pitched to
		// 300 degrees until onFlowerTime passes.
		if (onFlower == true) {
			beeObject.GetComponent<Animation>().Play("Idle");
			
			Vector3 tempP = gotoPosition;
			tempP.y = 0;
			transform.position = tempP;
			
	    	Quaternion temp = beeObject.transform.localRotation;
			Vector3 temp2 = temp.eulerAngles;
			
			temp2.x = 300;
			temp2.y = 0;
			
			temp.eulerAngles = temp2;
			beeObject.transform.localRotation = temp;
			
			temp = transform.rotation;
			temp2 = temp.eulerAngles;
			
			temp2.y = 0;
			
			temp.eulerAngles = temp2;
			transform.rotation = temp;
			
			if (Time.time > onFlowerTime) {
				onFlower = false;
				landOnFlower = false;

				temp = beeObject.transform.localRotation;
				temp2 = temp.eulerAngles;
			
				temp2.x = 0;
				temp2.y = 0;
			
				temp.eulerAngles = temp2;
				beeObject.transform.localRotation = temp;

                beeObject.GetComponent<Animation>().Play("Flying");
			}
		}
		else {
			beeObject.GetComponent<Animation>().CrossFade("Flying");
			
			// The result is unused here. The call matters for its update of targetDirection and,
			// when no path exists, for choosing a new target.
			Vector3 currentPos = CalculateVelocity(transform.position);
			
			if (landOnFlower) {
				Vector3 tempP = gotoPosition;
				tempP.y = 0;
				// Within 2 units the root closes 10% of the gap each frame. It lands at under 0.5
				// units once the child is below target height plus 1.
				if (Vector3.Distance(transform.position, tempP) < 2) {
					transform.position = Vector3.Lerp(transform.position, tempP, 0.1f);
				}
			
				if (Vector3.Distance(transform.position, tempP) < 0.5f) {
					if (beeObject.transform.localPosition.y < gotoPosition.y + 1) {
						onFlower = true;
						
						pbs.sfx.stopSoundFX(SoundFXController.fx.SFX_BEE);
						
						onFlowerTime = Time.time + 1 + Random.value * 3;
						
						beeObject.transform.position = gotoPosition;
						
						// When checkNoBugsNearby is true the rest time becomes 0, so the bee lifts
						// off on the next frame.
						if (aic.checkNoBugsNearby(id, 3.0f) == true) {
							onFlowerTime = 0;
						}
						
						return;
					}
				}
			}
			
			
			// Turn rate is 6 when landing, 4 when escaping and 2 when wandering.
			if (landOnFlower) {
				RotateTowards(targetDirection, 6f);
			} else {			
				if (escape) {
					RotateTowards(targetDirection, 4f);
				} else {
					RotateTowards(targetDirection, 2f);
				}
			}
			
			if (escape) {
				// A fleeing bee is despawned once it is more than 40 pixels past the left, right
				// or bottom screen edge.
				Vector3 pScreenPos = pbs.maincamera.WorldToScreenPoint(transform.position);
				if (pScreenPos.x < -40 || pScreenPos.x > Screen.width + 40 ||
					pScreenPos.y < -40) {
					
					aic.despawnInsect(id);

				}
			}
		
			// forward2 reduces to the unit yaw heading (sin ry, 0, cos ry).
			Vector3 forward = transform.position;
				
			float ry = transform.rotation.eulerAngles.y;
			
			forward.x += (Mathf.Sin(ry*Mathf.Deg2Rad))*5f;
			forward.z += (Mathf.Cos(ry*Mathf.Deg2Rad))*5f;

			Vector3 forward2 = forward - transform.position;
			forward2.Normalize();
		
			Vector3 flatP = gotoPosition;
			flatP.y = 0;
							
			Vector3 posi = beeObject.transform.localPosition;	
			// Within 3 units of the landing point the child descends toward the flower height.
			// Otherwise it eases toward height 4 plus a small sine wobble.
			if (landOnFlower == true && Vector3.Distance(flatP, transform.position) < 3) {
				posi.y = Mathf.Lerp(posi.y, gotoPosition.y, temp1 / 20);
			}
			
			else {
				float my = Mathf.Sin(vMove * Mathf.Deg2Rad) * Time.smoothDeltaTime * 2;
				float mx = Mathf.Sin(vMove * Mathf.Deg2Rad) * Time.smoothDeltaTime * 1;
				float mz = Mathf.Cos(vMove * Mathf.Deg2Rad) * Time.smoothDeltaTime * 1;
				
				posi.y = Mathf.Lerp(posi.y, 4, temp1 / 60);
				
				posi.y += my;
				
				posi.x += mx;
				posi.z += mz;
			}
			
			beeObject.transform.localPosition = posi;
			
			forward = transform.position;
			// At 60 fps temp1 is about 1, so a moveSpeed of 3 moves 0.06 units per frame, about
			// 3.6 units per second.
			forward += (forward2 * temp1 * 0.02f * moveSpeed);
			
			// Wobble phase runs at 200 degrees per second times oscillateAmount. Each full cycle
			// picks a new amount between 1 and 1.5.
			vMove += oscillateAmount * Time.smoothDeltaTime * 200;
			
			if (vMove >= 360) {
				vMove -= 360;
				oscillateAmount = 1 + Random.value * 0.5f;
			}
			
			transform.position = forward;
			
			// While a landing is pending no new target is chosen. Otherwise a repath has a 25%
			// chance to commit to landing, except when escaping or swarming. The next repath comes
			// 2 to 4 seconds later for swarms and 5 to 10 seconds otherwise.
			if (thisRepathRate < Time.time) {
				
				if (landOnFlower == false) {
					
					getGotoPosition(transform.position);
					doSearchPath();
					
					if (Random.value < 0.25f && escape == false && isSwarm == false) {
						landOnFlower = true;
					}
				}
				
				beeCurrentSpeed = 1f + Random.value * normalMaxSpeed;
				
				if (isSwarm) {
					thisRepathRate = Time.time + 2 + Random.value * 2;	
				} else {
				
					if (escape) {
						beeCurrentSpeed = escapeMaxSpeed;
						thisRepathRate = Time.time + 5 + Random.value * 5;	
					}
					else {
						thisRepathRate = Time.time + 5 + Random.value * 5;
					}
				}
			}
			
			if (escape) {
				// Escape speed grows by temp1/30 per frame, so it can pass escapeMaxSpeed by at
				// most one step.
				if (moveSpeed < escapeMaxSpeed) moveSpeed += temp1 / 30;
			}
			else {
				moveSpeed = Mathf.Lerp(moveSpeed, beeCurrentSpeed, temp1 / 30);
			}
		}
	}
	
	void RotateTowards(Vector3 dir, float rotspeed) {
		
		// Quaternion.LookRotation needs a non-zero direction, so a zero vector leaves the rotation
		// unchanged.
		if (dir == Vector3.zero) {
			return;
		}

		Quaternion rotation = transform.rotation;
		Quaternion toTarget = Quaternion.LookRotation(dir);
		
		rotation = Quaternion.Slerp(rotation, toTarget, rotspeed * Time.deltaTime);
		
		Vector3 rotEuler = rotation.eulerAngles;
		// Only the yaw survives, so the bee turns flat on the ground.
		rotEuler.z = 0;
		rotEuler.x = 0;
		
		rotation = Quaternion.Euler(rotEuler);
		transform.rotation = rotation;
	}
	
	void getEscapeTargetVector() {
		
		Vector3 playerxz = pbs.player.transform.position;
        float xx = playerxz.x - transform.position.x;
        float zz = playerxz.z - transform.position.z;

        Vector3 temp = new Vector3(xx, playerxz.y, zz);
		temp.Normalize();
		// The vector points from the bee to the player, scaled to 20 units, and is negated below
		// so the open-area search starts away from the player.
		temp *= 20;
		
		pathTarget = pbs.findRandomOpenAreaPosition(-temp, 80);
	}
	
	void getGotoPosition(Vector3 startPos) {
		
		if (isSwarm) {
			range = 20;
			gotoPosition = swarmPosCentral;
	
			// Subtracting range minus a random value up to 2*range gives an offset from -20 to 20
			// on each axis.
			gotoPosition.x -= range - Random.value * range * 2;	
			gotoPosition.z -= range - Random.value * range * 2;
				
			// Square corners can exceed 20 (an offset of 15,15 is 21.2 away), and those points
			// fall back to the centre, as do non-walkable ones.
			if (pbs.pfc.getWalkableLarge(gotoPosition, 4) == false || Vector3.Distance(swarmPosCentral, gotoPosition) > 20) {
				gotoPosition = swarmPosCentral;
			}
				
			// A bee standing on ground that is not walkable is moved to the swarm centre.
			if (pbs.pfc.getWalkableLarge(transform.position, 2) == false) {
				transform.position = swarmPosCentral;
			}
		} else {
			gotoPosition = pbs.plantControl.pickRandomPlantLandingPoint(transform.position, 50);
		}
		
		gotoPosition.z -= 0.5f; // make it generate on a world z level so it doesn't clip plant
		
		pathTarget = gotoPosition;
	}
	
	bool doSearchPath() {
		
		noPathFound = false;
		
		// Targets more than 50 units away are rejected without a search and count as no path.
		if (Vector3.Distance(transform.position, pathTarget) > 50) {
			noPathFound = true;
			Debug.Log("No bee path found from " + transform.position + " to " + pathTarget);
			return false;
		}
		
		int found = pbs.pfc.FindPath(pathBank, pathLocation, pathLength, transform.position.x, transform.position.z, pathTarget.x, pathTarget.z);
		
		// FindPath returns 1 when a path was found.
		if (found == 1) {
			
			return true;
		}
		else {
			noPathFound = true;
			Debug.Log("No bee path found from " + transform.position + " to " + pathTarget);
		}
		
		return false;
	}
	
	Vector3 CalculateVelocity(Vector3 currentPos)
    {
        float MOVE_SPEED = 5;
		// With no path, a new target is chosen every frame and the bee steers straight at it until
		// the next repath searches again. Swarm bees fall back to swarmPos.
		if (noPathFound) {
			
			if (isSwarm) {
				gotoPosition = swarmPos;
			} else {
				gotoPosition = pbs.plantControl.pickRandomPlantLandingPoint(transform.position, 50);
			}
			
			gotoPosition.z -= 0.5f; // make it generate on a world z level so it doesn't clip plant
			pathTarget = gotoPosition;
			
			targetDirection = pathTarget - currentPos;
			return currentPos;
		}
		
		Vector3 targetPathPoint = pbs.pfc.getNextPathPoint(pathBank, pathLocation, pathLength, transform.position);

       	targetDirection = targetPathPoint - currentPos;
		
		float timedelta = Time.deltaTime;
		
		// Frame time is capped at 0.1 seconds so a long frame cannot make a huge step.
		if (timedelta > 0.1f) {
			timedelta = 0.1f;
		}
				
        return (targetPathPoint - currentPos) * MOVE_SPEED * 1.5f * timedelta;
    }
}

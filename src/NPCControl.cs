/*
 * Drives one NPC each frame: once the player data has loaded it places the NPC, hides or parks it
 * while the player is indoors, and derives walk, run and speed scales from its height, age and
 * personality. It then runs one branch of a large switch on currentBehaviour. Most branches steer
 * with CalculateVelocity and moveNPC, pick an animation, and end by handing control to
 * setActionIdle or getNextBehaviour. The branches share fields that persist between frames: the
 * timers behaviourTime, timeToNextMove and timeToNextAnimationChange, the step counters
 * diggingPhase, nextAction and jogPoint, and positionToFollow/pathTarget. After the switch it
 * updates the overhead indicator and copies the NPC's transform onto its generated body cg.
 */
using UnityEngine;

public partial class NPCControl : MonoBehaviour {
	/// <summary>
	/// Unity calls this once per rendered frame. The early returns below skip the final sync of cg
	/// to this transform, so any branch that moves the NPC and then returns must position cg
	/// itself.
	/// </summary>
	void Update() {
		// The NPC does nothing until pbs reports loaded. The frame that sets ready also returns,
		// so behaviour processing starts on the following frame.
		if (!ready) {
			if (pbs.loaded) {
				ready = true;
 				// The returned int array is used as a ground position: element 0 is x and element
 				// 1 is z, and the current height is kept.
 				int[] startPos = pbs.getRandomWalkToPosition(true);
				// Adopted, internal and adoption-related characters keep their scene position;
				// only ordinary town NPCs are scattered to a random start spot.
				if (!isAdopted && !isInternal && !isAdoptionWomanChild && characterID != characterType.ADOPTION_WOMAN) {
				transform.position = new Vector3(startPos[0], transform.position.y, startPos[1]);
				}				
			}
			// Returning here keeps every later step from running on stale data before the world is
			// ready.
			return;
		}

		// Adopted baby is in trailer and the player leaves can we disable?
		// Same for NPCs when player is in trailer or town hall
		if (isAdopted && !isAdoptionWomanChild) {

		}
		else {
			// While the player is indoors, an outdoor NPC that is not at home is frozen: the
			// return skips its behaviour, animation speeds and the cg sync, so it resumes exactly
			// where it stopped when the player comes out.
			if (pbs.isInside && !isInternal && !atHome)
				return;
		
			// This check is reached only when atHome is set, because the previous line returned
			// for every other non-internal NPC. Such an NPC is parked at offScreen unless the
			// player is in NPC_ROOM. The adoption woman and the museum curator stay visible.
			if (pbs.isInside && !isInternal && pbs.insideRoomID != PlayerBehaviourScript.ROOMIDS.NPC_ROOM && characterID != characterType.ADOPTION_WOMAN && characterID != characterType.MUSEUM_CURATOR) {
				transform.position = offScreen;
				// cg is moved here directly because the return skips the sync at the end of
				// Update.
				cg.transform.position = transform.position;
				return;
			}
		}

		// Random looking around is turned off only during TALKTOPLAYER, so cg does not pick its
		// own look targets while the NPC is in conversation with the player.
		if (currentBehaviour == behaviours.TALKTOPLAYER) {
			cg.enableRandomLook = false;
		}
		else {
			cg.enableRandomLook = true;
		}
		// While the mayor's adoption screen is open, behaviourTime is pushed 5 s ahead every
		// frame. Any branch that ends when behaviourTime passes therefore cannot time out until 5
		// s after the screen closes.
		if (pbs.mayorAdoptionControl.mayorAdoptionScreenOn) {
			behaviourTime = Time.time + 5.0f;
		}

		testBestie();
		
		// resetAnimations is a one-shot request from elsewhere. Idle is started with a 5 s wait,
		// the "idlemove" clip is played straight on the Animation component, and the flag is
		// cleared so this happens once.
		if (resetAnimations) {
			setActionIdle(5.0f);
			cg.GetComponent<Animation>().Play("idlemove");
			resetAnimations = false;
		}

		// pathTarget is reset to positionToFollow every frame. Branches that change
		// positionToFollow later in the frame assign pathTarget again themselves.
		pathTarget = positionToFollow;

		// Shorter characters get faster leg animation for the same ground speed. For example,
		// heightAdjust 0.8 gives 0.335 * (1 + 0.2 * 2) = 0.469 for walking and 0.15 * 1.4 = 0.21
		// for running; heightAdjust 1 leaves the base values 0.335 and 0.15.
		normalWalkAnimAdjust = 0.335f * (1 + (1 - cg.heightAdjust) * 2);
		normalRunAnimAdjust = 0.15f * (1 + (1 - cg.heightAdjust) * 2);
		// heightSpeedAdjust feeds the movement multiplier used by nearly every moving branch, so
		// shorter characters also cover less ground per frame.
		heightSpeedAdjust = cg.heightAdjust;

		// Adopted characters ignore personality. Otherwise CRANKY moves at half speed and HYPER at
		// one and a half times speed.
		if (isAdopted) {
			personalitySpeedAdjust = 1.0f;
		}
		else
		if (personality == personalityType.CRANKY) {
			personalitySpeedAdjust = 0.5f;
		}
		else
		if (personality == personalityType.HYPER) {
			personalitySpeedAdjust = 1.5f;
		}
		else {
			personalitySpeedAdjust = 1.0f;
		}

		// ## NON-INTERNAL NPC ##
		if (!isInternal) {
			// Only non-internal NPCs run the behaviour switch. Internal ones skip straight to the
			// indicator and transform sync below.
			switch (currentBehaviour) {
			// IDLE - As their name suggests...
			case behaviours.IDLE: {
				// A new idle variant is picked every 5 to 10 s. The timer is set before choosing,
				// so the choice is made once per period.
				if (Time.time >= timeToNextIdleAnim) {
					timeToNextIdleAnim = Time.time + 5.0f + Random.value * 5.0f;
					// Random.value is in [0, 1], so the cast gives 0, 1 or 2, and 3 only when the
					// value is exactly 1. Anything other than 0 or 1 falls through to IDLE3.
					int idleAnim = (int)(Random.value * 3);
					if (idleAnim == 0) {
						setCurrentAnimation(npcAnimations.IDLE);
					}
					else
					if (idleAnim == 1) {
						setCurrentAnimation(npcAnimations.IDLE2);
					}
					else {
						setCurrentAnimation(npcAnimations.IDLE3);
					}
					// Each component of idleDirection lies between -200 and 200. This branch only
					// stores it and does not read it.
					idleDirection = new Vector3(-200.0f + Random.value * 400.0f,0,-200.0f + Random.value * 400.0f);
				}

				// No behavioural changes while player talking to mayor or NPCs talking to Player
				if (pbs.mayorAdoptionControl.mayorAdoptionScreenOn || pbs.gameStartActive)
					break;

				// New behaviour check
				if (Time.time >= timeToNextBehaviour) {
					// Both timers move 1 s ahead before asking for a new behaviour. If
					// getNextBehaviour leaves the NPC in IDLE, it is asked again one second later.
					timeToNextBehaviour = Time.time + 1.0f;
					standAndWaitTime = Time.time + 1.0f;
					getNextBehaviour(false,behaviours.IDLE);
				}
	
				// Once the short stand-and-wait has passed, followSAWT goes back to its default of
				// 5 s. A collision recorded earlier is converted into a 2 s waitForUncollide
				// window, and the flag is cleared.
				if (Time.time > standAndWaitTime) {
					followSAWT = 5.0f;
					if (npcHasCollided) {
						waitForUncollide = Time.time + 2.0f;
					}
					npcHasCollided = false;
				}				
				break;
			}	
			// STANDANDWAIT, the mood behaviours and cloud staring only wait for behaviourTime and
			// then end via setActionIdle using the current followSAWT.
			case behaviours.STANDANDWAIT: {
				if (Time.time > behaviourTime) {
					setActionIdle(followSAWT);
				}
				break;
			}
			case behaviours.DEPRESSED:
			case behaviours.FEELINGHUNGRY:
			case behaviours.MOURNING: {
				if (Time.time > behaviourTime) {
					setActionIdle(followSAWT);
				}
				break;
			}
			case behaviours.STARINGATTHECLOUDS: {
				if (Time.time > behaviourTime) {
					setActionIdle(followSAWT);
				}
				break;
			}
			case behaviours.HAPPY: {
				// A hungry NPC will not celebrate. With fewer than 5 hit points and nothing eaten
				// or force-fed today, HAPPY is dropped at once with a 1 s idle.
				if (hitPoints < 5 && eatenToday == 0 && forceFedToday == 0) {
					setActionIdle(1.0f);
					break;
				}

				// The CharacterController is enabled before any moveNPC call in each moving
				// branch. Other branches such as sitting may leave it disabled.
				cc.enabled = true;
				// This is the pattern shared by the moving branches: CalculateVelocity gives a
				// steering vector from the feet position toward the current path, and it is then
				// scaled by speed factors.
				currentDir = CalculateVelocity(GetFeetPosition());
				// Speed factor example: currentSpeed 2, heightSpeedAdjust 0.8, personality 1 and
				// ageDiff 0.4 give 2 * 0.8 * 1 * (1 - 0.2) = 1.28 times the steering vector.
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				// footSpeed is the length of the horizontal part of currentDir, ignoring y. For
				// example, x 3 and z 4 give 5. Squaring makes the Abs calls have no effect on the
				// result.
				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));

				// The walk clip speed follows ground speed. With footSpeed 5 and
				// normalWalkAnimAdjust 0.469 the clip plays at about 2.3 times normal speed.
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;

				// Every 2 to 6 s the NPC toggles between walking and CELEBRATE1.
				if (timeToNextAnimationChange < Time.time) {
					if (currentAnimation == npcAnimations.WALK) {
						setCurrentAnimation(npcAnimations.CELEBRATE1);
					}
					else {
						setCurrentAnimation(npcAnimations.WALK);
					}
					timeToNextAnimationChange = Time.time + 2.0f + Random.value * 4.0f;
				}
				// Movement happens only while the walk animation is current, so the celebration is
				// performed on the spot.
				if (currentAnimation == npcAnimations.WALK)
					moveNPC(currentDir * npcHeight);

				// The NPC stops once it is within followClosestDistance of pathTarget, so the
				// meaning of "arrived" depends on what the previous behaviour left in that field.
				if (Vector3.Distance(transform.position, pathTarget) < followClosestDistance) {
					setActionIdle(followSAWT);
				}
				break;
			}
			case behaviours.CHAT:
			case behaviours.ARGUMENT: {
				// CHAT and ARGUMENT need a partner; without chatNPC the behaviour ends after 1 s.
				if (chatNPC == null) {
					setActionIdle(1.0f);
					break;
				}
	
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;

				// Within 5 units of the partner: in an ARGUMENT the angry side plays ARGUMENT and
				// the side marked targetOfAnger plays TALK. In a CHAT both sides play TALK.
				if (Vector3.Distance(chatNPC.transform.position, transform.position) < 5) {
					if (!targetOfAnger && currentBehaviour == behaviours.ARGUMENT) {
						setCurrentAnimation(npcAnimations.ARGUMENT);
					}
					else {
						setCurrentAnimation(npcAnimations.TALK);
					}
					OnTargetReached();
				}
				else
				if (Vector3.Distance(chatNPC.transform.position, transform.position) < 5 || Vector3.Distance(transform.position, positionToFollow) < 1 || targetReached()) {
					setCurrentAnimation(npcAnimations.WAVE);
					OnTargetReached();
				}

				// Attempt to achieve look dialog with other NPC
				if (Vector3.Distance(chatNPC.transform.position, transform.position) < 5 && Time.time > timeToNextAnimationChange) {
					if (behaviourTime == 0) {
						behaviourTime = Time.time + 15.0f;
						setCurrentAnimation(npcAnimations.IDLE);
					}
					if (currentBehaviour == behaviours.ARGUMENT) {
						// In madAtText every "*" is replaced with the partner's name; chattingText
						// is used as it is. chatAbout indexes both tables.
						activityText2 = pbs.dialogControl.dt.madAtText[chatAbout].Replace("*",chatNPC.characterName);
					}
					else {
						activityText2 = pbs.dialogControl.dt.chattingText[chatAbout];
					}
				}

				// While walking the NPC follows its path direction. In any other animation it
				// turns to face the partner.
				if (currentAnimation == npcAnimations.WALK) {

					if (targetDirection != Vector3.zero) {
						RotateTowards(targetDirection, 5.0f);
					}
					moveNPC(currentDir * npcHeight);
				}
				else {
					RotateTowards(chatNPC.transform.position - transform.position, 5.0f);
				}
				// If the partner has moved on to any other behaviour, this side ends too, so a
				// conversation never continues one-sided.
				if (chatNPC.currentBehaviour != behaviours.CHAT && chatNPC.currentBehaviour != behaviours.ARGUMENT) {
					setActionIdle(1.0f);
				}
				// Ends the conversation 15 s after it began. A behaviourTime of 0 means the clock
				// has not started.
				if (behaviourTime > 0 && Time.time > behaviourTime) {
					setActionIdle (1.0f);
				}
				break;
			}
			// ALLERGIES alternates walking for 1 to 5 s with standing for 1 to 2 s. Each switch to
			// standing triggers cg.initSneezeJump once, because the timer is reset at the same
			// moment.
			case behaviours.ALLERGIES: {
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}
				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;

				if (timeToNextAnimationChange < Time.time) {
					if (currentAnimation == npcAnimations.WALK) {
						setCurrentAnimation(npcAnimations.IDLE);
						cg.initSneezeJump();
						timeToNextAnimationChange = Time.time + 1.0f + Random.value * 1.0f;
					}
					else {
						setCurrentAnimation(npcAnimations.WALK);
						timeToNextAnimationChange = Time.time + 1.0f + Random.value * 4.0f;
					}
				}
				if (currentAnimation == npcAnimations.WALK)
					moveNPC(currentDir * npcHeight);
				
				if (Vector3.Distance(transform.position, pathTarget) < followClosestDistance) {
					setActionIdle(followSAWT);
				}
				break;
			}
			// Bank and store trips share this branch and the same bankEntryPoint. While
			// timeToNextAnimationChange is 0 the NPC is walking; once it is nonzero the NPC counts
			// as inside the building.
			case behaviours.GOTOBANK:
			case behaviours.GOTOSTORE: {
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;

				// Coming within 2 units of the target hides the NPC at offScreen for 5 to 15 s.
				// The timer is armed only once, thanks to the == 0 test.
				if (Vector3.Distance(transform.position, pathTarget) < 2.0f && timeToNextAnimationChange == 0) {
					timeToNextAnimationChange = Time.time + 5.0f + Random.value * 10.0f;
					transform.position = offScreen;
				}
				if (timeToNextAnimationChange != 0) {
					if (Time.time > timeToNextAnimationChange) {
						// When the visit ends the NPC reappears 2 units south of bankEntryPoint,
						// snaps to face -z (the 500 turn rate makes the turn effectively instant),
						// and is handed to WALKTOPOINT.
						Vector3 newPos = bankEntryPoint;
						newPos.z -= 2;
						transform.position = newPos;
						RotateTowards(new Vector3(0,0,-100),500.0f);
						getNextBehaviour(true,behaviours.WALKTOPOINT);
					}
				}
				else {
				// Check open
				if (pbs.hudcontrol.timeofdayhours >= pbs.storeOpenTime 
				&& pbs.hudcontrol.timeofdayhours < pbs.storeCloseTime) {
				// proceed with mission 
                } else {       
				// closed instead.                         
                       setActionIdle(1.0f);
                       // Stepping toward the building is allowed only between storeOpenTime and
                       // storeCloseTime.
                       break;
					}
					// The NPC moves only when the hour is within [storeOpenTime, storeCloseTime).
					// For example, with 9 and 17, hour 16 keeps walking and hour 17 ends in
					// setActionIdle(1.0f) before any movement.
					moveNPC(currentDir * npcHeight);
				}
				break;
			}
			// These gesture behaviours play in place and end when timeToNextBehaviour passes. They
			// read that timer rather than behaviourTime.
			case behaviours.TAICHI:
			case behaviours.WHISTLING:
			case behaviours.HIPS:
			case behaviours.KICK:
			case behaviours.RUNONSPOT:
			case behaviours.WAVE:
			case behaviours.EATING:
			case behaviours.INTRO: {
				if (Time.time > timeToNextBehaviour) {
					setActionIdle(1.0f);
				}
				break;
			}
			case behaviours.ATHOME: {
				// This is a fixed interior coordinate inside the NPC room where a resident stands
				// when the player visits.
				Vector3 backToPosition = new Vector3(178.0f,0.1f,206.0f);

				// The resident is hidden while the player is outdoors or in another room. In
				// NPC_ROOM it is shown at backToPosition only in its own home, as set by
				// playerIsInThisHome; otherwise it is hidden. The first two branches do not break,
				// so leaving home can still be checked below.
				if (pbs.isInside && pbs.insideRoomID != PlayerBehaviourScript.ROOMIDS.NPC_ROOM) {
					transform.position = offScreen;
				}
				else
				if (!pbs.isInside) {
					transform.position = offScreen;
					
				}
				else
				if (pbs.isInside && pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.NPC_ROOM) {
					if (playerIsInThisHome) {
						transform.position = backToPosition;
						facePlayer();
						break;
					}
					else {
						transform.position = offScreen;
						break;
					}
				}
				// While the player's house-entering sequence is running (a phase above 0), the
				// resident stays put.
				if (pbs.playerEntersHousePhase > 0)
					break;

				// When the home stay expires, the NPC appears 6 units north of its building plot
				// (the player's plot if adopted), snaps to face -z and is handed to WALKTOPOINT.
				if (Time.time > timeToNextBehaviour) {
					atHome = false;
					Vector3 falPlot = bp.transform.position;
					if (isAdopted) {
						falPlot = pbs.tfc.getPlayerBuildingPlot().transform.position;
					}

					falPlot.z += 6;
					transform.position = falPlot;
					RotateTowards(new Vector3(0,0,-100),500.0f);
					// Goto door. Start next behaviour when reached door.
					getNextBehaviour(true,behaviours.WALKTOPOINT);
					// Returning skips the cg sync for this frame; cg catches up on the next frame.
					return;
				}
				else {
					activityText2 = pbs.dialogControl.dt.npcInHome[0];
				}
				break;
			}
			case behaviours.CHILDATHOME: {
				// && binds tighter than ||, so this reads "outdoors, or indoors but not in
				// NPC_ROOM". In both cases the child is hidden.
				if (!pbs.isInside || pbs.isInside && pbs.insideRoomID != PlayerBehaviourScript.ROOMIDS.NPC_ROOM) {
					transform.position = offScreen;

					// Once currentChildCommandTimer has expired, the child leaves the house: the
					// command becomes GO_PLAY and the child is placed 8 units north of the
					// player's plot at its current height.
					if (currentChildCommandTimer < Time.time) {
						// Child went outside, make him follow me
						currentChildCommand = childCommands.GO_PLAY;
						setActionIdle(1.0f);
						GameObject playerBuildingPlot = pbs.tfc.getPlayerBuildingPlot();
						Vector3 falPlot = playerBuildingPlot.transform.position;
						falPlot.y = transform.position.y;
						falPlot.z += 8;
						transform.position = falPlot;
					}
				}
				else {
					// In NPC_ROOM the child stands at a fixed spot facing the player. After the
					// entering sequence has finished (phase 0), it switches to FOLLOWPLAYERINSIDE
					// with its sub-step counter reset.
					Vector3 backToPosition = new Vector3(183.5f, 0.1f, 201.0f);
						transform.position = backToPosition;
						facePlayer();

						if (pbs.playerEntersHousePhase == 0 && pbs.isInside && pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.NPC_ROOM) {
						currentBehaviour = behaviours.FOLLOWPLAYERINSIDE;
						nextAction = 0;
						}
				}
				break;
			}
			// Walking home ends within 2 units of pathTarget. The NPC is hidden, marked atHome,
			// and passed to CHILDATHOME if adopted or ATHOME otherwise.
			case behaviours.GOHOME: {
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;

				if (Vector3.Distance(transform.position, pathTarget) < 2.0f) {
					transform.position = offScreen;
					atHome = true;
					if (isAdopted) {
						getNextBehaviour(true,behaviours.CHILDATHOME);
					}
					else {
						getNextBehaviour(true,behaviours.ATHOME);
					}
				}
				else {
					moveNPC(currentDir * npcHeight);
				}
				break;
			}
			// Turn speed decays with spinArmsAngle. Starting at 60, the first frame turns 15
			// degrees, the angle drops by 30 per second of smoothed frame time, and the spin ends
			// after about 2 s when the angle is clamped to 0.
			case behaviours.SPINAROUND: {
				transform.Rotate(0, cg.spinArmsAngle / 4.0f, 0);
				cg.spinArmsAngle -= (Time.smoothDeltaTime * 30);
				if (cg.spinArmsAngle < 0) {
					cg.spinArmsAngle = 0;
					setActionIdle(followSAWT);
				}
				break;
			}
			case behaviours.LOOKINGATTHEMOONORSUNSET: {
				if (Time.time > behaviourTime) {
					setActionIdle(followSAWT);
				}
				// The NPC keeps turning toward +z while it looks at the moon or sunset.
				RotateTowards(new Vector3(0,0,100), 5.0f);
				break;
			}
			case behaviours.FOLLOWNPC: {
				// NPCToFollow indexes pbs.otherCharacters. Following stops as soon as that NPC has
				// gone home.
				if (pbs.otherCharacters[NPCToFollow].GetComponent<NPCControl>().atHome) {
					setActionIdle(2.0f);
					break;
				}
				cc.enabled = true;
				positionToFollow = pbs.otherCharacters[NPCToFollow].transform.position;
				pathTarget= positionToFollow;
				// The expiry is handed to setActionIdle, but the rest of this branch still runs
				// this frame.
				if (behaviourTime > 0 && Time.time > behaviourTime) {
					setActionIdle(followSAWT);
				}

				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;

				//Mayor (or other NPCs) wants us to follow NPC. NPC hasnt been interacted with yet.
				if (Time.time > timeToNextMove) {
					// Don't use a_Star when we're in range.
					timeToNextMove = Time.time + 2.0f;

					// Close to savannah swampland? Don't run up and down the bridge hitting the guard rails.
						if (Vector3.Distance(bridgePos, transform.position) < 30) {
							// Near bridgePos (within 30 units) the path is replanned only every 10
							// s instead of 2, so the NPC does not keep turning on the bridge.
							timeToNextMove = Time.time + 10.0f;
						}
					followClosestDistance = 5.0f;
					followSAWT = 2.0f;
					// Over 30 units away the NPC runs along a new path. Over 5 units it walks,
					// with a speed that grows with distance. If doSearchPath fails the animation
					// is left unchanged.
					if (Vector3.Distance(transform.position, positionToFollow) > 30) {
						if (doSearchPath(true,true)) {
							setCurrentAnimation(npcAnimations.RUN);
						}
					}
					else
					if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance) {
						if (doSearchPath(true,true)) {
							setCurrentAnimation(npcAnimations.WALK);
							// Walking speed is 1 plus a fifth of the distance, capped at 2. For
							// example, 3 units gives 1.6 and 10 units gives 3, which is capped to
							// 2.
							currentSpeed = 1.0f + Vector3.Distance(transform.position, positionToFollow) / 5.0f;
							if (currentSpeed > 2.0f) {
								currentSpeed = 2.0f;
							}
						}
					}
				}
				// The NPC moves only while it is farther than 5 units and not idle. Otherwise it
				// idles and starts a single 10 to 20 s countdown, guarded by startBehaviourTime,
				// after which the behaviourTime check above ends following.
				if (Vector3.Distance(transform.position, positionToFollow) > 5.0f && currentAnimation != npcAnimations.IDLE) {			
                    moveNPC(currentDir * npcHeight);
				}
				else {
					setCurrentAnimation(npcAnimations.IDLE);
					if (!startBehaviourTime) {
						startBehaviourTime = true;
						behaviourTime = Time.time + 10.0f + Random.value * 10.0f;
					}
				}
				break;
			}
			case behaviours.FOLLOWPLAYER: {
				cc.enabled = true;
				// The adoption woman's child follows her instead of the player.
				if (isAdoptionWomanChild) {
					positionToFollow = pbs.adoptionWoman.transform.position;
				}
				else {
					positionToFollow = pbs.player.transform.position;
				}
				pathTarget= positionToFollow;
				// When the countdown started on arrival has run out, following ends. The else
				// block holds all movement for this behaviour.
				if (behaviourTime > 0 && Time.time > behaviourTime)
					setActionIdle(followSAWT);
				else {

				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;

				// The run threshold is 30 units, or 15 for adopted NPCs, so children break into a
				// run sooner.
				float mRunDist = 30.0f;
				if (isAdopted)
					mRunDist = 15.0f;
				// Indoors the NPC only updates its animation speeds; it neither replans nor moves.
				if (pbs.isInside)
					break;

				//Mayor (or other NPCs) wants us to follow Player. Player hasnt been interacted with yet.
				if (Time.time > timeToNextMove) {
					// Don't use a_Star when we're in range.
					timeToNextMove = Time.time + 2.0f;

					// Close to savannah swampland? Don't run up and down the bridge hitting the guard rails.
						if (Vector3.Distance(bridgePos, transform.position) < 30) {
							timeToNextMove = Time.time + 10.0f;
						}
					// Adopted NPCs stop 6 units from the player and others 8. The value is
					// refreshed only on replan ticks.
					if (isAdopted)
						followClosestDistance = 6.0f;
					else
						followClosestDistance = 8.0f;
					followSAWT = 2.0f;
					if (Vector3.Distance(transform.position, positionToFollow) > mRunDist) {
						if (doSearchPath(true,true)) {
							setCurrentAnimation(npcAnimations.RUN);
						}
					}
					else
					if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance) {
						if (doSearchPath(true,true)) {
							setCurrentAnimation(npcAnimations.WALK);
							currentSpeed = 1.0f + Vector3.Distance(transform.position, positionToFollow) / 5.0f;
							if (currentSpeed > 2.0f) {
								currentSpeed = 2.0f;
							}
						}
					}
				}
				// Inside followClosestDistance, or once idling, OnTargetReached is called every
				// frame and the 10 to 20 s countdown starts once.
				if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance && currentAnimation != npcAnimations.IDLE) {			
                    moveNPC(currentDir * npcHeight);
				}
				else {
					OnTargetReached();
					setCurrentAnimation(npcAnimations.IDLE);
					if (!startBehaviourTime) {

						startBehaviourTime = true;
						behaviourTime = Time.time + 10.0f + Random.value * 10.0f;
					}
				}
			}
				break;
			}
			// Farming runs as a state machine in diggingPhase. Phase 0 picks a spot near a mayor
			// dig or plant point, 1 walks there, 2 plays dig until the hole is made, 3 waits for
			// the dig clip to end, 4 checks seeds and starts pulling, and 5 plants the seed and
			// clears the hole.
			case behaviours.DIGGINGANDPLANTING: {
				// fcd is the stop distance for this branch: 8 units while trailing the player,
				// tightened to 1.5 once a dig spot is the target.
				float fcd = 8;
				activityText2 = "Helping with Farming.";
				cg.shovel.SetActive(true);

				if (diggingPhase == 0) {
					positionToFollow = pbs.player.transform.position;
					if (mayorDigPoint != Vector3.zero || mayorPlantPoint != Vector3.zero) {
						onlyPlant = false;
						// An existing hole within 20 units, and more than 4 units from the player,
						// is reused for planting only. The plant request is consumed and onlyPlant
						// makes arrival skip digging.
						int holeIndex = pbs.findNearestHole(transform.position, 20.0f);
						if (holeIndex >= 0 && Vector3.Distance(pbs.holes[holeIndex].transform.position, pbs.player.transform.position) > 4.0f) {
							digPos = pbs.holes[holeIndex].transform.position;
							positionToFollow = digPos;
							timeToNextMove = 0;
							diggingPhase = 1;
							mayorPlantPoint = Vector3.zero;
							onlyPlant = true;
							holePos = holeIndex;
						}
						else
						if (mayorDigPoint != Vector3.zero) {
							// Without a usable hole, a random open position within 10 of
							// mayorDigPoint is chosen. A zero result means none was found, so the
							// break retries next frame.
							digPos = pbs.findRandomOpenAreaPositionForDig(mayorDigPoint,10.0f);

							if (digPos == Vector3.zero)
								break;

							digPos = pbs.getGridPos(digPos);

							// Clearing mayorDigPoint consumes the request, so each mayor request
							// produces one dig.
							mayorDigPoint = Vector3.zero;
							diggingPhase = 1;
							positionToFollow = digPos;
							timeToNextMove = 0;
						}
					}
				}
				if (diggingPhase == 1) {
					positionToFollow = digPos;
					fcd = 1.5f;
				}
				if (diggingPhase == 2) {
					RotateTowards(digPos - transform.position, 10.0f);
					AnimationState diggingAS = cg.GetComponent<Animation>()["dig"];
					// Clip time in seconds times frames per second gives the current frame. At 30
					// fps, 0.84 s is frame 25.2, which passes the test below.
					float diggingTime = diggingAS.time * diggingAS.clip.frameRate;
					// From frame 25 onward the spot is checked again. If a vegetable or plant has
					// appeared there, or initHole returns -1, the job is dropped back to phase 0.
					if (diggingTime >= 25) {
						if (pbs.farmingControl.vegExistsAt(digPos) || pbs.testAnyPlantAt (digPos)) {
							diggingPhase = 0;
							break;
						}
						holePos = pbs.initHole(digPos,false);
						if (holePos == -1) {
							diggingPhase = 0;
							break;
						}
						// Phase 3 is set, but the rest of the phase 2 block still runs this frame,
						// and so does the phase 3 block below.
						diggingPhase = 3;
					}
					diggingAS.speed = 1;

					// If the dig clip stops before reaching frame 25, no hole is made and the NPC
					// returns to phase 0.
					if (!diggingAS.enabled) {
						diggingPhase = 0;
						break;
					}
				}
				if (diggingPhase == 3) {
					// Dirt particles are emitted at the shovel every frame until the dig clip
					// stops.
					pbs.shovelDust.transform.position = cg.shovelDirt.transform.position;
					pbs.shovelDust.Emit(1);
					AnimationState diggingAS = cg.GetComponent<Animation>()["dig"];
					if (!diggingAS.enabled) {
						diggingPhase = 4;
					}
				}
				if (diggingPhase == 4) {
					// Planting needs at least 3 seeds in the inventory here. Arrival in phase 1
					// checks for at least 2.
					if (pbs.hudcontrol.findTotalSeedsInInventory() < 3) {
						diggingPhase = 0;
						setActionIdle(2.0f);
						break;
					}
					setCurrentAnimation(npcAnimations.PULLWEED);
					diggingPhase = 5;
				}
				if (diggingPhase == 5) {
					AnimationState weedingAS = cg.GetComponent<Animation>()["pullweed"];
					float weedingTime = weedingAS.time * weedingAS.clip.frameRate;
					// After frame 20 of the pull, one seed pack is used. The vegetable is created
					// at grid cell digPos / 2, truncated; for example, digPos (24.0, y, 36.6)
					// gives cell (12, 18). The hole is removed even if no seed pack was found.
					if (weedingTime > 20) {
						int packPos = pbs.hudcontrol.useObjectInInventory(HUDControl.UIObjectID.VEGSEEDPACKS);
						if (packPos >= 0) {
							pbs.farmingControl.createVeg(packPos,(int)(digPos.x / 2),(int)(digPos.z / 2),pbs.systemTime,false);
						}
						pbs.removeHole(holePos);
						diggingPhase = 0;
						mayorPlantPoint = Vector3.zero;
						mayorDigPoint = Vector3.zero;
						break;
					}
				}
			
				cc.enabled = true;
				// From phase 2 onward the NPC works in place, so the steering and movement below
				// are skipped.
				if (diggingPhase >= 2)
					break;

				pathTarget= positionToFollow;

				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;

				// The NPC runs when farther than 15 units. Between fcd and 15 it walks.
				float dRunDist = 15.0f;
				// Mayor (or other NPCs) wants us to follow Player. Player hasnt been interacted with yet.
				if (Time.time > timeToNextMove) {
					// Don't use a_Star when we're in range.
					timeToNextMove = Time.time + 2.0f;

					// Close to savannah swampland? Don't run up and down the bridge hitting the guard rails.
						if (Vector3.Distance(bridgePos, transform.position) < 30) {
							timeToNextMove = Time.time + 10.0f;
						}
					if (isAdopted)
						followClosestDistance = 3.0f;
					else
						followClosestDistance = 5.0f;
					followSAWT = 2.0f;
					if (Vector3.Distance(transform.position, positionToFollow) > dRunDist) {
						if (doSearchPath(true,false)) {
							setCurrentAnimation(npcAnimations.RUN);
						}
					}
					else
					if (Vector3.Distance(transform.position, positionToFollow) > fcd) {
						if (doSearchPath(true,false)) {
							setCurrentAnimation(npcAnimations.WALK);
							currentSpeed = 1.0f + Vector3.Distance(transform.position, positionToFollow) / 5.0f;
							if (currentSpeed > 2.0f) {
								currentSpeed = 2.0f;
							}
						}
					}
				}
				if (Vector3.Distance(transform.position, positionToFollow) > fcd && currentAnimation != npcAnimations.IDLE) {			
                    moveNPC(currentDir * npcHeight);
				}
				else {
					// On arrival in phase 1, fewer than 2 seeds cancel the job. Otherwise the NPC
					// faces the spot and either plants straight away (phase 4) or starts digging
					// (phase 2).
					OnTargetReached();
					if (diggingPhase == 1) {
						if (pbs.hudcontrol.findTotalSeedsInInventory() < 2) {
							diggingPhase = 0;
							setActionIdle(2.0f);
							break;
						}
						RotateTowards(positionToFollow - transform.position, 10.0f);
						if (onlyPlant) {
							diggingPhase = 4;
						}
						else {
							setCurrentAnimation(npcAnimations.DIG);
							diggingPhase = 2;
						}
					}
					else {
					setCurrentAnimation(npcAnimations.IDLE);
						if (!startBehaviourTime) {
							startBehaviourTime = true;
							behaviourTime = Time.time + 10.0f + Random.value * 10.0f;
						}
					}

				}
				break;
			}
			// Filling holes follows the same pattern. Phase 0 picks the nearest hole within 20
			// units when mayorFillPoint is set, 1 walks there, 2 plays the fill clip until the
			// hole is removed, and 3 waits before returning to 0.
			case behaviours.FILLINGHOLES: {
				float fcd = 8;
				cg.shovel.SetActive(true);
				activityText2 = "Tidying up.";

				// Indoors nothing happens beyond showing the shovel and setting the text.
				if (pbs.isInside)
					break;

				if (diggingPhase == 0) {
					positionToFollow = pbs.player.transform.position;
					if (mayorFillPoint != Vector3.zero) {
						int holeIndex = pbs.findNearestHole(transform.position, 20.0f);
						if (holeIndex >= 0) {
							digPos = pbs.holes[holeIndex].transform.position;
							positionToFollow = digPos;
							timeToNextMove = 0;
							diggingPhase = 1;
							// The plant request and onlyPlant are shared with the farming branch
							// and are changed here as well.
							mayorPlantPoint = Vector3.zero;
							onlyPlant = true;
							holePos = holeIndex;
						}
					}
				}
				if (diggingPhase == 1) {
					positionToFollow = digPos;
					fcd = 1.5f;
				}
				if (diggingPhase == 2) {
					RotateTowards(digPos - transform.position, 10.0f);
					AnimationState fillholeAS = cg.GetComponent<Animation>()["fillhole"];
					float fillingTime = fillholeAS.time * fillholeAS.clip.frameRate;
					pbs.shovelDust.transform.position = cg.shovelDirt.transform.position;
					pbs.shovelDust.Emit(1);
					// At frame 25 of the fill clip the hole is removed. Later frames of phase 2 do
					// not repeat this, because the phase moves on to 3.
					if (fillingTime >= 25	) {
						pbs.removeHole(holePos); 
						diggingPhase = 3;
					}
					fillholeAS.speed = 1;
					if (!fillholeAS.enabled) {
						diggingPhase = 0;
						break;
					}
				}
				if (diggingPhase == 3) {
					pbs.shovelDust.transform.position = cg.shovelDirt.transform.position;
					pbs.shovelDust.Emit(1);
					// Phase 3 watches the "dig" clip's enabled flag before returning to phase 0
					// and clearing mayorFillPoint.
					AnimationState digAS = cg.GetComponent<Animation>()["dig"];

					if (!digAS.enabled) {
						diggingPhase = 0;
						mayorFillPoint = Vector3.zero;
					}
				}
			
				cc.enabled = true;
				if (diggingPhase >= 2)
					break;

				pathTarget= positionToFollow;

				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;

				float fRunDist = 15.0f;
				// Mayor (or other NPCs) wants us to follow Player. Player hasnt been interacted with yet.
				if (Time.time > timeToNextMove) {
					// Don't use a_Star when we're in range.
					timeToNextMove = Time.time + 2.0f;

					// Close to savannah swampland? Don't run up and down the bridge hitting the guard rails.
						if (Vector3.Distance(bridgePos, transform.position) < 30) {
							timeToNextMove = Time.time + 10.0f;
						}
					if (isAdopted)
						followClosestDistance = 3.0f;
					else
						followClosestDistance = 5.0f;
					followSAWT = 2.0f;
					if (Vector3.Distance(transform.position, positionToFollow) > fRunDist) {
						if (doSearchPath(true,false)) {
							setCurrentAnimation(npcAnimations.RUN);
						}
					}
					else
					if (Vector3.Distance(transform.position, positionToFollow) > fcd) {
						if (doSearchPath(true,false)) {
							setCurrentAnimation(npcAnimations.WALK);
							currentSpeed = 1.0f + Vector3.Distance(transform.position, positionToFollow) / 5.0f;
							if (currentSpeed > 2.0f) {
								currentSpeed = 2.0f;
							}
						}
					}
				}
				if (Vector3.Distance(transform.position, positionToFollow) > fcd && currentAnimation != npcAnimations.IDLE) {			
                    moveNPC(currentDir * npcHeight);
				}
				else {
					OnTargetReached();
					if (diggingPhase == 1) {
						RotateTowards(positionToFollow - transform.position, 10.0f);
						setCurrentAnimation(npcAnimations.FILL);
						diggingPhase = 2;
					}
					else {
					setCurrentAnimation(npcAnimations.IDLE);
						if (!startBehaviourTime) {
							startBehaviourTime = true;
							behaviourTime = Time.time + 10.0f + Random.value * 10.0f;
						}
					}
				}
				break;
			}
			// Harvesting: phase 0 finds the nearest harvestable vegetable within 30 units of the
			// player when mayorHarvestPoint is set, 1 walks to it, 2 pulls it and adds it to the
			// inventory, and 3 waits for the pull clip to end.
			case behaviours.HARVESTING: {
				float fcd = 8;
				activityText2 = "Harvesting.";
				cg.shovel.SetActive(true);

				if (diggingPhase == 0) {
					positionToFollow = pbs.player.transform.position;
					if (mayorHarvestPoint != Vector3.zero) {
						// The returned index refers to farmingControl.vegObjects, not to a hole.
						// It is kept in holePos for the pulling step.
						int holeIndex = pbs.farmingControl.getNearestHarvestableVeg(positionToFollow,30.0f);
						if (holeIndex >= 0) {
							digPos = pbs.farmingControl.vegObjects[holeIndex].transform.position;
							positionToFollow = digPos;
							timeToNextMove = 0;
							diggingPhase = 1;
							holePos = holeIndex;
							Debug.Log("Harvest Obj = " + holeIndex);
						}
					}
				}
				if (diggingPhase == 1) {
					positionToFollow = digPos;
					fcd = 1.5f;
				}
				if (diggingPhase == 2) {
					// Full pockets abort the harvest and clear the request, so nothing is pulled
					// that could not be stored.
					if (pbs.hudcontrol.arePocketsFull()) {
						diggingPhase = 0;
						mayorHarvestPoint = Vector3.zero;
						break;
					}

					RotateTowards(digPos - transform.position, 10.0f);
					AnimationState weedingAS = cg.GetComponent<Animation>()["pullweed"];
					float weedingTime = weedingAS.time * weedingAS.clip.frameRate;
					// The null check skips collection if the vegetable was removed in the
					// meantime. Collection adds the vegetable's vegID as FRUITANDVEG before
					// removing it.
					if (weedingTime > 20 && pbs.farmingControl.vegObjects[holePos] != null) {
						pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.FRUITANDVEG,pbs.farmingControl.vegID[holePos]);
						pbs.farmingControl.removeVeg(holePos);
						diggingPhase = 3;
					}
					weedingAS.speed = 1;
					if (!weedingAS.enabled) {
						diggingPhase = 0;
						mayorHarvestPoint = Vector3.zero;
						break;
					}
				}
				if (diggingPhase == 3) {
					AnimationState weedingAS = cg.GetComponent<Animation>()["pullweed"];
					if (!weedingAS.enabled) {
						diggingPhase = 0;
						mayorHarvestPoint = Vector3.zero;
						break;
					}
				}
			
				cc.enabled = true;
				if (diggingPhase >= 2)
					break;

				pathTarget= positionToFollow;

				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;

				float runDist = 15.0f;
				// Mayor (or other NPCs) wants us to follow Player. Player hasnt been interacted with yet.
				if (Time.time > timeToNextMove) {
					// Don't use a_Star when we're in range.
					timeToNextMove = Time.time + 2.0f;

					// Close to savannah swampland? Don't run up and down the bridge hitting the guard rails.
						if (Vector3.Distance(bridgePos, transform.position) < 30) {
							timeToNextMove = Time.time + 10.0f;
						}
					followSAWT = 2.0f;
					if (Vector3.Distance(transform.position, positionToFollow) > runDist) {
						if (doSearchPath(true,false)) {
							setCurrentAnimation(npcAnimations.RUN);
						}
					}
					else
					if (Vector3.Distance(transform.position, positionToFollow) > fcd) {
						if (doSearchPath(true,false)) {
							setCurrentAnimation(npcAnimations.WALK);
							currentSpeed = 1.0f + Vector3.Distance(transform.position, positionToFollow) / 5.0f;
							if (currentSpeed > 2.0f) {
								currentSpeed = 2.0f;
							}
						}
					}
				}
				if (Vector3.Distance(transform.position, positionToFollow) > fcd && currentAnimation != npcAnimations.IDLE) {			
                    moveNPC(currentDir * npcHeight);
				}
				else 
				if (Vector3.Distance(transform.position, positionToFollow) <= fcd) {
					OnTargetReached();
					if (diggingPhase == 1) {
						RotateTowards(positionToFollow - transform.position, 10.0f);
						setCurrentAnimation(npcAnimations.PULLWEED);
						diggingPhase = 2;
					}
					else {
					setCurrentAnimation(npcAnimations.IDLE);
						if (!startBehaviourTime) {
							startBehaviourTime = true;
							behaviourTime = Time.time + 10.0f + Random.value * 10.0f;
						}
					}

				}
				break;
			}
			// The butterfly net is attached to the hand hold point every frame, including during
			// the cooldown below.
			case behaviours.BUGCATCHING: {
				Vector3 npcHoldNetOffset = new Vector3(-10.4f,0.0f,180.0f);
				cc.enabled = true;
				cg.childbutterflyNet.transform.position = cg.npcHoldPoint.transform.position;
				// The net is only shown here; it has to be switched on for this mode.
				cg.childbutterflyNet.SetActive(true);
				// The net's rotation is the hold point's Euler angles plus npcHoldNetOffset, so
				// the net keeps a fixed angle relative to the hand.
				Quaternion nqa = cg.npcHoldPoint.transform.rotation;
				Vector3 nqav = nqa.eulerAngles;
                nqav += npcHoldNetOffset;
				nqa.eulerAngles = nqav;
				cg.childbutterflyNet.transform.rotation = nqa;

				// After each swing there is a 5 s cooldown, during which the NPC stands holding
				// the net.
				if (delayBeforeNextBugHunt > Time.time)
					break;
				activityText2 = "Bug hunting.";
				pathTarget= positionToFollow;
		
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["sneakupwithnet"].speed =  footSpeed * normalWalkAnimAdjust;
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;

				float runDist = 15.0f;
				// Mayor (or other NPCs) wants us to follow Player. Player hasnt been interacted with yet.
				if (Time.time > timeToNextMove) {

					// If the player no longer has a net, bug hunting stops, the net is hidden and
					// the NPC follows the player instead.
					if (!pbs.playerHasNet) {
						getNextBehaviour(true,behaviours.FOLLOWPLAYER);
						cg.childbutterflyNet.SetActive(false);
						break;
					}


					// The nearest bug is offset by up to 3 units on x and z, so successive
					// approaches come from different angles.
					positionToFollow = pbs.aic.findNearestBug(transform.position);
	
					// Just a little random addition to the bug position so we don't always attack at the exact same angle.
					// Also makes hunting the bug last longer and less repetitive.

					positionToFollow += new Vector3(-3 + Random.value * 6.0f,0,-3 + Random.value * 6.0f);

					// The NPC falls back to the player's position when the target is the origin,
					// more than 50 units away, or within 10 units of the player.
					if (positionToFollow == Vector3.zero || Vector3.Distance(positionToFollow,transform.position) > 50.0f || Vector3.Distance(positionToFollow,pbs.player.transform.position) < 10.0f ) {
						positionToFollow = pbs.player.transform.position;
					}

					pathTarget = positionToFollow;
					timeToNextMove = Time.time + 2.0f;
					
					// Close to savannah swampland? Don't run up and down the bridge hitting the guard rails.
						if (Vector3.Distance(bridgePos, transform.position) < 30) {
							timeToNextMove = Time.time + 10.0f;
						}

					followClosestDistance = 5.0f;
					followSAWT = 2.0f;
					if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance) {
						if (doSearchPath(true,false)) {
							caughtBug = false;
							// The NPC walks only when heading back to a player more than 20 units
							// away. Otherwise it sneaks with the net raised.
							if (positionToFollow == pbs.player.transform.position && Vector3.Distance(transform.position, positionToFollow) > 20) {
								setCurrentAnimation(npcAnimations.WALK);
							}
							else {
								setCurrentAnimation(npcAnimations.SNEAKUPWITHNET);
							}
							// holdBug is cleared whenever a new approach starts, so an earlier
							// catch cannot carry over.
							holdBug = 0;
							currentSpeed = 1.0f + Vector3.Distance(transform.position, positionToFollow) / 5.0f;
							if (currentSpeed > 2.0f) {
								currentSpeed = 2.0f;
							}
						}
					}

				}
				// Stopping distance is 5 units. An NPC already in IDLEWITHNET also stops here.
				if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance && currentAnimation != npcAnimations.IDLEWITHNET) {			
					// attack bug?
					moveNPC(currentDir * npcHeight);	
				}
				else {
					// Only happens if closest bug found
					if (positionToFollow != pbs.player.transform.position)  {

						OnTargetReached();
						RotateTowards(positionToFollow - transform.position, 10.0f);
						setCurrentAnimation(npcAnimations.SWINGNET);
						AnimationState swingnetAS = cg.GetComponent<Animation>()["swingnet"];
						swingnetAS.speed = 1;
						// When the swing clip has finished, the hunt ends with no catch and a 5 s
						// cooldown before the next bug.
						if (!swingnetAS.enabled) {
							setCurrentAnimation(npcAnimations.IDLEWITHNET);
							positionToFollow = pbs.player.transform.position;
							delayBeforeNextBugHunt = Time.time + 5.0f;
							break;
						}
						float swingingTime = swingnetAS.time * swingnetAS.clip.frameRate;

						// After a catch, holdBug holds the net overhead for 1 s at speed 0.01.
						// Once that second has passed, the hunt resets to the player with a 5 s
						// cooldown.
						if (holdBug > Time.time) {
							// Delay 'till the net has got above our head.
							swingnetAS.speed = 0.01f;
						}
						else
						if (holdBug > 0) {
							// We're done after the 1s delay to reach above our head...
							timeToNextMove = 0;
							positionToFollow = pbs.player.transform.position;
							delayBeforeNextBugHunt = Time.time + 5.0f;
							holdBug = 0;
						}
						else
						if (swingingTime >= 16 && swingingTime < 24 && !caughtBug 
						&& pbs.aic.insectObjects[pbs.aic.nearestBug] != null
						&& 	Vector3.Distance(cg.childnetHitPoint.transform.position,pbs.aic.insectObjects[pbs.aic.nearestBug].transform.position) < 1.0f) {
						// The idea here is that under the 3 conditions the arc of the NPCs net tries to intercept the
						// bugs position.

						// 1. The animation frame is 'catching' as determined by swingingTime.
						// 2. We haven't already awarded the bug.
						// 3. The net is within 1 unit of the bugs exact position
							if (!pbs.hudcontrol.arePocketsFull()) {
								// The player-side childholdNetCaught timer and holdBug both run
								// for 1 s from the catch.
								pbs.childholdNetCaught = Time.time + 1.0f;
								holdBug = Time.time + 1.0f;
								caughtBug = true;
								pbs.aic.catchBug(pbs.aic.nearestBug);
							}
						}
					}
					else {
						// Near the player the NPC idles with the net and starts a single 10 to 20
						// s countdown.
						OnTargetReached();
						setCurrentAnimation(npcAnimations.IDLEWITHNET);
						if (!startBehaviourTime) {
							startBehaviourTime = true;
							behaviourTime = Time.time + 10.0f + Random.value * 10.0f;
						}
					}
				}
				break;
			}
			case behaviours.FIND_PLAYER_GIVE_GIFT: {
					cc.enabled = true;
					// NPC hasnt reacted to player yet today so find player then...
					positionToFollow = pbs.player.transform.position;
	
					// During speech, a cutscene or house entry the NPC waits in idle instead of
					// approaching the player.
					if (pbs.speechDialogOn || pbs.isCutsceneOnOrPending() || pbs.playerEntersHousePhase > 0) {
						setCurrentAnimation(npcAnimations.IDLE);
					}
					else {
						pathTarget= positionToFollow;
						if (behaviourTime > 0 && Time.time > behaviourTime) {
							setActionIdle(followSAWT);
						}
						currentDir = CalculateVelocity(GetFeetPosition());
						currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
						if (targetDirection != Vector3.zero) {
							RotateTowards(targetDirection, 5.0f);
						}

						footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
						cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
						cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;

						float mRunDist = 30.0f;
						if (isAdopted)
							mRunDist = 15.0f;
						if (Time.time > timeToNextMove) {
							timeToNextMove = Time.time + 2.0f;

							// Close to savannah swampland? Don't run up and down the bridge hitting the guard rails.
								if (Vector3.Distance(bridgePos, transform.position) < 30) {
									timeToNextMove = Time.time + 10.0f;
								}

							// The NPC comes within 3 units to hand over a gift; it runs beyond
							// mRunDist.
							followClosestDistance = 3.0f;
							followSAWT = 2.0f;
							if (Vector3.Distance(transform.position, positionToFollow) > mRunDist) {
								if (doSearchPath(true,true)) {
									setCurrentAnimation(npcAnimations.RUN);
								}
							}
							else if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance) {
								if (doSearchPath(true,true)) {
									setCurrentAnimation(npcAnimations.WALK);
									currentSpeed = 1.0f + Vector3.Distance(transform.position, positionToFollow) / 5.0f;
									if (currentSpeed > 2.0f) {
										currentSpeed = 2.0f;
									}
								}
							}
						}
						if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance && currentAnimation != npcAnimations.IDLE) {			

			                moveNPC(currentDir * npcHeight);
						}
						else {
							OnTargetReached();
							setCurrentAnimation(npcAnimations.IDLE);

							// On arrival the behaviour is set directly, without getNextBehaviour.
							// The gift dialog is requested and this NPC becomes pbs.npcTarget.
							currentBehaviour = behaviours.TALKTOPLAYER;
							pbs.dialogControl.getNPCGiftDialog(this);
							pbs.npcTarget = gameObject;
							startBehaviourTime = true;
							behaviourTime = Time.time + 10.0f + Random.value * 10.0f;
						}
					}
				break;
			}
			case behaviours.FOLLOWPLAYERHOME: {
				cc.enabled = true;
				positionToFollow = pbs.player.transform.position;
				pathTarget= positionToFollow;

				// Once the player is inside and the entering sequence has finished, the NPC is
				// teleported 2 units east and 1 unit north of the player, faces the player and
				// switches to following indoors.
				if (pbs.isInside && pbs.playerEntersHousePhase == 0) {
					setCurrentAnimation(npcAnimations.IDLE);
					facePlayer();
					currentBehaviour = behaviours.FOLLOWPLAYERINSIDE;
					Vector3 backToPosition = pbs.player.transform.position;

					backToPosition.x += 2;
					backToPosition.z += 1;

					transform.position = backToPosition;
					atHome = true;
					
					break;
				}

				// Backup for npc getting left behind.
				if (pbs.playerEntersHousePhase > 0 && pbs.playerEntersHousePhase < 10) {
					Vector3 vec = pbs.player.transform.position;
					vec.z -= 5;
					positionToFollow = vec;
					pathTarget = positionToFollow;
					if (pbs.playerEntersHousePhase >= 4 && nextAction > 0) {
						transform.position = offScreen;
						break;
					}
					else
					if (nextAction == 0) {
						if (Vector3.Distance(transform.position,vec) < 2.0f)
							nextAction = 1;
					}
					else {
					if (pbs.playerEntersHousePhase >= 3 && pbs.doorIsOpen) {
						vec = pbs.player.transform.position;
						vec.z += 4;
						targetDirection = vec - transform.position;
						setCurrentAnimation(npcAnimations.RUN);
						RotateTowards(targetDirection, 5.0f);
						// A fixed footSpeed of 6 is combined with the walk adjustment to pace the
						// run clip during the dash through the door.
						footSpeed = 6.0f;
						cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalWalkAnimAdjust;
						// targetDirection is not normalized, so the step grows with distance. A
						// target 10 units away gives a vector of length 10.
						moveNPC(targetDirection * 1.0f);
						nextAction = 2;
						break;
					}
					else if (nextAction == 2) {
						transform.position = offScreen;
						break;
					}
					}
				}
		
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;

				float mRunDist = 30.0f;
				if (isAdopted)
					mRunDist = 15.0f;

				//Mayor (or other NPCs) wants us to follow Player. Player hasnt been interacted with yet.
				if (Time.time > timeToNextMove) {
					// Following home replans every 1 s and does not use the bridge slowdown.
					timeToNextMove = Time.time + 1.0f;

					// Adopted NPCs, and NPCs with a daily gift pending, stay within 2 units;
					// others stay within 5.
					if (isAdopted || dailyGiftPending) {
						followClosestDistance = 2.0f;
					}
					else {
						followClosestDistance = 5.0f;
					}

					followSAWT = 2.0f;
					if (Vector3.Distance(transform.position, positionToFollow) > mRunDist) {
						if (doSearchPath(true,false)) {
							setCurrentAnimation(npcAnimations.RUN);
						}
						else {
							// If no path is found, the NPC idles. The idle state stops movement
							// below until a later replan succeeds.
							setCurrentAnimation(npcAnimations.IDLE);
						}
					}
					else
					if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance) {
						if (doSearchPath(true,false)) {
							setCurrentAnimation(npcAnimations.WALK);
							currentSpeed = 1.0f + Vector3.Distance(transform.position, positionToFollow) / 5.0f;
							if (currentSpeed > 2.0f) {
								currentSpeed = 2.0f;
							}
						}
						else {
							setCurrentAnimation(npcAnimations.IDLE);
						}
					}
				}
				if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance && currentAnimation != npcAnimations.IDLE) {			

                    moveNPC(currentDir * npcHeight);
				}
				else {
					OnTargetReached();
					setCurrentAnimation(npcAnimations.IDLE);
					if (!startBehaviourTime) {
						startBehaviourTime = true;
						behaviourTime = Time.time + 10.0f + Random.value * 10.0f;
					}
				}
				break;
			}
			case behaviours.FOLLOWPLAYERINSIDE: {
				cc.enabled = true;
				positionToFollow = pbs.player.transform.position;
				pathTarget= positionToFollow;

				// The player is outdoors with no entry sequence running and the child timer has
				// expired. The NPC is sent out to play 8 units north of the player's plot.
				// isAdopted is not tested here.
				if (!pbs.isInside && pbs.playerEntersHousePhase == 0 && currentChildCommandTimer < Time.time) {
					// Child never came home and came outside instead.
						currentChildCommand = childCommands.GO_PLAY;
						setActionIdle(1.0f);
						GameObject playerBuildingPlot = pbs.tfc.getPlayerBuildingPlot();
						Vector3 falPlot = playerBuildingPlot.transform.position;
						falPlot.y = transform.position.y;
						falPlot.z += 8;
						transform.position = falPlot;
				}
				else {
				// An adopted NPC told to GO_INSIDE falls back to CHILDATHOME when the player is in
				// another room.
				if (isAdopted && currentChildCommand == childCommands.GO_INSIDE) {
					if (pbs.isInside && pbs.insideRoomID != PlayerBehaviourScript.ROOMIDS.NPC_ROOM) {
						currentBehaviour = behaviours.CHILDATHOME;
						break;
					}
				}
				else {


				// Backup for npc getting left behind.
				if (!pbs.isInside && pbs.playerEntersHousePhase >= 17 ) {
						Vector3 ex = positionToFollow;
						ex.z -= 3;
						ex.x += 2;
						transform.position = ex;
						atHome = false;
						setActionIdle(2.0f);
						break;
				}
				else 
				if (pbs.isInside && pbs.playerEntersHousePhase >= 17 ) {
					Vector3 ex = positionToFollow;
					ex.x += 2;
					transform.position = ex;
					setCurrentAnimation(npcAnimations.IDLE);
				}
				else
				if (pbs.isInside && pbs.playerEntersHousePhase >= 12) {
					Vector3 runToPos = pbs.player.transform.position;

					if (nextAction == 0) {
						runToPos = new Vector3(pbs.roomStartPosX, 0, pbs.roomStartPosZ + 2);
						if (Vector3.Distance(transform.position, runToPos) < 1.0f) {
							nextAction = 1;
						}

					}
					else {
						runToPos.z -= 4;
					}

					targetDirection = runToPos - transform.position;
					setCurrentAnimation(npcAnimations.WALK);
					RotateTowards(targetDirection, 5.0f);
					footSpeed = 3.0f;
					cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
					targetDirection = Vector3.Normalize(targetDirection);
					moveNPC(targetDirection * 3.0f);
					break;					
				}
				}
				// Interior bounds: z is clamped to at least 202 for the lobby and to at least 231
				// in the three museum rooms. The clamps change only a copy; transform.position is
				// written once after both.
				Vector3 pos = transform.position;
				// If wound up in a wall, move NPCs back into right lobby area
				if (pos.z < 202) {
					pos.z = 202;
					OnTargetReached();
				}

				if (pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.MUSEUM_BUGS || pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.MUSEUM_PLANTS
				|| pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.MUSEUM_MINERALS) {
					if (pos.z < 230) {
						pos.z = 231;
						// A museum clamp also moves the NPC to 2 units east of the player, so it
						// does not land on the player.
						pos.x = pbs.player.transform.position.x + 2;
						OnTargetReached();
					}
				}
				transform.position = pos;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;

				float mRunDist = 15.0f;
				// nextAction is cleared on each frame that reaches normal following, so the entry
				// walk starts fresh next time.
				nextAction = 0;

				//Mayor (or other NPCs) wants us to follow Player. Player hasnt been interacted with yet.
				if (Time.time > timeToNextMove) {
					timeToNextMove = Time.time + 1.0f;

					// NEW - Child commands from parent. Stay close / follow parent
					// Let parent walk away / drop me off at playground. ok.
					if (isAdopted && Vector3.Distance(transform.position, positionToFollow) > 4.0f) {
						break;
					}

					if (isAdopted || dailyGiftPending) {
						followClosestDistance = 2.0f;
					}
					else {
						followClosestDistance = 5.0f;
					}

					followSAWT = 2.0f;
					if (Vector3.Distance(transform.position, positionToFollow) > mRunDist) {
						if (doSearchPath(true,false)) {
							setCurrentAnimation(npcAnimations.RUN);
						}
						else {
							setCurrentAnimation(npcAnimations.IDLE);
						}
					}
					else
					if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance) {
						if (doSearchPath(true,false)) {
							setCurrentAnimation(npcAnimations.WALK);
							currentSpeed = 1.0f + Vector3.Distance(transform.position, positionToFollow) / 5.0f;
							if (currentSpeed > 2.0f) {
								currentSpeed = 2.0f;
							}
						}
						else {
							setCurrentAnimation(npcAnimations.IDLE);
						}
					}
				}
				if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance && currentAnimation != npcAnimations.IDLE) {			

                    moveNPC(currentDir * npcHeight);
				}
				else {
					OnTargetReached();
					setCurrentAnimation(npcAnimations.IDLE);
					if (!startBehaviourTime) {
						startBehaviourTime = true;
						behaviourTime = Time.time + 10.0f + Random.value * 10.0f;
					}
					// The NPC keeps facing the player while it idles nearby.
					facePlayer();
				}
				}
				break;
			}
			// EXITHOUSE moves by half of targetDirection every frame without recomputing it, and
			// ends within 1 unit of exitTarget.
			case behaviours.EXITHOUSE: {
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = 3;
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;

				if (Vector3.Distance(transform.position,exitTarget) > 1.0f) {
					moveNPC(targetDirection / 2.0f);
				}
				else {
					setActionIdle(2.0f);
				}
				break;
			}
			case behaviours.GOOUTSIDE: {
				// GOOUTSIDE has two steps: nextAction 0 follows the path to the door, and 1 walks
				// straight to exitTarget.
				if (nextAction == 0) {
					currentDir = CalculateVelocity(GetFeetPosition());
					currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
					if (targetDirection != Vector3.zero) {
						RotateTowards(targetDirection, 5.0f);
					}

					footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
					cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
					moveNPC(currentDir * npcHeight);

					// On reaching the door, the straight-line vector to exitTarget is taken once,
					// and step 1 moves by it each frame.
					if (Vector3.Distance(transform.position,pathTarget) < 2.0f || targetReached()) {
						nextAction = 1;
						targetDirection = exitTarget - transform.position;
						Debug.Log("nextaction = 1");
					}
				}
				else {
					if (targetDirection != Vector3.zero) {
						RotateTowards(targetDirection, 5.0f);
					}

					footSpeed = 3;
					cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
					if (Vector3.Distance(transform.position,exitTarget) > 1.0f) {
						moveNPC(targetDirection);
					}
					else {
						atHome = false;
						Vector3 ph;
						// Without a player building plot, a fixed fallback position is used.
						// Either way the NPC appears 2 units south of it.
						if (pbs.tfc.getPlayerBuildingPlot() == null) {
							ph = new Vector3(0, 0.2f, -56);
						}
						else {
							ph = pbs.tfc.getPlayerBuildingPlot().transform.position;
						}

						ph.z -= 2;
						transform.position = ph;
						setActionIdle(1.0f);
						// NEW: To make sure child follows parent for a moment.
						if (isAdopted) {
							currentChildCommand = childCommands.STAY_CLOSE;
						}
					}
				}
				break;
			}
			case behaviours.REQUESTFEATURE: {
				cc.enabled = true;
				positionToFollow = pbs.player.transform.position;
				pathTarget= positionToFollow;
		
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;

				float mRunDist = 30.0f;
				// Wait (go idle) while speechDialog on and don't target player.
				if (pbs.speechDialogOn || pbs.cutsceneOn) {
					setCurrentAnimation(npcAnimations.IDLE);
				}
				else {
					//Mayor (or other NPCs) wants us to follow Player. Player hasnt been interacted with yet.
					if (Time.time > timeToNextMove) {
						timeToNextMove = Time.time + 1.0f;

						followClosestDistance = 3.0f;

						followSAWT = 2.0f;
						if (Vector3.Distance(transform.position, positionToFollow) > mRunDist) {
							if (doSearchPath(true,true)) {
								setCurrentAnimation(npcAnimations.RUN);
							}
						}
						else
						if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance) {
							if (doSearchPath(true,true)) {
								setCurrentAnimation(npcAnimations.WALK);
								currentSpeed = 1.0f + Vector3.Distance(transform.position, positionToFollow) / 5.0f;
								if (currentSpeed > 2.0f) {
									currentSpeed = 2.0f;
								}
							}
						}
					}
					if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance && currentAnimation != npcAnimations.IDLE) {			

	                    moveNPC(currentDir * npcHeight);
					}
					else {

						OnTargetReached();
						setCurrentAnimation(npcAnimations.IDLE);
						currentBehaviour = behaviours.TALKTOPLAYER;
						// featureRequest is raised from -1 to 1 only if it is unset, so an
						// existing request is kept.
						if (featureRequest == -1) {
							featureRequest = 1;
						}
						pbs.npcTarget = gameObject;
					}
				}
				break;
			}
			// Both learning states walk to within 3 units of the player, then switch to
			// TALKTOPLAYER. childNeedsToLearn is set to 1 for needing to learn or 2 for having
			// learned.
			case behaviours.CHILDNEEDSTOLEARN:
			case behaviours.CHILDHASLEARNT: {
				cc.enabled = true;
				positionToFollow = pbs.player.transform.position;
				pathTarget= positionToFollow;
		
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;

				// Wait (go idle) while speechDialog on and don't target player.
				if (pbs.speechDialogOn || pbs.cutsceneOn) {
					setCurrentAnimation(npcAnimations.IDLE);
				}
				else {
					//Mayor (or other NPCs) wants us to follow Player. Player hasnt been interacted with yet.
					if (Time.time > timeToNextMove) {
						timeToNextMove = Time.time + 1.0f;

						followClosestDistance = 3.0f;
						followSAWT = 2.0f;
						if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance) {
							if (doSearchPath(true,true)) {
								setCurrentAnimation(npcAnimations.WALK);
								currentSpeed = 1.0f + Vector3.Distance(transform.position, positionToFollow) / 5.0f;
								if (currentSpeed > 2.0f) {
									currentSpeed = 2.0f;
								}
							}
						}
					}
					// While the HUD UI reported by uiIsActive3 is open, the NPC neither moves nor
					// completes its arrival.
					if (pbs.hudcontrol.uiIsActive3())
						break;
					if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance && currentAnimation != npcAnimations.IDLE) {			

	                    moveNPC(currentDir * npcHeight);
					}
					else {
						if (currentBehaviour == behaviours.CHILDNEEDSTOLEARN) {
							childNeedsToLearn = 1;
						}
						else {
							childNeedsToLearn = 2;
						}
						OnTargetReached();
						setCurrentAnimation(npcAnimations.IDLE);
						currentBehaviour = behaviours.TALKTOPLAYER;
						pbs.npcTarget = gameObject;
					}
				}
				break;
			}
			case behaviours.EXAMINEBUG:
			case behaviours.CHASINGBUG: {
				cc.enabled = true;
				// bugToExamine indexes aic.insectObjects. Once that slot is empty the behaviour
				// ends.
				if (pbs.aic.insectObjects[bugToExamine] == null) {
					setActionIdle(followSAWT);
				}
				else {
				
				positionToFollow = pbs.aic.insectObjects[bugToExamine].transform.position;
				// The bug's height is replaced with the NPC's, so distances below measure ground
				// separation only.
				positionToFollow.y = transform.position.y;
				pathTarget= positionToFollow;
				if (behaviourTime > 0 && Time.time > behaviourTime) {
					setActionIdle(followSAWT);
				}
				else {
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;

				float runDist = 30.0f;
				if (isAdopted)
					runDist = 15.0f;

				if (Time.time > timeToNextMove) {
					timeToNextMove = Time.time + 1.0f;

					if (isAdopted) {
						followClosestDistance = 3.0f;
					}
					else {
						followClosestDistance = 5.0f;
					}

					followSAWT = 2.0f;
					if (Vector3.Distance(transform.position, positionToFollow) > runDist) {
						// A bug that gets more than 30 units away (15 for adopted NPCs) is chased
						// at a run. Any bending pose is undone and the chasing text is shown.
						if (doSearchPath(false,true)) {
							setCurrentAnimation(npcAnimations.RUN);
							// Undo examining if too slow
							cg.actionMod = CharacterGeneration.actionMods.NONE;
							cg.bendAngle = 0;
							activityText2 = pbs.dialogControl.dt.chasingBugText[0];
						}
					}
					else
					if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance) {
						if (doSearchPath(false,true)) {
							setCurrentAnimation(npcAnimations.WALK);
							// While walking, the bend is undone only if the bug is more than 6
							// units past the stop distance. For example, with a stop distance of 5
							// that is beyond 11 units.
							if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance + 6.0f) {
								// Undo examining if too slow
								cg.actionMod = CharacterGeneration.actionMods.NONE;
								cg.bendAngle = 0;
								activityText2 = pbs.dialogControl.dt.chasingBugText[0];
							}
							currentSpeed = 1.0f + Vector3.Distance(transform.position, positionToFollow) / 5.0f;
							if (currentSpeed > 2.0f) {
								currentSpeed = 2.0f;
							}
						}
					}
				}
				if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance && currentAnimation != npcAnimations.IDLE) {			

                    moveNPC(currentDir * npcHeight);
				}
				else {
					setCurrentAnimation(npcAnimations.IDLE);
					if (!startBehaviourTime) {
						startBehaviourTime = true;
						behaviourTime = Time.time + 10.0f + Random.value * 10.0f;
					}

					// At the bug the NPC bends 30 degrees to look. If doSearchPath fails, the text
					// update is skipped for this frame.
					cg.actionMod = CharacterGeneration.actionMods.BENDOVER;
					cg.bendAngle = 30;
					if (!doSearchPath(false,true))
						break;
					// The text depends on the critter's name: beetles have their own text,
					// butterflies have one only within 25 units of the botanical garden, and
					// everything else uses the generic text.
					if (pbs.aic.getCritterNameFromIndex(bugToExamine).Contains("Beetle")) {
						activityText2 = pbs.dialogControl.dt.followingBeetleText[0];
					}
					else
					if (pbs.aic.getCritterNameFromIndex(bugToExamine).Contains("Butterfly") && Vector3.Distance(pbs.generatedTown.botGardenPos,transform.position) < 25) {
						activityText2 = pbs.dialogControl.dt.watchingButterfliesText[0];
					}
					else {
						activityText2 = pbs.dialogControl.dt.lookingAtBugText[0];
					}
				}
			}
				}
				break;
			}
			case behaviours.TOUCHBUGTHENRUN: {
				// currentSpeed 2.5 and stop distance 2 are reapplied every frame. A replan tick
				// then overwrites them with its own values.
				currentSpeed = 2.5f;
				cc.enabled = true;
				followClosestDistance = 2.0f;
				if (pbs.aic.insectObjects[bugToExamine] == null) {
					setActionIdle(followSAWT);
				}
				else {
				
				positionToFollow = pbs.aic.insectObjects[bugToExamine].transform.position;
				positionToFollow.y = transform.position.y;
				pathTarget= positionToFollow;
				// When the 2 s touch ends, the bend is released and the NPC is handed to
				// RUNAWAYFROMBUG.
				if (behaviourTime > 0 && Time.time > behaviourTime) {
					cg.actionMod = CharacterGeneration.actionMods.NONE;
					getNextBehaviour(true,behaviours.RUNAWAYFROMBUG);
				}
				else {
				// Steering is recomputed only until the touch starts. After that, currentDir keeps
				// its last value.
				if (!startBehaviourTime) {
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;
				}

				float runDist = 15.0f;

				if (Time.time > timeToNextMove && !startBehaviourTime) {
					timeToNextMove = Time.time + 1.0f;

					if (isAdopted) {
						followClosestDistance = 3.0f;
					}
					else {
						followClosestDistance = 5.0f;
					}

					followSAWT = 2.0f;
				
					if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance) {
						if (doSearchPath(false,true)) {
							setCurrentAnimation(npcAnimations.RUN);
							if (Vector3.Distance(transform.position, positionToFollow) > followClosestDistance + 6.0f) {
								// Undo examining if too slow
								cg.actionMod = CharacterGeneration.actionMods.NONE;
								cg.bendAngle = 0;
								activityText2 = pbs.dialogControl.dt.chasingBugText[0];
							}
							currentSpeed = 1.0f + Vector3.Distance(transform.position, positionToFollow) / 5.0f;
							if (currentSpeed > 2.0f) {
								currentSpeed = 2.0f;
							}
						}
					}
				}
				// Within 2 units, or once idling, the 2 s touch timer starts once and the NPC
				// reaches toward the bug.
				if (Vector3.Distance(transform.position, positionToFollow) > 2.0f && currentAnimation != npcAnimations.IDLE) {
					// Undo examining if too slow
					cg.actionMod = CharacterGeneration.actionMods.NONE;

                    moveNPC(currentDir * npcHeight);
				}
				else {
					if (!startBehaviourTime) {
						startBehaviourTime = true;
						behaviourTime = Time.time + 2.0f;
						setCurrentAnimation(npcAnimations.IDLE);
					}

					cg.actionMod = CharacterGeneration.actionMods.BENDOVERANDTOUCH;
					if (currentBehaviour == behaviours.TOUCHBUGTHENRUN) {
						// Bend angle depends on the critter's height: below 0.5 gives 90 degrees,
						// from 0.5 to 2 gives 70, and above 2 leaves bendAngle as it was.
						if (pbs.aic.getCritterHeight(bugToExamine) > 2.0f) {
						}
						else
						if (pbs.aic.getCritterHeight(bugToExamine) < 0.5f) {
							cg.bendAngle = 90;
						}
						else {
							cg.bendAngle = 70;
						}
					}
					else {
						cg.bendAngle = 30;
					}
					RotateTowards(positionToFollow - transform.position, 5.0f);
					if (pbs.aic.getCritterNameFromIndex(bugToExamine).Contains("Beetle")) {
						activityText2 = pbs.dialogControl.dt.followingBeetleText[0];
					}
					else
					if (pbs.aic.getCritterNameFromIndex(bugToExamine).Contains("Butterfly") && Vector3.Distance(pbs.generatedTown.botGardenPos,transform.position) < 25) {
						activityText2 = pbs.dialogControl.dt.watchingButterfliesText[0];
					}
					else {
						activityText2 = pbs.dialogControl.dt.lookingAtBugText[0];
					}
				}
				}
				}
				break;
			}
			case behaviours.FINDSOMESPACE: {
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				moveNPC(currentDir * npcHeight);

				// FINDSOMESPACE moves every frame and ends within 3 units of pathTarget.
				if (Vector3.Distance(transform.position, pathTarget) < 3.0f) {
					setActionIdle(followSAWT);
				}
				break;
			}
			case behaviours.WALKTOPOINT: {
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				moveNPC(currentDir * npcHeight);

				// The stop distance is whatever followClosestDistance the previous behaviour left.
				if (Vector3.Distance(transform.position, pathTarget) < followClosestDistance) {
					setActionIdle(followSAWT);
						Debug.Log("Reached target point for walk to point");
				}
				break;
			}
			case behaviours.PICKWEEDS: {
				cc.enabled = true;
				if (isAdopted) {
					activityText2 = "Weeding.";
				}
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				// objectToInteractWith indexes plantControl.plantObject. A missing plant ends
				// weeding.
				if (pbs.plantControl.plantObject[objectToInteractWith] == null) {
					setActionIdle(1.0f);
				}
				else {
					footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
					cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;

					// actionComplete marks the pulling step. The plant is destroyed after frame
					// 20. A destroyed Unity object compares equal to null from the next frame, so
					// the check above then ends the behaviour if the 2 s timer has not already
					// done so.
					if (actionComplete) {
						// Weeding
						AnimationState weedingAS = cg.GetComponent<Animation>()["pullweed"];		
						float weedingTime = weedingAS.time * weedingAS.clip.frameRate;
						if (weedingTime > 20 && pbs.plantControl.plantObject[objectToInteractWith] != null) {
							if (isAdopted) {
								mayorWeedingPoint = Vector3.zero;
							}
							Destroy(pbs.plantControl.plantObject[objectToInteractWith]);
						}

						if (timeToNextAnimationChange < Time.time) {
							setActionIdle(1.0f);
						}
					}
					else
					if (Vector3.Distance(transform.position, pathTarget) < 2.0f) {
						setCurrentAnimation(npcAnimations.PULLWEED);
						actionComplete = true;
						timeToNextAnimationChange = Time.time + 2.0f;
					}
					else {
						moveNPC(currentDir * npcHeight);
					}
				}
				break;
			}
			case behaviours.COLLECTGARBAGE: {
				cc.enabled = true;
				activityText2 = "Tidying up.";

				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				// NEW: Player just picked up the garbage or other NPCs have alreadu go the piece of rubbish.
				if (pbs.playerGarbageNumberSelected == objectToInteractWith ||
					(objectToInteractWith >= 0 && objectToInteractWith < pbs.garbageControl.totalGarbage
					&& pbs.garbageControl.garbageObjects[objectToInteractWith] == null)) {
					setActionIdle(1.0f);
				}
				else {
					footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
					cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
					if (actionComplete) {
						// Picking up
						AnimationState weedingAS = cg.GetComponent<Animation>()["pullweed"];		
						float weedingTime = weedingAS.time * weedingAS.clip.frameRate;
						// Removal needs a mayorGarbagePoint that is not zero. Adopted NPCs clear
						// it, and items flagged by isNotGarbage also reduce the swarm total.
						if (weedingTime > 20 && mayorGarbagePoint != Vector3.zero) {
							if (isAdopted) {
								mayorGarbagePoint = Vector3.zero;
							}
							if (pbs.garbageControl.isNotGarbage(objectToInteractWith)) {
								pbs.reduceSwarmTotal();
							}
							pbs.garbageControl.removeGarbage(objectToInteractWith);
							timeToNextAnimationChange = Time.time + 1.0f;
						}

						// The task ends when the pull clip stops, rather than on a timer as in
						// weeding.
						if (!weedingAS.enabled) {
							setActionIdle(1.0f);
						}
					}
					else
					if (Vector3.Distance(transform.position, pathTarget) < 2.0f) {
						setCurrentAnimation(npcAnimations.PULLWEED);
						actionComplete = true;
						timeToNextAnimationChange = Time.time + 2.0f;
					}
					else {
						moveNPC(currentDir * npcHeight);
					}
				}
				break;
			}
			case behaviours.GATHERFOOD: {
				cc.enabled = true;

				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				// An index outside vegObjects, or an empty slot, ends the behaviour before any
				// array access.
				if (objectToInteractWith < 0 || objectToInteractWith >= pbs.farmingControl.vegObjects.Length) {
					setActionIdle(1.0f);
				}
				else if (pbs.farmingControl.vegObjects[objectToInteractWith] == null) {
					setActionIdle(1.0f);
				}
				else {	
					footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
					cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
					if (actionComplete) {
						// Gathering
						AnimationState weedingAS = cg.GetComponent<Animation>()["pullweed"];		
						float weedingTime = weedingAS.time * weedingAS.clip.frameRate;
						// The NPC eats what it gathers: the vegetable is removed, it gains 1 hit
						// point, and it is handed to EATING.
						if (weedingTime > 20 && pbs.farmingControl.vegObjects[objectToInteractWith] != null) {
							pbs.farmingControl.removeVeg(objectToInteractWith);
							// Eat the food without reward
							changeHitPoints(1);
							getNextBehaviour(true,behaviours.EATING);
						}

						if (timeToNextAnimationChange < Time.time) {
							setActionIdle(1.0f);
						}
					}
					else
					if (Vector3.Distance(transform.position, pathTarget) < 2.0f) {
						setCurrentAnimation(npcAnimations.PULLWEED);
						actionComplete = true;
						timeToNextAnimationChange = Time.time + 2.0f;
					}
					else {
						moveNPC(currentDir * npcHeight);
					}
				}
				break;
			}
			case behaviours.FEELINGLONELY:
			case behaviours.FEELINGHUNGRY2: {
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				// Lonely or hungry NPCs move at half the normal scaled speed.
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff) * 0.5f;
	
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;

				if (Time.time > timeToNextAnimationChange) {
					//walk randomly here
					timeToNextAnimationChange = Time.time + 2.0f + (int)(Random.value * 5.0f);
	
					if (currentAnimation == npcAnimations.WALK) {
						setCurrentAnimation(npcAnimations.IDLE);
					}
					else {
						setCurrentAnimation(npcAnimations.WALK);
						int[] position = pbs.getRandomWalkToPosition(false);
						positionToFollow = new Vector3(position[0], transform.position.y, position[1]);
						pathTarget = positionToFollow;
						doSearchPath(false,true);					
					}
				}
				// The NPC looks down while walking and up while standing.
				if (currentAnimation == npcAnimations.WALK) {
					moveNPC(currentDir * npcHeight);
					cg.actionMod = CharacterGeneration.actionMods.LOOKDOWN;
				}
				else {
					cg.actionMod = CharacterGeneration.actionMods.LOOKUP;
				}
				// The behaviour ends on reaching the current wander target or when behaviourTime
				// passes. The caller must have set behaviourTime.
				if (Vector3.Distance(transform.position, pathTarget) < followClosestDistance || Time.time > behaviourTime) {
					setActionIdle(followSAWT);
				}
				break;
			}
			case behaviours.ADMIRINGTREES: {
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
	
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}
				// Within 30 units of wanderCenterPoint the NPC slows to half speed, looks up, and
				// starts a single 5 to 15 s timer.
				if (Vector3.Distance(transform.position,wanderCenterPoint) < 30.0f) {
					currentDir *= 0.5f;
					cg.actionMod = CharacterGeneration.actionMods.LOOKUP;
					activityText2 = pbs.dialogControl.dt.admiringTreesText[0];
					if (behaviourTime == 0) {
						behaviourTime = Time.time + 5.0f + Random.value * 10.0f;
					}
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				moveNPC(currentDir * npcHeight);
				// On reaching each target, a new one is picked in the 60 by 60 square around
				// wanderCenterPoint. The behaviour ends only at such an arrival after the timer
				// has run out.
				if (Vector3.Distance(transform.position, pathTarget) < followClosestDistance) {
					positionToFollow = wanderCenterPoint;
					positionToFollow.x = (positionToFollow.x - 30.0f) + Random.value * 60.0f;
					positionToFollow.z = (positionToFollow.z - 30.0f) + Random.value * 60.0f;
					pathTarget = positionToFollow;
					doSearchPath(false,true);					
					if (behaviourTime > 0 && Time.time > behaviourTime) {
						setActionIdle(1.0f);
					}
				
				}
				break;
			}
			case behaviours.ADMIRINGGRASS: {
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
	
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}
				// Same scheme as admiring trees, but looking down and using the grass text.
				if (Vector3.Distance(transform.position,wanderCenterPoint) < 30.0f) {
					currentDir *= 0.5f;
					cg.actionMod = CharacterGeneration.actionMods.LOOKDOWN;
					activityText2 = pbs.dialogControl.dt.admiringGrassText[0];
					if (behaviourTime == 0) {
						behaviourTime = Time.time + 5.0f + Random.value * 10.0f;
					}
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				moveNPC(currentDir * npcHeight);
				if (Vector3.Distance(transform.position, pathTarget) < followClosestDistance) {
					positionToFollow = wanderCenterPoint;
					positionToFollow.x = (positionToFollow.x - 30.0f) + Random.value * 60.0f;
					positionToFollow.z = (positionToFollow.z - 30.0f) + Random.value * 60.0f;
					pathTarget = positionToFollow;
					doSearchPath(false,true);					
					if (behaviourTime > 0 && Time.time > behaviourTime) {
						setActionIdle(1.0f);
					}
				
				}
				break;
			}
			case behaviours.EXPLORING: {
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
	
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}
				// jogPoint counts waypoints reached. After the first one the NPC walks at half
				// speed and changes its look direction every 2 s.
				if (jogPoint > 0) {
					currentDir *= 0.5f;
					if (timeToNextAnimationChange < Time.time) {
						// Random.value is drawn again for the second test, so the chances are
						// about 30 percent up, 42 percent down and 28 percent level.
						if (Random.value < 0.3f) {
							cg.actionMod = CharacterGeneration.actionMods.LOOKUP;
						}
						else if (Random.value < 0.6f) {
							cg.actionMod = CharacterGeneration.actionMods.LOOKDOWN;
						}
						else {
							cg.actionMod = CharacterGeneration.actionMods.NONE;
						}
						timeToNextAnimationChange = Time.time + 2.0f;
					}
					activityText2 = pbs.dialogControl.dt.exploringText[0];
				}
				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				moveNPC(currentDir * npcHeight);
				// The waypoint list switches once the bridge is fixed. Passing the last waypoint
				// ends exploring.
				Vector3[] wayPoints = outerTownExplorePoints1;
				if (pbs.bridgeIsFixed) {
					wayPoints = outerTownExplorePoints2;
				}
				if (Vector3.Distance(transform.position, wayPoints[jogPoint]) < followClosestDistance) {
					jogPoint++;
					if (jogPoint >= wayPoints.Length) {
						setActionIdle(1.0f);
						break;
					}
					positionToFollow = wayPoints[jogPoint];
					pathTarget = positionToFollow;
					doSearchPath(false,true);
				}
				break;
			}
			case behaviours.ENJOYINGTHEBEECH: {

				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
	
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}
				// The beach walk continues only in SUNNY weather; any other weather ends it.
				if (pbs.weather != PlayerBehaviourScript.weatherType.SUNNY ) {
					setActionIdle(1.0f);
				} else {
					if (jogPoint > 0) {
					currentDir *= 0.5f;
					if (timeToNextAnimationChange < Time.time) {
						if (Random.value < 0.3f) {
							cg.actionMod = CharacterGeneration.actionMods.LOOKUP;
						}
						else if (Random.value < 0.6f) {
							cg.actionMod = CharacterGeneration.actionMods.LOOKDOWN;
						}
						else {
							cg.actionMod = CharacterGeneration.actionMods.NONE;
						}
						timeToNextAnimationChange = Time.time + 2.0f;
					}
					activityText2 = pbs.dialogControl.dt.enjoyingBeachText[0];
					}

					footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
					cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
					moveNPC(currentDir * npcHeight);
					// Waypoints advance exactly as in exploring, using beechWayPoints.
					if (Vector3.Distance(transform.position, beechWayPoints[jogPoint]) < followClosestDistance) {
						jogPoint++;
						if (jogPoint >= beechWayPoints.Length) {
							setActionIdle(1.0f);
							break;
						}
						positionToFollow = beechWayPoints[jogPoint];
						pathTarget = positionToFollow;
						doSearchPath(false,true);
					}
				}
				break;
			}
			case behaviours.EXAMINEFLOWER:
			case behaviours.EXAMINEWEED:
			case behaviours.EXAMINEHOLE:
			case behaviours.EXAMINEOBJECT: {
				cc.enabled = true;

				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
	
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;

				// Within 4 units the NPC bends over. The 10 s timer is armed only on the frame the
				// BENDOVER pose begins, and the behaviour ends when it runs out.
				if (Vector3.Distance(transform.position, pathTarget) < 4.0f) {
					cg.bendAngle = 30;
					if (cg.actionMod != CharacterGeneration.actionMods.BENDOVER)
						timeToNextAnimationChange = Time.time + 10.0f;
					cg.actionMod = CharacterGeneration.actionMods.BENDOVER;
					setCurrentAnimation(npcAnimations.IDLE);
					if (currentBehaviour == behaviours.EXAMINEWEED) {
						activityText2 = pbs.dialogControl.dt.lookingAtWeedText[0];
					}
					else
					if (currentBehaviour == behaviours.EXAMINEFLOWER) {
						activityText2 = pbs.dialogControl.dt.lookingAtFlowerText[0];
					}
					else
					if (currentBehaviour == behaviours.EXAMINEHOLE) {
						activityText2 = pbs.dialogControl.dt.lookingAtHoleText[0];
					}
					else
					if (currentBehaviour == behaviours.EXAMINEOBJECT) {
						activityText2 = pbs.dialogControl.dt.lookingAtObjectText[0];
					}
					if (timeToNextAnimationChange < Time.time) {
						setActionIdle(followSAWT);
					}
				}
				else {
					moveNPC(currentDir * npcHeight);
				}
				break;
			}
			case behaviours.GOTOSITDOWN:
			case behaviours.GOTOSITDOWNBYLAKE: {
				// Sitting runs through cg.sitDown: 0 while walking, 1 sitting, 2 standing up, and
				// 3 read back to finish. On arrival, standUpPos is stored, sitting starts after
				// 0.5 s, and the NPC stands up when the 10 s behaviourTime passes.
				if (targetReached() || cg.sitDown > 0) {
					OnTargetReached();
					float facingDir = RotateTowards(sitDownDirection, 5.0f);
					if (Time.time > behaviourTime) {
						// Standing up waits while a speech dialog is on.
						if (!pbs.speechDialogOn) {
							Vector3 movingChair = standUpPos;
							movingChair.y = transform.position.y;
                            // Lerp with 0.2 closes 20 percent of the remaining gap each frame. A 1
                            // unit gap becomes 0.8, then 0.64, so the slide eases in over several
                            // frames.
                            transform.position = Vector3.Lerp(transform.position, movingChair,0.2f);
							// Moving from 1 to 2 starts the stand-up; the finish waits for
							// cg.sitDown to read 3.
							if (cg.sitDown == 1)
								cg.sitDown = 2;
							if (cg.sitDown == 3) {
								cc.enabled = true;
								setActionIdle(1.0f);
								cg.sitDown = 0;
							}
						}
					}
					else
					if (Time.time > sitDownDelayTime) {
						Vector3 movingChair = sitDownPos;
						movingChair.y = transform.position.y;
                        transform.position = Vector3.Lerp(transform.position, movingChair,0.2f);
						cg.sitDown = 1;
						if (currentBehaviour == behaviours.GOTOSITDOWNBYLAKE) {
							activityText2 = pbs.dialogControl.dt.sitDownByLakeText[0];
						} else {
							activityText2 = pbs.dialogControl.dt.relaxingText[0];
						}
                    }
				}
				else {
                    currentDir = CalculateVelocity(GetFeetPosition());
                    currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
                    if (targetDirection != Vector3.zero) {
                        RotateTowards(targetDirection, 5.0f);
                    }

                    footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
                    cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
                    moveNPC(currentDir * npcHeight);
					// If any other NPC is within 5 units of the seat, the walk is given up via
					// setActionIdle. The loop skips this NPC itself.
					for (int ci=0;ci<pbs.totalNPCs;ci++) {
						// Skip ourselves
						if (pbs.otherCharacters[ci].GetComponent<NPCControl>() == this) {
							continue;
						}
						// NPC in our way
						if (Vector3.Distance(pbs.otherCharacters[ci].transform.position,positionToFollow) < 5.0f) {
							setActionIdle(1.0f);
						}
					}
					// This sets the sitting timers and position, which the targetReached branch
					// above uses from the next frame.
					if (targetReached()) {
						setCurrentAnimation(npcAnimations.IDLE);
						sitDownDelayTime = Time.time + 0.5f;
						behaviourTime = Time.time + 10.0f;
						standUpPos = transform.position;
					}
				}
				break;
			}
			case behaviours.RUNTOPOINT:
			case behaviours.RUNAWAYFROMBUG: {
				if (currentBehaviour == behaviours.RUNAWAYFROMBUG) {
					// Running away from a bug stops at 2 units. Both run behaviours also end when
					// behaviourTime passes.
					followClosestDistance = 2;
				}
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}
				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;
				moveNPC(currentDir * npcHeight);
				if (Vector3.Distance(transform.position, pathTarget) < followClosestDistance || behaviourTime < Time.time) {
					setActionIdle(followSAWT);
				}
				break;
			}
			case behaviours.TOWN_SQUARE_EVENT: {
				activityText2 = pbs.dialogControl.dt.lotteryWaitText;
				// The NPC waits at its spot facing the lottery host until lotteryPending clears,
				// then ends with a 4 s idle.
				if (Vector3.Distance(transform.position, pathTarget) < 2.0f || targetReached()) {

					setCurrentAnimation(npcAnimations.IDLE);
					RotateTowards(pbs.mrsMottershead.transform.position - transform.position, 5.0f);
					if (!pbs.townEventsControl.lotteryPending) {
						setActionIdle(4.0f);
					}
				}
				else {
					cc.enabled = true;
					currentDir = CalculateVelocity(GetFeetPosition());
					currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
					if (targetDirection != Vector3.zero) {
						RotateTowards(targetDirection, 5.0f);
					}
					footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
					cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;

					moveNPC(currentDir * npcHeight);
				}
				break;
			}
			case behaviours.RUNANDJUMP: {
				
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}
				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;

				// At each target the NPC celebrates. The 2 s timer is refreshed every frame while
				// moving, so it runs on to a new random open spot within 20 units 2 s after
				// arriving.
				if (Vector3.Distance(transform.position, pathTarget) < followClosestDistance) {
					setCurrentAnimation(npcAnimations.CELEBRATE4);
					if (Time.time > timeToNextAnimationChange) {
						setCurrentAnimation(npcAnimations.RUN);
						positionToFollow = pbs.findRandomOpenAreaPosition(transform.position,20.0f);
						pathTarget= positionToFollow;
						doSearchPath(false,true);
					}
				}
				else {
					moveNPC(currentDir * npcHeight);
					timeToNextAnimationChange = Time.time + 2.0f;
				}

				// behaviourTime bounds the whole run-and-jump sequence.
				if (behaviourTime < Time.time) {
					setActionIdle(1.0f);
				}
				break;
			}
			case behaviours.JOG: {
				// As with HAPPY, a hungry NPC will not jog.
				if (hitPoints < 5 && eatenToday == 0 && forceFedToday == 0) {
					setActionIdle(1.0f);
					break;
				}

				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;

				// Every 5 s the NPC toggles between running and running on the spot, and moves
				// only while running.
				if (Time.time > timeToNextAnimationChange) {
					if (currentAnimation == npcAnimations.RUNONSPOT) {
						setCurrentAnimation(npcAnimations.RUN);
						timeToNextAnimationChange = Time.time + 5.0f;
					}
					else {
						setCurrentAnimation(npcAnimations.RUNONSPOT);
						timeToNextAnimationChange = Time.time + 5.0f;
					}
				}
				if (currentAnimation == npcAnimations.RUN)
					moveNPC(currentDir * npcHeight);

				if (Vector3.Distance(transform.position, pathTarget) < followClosestDistance) {
					jogPoint++;
					// jogPoint 1 to 3 are visited. Reaching the fourth increment ends the jog
					// without reading the waypoint arrays.
					if (jogPoint == 4) {
						setActionIdle(followSAWT);
						break;
					}
					if (pbs.bridgeIsFixed) {
					positionToFollow = outerTownWayPoints2[jogPoint];
					}
					else {
						positionToFollow = outerTownWayPoints1[jogPoint];
					}
					pathTarget = positionToFollow;
					doSearchPath(false,true);
				}
				break;
			}
			case behaviours.RUNTOSHELTER: {
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}
				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;
				moveNPC(currentDir * npcHeight);
				if (Vector3.Distance(transform.position, pathTarget) < followClosestDistance) {
					setActionIdle(followSAWT);
				}
				break;
			}
			case behaviours.TALKTOPLAYER: {
				cc.enabled = true;
				// The vector from the player to the NPC is negated, so the NPC turns to face the
				// player.
				Vector3 faceToPlayerVector = transform.position - pbs.player.transform.position;
				RotateTowards(-faceToPlayerVector, 5.0f);

				// Adopted NPCs put away the net and shovel during conversations.
				if (isAdopted) {
					cg.childbutterflyNet.SetActive(false);
					cg.shovel.SetActive(false);
				}

				// In dialog with an adopted child younger than 10, the child looks up and the
				// player's character looks down.
				if (pbs.npcTarget == gameObject && pbs.speechDialogOn && isAdopted && cg.age < 10) {
					cg.actionMod = CharacterGeneration.actionMods.LOOKUP;
					pbs.playerOPC.cg.actionMod = CharacterGeneration.actionMods.LOOKDOWN;
				}
				break;
			}
			case behaviours.WALKTOPLAZA: {
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;
				moveNPC(currentDir * npcHeight);

				// On arrival the NPC waits 2 to 4 s in STANDANDWAIT, set directly here.
				if (Vector3.Distance(transform.position, pathTarget) < followClosestDistance) {
					currentBehaviour = behaviours.STANDANDWAIT;
					behaviourTime = Time.time + 2 + Random.value * 2;
					setCurrentAnimation(npcAnimations.IDLE);
				}
				break;
			}
			case behaviours.TELLSTORY: {
				// TELLSTORY NPCs assume their working conversation bubble and remain immobile

				if (Time.time > behaviourTime) {
					setActionIdle(1.0f);
				}
				break;
			}
			case behaviours.CHILDFEELINGLONELY: {
				// Feeling lonely but not going to come home.
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
	
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;

				// At the target the NPC starts a single 10 s timer, faces +z and looks up, then
				// ends.
				if (Vector3.Distance(transform.position, pathTarget) < followClosestDistance) {
					if (behaviourTime == 0) {
						behaviourTime = Time.time + 10;
					}
					RotateTowards(new Vector3(0,0,100), 5.0f);
					cg.actionMod = CharacterGeneration.actionMods.LOOKUP;
					setCurrentAnimation(npcAnimations.IDLE);
					if (Time.time > behaviourTime) {
						setActionIdle(1.0f);
					}
				}
				else {
					moveNPC(currentDir * npcHeight);
				}
				break;
			}
			case behaviours.LOOKINGFORSOMETHING:
			case behaviours.LOOKINGFORFOOD: {
				cc.enabled = true;
				// Searching ends when behaviourTime passes. Otherwise the NPC wanders to a random
				// point within 10 units on x and z every 4 s.
				if (behaviourTime > 0 && Time.time > behaviourTime) {
					setActionIdle(followSAWT);
				}
				else {
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
	
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;

				moveNPC(currentDir * npcHeight);

				// Prevent monster characters from pushing npcs through town (invisible walls).
                if (((cc.collisionFlags & CollisionFlags.CollidedSides) != 0) && waitForUncollide < Time.time ) {
					setCurrentAnimation(npcAnimations.IDLE);
					waitForUncollide = Time.time + 1.0f;
					timeToNextMove = 0;
                }

				if (Time.time > timeToNextMove) {
					timeToNextMove = Time.time + 4.0f;

					positionToFollow = new Vector3(transform.position.x - 10 + Random.value * 20, transform.position.y, transform.position.z - 10 + Random.value * 20);
					setCurrentAnimation(npcAnimations.WALK);
					pathTarget = positionToFollow;
					doSearchPath(false,true);
				}
			}
				break;
			}
			case behaviours.CELEBRATE1:
			case behaviours.CELEBRATE2:
			case behaviours.CELEBRATE3:
			case behaviours.CELEBRATE4: {
				cc.enabled = true;
				if (behaviourTime > 0 && Time.time > behaviourTime) {
					// The first celebration after a trigger leads to WAITAFTERINITIALCELEBRATION
					// once; initCelebrate is then cleared, so later celebrations just end.
					if (initCelebrate) {
						getNextBehaviour(true,behaviours.WAITAFTERINITIALCELEBRATION);
						initCelebrate = false;
					}
					else {
						setActionIdle(1.0f);
					}
				}
				break;
			}
			case behaviours.LEARNEDSOMETHING: {
				cc.enabled = true;
				if (behaviourTime > 0 && Time.time > behaviourTime) {
					// After 9 learning sessions the current subject is marked learned. The stored
					// ready flag is cleared, the NPC moves to CHILDHASLEARNT, and the counter and
					// subject are reset.
					if (childLearningTimes >= 3 * 3) {
						childHasLearned[childIsLearning] = 1;
						// NEW: Gone once learnt. Not waiting for dialog.
						PreviewLabs.PlayerPrefs.SetBool("ChildReadyToLearn",false);

						getNextBehaviour(true,behaviours.CHILDHASLEARNT);
						childLearningTimes = 0;
						childIsLearning = -1;
					}
					else {
						setActionIdle(1.0f);
					}
				}
				break;
			}
			// A big celebration leads into HAPPY, and CELEBRATE5 below leads into following the
			// player.
			case behaviours.BIG_CELEBRATION: {
				cc.enabled = true;
				if (behaviourTime > 0 && Time.time > behaviourTime) {
					getNextBehaviour(true,behaviours.HAPPY);
				}
				break;
			}
			case behaviours.CELEBRATE5: {
				cc.enabled = true;
				if (behaviourTime > 0 && Time.time > behaviourTime) {
					getNextBehaviour(true,behaviours.FOLLOWPLAYER);
				}
				break;
			}
			case behaviours.RUNINCIRCLE: {
				cc.enabled = true;
				currentSpeed = 2.5f;
				float radius = 5.0f;
				// The direction is a radius-5 vector turned 5 degrees per frame times
				// runCircleDir. With runCircleDir 1 a full lap takes 72 frames. Age does not slow
				// this run.
				float dx = Mathf.Cos(runCircleAngle * Mathf.Deg2Rad) * radius;
				float dz = Mathf.Sin(runCircleAngle * Mathf.Deg2Rad) * radius;
	
				runCircleAngle += 5 * runCircleDir;
		
				currentDir = new Vector3(dx,0,dz);
				// Magnitude example: 5 * 2.5 = 12.5 before the height and personality factors.
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust;
					
				RotateTowards(currentDir, 50.0f);

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;
				moveNPC(currentDir * npcHeight);
				if (Time.time > behaviourTime) {
					setActionIdle(2.0f);
				}
				break;
			}
			case behaviours.RUNANDFALL: {
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);
	
				if (targetDirection != Vector3.zero) {
					RotateTowards(targetDirection, 5.0f);
				}

				footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
				cg.GetComponent<Animation>()["run"].speed =  footSpeed * normalRunAnimAdjust;
				moveNPC(currentDir * npcHeight);

				// Reached target, check if we're able to fall over
				if (Vector3.Distance(transform.position, pathTarget) < 3.0f) {
					setCurrentAnimation(npcAnimations.IDLE);
					cg.actionMod = CharacterGeneration.actionMods.FALLOVER;
					// Set some time that will be applied after these animation jsut below
					if (behaviourTime == 0) {
						behaviourTime = Time.time + 3.0f;
					}
				}
				if (behaviourTime > 0 && Time.time > behaviourTime) {
					setActionIdle(2.0f);
				}
				break;

			}
			// Bug hotfix - 
			// after celebrating and before 'waitiforcelebration' is initialised (WalkToPoint) The NPC is without
			// a next behaviour and will stay stationary for ages before running off also cut short. As this behaviour
			// is the 4s wait after 'waitforcelebration' I'll set them running after just that time.
			case behaviours.WAITAFTERINITIALCELEBRATION: {
				// After the wait, a pending feature request (featureRequestMade == 2) leads to
				// REQUESTFEATURE; otherwise the NPC walks to a point.
				if (Time.time > timeToNextBehaviour) {
					if (featureRequestMade == 2) {
							getNextBehaviour(true,behaviours.REQUESTFEATURE);
					}

						else {
							getNextBehaviour(true,behaviours.WALKTOPOINT);
						}
				}
				break;
			}
			case behaviours.WORKONCAPITALPROJECT: {
				cc.enabled = true;
				currentDir = CalculateVelocity(GetFeetPosition());
				currentDir *= currentSpeed * heightSpeedAdjust * personalitySpeedAdjust * (1.0f - 0.5f * cg.ageDiff);

				// On its first frame in this behaviour the NPC is placed straight onto its work
				// spot.
				if (justInitialised)
				{
					transform.position = pathTarget;
				justInitialised = false; 
				}

				// The height is zeroed before comparing, so the 1 unit arrival test depends only
				// on x and z, as long as pathTarget has y 0.
				Vector3 tVec = transform.position;
				tVec.y = 0.0f;
				if (Vector3.Distance(tVec, pathTarget) < 1.0f) {

					// Beach, stone circle and lake repairs use the fill clip; other projects use
					// the swing clip. Both play at projectSpeed.
					if (pbs.cpc.currentProject == CapitalProjectsControl.capitalProjects.REPAIR_BEACH
					|| pbs.cpc.currentProject == CapitalProjectsControl.capitalProjects.REPAIR_STONE_CIRCLE
					|| pbs.cpc.currentProject == CapitalProjectsControl.capitalProjects.REPAIR_LAKE) {
						setCurrentAnimation(npcAnimations.WORKONBEACH);
						cg.GetComponent<Animation>()["fillhole"].speed = projectSpeed;
						float digTime = cg.GetComponent<Animation>()["fillhole"].time * cg.GetComponent<Animation>()["fillhole"].clip.frameRate;
						// oneSound allows one sound per loop of the clip. It re-arms below frame
						// 20 and plays once after frame 20. For example, frames 18, 21, 22 and 5
						// give one sound at 21.
						if (digTime < 20)
							oneSound = false;
						if (digTime > 20 && !oneSound) {
							pbs.sfx.play3DSoundFX(SoundFXController.fx.SFX_CAPITAL_PROJECT_WORK,transform.position,1);
							oneSound = true;
						}
					}
					else {
						setCurrentAnimation(npcAnimations.WORKONBRIDGE);
						cg.GetComponent<Animation>()["swingnet"].speed = projectSpeed;
						float digTime = cg.GetComponent<Animation>()["swingnet"].time * cg.GetComponent<Animation>()["swingnet"].clip.frameRate;
						if (digTime < 20)
							oneSound = false;
						if (digTime > 20 && !oneSound) {
							pbs.sfx.play3DSoundFX(SoundFXController.fx.SFX_BREAK_ROCK,transform.position,1);
							oneSound = true;
						}

					}
					RotateTowards(pbs.cpc.projectCenter - transform.position, 5.0f);
				}
				else {
					if (targetDirection != Vector3.zero) {
						RotateTowards(targetDirection, 5.0f);
					}

					footSpeed = Mathf.Sqrt(Mathf.Abs(currentDir.x) * Mathf.Abs(currentDir.x) + Mathf.Abs(currentDir.z) * Mathf.Abs(currentDir.z));
					cg.GetComponent<Animation>()["walk"].speed =  footSpeed * normalWalkAnimAdjust;

					moveNPC(currentDir * npcHeight);
				}
				break;
			}
			}
		}

		// Indicator priority: an adopted storyteller shows the exclamation; talking hides all
		// markers; a pending favour or task shows a thought; pending urgent feedback shows the
		// exclamation; otherwise the marker container is hidden.
		if (isAdopted && currentBehaviour == behaviours.TELLSTORY) {
			showExclaimation(true);
		}
		else
		if (currentBehaviour == behaviours.TALKTOPLAYER) {
			cg.urgentContainer.SetActive(false);
			cg.urgentid.SetActive(false);
			if (cg.urgentid2 != null) {
				cg.urgentid2.SetActive(false);
			}
		}
		else
		if (favourAskedToday && !favourAskedTodayComplete || taskObject >= 0) {
			showThought();
		}
		else
		if (urgentStateFeedbackPending) {
			showExclaimation(true);
			// An urgentFeedbackTimeout of 0 keeps the exclamation until another path clears
			// urgentStateFeedbackPending.
			if (urgentFeedbackTimeout > 0 && Time.time > urgentFeedbackTimeout) {
				urgentFeedbackTimeout = 0;
				urgentStateFeedbackPending = false;
			}
		}
		else {
			cg.urgentContainer.SetActive(false);
		}
		
		// The generated body follows this transform every frame that reaches here; branches that
		// return earlier skip this sync.
		cg.transform.position = transform.position;
		cg.transform.rotation = transform.rotation;
		// Non-adopted NPCs are kept from ageing by setting dontAge every frame. Adopted NPCs leave
		// the flag untouched.
		if (!isAdopted) {
		cg.dontAge = true;
	}
		cg.isHUD = false;
}
}

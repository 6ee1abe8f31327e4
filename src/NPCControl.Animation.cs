/*
 * Drives an NPC's visible cues and body animation. The exclamation and thought methods turn an
 * indicator container to the NPC's rotation with its yaw zeroed, then either pulse the urgent
 * marker from a scale table or show favour and task icons. OnGUI draws the name, an age for
 * adopted characters and the activity text near the head when the camera focus is close, plus a
 * thought bubble with a topic icon during chats. setActionIdle and setCurrentAnimation share
 * currentBehaviour and currentAnimation; most cases crossfade only when the animation changes, and
 * hungry NPCs drop from tai chi or running on the spot back to idle. Path completion is judged by
 * comparing pathLocation[0] with pathLength[0].
 */
using UnityEngine;

public partial class NPCControl : MonoBehaviour {

	/// <summary>
	/// Copying the NPC rotation with only y zeroed keeps its pitch and roll but drops its heading.
	/// When flashing, urgentScalePnt is a float index into urgentScale that advances 30 entries per
	/// second; at 60 fps it gains about 0.5 a frame, so each entry lasts two frames, and an entry
	/// of 0.5 gives a scale of 1.5.
	/// </summary>
	private void showExclaimation(bool flash) {
		cg.urgentContainer.SetActive(true);
		Quaternion myr = transform.rotation;
		Vector3 newEuler = myr.eulerAngles;
		newEuler.y = 0;
		myr.eulerAngles = newEuler;
		cg.urgentContainer.transform.rotation = myr;
		if (flash) {
			float scl = urgentScale[(int)urgentScalePnt]*3.0f;
			cg.urgent.SetActive(true);
			cg.urgent.transform.localScale = new Vector3(scl,scl,scl);
			urgentScalePnt += Time.smoothDeltaTime*30.0f;
			// Wrapping straight to zero drops any fractional overshoot, and keeps the truncated
			// index inside the table on the next call.
			if (urgentScalePnt>=urgentScale.Length) {
				urgentScalePnt = 0f;
			}
		}
	}

	private void showThought() {
		// While a speech dialog is open, the whole indicator container is hidden and no icons are
		// touched.
		if (pbs.speechDialogOn){
		    cg.urgentContainer.SetActive(false);
		    return;
		    }
		cg.urgentContainer.SetActive(true);
		Quaternion myr = transform.rotation;
		Vector3 newEuler = myr.eulerAngles;
		newEuler.y = 0;
		myr.eulerAngles = newEuler;
		cg.urgentContainer.transform.rotation = myr;
		cg.urgent.SetActive(false);
		// This only ever turns the favour icon on; it stays visible until other code hides it.
		if (favourAskedToday && !favourAskedTodayComplete) {
			cg.urgentid.SetActive(true);
			cg.urgentid.GetComponent<Renderer>().material.SetTexture("_MainTex", pbs.getNPCFavourObject(this));
			}
	
		
		// A negative taskObject means no task; resetTask sets -1 so this icon is skipped
		// afterwards.
		if (taskObject>=0) {
			cg.urgentid2.SetActive(true);
			cg.urgentid2.GetComponent<Renderer>().material.SetTexture("_MainTex", pbs.getNPCTaskObject(this));
			}
		}
	
	/// <summary>
	/// Clears the task and hides its icon at once, without waiting for the next showThought call.
	/// </summary>
	public void resetTask() {
	    taskObject = -1;
	    cg.urgentid2.SetActive(false);
	    }

	void OnGUI()
	{
		// No labels while celebrating, before the start delay has passed, during the early
		// tutorial steps (action point below 8), or for the tutorial and adoption characters
		// themselves.
		if (initCelebrate || pbs.mayorAdoptionControl.gameStartDelay>Time.time ||
		    (pbs.mrsMottershead.tutorialOn && pbs.mrsMottershead.tutorialActionPoint<8) ||
		    (characterID == characterType.MRSMOTTERSHEAD || isAdoptionWomanChild)) {
			return;
		}
		if (pbs.hudcontrol.uiIsActive2()) {
			return;
		}
		if (pbs.hudcontrol.fading != 0) {
			return;
		}
			
		npcLabelYAdj = 0f;
		npcLabelXAdj = 0f;

		// Distance is measured to the camera focus point, not the camera, so labels appear only
		// for NPCs within 8 units of what is being looked at.
		float DistanceFromCamera = Vector3.Distance(cg.npcHead.transform.position, pbs.cameraFocus);
		if (DistanceFromCamera<8f && currentBehaviour != behaviours.TALKTOPLAYER && pbs.mayorAdoptionControl.gameStartDelay<Time.time && !pbs.mayorAdoptionControl.mayorAdoptionScreenOn)
		{
		// WorldToScreenPoint counts y up from the bottom while GUI counts down from the top, hence
		// every rect below uses Screen.height - pos.y.
		Vector3 pos = pbs.maincamera.WorldToScreenPoint(cg.npcHead.transform.position);

		GUI.BeginGroup(new Rect(0,0,Screen.width,Screen.height));
		myStyle.alignment = TextAnchor.LowerLeft;

		Rect labelRect = new Rect(pos.x - 32 , Screen.height - pos.y - 96*yoff - npcLabelYAdj, 300, 30);
		Rect labelRect2 = new Rect(pos.x - 34 , Screen.height - pos.y - 94*yoff - npcLabelYAdj, 300, 30);

		// The bubble needs both a chat-type behaviour and a talking animation, so an NPC still
		// walking to its partner shows no bubble.
		if (   ( currentBehaviour == behaviours.CHAT || currentBehaviour == behaviours.ARGUMENT) && ((currentAnimation == npcAnimations.TALK) || (currentAnimation == npcAnimations.ARGUMENT)))
		{

			// When this NPC has the smaller x than its partner, the rects use negative widths and
			// extend leftward from the head; npcLabelXAdj then pushes the text 32*xoff to the
			// right.
			if (this.transform.position.x<chatNPC.transform.position.x) {

			    labelRect = new Rect(pos.x + 0*xoff , Screen.height - pos.y - 120*yoff - npcLabelYAdj, -128*xoff, 128*yoff);
			    GUI.DrawTexture(labelRect, thoughtBubble);

			    labelRect = new Rect(pos.x - 32*xoff , Screen.height - pos.y - 88*yoff - npcLabelYAdj, -64*xoff, 64*yoff);
			    GUI.DrawTexture(labelRect, chatIcons[chatAboutSubject]);

				myStyle.alignment = TextAnchor.LowerRight;
				GUIContent content = new GUIContent(activityText2);
				float width = myStyle.CalcSize(content).x;
				npcLabelXAdj = 32*xoff;
			} else {

				labelRect = new Rect(pos.x + 0*xoff , Screen.height - pos.y - 120*yoff - npcLabelYAdj, 128*xoff, 128*yoff);
				GUI.DrawTexture(labelRect, thoughtBubble);


				labelRect = new Rect(pos.x + 32*xoff , Screen.height - pos.y - 88*yoff - npcLabelYAdj, 64*xoff, 64*yoff);
				GUI.DrawTexture(labelRect, chatIcons[chatAboutSubject]);
			}
			npcLabelYAdj = 80*yoff;
		}

		string t3 = characterName;
		if (isAdopted) {
			// The stored age itself is clamped here, not just the displayed value.
			if (cg.age>pbs.getMaxAdopteeAge()) {
				cg.age = pbs.getMaxAdopteeAge();
			}
			t3 = t3+"  (Age "+cg.age+")";
		}
		// Each line is drawn twice: a black copy 2 pixels left and 2 lower (x -34 vs -32, y -94 vs
		// -96 before scaling), then the coloured copy on top, giving a drop shadow.
		labelRect = new Rect(pos.x - 32 *xoff+ npcLabelXAdj, Screen.height - pos.y - 96*yoff - npcLabelYAdj, -1, 30);
		labelRect2 = new Rect(pos.x - 34*xoff+ npcLabelXAdj , Screen.height - pos.y - 94*yoff - npcLabelYAdj, -1, 30);

		myStyle.normal.textColor = new Color(0f,0f,0f,1f);
		GUI.Label(labelRect2, t3, myStyle);
				myStyle.normal.textColor = new Color(1f,1f,1f,1f);
		GUI.Label(labelRect, t3, myStyle);



		// The activity line sits 32*yoff below the name line.
		labelRect = new Rect(pos.x - 32 *xoff+ npcLabelXAdj, Screen.height - pos.y - 64*yoff - npcLabelYAdj, -1, 30);
		labelRect2 = new Rect(pos.x - 34*xoff + npcLabelXAdj, Screen.height - pos.y - 62*yoff - npcLabelYAdj, -1, 30);

		myStyle.normal.textColor = new Color(0f,0f,0f,1f);
		GUI.Label(labelRect2, activityText2, myStyle);
				myStyle.normal.textColor = new Color(1f,1f,0.8f,1f);
		GUI.Label(labelRect, activityText2, myStyle);

		GUI.EndGroup();}
	}

	void LateUpdate()
	{

	}

	/// <summary>
	/// New thought text is chosen only when leaving another behaviour. A hungry NPC with nothing
	/// eaten or force-fed today thinks of hunger with chance (6-hitPoints)*20 percent: 4 hit points
	/// give 40, 1 gives 100. If that roll fails the previous text stays.
	/// </summary>
	public void setActionIdle(float forTime) {
		if ((currentBehaviour != behaviours.IDLE)) {
			if (hitPoints<5 && forceFedToday==0 && eatenToday==0) {
			    int chanceToThinkHungry = (6-hitPoints)*20;
			    if (((int)(Random.value*100f))<chanceToThinkHungry) {
					activityText2 = pbs.dialogControl.dt.thinkingHungerText[(int)(Random.value*pbs.dialogControl.dt.thinkingHungerText.Length)];
			    }
			} else {
			if (this.isAdopted && cg.age<18f) {
				activityText2 = "Deciding what to do.";
			} else {
				activityText2 = "Deciding what to do.";
			}
			}
		}

		// Ending the current path makes targetReached true, so movement stops before the idle
		// state begins.
		OnTargetReached();

		cg.actionMod = CharacterGeneration.actionMods.NONE;
	    currentBehaviour = behaviours.IDLE;
		setCurrentAnimation(npcAnimations.IDLE);
	    // Idle never lasts more than 5 seconds; timeToNextBehaviour holds an absolute time.
	    if (forTime>5f) {
	        forTime = 5f;
	        }
		timeToNextBehaviour = Time.time+forTime;
	    
	    cg.sitDown = 0;
	    // The hammer may be absent, so it is checked before hiding.
	    if (cg.hammer!=null) {
	    	cg.hammer.SetActive(false);
	    }
		cg.shovel.SetActive(false);
		// Dropping the chat partner also stops OnGUI's side test on it for this NPC.
		chatNPC = null;
	}

	/// <summary>
	/// Most cases crossfade only when the animation changes, so repeated calls each frame do not
	/// restart the clip, and set a random speed, usually 0.3 to 0.6.
	/// </summary>
	public void setCurrentAnimation(npcAnimations newAnimation) {

		switch (newAnimation) {

			case npcAnimations.TAICHI:
	
				// A hungry NPC refuses tai chi: setActionIdle calls back here with IDLE, whose
				// case has no hunger test, so the recursion ends after one level.
				if (hitPoints<5 && eatenToday==0 && forceFedToday==0) {
					setActionIdle(1f);
				} else {
					if (currentAnimation != npcAnimations.TAICHI) {
						cg.GetComponent<Animation>().CrossFade("taichi");
						cg.GetComponent<Animation>()["taichi"].speed = 0.3f + Random.value * 0.3f;
					}
					currentAnimation = npcAnimations.TAICHI;
				}
				break;


			case npcAnimations.WHISTLE:
	
				if (currentAnimation != npcAnimations.WHISTLE) {
					cg.GetComponent<Animation>().CrossFade("whistle");
					cg.GetComponent<Animation>()["whistle"].speed = 0.3f + Random.value * 0.3f;
				}
				currentAnimation = npcAnimations.WHISTLE;
				break;

			case npcAnimations.SNEAKUPWITHNET:
	
				if (currentAnimation != npcAnimations.SNEAKUPWITHNET) {
					cg.GetComponent<Animation>().CrossFade("sneakupwithnet");
					cg.GetComponent<Animation>()["sneakupwithnet"].speed = 0.3f + Random.value * 0.3f;
				}
				currentAnimation = npcAnimations.SNEAKUPWITHNET;
				break;

			case npcAnimations.IDLEWITHNET:
	
				if (currentAnimation != npcAnimations.IDLEWITHNET) {
					cg.GetComponent<Animation>().CrossFade("idlewithnet");
					cg.GetComponent<Animation>()["idlewithnet"].speed = 0.3f + Random.value * 0.3f;
				}
				currentAnimation = npcAnimations.IDLEWITHNET;
				break;

			case npcAnimations.SWINGNET:
	
				if (currentAnimation != npcAnimations.SWINGNET) {
					cg.GetComponent<Animation>().CrossFade("swingnet");
					cg.GetComponent<Animation>()["swingnet"].speed = 0.3f + Random.value * 0.3f;
					// The swing sound is queued 0.2 seconds later, and only on entering the swing.
					pbs.sfx.playSoundFXDelayed(SoundFXController.fx.SFX_NET_SWING,0.2f);
				}
				currentAnimation = npcAnimations.SWINGNET;
				break;

			case npcAnimations.WORKONBRIDGE:
	
				// This case crossfades on every call, reusing the swing clip with a new random
				// speed each time.
				cg.GetComponent<Animation>().CrossFade("swingnet");
				cg.GetComponent<Animation>()["swingnet"].speed = 0.3f + Random.value * 0.3f;
				currentAnimation = npcAnimations.WORKONBRIDGE;
				break;

			case npcAnimations.RUNONSPOT:
				if (hitPoints<5 && eatenToday==0 && forceFedToday==0) {
					setActionIdle(1f);
				} else {
					if (currentAnimation != npcAnimations.RUNONSPOT) {
						cg.GetComponent<Animation>().CrossFade("runonspot");
						// Running on the spot plays much faster, 1.5 to 1.9.
						cg.GetComponent<Animation>()["runonspot"].speed = 1.5f + Random.value * 0.4f;
					}
					currentAnimation = npcAnimations.RUNONSPOT;
				}
				break;

			case npcAnimations.WAVE:
	
				if (currentAnimation != npcAnimations.WAVE) {
					cg.GetComponent<Animation>().CrossFade("wave");
					cg.GetComponent<Animation>()["wave"].speed = 0.3f + Random.value * 0.3f;
				}
				currentAnimation = npcAnimations.WAVE;
				break;
			case npcAnimations.KICK:
	
				if (currentAnimation != npcAnimations.KICK) {
					cg.GetComponent<Animation>().CrossFade("kick");
					cg.GetComponent<Animation>()["kick"].speed = 0.3f + Random.value * 0.3f;
				}
				currentAnimation = npcAnimations.KICK;
				break;
			case npcAnimations.HIPS:
	
				if (currentAnimation != npcAnimations.HIPS) {
					cg.GetComponent<Animation>().CrossFade("hips");
					cg.GetComponent<Animation>()["hips"].speed = 0.3f + Random.value * 0.3f;
				}
				currentAnimation = npcAnimations.HIPS;
				break;
			case npcAnimations.JUMP:
	
				if (currentAnimation != npcAnimations.JUMP) {
					cg.GetComponent<Animation>().CrossFade("jump");
					cg.GetComponent<Animation>()["jump"].speed = 0.3f + Random.value * 0.3f;
				}
				currentAnimation = npcAnimations.JUMP;
				break;
			case npcAnimations.ARGUMENT:
	
				if (currentAnimation != npcAnimations.ARGUMENT) {
					cg.GetComponent<Animation>().CrossFade("argument");
					cg.GetComponent<Animation>()["argument"].speed = 0.3f + Random.value * 0.3f;
				}
				currentAnimation = npcAnimations.ARGUMENT;
				break;
			case npcAnimations.TALK:
	
				if (currentAnimation != npcAnimations.TALK) {
					cg.GetComponent<Animation>().CrossFade("talking");
					// Talking plays at 1 to 2 times speed.
					cg.GetComponent<Animation>()["talking"].speed = 1f + Random.value * 1f;
				}
				currentAnimation = npcAnimations.TALK;
				break;
			case npcAnimations.IDLE:
				if (currentAnimation != npcAnimations.IDLE) {
					// The idle clip keeps whatever speed it already has.
					cg.GetComponent<Animation>().CrossFade("idlemove");
				}
				currentAnimation = npcAnimations.IDLE;
				break;
			case npcAnimations.IDLE2:
				if (currentAnimation != npcAnimations.IDLE2) {
					cg.GetComponent<Animation>().CrossFade("idle2");
				}
				currentAnimation = npcAnimations.IDLE2;
				break;
			case npcAnimations.IDLE3:
				if (currentAnimation != npcAnimations.IDLE3) {
					cg.GetComponent<Animation>().CrossFade("idle3");
				}
				currentAnimation = npcAnimations.IDLE3;
				break;
			case npcAnimations.WALK:
	
				if (currentAnimation != npcAnimations.WALK) {
					// Walking speed of 1.5 to 2.5 is rolled only on entry and kept while walking
					// continues.
					currentSpeed = 1.5f + Random.value;
					cg.GetComponent<Animation>().CrossFade("walk");
				}
				currentAnimation = npcAnimations.WALK;
				break;
			case npcAnimations.DIG:
	
				if (currentAnimation != npcAnimations.DIG) {
					currentSpeed = 1.5f + Random.value;
					cg.GetComponent<Animation>().CrossFade("dig");
				}
				currentAnimation = npcAnimations.DIG;
				break;
			case npcAnimations.FILL:
	
				if (currentAnimation != npcAnimations.FILL) {
					currentSpeed = 1.5f + Random.value;
					cg.GetComponent<Animation>().CrossFade("fillhole");
				}
				currentAnimation = npcAnimations.FILL;
				break;
			case npcAnimations.PULLWEED:
	
					// This case crossfades and re-rolls currentSpeed on every call.
					currentSpeed = 1.5f + Random.value;
					cg.GetComponent<Animation>().CrossFade("pullweed");
				currentAnimation = npcAnimations.PULLWEED;
				break;
			case npcAnimations.USEPICKAXE:
	
					currentSpeed = 1.5f + Random.value;
					cg.GetComponent<Animation>().CrossFade("usepickaxe");
				currentAnimation = npcAnimations.PULLWEED;
				break;
			case npcAnimations.WORKONBEACH:
	
					currentSpeed = 1.5f + Random.value;
					cg.GetComponent<Animation>().CrossFade("fillhole");
				currentAnimation = npcAnimations.WORKONBEACH;
				break;
			case npcAnimations.RUN:
	
				if (currentAnimation != npcAnimations.RUN) {
					cg.GetComponent<Animation>().CrossFade("run");
				}
				currentAnimation = npcAnimations.RUN;
				// Unlike walking, run speed of 2.5 to 3.5 is rolled again on every call.
				currentSpeed = 2.5f + Random.value;
				break;
			case npcAnimations.CELEBRATE1:

				if (currentAnimation != npcAnimations.CELEBRATE1) {
					cg.GetComponent<Animation>().CrossFade("Celebrate1");
				}
				currentAnimation = npcAnimations.CELEBRATE1;
				// Celebrations set the movement speed to zero so the NPC stays in place.
				currentSpeed = 0f;
				break;
			case npcAnimations.CELEBRATE2:

				if (currentAnimation != npcAnimations.CELEBRATE2) {
					cg.GetComponent<Animation>().CrossFade("Celebrate2");
				}
				currentAnimation = npcAnimations.CELEBRATE2;
				currentSpeed = 0f;
				break;
			case npcAnimations.CELEBRATE3:

				if (currentAnimation != npcAnimations.CELEBRATE3) {
					cg.GetComponent<Animation>().CrossFade("Celebrate4");
				}
				currentAnimation = npcAnimations.CELEBRATE3;
				currentSpeed = 0f;
				break;
			case npcAnimations.CELEBRATE4:

				if (currentAnimation != npcAnimations.CELEBRATE4) {
					cg.GetComponent<Animation>().CrossFade("Celebrate4");
				}
				currentAnimation = npcAnimations.CELEBRATE4;
				currentSpeed = 0f;
				break;
			// Any other value leaves animation and speed unchanged.
			default:
				break;

		}
	}

	/// <summary>
	/// Setting the location one past the length is the marker that targetReached tests for.
	/// </summary>
	public void OnTargetReached() {pathLocation[0] = (pathLength[0]+1);}
	
	/// <summary>
	/// With pathLength[0] of 4, this is true from pathLocation[0] of 5 onward.
	/// </summary>
	public bool targetReached() {if (pathLocation[0] > pathLength[0]){ return true; } else { return false; }}
}

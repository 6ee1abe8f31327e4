/*
 * Runs an NPC's movement, social behaviours and save data inside the partial NPCControl component.
 * Behaviour starters such as chatting, arguing, running away, talking and celebrating set
 * currentBehaviour, an animation and a target in positionToFollow and pathTarget, then call
 * doSearchPath. doSearchPath temporarily blocks other NPCs on the shared path grid and writes a
 * route into pathBank, pathLocation and pathLength. CalculateVelocity and moveNPC turn the next
 * route point into a per-frame step, and testNPCCollisionWithFixedObject picks a new target after
 * a side collision. saveNPC and loadNPC write and read the same fields in the same order as offset
 * chars in a shared buffer, and each returns the advanced position for the next record.
 */
using UnityEngine;
using gender = CharacterGeneration.gender;
using JsonFx.Json;

using UnityEngine.UI;

public partial class NPCControl : MonoBehaviour
{
	/// <summary>
	/// Starts a friendly meet-up: the activity text comes from meetUpText[meet], with every '*'
	/// replaced by the other NPC's name. The NPC then paths to loc. ignoreNPC is true so that an
	/// NPC standing exactly on the target point does not block the route.
	/// </summary>
	public void initChatWith(  NPCControl npc , int meet, Vector3 loc, int chat)
	{
		behaviourTime = 0.0f;
		setCurrentAnimation(npcAnimations.WALK);
		currentBehaviour = behaviours.CHAT;
		chatNPC = npc;
		activityText2 = pbs.dialogControl.dt.meetUpText[ meet ];
		activityText2 = activityText2.Replace( "*" , npc.characterName );
		chatAbout = chat;
		positionToFollow = loc;
		pathTarget = positionToFollow;
		doSearchPath( true, true );		
	}
	
	/// <summary>
	/// Works the same way as initChatWith but sets ARGUMENT and takes its text from madAtText, so
	/// meet must be a valid index into that array.
	/// </summary>
	public void initArgumentWith(  NPCControl npc , int meet, Vector3 loc, int chat)
	{
		behaviourTime = 0.0f;
		setCurrentAnimation(npcAnimations.WALK);
		currentBehaviour = behaviours.ARGUMENT;
		chatNPC = npc;
		activityText2 = pbs.dialogControl.dt.madAtText[ meet ];
		activityText2 = activityText2.Replace( "*" , npc.characterName );
		chatAbout = chat;
		positionToFollow = loc;
		pathTarget = positionToFollow;
		doSearchPath( true, true );	
	}
	
	public void runAwayFromPlayer(string withTool)
	{
		// Running away is suppressed while a speech dialog is open, so no target or angry dialog
		// is set up during a conversation.
		if(pbs.speechDialogOn)
		{
			return;
		}
		currentSpeed = 2.5f;
		// Only x and z are used, so height differences between the player and the NPC do not tilt
		// the flee direction.
		float xdir = pbs.player.transform.position.x - transform.position.x ;
		float zdir = pbs.player.transform.position.z - transform.position.z ;
		
		Vector3 pTargetPos = new Vector3( xdir ,0.0f ,zdir );
		// The NPC-to-player direction is scaled to 50 units and subtracted from the NPC's
		// position, giving a point 50 units directly away from the player. For example, a player
		// 10 units along +x gives (1,0,0)*50, so the target x is the current x minus 50.
		pTargetPos.Normalize();
		pTargetPos *= 50.0f;
		Vector3 posToFollow = transform.position;
		posToFollow.x -= pTargetPos.x;
		posToFollow.z -= pTargetPos.z;
		positionToFollow = posToFollow;
		setCurrentAnimation(NPCControl.npcAnimations.RUN);
		currentBehaviour = behaviours.RUNTOPOINT;
		pathTarget = positionToFollow;
		doSearchPath( false, true );
		// Pending favour and urgent feedback are dropped only when no favour was asked today, so a
		// favour already given out survives being scared off.
		if(!favourAskedToday)
		{
			favourPending = false;
			urgentStateFeedbackPending = false;
		}
		pbs.dialogControl.getNPCAngryDialog(this, withTool );
	}
	
	/// <summary>
	/// Picks an NPC index for NPCToFollow. An adopted child follows whichever NPC findClosestNPC
	/// returns. Otherwise up to 100 random indices are tried, and if all are rejected NPCToFollow
	/// keeps its previous value.
	/// </summary>
	void findNPCToFollow()
	{
		int n = 0;
		int nc = 0;
		int tries = 100;
		
		if(isAdopted)
		{
			NPCToFollow = findClosestNPC();
			return;
		}
		    	
		for( ; tries > 0 ; tries-- )
		{
			n = (int)(Random.value * pbs.totalNPCs);
			// nc is the candidate's own follow target. It is used below to reject a candidate that
			// is already following this NPC, which avoids two NPCs following each other.
			nc = pbs.otherCharacters[ n ].GetComponent<NPCControl>().NPCToFollow;
			if( pbs.otherCharacters[ n ] == this.gameObject) //can't follow self
				continue;			
			if( !pbs.otherCharacters[ n ].activeSelf ) //can't follow child
				continue;
				
			//if the other npc has myself as a follower, ignore this npc
			if(nc >= 0)
			{
				// nc indexes otherCharacters, so the candidate's NPCToFollow is treated as an
				// index into the same array.
				if(pbs.otherCharacters[ nc ] == this.gameObject)
				continue;	
			}
					
			NPCToFollow = n;
			return;
		}		
	}
	
	/// <summary>
	/// Linear scan over otherCharacters for the nearest position. Only NPCs closer than 1000 units
	/// can win, and -1 is returned when none are.
	/// </summary>
	int findClosestNPC()
	{
		int n = 0;
		int tries = 100;
		float maxDist = 1000;
		int closestN = -1;
		
		for( n = 0 ; n < pbs.totalNPCs ; n ++)
		{
			if( Vector3.Distance(pbs.otherCharacters[ n ].transform.position, transform.position) < maxDist)
			{
				maxDist = Vector3.Distance(pbs.otherCharacters[ n ].transform.position, transform.position);
				closestN = n;
			}
		}
		
		return closestN;
	}
	
	/// <summary>
	/// Called to keep the NPC grounded and to recover from side collisions. While the
	/// CharacterController reports not grounded, the NPC is lowered by 0.01 per call.
	/// </summary>
	void testNPCCollisionWithFixedObject()
	{
		if( !cc.isGrounded)
		{
			Vector3 temp = transform.position;
			temp.y -= 0.01f; 
			transform.position = temp;
		}
		
		if( characterID == characterType.MRSMOTTERSHEAD ||  characterID == characterType.ADOPTION_WOMAN)
			return; //her movements are on a fixed path and we shouldn't mess with it!
		
        // Side hits are acted on at most once every 2 seconds (waitForUncollide), so a collision
        // that persists does not retarget the NPC every frame.
        if((cc.collisionFlags & CollisionFlags.Sides) != 0)
        {
        	if( waitForUncollide < Time.time )
        	{
	        	npcHasCollided = true;
	        	waitForUncollide = Time.time + 2.0f;
	        	if( currentBehaviour == behaviours.RUNTOSHELTER)
	        	{
	        		//retarget this npc for a different shelter
	        		int np= 0;
	        		// Finds this NPC's index in otherCharacters, which getRandomShelterPosition
	        		// takes. If the NPC is not in the array, np ends equal to totalNPCs.
	        		for(np = 0 ; np < pbs.totalNPCs ; np ++ )
					{
						if(pbs.otherCharacters[ np ] == this.gameObject) 
							break;
					}	
					Vector3 s = pbs.generatedTown.getRandomShelterPosition(np);
					positionToFollow = s;
				}
				else
				{
					// Any behaviour other than sheltering is replaced by a walk to a random point.
					// The NPC is turned 90 degrees away from the obstacle and stood up (sitDown =
					// 0).
					int [] pos = pbs.getRandomWalkToPosition(false);
					positionToFollow = new Vector3( pos[0] , transform.position.y , pos[1] );
					currentBehaviour = behaviours.WALKTOPOINT;
					transform.Rotate(new Vector3( 0 ,-90 , 0 ) );
					cg.sitDown = 0;
				}
				
				pathTarget = positionToFollow;
				// The controller is re-enabled before the new path search so the NPC can move
				// again after the retarget.
				cc.enabled = true;
				Debug.Log("Collide reset");
				doSearchPath(false, true);
			}
		}
	}
	
	/// <summary>
	/// Turns the NPC part way toward dir at rotspeed per second and keeps it upright by zeroing
	/// pitch and roll. A zero vector returns early, since LookRotation has no direction to face.
	/// The returned value is the difference of the y components of the slerped and target
	/// quaternions, taken before pitch and roll are removed, not an angle in degrees.
	/// </summary>
	public float RotateTowards( Vector3 dir, float rotspeed )
	{
		if(dir == Vector3.zero)
		{
			return 0.0f;
		}
		Quaternion from = transform.rotation;
		Quaternion to = Quaternion.LookRotation(dir);
		
		from = Quaternion.Slerp( from, to, rotspeed * Time.deltaTime);
		float diff =  from.y - to.y;
		
		Vector3 euler = from.eulerAngles;
		euler.z = 0.0f;
		euler.x = 0.0f;
		
		from = Quaternion.Euler(euler);
		
		transform.rotation = from;
		return diff;
	}
	
	/// <summary>
	/// Same upright slerp as RotateTowards, but at twice the rate, with no zero-vector check and no
	/// return value.
	/// </summary>
	public void RotateTowards2( Vector3 dir, float turnspeed)
	{	
		Quaternion from = transform.rotation;
		Quaternion to = Quaternion.LookRotation(dir);
		
		from = Quaternion.Slerp( from, to, turnspeed * Time.deltaTime * 2.0f);
		Vector3 euler = from.eulerAngles;
		euler.z = 0.0f;
		euler.x = 0.0f;
		
		from = Quaternion.Euler(euler);
		
		transform.rotation = from;
	}
	
	/// <summary>
	/// Switches the NPC into talking with the player and picks which dialog to start. An NPC that
	/// is going to sit and is already seated only has its behaviour timer reset and keeps its
	/// behaviour.
	/// </summary>
	public void initTalkToPlayer( int talkPhase )
	{
		
		if(currentBehaviour == behaviours.GOTOSITDOWN || 
		   currentBehaviour == behaviours.GOTOSITDOWNBYLAKE)
		{
			if(cg.sitDown >= 1)
			{
				behaviourTime = 0.0f;
				return;
			}
		}
		
		currentBehaviour = behaviours.TALKTOPLAYER;
		
		if(!pbs.isInside) //if outside, show the props
			cg.actionMod = CharacterGeneration.actionMods.NONE;
		
		// OnTargetReached is called before the idle animation is set, so the talk starts as if the
		// NPC had arrived where it was going.
		OnTargetReached();
		
		if(!pbs.isInside || pbs.npcTarget == pbs.adoptedChild) //if outside, show the props
			setCurrentAnimation(npcAnimations.IDLE);
			
		    	
		// During the global urgent state, the urgent dialog wins for the first two talks of the
		// day (spokenToTodayTimes 0 and 1).
		if(pbs.getGlobalUrgentState() && spokenToTodayTimes < 2) //once to talk about problem and once with woman in town
		{	
			pbs.dialogControl.getNPCUrgentDialog( this );
		}
		else if(!dialogPending && !favourPending && !urgentStateFeedbackPending)
		{
			if(isAdopted && cg.age < 10.0f)
			{
				
			}else
			if( characterID == 0)
			{
				//do nothing as child dialog isn't ready yet
			}
			else
				pbs.dialogControl.getNPCCharacterDialog( this, characterID, talkPhase );
		}
	}
	
	/// <summary>
	/// Tutorial version of a talk: it skips all the sit-down, urgent and pending checks and always
	/// asks for the character dialog.
	/// </summary>
	public void tutorialTalkToPlayer( int talkPhase )
	{
			currentBehaviour = behaviours.TALKTOPLAYER;
			setCurrentAnimation(npcAnimations.IDLE);
			
			pbs.dialogControl.getNPCCharacterDialog( this, characterID, talkPhase );
	}
	
	public void tutorialMakeIdle()
	{
			currentBehaviour = behaviours.IDLE;
			setCurrentAnimation(npcAnimations.IDLE);
		
	}
	
	/// <summary>
	/// Ends a conversation with the player and decides what the NPC does next, then opens any shop
	/// or service UI tied to its characterType. When no speech dialog is open, it only idles for 1
	/// second and, if the player is inside and the NPC is at home, resumes ATHOME.
	/// </summary>
	public void stopTalkToPlayer()
	{
		Debug.Log ("Stop talk to player");
		
		if(!pbs.speechDialogOn)
		{
			setActionIdle(1.0f);
			if(pbs.isInside && atHome == true)
				getNextBehaviour(true, behaviours.ATHOME);		
			
			return;
		}
		
		else if( characterID == characterType.MRSMOTTERSHEAD)
		{
			// While Mrs Mottershead's tutorial runs, she keeps her current state.
			if(pbs.mrsMottershead.tutorialOn)
			{
				return;
			}
		}
		else if( characterID == characterType.ADOPTION_WOMAN)
		{
			//money panel is showing, close it
			dialogPending = false;
			pbs.dialogSpeechControl.destroySpeechBubbles();
			
			pbs.hudcontrol.closeTheUI();
			
			// After the adoption woman's panel closes, adoption starts if no child is adopted yet.
			// Otherwise she walks off.
			if( pbs.childAdopted == false )
			{
				pbs.mayorAdoptionControl.initChildAdoption();
			}
			else
			{
				getNextBehaviour( true, behaviours.WALKTOPOINT );
			}
			return;
		}
		
		// When the player is seated outside, the method returns here and leaves dialogPending
		// unchanged.
		startConversation = false;
		
		//npc conversations are not running while player is sat down
		if(cg.sitDown > 0 && !pbs.isInside)
			return;
		
		dialogPending = false;
		
		currentSpeed = 1.5f;
		// A random walk target is set for every remaining case. It is only followed if a later
		// getNextBehaviour uses it.
		int [] pos = pbs.getRandomWalkToPosition(false);
		positionToFollow = new Vector3( pos[0] , transform.position.y , pos[1] );
		
		// Adopted children pick their next move from room and command. With no command, a room
		// inside leads them outside. With MEET or a higher command in room 0, they follow the
		// player inside. With GO_INSIDE in any other room, they go outside. Each condition is
		// tested separately, in that order.
		if(isAdopted)
		{
			setActionIdle(1.0f);
			if(pbs.isInside && currentChildCommand == childCommands.NONE) 
				getNextBehaviour(true, behaviours.GOOUTSIDE);
			if(pbs.isInside && currentChildCommand >= childCommands.MEET &&  pbs.insideRoomID == 0) 
				getNextBehaviour(true, behaviours.FOLLOWPLAYERINSIDE);
			if(pbs.isInside && currentChildCommand == childCommands.GO_INSIDE && pbs.insideRoomID != 0) 
                getNextBehaviour(true, behaviours.GOOUTSIDE);
		}
		else if(pbs.isInside)
		{
			if(atHome == true)
				getNextBehaviour(true, behaviours.ATHOME);		
		}
		else if(isBestie)
		{
			setActionIdle(5.0f);		
		}
		else if(characterID != characterType.MUSEUM_CURATOR)
		{
			getNextBehaviour(true, behaviours.WALKTOPOINT);			
		}
		
		// The character-specific blocks below run after the next behaviour is set. The bank
		// teller's block overrides that behaviour back to IDLE.
		if( characterID == characterType.MUSEUM_CURATOR)
		{
			Debug.Log ("sttp " + pbs.museumCurator.talkPhase);
			// Phases 0 to 2 end a pending quest talk or open the donate panel. Any later phase is
			// reset to 1.
			if( pbs.museumCurator.talkPhase <= 2)
			{	//this shows the donate panel for talkPhase 2 as well...
				Debug.Log ("questTalk = " + pbs.qc.questTalk);
				if(pbs.qc.questTalk)
				{	
					//target finished, quest not completed by issue
					pbs.qc.questTalkEnded();
				}
				else
				{
					pbs.hudcontrol.activateDonatePanel();
				}
				//don't show the speech clouds..
				pbs.dialogSpeechControl.destroySpeechBubbles();
			}
			else
			{
				//ensure we're not on phase 1 any more
				pbs.museumCurator.talkPhase = 1;
			}
		}
		
		else if( characterID == characterType.REAL_ESTATE_AGENT)
		{
			pbs.hudcontrol.closeTheUI();
			
			pbs.townFeatureUI.initTownBankUI();
			
			pbs.hudcontrol.setHudActive();
			
			//don't show the speech clouds..
			pbs.dialogSpeechControl.destroySpeechBubbles();
		}
		
		else if( characterID == characterType.BANK_TELLER)
		{

			// Tutorial point 33 is set as part of closing the teller conversation.
			pbs.hudcontrol.activateBankBalanceMenu();
			
			//hide any bank cloud
			pbs.tutorialControl.setTutorialPoint( 33 );
			
			//don't show the speech clouds..
			pbs.dialogSpeechControl.destroySpeechBubbles();
			
			//stick around during the tutorial for follow up questions
			currentBehaviour = behaviours.IDLE;
		}
		
		else if( characterID == characterType.SHOPKEEPER)
		{
			pbs.hudcontrol.closeTheUI();
			// The clothes store takes priority over a quest talk, and the general store opens only
			// when neither applies.
			if(pbs.townFeatureUI.clothesStoreOn )
			{
				pbs.townFeatureUI.initClothesStoreUI();
			}
			else if(pbs.qc.questTalk)
			{
				pbs.qc.questTalkEnded();
			}
			else
			{
				pbs.townFeatureUI.initTownStoreUI();
			}
			pbs.hudcontrol.setHudActive();
			
			//don't show the speech clouds..
			pbs.dialogSpeechControl.destroySpeechBubbles();
		}
		
		else if( characterID == characterType.FORTUNE_TELLER)
		{
			pbs.hudcontrol.closeTheUI();
			
			//don't show the speech clouds..
			pbs.dialogSpeechControl.destroySpeechBubbles();
			
			
		}
				
		else if( characterID == characterType.ARTIST_TRAVELLER ||characterID == characterType.BOTANIST_TRAVELLER || characterID == characterType.FLEA_MARKET_TRAVELLER)
		{
			Debug.Log ("Stop talk to player");
			pbs.hudcontrol.closeTheUI();
			
			pbs.townFeatureUI.initTownStoreUI();
			
			pbs.hudcontrol.setHudActive();
			
			//don't show the speech clouds..
			pbs.dialogSpeechControl.destroySpeechBubbles();
		}
		
		else if( characterID == characterType.SELLKEEPER )
		{
			
			pbs.hudcontrol.activateSellPanel();
			
			pbs.hudcontrol.setHudActive();
			
			//don't show the speech clouds..
			pbs.dialogSpeechControl.destroySpeechBubbles();
		}
		
		else if( characterID == characterType.CLOTHESSTOREKEEPER )
		{
			pbs.hudcontrol.closeTheUI();
			
			pbs.townFeatureUI.initClothesStoreUI();
			
			pbs.hudcontrol.setHudActive();
			
			//don't show the speech clouds..
			pbs.dialogSpeechControl.destroySpeechBubbles();
		}
	}

	
	/// <summary>
	/// Adds amount to heartScale and floors the result at 0. Only characterID 0 is capped at 100,
	/// and reaching the cap raises bestieQuestionPending when the player has no bestie yet. For
	/// example, 95 + 10 becomes 100 for characterID 0 but stays 105 for any other ID.
	/// </summary>
	public void adjustHeartScale(int amount)
	{
		heartScale += amount;
		if( heartScale < 0)
			heartScale = 0;
		
		if( heartScale >= 100 && characterID == 0)
		{
			heartScale = 100;
			if(pbs.playerHasBestie() == false)
				bestieQuestionPending = true;
			
		}
		
	}
	
	/// <summary>
	/// Becoming a bestie clears the current task (taskObject = -1) and any pending favour or urgent
	/// feedback.
	/// </summary>
	public void setAsBestie()
	{
		isBestie = true;
		taskObject = -1;
		urgentStateFeedbackPending = false;
		favourPending = false;
	}
	
	/// <summary>
	/// Writes this NPC's state as one char per field from pos onward and returns the next free
	/// position. loadNPC must read the fields in exactly this order. Booleans are stored as 2 or 1,
	/// and most ints as value + 1, so -1 becomes 0.
	/// </summary>
	public int saveNPC(char [] data , int pos )
	{
		
		data[ pos ] = (char)(urgentStateFeedbackPending ? 2 : 1);
		pos++;
		
		data[ pos ] = (char)(spokenToTodayTimes+1);
		pos++;
		data[ pos ] = (char)(favourAskedToday ? 2 : 1);
		pos++;
		data[ pos ] = (char)(favourAskedTodayComplete ? 2 : 1);
		pos++;
		data[ pos ] = (char)(favourPending ? 2 : 1);
		pos++;	
		
		data[ pos ] = (char)(dailyGiftPending ? 2 : 1);
		pos++;
		
		data[ pos ] = (char)(specialAskedToday ? 2 : 1);
		pos++;		
		
		data[ pos ] = (char)(storyArcAskedToday ? 2 : 1);
		pos++;		
		

	
		// heartScale is stored in a single char, so this assumes it fits after the +1 offset.
		data[ pos ] = (char)(heartScale+1);
		pos++;
		data[ pos ] = (char)(favourObject+1);
		pos++;
		data[ pos ] = (char)(favourType+1);
		pos++;
		
		// Fields that can go below -1 are offset by 10 instead. For example, taskObject -1 is
		// written as 9 and loadNPC reads it back as 9 - 10 = -1.
		data[ pos ] = (char)(taskObject+10);
		pos++;
		data[ pos ] = (char)(taskType+1);
		pos++;
		data[ pos ] = (char)(taskCol+1);
		pos++;
			
		data[ pos ] = (char)(taskNPCNo+10);
		pos++;
		
		data[ pos ] = (char)(featureRequest+10);
		pos++;
		
		data[ pos ] = (char)(featureRequestMade+10);
		pos++;
		
		data[ pos ] = (char)(favourLocation+1);
		pos++;
		data[ pos ] = (char)(favourQuantity+1);
		pos++;
		data[ pos ] = (char)(ushort)(favourLocationRange+1);
		pos++;	
		data[ pos ] = (char)(favourFollowupCount+1);
		pos++;	
		data[ pos ] = (char)(hitPoints+1);
		pos++;	
		data[ pos ] = (char)(personality+1);
		pos++;	
		data[ pos ] = (char)(favourPref+1);
		pos++;	
		data[ pos ] = (char)(payoutPref+1);
		pos++;		
		
		data[ pos ] = (char)(eatenToday+1);
		pos++;		
		data[ pos ] = (char)(forceFedToday+1);
		pos++;		
		data[ pos ] = (char)(cg.npcGender+1);
		pos++;		
		// An NPC without a building plot is saved as plot 0, the same as an NPC on plot 0.
		if(bp != null)
		{   
			data[ pos ] = (char)(bp.plotNumber + 1);
		}
		else
		{
			data[ pos ] = (char)(0 + 1);
		}
		pos++;	
		
		// The name is written as a length char followed by its characters, with no terminator.
		char [] cname = characterName.ToCharArray();
		data[ pos ] = (char)characterName.Length;
		pos++;	
		for(int i = 0 ; i < characterName.Length ; i++)
		{
			data[ pos ] = cname[i];
			pos++;
		}
		
		// The CharacterGeneration data sits between the name and the bestie flag, and the last
		// interaction time is written by pbs.saveTime after it.
		pos = cg.saveCG(data , pos );
		
		data[ pos ] = (char)(isBestie ? 2 : 1);
		pos++;	
		
		pos = pbs.saveTime( data , lastInteractionTime, pos );  
	
		return pos;
	}
	
	/// <summary>
	/// Reads one NPC record written by saveNPC, in the same field order, and returns the position
	/// after it. Each boolean is true only for the char 2, and each int undoes its +1 or +10
	/// offset.
	/// </summary>
	public int loadNPC(char [] data , int pos)
	{
        Debug.Log("Load NPC " + pos);
        
        if(data[ pos ] == 2)
		{
			urgentStateFeedbackPending = true;
		}else
		{
			urgentStateFeedbackPending = false;
		}
		pos ++;
		
		spokenToTodayTimes = data[ pos ] - 1;
		pos ++;
		
		if(data[ pos ] == 2)
		{
			favourAskedToday = true;
		}else
		{
			favourAskedToday = false;
		}
		pos++;
		
		if(data[ pos ] == 2)
		{
			favourAskedTodayComplete = true;
		}else
		{
			favourAskedTodayComplete = false;
		}
		pos++;	
		
		if(data[ pos ] == 2)
		{
			favourPending = true;
		}else
		{
			favourPending = false;
		}
		pos++;	
		
		if(data[ pos ] == 2)
		{
			dailyGiftPending = true;
		}else
		{
			dailyGiftPending = false;
		}
		pos++;	
		
		if(data[ pos ] == 2)
		{
			specialAskedToday = true;
		}else
		{
			specialAskedToday = false;
		}
		pos++;

		if(data[ pos ] == 2)
		{
			storyArcAskedToday = true;
		}else
		{
			storyArcAskedToday = false;
		}
		pos++;
		
		heartScale = data[ pos ] - 1;
        Debug.Log("heartScale = " + heartScale );
		pos ++;
		
		favourObject = data[ pos ] - 1;
		pos ++;
		
		// Enum fields are cast straight from the stored number, so the enum order must match the
		// order used when saving.
		favourType = (favourTypes)(data[ pos ] - 1);
		pos ++;	

		
		taskObject = data[ pos ] - 10;
		pos ++;	
		
		taskType = (favourTypes)(data[ pos ] - 1);
		pos ++;	
		
		taskCol = data[ pos ] - 1;
		pos ++;	
		
		taskNPCNo = data[ pos ] - 10;
		pos ++;	
		
		featureRequest = data[ pos ] - 10;
		pos ++;	

		featureRequestMade = data[ pos ] - 10;
		pos ++;	
		
		favourLocation = data[ pos ] - 1;
		pos ++;
		
		favourQuantity = data[ pos ] - 1;
		pos ++;
		
		favourLocationRange = data[ pos ] - 1;
		pos ++;
		
		favourFollowupCount = data[ pos ] - 1;
		pos ++;
		
		hitPoints = data[ pos ] - 1;
		pos ++;
		
		personality = (personalityType)(data[ pos ] - 1);
		pos ++;
		
		favourPref = data[ pos ] - 1;
		pos ++;
		
		payoutPref = data[ pos ] - 1;
		pos ++;
		
		eatenToday = data[ pos ] - 1;
        Debug.Log("eatenToday = " + eatenToday);
		pos++;
		forceFedToday = data[ pos ] - 1;
        Debug.Log("forceFedToday = " + forceFedToday);
		pos++;
		npcGender = (gender)(data[ pos ] - 1);
        Debug.Log("npcGender = " + npcGender );
		pos++;
		int plotNo = data[ pos ] - 1 ;
        Debug.Log("NPC Plot = " + plotNo);
		pos++;
		
		// The plot number is used as an index into buildingPlots. An NPC saved without a plot
		// comes back attached to plot 0.
		bp = pbs.generatedTown.buildingPlots[ plotNo ].GetComponent<BuildingPlotControl>();
		
	   	// Names are read into a 31-char buffer, so len is assumed to be at most 30 to leave room
	   	// for the terminator set below.
	   	char [] cname = new char[31];
	   	int i = 0;
		int len = data[ pos ];
                Debug.Log("Len name = " + len);
		pos++;
		for( i = 0 ; i < len ; i ++ )
		{
			cname[i] = data[ pos ];
			pos++;
		}
		cname[i] = (char)0;
		
		characterName = new string( cname , 0 , len );
             Debug.Log("NPC Name = " + characterName );
        	
		bool adoptedCharacter = false;
		if(isAdopted)
		{
			adoptedCharacter = true;
			Debug.Log ("is adopted on load!!!");
		}
			// initNPC runs after the scalar fields and name are read but before cg.loadCG, so the
			// loaded appearance is applied on top of the freshly initialised character. dontAge is
			// then set to true.
			if( npcGender == gender.MALE)
		{
				initNPC(true , adoptedCharacter , null , true);
		}
		else
		{
				initNPC(false , adoptedCharacter , null , true);
		}

		pos = cg.loadCG( data , pos );
		cg.dontAge = true;
		

		
		// A stored 1 leaves isBestie as it already was. Only 2 changes it.
		if(data[ pos ] == 2)
		{
			isBestie = true;			
		}
		
		pos ++; 
	
		if(urgentStateFeedbackPending)
		{
			Debug.Log("urgentStateFeedbackPending is set");
		}
	
		
		// A favour that was pending when saved has its dialog rebuilt from the loaded
		// favourObject.
		if(favourPending)
		{
			Debug.Log("favourPending is set");
			pbs.dialogControl.restoreNPCFavourDialog(this , favourObject);
		}
		
		// loadTime leaves its result in pbs.retTime rather than returning it. A value equal to the
		// marker below is stored as 0.
		pos = pbs.loadTime( data , pos );
		
		lastInteractionTime = pbs.retTime;
		if(lastInteractionTime == 11111111111)
		{
			lastInteractionTime = 0;
		}
		
		return pos;
	}
	

	
	/// <summary>
	/// Clears the first 16 entries of otherDialog, so that array must hold at least 16 strings.
	/// </summary>
	public void initDialog()
	{
		for( int i = 0 ; i < 16 ; i ++)
		{
			otherDialog[ i ] = string.Empty;
		}
	}
	
	/// <summary>
	/// Starts a timed celebration. The random draw maps 0 and 1 to CELEBRATE1, 2 to CELEBRATE3, and
	/// anything higher to CELEBRATE4.
	/// </summary>
	public void initCelebration( float forTime )
	{
		int celebToDo = (int)((Random.value) * 4.0f);
		Debug.Log ("init cele");
		
		initCelebrate = true;
		if(celebToDo == 0)
		{
			currentBehaviour = behaviours.CELEBRATE1;
			setCurrentAnimation(npcAnimations.CELEBRATE1);
		}else
		if(celebToDo == 1)
		{
			currentBehaviour = behaviours.CELEBRATE1;
			setCurrentAnimation(npcAnimations.CELEBRATE1);
		}else
		if(celebToDo == 2)
		{
			currentBehaviour = behaviours.CELEBRATE3;
			setCurrentAnimation(npcAnimations.CELEBRATE3);
		}else
		{
			currentBehaviour = behaviours.CELEBRATE4;
			setCurrentAnimation(npcAnimations.CELEBRATE4);
		}
		
		// All four clips get a random speed between 0.75 and 1.25, so whichever one plays is
		// varied between NPCs.
		cg.gameObject.GetComponent<Animation>()["Celebrate1"].speed = 0.75f + Random.value * 0.5f;
		cg.gameObject.GetComponent<Animation>()["Celebrate2"].speed = 0.75f + Random.value * 0.5f;
		cg.gameObject.GetComponent<Animation>()["Celebrate3"].speed = 0.75f + Random.value * 0.5f;
		cg.gameObject.GetComponent<Animation>()["Celebrate4"].speed = 0.75f + Random.value * 0.5f;
		
		
		startBehaviourTime = true;
		
		// behaviourTime and timeToNextBehaviour each add a separate random 0 to 4 seconds to
		// forTime, so the two values can differ.
		behaviourTime = forTime + Random.value * 4.0f;
		timeToNextBehaviour = Time.time + forTime + Random.value * 4.0f;
	}
	
	/// <summary>
	/// Finds a route from the current position to pathTarget, writing it into pathBank,
	/// pathLocation and pathLength. Returns true only when the path finder reports 1. Other NPCs
	/// are marked as 2x2 blocks between startNodeSave and restoreNodes, so the blocking lasts only
	/// for this search.
	/// </summary>
	bool doSearchPath( bool ignoreNPC , bool setIdleIfNoPath )
	{
		int n = 0;
		Vector3 offset = Vector3.zero;
		Vector3 size = Vector3.zero;
		Vector3 blockPos = transform.position;
		size.x = 2.0f;
		size.z = 2.0f;
		noPathFound = false;
		
		if(isAdopted)
		{
			
		}
		
		// An adopted child inside with z below 180 cannot path to a target with z above 195. The
		// method returns false before any blocking, and noPathFound stays false.
		if( isAdopted && pbs.isInside)
		{
				if(transform.position.z < 180.0f && pathTarget.z > 195.0f)
				{
					return false;
				}
		}
		
		
		pbs.pfc.startNodeSave();
		//block out npc positions
		for( n = 0 ; n < pbs.otherNPCs.Length ; n ++ )
		{
			if( pbs.otherNPCs[ n ] == null)
				continue;
				
			if( pbs.otherNPCs[ n ] == this.gameObject) //doesn't need to block out its own position
				continue;
			
			// With ignoreNPC, an NPC standing exactly on pathTarget's x and z is left unblocked so
			// the target stays reachable.
			if( ignoreNPC )
			{				//ignore desintation npcs
				if(pathTarget.x == pbs.otherNPCs[ n ].transform.position.x)
				{
					if(pathTarget.z == pbs.otherNPCs[ n ].transform.position.z)
					{
							continue;
					}
				}
			}
				
			offset.x = pbs.otherNPCs[ n ].transform.position.x;
			offset.z = pbs.otherNPCs[ n ].transform.position.z;
			pbs.playerOPC.updateAllGraphsSave( offset , size , false );
		}
		
		//block out the player position
		bool doPlayerCheck = true;
		bool npccheck = false;
		
		// The second, stronger blocking pass runs only when neither the player nor any other NPC
		// is within 2 units. This stops a blocker from sealing in an NPC that is already touching
		// it.
		if( Vector3.Distance( this.transform.position , pbs.player.transform.position) < 2.0f)
				doPlayerCheck = false;

				
		for( n = 0 ; n < pbs.otherNPCs.Length ; n ++ )
		{
			if( pbs.otherNPCs[ n ] == null)
				continue;
				
			if( pbs.otherNPCs[ n ] == this.gameObject) //doesn't need to block out its own position
				continue;
				

			if(pbs.otherNPCs[ n ].GetComponent<NPCControl>() != null && npccheck)
			{
				Debug.Log ("Other npc " + pbs.otherNPCs[ n ].GetComponent<NPCControl>().characterName + " " + 
					 pbs.otherNPCs[ n ].transform.position );
			}
				
			if( Vector3.Distance( this.transform.position , pbs.otherNPCs[ n ].transform.position) < 2.0f)
				doPlayerCheck = false;
		}
		
		
		if(doPlayerCheck)
		{
			//block out all npc positions
			for( n = 0 ; n < pbs.otherNPCs.Length ; n ++ )
			{
				if( pbs.otherNPCs[ n ] == null)
					continue;
					
				if( pbs.otherNPCs[ n ] == this.gameObject) //doesn't need to block out its own position
					continue;
				
				if( ignoreNPC )
				{				//ignore desintation npcs
					if(pathTarget.x == pbs.otherNPCs[ n ].transform.position.x)
					{
						if(pathTarget.z == pbs.otherNPCs[ n ].transform.position.z)
						{
								continue;
						}
					}
				}
					
				offset.x = pbs.otherNPCs[ n ].transform.position.x;
				offset.z = pbs.otherNPCs[ n ].transform.position.z;
				pbs.playerOPC.updateAllGraphs( offset , size , false , 1 );
			}
		}
	
		int result = -1;
		int pathTotal = 0;
		
		bool navigateBridgeStart = false;
		bool reverseStart = false;
		bool reverseEnd = false;
		// Crossing between the northern lands and the rest of the map is split into legs through
		// fixed bridge points. This check is skipped while the NPC is at home.
		if(!atHome)
		{
			if(pbs.testTapOnNorthernLands( pathTarget))
			{
				navigateBridgeStart = true;
			}
			if(navigateBridgeStart && !pbs.testTapOnNorthernLands( transform.position))
			{
				reverseStart = true;
			}
			
			if(!navigateBridgeStart && pbs.testTapOnNorthernLands( transform.position))
			{
				reverseEnd = true;
			}
		}
		
		if(reverseStart)
		{
			// Each leg is written after the previous one by passing pathTotal as the start offset.
			// Every leg advances that offset by twice its length. For example, legs of 5, 3 and 4
			// give pathTotal 10, 16 and 24, and a final pathLength[0] of 12.
			result = pbs.pfc.FindPath( pathBank , pathLocation , pathLength , blockPos.x , blockPos.z , bridgeStart.x , bridgeStart.z , 0 );
			// result keeps the status of the last FindPath call only.
			pathTotal += pathLength[0]*2;
			result = pbs.pfc.FindPath( pathBank , pathLocation , pathLength , bridgeStart.x ,bridgeStart.z , bridgeEnd.x , bridgeEnd.z , pathTotal );
			pathTotal += pathLength[0]*2;
			result = pbs.pfc.FindPath( pathBank , pathLocation , pathLength , bridgeEnd.x , bridgeEnd.z ,pathTarget.x , pathTarget.z , pathTotal );
			pathTotal += pathLength[0]*2;
			pathLength[0] = pathTotal/2;
			Debug.Log ("Needs to cross bridge");
			
		}
		else if(reverseEnd)
		{
			// Leaving the northern lands uses the second pair of bridge points in the reverse
			// order, bridgeEnd2 then bridgeStart2.
			result = pbs.pfc.FindPath( pathBank , pathLocation , pathLength , blockPos.x , blockPos.z , bridgeEnd2.x , bridgeEnd2.z , 0 );
			pathTotal += pathLength[0]*2;
			result = pbs.pfc.FindPath( pathBank , pathLocation , pathLength , bridgeEnd2.x ,bridgeEnd2.z , bridgeStart2.x , bridgeStart2.z , pathTotal );
			pathTotal += pathLength[0]*2;
			
			result = pbs.pfc.FindPath( pathBank , pathLocation , pathLength , bridgeStart2.x , bridgeStart2.z , pathTarget.x , pathTarget.z , pathTotal );
			pathTotal += pathLength[0]*2;
			pathLength[0] = pathTotal/2;
			Debug.Log ("Needs to cross bridge");
		}
		else
		{
			result = pbs.pfc.FindPath( pathBank , pathLocation , pathLength , blockPos.x , blockPos.z , pathTarget.x , pathTarget.z );
		}
	
	
		//remove all npc path blockers
		pbs.pfc.restoreNodes();
		
		
		
		// On success noPathFound stays false, so CalculateVelocity follows the new route.
		if(result == 1)
		{

			return true;
		}
		
		// On failure the NPC stops moving. A result of 3 moves it to the nearest empty space,
		// except for an adopted child outside while the player is seated. The true/false flag
		// passed depends on whether the child is adopted and the player is outside.
		noPathFound = true;
		//try and put the npc on a valid road block if adopted
		
		//from lake to home with player inside
		//from home to lake/shelter with player outside
		if(!pbs.isInside && isAdopted)
		{
			if(pbs.playerSitDown == 0 && result == 3)
			transform.position = pbs.findNearestEmptySpaceForTarget( transform.position ,false);
		}
		else
		if(result == 3)
			{
				transform.position = pbs.findNearestEmptySpaceForTarget( transform.position ,true);
		}
		
		Debug.Log("No NPC path found from " + transform.position + " to " + pathTarget + " for behaviour " + currentBehaviour);
		// Callers choose whether a failed search makes the NPC idle for 2 seconds.
		if(setIdleIfNoPath)
		{
			setActionIdle(2.0f);
		}
		return false;
	}
	
	/// <summary>
	/// Returns the velocity toward the next route point: the offset to that point times 3.75 (2.5 *
	/// 1.5). For example, a point 2 units ahead gives 7.5 units per second. It also stores the
	/// offset in targetDirection for turning.
	/// </summary>
	Vector3 CalculateVelocity( Vector3 currentPos)
	{
		float s = 2.5f;
		
			Vector3 velocity = Vector3.zero;
			
		// A failed search gives zero velocity, so the NPC stands still instead of following a
		// stale route.
		if(noPathFound)
			return velocity;
			
		Vector3 p = pbs.pfc.getNextPathPoint( pathBank , pathLocation , pathLength , transform.position  );
		
		targetDirection = p - currentPos;
		return ( p - currentPos) * s * 1.5f;
		
	}
	
	public Vector3 GetFeetPosition () {
		return transform.position;
	}
	
	/// <summary>
	/// Applies one frame of movement, then keeps the NPC at or above y = 0.15 and records
	/// previousPos for the next frame.
	/// </summary>
	void moveNPC( Vector3 speed)
	{
		float dt = Time.deltaTime;
		// The frame time is capped at 0.1 seconds so a long frame cannot jump the NPC through
		// obstacles.
		if(dt > 0.1f)
			dt = 0.1f;
		bool isHeartPath = false;
		
		Vector3 movement = speed * dt;
		bool moveOnLand = false;
		// Inside the rectangle x -147..-137, z 15..41, the NPC follows a raised berm instead of
		// the ground.
		if(transform.position.x >= -147)
			if(transform.position.x <= -137)
				if(transform.position.z >= 15)
					if(transform.position.z <= 41)
						moveOnLand = true;
		
		if(moveOnLand)
		{
			//move along heart berm here
			Vector3 newPos = transform.position;
			newPos += movement;
			//y is a sine wave offset by z
			float yoff = (transform.position.z - 15)*7.0f;
			newPos.y = Mathf.Sin((yoff)*Mathf.Deg2Rad)*2.0f;
			transform.position = newPos;
			
		}
		else if( currentBehaviour == behaviours.RUNINCIRCLE  )
		{
			// Only RUNINCIRCLE moves through the CharacterController so collisions stop it. All
			// other movement sets the transform directly.
			cc.Move(movement);
		}
		else
		{
				Vector3 newPos = transform.position;
				newPos += movement;
				transform.position = newPos;
		}
		
		// When x and z did not change since last frame, the NPC is tracked as possibly trapped. A
		// log is written once per second while it stays on the same spot.
		if( previousPos.x == transform.position.x)
		{
			if( previousPos.z == transform.position.z)
			{
					if( trappedPos.x == previousPos.x  && trappedPos.z == previousPos.z  )
					{
						if(Time.time > trappedTime + 1.0f)
						{
							Debug.Log("Trapped at " + previousPos);
							trappedTime = Time.time;
						}
					}
					else
					{
						trappedTime = Time.time;
						trappedPos = previousPos;
					}
			}
		}
		
		Vector3 newPos2 = transform.position;
		if(newPos2.y < 0.15f)
		{
			newPos2.y = 0.15f;
		}
		transform.position = newPos2;
		previousPos = transform.position;
	}
	
	/// <summary>
	/// Places the newly adopted child beside the player and marks it adopted. On its first
	/// appearance it celebrates, with a particle burst and a harp sound.
	/// </summary>
	public void initAdoptedChild( bool firstAppearance)
	{	
		int lastPos = 0;
		int n = 0;
		Vector3 startPos = pbs.player.transform.position;
		// Steps through childInitPos offsets from the player until the child no longer collides or
		// the offsets run out.
		while( pbs.testCollision(this.gameObject) && n < childInitPos.Length)
		{
			transform.position = startPos + childInitPos[ n ];
			n++;
		}
		// When a free offset was found, n has already been advanced past it, so the previous offset is
		// used as the start position.
		if(n < 4)
			startPos = pbs.player.transform.position + childInitPos[ Mathf.Max( n - 1, 0 ) ];
		
		transform.position = startPos;
		Debug.Log ("Child startPos = " + startPos );
		
		// The urgent indicator above the child is fixed at a height of 9.
		Vector3 v = cg.urgentContainer.transform.position;
		v.y = 9.0f;
		cg.urgentContainer.transform.position = v;
		
		if(firstAppearance)
		{
			currentBehaviour = behaviours.CELEBRATE4;
			setCurrentAnimation(npcAnimations.CELEBRATE4);
			// Here behaviourTime is set to an absolute time, 2 seconds from now.
			behaviourTime = Time.time + 2.0f;
			pbs.netParticles.gameObject.SetActive(true);	
			startPos.y += 1.0f;
			pbs.netParticles.transform.position = startPos;		
			pbs.netParticles.Emit(32);
			pbs.sfx.playSoundFX(SoundFXController.fx.SFX_HARP); 
		}
		
		cg.setFace(0);
		
		// The adopted flag is set on both this component and its CharacterGeneration, and aging is
		// turned back on.
		isAdopted = true; 
		cg.isAdopted = true;
		cg.dontAge = false;
	}
}

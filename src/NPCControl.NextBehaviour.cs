/*
 * Chooses an NPC's next activity and sets it up, all in one call to getNextBehaviour. A candidate
 * is drawn from shared and personality tables. Favour, night, mourning, hunger, lottery and force
 * rules can then replace it in turn, and a repeat check may drop the change altogether. Adopted
 * and adoption-woman children then get a choice driven by their current child command, while other
 * NPCs can be sent home by rain or toward the player as a bestie. A large switch puts the result
 * into effect through animation, speed, a path target passed to doSearchPath, timers
 * (behaviourTime or timeToNextBehaviour) and the activityText2 label drawn from
 * pbs.dialogControl.dt tables, and most target-seeking cases fall back to setActionIdle when
 * nothing suitable exists.
 */
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public partial class NPCControl : MonoBehaviour
{
    /// <summary>
    /// When force is true, forceBehaviour replaces the random pick; otherwise it is ignored. The
    /// method can return without touching currentBehaviour: when another NPC already runs the same
    /// unforced behaviour, when this is the adoption woman, or from the ASKAFAVOUR case.
    /// npcLabelYAdj and enableLookAtPlayer are reset first, so they change even on those exits,
    /// while the timer resets come only after the first two.
    /// </summary>
    public void getNextBehaviour( bool force, behaviours forceBehaviour)
    {
        // Shared loop index for several cases; in RUNTOSHELTER its value after the loop is itself
        // the result.
        int b;
        behaviours nb = behaviours.WALKTOPOINT;
        int p;
        
       // CHAT and ARGUMENT raise this label offset to 64 once they find a partner, so it starts at
       // 0 on each call.
       npcLabelYAdj=0;
        cg.enableLookAtPlayer=true;
		
		// Baseline pick with uniform odds; each table entry is cast to behaviours. Example: a
		// table of 8 entries and Random.value 0.4 gives index (int)3.2 = 3.
		nb = (behaviours)(sharedBehaviours[(int)(Random.value * sharedBehaviours.Length)]); 

		// Half the time the personality table replaces the shared pick; a personality with no case
		// here keeps the shared pick.
		if ( Random.value < 0.5f)
		{
			switch (personality) 
			{
				case personalityType.SILLY:
					nb = (behaviours)(sillyBehaviours[(int)(Random.value * sillyBehaviours.Length)]);
					break;
				case personalityType.CRANKY:
					nb = (behaviours)(crankyBehaviours[(int)(Random.value * crankyBehaviours.Length)]);
					break;
				case personalityType.BRAGGY:
					nb = (behaviours)(braggyBehaviours[(int)(Random.value * braggyBehaviours.Length)]);
					break;
				case personalityType.HYPER:
					nb = (behaviours)(hyperBehaviours[(int)(Random.value * hyperBehaviours.Length)]);
					break;
			}
		}

	
		// 10% chance of a favour request while none has been asked today; the night, mourning and
		// hunger rules below can still replace it.
		if ( favourAskedToday == false && Random.value < 0.1f)
		{
			nb = behaviours.ASKAFAVOUR;
		}

		// From 19:00 through 04:59 there is a 30% chance of heading home.
		if ( pbs.hudcontrol.timeofdayhours >= 19 || pbs.hudcontrol.timeofdayhours < 5)
		{
			if ( Random.value < 0.3f)
			{
				nb = behaviours.GOHOME;
			}
		}

		// A stored "NPCDiedGender" above zero means a death is on record; mourning then wins 75%
		// of the time over everything chosen so far.
		int tmp = PlayerPrefs.GetInt ( "NPCDiedGender");
		if ( tmp > 0 && (Random.value < 0.75f))
		{
			nb = behaviours.MOURNING;
		}
			
		// && binds tighter than ||, so the empty branch is taken when eatenToday is above 0, or
		// when hitPoints is 10 or more before 16:00. The hunger checks run only for an NPC that
		// has not eaten today and is either under 10 hit points or it is 16:00 or later.
		if ( hitPoints >= 10 && pbs.hudcontrol.timeofdayhours < 16 || eatenToday > 0)
		{

		}else
		{
			if ( hitPoints <= 10)
			{
				// rh is a percent chance that grows as hit points fall: 7 hp gives (11-7)*10 = 40,
				// 1 hp gives 100, and exactly 10 hp gives 10. Gathering also needs getRandomVeg to
				// report a non-negative index.
				int rh = (11 - hitPoints) * 10;

				if ( (Random.value * 100.0f < rh) && pbs.farmingControl.getRandomVeg() >= 0)
				{
					nb = behaviours.GATHERFOOD;
				} else
				{
					// Reached only when gathering was not picked; an NPC under 5 hp that has not
					// been force fed today may show hunger instead, e.g. 3 hp gives (6-3)*20 =
					// 60%.
					if ( hitPoints < 5 && forceFedToday == 0)
					{
						rh = (6 - hitPoints) * 20;
						if ( ((int)(Random.value * 100.0f)) < rh)
						{
							// p is 0, 1 or 2 in roughly equal thirds, choosing among the three
							// hunger displays.
							p = (int)(Random.value*3);
							if ( p == 0)
							{
								nb = behaviours.LOOKINGFORFOOD;
							}else if ( p == 1)
							{
								nb = behaviours.FEELINGHUNGRY;

							}else 
							{
								nb = behaviours.FEELINGHUNGRY2;
							}
						}
					}
				}
			}
		}
		
		// A pending lottery forces every NPC that is neither an adoption-woman child nor adopted
		// to the town square, overriding whatever the caller passed.
		if ( pbs.townEventsControl.lotteryPending && !isAdoptionWomanChild && !isAdopted)
		{
			forceBehaviour = behaviours.TOWN_SQUARE_EVENT;
			force = true;
		}
		
		if ( force == true)
		{
			nb = forceBehaviour;	
		}else
		{
			// Unforced behaviours are kept unique across town. If any other NPC's currentBehaviour
			// equals nb, the method returns and this NPC keeps its current behaviour and timers.
			// Social and weeding behaviours, and every adopted NPC, skip this check.
			if ( nb != behaviours.ASKAFAVOUR && nb != behaviours.CHAT && nb != behaviours.ARGUMENT && nb != behaviours.PICKWEEDS && !isAdopted)
			{
				for(b=0;b<pbs.totalNPCs;b++)
				{
					if(pbs.otherCharacters[b]==null) continue;
					
					// Self is found by comparing the NPCControl component with this, so the NPC
					// never blocks itself.
					if( pbs.otherCharacters[b].GetComponent<NPCControl>() == this)
					{
						continue;
					}
					
					if( pbs.otherCharacters[b].GetComponent<NPCControl>().currentBehaviour == nb) return;
				}
			}
		}
		// The adoption woman never receives a behaviour here; she leaves after the label reset and
		// the repeat check.
		if ( characterID == characterType.ADOPTION_WOMAN)
		{
			return;
		}
		
		// Timers and bend are cleared before the cases run; a case that sets no behaviourTime
		// leaves it at -1.
		behaviourTime = -1;
		startBehaviourTime = false;
		cg.bendAngle = 0;
		
		// Adopted NPCs are capped at pbs.getMaxAdopteeAge(), and the test below then lets them
		// into the child branch.
		if ( isAdopted && (cg.age > pbs.getMaxAdopteeAge()))
		{
			cg.age = pbs.getMaxAdopteeAge();
		}
		
		if ( (isAdopted && cg.age <= pbs.getMaxAdopteeAge()+1) || isAdoptionWomanChild)
		{
			// A forced behaviour stands unchanged for children; none of the command logic below
			// runs.
			if ( force) 
			{
				
			}else if ( isAdoptionWomanChild)
			{
				// The adoption-woman child follows once pbs.childAdopted is set, and otherwise
				// picks from its own table.
				if ( pbs.childAdopted)
				{
					nb = behaviours.FOLLOWPLAYER;
				}else
				{
					nb = (behaviours)(adoptionWomanChildBehaviours[(int)(Random.value * adoptionWomanChildBehaviours.Length)]);
				}
			} else
			{
				// Called before the command choices and the hunger test further down, which reads
				// hitPoints, forceFedToday and eatenToday.
				getChildHunger(); 
				
				// STAY_CLOSE sends the child after the player beyond 20 units. Closer in, the
				// table depends on age: 16 or more is adult, above 12 and under 16 is adolescent,
				// anything else is child.
				if ( currentChildCommand == childCommands.STAY_CLOSE)
				{
					if ( Vector3.Distance(transform.position, pbs.player.transform.position) > 20)
					{
						nb = behaviours.FOLLOWPLAYER;
					} else
					{
						if ( cg.age >= 16)
						{
							nb = (behaviours)(adultBehavioursStayClose[(int)(Random.value * adultBehavioursStayClose.Length)]);							
						}else if ( cg.age > 12) 
						{	
							nb = (behaviours)(adolescentBehavioursStayClose[(int)(Random.value * adolescentBehavioursStayClose.Length)]);
						} else
						{
							nb = (behaviours)(childBehavioursStayClose[(int)(Random.value * childBehavioursStayClose.Length)]);
						}
					}
				}
				
				// GO_PLAY uses the same age bands as STAY_CLOSE but has no distance test.
				if ( currentChildCommand == childCommands.GO_PLAY)
				{
					if ( cg.age >= 16)
					{
						nb = (behaviours)(adultBehavioursGoAndPlay[(int)(Random.value * adultBehavioursGoAndPlay.Length)]);
					}else if ( cg.age > 12) 
					{	
						nb = (behaviours)(adolescentBehavioursGoAndPlay[(int)(Random.value * adolescentBehavioursGoAndPlay.Length)]);
					} else
					{
						nb = (behaviours)(childBehavioursGoAndPlay[(int)(Random.value * childBehavioursGoAndPlay.Length)]);
					}
				}
				
				// GO_INSIDE uses one table for every age.
				if ( currentChildCommand == childCommands.GO_INSIDE)
				{
					nb = (behaviours)(childBehavioursGoInside[(int)(Random.value * childBehavioursGoInside.Length)]);
				}
				
				// A non-zero mayor point marks pending work and Vector3.zero means none. Digging
				// or planting takes priority over harvesting, and with no work the child follows.
				// The DIGGINGANDPLANTING case clears the dig and plant points.
				if ( currentChildCommand == childCommands.HELP_GROW_FOOD)
				{
					if ( mayorPlantPoint != Vector3.zero || mayorDigPoint != Vector3.zero)
					{
						nb = behaviours.DIGGINGANDPLANTING;
					}else if ( mayorHarvestPoint != Vector3.zero)
					{
						nb = behaviours.HARVESTING;
					}	else
					{
						nb = behaviours.FOLLOWPLAYER;
					}
				}
				
				if ( currentChildCommand == childCommands.HELP_FIND_BUGS)
				{
					nb = behaviours.BUGCATCHING;
				}
				
				// Maintenance priority is weeds, then holes to fill, then garbage, otherwise
				// follow the player.
				if ( currentChildCommand == childCommands.HELP_MAINTAIN_TOWN)
				{
					if ( mayorWeedingPoint != Vector3.zero)
					{
						nb = behaviours.PICKWEEDS;
					}else if ( mayorFillPoint != Vector3.zero)
					{
						nb = behaviours.FILLINGHOLES;
					}else if ( mayorGarbagePoint != Vector3.zero)
					{
						nb = behaviours.COLLECTGARBAGE;
					}	else
					{
						nb = behaviours.FOLLOWPLAYER;
					}
				}
				
				// The three learning commands act like STAY_CLOSE, but always draw from the child
				// table whatever the age.
				if ( currentChildCommand == childCommands.LEARN_FARMING ||
				    currentChildCommand == childCommands.LEARN_BUG_CATCHING ||
				    currentChildCommand == childCommands.LEARN_TOWN_MAINTENANCE)
				{
					if ( Vector3.Distance(transform.position, pbs.player.transform.position) > 20)
					{
						nb = behaviours.FOLLOWPLAYER;
					} else
					{
						nb = (behaviours)(childBehavioursStayClose[(int)(Random.value * childBehavioursStayClose.Length)]);
					}
				}
				
				// The hunger test runs after the command choice and replaces it. For a child under
				// 5 hp that has been neither fed nor eaten today, 4 hp gives (6-4)*20 = 40% chance
				// of a hungry behaviour.
				if ( hitPoints < 5 && forceFedToday == 0 && eatenToday == 0)
				{
					int rh;
					rh = (6 - hitPoints) * 20;
					if ( ((int)(Random.value * 100.0f)) < rh)
					{
						nb = (behaviours)(childBehavioursHungry[(int)(Random.value * childBehavioursHungry.Length)]);
					}
				}						
				else if ( PlayerPrefs.GetBool("ChildReadyToLearn") == true && childIsLearning < 0 && childLearningTimes == 0)
				{
					if ( cg.age >= 10)
					{
						if ( childHasLearned[0] == 0 || childHasLearned[1] == 0 || childHasLearned[2] == 0)
						{
							nb = behaviours.CHILDNEEDSTOLEARN;
						}
					}
				}
			}
			
		} else
		{
            if (isAdoptionWomanChild)
            {
                Debug.Log("GETNEXTBEHAVIOUR FOR AWC FALL THROUGH!!");
            }

			// In rain, an unforced NPC goes home 25% of the time (Random.value below 0.25).
			if ( pbs.weather != PlayerBehaviourScript.weatherType.RAINING || force == true || (Random.value >= 0.25f))
			{
			} else
			{
				nb = behaviours.GOHOME;
			}
			
			// For a bestie a pending daily gift always wins, even over a forced behaviour;
			// otherwise there is a 10% chance of following the player when not forced.
			if ( isBestie)
			{
				if ( dailyGiftPending)
				{
					nb = behaviours.FIND_PLAYER_GIVE_GIFT;
				}else
				if ( Random.value < 0.1f && force == false)
				{
					nb = behaviours.FOLLOWPLAYER;
				}				
			}
		}
			// A value with no case here gets only the resets made above.
			switch ( nb)
			{
			// The three downcast behaviours share the look-down pose and a duration of 10 to 20
			// seconds; only the thought text differs.
			case behaviours.DEPRESSED:
			case behaviours.FEELINGHUNGRY:
			case behaviours.MOURNING:
                cg.actionMod = CharacterGeneration.actionMods.LOOKDOWN;
                currentBehaviour = nb;
                behaviourTime = Time.time + 10.0f + (Random.value * 10.0f);
                if (currentBehaviour == behaviours.MOURNING)
                {
                    activityText2 = pbs.dialogControl.dt.thinkingMourning[(int)(Random.value * pbs.dialogControl.dt.thinkingMourning.Length)];
                    // "*" in the mourning line becomes the stored name of the NPC who died.
                    activityText2 = activityText2.Replace("*", PlayerPrefs.GetString("NPCDiedName"));
                }
                else if (currentBehaviour == behaviours.FEELINGHUNGRY)
                {
                    activityText2 = pbs.dialogControl.dt.thinkingHungerText[(int)(Random.value * pbs.dialogControl.dt.thinkingHungerText.Length)];
                }
                else
                {
                    activityText2 = pbs.dialogControl.dt.sadText[(int)(Random.value * pbs.dialogControl.dt.sadText.Length)];
                }
                break;

			case behaviours.CHAT:
				currentBehaviour = nb;
				// behaviourTime 0 here instead of an end time; the chat has no timed end set by
				// this method.
				behaviourTime = 0;
				// p indexes meetUpText and is passed to the partner's initChatWith with the
				// meeting point and chatAbout.
				p = (int)(Random.value*pbs.dialogControl.dt.meetUpText.Length);
				activityText2 = pbs.dialogControl.dt.meetUpText[p];
			
				chatAbout =  (int)(Random.value*pbs.dialogControl.dt.chattingText.Length);
				// chatAboutSubject is a whole number from 0 to 10.
				chatAboutSubject =  (int)(Random.value * 11);
				npcLabelYAdj=0;
				// Only looks for a partner when chatNPC is still null; an existing partner is
				// kept.
				if ( chatNPC == null)
				{
					for(b=0;b<pbs.totalNPCs;b++)
					{
						if(pbs.otherCharacters[b]==null) continue;
						
						if( pbs.otherCharacters[b].GetComponent<NPCControl>() == this)
						{
							continue;
						}
                        
						// The partner must have no chat partner and a currentBehaviour whose enum
						// value is 0. The first match in pbs.otherCharacters order is taken, and
						// null slots and self are skipped.
						if (  pbs.otherCharacters[b].GetComponent<NPCControl>().chatNPC == null && (int)(pbs.otherCharacters[b].GetComponent<NPCControl>().currentBehaviour) == 0)
						{	
							npcLabelYAdj=64;
							chatNPC = pbs.otherCharacters[b].GetComponent<NPCControl>();
							// The meeting point is found within 30 units of this NPC and is also
							// handed to the partner, so both head for the same spot.
							positionToFollow = pbs.findRandomOpenAreaPosition(transform.position, 30);
							
							pbs.otherCharacters[b].GetComponent<NPCControl>().initChatWith(this, p, positionToFollow, chatAbout);
							setCurrentAnimation( npcAnimations.WALK);
							pathTarget = positionToFollow;
							doSearchPath(false,true);
							break;
						}
					}
				}
				// With no free partner the NPC idles for 1 instead of chatting.
				if ( chatNPC == null)
				{
					setActionIdle(1);
				} else
				{
					// "*" in the greeting becomes the partner's characterName.
					activityText2 = activityText2.Replace("*", chatNPC.characterName);
					timeToNextAnimationChange = 0;
				}
				break;	
			case behaviours.ARGUMENT:
				currentBehaviour = nb;
				behaviourTime = 0;
				p = (int)(Random.value*pbs.dialogControl.dt.madAtText.Length);
			
				chatAboutSubject =  (int)(Random.value * 11);
				activityText2 = pbs.dialogControl.dt.madAtText[p];
				// For arguments chatAbout is drawn against madAtText's length, not chattingText's.
				chatAbout =  (int)(Random.value*pbs.dialogControl.dt.madAtText.Length);
				positionToFollow = transform.position;
				npcLabelYAdj=0;
				
				// targetOfAnger marks which side of the pair is the target: this NPC clears its
				// own flag and the partner's is set true below.
				targetOfAnger = false;
				if ( chatNPC == null)
				{
					for(b=0;b<pbs.totalNPCs;b++)
					{
						if(pbs.otherCharacters[b]==null) continue;
						
						if( pbs.otherCharacters[b].GetComponent<NPCControl>() == this)
						{
							continue;
						}
						if (  pbs.otherCharacters[b].GetComponent<NPCControl>().chatNPC == null && (int)(pbs.otherCharacters[b].GetComponent<NPCControl>().currentBehaviour) == 0)
						{	
							npcLabelYAdj=64;
							chatNPC = pbs.otherCharacters[b].GetComponent<NPCControl>();
							chatNPC.targetOfAnger = true;
							positionToFollow = pbs.findRandomOpenAreaPosition(transform.position, 30);
							
							pbs.otherCharacters[b].GetComponent<NPCControl>().initArgumentWith(this, p, positionToFollow, chatAbout);
							break;
						}
					}
				}
				if ( chatNPC == null)
				{
					setActionIdle(1);
				} else
				{
					activityText2 = activityText2.Replace("*", chatNPC.characterName);
					setCurrentAnimation( npcAnimations.WALK);
					pathTarget = positionToFollow;
					// Unlike CHAT, which starts pathing inside the search loop, the argument path
					// starts only after a partner is confirmed.
					doSearchPath(true,true);
					timeToNextAnimationChange = 0;	
				}
				break;	
				
			case behaviours.STARINGATTHECLOUDS:
				cg.actionMod = CharacterGeneration.actionMods.LOOKUP;
				currentBehaviour = nb;
				// Cloud gazing lasts 10 to 20 seconds.
				behaviourTime = Time.time + 10.0f + (Random.value * 10.0f);
				activityText2 = pbs.dialogControl.dt.staringAtCloudsText[(int)(Random.value * pbs.dialogControl.dt.staringAtCloudsText.Length)];		
				break;
			
			case behaviours.LOOKINGATTHEMOONORSUNSET:
				cg.actionMod = CharacterGeneration.actionMods.LOOKUP;
				currentBehaviour = nb;
				behaviourTime = Time.time + 10.0f + (Random.value * 10.0f);
				// In sunny weather 17:00 to 18:59 shows the sunset line and 19:00 or later the
				// moon line; earlier hours, and any other weather, show cloud text.
				if ( pbs.weather == PlayerBehaviourScript.weatherType.SUNNY)
				{
					if ( pbs.hudcontrol.timeofdayhours >= 17 && pbs.hudcontrol.timeofdayhours < 19)
					{
						activityText2 = pbs.dialogControl.dt.lookingAtSunsetText[0]; 
					} else if ( pbs.hudcontrol.timeofdayhours >= 19)
					{
						activityText2 = pbs.dialogControl.dt.lookingAtMoonText[0]; 
					} else
					{
						activityText2 = pbs.dialogControl.dt.staringAtCloudsText[(int)(Random.value * pbs.dialogControl.dt.staringAtCloudsText.Length)];		
					}
			
				} else
				{
					activityText2 = pbs.dialogControl.dt.staringAtCloudsText[(int)(Random.value * pbs.dialogControl.dt.staringAtCloudsText.Length)];		
				}
				break;
			
			case behaviours.FOLLOWPLAYER:
	cg.actionMod = CharacterGeneration.actionMods.NONE;
				// Following goes ahead only for an NPC with urgent feedback pending, a bestie, or
				// an adopted child; anyone else idles for 5.
				if ( urgentStateFeedbackPending == false && isBestie == false && isAdopted == false)
				{
					setActionIdle(5);
				} else
				{
                  
                    currentBehaviour = behaviours.FOLLOWPLAYER;
                    if (isAdoptionWomanChild)
                    {
                        // The adoption-woman child follows the adoption woman rather than the
                        // player.
                        positionToFollow = pbs.adoptionWoman.transform.position;
                    }
                    else
                    {
                        positionToFollow = pbs.player.transform.position;
                    }
					pathTarget = positionToFollow;
					// The path search is skipped indoors, though positionToFollow and pathTarget
					// are still set.
					if ( pbs.isInside==false)
					{
						doSearchPath(true,true);
					}	
					startBehaviourTime = true;
					// Following lasts 10 to 20 seconds, and startBehaviourTime is set true with
					// it.
					behaviourTime = Time.time + 10.0f + (Random.value * 10.0f);
					if ( isAdopted)
					{
						activityText2 = pbs.dialogControl.dt.childFollowingText[(int)(Random.value * pbs.dialogControl.dt.childFollowingText.Length)];
						// "*" is filled with a fixed name for the adoption-woman child, otherwise
						// with dad or mom by the player's gender.
						if (isAdoptionWomanChild)
						{
							activityText2 = activityText2.Replace("*","Miss Goode");
						}else
						if ( pbs.playerOPC.cg.npcGender == CharacterGeneration.gender.MALE)
						{
							activityText2 = activityText2.Replace("*","dad");
						} else
						{
							activityText2 = activityText2.Replace("*","mom");		
						}
						
						// While the player is partway into the house (phase 1 to 9), an adopted
						// child switches to FOLLOWPLAYERHOME and keeps the text already chosen.
						if ( isAdoptionWomanChild == false && pbs.playerEntersHousePhase > 0 && pbs.playerEntersHousePhase < 10)
						{
							currentBehaviour = behaviours.FOLLOWPLAYERHOME;
						}
					} else
					{
						activityText2 = pbs.dialogControl.dt.followingText[(int)(Random.value * pbs.dialogControl.dt.followingText.Length)];
						activityText2 = activityText2.Replace("*","the mayor");
					}
				}	
				break;
			
			
			case behaviours.FIND_PLAYER_GIVE_GIFT:
				cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentBehaviour = behaviours.FIND_PLAYER_GIVE_GIFT;
				
				// The target is the player's position at this moment; the path is not refreshed by
				// this method.
				positionToFollow = pbs.player.transform.position;
				pathTarget = positionToFollow;
				doSearchPath(true,true);
					
				startBehaviourTime = true;
				behaviourTime = Time.time + 10.0f + (Random.value * 10.0f);
				activityText2 = pbs.dialogControl.dt.followingText[(int)(Random.value * pbs.dialogControl.dt.followingText.Length)];
				activityText2 = activityText2.Replace("*","the mayor");
				break;
				
			case behaviours.FOLLOWPLAYERHOME:
				cg.actionMod = CharacterGeneration.actionMods.NONE;   
currentBehaviour = behaviours.FOLLOWPLAYERHOME;
				positionToFollow = pbs.player.transform.position;
				pathTarget = positionToFollow;
				doSearchPath(true,true);
				startBehaviourTime = true;
				behaviourTime = Time.time + 10.0f + (Random.value * 10.0f);			
				// nextAction is cleared so the home-following sequence starts from its first step.
				nextAction = 0;
				if ( isAdopted)
				{
					activityText2 = pbs.dialogControl.dt.childFollowingText[(int)(Random.value * pbs.dialogControl.dt.childFollowingText.Length)];
					if ( pbs.playerOPC.cg.npcGender == CharacterGeneration.gender.MALE)
					{
						activityText2 = activityText2.Replace("*","dad");
					} else
					{
						activityText2 = activityText2.Replace("*","mom");		
					}	
				}
				
			break;
			
			case behaviours.EXITHOUSE:
				
				// The NPC is placed beside the player and aimed 4 units further in -z. Example:
				// player at (10,0,20) puts the NPC at (12,0,20) with exitTarget (12,0,16) and
				// targetDirection (0,0,-4).
				Vector3 playerPos = pbs.player.transform.position;
				playerPos .x += (2);
			
				transform.position = playerPos;
				playerPos.z -= 4;
				
				exitTarget = playerPos;
				targetDirection = (playerPos - transform.position);
				currentBehaviour = behaviours.EXITHOUSE;
				setCurrentAnimation(npcAnimations.WALK);
				break;
				
			case behaviours.GOOUTSIDE:
				// Walks to 2 units in +z of the room start. pathTarget keeps that copy because
				// Vector3 is a struct, so the later -6 gives exitTarget = roomStartPosZ - 4.
				Vector3 outsidePos = new Vector3(pbs.roomStartPosX, 0,pbs.roomStartPosZ+2);
				pathTarget = outsidePos;
				nextAction=0;
				
				targetDirection = (outsidePos - transform.position);
				currentBehaviour = behaviours.GOOUTSIDE;
				setCurrentAnimation(npcAnimations.WALK);
				doSearchPath(true,false);
				outsidePos.z -= 6;
				exitTarget = outsidePos;
				break;
			
			case behaviours.REQUESTFEATURE:
	Debug.Log ("REQUESTFEATURE maybe");
				// While featureRequestMade is 0, the request goes ahead only when Random.value is
				// 0.02 or less, about 2%; once it is non-zero this chance test no longer applies.
				if ( featureRequestMade == 0 && Random.value > 0.02f)				
				{
					Debug.Log ("REQUESTFEATURE failed");
					setActionIdle(5);
				} else
				if ( isAdoptionWomanChild)
				{
					Debug.Log ("Adoption Woman Child REQUESTFEATURE");
					setActionIdle(5);
				}else
				{
		cg.actionMod = CharacterGeneration.actionMods.NONE;
	
 
					// A bestie, a request still open (featureRequest 0 or more with
					// featureRequestMade not 2), or a running tutorial each block the request.
					if ( isBestie == true || (featureRequest >= 0 && featureRequestMade != 2) || pbs.mrsMottershead.tutorialOn)
					{
						setActionIdle(5);
					} else
					{
						currentBehaviour = behaviours.REQUESTFEATURE;
						
						positionToFollow = pbs.player.transform.position;
						pathTarget = positionToFollow;
						doSearchPath(true,true);
						
						startBehaviourTime = true;
						behaviourTime = Time.time + 10.0f + (Random.value * 10.0f);
						activityText2 = pbs.dialogControl.dt.followingText[(int)(Random.value * pbs.dialogControl.dt.followingText.Length)];
						activityText2 = activityText2.Replace("*","the mayor");
					}
				}	
				break;
			
			case behaviours.CHILDNEEDSTOLEARN:
				currentBehaviour = behaviours.CHILDNEEDSTOLEARN;
				
				positionToFollow = pbs.player.transform.position;
				pathTarget = positionToFollow;
				
				doSearchPath(true,true);
				
				startBehaviourTime = true;
				behaviourTime = Time.time + 10.0f + (Random.value * 10.0f);
				break;
			
			case behaviours.CHILDHASLEARNT:
				currentBehaviour = behaviours.CHILDHASLEARNT;
				
				positionToFollow = pbs.player.transform.position;
				pathTarget = positionToFollow;
				doSearchPath(true,true);
				
				startBehaviourTime = true;
				behaviourTime = Time.time + 10.0f + (Random.value * 10.0f);
				break;
			
			case behaviours.FOLLOWNPC:
				// findNPCToFollow leaves NPCToFollow as an index into pbs.otherCharacters,
				// negative when there is no one to follow.
				findNPCToFollow();
					
				if (NPCToFollow>=0)
				{	
					currentBehaviour = behaviours.FOLLOWNPC;
					
					startBehaviourTime = true;
					// Following another NPC lasts 20 to 30 seconds.
					behaviourTime = Time.time + 20.0f + (Random.value * 10.0f);		
				
						if ( isAdopted)
					{
						activityText2 = pbs.dialogControl.dt.childFollowingNPCText[(int)(Random.value * pbs.dialogControl.dt.childFollowingNPCText.Length)];
					} else
					{
						activityText2 = pbs.dialogControl.dt.followingText[(int)(Random.value * pbs.dialogControl.dt.followingText.Length)];
					}
				
					activityText2 = activityText2.Replace(
					"*",
						pbs.otherCharacters[NPCToFollow].GetComponent<NPCControl>().characterName);
				} else
				{
					setActionIdle(1);
				}
				
				break;
				
			case behaviours.FINDSOMESPACE:
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 1.5f;
			
					// Vector3.zero from findRandomOpenAreaPosition is treated as no open area
					// within 10 units.
					positionToFollow = pbs.findRandomOpenAreaPosition(transform.position, 10);
				
					  
						if ( positionToFollow == Vector3.zero)
						{
							setActionIdle(1);
						} else
						{
							setCurrentAnimation(npcAnimations.WALK);
							currentBehaviour = nb;

							pathTarget = positionToFollow;
							timeToNextAnimationChange = Time.time + 0.2f;
							doSearchPath(false,true);
							// Space finding ends after 5 seconds.
							behaviourTime = Time.time + 5;
						}
				
				break;
			
			case behaviours.WALKTOPOINT:
			case behaviours.HAPPY:
			case behaviours.ALLERGIES:
			case behaviours.FEELINGLONELY:
			case behaviours.PICKWEEDS:
			case behaviours.CHILDFEELINGLONELY:
			case behaviours.GATHERFOOD:
			case behaviours.FEELINGHUNGRY2:
			case behaviours.HARVESTING:
			case behaviours.COLLECTGARBAGE:
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 1.5f;
			
				// GATHERFOOD needs a veg index that is not -1 and whose object still exists;
				// otherwise the NPC idles.
				if ( nb == behaviours.GATHERFOOD)
				{
					actionComplete = false;
					objectToInteractWith = pbs.farmingControl.getRandomVeg();
					if ( objectToInteractWith == -1)
					{
						setActionIdle(1);
						break;
					}
					if (  pbs.farmingControl.vegObjects[objectToInteractWith] == null)
					{
						setActionIdle(1);
						break;
					}
					positionToFollow = pbs.farmingControl.vegObjects[objectToInteractWith].transform.position;
					behaviourTime = 0;
				}else if ( nb == behaviours.PICKWEEDS)
				{
					actionComplete = false;
					// An adopted child takes the closest weed only when a weeding point is set,
					// while other NPCs take a random weed. Non-adopted NPCs also need ordinance 5
					// enabled, and the plant object must still exist.
					if ( isAdopted)
					{
						if ( mayorWeedingPoint != Vector3.zero)
						{
							objectToInteractWith = pbs.getClosestWeed();
							
						}
					}else
					{
						objectToInteractWith = pbs.getRandomWeed();
					}
						
					if ( objectToInteractWith == -1)
					{
						setActionIdle(1);
						break;
					}
					if ( pbs.menuControl.isOrdinanceEnabled(5) == false && !isAdopted)
					{
						setActionIdle(1);
						break;				
					}
					
					if (  pbs.plantControl.plantObject[objectToInteractWith] == null)
					{
						setActionIdle(1);
						break;
					}
					positionToFollow = pbs.plantControl.plantObject[objectToInteractWith].transform.position;
					behaviourTime = 0;
				}else if ( nb == behaviours.COLLECTGARBAGE)
				{
					// Garbage is searched within 30 units of the NPC. An adopted child also needs
					// a garbage point set, and every failure here idles for 5 rather than 1.
					actionComplete = false;
					if ( isAdopted)
					{
						if ( mayorGarbagePoint != Vector3.zero)
						{
							objectToInteractWith = pbs.garbageControl.getNearestGarbage(transform.position, 30.0f);
							Debug.Log ("Child collects garbage at "+ objectToInteractWith);
							if ( objectToInteractWith >= 0)
							{
								positionToFollow = pbs.garbageControl.garbageObjects[objectToInteractWith].transform.position;
							}else
							{
								setActionIdle(5);
								break;
							}
						}else
						{
							setActionIdle(5);
							break;	
						}
					}else
					{
						objectToInteractWith = pbs.garbageControl.getNearestGarbage(transform.position, 30.0f);
						if ( objectToInteractWith < 0)
						{
							setActionIdle(5);
							break;
						}
						positionToFollow = pbs.garbageControl.garbageObjects[objectToInteractWith].transform.position;
					}
					
					
					behaviourTime = 0;
				} else if ( nb == behaviours.CHILDFEELINGLONELY)
				{
					// The lonely child's waypoint set depends on whether the bridge is fixed.
					if ( pbs.bridgeIsFixed == false)
					{
						positionToFollow = lonelyWayPoints1[(int)(Random.value * lonelyWayPoints1.Length)];
					}else
					{
						positionToFollow = lonelyWayPoints2[(int)(Random.value * lonelyWayPoints2.Length)];
					}
					behaviourTime = 0;
				} else
				{
					// The remaining members (WALKTOPOINT, HAPPY, ALLERGIES, FEELINGLONELY,
					// FEELINGHUNGRY2, HARVESTING) walk to a random position built from two ints, x
					// then z, at the NPC's current height.
					int[] ptf = pbs.getRandomWalkToPosition(false);
				
						    
					positionToFollow = new Vector3(ptf[0],transform.position.y,ptf[1]);
				} 
				setCurrentAnimation(npcAnimations.WALK);
				currentBehaviour = nb;

				pathTarget = positionToFollow;
				timeToNextAnimationChange = Time.time + 0.2f;
				doSearchPath(false,true);
			
				// Every member of this group ends with a 30-second behaviourTime, whatever its
				// branch set before.
				behaviourTime = Time.time + 30;
			
				// PICKWEEDS, HAPPY, HARVESTING and COLLECTGARBAGE fall through to the happy line,
				// with a rain variant when it is raining.
				if ( nb == behaviours.WALKTOPOINT)
				{
					if ( pbs.weather == PlayerBehaviourScript.weatherType.RAINING)
					{
						activityText2 = pbs.dialogControl.dt.walkingInTheRainText[(int)(Random.value * pbs.dialogControl.dt.walkingInTheRainText.Length)];
					} else
					{
						activityText2 = pbs.dialogControl.dt.headingSomewhereText[(int)(Random.value * pbs.dialogControl.dt.headingSomewhereText.Length)];
					}
				}else
				if ( nb == behaviours.ALLERGIES)
				{
					activityText2 = pbs.dialogControl.dt.allergiesText[(int)(Random.value * pbs.dialogControl.dt.allergiesText.Length)];
				}else
				if ( nb == behaviours.GATHERFOOD)
				{
					activityText2 = "Finding something to eat.";
				}else
				if ( nb == behaviours.FEELINGHUNGRY2)
				{
					activityText2 = "Feeling hungry.";
				}else
				
				if ( nb == behaviours.FEELINGLONELY || nb == behaviours.CHILDFEELINGLONELY)
				{
					activityText2 = pbs.dialogControl.dt.feelingLonelyText[(int)(Random.value * pbs.dialogControl.dt.feelingLonelyText.Length)];
				}else
				if ( pbs.weather == PlayerBehaviourScript.weatherType.RAINING)
				{
					activityText2 = pbs.dialogControl.dt.happyRainText[(int)(Random.value * pbs.dialogControl.dt.happyRainText.Length)];
				} else
				{
					activityText2 = pbs.dialogControl.dt.happyText[(int)(Random.value * pbs.dialogControl.dt.happyText.Length)];
				}
			
				break;
			
			case behaviours.ADMIRINGTREES:
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				behaviourTime = 0;
				currentSpeed = 1.5f;
			
				// With the bridge unfixed the fixed forest point is always used; otherwise it is a
				// 50/50 choice against forest2Pos. wanderCenterPoint keeps the chosen spot.
				if ( (Random.value < 0.5f) ||
				    pbs.bridgeIsFixed == false)
				{
					positionToFollow = new Vector3(195, 0,-198);
				}else
				{
					positionToFollow = pbs.generatedTown.forest2Pos;
				}
				
				wanderCenterPoint = positionToFollow;
		
				setCurrentAnimation(npcAnimations.WALK);
				currentBehaviour = nb;

				pathTarget = positionToFollow;
				timeToNextAnimationChange = Time.time + 2;
				doSearchPath(false,true);
				activityText2 = pbs.dialogControl.dt.headingToForestText[(int)(Random.value * pbs.dialogControl.dt.headingToForestText.Length)];
				break;
			
				
			case behaviours.ADMIRINGGRASS:
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				behaviourTime = 0;
				currentSpeed = 1.5f;
			
 				positionToFollow = pbs.findRandomGrassPosition();
	
					// Vector3.zero from findRandomGrassPosition is treated as no grass found.
					if ( positionToFollow == Vector3.zero)
					{
						setActionIdle(1);
					}else
				{	
			
			
					wanderCenterPoint = positionToFollow;
					
					setCurrentAnimation(npcAnimations.WALK);
					currentBehaviour = nb;
	
					pathTarget = positionToFollow;
					timeToNextAnimationChange = Time.time + 2;
					doSearchPath(false,true);
					activityText2 = pbs.dialogControl.dt.headingToGrassText[(int)(Random.value * pbs.dialogControl.dt.headingToGrassText.Length)];
				}
				break;
			
				
			case behaviours.GOTOBANK:
			case behaviours.GOTOSTORE:
				// Bank and store visits are allowed only from storeOpenTime up to but not
				// including storeCloseTime; outside those hours the NPC idles.
				if ( pbs.hudcontrol.timeofdayhours >= pbs.storeOpenTime && pbs.hudcontrol.timeofdayhours < pbs.storeCloseTime)
				{
			
				} else
				{
					setActionIdle(1);
					break;
				}
				cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 1.5f;
                GameObject go;

                if (nb == behaviours.GOTOBANK)
                {
                    // Entry points are looked up by object name; both visits store the point in
                    // bankEntryPoint, flattened to the NPC's height.
                    go = GameObject.Find("Bank Entry Point");
                }
                else
                {
                    go = GameObject.Find("Store Entry Point");
                }

				bankEntryPoint = go.transform.position;
				bankEntryPoint.y = transform.position.y;
				
				positionToFollow = bankEntryPoint;
				setCurrentAnimation(npcAnimations.WALK);
				currentBehaviour = nb;

				pathTarget = positionToFollow;
				timeToNextAnimationChange = 0;
				doSearchPath(false,true);
                if (nb == behaviours.GOTOBANK)
                {
                    activityText2 = pbs.dialogControl.dt.gotoBankText[(int)(Random.value * pbs.dialogControl.dt.gotoBankText.Length)];
                }
                else
                {
                    activityText2 = pbs.dialogControl.dt.gotoStoreText[(int)(Random.value * pbs.dialogControl.dt.gotoStoreText.Length)];
                
                }

				break;	
			
			case behaviours.ATHOME:
				
		
				setCurrentAnimation(npcAnimations.IDLE);
				currentBehaviour = nb;
				atHome = true;
				
				// Staying home lasts 6 to 12 minutes at night (19:00 to 04:59) and 1 to 2 minutes
				// by day, through timeToNextBehaviour.
				if (pbs.hudcontrol.timeofdayhours >= 19 || pbs.hudcontrol.timeofdayhours < 5)
				{
					timeToNextBehaviour = Time.time + 360 + (Random.value*360);
				} else
				{
					timeToNextBehaviour = Time.time + 60 + (Random.value*60);
				}
								
				break;							
			
			
			case behaviours.DIGGINGANDPLANTING:
				currentBehaviour = nb;
				// The mayor points are cleared when the task starts, so the HELP_GROW_FOOD choice
				// above does not pick the same job again.
				mayorDigPoint = Vector3.zero;
				mayorPlantPoint = Vector3.zero;
				break;
			
			case behaviours.FILLINGHOLES:
				currentBehaviour = nb;
				// Clearing the fill point likewise hands the hole job over once.
				mayorFillPoint = Vector3.zero;
				break;
				
			case behaviours.BUGCATCHING:
				currentBehaviour = nb;			
				break;
		
		case behaviours.TAICHI:
		
				setCurrentAnimation(npcAnimations.TAICHI);
				currentBehaviour = nb;
				// Tai chi, whistling, hips and running on the spot use timeToNextBehaviour for 10
				// to 30 seconds rather than behaviourTime.
				timeToNextBehaviour = Time.time + 10 + (Random.value*20);
				activityText2 = pbs.dialogControl.dt.taichiTexts[(int)(Random.value * pbs.dialogControl.dt.taichiTexts.Length)];		
				break;
				
		case behaviours.WHISTLING:
		
				setCurrentAnimation(npcAnimations.WHISTLE);
				currentBehaviour = nb;
				timeToNextBehaviour = Time.time + 10 + (Random.value*20);
				activityText2 = pbs.dialogControl.dt.whistleTexts[(int)(Random.value * pbs.dialogControl.dt.whistleTexts.Length)];	
				break;
				
		case behaviours.EATING:
			// The whistle animation is set only when cg.sitDown is 0, so a seated NPC keeps its
			// pose while eating.
			if ( cg.sitDown == 0)
			{
				setCurrentAnimation(npcAnimations.WHISTLE);
			}
				currentBehaviour = nb;
				pbs.sfx. play3DSoundFX(SoundFXController.fx.SFX_EATING, transform.position, 1.0f);
				timeToNextBehaviour = Time.time + 3 + (Random.value*4);
				
				// The label follows the hour: under 5 early snack, under 12 breakfast, under 14
				// lunch, under 19 afternoon snack, under 21 dinner, else supper. At 13:00 it reads
				// "Eating lunch".
				if ( pbs.hudcontrol.timeofdayhours < 5) 
				{
					activityText2 = "Having an early snack";
				} else if ( pbs.hudcontrol.timeofdayhours < 12) 
				{
					activityText2 ="Having some breakfast";
				} else if ( pbs.hudcontrol.timeofdayhours < 14) 
				{
					activityText2 = "Eating lunch";
				} else if ( pbs.hudcontrol.timeofdayhours < 19) 
				{
					activityText2 = "Having an afternoon snack";
				} else if ( pbs.hudcontrol.timeofdayhours < 21) 
				{
					activityText2 = "Having dinner";
				} else
				{
					activityText2 =  "Having supper";
				}
			
				break;
				
		case behaviours.HIPS:
		
				setCurrentAnimation(npcAnimations.HIPS);
				currentBehaviour = nb;
				timeToNextBehaviour = Time.time + 10 + (Random.value*20);
				activityText2 = pbs.dialogControl.dt.hipsTexts[(int)(Random.value * pbs.dialogControl.dt.hipsTexts.Length)];	
			
				break;
				
		case behaviours.RUNONSPOT:
		
				setCurrentAnimation(npcAnimations.RUNONSPOT);
				currentBehaviour = nb;
				timeToNextBehaviour = Time.time + 10 + (Random.value*20);
				activityText2 = pbs.dialogControl.dt.runonspotTexts[(int)(Random.value * pbs.dialogControl.dt.runonspotTexts.Length)];	
				break;
				
		case behaviours.KICK:
		
				setCurrentAnimation(npcAnimations.KICK);
				currentBehaviour = nb;
				// Kicking and waving last 5 to 10 seconds.
				timeToNextBehaviour = Time.time + 5 + (Random.value*5);
				activityText2 = pbs.dialogControl.dt.kickTexts[(int)(Random.value * pbs.dialogControl.dt.kickTexts.Length)];	
				break;
				
		case behaviours.WAVE:
		
				setCurrentAnimation(npcAnimations.WAVE);
				currentBehaviour = nb;
				timeToNextBehaviour = Time.time + 5 + (Random.value*5);
				activityText2 = pbs.dialogControl.dt.waveText[(int)(Random.value * pbs.dialogControl.dt.waveText.Length)];	
				break;
			
			case behaviours.INTRO:
		
				setCurrentAnimation(npcAnimations.WAVE);
				currentBehaviour = nb;
				// The intro wave lasts exactly 10 seconds.
				timeToNextBehaviour = Time.time + 10;
				activityText2 = "Hi!";
				break;
			
			case behaviours.FOLLOWPLAYERINSIDE:
		
				// Indoor following and being at home as a child only set the idle animation; no
				// timer or path is set here.
				setCurrentAnimation(npcAnimations.IDLE);
				currentBehaviour = nb;
				break;
			
			case behaviours.CHILDATHOME:
		
				setCurrentAnimation(npcAnimations.IDLE);
				currentBehaviour = nb;
				break;
			case behaviours.GOHOME:
				cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 1.5f;
				float adj = 0;
				GameObject bankPos;

				// An adopted NPC heads for the player's building plot and stops 2 units nearer on
				// z. Example: plot z 50 gives 56 for an adopted NPC and 58 for others using bp.
				if ( isAdopted)
				{
					bankPos = pbs.tfc.getPlayerBuildingPlot();
					adj = -2;
				}else
				{
					bankPos = bp.gameObject;
				}
				
				// A missing plot or house object idles for 2 instead.
				if ( bankPos == null)
				{
					setActionIdle(2);
					break;
				}

				bankEntryPoint = bankPos.transform.position;
				bankEntryPoint.y = transform.position.y;
				bankEntryPoint.z += 8;
				bankEntryPoint.z += adj;
				
				positionToFollow = bankEntryPoint;
				setCurrentAnimation(npcAnimations.WALK);
				currentBehaviour = nb;

				pathTarget = positionToFollow;
				timeToNextAnimationChange = 0;
				doSearchPath(false,true);
			
					
				activityText2 = pbs.dialogControl.dt.npcHeadingHome[0];
				
				break;	
				
			case behaviours.EXAMINEWEED:
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 1.5f;
			
				// With the bridge unfixed only plants with z below -30 count. Here plantID 23 or
				// more counts as a weed, and the flower case takes plantID below 23.
				float maxZ = 300;
				if ( pbs.bridgeIsFixed == false)
				{
					maxZ = -30;
				}
				int totalSpace = 0;
				int curPos = 0;
			
				for(b=0;b<pbs.plantControl.totalPlants;b++)
				{
					if (  pbs.plantControl.plantObject[b] != null && pbs.plantControl.plantID[b] >= 23)
					{
						if ( pbs.plantControl.plantObject[b].transform.position.z < maxZ)
						{
							totalSpace++;
						}
					}
				}
				// Picks the k-th eligible plant with k = (int)(Random.value*(count-1))+1. Example:
				// 5 eligible and Random.value 0.6 give (int)2.4+1 = 3, the third. With 1 eligible
				// k is 1.
				totalSpace = (int)(Random.value * (totalSpace-1))+1;
				
				for(b=0;b<pbs.plantControl.totalPlants;b++)
				{
					if (  pbs.plantControl.plantObject[b] != null && pbs.plantControl.plantID[b] >= 23)
					{
						if ( pbs.plantControl.plantObject[b].transform.position.z < maxZ)
						{
							curPos++;
							if ( curPos == totalSpace)
							{
								positionToFollow = pbs.plantControl.plantObject[b].transform.position;
								positionToFollow.y = transform.position.y;
							break;
							}
						}
					}
				}
			
				// curPos still 0 means no eligible plant was met, so the NPC idles.
				if ( curPos ==0)			
				{
					setActionIdle(1);
				}else
				{	
		
					
					Debug.Log ("Weed pos = "+positionToFollow);
					setCurrentAnimation(npcAnimations.WALK);
					currentBehaviour = nb;

					pathTarget = positionToFollow;
					timeToNextAnimationChange = Time.time + 2;
					doSearchPath(false,true);
					activityText2 = pbs.dialogControl.dt.headingSomewhereText[(int)(Random.value * pbs.dialogControl.dt.headingSomewhereText.Length)];
				}
				break;
				
			case behaviours.EXAMINEFLOWER:
				
				// maxZ, totalSpace and curPos are shared with the weed case through the switch
				// block's scope, so each is reassigned here before use.
				maxZ = 300;
				if ( pbs.bridgeIsFixed == false)
				{
					maxZ = -30;
				}
				
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 1.5f;
			
				totalSpace = 0;
				curPos = 0;
			
				for(b=0;b<pbs.plantControl.totalPlants;b++)
				{
					if (  pbs.plantControl.plantObject[b] != null && pbs.plantControl.plantID[b] < 23)
					{
						if ( pbs.plantControl.plantObject[b].transform.position.z < maxZ)
						{
							totalSpace++;
						}
					}
				}
				totalSpace = (int)(Random.value * (totalSpace-1))+1;
				
				for(b=0;b<pbs.plantControl.totalPlants;b++)
				{
					if (  pbs.plantControl.plantObject[b] != null && pbs.plantControl.plantID[b] < 23)
					{
						if ( pbs.plantControl.plantObject[b].transform.position.z < maxZ)
						{
							curPos++;
							if ( curPos == totalSpace)
							{
								positionToFollow = pbs.plantControl.plantObject[b].transform.position;
								positionToFollow.y = transform.position.y;
							break;
							}
						}
					}
				}
			
				if ( curPos ==0)			
				{
					setActionIdle(1);
				}else
				{	
		
					
					Debug.Log ("Flower pos = "+positionToFollow);
					setCurrentAnimation(npcAnimations.WALK);
					currentBehaviour = nb;

					pathTarget = positionToFollow;
					timeToNextAnimationChange = Time.time + 2;
					doSearchPath(false,true);
					activityText2 = pbs.dialogControl.dt.headingSomewhereText[(int)(Random.value * pbs.dialogControl.dt.headingSomewhereText.Length)];
				}
				break;
				
			case behaviours.EXAMINEHOLE:
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 1.5f;
			
				totalSpace = 0;
				curPos = 0;
			
				// Holes have no z limit; the same k-th selection runs over non-null entries of
				// pbs.holes.
				for(b=0;b<pbs.totalholes;b++)
				{
					if (  pbs.holes[b] != null)
					{
						totalSpace++;
					}
				}
				totalSpace = (int)(Random.value * (totalSpace-1))+1;
				
				for(b=0;b<pbs.totalholes;b++)
				{
					if (  pbs.holes[b] != null)
					{
						curPos++;
						if ( curPos == totalSpace)
						{
							positionToFollow = pbs.holes[b].transform.position;
							positionToFollow.y = transform.position.y;
							break;
						}
					}
				}
				if ( curPos ==0)			
				{
					setActionIdle(1);
				}else
				{
					setCurrentAnimation(npcAnimations.WALK);
					currentBehaviour = nb;

					pathTarget = positionToFollow;
					timeToNextAnimationChange = Time.time + 2;
					doSearchPath(false,true);
					activityText2 = pbs.dialogControl.dt.headingSomewhereText[(int)(Random.value * pbs.dialogControl.dt.headingSomewhereText.Length)];
				}
				break;
				
			case behaviours.EXAMINEOBJECT:
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 1.5f;
			
				totalSpace = 0;
				curPos = 0;
			
				for(b=0;b<pbs.totalDroppedObjects;b++)
				{
					if (  pbs.droppedObjects[b] != null)
					{
						totalSpace++;
					}
				}
				totalSpace = (int)(Random.value * (totalSpace-1))+1;
				
				for(b=0;b<pbs.totalDroppedObjects;b++)
				{
					if (  pbs.droppedObjects[b] != null)
					{
						curPos++;
						if ( curPos == totalSpace)
						{
							positionToFollow = pbs.droppedObjects[b].transform.position;
							positionToFollow.y = transform.position.y;
							break;
						}
					}
				}
				// Objects are counted without a z limit, so a pick with z above -30 is rejected
				// afterward while the bridge is unfixed.
				if ( curPos ==0 || (positionToFollow.z > -30 && !pbs.bridgeIsFixed))			
				{
					setActionIdle(1);
				}else
				{
		
					
					setCurrentAnimation(npcAnimations.WALK);
					currentBehaviour = nb;

					pathTarget = positionToFollow;
					timeToNextAnimationChange = Time.time + 2;
					doSearchPath(false,true);
					activityText2 = pbs.dialogControl.dt.headingSomewhereText[(int)(Random.value * pbs.dialogControl.dt.headingSomewhereText.Length)];
				}
				break;
				
			case behaviours.EXAMINEBUG:
			case behaviours.TOUCHBUGTHENRUN:
			case behaviours.CHASINGBUG:
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 1.5f;
			
				// findRandomCritter searches within 30 units and returns -1 when none is found.
				bugToExamine = pbs.aic.findRandomCritter(transform.position, 30);
			
					if ( bugToExamine ==-1)			
					{
						setActionIdle(1);
					}else
					{
						positionToFollow = pbs.aic.insectObjects[bugToExamine].transform.position;
					
						Debug.Log ("Critter pos = "+positionToFollow);
						setCurrentAnimation(npcAnimations.WALK);
						currentBehaviour = nb;

						pathTarget = positionToFollow;
						timeToNextAnimationChange = Time.time + 2;
						doSearchPath(false,true);
						activityText2 = pbs.dialogControl.dt.headingSomewhereText[(int)(Random.value * pbs.dialogControl.dt.headingSomewhereText.Length)];
					}
				break;
				
			case behaviours.RUNTOPOINT:
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 2.5f;
			
				int[] ptf2 = pbs.getRandomWalkToPosition(false);
				
						    
				positionToFollow = new Vector3(ptf2[0],transform.position.y,ptf2[1]);
	
				setCurrentAnimation(npcAnimations.RUN);
				currentBehaviour = nb;
				pathTarget = positionToFollow;
	
				// doSearchPath returns a bool; the hurrying text is set only when it succeeds,
				// while the 10-second behaviourTime is set either way.
				if ( doSearchPath(false,true))
				{
					activityText2 = pbs.dialogControl.dt.hurryingText[(int)(Random.value * pbs.dialogControl.dt.hurryingText.Length)];
				}
				behaviourTime = Time.time + 10;
				
				
				break;
			
			case behaviours.TOWN_SQUARE_EVENT:
				
				cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 2.5f;
				
				// Runs to the gathering point at the NPC's own height; the label is a single
				// lotteryText line, not a random pick.
				positionToFollow = new Vector3(townSquareGatheringPos.x,transform.position.y,townSquareGatheringPos.z);
				
				setCurrentAnimation(npcAnimations.RUN);
				currentBehaviour = nb;
				pathTarget = positionToFollow;
				doSearchPath(false,true);
				activityText2 = pbs.dialogControl.dt.lotteryText;
				break;
				
			case behaviours.RUNANDJUMP:
				
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 2.5f;
			
				// Runs to an open spot within 20 units and keeps the behaviour for 20 seconds.
				positionToFollow = pbs.findRandomOpenAreaPosition(transform.position, 20);
					
				setCurrentAnimation(npcAnimations.RUN);
				currentBehaviour = nb;
				pathTarget = positionToFollow;
				doSearchPath(false,true);
				behaviourTime = Time.time + 20;
				activityText2 = pbs.dialogControl.dt.havingFunText[(int)(Random.value * pbs.dialogControl.dt.havingFunText.Length)];
				break;
			
			case behaviours.RUNAWAYFROMBUG:
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 2.5f;
			
				// The run target is the player's current position. Entry 4 of hurryingText and the
				// run animation are applied only on a path success.
				positionToFollow = pbs.player.transform.position;
				
				currentBehaviour = nb;
				pathTarget = positionToFollow;
				if ( doSearchPath(false,true))
				{
					activityText2 = pbs.dialogControl.dt.hurryingText[4];
					setCurrentAnimation(npcAnimations.RUN);
				}
				behaviourTime = Time.time+5;
				break;
			
			case behaviours.JOG:
				// jogPoint resets to the first waypoint; the route comes from outerTownWayPoints2
				// when the bridge is fixed, otherwise outerTownWayPoints1.
				jogPoint = 0;
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 2.5f;
				
				if ( pbs.bridgeIsFixed)
				{
					positionToFollow = outerTownWayPoints2[jogPoint];
				} else
				{
					positionToFollow = outerTownWayPoints1[jogPoint];
				}
				setCurrentAnimation(npcAnimations.RUN);
				currentBehaviour = nb;
				pathTarget = positionToFollow;
				doSearchPath(false,true);
				activityText2 = pbs.dialogControl.dt.jogText[(int)(Random.value * pbs.dialogControl.dt.jogText.Length)];
				// timeToNextAnimationChange is set to now, so the animation can change on the very
				// next check.
				timeToNextAnimationChange = Time.time;
				break;
			
			
			case behaviours.EXPLORING:
				jogPoint = 0;
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 2.5f;
				if ( pbs.bridgeIsFixed)
				{
					positionToFollow = outerTownExplorePoints2[jogPoint];
				} else
				{
					positionToFollow = outerTownExplorePoints1[jogPoint];
				}
				setCurrentAnimation(npcAnimations.WALK);
				currentBehaviour = nb;
				pathTarget = positionToFollow;
				doSearchPath(false,true);
				activityText2 = pbs.dialogControl.dt.goingToExploreText[(int)(Random.value * pbs.dialogControl.dt.goingToExploreText.Length)];
				break;
			
			case behaviours.SPINAROUND:
		
				behaviourTime = Time.time + 5;
				currentBehaviour = nb;
				cg.actionMod = CharacterGeneration.actionMods.SPINNING;
				cg.spinArmsAngle = 90;
				break;
			
			case behaviours.ENJOYINGTHEBEECH:
		
				// Beach trips need sunny weather, the bridge fixed and the beach repair project
				// complete.
				if ( pbs.weather != PlayerBehaviourScript.weatherType.SUNNY ||
					pbs.bridgeIsFixed == false || pbs.cpc.capitalProjectIsComplete(CapitalProjectsControl.capitalProjects.REPAIR_BEACH) == false)
				{
					setActionIdle(1);
				}else
				{
					jogPoint = 0;
					cg.actionMod = CharacterGeneration.actionMods.NONE;
					currentSpeed = 2.5f;
					
					positionToFollow = beechWayPoints[jogPoint];
					setCurrentAnimation(npcAnimations.WALK);
					currentBehaviour = nb;
					pathTarget = positionToFollow;
					doSearchPath(false,true);
					activityText2 = pbs.dialogControl.dt.goingToExploreText[(int)(Random.value * pbs.dialogControl.dt.goingToExploreText.Length)];
				}
				break;
			case behaviours.RUNTOSHELTER:
		cg.actionMod = CharacterGeneration.actionMods.BENDOVER;
		cg.bendAngle = 20;
				currentSpeed = 2.5f;
				
				// Finds this NPC's own slot; if no slot matches, b ends at pbs.totalNPCs and that
				// value is still passed to getRandomShelterPosition.
				for(b=0;b<pbs.totalNPCs;b++)
				{
					if( pbs.otherCharacters[b] == gameObject)
					{
						break;
					}
				}
				Vector3 sp = pbs.generatedTown.getRandomShelterPosition(b);
				
			
				positionToFollow = new Vector3(sp.x,transform.position.y,sp.z);
	
				setCurrentAnimation(npcAnimations.RUN);
				currentBehaviour = behaviours.RUNTOSHELTER;
				pathTarget = positionToFollow;
				doSearchPath(false,true);
				activityText2 = pbs.dialogControl.dt.shelterText[(int)(Random.value * pbs.dialogControl.dt.shelterText.Length)];
				break;
			
			case behaviours.LOOKINGFORSOMETHING:
			case behaviours.LOOKINGFORFOOD:
		cg.bendAngle = 30;
		cg.actionMod = CharacterGeneration.actionMods.BENDOVER;
				currentSpeed = 1.5f;
		
				// The search point lies within ±4 units on x and z of the NPC's current spot.
				positionToFollow = new Vector3(transform.position.x - 4 + (Random.value * 8), transform.position.y, transform.position.z - 4 + (Random.value * 8));
				setCurrentAnimation(npcAnimations.WALK);
				currentBehaviour = nb;
			
				pathTarget = positionToFollow;
				startBehaviourTime = true;
				behaviourTime = Time.time + 30;
				doSearchPath(false,true);
				if ( nb == behaviours.LOOKINGFORFOOD)
				{
					activityText2 = pbs.dialogControl.dt.lookingForFood[(int)(Random.value * pbs.dialogControl.dt.lookingForFood.Length)];
					behaviourTime = Time.time + 30;
				} else if ( isAdopted)
				{
					activityText2 = pbs.dialogControl.dt.childLookingForSomethingText[(int)(Random.value * pbs.dialogControl.dt.childLookingForSomethingText.Length)];
					behaviourTime = Time.time + 5;
				} else
				{
					activityText2 = pbs.dialogControl.dt.lookingForSomethingText[(int)(Random.value * pbs.dialogControl.dt.lookingForSomethingText.Length)];
					behaviourTime = Time.time + 30;
				}
				break;
			
			case behaviours.WALKTOPLAZA:
				
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentSpeed = 1.5f;
			
				setCurrentAnimation(npcAnimations.WALK);
				// A random plaza waypoint, each with equal odds.
				int p2 = (int)(Random.value * plazaWayPoints.Length);

				positionToFollow = plazaWayPoints[p2];
				currentBehaviour = behaviours.WALKTOPLAZA;
				pathTarget = positionToFollow;
				doSearchPath(false,true);
				activityText2 = pbs.dialogControl.dt.headingSomewhereText[(int)(Random.value * pbs.dialogControl.dt.headingSomewhereText.Length)];
				break;
				
			// This case never sets currentBehaviour. An adopted NPC or a bestie stops here with
			// the timers already reset, while urgent feedback or an active task returns from the
			// method.
			case behaviours.ASKAFAVOUR:
            if (isAdoptionWomanChild)
            {
                Debug.Log("Adoption Woman Child ASK A FAVOUR");
            }
				if ( isAdopted)
				{
					break;
				}
			
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				if ( isBestie)
				{	
					break;
				}
				if ( urgentStateFeedbackPending)
				{
					return;
				}
				if ( taskObject >= 0)
				{
					return;
				}
				
				// The request is raised at most once per day. favourPending and
				// urgentStateFeedbackPending are set together, and the latter also lets
				// FOLLOWPLAYER go ahead.
				if ( favourAskedToday == false && favourPending == false && favourAskedTodayComplete == false)
				{
					favourPending = true;
					urgentStateFeedbackPending = true;
				}		
				break;
			
			case behaviours.TELLSTORY:
		cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentBehaviour = nb;
				behaviourTime = Time.time + 20;
				// startConversation is set before getNPCStoryDialog is called with this NPC.
				startConversation = true;
				pbs.dialogControl.getNPCStoryDialog(this);
				break;
			
			case behaviours.RUNINCIRCLE:
				cg.actionMod = CharacterGeneration.actionMods.SPINNING;
				cg.spinArmsAngle = 40;
				setCurrentAnimation(npcAnimations.RUN);
			
				currentBehaviour = behaviours.RUNINCIRCLE;
				
				runCircleAngle = 0;
				// Circling direction is +1 or -1 with even odds, starting from angle 0, for 5
				// seconds.
				runCircleDir = 1.0f;
				if ( Random.value < 0.5f)
				{
					runCircleDir = -1.0f;
				}
				behaviourTime = Time.time + 5;
			
				activityText2 = pbs.dialogControl.dt.havingFunText[(int)(Random.value * pbs.dialogControl.dt.havingFunText.Length)];
				break;
			
			case behaviours.RUNANDFALL:
				setCurrentAnimation(npcAnimations.RUN);
				currentBehaviour = nb;
				// behaviourTime 0 here, so this method sets no end time for the fall run.
				behaviourTime = 0;
			
				activityText2 = pbs.dialogControl.dt.havingFunText[(int)(Random.value * pbs.dialogControl.dt.havingFunText.Length)];
			
				positionToFollow = pbs.findRandomOpenAreaPosition(transform.position, 20);
				pathTarget = positionToFollow;
				doSearchPath(false,true);
				break;
				
			case behaviours.CELEBRATE1:
			case behaviours.BIG_CELEBRATION:
			    // Entry 0 of happyText is the default line; adopted NPCs swap it for a random fun
			    // line below. BIG_CELEBRATION lasts 10 seconds and CELEBRATE1 5.
			    activityText2 = pbs.dialogControl.dt.happyText[(int)(0)];
				cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentBehaviour = nb;
				setCurrentAnimation(npcAnimations.CELEBRATE1);
				if ( currentBehaviour == behaviours.BIG_CELEBRATION)
				{
					behaviourTime = Time.time + 10;
				} else
				{
					behaviourTime = Time.time + 5;
				}
				if ( isAdopted)
				{
					activityText2 = pbs.dialogControl.dt.havingFunText[(int)(Random.value * pbs.dialogControl.dt.havingFunText.Length)];
				}
				break;
			
			case behaviours.CELEBRATE2:
				cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentBehaviour = behaviours.CELEBRATE2;
				setCurrentAnimation(npcAnimations.CELEBRATE2);
				behaviourTime = Time.time + 5;
				if ( isAdopted)
				{
					activityText2 = pbs.dialogControl.dt.havingFunText[(int)(Random.value * pbs.dialogControl.dt.havingFunText.Length)];
				}
				break;
			
			case behaviours.CELEBRATE3:
				cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentBehaviour = behaviours.CELEBRATE3;
				setCurrentAnimation(npcAnimations.CELEBRATE3);
				behaviourTime = Time.time + 5;
				if ( isAdopted)
				{
					activityText2 = pbs.dialogControl.dt.havingFunText[(int)(Random.value * pbs.dialogControl.dt.havingFunText.Length)];
				}
				break;
			
			case behaviours.LEARNEDSOMETHING:
				cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentBehaviour = nb;	
				setCurrentAnimation(npcAnimations.CELEBRATE4);
				// The learning flourish lasts 2 seconds and reuses the CELEBRATE4 animation.
				behaviourTime = Time.time + 2;	
				activityText2 = "Learning";
				break;
			
			case behaviours.CELEBRATE4:
			case behaviours.CELEBRATE5:
				cg.actionMod = CharacterGeneration.actionMods.NONE;
				currentBehaviour = nb;	
				setCurrentAnimation(npcAnimations.CELEBRATE4);
				behaviourTime = Time.time + 5;
				if ( isAdopted)
				{
					activityText2 = pbs.dialogControl.dt.havingFunText[(int)(Random.value * pbs.dialogControl.dt.havingFunText.Length)];
				}
				break;
			
			case behaviours.GOTOSITDOWN:
				cg.actionMod = CharacterGeneration.actionMods.SITDOWN;
				
				currentBehaviour = nb;
				currentSpeed = 1.5f;
				cg.sitDown = 0;
				
				// Rerolls while the bench is under 10 units away and not named with "Chair";
				// chairs are accepted at any distance.
				int sat = (int)(Random.value * pbs.generatedTown.benches.Length);
				while ( Vector3.Distance( pbs.generatedTown.benches[sat].transform.position, transform.position) < 10 && !pbs.generatedTown.benches[sat].name.Contains("Chair"))
				{	
					sat = (int)(Random.value * pbs.generatedTown.benches.Length);
				}
				Vector3 seat = pbs.generatedTown.benches[sat].transform.position;
				
				float dir = pbs.generatedTown.benches[sat].transform.rotation.eulerAngles.y;
				
			// posx and posz are the cosine and sine of the bench yaw. The seat moves 1.5 along
			// yaw+90, sitDownPos steps back by (posx, -posz), and the approach point steps out by
			// 1.2 times that. Example: yaw 0 gives seat z +1.5, sitDownPos x -1, approach x +1.2
			// and sitDownDirection (1,0,0).
			float posx = Mathf.Cos((dir) * Mathf.Deg2Rad) * 1.0f;
				float posz = Mathf.Sin((dir) * Mathf.Deg2Rad) * 1.0f;
				
				dir = pbs.generatedTown.benches[sat].transform.rotation.eulerAngles.y + 90;
				
				seat.x += Mathf.Cos((dir) * Mathf.Deg2Rad) * 1.5f;
				seat.z += Mathf.Sin((dir) * Mathf.Deg2Rad) * 1.5f;
				
				sitDownPos = seat;
			

				sitDownPos.x -= posx * 1.0f;
				sitDownPos.z += posz * 1.0f;
				
				seat.x += posx*1.2f;
				seat.z -= posz*1.2f;
				
				positionToFollow = seat;
				
				sitDownDirection = new Vector3(posx,0,-posz);
				
				setCurrentAnimation(npcAnimations.WALK);
				pathTarget = positionToFollow;
				doSearchPath(false,true);
				activityText2 = pbs.dialogControl.dt.sitDownText[(int)(Random.value * pbs.dialogControl.dt.sitDownText.Length)];
				break;
			
			case behaviours.GOTOSITDOWNBYLAKE:
				cg.actionMod = CharacterGeneration.actionMods.SITDOWN;
				currentBehaviour = nb;
				currentSpeed = 1.5f;
				cg.sitDown = 0;
				
				GameObject[] seats = pbs.generatedTown.lakeBenches1;
				
				sat = (int)(Random.value * seats.Length);
				// Rerolls until the lake bench is at least 10 units away, when any lake bench is.
				bool farLakeSeat = false;
				foreach (GameObject lakeSeat in seats)
				{
					if ( Vector3.Distance( lakeSeat.transform.position, transform.position) >= 10)
					{
						farLakeSeat = true;
					}
				}
				while ( farLakeSeat && Vector3.Distance( seats[sat].transform.position, transform.position) < 10)
				{
				 	sat = (int)(Random.value * seats.Length);
				}
				seat = seats[sat].transform.position;

				 dir = seats[sat].transform.rotation.eulerAngles.y;

				Debug.Log ("Lake sit down rot = "+dir);
				
				// The x offset is skipped when the yaw truncates to 0. At yaw 0 the sine is 0 too,
				// so sitDownPos is the bench position itself.
				if ( (int)dir != 0)
				{
					seat.x +=  Mathf.Cos(dir * Mathf.Deg2Rad) * 1.5f;
				}
				seat.z += Mathf.Sin(dir * Mathf.Deg2Rad) * 1.5f;
				sitDownPos = seat;
			
				// This uses yaw-90. Example: yaw 0 gives posx 0 and posz -1, so the approach point
				// is 1.2 further in +z and sitDownDirection is (0,0,1).
				dir =seats[sat].transform.rotation.eulerAngles.y - 90;
				
				posx = Mathf.Cos((dir) * Mathf.Deg2Rad) * 1.0f;
				posz = Mathf.Sin((dir) * Mathf.Deg2Rad) * 1.0f;
				
				seat.x += posx*1.2f;
				seat.z -= posz*1.2f;
				positionToFollow = seat;
				
				sitDownDirection = new Vector3(posx,0,-posz);
				
				setCurrentAnimation(npcAnimations.WALK);
				pathTarget = positionToFollow;
				doSearchPath(false,true);
				activityText2 = pbs.dialogControl.dt.sitDownText[(int)(Random.value * pbs.dialogControl.dt.sitDownText.Length)];
				break;
				
			case behaviours.WAITAFTERINITIALCELEBRATION:
				currentBehaviour = nb;
				currentSpeed = 1.5f;
			
				activityText2 = "";
					
				setCurrentAnimation(npcAnimations.IDLE);
				// Waits a random 0 to 5 seconds with an empty label.
				timeToNextBehaviour = Time.time + Random.value * 5;
			
				break;
			case behaviours.WORKONCAPITALPROJECT:
				currentBehaviour = nb;
			
				activityText2 = "";
				
				// projectSpeed ranges from 0.8 to 1.3.
				projectSpeed = 0.8f + Random.value * 0.5f;
				
				// An NPC at home first runs OnTargetReached, then is placed 6 units in +z of its
				// house before walking to the project.
				if ( atHome == true)
				{
					OnTargetReached();
					atHome = false;
					Vector3 atHomePos = bp.transform.position;
					atHomePos.z += 6;
					gameObject.transform.position = atHomePos;
				}
	
				currentSpeed = 1.5f;
				cg.actionMod = CharacterGeneration.actionMods.NONE;
				
				setCurrentAnimation( npcAnimations.WALK);
				positionToFollow = capitalProjectLocation;
					
				// The beach, stone circle and lake repairs show the shovel; every other project
				// shows the hammer.
				if ( pbs.cpc.currentProject == CapitalProjectsControl.capitalProjects.REPAIR_BEACH ||
				   pbs.cpc.currentProject == CapitalProjectsControl.capitalProjects.REPAIR_STONE_CIRCLE ||
				     pbs.cpc.currentProject == CapitalProjectsControl.capitalProjects.REPAIR_LAKE)
				{
			
					cg.shovel.SetActive(true);
					
					
				} else
				{
							cg.hammer.SetActive(true);
				}
				pathTarget = positionToFollow;
				doSearchPath(false,true);
				// The text index is the project's enum value minus one, so the project with value
				// 1 reads entry 0.
				activityText2 = pbs.dialogControl.dt.capitalProjectsText[(int)pbs.cpc.currentProject-1];
			
				break;
			}
	
	}

}

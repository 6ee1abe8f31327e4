/*
 * Runs once per frame and drives the player side of the game. Early gates handle loading, the
 * intro, a restart, a rewarded-ad request, a video pause and the time-cheat menu, and each of them
 * can end the frame. After the gates, the method updates the clock, UI and town systems and runs
 * the player's ongoing actions. Touch handling then hinges on ignoremouseup: every UI, menu, tool
 * or interaction handler that claims the current tap sets it, so that later ground navigation
 * skips that tap. A mouse release that is not claimed becomes either a double-tap tool action or a
 * single tap, resolved into a walk target in hitPoint. The frame ends with marker, camera,
 * plant-culling, weather, sound and save housekeeping.
 */
using System;


using System.IO.Compression;



using UnityEngine;

using PreviewLabs;


using System.Security.Cryptography;

using JsonFx.Json;



public partial class PlayerBehaviourScript : MonoBehaviour

{

	protected void Update()

	{

		// Until loading finishes, every frame only calls loadGame and stops there, so nothing
		// below ever runs against a half-loaded state.
		if ( !loaded )

		{

			loadGame();

			return;

		}

		if ( playIntro )

		{

			hudcontrol.turnOffHUD();

			return;

		}

		// LoadLevel(0) reloads the first scene. The flag is cleared right after the call so that
		// the reload is requested only once.
		if ( restart )

		{

			Application.LoadLevel( 0 );

			restart = false;

			return;

		}

		// playVideo is a one-shot request. It arms two deadlines 3 and 4 seconds ahead, shows the
		// rewarded video and ends the frame. On non-mobile platforms adTimeout is set back to
		// zero, so the timeout block below never fires there.
		if ( playVideo )

		{

			playVideo = false;

			adTimeout = Time.time + 3f;

			adTimeout2 = Time.time + 4f;

			Supersonic.Agent.showRewardedVideo();

			Debug.Log( "VT: Show Ad" );

			if ( !Application.isMobilePlatform )

			{

				adTimeout = 0;

			}

			return;

		}

		// Fires only while adTimeout is still nonzero and a frame lands in the one-second window
		// between the two deadlines. For example, with Time.time 10 at the request, a frame at
		// 13.5 fires it, and a frame at 14.2 does not. Firing marks the reward as unavailable,
		// records AdStarted as 0, flags the video as finished and clears adTimeout so the message
		// shows once. The block does not return.
		if ( adTimeout > 0 && Time.time > adTimeout && Time.time < adTimeout2 )

		{

			videoRewardAvailable = false;

			PreviewLabs.PlayerPrefs.SetLong( "AdStarted", 0 );

			videoFinished = true;

			adTimeout = 0;

			hudcontrol.showMessage( "No movies are available right now. Please try later.", 4f, false );

			Debug.Log( "Ad timed out" );

		}

		// This check sits after the ad-timeout check, so the timeout is still evaluated while a
		// video pause holds back the rest of the frame.
		if ( videoPauseOn )

		{

			return;

		}

		getMouseUpdates();

		Vector2 mouseScreenPos = ( Vector2 )mousePos;

		systemTime = getSystemTime();

		// Age grows by one for every 28800 units of systemTime since playerBornTime, on top of
		// playerStartAge. For example, a difference of 57600 with a start age of 20 gives 22. The
		// result is capped at 60.
		playerAge = ( int )( ( systemTime - playerBornTime ) / 28800f ) + playerStartAge;

		if ( playerAge > 60 )

		{

			playerAge = 60;

		}

		updateGameTime();

		updateLogin();

		// && binds tighter than ||, so the test reads (fiveOClockResetOnlineTest && !TESTVERSION)
		// || timeCheatEvidence. While it holds, only the menu UI is updated. The time-cheat menu
		// is opened only when no other menu is already open.
		if ( fiveOClockResetOnlineTest && !TESTVERSION || timeCheatEvidence )

		{

			if ( timeCheatEvidence && !menuControl.isMenuOpen() )

			{

				menuControl.openMenu( MenuControl.Menus.TIME_CHEAT_MENU );

			}

			menuControl.updateMenuUI();

			return;

		}

		// The restore result is reported only once no menu is open, so it waits for menus to
		// close. On success, the server save hash is stored and checkExternalPlayTime is pushed
		// 130 seconds ahead. Both flags are cleared and menuDelay holds off menus for 5 seconds.
		if ( mmRestorePending && !menuControl.isMenuOpen() )

		{

			if ( mmRestoreFailed )

			{

				hudcontrol.showMessage( "We were unable to restore your game. Please check your network connection.", 4f, false );

			}

			else

			{

				hudcontrol.showMessage( "We just restored your Virtual Town!", 4f, false );

				PreviewLabs.PlayerPrefs.SetString( "ServerSaveHash", SocialApiManager.Instance.getSaveHash() );

				checkExternalPlayTime = Time.time + 130f;

			}

			mmRestorePending = false;

			mmRestoreFailed = false;

			menuControl.menuDelay = Time.time + 5f;

		}

		if ( playerShouldInitInside )

		{

			initPlayerInside();

			playerShouldInitInside = false;

		}

		// Overview mode pins the camera at height 300 over the origin, looking straight down
		// (pitch 90), with clip planes 50 to 900. This runs every frame while overviewOn is set.
		if ( overviewOn )

		{

			cameramainpos.y = 300f;

			cameramainpos.x = 0f;

			cameramainpos.z = 0f;

			maincamera.farClipPlane = 900f;

			maincamera.nearClipPlane = 50f;

			maincamera.transform.position = cameramainpos;

			Quaternion cameraRotation = maincamera.transform.rotation;

			cameraRotation.eulerAngles = new Vector3( 90f, 0f, 0f );

			maincamera.transform.rotation = cameraRotation;

			debugInterface.SetActive( false );

		}

		if ( mayorAdoptionControl.mayorAdoptionScreenOn )

		{

			mayorAdoptionControl.setCamera();

			smoothCameraAngle = 66f;

			dragMap = false;

		}

		if ( gameStartActive )

		{

			doGameStart();

		}

		doPlayerStuckDetection();

		// While a long message is shown, a tap anywhere on the screen dismisses it, resets the
		// mouse and ends the frame. Otherwise, HUD taps and menus are processed as usual.
		if ( hudcontrol.isLongMessageOn() )

		{

			ignoremouseup = true;

			if ( hudcontrol.testAreaTapped2( 0, 0, Screen.width, Screen.height ) )

			{

				hudcontrol.endMessage();

				resetMouse();

				return;

			}

		}

		else

		{

			hudcontrol.testUITaps();

			menuControl.updateMenuUI();

		}

		// Town features are not updated while the shovel or plant target is being placed.
		if ( !targetWithShovel && !targetWithPlant )

		{

			tfc.updateTownFeatures();

		}

		townEventsControl.updateTownEvents();

		findObscuringObjects();

		// Footprints, dialog checks, hand-overs and the gathering or watering actions advance only
		// while the player is neither picked up nor dropped.
		if ( !playerPickedUp && !playerDropped )

		{

			drawFootPrints();

			dialogSpeechControl.testDialogNeeded( 5f );

			updateHandOverObject();

			if ( playerGatheringPlant )

			{

				doPlantGatheringAction();

			}

			if ( playerGatheringVeg )

			{

				doVegGatheringAction();

			}

			if ( playerWateringPlant )

			{

				doPlantWateringAction();

			}

			if ( playerFillingHole )

			{

				doHoleFillingAction();

			}

			if ( playerGatheringObject )

			{

				doObjectGatheringAction();

			}

			if ( playerGatheringMineral )

			{

				doMineralGatheringAction();

			}

			if ( playerGatheringGarbage )

			{

				doGarbageGatheringAction();

			}

		}

		if ( thoughtBubbleOn )

		{

			showThoughtBubble();

		}

		updateHoles();

		updateHighClouds();

		socialAPIControl.getCurrentGameVersionUpdate();

		// The press position is kept in touchBegin so that a later release can be checked against
		// the HUD corner where the touch started.
		if ( Input.GetMouseButtonDown( 0 ) )

		{

			touchBegin = Input.mousePosition;

		}

		// From here on, ignoremouseup starts cleared for the rest of the frame. Each handler below
		// that consumes the tap sets it again.
		ignoremouseup = false;

		// When the cutscene is running and doCutscene returns true, only celebrations are updated
		// and everything below is skipped.
		if ( cutsceneOn && doCutscene() )

		{

			updateCelebrations();

			return;

		}

		if ( museumCurator.updateMuseumCurator() )

		{

			ignoremouseup = true;

		}

		if ( testClothesRemoval() )

		{

			ignoremouseup = true;

		}

		if ( cic.testWalkToVendingMachine() )

		{

			ignoremouseup = true;

		}

		if ( playerEntersHousePhase > 0 )

		{

			if ( initWalkTo )

			{

				initExitBuilding();

			}

			doPlayerEnteringHouse();

			// During house-entry phases 3 to 7 and above 11, the rest of the frame is skipped. The
			// same phase ranges also block taps in the single-tap resolution below.
			if ( playerEntersHousePhase > 2 && playerEntersHousePhase <= 7 || playerEntersHousePhase > 11 )

			{

				return;

			}

		}

		if ( playerSitDown > 0 )

		{

			// The town hall has its own sitting routine; every other place uses the general one.
			if ( isInside && insideRoomID == PlayerBehaviourScript.ROOMIDS.TOWN_HALL )

			{

				doPlayerSitDown();

			}

			else

			{

				doPlayerSitDownGeneral();

			}

		}

		if ( mrsMottershead.tutorialOn && mrsMottershead.tapToRepeat() )

		{

			ignoremouseup = true;

		}

		testPlayerPlanting();

		testPlayerFertilizing();

		if ( isInside )

		{

			townFeatureUI.updateFeatureMenu();

		}

		if ( isInside && !hudcontrol.uiIsActive2() )

		{

			if ( insideRoomID == PlayerBehaviourScript.ROOMIDS.TOWN_HALL )

			{

				// The curator's tap target is 4 units in +z from the curator, with radius 5. It
				// only triggers when no feature UI or speech dialog is open, and it seats the
				// player at a fixed spot in the hall.
				Vector3 curatorPos = townhallCurator.transform.position;

				curatorPos.z += 4f;

				if ( Input.GetMouseButtonUp( 0 ) && testTapOnObject( curatorPos, 5f ) != -1f && !townFeatureUI.townFeatureUIOn && !speechDialogOn )

				{

					initPlayerSitDown( new Vector3( 182.5f, 0f, 214f ) );

					ignoremouseup = true;

				}

				if ( townHallInteractionControl.doTownHallInteraction() )

				{

					ignoremouseup = true;

				}

			}

			if ( insideRoomID == PlayerBehaviourScript.ROOMIDS.GENERAL_STORE && storeInteractionControl.testTapOnStoreHolders() )

			{

				ignoremouseup = true;

			}

			if ( insideRoomID == PlayerBehaviourScript.ROOMIDS.CLOTHES_STORE && clothesStoreInteractionControl.doClothesStoreInteraction() )

			{

				ignoremouseup = true;

			}

			if ( insideRoomID == PlayerBehaviourScript.ROOMIDS.BANK && bankInteractionControl.testTapOnStoreHolders() )

			{

				ignoremouseup = true;

			}

			testGoInteractWithFurniture();

			if ( hudcontrol.hudDragAndDrop() )

			{

				ignoremouseup = true;

				userTappedUI = true;

			}

			// Furniture can be grabbed only when insideRoomID is 0.
			if ( insideRoomID == 0 && testGrabFurniture() )

			{

				ignoremouseup = true;

			}

			if ( insideRoomID == PlayerBehaviourScript.ROOMIDS.MUSEUM_BUGS || insideRoomID == PlayerBehaviourScript.ROOMIDS.MUSEUM_PLANTS || insideRoomID == PlayerBehaviourScript.ROOMIDS.MUSEUM_MINERALS )

			{

				if ( testTapOnMuseumExhibit() )

				{

					ignoremouseup = true;

				}

			}

			// From house-entry phase 10 onward, the exit arrow toggles every 0.25 seconds.
			// Otherwise it is held visible.
			if ( playerEntersHousePhase >= 10 )

			{

				if ( Time.time > exitArrowFlash )

				{

					interiorExitArrow.SetActive( !interiorExitArrow.activeSelf );

					exitArrowFlash = Time.time + 0.25f;

				}

			}

			else

			{

				interiorExitArrow.SetActive( true );

			}

		}

		// Adoption and summary screens, and the start delay, block both taps and map dragging.
		if ( mayorAdoptionControl.gameStartDelay > Time.time || mayorAdoptionControl.mayorAdoptionScreenOn || mayorAdoptionControl.childAdoptionScreenOn || mayorAdoptionControl.successionAdoptionScreenOn || mayorAdoptionControl.mayorSummaryScreenOn )

		{

			ignoremouseup = true;

			dragMap = false;

		}

		if ( townFeatureUI.townFeatureUIOn || townFeatureUI.townStoreUIOn )

		{

			ignoremouseup = true;

			dragMap = false;

		}

		if ( menuControl.isMenuOpen() )

		{

			ignoremouseup = true;

			mouseDown = false;

		}

		// Only the first matching case applies. The last case treats a tap as UI when both the
		// release point and the original press (touchBegin) lie below getUIYpos, the release is
		// left of getUIWidth, and the player is neither navigating nor swinging the net.
		if ( hudcontrol.hudIsActive )

		{

			ignoremouseup = true;

		}

		else if ( housePurchaseDialogScreen )

		{

			ignoremouseup = true;

		}

		else if ( speechDialogOn )

		{

			if ( dialogSpeechControl.updateSpeechBubbles() )

			{

				ignoremouseup = true;

			}

		}

		else if ( menuControl.isMenuOpen() || hudcontrol.isStorageOn() || hudcontrol.isDonateOn() || hudcontrol.isSellOn() )

		{

			ignoremouseup = true;

		}

		else if ( Input.GetMouseButtonUp( 0 ) || Input.GetMouseButtonDown( 0 ) )

		{

			if ( mouseScreenPos.y < hudcontrol.getUIYpos() && mouseScreenPos.x < hudcontrol.getUIWidth() && !navigating && !swingingNet && touchBegin.y < hudcontrol.getUIYpos() )

			{

				ignoremouseup = true;

			}

		}

		// autoZoom selects pinchToZoomPC for this frame; otherwise pinchToZoom2 handles zoom.
		if ( autoZoom )

		{

			pinchToZoomPC();

		}

		else

		{

			pinchToZoom2();

		}

		if ( playerHasNet )

		{

			doNetLogic();

		}

		// Plant targeting and the shovel run only when nothing earlier claimed the tap. If they
		// use it, they claim it for everything that follows.
		if ( targetWithPlant && !ignoremouseup && doPlantTargetLogic() )

		{

			ignoremouseup = true;

		}

		if ( playerHasShovel && !ignoremouseup && doShovelLogic() )

		{

			ignoremouseup = true;

		}

		if ( playerHasMachete )

		{

			doMacheteLogic();

		}

		if ( playerHasAxe )

		{

			doAxeLogic();

		}

		if ( playerHasPickaxe )

		{

			doPickaxeLogic();

		}

		if ( playerReleasedNet4 )

		{

			ignoremouseup = true;

			playerReleasedNet4 = false;

		}

		// While the player is picked up or dropped, or the shovel or axe is in use, taps are not
		// turned into movement.
		if ( playerPickedUp || playerDropped || shovelInUse || axeInUse )

		{

			ignoremouseup = true;

		}

		if ( !ignoremouseup && updateDebugInterface() )

		{

			ignoremouseup = true;

		}

		if ( debugOn )

		{

			ignoremouseup = true;

		}

		// The skid slides the player along playerDirVector and shrinks that vector with a
		// frame-rate-scaled lerp. At 60 fps the factor is about 0.05 per frame, or 0.001 when
		// snowing, so on snow the slide keeps going far longer. The skid dust follows the player
		// at ground height.
		if ( playershouldskid )

		{

			ignoremouseup = true;

			playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.SKID;

			playerOPC.move( playerDirVector );

			if ( weather == PlayerBehaviourScript.weatherType.SNOWING )

			{

				playerDirVector = Vector3.Lerp( playerDirVector, Vector3.zero, 0.001f * Time.smoothDeltaTime * 60f );

			}

			else

			{

				playerDirVector = Vector3.Lerp( playerDirVector, Vector3.zero, 0.05f * Time.smoothDeltaTime * 60f );

			}

			Vector3 dustPos = player.transform.position;

			dustPos.y = 0f;

			skidDust.transform.position = dustPos;

		}

		// mouseRay and groundPlane are used further down to turn the screen tap into a ground
		// point.
		Ray mouseRay = maincamera.ScreenPointToRay( Input.mousePosition );

		Plane groundPlane = new Plane( planeorient, planePoint );

		float rayDistance;

		Vector3 cameraForward = maincamera.transform.TransformDirection( Vector3.forward );

		cameraForward.y = 0f;

		cameraForward = cameraForward.normalized;

		// With the net, pressing again within 0.25 seconds of the last tap starts a hold timer.
		// Holding for more than 0.5 seconds switches to distance movement. Releasing then aims the
		// net one playerDirVector ahead of the player and claims the tap.
		if ( playerHasNet )

		{

			if ( Input.GetMouseButton( 0 ) && Time.time - doubleclicktime < 0.25f && !checkDoubleTapHold )

			{

				checkDoubleTapHold = true;

				checkDoubleTapHoldTime = Time.time;

				netPending = false;

			}

			if ( Input.GetMouseButton( 0 ) && checkDoubleTapHold && Time.time - checkDoubleTapHoldTime > 0.5f )

			{

				distanceMove = true;

				dragMap = false;

				checkDoubleTapHold = false;

				disableGreenMarker();

				smoothCameraToNormalPosition = true;

				distanceMoveWithNet = true;

			}

			if ( !Input.GetMouseButton( 0 ) && distanceMoveWithNet )

			{

				distanceMove = false;

				distanceMoveWithNet = false;

				netPoint = player.transform.position + playerDirVector;

				initiateNet();

				ignoremouseup = true;

			}

		}

		// A release while navigating only ends navigation. Any other unclaimed release is handled
		// as a tap.
		if ( Input.GetMouseButtonUp( 0 ) && navigating && !ignoremouseup )

		{

			navigating = false;

		}

		else if ( Input.GetMouseButtonUp( 0 ) && !navigating && !ignoremouseup )

		{

			// Inside a building, a release in the HUD corner ends the frame before any movement is
			// set up.
			if ( mouseScreenPos.y < hudcontrol.getUIYpos() && mouseScreenPos.x < hudcontrol.getUIWidth() && isInside )

			{

				return;

			}

			// Walking speed is 2.5 with the net and 5 otherwise. The double-tap branches below can
			// raise it to 12 and make the player run.
			if ( playerHasNet )

			{

				playerOPC.speed = 2.5f;

			}

			else

			{

				playerOPC.speed = 5f;

			}

			animationSpeed = 10f;

			playerOPC.playershouldrun = false;

			bool doubleTapped = false;

			treeTargetedWithAxe = false;

			Debug.Log( "VT: Navigating = " + navigating );

			// A release within 0.25 seconds of the previous tap counts as a double tap. The
			// double-tap branches do not recompute hitPoint, so they act on the point set by the
			// first tap.
			if ( Time.time - doubleclicktime < 0.25f )

			{

				doubleTapped = true;

				if ( playerHasWateringCan )

				{

					enableGreenMarker( hitPoint, 0f, true, 1f );

					initMarkers( player.transform.position, hitPoint );

					makePlayerWalkTo( hitPoint, true );

					if ( runWithTools )

					{

						playerOPC.speed = 12f;

						playerOPC.playershouldrun = true;

						playerOPC.playerWasRunning = true;

					}

				}

				else if ( playerHasPickaxe )

				{

					// The pickaxe snaps to the nearest mineral when it lies within 5 units of the
					// tap. The stand position is the digGrid offset, out of the first four, that
					// is nearest to the player. If the player is already within 2 units of it, the
					// swing starts at once; otherwise the player walks there with pickaxePending
					// set.
					Vector3 nearestMineral = mineralControl.getNearestMineral();

					if ( Vector3.Distance( nearestMineral, hitPoint ) < 5f )

					{

						pickaxePoint = nearestMineral;

					}

					else

					{

						pickaxePoint = hitPoint;

					}

					Vector3 pickaxeStandPos = pickaxePoint + digGrid[0];

					int gridIndex = 0;

					while ( gridIndex < 4 )

					{

						if ( Vector3.Distance( pickaxePoint + digGrid[gridIndex], player.transform.position ) < Vector3.Distance( pickaxeStandPos, player.transform.position ) )

						{

							pickaxeStandPos = pickaxePoint + digGrid[gridIndex];

						}

						gridIndex++;

					}

					if ( Vector3.Distance( player.transform.position, pickaxeStandPos ) < 2f )

					{

						Vector3 pickaxeDir = pickaxePoint - player.transform.position;

						playerOPC.RotateTowards2( pickaxeDir, 1000f );

						initiatePickaxe();

					}

					else

					{

						enableGreenMarker( pickaxePoint, 0f, true, 1f );

						initMarkers( player.transform.position, pickaxePoint );

						Debug.Log( "VT: mpw 1" );

						makePlayerWalkTo( pickaxeStandPos, true );

						if ( runWithTools )

						{

							playerOPC.speed = 12f;

							playerOPC.playershouldrun = true;

							playerOPC.playerWasRunning = true;

						}

						pickaxePending = true;

					}

					// Clearing checkDoubleTap cancels the delayed walk that the first tap armed
					// for this tool.
					checkDoubleTap = 0;

				}

				else if ( playerHasAxe )

				{

					float treeScale = 1f;

					Ray axeRay = maincamera.ScreenPointToRay( Input.mousePosition );

					treeTargetedWithAxe = false;

					RaycastHit axeHit;

					// A raycast hit on an object whose name contains "Tree" or "tree" targets that
					// collider's bounds centre. It also records the tree's x scale, which sizes
					// the marker icon (4 times the scale). Any other result falls back to
					// hitPoint.
					if ( Physics.Raycast( axeRay, out axeHit ) )

					{

						if ( axeHit.collider.gameObject.name.Contains( "Tree" ) || axeHit.collider.gameObject.name.Contains( "tree" ) )

						{

							pickaxePoint = axeHit.collider.bounds.center;

							treeScale = axeHit.collider.gameObject.transform.localScale.x;

							treeTargetedWithAxe = true;

						}

						else

						{

							pickaxePoint = hitPoint;

						}

					}

					else

					{

						pickaxePoint = hitPoint;

					}

					// The first walkable position among axeGrid offsets 0 to 2 is used. If none is
					// walkable, offset 3 is used without a check.
					Vector3 axeStandPos = pickaxePoint + axeGrid[0];

					if ( !pfc.getWalkable( axeStandPos ) )

					{

						axeStandPos = pickaxePoint + axeGrid[1];

						if ( !pfc.getWalkable( axeStandPos ) )

						{

							axeStandPos = pickaxePoint + axeGrid[2];

							if ( !pfc.getWalkable( axeStandPos ) )

							{

								axeStandPos = pickaxePoint + axeGrid[3];

							}

						}

					}

					if ( Vector3.Distance( player.transform.position, axeStandPos ) < 2f )

					{

						Vector3 axeDir = pickaxePoint - player.transform.position;

						playerOPC.RotateTowards2( axeDir, 1000f );

						initiateAxe();

						Debug.Log( "VT: Init axe imm" );

					}

					else

					{

						enableGreenMarkerWithIcon( pickaxePoint, 0f, true, 4f * treeScale, 0 );

						initMarkers( player.transform.position, pickaxePoint );

						Debug.Log( "VT: mpw 2" );

						makePlayerWalkTo( axeStandPos, true );

						if ( runWithTools )

						{

							playerOPC.speed = 12f;

							playerOPC.playershouldrun = true;

							playerOPC.playerWasRunning = true;

						}

						axePending = true;

					}

					checkDoubleTap = 0;

				}

				else if ( playerHasMachete )

				{

					// Within 5 units of the point, the machete swing plays on the spot. Stop
					// followed by Play restarts the animation from the beginning. Otherwise the
					// player walks to the point with machetePending set.
					if ( Vector3.Distance( player.transform.position, hitPoint ) < 5f )

					{

						playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.USEMACHETE;

						AnimationState macheteAnim = playerOPC.cg.GetComponent<Animation>()[ "usemachete" ];

						playerOPC.cg.GetComponent<Animation>().Stop( "usemachete" );

						playerOPC.cg.GetComponent<Animation>().Play( "usemachete" );

						Debug.Log( "VT: Use Machete" );

						macheteAnim.speed = 1f;

						playerOPC.setTargetReached();

						playerOPC.speed = 0f;

						playerOPC.playershouldrun = false;

						playerOPC.noTurn = true;

						sfx.playSoundFXDelayed( SoundFXController.fx.SFX_MACHETE_MISS, 0.4f );

						Vector3 macheteDir = hitPoint - player.transform.position;

						playerOPC.RotateTowards2( macheteDir, 1000f );

						disableGreenMarker();

					}

					else

					{

						playerOPC.cg.GetComponent<Animation>().Stop( "usemachete" );

						enableGreenMarker( hitPoint, 0f, true, 1f );

						initMarkers( player.transform.position, hitPoint );

						Debug.Log( "VT: mpw machete" );

						machetePoint = hitPoint;

						makePlayerWalkTo( hitPoint, true );

						if ( runWithTools )

						{

							playerOPC.speed = 12f;

							playerOPC.playershouldrun = true;

							playerOPC.playerWasRunning = true;

						}

						machetePending = true;

					}

					checkDoubleTap = 0;

				}

				else

				{

					// A double tap with the shovel, outdoors and with no hole filling or digging
					// under way, enters drag-to-target mode and ends the frame. The camera focus
					// is reset to the player only if the map was not already being dragged. The
					// tutorial message is shown only until tutorial point 47 is set.
					if ( playerHasShovel && !playerFillingHole && !shovelInUse && !isInside )

					{

						targetWithShovel = true;

						targetWithShovelStart = Time.time + 0.2f;

						targetWithShovelButtonsAvailableTime = Time.time + 0.5f;

						Vector3 screenPos = maincamera.WorldToScreenPoint( hitPoint );

						shovelTargetPos = screenPos;

						if ( !tutorialControl.getTutorialPointCompleted( 47 ) )

						{

							tutorialControl.setTutorialPoint( 47 );

							hudcontrol.showMessage( "Just drag the target, and click dig!", 5f, false );

						}

						if ( !dragMap )

						{

							cameraFocus = player.transform.position;

							cameraFocusStart = player.transform.position;

						}

						dragMap = true;

						return;

					}

					else if ( playerHasNet )

					{

						// A tapped bug overrides the tapped point and triggers an immediate swing.
						// Without a bug, the player walks to the netGrid offset nearest to them,
						// with netPending set.
						netPoint = hitPoint;

						Vector3 tappedBug = aic.testBugTapped( hitPoint );

						if ( tappedBug != Vector3.zero )

						{

							netPoint = tappedBug;

						}

						Vector3 netStandPos = netPoint + netGrid[0];

						int gridIndex = 0;

						while ( gridIndex < 4 )

						{

							if ( Vector3.Distance( netPoint + netGrid[gridIndex], player.transform.position ) < Vector3.Distance( netStandPos, player.transform.position ) )

							{

								netStandPos = netPoint + netGrid[gridIndex];

							}

							gridIndex++;

						}

						if ( tappedBug != Vector3.zero )

						{

							initiateNet();

							playerOPC.setTargetReached();

						}

						else

						{

							enableGreenMarker( hitPoint, 0f, true, 1f );

							initMarkers( player.transform.position, hitPoint );

							Debug.Log( "VT: mpw 4" );

							if ( runWithTools )

							{

								playerOPC.speed = 12f;

								playerOPC.playershouldrun = true;

								playerOPC.playerWasRunning = true;

							}

							makePlayerWalkTo( netStandPos, true );

							netPending = true;

						}

						distanceMoveWithNet = false;

						checkDoubleTapHold = false;

						checkDoubleTap = 0;

					}

					else

					{

						// A double tap with no tool simply turns the walk into a run at speed 12.
						playerOPC.speed = 12f;

						playerOPC.playershouldrun = true;

						playerOPC.playerWasRunning = true;

					}

				}

			}

			else

			{

				playertappedonce = true;

			}

			// After a double tap, doubleclicktime is moved 2 seconds back so that a third quick
			// tap is not taken as another double tap. Every processed tap restarts runtime at 0.3
			// seconds.
			if ( doubleTapped )

			{

				doubleclicktime = Time.time - 2f;

			}

			else

			{

				doubleclicktime = Time.time;

			}

			runtime = Time.time + 0.3f;

		}

		// While the swingnet animation is playing, playertappedonce is left set, so a pending
		// single tap is resolved only once the swing ends. For net type 4, the player keeps
		// turning toward netDirection unless something has been caught or swiped.
		if ( playerOPC.cg != null && playerOPC.cg.GetComponent<Animation>()[ "swingnet" ].enabled )

		{

			if ( netType == 4 )

			{

				if ( holdButterflyCaught >= 0 || butterflySwiped >= 0 || capturedSomething )

				{

					temp = 0;

				}

				else

				{

					playerOPC.RotateTowards2( netDirection, 10f );

				}

			}

		}

		else if ( playertappedonce )

		{

			// hitPoint is where the tap ray meets the ground plane, lifted to the player's height.
			// temp starts at 1 and is set to 0 by the first test that claims the tap. Because this
			// is an else-if chain, the order decides priority: for example, a seat tap wins over
			// plant gathering.
			if ( groundPlane.Raycast( mouseRay, out rayDistance ) )

			{

				hitPoint = mouseRay.GetPoint( rayDistance );

				hitPointOriginal = hitPoint;

				temp = 1;

				netPending = false;

				hitPoint.y = player.transform.position.y;

				if ( tfc.placingFeature || tfc.demolishingFeature || targetWithShovel || targetWithPlant )

				{

					temp = 0;

				}

				else if ( playerPlanting )

				{

					temp = 0;

				}

				else if ( playerFertilizing && playerFertilizingPhase > 2 )

				{

					temp = 0;

				}

				else if ( playerGatheringPlant && playerGatheringPlantPhase >= 2 )

				{

					temp = 0;

				}

				else if ( playerGatheringVeg && playerGatheringVegPhase >= 2 )

				{

					temp = 0;

				}

				else if ( playerGatheringObject && playerGatheringObjectPhase >= 2 )

				{

					temp = 0;

				}

				else if ( playerFillingHole && playerHoleFillingPhase >= 2 )

				{

					temp = 0;

				}

				else if ( testTapOnSeat() )

				{

					temp = 0;

				}

				else if ( cpc.testTapOnCapitalProjects() )

				{

					temp = 0;

				}

				else if ( testTapOnOtherPlayer() )

				{

					// When another character was targeted, hitPoint moves to that character's
					// position.
					if ( otherCharacterTargeted >= 0 )

					{

						hitPoint = otherCharacters[ otherCharacterTargeted ].transform.position;

					}

					temp = 0;

				}

				else if ( testTapOnAdoptionWoman() )

				{

					hitPoint = adoptionWoman.transform.position;

					temp = 0;

				}

				else if ( testPlantGathering( hitPoint ) )

				{

					temp = 0;

				}

				else if ( testVegGathering( hitPoint ) )

				{

					temp = 0;

				}

				else if ( testPlantWatering( hitPoint ) )

				{

					temp = 0;

				}

				else if ( testMineralGathering( hitPoint ) )

				{

					temp = 0;

				}

				else if ( testGarbageGathering( hitPoint ) )

				{

					temp = 0;

				}

				else if ( testObjectGathering( hitPoint ) )

				{

					temp = 0;

				}

				else

				{

					if ( isInside && ( insideRoomID == 0 || insideRoomID == PlayerBehaviourScript.ROOMIDS.NPC_ROOM ) && testInteractWithFurniture() )

					{

						temp = 0;

					}

					else if ( testDoors( hitPoint ) || ( playerEntersHousePhase > 2 && playerEntersHousePhase <= 7 || playerEntersHousePhase > 11 ) )

					{

						temp = 0;

					}

					else if ( isInside && insideRoomID == PlayerBehaviourScript.ROOMIDS.GENERAL_STORE && hitPoint.z > 205f )

					{

						temp = 0;

					}

					else if ( testTapOnAdoptedChild() )

					{

						temp = 0;

					}

				}

				// An unclaimed tap is clamped to the play limits and then snapped to the grid. For
				// example, x = 250 with playerrightlimit 200 becomes 200 before snapping.
				if ( temp != 0 )

				{

					if ( hitPoint.x < playerleftlimit )

					{

						hitPoint.x = playerleftlimit;

					}

					if ( hitPoint.x > playerrightlimit )

					{

						hitPoint.x = playerrightlimit;

					}

					if ( hitPoint.z < playerbacklimit )

					{

						hitPoint.z = playerbacklimit;

					}

					if ( hitPoint.z > playerforwardlimit )

					{

						hitPoint.z = playerforwardlimit;

					}

					Vector3 gridPos = getGridPos( hitPoint );

					hitPoint.x = gridPos.x;

					hitPoint.z = gridPos.z;

					// At sitting phase 3 or higher, the tap only stands the player up and ends the
					// frame, with no walk.
					if ( playerSitDown >= 3 )

					{

						if ( isInside && insideRoomID == PlayerBehaviourScript.ROOMIDS.TOWN_HALL )

						{

							endPlayerSitDown( false );

						}

						else

						{

							endPlayerSitDownGeneral( false );

						}

						return;

					}

					// A hand-over in phase 1 that the player started is cancelled by walking away,
					// along with its speech dialog and UI.
					if ( npcTarget != null && objectHandOver && handOverPhase == 1 && handOverFrom == player )

					{

						objectHandOver = false;

						turnOffSpeechDialog( false );

						hudcontrol.closeTheUI();

					}

					// An accepted walk tap cancels seating, house entry, and any planting,
					// fertilizing, gathering and hole-filling state.
					playerSitDown = 0;

					smoothCameraSpeed = 0.5f;

					cic.openCurtains = false;

					playerEntersHousePhase = 0;

					playerOPC.pathControllerActive = true;

					Debug.Log( "VT: Player enters house reset!" );

					playerOPC.ignoreIdle = false;

					if ( playerFertilizing )

					{

						int iconIndex = 0;

						while ( iconIndex < 7 )

						{

							hudcontrol.disableSelectedIcon( HUDControl.UIObjectID.GARDENING, iconIndex, 0 );

							iconIndex++;

						}

					}

					goingToBed = false;

					goingToOpenSomething = false;

					doorArrow.transform.position = offscreen;

					playerPlanting = false;

					playerFertilizing = false;

					playerGatheringPlant = false;

					playerGatheringVeg = false;

					playerGatheringObject = false;

					playerFillingHole = false;

					playerOPC.noTurn = false;

					distanceMoveWithNet = false;

					// With a tool, the tap does not move the player at once. It locks turning and
					// arms checkDoubleTap 0.25 seconds ahead, so a second tap can still become a
					// tool action. Without a tool, the walk starts immediately.
					if ( playerHasMachete )

					{

						playerOPC.noTurn = true;

						checkDoubleTap = Time.time + 0.25f;

						machetePending = false;

					}

					else if ( playerHasShovel )

					{

						playerOPC.noTurn = true;

						shovelDir = hitPoint - player.transform.position;

						checkDoubleTap = Time.time + 0.25f;

						digPending = false;

					}

					else if ( playerHasPickaxe || playerHasAxe )

					{

						playerOPC.noTurn = true;

						checkDoubleTap = Time.time + 0.25f;

						pickaxePending = false;

						axePending = false;

					}

					else

					{

						playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.IDLE;

						if ( !makePlayerWalkTo( hitPoint, true ) ) { }

						Debug.Log( "VT: mpw 5" );

					}

					// The marker appears only when a path was found. Tool taps remove existing
					// markers and pass 0.25 as the second argument instead of drawing a route with
					// initMarkers.
					if ( !playerOPC.noPathFound )

					{

						if ( playerHasNet || playerHasShovel || playerHasMachete || playerHasPickaxe || playerHasAxe )

						{

							removeMarkers();

							enableGreenMarker( hitPoint, 0.25f, false, 1f );

						}

						else

						{

							enableGreenMarker( hitPoint, 0f, false, 1f );

							initMarkers( player.transform.position, hitPoint );

						}

					}

				}

			}

			playertappedonce = false;

		}

		// Each tool repeats this check. Once the 0.25-second window passes without a double tap,
		// with turning still locked and the animation type's numeric value at most 8, the delayed
		// walk to hitPoint starts and the timer is cleared.
		if ( playerHasShovel && checkDoubleTap > 0f && Time.time >= checkDoubleTap && ( int )playerOPC.playerAnimationType <= 8 && playerOPC.noTurn )

		{

			playerOPC.noTurn = false;

			Debug.Log( "VT: mpw 6" );

			makePlayerWalkTo( hitPoint, true );

			checkDoubleTap = 0;

		}

		if ( playerHasMachete && checkDoubleTap > 0f && Time.time >= checkDoubleTap && ( int )playerOPC.playerAnimationType <= 8 && playerOPC.noTurn )

		{

			playerOPC.noTurn = false;

			Debug.Log( "VT: mpw 66" );

			makePlayerWalkTo( hitPoint, true );

			checkDoubleTap = 0;

		}

		if ( playerHasPickaxe && checkDoubleTap > 0f && Time.time >= checkDoubleTap && ( int )playerOPC.playerAnimationType <= 8 && playerOPC.noTurn )

		{

			playerOPC.noTurn = false;

			Debug.Log( "VT: mpw 7" );

			makePlayerWalkTo( hitPoint, true );

			checkDoubleTap = 0;

		}

		if ( playerHasAxe && checkDoubleTap > 0f && Time.time >= checkDoubleTap && ( int )playerOPC.playerAnimationType <= 8 && playerOPC.noTurn )

		{

			playerOPC.noTurn = false;

			Debug.Log( "VT: mpw 8" );

			makePlayerWalkTo( hitPoint, true );

			checkDoubleTap = 0;

		}

		// Once runtime has passed: if the player is not running, cameraFollowingRun is cleared
		// each frame and runtime is left set; if the player is running, runtime is zeroed.
		if ( runtime > 0f )

		{

			if ( runtime < Time.time && !playerOPC.playershouldrun )

			{

				cameraFollowingRun = false;

			}

			else if ( runtime < Time.time )

			{

				runtime = 0f;

			}

		}

		if ( followPlayer )

		{

			makeCameraFollowPlayer( 1f );

		}

		// The marker hides itself within 2 units of the player. Its texture index is 2 for an axe
		// aimed at a tree, 1 while running and 0 otherwise. It spins 5 degrees per frame, and its
		// arrow bobs by sin of greenMarkerBob in degrees times 0.5. At 10 degrees per frame, one
		// bob takes 36 frames.
		if ( greenMarker.activeSelf )

		{

			if ( Vector3.Distance( greenMarker.transform.position, player.transform.position ) < 2f )

			{

				disableGreenMarker();

			}

			if ( playerHasAxe && treeTargetedWithAxe )

			{

				greenMarkerArrow.GetComponent<MeshRenderer>().material.mainTexture = greenMarkerTextures[ 2 ];

			}

			else if ( playerOPC.playerAnimationType == ObjectPathController.animationType.RUN )

			{

				greenMarkerArrow.GetComponent<MeshRenderer>().material.mainTexture = greenMarkerTextures[ 1 ];

			}

			else

			{

				greenMarkerArrow.GetComponent<MeshRenderer>().material.mainTexture = greenMarkerTextures[ 0 ];

			}

			greenMarker.transform.Rotate( 0f, 0f, -5f );

			Vector3 arrowPos = greenMarkerArrow.transform.position;

			arrowPos.y = greenMarkerArrowYPos + Mathf.Sin( ( float )greenMarkerBob * 0.017453292f ) * 0.5f;

			greenMarkerArrow.transform.position = arrowPos;

			greenMarkerBob += 10f;

		}

		else if ( greenMarkerEnableDelay > 0f && Time.time > greenMarkerEnableDelay )

		{

			enableGreenMarker( Vector3.zero, -1f, false, 1f );

		}

		// Drag momentum moves the camera focus and decays by 0.9 each frame. After 10 frames about
		// 35% of it is left.
		if ( dragMap )

		{

			cameraFocus.x -= cameraxmomentum;

			cameraFocus.z -= camerazmomentum;

			testCameraLimits();

			cameraxmomentum *= 0.9f;

			camerazmomentum *= 0.9f;

		}

		Vector3 cameraPos = cameramainpos;

		maincamera.transform.position = cameraPos;

		// Above height 100, plant objects are hidden once, on the frame altitudeCull turns on;
		// this is skipped under autoZoom. Dropping back down re-enables every existing plant
		// object once.
		if ( cameraPos.y > 100f )

		{

			if ( !altitudeCull && !autoZoom )

			{

				for ( int plantIndex = 0; plantIndex < plantControl.totalPlants; plantIndex++ )

				{

					if ( plantControl.plantObject[ plantIndex ] != null )

					{

						plantControl.plantObject[ plantIndex ].SetActive( false );

					}

				}

			}

			altitudeCull = true;

		}

		else

		{

			if ( altitudeCull )

			{

				for ( int plantIndex = 0; plantIndex < plantControl.totalPlants; plantIndex++ )

				{

					if ( plantControl.plantObject[ plantIndex ] != null )

					{

						plantControl.plantObject[ plantIndex ].SetActive( true );

					}

				}

			}

			altitudeCull = false;

		}

		// Above height 50, clip planes span 50 to maxAltitude + 40 and the player locator toggles
		// every 0.5 seconds. Lower down, clip planes span 5 to 200 and the locator is hidden.
		if ( cameraPos.y > 50f )

		{

			maincamera.farClipPlane = maxAltitude + 40f;

			maincamera.nearClipPlane = 50f;

			if ( Time.time > playerLocatorFlash )

			{

				playerLocator.SetActive( !playerLocator.activeSelf );

				playerLocatorFlash = Time.time + 0.5f;

			}

		}

		else

		{

			maincamera.farClipPlane = 200f;

			maincamera.nearClipPlane = 5f;

			playerLocator.SetActive( false );

		}

		doWeather();

		testHouseCompletion();

		doRandomGrassGrowing();

		treeControl.updateTrees();

		updateDroppedObjects();

		updateCelebrations();

		holidayControl.updateHolidayEvents();

		setLightingForTimeOfDay();

		drawMarkers();

		updateFinderArrow();

		Vector3 leftEdge = Vector3.zero;

		Vector3 rightEdge = Vector3.zero;

		leftEdge.y = 2.3f;

		rightEdge.y = 2.3f;

		leftEdge.x = -200f;

		leftEdge.z = 0f;

		rightEdge.z = 200f;

		rightEdge.z = 0f;

		// userTappedUI is set by the drag-and-drop handling above and cleared here at the end of
		// each frame.
		userTappedUI = false;

		// On the first frame nextNewTown is set 5 seconds ahead, and from then on it moves forward
		// 5 seconds whenever it passes.
		if ( nextNewTown == 0f )

		{

			nextNewTown = Time.time + 5f;

		}

		if ( Time.time > nextNewTown )

		{

			nextNewTown = Time.time + 5f;

		}

		// Sound effects are unmuted and set to full volume once, after the HUD fade has reached
		// zero.
		if ( soundInit && hudcontrol.fading == 0 )

		{

			sfx.muteAllSoundFX( false );

			soundInit = false;

			sfx.setSoundVolume( sfx.maxSoundVolume );

			Debug.Log( "VT: Sound init" );

		}

		if ( smoothCameraStart )

		{

			smoothCameraToNormalPosition = true;

			smoothCameraStart = false;

		}

		getTownBeauty();

		if ( !isInside )

		{

			if ( PreviewLabs.PlayerPrefs.GetBool( "VerifyEvent" ) )

			{

			}

		}

		// Saving runs only once the game is loaded. For 130 seconds after a successful restore,
		// testForExternalPlay is held false before checkForExternalGame runs.
		if ( loaded )

		{

			handleSaveGame();

			if ( checkExternalPlayTime > Time.time )

			{

				testForExternalPlay = false;

			}

			checkForExternalGame();

		}

		// The quit request waits until quitGameTime has passed.
		if ( quitGame && quitGameTime < Time.time )

		{

			Debug.Log( "VT: APPLICATION QUIT" );

			Application.Quit();

		}

	}

}

/*
 * Manages the player's scene state. It switches the scene from an interior back to the town, and
 * walks the player to a sitting spot, seats them and stands them up again. It finds paths for
 * player moves, crossing the bridge when needed, and it handles door and window highlighting, the
 * ambient lighting mode and the camera pitch. The sitting logic centres on the shared
 * playerSitDown stage counter. The init or testTapOnSeat methods set it to 1, the do methods
 * advance it one step per call, and the end methods move it to the standing-up stages. The do
 * methods therefore have to be called repeatedly for their 0.5-second timers to run out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/* This is the primary controller/manager of the game */
public partial class PlayerBehaviourScript : MonoBehaviour
{
    #region Enable section methods

    /// <summary>
    /// Restores the town view. It activates the town and plants, hides the current interior and
    /// every non-null object in the four room-object rows, resets NPCs that are away from home, and
    /// applies the town movement, camera and zoom limits.
    /// </summary>
    private void enableExterior()
    {
        // Town
        thetown.SetActive(true);
        theBorder.SetActive(true);
        thetown.GetComponent<TownGeneration>().turnOnAllTown();

		// Turn off the interior
		interiors [(int)insideRoomID].SetActive (false);

		// Each of the four rows holds totalRoomObjects[t] entries. Null slots are skipped rather
		// than ending the row.
		for (int t = 0; t < 4; t++) {
			for (int i = 0; i < totalRoomObjects [t]; i++) {
                if (roomObjects [t, i] == null)
                    continue;
                roomObjects [t, i].SetActive (false);
			}
		}

        // Only the first totalPlants slots are reactivated, and empty slots are skipped.
        for (int v = 0; v < plantControl.totalPlants; v++) {
            if (plantControl.plantObject[v] != null) {
                plantControl.plantObject[v].SetActive(true);
            }
        }

        // Sky
        horizonSky.SetActive(true);

        // Yellow flower petals
        blowingLeaves.SetActive(true);

        // Sfx
        sfx.setExteriorSound();

        // Vars
        isInside = false;
        // Clearing dragMap makes makeCameraLookAtPlayer aim at the player again instead of at
        // cameraFocus.
        dragMap = false;

        // Players light
        setAmbientLightOnly(false);

        // Other character's defaults
        for (int c = 0; c < totalNPCs; c++) {
            // NPCs at home are left alone. Away NPCs get their animations reset, and all of them
            // except those working on a capital project also lose their ready flag.
            if (!otherCharacters[c].GetComponent<NPCControl>().atHome) {
                otherCharacters[c].GetComponent<NPCControl>().resetAnimations = true;
                if (otherCharacters[c].GetComponent<NPCControl>().currentBehaviour != NPCControl.behaviours.WORKONCAPITALPROJECT)
                    otherCharacters[c].GetComponent<NPCControl>().ready = false;
            }
        }

        // Player and camera limits
        setPlayerLimits(townPlayerLimits, 0.0f, 0.0f);
        setCameraLimits(townCameraLimits, 0.0f, 0.0f);
        // The town zoom range is 5 to 25. The door list that follows is gathered only now, after
        // the town was activated above, because FindGameObjectsWithTag returns only active
        // objects. highlightDoor indexes into that array.
        pinchZoomLimitOut = 25.0f;
        pinchZoomLimitIn = 5.0f;

        // Doors
        doors = GameObject.FindGameObjectsWithTag("Door");

        // Weather
        doWeather();

        // Debug
        Debug.Log("Exterior enabled");
    }

    #endregion

    #region Player sitting down methods

    #region After Tapping Play Shadow

    /// <summary>
    /// Starts the walk to a fixed sit point whose final stage opens the town hall menu. If the
    /// player is already seated (stage 5 or more), it only reopens the menu. Stages 1 to 4 mean the
    /// walk or the sit is in progress, so the tap is ignored.
    /// </summary>
    private void initPlayerSitDown(Vector3 sdPoint)
    {
        if (playerSitDown >= 5)
        {
            hudcontrol.activateTownHallMenu();
            return;
        } else if (playerSitDown > 0)
            return;
        playerSitDown = 1;
        // playerSitDown is already 1 here, so makePlayerWalkTo's check for stage 3 or more does
        // not cancel this new sit.
        makePlayerWalkTo(sdPoint, true);
        sitDownPoint = sdPoint;
        enableGreenMarker(sdPoint, 0.0f, true, 1.0f);
        initMarkers(player.transform.position, sdPoint);
    }

    /// <summary>
    /// Advances the town-hall sit by one stage per call. Stage 5 (seated) has no case, so nothing
    /// happens until endPlayerSitDown moves the counter to 6.
    /// </summary>
    private void doPlayerSitDown()
    {
        switch (playerSitDown)  {
            case 1:
                // Wait until player is near, then enter sit down mode
                if (Vector3.Distance(player.transform.position, sitDownPoint) < 1.5f) {
                    playerSitDown = 2;
                    // The 2-unit z shift is undone by the minus 2 in endPlayerSitDown, so the
                    // player stands up at the point they walked to.
                    sitDownPoint.z += 2.0f;
                }
                break;
            case 2:
                playerOPC.forceStop = true;
                ((Component)playerOPC.cg).GetComponent<Animation>().CrossFade("idlemove");
                playerSitDown = 3;
                rTimeSD = Time.time + 0.5f;
                break;
            case 3:
                playerOPC.RotateTowards2(new Vector3(0.0f, 0.0f, -1.0f), 5.0f);
                ((Component)playerOPC.cg).GetComponent<Animation>().CrossFade("idlemove");
                // Each call covers 10% of the remaining gap, for example 1.0 to 0.9 to 0.81. After
                // 0.5 seconds the position snaps exactly onto the point.
                player.transform.position = Vector3.Lerp(player.transform.position, sitDownPoint, 0.1f);
                if (Time.time > rTimeSD) {
                    player.transform.position = sitDownPoint;
                    playerSitDown = 4;
                    playerOPC.cg.initSitDown();
                    rTimeSD = Time.time + 0.5f;
                }
                break;
            case 4:
                if (Time.time > rTimeSD) {
                    player.transform.position = sitDownPoint;
                    playerSitDown = 5;
                    hudcontrol.activateTownHallMenu();
                }
                break;
            // Stage 6 waits until the character's own sitDown value reaches 3, meaning the
            // stand-up finished, before the state is cleared.
            case 6:
                if (playerOPC.cg.sitDown == 3)
                    finishPlayerSitDown();
                break;
        }
    }

    // Tap to get up or when "Town" is selected from Town Hall menu and when an event has been clicked
    private void endPlayerSitDown(bool quick)
    {
        // Stands the player up from a town-hall sit. quickSit is stored and the player's target is
        // marked reached even when the call then returns early.
        quickSit = quick;

        playerOPC.setTargetReached();

        // Stage 6 or more means a stand-up is already under way, so repeated taps do nothing.
        if (playerSitDown >= 6)
            return;
        // From stage 3 on, the player is at or near the seat. The seat offset is removed, y is set
        // to 0.2, and the character's stand-up is started by setting sitDown to 2. Earlier stages
        // had not sat down yet, so they finish immediately.
        if (playerSitDown >= 3) {
            sitDownPoint.z -= 2.0f;
            sitDownPoint.y = 0.2f;
            player.transform.position = sitDownPoint;
            playerOPC.cg.actionMod = CharacterGeneration.actionMods.SITDOWN;
            playerOPC.cg.sitDown = 2;
            playerSitDown = 6;
            Debug.Log("VT: sitdown reset at >= 3");
            // A quick stand runs one stage-6 step at once. That step finishes only if the
            // character already reports sitDown 3.
            if (quick)
                doPlayerSitDown();
        } else
            finishPlayerSitDown();
    }

    /// <summary>
    /// The stage counter is reset before the null checks, so the state clears even when the player
    /// controller or its cg is missing.
    /// </summary>
    private void finishPlayerSitDown()
    {
        playerSitDown = 0;
        if (playerOPC == null)
            return;
        if (playerOPC.cg == null)
            return;
        playerOPC.cg.sitDown = 0;
        playerOPC.cg.actionMod = CharacterGeneration.actionMods.NONE;
        playerOPC.pathControllerActive = true;
    }

    #endregion

    #region After Tapping Second Option and Resulting Path
    /// <summary>
    /// Handles a tap that may target a seat. It returns true if the tap was used, either to start a
    /// sit or, indoors, to advance the going-to-bed phase, and false if nothing sittable was hit.
    /// It refuses while a sit is active or a speech dialog is open.
    /// </summary>
    private bool testTapOnSeat()
    {
        int i, j;
        int indexID = 0;
        int benchIndex = -1;
        int lakeBenchIndex = -1;
        string stemp = string.Empty;

        if (playerSitDown > 0)
            return false;
        if (speechDialogOn)
            return false;

        if (isInside) {
            // While going to bed, every indoor tap is consumed. Only phase 2 moves on, to phase 3.
            if (goingToBedPhase > 0) {
                if (goingToBedPhase == 2) {
                    goingToBedPhase = 3;
                }
                return true;
            }

            j = 0;
            if (isInside) {
                // Only the player's room and NPC rooms are searched, and only row 0 of
                // roomObjects, within 2 units of the tap.
                if (insideRoomID == ROOMIDS.ROOM || insideRoomID == ROOMIDS.NPC_ROOM) {
                    for (i = 0; i < totalRoomObjects[0]; i++) {
                        if (roomObjects[j, i] == null)
                            continue;
                        if (testTapOnObject(roomObjects[j, i].transform.position, 2.0f) != -1.0f) {
                            Debug.Log("VT: Tapped on seat inside");
                            stemp = roomObjects[j, i].name;
                            // Furniture objects are named like "Furniture12(Clone)". Stripping
                            // both parts leaves "12", which is parsed as the furniture catalogue
                            // index. A name that does not parse gives -1 and is skipped.
                            if (stemp.Contains("Furniture")) {
                                stemp = stemp.Replace("Furniture", string.Empty);
                                stemp = stemp.Replace("(Clone)", string.Empty);
                                Debug.Log("VT: fname = " + stemp);
                                if (!int.TryParse(stemp, out indexID))
                                    indexID = -1;
                                // An object counts as a seat when its catalogue name contains
                                // Sofa, Stool, Chair, Armchair or Couch. The first match wins, and
                                // indexID keeps that seat's index for the geometry below.
                                if (indexID != -1) {
                                    // Chairs // 
                                    if (townFeatureUI.getFurnitureItemName(indexID).Contains("Sofa") || townFeatureUI.getFurnitureItemName(indexID).Contains("Stool")
                                        || townFeatureUI.getFurnitureItemName(indexID).Contains("Chair")|| townFeatureUI.getFurnitureItemName(indexID).Contains("Armchair")
                                        || townFeatureUI.getFurnitureItemName(indexID).Contains("Couch")) {
                                        benchIndex = i;
                                        benchToSitOnObject = roomObjects[j, i];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (benchIndex == -1) {
                return false;
            }
        } else {
            // Outside
            for (i = 0; i < generatedTown.benches.Length; i++) {
                // Ordinary benches are tested first, within 3 units. Lake benches are checked only
                // if no ordinary bench was hit.
                if (testTapOnObject(generatedTown.benches[i].transform.position, 3.0f) != -1.0f) {
                    benchIndex = i;
                    break;
                }
            }
            if (benchIndex == -1) {
                for (i = 0; i < generatedTown.lakeBenches1.Length; i++) {
                    if (testTapOnObject(generatedTown.lakeBenches1[i].transform.position, 3.0f) != -1.0f) {
                        // A lake bench north of z = 0 cannot be used until the bridge is fixed.
                        // Breaking here leaves lakeBenchIndex at -1, so the method returns false.
                        if (generatedTown.lakeBenches1[i].transform.position.z > 0.0f && !bridgeIsFixed) {
                            break;
                        }
                        lakeBenchIndex = i;
                        break;
                    }
                }
                if (lakeBenchIndex == -1) {
                    return false;
                }
            }
        }

        Debug.Log("VT: Player tapped on bench " + benchIndex);

        Vector3 benchPosition;
        float ang, orighypot, hypot;
        Vector3 legVec;
        float originalBenchTiltAngle;
        float playerTiltAngleMod = 1.0f;
        float playerBenchPosMod = 1.0f;

        if (isInside) {
            legVec = roomObjects[0, benchIndex].transform.position;
            legVec.y = 0.15f;
            // Gothic chairs face y minus 90 degrees and other Gothic seats y plus 90. All
            // remaining seats use minus 90.
            if (townFeatureUI.getFurnitureItemName(indexID).Contains("Gothic")) {
                if (townFeatureUI.getFurnitureItemName(indexID).Contains("Chair"))
                    originalBenchTiltAngle = roomObjects[0, benchIndex].transform.rotation.eulerAngles.y - 90.0f;
                else
                    originalBenchTiltAngle = roomObjects[0, benchIndex].transform.rotation.eulerAngles.y + 90.0f;
            } else // Sofa //
                originalBenchTiltAngle = roomObjects[0, benchIndex].transform.rotation.eulerAngles.y - 90.0f;

            float tempTilt = 0f;
            // The direction vector has length 2, so the 0.5 and 1.2 factors place the pre-sit
            // point 1 unit and the walk target 2.4 units from the seat centre. For example, at an
            // angle of 0, ang = 2 and hypot = 0, giving x + 1 and x + 2.4.
            ang = Mathf.Cos((originalBenchTiltAngle + tempTilt) * Mathf.Deg2Rad) * 2.0f;
            hypot = Mathf.Sin( (originalBenchTiltAngle + tempTilt) * Mathf.Deg2Rad) * 2.0f;

            // Indoors the player sits on the seat centre itself, at y 0.15. Unlike outdoors, no
            // green marker is shown.
            playerSitDownPos = legVec;
            playerPreSitDownPos = legVec;
            playerPreSitDownPos.x += ang * 0.5f;
            playerPreSitDownPos.z -= hypot * 0.5f;

            legVec.x += ang * 1.2f;
            legVec.z -= hypot * 1.2f;

            playerBenchPos = legVec;
            Debug.Log("VT: playerbenchpos = " + playerBenchPos);
            playerSitDown = 1;
            makePlayerWalkTo(playerBenchPos, true);
            sitDownPoint = playerBenchPos;
            return true;
        }

        if (benchIndex >= 0) {
            benchPosition = generatedTown.benches[benchIndex].transform.position;
            legVec = benchPosition;
            legVec.y = 0.15f;
            // Ordinary benches use their own yaw. Chairs pull the sit point in (factor 0.2) and
            // push the walk target out (factor 1.5).
            originalBenchTiltAngle = generatedTown.benches[benchIndex].transform.rotation.eulerAngles.y;
            if (generatedTown.benches[benchIndex].name.Contains("Chair")) {
                playerTiltAngleMod = 0.2f;
                playerBenchPosMod = 1.5f;
            }
        } else {
            benchPosition = generatedTown.lakeBenches1[lakeBenchIndex].transform.position;
            legVec = benchPosition;
            legVec.y = 0.15f;
            // Lake benches are offset by 90 degrees, and their factor of 0 puts the sit point
            // right on the bench centre.
            originalBenchTiltAngle = generatedTown.lakeBenches1[lakeBenchIndex].transform.rotation.eulerAngles.y
                - 90.0f;
            playerTiltAngleMod = 0.0f;
        }

        // 0.017453292 converts degrees to radians, so (ang, orighypot) is a unit direction.
        ang = Mathf.Cos(originalBenchTiltAngle * 0.017453292f) * 1.0f;
        orighypot = Mathf.Sin(originalBenchTiltAngle * 0.017453292f) * 1.0f;

        playerSitDownPos = legVec;
        playerPreSitDownPos = legVec;
        // The sit point lies on the opposite side from the pre-sit and walk points. For a plain
        // bench at yaw 0, it is sit at x minus 1, pre-sit at x + 0.5 and walk target at x + 1.2. A
        // chair's walk target is 1.8 units out.
        playerSitDownPos.x -= ang * 1.0f * playerTiltAngleMod;
        playerSitDownPos.z += orighypot * 1.0f * playerTiltAngleMod;
        playerPreSitDownPos.x += ang * 0.5f;
        playerPreSitDownPos.z -= orighypot * 0.5f;
        legVec.x += ang * 1.2f * playerBenchPosMod;
        legVec.z -= orighypot * 1.2f * playerBenchPosMod;

        playerBenchPos = legVec;
        Debug.Log("VT: playerbenchpos sit outside = " + playerBenchPos);
        playerSitDown = 1;
        makePlayerWalkTo(playerBenchPos, true);
        sitDownPoint = playerBenchPos;
        enableGreenMarker(benchPosition, 0.0f, true, 1.0f);
        initMarkers(player.transform.position, benchPosition);

        return true;
    }

    /// <summary>
    /// Advances a bench or indoor-seat sit by one stage per call. Stage 5 is seated and idle.
    /// Stages 6 and 7 handle standing up after endPlayerSitDownGeneral.
    /// </summary>
    private void doPlayerSitDownGeneral()
    {
        switch (playerSitDown)
        {
            case 1:
                // Wait until player is near, then enter sit down mode
                if (Vector3.Distance(player.transform.position, sitDownPoint) < 2.0f) {
                    playerSitDown = 2;
                    Debug.Log("VT: sit down 2");
                }
                break;
            case 2:
                playerOPC.forceStop = true;
                ((Component)playerOPC.cg).GetComponent<Animation>().CrossFade("idlemove");
                playerSitDown = 3;
                rTimeSD = Time.time + 0.5f;
                break;
            case 3:
                // The vector points from the seat to the player, so the player turns with their
                // back to the seat before sitting.
                Vector3 fVec = player.transform.position - playerSitDownPos;
                playerOPC.RotateTowards2(fVec, 5.0f);
                player.transform.position = Vector3.Lerp(player.transform.position, playerPreSitDownPos, 0.1f);
                ((Component)playerOPC.cg).GetComponent<Animation>().CrossFade("idlemove");
                if (Time.time > rTimeSD) {
                    // When the 0.5-second timer ends, only one 20% step is taken toward the seat.
                    // Stage 4 then keeps closing the gap by 20% per call and snaps onto the seat
                    // when the next 0.5-second timer ends.
                    player.transform.position = Vector3.Lerp(player.transform.position, playerSitDownPos, 0.2f);
                    playerSitDown = 4;
                    playerOPC.cg.initSitDown();
                    rTimeSD = Time.time + 0.5f;
                }
                break;
            case 4:
                player.transform.position = Vector3.Lerp(player.transform.position, playerSitDownPos, 0.2f);
                if (Time.time > rTimeSD) {
                    player.transform.position = playerSitDownPos;
                    playerSitDown = 5;
                    playerOPC.setTargetReached();
                }
                break;
            case 6:
                // A quick stand jumps straight to the walk-up point. A normal stand slides toward
                // it by 20% per call until the timer set in endPlayerSitDownGeneral runs out.
                if (quickSit) {
                    player.transform.position = sitDownPoint;
                    playerSitDown = 7;
                } else {
                    player.transform.position = Vector3.Lerp(player.transform.position, sitDownPoint, 0.2f);
                }
                if (Time.time > rTimeSD) 
                    playerSitDown = 7;
                break;
            case 7:
                // Stage 7 waits for the character's stand-up animation state to reach 3 before
                // clearing.
                if (playerOPC.cg.sitDown == 3) {
                    finishPlayerSitDownGeneral();
                }
                break;
        }
    }

    /// <summary>
    /// Starts standing up from a bench or indoor seat. Below stage 3 nothing changes, so an
    /// approach in stage 1 or 2 carries on. Stage 6 or more is already standing.
    /// </summary>
    private void endPlayerSitDownGeneral(bool quick)
    {
        quickSit = quick;

        Debug.Log("VT: Player stands up");
        if (playerSitDown >= 6)
            return;
        if (playerSitDown >= 3) {
            playerOPC.cg.actionMod = CharacterGeneration.actionMods.SITDOWN;
            playerOPC.cg.sitDown = 2;
            playerSitDown = 6;
            rTimeSD = Time.time + 0.5f;
            // A quick stand runs one stage-6 step immediately, which moves the counter to 7.
            // Finishing still needs a later call once cg.sitDown is 3.
            if (quick)
                doPlayerSitDownGeneral();
        }
    }

    private void finishPlayerSitDownGeneral()
    {
        // Unlike finishPlayerSitDown, there are no null checks here, so playerOPC and its cg must
        // exist.
        playerSitDown = 0;
        playerOPC.cg.sitDown = 0;
        playerOPC.cg.actionMod = CharacterGeneration.actionMods.NONE;
        playerOPC.pathControllerActive = true;
    }
    #endregion
    #endregion

    #region Town, Indoor Room, Door, House Management

    #region Interior methods

    // Highlight the door
    private void highlightDoor(int i, bool highlight)
    {
        // Define variables
        int j;
        int k;
        // i indexes the doors array gathered in enableExterior. Every material of every child
        // MeshRenderer gets the highlight or the normal texture. Renderer.materials gives
        // per-renderer material instances, so only this door changes.
        MeshRenderer[] pgo = doors[i].GetComponentsInChildren<MeshRenderer>();

        for (j = 0; j < pgo.Length; j++)
        {
            for (k = 0; k < pgo[j].materials.Length; k++)
            {
                if (highlight)
                {
                    pgo[j].materials[k].SetTexture("_MainTex", doorHighlightTexture);
                }
                else
                {
                    pgo[j].materials[k].SetTexture("_MainTex", doorNormalTexture);
                }
            }
        }
    }

    // Light the windows at night
    private void highlightWindows(bool on)
    {
        // Material slot 1 of each house is treated as the windows, and houses with fewer than two
        // materials are skipped. Night uses the vertex-coloured shader with windowsNightColor, and
        // day uses VertexLit with windowsDayColor.
        int i;
        if (on)
        {
            for (i = 0; i < houses.Length; i++)
            {
                if (houses[i].GetComponent<Renderer>().materials.Length < 2)
                    continue;

                houses[i].GetComponent<Renderer>().materials[1].shader = Shader.Find("Mobile/Vertex Colored");
                houses[i].GetComponent<Renderer>().materials[1].color = windowsNightColor;
            }
        } else
        {
            for (i = 0; i < houses.Length; i++)
            {
                if (houses[i].GetComponent<Renderer>().materials.Length < 2)
                    continue;

                houses[i].GetComponent<Renderer>().materials[1].shader = Shader.Find("Mobile/VertexLit");
                houses[i].GetComponent<Renderer>().materials[1].color = windowsDayColor;
            }
        }
    }

    // Snow on the houses in the winter
    private void snowHouse(bool on)
    {
        // For timeofday from 19 to 23 inclusive, the method returns before touching any house.
        if (timeofday >= 19 && timeofday <= 23) {
            return;
        }

        int i;
        if (on) {
            for (i = 0; i < houses.Length; i++) {
			}
        } else {
            for (i = 0; i < houses.Length; i++) {
            }
        }
    }

    // Set the players ambient light
    private void setAmbientLightOnly(bool on)
    {
        // Switching on gives full white ambient light, turns the sun lights off, whitens the eight
        // ground areas and all area 1 paving materials, and hides the interior light and the HUD
        // light dot.
        if (on)
        {
            RenderSettings.ambientLight = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            sunlights.SetActive(false);
            ambientLightOnly = true;
            area1Ground.GetComponent<Renderer>().material.color = Color.white;
            area2Ground.GetComponent<Renderer>().material.color = Color.white;
            area3Ground.GetComponent<Renderer>().material.color = Color.white;
            area4Ground.GetComponent<Renderer>().material.color = Color.white;
            area5Ground.GetComponent<Renderer>().material.color = Color.white;
            area6Ground.GetComponent<Renderer>().material.color = Color.white;
            area7Ground.GetComponent<Renderer>().material.color = Color.white;
            area8Ground.GetComponent<Renderer>().material.color = Color.white;
            int i, j;

            MeshRenderer[] pgo = area1Paving.GetComponentsInChildren<MeshRenderer>();

            for (i = 0; i < pgo.Length; i++)
            {
                for (j = 0; j < pgo[i].materials.Length; j++)
                {
                    pgo[i].materials[j].color = Color.white;
                }
            }
            interiorLight1.SetActive(false);
            hudcontrol.lightDot.enabled = false;
        }
        else
        {
            // Switching off restores 0.7 grey ambient light and the interior light. The sun lights
            // come back only when the player is outside.
            RenderSettings.ambientLight = new Color(0.7f, 0.7f, 0.7f, 1.0f);
            if (!isInside)
            {
                sunlights.SetActive(true);
            }
            ambientLightOnly = false;
            interiorLight1.SetActive(true);
        }
    }

    #endregion

    // Move
    public bool makePlayerWalkTo(Vector3 hitPoint, bool tellCantGoThere)
    {
        // Sends the player toward hitPoint and returns true only when a path is found. On the way
        // it cancels any sit, clears the NPC target and ends decorate mode in the player's room.
        Debug.Log("VT: Make Player Walk To " + hitPoint);

        pickLabel.gameObject.SetActive(false);
        pickCancelLabel.gameObject.SetActive(false);

        // Outdoor taps beyond x 150 and z 176 are refused outright.
        if (!isInside && hitPoint.x > 150 && hitPoint.z > 176) {
            return false;
        }

        // End Sit
        if(playerSitDown >= 3) {
            // A sit at stage 3 or later is ended with quick true, so the player snaps off the seat
            // before the new path starts.
            if(isInside)
                endPlayerSitDown(true);
            else
                endPlayerSitDownGeneral(true);
        }

        // On the first call during the tutorial, up to action point 20, the current target is left
        // alone and firstMPWT stays set. Otherwise the target is cleared and the first-call flag
        // drops.
        if (firstMPWT && mrsMottershead.tutorialOn && mrsMottershead.tutorialActionPoint <= 20) {
        } else {
            playerOPC.setTargetReached();
            firstMPWT = false;
        }

        // End NPC to bed
        npcTarget = null;

        // If in the player's room and decorating, reset decorate
        if (isInside && insideRoomID == ROOMIDS.ROOM) {
            endDecorateMode();
        }

        int i;

        // Marker locations
        Vector3 pos = Vector3.zero;
        Vector3 dims = Vector3.zero;
        dims.x = 2.0f;
        dims.z = 2.0f;

        // Path results
        testNoPath = true;

        // Setup character pathfinding 
        playerOPC.noPathFound = false;
        playerOPC.cg.enableRandomLook = false;

		bool checkNL = false;
		bool crossBridgeFromSouth = false;
		bool crossBridgeFromNorth = false;

        if (testTapOnNorthernLands(hitPoint))
            checkNL = true;

        Debug.Log("VT: Destination in Northern Lands " + checkNL);

        // While the bridge is broken, a tap in the Northern Lands is redirected to 8 units south
        // of bridgeStart, and that point is copied to hudcontrol.pbs.hitPoint.
        if(checkNL && !isInside && !bridgeIsFixed) {
            hitPoint = bridgeStart;
            hitPoint.z -= 8.0f;
            hudcontrol.pbs.hitPoint = hitPoint;
        } else if (Vector3.Distance(player.transform.position, bridgeCenter) > 50.0f) {
            // A bridge crossing is planned only when the player is more than 50 units from the
            // bridge centre and the start and destination are on different sides. Inside, no
            // crossing is planned.
            if (checkNL && !testTapOnNorthernLands(player.transform.position) && !isInside)
                crossBridgeFromSouth = true;
            if (!checkNL && testTapOnNorthernLands(player.transform.position) && !isInside)
                crossBridgeFromNorth = true;
        }

        // Node changes made below are saved here and undone by restoreNodes after pathfinding.
        // Each NPC's 2 by 2 area is marked on the graphs twice: first through the save variant for
        // every NPC, then through updateAllGraphs skipping NPCs within 2 units of the player. NPCs
        // standing exactly on hitPoint are skipped in both passes so the player can still reach
        // them.
        pfc.startNodeSave();// reset any node changes saved

        // Make any other npcs static
        for (i = 0; i < otherNPCs.Length; i++) {
            if (otherNPCs[i] == null)
                continue;
            if (otherNPCs[i] == playerOPC.gameObject)
                continue;
            if (hitPoint == otherNPCs[i].transform.position)
                continue;
            pos.x = otherNPCs[i].transform.position.x;
            pos.z = otherNPCs[i].transform.position.z;
            playerOPC.updateAllGraphsSave(pos, dims, false);
        }

        for (i = 0; i < otherNPCs.Length; i++)
        {
            if (otherNPCs[i] == null)
                continue;
            if (otherNPCs[i] == playerOPC.gameObject)
                continue;
            if (hitPoint == otherNPCs[i].transform.position)
                continue;

            pos.x = otherNPCs[i].transform.position.x;
            pos.z = otherNPCs[i].transform.position.z;
            // Skip characters right next to the player
            if (Vector3.Distance(pos, player.transform.position) < 2.0f)
                continue;
            playerOPC.updateAllGraphs(pos, dims, false, 1);
        }

        #region Pathfinding Process
        int result = -1;
        int pl1 = 0;
        // Each leg writes into pathBank starting at offset pl1. pl1 grows by twice the leg's step
        // count and is halved back at the end. For example, legs of 10, 5 and 7 steps use offsets
        // 0, 20 and 30, and the total 44 becomes a pathLength of 22.
        if (crossBridgeFromSouth) {
            result = pfc.FindPath(playerOPC.pathBank, playerOPC.pathLocation, playerOPC.pathLength, player.transform.position.x, player.transform.position.z, bridgeStart.x, bridgeStart.z, 0);
            pl1 += playerOPC.pathLength[0] * 2;
            result = pfc.FindPath(playerOPC.pathBank, playerOPC.pathLocation, playerOPC.pathLength, bridgeStart.x, bridgeStart.z, bridgeEnd.x, bridgeEnd.z, pl1);
            pl1 += playerOPC.pathLength[0] * 2;
            result = pfc.FindPath(playerOPC.pathBank, playerOPC.pathLocation, playerOPC.pathLength, bridgeEnd.x, bridgeEnd.z, hitPoint.x, hitPoint.z, pl1);
            pl1 += playerOPC.pathLength[0] * 2;
            playerOPC.pathLength[0] = pl1 / 2;
			Debug.Log ("VT: Needs to cross bridge from south");
			} else if (crossBridgeFromNorth) {
            result = pfc.FindPath(playerOPC.pathBank, playerOPC.pathLocation, playerOPC.pathLength, player.transform.position.x, player.transform.position.z, bridgeEnd.x, bridgeEnd.z, 0);
            pl1 += playerOPC.pathLength[0] * 2;
            result = pfc.FindPath(playerOPC.pathBank, playerOPC.pathLocation, playerOPC.pathLength, bridgeEnd.x, bridgeEnd.z, bridgeStart.x, bridgeStart.z, pl1);
            pl1 += playerOPC.pathLength[0] * 2;
            result = pfc.FindPath(playerOPC.pathBank, playerOPC.pathLocation, playerOPC.pathLength, bridgeStart.x, bridgeStart.z, hitPoint.x, hitPoint.z, pl1);
            pl1 += playerOPC.pathLength[0] * 2;
            playerOPC.pathLength[0] = pl1 / 2;
			Debug.Log ("VT: Needs to cross bridge from north");
        } else {
            result = pfc.FindPath(playerOPC.pathBank, playerOPC.pathLocation, playerOPC.pathLength, player.transform.position.x, player.transform.position.z, hitPoint.x, hitPoint.z);
        }
        #endregion

        pfc.restoreNodes();// return any changed nodes to their default value 1.0f

        Debug.Log("VT: Path result = " + result +" for hit point " + hitPoint);

        // Only a result of 1 counts as success. A result of 3 means the player is stuck: they are
        // moved to the nearest empty space and stopped. Any failure hides the marker and sets
        // noPathFound.
        if (result != 1) {
            Debug.Log("VT: No player path found from " + player.transform.position + " to " + hitPoint);
            if (result == 3) {
                Debug.Log("VT: PLAYER IS STUCK");
                player.transform.position = findNearestEmptySpaceForPlayer();
                playerOPC.setTargetReached();
            }
            playerOPC.noPathFound = true;
            disableGreenMarker();
            greenMarkerEnableDelay = 0.0f;
            return false;
        }

        // Set player target and reset movement
        playerOPC.pathTarget = hitPoint;
        playerOPC.playerTargetReached = false;

        // Reset camera
        cameraStartPos = cameramainpos;
        // The camera's z distance is reset to 1.5 times the main camera height.
        cameraZdistance = cameramainpos.y * 1.5f;

        followPlayer = true;
        playerOPC.forceStop = false;
        playerOPC.canMove = true;
        if (playerOPC.cg != null)
            ((Component)playerOPC.cg).GetComponent<Animation>().Stop("idlemove");
        // With the net, the speed follows the distance to playertarget divided by 4, clamped to
        // between 1 and 2. For example, 6 units gives 1.5, so a move speed of 3 and an animation
        // speed of 1.5. At 20 units it clamps to 2, giving speed 4.
        if (playerHasNet) {
            float dist = Vector3.Distance(playertarget.position, player.transform.position) / 4.0f;
            if (dist > 2.0f)
                dist = 2.0f;
            if (dist < 1.0f)
                dist = 1.0f;
            playerOPC.speed = dist * 2.0f;
            ((Component)playerOPC.cg).GetComponent<Animation>()["sneakupwithnet"].speed = dist;
        } else {
            playerOPC.speed = 5.0f;
        }
        // beginMove starts the movement, and double-tap testing is enabled for the new walk.
        playerOPC.beginMove = 1;
        playerOPC.testingDoubleTap = true;
        playerOPC.noTurn = false;

        return true;
    }

    #region Fallbacks and Failures

	private void setCameraAngle() {
		Quaternion quat = maincamera.transform.rotation;
		// The pitch depends on the camera height h. For h = 24, oppo = 22 and the angle is
		// atan2(24, 22) ≈ 47.5°. For h = 14, oppo = 19 and the angle is about 36.4°. Yaw and roll
		// are zero, and a lerp factor of 1 applies the result at once.
		float oppo = 22.0f - (24.0f - cameramainpos.y) * 0.3f;
		float angle = Mathf.Atan2 (cameramainpos.y, oppo) * Mathf.Rad2Deg;
		quat.eulerAngles = new Vector3(angle, 0, 0);
		maincamera.transform.rotation = Quaternion.Lerp(maincamera.transform.rotation,quat,1.0f);
	}

	/// <summary>
	/// Sets only the pitch. speed is the lerp fraction per call, from 0 (no change) to 1 (instant).
	/// </summary>
	private void setCameraAngleForPlayer(float angle, float speed) {
		Quaternion quat = maincamera.transform.rotation;
		float cangle = angle;
		quat.eulerAngles = new Vector3(cangle, 0, 0);
		maincamera.transform.rotation = Quaternion.Lerp(maincamera.transform.rotation,quat,speed);
	}

    // Camera
	private void makeCameraLookAtPlayer(float speed, float distz) {
		// Points the camera at the player, or at cameraFocus while dragging, placing or targeting.
		// It then keeps only the pitch of that look rotation, so yaw and roll are forced to zero.
		Quaternion quat = maincamera.transform.rotation;

		Vector3 newcamtarget;

		// Look at the camera focus while dragging the map or placing/targeting something
		if (dragMap || tfc.placingFeature || targetWithShovel || targetWithPlant) {
			newcamtarget = cameraFocus;
		} else {
			newcamtarget = player.transform.position;
            newcamtarget.y = 0.15f; // setting it so the height never changes
		}

		newcamtarget.y += 2.0f; // Looks better
		// distz shifts the look target along z, which changes the resulting pitch.
		newcamtarget.z += distz;
		maincamera.transform.LookAt(newcamtarget);

		float oppo = 30.0f;
        Quaternion quat2 = maincamera.transform.rotation;
        Vector3 cavec = quat2.eulerAngles;
        cavec.y = 0.0f;
        cavec.z = 0.0f;
		// While the camera is smoothing back and smoothCameraSpeed is below 2, the computed pitch
		// is replaced by smoothCameraAngle.
		if(smoothCameraToNormalPosition && smoothCameraSpeed < 2.0f)
			cavec.x = smoothCameraAngle;

        quat2.eulerAngles = cavec;
        maincamera.transform.rotation = quat2;
	}

    #endregion
    #endregion
}

/*
 * Runs the player's machete, pickaxe and axe swings, keeps the list of dug holes, looks up plants
 * on the planting grid, and fades buildings that come between the camera and the player. Each
 * initiate method points the path controller at a tool clip, sets its speed to 1 and halts running
 * and turning. The matching do logic method then works out the clip's current frame as time times
 * frame rate and acts only inside a frame window. A has-cut flag limits each swing to one effect,
 * and the axe shares that flag with the pickaxe. Holes live in the parallel arrays holes and
 * holeScale, counted by totalholes and snapped to even grid coordinates so that position tests can
 * use exact equality. housesObscure records each house's current fade state so materials are
 * rewritten only when that state changes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Facebook.Unity;
using JsonFx.Json;
using ICSharpCode.SharpZipLib.Zip;

public partial class PlayerBehaviourScript : MonoBehaviour {

    /// <summary>
    /// Places the machete at the hold point, then turns the clip frame into cutting. Example: clip
    /// time 0.5 s at 30 fps gives frame 15, which is inside the 13 to 18 cut window. Any nonzero
    /// frame marks the machete as in use. A frame below 8 clears macheteHasCut, so each new swing
    /// may cut once more.
    /// </summary>
    void doMacheteLogic ()
    {
        Vector3 vHoldPos = playerOPC.cg.npcHoldPoint.transform.position;
        Quaternion vHoldRot = playerOPC.cg.npcHoldPoint.transform.rotation;
        Vector3 theRotation = vHoldRot.eulerAngles;
        vHoldRot.eulerAngles = theRotation;
        playerOPC.cg.machete.transform.position = vHoldPos;
        playerOPC.cg.machete.transform.rotation = vHoldRot;
        // The machete was just moved to the hold point, so this hit position equals vHoldPos.
        Vector3 macheteHitPos = playerOPC.cg.machete.transform.position;
        theRotation.y += 90.0f;
        macheteInUse = false;
        // check frame
        AnimationState test = playerOPC.cg.GetComponent<Animation>()["usemachete"];
        float frame = test.time * test.clip.frameRate;
        if(frame != 0)
        {
            macheteInUse = true;
        }
        if(frame < 8.0f)
        {
            macheteHasCut = false;
        }

        if(frame >= 13.0f && frame < 18.0f && !macheteHasCut)
        {
            // Search radius in world units; each closer grass found shrinks it, so the loop ends
            // with the nearest blade within 8 units, or -1 if none.
            float dist = 8.0f;
            int closestGrassToBlade = -1;

            // NPCs react to every call inside the window, even when no grass is found, because the
            // test runs before the grass search.
            testHitNPC("machete");

            qc.testHits(macheteHitPos);

            for(int I = 0; I < totalGrass; I++)
            {
                if(grassObject[I] == null) continue;
                // Copying each grass object's height into the hit position makes the distance
                // purely horizontal.
                macheteHitPos.y = grassObject[I].transform.position.y;

                if(Vector3.Distance(macheteHitPos, grassObject[I].transform.position) < dist)
                {
                    dist = Vector3.Distance(macheteHitPos, grassObject[I].transform.position);
                    closestGrassToBlade = I;
                }
            }

            // When no grass is within range, macheteHasCut stays false and later calls inside the
            // 13 to 18 window search again.
            if(closestGrassToBlade >= 0)
            {
                if(!macheteHasCut)
                {
                    grassParticles.Stop();
                    grassParticles.Clear();
                    grassParticles.loop = true;

                    // Once set, every later call in this swing falls into the else branch below,
                    // until the frame drops under 8 again.
                    macheteHasCut = true;
                    hudcontrol.useTool(-1); // so a HUD item can not shoot throughout the day
                    sfx.playSoundFX(SoundFXController.fx.SFX_MACHETE_CUT);

                    playerOPC.setMiscData(ObjectPathController.TOTALGRASSCHOPPED, -1);
                    // Credits 4 cut grass to the last row of the portrait stats; this needs
                    // totalPortraits to be at least 1.
                    portraitGrabber.pmStats[portraitGrabber.totalPortraits - 1, PortraitGrabber.TOTALGRASSCUT] += 4;
                    swrve.sendCustomEvent("VT.ECONOMY.USE_TOOL", "itemId", "Machete");
                    addToPlayerPrefs("Machete_Uses");
                    Debug.Log("VT: grass chopped = " + portraitGrabber.pmStats[portraitGrabber.totalPortraits - 1, PortraitGrabber.TOTALGRASSCUT]);
                }

                // add particles
                Vector3 particlePosition = grassObject[closestGrassToBlade].transform.position;
                // Particles spawn at a fixed height of 2 above the cut grass, whatever the blade
                // height.
                particlePosition.y = 2.0f;
                grassParticles.transform.position = particlePosition;
                grassParticles.Emit(30);

                // count it as cutting grass for tutorial
                setTutorialActionCompleted(MrsMottersheadControl.playerRequiredActions.CUTGRASS);

                // change it's scale according to the amount of time still left to grow

                float growAmount = 0.1f + (((float)(systemTime - grassPlantedTime[closestGrassToBlade])) / (float)grassGrowTime) * 0.9f;
                // growAmount runs from 0.1 at planting to 1.0 after grassGrowTime has passed.
                // Example: grassGrowTime 100 and 50 elapsed gives 0.1 + 0.5 * 0.9 = 0.55. Values
                // past 1 are clamped.
                if(growAmount > 1.0f) growAmount = 1.0f;
                // Fully grown grass is not removed. Its planted time moves back to half the grow
                // time, so with a grow time of 100 it recomputes to 0.55 and is rescaled. Only
                // grass that is still growing reaches the drop and destroy branch.
                if(growAmount == 1.0f)
                {
                    // reset the grow amount so it can grow again
                    grassPlantedTime[closestGrassToBlade] = systemTime - (grassGrowTime / 2); // half way through
                    growAmount = 0.1f + ((float)(systemTime - grassPlantedTime[closestGrassToBlade])) / (float)grassGrowTime * 0.9f;
                    grassScale.z = grassHeight[closestGrassToBlade] * growAmount;
                    grassObject[closestGrassToBlade].transform.localScale = grassScale;
                }
                else
                {
                    // do the item drop (10%)
                    string showAsFindMessage = string.Empty;
                    int found_type;
                    float randomNumber;
                    // The drop chance grows with luckValue; for example, a luck of 0.05 gives a
                    // 15% chance.
                    if(UnityEngine.Random.value <= 0.1f + luckValue)
                    {
                        // Scales a random value to 0..100 and splits it into four bands of 25. A
                        // roll of exactly 100 falls to the final tool branch.
                        int foundType = (int)(UnityEngine.Random.value * 100.0f);
                        if(foundType < 25) // coin
                        {
                            // The find message is set only when dropObjectFromGrass reports
                            // success, but the analytics event is sent either way.
                            if(dropObjectFromGrass(9, 0, false, grassObject[closestGrassToBlade].transform.position))
                            {
                                showAsFindMessage = hudcontrol.getObjectStringID(9, 10);
                            }
                            swrve.sendCustomEvent("VT.ECONOMY.DROPPED_ITEM", "Object_id", "grass", "tool_used_id", "machete", "item_drop_id", "coin");
                        }
                        else if(foundType < 50) // vegetable seed pack
                        {
                            // The second argument is a random 0, 1 or 2 (3 only if the random
                            // value is exactly 1).
                            if(dropObjectFromGrass(21, (int)(UnityEngine.Random.value * 3.0f), false, grassObject[closestGrassToBlade].transform.position))
                            {
                                showAsFindMessage = "pack of seeds";
                            }
                            swrve.sendCustomEvent("VT.ECONOMY.DROPPED_ITEM", "Object_id", "grass", "tool_used_id", "machete", "item_drop_id", "veg seed pack");
                        }
                        else if(foundType < 75) // common seed
                        {
                            found_type = plantControl.getRandomCommonSeed();
                            // The seed type comes from plantControl first, so the drop and the
                            // message name the same seed.
                            if(dropObjectFromGrass(1, found_type, false, grassObject[closestGrassToBlade].transform.position))
                            {
                                showAsFindMessage = hudcontrol.getObjectStringID(1, found_type);
                            }
                            swrve.sendCustomEvent("VT.ECONOMY.DROPPED_ITEM", "Object_id", "grass", "tool_used_id", "machete", "item_drop_id", "seed");
                        }
                        else // tool
                        {
                            // Even odds between the two tool drops.
                            randomNumber = UnityEngine.Random.value;
                            if(randomNumber < 0.5)
                            {
                                if(dropObjectFromGrass(0, 6, false, grassObject[closestGrassToBlade].transform.position))   // brass machete
                                {
                                    showAsFindMessage = hudcontrol.getObjectStringID(0, 6);
                                }
                                swrve.sendCustomEvent("VT.ECONOMY.DROPPED_ITEM", "Object_id", "grass", "tool_used_id", "machete", "item_drop_id", "brass machete");
                            }
                            else
                            {
                                if(dropObjectFromGrass(0, 9, false, grassObject[closestGrassToBlade].transform.position))  // pickaxe
                                {
                                    showAsFindMessage = hudcontrol.getObjectStringID(0, 9);
                                }
                                swrve.sendCustomEvent("VT.ECONOMY.DROPPED_ITEM", "Object_id", "grass", "tool_used_id", "machete", "item_drop_id", "pickaxe");
                            }
                        }
                        // An empty message means no drop succeeded, so the sound, the HUD text and
                        // the treasure stat all depend on a successful drop.
                        if(showAsFindMessage != string.Empty)
                        {
                            sfx.playSoundFX(SoundFXController.fx.SFX_PICKUP);
                            hudcontrol.showMessage("You found a " + showAsFindMessage + "!", 2.0f, true);
                            portraitGrabber.pmStats[portraitGrabber.totalPortraits - 1, PortraitGrabber.TOTALTREASURESFOUNDINGRASS]++;
                        }
                    }
                    else
                    {
                        // A roll above the drop chance still reports an event, with "null" as the
                        // item.
                        swrve.sendCustomEvent("VT.ECONOMY.DROPPED_ITEM", "Object_id", "grass", "tool_used_id", "machete", "item_drop_id", "null");
                    }

                    Debug.Log("VT: removeGrass " + closestGrassToBlade);
                    // The grass is destroyed whether or not anything dropped. Unity's == null then
                    // reports true for that slot, so the search loop above skips it.
                    Destroy(grassObject[closestGrassToBlade]);

                }
            }
            // Keeps the grass particles looping after a cut on this call.
            if(macheteHasCut)
            {
                Vector3 particlePosition = macheteHitPos;
                particlePosition.y = 3.0f;

                grassParticles.loop = true;
            }
        }
        else
        {
            // Reached outside the cut window and on every call after the swing has cut, so the
            // particles stop emitting once the cut call is over.
            grassParticles.loop = false;
            grassParticles.Stop();
        }
    }

    /// <summary>
    /// Starts a machete swing from the clip's current state; it does not clear macheteHasCut, which
    /// doMacheteLogic clears once the frame is below 8.
    /// </summary>
    public void initiateMachete()
    {
        playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.USEMACHETE;
        AnimationState animstate = playerOPC.cg.GetComponent<Animation>()["usemachete"];
        // play the animation	
        animstate.speed = 1.0f;
        // Forcing a stop and zeroing speed keeps the player in place while the swing plays.
        playerOPC.forceStop = true;
        playerOPC.speed = 0.0f; // stop if running

        playerOPC.playershouldrun = false;
        playerOPC.noTurn = true;

        machetePending = false;
        // Clears the pending flag and hides the target marker, so this request is used up.
        disableGreenMarker();
    }

    /// <summary>
    /// Ignores the request while the pickaxe clip is at frame 1 or later, so a swing already in
    /// progress is not restarted.
    /// </summary>
    public void initiatePickaxe()
    {
        // test if an existing pickaxe action is already running
        AnimationState curanimstate = playerOPC.cg.GetComponent<Animation>()["usepickaxe"];
        float frame = curanimstate.time * curanimstate.clip.frameRate;
        if(frame < 1)
        {

        }
        else
        {
            return;
        }
        playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.USEPICKAXE;
        AnimationState animstate = playerOPC.cg.GetComponent<Animation>()["usepickaxe"];
        // play the animation	
        animstate.speed = 1.0f;
        playerOPC.forceStop = true;
        // Cleared here because doPickaxeLogic never resets the flag itself, unlike the machete and
        // axe logic.
        pickaxeHasCut = false;
        playerOPC.speed = 0.0f; // stop if running

        playerOPC.playershouldrun = false;
        playerOPC.noTurn = true;

        pickaxePending = false;
        disableGreenMarker();
    }

    /// <summary>
    /// Sets the pickaxe at the hold point, tilted 30 degrees about z, and tests for a hit from
    /// frame 15 on, with no upper frame bound. The hit flag is set only on a mineral hit, so a miss
    /// keeps retesting NPCs and qc hits on every call for the rest of the clip.
    /// </summary>
    void doPickaxeLogic()
    {
        Vector3 vHoldPos = playerOPC.cg.npcHoldPoint.transform.position;
        Quaternion vHoldRot = playerOPC.cg.npcHoldPoint.transform.rotation;
        Vector3 pickaxeHitPoint = playerOPC.cg.pickaxeBlade.transform.position;
        Vector3 theRotation = vHoldRot.eulerAngles;
        theRotation.z += 30.0f;
        vHoldRot.eulerAngles = theRotation;
        playerOPC.cg.pickaxe.transform.rotation = vHoldRot;
        playerOPC.cg.pickaxe.transform.position = playerOPC.cg.npcHoldPoint.transform.position;

        // check frame
        AnimationState test = playerOPC.cg.GetComponent<Animation>()["usepickaxe"];
        float frame = test.time * test.clip.frameRate;
        if(frame >= 15.0f && !pickaxeHasCut)
        {
            float dist = 3.0f;
            int closestMineralToBlade = -1;

            testHitNPC("pickaxe");
            qc.testHits(playerOPC.cg.pickaxeBlade.transform.position);

            // Vector3.zero means no mineral was hit; any other value is the hit position used for
            // the sparks.
            Vector3 pos = mineralControl.testAxeHitMineral(playerOPC.cg.pickaxeBlade.transform.position);
            if(pos != Vector3.zero && !pickaxeHasCut)
            {
                sparks.Stop();
                sparks.Clear();
                sparks.loop = true;

                pickaxeHasCut = true;
                swrve.sendCustomEvent("VT.ECONOMY.USE_TOOL", "itemId", "Pickaxe");
                addToPlayerPrefs("Pickaxe_Uses");
                tutorialControl.setTutorialPoint(7);
                hudcontrol.useTool(-1); // so a HUD item can not shoot throughout the day
                Debug.Log("VT: Pickaxe frame on hit = " + frame);
                sfx.playSoundFX(SoundFXController.fx.SFX_PICKAXE_IMPACT);

                // add particles
                Vector3 particlePosition = pos;
                // Sparks go at height 1, shifted one unit toward negative z from the mineral.
                particlePosition.y = 1.0f;
                particlePosition.z -= 1.0f;
                sparks.transform.position = particlePosition;
                sparks.Emit(30);
            }
        }
    }

    /// <summary>
    /// usingAxe blocks a second start and is never cleared in this method, so only code that resets
    /// it elsewhere allows the next swing.
    /// </summary>
    public void initiateAxe()
    {
        // test if an existing axe action is already running
        if(usingAxe)
        {
            return;
        }
        usingAxe = true;
        Debug.Log("VT: Initiate axe");

        playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.USEAXE;
        AnimationState animstate = playerOPC.cg.GetComponent<Animation>()["useaxe"];
        // Stopping before the cross-fade makes the clip start again from its beginning rather than
        // continue from where it left off.
        playerOPC.cg.GetComponent<Animation>().Stop("useaxe");
        playerOPC.cg.GetComponent<Animation>().CrossFade("useaxe");
        // The miss sound is queued half a second ahead on every swing, whether or not a tree is
        // later hit.
        sfx.playSoundFXDelayed(SoundFXController.fx.SFX_MACHETE_MISS, 0.5f);
        // play the animation	
        animstate.speed = 1.0f;
        playerOPC.forceStop = true;
        // The axe reuses pickaxeHasCut and pickaxePending, so an axe swing and a pickaxe swing
        // share one hit flag.
        pickaxeHasCut = false;
        playerOPC.speed = 0.0f; // stop if running

        playerOPC.playershouldrun = false;
        playerOPC.noTurn = true;

        pickaxePending = false;
        disableGreenMarker();
    }

    /// <summary>
    /// Unlike the other tools, this logic does not move the axe model. It marks the axe in use for
    /// any nonzero frame, clears the shared hit flag below frame 8, and tests for a tree hit from
    /// frame 17 on.
    /// </summary>
    void doAxeLogic()
    {
        Vector3 vHoldPos = playerOPC.cg.npcHoldPoint.transform.position;
        Quaternion vHoldRot = playerOPC.cg.npcHoldPoint.transform.rotation;
        Vector3 pickaxeHitPoint = playerOPC.cg.axeBlade.transform.position;
        Vector3 theRotation = vHoldRot.eulerAngles;
        theRotation.z += 30.0f;
        vHoldRot.eulerAngles = theRotation;
        axeInUse = false;

        // check frame
        AnimationState test = playerOPC.cg.GetComponent<Animation>()["useaxe"];
        float frame = test.time * test.clip.frameRate;
        if(frame != 0)
        {
            axeInUse = true;
        }
        if(frame < 8.0f)
        {
            pickaxeHasCut = false;
        }

        if(frame >= 17.0f && !pickaxeHasCut)
        {
            float dist = 3.0f;
            int closestTreeToBlade = -1;
            testHitNPC("axe");
            // treeControl returns Vector3.zero for a miss, and any other value is where the chips
            // spawn.
            Vector3 tree = treeControl.testAxeHitTree(playerOPC.cg.axeBlade.transform.position);
            qc.testHits(playerOPC.cg.axeBlade.transform.position);
            if(tree != Vector3.zero && !pickaxeHasCut)
            {
                woodChips.Stop();
                woodChips.Clear();
                woodChips.loop = true;

                pickaxeHasCut = true;
                hudcontrol.useTool(-1); // so a HUD item can not shoot throughout the day
                Debug.Log("VT: Axe frame on hit = " + frame);
                sfx.playSoundFX(SoundFXController.fx.SFX_AXE_HIT);
                swrve.sendCustomEvent("VT.ECONOMY.USE_TOOL", "itemId", "Axe");
                addToPlayerPrefs("Axe_Uses");

                // add particles
                Vector3 particlePosition = tree;
                // Wood chips spawn at height 2, one unit toward negative z from the hit tree.
                particlePosition.y = 2.0f;
                particlePosition.z -= 1.0f;
                woodChips.transform.position = particlePosition;
                woodChips.Emit(30);
            }
        }
    }

    /// <summary>
    /// Compares x and z exactly; this works because initHole stores positions snapped to even whole
    /// numbers. It stores the index of the first match in holeExistsNumber, and that value is
    /// meaningful only after a true result.
    /// </summary>
    public bool testHoleExistsAt(Vector3 bladeHitPos)
    {
        int test;

        for(test = 0; test < totalholes; test++)
        {
            if(holes[test] != null)
            {
                if(holes[test].transform.position.x == bladeHitPos.x)
                {
                    if(holes[test].transform.position.z == bladeHitPos.z)
                    {
                        holeExistsNumber = test;
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Measures from the player, not from the blade, so every NPC within 6 units flees on each
    /// call; each slot that is not null must carry an NPCControl.
    /// </summary>
    void testHitNPC(string withTool)
    {
        int test;

        for(test = 0; test < totalNPCs; test++)
        {
            if(otherCharacters[test] == null) continue;
            if(Vector3.Distance(player.transform.position, otherCharacters[test].transform.position) < 6.0f)
            {
                otherCharacters[test].GetComponent<NPCControl>().runAwayFromPlayer(withTool);
            }
        }
    }

    /// <summary>
    /// Picks a random slot among the counted holes. It returns Vector3.zero when there are no holes
    /// or the chosen slot is empty, so callers must read zero as no hole.
    /// </summary>
    public Vector3 findRandomHole()
    {
        int num = (int)(UnityEngine.Random.value * (float)totalholes);

        if(totalholes == 0) return Vector3.zero;

        if(holes[num] != null)
        {
            return holes[num].transform.position;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Plant grid coordinates times two give world x and z, which are compared exactly. Plant id 29
    /// shows a message and blocks the dig. Ids 23 and 24 are destroyed. Any other plant at the spot
    /// returns true without being destroyed.
    /// </summary>
    bool testPlantExistsAt(Vector3 bladeHitPos) // and destroy it
    {
        int test;

        for(test = 0; test < plantControl.totalPlants; test++)
        {
            if(plantControl.plantObject[test] != null)
            {
                if(plantControl.plantX[test] * 2 == bladeHitPos.x)
                {
                    if(plantControl.plantZ[test] * 2 == bladeHitPos.z)
                    {
                        if(plantControl.plantID[test] == 29) // this is a pumkin, can't do this to it
                        {
                            hudcontrol.showMessage("You can't dig this!", 2.0f, false);
                            return false;
                        }
                        if(plantControl.plantID[test] == 23 || plantControl.plantID[test] == 24) // if this is a peice of pumkin, destroy it
                        {
                            Destroy(plantControl.plantObject[test]);
                        }
                        Debug.Log("VT: HIT PLANT");

                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Stops at the first live plant on the square and returns true only when that plant has the
    /// given type, in which case it also shows the can't dig message.
    /// </summary>
    bool testPlantAt(Vector3 bladeHitPos, int type)
    {
        int test;

        for(test = 0; test < plantControl.totalPlants; test++)
        {
            if(plantControl.plantObject[test] != null)
            {
                if(plantControl.plantX[test] * 2 == bladeHitPos.x)
                {
                    if(plantControl.plantZ[test] * 2 == bladeHitPos.z)
                    {
                        if(plantControl.plantID[test] == type)
                        {
                            hudcontrol.showMessage("You can't dig this!", 2.0f, false);
                            return true;
                        }

                        return false;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True when a live plant occupies the square, unless the first one found there has id 23 or
    /// 24.
    /// </summary>
    public bool testAnyPlantAt(Vector3 bladeHitPos)
    {
        int test;

        for(test = 0; test < plantControl.totalPlants; test++)
        {
            if(plantControl.plantObject[test] != null)
            {
                if(plantControl.plantX[test] * 2 == bladeHitPos.x)
                {
                    if(plantControl.plantZ[test] * 2 == bladeHitPos.z)
                    {
                        if(plantControl.plantID[test] == 23 || plantControl.plantID[test] == 24) // if this is a peice of pumkin, you can do this to it
                        {
                            return false;
                        }

                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the index of the first live plant on the square, or -1 when the square is empty or
    /// that plant's id is 23, 24, 28 or 29.
    /// </summary>
    public int getAnyPlantAt(Vector3 bladeHitPos)
    {
        int test;

        for(test = 0; test < plantControl.totalPlants; test++)
        {
            if(plantControl.plantObject[test] != null)
            {
                if(plantControl.plantX[test] * 2 == bladeHitPos.x)
                {
                    if(plantControl.plantZ[test] * 2 == bladeHitPos.z)
                    {
                        if(plantControl.plantID[test] == 23 || plantControl.plantID[test] == 24 || plantControl.plantID[test] == 29|| plantControl.plantID[test] == 28) // this is a pumkin, can't do this to it
                        {
                            return -1;
                        }
                        return test;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Destroys the hole, then shifts every later entry down one place so the array stays packed
    /// and in order. Indices above id therefore drop by one, and the old last slot keeps a copy
    /// that lies outside the new count. The list is saved after every removal.
    /// </summary>
    public void removeHole(int id)
    {
        int test;
        Debug.Log("VT: Remove hole");
        // remove a hoe with given id
        Destroy(holes[id]);

        for(test = id; test < totalholes - 1; test++)
        {
            holes[test] = holes[test + 1];
            holeScale[test] = holeScale[test + 1];
        }
        totalholes--;
        // Clamps the count so a removal on an empty list cannot leave it negative.
        if(totalholes < 0)
        {
            Debug.Log("VT: total holes is < 0");
            totalholes = 0;
        }
        saveHoles();
    }
    /// <summary>
    /// Returns the new hole's index, or -1 when the list is over 255 or a hole already sits on the
    /// snapped square.
    /// </summary>
    public int initHole(Vector3 bladeHitPos, bool made)
    {
        int test = -1;
        if(totalholes > 255)
        {
            return -1;
        }
        if(totalholes < 0)
        {
            totalholes = 0;
        }
        Debug.Log("VT: Init Hole at " + totalholes);

        // Truncates toward zero, then pushes odd values one step away from zero so that every hole
        // lies on even coordinates. Example: 3.7 truncates to 3, which becomes 4; -3.7 truncates
        // to -3, which becomes -4; 2.9 stays at 2.
        int newX = (int)bladeHitPos.x;
        int newZ = (int)bladeHitPos.z;
        if((newX & 1) == 1)
        {
            if(newX < 0)
            {
                newX--;
            }
            else
            {
                newX++;
            }
        }
        if((newZ & 1) == 1)
        {
            if(newZ < 0)
            {
                newZ--;
            }
            else
            {
                newZ++;
            }
        }
        bladeHitPos.x = newX;
        bladeHitPos.z = newZ;

        // This test must come after snapping, because testHoleExistsAt compares exact positions.
        if(testHoleExistsAt(bladeHitPos) == true) // test for existing hole as we will expand
        {
            return -1;
        }

        test = totalholes;
        holes[totalholes] = Instantiate(Hole);
        holes[totalholes].SetActive(true);

        bladeHitPos.y = 0.2f;

        // A made hole appears at its full scale of 3. Otherwise it starts at 0.5 and updateHoles
        // grows it.
        if(made == true)
        {
            holeScale[totalholes] = 3.0f;
        }
        else
        {
            holeScale[totalholes] = 0.5f;
        }
        holes[totalholes].transform.localScale = new Vector3(holeScale[totalholes], holeScale[totalholes], holeScale[totalholes]);

        holes[totalholes].transform.position = bladeHitPos;
        totalholes++;

        return test;
    }

    /// <summary>
    /// Grows each hole below scale 3 at 12 units per second of smoothed frame time, so a hole goes
    /// from 0.5 to 3 in about 0.21 s. The last step can overshoot 3 a little.
    /// </summary>
    void updateHoles()
    {
        int test;

        for(test = 0; test < totalholes; test++)
        {
            if(holeScale[test] < 3.0f)
            {
                holeScale[test] += 0.1f * Time.smoothDeltaTime * 120f;
                holes[test].transform.localScale = new Vector3(holeScale[test], holeScale[test], holeScale[test]);
            }
        }
    }

    void findObscuringObjects()
    {
        int test;
        int passes = -1;
        RaycastHit hit;
        Vector3 cameraPos = maincamera.transform.position;
        Vector3 playerPos = player.transform.position;
        // Both directions and the distance are taken before the player point is raised, so they
        // join the camera to the player's feet.
        Vector3 directionCamToPlayer = cameraPos - playerPos;
        Vector3 directionPlayerToCam = playerPos - cameraPos;
        float camDistanceToPlayer = Vector3.Distance(playerPos, cameraPos);
        // The raised point is only the origin of the first ray and the centre for the 30-unit
        // house distance.
        playerPos.y += 5.0f; // returns a slightly above the player position, rather than at the feet (this makes objects transparent further away)
        Vector3 pp = player.transform.position;

        float housesCamDist = 0;
        for(test = 0; test < houses.Length; test++)
        {
            if(houses[test] == null) continue;
            housesCamDist = Vector3.Distance(houses[test].transform.position, playerPos);
            Bounds h = houses[test].GetComponent<Collider>().bounds;	
            // A house whose collider contains the camera is faded at once, at any distance.
            if(houses [test].GetComponent<Collider>().bounds.Contains (cameraPos))
            {
                setBuildingTransparent(test);
            }
            else if(Physics.Raycast(playerPos, directionCamToPlayer, out hit, camDistanceToPlayer) && hit.collider.gameObject == houses[test] && housesCamDist < 30.0f)
            {
                setBuildingTransparent(test);
            }
            else if(Physics.Raycast(cameraPos, directionPlayerToCam, out hit, camDistanceToPlayer) && hit.collider.gameObject == houses[test] && housesCamDist < 30.0f)
            {
                setBuildingTransparent(test);
            }
            else
            {
                // seems this house is not obscuring, set it to opaque 

                setBuildingOpaque(test);
            }
        }
    }

    /// <summary>
    /// housesObscure at 24 marks a house as already faded. Houses with a z greater than the
    /// player's, and all houses while playerEntersHousePhase is above 0, are left unchanged.
    /// </summary>
    void setBuildingTransparent(int i)
    {
        if(housesObscure[i] >= 24)
        {
            // already transparent
            return;
        }
        if(houses[i].transform.position.z > player.transform.position.z)
        {
            // this is in front, don't affect it
            return;
        }
        if(playerEntersHousePhase > 0)
        {
            // this is entering, don't affect it just in case
            return;
        }

        // Set before the material loop, so the alpha below is 1 - 24 * 0.025 = 0.4.
        housesObscure[i] = 24;

        // set to transparent	

        int m, n;

        MeshRenderer[] subobjects = houses[i].GetComponentsInChildren<MeshRenderer>();

        for(m = 0; m < subobjects.Length; m++)
        {
            // Child renderers named with Shadow are skipped entirely. Those named with New Text,
            // Chaser, Barrier or Board keep their shader and colour.
            if(subobjects[m].gameObject.name.Contains("Shadow")) continue;

            for(n = 0; n < subobjects[m].materials.Length; n++)
            {
                if(!subobjects[m].gameObject.name.Contains("New Text") && !subobjects[m].gameObject.name.Contains("Chaser") && !subobjects[m].gameObject.name.Contains("Barrier") && !subobjects[m].gameObject.name.Contains("Board"))
                {
                    // Reading .materials gives this renderer its own material copies, so the
                    // change does not reach other objects sharing the material.
                    subobjects[m].materials[n].shader = Shader.Find("Transparent/VertexLit");
                }
                if(!subobjects[m].gameObject.name.Contains("New Text") && !subobjects[m].gameObject.name.Contains("Chaser") && !subobjects[m].gameObject.name.Contains("Barrier") && !subobjects[m].gameObject.name.Contains("Board"))
                {
                    subobjects[m].materials[n].color = new Color(0.8f, 0.8f, 0.8f, 1.0f - ((float)housesObscure[i] * 0.025f));
                }
            }
        }
    }

    /// <summary>
    /// Restores a faded house. Cinema pieces get fixed legacy shaders, with material slot 2
    /// transparent. Other eligible materials get the saved shader from housesShaders.
    /// </summary>
    void setBuildingOpaque(int i)
    {
        if(housesObscure[i] == 0)
        {
            //  already opaque
            return;
        }
        housesObscure[i] = 0;
        // set to opaque
        int m, n;
        // shaderIndex counts every material visited, including skipped and Cinema ones, so
        // housesShaders must be filled in this same child and material order.
        int shaderIndex = 0;

        MeshRenderer[] subobjects = houses[i].GetComponentsInChildren<MeshRenderer>();

        for(m = 0; m < subobjects.Length; m++)
        {
            if(subobjects[m].gameObject.name.Contains("Shadow")) continue;

            for(n = 0; n < subobjects[m].materials.Length; n++)
            {
                if(housesObscure[i] == 0)
                {
                    if(subobjects[m].gameObject.name == "Cinema" || subobjects[m].gameObject.name == "CinemaBuilding" || subobjects[m].gameObject.name == "CinemaDoor_R")
                    {
                        if(n == 2)
                            subobjects[m].materials[n].shader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
                        else
                            subobjects[m].materials[n].shader = Shader.Find("Legacy Shaders/Diffuse");
                    }
                    else if(!subobjects[m].gameObject.name.Contains("New Text") && !subobjects[m].gameObject.name.Contains("Chaser") && !subobjects[m].gameObject.name.Contains("Barrier") && !subobjects[m].gameObject.name.Contains("Board"))
                    {
                        subobjects[m].materials[n].shader = housesShaders[i, shaderIndex];
                    }
                    if(!subobjects[m].gameObject.name.Contains("New Text") && !subobjects[m].gameObject.name.Contains("Chaser") && !subobjects[m].gameObject.name.Contains("Barrier") && !subobjects[m].gameObject.name.Contains("Board"))
                    {
                        subobjects[m].materials[n].color = new Color(0.8f, 0.8f, 0.8f, 1.0f);
                    }
                    // The CinemaBuilding material is set back to 0.8 alpha after the opaque colour
                    // above.
                    if(subobjects[m].gameObject.name.Contains("CinemaBuilding"))
                    {
                        subobjects[m].materials[n].color = new Color(0.8f, 0.8f, 0.8f, 0.8f);
                    }
                    ptimeofday = -1;
                    shaderIndex++;
                }
            }
        }
    }
}

/*
 * Searches outward from a world position for a free spot on an even-numbered grid, tests whether a
 * placed object or an avatar position overlaps scene colliders, grass, plants, minerals and
 * dropped objects, runs the dropped-object pickup sequence, and switches weather effects. The four
 * search methods share one pattern: round the target to even coordinates, then try x/z offset
 * pairs from gridFind or gridFindArea, scaled by a radius, until a candidate passes walkability
 * and bounds checks. Most of the collision tests return true when the spot is blocked, and they
 * share the collisionObjects array with the third search. Pickup runs in two parts:
 * testObjectGathering chooses the nearest tapped object and sets playerGatheringObjectPhase to 1,
 * then doObjectGatheringAction moves that phase forward one step per call, through walking,
 * turning, animating and collecting.
 */
using UnityEngine;

public partial class PlayerBehaviourScript : MonoBehaviour
{
    /// <summary>
    /// Returns the first gridFind offset, at the smallest radius from 1 to 31, whose candidate
    /// passes the walkability test. When testInside and isInside are both true, a candidate must
    /// pass getWalkable and have z of at least 1. Otherwise it must pass getWalkableLarge with 8.
    /// Pairs are tried in array order at each radius, so the order of gridFind decides ties, and
    /// every candidate uses height 0.12.
    /// </summary>
    public Vector3 findNearestEmptySpaceForDrop(Vector3 target, bool testInside)
    {
        int index = 0;
        int radius;
        int foundRadius = 0;
        // Casting truncates toward zero, so 5.7 becomes 5 and -2.5 becomes -2 before the even
        // rounding below.
        int baseX = (int)target.x;
        int baseZ = (int)target.z;

        // An odd coordinate moves one step away from zero to the next even value: 5 becomes 6, and
        // -3 becomes -4 (the low bit of -3 is set in two's complement). Even values are kept, so
        // the base always lies on the even grid.
        if ((baseX & 1) == 1)
        {
            if (baseX < 0)
            {
                baseX--;
            }
            else
            {
                baseX++;
            }
        }
        if ((baseZ & 1) == 1)
        {
            if (baseZ < 0)
            {
                baseZ--;
            }
            else
            {
                baseZ++;
            }
        }

        bool blocked = false;
        // After a hit, setting radius to 32 and breaking the inner loop ends both loops. This
        // leaves index on the winning pair and foundRadius on its radius. Radius 0 is never tried,
        // so the base spot itself is only a candidate if gridFind holds a zero pair.
        for (radius = 1; radius < 32; radius++)
        {
            for (index = 0; index < gridFind.Length; index += 2)
            {
                // blocked is reset for each candidate, so after the loops it holds only the result
                // of the last candidate tested.
                blocked = false;
                Vector3 candidate = new Vector3(baseX + gridFind[index] * radius, 0.12f, baseZ + gridFind[index + 1] * radius);

                if (testInside && isInside)
                {
                    if (!pfc.getWalkable(candidate))
                    {
                        blocked = true;
                    }
                    if (candidate.z < 1f)
                    {
                        blocked = true;
                    }
                }
                else if (!pfc.getWalkableLarge(candidate, 8f))
                {
                    blocked = true;
                }

                if (!blocked)
                {
                    foundRadius = radius;
                    radius = 32;
                    break;
                }
            }
        }

        // If blocked is still true here, every radius and pair failed, and a fixed point at x 0, z
        // -80 is returned instead of a spot near the target.
        if (blocked)
        {
            return new Vector3(0f, 0.12f, -80f);
        }

        if (index >= gridFind.Length)
        {
            index = 0;
            foundRadius = 0;
        }

        // The result is rebuilt from the base, pair and radius that passed the test; for example,
        // base (6, 4) with pair (1, 0) at radius 2 gives (8, 0.12, 4).
        return new Vector3(baseX + gridFind[index] * foundRadius, 0.12f, baseZ + gridFind[index + 1] * foundRadius);
    }

    /// <summary>
    /// Runs the same outward search as findNearestEmptySpaceForDrop, but each candidate is snapped
    /// to even coordinates before testing, must have x below 248, and must pass getWalkable. There
    /// is no inside/outside branch.
    /// </summary>
    public Vector3 findNearestEmptyGridSpaceForTarget(Vector3 target)
    {
        int index = 0;
        int radius;
        int foundRadius = 0;
        int baseX = (int)target.x;
        int baseZ = (int)target.z;

        if ((baseX & 1) == 1)
        {
            if (baseX < 0)
            {
                baseX--;
            }
            else
            {
                baseX++;
            }
        }
        if ((baseZ & 1) == 1)
        {
            if (baseZ < 0)
            {
                baseZ--;
            }
            else
            {
                baseZ++;
            }
        }

        bool blocked = false;
        for (radius = 1; radius < 32; radius++)
        {
            for (index = 0; index < gridFind.Length; index += 2)
            {
                blocked = false;
                Vector3 candidate = new Vector3(baseX + gridFind[index] * radius, 0.12f, baseZ + gridFind[index + 1] * radius);
                // Halving, truncating and doubling snaps a value to an even number toward zero: 7
                // becomes 3.5, then 3, then 6, and -7 becomes -6.
                candidate.x = (int)(candidate.x / 2f);
                candidate.z = (int)(candidate.z / 2f);
                candidate.x *= 2f;
                candidate.z *= 2f;

                // Candidates at x 248 or more are rejected whatever getWalkable reports.
                if (candidate.x >= 248f)
                {
                    blocked = true;
                }
                if (!pfc.getWalkable(candidate))
                {
                    blocked = true;
                }

                if (!blocked)
                {
                    foundRadius = radius;
                    radius = 32;
                    break;
                }
            }
        }

        if (blocked)
        {
            return new Vector3(0f, 0.12f, -80f);
        }

        // The returned point uses the unsnapped base-plus-offset position, not the snapped
        // candidate that was tested. The two match whenever the offset times the radius is even.
        return new Vector3(baseX + gridFind[index] * foundRadius, 0.12f, baseZ + gridFind[index + 1] * foundRadius);
    }

    /// <summary>
    /// Works like findNearestEmptyGridSpaceForTarget, with one addition: a 5-unit box around each
    /// candidate must not intersect the bounds of any collider in collisionObjects, apart from
    /// colliders on layer 15.
    /// </summary>
    public Vector3 findNearestEmptyGridSpaceForTargetNoHardSurface(Vector3 target)
    {
        int index = 0;
        int radius;
        int foundRadius = 0;
        int baseX = (int)target.x;
        int baseZ = (int)target.z;
        Vector3 testSize = new Vector3(5f, 5f, 5f);

        if ((baseX & 1) == 1)
        {
            if (baseX < 0)
            {
                baseX--;
            }
            else
            {
                baseX++;
            }
        }
        if ((baseZ & 1) == 1)
        {
            if (baseZ < 0)
            {
                baseZ--;
            }
            else
            {
                baseZ++;
            }
        }

        bool blocked = false;
        for (radius = 1; radius < 32; radius++)
        {
            for (index = 0; index < gridFind.Length; index += 2)
            {
                blocked = false;
                Vector3 candidate = new Vector3(baseX + gridFind[index] * radius, 0.12f, baseZ + gridFind[index + 1] * radius);
                candidate.x = (int)(candidate.x / 2f);
                candidate.z = (int)(candidate.z / 2f);
                candidate.x *= 2f;
                candidate.z *= 2f;

                if (candidate.x >= 248f)
                {
                    blocked = true;
                }
                if (!pfc.getWalkable(candidate))
                {
                    blocked = true;
                }

                // The box is centred at height 0.12 and reaches 2.5 units each way, so any
                // collider whose bounds come within that reach blocks the spot. This check runs
                // even when the earlier tests have already blocked the candidate.
                Bounds testBounds = new Bounds(candidate, testSize);
                for (int i = 0; i < collisionObjects.Length; i++)
                {
                    // Empty slots and colliders without a gameObject are skipped, not treated as
                    // blocking.
                    if (collisionObjects[i] == null)
                    {
                        continue;
                    }
                    if (collisionObjects[i].gameObject == null)
                    {
                        continue;
                    }
                    if (collisionObjects[i].gameObject.layer == 15)
                    {
                        continue;
                    }
                    if (collisionObjects[i].bounds.Intersects(testBounds))
                    {
                        blocked = true;
                        break;
                    }
                }

                if (!blocked)
                {
                    foundRadius = radius;
                    radius = 32;
                    break;
                }
            }
        }

        if (blocked)
        {
            return new Vector3(0f, 0.12f, -80f);
        }

        return new Vector3(baseX + gridFind[index] * foundRadius, 0.12f, baseZ + gridFind[index + 1] * foundRadius);
    }

    /// <summary>
    /// Tries each gridFindArea pair once at a fixed scale of 2, with no growing radius. It returns
    /// the first candidate that lies inside a fixed rectangle, is at least 2 units from every
    /// dropped object, and passes getWalkableLarge with 2. If no candidate passes, the target is
    /// returned unchanged.
    /// </summary>
    public Vector3 findNearestEmptyGridSpaceForDroppedObject(Vector3 target)
    {
        int index;
        int foundRadius = 0;
        int baseX = (int)target.x;
        int baseZ = (int)target.z;

        if ((baseX & 1) == 1)
        {
            if (baseX < 0)
            {
                baseX--;
            }
            else
            {
                baseX++;
            }
        }
        if ((baseZ & 1) == 1)
        {
            if (baseZ < 0)
            {
                baseZ--;
            }
            else
            {
                baseZ++;
            }
        }

        bool blocked = false;
        int radius = 2;
        for (index = 0; index < gridFindArea.Length; index += 2)
        {
            blocked = false;
            Vector3 candidate = new Vector3(baseX + gridFindArea[index] * radius, 0.12f, baseZ + gridFindArea[index + 1] * radius);
            // getGridPos adjusts the candidate before the area, distance and walkability tests,
            // but the return below rebuilds the point from the raw offset.
            candidate = getGridPos(candidate);

            // Only x strictly between 169 and 192 and z strictly between 202 and 213 are accepted.
            // For example, (180, 0.12, 206) passes, while (192, 0.12, 206) is rejected.
            if (candidate.x <= 169f || candidate.x >= 192f || candidate.z >= 213f || candidate.z <= 202f)
            {
                blocked = true;
            }

            // Only the first totalDroppedObjects entries are checked. The distance is
            // three-dimensional, so an object's height adds to the gap.
            for (int i = 0; i < totalDroppedObjects; i++)
            {
                if (Vector3.Distance(droppedObjects[i].transform.position, candidate) < 2f)
                {
                    blocked = true;
                    break;
                }
            }

            if (!pfc.getWalkableLarge(candidate, 2f))
            {
                blocked = true;
            }

            if (!blocked)
            {
                foundRadius = radius;
                break;
            }
        }

        if (blocked)
        {
            return target;
        }

        return new Vector3(baseX + gridFindArea[index] * foundRadius, 0.12f, baseZ + gridFindArea[index + 1] * foundRadius);
    }

    /// <summary>
    /// Returns true when ob cannot be placed where it is; ob must have a Collider. Checks run in
    /// this order: the free-area test on playerOPC, then scene colliders by bounds intersection,
    /// then grass, plants, minerals and dropped objects by whether their position lies inside ob's
    /// collider bounds. The first hit returns, so later lists are not scanned.
    /// </summary>
    public bool testCollision(GameObject ob)
    {
        Bounds bounds = ob.GetComponent<Collider>().bounds;

        if (!playerOPC.getFreeArea(bounds))
        {
            return true;
        }

        for (int i = 0; i < collisionObjects.Length; i++)
        {
            if (collisionObjects[i] == null)
            {
                continue;
            }
            if (collisionObjects[i].gameObject == null)
            {
                continue;
            }
            // ob's own collider can appear in the list, so it is skipped to avoid reporting a
            // collision with itself.
            if (collisionObjects[i] == ob.GetComponent<Collider>())
            {
                continue;
            }
            // Layer 15 colliders are ignored unless the object is named "Garden", which still
            // blocks. Layer 21 colliders are always ignored.
            if (collisionObjects[i].gameObject.layer == 15 && collisionObjects[i].gameObject.name != "Garden")
            {
                continue;
            }
            if (collisionObjects[i].gameObject.layer == 21)
            {
                continue;
            }
            if (collisionObjects[i].bounds.Intersects(ob.GetComponent<Collider>().bounds))
            {
                Debug.Log("VT: Collide with " + collisionObjects[i].gameObject.name);
                return true;
            }
        }

        for (int i = 0; i < totalGrass; i++)
        {
            if (grassObject[i] == null)
            {
                continue;
            }
            // Grass, plants and minerals are tested at their real positions, so they only count
            // when their height also falls inside ob's bounds.
            if (bounds.Contains(grassObject[i].transform.position))
            {
                return true;
            }
        }

        for (int i = 0; i < plantControl.totalPlants; i++)
        {
            if (plantControl.plantObject[i] == null)
            {
                continue;
            }
            if (bounds.Contains(plantControl.plantObject[i].transform.position))
            {
                return true;
            }
        }

        for (int i = 0; i < mineralControl.totalMinerals; i++)
        {
            if (mineralControl.mineralObjects[i] == null)
            {
                continue;
            }
            if (bounds.Contains(mineralControl.mineralObjects[i].transform.position))
            {
                return true;
            }
        }

        for (int i = 0; i < totalDroppedObjects; i++)
        {
            if (droppedObjects[i] == null)
            {
                continue;
            }
            Vector3 position = droppedObjects[i].transform.position;
            // Dropped object positions are flattened to height 0 before the Contains test, so a
            // hit depends on their x and z and on ob's bounds reaching height 0.
            position.y = 0f;
            if (bounds.Contains(position))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A stricter placement test than testCollision, also returning true when blocked. It adds a
    /// getWalkableLarge check at ob's position with 2 and rejects two fixed regions at the far
    /// negative x edge. It ignores colliders on layers 15, 21 and 29, including one named "Garden",
    /// and it also scans vegetables and garbage. Each list is bounded by its own total count.
    /// </summary>
    public bool testLandmarkCollision(GameObject ob)
    {
        Bounds bounds = ob.GetComponent<Collider>().bounds;

        if (!playerOPC.getFreeArea(bounds))
        {
            return true;
        }

        if (!pfc.getWalkableLarge(ob.transform.position, 2f))
        {
            return true;
        }

        // Rejects x below -236 with z above 28 and up to 102, and x below -244 with z above 102.
        // For example, (-240, y, 50) is blocked, while (-240, y, 150) passes this check because
        // -240 is not below -244.
        if (ob.transform.position.x < -236f)
        {
            if (ob.transform.position.z > 28f)
            {
                if (ob.transform.position.z <= 102f)
                {
                    return true;
                }
            }
        }

        if (ob.transform.position.x < -244f)
        {
            if (ob.transform.position.z > 102f)
            {
                return true;
            }
        }

        for (int i = 0; i < collisionObjects.Length; i++)
        {
            if (collisionObjects[i] == null)
            {
                continue;
            }
            if (collisionObjects[i].gameObject == null)
            {
                continue;
            }
            if (collisionObjects[i] == ob.GetComponent<Collider>())
            {
                continue;
            }
            if (collisionObjects[i].gameObject.layer == 15)
            {
                continue;
            }
            if (collisionObjects[i].gameObject.layer == 21)
            {
                continue;
            }
            if (collisionObjects[i].gameObject.layer == 29)
            {
                continue;
            }
            if (collisionObjects[i].bounds.Intersects(ob.GetComponent<Collider>().bounds))
            {
                Debug.Log("VT: Collide with " + collisionObjects[i].gameObject.name);
                return true;
            }
        }

        for (int i = 0; i < totalGrass; i++)
        {
            if (grassObject[i] == null)
            {
                continue;
            }
            if (bounds.Contains(grassObject[i].transform.position))
            {
                return true;
            }
        }

        for (int i = 0; i < plantControl.totalPlants; i++)
        {
            if (plantControl.plantObject[i] == null)
            {
                continue;
            }
            if (bounds.Contains(plantControl.plantObject[i].transform.position))
            {
                return true;
            }
        }

        for (int i = 0; i < farmingControl.totalVeg; i++)
        {
            // These two loops fold the null check and the Contains test into one condition, so
            // null entries are skipped just as in the other loops.
            if (farmingControl.vegObjects[i] != null && bounds.Contains(farmingControl.vegObjects[i].transform.position))
            {
                return true;
            }
        }

        for (int i = 0; i < garbageControl.totalGarbage; i++)
        {
            if (garbageControl.garbageObjects[i] != null && bounds.Contains(garbageControl.garbageObjects[i].transform.position))
            {
                return true;
            }
        }

        for (int i = 0; i < mineralControl.totalMinerals; i++)
        {
            if (mineralControl.mineralObjects[i] == null)
            {
                continue;
            }
            if (bounds.Contains(mineralControl.mineralObjects[i].transform.position))
            {
                return true;
            }
        }

        for (int i = 0; i < totalDroppedObjects; i++)
        {
            if (droppedObjects[i] == null)
            {
                continue;
            }
            Vector3 position = droppedObjects[i].transform.position;
            position.y = 0f;
            if (bounds.Contains(position))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false when ob's collider overlaps a collider whose name contains "Building Plot" and
    /// whose BuildingPlotControl has a constructionStartedTime of 0 or less. Plots where
    /// construction has started are passed over. Returns true when no such overlap exists, so true
    /// means ob lies outside every unstarted plot.
    /// </summary>
    public bool testCollisionOutsidePlot(GameObject ob)
    {
        for (int i = 0; i < collisionObjects.Length; i++)
        {
            if (collisionObjects[i] == null)
            {
                continue;
            }
            // The intersection is tested before the name, so the string search only runs on
            // overlapping colliders. A matching collider is expected to carry BuildingPlotControl.
            if (collisionObjects[i].bounds.Intersects(ob.GetComponent<Collider>().bounds) && collisionObjects[i].gameObject.name.Contains("Building Plot"))
            {
                if (collisionObjects[i].gameObject.GetComponent<BuildingPlotControl>().constructionStartedTime > 0L)
                {
                    continue;
                }
                Debug.Log("VT: Collide with " + collisionObjects[i].gameObject.name);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns true when an avatar cannot stand at pos, which happens if any of these hold: a
    /// 3-unit box at height 0.25 overlaps a collider not on layers 15, 16 or 21; any of the first
    /// totalNPCs characters is within 3 units; a mineral lies inside the box; the point is not
    /// walkable; or x is above 245.
    /// </summary>
    public bool testAvatarCollision(Vector3 pos)
    {
        Bounds bounds = new Bounds();
        // Setting size and then center gives a 3-unit box at pos with height 0.25, spanning x from
        // pos.x-1.5 to pos.x+1.5.
        bounds.size = new Vector3(3f, 3f, 3f);
        bounds.center = new Vector3(pos.x, 0.25f, pos.z);

        for (int i = 0; i < collisionObjects.Length; i++)
        {
            // As in the other tests, missing entries and entries without a gameObject are skipped.
            if (collisionObjects[i] == null)
            {
                continue;
            }
            if (collisionObjects[i].gameObject == null)
            {
                continue;
            }
            if (collisionObjects[i].gameObject.layer == 15 || collisionObjects[i].gameObject.layer == 16)
            {
                continue;
            }
            if (collisionObjects[i].gameObject.layer == 21)
            {
                continue;
            }
            if (collisionObjects[i].bounds.Intersects(bounds))
            {
                Debug.Log("VT: Collide with " + collisionObjects[i].gameObject.name);
                return true;
            }
        }

        for (int i = 0; i < totalNPCs; i++)
        {
            // This distance uses pos with its own y, unlike the box, which is fixed at height
            // 0.25.
            if (Vector3.Distance(pos, otherCharacters[i].transform.position) < 3f)
            {
                return true;
            }
        }

        for (int i = 0; i < mineralControl.totalMinerals; i++)
        {
            if (mineralControl.mineralObjects[i] == null)
            {
                continue;
            }
            if (bounds.Contains(mineralControl.mineralObjects[i].transform.position))
            {
                return true;
            }
        }

        // The walkability and x-edge checks run last, after all the list scans.
        if (!pfc.getWalkable(pos))
        {
            return true;
        }

        if (pos.x > 245f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Handles a tap by finding the nearest visible dropped object that the tap hits and, if it can
    /// be picked up, starting the walk that doObjectGatheringAction continues. Returns true only
    /// when gathering starts. It returns false during a distance move, when nothing is hit, or when
    /// the inventory is full and the item is not ID 9.
    /// </summary>
    private bool testObjectGathering(Vector3 hitPoint)
    {
        if (distanceMove)
        {
            return false;
        }

        float nearestDistance = 9999f;
        int nearestIndex = -1;
        float tapDistance = 0f;

        for (int i = 0; i < totalDroppedObjects; i++)
        {
            // Dropped object positions are stored in half units, so a stored (40, 50) is the world
            // point (80, 0.2, 100).
            Vector3 objectPosition = new Vector3(droppedObjectX[i] * 2, 0.2f, droppedObjectZ[i] * 2);
            if (!droppedObjects[i].activeSelf)
            {
                continue;
            }
            if (droppedObjectHidden[i])
            {
                continue;
            }
            // testTapOnObject gives -1 for a miss and a distance otherwise. The smallest distance
            // wins, and starting from 9999 means any hit below that is kept.
            tapDistance = testTapOnObject(objectPosition, 2f);
            if (tapDistance != -1f && tapDistance < nearestDistance)
            {
                nearestDistance = tapDistance;
                nearestIndex = i;
            }
        }

        if (nearestIndex == -1)
        {
            return false;
        }

        // ID 9 items, which the gather step turns into 10 coins, are taken even when the inventory
        // is full.
        if (droppedObjectID[nearestIndex] == 9 || !hudcontrol.isInventoryFull(true))
        {
            Vector3 targetPosition = new Vector3(droppedObjectX[nearestIndex] * 2, 0.2f, droppedObjectZ[nearestIndex] * 2);
            // These fields hand the choice to doObjectGatheringAction. objectSelected is an index
            // into the droppedObject arrays and is read again when the item is collected.
            playerObjectSelected = droppedObjects[nearestIndex];
            playerGatheringObject = true;
            playerGatheringObjectPhase = 1;
            objectSelected = nearestIndex;
            enableGreenMarker(targetPosition, 0f, true, 1f);
            initMarkers(player.transform.position, targetPosition);
            Debug.Log("VT: mpw 31");
            makePlayerWalkTo(targetPosition, true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Advances the pickup one phase per call. Phase 1 waits until the player is within 2 units of
    /// the object, phase 2 turns toward it, phase 3 starts the pull animation, and phase 4 collects
    /// the item partway through the animation and ends gathering once the animation stops. Phase 0
    /// and any other value do nothing.
    /// </summary>
    private void doObjectGatheringAction()
    {
        switch (playerGatheringObjectPhase)
        {
            case 1:
                if (Vector3.Distance(player.transform.position, playerObjectSelected.transform.position) < 2f)
                {
                    // forceStop and setTargetReached end the walk started by makePlayerWalkTo once
                    // the object is reached, and the green marker is hidden.
                    playerOPC.forceStop = true;
                    Debug.Log("VT: mpw 32");
                    playerOPC.setTargetReached();
                    playerOPC.playershouldrun = false;
                    playerGatheringObjectPhase = 2;
                    // objectGathered is cleared so that phase 4 collects exactly once.
                    objectGathered = false;
                    disableGreenMarker();
                }
                break;

            case 2:
                {
                    Vector3 direction = playerObjectSelected.transform.position - player.transform.position;
                    // The turn is requested once, and phase 3 follows on the next call without
                    // waiting for the turn to finish.
                    playerOPC.RotateTowards2(direction, 100f);
                    playerGatheringObjectPhase = 3;
                }
                break;

            case 3:
                // ignoreIdle stays set until phase 4 sees the animation end and clears it.
                playerOPC.ignoreIdle = true;
                playerOPC.playerAnimationTypeToPlay = ObjectPathController.animationType.PULLWEED;
                playerGatheringObjectPhase = 4;
                break;

            case 4:
                {
                    AnimationState pullAnimation = playerOPC.cg.GetComponent<Animation>()["pullweed"];
                    // Elapsed time times the clip frame rate gives the current frame. For example,
                    // 0.8 s at 30 frames per second is frame 24, past the frame-20 trigger.
                    float currentFrame = pullAnimation.time * pullAnimation.clip.frameRate;
                    pullAnimation.speed = 1f;

                    if (!objectGathered && currentFrame > 20f)
                    {
                        // The event and the icon move read the droppedObject arrays at
                        // objectSelected, so they must run before removeDroppedObject below.
                        swrve.sendCustomEvent("VT.COLLECTIONS.COLLECT_ITEM", "itemId", hudcontrol.getObjectStringID(droppedObjectID[objectSelected], droppedObjectTypeID[objectSelected]));
                        objectGathered = true;

                        if (droppedObjectID[objectSelected] == 9)
                        {
                            hudcontrol.addToCoins(10);
                            SwrveComponent.Instance.SDK.CurrencyGiven("coins", 10d);
                            sfx.playSoundFX(SoundFXController.fx.SFX_PICKUP);
                        }
                        else
                        {
                            hudcontrol.initUIIconMove(playerObjectSelected.transform.position, droppedObjectID[objectSelected], droppedObjectTypeID[objectSelected], droppedObjectColor[objectSelected], droppedObjectUsed[objectSelected], droppedObjectCount[objectSelected]);
                        }

                        removeDroppedObject(objectSelected);
                        tutorialControl.setDelayBeforeNextTutorial(2);
                    }

                    // Gathering ends when the animation is disabled, not when the item is
                    // collected; the flags and the path controller are reset here.
                    if (!playerOPC.cg.GetComponent<Animation>()["pullweed"].enabled)
                    {
                        playerGatheringObject = false;
                        playerGatheringObjectPhase = 0;
                        playerOPC.ignoreIdle = false;
                        playerOPC.pathControllerActive = true;
                    }
                }
                break;
        }
    }

    public void startLightning()
    {
        lightningOn = 2f;
        Debug.Log("VT: Start lightning");
    }

    /// <summary>
    /// Applies a weather state. FOGGY is treated as CLOUDY, the weather and a next-change time are
    /// stored, and each case switches effects, sounds, hill texture and sun cookie. The final value
    /// is saved to player preferences under "weather".
    /// </summary>
    public void setWeather(weatherType sweather)
    {
        if (sweather == weatherType.FOGGY)
        {
            sweather = weatherType.CLOUDY;
        }

        weather = sweather;
        pTimeOfDayMinutes = -1f;
        // The default next change is systemTime plus 60 times a value from 5 to 65, which is 300
        // to 3900. Rain, start-rain, start-snow and snow replace it with 60 times 5 to 10, which
        // is 300 to 600. A value with no case keeps this default and changes no effects.
        timeToNextWeatherChange = systemTime + (long)(60f * (Random.value * 60f + 5f));

        switch (sweather)
        {
            case weatherType.SUNNY:
                snowEffect.SetActive(false);
                rainEffect.SetActive(false);
                weather = weatherType.SUNNY;
                clouds1.SetActive(false);
                RenderSettings.fog = false;
                snowHouse(false);
                cloudRollEffect = 1f;
                thehills.GetComponent<Renderer>().material.SetTexture("_MainTex", hillNormalTexture);
                for (int i = 0; i < nightlights.Length; i++)
                {
                    if (nightlights[i] == null)
                    {
                        continue;
                    }
                    Vector3 lightPosition = nightlights[i].transform.position;
                    // Only lights whose name contains "Glow" move: they are lowered to 0.2 in sun
                    // and raised to 0.7 in snow. All other lights are written back unchanged.
                    if (nightlights[i].name.Contains("Glow"))
                    {
                        lightPosition.y = 0.2f;
                    }
                    nightlights[i].transform.position = lightPosition;
                }
                sfx.playSunnySounds();
                sunlight.cookie = null;
                break;

            case weatherType.RAINING:
                sfx.playRainSounds();
                snowEffect.SetActive(false);
                weather = weatherType.RAINING;
                clouds1.SetActive(false);
                RenderSettings.fog = false;
                snowHouse(false);
                followPlayer = true;
                navigating = false;
                zoomInOnPlayer = false;
                cloudRollEffect = 1f;
                thehills.GetComponent<Renderer>().material.SetTexture("_MainTex", hillNormalTexture);
                timeToNextWeatherChange = systemTime + (long)(60f * (Random.value * 5f + 5f));
                sunlight.cookie = null;
                break;

            // The start states only turn effects on and set rainFade. They leave the hills, clouds
            // and house snow alone, and starting snow does not touch rainEffect.
            case weatherType.STARTRAINING:
                cloudRollEffect = 1f;
                rainFade = 1f;
                rainEffect.SetActive(true);
                sfx.playRainSounds();
                timeToNextWeatherChange = systemTime + (long)(60f * (Random.value * 5f + 5f));
                RenderSettings.fog = false;
                break;

            case weatherType.STARTSNOWING:
                cloudRollEffect = 1f;
                rainFade = 1f;
                snowEffect.SetActive(true);
                sfx.playRainSounds();
                snowGroundCover.SetActive(true);
                // The snow cover's alpha comes from snowTransparencyLevel as it stands at this
                // point; the SNOWING case is the one that sets that level to 1.
                snowGroundCover2.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, snowTransparencyLevel);
                timeToNextWeatherChange = systemTime + (long)(60f * (Random.value * 5f + 5f));
                RenderSettings.fog = false;
                break;

            case weatherType.SNOWING:
                snowEffect.SetActive(true);
                rainEffect.SetActive(false);
                weather = weatherType.SNOWING;
                clouds1.SetActive(false);
                RenderSettings.fog = false;
                snowHouse(true);
                followPlayer = true;
                navigating = false;
                zoomInOnPlayer = false;
                cloudRollEffect = 1f;
                thehills.GetComponent<Renderer>().material.SetTexture("_MainTex", hillSnowTexture);
                snowTransparencyLevel = 1f;
                for (int i = 0; i < nightlights.Length; i++)
                {
                    if (nightlights[i] == null)
                    {
                        continue;
                    }
                    Vector3 lightPosition = nightlights[i].transform.position;
                    if (nightlights[i].name.Contains("Glow"))
                    {
                        lightPosition.y = 0.7f;
                    }
                    nightlights[i].transform.position = lightPosition;
                }
                sfx.playSunnySounds();
                timeToNextWeatherChange = systemTime + (long)(60f * (Random.value * 5f + 5f));
                sunlight.cookie = null;
                break;

            case weatherType.CLOUDY:
                snowEffect.SetActive(false);
                rainEffect.SetActive(false);
                weather = weatherType.CLOUDY;
                snowHouse(false);
                cloudRollEffect = 1f;
                cloudRollValue = 270f;
                thehills.GetComponent<Renderer>().material.SetTexture("_MainTex", hillNormalTexture);
                RenderSettings.fog = false;
                sfx.playSunnySounds();
                updateClouds();
                // The cloud cookie is used only in daytime and only when getReduceMemory is false;
                // every other path clears it.
                if (!getReduceMemory())
                {
                    if (isDay())
                    {
                        sunlight.cookie = cloudCookie;
                    }
                    else
                    {
                        sunlight.cookie = null;
                    }
                }
                else
                {
                    sunlight.cookie = null;
                }
                break;
        }

        // weather is saved after the switch, so the stored value is CLOUDY when FOGGY was
        // requested.
        PreviewLabs.PlayerPrefs.SetInt("weather", (int)weather);
    }
}

/*
 * Runs the player's room decorating mode. dropFurniture reads the pointer each call and decides
 * whether a press is a horizontal scroll of the icon strip or a vertical drag of an item. It keeps
 * its gesture state in fields such as dScrollAmountX, which scrollDecorateIcons then uses to slide
 * and ease the icons. When a drag is dropped, the item retextures the floor or walls or becomes a
 * room object; the room is then saved and updateRoomPaths sends the room's areas and obstacles to
 * playerOPC. The same class also runs the house purchase dialog and its completion timer, and
 * keeps a 16-point swipe trail for the net and machete.
 */
using System;
using PreviewLabs;
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;


public partial class PlayerBehaviourScript : MonoBehaviour
{
    /// <summary>
    /// Returns false while movingFurniture is set, when the object factory returns null, or when a
    /// new object fails either positioning pass; in every other case it returns true. Gesture
    /// tracking runs on each call, but placement happens only while dragAndDropFurniture is set.
    /// That flag is cleared after every placement attempt except the null-object return.
    /// </summary>
    public bool dropFurniture()
    {
        float dialogWidth = (int)(90.0f * ((float)Screen.width / 1024.0f));
        float dialogWidth2 = (float)80 * ((float)Screen.width / 1024.0f);
        bool valid = true;
        if (movingFurniture)
        {
            return false;
        }
        float ratioX = (float)Screen.width / 1024f;
        float ratioY = (float)Screen.height / 600f;
        // A new press starts a gesture. The start point and the hold point both take the current
        // pointer position, and all scroll and drag state is reset so later calls can choose the
        // mode again.
        if (Input.GetMouseButton(0) && !decorateButtonDown)
        {
            dtouchStart = Input.mousePosition;
            dtouchContinue = Input.mousePosition;
            dTouchHoldPosX = dtouchStart.x;
            dTouchHoldPosY = dtouchStart.y;
            decorateButtonDown = true;
            scrollingDecorateIcons = false;
            dragIconMode = false;
            dScrollAmountX = 0f;
            dScrollAmountY = 0f;
            dTouchMomentumX = 0f;
        }
        if (decorateButtonDown)
        {
            dtouchContinue = Input.mousePosition;
            dScrollAmountX = dtouchContinue.x - dTouchHoldPosX;
            // Momentum takes away a tenth of this call's horizontal movement and then decays by
            // 0.9. For example, from rest a move of +20 gives (0 - 2) * 0.9 = -1.8; on release
            // dScrollAmountX becomes 1.8, so the strip keeps drifting the way it was dragged.
            dTouchMomentumX -= (dtouchContinue.x - dTouchHoldPosX) * 0.1f;
            dTouchMomentumX *= 0.9f;
            dTouchHoldPosX = dtouchContinue.x;
            dScrollAmountY = dtouchContinue.y - dTouchHoldPosY;
            dTouchHoldPosY = dtouchContinue.y;
            // The first axis to move 16 pixels from the start point sets the mode, and each mode
            // blocks the other, so scrolling and dragging never both become true. If both axes
            // pass 16 in the same call, scrolling wins because it is checked first.
            if (dtouchContinue.x - dtouchStart.x >= 16f || dtouchContinue.x - dtouchStart.x <= -16f)
            {
                if (!dragIconMode)
                {
                    scrollingDecorateIcons = true;
                }
            }
            if (dtouchContinue.y - dtouchStart.y >= 16f || dtouchContinue.y - dtouchStart.y <= -16f)
            {
                if (!scrollingDecorateIcons)
                {
                    dragIconMode = true;
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (scrollingDecorateIcons)
            {
                dScrollAmountX = -dTouchMomentumX;
            }
            decorateButtonDown = false;
        }
        Rect cpos = new Rect(0f, 0f, 0f, 0f);
        float touchPosDX3 = 0f;
        float touchPosDY3 = 0f;
        int i2 = -1;
        // The pointer ray is cast onto the plane built from planeorient and planePoint. If it
        // misses the plane, roomHit stays at the origin.
        Ray ray = maincamera.ScreenPointToRay(Input.mousePosition);
        int room = 0;
        Plane compPlane = new Plane(planeorient, planePoint);
        float planeDist;
        Vector3 roomHit = Vector3.zero;
        Vector3 loc = Vector3.zero;
        float distanceToPlayer = 0f;
        if (compPlane.Raycast(ray, out planeDist))
        {
            roomHit = ray.GetPoint(planeDist);
            Debug.Log(string.Concat("VT: roomHit Object = ", roomHit));
        }
        getRoomNumber();
        // Wall tags are numbered from 1, so room index 0 reads the tags ending in 1. The left and
        // right collider centres give the X limits and the facing wall gives the top Z limit.
        roomLeftLimitX = GameObject.FindGameObjectWithTag(string.Concat("Left Wall", roomNumber + 1)).GetComponent<Collider>().bounds.center.x;
        roomRightLimitX = GameObject.FindGameObjectWithTag(string.Concat("Right Wall", roomNumber + 1)).GetComponent<Collider>().bounds.center.x;
        roomTopLimitZ = GameObject.FindGameObjectWithTag(string.Concat("Facing Wall", roomNumber + 1)).GetComponent<Collider>().bounds.center.z;
        if (dragAndDropFurniture)
        {
            Debug.Log("VT: dragAndDropFurniture)");
            cpos.x = 10000f;
            // itemIDToDrop 5 retextures the floor and 4 retextures the walls. Neither adds a room
            // object. Every other id goes through the branch below.
            if (itemIDToDrop == 5)
            {
                decorateFloor(itemIDTypeToDrop, itemColorToDrop, roomNumber, false);
                sfx.playSoundFX(SoundFXController.fx.SFX_PLACE_FURNITURE);
            }
            else if (itemIDToDrop == 4)
            {
                decorateWall(itemIDTypeToDrop, itemColorToDrop, roomNumber, false);
                sfx.playSoundFX(SoundFXController.fx.SFX_PLACE_FURNITURE);
            }
            else if (totalRoomObjects[room] < MAXROOMOBJECTS && decorateMode == 0)
            {
                // num is the next free slot. The object is stored there before it is checked, and
                // the count only grows on a valid drop, so a rejected slot is written over by the
                // next drop.
                int num = totalRoomObjects[room];
                sfx.playSoundFX(SoundFXController.fx.SFX_PLACE_FURNITURE);
                Debug.Log("VT: Instantiate = " + itemIDTypeToDrop);
                // Ids 12 and 16 come from the townFeatureUI painting and misc factories. Ids 8 and
                // 1 share the no-billboard prefab, with its second child renderer hidden and the
                // tool texture applied. Id 2 uses the plant prefab, and every other id is
                // furniture.
                if (itemIDToDrop == 12)
                {
                    roomObjects[room, num] = townFeatureUI.getNewPaintingObject(itemIDTypeToDrop, itemColorToDrop);
                }
                else if (itemIDToDrop == 16)
                {
                    roomObjects[room, num] = townFeatureUI.getNewMiscObject(itemIDTypeToDrop, itemColorToDrop);
                }
                else if (itemIDToDrop == 8)
                {
                    roomObjects[room, num] = UnityEngine.Object.Instantiate(droppedObjectNoBillboard);
                    roomObjects[room, num].GetComponentsInChildren<MeshRenderer>()[1].enabled = false;
                    roomObjects[room, num].GetComponent<Renderer>().material.SetTexture("_MainTex", hudcontrol.getToolTexture(itemIDToDrop, itemIDTypeToDrop));
                }
                else if (itemIDToDrop == 1)
                {
                    roomObjects[room, num] = UnityEngine.Object.Instantiate(droppedObjectNoBillboard);
                    roomObjects[room, num].GetComponentsInChildren<MeshRenderer>()[1].enabled = false;
                    roomObjects[room, num].GetComponent<Renderer>().material.SetTexture("_MainTex", hudcontrol.getToolTexture(itemIDToDrop, itemIDTypeToDrop));
                }
                else if (itemIDToDrop == 2)
                {
                    roomObjects[room, num] = UnityEngine.Object.Instantiate(droppedPlantObject);
                    roomObjects[room, num].GetComponent<Renderer>().material.SetTexture("_MainTex", hudcontrol.getToolTexture(itemIDToDrop, itemIDTypeToDrop));
                }
                else
                {
                    roomObjects[room, num] = townFeatureUI.getNewFurnitureObject(itemIDTypeToDrop, itemColorToDrop);
                }
                // This return skips clearing dragAndDropFurniture, so the next call tries the drop
                // again.
                if (roomObjects[room, num] == null)
                {
                    return false;
                }
                roomObjectsId[room, num] = itemIDToDrop;
                roomObjectsType[room, num] = itemIDTypeToDrop;
                roomObjectsColor[room, num] = itemColorToDrop;
                // The hit point keeps the new object's own height, so only X and Z follow the
                // pointer.
                roomHit.y = roomObjects[room, num].transform.position.y;
                roomObjects[room, num].transform.position = roomHit;
                Debug.Log(string.Concat("VT: roomHit = ", roomHit));
                furnitureSelected = roomObjects[room, num];
                furnitureSelectedID = roomObjectsId[room, num];
                furnitureSelectedType = roomObjectsType[room, num];
                // The second pass starts from wherever the first pass left the object. If either
                // pass fails, the drop is invalid and the object is destroyed. Its slot is then
                // not counted, so loops bounded by totalRoomObjects never reach it.
                if (!positionFurnitureObject(roomHit, true, true))
                {
                    valid = false;
                }
                if (!positionFurnitureObject(furnitureSelected.transform.position, false, true))
                {
                    valid = false;
                }
                if (!valid)
                {
                    UnityEngine.Object.Destroy(roomObjects[room, num]);
                }
                if (num == totalRoomObjects[room] && valid)
                {
                    totalRoomObjects[room]++;
                }
                furnitureSelected = null;
                // The save and the path rebuild run whether or not the drop was valid.
                saveRoomObjects("PlayerRoom");
                updateRoomPaths();
            }
            dragAndDropFurniture = false;
            return valid;
        }
        return valid;
    }
    /// <summary>
    /// Moves the object to the free spot nearest its start, checking the left wall, then the right
    /// wall, then the facing wall in steps of 0.25. At each candidate the object is moved there and
    /// its collider bounds are tested against every other counted room object. The nearest free
    /// candidate wins, and its wall sets the yaw: 90 for left, 270 for right, 180 for facing. If no
    /// candidate is free and within 1000 units, furniturePositionGoto keeps its earlier value and
    /// the yaw is unchanged.
    /// </summary>
    private void initWallObject(GameObject furnitureSelected)
    {
        float posX3;
        float posZ3;
        float posY3;
        float finalPosX = 0f;
        float finalPosZ = 0f;
        Vector3 pos2;
        bool hit = false;
        float minDist = 1000f;
        int n;
        // This uses the row for roomNumber, not row 0 as dropFurniture does.
        int room = roomNumber;
        GameObject lwall = GameObject.FindGameObjectWithTag(string.Concat("Left Wall", roomNumber + 1));
        GameObject rwall = GameObject.FindGameObjectWithTag(string.Concat("Right Wall", roomNumber + 1));
        GameObject fwall = GameObject.FindGameObjectWithTag(string.Concat("Facing Wall", roomNumber + 1));
        roomLeftLimitX = lwall.GetComponent<Collider>().bounds.center.x;
        roomRightLimitX = rwall.GetComponent<Collider>().bounds.center.x;
        roomTopLimitZ = fwall.GetComponent<Collider>().bounds.center.z;
        posY3 = furnitureSelected.transform.position.y;
        Vector3 initialPos2 = furnitureSelected.transform.position;
        Quaternion rotationTemp = furnitureSelected.transform.rotation;
        Vector3 rotation = rotationTemp.eulerAngles;
        posX3 = roomLeftLimitX;
        posZ3 = roomBottomLimitZ;
        // Left wall candidates run from roomBottomLimitZ up to, but not including, roomTopLimitZ.
        // For example, bottom 0 and top 10 give 40 candidates: 0, 0.25, … 9.75.
        while (posZ3 < roomTopLimitZ)
        {
            pos2.x = posX3;
            pos2.z = posZ3;
            pos2.y = posY3;
            furnitureSelected.transform.position = pos2;
            hit = false;
            hitbounds = furnitureSelected.GetComponent<Collider>().bounds;
            for (n = 0; n < totalRoomObjects[room]; n++)
            {
                // Skipped here: empty slots, the object itself, and any object tagged as this same
                // wall.
                if (roomObjects[room, n] == null || roomObjects[room, n] == furnitureSelected || roomObjects[room, n].GetComponent<Collider>().gameObject.tag == string.Concat("Left Wall", roomNumber + 1))
                {
                    continue;
                }
                if (roomObjects[room, n].GetComponent<Collider>().bounds.Intersects(hitbounds))
                {
                    hit = true;
                }
            }
            // The test is strict less-than, so on equal distances the earlier candidate stays.
            // Ties therefore favour the left wall, then the right wall, then the facing wall.
            if (!hit && Vector3.Distance(pos2, initialPos2) < minDist)
            {
                minDist = Vector3.Distance(pos2, initialPos2);
                finalPosX = posX3;
                finalPosZ = posZ3;
                rotation.y = 90f;
                furniturePositionGoto.x = finalPosX;
                furniturePositionGoto.y = furnitureSelected.transform.position.y;
                furniturePositionGoto.z = finalPosZ;
            }
            posZ3 += 0.25f;
        }
        posX3 = roomRightLimitX;
        posZ3 = roomBottomLimitZ;
        while (posZ3 < roomTopLimitZ)
        {
            pos2.x = posX3;
            pos2.z = posZ3;
            pos2.y = posY3;
            furnitureSelected.transform.position = pos2;
            hit = false;
            hitbounds = furnitureSelected.GetComponent<Collider>().bounds;
            for (n = 0; n < totalRoomObjects[room]; n++)
            {
                if (roomObjects[room, n] == null || roomObjects[room, n] == furnitureSelected || roomObjects[room, n].GetComponent<Collider>().gameObject.tag == string.Concat("Right Wall", roomNumber + 1))
                {
                    continue;
                }
                if (roomObjects[room, n].GetComponent<Collider>().bounds.Intersects(hitbounds))
                {
                    hit = true;
                }
            }
            if (!hit && Vector3.Distance(pos2, initialPos2) < minDist)
            {
                minDist = Vector3.Distance(pos2, initialPos2);
                finalPosX = posX3;
                finalPosZ = posZ3;
                furniturePositionGoto.x = finalPosX;
                furniturePositionGoto.y = furnitureSelected.transform.position.y;
                furniturePositionGoto.z = finalPosZ;
                rotation.y = 270f;
            }
            posZ3 += 0.25f;
        }
        posZ3 = roomTopLimitZ;
        posX3 = roomLeftLimitX;
        // The facing wall scan runs X from the left limit to one unit past the right limit, at the
        // facing wall's Z.
        while (posX3 < roomRightLimitX + 1f)
        {
            pos2.x = posX3;
            pos2.z = posZ3;
            pos2.y = posY3;
            furnitureSelected.transform.position = pos2;
            hit = false;
            hitbounds = furnitureSelected.GetComponent<Collider>().bounds;
            for (n = 0; n < totalRoomObjects[room]; n++)
            {
                if (roomObjects[room, n] == null || roomObjects[room, n] == furnitureSelected || roomObjects[room, n].GetComponent<Collider>().gameObject.tag == string.Concat("Facing Wall", roomNumber + 1))
                {
                    continue;
                }
                if (roomObjects[room, n].GetComponent<Collider>().bounds.Intersects(hitbounds))
                {
                    hit = true;
                }
            }
            if (!hit && Vector3.Distance(pos2, initialPos2) < minDist)
            {
                minDist = Vector3.Distance(pos2, initialPos2);
                finalPosX = posX3;
                finalPosZ = posZ3;
                furniturePositionGoto.x = finalPosX;
                furniturePositionGoto.y = furnitureSelected.transform.position.y;
                furniturePositionGoto.z = finalPosZ;
                rotation.y = 180f;
            }
            posX3 += 0.25f;
        }
        // The scan left the object at its last candidate, so this final move to
        // furniturePositionGoto sets where it actually rests.
        rotationTemp.eulerAngles = rotation;
        furnitureSelected.transform.rotation = rotationTemp;
        furnitureSelected.transform.position = furniturePositionGoto;
    }
    /// <summary>
    /// Rebuilds the navigation graphs through playerOPC.updateAllGraphs, which takes a centre, a
    /// size and a flag. The broad room areas go first, some with true and a front strip with false.
    /// Then room objects, walls and exhibits follow, all with false, in that order.
    /// </summary>
    public void updateRoomPaths()
    {
        int i;
        int room;
        // When insideRoomID is 0, an extra area is added 30 units forward in Z from the room
        // start. interiorRoomLayout[3] sets its size: 3 gives 20 by 25, 2 gives 15 by 10, and any
        // other value adds nothing.
        if (insideRoomID == 0)
        {
            if (townFeatureUI.interiorRoomLayout[3] == 3)
            {
                Vector3 vector = new Vector3(roomStartPosX, 0f, roomStartPosZ + 30f);
                Vector3 mscale3 = new Vector3(20f, 0f, 25f);
                playerOPC.updateAllGraphs(vector, mscale3, true, 1);
            }
            if (townFeatureUI.interiorRoomLayout[3] == 2)
            {
                Vector3 vector2 = new Vector3(roomStartPosX, 0f, roomStartPosZ + 30f);
                Vector3 mscale3 = new Vector3(15f, 0f, 10f);
                playerOPC.updateAllGraphs(vector2, mscale3, true, 1);
            }
        }
        // The main floor is 70 by 35, centred 15 units in Z. Then a 5-unit deep strip at Z - 1 is
        // passed with false, and after it a 5 by 4 patch at the room start is passed with true.
        Vector3 vector3 = new Vector3(roomStartPosX, 0f, roomStartPosZ + 15f);
        Vector3 mscale2 = new Vector3(70f, 0f, 35f);
        playerOPC.updateAllGraphs(vector3, mscale2, true, 1);
        Vector3 vector4 = new Vector3(roomStartPosX, 0f, roomStartPosZ + -1f);
        mscale2 = new Vector3(70f, 0f, 5f);
        playerOPC.updateAllGraphs(vector4, mscale2, false, 1);
        Vector3 vector5 = new Vector3(roomStartPosX, 0f, roomStartPosZ);
        mscale2 = new Vector3(5f, 0f, 4f);
        playerOPC.updateAllGraphs(vector5, mscale2, true, 1);
        // Only objects in row 0 are added. Paintings (id 12) higher than 2 units are skipped, so
        // only paintings near floor level enter the graph.
        room = 0;
        for (i = 0; i < totalRoomObjects[room]; i++)
        {
            if (roomObjects[room, i] == null)
            {
                continue;
            }
            if (roomObjectsId[room, i] == 12 && roomObjects[room, i].transform.position.y > 2f)
            {
                continue;
            }
            hitbounds = roomObjects[room, i].GetComponent<Collider>().bounds;
            Vector3 cloc = hitbounds.center;
            Vector3 size = hitbounds.size;
            playerOPC.updateAllGraphs(cloc, size, false, 1);
        }
        // Wall tags 1 to 4 are looked up, and missing tags are skipped. Colliders whose centre is
        // above 7 are ignored. Side walls grow by 1 in X and 2 in Z, and facing walls by 2 in X
        // and 1 in Z, so each obstacle is a little larger than its wall.
        i = 1;
        while (i < 5)
        {
            GameObject tmpObject = GameObject.FindGameObjectWithTag(string.Concat("Left Wall", i));
            if (tmpObject != null)
            {
                Collider[] lcols = tmpObject.GetComponentsInChildren<Collider>();
                for (room = 0; room < lcols.Length; room++)
                {
                    if (lcols[room].bounds.center.y > 7f)
                    {
                        continue;
                    }
                    hitbounds = lcols[room].bounds;
                    Vector3 cloc = hitbounds.center;
                    Vector3 size = hitbounds.size;
                    size.x += 1f;
                    size.z += 2f;
                    playerOPC.updateAllGraphs(cloc, size, false, 1);
                }
            }
            GameObject tmpObject2 = GameObject.FindGameObjectWithTag(string.Concat("Right Wall", i));
            if (tmpObject2 != null)
            {
                Collider[] rcols = tmpObject2.GetComponentsInChildren<Collider>();
                for (room = 0; room < rcols.Length; room++)
                {
                    if (rcols[room].bounds.center.y > 7f)
                    {
                        continue;
                    }
                    hitbounds = rcols[room].bounds;
                    Vector3 cloc = hitbounds.center;
                    Vector3 size = hitbounds.size;
                    size.x += 1f;
                    size.z += 2f;
                    playerOPC.updateAllGraphs(cloc, size, false, 1);
                }
            }
            GameObject tmpObject3 = GameObject.FindGameObjectWithTag(string.Concat("Facing Wall", i));
            if (tmpObject3 != null)
            {
                Collider[] fcols = tmpObject3.GetComponentsInChildren<Collider>();
                for (room = 0; room < fcols.Length; room++)
                {
                    Vector3 cloc = fcols[room].bounds.center;
                    // A facing wall centre with X above 500 is moved down by 850 in this local
                    // copy only; the collider itself is not changed. The height check below still
                    // reads the collider's own bounds.
                    if (cloc.x > 500f)
                    {
                        cloc.x -= 850f;
                    }
                    Debug.Log("VT: fcols[j].bounds.center.x = " + fcols[room].bounds.center.x);
                    if (fcols[room].bounds.center.y > 7f)
                    {
                        continue;
                    }
                    hitbounds = fcols[room].bounds;
                    Vector3 size = hitbounds.size;
                    size.x += 2f;
                    size.z += 1f;
                    playerOPC.updateAllGraphs(cloc, size, false, 1);
                }
            }
            i++;
        }
        // Only colliders tagged "Exhibit" under interiors[insideRoomID] are added, each padded by
        // one unit in X and Z.
        Collider[] flcols = interiors[(int)insideRoomID].GetComponentsInChildren<Collider>();
        for (i = 0; i < flcols.Length; i++)
        {
            if (flcols[i].gameObject.tag != "Exhibit")
            {
                continue;
            }
            Bounds exhibitBounds = flcols[i].bounds;
            Vector3 cloc = exhibitBounds.center;
            Vector3 size = exhibitBounds.size;
            size.x += 1f;
            size.z += 1f;
            playerOPC.updateAllGraphs(cloc, size, false, 1);
        }
    }
    /// <summary>
    /// Lays out the strip chosen by icontype (0 furniture, 1 wallpaper, 2 floor) as a row spaced
    /// height_lim apart from iconsPositionX[decorateMode], then applies this call's scroll. All
    /// sizes scale with screen width against 1024. At 2048 wide, icons are 160 px, spacing is 180,
    /// the zero position is 400 and the scroll limit is 400 - 1512 = -1112.
    /// </summary>
    private void scrollDecorateIcons(int icontype, float xscroll)
    {
        int n;
        // The rate scales 0.05 by frame time against 60 fps, so at 60 fps it is about 0.05.
        float sSpeed = 0.05f * (Time.smoothDeltaTime * 60f);
        float height = 80f * ((float)Screen.width / 1024f);
        float height_lim = (int)(90f * ((float)Screen.width / 1024f));
        float tipsPosX = 756f * ((float)Screen.width / 1024f);
        float iconsZeroPosX = 200f * ((float)Screen.width / 1024f);
        float iconScrollLimM = iconsZeroPosX - tipsPosX;
        // 9999 marks one of the three strip positions as unset, and it becomes the zero position
        // on first use.
        for (n = 0; n < 3; n++)
        {
            if (iconsPositionX[n] == 9999f)
            {
                iconsPositionX[n] = iconsZeroPosX;
            }
        }
        if (dScrollAmountX > 30f)
        {
            dScrollAmountX = 30f;
        }
        if (dScrollAmountX < -30f)
        {
            dScrollAmountX = -30f;
        }
        // The icons are placed before this call's scroll is added, so they show the offset from
        // the previous call.
        float xpos = iconsPositionX[decorateMode];
        Rect cpos = new Rect(xpos, 3f, height, height);
        switch (icontype)
        {
            case 0:
                {
                    for (n = 0; n < furnitureSliderIcons.Length; n++)
                    {
                        xpos = iconsPositionX[decorateMode] + height_lim * (float)n;
                        cpos = new Rect(xpos, 3f, height, height);
                        furnitureSliderIcons[n].GetComponent<GUITexture>().pixelInset = cpos;
                    }

                    break;
                }
            case 1:
                {
                    for (n = 0; n < wallPaperSliderIcons.Length; n++)
                    {
                        xpos = iconsPositionX[decorateMode] + height_lim * (float)n;
                        cpos = new Rect(xpos, 3f, height, height);
                        wallPaperSliderIcons[n].GetComponent<GUITexture>().pixelInset = cpos;
                    }

                    break;
                }
            case 2:
                {
                    for (n = 0; n < floorSliderIcons.Length; n++)
                    {
                        xpos = iconsPositionX[decorateMode] + height_lim * (float)n;
                        cpos = new Rect(xpos, 3f, height, height);
                        floorSliderIcons[n].GetComponent<GUITexture>().pixelInset = cpos;
                    }

                    break;
                }
        }
        // Both arrows are shown on every call and hidden only at an end. Moving right while at or
        // past zero eases back toward zero and hides the right arrow. Moving left at or past the
        // limit eases toward the limit and hides the left arrow. For example, zero 200, position
        // 190, scroll 20: 210 eases with t 0.1 to 209.
        leftSliderArrow.SetActive(value: true);
        rightSliderArrow.SetActive(value: true);
        iconsPositionX[decorateMode] += dScrollAmountX;
        if (iconsPositionX[decorateMode] >= iconsZeroPosX && dScrollAmountX > 0f)
        {
            iconsPositionX[decorateMode] = Mathf.Lerp(iconsPositionX[decorateMode], iconsZeroPosX, sSpeed * 2f);
            rightSliderArrow.SetActive(value: false);
        }
        if (iconsPositionX[decorateMode] <= iconScrollLimM && dScrollAmountX < 0f)
        {
            iconsPositionX[decorateMode] = Mathf.Lerp(iconsPositionX[decorateMode], iconScrollLimM, sSpeed * 2f);
            leftSliderArrow.SetActive(value: false);
        }
        // The scroll decays toward zero on each call, so the momentum handed over on release fades
        // out over the following calls.
        dScrollAmountX = Mathf.Lerp(dScrollAmountX, 0f, sSpeed);
    }
    /// <summary>
    /// Puts the wallpaper texture, with a white tint, on the left, right and facing walls of room +
    /// 1, and returns early if the left wall tag is missing. Only material 0 of each renderer is
    /// set. On the facing wall, renderers named DoorFloor1 or InnerWall1, and any with more than
    /// one material, are left alone.
    /// </summary>
    private void decorateWall(int wallpaper, int col, int room, bool restore)
    {
        int j;
        MeshRenderer[] components;
        Color c = Color.white;
        GameObject walll = GameObject.FindGameObjectWithTag(string.Concat("Left Wall", room + 1));
        if (walll == null)
        {
            return;
        }
        GameObject wallr = GameObject.FindGameObjectWithTag(string.Concat("Right Wall", room + 1));
        GameObject wallf = GameObject.FindGameObjectWithTag(string.Concat("Facing Wall", room + 1));
        components = walll.GetComponentsInChildren<MeshRenderer>();
        for (int num = 0; num < components.Length; num++)
        {
            for (j = 0; j < components[num].materials.Length; j++)
            {
                components[num].materials[0].SetTexture("_MainTex", townFeatureUI.getWallpaperTexture(wallpaper));
                components[num].materials[0].color = c;
            }
        }
        components = wallr.GetComponentsInChildren<MeshRenderer>();
        for (int num = 0; num < components.Length; num++)
        {
            for (j = 0; j < components[num].materials.Length; j++)
            {
                components[num].materials[0].SetTexture("_MainTex", townFeatureUI.getWallpaperTexture(wallpaper));
                components[num].materials[0].color = c;
            }
        }
        components = wallf.GetComponentsInChildren<MeshRenderer>();
        for (int num = 0; num < components.Length; num++)
        {
            for (j = 0; j < components[num].materials.Length; j++)
            {
                if (components[num].gameObject.name == "DoorFloor1" || components[num].gameObject.name == "InnerWall1" || components[num].materials.Length > 1)
                {
                    continue;
                }
                components[num].materials[0].SetTexture("_MainTex", townFeatureUI.getWallpaperTexture(wallpaper));
                components[num].materials[0].color = c;
            }
        }
        // Unless restoring, the old wallpaper and colour go back to inventory before the new ones
        // are stored and saved. The tint is always white; col is only stored.
        if (!restore)
        {
            hudcontrol.addObjectToInventory(HUDControl.UIObjectID.WALLPAPER, roomWallPaper[room], false, roomWallPaperColor[room]);
            roomWallPaper[room] = wallpaper;
            roomWallPaperColor[room] = col;
            saveRoomDecoration("PlayerRoomDec");
        }
    }
    /// <summary>
    /// The floor is found by object name rather than by tag, and every material of every child
    /// renderer gets the flooring texture. Unless restoring, the old flooring goes back to
    /// inventory, the new tile and colour are stored, and the decoration is saved.
    /// </summary>
    private void decorateFloor(int floortile, int col, int room, bool restore)
    {
        getRoomNumber();
        GameObject tmpObject = GameObject.Find("Floor" + (room + 1));
        if (tmpObject == null)
        {
            return;
        }
        MeshRenderer[] components;
        Color c = Color.white;
        components = tmpObject.GetComponentsInChildren<MeshRenderer>();
        for (int num = 0; num < components.Length; num++)
        {
            for (int j = 0; j < components[num].materials.Length; j++)
            {
                components[num].materials[j].SetTexture("_MainTex", townFeatureUI.getFlooringTexture(floortile));
                components[num].materials[j].color = c;
            }
        }
        if (!restore)
        {
            hudcontrol.addObjectToInventory(HUDControl.UIObjectID.FLOORING, roomFlooring[room], false, roomFlooringColor[room]);
            roomFlooring[room] = floortile;
            roomFlooringColor[room] = col;
            saveRoomDecoration("PlayerRoomDec");
        }
    }
    /// <summary>
    /// Once systemTime passes a nonzero completion time, the stored house state becomes 2. The
    /// timer is then zeroed so this fires only once.
    /// </summary>
    private void testHouseCompletion()
    {
        if (houseCompletionTime > 0 && systemTime > houseCompletionTime)
        {
            PlayerPrefs.SetInt("House Bought", 2);
            setHousePurchaseState();
            houseCompletionTime = 0L;
        }
    }
    /// <summary>
    /// Whatever the stored values are, houseCompletionTime ends at 0.
    /// </summary>
    private void setHousePurchaseState()
    {
        int housePurchase = PlayerPrefs.GetInt("House Bought");
        string houseStr = PlayerPrefs.GetString("House Completion Time");

        houseCompletionTime = 0L;
    }
    /// <summary>
    /// Slides one of two dialogs through hpVPos: toward 100 while open and toward -500 once
    /// dismissed, closing when it drops below -490. Clicks count only above 90, when the dialog is
    /// nearly in place. From -500 with t 0.1, it takes about 39 calls, since 600 × 0.9^39 ≈ 9.9.
    /// </summary>
    private void doHousePurchaseDialog()
    {
        float ratioX = (float)Screen.width / 1024f;
        float ratioY = (float)Screen.height / 600f;
        float sSpeed = 0.1f * (Time.smoothDeltaTime * 60f);
        Rect tempr = new Rect(219f * ratioX, hpVPos, 529f * ratioX, 409f * ratioY);
        // The completion dialog waits for the HUD fade to finish, and it slides in with a fixed
        // 0.1 rather than sSpeed. When it closes, the state becomes 3; on the dismissing click, a
        // 40 by 40 area at (35, 0, 7) is passed to the graphs with false.
        if (houseReady)
        {
            if (hudcontrol.fadeamount > 0f)
            {
                return;
            }
            houseCompleteDialog.GetComponent<GUITexture>().pixelInset = tempr;
            if (housePurchaseDialogEnd)
            {
                hpVPos = Mathf.Lerp(hpVPos, -500f, sSpeed);
                if (hpVPos < -490f)
                {
                    housePurchaseDialogScreen = false;
                    housePurchaseDialogEnd = false;
                    housePurchaseScreen.SetActive(value: false);
                    PlayerPrefs.SetInt("House Bought", 3);
                }
            }
            else
            {
                hpVPos = Mathf.Lerp(hpVPos, 100f, 0.1f);
            }
            if (Input.GetMouseButtonUp(0) && hpVPos > 90f)
            {
                housePurchaseDialogEnd = true;
                Vector3 loc = new Vector3(35f, 0f, 7f);
                Vector3 size = new Vector3(40f, 0f, 40f);
                playerOPC.updateAllGraphs(loc, size, false, 1);
            }
        }
        else
        {
            housePurchaseDialog.GetComponent<GUITexture>().pixelInset = tempr;
            if (housePurchaseDialogEnd)
            {
                hpVPos = Mathf.Lerp(hpVPos, -500f, sSpeed);
                if (hpVPos < -490f)
                {
                    housePurchaseDialogScreen = false;
                    housePurchaseDialogEnd = false;
                    if (buyHouse)
                    {
                        forSaleSign.GetComponent<Renderer>().material.mainTexture = soldTexture;
                    }
                    housePurchaseScreen.SetActive(value: false);
                }
            }
            else
            {
                hpVPos = Mathf.Lerp(hpVPos, 100f, sSpeed);
            }
            if (Input.GetMouseButtonUp(0) && hpVPos > 90f)
            {
                // A click on the left half of the screen buys the house: construction starts, the
                // state becomes 1 and the completion time is set to systemTime + 86400 and stored
                // as a string. A click on the right half only closes the dialog.
                if (Input.mousePosition.x < (float)(Screen.width / 2))
                {
                    buyHouse = true;
                    houseConstruction.SetActive(value: true);
                    PlayerPrefs.SetInt("House Bought", 1);
                    houseCompletionTime = systemTime + 86400;
                    PlayerPrefs.SetString("House Completion Time", string.Empty + houseCompletionTime);
                }
                housePurchaseDialogEnd = true;
            }
            // While construction is active, its Y scale eases toward 5 by a tenth of the remaining
            // gap on each call, with X and Z fixed at 6.
            if (houseConstruction.activeSelf)
            {
                yscale = Mathf.Lerp(yscale, 5f, 0.1f);
                houseConstruction.transform.localScale = new Vector3(6f, yscale, 6f);
            }
        }

    }
    /// <summary>
    /// Fills all 16 trail points with one point and saves the camera position, so the first
    /// drawSwipe sees no camera movement. The plane raycast only decides whether the point is used:
    /// the point is 0.01 along the ray, not the plane hit, and a miss leaves the origin.
    /// </summary>
    public void initSwipeLine()
    {
        swipeLinePos = 15;
        Plane compPlane = new Plane(planeorient2, planePoint2);
        LineRenderer lineRenderer = swipeTrail.GetComponent<LineRenderer>();
        cmousepos = Input.mousePosition;
        Ray ray = maincamera.ScreenPointToRay(cmousepos);
        float planeDist;
        Vector3 roomHit = Vector3.zero;
        if (compPlane.Raycast(ray, out planeDist))
        {
            roomHit = ray.GetPoint(0.01f);
        }
        for (int i = 0; i < 16; i++)
        {
            swipeLine[i] = roomHit;
        }
        ccamerapos = maincamera.transform.position;
    }
    /// <summary>
    /// Does nothing with two touches, or when the player has neither net nor machete. The
    /// LineRenderer is expected to hold 16 positions.
    /// </summary>
    public void drawSwipe()
    {
        if (Input.touchCount == 2 || !playerHasNet && !playerHasMachete)
        {
            return;
        }

        int i;
        Plane compPlane = new Plane(planeorient2, planePoint2);
        LineRenderer lineRenderer = swipeTrail.GetComponent<LineRenderer>();
        cmousepos = Input.mousePosition;
        Ray ray = maincamera.ScreenPointToRay(cmousepos);
        float planeDist;
        Vector3 roomHit = Vector3.zero;
        if (compPlane.Raycast(ray, out planeDist))
        {
            roomHit = ray.GetPoint(0.1f);
        }
        ccamerapos2 = ccamerapos - maincamera.transform.position;
        // The new point is stored with the camera movement added, and the loop below takes that
        // movement away again. So the new point ends at roomHit, while older points shift to make
        // up for the camera moving.
        if (pmousepos != cmousepos && (swingingNet || swingingMachete))
        {
            swipeLine[swipeLinePos] = roomHit + ccamerapos2;
        }
        for (i = 0; i < 16; i++)
        {
            swipeLine[i] -= ccamerapos2;
            lineRenderer.SetPosition(i, swipeLine[i]);
        }
        ccamerapos = maincamera.transform.position;
        // Shifting down drops the oldest point and leaves the last two slots equal. If the pointer
        // then stays still, no new point is written and the trail shrinks toward one point.
        for (i = 1; i < 16; i++)
        {
            swipeLine[i - 1] = swipeLine[i];
        }
        pmousepos = cmousepos;
    }
    /// <summary>
    /// Only X and Y are kept; the line is drawn in 2D by DrawLine2.
    /// </summary>
    public void DrawLine(Vector3 pointA, Vector3 pointB, Color color, float width)
    {
        Camera cam = maincamera;
        Vector2 posA = Vector2.zero;
        posA.x = pointA.x;
        posA.y = pointA.y;
        Vector2 posB = Vector2.zero;
        posB.x = pointB.x;
        posB.y = pointB.y;
        DrawLine2(posA, posB, color, width);
    }

    /// <summary>
    /// Draws a 1 by 1 texture stretched to the line's length and rotated about pointA. Lines
    /// shorter than 16 are padded to 16: A (0,0) to B (0,10) gives angle 90 and length 16.
    /// GUI.DrawTexture needs OnGUI, and the GUI matrix and colour are restored afterwards so later
    /// GUI drawing is not affected.
    /// </summary>
    public void DrawLine2(Vector2 pointA, Vector2 pointB, Color color, float width)
    {
        if (!swipeImage)
        {
            swipeImage = new Texture2D(1, 1);
        }
        Color tmpCol = GUI.color;
        GUI.color = color;
        Matrix4x4 oldMatrix = GUI.matrix;
        float angle = Mathf.Atan2(pointB.y - pointA.y, pointB.x - pointA.x) * 180f / 3.1415927f;
        float mag = (pointA - pointB).magnitude;
        if (mag < 16f)
        {
            mag = 16f;
        }
        GUIUtility.RotateAroundPivot(angle, pointA);
        GUI.DrawTexture(new Rect(pointA.x, pointA.y, mag, width), swipeImage);
        GUI.matrix = oldMatrix;
        GUI.color = tmpCol;
    }
}

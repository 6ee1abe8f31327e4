using UnityEngine;
using System;
using UnityEngine.UI;
using PreviewLabs;
using JsonFx.Json;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

#if ((UNITY_IPHONE || UNITY_ANDROID) && !UNITY_EDITOR)
using Facebook;
#endif


public partial class PlayerBehaviourScript : MonoBehaviour {
	private void createRandomRoomContents(string npcName){
		Vector3 temp = Vector3.zero;
		Vector3 temp2 = Vector3.zero;
		int roomItem = 0;
		Quaternion qt;
		
		int i = (int)(UnityEngine.Random.value*randomBeds.Length);
		int color = 0;
		int walt = (int)(UnityEngine.Random.value*3);
		if(i == 1){
			color = (int)(UnityEngine.Random.value*5);
		}else if(i == 3){
			color= (int)(UnityEngine.Random.value*3)+5;
		}
		
		if(walt == 0){
			roomObjects[0,roomItem] = new GameObject();
			roomObjectsId[0,roomItem] = 3;
			roomObjectsType[0,roomItem] = randomBeds[i];
			temp2.y = randomBedRot[i];
			temp.x = 178;
			temp.y = 0;
			temp.z = 211.5f;
			roomObjects[0,roomItem].transform.position = temp;
			qt = roomObjects[0,roomItem].transform.rotation;
			qt.eulerAngles= temp2;
			roomObjects[0,roomItem].transform.rotation = qt;
			roomObjectsColor[0,roomItem] = color; 
			roomItem++;
		
			roomObjects[0,roomItem] = new GameObject();
			roomObjectsId[0,roomItem] = 3;
			roomObjectsType[0,roomItem] = randomTable[i];
			temp2.y = randomTableRot[i];
			temp.x = 180.75f;
			temp.y = 0;
			temp.z = 213.5f;
			roomObjects[0,roomItem].transform.position = temp;
			qt = roomObjects[0,roomItem].transform.rotation;
			qt.eulerAngles= temp2;
			roomObjects[0,roomItem].transform.rotation = qt;
			roomObjectsColor[0,roomItem] = color; 
			roomItem++;
			
			roomObjects[0,roomItem] = new GameObject();
			roomObjectsId[0,roomItem] = 3;
			roomObjectsType[0,roomItem] = randomCouch[i];
			temp2.y = randomCouchRot[i];
			temp.x = 188;
			temp.y = 0;
			temp.z = 207.5f;
			roomObjects[0,roomItem].transform.position = temp;
			qt = roomObjects[0,roomItem].transform.rotation;
			qt.eulerAngles= temp2;
			roomObjects[0,roomItem].transform.rotation = qt;
			roomObjectsColor[0,roomItem] = color; 
			roomItem++;
			
			roomObjects[0,roomItem] = new GameObject();
			roomObjectsId[0,roomItem] = 3;
			roomObjectsType[0,roomItem] = randomCredenza[i];
			temp2.y = randomCredenzaRot[i];
			temp.x = 176.6f;
			temp.y = 0;
			temp.z = 204.5f;
			roomObjects[0,roomItem].transform.position = temp;
			qt = roomObjects[0,roomItem].transform.rotation;
			qt.eulerAngles= temp2;
			roomObjects[0,roomItem].transform.rotation = qt;
			roomObjectsColor[0,roomItem] = color; 
			roomItem++;
			
			roomObjects[0,roomItem] = new GameObject();
			roomObjectsId[0,roomItem] = 12;
			roomObjectsType[0,roomItem] = (int)(UnityEngine.Random.value*70);
			temp2.y = 270f;
			temp.x = 189.1f;
			temp.y = 5.0f;
			temp.z = 207.15f;
			roomObjects[0,roomItem].transform.position = temp;
			qt = roomObjects[0,roomItem].transform.rotation;
			qt.eulerAngles= temp2;
			roomObjects[0,roomItem].transform.rotation = qt;
			roomObjectsColor[0,roomItem] = 0;
			roomItem++;
		}else{
			roomObjects[0,roomItem] = new GameObject();
			roomObjectsId[0,roomItem] = 3;
			roomObjectsType[0,roomItem] = randomBeds[i];
			temp2.y = randomBedRot[i];
			temp.x = 185;
			temp.y = 0;
			temp.z = 211.5f;
			roomObjects[0,roomItem].transform.position = temp;
			qt = roomObjects[0,roomItem].transform.rotation;
			qt.eulerAngles= temp2;
			roomObjects[0,roomItem].transform.rotation = qt;
			roomObjectsColor[0,roomItem] =color;
			roomItem++;
		
			roomObjects[0,roomItem] = new GameObject();
			roomObjectsId[0,roomItem] = 3;
			roomObjectsType[0,roomItem] = randomTable[i];
			temp2.y = randomTableRot[i];
			temp.x = 187.75f;
			temp.y = 0;
			temp.z = 213.5f;
			roomObjects[0,roomItem].transform.position = temp;
			qt = roomObjects[0,roomItem].transform.rotation;
			qt.eulerAngles= temp2;
			roomObjects[0,roomItem].transform.rotation = qt;
			roomObjectsColor[0,roomItem] = color; 
			roomItem++;
			
			roomObjects[0,roomItem] = new GameObject();
			roomObjectsId[0,roomItem] = 3;
			roomObjectsType[0,roomItem] = randomCouch[i];
			temp2.y = randomCouchRot[i]-90;
			temp.x = 179f;
			temp.y = 0;
			temp.z = 213.5f;
			roomObjects[0,roomItem].transform.position = temp;
			qt = roomObjects[0,roomItem].transform.rotation;
			qt.eulerAngles= temp2;
			roomObjects[0,roomItem].transform.rotation = qt;
			roomObjectsColor[0,roomItem] = color; 
			roomItem++;
			
			roomObjects[0,roomItem] = new GameObject();
			roomObjectsId[0,roomItem] = 3;
			roomObjectsType[0,roomItem] = randomCredenza[i];
			temp2.y = randomCredenzaRot[i]+180f;
			temp.x = 188.2f;
			temp.y = 0;
			temp.z = 204.5f;
			roomObjects[0,roomItem].transform.position = temp;
			qt = roomObjects[0,roomItem].transform.rotation;
			qt.eulerAngles= temp2;
			roomObjects[0,roomItem].transform.rotation = qt;
			roomObjectsColor[0,roomItem] = color; 
			roomItem++;
			
			roomObjects[0,roomItem] = new GameObject();
			roomObjectsId[0,roomItem] = 12;
			roomObjectsType[0,roomItem] = (int)(UnityEngine.Random.value*70);
			temp2.y = 90f;
			temp.x = 176.1f;
			temp.y = 5;
			temp.z = 205.15f;
			roomObjects[0,roomItem].transform.position = temp;
			qt = roomObjects[0,roomItem].transform.rotation;
			qt.eulerAngles= temp2;
			roomObjects[0,roomItem].transform.rotation = qt;
			roomObjectsColor[0,roomItem] = 0; 
			roomItem++;
		}
		
		roomObjects[0,roomItem] = new GameObject();
		roomObjectsId[0,roomItem] = 12;
		roomObjectsType[0,roomItem] = (int)(UnityEngine.Random.value*70);
		temp2.y = 180f;
		temp.x = 187.24f;
		temp.y = 5.0f;
		temp.z = 214.5f;
		roomObjects[0,roomItem].transform.position = temp;
		qt = roomObjects[0,roomItem].transform.rotation;
		qt.eulerAngles= temp2;
		roomObjects[0,roomItem].transform.rotation = qt;
		roomObjectsColor[0,roomItem] = 0; 
		roomItem++;
		
		roomObjects[0,roomItem] = new GameObject();
		roomObjectsId[0,roomItem] = 12;
		roomObjectsType[0,roomItem] = (int)(UnityEngine.Random.value*70);
		temp2.y = 180f;
		temp.x = 178f;
		temp.y = 5.0f;
		temp.z = 214.5f;
		roomObjects[0,roomItem].transform.position = temp;
		qt = roomObjects[0,roomItem].transform.rotation;
		qt.eulerAngles= temp2;
		roomObjects[0,roomItem].transform.rotation = qt;
		roomObjectsColor[0,roomItem] = 0; 
		roomItem++;
		
		roomWallPaper[0] = (int)(UnityEngine.Random.value*27);
		while(roomWallPaper[0] == 16 || roomWallPaper[0] == 19){
			roomWallPaper[0] = (int)(UnityEngine.Random.value*27);
		}
		roomFlooring[0] = (int)(UnityEngine.Random.value*25);
		while(roomFlooring[0] ==22){
			roomFlooring[0] = (int)(UnityEngine.Random.value*25);
		}
			
		totalRoomObjects[0] = roomItem;
		saveRoomObjects(npcName + "Room");
		saveRoomDecoration(npcName + "RoomDec");
	}

	public bool getIsIpad(){
		int val = (int)((float)Screen.width/(float)Screen.height*10f);
		if(val == 13){
			return true;
		}
		return false;
	}
	
	public void saveDailyEvent(){
		int def = 0;
		string temp;
		char[] charY = new char[16];
		charY[def] = (char)(swarmType+1);
		def++;
		charY[def] = (char)(swarmTotal+1);
		def++;
		charY[def] = (char)(swarmReward+1);
		def++;
		charY[def] = (char)(swarmRewardSmall+1);
		def++;
		charY[def] = (char)(swarmLocation+1);
		def++;
		
		charY[def] = (char)(0);
		charY[def+1] = (char)(0);
		
		temp = new string(charY);
		PlayerPrefs.SetString("DailyEvent",temp);
		
	}
	public void restoreDailyEvent(){
		int offs = 0;
	
		char[] charTemp = new  char[16];
		
		string storer = PlayerPrefs.GetString("DailyEvent");
		if(storer != null){
			charTemp = storer.ToCharArray();
			
			swarmType = charTemp[offs]-1;
			offs++;
			swarmTotal = charTemp[offs]-1;
			offs++;
			swarmReward = charTemp[offs]-1;
			offs++;
			swarmRewardSmall = charTemp[offs]-1;
			offs++;
			swarmLocation = charTemp[offs]-1;
			offs++;
			
			createDailyEventSub(swarmType, true);
		}
	}
	private void removeOldDailyEvent(){
		garbageControl.fiveOClockReset();
		int i;
		for(i = 0; i < plantControl.totalPlants; i++){
			if(plantControl.plantObject[i] == null){
				continue;
			}
			if(plantControl.plantID[i] == (int)HUDControl.UIPlantID.PLANT28){
				Destroy(plantControl.plantObject[i]);
			}	
		}
		aic.removeSwarm();
		for(i = 0; i < treeControl.totalTrees; i++){
			if(treeControl.trees[i] == null){
				continue;
			}
			treeControl.treeFallen[i] = 0;
		}
		for(i = 0; i < totalDroppedObjects; i++){
			if(droppedObjects[i] == null){
				continue;
			}
			if(droppedObjectID[i] == (int)HUDControl.UIObjectID.BALLOON){
				removeDroppedObject(i);
				i = 0;		
			}
		}
		swarmTotal = 0;
	}

	public void removeDroppedObject(int id, int type){
		for(int i = 0; i < totalDroppedObjects; i++){
			if(droppedObjects[i] == null){
				continue;
			}
			if(droppedObjectID[i] == id && droppedObjectTypeID[i] == type){
				removeDroppedObject(i);
				i = 0;
			}
		}
	}

	public int getDailySalaryCalc(){
		int ntms = 2;
		if(swarmType == 7 || swarmType == 11 || 
		  swarmType == 12 || swarmType == 13 || swarmType == 14){
			ntms = 3;	
		}
		
		int bblpy = getTownBeauty()*totalNPCs/3 + 20;
		bblpy += (int)(UnityEngine.Random.value*15);
		bblpy += swarmTotal * ntms;
		bblpy = bblpy * 3;
		nextTBA = 0;
		return bblpy;
	}
	public void createDailyEvent(){
		int locn = 0;
		int type = 0;
		
		if(bridgeIsFixed){
			locn = (int)(UnityEngine.Random.value*dailyEventLocations.Length);	
		}else{
			locn = (int)(UnityEngine.Random.value*5);
		}
		type = (int)(UnityEngine.Random.value*17);
		if(type == 4 && plantControl.totalPlants > 480){
			type = 3;
		}
		if(type == 4 && locn == 0){
			locn = 1;
		}
		int storeType = PlayerPrefs.GetInt("LastSwarmType");
		if(weather == PlayerBehaviourScript.weatherType.RAINING && UnityEngine.Random.value < 0.6f){
			type = 8;	
			if(UnityEngine.Random.value < 0.33f){
				type = 9;	
			}else if(UnityEngine.Random.value < 0.66f){
				type = 15;
			}
		}
		while(type == storeType || (type == 6 || type == 5)){
			type = (int)(UnityEngine.Random.value*17);	
		}
		
		
		if(type == 4 && plantControl.totalPlants > 480){
			type = 3;
		}
		if(type == 4 && locn == 0){
			locn = 1;
		}
		swarmType = type;
	 	
		if(type == 5 || type == 8
				 || type == 9 || type == 10){
			swarmTotal = 16+(int)(UnityEngine.Random.value*8);
		}else if(type == 7 || type == 11 || 
		  type == 12 || type == 13 || type == 14){
			swarmTotal = 8+(int)(UnityEngine.Random.value*4);	
		}else{		
			swarmTotal = 8+(int)(UnityEngine.Random.value*8);
		}
		
		swarmReward = getDailySalaryCalc();
		swarmLocation = locn;
		PlayerPrefs.SetInt("LastSwarmType", swarmType);
		newDailyEventPending = true;
		PlayerPrefs.SetBool("PendingEvent",true);	
		Debug.Log("VT: newDailyEventPending = " + newDailyEventPending);
		//save this
		int check = PlayerPrefs.GetInt("Swarm" + swarmType);
		check++;	
		PlayerPrefs.SetInt("Swarm" + swarmType,check);
	}

	private void createDailyEventSub(int n, bool restore){
		
		int i;
		int tempSwarmTotal = swarmTotal;
		Vector3 vec = dailyEventLocations[swarmLocation];
		Debug.Log("VT: Create Daily event restored " + n + " Swarm total = "+ swarmTotal + " Swarm location = " + swarmLocation);
		PlayerPrefs.SetInt("SwarmT" + swarmType,tempSwarmTotal);
		PlayerPrefs.SetInt("SwarmL" + swarmType,swarmLocation);
		if(swarmTotal == 0){
			return;	
		}
		if(restore){
			if(n > 3 && n < 15){
				return;	
			}	
		}
		if(restore == false){
			tempSwarmTotal += 2;
		}
		
		int storData = PlayerPrefs.GetInt("SwarmES" + swarmType);
		storData++;	
		PlayerPrefs.SetInt("SwarmES" + swarmType,storData);
		
		switch(n){
		case 0:
			aic.createSwarm(AllInsectControl.InsectType.KILLER_BEE,vec,tempSwarmTotal);
			break;
		case 1:
			aic.createSwarm(AllInsectControl.InsectType.LOCUST,vec,tempSwarmTotal);
			break;
		case 2:
			aic.createSwarm(AllInsectControl.InsectType.AFRICAN_COCKROACH,vec,tempSwarmTotal);
			break;
		case 3:
			aic.createSwarm(AllInsectControl.InsectType.HORNET,vec,tempSwarmTotal);
			break;
		case 4:
			plantControl.initRandomEventPlant(10,vec.x,vec.z,tempSwarmTotal,HUDControl.UIPlantID.PLANT28);
			break;
		case 5:
			break;
		case 6:
			break;
		case 7:
			for(i = 0; i < tempSwarmTotal; i++){
				Vector3 temp = findRandomOpenAreaPosition(true)/2;
				temp = getGridPos(temp);
				restoreDroppedObject((int)HUDControl.UIObjectID.BALLOON,0,(int)temp.x,(int)temp.z,true,0,0,99,0);
			}
			break;
		case 8:
			garbageControl.createRandomGarbage(GarbageControl.garbageType.MUSHROOMS,vec,tempSwarmTotal,30);
			break;
		case 9:
			garbageControl.createRandomGarbage(GarbageControl.garbageType.TOADSTOOLS,vec,tempSwarmTotal,30);
			break;
		case 10:
			garbageControl.createRandomGarbage(GarbageControl.garbageType.THISTLES,vec,tempSwarmTotal,30);
			break;
		case 11:
			for(i = 0; i < tempSwarmTotal; i++){
				Vector3 temp = findRandomOpenAreaPosition(true)/2;
				temp = getGridPos(temp);
				restoreDroppedObject((int)HUDControl.UIObjectID.BALLOON,1,(int)temp.x,(int)temp.z,true,0,0,99,0);
			}
			break;
		case 12:
			for(i = 0; i < tempSwarmTotal; i++){
				Vector3 temp = findRandomOpenAreaPosition(true)/2;
				temp = getGridPos(temp);
				restoreDroppedObject((int)HUDControl.UIObjectID.BALLOON,2,(int)temp.x,(int)temp.z,true,0,0,99,0);
			}
			break;
		case 13:
			for(i = 0; i < tempSwarmTotal; i++){
				Vector3 temp = findRandomOpenAreaPosition(true)/2;
				temp = getGridPos(temp);
				restoreDroppedObject((int)HUDControl.UIObjectID.BALLOON,3,(int)temp.x,(int)temp.z,true,0,0,99,0);
			}
			break;
		case 14:
			for(i = 0; i < tempSwarmTotal; i++){
				Vector3 temp = findRandomOpenAreaPosition(true)/2;
				temp = getGridPos(temp);
				restoreDroppedObject((int)HUDControl.UIObjectID.BALLOON,4,(int)temp.x,(int)temp.z,true,0,0,99,0);
			}
			break;

		case 15:
			aic.createSwarm(AllInsectControl.InsectType.SLUG,vec,tempSwarmTotal);
			break;
			
		case 16:
			aic.createSwarm(AllInsectControl.InsectType.BIRD_EATING_SPIDER,vec,tempSwarmTotal);
			break;
		}
		
	}
	public void reduceSwarmTotal(){
		string swarmString = string.Empty;
		if(swarmTotal == 0){
			hudcontrol.showMessage("You found a bonus item for 5 coins!", 2, false);
			hudcontrol.addToCoins(5);
			SwrveComponent.Instance.SDK.CurrencyGiven("coins",5);
			return;	
		}	
		swarmString = dialogControl.dt.getDailyEventNameShort(swarmType);
		Debug.Log("VT: Reduce swarm total " + swarmTotal);
		swarmTotal--;
		if(swarmTotal == 0){
			string tempe = dialogControl.dt.getDailyEventConclusion(swarmType);
			tempe = tempe.Replace("*name", swarmString);
			tempe = tempe.Replace("*reward", "" +swarmReward);
			hudcontrol.showMessage(tempe,3,true);
			hudcontrol.addToCoins(swarmReward);
			dailySalaryDue = false;
			PlayerPrefs.SetBool("SalaryDue", false);
			SwrveComponent.Instance.SDK.CurrencyGiven("coins",swarmReward);
			sfx.stopSoundFX(SoundFXController.fx.SFX_INSECT_SWARM);
			swrve.sendCustomEvent("VT.TASK.COMPLETE_TASK", "taskId", dialogControl.dt.getDailyEventName(swarmType), "days", getTotalDaysPlayed(), "reward",""+swarmReward);
			if(PlayerPrefs.GetBool("SalaryFollowup")){
				PlayerPrefs.SetLong("SalaryFollowupTime",systemTime + 3*3600 + (long)(UnityEngine.Random.value*60f*60f));
			}
		}else if(swarmType == 7){		
			hudcontrol.showMessage("You found some " + swarmString + "! " + swarmTotal + " more to find!",3,true);
		}else if(swarmType == 6 || swarmType >= 8){		
			hudcontrol.showMessage("You removed a " + swarmString + "! " + swarmTotal + " more to go!",3,true);
		}else if(swarmType == 5){
			hudcontrol.showMessage("You collected some " + swarmString + "! " + swarmTotal + " more to go!",3,true);
		}else if(swarmType == 4){
			hudcontrol.showMessage("You pulled up some " + swarmString + "! " + swarmTotal + " more to go!",3,true);
		}else{
			if(aic.insectCaughtByChild){
				hudcontrol.showMessage(adoptedChild.GetComponent<NPCControl>().characterName + " caught a " + swarmString + "! " + swarmTotal + " more to go!",3,true);
			}else{
				hudcontrol.showMessage("You caught a " + swarmString + "! " + swarmTotal + " more to go!",3,true);
			}
		}
		sfx.playSoundFX(SoundFXController.fx.SFX_PICKUP);
	}
	public  int getNearestDroppedTool(int distance){
		for(int i = 0; i < totalDroppedObjects; i++){
			if(droppedObjects[i] != null && droppedObjectHidden[i] == false && Vector3.Distance(droppedObjects[i].transform.position,player.transform.position) < distance && droppedObjectID[i] == (int)HUDControl.UIObjectID.ROD){
				return i;
			}
		}
		return -1;
	}
	public Vector3 getNearestTellTale(int distance){
		for(int i = 0; i < totalDroppedObjects; i++){
			if(droppedObjects[i] != null && droppedObjectHidden[i] && Vector3.Distance(droppedObjects[i].transform.position,player.transform.position) < distance){
				return droppedObjects[i].transform.position;
			}
		}
		return Vector3.zero;
	}
	public bool getNearestGrass(int distance){
		for(int i = 0; i < totalGrass; i++){
			if(grassObject[i] == null){
				continue;	
			}
			if(Vector3.Distance(grassObject[i].transform.position,player.transform.position) < distance){
				return true;	
			}
		}
		return false;
	}
	
	public bool getTreeFalling(int i){ // returns true if the tree is currently falling
		if(treeControl.fellTree[i] >= 3){
			return true;	
		}
		return false;
	}

	public void initHandOverObject(GameObject from, GameObject to, int ob,int type, bool favorCompleted){
		objectHandOver = true;
		handOverPhase = 0;
		handOverFrom = from;
		handOverTo = to;
		handOverObject = ob;
		handOverType = type;
		isFavor = favorCompleted;
		objectHandOverDropped= false;
		objectHandOverMissed = false;
	}
	public bool testDropOnNPCTarget(){
		Vector3 temp = npcTarget.transform.position;
		temp.y = 2;
		Vector3 temp2 = maincamera.WorldToScreenPoint(temp);
		Debug.Log("VT: Dis from npc for drop = " + Vector3.Distance(temp2,Input.mousePosition));
		if(Vector2.Distance(temp2,Input.mousePosition) < 200*touchxadj){
			return true;	
		}
		return false;
	}
	void updateHandOverObject(){
		Vector3 temp;
		if(objectHandOver == false){
			return;	
		}
		
		NPCControl tempScript = npcTarget.GetComponent<NPCControl>();
		
		switch(handOverPhase){
		case 0:	
			if(handOverFrom == player){
				hudcontrol.openTheUI();
				if(tutorialControl.getTutorialPointCompleted(46) == false){
					tutorialControl.setTutorialPoint(46);
					hudcontrol.showMessage("There's the item! To complete the delivery, just tap the object, or drag this object out of your inventory (it will close), and onto the person receiving it!", 10, false);
					//point compass towards object to drag
					int tempval2= hudcontrol.getIsFedexObject(tempScript,handOverObject, handOverType);
					if(tempval2 >= 0){
						hudcontrol.pointAt(tempval2);	
					}else{
						hudcontrol.pointAt((HUDControl.UIObjectID)handOverObject, handOverType);
					}
				}
			}
			handOverPhase++;
			break;
		case 1:
			if(handOverFrom == player){
				//player transfers to persion
				
				bool tapped = false;
				int tempval2= hudcontrol.getIsFedexObject(tempScript,handOverObject, handOverType);
				if(tempval2 >= 0){
					if(hudcontrol.wasThisObjectTapped(tempval2)){
						tapped = true;
					}
					if(hudcontrol.isThisObjectInDragAndDrop(tempval2) || tapped){
						hudcontrol.closeTheUI();
						hudcontrol.removePointAt();
					}
					
					if(hudcontrol.isThisObjectInDragAndDrop(tempval2) && objectHandOverDropped || tapped){
						speechBubbleTransferObject.SetActive(true);
						speechBubbleTransferObject.transform.position = offscreen;	
					
						handOverPhase++;
						handOverDelay = Time.time + 1;
						playerOPC.cg.GetComponent<Animation>().CrossFade("give");
						playerOPC.cg.GetComponent<Animation>()["give"].speed = 1.5f;
	
						if(tapped){
							hudcontrol.removeObjectTapped();	
						}else{
							hudcontrol.removeDragAndDropObjectSelected();
						}
						Debug.Log("VT: Hand over object = " + handOverObject + "  " + handOverType);
					}else {//player has changed his mind
						if(objectHandOverMissed){
							turnOffSpeechDialog(false);
							objectHandOver = false;
							hudcontrol.removePointAt();
							return;
						}else if(hudcontrol.isThisObjectInDragAndDrop(tempval2) == false && hudcontrol.UIOpen == false){
							turnOffSpeechDialog(false);
							objectHandOver = false;
							hudcontrol.removePointAt();
							return;
						}
					}	
				}else{
					
					if(hudcontrol.wasThisObjectTapped((HUDControl.UIObjectID)handOverObject, handOverType)){
						tapped = true;
					}
					if(hudcontrol.isThisObjectInDragAndDrop((HUDControl.UIObjectID)handOverObject, handOverType) || tapped){
						hudcontrol.closeTheUI();
						hudcontrol.removePointAt();
					}
					if(hudcontrol.isThisObjectInDragAndDrop((HUDControl.UIObjectID)handOverObject, handOverType) && objectHandOverDropped || tapped){
						speechBubbleTransferObject.SetActive(true);
						speechBubbleTransferObject.transform.position = offscreen;
					
						handOverPhase++;
						handOverDelay = Time.time + 1;
						playerOPC.cg.GetComponent<Animation>().CrossFade("give");
						playerOPC.cg.GetComponent<Animation>()["give"].speed = 1.5f;
	
						if(tapped){
							hudcontrol.removeObjectTapped();	
						}else{
							hudcontrol.removeDragAndDropObjectSelected();
						}
						Debug.Log("VT: Hand over object = " + handOverObject + "  " + handOverType);
					}else {//player has changed his mind
						if(objectHandOverMissed){
							turnOffSpeechDialog(false);
							objectHandOver = false;
							hudcontrol.removePointAt();
							return;
						}else if(hudcontrol.isThisObjectInDragAndDrop((HUDControl.UIObjectID)handOverObject, handOverType) == false && hudcontrol.UIOpen == false){
							turnOffSpeechDialog(false);
							objectHandOver = false;
							hudcontrol.removePointAt();
							return;
						}
					}	
				}
			}else{
				//npc transfers to player
				
				
				handOverPhase++;	
				handOverDelay = Time.time + 1;	
				speechBubbleTransferObject.SetActive(true);
				speechBubbleTransferObject.transform.position = offscreen;
				npcTarget.GetComponent<NPCControl>().cg.GetComponent<Animation>().CrossFade("give");	
				npcTarget.GetComponent<NPCControl>().cg.GetComponent<Animation>()["give"].speed = 1.5f;
			}
			removePlayerTool();
			break;
		case 2:
			if(Time.time < handOverDelay){
				break;
			}
			speechBubbleTransferObject.GetComponent<Renderer>().material.mainTexture = hudcontrol.getToolTexture(handOverObject, handOverType);
			if(handOverFrom == player){
				temp = playerOPC.cg.npcRightShoulder.transform.position;
				temp.z--;
				speechBubbleTransferObject.transform.position = temp;
				
				handOverToPos = npcTarget.transform.position;
			}else{
				temp = npcTarget.GetComponent<NPCControl>().cg.npcRightShoulder.transform.position;
				temp.z--;
				speechBubbleTransferObject.transform.position = temp;
				handOverToPos = player.transform.position;
			}
				
			handOverToPos.z--;
			handOverToPos.y = temp.y;
			handOverYPos = temp.y;
			
			hudcontrol.closeTheUI();
			
			handOverToPosYAdj = 0.4f;
			handOverPhase++;
			handOverDelay = Time.time + .25f;
			sfx.playSoundFX(SoundFXController.fx.SFX_HANDOVER);
			break;
		case 3:
			speechBubbleTransferObject.transform.position = Vector3.Lerp(speechBubbleTransferObject.transform.position,handOverToPos,Time.smoothDeltaTime*6);
			if(Time.time > handOverDelay){
				if(handOverTo == player){
					int indexy = -1;
					if(handOverFrom.GetComponent<NPCControl>().characterID == NPCControl.characterType.MRSMOTTERSHEAD && isInside && insideRoomID == 0){
						PlayerPrefs.SetBool("MMHO", true);
						if(hudcontrol.arePocketsFull()){
							dropObject(handOverObject,handOverType,0,0,1,false);
						}else{
							indexy = hudcontrol.addObjectToInventory((HUDControl.UIObjectID)handOverObject,handOverType,false,0);
							hudcontrol.swapToToolTray(indexy);
						}
					}else if(hudcontrol.arePocketsFull()){
						Debug.Log("Drop object = " + handOverObject + " " + handOverType);
						dropObjectAtPos(handOverObject,handOverType,0,player.transform.position);
					}else{
						indexy = hudcontrol.addObjectToInventory((HUDControl.UIObjectID)handOverObject,handOverType,false,0);
					}
					if(handOverObject == (int)HUDControl.UIObjectID.FOOD01){
						swrve.sendCustomEvent("VT.FOOD.GET_SEED", "itemID", hudcontrol.getObjectStringID(handOverObject, handOverType));
					}
					if(tempScript.favourIsFedEx){
						if(indexy >= 0){
							hudcontrol.uiIconIsFedex[indexy] = tempScript.taskNPCNo+1;
						}
						tempScript.favourIsFedEx = false;
					
					}
				}
				if(tempScript.isBestie){
					tempScript.dailyGiftPending = false;	
				}
				handOverPhase = 0;
				
				speechBubbleTransferObject.SetActive(false);
				objectHandOver = false;
				Debug.Log("VT: Hand over object complete");
				if(isFavor){
					portraitGrabber.pmStats[(portraitGrabber.totalPortraits-1),PortraitGrabber.TOTALFAVORSCOMPLETED]++;
				}
				if(playerTaskPending){
					playerTaskPending = false;
					tempScript.taskObject = -1;	
				}else{
					tempScript.favourAskedTodayComplete = true;
				}
				thoughtBubblePending = false;
				npcFinishedTalking = false;
				dialogSpeechControl.transferObjectComplete(handOverFrom);
				
				if(handOverFrom == player && playerHasBestie() && tempScript.heartScale >= 70){
					//same effect as paying her salary, heart will not increase.
				}else if(handOverFrom == player){
					tempScript.adjustHeartScale(20);
				}
			}
			break;
		}
	}

	public bool isStoreOpen(){
		storeJustClosed = "false";
		if(PlayerPrefs.GetBool("ForceOpen")){
			return true;	
		}
		if(storeCloseTime < 5){
			if(hudcontrol.timeofdayhours >= storeOpenTime || hudcontrol.timeofdayhours < storeCloseTime){
				return true;	
			}
		}
		if(hudcontrol.timeofdayhours >= storeOpenTime && hudcontrol.timeofdayhours < storeCloseTime){
			return true;	
		}
		if(hudcontrol.timeofdayhours == storeCloseTime && hudcontrol.timeofdayminutes <= 5){
			storeJustClosed = "true";	
		}
		return false;	
		
	}
	
	public bool getSelfDestruct(){
		if(SELFDESTRUCT){
			return true;	
		}
		return false;	
	}
	public bool getDebugEnabled(){
		return DEBUGENABLED;	
	}
	
	public int setOpeningDoor(){
		int i;
		float dist = 999999;
		int temp = 0;
		for(i = 0; i < doors.Length; i++){
			if(Vector3.Distance(player.transform.position,doors[i].transform.position) < dist){
				temp = i;
				dist = Vector3.Distance(player.transform.position,doors[i].transform.position);
			}
		}
		return temp;
	}
	
	
}

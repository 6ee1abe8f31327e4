/*
 * Runs a weather state machine on each doWeather call. Rain and snow fade in and out through the
 * shared rainFade value, which moves between 0.7 (full precipitation) and 1.0 (clear). That one
 * value sets the sky objects' alpha, the particle emission and the rain volume. Snow ground cover
 * fades on its own through snowTransparencyLevel and switches itself off when it reaches zero. The
 * rest of this part saves and restores the player position with PlayerPrefs, sets up interior
 * rooms (limits, navigation graphs, town objects), hit-tests screen taps, reports whether the
 * player is busy, and works out season and day or night from the device clock or the HUD hour.
 */
using UnityEngine;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public partial class PlayerBehaviourScript : MonoBehaviour
{
	/// <summary>
	/// Snow cover keeps fading even indoors: turnOffWeatherEffects runs first, the snow cover block
	/// runs next, and only then does the early return skip the state machine.
	/// </summary>
	void doWeather()
	{
		// The multiplier is fixed at 1, so both positions below simply sit 25 units ahead of the
		// camera in z.
		float timeMultiplier=1.0f;
		
		Vector3 cameraPosForWeather=maincamera.transform.position;

		hourText.text = "Hour = " + hudcontrol.timeofdayhours;
		
		cameraPosForWeather.z+=25.0f*timeMultiplier;

		Vector3 snowRegionPos=maincamera.transform.position;
		snowRegionPos.y-=0.0f*timeMultiplier;
		snowRegionPos.z+=25.0f*timeMultiplier;

		// Both emitter positions are clamped to a height of at least 10, so a low camera never
		// pulls the particles below that height.
		if(cameraPosForWeather.y<10.0f)
		{
			cameraPosForWeather.y=10.0f;
		}
		if(snowRegionPos.y<10.0f)
		{
			snowRegionPos.y=10.0f;		
		}
		
		if(isInside==true)
		{
			turnOffWeatherEffects();
		}

		// The material gets the level from before this call's change, so each change shows one
		// call later. At 0.01 per second, a full fade between 0 and 1 takes about 100 seconds.
		if(snowGroundCover.activeSelf==true)
		{
			snowGroundCover2.GetComponent<Renderer>().material.color=new Vector4(1,1,1,snowTransparencyLevel);
		
			if(weather==weatherType.SNOWING || weather==weatherType.STARTSNOWING || weather==weatherType.STOPSNOWING)
			{
				snowTransparencyLevel+=Time.smoothDeltaTime*0.01f;
				if(snowTransparencyLevel>1.0f)
				{
					snowTransparencyLevel=1.0f;
				}
			}
			else
			{
				snowTransparencyLevel-=Time.smoothDeltaTime*0.01f;
				if(snowTransparencyLevel<0)
				{
					snowTransparencyLevel=0.0f;
					// Turning the cover off stops this whole block until a snow state turns the
					// cover on again.
					snowGroundCover.SetActive(false);	
				}
			}

		}

		if(isInside==true)	
		{
			//This cancels all weather activities
			return;
		}


		switch(weather)
		{
			case weatherType.SUNNY:
				// Both flags use the same deadline. When both are set, setWeather is called twice
				// in the same frame and STARTSNOWING is the second call.
				if(sporadicRain==true && systemTime>timeToNextWeatherChange)
				{
					setWeather(weatherType.STARTRAINING);
				}
				if(sporadicSnow==true && systemTime>timeToNextWeatherChange)
				{
					setWeather(weatherType.STARTSNOWING);
				}
				sunlights.GetComponent<Light>().intensity = 1.0f;
				break;

			case weatherType.FOGGY:
				// FOGGY only switches fog on; nothing in this method switches it off.
				RenderSettings.fog = true;
				break;

			// rainFade drops at 0.01 per second until it reaches 0.7, and the next call switches
			// to RAINING. For example, rainFade 0.85 gives sky alpha (0.15*3.33)=0.4995, emission
			// 75 and rain volume 0.45. At 0.7 these are 0, 150 and 0.9.
			case weatherType.STARTRAINING:
				rainEffect.transform.position=cameraPosForWeather;	
				rainEffect.SetActive(true);
				if(rainFade>0.7f)
				{
					rainFade-=Time.smoothDeltaTime*0.01f;
					if(rainFade<0.7f)
					{
						rainFade=0.7f;
					}
				}
				else
				{
					setWeather(weatherType.RAINING);
				}
				// (rainFade-0.7)*3.33 maps the 0.7 to 1.0 range onto an alpha of 0 to about 1, so
				// the sun, moon, cloud banks and stars vanish as the weather peaks.
				thesun.GetComponent<Renderer>().material.color=new Vector4(1,1,1,(rainFade-0.7f)*3.33f);
				themoon.GetComponent<Renderer>().material.color=new Vector4(1,1,1,(rainFade-0.7f)*3.33f);
				horizonCloudBank1.GetComponent<Renderer>().material.color=new Vector4(0.8f,0.8f,0.8f,(rainFade-0.7f)*3.33f);
				horizonCloudBank2.GetComponent<Renderer>().material.color=new Vector4(0.8f,0.8f,0.8f,(rainFade-0.7f)*3.33f);

				rainEffect.GetComponent<ParticleEmitter>().maxEmission=(1.0f-rainFade)*500;
				if(horizonStars.activeSelf==true)
				{
					horizonStars.GetComponent<Renderer>().material.color=new Vector4(1,1,1,(rainFade-0.7f)*3.33f);
				}
				sfx.setRainfallVolume((1.0f-rainFade)*3.0f);
				sunlights.GetComponent<Light>().intensity=0.7f;
				break;

			// This is the mirror of STARTRAINING. rainFade climbs back to 1.0, which gives zero
			// emission and zero volume, and the next call returns to SUNNY. This case leaves the
			// sunlight intensity unchanged.
			case weatherType.STOPRAINING:
				rainEffect.transform.position=cameraPosForWeather;	
				rainEffect.SetActive(true);

				if(rainFade<1.0f)
				{
					rainFade+=Time.smoothDeltaTime*0.01f;
					if(rainFade>1.0f)
					{
						rainFade=1.0f;
					}
				}
				else
				{
					setWeather(weatherType.SUNNY);
				}
				thesun.GetComponent<Renderer>().material.color=new Vector4(1,1,1,(rainFade-0.7f)*3.33f);
				themoon.GetComponent<Renderer>().material.color=new Vector4(1,1,1,(rainFade-0.7f)*3.33f);
				horizonCloudBank1.GetComponent<Renderer>().material.color=new Vector4(0.8f,0.8f,0.8f,(rainFade-0.7f)*3.33f);
				horizonCloudBank2.GetComponent<Renderer>().material.color=new Vector4(0.8f,0.8f,0.8f,(rainFade-0.7f)*3.33f);

				rainEffect.GetComponent<ParticleEmitter>().maxEmission=(1.0f-rainFade)*500;
				if(horizonStars.activeSelf==true)
				{
					horizonStars.GetComponent<Renderer>().material.color=new Vector4(1,1,1,(rainFade-0.7f)*3.33f);
				}
				sfx.setRainfallVolume((1.0f-rainFade)*3.0f);
				break;

			// Snow uses the same rainFade ramp as rain. Turning on snowGroundCover here is what
			// starts the cover's alpha rising in the block above.
			case weatherType.STARTSNOWING:
				snowEffect.SetActive(true);
				snowGroundCover.SetActive(true);
				snowEffect.transform.position=snowRegionPos;	
				if(rainFade>0.7f)
				{
					rainFade-=Time.smoothDeltaTime*0.01f;
					if(rainFade<0.7f)
					{
						rainFade=0.7f;
					}
				}
				else
				{
					setWeather(weatherType.SNOWING);
				}
				thesun.GetComponent<Renderer>().material.color=new Vector4(1,1,1,(rainFade-0.7f)*3.33f);
				themoon.GetComponent<Renderer>().material.color=new Vector4(1,1,1,(rainFade-0.7f)*3.33f);
				horizonCloudBank1.GetComponent<Renderer>().material.color=new Vector4(0.8f,0.8f,0.8f,(rainFade-0.7f)*3.33f);
				horizonCloudBank2.GetComponent<Renderer>().material.color=new Vector4(0.8f,0.8f,0.8f,(rainFade-0.7f)*3.33f);
				snowEffect.GetComponent<ParticleEmitter>().maxEmission=(1.0f-rainFade)*500;
				if(horizonStars.activeSelf==true)
				{
					horizonStars.GetComponent<Renderer>().material.color=new Vector4(1,1,1,(rainFade-0.7f)*3.33f);
				}
				sunlights.GetComponent<Light>().intensity=0.7f;
				break;

			// The effect and the cover stay on while this state runs. snowTransparencyLevel keeps
			// rising because STOPSNOWING counts as a snow state, so the cover only starts melting
			// once the weather has left all the snow states.
			case weatherType.STOPSNOWING:
				snowEffect.transform.position=snowRegionPos;	
				snowEffect.SetActive(true);
				snowGroundCover.SetActive(true);
				if(rainFade<1.0f)
				{
					rainFade+=Time.smoothDeltaTime*0.01f;
					if(rainFade>1.0f)
					{
						rainFade=1.0f;
					}
				}
				else
				{
					setWeather(weatherType.SUNNY);
				}
				thesun.GetComponent<Renderer>().material.color=new Vector4(1,1,1,(rainFade-0.7f)*3.33f);
				themoon.GetComponent<Renderer>().material.color=new Vector4(1,1,1,(rainFade-0.7f)*3.33f);
				horizonCloudBank1.GetComponent<Renderer>().material.color=new Vector4(0.8f,0.8f,0.8f,(rainFade-0.7f)*3.33f);
				horizonCloudBank2.GetComponent<Renderer>().material.color=new Vector4(0.8f,0.8f,0.8f,(rainFade-0.7f)*3.33f);
				snowEffect.GetComponent<ParticleEmitter>().maxEmission=(1.0f-rainFade)*500;
				if(horizonStars.activeSelf==true)
				{
					horizonStars.GetComponent<Renderer>().material.color=new Vector4(1,1,1,(rainFade-0.7f)*3.33f);
				}
				break;

			// The change to STOPRAINING waits for systemTime to pass timeToNextWeatherChange.
			case weatherType.RAINING:
				rainEffect.transform.position=cameraPosForWeather;	
				rainEffect.SetActive(true);
				if(systemTime>timeToNextWeatherChange)
				{
					setWeather(weatherType.STOPRAINING);
				}
				if(thunderStorm==true)
				{
					// When the storm flag is set, thunder and lightning come again 10 to 20
					// seconds of game time later, because Random.value lies between 0 and 1.
					if(Time.time>timeToNextThunder)
					{
						sfx.playSoundFX(SoundFXController.fx.SFX_THUNDER);
						startLightning();
						timeToNextThunder=Time.time+10.0f+(Random.value*10.0f);
					}
				}
				sunlights.GetComponent<Light>().intensity = 0.7f;				
				break;

			case weatherType.SNOWING:
				snowEffect.transform.position=snowRegionPos;	
				snowEffect.SetActive(true);
				snowGroundCover.SetActive(true);
				if(systemTime>timeToNextWeatherChange)
				{
					setWeather(weatherType.STOPSNOWING);
				}

				sunlights.GetComponent<Light>().intensity = 0.7f;
				break;

			case weatherType.CLOUDY:
				updateClouds();
				break;
		}
	}


	/// <summary>
	/// Scrolls clouds1 left at 2 units per second and wraps it forward by 500 once x reaches -500.
	/// cloudRollValue is an angle in degrees, turned into radians by the 0.017453292 factor. It
	/// only advances while cloudRollTime is in the past. When the effect reaches its top of 1.0, a
	/// pause of up to 5 seconds is scheduled. When it reaches its bottom of 0.8, cloudRollTime is
	/// reset to 0 so that the next peak can schedule a new pause.
	/// </summary>
	void updateClouds()
	{
		Vector3 pos=clouds1.transform.position; 
		float rollAmount;
		float cloudrolleffect2;

		rollAmount=Time.smoothDeltaTime*2.0f;
		pos.x-=rollAmount;

		//if cloud rollTime applied then
		if(cloudRollTime<Time.time)
		{
			cloudRollValue-=rollAmount*20;
		}
		if(pos.x<=-500)
		{
			pos.x+=500;
		}
		clouds1.transform.position=pos;

		// convert ranges from 0.4-0.65=-0.25 up to 1.05. cloudRollEffect is clamped to 0.8 once
		// convert drops below 0, and to 1.0 once convert rises above 0.2.
		float convert=(0.4f+Mathf.Sin(cloudRollValue*0.017453292f)*0.65f);
		cloudRollEffect=0.8f+convert;

		if(cloudRollEffect<0.8f)
		{
			cloudRollEffect=0.8f;
			cloudRollTime=0;
		}

		if(cloudRollEffect>1.0f)
		{
			cloudRollEffect=1.0f;
			if(cloudRollTime==0)
			{
				cloudRollTime=Time.time+(Random.value*5);
			}
		}

		// An effect of 1.0 gives 0.35*1.2=0.42, which is snapped to 0.5. An effect of 0.8 gives
		// (0.35-0.3)*1.2=0.06. Values in between grow linearly.
		cloudrolleffect2=(0.35f-((1.0f-cloudRollEffect)*1.5f))*1.2f;

		if(cloudrolleffect2<0.05f)
		{
			cloudrolleffect2=0.0f;
		}
		if(cloudrolleffect2>=0.4f)
		{
			cloudrolleffect2=0.5f;
		}


		cloudsMaterial1.GetComponent<Renderer>().material.color = new Vector4(1, 1, 1, cloudrolleffect2);
		cloudsMaterial2.GetComponent<Renderer>().material.color = new Vector4(1, 1, 1, cloudrolleffect2);
		// This uses the unclamped convert, so the intensity can range from 0.525 to 1.435.
		sunlights.GetComponent<Light>().intensity = 0.7f+(convert*0.7f);
	}

	/// <summary>
	/// Nothing is saved while the mayor adoption screen is open. Coordinates are cast to int, which
	/// truncates toward zero. Indoors, x gets 1000 added after the cast, so -3.6 is stored as 997.
	/// The door, room and exit vector are saved with it.
	/// </summary>
	public void savePlayerPos()
	{
		if(mayorAdoptionControl.mayorAdoptionScreenOn==true)
		{
			return;
		}
		if(isInside == true)
		{
			PlayerPrefs.SetInt("PlayerX", (int)player.transform.position.x+1000);
			Debug.Log("VT: save player pos inside");
			PlayerPrefs.SetInt("DoorUsed",openingDoor);
			PlayerPrefs.SetInt("ExternalDoorUsed",openingExternalDoor);
			PlayerPrefs.SetInt("playerInHouse",playerInHouse);
			PlayerPrefs.SetInt("insideRoomID", (int)insideRoomID);
			PlayerPrefs.SetFloat("ExitX",playerExternalExitVector.x);
			PlayerPrefs.SetFloat("ExitY",playerExternalExitVector.y);
			PlayerPrefs.SetFloat("ExitZ",playerExternalExitVector.z);
		}
		else{
			PlayerPrefs.SetInt("PlayerX",(int) player.transform.position.x);
		}
		PlayerPrefs.SetInt("PlayerZ",(int) player.transform.position.z);
		PlayerPrefs.SetInt("Coins", hudcontrol.coins);
		Debug.Log("VT: save player pos " + (int) player.transform.position.x);
	}

	/// <summary>
	/// Does nothing while the adoption screen is open. The saved coins are read back into the HUD.
	/// </summary>
	void restorePlayerPos()
	{
		string theTime;
		Vector3 restorepos=Vector3.zero;

		if(mayorAdoptionControl.mayorAdoptionScreenOn==true)
		{
			return;
		}

		restorepos.y=player.transform.position.y;
		restorepos.x=PlayerPrefs.GetInt("PlayerX");
		restorepos.z=PlayerPrefs.GetInt("PlayerZ");
		hudcontrol.coins=PlayerPrefs.GetInt("Coins");

		theTime = PlayerPrefs.GetString("PlayerBornTime");
		// If GetString gives null, the current systemTime is stored as the born time and the
		// camera is centred on the player. Otherwise the stored string is parsed,
		// playerEntersHousePhase is set to 17, and the method returns before the camera lines. A
		// string that fails to parse leaves playerBornTime at 0.
		if(theTime==null)
		{
			PlayerPrefs.SetString("PlayerBornTime",""+systemTime);
			playerBornTime=systemTime;
			initWalkTo=false;
		}
		else
		{
			long.TryParse(theTime, out playerBornTime);
			Debug.Log("VT: playerBornTime "+playerBornTime);
			playerEntersHousePhase=17;
			return;
		}

		cameraFocus=player.transform.position;
		cameramainpos=cameraFocus;
	}

	/// <summary>
	/// Marks the player as inside and picks the player and camera limit sets for insideRoomID,
	/// offset by the room start position.
	/// </summary>
	void initPlayerInside()
	{
		isInside=true;
		pinteriorLightsOn=-1;

		if(insideRoomID==ROOMIDS.MUSEUM_BUGS)
		{
			setPlayerLimits(museumBugsPlayerLimits,roomStartPosX, roomStartPosZ);
			setCameraLimits(museumBugsCameraLimits,roomStartPosX, roomStartPosZ);
		}
		else if(insideRoomID==ROOMIDS.MUSEUM_PLANTS)
		{
			setPlayerLimits(museumPlantsPlayerLimits,roomStartPosX, roomStartPosZ);
			setCameraLimits(museumPlantsCameraLimits,roomStartPosX, roomStartPosZ);
		}
		else if(insideRoomID==ROOMIDS.MUSEUM_MINERALS)
		{
			setPlayerLimits(museumMineralsPlayerLimits,roomStartPosX, roomStartPosZ);
			setCameraLimits(museumMineralsCameraLimits,roomStartPosX, roomStartPosZ);
		}
		else if(insideRoomID==ROOMIDS.MUSEUM_LOBBY)
		{
			setPlayerLimits(museumLobbyPlayerLimits,roomStartPosX, roomStartPosZ);
			setCameraLimits(museumLobbyCameraLimits,roomStartPosX, roomStartPosZ);
		}
		else if(insideRoomID==ROOMIDS.CINEMA_LOBBY)
		{
			setPlayerLimits(cinemaLobbyPlayerLimits,roomStartPosX, roomStartPosZ);
			setCameraLimits(cinemaLobbyCameraLimits,roomStartPosX, roomStartPosZ);
			Debug.Log("SET ROOM LIMITS FOR CINEMA");
		}
		else if(insideRoomID==ROOMIDS.NPC_ROOM)
		{
			setCameraLimits(room2CameraLimits,roomStartPosX, roomStartPosZ);
			setPlayerLimits(room2PlayerLimits,roomStartPosX, roomStartPosZ);
		}
		else if(insideRoomID==ROOMIDS.ROOM)
		{
			setPlayerLimits(room1PlayerLimits,roomStartPosX, roomStartPosZ);
			// For ROOM, the camera and player limits depend on layout slots 1 to 3. For example,
			// [1]>0, [2]==0 and [3]==0 selects the room2 sets. Any [3]>0 falls through to the
			// room5 sets. Only the all-zero branch keeps the room1 player limits set above.
			if(townFeatureUI.interiorRoomLayout[1]==0 && townFeatureUI.interiorRoomLayout[2]==0 && townFeatureUI.interiorRoomLayout[3]==0)
			{
				setCameraLimits(room1CameraLimits,roomStartPosX, roomStartPosZ);
			}
			else if(townFeatureUI.interiorRoomLayout[1]>0 && townFeatureUI.interiorRoomLayout[2]==0 && townFeatureUI.interiorRoomLayout[3]==0)
			{
				setCameraLimits(room2CameraLimits,roomStartPosX, roomStartPosZ);
				setPlayerLimits(room2PlayerLimits,roomStartPosX, roomStartPosZ);				
			}
			else if(townFeatureUI.interiorRoomLayout[1]==0 && townFeatureUI.interiorRoomLayout[2]>0 && townFeatureUI.interiorRoomLayout[3]==0)
			{
				setCameraLimits(room3CameraLimits,roomStartPosX, roomStartPosZ);
				setPlayerLimits(room3PlayerLimits,roomStartPosX, roomStartPosZ);
			}
			else if(townFeatureUI.interiorRoomLayout[1]>0 && townFeatureUI.interiorRoomLayout[2]>0 && townFeatureUI.interiorRoomLayout[3]==0)
			{
				setCameraLimits(room4CameraLimits,roomStartPosX, roomStartPosZ);
				setPlayerLimits(room4PlayerLimits,roomStartPosX, roomStartPosZ);
			}
			else
			{
				setCameraLimits(room5CameraLimits,roomStartPosX, roomStartPosZ);
				setPlayerLimits(room5PlayerLimits,roomStartPosX, roomStartPosZ);
			}
		}
		else
		{
			setPlayerLimits(room1PlayerLimits,roomStartPosX, roomStartPosZ);
			setCameraLimits(room1CameraLimits,roomStartPosX, roomStartPosZ);
		}

		// Each room gets the same bounds: 40 units wide in x, running from +3 to +21 in z from the
		// room start.
		roomLeftLimitX=roomStartPosX-20;
		roomRightLimitX=roomStartPosX+20;
		roomTopLimitZ=roomStartPosZ+21;
		roomBottomLimitZ=roomStartPosZ+3;

		pinchZoomLimitOut=9;
		pinchZoomLimitIn=5;

		sunlights.SetActive(false);
		thetown.SetActive(false);
		interiors[(int)insideRoomID].SetActive(true);

		theBorder.SetActive(false);
		leaves.SetActive(false);
		thetown.GetComponent<TownGeneration>().turnOffAllTown();
		horizonSky.SetActive(false);
		blowingLeaves.SetActive(false);

		sfx.setInteriorSound();

		//Turn on the default objects for certain rooms
		if((int)insideRoomID==0)
		{
			int a=0;      //objects count
			int obj=0;    //scenario count
			for(a=0;a<totalRoomObjects[obj];a++)
			{
				if(roomObjects[obj,a]==null) { continue;}
				roomObjects[obj,a].SetActive(true);
			}
			dragMap=true;
		}
		if(insideRoomID==ROOMIDS.MUSEUM_LOBBY || insideRoomID==ROOMIDS.CINEMA_LOBBY)
		{
			dragMap=true;
		}
		//CREATE NAVIGATION MESH INSIDE

		float width=50;
		float height=40;
		// The three museum galleries get a 200 by 40 navigation area around the room start. Every
		// other room gets 50 by 40.
		if(insideRoomID==ROOMIDS.MUSEUM_BUGS || insideRoomID==ROOMIDS.MUSEUM_MINERALS || insideRoomID==ROOMIDS.MUSEUM_PLANTS)
		{
			width=200;
			height=40;
		}

		//Create a navmesh for the main walkable areas
		Vector3 co = new Vector3(roomStartPosX, 0, roomStartPosZ);
		Vector3 si = new Vector3(width, 2, height);
		// The call for the whole room passes true, while the call for each exhibit below passes
		// false; the exhibit calls come after the whole-room call.
		playerOPC.updateAllGraphs(co, si, true, ObjectPathController.task.PATROLLING);

		//Create navmeshes for all exhibits (to stop walking into them)
		//Museum exhibits in the minerals room are blocked as well as the ordinary exhibits.
		Collider[] exhibitColliders = interiors[(int)insideRoomID].GetComponentsInChildren<Collider>();
		if((int)insideRoomID>=0)
		{
			for(int ls=0;ls<exhibitColliders.Length;ls++)
			{
				// The empty branch lets colliders tagged "Museum Exhibit" through in the minerals
				// room only. Every other collider without the "Exhibit" tag is skipped.
				if(exhibitColliders[ls].gameObject.tag=="Museum Exhibit" && insideRoomID==ROOMIDS.MUSEUM_MINERALS)
				{
				}
				else if(exhibitColliders[ls].gameObject.tag!="Exhibit")
				{
					continue;
				}
				Bounds ab;
				ab=exhibitColliders[ls].bounds;
				co=ab.center;
				si=ab.size;
				// Each exhibit's box is widened by 1 unit in x and z beyond its collider bounds.
				si.x=si.x+1;
				si.z=si.z+1;
				playerOPC.updateAllGraphs(co, si, false, ObjectPathController.task.PATROLLING);
			}
		}



		// These lookups run after the town is hidden and the interior is turned on, so they
		// reflect the scene in its new state.
		collisionObjects=(Collider[])FindObjectsOfType(typeof(Collider));
		doors=GameObject.FindGameObjectsWithTag("Door");


		// The facing wall's meshes, colour and position are only cached when an object with that
		// tag exists.
		facingWall=GameObject.FindGameObjectWithTag("Facing Wall1");
		if(facingWall!=null)
		{
			facingWallMeshes=facingWall.GetComponentsInChildren<MeshRenderer>();
			facingWallColor=new Color(0.8f,0.8f,0.8f,1.0f);
			facingWallPos=facingWall.transform.position;
		}

	}

	/// <summary>
	/// Scales the tap radius by how many pixels one world unit covers at objPos. objPos is a copy,
	/// so shifting it here leaves the caller's vector alone. For example, with a 40 pixel shift and
	/// range 2, tapDist is 80 and the target point is raised 32 pixels. The method returns the tap
	/// distance on a hit and -1 otherwise.
	/// </summary>
	public float testTapOnObject(Vector3 objPos, float range)
	{
		//First convert the objPos vector position to a screen position
		Vector3 screenPos;
		screenPos=maincamera.WorldToScreenPoint(objPos);
		objPos.x=objPos.x-1;
		Vector3 objRightPos;
		objRightPos=maincamera.WorldToScreenPoint(objPos);
		float tapDist;
		tapDist=(screenPos.x-objRightPos.x)*range;
		screenPos.z=0;
		screenPos.y=screenPos.y+tapDist/2.5f;
		//Then test if near the mousePos
		{
			float ClickDist=Vector3.Distance(mousePos,screenPos);

			if(ClickDist<tapDist)
			{
				return ClickDist;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns true when the player must not be interrupted. Planting and gathering phases 0 and 1
	/// still count as free. The tool animations count as busy whatever the flags say.
	/// </summary>
	bool isPlayerDoingSomething()
	{
		int playerCanDoSomething=1;
		if(goingToBed==true || goingToOpenSomething==true || capturedSomething==true)	//if am going to bed, or open something, or sleep phase, not interruptable
		{
			playerCanDoSomething=0;
		}
		else if(playerEntersHousePhase>0)
		{
			playerCanDoSomething=0;
		}
		else if(playerPlanting==true && playerPlantingPhase>1)
		{
			playerCanDoSomething=0;
		}
		else if(playerGatheringPlant==true && playerGatheringPlantPhase>1)
		{
			playerCanDoSomething=0;
		}
		else if(playerGatheringVeg==true && playerGatheringVegPhase>1)
		{
			playerCanDoSomething=0;
		}
		else if(playerFillingHole==true && playerHoleFillingPhase>1)
		{
			playerCanDoSomething=0;
		}
		else if(playerGatheringObject==true && playerGatheringObjectPhase>1)
		{
			playerCanDoSomething=0;
		}

		
		if(playerOPC.playerAnimationType == ObjectPathController.animationType.DIG || playerOPC.playerAnimationType == ObjectPathController.animationType.FILLHOLE ||
		playerOPC.playerAnimationType == ObjectPathController.animationType.PULLWEED
		|| playerOPC.playerAnimationType == ObjectPathController.animationType.USEAXE || playerOPC.playerAnimationType == ObjectPathController.animationType.USEMACHETE
		|| playerOPC.playerAnimationType == ObjectPathController.animationType.USEPICKAXE || playerOPC.playerAnimationType == ObjectPathController.animationType.USEWATERINGCAN)
		{
			playerCanDoSomething=0;
		}
		if(playerCanDoSomething==0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// When map dragging is on, distance is measured from the camera focus instead of from the
	/// player.
	/// </summary>
	public float getCameraDistance(Vector3 pos)
	{
		if(dragMap==true)
		{
			return Vector3.Distance(cameraFocus,pos);
		}
		return Vector3.Distance(player.transform.position, pos);
	}

	/// <summary>
	/// Uses the device's day of year and ignores the HUD hour: 60 to 149 is spring, 150 to 239
	/// summer, 240 to 329 autumn, and everything else winter.
	/// </summary>
	public int getSeason()
	{
		
		if(System.DateTime.Now.DayOfYear>=60 && System.DateTime.Now.DayOfYear<150)
		{
			return SPRING;
		}
		
		if(System.DateTime.Now.DayOfYear>=150 && System.DateTime.Now.DayOfYear<240)
		{
			return SUMMER;
		}

		if(System.DateTime.Now.DayOfYear>=240 && System.DateTime.Now.DayOfYear<330)
		{
			return AUTUMN;
		}
		return WINTER;


	}

	public bool isNight()
	{
		int hours=0;
		// An HUD hour of -1 means the device clock's hour is used instead. Day runs from 7 to 18,
		// so isNight is always the exact opposite of isDay.
		if(hudcontrol.timeofdayhours==-1)
		{
			hours=System.DateTime.Now.Hour;
		}
		else
		{
			hours=hudcontrol.timeofdayhours;
		}
		if(hours>6 && hours<19)
		{
			return false;
		}
		return true;
	}
	public bool isLateNight()
	{
		int hours=0;
		if(hudcontrol.timeofdayhours==-1)
		{
			hours=System.DateTime.Now.Hour;
		}
		else
		{
			hours=hudcontrol.timeofdayhours;
		}
		// Late night covers 23:00 through 06:59. This overlaps isNight except at hours 19 to 22.
		if(hours>=23 || hours<7)
		{
			return true;
		}
		return false;
	}
	public bool isDay()
	{
		int hours=0;
		if(hudcontrol.timeofdayhours==-1)
		{
			hours=System.DateTime.Now.Hour;
		}
		else
		{
			hours=hudcontrol.timeofdayhours;
		}
		
		if(hours>6 && hours<19)
		{
			return true;
		}
		return false;
	}
	
}

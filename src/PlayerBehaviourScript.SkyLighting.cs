/*
 * Updates the outdoor sky every time it is called: it places the hills, clouds, sky, stars, sun
 * and moon relative to the camera, moves the sun and moon along a daily arc, and blends light,
 * ambient and sky-gradient colours from per-hour tables. Along the way it can trigger a one-time
 * succession step that opens a menu, logs an event and resets every NPC's relationship fields. The
 * rest of the class part handles taps on NPCs, the adopted child and the adoption NPC, the
 * player's thought bubble, the check that opens dialogue once the target is close, and icon
 * lookups for NPC favours and tasks. These share npcTarget and speechDialogOn: the tap handlers
 * set the target, and testDialogNeeded later turns speechDialogOn on.
 */
using UnityEngine;

public partial class PlayerBehaviourScript : MonoBehaviour {
void setLightingForTimeOfDay()
{
	// The far clip plane minus 6 sets how far back the sky layers sit. The layers are then offset
	// in z so they stack: hills at this distance, clouds and sun/moon 1 unit further, stars 5 and
	// sky 6.
	float skydistance = maincamera.farClipPlane-6.0f;	

	float flatworldscalefactor = 0.5f;
	
	Vector3 temppos = thehills.transform.position;
	temppos.x = cameramainpos.x;
	temppos.z = cameramainpos.z + skydistance;
	thehills.transform.position = temppos;
			
	
	thehills.transform.localScale = new Vector3(400.0f * flatworldscalefactor,400.0f*flatworldscalefactor,400.0f*flatworldscalefactor);
	themoon.transform.localScale = new Vector3(40.0f*flatworldscalefactor,40.0f*flatworldscalefactor,40.0f*flatworldscalefactor);
	thesun.transform.localScale = new Vector3(60.0f*flatworldscalefactor,60.0f*flatworldscalefactor,60.0f*flatworldscalefactor);
	
	// Hills sit at height 12 (24 * 0.5). Clouds go 12 lower, at 0, and scroll with
	// horizonScrollXPos rather than following the camera exactly.
	temppos.y = 24.0f*flatworldscalefactor;
	thehills.transform.position = temppos;
	temppos.y -= 12.0f;
	temppos.x = maincamera.transform.position.x + horizonScrollXPos;
	temppos.z +=1.0f;
	theclouds.transform.position = temppos;
	
	temppos.z +=5.0f;
	temppos.y += 22.0f;
	temppos.x = maincamera.transform.position.x;
	horizonSky.transform.position = temppos;	
	temppos.z-=1.0f;
	horizonStars.transform.position = temppos;	
	
	// Gives the sun/moon arc radii used below: 65 units across and 40 up.
	sunmoonxrot = 130.0f *flatworldscalefactor;
	sunmoonyrot = 80.0f *flatworldscalefactor;
	// Scrolls the clouds left at 2 units per second. Adding 200 back at -200 makes the loop repeat
	// every 100 seconds.
	horizonScrollXPos -= Time.smoothDeltaTime*2.0f;
	if (horizonScrollXPos < -200.0f)
	{
		horizonScrollXPos+=200.0f;
	}
	
		// Drifts the light 0.05 units left per call and snaps it back to 0 once it reaches -200.
		Vector3 templightpos = sunlights.transform.position;
		templightpos.x -= 0.05f;
		if (templightpos.x <= -200)
		{
			templightpos.x = 0.0f;
		}
		sunlights.transform.position = templightpos;
	
	
	if (isInside && insideRoomID == ROOMIDS.ROOM)
	{
		setInteriorLighting();
	}
	if (weather == weatherType.RAINING || weather >= weatherType.CLOUDY)
	{
	}
	else
	{
		// This fires only when the minute has not changed since the last call and no HUD fade is
		// running. If the camera is also pitched down more than 18 degrees and no succession is
		// forced, it hides the sun, moon and stars and leaves before the succession check and
		// every colour update.
		if (hudcontrol.timeofdayminutes == pTimeOfDayMinutes && hudcontrol.fading == 0)
		{
			//if night already, don't enable
			if (maincamera.transform.rotation.eulerAngles.x > 18.0f)
			{
				if (!forceSuccession)
				{
				themoon.SetActive(false);
				thesun.SetActive(false);
				
				shootingStar.SetActive(false);
				for (int ici = 0;ici < 6; ici++)
				{
					stars[ici].SetActive(false);

				}
					return;
				}
			}
		}
	}
	if (checkForTimeCheat == false)
	{
		// Succession starts when the player character reaches age 60 or forceSuccession is set.
		// The succession flag makes the menu, the event and the NPC resets happen only once.
		if ((playerOPC.cg != null && playerOPC.cg.age >= 60.0f) || forceSuccession == true)
		{
			forceSuccession = false;
			if (succession == false)
			{
				//update dialog and ui
				succession = true;
				hudcontrol.closeTheUI();
				hudcontrol.menuActivated = 11;
				//log metrics
				if (childAdopted == true) {
					// The two calls differ only in the successor field, which records whether a
					// child was adopted.
					swrve.sendCustomEvent("VT.GENERATIONS.RETIRE", "days", getTotalDaysPlayed(), "generation", ""+portraitGrabber.totalPortraits, "successor", "TRUE");
				}
				else {
					swrve.sendCustomEvent("VT.GENERATIONS.RETIRE", "days", getTotalDaysPlayed(), "generation", ""+portraitGrabber.totalPortraits, "successor", "FALSE");
				}
				Debug.Log("VT: Succession!!");
				//relationship drops
				for (int i = 0; i < totalNPCs; i++)
				{
					if (otherCharacters[i] != null)
					{
						otherCharacters[i].GetComponent<NPCControl>().isBestie = false;
						otherCharacters[i].GetComponent<NPCControl>().dailyGiftPending = false;
						otherCharacters[i].GetComponent<NPCControl>().heartScale = 0;
					}
						
				}
			}
		}
	}
	// Stores the minute so the next call can tell whether the clock has moved.
	pTimeOfDayMinutes = hudcontrol.timeofdayminutes;
	
	float ra,ga,ba,rb,gb,bb;
	Vector3 sunpos = thesun.transform.position;
	Vector3 moonpos = themoon.transform.position;
	if (hudcontrol.timeofdayhours >= 0)
	{
		// Minutes since midnight, for example 14:30 gives 870.
		float timeofdayinminutes = hudcontrol.timeofdayhours*60.0f + hudcontrol.timeofdayminutes;
		// Stars show from 21:00 through 04:59.
		if (hudcontrol.timeofdayhours < 5 || hudcontrol.timeofdayhours > 20)
		{
			for (int i = 0;i < 6; i++)
			{
				
				stars[i].SetActive(true);

				
				Vector3 tempstarpos = new Vector3(maincamera.transform.position.x+starsx[i], starsy[i], horizonStars.transform.position.z-1.0f);
				stars[i].transform.position = tempstarpos;
				// The twinkle phase advances 120 degrees per second, so each star's scale
				// completes a sine cycle every 3 seconds, with peaks of 5.
				starstwinkle[i] += Time.smoothDeltaTime*120.0f;
				float c = Mathf.Sin(starstwinkle[i]*Mathf.Deg2Rad)*5.0f;
				Vector3 tempscale = new Vector3(c,c,c);
				stars[i].transform.localScale = tempscale;
				
			}
			shootingStar.SetActive(true);
			// When the timer is unset or expired, a new shooting star is spawned. The next one is
			// scheduled 2 to 6 seconds later, and it gets a tilt between -70 and 70 degrees and a
			// start x between -70 and 70 at height 40.
			if (timeToNextShootingStar == 0.0f || timeToNextShootingStar < Time.time)
			{
				//set up
				timeToNextShootingStar = Time.time + 2.0f + Random.value*4.0f;
				shootingStarLifeTime = 150.0f;
				shootingStarXPos = 0.0f;
				shootingStarYPos = 0.0f;
				shootingStarStartRot = 70.0f - Random.value*140.0f; 
				Quaternion temprot = shootingStar.transform.rotation;
				Vector3 euler = temprot.eulerAngles;
				euler.z = shootingStarStartRot;
				temprot.eulerAngles = euler;
				shootingStar.transform.rotation = temprot;
				shootingStarAlpha = 1.0f;
				shootingStarYPos = 40.0f;
				shootingStarXPos = -70.0f + Random.value*140;
			
			}
			if (shootingStarLifeTime > 0.0f)
			{
				shootingStar.transform.position = new Vector3(shootingStarXPos,shootingStarYPos,horizonStars.transform.position.z-1.0f);
				// The star moves 45 units per second along its tilt. With sin for x and minus cos
				// for y it heads downward, and a tilt of 0 drops it straight down.
				shootingStarXPos += Mathf.Sin(shootingStarStartRot*Mathf.Deg2Rad)*45.0f*Time.smoothDeltaTime;
				shootingStarYPos -= Mathf.Cos(shootingStarStartRot*Mathf.Deg2Rad)*45.0f*Time.smoothDeltaTime;
				shootingStar.GetComponent<Renderer>().material.color = new Color(20,2.0f,2.0f,shootingStarAlpha);
				// Lifetime falls 100 per second from 150, so a star lasts 1.5 seconds. Alpha
				// follows lifetime/150 and fades from 1 to 0.
				shootingStarLifeTime -= 100.0f*Time.smoothDeltaTime;	
				shootingStarAlpha = shootingStarLifeTime/150.0f;
			}		
		}
		else
		{
			for (int i = 0;i < 6; i++)
			{
				stars[i].SetActive(false);
			}
			shootingStar.SetActive(false);
		}
		
		// During the 19:00 hour the stars fade in and the sky and cloud banks fade out.
		// Minutes*4/240 equals minutes/60, so at 19:30 both are at 0.5 alpha.
		if (hudcontrol.timeofdayhours >= 19 && hudcontrol.timeofdayhours < 20)
		{
			horizonStars.SetActive(true);
			horizonStars.GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,((float)hudcontrol.timeofdayminutes*4/240.0f));
			horizonSky.GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,((float)(60-hudcontrol.timeofdayminutes)*4/240.0f));
			horizonCloudBank1.GetComponent<Renderer>().material.color = new Color(0.8f,0.8f,0.8f,((float)(60-hudcontrol.timeofdayminutes)*4/240.0f));
			horizonCloudBank2.GetComponent<Renderer>().material.color = new Color(0.8f,0.8f,0.8f,((float)(60-hudcontrol.timeofdayminutes)*4/240.0f));
		}
		// The sky and clouds are hidden from 20:00 through 03:59.
		if (hudcontrol.timeofdayhours >= 20 || hudcontrol.timeofdayhours < 4)
		{
			horizonSky.SetActive(false);
			theclouds.SetActive(false);
		}
		else
		{
			horizonSky.SetActive(true);
			theclouds.SetActive(true);
		}
		
		// During the 05:00 hour this mirrors the evening fade: the sky and cloud banks rise from 0
		// to 1 alpha while the stars fall.
		if (hudcontrol.timeofdayhours >= 5 && hudcontrol.timeofdayhours < 6)
		{
			horizonSky.SetActive(true);
			theclouds.SetActive(true);
			horizonSky.GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,((float)hudcontrol.timeofdayminutes*4/240.0f));
			horizonCloudBank1.GetComponent<Renderer>().material.color = new Color(0.8f,0.8f,0.8f,((float)(hudcontrol.timeofdayminutes)*4/240.0f));
			horizonCloudBank2.GetComponent<Renderer>().material.color = new Color(0.8f,0.8f,0.8f,((float)(hudcontrol.timeofdayminutes)*4/240.0f));
			horizonStars.GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,((float)(60-hudcontrol.timeofdayminutes)*4/240.0f));
		}
		if (hudcontrol.timeofdayhours >= 6 && hudcontrol.timeofdayhours < 19)
		{
			horizonStars.SetActive(false);
		}
		else
		{
			horizonStars.SetActive(true);
		}
		// Rain, snow and fog hide the sun, moon, clouds and star group. Otherwise the sun and moon
		// are toggled by camera pitch, and SetActive is called only when the state would change.
		if (weather == weatherType.RAINING || weather == weatherType.SNOWING || weather == weatherType.FOGGY)
		{
			thesun.SetActive(false);
			themoon.SetActive(false);
			theclouds.SetActive(false);
			starsAndShoot.SetActive(false);
		}
		else
		{
			if (themoon.activeSelf)
			{
				if (maincamera.transform.rotation.eulerAngles.x > 20.0f)
				{
					themoon.SetActive(false);
					thesun.SetActive(false);
					
				}
			}
			else
			{
				if (maincamera.transform.rotation.eulerAngles.x <= 20.0f)
				{
					themoon.SetActive(true);
					thesun.SetActive(true);
				}
			}
			starsAndShoot.SetActive(true);
		}
			// Turns the clock into an arc angle at a quarter degree per minute, starting from
			// 06:00. So 06:00 is 0 degrees, 12:00 is 90 and 18:00 is 180.
			timeofdayinminutes -= 360.0f;
		timeofdayinminutes*=0.25f;
		float cosmod = Mathf.Cos(timeofdayinminutes*Mathf.Deg2Rad)*sunmoonxrot;
		float sinmod = Mathf.Sin(timeofdayinminutes*Mathf.Deg2Rad)*sunmoonyrot;
		float mintemp = timeofdayinminutes+180.0f;
			sunpos.z = cameramainpos.z + skydistance+1.0f;
			// At 06:00, cos is 1 and sin is 0, so the sun sits 65 left of the camera at height 0.
			// At noon it is centred at height 40. The moon uses the angle plus 180, so it is
			// always opposite the sun.
			sunpos.x = cameramainpos.x - cosmod;
			sunpos.y = sinmod;
			thesun.transform.position = sunpos;
			
			cosmod = Mathf.Cos(mintemp*Mathf.Deg2Rad)*sunmoonxrot;
			sinmod = Mathf.Sin(mintemp*Mathf.Deg2Rad)*sunmoonyrot;	
		moonpos.z = cameramainpos.z + skydistance+1.0f;
		moonpos.x = cameramainpos.x - cosmod;
		moonpos.y = sinmod;
		themoon.transform.position = moonpos;
		
		
		
		calculateMoonPhase();
		timeofday = hudcontrol.timeofdayhours;
		int season = getSeason();
		// timeColors holds 24 entries per season, indexed by hour plus season*24. The colour
		// blends linearly toward the next hour's entry by the minute: at 14:30 it is halfway
		// between the 14 and 15 entries.
		ra=timeColors[timeofday+season*24].r;
		ga=timeColors[timeofday+season*24].g;
		ba=timeColors[timeofday+season*24].b;
		// The modulo wraps the next index back to the start of the table, so hour 22 blends toward
		// entry 0.
		rb=timeColors[(timeofday+1)%23+season*24].r;
		gb=timeColors[(timeofday+1)%23+season*24].g;
		bb=timeColors[(timeofday+1)%23+season*24].b;
		Color light = new Color (ra+(rb-ra)/60.0f*hudcontrol.timeofdayminutes, ga+(gb-ga)/60.0f*hudcontrol.timeofdayminutes , ba+(bb-ba)/60.0f*hudcontrol.timeofdayminutes);
		
		// Rain and cloudy weather scale the light by rainFade, while snow uses a fixed 0.85.
		// Lightning adds 0.2 per channel, and the final colour is also multiplied by
		// lightningOn+1.
		if (weather == weatherType.RAINING || weather >= weatherType.CLOUDY)
		{
			light.r*=rainFade;
			light.g*=rainFade;
			light.b*=rainFade;
		}
		else if (weather == weatherType.SNOWING)
		{
			light.r*=0.85f;
			light.g*=0.85f;
			light.b*=0.85f;
		}
		if (lightningOn > 0)
		{
			light.r += 0.2f;
			light.g += 0.2f;
			light.b += 0.2f;
		}
		sunlights.GetComponent<Light>().color = light*cloudRollEffect*(lightningOn+1.0f);
		// The sea's horizon colour is 90% of the final light colour, including lightning and cloud
		// effects.
		sea1.GetComponent<Renderer>().sharedMaterial.SetColor("_horizonColor", sunlights.GetComponent<Light>().color*0.9f);
		
		// The scum objects take a grey from the light's red channel, never darker than 0.2.
		float scumcol = light.r;
		if (scumcol < 0.2f)
		{
			scumcol = 0.2f;
		}
		Color scumcolorz = new Color(scumcol,scumcol,scumcol);
		scum4.GetComponent<Renderer>().material.color = scumcolorz;
		scum5.GetComponent<Renderer>().material.color = scumcolorz;
		scum6.GetComponent<Renderer>().material.color = scumcolorz;
		
		//skyColors
		
		ra=skyColors[timeofday].r;
		ga=skyColors[timeofday].g;
		ba=skyColors[timeofday].b;
		rb=skyColors[(timeofday+1)%23].r;
		gb=skyColors[(timeofday+1)%23].g;
		bb=skyColors[(timeofday+1)%23].b;
		light = new Color (ra+(rb-ra)/60.0f*hudcontrol.timeofdayminutes, ga+(gb-ga)/60.0f*hudcontrol.timeofdayminutes , ba+(bb-ba)/60.0f*hudcontrol.timeofdayminutes);
		if (weather == weatherType.RAINING || weather >= weatherType.CLOUDY)
		{
			light.r*=rainFade;
			light.g*=rainFade;
			light.b*=rainFade;
		}
		else if (weather == weatherType.SNOWING)
		{
			light.r*=0.85f;
			light.g*=0.85f;
			light.b*=0.85f;
		}
		// Ambient light is floored at 0.45 and sky brightness at 0.65, both taken from the red
		// channel of the sky colour. Sky brightness feeds only the blue channel of the ambient
		// colour.
		float ambientlightscale = light.r*1.0f;
		float skybrightness = light.r;
		if (ambientlightscale < 0.45f)
			ambientlightscale = 0.45f;
		if (skybrightness < 0.65f)
			skybrightness = 0.65f;
		// When this debug setting is on, both values are fixed at full daytime levels.
		if (menuControl.debugSet[5] > 0)
		{
			ambientlightscale = 0.85f;
			skybrightness = 1.0f;
		}
		// outsideLight keeps the outdoor value before the indoor override to 0.6 replaces it.
		outsideLight = ambientlightscale;
		if (isInside == true)
		{
			ambientlightscale = 0.6f;
			skybrightness = 0.6f;
		}
		RenderSettings.ambientLight = new Color(ambientlightscale,ambientlightscale,skybrightness);
		light.r*=0.8f;
		light.g*=0.8f;
		
		if (weather == weatherType.RAINING || weather == weatherType.SNOWING || weather >= weatherType.CLOUDY)
		{
			light.b*=rainFade;
		}
		else
		{
			light.b*=1.2f;
		}
		if (isInside == true)
		{
			light.r = 0.0f;
			light.g = 0.0f;
			light.b = 0.0f;
		}
		
		// skyGradingColors holds three entries per hour: offset 2 feeds vertices 4 and 5, offset 1
		// feeds 0 and 1, and offset 0 feeds 2 and 3. The sky mesh must therefore have at least six
		// vertices.
		Mesh mesh = horizonSky.GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;

		Color[] colours = new Color[vertices.Length];
		ra=skyGradingColors[timeofday*3+2].r;
		ga=skyGradingColors[timeofday*3+2].g;
		ba=skyGradingColors[timeofday*3+2].b;
		rb=skyGradingColors[(timeofday+1)%23*3+2].r;
		gb=skyGradingColors[(timeofday+1)%23*3+2].g;
		bb=skyGradingColors[(timeofday+1)%23*3+2].b;
		light = new Color (ra+(rb-ra)/60.0f*hudcontrol.timeofdayminutes, ga+(gb-ga)/60.0f*hudcontrol.timeofdayminutes , ba+(bb-ba)/60.0f*hudcontrol.timeofdayminutes);
		
		colours[5] = light;
		colours[4] = light;
		

		ra=skyGradingColors[timeofday*3+1].r;
		ga=skyGradingColors[timeofday*3+1].g;
		ba=skyGradingColors[timeofday*3+1].b;
		rb=skyGradingColors[(timeofday+1)%23*3+1].r;
		gb=skyGradingColors[(timeofday+1)%23*3+1].g;
		bb=skyGradingColors[(timeofday+1)%23*3+1].b;
		light = new Color (ra+(rb-ra)/60.0f*hudcontrol.timeofdayminutes, ga+(gb-ga)/60.0f*hudcontrol.timeofdayminutes , ba+(bb-ba)/60.0f*hudcontrol.timeofdayminutes);
		
		colours[0] = light;
		colours[1] = light;
		
		ra=skyGradingColors[timeofday*3].r;
		ga=skyGradingColors[timeofday*3].g;
		ba=skyGradingColors[timeofday*3].b;
		rb=skyGradingColors[(timeofday+1)%23*3].r;
		gb=skyGradingColors[(timeofday+1)%23*3].g;
		bb=skyGradingColors[(timeofday+1)%23*3].b;
		light = new Color (ra+(rb-ra)/60.0f*hudcontrol.timeofdayminutes, ga+(gb-ga)/60.0f*hudcontrol.timeofdayminutes , ba+(bb-ba)/60.0f*hudcontrol.timeofdayminutes);
		
		colours[2] = light;
		colours[3] = light;
		// In bad weather each vertex colour is pulled toward a grey of 0.4 by (1-rainFade)*200/60.
		// For example, a rainFade of 0.85 gives 30/60, which lands halfway to grey.
		if (weather >= weatherType.CLOUDY || weather == weatherType.RAINING || weather == weatherType.SNOWING)
		{
			for (int i = 0; i < 5; i++)
			{
				Color tempcol;
				tempcol = colours[i];
				if (lightningOn > 0)
				{
					tempcol.r += 0.2f;
					tempcol.g += 0.2f;
					tempcol.b += 0.2f;
				}
				ra = tempcol.r;
				ga = tempcol.g;
				ba = tempcol.b;
				rb = 0.4f;
				float rainforfake = (1.0f-rainFade);
				rainforfake *= 200.0f; 
				light = new Color (ra+(rb-ra)/60.0f*rainforfake, ga+(rb-ga)/60.0f*rainforfake , ba+(rb-ba)/60.0f*rainforfake);
				
				colours[i] = light*(lightningOn+1.0f);			
			}
		}
		// Lightning decays by 0.05 on each call.
		if (lightningOn > 0)
			lightningOn -= 0.05f;
		mesh.colors = colours;
		
		// The rest of the method runs only when the hour changes, so the night lights are toggled
		// once per hour rather than every call.
		if (timeofday == ptimeofday)
			return;
		
		// From 19:00 through 06:59 the sun's cookie is cleared and every night light that is set
		// is switched on.
		if (timeofday >= 19 || timeofday <= 6)
		{
			sunlight.cookie = null;
			for(int i = 0; i < nightlights.Length; i++)
			{
				if (nightlights[i]!=null)
					nightlights[i].SetActive(true);
			}
		}
		else
		{
			for(int i = 0; i < nightlights.Length; i++)
			{
				if (nightlights[i]!=null)
					nightlights[i].SetActive(false);
			}
		}
		
		ptimeofday = timeofday;
	}
}
	

/// <summary>
/// Returns true only when the tap hits the adopted child. In that case it makes the child the
/// dialogue target, starts its talk, shows the marker and walks the player over. It returns false
/// if there is no child or a dialogue is already showing, and a miss also returns false after the
/// previous targeting has been cleared.
/// </summary>
bool testTapOnAdoptedChild()
{
	if (adoptedChild == null)
		return false;
	
	if (npcTarget != null && speechDialogOn == true)
	{
		return false;
	}
	if (playerOccupied() == true)
	{
		return false;
	}
	otherCharacterTargeted = -1;
	disableGreenMarker();
	adoptedChildOptionMade = -1;
	// testTapOnObject returns -1 for a miss, within a 2-unit radius here.
	if (testTapOnObject(adoptedChild.transform.position,2.0f)  != -1.0f)
	{
		//set target to child
		npcTarget = adoptedChild;
		adoptedChild.GetComponent<NPCControl>().initTalkToPlayer(0);
		enableGreenMarker(adoptedChild.transform.position,0.0f,true,1.0f);
		initMarkers(player.transform.position,adoptedChild.transform.position);
		playMaleOrFemaleHmmm(adoptedChild.GetComponent<NPCControl>().cg, 2);
		Debug.Log("VT: mpw 24");
		makePlayerWalkTo(adoptedChild.transform.position,true);
		npcTarget = adoptedChild;
		digPending = false;
		return true;
	}
	return false;
}
/// <summary>
/// Always reports the player as free, so the occupied checks in the tap handlers never block a tap.
/// </summary>
public bool playerOccupied()
{
	return false;
}

/// <summary>
/// If a dialogue is open, the tap counts as handled and returns true. A target that is not yet in
/// dialogue is told to stop talking. The loop then takes the first NPC under the tap, and a tap
/// that hits none returns false.
/// </summary>
bool testTapOnOtherPlayer()
{
	if (npcTarget != null && speechDialogOn == true)
	{
		return true;
	}
	if (npcTarget != null && speechDialogOn == false)
	{
		npcTarget.GetComponent<NPCControl>().stopTalkToPlayer();
	}
	
	if (playerOccupied() == true)
	{
		return false;
	}
	otherCharacterTargeted = -1;
	disableGreenMarker();
	for (int i = 0; i < totalNPCs; i++)
	{
		if (otherCharacters[i] != null && testTapOnObject(otherCharacters[i].transform.position,2.0f)  != -1.0f)
		{

			if (isInside == false)
			{
				// Outdoors, if the walk to the NPC fails, the player walks to the nearest free
				// spot next to it instead.
				if (makePlayerWalkTo(otherCharacters[i].transform.position,true) == false)
				{
					Vector3 pos = findNearestEmptySpaceForTarget(otherCharacters[i].transform.position, false);
					makePlayerWalkTo(pos,true);
				}
				else
				{
					makePlayerWalkTo(otherCharacters[i].transform.position,true);
				}
			}
			else
			{
				makePlayerWalkTo(otherCharacters[i].transform.position,true);
			}

			otherCharacterTargeted = i;
			npcTarget = otherCharacters[i];
			playMaleOrFemaleHmmm(otherCharacters[i].GetComponent<NPCControl>().cg,-1);
			otherCharacters[i].GetComponent<NPCControl>().initTalkToPlayer(0);
			enableGreenMarker(otherCharacters[i].GetComponent<NPCControl>().transform.position,0.0f,true,1.0f);
			initMarkers(player.transform.position,otherCharacters[i].GetComponent<NPCControl>().transform.position);
			Debug.Log("VT: mpw 25");
			npcTarget = otherCharacters[i];
			// Any pending dig, axe, net or machete action is dropped and the tools are put away,
			// so talking replaces the tool action.
			digPending = false;
			axePending = false;
			netPending = false;
			machetePending = false;
			hudcontrol.disableAllTools();
			return true;
		}
	}
	return false;
}
/// <summary>
/// Handles a tap on the adoption NPC only while it is active. A previous target that is someone
/// else is told to stop talking first.
/// </summary>
bool testTapOnAdoptionWoman() {
	if (adoptionWoman.activeSelf == false) {
		return false;
	}
	if (npcTarget != null && speechDialogOn == true) {
			return false;
	}
	
	if (playerOccupied() == true) {
		return false;
	}

	if (testTapOnObject(adoptionWoman.transform.position,2.0f)  != -1.0f)
	{
			if (npcTarget != null && npcTarget != adoptionWoman)
			{
				npcTarget.GetComponent<NPCControl>().stopTalkToPlayer();
			}
			npcTarget = adoptionWoman;
			// The talk phase is the stored "AWTP" value minus one.
			int tpo = PreviewLabs.PlayerPrefs.GetInt("AWTP")-1;
			adoptionWoman.GetComponent<NPCControl>().initTalkToPlayer(tpo);
			enableGreenMarker(adoptionWoman.GetComponent<NPCControl>().transform.position,0.0f,true,1.0f);
			initMarkers(player.transform.position,adoptionWoman.GetComponent<NPCControl>().transform.position);
			playMaleOrFemaleHmmm(adoptionWoman.GetComponent<NPCControl>().cg,4);
			makePlayerWalkTo(adoptionWoman.transform.position,true);
			npcTarget = adoptionWoman;
			digPending = false;
			return true;

	}

	return false;
}

/// <summary>
/// Starts the bubble deflated with its text and icon hidden. The 4-second timer counts from here,
/// not from when the bubble finishes inflating.
/// </summary>
void initThoughtBubble()
{
	thoughtBubbleOn = true;
	speechBubbleThought.enabled = true;
	speechBubbleThoughtText.enabled = false;
	speechBubbleThoughtIcon.enabled = false;
	thoughtBubblePhase = 0;
	inflateThoughtBubble = 0.0f;
	showThoughtBubbleTime = Time.time + 4.0f;
}
public void turnThoughtBubbleOff()
{
		thoughtBubbleOn = false;
		speechBubbleThought.enabled = false;
		speechBubbleThoughtText.enabled = false;
		speechBubbleThoughtIcon.enabled = false;
}
/// <summary>
/// Each call projects the player's head to screen space and sizes the bubble by
/// inflateThoughtBubble. Phase 0 grows the bubble at 20 per second, so it is full in about 0.05
/// seconds, and then shows the text and icon. Phase 1 waits for the timer and then hides
/// everything.
/// </summary>
void showThoughtBubble()
{
		Vector3 playerpos = maincamera.WorldToScreenPoint(playerOPC.playerhead.transform.position);
		Rect temp;
		float speed = Time.smoothDeltaTime*20.0f;
		
		{
			temp = new Rect(playerpos.x+8.0f*touchxadj,playerpos.y-110.0f*touchyadj,320.0f*inflateThoughtBubble*touchxadj,320.0f*inflateThoughtBubble*touchyadj);
		}
		speechBubbleThought.pixelInset = temp;
		temp = new Rect(playerpos.x+232.0f*touchxadj,playerpos.y,64.0f*touchxadj,64.0f*touchyadj);
		speechBubbleThoughtIcon.pixelInset = temp;
		{
			speechBubbleThoughtText.pixelOffset = new Vector2(playerpos.x +40.0f*touchxadj, playerpos.y+152.0f*touchyadj);
		}
		// The font size and all offsets scale with touchxadj and touchyadj so the bubble keeps its
		// layout at other screen sizes.
		speechBubbleThoughtText.fontSize = (int)(30.0f * touchxadj);
		speechBubbleThoughtText.text = dialogControl.getThought(thoughtBubbleObjectName, thoughtBubbleType);
		
		if (thoughtBubblePhase == 0)
		{
			if (inflateThoughtBubble < 1.0f)
			{
				inflateThoughtBubble += speed;
				if (inflateThoughtBubble >= 1)
				{
					inflateThoughtBubble = 1.0f;
					speechBubbleThoughtText.enabled = true;
					speechBubbleThoughtIcon.enabled = true;
					thoughtBubblePhase = 1;
				}
			}
			else
			{
				thoughtBubblePhase++;
			}
		}
		else if (thoughtBubblePhase == 1)
		{
			if (showThoughtBubbleTime < Time.time)
			{
				turnThoughtBubbleOff();
			}
		}
}

/// <summary>
/// Does nothing without a target or while a dialogue is already on. It opens the dialogue when the
/// player is within talkDistance of the target. Indoors, outside an NPC room, it also opens the
/// dialogue at any distance unless the target is the adopted child or the museum curator.
/// </summary>
public void testDialogNeeded(float talkDistance)
{
	if (npcTarget == null)
	{
		return;
	}
	Vector3 dpos = player.transform.position;
	
	if (speechDialogOn == true)
	{
		return;
	}
	
	float speed = Time.smoothDeltaTime*60.0f;
	Vector3 tpos = npcTarget.transform.position;
	if ((Vector3.Distance(dpos,tpos) < talkDistance) || (isInside && (insideRoomID != ROOMIDS.NPC_ROOM && npcTarget != adoptedChild && npcTarget != museumCurator.museumCurator.gameObject)))
	{
		dialogSpeechControl.destroySpeechBubbles();
		speechDialogOn = true;
		smoothCameraToNormalPosition = true;
		// The player is stopped and marked as arrived so movement does not continue under the
		// dialogue.
		playerOPC.forceStop = true;
		playerOPC.speed = 0.0f;
		timeToSpeechDialogAppear = Time.time;
		disableGreenMarker();
		playerOPC.setTargetReached();
		
		if (npcTarget == museumCurator.museumCurator.gameObject)
		{
			initialiseDialog();
			museumCurator.museumCurator.initTalkToPlayer(museumCurator.talkPhase);
		}
		else
		{	
			initialiseDialog();
		}
		dragMap = false;
		if (qc.questTalk == true)
		{
		}
		// The camera shifts toward the NPC only when the two are more than 1 unit apart in x. For
		// example, an NPC at x=3 and a player at x=5 give -1, and playerSpeechPosition becomes 1
		// because the NPC is to the left.
		speechAdjustCameraX = 0.0f;
		if (npcTarget.GetComponent<NPCControl>().transform.position.x < player.transform.position.x - 1.0f) {
			speechAdjustCameraX = -1.0f;
		}
		if (npcTarget.GetComponent<NPCControl>().transform.position.x > player.transform.position.x + 1.0f) {
			speechAdjustCameraX = 1.0f;
		}
		if (npcTarget.GetComponent<NPCControl>().transform.position.x < player.transform.position.x) {
			playerSpeechPosition = 1;
		}
		else {
			playerSpeechPosition = -1;
		}
	}
}
	public bool getGlobalUrgentState()
	{
		return false;
	}
/// <summary>
/// Clears the time since last played and logs the reset.
/// </summary>
public void resetGlobalUrgentState()
{
	timeSinceLastPlayed = 0;
	Debug.Log("VT: GLOBAL URGENT UNSET");
}

	/// <summary>
	/// Picks the UI icon for what the NPC wants. favourObject indexes the table for its type:
	/// insects, minerals, plants, seeds, or tool category 0 and category 3 for tools and furniture.
	/// Any other type falls back to the insect icons.
	/// </summary>
	public Texture getNPCFavourObject(NPCControl npc)
	{
		switch(npc.favourType)
		{
		case NPCControl.favourTypes.BUG:
			return aic.insectUIIcons[npc.favourObject];
		case NPCControl.favourTypes.MINERAL:
			return mineralControl.mineralUIIcons[npc.favourObject];
		case NPCControl.favourTypes.PLANT:
			return plantControl.plantTextures[npc.favourObject];
		case NPCControl.favourTypes.SEED:
			return plantControl.seedTextures[npc.favourObject];
		case NPCControl.favourTypes.TOOL:
			return hudcontrol.getToolTexture(0,npc.favourObject);
		case NPCControl.favourTypes.FURNITURE:
			return hudcontrol.getToolTexture(3,npc.favourObject);
		default:
			return aic.insectUIIcons[npc.favourObject];
		}
	}
	
	/// <summary>
	/// Works the same way as the favour lookup, but reads taskType and taskObject.
	/// </summary>
	public Texture getNPCTaskObject(NPCControl npc)
	{
		switch(npc.taskType)
		{
		case NPCControl.favourTypes.BUG:
			return aic.insectUIIcons[npc.taskObject];
		case NPCControl.favourTypes.MINERAL:
			return mineralControl.mineralUIIcons[npc.taskObject];
		case NPCControl.favourTypes.PLANT:
			return plantControl.plantTextures[npc.taskObject];
		case NPCControl.favourTypes.SEED:
		return plantControl.seedTextures[npc.taskObject];
		case NPCControl.favourTypes.TOOL:
			return hudcontrol.getToolTexture(0,npc.taskObject);
		case NPCControl.favourTypes.FURNITURE:
			return hudcontrol.getToolTexture(3,npc.taskObject);
		default:
			return aic.insectUIIcons[npc.taskObject];
		}
	}
	
	/// <summary>
	/// Fills only the first player dialogue line, with a salutation.
	/// </summary>
	public void getPlayerDialog()
	{
		playerDialog[0] = dialogControl.getPlayerSalutation();
	}
}

/*
 * Plays sound effects and ambient beds from a public AudioSource array indexed by the fx enum, and
 * sequences background music through one music source plus a separate menu source. Each frame
 * Update calls playMusic, which fades the current track out and then loads the next from
 * Resources. Update also advances the track number when a tune ends, switches between day and
 * night sets, scales ambient volumes from the camera position and cross-fades the menu music. The
 * pbs object supplies the reduce-memory flag, day/night state, pause state and camera. In
 * reduce-memory mode Start destroys most sources, and most methods return early.
 */
using UnityEngine;
using System;

public class SoundFXController : MonoBehaviour {
	public PlayerBehaviourScript pbs;
	/// <summary>
	/// Slot i must hold the source for the fx value whose integer is i, since every method indexes
	/// it by casting an fx; reduceSounds leaves destroyed slots null.
	/// </summary>
	public AudioSource[] soundfx;
	public AudioSource music;
	public float maxMusicVolume = 0.5f;
	public float maxSoundVolume = 0.5f;
	int pnextMusic = -1;
	/// <summary>
	/// Track number last loaded by playMusic: 0 and 10 load menu clips and any other number loads a
	/// gameplay clip; Update treats 1 to 4 as the day set and 5 to 7 as the night set.
	/// </summary>
	public int currentMusic = -1;
	public AudioSource menumusic;
	float fadeVal;
	bool fadeMusicOff = false;
	bool fadeMusicOn = false;
	/// <summary>
	/// Enum values double as array indices, so inserting or reordering entries shifts soundfx slots
	/// and the CREEK_SOUTH to UI_SELECT range muted by setInteriorSound.
	/// </summary>
	public enum fx
	{
		SFX_FOOTSTEP_HARD1,
			SFX_FOOTSTEP_HARD2,
			SFX_FOOTSTEP_HARD3,
			SFX_FOOTSTEP_HARD4,
			SFX_FOOTSTEP_HARD5,
			SFX_FOOTSTEP_SOFT1,
			SFX_FOOTSTEP_SOFT2,
			SFX_FOOTSTEP_SOFT3,
			SFX_FOOTSTEP_SOFT4,
			SFX_FOOTSTEP_SOFT5,
			SFX_MACHETE_CUT,
			SFX_MACHETE_MISS,
			SFX_MACHETE_EQUIP,
			SFX_MENU_SLIDE_IN,
			SFX_MENU_SLIDE_OUT,
			SFX_NET_EQUIP,
			SFX_NET_SWING,
			SFX_PICK_FLOWER,
			SFX_PLACE_FURNITURE,
			SFX_SHOVEL_DIG,
			SFX_SHOVEL_EQUIP,
			SFX_CHAT_BUBBLE_APPEAR,
			SFX_CHAT_BUBBLE_DISAPPEAR,
			SFX_UI_OBTAIN_ITEM,
			SFX_BUG_CAPTURE,
			SFX_CREEK_SOUTH,
			SFX_BEE,
			SFX_CREEK3,
			SFX_CREEK_NORTH,
			SFX_GARDEN1,
			SFX_GARDEN2,
			SFX_GARDEN3,
			SFX_GARDEN4,
			SFX_WATERFALL1,
			SFX_WATERFALL2,
			SFX_WATERFALL3,
			SFX_WATERFALL4,
			SFX_WATERFALL5,
			SFX_WATERFALL6,
			SFX_RAINFALL,
			SFX_THUNDER,
			SFX_UI_SELECT,
			SFX_UI_DESELECT,
			SFX_PICKAXE_IMPACT,
			SFX_PICAXE_BREAK,
			SFX_UI_SWAP,
			SFX_SHOVEL_FILL_EARTH,
			SFX_SHOVEL_PAT_EARTH,
			SFX_CHIMES,
			SFX_DOOR_CLOSING,
			SFX_DOOR_OPENING,
			SFX_PICKUP,
			SFX_WATERDRIP1,
			SFX_WATERDRIP2,
			SFX_WATERDRIP3,
			SFX_MENU_TICK,
			SFX_CASH,
			SFX_CROWD_CELEBRATION,
			SFX_HARP,
			SFX_NIGHTTIME,
			SFX_CONSTRUCTION,
			SFX_FIREWORK,
			SFX_RIVER,
			SFX_HIGH_CLOUDS,
			SFX_MALE1_HMMM,
			SFX_MALE2_HMMM,
			SFX_MALE3_HMMM,
			SFX_MALE4_HMMM,
			SFX_MALE5_HMMM,
			SFX_FEMALE1_HMMM,
			SFX_FEMALE2_HMMM,
			SFX_FEMALE3_HMMM,
			SFX_FEMALE4_HMMM,
			SFX_FEMALE5_HMMM,
			SFX_LAKE,
			SFX_BOTANICAL_GARDEN,
			SFX_GARDEN_5,
			SFX_AXE_HIT,
			SFX_TREE_FALL,
			SFX_COIN_COLLECT,
			SFX_HOUSE_COMPLETE,
			SFX_WEED_PULL,
			SFX_FLY,
			SFX_BUTTERFLY,
			SFX_SPIDER,
			SFX_SWAP_CLOTHES,
			SFX_TUTORIAL_NEW_ITEM	,
			SFX_TOOL_BREAK,
			SFX_BREAK_ROCK,
			SFX_CAPITAL_PROJECT_WORK,
			SFX_POPPER,
			SFX_CAMERA_SHUTTER,
			SFX_MALE_VOICE,
			SFX_FEMALE_VOICE,
			SFX_MALE_CHILD_VOICE,
			SFX_FEMALE_CHILD_VOICE,
			SFX_INSECT_SWARM,
			SFX_QUARTER_CHIME,
			SFX_HOUR_CHIME,
			SFX_RUN_WHOOSH,
			SFX_HANDOVER,
			SFX_EATING,
			SFX_BEAUTY_UP,
			SFX_BEAUTY_DOWN,
			SFX_BEACH,
			SFX_GARBAGE,
			SFX_PLANT_BOMB
	};
	/// <summary>
	/// Track that playMusic is fading toward, starting at 0 (the menu clip); Update advances it
	/// when a tune ends and setMusicToPlay replaces it.
	/// </summary>
	int nextMusic = 0;
	bool menuMusicOn = false;
	/// <summary>
	/// Set after advancing nextMusic so Update does not advance again while playMusic is still
	/// fading the old clip out; cleared once music is heard playing.
	/// </summary>
	public bool waitForMusicToStart = false;
	AudioClip musicClip;
	// Use this for initialization
	void Start () 
	{
		if (pbs.getReduceMemory ()) {
			reduceSounds ();
			return;
		}
	}
	/// <summary>
	/// Destroys every source except the twelve listed and nulls its slot, so the null checks in the
	/// playSoundFX variants, muteAllSoundFX and setSoundVolume skip it; methods that check only
	/// getReduceMemory return before touching any slot.
	/// </summary>
	public void reduceSounds()
	{
		//destroy unnecessary sounds
		for(int i = 0; i < soundfx.Length ; i++)
		{
			if (i != (int)SoundFXController.fx.SFX_MACHETE_CUT &&
			    i != (int)SoundFXController.fx.SFX_GARBAGE &&
			    i != (int)SoundFXController.fx.SFX_WEED_PULL &&
			    i != (int)SoundFXController.fx.SFX_CASH &&
			    i != (int)SoundFXController.fx.SFX_PICKUP &&
			    i != (int)SoundFXController.fx.SFX_UI_SELECT &&
			    i != (int)SoundFXController.fx.SFX_NET_SWING &&
			    i != (int)SoundFXController.fx.SFX_SHOVEL_DIG &&
			    i != (int)SoundFXController.fx.SFX_PICKAXE_IMPACT &&
			    i != (int)SoundFXController.fx.SFX_AXE_HIT &&
			    i != (int)SoundFXController.fx.SFX_BEAUTY_UP &&
			    i != (int)SoundFXController.fx.SFX_BEAUTY_DOWN &&
			    soundfx[i]!=null)
			{
				Destroy(soundfx[i]);
				soundfx[i] = null;
			}
		}
	}
	// Update is called once per frame
	void Update () 
	{
		if(pbs.videoPauseOn==true)
		{
			return;
		}
		// Runs every frame and ramps volume by 0.01 per call, so fading out from 0.5 takes about
		// 50 frames before the new clip loads.
		playMusic (nextMusic);
		// A non-looping tune has ended: track 0 restarts and gameplay tracks advance, while track
		// 10 loops and is excluded.
		if(music.isPlaying==false && waitForMusicToStart==false && nextMusic!=10)
		{
			if(nextMusic==0)
			{
				music.Play ();
			}
			else
			{
				// Advancing wraps within each set: 4 becomes 5, which resets to 1, and 7 becomes
				// 8, which resets to 5, so day and night tracks cycle separately.
				nextMusic++;
				if(nextMusic==5)
				{
					nextMusic=1;
				}
				if(nextMusic==8)
				{
					nextMusic=5;
				}
				Debug.Log ("Play next tune "+nextMusic);
				waitForMusicToStart=true;
			}
		}
		// When the current set no longer matches the time of day, a random track from the matching
		// set is chosen and the ambient beds are switched with it.
		if(nextMusic!=0 && nextMusic!=10)
		{
			if(nextMusic<5 && pbs.isDay()==false)
			{
				setMusicToPlay(1);
				playSunnySounds();
			}
			if(nextMusic>=5 && pbs.isDay()==true)
			{
				setMusicToPlay(1);
				playSunnySounds();
			}
		}
		if(music.isPlaying)
		{
			waitForMusicToStart=false;
		}
		if(pbs.ready==true)
		{
			updateEnvironmentalSounds();
		}

		updateMenuMusic ();
	}
	public void muteAllSoundFX(bool set)
	{
		for(int i = 0;i<this.soundfx.Length;i++)
		{
			if(this.soundfx[i]!=null)
			{
				this.soundfx[i].mute=set;
			}
		}
	}
	public void setInteriorSound()
	{
		if (pbs.getReduceMemory ()) {
			return;
		}
		// Mutes every slot from CREEK_SOUTH up to but not including UI_SELECT (creeks, bee,
		// gardens, waterfalls, rain, thunder), plus chimes and night ambience; setExteriorSound
		// unmutes the same set.
		for(int i = (int)SoundFXController.fx.SFX_CREEK_SOUTH;i<(int)SoundFXController.fx.SFX_UI_SELECT;i++)
		{
			soundfx[i].mute=true;
		}
		soundfx [(int)SoundFXController.fx.SFX_CHIMES].mute = true;
		soundfx [(int)SoundFXController.fx.SFX_NIGHTTIME].mute = true;
	}
	public void setExteriorSound()
	{
		if (pbs.getReduceMemory ()) {
			return;
		}
		for(int i = (int)SoundFXController.fx.SFX_CREEK_SOUTH;i<(int)SoundFXController.fx.SFX_UI_SELECT;i++)
		{
			soundfx[i].mute=false;
		}
		soundfx [(int)SoundFXController.fx.SFX_CHIMES].mute = false;
		soundfx [(int)SoundFXController.fx.SFX_NIGHTTIME].mute = false;
	}
	public void playRainSounds()
	{
		if (pbs.getReduceMemory ()) {
			return;
		}
		soundfx [(int)SoundFXController.fx.SFX_NIGHTTIME].Stop ();
		soundfx [(int)SoundFXController.fx.SFX_GARDEN1].Stop ();
		soundfx [(int)SoundFXController.fx.SFX_GARDEN2].Stop ();
		soundfx [(int)SoundFXController.fx.SFX_GARDEN3].Stop ();
		soundfx [(int)SoundFXController.fx.SFX_GARDEN4].Stop ();
		soundfx [(int)SoundFXController.fx.SFX_RAINFALL].Play ();
	}
	public void setRainfallVolume(float v)
	{
		if (pbs.getReduceMemory ()) {
			return;
		}
		// Capped at maxSoundVolume but, unlike playSoundFX, not scaled by it.
		if (v > maxSoundVolume)
						v = maxSoundVolume;
		soundfx [(int)SoundFXController.fx.SFX_RAINFALL].volume = v;
	}
	public void playSunnySounds()
	{
		if (pbs.getReduceMemory ()) {
			return;
		}
		soundfx [(int)SoundFXController.fx.SFX_RAINFALL].Stop ();
		if(pbs.isNight()==true)
		{
			soundfx [(int)SoundFXController.fx.SFX_GARDEN1].Stop ();
			soundfx [(int)SoundFXController.fx.SFX_GARDEN2].Stop ();
			soundfx [(int)SoundFXController.fx.SFX_GARDEN3].Stop ();
			soundfx [(int)SoundFXController.fx.SFX_NIGHTTIME].Play ();
		}
		else
		{
			soundfx [(int)SoundFXController.fx.SFX_NIGHTTIME].Stop ();
			soundfx [(int)SoundFXController.fx.SFX_GARDEN1].Play ();
			soundfx [(int)SoundFXController.fx.SFX_GARDEN2].Play ();
			soundfx [(int)SoundFXController.fx.SFX_GARDEN3].Play ();
		}
	}
	public void playSoundFX(SoundFXController.fx fxToPlay)
	{
		// Outside reduce-memory mode no null check is made, so every slot is expected to be
		// filled; in that mode only destroyed slots are skipped.
		if (pbs.getReduceMemory () && soundfx[(int)fxToPlay]==null) {
			return;
		}
		soundfx[(int)fxToPlay].Play();
	}
	public void playSoundFX(SoundFXController.fx fxToPlay, float vol)
	{
		if (pbs.getReduceMemory () && soundfx[(int)fxToPlay]==null) {
			return;
		}
		// vol is relative: 0.5 with maxSoundVolume 0.5 gives 0.25.
		soundfx[(int)fxToPlay].volume=vol*maxSoundVolume;
		soundfx[(int)fxToPlay].Play();
	}
	public void playSoundFX2(SoundFXController.fx fxToPlay)
	{
		if (pbs.getReduceMemory () && soundfx[(int)fxToPlay]==null) {
			return;
		}
		// Forces full relative volume and unmutes, so the sound is heard even after
		// setInteriorSound or muteAllSoundFX.
		soundfx[(int)fxToPlay].volume=1.0f*maxSoundVolume;
		soundfx[(int)fxToPlay].mute=false;
		soundfx[(int)fxToPlay].Play();
	}

	public void play3DSoundFX(SoundFXController.fx fxToPlay,Vector3 pos, float vol)
	{
		if (pbs.getReduceMemory ()) {
			return;
		}
		soundfx[(int)fxToPlay].transform.position=pos;
		soundfx[(int)fxToPlay].volume=vol*maxSoundVolume;
		// Position and volume update on every call, but a sound already playing is not restarted,
		// so calling this each frame can follow a moving source.
		if(soundfx[(int)fxToPlay].isPlaying==true)
		{
			return;
		}
		soundfx[(int)fxToPlay].Play();
	}
	public void position3DSound(SoundFXController.fx fxToPlay,Vector3 pos)
	{
		if (pbs.getReduceMemory ()) {
			return;
		}
		soundfx[(int)fxToPlay].transform.position=pos;
	}
	public void stopSoundFX(SoundFXController.fx fxToPlay)
	{
		if (pbs.getReduceMemory ()) {
			return;
		}
		if(soundfx[(int)fxToPlay].isPlaying==true)
		{
			soundfx[(int)fxToPlay].Stop();
		}
	}
	public void playSoundFXDelayed(SoundFXController.fx fxToPlay, float delay)
	{
		if (pbs.getReduceMemory () && soundfx[(int)fxToPlay]==null) {
			return;
		}
		soundfx[(int)fxToPlay].PlayDelayed(delay);
	}
	/// <summary>
	/// Each call moves one fade step. While currentMusic equals the request, volume rises 0.01
	/// toward maxMusicVolume. Otherwise volume drops 0.01 and the method returns until volume
	/// reaches 0; only then is the requested clip loaded and started at volume 0.
	/// </summary>
	public void playMusic(int musicToPlay)
	{
		if(menuMusicOn==true)
		{
			return;
		}
		if(currentMusic==musicToPlay)
		{
			if(music.volume<this.maxMusicVolume)
				music.volume+=0.01f;
			return;
		}
		else
		{
			if(music.volume>0.0f)
			{
				music.volume-=0.01f;
				if(music.volume<0.0f)
					music.volume=0;
				return;
			}
		}
		if(musicToPlay<0)
			return;
		if(musicClip!=null)
		{
			// The previous clip is released before the next one loads, so only one music clip is
			// held.
			Resources.UnloadAsset(musicClip);
		}
		if(musicToPlay==0)
		{
			musicClip = (AudioClip)Resources.Load ("Music/mus_vt_menu");
		}
		else if(musicToPlay==10)
		{
			musicClip = (AudioClip)Resources.Load ("Music/mus_vt_menu_fade");
			if(musicClip!=null)
			{
				Debug.Log("Music clip 10 loaded");
			}
		}
		else
		{
			// Gameplay clips are named by appending the number; for example, track 3 loads
			// Music/mus_vt_gameplay_03.
			musicClip = (AudioClip)Resources.Load ("Music/mus_vt_gameplay_0"+musicToPlay);
			if(musicClip!=null)
			{
				Debug.Log("Music clip loaded "+musicToPlay);
			}
			else
			{
				Debug.Log("Music clip loaded is null"+musicToPlay);
			}
		}
		music.clip = musicClip;
		music.volume = 0.0f;
		// Only the menu-fade clip loops; gameplay tunes end so that Update can advance to the next
		// one.
		if (musicToPlay == 10) {
			music.loop = true;
		} else {
			music.loop = false;
		}
		music.bypassEffects = true;
		music.bypassListenerEffects = true;
		music.pitch = 1.0f;
		music.Play ();
		currentMusic = musicToPlay;
	}
	public void setMusicToPlay(int next)
	{
		// Request 1 means a random track for the time of day. By day, Random.value 0.6 gives
		// 1+(int)2.4=3; by night it gives 5+(int)1.8=6. Any other request is used as given.
		if (next == 1) {
			if(pbs.isDay()==true)
				next =1+(int)(UnityEngine.Random.value*4.0f);
			else
				next = 5 + (int)(UnityEngine.Random.value*3.0f);
		}
		nextMusic = next;
		Debug.Log ("Set music to play "+next);
	}
	public void muteMusicVolume(bool set)
	{
		if (set) {
			menumusic.volume = 0;
			music.volume = 0;
		} else {
			menumusic.volume=maxMusicVolume;
			music.volume=maxMusicVolume;
		}
	}
	public void setMusicVolume(float value)
	{

		if (menuMusicOn) {
						menumusic.volume = maxMusicVolume;
				} else {
			music.volume = maxMusicVolume;
				}
		
	}
	public void setSoundVolume(float value)
	{
		// Becomes the ceiling for later volume scaling and is also written directly to every
		// remaining source.
		maxSoundVolume = value;
		for(int i = 0 ; i < soundfx.Length ; i++)
		{
			if(soundfx[i]!=null)
			{
				soundfx[i].volume = value;
			}
		}
	}
	void updateEnvironmentalSounds()
	{
		//hot air balloon sounds
		if (pbs.getReduceMemory ()) {
			return;
		}
		// While the adoption screen or game start is active, the positional beds are silenced and
		// nothing else updates.
		if(pbs.mayorAdoptionControl.mayorAdoptionScreenOn==true || pbs.gameStartActive)
		{
			soundfx[(int)SoundFXController.fx.SFX_HIGH_CLOUDS].volume=0.0f;
			soundfx[(int)SoundFXController.fx.SFX_CREEK_SOUTH].volume = 0.0f;
			soundfx[(int)SoundFXController.fx.SFX_CREEK_NORTH].volume = 0.0f;
			soundfx[(int)SoundFXController.fx.SFX_RIVER].volume=0.0f;
			return;
		}
		float difference = 0.0f;
		bool playerInsideBalloon = false;
		// Altitude above 100 fades in the cloud bed over the next 100 units: camera y 150 gives
		// 0.5 of maxSoundVolume, and 250 is capped at full. Being this high also counts as being
		// in the balloon, which silences the ground beds.
		if(pbs.maincamera.transform.position.y>100.0f && pbs.gameStartActive==false)
		{
			difference = (pbs.maincamera.transform.position.y - 100.0f) / 100.0f;
			if(difference>1.0f)
				difference = 1.0f;
			soundfx[(int)SoundFXController.fx.SFX_HIGH_CLOUDS].volume = difference*maxSoundVolume;
			playerInsideBalloon=true;
		}
		else
		{
			soundfx[(int)SoundFXController.fx.SFX_HIGH_CLOUDS].volume = 0.0f;
			playerInsideBalloon=false;
		}
		// Being indoors or entering a house silences the creek and river beds in the same way.
		if(pbs.isInside==true || pbs.playerEntersHousePhase>0)
			playerInsideBalloon=true;
		float distanceToLake1 = Vector3.Distance (pbs.maincamera.transform.position, pbs.generatedTown.lake1Pos);
		float distanceToLake2 = Vector3.Distance (pbs.maincamera.transform.position, pbs.generatedTown.lake2Pos);
		// The single lake source moves to lake1 when the camera is within 100 units of it;
		// otherwise it moves to lake2.
		if (distanceToLake1 < 100.0f) {
			soundfx [(int)SoundFXController.fx.SFX_LAKE].transform.position = pbs.generatedTown.lake1Pos;
		} else {
			soundfx [(int)SoundFXController.fx.SFX_LAKE].transform.position = pbs.generatedTown.lake2Pos;
		}
		soundfx [(int)SoundFXController.fx.SFX_BOTANICAL_GARDEN].transform.position = pbs.generatedTown.botGardenPos;
		// Z offset from the camera to the south creek: past 20 units it ramps over 10 units, so 25
		// gives 0.5 and 30 or more gives full volume.
		difference = soundfx[(int)SoundFXController.fx.SFX_CREEK_SOUTH].transform.position.z - pbs.maincamera.transform.position.z;
		if(difference>20.0f && playerInsideBalloon==false)
		{
			difference = (difference - 20.0f) / 10.0f;
			if(difference>1.0f)
				difference = 1.0f;
			soundfx[(int)SoundFXController.fx.SFX_CREEK_SOUTH].volume = difference*maxSoundVolume;
		}
		else
		{
			soundfx[(int)SoundFXController.fx.SFX_CREEK_SOUTH].volume = 0.0f;
		}

		// Audible only when the source is under 90 units ahead in z and the camera x is above
		// -100: an offset of 85 gives |(85-90)/10| = 0.5, and 80 or less is capped at full.
		difference = soundfx[(int)SoundFXController.fx.SFX_CREEK_NORTH].transform.position.z - pbs.maincamera.transform.position.z;
		if(difference<90)
		{
			if(pbs.maincamera.transform.position.x>-100.0f && playerInsideBalloon==false)
			{
				difference = Mathf.Abs((difference - 90.0f) / 10.0f);
				if(difference>1.0f)
					difference = 1.0f;
				soundfx[(int)SoundFXController.fx.SFX_CREEK_NORTH].volume = difference*maxSoundVolume;
			}
			else
			{
				soundfx[(int)SoundFXController.fx.SFX_CREEK_NORTH].volume = 0.0f;
			}
		}
		else
		{
			soundfx[(int)SoundFXController.fx.SFX_CREEK_NORTH].volume = 0.0f;
		}


		// Peaks near the river: offset 65 gives 0.5 and 60 down to 0 gives full; behind it, -25
		// gives 0.5 and -20 gives full. An offset of exactly 0 takes the silent branch.
		difference = soundfx[(int)SoundFXController.fx.SFX_RIVER].transform.position.z - pbs.maincamera.transform.position.z;
		if(difference<70 && difference>0 && playerInsideBalloon==false)
		{
			difference = Mathf.Abs((difference - 70.0f) / 10.0f);
			if(difference>1.0f)
				difference = 1.0f;
			soundfx[(int)SoundFXController.fx.SFX_RIVER].volume = difference*maxSoundVolume;
		}
		else if(difference > -30 && difference<0 &&playerInsideBalloon==false)
		{
			difference = Mathf.Abs((difference + 30.0f) / 10.0f);
			if(difference>1.0f)
				difference = 1.0f;
			soundfx[(int)SoundFXController.fx.SFX_RIVER].volume = difference*maxSoundVolume;

		}
		else
		{
			soundfx[(int)SoundFXController.fx.SFX_RIVER].volume = 0.0f;
		}
		// The beach bed is not distance-scaled and stays at maxSoundVolume whenever this runs.
		soundfx[(int)SoundFXController.fx.SFX_BEACH].volume = maxSoundVolume;
	}
	public void startMenuMusicPlaying()
	{
		if (pbs.getReduceMemory ()) {
			return;
		}
		// menuMusicOn makes playMusic return early and hands fading of music over to
		// updateMenuMusic.
		menuMusicOn=true;
		menumusic.Play ();
	}
	public void stopMenuMusicPlaying()
	{
		if (pbs.getReduceMemory ()) {
			return;
		}
		menuMusicOn = false;
	}
	void updateMenuMusic()
	{
		if(pbs.getReduceMemory ()==true)
		{
			return;
		}
		// Music fades down 0.01 per frame while the menu source takes the complement, capped: with
		// maxMusicVolume 0.5 and music at 0.3, menu volume is 0.7 capped to 0.5.
		if (menuMusicOn == true) {
			menumusic.volume=1.0f-music.volume;
			if(menumusic.volume>maxMusicVolume)
				menumusic.volume=maxMusicVolume;
			music.volume -= 0.01f;
			if(music.volume<0)
				music.volume=0;
		} else {
			// After stopMenuMusicPlaying, music rises here on top of playMusic's own ramp while
			// the menu source takes the complement; once music passes maxMusicVolume it is clamped
			// and the menu source stops.
			if(menumusic.isPlaying==true)
			{
				menumusic.volume=1.0f-music.volume;
				music.volume+=0.01f;
				if(music.volume>this.maxMusicVolume)
				{
					music.volume=this.maxMusicVolume;
					menumusic.Stop();
				}
			}
		}
	}
	public void playVoice(NPCControl npc)
	{
		if (pbs.getReduceMemory ()) {
			return;
		}
		// The voice is chosen by gender, then by age under 14; any gender other than Male uses the
		// female sources.
		if(npc.npcGender==NPCControl.npcGenderDef.Male)
		{
			if(npc.cg.age<14.0f)
			{
				soundfx[(int)SoundFXController.fx.SFX_MALE_CHILD_VOICE].Play();
			}
			else
			{
				soundfx[(int)SoundFXController.fx.SFX_MALE_VOICE].Play();
			}
		}
		else if(npc.cg.age<14.0f)
		{
			soundfx[(int)SoundFXController.fx.SFX_FEMALE_CHILD_VOICE].Play();
		}
		else
		{
			soundfx[(int)SoundFXController.fx.SFX_FEMALE_VOICE].Play();
		}
	}
	public void stopVoice(NPCControl npc)
	{
		if (pbs.getReduceMemory ()) {
			return;
		}
		// Makes the same choice as playVoice, so the source started there is the one stopped.
		if(npc.npcGender==NPCControl.npcGenderDef.Male)
		{
			if(npc.cg.age<14.0f)
			{
				soundfx[(int)SoundFXController.fx.SFX_MALE_CHILD_VOICE].Stop();
			}
			else
			{
				soundfx[(int)SoundFXController.fx.SFX_MALE_VOICE].Stop();
			}
		}
		else if(npc.cg.age<14.0f)
		{
			soundfx[(int)SoundFXController.fx.SFX_FEMALE_CHILD_VOICE].Stop();
		}
		else
		{
			soundfx[(int)SoundFXController.fx.SFX_FEMALE_VOICE].Stop();
		}
	}
	public void playPlayerVoice()
	{
		if (pbs.getReduceMemory ()) {
			return;
		}
		// The player always gets an adult voice.
		if(pbs.playerOPC.cg.npcGender==NPCControl.npcGenderDef.Male)
		{
			soundfx[(int)SoundFXController.fx.SFX_MALE_VOICE].Play();
		}
		else
		{
			soundfx[(int)SoundFXController.fx.SFX_FEMALE_VOICE].Play();
		}
	}
	public void stopPlayerVoice()
	{
		if (pbs.getReduceMemory ()) {
			return;
		}
		if(pbs.playerOPC.cg.npcGender==NPCControl.npcGenderDef.Male)
		{
			soundfx[(int)SoundFXController.fx.SFX_MALE_VOICE].Stop();
		}
		else
		{
			soundfx[(int)SoundFXController.fx.SFX_FEMALE_VOICE].Stop();
		}
	}
}

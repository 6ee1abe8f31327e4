using System.Globalization;
using UnityEngine;
using Xunit;
using Prefs = PreviewLabs.PlayerPrefs;
using Weather = PlayerBehaviourScript.weatherType;

// Walking and the camera, the game clock, and weather and light.
[Collection("Engine")]
public class WalkClockWeatherTests
{
	/// An input-script tap on the screen point where the camera shows a world point.
	static string Tap(PlayerBehaviourScript pbs, int frame, Vector3 world)
	{
		Vector3 s = pbs.maincamera.WorldToScreenPoint(world);
		return frame + " tap " + s.x.ToString(CultureInfo.InvariantCulture) + " " + s.y.ToString(CultureInfo.InvariantCulture);
	}

	static bool OnScreen(PlayerBehaviourScript pbs, Vector3 world)
	{
		Vector3 s = pbs.maincamera.WorldToScreenPoint(world);
		return s.z > 0 && s.x > 0 && s.x < Screen.width && s.y > 0 && s.y < Screen.height;
	}

	// ---- walking and the camera ----

	[Fact]
	public void TapWalksAroundTheTownHallWithTheCameraFollowing()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		// The town is held still for 3 seconds after the mayor is chosen.
		Play.Frames(90);
		Assert.True(OnScreen(pbs, pbs.player.transform.position));

		// Fingers moving apart bring the camera down.
		float height = pbs.maincamera.transform.position.y;
		Play.Frames(13, "1 pinch 512 300 200 400 10");
		Assert.True(pbs.maincamera.transform.position.y < height - 2f);
		height = pbs.maincamera.transform.position.y;

		// North of the town hall (x -12 to 12, z -72 to -60): the path goes round it.
		Vector3 target = new Vector3(0f, 0f, -54f);
		Play.Frames(2, Tap(pbs, 1, target));
		Assert.Equal(target, pbs.playerOPC.pathTarget);
		Assert.False(pbs.playerOPC.playerTargetReached);
		bool throughTheHall = false;
		for (int frame = 0; frame < 700 && !pbs.playerOPC.playerTargetReached; frame++)
		{
			Play.Frames(1);
			Vector3 p = pbs.player.transform.position;
			throughTheHall |= p.x > -12f && p.x < 12f && p.z > -72f && p.z < -60f;
		}
		Assert.True(pbs.playerOPC.playerTargetReached);
		Assert.False(throughTheHall);
		Assert.Equal(0f, pbs.player.transform.position.x, 2);
		Assert.Equal(-54f, pbs.player.transform.position.z, 2);

		// The camera has come along behind the player at the height it was left at.
		Play.Frames(30);
		Assert.True(Mathf.Abs(pbs.maincamera.transform.position.x - pbs.player.transform.position.x) < 0.5f);
		Assert.True(pbs.maincamera.transform.position.z < -54f - 15f);
		Assert.Equal(height, pbs.maincamera.transform.position.y, 2);
		Assert.True(OnScreen(pbs, pbs.player.transform.position));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DragsUnreachableTapsBoxedInAndStalledPlayersAndTheViewsLimits()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		Play.Frames(90);
		Vector3 start = pbs.player.transform.position;

		// A drag pans the map; letting go is no tap.
		float cameraX = pbs.maincamera.transform.position.x;
		Play.Frames(30, "1 drag 600 300 400 300 10");
		Assert.True(pbs.dragMap);
		Assert.True(pbs.maincamera.transform.position.x > cameraX + 4f);
		Assert.Equal(start, pbs.player.transform.position);

		// The lamp post's cell is blocked: no path, the player stays.
		Vector3 lampPost = new Vector3(-20f, 0f, -100f);
		Play.Frames(30, Tap(pbs, 1, lampPost));
		Assert.True(pbs.playerOPC.noPathFound);
		Assert.Equal(start, pbs.player.transform.position);

		// Standing on it (boxed in), a tap moves the player to the nearest open ground.
		pbs.player.transform.position = lampPost;
		Play.Frames(30, Tap(pbs, 1, start));
		Assert.Contains("VT: PLAYER IS STUCK", EngineHost.Log);
		Vector3 freed = pbs.player.transform.position;
		Assert.True(pbs.pfc.getWalkable(freed));
		Assert.True(Vector3.Distance(lampPost, freed) < 4f);

		// Pinching comes down no lower than 4 and goes up no higher than 200.
		Play.Frames(23, "1 pinch 512 300 100 1000 20");
		Assert.Equal(4f, pbs.maincamera.transform.position.y, 3);
		for (int i = 0; i < 6; i++) Play.Frames(23, "1 pinch 512 300 1000 100 20");
		Assert.Equal(200f, pbs.maincamera.transform.position.y, 3);

		// Dragged far to the west, the view stops at the town's edge.
		Play.Frames(60, "1 drag 24 300 1000 300 10", "20 drag 24 300 1000 300 10", "40 drag 24 300 1000 300 10");
		Assert.Equal(pbs.playerleftlimit, pbs.cameraFocus.x);
		Assert.Equal(pbs.cameraleftlimit, pbs.maincamera.transform.position.x, 3);
		Assert.Equal(freed, pbs.player.transform.position);

		// A house entry stalled in a phase without a step is undone after 15 seconds.
		pbs.playerEntersHousePhase = 8;
		Play.Frames(420);
		Assert.Equal(8, pbs.playerEntersHousePhase);
		Play.Frames(120);
		Assert.Equal(0, pbs.playerEntersHousePhase);
		Assert.Contains("VT: RESTART PLAYER", EngineHost.Log);
		Assert.False(pbs.dragMap);
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- the game clock ----

	[Fact]
	public void ADayLaterTheFiveOClockResetStartsTheNextDayWithATaskThatPaysTheSalary()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		Assert.Equal(1, Prefs.GetInt("Day"));
		int dayOfYear = pbs.hudcontrol.timeofdaydays;
		Assert.Equal(0, pbs.swarmTotal);

		// A day on: the clock is moved on 24 hours as the game's time skip does, 8 at a time.
		pbs.timeAdvance();
		pbs.timeAdvance();
		pbs.timeAdvance();
		Play.Frames(120);
		Assert.Equal(2, Prefs.GetInt("Day"));
		// (a holiday's panel that the new day brings is closed first)
		Assert.True(Play.UntilClosingLessons(pbs, () => !pbs.menuControl.isMenuOpen(), 120));
		Assert.Contains("text=\"Day " + (dayOfYear + 1) + " ", ScreenRecord.Describe());

		// The day's task is set; finishing it pays its reward.
		int left = pbs.swarmTotal;
		Assert.True(left > 0);
		int reward = pbs.swarmReward;
		Assert.True(reward > 0);
		int coins = pbs.hudcontrol.coins;
		for (int i = 0; i < left; i++) pbs.reduceSwarmTotal();
		Assert.Equal(0, pbs.swarmTotal);
		Assert.Equal(coins + reward, pbs.hudcontrol.coins);
		Assert.True(Prefs.GetLong("SalaryFollowupTime") > pbs.systemTime);
		Assert.False(pbs.dailySalaryDue);

		// Some hours after it is paid, a second task of the day is announced.
		pbs.timeAdvance();
		Play.Frames(60);
		Assert.True(pbs.dailySalaryDue);
		Assert.False(Prefs.GetBool("SalaryFollowup"));

		// Inside its time limit the game goes on.
		Play.Frames(10);
		Assert.False(EngineHost.QuitRequested);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WithTheClockOffTheServersOrOfflineTheNewDayWaitsForTheCheck()
	{
		PlayerBehaviourScript pbs = Play.NewGame();

		// The server's clock 20 hours off the device's: the clock stops until they agree.
		pbs.serverTime += 20 * 3600;
		Play.Frames(30);
		Assert.True(pbs.timeCheatEvidence);
		Assert.Contains("text=\"We found a problem!\"", ScreenRecord.Describe());
		pbs.timeAdvance();
		pbs.timeAdvance();
		pbs.timeAdvance();
		Play.Frames(60);
		Assert.Equal(1, Prefs.GetInt("Day"));
		// A tap asks the server again, the next one finds the clocks agree.
		Play.Frames(30, "1 tap 512 300", "15 tap 512 300");
		Assert.False(pbs.timeCheatEvidence);
		Assert.True(Play.UntilClosingLessons(pbs, () => !pbs.menuControl.isMenuOpen(), 120));
		Play.Frames(60);
		Assert.Equal(2, Prefs.GetInt("Day"));

		// Offline at five o'clock: the reset waits until the network is back.
		Play.Frames(1, "1 offline");
		pbs.timeAdvance();
		pbs.timeAdvance();
		pbs.timeAdvance();
		Play.Frames(60);
		Assert.Equal(MenuControl.Menus.FIVE_OCLOCK_TEST_MENU, pbs.menuControl.getOpenMenu());
		Assert.Contains("text=\"Unable to connect!\"", ScreenRecord.Describe());
		Assert.Equal(2, Prefs.GetInt("Day"));
		Assert.Equal(1, Prefs.GetInt("DaysPassed"));
		// Back online, the check stays up until a tap retries; the held day then starts once.
		Play.Frames(60, "1 online");
		Assert.Equal(MenuControl.Menus.FIVE_OCLOCK_TEST_MENU, pbs.menuControl.getOpenMenu());
		Assert.Equal(2, Prefs.GetInt("Day"));
		Play.Frames(60, "1 tap 512 300");
		Assert.NotEqual(MenuControl.Menus.FIVE_OCLOCK_TEST_MENU, pbs.menuControl.getOpenMenu());
		Assert.Equal(3, Prefs.GetInt("Day"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AGamePastItsTimeLimitSelfDestructs()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		Assert.True(Prefs.GetLong("DestructTime") > pbs.systemTime);

		// The saved game was first played 15 days ago: its stored limit (14 days on) has passed.
		long firstPlayed = pbs.systemTime - 15 * 86400L;
		Prefs.SetLong("FirstPlayedTimeStamp", firstPlayed);
		Prefs.SetLong("DestructTime", firstPlayed + 14 * 86400L);
		Play.Frames(2, "1 pause");

		Play.Reload(data);
		Assert.Contains("TIME LIMIT REACHED", ScreenRecord.Describe());
		Assert.Contains("VT: Self destruct !!!", EngineHost.Log);
		// The game quits after the popup, and the run ends there.
		Assert.Single(EngineHost.Log, l => l == "VT: APPLICATION QUIT");
		Assert.Empty(EngineHost.Exceptions);
	}

	// ---- weather and light ----

	[Fact]
	public void ARainyDayDarkensAndRainsWithThunderAndLightningThenBrightens()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		Light sunlight = pbs.sunlights.GetComponent<Light>();
		Assert.Equal(Weather.SUNNY, pbs.weather);
		float sunny = sunlight.color.r;

		// A rainy day with a storm, as the five o'clock reset draws it, once the change is due.
		pbs.sporadicRain = true;
		pbs.thunderStorm = true;
		pbs.timeToNextWeatherChange = pbs.systemTime - 1;
		Play.Frames(2);
		Assert.Equal(Weather.STARTRAINING, pbs.weather);
		Assert.True(pbs.rainEffect.activeSelf);

		// The sky darkens over 30 seconds, then it rains; thunder brings a flash of lightning.
		float flash = 0f, rain = float.MaxValue;
		for (int i = 0; i < 1100; i++)
		{
			Play.Frames(1);
			if (pbs.weather != Weather.RAINING) continue;
			flash = Mathf.Max(flash, sunlight.color.r);
			rain = Mathf.Min(rain, sunlight.color.r);
		}
		Assert.Equal(Weather.RAINING, pbs.weather);
		Assert.Equal(0.7f, pbs.rainFade, 3);
		Assert.True(rain < sunny * 0.75f);
		Assert.Contains("VT: Start lightning", EngineHost.Log);
		Assert.True(flash > sunny);

		// Once the rain's time is up the sky brightens again.
		pbs.timeToNextWeatherChange = pbs.systemTime - 1;
		Play.Frames(150);
		Assert.Equal(Weather.STOPRAINING, pbs.weather);
		Assert.True(pbs.rainFade > 0.74f);
		Assert.True(sunlight.color.r > rain);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SnowCoversAndThawsCloudsRollAndNightDimsTheLightAndLightsTheLamps()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		Light sunlight = pbs.sunlights.GetComponent<Light>();
		float sunny = sunlight.color.r;

		// A snowy day: snow falls, covers the ground and the hills, and the light is dimmer.
		pbs.setWeather(Weather.SNOWING);
		Play.Frames(2);
		Assert.True(pbs.snowEffect.activeSelf);
		Assert.True(pbs.snowGroundCover.activeSelf);
		Assert.Equal("hillSnowTexture", pbs.thehills.GetComponent<Renderer>().material.GetTexture("_MainTex").name);
		Assert.True(sunlight.color.r < sunny);
		// When it stops, the cover thaws.
		pbs.timeToNextWeatherChange = pbs.systemTime - 1;
		Play.Frames(60);
		Assert.Equal(Weather.SUNNY, pbs.weather);
		Assert.False(pbs.snowEffect.activeSelf);
		Assert.True(pbs.snowTransparencyLevel < 1f);
		Assert.Equal("hillNormalTexture", pbs.thehills.GetComponent<Renderer>().material.GetTexture("_MainTex").name);

		// Clouds drift west and their shade rolls over the sunlight.
		pbs.setWeather(Weather.CLOUDY);
		float cloudsX = pbs.clouds1.transform.position.x;
		float least = float.MaxValue, most = 0f;
		for (int i = 0; i < 300; i++)
		{
			Play.Frames(1);
			least = Mathf.Min(least, sunlight.intensity);
			most = Mathf.Max(most, sunlight.intensity);
		}
		Assert.True(pbs.clouds1.transform.position.x < cloudsX - 15f);
		Assert.True(most - least > 0.3f);
		pbs.setWeather(Weather.SUNNY);

		// Night: the lamps are lit, the moon is up and the light is low; by day the lamps are out,
		// the sun is up and the light is full. The clock is moved on 8 hours at a time, and the
		// light worked out again at once, as the game's time skip does.
		for (int i = 0; i < 3 && !(pbs.hudcontrol.timeofdayhours > 20 || pbs.hudcontrol.timeofdayhours < 5); i++)
		{
			pbs.timeAdvance();
			pbs.pTimeOfDayMinutes = -1f;
			Play.Frames(2);
		}
		Assert.True(pbs.isNight());
		Assert.True(pbs.nightlights[0].activeSelf);
		Assert.True(pbs.themoon.transform.position.y > 0f);
		Assert.True(pbs.thesun.transform.position.y < 0f);
		float night = sunlight.color.r;
		for (int i = 0; i < 3 && !pbs.isDay(); i++)
		{
			pbs.timeAdvance();
			pbs.pTimeOfDayMinutes = -1f;
			Play.Frames(2);
		}
		Assert.True(pbs.isDay());
		Assert.False(pbs.nightlights[0].activeSelf);
		Assert.True(pbs.thesun.transform.position.y > 0f);
		Assert.True(sunlight.color.r > night * 2f);
		Assert.Empty(EngineHost.Exceptions);
	}
}

using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// Test helper: builds the scene through the start's own code and plays it with the start's
// input-script loop, as a user would.
public static class Play
{
	/// The game reads the machine's local clock (its hours, the five o'clock reset, the lottery at
	/// seven). The tests play in the late morning whatever hour they run at: the local time zone is
	/// set so that it is 11 o'clock.
	[ModuleInitializer]
	internal static void LateMorning()
	{
		int offset = 11 - DateTime.UtcNow.Hour;
		Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
		TimeZoneInfo.ClearCachedData();
	}

	/// A new data folder of its own.
	public static string Folder()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	/// Builds the scene on a data folder and plays the loading phases, skips the intro story and
	/// adopts the first mayor offered: the game is in play.
	public static PlayerBehaviourScript NewGame(string data = null)
	{
		PlayerBehaviourScript pbs = Scene.Build();
		EngineHost.DataPath = data ?? Folder();
		Frames(470, "360 tap 920 34", "430 tap 512 60");
		// On the trader's visiting days (Sundays and Wednesdays) one comes as play starts, and the
		// town is shown the tent going up.
		Until(() => !pbs.isCutsceneOnOrPending(), 900);
		return pbs;
	}

	/// Builds the scene again on a data folder that holds a saved game and plays its loading.
	public static PlayerBehaviourScript Reload(string data)
	{
		PlayerBehaviourScript pbs = Scene.Build();
		EngineHost.DataPath = data;
		Frames(600);
		return pbs;
	}

	/// Runs frames one by one until the condition holds, at most max of them; true when it did.
	public static bool Until(Func<bool> done, int max = 300)
	{
		for (int i = 0; i < max && !done(); i++)
			Frames(1);
		return done();
	}

	/// The same, and a first-day lesson's panel that comes up meanwhile is closed with its OK
	/// button, as the player would.
	public static bool UntilClosingLessons(PlayerBehaviourScript pbs, Func<bool> done, int max)
	{
		for (int i = 0; i < max && !done(); i++)
		{
			if (pbs.menuControl.getOpenMenu() == MenuControl.Menus.TUTORIAL_MENU) Frames(30, "25 tap 512 100");
			else Frames(1);
		}
		return done();
	}

	/// Taps through a talk until it is over; a lesson's panel that comes up before it is closed.
	public static void TalkThrough(PlayerBehaviourScript pbs)
	{
		Assert.True(UntilClosingLessons(pbs, () => pbs.speechDialogOn, 300));
		for (int i = 0; i < 20 && pbs.speechDialogOn; i++) Frames(30, "1 tap 512 300");
		Assert.False(pbs.speechDialogOn);
		Frames(30);
	}

	/// Moves the game clock on 8 hours at a time (the game's time skip), at most three times,
	/// until a five o'clock reset has run; true when one did.
	public static bool UntilNextFiveOClockReset(PlayerBehaviourScript pbs)
	{
		Func<int> resets = () => EngineHost.Log.Count(l => l.Contains("FIVE OCLOCK RESET!!!  Days"));
		int before = resets();
		for (int k = 0; k < 3 && resets() == before; k++)
		{
			pbs.timeAdvance();
			Until(() => resets() > before, 60);
		}
		return resets() > before;
	}

	/// Runs frames with input-script lines whose frame numbers count from this call.
	public static void Frames(int frames, params string[] lines)
	{
		Program.Run(frames, lines, TextWriter.Null);
	}
}

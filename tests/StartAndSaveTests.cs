using System.IO;
using UnityEngine;
using Xunit;

// Starting the game and saving and restoring it on the device.
[Collection("Engine")]
public class StartAndSaveTests
{
	[Fact]
	public void FirstPlayLoadsThroughSplashIntoPlayWithTheHud()
	{
		PlayerBehaviourScript pbs = Scene.Build();
		EngineHost.DataPath = Play.Folder();

		Play.Frames(5);
		string splash = ScreenRecord.Describe();
		Assert.Contains("texture=\"SplashScreen\"", splash);
		Assert.Contains("GUITexture \"loadingbar\"", splash);

		Play.Frames(465, "355 tap 920 34", "425 tap 512 60");
		Assert.Equal(20, pbs.loadPhase);
		Assert.True(pbs.ready);
		Assert.Contains("text=\"Coins: ", ScreenRecord.Describe());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PauseSavesAndASecondRunRestoresTheGame()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		string mayor = pbs.hudcontrol.playerName.text;
		pbs.hudcontrol.addToCoins(250);
		Play.Frames(2, "1 pause");
		Assert.True(File.Exists(Path.Combine(data, "playerprefs0.txt")));

		PlayerBehaviourScript again = Play.Reload(data);
		Assert.Equal(20, again.loadPhase);
		Assert.Equal(mayor, again.hudcontrol.playerName.text);
		Assert.Equal(250, again.hudcontrol.coins);
		Assert.Empty(EngineHost.Exceptions);
	}

	// A quit closes the app as a device does (focus lost, paused, then quit): the next run
	// restores the game with the minutes played.
	[Fact]
	public void QuitSavesAndTheNextRunRestoresTheMinutesPlayed()
	{
		string data = Play.Folder();
		Play.NewGame(data);
		int minutes = PreviewLabs.PlayerPrefs.GetInt("MinutesPlayed");
		Play.Frames(2, "1 quit");

		Play.Reload(data);
		Assert.Equal(minutes + 1, PreviewLabs.PlayerPrefs.GetInt("MinutesPlayed"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// Start Over, confirmed twice in the settings, restarts the game in the same run on the intro
	// of a new town.
	[Fact]
	public void StartOverConfirmedTwiceRestartsOnTheIntroOfANewTown()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		Play.Frames(500, "100 tap 960 576", "140 tap 392 373", "200 tap 463 236", "240 tap 400 175", "280 tap 400 175");
		PlayerBehaviourScript again = GameObject.Find(Scene.Controller).GetComponent<PlayerBehaviourScript>();
		Assert.NotSame(pbs, again);
		Assert.True(again.playIntro);
		Assert.Contains("text=\"Once there was a happy little town.\"", ScreenRecord.Describe());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ADamagedSaveFallsBackToTheNewestBackup()
	{
		string data = Play.Folder();
		PlayerBehaviourScript pbs = Play.NewGame(data);
		pbs.hudcontrol.addToCoins(40);
		// The fifth minute played makes a backup of the game.
		pbs.backupSaveTimer = 4;
		pbs.nextMinutePlayed = 0f;
		Play.Frames(2, "1 pause");
		Assert.True(File.Exists(Path.Combine(data, "playerprefs1.txt")));

		string save = Path.Combine(data, "playerprefs0.txt");
		File.WriteAllText(save, File.ReadAllText(save).Replace("Coins", "Cains"));
		PlayerBehaviourScript again = Play.Reload(data);
		Assert.Equal(40, again.hudcontrol.coins);
		Assert.Contains(EngineHost.Log, l => l.Contains("Restoring game save from backup 1"));
		Assert.Empty(EngineHost.Exceptions);
	}
}

using System.IO;
using UnityEngine;
using Xunit;

// Jobs 1 and 2: starting the game and saving and restoring it on the device.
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

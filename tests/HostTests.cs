/*
 * Drives the whole game through GameHost the way a player would. Each test configures the host
 * with a prefs file and a server address and starts it. It then checks GameManager.main and the
 * active scene after host commands such as quit and wait. The first test shows that quit writes
 * the prefs file and that a second start reads it back into a new GameManager. The second walks
 * lobby, retry and reload, with waits letting each scene change finish before the next check.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Start, offline play and the scene flow, through the host as a player runs it.</summary>
[Collection("Engine")]
public class HostTests
{
	/// <summary>
	/// Each test instance gets its own randomly named prefs file, so saved state carries over only
	/// between starts inside one test.
	/// </summary>
	private readonly string mPrefs = Path.Combine(Path.GetTempPath(), "host-" + Path.GetRandomFileName() + ".json");

	private void _Start()
	{
		// The address is expected to answer nothing, since the first test asserts that the network
		// is not connected and the account is LOCAL. The last argument becomes the local account's
		// guid.
		GameHost.Configure("http://127.0.0.1:1/", mPrefs, "1.2.3", 1080, 1920, "device-host");
		GameHost.Start();
	}

	[Fact]
	public void StartOfflineGivesLocalAccountAndStage_KeptAcrossRestart()
	{
		_Start();
		GameManager lManager = GameManager.main;
		Assert.Equal("scene=Stage", GameHost.Status());
		Assert.Equal("device-host", lManager.aAccountGuid);
		Assert.Equal(PPFAccount.ACCOUNT_TYPE.LOCAL, lManager.aAccountType);
		Assert.False(lManager.vHttpNetwork.aIsConnected);
		Assert.True(lManager.aIsForceExit);
		Assert.Equal(1, (int)lManager.vUserData.aPlayCount);
		Assert.Equal("DefaultPlayerCharacter", lManager.vUserData.aPlayerCharacterSpec.aSpecName);
		Assert.Equal(GameConfig.get.aStartGold, (int)lManager.vUserData.aGold);

		GameHost.Run("quit");
		Assert.True(File.Exists(mPrefs));

		// Starting again with the same prefs file builds a new manager but keeps the guid and
		// counts this as the second play.
		_Start();
		Assert.NotSame(lManager, GameManager.main);
		Assert.Equal("device-host", GameManager.main.aAccountGuid);
		Assert.Equal(2, (int)GameManager.main.vUserData.aPlayCount);
	}

	[Fact]
	public void SceneFlow_LobbyRetryRestartLoadingAndSecondManagerDestroysItself()
	{
		_Start();
		GameManager lManager = GameManager.main;

		lManager.vUserData.SetTutorialLevel(1);
		lManager.ForceStartGame();
		GameHost.Run("wait 0.1");
		Assert.Equal("Lobby", SceneManager.GetActiveScene().name);

		lManager.RetryGame();
		GameHost.Run("wait 0.1");
		Assert.Equal(GamePhase.RetryGame, lManager.aGamePhase);
		Assert.Equal("Stage", SceneManager.GetActiveScene().name);

		// Loading again builds a second GameManager: it turns its services off and destroys itself.
		lManager.RestartLoading();
		GameHost.Run("wait 0.5");
		Assert.Same(lManager, GameManager.main);
		Assert.Single(Object.FindObjectsOfType<GameManager>());
		Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
	}
}

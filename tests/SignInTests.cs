/*
 * Drives the game host through sign-in, resume, options, scene changes and gold changes against an
 * in-process GameServer, then checks the host's state and the server's account records. Each test
 * gets its own server and prefs file, and _Start points the host at both before starting it.
 * Several tests stop the server and bring it back on the same port to move between offline and
 * online play. Dispose stops the server, logs out of Facebook, resets the balance seed and deletes
 * the prefs file so the next test starts clean.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

/// <summary>Sign-in and account sync, resume, options and the server's part of the scene flow and user data,
/// through the host against the server stand-in run in-process.</summary>
[Collection("Engine")]
public class SignInTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets a fresh server with no
	/// accounts and an empty request log.
	/// </summary>
	private readonly GameServer mServer = new GameServer();
	/// <summary>
	/// A random file name keeps each test's saved prefs apart. Dispose deletes the file.
	/// </summary>
	private readonly string mPrefs = Path.Combine(Path.GetTempPath(), "signin-" + Path.GetRandomFileName() + ".json");

	public SignInTests()
	{
		mServer.Start(0);
	}

	public void Dispose()
	{
		mServer.Stop();
		FB.LogOut();
		// Some tests set the seed to 0. A fresh GameConfig supplies the default value again for
		// later tests.
		GameConfig.get.aBalanceVariationSeed = new GameConfig().aBalanceVariationSeed;
		File.Delete(mPrefs);
	}

	private GameManager _Start()
	{
		// Configure runs before every start, so a restart reads whatever the prefs file holds by
		// then.
		GameHost.Configure(mServer.aAddress, mPrefs, "1.2.3", 1080, 1920, "device-1");
		GameHost.Start();
		return GameManager.main;
	}

	private void _RestartServer()
	{
		// Reuses the first port because the host stays configured with the original address.
		mServer.Start(new Uri(mServer.aAddress).Port);
	}

	private Dictionary<string, object> _Account()
	{
		// Looks up the account by the host's current guid. The dictionary indexer throws if the
		// server has no such account.
		return mServer.aAccounts[GameManager.main.aAccountGuid];
	}

	private int _Count(string pRequest)
	{
		// Counts exact name matches across every request the server has logged.
		return mServer.aRequests.Count(r => r == pRequest);
	}

	[Fact]
	public void FirstAccountTakesServerData_SameAccountSendsLocalStatsThenTakesServerCopyAndGoesToLobby()
	{
		// The server's time zone is not the device's: a new account still starts at the last rank.
		string lZone = Environment.GetEnvironmentVariable("TZ");
		// Picks a zone on the opposite side of UTC from the device: a positive offset gets a
		// negative zone, anything else a positive one.
		Environment.SetEnvironmentVariable("TZ", TimeZoneInfo.Local.BaseUtcOffset > TimeSpan.Zero ? "America/New_York" : "Asia/Seoul");
		// Clears the cache so TimeZoneInfo.Local rereads TZ. The finally block restores the zone
		// even if the start throws.
		TimeZoneInfo.ClearCachedData();
		GameManager lManager;
		try { lManager = _Start(); }
		finally
		{
			Environment.SetEnvironmentVariable("TZ", lZone);
			TimeZoneInfo.ClearCachedData();
		}
		// A new account sits at the bottom: grade and rank equal the configured counts.
		Assert.Equal(GameConfig.get.aGameRankingGradeCount, (int)lManager.vUserData.aGrade);
		Assert.Equal(GameConfig.get.aGameRankingDataCount, (int)lManager.vUserData.aRanking);
		Assert.Equal("scene=Stage", GameHost.Status());
		Dictionary<string, object> lAccount = Assert.Single(mServer.aAccounts).Value;
		Assert.Equal(lAccount["BRIBEVEL_LOGIN_ID"], lManager.aAccountGuid);
		Assert.Equal(PPFAccount.ACCOUNT_TYPE.GUEST, lManager.aAccountType);
		Assert.True(lManager.vHttpNetwork.aIsConnected);
		Assert.Equal(1, lManager.aBalanceNo);					// GSN 1 % 2
		Assert.Equal("Player1", lManager.vUserData.aDisplayName);
		Assert.Equal(0L, lAccount["PLAY_COUNT"]);				// this first play is kept on the device only
		GameHost.Run("quit");

		// Changes the record directly on the server, so the second start can only show this name
		// if it takes the server copy.
		lAccount["NICKNAME"] = "ServerName";
		GameConfig.get.aBalanceVariationSeed = 0;				// balance switching off
		_Start();
		Assert.StartsWith("scene=Lobby", GameHost.Status());
		Assert.Equal(1L, lAccount["PLAY_COUNT"]);
		Assert.Equal("ServerName", GameManager.main.vUserData.aDisplayName);
		Assert.True(mServer.aRequests.LastIndexOf("Request_SyncPlayer") < mServer.aRequests.LastIndexOf("Request_GameUserInfo"));
	}

	[Fact]
	public void OldSaveOnNewServerAccount_MapsTheMigrationValuesUpAndDropsTheOldSave()
	{
		GameHost.Configure(mServer.aAddress, mPrefs, "1.2.3", 1080, 1920, "device-1");
		// Writes the old save keys before starting. Save writes them to the prefs file the host
		// will read.
		PlayerPrefs.SetInt("Test_CharacterCount", 2);
		PlayerPrefs.SetString("Test_CharacterSpecName0", "DefaultPlayerCharacter");
		PlayerPrefs.SetString("Test_CharacterSpecName1", "CatCharacter");
		PlayerPrefs.SetString("Test_DisplayName", "OldName");
		PlayerPrefs.SetInt("Test_Gold", 777);
		PlayerPrefs.SetInt("Test_PlayCount", 9);
		PlayerPrefs.Save();
		GameConfig.get.aBalanceVariationSeed = 0;				// balance switching off

		GameManager lManager = _Start();
		Assert.StartsWith("scene=Lobby", GameHost.Status());
		Dictionary<string, object> lAccount = _Account();
		Assert.Equal("OldName", lAccount["NICKNAME"]);
		Assert.Equal(777L, lAccount["GOLD"]);
		Assert.Equal(9L, lAccount["PLAY_COUNT"]);
		Assert.Equal(11L, lAccount["CHAR_STATE"]);				// 1001 and 2001
		Assert.Equal(123L, lAccount["GAME_VERSION"]);
		// The migration flag is cleared and gold is loaded from the mapped values.
		Assert.False(lManager.vUserData.NeedMigration());
		Assert.Equal(777, (int)lManager.vUserData.aGold);
	}

	[Fact]
	public void LocalAccountAgainstExistingOnlineAccount_OpensAccountPopupAndClosingItMapsTheLocalData()
	{
		GameHost.Configure(mServer.aAddress, mPrefs, "1.2.3", 1080, 1920, "device-1");
		// Logging in first makes the first start create a Facebook account on the server.
		FB.LogInWithReadPermissions();
		PlayerPrefs.Save();
		_Start();												// another install: makes the Facebook account
		Dictionary<string, object> lAccount = Assert.Single(mServer.aAccounts).Value;
		Assert.Equal(2L, lAccount["ACCOUNT_TYPE"]);
		// Deleting the prefs and stopping the server gives this install its own offline local
		// account.
		File.Delete(mPrefs);
		mServer.Stop();
		_Start();												// this install plays offline once
		FB.LogInWithReadPermissions();
		GameHost.Run("quit");

		_RestartServer();
		GameManager lManager = _Start();						// signs in from Loading
		// The local account meets the existing online one, so the popup opens. The type stays
		// LOCAL and the server count stays 0 until the popup is closed.
		Assert.Contains("panels=[AccountPopup]", GameHost.Status());
		Assert.Equal("Player1", lManager.vUserData.aTempNickname);
		Assert.Equal(PPFAccount.ACCOUNT_TYPE.LOCAL, lManager.aAccountType);
		Assert.Equal(0L, lAccount["PLAY_COUNT"]);

		// Closing the popup sends the local play up (0 to 1) and switches to the online account's
		// guid.
		Assert.DoesNotContain("AccountPopup", GameHost.Run("tap ButtonClose_AccountPopup"));
		Assert.Equal(1L, lAccount["PLAY_COUNT"]);
		Assert.Equal(lAccount["BRIBEVEL_LOGIN_ID"], lManager.aAccountGuid);
		Assert.Equal(PPFAccount.ACCOUNT_TYPE.ONLINE, lManager.aAccountType);

		File.Delete(mPrefs);									// a reinstall signs in as a guest, then in the Lobby
		lManager = _Start();
		// A fresh install starts as a guest. Facebook login from the Lobby must still raise the
		// popup and adopt the online guid.
		lManager.vUserData.SetTutorialLevel(1);
		lManager.LoadLobby();
		GameHost.Run("wait 0.1");
		lManager.LoginFaceBook();
		Assert.Contains("panels=[AccountPopup]", GameHost.Run("wait 0.1"));
		GameHost.Run("tap ButtonClose_AccountPopup");
		Assert.Equal(lAccount["BRIBEVEL_LOGIN_ID"], lManager.aAccountGuid);
	}

	[Fact]
	public void ResumeInLobbyBackOnline_SignsInAgainAndMapsLocalData_FailedCheckMarksServerDown()
	{
		mServer.Stop();
		GameManager lManager = _Start();
		Assert.Equal(PPFAccount.ACCOUNT_TYPE.LOCAL, lManager.aAccountType);
		lManager.LoadLobby();
		GameHost.Run("pause");
		GameHost.Run("resume");
		// Resuming while the server is down leaves the host disconnected.
		Assert.False(lManager.vHttpNetwork.aIsConnected);

		_RestartServer();
		// Resuming with the server back signs in again and hides the indicator. The offline play
		// is sent up as a count of 1.
		Assert.StartsWith("scene=Lobby", GameHost.Run("resume"));
		Assert.True(lManager.vHttpNetwork.aIsConnected);
		Assert.False(lManager.vHttpNetwork.vIndicator.activeSelf);
		Assert.Equal(PPFAccount.ACCOUNT_TYPE.GUEST, lManager.aAccountType);
		Assert.Equal(1L, _Account()["PLAY_COUNT"]);				// the local play, mapped up

		mServer.Stop();
		GameHost.Run("resume");
		Assert.False(lManager.vHttpNetwork.aIsConnected);
	}

	[Fact]
	public void TryConnectNetworkAndCheckAlive_LocalWhileServerDown_SignInFailureFallsBackToLocal()
	{
		mServer.Stop();
		GameManager lManager = _Start();
		string lError = null;
		lManager.CheckAlive((pError, pResult) => lError = pError);
		// With the server down, the callback receives the error "-1".
		Assert.Equal("-1", lError);
		lManager.TryConnectNetwork();							// down: the local account starts again
		GameHost.Run("wait 0.1");
		// Retrying while down restarts the local account, which counts a second play: 2.
		Assert.Equal(2, (int)lManager.vUserData.aPlayCount);
		Assert.Equal(PPFAccount.ACCOUNT_TYPE.LOCAL, lManager.aAccountType);

		_RestartServer();
		lManager.TryConnectNetwork();
		GameHost.Run("wait 0.1");
		Assert.True(lManager.vHttpNetwork.aIsConnected);
		Assert.Equal(PPFAccount.ACCOUNT_TYPE.GUEST, lManager.aAccountType);
		lManager.CheckAlive((pError, pResult) => lError = pError);
		Assert.Null(lError);

		mServer.Stop();
		// The indicator is shown first so the test can check that the failed auth request hides it
		// again and clears the login flag.
		lManager.vHttpNetwork.SetIndicator();
		lManager.vGameAuthenticate.RequestAuthInfo();
		Assert.False(lManager.vHttpNetwork.aIsConnected);
		Assert.False(lManager.vHttpNetwork.vIndicator.activeSelf);
		Assert.False(lManager.vGameAuthenticate.aIsLogInProcess);
	}

	[Fact]
	public void Options_AirplaneModeOnDisconnectsOffSignsInAgain_KeptAcrossRestart()
	{
		GameManager lManager = _Start();
		lManager.SetAirplaneModeOption(true);
		Assert.False(lManager.vHttpNetwork.aIsConnected);
		Assert.False(lManager.vMoreGame.gameObject.activeSelf);
		int lRequests = mServer.aRequests.Count;
		string lError = null;
		// In airplane mode the request fails with "-1" without reaching the server: the request
		// count is unchanged.
		lManager.aNetworkProtocol.Request_GameUserInfo((pError, pResult) => lError = pError);
		Assert.Equal("-1", lError);
		Assert.Equal(lRequests, mServer.aRequests.Count);

		lManager.SetAirplaneModeOption(false);
		Assert.True(lManager.vHttpNetwork.aIsConnected);
		Assert.True(lManager.vMoreGame.gameObject.activeSelf);
		// Turning airplane mode off signs in again, so this is the second login.
		Assert.Equal(2, _Count("Request_Online_Login"));

		lManager.SetAirplaneModeOption(true);
		lManager.SetLocalizingLanguage(LocalizingLanguage.Korean);
		lManager.SetEffectOption(true);
		lManager.SetLightOption(true);
		lManager.SetGameMode(GameMode.NoLimit);
		GameHost.Run("quit");
		lManager = _Start();
		Assert.True(lManager.aIsAirplaneModeOn && lManager.aIsEffectOn && lManager.aIsLightOn);
		Assert.Equal(LocalizingLanguage.Korean, LocalizingTable.get.aLanguage);
		Assert.Equal(GameMode.TimeAttack, lManager.aGameMode);	// LoadPlay always sets TimeAttack
		Assert.False(lManager.vMoreGame.gameObject.activeSelf);
		Assert.False(lManager.vHttpNetwork.aIsConnected);
		// Starting with airplane mode saved makes no login: the count stays at 2.
		Assert.Equal(2, _Count("Request_Online_Login"));

		lManager.SetAirplaneModeOption(false);					// started in airplane mode: off signs in
		Assert.Equal(3, _Count("Request_Online_Login"));
		// Sets the language back to English so the shared table does not stay Korean for later
		// tests.
		lManager.SetLocalizingLanguage(LocalizingLanguage.English);
	}

	[Fact]
	public void StartGameReportsAChangedCharacter_QuitToLobbyTakesTheServerCopyFirst()
	{
		GameManager lManager = _Start();
		JumpCharacterSpec lCat = JumpCharacterSpecTable.get.FindSpec("CatCharacter");
		lManager.vUserData.UnlockCharacter(lCat);
		lManager.vUserData.SetPlayerCharacter(lCat);
		lManager.StartGame();
		GameHost.Run("wait 0.1");
		// StartGame sends the newly chosen character to the server.
		Assert.Equal(2001L, _Account()["CHAR_SELECTION"]);

		_Account()["NICKNAME"] = "ServerName";
		lManager.QuitToLobby();
		Assert.StartsWith("scene=Lobby", GameHost.Run("wait 0.1"));
		Assert.Equal("ServerName", lManager.vUserData.aDisplayName);
		lManager.StartGame();									// the same character: not reported
		// Selecting the same character again sends nothing, so only one report is counted.
		Assert.Equal(1, _Count("Request_Current_Character"));

		mServer.Stop();
		GameHost.Run("wait 0.1");
		// With the server down, QuitToLobby still reaches the Lobby.
		lManager.QuitToLobby();
		Assert.StartsWith("scene=Lobby", GameHost.Run("wait 0.1"));
	}

	[Fact]
	public void ChangeGold_ServerKindAppliesTheServerTotal_LocalKindsStayLocal()
	{
		GameManager lManager = _Start();
		_Account()["GOLD"] = 1000L;
		// An event reward goes to the server and the client takes the server total: 1000 + 100 =
		// 1100, not the old local gold + 100.
		lManager.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.EventReward, 100);
		Assert.Equal(1100, (int)lManager.vUserData.aGold);
		Assert.Equal(1100L, _Account()["GOLD"]);

		// A play reward changes only local gold: 1100 + 50 = 1150, while the server stays at 1100.
		lManager.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.PlayReward, 50);
		Assert.Equal(1150, (int)lManager.vUserData.aGold);
		Assert.Equal(1100L, _Account()["GOLD"]);

		mServer.Stop();
		// With the server down, an event reward still applies locally: 1150 + 10 = 1160.
		lManager.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.EventReward, 10);
		Assert.Equal(1160, (int)lManager.vUserData.aGold);
	}
}

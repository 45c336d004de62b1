/*
 * Checks the lobby's behaviour by tapping named objects through GameHost. It reads back the status
 * string each tap returns, the engine's object list and what the game prints to the console.
 * _Lobby starts the host, marks the tutorial done and loads the lobby. _Reload repeats only the
 * load, so state changed on GameManager.main between calls shows up in the rebuilt lobby. Tests
 * needing online behaviour start a GameServer, pass the address it returns and stop it in a
 * finally block. The status string carries scene, state, open panels, selected spec and gold, in
 * that order.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The lobby's jobs, tapped through the host as a player does.</summary>
[Collection("Engine")]
public class LobbyTests
{
	/// <summary>
	/// Random per instance, so a quit and restart within one test find the same saved account.
	/// </summary>
	private readonly string mPrefs = Path.Combine(Path.GetTempPath(), "lobby-" + Path.GetRandomFileName() + ".json");

	/// <summary>Offline a new account plays its tutorial in the Stage first; past it, the lobby.</summary>
	private void _Lobby(string pServer = "http://127.0.0.1:1/", string pPrefs = null)
	{
		// pPrefs lets a test start a second account with its own file. Without it the instance's
		// file is reused, so a restart keeps what the earlier start saved.
		GameHost.Configure(pServer, pPrefs ?? mPrefs, "1.2.3", 1080, 1920, "device-lobby");
		GameHost.Start();
		// Setting tutorial level 1 after start and then loading again is what puts the player in
		// the lobby instead of the tutorial Stage.
		GameManager.main.vUserData.SetTutorialLevel(1);
		_Reload();
	}

	private static void _Reload()
	{
		GameManager.main.LoadLobby();
		// The wait lets the scene change and the lobby's start-up finish before the next tap or
		// assert.
		GameHost.Run("wait 0.5");
	}

	private static string _Tap(string pName) { return GameHost.Run("tap " + pName); }

	/// <summary>
	/// Takes the first object with that name from all engine objects, including inactive ones, so
	/// tests can assert activeSelf is false. First throws if no object has the name.
	/// </summary>
	private static GameObject _Object(string pName) { return EngineHost.Objects.First(o => o.name == pName); }

	/// <summary>
	/// Read fresh on each use, because a reload can replace the lobby manager, as Job20 checks with
	/// NotSame.
	/// </summary>
	private static LobbyManager sLobby { get { return LobbyClassBridge.lobbyManager; } }

	/// <summary>What a run prints (sounds, triggers, opened addresses).</summary>
	private static string _Output(Action pRun)
	{
		// Console output goes to a StringWriter only for the run and is put back in finally even
		// if the run throws. Carriage returns are then stripped so asserts can match on \n alone.
		TextWriter lConsole = Console.Out;
		StringWriter lOut = new StringWriter();
		Console.SetOut(lOut);
		try { pRun(); }
		finally { Console.SetOut(lConsole); }
		return lOut.ToString().Replace("\r", "");
	}

	private static string _TapOutput(string pName) { return _Output(() => _Tap(pName)); }

	[Fact]
	public void Job10_MissionButtonOpensPopup_MarkerHiddenWhenAllClear()
	{
		_Lobby();
		Assert.True(_Object("MissionNew").activeSelf);
		string lOut = _TapOutput("ButtonMission");
		// gold=500 is the account's starting gold, and the mission popup is the only open panel.
		Assert.EndsWith("state=mission panels=[Popup_Mission] selected=DefaultPlayerCharacter gold=500", GameHost.Status());
		Assert.Contains("PlayOneShot: Sounds0/POPUP_MISSION", lOut);
		Assert.StartsWith("Stage 1/3: reach ", _Object("MissionInfo").GetComponent<Text>().text);
		// Opening the mission popup also sets the ad manager's aIsClickOpenPopup flag.
		Assert.True(GameManager.main.vAdmobMgr.aIsClickOpenPopup);

		// Three stage completions clear all three of today's missions, matching the "Stage 1/3"
		// counter. The reload rebuilds the lobby so the hidden marker can be checked.
		for (int i = 0; i < 3; i++)
			GameManager.main.vUserData.SetMissionStageCompleted();
		_Reload();
		Assert.False(_Object("MissionNew").activeSelf);
		_Tap("ButtonMission");
		Assert.Equal("All of today's missions are cleared.", _Object("MissionInfo").GetComponent<Text>().text);
	}

	[Fact]
	public void Job11_TrialPopupOncePerDay_StartPlaysSelectionInStage()
	{
		GameServer lServer = new GameServer();
		_Lobby(lServer.Start(0));
		try
		{
			// This moves the lobby's selection to CatCharacter. The account's own character stays
			// the default until the trial starts.
			_Tap("ButtonCharRight");
			Assert.Contains("panels=[Popup_TrialCharacter] selected=CatCharacter", _Tap("ButtonTrialCharacter"));
			// Starting the trial puts the selected character into the user data and loads the
			// Stage.
			Assert.Equal("scene=Stage", _Tap("ButtonStartTrial"));
			Assert.True(GameManager.main.aIsTrialCharacter);
			Assert.Equal("CatCharacter", GameManager.main.vUserData.aPlayerCharacterSpec.aSpecName);

			_Reload();											// back in the lobby the trial is over
			Assert.False(GameManager.main.aIsTrialCharacter);
			// The trial popup does not open again the same day, and the selection is back on the
			// default character.
			Assert.Contains("panels=[] selected=DefaultPlayerCharacter", _Tap("ButtonTrialCharacter"));
			// Quit saves before the restart that reads the server's copy.
			GameHost.Run("quit");
			_Lobby(lServer.aAddress);							// a restart syncs the server's copy
			Assert.Contains("selected=DefaultPlayerCharacter", GameHost.Status());
		}
		finally { lServer.Stop(); }
	}

	[Fact]
	public void Job14_AchievementPopupShownOnce_OnlineOrOffline_CloseHidesBoth()
	{
		_Lobby();
		GameManager.main.vGameCenter.UpdateAchievementStageCount(1);
		_Reload();
		// Offline, the stage-count achievement shows the offline popup on the next lobby load and
		// clears the updated flag at once. A later reload therefore shows neither popup.
		Assert.True(_Object("AchievementPopupOffline").activeSelf);
		Assert.False(_Object("AchievementPopup").activeSelf);
		Assert.False(GameManager.main.vGameCenter.aIsAchievementUpdated);
		_Tap("ButtonCloseAchieveOffline");
		Assert.False(_Object("AchievementPopupOffline").activeSelf);
		_Reload();
		Assert.False(_Object("AchievementPopupOffline").activeSelf);

		GameServer lServer = new GameServer();
		// A second prefs file keeps the online start apart from the offline account used above.
		_Lobby(lServer.Start(0), mPrefs + ".online");
		try
		{
			GameManager.main.vGameCenter.UpdateAchievementStageCount(1);
			_Reload();
			Assert.True(_Object("AchievementPopup").activeSelf);
			Assert.False(_Object("AchievementPopupOffline").activeSelf);
		}
		finally { lServer.Stop(); }
	}

	[Fact]
	public void Job18_GoldUnlockResultsOpenTheirPopups_NoCharacterFallsBackToBaseRank()
	{
		_Lobby();
		_Tap("ButtonUpgrade");
		_Tap("ButtonPurchaseGold");
		// Upgrading with the default character selected turns the selection into its costume. With
		// 500 gold the purchase opens the no-gold popup.
		Assert.EndsWith("state=Lobby panels=[PopUp_PurchaseNoGold] selected=DefaultPlayerCharacterCostume gold=500", _Tap("ButtonDoPurchase"));
		_Tap("ButtonReturn");
		_Tap("ButtonPurchaseGold");
		// After ButtonReturn the same purchase shows state Purchase under the popup instead of
		// Lobby.
		Assert.Contains("state=Purchase panels=[PopUp_PurchaseNoGold]", _Tap("ButtonDoPurchase"));

		// Prices are the active balance's (an earlier start may have switched it).
		int lPrice = JumpCharacterSpecTable.get.FindSpec("CatCharacter").aGoldPrice;
		_Tap("ButtonCharRight");
		_Tap("ButtonPurchaseGold");
		// Gold drops by exactly the price. For example, a price of 300 would leave 200, and the
		// bought character becomes the account's.
		Assert.EndsWith("state=Lobby panels=[] selected=CatCharacter gold=" + (500 - lPrice), _Tap("ButtonDoPurchase"));
		Assert.Equal("CatCharacter", GameManager.main.vUserData.aPlayerCharacterSpec.aSpecName);
		// The info text holds the name, "Owned" and the price on three lines.
		Assert.Equal("Cat\nOwned\n" + lPrice + " Gold", _Object("CharacterInfo").GetComponent<Text>().text);
		_Tap("ButtonUpgrade");
		_Tap("ButtonPurchaseGold");
		// With Cat owned, buying its costume opens Popup_PurchaseWanning rather than the no-gold
		// popup.
		Assert.Contains("panels=[Popup_PurchaseWanning]", _Tap("ButtonDoPurchase"));

		_Tap("ButtonCharRight");
		_Tap("ButtonUpgrade");
		_Tap("ButtonPurchaseGold");
		// Robot is not owned, so its costume purchase opens the no-character popup. Closing that
		// popup drops the selection back to the base rank, RobotCharacter, with gold unchanged.
		Assert.Contains("panels=[PopUp_PurchaseNoChar] selected=RobotCharacterCostume", _Tap("ButtonDoPurchase"));
		Assert.EndsWith("panels=[] selected=RobotCharacter gold=" + (500 - lPrice), _Tap("ButtonClose_PopUp_PurchaseNoChar"));
		Assert.False(_Object("ButtonReturn").activeSelf);
		Assert.True(_Object("ButtonUpgrade").activeSelf);
	}

	[Fact]
	public void Job19_CharChangeStopsAtBothEnds_RankButtonsShownWhereTheyLead()
	{
		_Lobby();
		Assert.False(_Object("ButtonReturn").activeSelf);
		// At the leftmost character a left tap plays the button's ActionB animation but no change
		// sound, and the selection stays.
		string lOut = _TapOutput("ButtonCharLeft");
		Assert.DoesNotContain("LOBBY_CHANGE_CHARACTER", lOut);
		Assert.Contains("Animator ButtonCharLeft: ActionB", lOut);
		Assert.Contains("selected=DefaultPlayerCharacter", GameHost.Status());

		lOut = _TapOutput("ButtonCharRight");
		Assert.Contains("PlayOneShot: Sounds0/LOBBY_CHANGE_CHARACTER", lOut);
		Assert.True(sLobby.vEffects[4].activeSelf);
		Assert.Equal("ArrowRight", _Object("ButtonCharRight").GetComponent<Image>().sprite.name);
		// Browsing changes only the lobby's selection, not the user data.
		Assert.Equal("DefaultPlayerCharacter", GameManager.main.vUserData.aPlayerCharacterSpec.aSpecName);
		_Tap("ButtonCharRight");
		// Two right taps from the default reach RobotCharacter. The trailing space keeps
		// RobotCharacterCostume from matching.
		Assert.Contains("selected=RobotCharacter ", _Tap("ButtonCharRight"));

		// Upgrade switches to the costume rank and swaps ButtonUpgrade for ButtonReturn. Return
		// goes back to the base rank and hides itself.
		Assert.Contains("selected=RobotCharacterCostume", _Tap("ButtonUpgrade"));
		Assert.True(_Object("ButtonReturn").activeSelf);
		Assert.False(_Object("ButtonUpgrade").activeSelf);
		Assert.Contains("selected=RobotCharacter ", _Tap("ButtonReturn"));
		Assert.False(_Object("ButtonReturn").activeSelf);
	}

	[Fact]
	public void Job20_PopupButtonsOpenTheirs_CloseSpecialCases()
	{
		_Lobby();
		// Each pair is a button suffix and the panel it opens. The close button is named after the
		// panel, and closing returns to Lobby with no panels. Grade and RankInfo both open
		// RankInfo.
		foreach (string[] lPair in new[] { new[] { "Setup", "Option" }, new[] { "NameChange", "nameChange" }, new[] { "Shop", "Shop" },
			new[] { "PurchaseGold", "PopUp_Char_Purchase" }, new[] { "CharInfo", "PopUpPlayerInfo" }, new[] { "Grade", "RankInfo" }, new[] { "RankInfo", "RankInfo" } })
		{
			Assert.Contains("panels=[" + lPair[1] + "]", _Tap("Button" + lPair[0]));
			Assert.Contains("state=Lobby panels=[]", _Tap("ButtonClose_" + lPair[1]));
		}
		_Tap("ButtonSetup");
		// GDPR stacks on Option, so closing it returns to the Option state with that panel still
		// open.
		Assert.Contains("state=GDPRpopup panels=[Option,Popup_GDPR]", _Tap("ButtonGDPR"));
		Assert.Equal("You have not agreed to the use of your data.", _Object("GDPRConsent").GetComponent<Text>().text);
		Assert.Contains("state=Option panels=[Option]", _Tap("ButtonClose_Popup_GDPR"));

		// The mission popup closes with its sound, in the lobby and in the Stage.
		_Tap("ButtonMission");
		string lOut = _TapOutput("ButtonClose_Popup_Mission");
		Assert.Contains("PlayOneShot: Sounds0/BTN_CLICK", lOut);
		Assert.Contains("Stop: Sounds0/POPUP_MISSION", lOut);
		Assert.Contains("panels=[]", GameHost.Status());

		// Offline the account popup stays until its mapping answers; restore complete loads Loading.
		sLobby.SetPanelSwitcher(LobbyManager.PanalType.AccountPopup, LobbyManager.RemoveType.All, 0);
		Assert.Contains("panels=[AccountPopup]", _Tap("ButtonClose_AccountPopup"));
		LobbyManager lLobby = sLobby;
		sLobby.SetPanelSwitcher(LobbyManager.PanalType.PopUp_PopUpRestoreComp, LobbyManager.RemoveType.All, 0);
		// Closing restore-complete reloads the lobby, so a new LobbyManager is in place
		// afterwards.
		Assert.Contains("scene=Lobby state=Lobby panels=[]", _Tap("ButtonClose_PopUp_PopUpRestoreComp"));
		Assert.NotSame(lLobby, sLobby);

		// The Stage has its own mission close button, which plays the click sound and hides
		// Popup_Mission.
		GameManager.main.StartGame();
		GameHost.Run("wait 0.1");
		lOut = _TapOutput("ButtonCloseMission");
		Assert.Contains("PlayOneShot: Sounds0/BTN_CLICK", lOut);
		Assert.False(_Object("Popup_Mission").activeSelf);
	}

	[Fact]
	public void Job21_SetName_KeptAndSent_EmptyWarnsAndRefocuses()
	{
		GameServer lServer = new GameServer();
		_Lobby(lServer.Start(0));
		try
		{
			_Tap("ButtonNameChange");
			// Typing with no text leaves the field empty, so SetName opens the warning over the
			// name popup.
			GameHost.Run("type InputName");
			Assert.Contains("state=nameChange panels=[nameChange,Popup_NameChangeWanning]", _Tap("ButtonSetName"));
			Assert.Contains("state=nameChange panels=[nameChange]", _Tap("ButtonClose_Popup_NameChangeWanning"));
			Assert.True(_Object("InputName").GetComponent<InputField>().isFocused);

			GameHost.Run("type InputName Hero");
			Assert.Contains("state=Lobby panels=[]", _Tap("ButtonSetName"));
			Assert.Equal("Hero", GameManager.main.vUserData.aDisplayName);
			// The server's account record, keyed by the account guid, holds the new name under
			// NICKNAME.
			Assert.Equal("Hero", lServer.aAccounts[GameManager.main.aAccountGuid]["NICKNAME"]);
		}
		finally { lServer.Stop(); }
	}

	[Fact]
	public void Job22_MoreGamesOpenTheirAddresses()
	{
		_Lobby();
		// Each more-game button prints OpenURL with its address. The Sub check ends in \n so its
		// address is matched exactly, not as the start of the video one.
		Assert.Contains("OpenURL: " + GameConfig.get.aVelrovoAndroidMoreGameUrl, _TapOutput("ButtonMoreGame"));
		Assert.Contains("OpenURL: https://example.com/moregame/1\n", _TapOutput("ButtonMoreGameSub"));
		Assert.Contains("OpenURL: https://example.com/moregame/1/video", _TapOutput("ButtonMoreGameBMovie"));
		string lUrl = GameConfig.get.aVelrovoAndroidMoreGameUrl;
		// With an empty address the button opens nothing. The address is restored in finally
		// because GameConfig.get is shared with every later test.
		GameConfig.get.aVelrovoAndroidMoreGameUrl = string.Empty;
		try { Assert.DoesNotContain("OpenURL", _TapOutput("ButtonMoreGame")); }
		finally { GameConfig.get.aVelrovoAndroidMoreGameUrl = lUrl; }
	}

	[Fact]
	public void Job25_DragBlocksTaps_CoolingOffKoreanOnly_ButtonMovedAndActorTurns()
	{
		_Lobby();
		ChkDrag lDrag = _Object("CharacterView").GetComponent<ChkDrag>();
		// During a drag, taps on lobby buttons are ignored. Ending the drag lets them through
		// again.
		lDrag.OnDrag(null);
		Assert.Contains("panels=[]", _Tap("ButtonShop"));
		lDrag.OnEndDrag(null);
		Assert.Contains("panels=[Shop]", _Tap("ButtonShop"));
		Assert.Equal(-60f, _Object("ButtonSetup").transform.position.y);
		Assert.True(_Object("Actor2").transform.eulerAngles.y > 0f);

		Assert.False(_Object("CoolingOffNotice").activeSelf);
		// The cooling-off notice appears only after switching to Korean and reloading. English is
		// restored in finally so later tests see the usual language.
		GameManager.main.SetLocalizingLanguage(LocalizingLanguage.Korean);
		try
		{
			_Reload();
			Assert.True(_Object("CoolingOffNotice").activeSelf);
			Assert.Contains("OpenURL: " + GameConfig.get.aCoolingOffDetailUrl, _TapOutput("CoolingOffNotice"));
		}
		finally { GameManager.main.SetLocalizingLanguage(LocalizingLanguage.English); }
	}
}

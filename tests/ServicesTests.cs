/*
 * Covers ads, store purchases, Facebook login and sharing, and the Stage's continue purchase. It
 * starts the game through GameHost and reads panels, log lines and the server's records. _Lobby
 * optionally starts a GameServer, points the host at it or at the offline address, marks the
 * tutorial done and loads the lobby. FakeStore's static sAnswer and sPending steer and record
 * store purchases. Dispose logs Facebook out, resets both, stops any server and deletes the prefs
 * file, so each test begins from the same state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>Ads, store purchases, Facebook and the Stage's continue, through the host's scenes.</summary>
[Collection("Engine")]
public class ServicesTests : IDisposable
{
	private readonly string mPrefs = Path.Combine(Path.GetTempPath(), "services-" + Path.GetRandomFileName() + ".json");
	private readonly List<string> mLogs = new List<string>();
	private GameServer mServer;

	public ServicesTests()
	{
		Application.logMessageReceived += _OnLog;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= _OnLog;
		FB.LogOut();
		FakeStore.sAnswer = PurchaseFailureReason.PaymentDeclined;
		FakeStore.sPending.Clear();
		if (mServer != null)
			mServer.Stop();
		File.Delete(mPrefs);
	}

	private void _OnLog(string pText, string pStack, LogType pType) { mLogs.Add(pText); }

	/// <summary>
	/// Counts log lines that start with the text, not exact matches.
	/// </summary>
	private int _Logged(string pText) { return mLogs.Count(l => l.StartsWith(pText)); }

	/// <summary>Starts the game, online with a server of the test's own or offline, and goes to the lobby.</summary>
	private GameManager _Lobby(bool pOnline)
	{
		if (pOnline)
		{
			mServer = new GameServer();
			// Start's return value is ignored, and the address is read back from aAddress.
			mServer.Start(0);
		}
		GameHost.Configure(pOnline ? mServer.aAddress : "http://127.0.0.1:1/", mPrefs, "1.2.3", 1080, 1920, "device-1");
		GameHost.Start();
		GameManager.main.vUserData.SetTutorialLevel(1);
		GameManager.main.LoadLobby();
		GameHost.Run("wait 0.5");
		return GameManager.main;
	}

	private static bool _Owned(string pSpecName)
	{
		return GameManager.main.vUserData.CheckIsCharacterUnlocked(JumpCharacterSpecTable.get.FindSpec(pSpecName));
	}

	private static PPIABResponse _Response(int pCode, string pValue, PPIABValue pValueType)
	{
		PPIABResponse lResponse = new PPIABResponse();
		// Wraps an already serialized value in the plug-in's answer shape and parses it into
		// pValueType.
		lResponse.Parse("{\"response_code\":" + pCode + ",\"value\":" + pValue + "}", pValueType);
		return lResponse;
	}

	[Fact]
	public void Interstitials_OnlyOncePlayCountIsOver_CallbackAfterClose_NoneInAirplaneMode()
	{
		GameManager lManager = _Lobby(false);
		GameAdMobMgr lAds = lManager.vAdmobMgr;
		LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_Attendance, LobbyManager.RemoveType.All, 0);
		lAds.aIsClickOpenPopup = true;
		// Below aInterstitialPlayCount, closing attendance shows no ad and the click flag stays
		// set.
		Assert.Contains("state=Lobby panels=[]", GameHost.Run("tap ButtonClose_Popup_Attendance"));
		Assert.Equal(0, _Logged("Interstitial shown"));
		Assert.True(lAds.aIsClickOpenPopup);

		// Once the play count reaches the configured value, closing attendance shows one
		// interstitial, logs its analytics event and clears the flag.
		lManager.vUserData.SetPlayCount(GameConfig.get.aInterstitialPlayCount);
		LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_Attendance, LobbyManager.RemoveType.All, 0);
		LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.Option);
		Assert.Contains("state=Lobby panels=[]", GameHost.Run("tap ButtonClose_Popup_Attendance"));
		Assert.Equal(1, _Logged("Interstitial shown"));
		Assert.Equal(1, _Logged("[GA] event Admob_Interstitial, Admob_Interstitial_Show"));
		Assert.False(lAds.aIsClickOpenPopup);

		// -1 marks that the callback has not run yet.
		int lShownBeforeCallback = -1;
		lAds.RequestInterstitial(() => lShownBeforeCallback = _Logged("Interstitial shown"));
		Assert.Equal(-1, lShownBeforeCallback);					// the player closes it in a later frame
		GameHost.Run("wait 0.1");
		// When the callback runs, two interstitials have been shown, so it runs only after this
		// one.
		Assert.Equal(2, lShownBeforeCallback);

		lManager.SetAirplaneModeOption(true);
		lAds.RequestInterstitial(() => lShownBeforeCallback = _Logged("Interstitial shown"));
		// In airplane mode, without any wait, the value stays 2.
		Assert.Equal(2, lShownBeforeCallback);
	}

	[Fact]
	public void FaceBook_IgnoredOffline_LoginRewardsOnceAndLinks_ShareAndRefreshOnceADay()
	{
		GameManager lManager = _Lobby(false);
		// Offline the Facebook login is ignored.
		lManager.LoginFaceBook();
		Assert.False(FB.IsLoggedIn);

		lManager = _Lobby(true);
		int lGold = (int)lManager.vUserData.aGold;
		string lGuest = lManager.aAccountGuid;
		// Two logins still give the 2000 gold reward only once.
		for (int lTry = 0; lTry < 2; lTry++)
		{
			lManager.LoginFaceBook();
			GameHost.Run("wait 0.5");
			Assert.True(FB.IsLoggedIn);
			Assert.Equal(lGold + 2000, (int)lManager.vUserData.aGold);
		}
		Dictionary<string, object> lAccount = mServer.aAccounts[lManager.aAccountGuid];
		// The login moves the player to a new online account, and the server stores type 2 and the
		// login flag.
		Assert.NotEqual(lGuest, lManager.aAccountGuid);
		Assert.Equal(PPFAccount.ACCOUNT_TYPE.ONLINE, lManager.aAccountType);
		Assert.Equal(2L, lAccount["ACCOUNT_TYPE"]);
		Assert.Equal(1L, lAccount["FACEBOOK_LOGIN"]);

		lGold += 2000;
		// Each day's first share adds 2000, then 1000, then 500, and a second share on the same
		// day adds nothing. Moving the last share date back a day opens the next one.
		foreach (int lReward in new[] { 2000, 1000, 500 })
		{
			lManager.ShareFeedFaceBook();
			lManager.ShareFeedFaceBook();
			lGold += lReward;
			Assert.Equal(lGold, (int)lManager.vUserData.aGold);
			lManager.vGameFaceBook.vPPFFaceBook.SetDailyFeedShare(DateTime.Now.AddDays(-1));
		}
		Assert.Equal(3L, lAccount["FACEBOOK_FEED_COUNT"]);
		GameHost.Run("quit");
		GameHost.Start();										// the login outlives a restart
		Assert.Equal(lAccount["BRIBEVEL_LOGIN_ID"], GameManager.main.aAccountGuid);
		Assert.Equal(lGold, (int)GameManager.main.vUserData.aGold);
		lManager = GameManager.main;

		lManager.RefreshAccessToken();
		// Two refreshes in a row refresh the token only once.
		lManager.RefreshAccessToken();
		Assert.Equal(1, _Logged("Facebook access token refreshed"));
	}

	[Fact]
	public void LogOut_LogsFaceBookOut_LoadsAgainAsTheGuestAccount()
	{
		GameManager lManager = _Lobby(true);
		string lGuest = lManager.aAccountGuid;
		lManager.LoginFaceBook();
		GameHost.Run("wait 0.5");
		Assert.NotEqual(lGuest, lManager.aAccountGuid);

		GameHost.Run("tap ButtonSetup");
		GameHost.Run("tap ButtonLogOut");
		// Logging out from Setup reloads the lobby under the earlier guest guid with GUEST type,
		// and a restart keeps that account.
		Assert.StartsWith("scene=Lobby", GameHost.Run("wait 0.5"));
		Assert.False(FB.IsLoggedIn);
		Assert.Equal(lGuest, lManager.aAccountGuid);
		Assert.Equal(PPFAccount.ACCOUNT_TYPE.GUEST, lManager.aAccountType);
		GameHost.Run("quit");
		GameHost.Start();
		Assert.Equal(lGuest, GameManager.main.aAccountGuid);
	}

	[Fact]
	public void PurchaseCash_UnpaidFails_CancelledCancels_PaidUnlocksThroughServer()
	{
		GameManager lManager = _Lobby(true);
		GameHost.Run("tap ButtonCharRight");
		GameHost.Run("tap ButtonUpgrade");
		GameHost.Run("wait 2");
		GameHost.Run("tap ButtonPurchaseGold");
		// FakeStore declines by default, which Dispose restores, so the first cash purchase opens
		// the fail popup.
		Assert.Contains("panels=[Popup_PurchaseFail] selected=CatCharacterCostume", GameHost.Run("tap ButtonPurchaseCash"));

		FakeStore.sAnswer = PurchaseFailureReason.UserCancelled;
		GameHost.Run("tap ButtonPurchaseGold");
		Assert.Contains("panels=[Popup_PurchaseCancle]", GameHost.Run("tap ButtonPurchaseCash"));

		FakeStore.sAnswer = null;
		mServer.aPayReceipts = true;
		GameHost.Run("tap ButtonPurchaseGold");
		// With no failure set and the server paying receipts, the purchase completes, the costume
		// is owned and nothing stays pending in the store.
		Assert.Contains("panels=[PopUp_PurchaseComp]", GameHost.Run("tap ButtonPurchaseCash"));
		Assert.True(_Owned("CatCharacterCostume"));
		Assert.Empty(FakeStore.sPending);
	}

	[Fact]
	public void ContinueInStage_FailureAndCancelInformed_PaidConfirmedOnlyOnceTheServerTookIt()
	{
		GameManager lManager = _Lobby(true);
		lManager.StartGame();
		GameHost.Run("wait 0.5");
		Text lInform = GameObject.Find("StageInform").GetComponent<Text>();
		// In the Stage, purchase results show in StageInform rather than in a popup.
		lManager.vGameUnityIAP.Purchase("continue");
		Assert.Equal(LocalizingTable.get.GetLocalizingText("ContinueFail_Content"), lInform.text);
		FakeStore.sAnswer = PurchaseFailureReason.UserCancelled;
		lManager.vGameUnityIAP.Purchase("continue");
		Assert.Equal(LocalizingTable.get.GetLocalizingText("ContinueCancel_Content"), lInform.text);

		FakeStore.sAnswer = null;
		mServer.aPayReceipts = true;
		// The text is cleared so a success can be seen leaving it empty.
		lInform.text = string.Empty;
		lManager.vGameUnityIAP.Purchase("continue");
		GameHost.Run("wait 0.5");
		Assert.Empty(FakeStore.sPending);
		Assert.Equal(string.Empty, lInform.text);

		mServer.aPayReceipts = false;
		// When the server refuses the receipt, the purchase stays pending and the failure text is
		// shown.
		lManager.vGameUnityIAP.Purchase("continue");
		GameHost.Run("wait 0.5");
		Assert.Single(FakeStore.sPending);
		Assert.Equal(LocalizingTable.get.GetLocalizingText("ContinueFail_Content"), lInform.text);
	}

	[Fact]
	public void Restore_CommitsInTheLobby_RefusedStaysPending_106Confirms_PendingContinueDropped()
	{
		// A continue bought before the start is dropped from pending without any commit request.
		Product lContinue = FakeStore.Pay("continue");
		GameManager lManager = _Lobby(true);
		Assert.Empty(FakeStore.sPending);
		Assert.DoesNotContain("Request_PurchaseCommmit", mServer.aRequests);

		Product lCat = FakeStore.Pay("cat_costume");
		FakeStore.Pay("robot_costume");
		GameHost.Run("tap ButtonSetup");
		// Restore in the lobby while the server refuses receipts keeps both costumes pending.
		GameHost.Run("tap ButtonRestore");
		Assert.Equal(2, FakeStore.sPending.Count);

		mServer.aPayReceipts = true;
		lManager.StartGame();
		GameHost.Run("wait 0.5");
		// A restore in the Stage leaves them pending, and the next lobby load commits both and
		// unlocks them.
		lManager.vGameUnityIAP.Restore();
		GameHost.Run("wait 0.5");
		Assert.Equal(2, FakeStore.sPending.Count);
		lManager.LoadLobby();
		GameHost.Run("wait 0.5");
		Assert.Empty(FakeStore.sPending);
		Assert.True(_Owned("CatCharacterCostume") && _Owned("RobotCharacterCostume"));

		FakeStore.sPending.Add(lCat);
		GameHost.Run("tap ButtonSetup");
		// A re-added cat purchase is committed on Restore and opens the restore-complete popup.
		Assert.Contains("panels=[PopUp_PopUpRestoreComp]", GameHost.Run("tap ButtonRestore"));
		Assert.Empty(FakeStore.sPending);
		Assert.Equal(5, mServer.aRequests.Count(r => r == "Request_PurchaseCommmit"));
	}

	[Fact]
	public void PluginPurchaseAnswers_SuccessUnlocksThroughServer_UnknownProductFails_FailureLogged()
	{
		GameManager lManager = _Lobby(true);
		mServer.aPayReceipts = true;
		// "{0}" is swapped with Replace rather than string.Format, so the JSON braces need no
		// escaping. It names both the product and the "t"-prefixed transaction id.
		string lPurchase = "{\"store_product_id\":\"{0}\",\"purchased_time\":1,\"is_already_purchased\":false,\"developer_payload\":\"\","
			+ "\"user_payload\":\"\",\"transaction_id\":\"t{0}\",\"store_product_type\":\"CONSUMABLE\"}";
		lManager.OnIABPurchaseSuccess(_Response(0, lPurchase.Replace("{0}", "robot_costume"), new PPIABPurchase()));
		Assert.Contains("panels=[PopUp_PurchaseComp]", GameHost.Run("wait 0.5"));
		Assert.True(_Owned("RobotCharacterCostume"));

		// A product id the game does not know opens the fail popup even on response code 0.
		lManager.OnIABPurchaseSuccess(_Response(0, lPurchase.Replace("{0}", "unknown"), new PPIABPurchase()));
		Assert.Contains("panels=[Popup_PurchaseFail]", GameHost.Run("wait 0.5"));

		// A plug-in failure logs its result code.
		lManager.OnIABPurchaseFailed(_Response(3, "{\"result_code\":\"7\",\"result_msg\":\"declined\"}", new PPIABPurchase()));
		Assert.Equal(1, _Logged("GameManager | OnIABPurchaseFailed | result code : 7"));
	}
}

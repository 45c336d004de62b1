/*
 * Tests the game's service helpers mostly below the screen level. It checks analytics hits
 * recorded on the GoogleAnalyticsV3 component and achievement and leaderboard reports read back
 * from Unity log messages. It also covers parsing of the purchase plug-in's JSON answers and two
 * lobby input helpers. The constructor subscribes to Application.logMessageReceived and Dispose
 * unsubscribes, so mLogs holds the messages logged during one test. Each start uses a new prefs
 * file unless a test reuses one to check what a restart keeps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CombatJson;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Analytics (13), achievements and leaderboard (14), plug-in purchase answers (17), lobby helpers (25).
[Collection("Engine")]
public class PluginTests : IDisposable
{
	private readonly List<string> mLogs = new List<string>();

	public PluginTests() { Application.logMessageReceived += _OnLog; }
	public void Dispose() { Application.logMessageReceived -= _OnLog; }
	private void _OnLog(string pText, string pStack, LogType pType) { mLogs.Add(pText); }

	/// <summary>
	/// A guid in "N" format gives 32 hex digits without hyphens, so each call names a new file.
	/// </summary>
	private static string _NewPrefsFile() { return Path.Combine(Path.GetTempPath(), "plugin-" + Guid.NewGuid().ToString("N") + ".json"); }

	private static void _Start(string pPrefsFile)
	{
		GameHost.Configure("http://127.0.0.1:1/", pPrefsFile, "1.2.3", 1080, 1920, "device-1");
		GameHost.Start();
	}

	private static GoogleAnalyticsV3 sGoogleAnalytics { get { return GameManager.main.vAnalytics.vGoogleAnalyticsV3; } }

	private static string[] _Events(string pCategory)
	{
		// Returns the events of one category as action|label|value strings, in order, so whole
		// lists can be compared.
		return sGoogleAnalytics.eventHits.Where(h => h.GetEventCategory() == pCategory).Select(h => h.GetEventAction() + "|" + h.GetEventLabel() + "|" + h.GetEventValue()).ToArray();
	}

	[Fact]
	public void Analytics_NewSessionOncePerInstall_ScreenOnLoad_PlayCountOnQuit()
	{
		string lPrefs = _NewPrefsFile();
		_Start(lPrefs);
		// Event actions carry the balance number as a suffix. For example, it is "_2" when
		// aBalanceNo is 2.
		string lSuffix = "_" + GameManager.main.aBalanceNo;
		Assert.Equal(new[] { "NewSession" + lSuffix + "|NewSession|1" }, _Events("User"));
		// The v01_ category receives the same events as the plain one.
		Assert.Equal(_Events("User"), _Events("v01_User"));
		Assert.Equal("Stage", sGoogleAnalytics.screenHits.Last().GetScreenName());

		GameHost.Run("quit");
		// Quit sends the in-game play count once, as the event's value.
		string lPlayCount = "InGamePlayCount:" + lSuffix + "|InGamePlayCount:|" + (int)GameManager.main.vUserData.aInGamePlayCount;
		Assert.Equal(new[] { lPlayCount }, _Events("InGamePlayCount"));
		Assert.Equal(new[] { lPlayCount }, _Events("v01_InGamePlayCount"));

		_Start(lPrefs);
		// A restart with the same prefs file sends no NewSession, since it goes out once per
		// install.
		Assert.Empty(_Events("User"));
	}

	[Fact]
	public void LogDayCount_OncePerDay_MovesOldCounter_SendsRanges_StopsAt30()
	{
		_Start(_NewPrefsFile());
		GameAnalytics lAnalytics = GameManager.main.vAnalytics;
		string lSuffix = "_" + GameManager.main.aBalanceNo;
		// An old DayCount key and play day 0 set up the migration case.
		ZPlayerPrefs.SetInt("DayCount", 2);
		GameManager.main.vUserData.aPlayDay = (EncryptInt)0;
		sGoogleAnalytics.eventHits.Clear();

		lAnalytics.LogDayCount();
		Assert.False(ZPlayerPrefs.HasKey("DayCount"));
		// The old counter moves to NewDayCount and goes up by one, so 2 becomes 3.
		Assert.Equal(3, ZPlayerPrefs.GetInt("NewDayCount"));
		Assert.Equal(new[] { "LoginDay2" + lSuffix + "|LoginDay2|1" }, _Events("User"));
		Func<int, int, string> lRange = (d, n) => "DayCount: In_" + d + "_Days_" + n + "_Times";
		// With the old value 2 this yields LoginDay2 under User. Under DayCount it yields day 1
		// and day 2 within 7, 15 and 30 days, then SessionCount and 1Day, which is play day 0 plus
		// 1.
		string[] lOld = { "1Day", lRange(7, 1), lRange(15, 1), lRange(30, 1), "2Day", lRange(7, 2), lRange(15, 2), lRange(30, 2), "SessionCount", "1Day" };
		Assert.Equal(lOld.Select(a => a + lSuffix + "|" + a + "|1"), _Events("DayCount"));
		Assert.Equal(_Events("DayCount"), _Events("v01_DayCount"));

		sGoogleAnalytics.eventHits.Clear();
		lAnalytics.LogDayCount();
		// A second call on the same day sends nothing.
		Assert.Empty(sGoogleAnalytics.eventHits);

		// Moving SessionDay back a day makes the next call count as a new day.
		ZPlayerPrefs.SetString("SessionDay", DateTime.Now.AddDays(-1).ToString());
		GameManager.main.vUserData.aPlayDay = (EncryptInt)10;
		CultureInfo lCulture = CultureInfo.CurrentCulture;
		try
		{
			// The day is saved under one culture and read back under another: still the same day.
			CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
			lAnalytics.LogDayCount();
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			// With play day 10 and the counter going from 3 to 4, the call sends SessionCount,
			// 11Day and only the 15-day and 30-day ranges.
			Assert.Equal(new[] { "SessionCount", "11Day", lRange(15, 4), lRange(30, 4) }.Select(a => a + lSuffix), _Events("DayCount").Select(e => e.Split('|')[0]));
			Assert.Equal(4, ZPlayerPrefs.GetInt("NewDayCount"));
			sGoogleAnalytics.eventHits.Clear();
			lAnalytics.LogDayCount();
			Assert.Empty(sGoogleAnalytics.eventHits);
		}
		finally { CultureInfo.CurrentCulture = lCulture; }

		sGoogleAnalytics.eventHits.Clear();
		ZPlayerPrefs.SetString("SessionDay", DateTime.Now.AddDays(-1).ToString());
		// At a counter of 30 nothing more is sent, even on a new day.
		ZPlayerPrefs.SetInt("NewDayCount", 30);
		lAnalytics.LogDayCount();
		Assert.Empty(sGoogleAnalytics.eventHits);
	}

	[Fact]
	public void SignIn_ReReportsSavedAchievements_AndSetsGameAuth()
	{
		string lPrefs = _NewPrefsFile();
		_Start(lPrefs);
		// Saved achievement keys hold their own name as value. On restart each one is reported
		// again by its name without the "Achievement.PlayCount_" prefix.
		ZPlayerPrefs.SetString("Achievement.PlayCount_Stage_1", "Achievement.PlayCount_Stage_1");
		ZPlayerPrefs.SetString("Achievement.PlayCount_Stage_5", "Achievement.PlayCount_Stage_5");
		// GameAuth is removed so the restart has to set it to 1.
		ZPlayerPrefs.DeleteKey("GameAuth");
		GameHost.Run("quit");

		mLogs.Clear();
		_Start(lPrefs);
		Assert.Equal(new[] { "[GooglePlayGames] achievement Stage_1", "[GooglePlayGames] achievement Stage_5" },
			mLogs.Where(l => l.StartsWith("[GooglePlayGames] achievement")));
		Assert.Equal(1, ZPlayerPrefs.GetInt("GameAuth"));
		// With Stage_1 and Stage_5 reported, the next target is 10.
		Assert.Equal(10, GameManager.main.vGameCenter.aNextAchievementPlayCount);
	}

	[Fact]
	public void Achievements_ReportedOnceEach_NextTargetTracked_BestHeightLimited()
	{
		_Start(_NewPrefsFile());
		GameCenter lCenter = GameManager.main.vGameCenter;
		// The third space-separated word of each achievement log line is the achievement's name.
		Func<string[]> lReports = () => mLogs.Where(l => l.StartsWith("[GooglePlayGames] achievement")).Select(l => l.Split(' ')[2]).ToArray();
		mLogs.Clear();
		lCenter.ResetAchievementUpdate();

		// A count of 0 reaches no target and leaves the updated flag off.
		lCenter.UpdateAchievementStageCount(0);
		Assert.Empty(lReports());
		Assert.False(lCenter.aIsAchievementUpdated);

		// A count of 7 passes 1 and 5, so both are reported once and the next target is 10.
		lCenter.UpdateAchievementStageCount(7);
		Assert.Equal(new[] { "Stage_1", "Stage_5" }, lReports());
		Assert.Equal(10, lCenter.aNextAchievementPlayCount);
		Assert.True(lCenter.aIsAchievementUpdated);
		Assert.Equal(1, ZPlayerPrefs.GetInt("IsAchievementUpdated"));

		lCenter.UpdateAchievementStageCount(9);
		// A count of 9 adds nothing. A count of 600 reports every remaining target up to 500, and
		// with none left the next target becomes int.MaxValue.
		lCenter.UpdateAchievementStageCount(600);
		Assert.Equal(new[] { "Stage_1", "Stage_5", "Stage_10", "Stage_30", "Stage_50", "Stage_100", "Stage_300", "Stage_500" }, lReports());
		Assert.Equal(int.MaxValue, lCenter.aNextAchievementPlayCount);

		int lLimit = GameConfig.get.aBestHeightLimit;
		// A best height at aBestHeightLimit is reported, but one above it is not sent.
		lCenter.UpdateBestHeight(lLimit);
		lCenter.UpdateBestHeight(lLimit + 1);
		Assert.Equal(new[] { "[GooglePlayGames] score BestHeight " + lLimit }, mLogs.Where(l => l.StartsWith("[GooglePlayGames] score")));
	}

	/// <summary>
	/// Lets test JSON be written with single quotes inside C# strings.
	/// </summary>
	private static string _Json(string pJson) { return pJson.Replace('\'', '"'); }

	[Fact]
	public void PurchaseResponse_SuccessParsesCallersValue_ElseFail()
	{
		PPIABResponse lResponse = new PPIABResponse();
		PPIABRestoreComplete lRestore = new PPIABRestoreComplete();
		// On response_code 0 the value is parsed into the object passed in, and vValue is that
		// same object.
		lResponse.Parse(_Json("{'response_code':0,'value':{'restore_count':3}}"), lRestore);
		Assert.Same(lRestore, lResponse.vValue);
		Assert.Equal(3, lRestore.aRestoreCount);

		// A nonzero code makes vValue a PPIABFail holding the result and error params, while the
		// restore count stays 0.
		lResponse.Parse(_Json("{'response_code':7,'value':{'result_code':'E7','result_msg':'declined'," +
			"'error_params':{'store_product_id':'gold_1','purchased_time':1234}}}"), new PPIABRestoreComplete());
		PPIABFail lFail = Assert.IsType<PPIABFail>(lResponse.vValue);
		Assert.Equal(7, lResponse.vResponseCode);
		Assert.Equal(new object[] { "E7", "declined", "gold_1", 1234, 0 },
			new object[] { lFail.aResultCode, lFail.aResultMsg, lFail.aErrorParamsStoreProductId, lFail.aErrorParamsPurchasedTime, lFail.aRestoreCount });
	}

	/// <summary>
	/// Holds the required purchase fields with no closing brace, so each use appends optional
	/// fields or just the brace.
	/// </summary>
	private const string cPurchase = "{'store_product_id':'c2','purchased_time':1000,'is_already_purchased':true," +
		"'developer_payload':'dev','user_payload':'user','transaction_id':'T1','store_product_type':'CONSUMABLE'";

	[Fact]
	public void Purchase_OptionalFields_Receipt_AndUnfinishedList()
	{
		PPIABPurchase lFull = new PPIABPurchase();
		lFull.Parse(new JSONObject(_Json(cPurchase + ",'pay_id':'P1','restore_count':2,'purchase_token':'tok','transaction_type':'buy'}")));
		Assert.Equal(new object[] { "c2", 1000, true, "dev", "user", "P1", 2, "tok", "T1", "CONSUMABLE", "buy" },
			new object[] { lFull.aStoreProductId, lFull.aPurchasedTime, lFull.aIsAlreadyPurchased, lFull.aDeveloperPayLoad, lFull.aUserPayLoad,
				lFull.aPayId, lFull.aRestoreCount, lFull.aPurchaseToken, lFull.aTransactionId, lFull.aStoreProductType, lFull.aTransactionType });

		PPIABResponse lResponse = new PPIABResponse();
		PPIABUnfinishedPurchase lUnfinished = new PPIABUnfinishedPurchase();
		// A list value fills the unfinished purchase's aList in order.
		lResponse.Parse(_Json("{'response_code':0,'value':[" + cPurchase + "}," + cPurchase.Replace("T1", "T2") + "}]}"), lUnfinished);
		Assert.Equal(new[] { "T1", "T2" }, lUnfinished.aList.Select(p => p.aTransactionId));
		PPIABPurchase lBare = lUnfinished.aList[0];
		// Optional fields that are missing stay null, or 0 for the restore count.
		Assert.Equal(new object[] { null, 0, null, null }, new object[] { lBare.aPayId, lBare.aRestoreCount, lBare.aPurchaseToken, lBare.aTransactionType });
		// The receipt holds transaction id, developer payload, purchase token, pay id, product id
		// and the given purchase type in that key order, with missing values written as JSON null.
		Assert.Equal(_Json("{'transaction_id':'T1','developer_payload':'dev','purchase_token':null,'pay_id':null,'store_product_id':'c2','purchase_type':'inapp'}"),
			lBare.MakeReceipt("inapp").ToString());
	}

	/// <summary>
	/// The object is built inactive so a component can be added and configured before the object
	/// becomes active.
	/// </summary>
	private static GameObject _NewInactiveObject(string pName)
	{
		GameObject lObject = new GameObject(pName);
		lObject.SetActive(false);
		return lObject;
	}

	[Fact]
	public void LobbyHelpers_PointerInput_ButtonPosByRatio()
	{
		EngineHost.Reset();
		ChkPointInput lInput = new GameObject("input").AddComponent<ChkPointInput>();
		PointerEventData lEvent = new PointerEventData();
		// With no delegate set, a pointer down does nothing visible. Once one is set, it receives
		// the same event object.
		lInput.OnPointerDown(lEvent);
		PointerEventData lReceived = null;
		lInput.aOnOnPointerDownDelegate = e => lReceived = e;
		lInput.OnPointerDown(lEvent);
		Assert.Same(lEvent, lReceived);

		Func<int, int, float> lMovedY = (w, h) =>
		{
			EngineHost.SetScreen(w, h);
			GameObject lButton = _NewInactiveObject("button");
			lButton.AddComponent<ChkButtonPosByRatio>().moveValue = new Vector3(0, 50, 0);
			lButton.SetActive(true);
			return lButton.transform.position.y;
		};
		// On 1080x2280 the button moves by moveValue's y of 50, but on 1536x2048 it stays put.
		Assert.Equal(50f, lMovedY(1080, 2280));
		Assert.Equal(0f, lMovedY(1536, 2048));
		// GetAspectRatio's result for 1080x2280 is fixed here as (4.5, 9).
		Assert.Equal(new Vector2(4.5f, 9f), lInput.gameObject.AddComponent<ChkButtonPosByRatio>().GetAspectRatio(1080, 2280));
		// Puts back the screen size that the other tests configure.
		EngineHost.SetScreen(1080, 1920);
	}
}

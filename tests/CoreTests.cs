/*
 * xUnit tests that each start the game afresh through GameHost and then drive GameManager and its
 * user data directly, checking both in-memory fields and the values written to prefs. Every test
 * gets its own temporary prefs file, and the class sits in the Engine collection, so xUnit does
 * not run these tests in parallel with each other; this matters because the engine, prefs and spec
 * tables are static. Global state that a test changes, such as the current culture or the loaded
 * balance table, is put back in finally blocks so that a failed assertion does not carry over into
 * the next test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Balance, user data, attendance, missions, ranking, version/screen and account prefs, on a game
/// started through the host offline (local account, Stage).</summary>
[Collection("Engine")]
public class CoreTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own random file in the temp
	/// folder and starts with no saved prefs.
	/// </summary>
	private readonly string mPrefs = Path.Combine(Path.GetTempPath(), "core-" + Path.GetRandomFileName() + ".json");

	private GameManager _Start()
	{
		// The version 1.2.3 and the 1080 by 1920 screen fixed here are what VersionAndScreenRatio
		// relies on: aAppVersion 123 and a 16:9 ratio.
		GameHost.Configure("http://127.0.0.1:1/", mPrefs, "1.2.3", 1080, 1920, "device-1");
		GameHost.Start();
		return GameManager.main;
	}

	[Fact]
	public void Balance_SwitchesTablesRepointsUserSpecsAndRestores()
	{
		GameManager lManager = _Start();
		GameUserData lUser = lManager.vUserData;
		// Unlocking 2001 first lets the test see that owned entries, and not only the selected
		// character, are repointed to the new table's objects.
		lUser.UnlockCharacter(JumpCharacterSpecTable.get.FindSpec(2001));
		JumpCharacterSpec lOldSpec = lUser.aPlayerCharacterSpec;
		try
		{
			// Balance 1 prices spec 1002 at 800 gold against 1000 under balance 0, which is how
			// the asserts tell the two tables apart.
			lManager.SetBalance(1);
			lManager.SetBalance(1);
			Assert.Equal(1, lManager.aBalanceNo);
			Assert.Equal(800, JumpCharacterSpecTable.get.FindSpec(1002).aGoldPrice);
			// The table's spec objects are replaced on a switch, so the user must now hold the new
			// table's 1001 object, checked by reference.
			Assert.NotSame(lOldSpec, lUser.aPlayerCharacterSpec);
			Assert.Same(JumpCharacterSpecTable.get.FindSpec(1001), lUser.aPlayerCharacterSpec);
			Assert.Same(JumpCharacterSpecTable.get.FindSpec(2001), lUser.aCharacterSpecList[1]);
			Assert.True(lManager.CheckValidBalance(0));
			Assert.True(lManager.CheckValidBalance(1));
			Assert.False(lManager.CheckValidBalance(2));

			// The number kept is the one before the first switch, not the repeated one.
			lManager.RestoreBalance();
			Assert.Equal(0, lManager.aBalanceNo);
			Assert.Equal(1000, JumpCharacterSpecTable.get.FindSpec(1002).aGoldPrice);
			// Restoring repoints the owned list again, to the balance-0 objects.
			Assert.Same(JumpCharacterSpecTable.get.FindSpec(2001), lUser.aCharacterSpecList[1]);
		}
		finally
		{
			// Reloads balance 0 on the shared table even when an assertion failed, so later tests
			// do not see balance 1 prices.
			JumpCharacterSpecTable.get.LoadBalance(0);
		}
	}

	[Fact]
	public void UserData_GoldPlayCountBestHeightAndUnlock()
	{
		CultureInfo lCulture = CultureInfo.CurrentCulture;
		// Start and the attendance date run under ko-KR, and Load below runs under en-US, so saved
		// dates must survive a change of culture.
		CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
		GameUserData lUser;
		try
		{
			lUser = _Start().vUserData;
			lUser.SetAttendanceDate(DateTime.Now.AddDays(-3));
		}
		finally { CultureInfo.CurrentCulture = lCulture; }
		// The start itself counts one play.
		Assert.Equal(1, (int)lUser.aPlayCount);

		lUser.ChangeGold(GameNetworkProtocol.GoldChangeType.PlayReward, 120);
		Assert.Equal(GameConfig.get.aStartGold + 120, (int)lUser.aGold);
		// A loss larger than the balance floors gold at 0 instead of going negative, and the Gold
		// pref follows: start gold + 120 − 100000 gives 0.
		lUser.ChangeGold(GameNetworkProtocol.GoldChangeType.CharacterUnlock, -100000);
		Assert.Equal(0, (int)lUser.aGold);
		Assert.Equal(0, lUser.GetPrefInt("Gold", -1));

		// Both the total and the in-game count read 2 afterwards.
		lUser.IncrementPlayCount();
		Assert.Equal(2, (int)lUser.aPlayCount);
		Assert.Equal(2, (int)lUser.aInGamePlayCount);
		lUser.SetPlayCount(7);
		Assert.Equal(7, lUser.GetPrefInt("PlayCount", 0));

		List<int> lHeights = new List<int>();
		lUser.aOnUpdateBestHeightDelegate = (int pHeight) => lHeights.Add(pHeight);
		// An equal height is not reported again: the second call adds nothing to the list.
		lUser.SetBestHeight(120);
		lUser.SetBestHeight(120);
		Assert.Equal(new[] { 120 }, lHeights);
		Assert.Equal(120, lUser.GetPrefInt("BestHeight", 0));

		JumpCharacterSpec lCat = JumpCharacterSpecTable.get.FindSpec("CatCharacter");
		Assert.False(lUser.CheckIsCharacterUnlocked(lCat));
		// A second unlock adds no duplicate, so the list stays at the default character plus Cat,
		// with Cat saved by name at index 1.
		lUser.UnlockCharacter(lCat);
		lUser.UnlockCharacter(lCat);
		Assert.Equal(2, lUser.aCharacterSpecList.Count);
		Assert.Equal(2, lUser.GetPrefInt("CharacterCount", 0));
		Assert.Equal("CatCharacter", lUser.GetPrefString("CharacterSpecName1", null));

		// Kept per account: Load reads it all back, also the dates under another culture.
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		try { lUser.Load(); }
		finally { CultureInfo.CurrentCulture = lCulture; }
		// Only the day is compared, since the two Now calls differ in time of day.
		Assert.Equal(DateTime.Now.AddDays(-3).Date, lUser.aAttendanceDate.Date);
		Assert.Equal(7, (int)lUser.aPlayCount);
		Assert.True(lUser.CheckIsCharacterUnlocked(JumpCharacterSpecTable.get.FindSpec(2001)));
	}

	[Fact]
	public void UserData_OwnedListEncodeDecodeMigrationAndPrefsReset()
	{
		GameUserData lUser = _Start().vUserData;
		JumpCharacterSpecTable lTable = JumpCharacterSpecTable.get;

		// Encoding and decoding are not inverse: 201, encoded from 1001 and 3002, reads back as
		// 1001, 3001 and 3002, and 12 as 1001, 1002 and 2001.
		Assert.Equal(201, lUser.EncodeCharacterSpecList(new List<JumpCharacterSpec> { lTable.FindSpec(1001), lTable.FindSpec(3002) }));
		lUser.DecodeCharacterSpecList(201);
		lUser.Load();
		Assert.Equal(new[] { 1001, 3001, 3002 }, lUser.aCharacterSpecList.ConvertAll(pSpec => pSpec.aSpecNo));
		lUser.DecodeCharacterSpecList(12);
		lUser.Load();
		Assert.Equal(new[] { 1001, 1002, 2001 }, lUser.aCharacterSpecList.ConvertAll(pSpec => pSpec.aSpecNo));

		// With no Test_ keys nothing needs migrating, and the list code reads 1.
		Assert.False(lUser.NeedMigration());
		Assert.Equal(1, lUser.aMigrationcharSpecList);
		// Once these Test_ keys exist, NeedMigration reports true and fills the aMigration fields
		// from them: two names give list code 11, and gold 42 is taken as it is.
		ZPlayerPrefs.SetInt("Test_CharacterCount", 2);
		ZPlayerPrefs.SetString("Test_CharacterSpecName0", "DefaultPlayerCharacter");
		ZPlayerPrefs.SetString("Test_CharacterSpecName1", "CatCharacter");
		ZPlayerPrefs.SetInt("Test_Gold", 42);
		Assert.True(lUser.NeedMigration());
		Assert.Equal(11, lUser.aMigrationcharSpecList);
		Assert.Equal(42, lUser.aMigrationGold);
		Assert.Equal(30, lUser.aMigrationGrade);
		Assert.Equal(1001, lUser.aMigrationCharSpecNo);
		// Removing the keys turns the check false again and clears the migrated gold to 0.
		lUser.DeleteMigrationPrefs();
		Assert.False(lUser.NeedMigration());
		Assert.Equal(0, lUser.aMigrationGold);

		lUser.ChangeGold(GameNetworkProtocol.GoldChangeType.PlayReward, 5);
		lUser.SetDisplayName("Someone");
		// After the reset, Load falls back to the defaults: start gold, the name Player, no plays
		// and only the default character.
		lUser.ResetPlayerPrefs();
		lUser.Load();
		Assert.Equal(GameConfig.get.aStartGold, (int)lUser.aGold);
		Assert.Equal("Player", lUser.aDisplayName);
		Assert.Equal(0, (int)lUser.aPlayCount);
		Assert.Single(lUser.aCharacterSpecList);
	}

	[Fact]
	public void Attendance_RewardAndReloadRules()
	{
		GameUserData lUser = _Start().vUserData;
		// Fresh data allows both a reward and a reload for day 5.
		Assert.True(lUser.CheckAttendanceReward(5));
		Assert.True(lUser.CheckReloadAttendanceReward(5));

		lUser.SetAttendanceNo(5);
		lUser.SetAttendanceDayCount(1);
		// On the same day no reward is given, whatever the number asked for.
		lUser.SetAttendanceDate(DateTime.Now);
		Assert.Equal(5, lUser.GetPrefInt("AttendanceNo", 0));
		Assert.False(lUser.CheckAttendanceReward(5));
		Assert.False(lUser.CheckAttendanceReward(6));

		// From yesterday, with a day count of 1, both numbers earn a reward, but a reload for 6 is
		// refused while the count is below the maximum.
		lUser.SetAttendanceDate(DateTime.Now.AddDays(-1));
		Assert.True(lUser.CheckAttendanceReward(5));
		Assert.True(lUser.CheckAttendanceReward(6));
		Assert.False(lUser.CheckReloadAttendanceReward(6));

		// At the maximum day count, the stored number 5 is refused and the next number 6 is
		// accepted for both reward and reload.
		lUser.SetAttendanceDayCount(DailyReward.sMaxDayCount);
		Assert.False(lUser.CheckAttendanceReward(5));
		Assert.True(lUser.CheckAttendanceReward(6));
		Assert.True(lUser.CheckReloadAttendanceReward(6));
		Assert.False(lUser.CheckReloadAttendanceReward(5));

		// A date in the future (clock turned back) never counts as past.
		lUser.SetAttendanceDate(DateTime.Now.AddDays(2));
		Assert.False(lUser.CheckAttendanceReward(6));
		Assert.False(lUser.CheckReloadAttendanceReward(6));
	}

	[Fact]
	public void Missions_NewDayStageTargetsCapAndAllClear()
	{
		GameUserData lUser = _Start().vUserData;
		MissionRecord lRecord = lUser.aMissionRecord;
		// Each day runs stages 1 to aStageDayCount; the loop below walks through them.
		int lStageDayCount = GameMissionSimulator.get.aStageDayCount;

		lUser.UpdateMissionInfo();
		Assert.Equal(1, (int)lRecord.aMissionStage);
		Assert.Equal(DateTime.Now.Date, lRecord.aMissionDate.Date);
		Assert.Equal(lRecord.aMissionTargetIndex, lUser.GetPrefInt("MissionTarget", -1));
		int lFirstTarget = lRecord.aMissionTargetIndex;
		// A second call on the same day keeps the target it picked first.
		lUser.UpdateMissionInfo();
		Assert.Equal(lFirstTarget, lRecord.aMissionTargetIndex);

		// Each completion before the last moves one stage up, puts the old target in the cleared
		// list and picks a target that is not cleared.
		for (int lStage = 2; lStage <= lStageDayCount; lStage++)
		{
			int lTarget = lRecord.aMissionTargetIndex;
			lUser.SetMissionStageCompleted();
			Assert.Equal(lStage, (int)lRecord.aMissionStage);
			Assert.Contains(lTarget, lRecord.aMissionTargetCleared);
			Assert.DoesNotContain(lRecord.aMissionTargetIndex, lRecord.aMissionTargetCleared);
		}
		Assert.False(lRecord.aIsMissionAllClear);
		// Completing the last stage sets all-clear and saves target 0.
		lUser.SetMissionStageCompleted();
		Assert.True(lRecord.aIsMissionAllClear);
		Assert.Equal(0, lUser.GetPrefInt("MissionTarget", -1));

		// Next day: back to stage 1; the cleared list keeps only the last aStageDayCount * 2 targets.
		lRecord.aMissionDate = DateTime.Now.AddDays(-1);
		lRecord.aMissionTargetCleared.Clear();
		lRecord.aMissionTargetCleared.AddRange(new[] { 0, 1, 2, 3, 4, 5 });
		lRecord.aMissionTargetIndex = 6;
		lUser.SetMissionStageCompleted();
		Assert.Equal(1, (int)lRecord.aMissionStage);
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, lRecord.aMissionTargetCleared);
		Assert.Equal(lStageDayCount * 2, lRecord.aMissionTargetCleared.Count);
		// The new target must be outside 1 to 6, and the test accepts 0 or 7.
		Assert.Contains(lRecord.aMissionTargetIndex, new[] { 0, 7 });
		// The cleared list is saved as comma-separated numbers, with a trailing comma.
		Assert.Equal("1,2,3,4,5,6,", lUser.GetPrefString("MissionTargetCleared", null));
	}

	[Fact]
	public void Ranking_FromPlayHoursWithRankUpNotification()
	{
		GameManager lManager = _Start();
		GameUserData lUser = lManager.vUserData;
		// Fresh data starts with grade and ranking equal to the configured counts, and the rank-up
		// counts as already notified.
		Assert.Equal(GameConfig.get.aGameRankingGradeCount, (int)lUser.aGrade);
		Assert.Equal(GameConfig.get.aGameRankingDataCount, (int)lUser.aRanking);
		Assert.True(lUser.CheckIsRankingUpNotified());

		// Backdating the start by 150.5 hours gives a play time of 150 when read as an int; the
		// date is written in current-culture text and read back by Load.
		lUser.SetPrefString("GameStartTime", DateTime.Now.AddHours(-150.5).ToString());
		lUser.Load();
		Assert.Equal(150, (int)lUser.aPlayTime);
		// Without saving, the ranking moves to grade 29, rank 50 and total 2850 and copies the
		// name into the ranking data, but the Grade pref stays at 30.
		lUser.UpdateRanking(false);
		Assert.Equal(29, (int)lUser.aGrade);
		Assert.Equal(50, (int)lUser.aRanking);
		Assert.Equal(2850, (int)lUser.aTotalRanking);
		Assert.Equal(30, lUser.GetPrefInt("Grade", 30));
		Assert.Equal(lUser.aDisplayName, lManager.aRankingDataTable.aPlayerData.aUserName);
		Assert.False(lUser.CheckIsRankingUpNotified());

		// Passing true saves grade 29; the rank-up then stays unnotified until it is reset.
		lUser.UpdateRanking(true);
		Assert.Equal(29, lUser.GetPrefInt("Grade", 30));
		lUser.ResetRankingUpNotification();
		Assert.True(lUser.CheckIsRankingUpNotified());
	}

	[Fact]
	public void VersionAndScreenRatio()
	{
		GameManager lManager = _Start();
		Assert.Equal(123, lManager.aAppVersion);
		// 10203 reads as 1, 02 and 03; a version with only two parts gives 0.
		Assert.Equal(10203, GameManager.ParseAppVersionNumber("1.2.3"));
		Assert.Equal(0, GameManager.ParseAppVersionNumber("1.2"));
		// The label is the part before the space, and the two numbers after it are the major and
		// minor patch, each 0 when it is missing or not a number.
		Assert.Equal("1.2.3", GameManager.ParseAppVersionLabel("1.2.3 4.5"));
		Assert.Equal("1.2", GameManager.ParseAppVersionLabel("1.2"));
		Assert.Equal(4, GameManager.ParseAppMajorPatchVersion("1.2.3 4.5"));
		Assert.Equal(5, GameManager.ParseAppMinorPatchVersion("1.2.3 4.5"));
		Assert.Equal(0, GameManager.ParseAppMajorPatchVersion("1.2.3"));
		Assert.Equal(0, GameManager.ParseAppMinorPatchVersion("1.2.3 4.x"));

		// 1920 / 1080 = 16 / 9 ≈ 1.778, compared to three decimals.
		Assert.Equal(16f / 9f, lManager.aScreenRatio, 3);
		EngineHost.SetScreen(1080, 2400);
		// 9:20 has a multiplier above 16: halved, then less 0.5 → 9.5 / 4.5.
		Assert.Equal(9.5f / 4.5f, GameManager.GetScreenRatio(), 3);
	}

	[Fact]
	public void AccountPrefs_AndStoreKeys()
	{
		_Start();
		// Clears every key, including those Start wrote, so the account looks like a first-time
		// one.
		PlayerPrefs.DeleteAll();
		PPFAccount lAccount = new PPFAccount();
		Assert.True(lAccount.IsFirstPrefAccount());
		// With no GUID the prefix is null_0_; once a GUID is set, it becomes the GUID and an
		// underscore.
		Assert.Equal("null_0_", lAccount.GetAccountPrefPrefix());
		Assert.Equal(PPFAccount.ACCOUNT_TYPE.LOCAL, lAccount.GetAccountType());
		Assert.Equal(GameConfig.get.aDefaultBalanceNo, lAccount.GetBalanceNumber());
		Assert.Equal(1, lAccount.GetEffectOption());
		Assert.Equal(1, lAccount.GetLightOption());
		Assert.Equal(0, lAccount.GetAirplaneModeOption());
		Assert.Equal("English", lAccount.GetLocalizingLanguage());
		Assert.Equal("TimeAttack", lAccount.GetGameMode());
		Assert.False(lAccount.HasSaveVersionKey());

		lAccount.SetAccountGuid("abc");
		lAccount.SetAccountType(PPFAccount.ACCOUNT_TYPE.GUEST);
		Assert.Equal("abc_", lAccount.GetAccountPrefPrefix());
		Assert.False(lAccount.IsFirstPrefAccount());
		// A stored type name that is not a known one reads as ONLINE.
		ZPlayerPrefs.SetString("AccountType", "Other");
		Assert.Equal(PPFAccount.ACCOUNT_TYPE.ONLINE, lAccount.GetAccountType());
		lAccount.DeleteAccountGuid();
		Assert.True(lAccount.IsFirstPrefAccount());

		// ConvertDay keeps the date and drops the time of day.
		Assert.Equal(new DateTime(2020, 3, 4), PPFUtil.ConvertDay(new DateTime(2020, 3, 4, 22, 5, 6)));
		JumpCharacterSpec lSpec = JumpCharacterSpecTable.get.FindSpec(2002);
		// Only specs with a store product have a key: spec 1001 gives an empty string, and an
		// unknown store id finds no spec.
		Assert.Equal("cat_costume", PPFUtil.GetPlatformStoreProductKey(lSpec));
		Assert.Same(lSpec, PPFUtil.GetPlatformCharacterSpecByStoreId("cat_costume"));
		Assert.Null(PPFUtil.GetPlatformCharacterSpecByStoreId("unknown"));
		Assert.Equal(string.Empty, PPFUtil.GetPlatformStoreProductKey(JumpCharacterSpecTable.get.FindSpec(1001)));
	}
}

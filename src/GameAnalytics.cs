/*
 * Sends gameplay, monetization and retention events to Google Analytics through a
 * GoogleAnalyticsV3 component. Each public Log method builds an event action from an inspector-set
 * prefix plus game data and passes it to _LogEvent. _LogEvent adds the balance number to the
 * action when balance variation is on, and sends every event twice: once under its category and
 * once under a versioned category. StartSession sets the bundle version before starting the
 * session, so it should run before the Log methods. LogDayCount sends a retention batch at most
 * once per calendar day, tracked in ZPlayerPrefs by a day counter and the last batch date, after
 * moving any count stored under an older key.
 */
using UnityEngine;
using System;
using System.Globalization;

public class GameAnalytics : MonoBehaviour
{

    /// <summary>
    /// Caps the retention day counter: once 30 batches have been counted, _LogDayCount stops
    /// sending its daily batch.
    /// </summary>
    private const int cDayCountLimit = 30;


    // ====================================================================================================
    #region instance vars

    private static readonly string cDayCountPrefKey_Old = "DayCount";
    /// <summary>
    /// Current day-counter key; _LogOldDayCount copies the value from the older key into it and
    /// then deletes the old key.
    /// </summary>
    private static readonly string cDayCountPrefKey = "NewDayCount";
    /// <summary>
    /// Holds the date of the last day batch, written in the invariant culture, so the batch runs at
    /// most once per calendar day.
    /// </summary>
    private static readonly string cSessionDayPrefKey = "SessionDay";
    /// <summary>
    /// Only the presence of this key is checked, never its stored value; it marks an install whose
    /// NewSession event was already sent.
    /// </summary>
    private static readonly string cNewUserPrefKey = "NewUser";

    /// <summary>
    /// Prefix for the duplicate category that _LogEvent sends alongside every event, e.g. Height
    /// becomes v01_Height.
    /// </summary>
    private static readonly string cActiveLogSet = "v01_";

    public GameManager vManager;
    public GoogleAnalyticsV3 vGoogleAnalyticsV3;

    public string vUserCategory = "User";
    public string vUserNewSession = "NewSession";
    public string vUserLoginActionPrefix = "LoginDay";

    public string vCharacterUsageCategory = "CharacterUsage";
    public string vCharacterUsageActionPrefix = "CharacterUsage:";

    public string vCharacterUnlockCategory = "CharacterUnlock";
    public string vCharacterUnlockActionPrefix = "CharacterUnlock:";

    public string vCustomUnlockCategory = "CustomUnlock";
    public string vCustomUnlockActionPrefix = "CustomUnlock:";

    public string vUnlockTimingCategory = "UnlockTiming";
    public string vUnlockTimingActionPrefix = "UnlockTiming:";

    public string vHeightCategory = "Height";
    public string vHeightActionPrefix = "Height:";
    /// <summary>
    /// LogHeight sends only while the total play count is at or below this value; with 300, play
    /// 301 and later are dropped.
    /// </summary>
    public int vHeightLogPlayCountLimit = 300;

    public string vGameOverStateCategory = "GameOverState";
    public string vGameOverStateActionPrefix = "GameOverState:";

    public string vEvaluationStarCategory = "EvaluationStar";
    public string vEvaluationStarActionPrefix = "EvaluationStar:";
    public string vEvaluationStarPointPrefix = "STARPOINT_";

    public string vGoldRewardCategory = "GoldReward";
    public string vGoldRewardActionPrefix = "GoldReward:";
    public string vGoldRewardLabel = "Gold Reward";

    public string vPushCategory = "Push";
    public string vPushActionPrefix = "Push:";

    public string vInGamePlayCountCategory = "InGamePlayCount";
    public string vInGamePlayCountActionPrefix = "InGamePlayCount:";
    public string vInGamePlayCountLabel = "InGamePlayCount";

    public string vShopItemCategory = "ShopItem";
    public string vShopItemActionPrefix = "ShopItem:";

    public string vMoreGameButtonCategory = "MoreGameButton";
    public string vMoreGameButtonActionPrefix = "MoreGameButton:";
    public string vMoreGameButtonEventPostfix = "Event:";

    public string vMoreGameLinkCategory = "MoreGameLink";
    public string vMoreGameLinkActionPrefix = "MoreGameLink:";
    public string vMoreGameLinkEventPostfix = "Event:";

    public string vDayCountCategory = "DayCount";
    public string vDayCountPlayActionPrefix = "SessionCount";
    public string vDayCountLoginActionPostfix = "Day";

    public string vDayCountDayRangeCountActionPrefix_7 = "DayCount: In_7_Days_";
    public string vDayCountDayRangeCountActionPrefix_15 = "DayCount: In_15_Days_";
    public string vDayCountDayRangeCountActionPrefix_30 = "DayCount: In_30_Days_";
    public string vDayCountDayRangeCountActionPostfix = "_Times";

    public string vFaceBookCategory = "FaceBook";
    public string vFaceBookFirstLoginActionPrefix = "FirstLogin";
    public string vFaceBookFeedShareActionPrefix = "FeedShare";
    public string vFaceBookAppInviteActionPrefix = "AppInvite";

    public string vAttendanceCategory = "Attendance";
    public string vAttendanceRewardActionPrefix = "Reward";
    public string vAttendanceBannerClickActionPrefix = "BannerClick";

    public string vAdMobInterstitialCategory = "Admob_Interstitial";
    public string vAdMobInterstitialShowActionPrefix = "Admob_Interstitial_Show";
    public string vAdMobInterstitialClickActionPrefix = "Admob_Interstitial_Click";

    public string vAdMobBannerCategory = "Admob_Banner";
    public string vAdMobBannerShowActionPrefix = "Admob_Banner_Show";
    public string vAdMobBannerClickActionPrefix = "Admob_Banner_Click";

    #endregion

    #region public - 오버라이드

    public GameAnalytics()
    {
    }

    #endregion

    #region private - 오버라이드

    /// <summary>
    /// Only logs missing inspector references; it does not stop later calls from using them.
    /// </summary>
    private void Awake()
    {
        if (vManager == null)
        {
            Debug.LogError("vManager is empty - " + this);
        }
        if (vGoogleAnalyticsV3 == null)
        {
            Debug.LogError("vGoogleAnalyticsV3 is empty - " + this);
        }
    }

    #endregion

    #region public - 유니티 - 전송

    /// <summary>
    /// Asks the analytics component to send the hits it has queued.
    /// </summary>
    public void DispatchHits()
    {
        vGoogleAnalyticsV3.DispatchHits();
    }

    #endregion

    #region public - 반복 호출 - 컨트롤 로직

    /// <summary>
    /// Copies the installed app version label into bundleVersion before the session starts, so the
    /// session's hits carry that version.
    /// </summary>
    public void StartSession()
    {
        string lAppVersion = GamePatcher.main.aInstalledVersionInfo.vAppVersionLabel;
        vGoogleAnalyticsV3.bundleVersion = lAppVersion;

        vGoogleAnalyticsV3.StartSession();

        // The NewUser key is written before the event is logged and is never cleared here, so
        // NewSession is sent once per install as long as the stored prefs persist.
        if (!ZPlayerPrefs.HasKey(cNewUserPrefKey))
        {
            ZPlayerPrefs.SetInt(cNewUserPrefKey, 1);
            _LogEvent(vUserCategory, vUserNewSession, 1);
        }
    }

    public void LogDayCount()
    {
        _LogDayCount();
    }

    /// <summary>
    /// Sends a screen view hit directly, bypassing _LogEvent, so it gets neither the balance suffix
    /// nor the duplicate v01_ category.
    /// </summary>
    public void LogScreen(string pScreenName)
    {
        AppViewHitBuilder lAppViewHitBuilder = new AppViewHitBuilder();
        vGoogleAnalyticsV3.LogScreen(lAppViewHitBuilder.SetScreenName(pScreenName));
    }

    public void LogCharacterUsage(JumpCharacterSpec pCharacterSpec)
    {
        // The action is prefix, spec number, underscore, spec name, e.g. spec number 3 gives
        // CharacterUsage:3_ followed by the spec name.
        string lEventAction = vCharacterUsageActionPrefix + pCharacterSpec.aSpecNo + "_" + pCharacterSpec.aSpecName;
        _LogEvent(vCharacterUsageCategory, lEventAction, 1);
    }

    public void LogCharacterUnlock(JumpCharacterSpec pCharacterSpec)
    {
        // Rank 1 characters go to the CharacterUnlock category and prefix; every other rank goes
        // to CustomUnlock.
        string lEventCategory = pCharacterSpec.aCharacterRank == 1 ? vCharacterUnlockCategory : vCustomUnlockCategory;
        string lEventActionPrefix = pCharacterSpec.aCharacterRank == 1 ? vCharacterUnlockActionPrefix : vCustomUnlockActionPrefix;

        string lEventAction = lEventActionPrefix + pCharacterSpec.aSpecNo + "_" + pCharacterSpec.aSpecName;
        _LogEvent(lEventCategory, lEventAction, 1);

        // userdata 에서, 총 플이 시행횟수를 로그에 남겨줌.
        lEventAction = vUnlockTimingActionPrefix + pCharacterSpec.aSpecNo + "_" + pCharacterSpec.aSpecName;
        // Unlike most events here, the value is the user's total play count at the moment of the
        // unlock, not 1.
        _LogEvent(vUnlockTimingCategory, lEventAction, (int)GameManager.main.vUserData.aPlayCount);
    }

    public void LogHeight(int pHeight)
    {
        // The action names the play number and the value carries the height, e.g. play 12 with
        // height 850 sends Height:12 with value 850.
        if ((int)GameManager.main.vUserData.aPlayCount > vHeightLogPlayCountLimit)
        {
            return;
        }

        string lEventAction = vHeightActionPrefix + GameManager.main.vUserData.aPlayCount.ToString();
        _LogEvent(vHeightCategory, lEventAction, pHeight);
    }

    public void LogGameOverState(JumpPlayer.GameOverState pGameOverState)
    {
        // ToString on the enum gives the member name, so the action is GameOverState: followed by
        // that name.
        string lEventAction = vGameOverStateActionPrefix + pGameOverState.ToString();
        _LogEvent(vGameOverStateCategory, lEventAction, 1);
    }

    public void LogEvaluationStar(int pEvaluationStarCount)
    {
        // The star count is appended directly, e.g. 3 stars gives EvaluationStar:3.
        string lEventAction = vEvaluationStarActionPrefix + pEvaluationStarCount;
        _LogEvent(vEvaluationStarCategory, lEventAction, 1);
    }

    public void LogGoldReward(GameNetworkProtocol.GoldChangeType pGoldChangeType, int pGoldReward)
    {
        string lEventAction = vGoldRewardActionPrefix + pGoldChangeType.ToString();
        // The gold amount is the event value, so amounts can be summed per change type.
        _LogEvent(vGoldRewardCategory, lEventAction, pGoldReward);
    }

    public void LogPush()
    {
        string lEventAction = vPushActionPrefix;
        _LogEvent(vPushCategory, lEventAction, 1);
    }

    public void LogInGamePlayCount()
    {
        string lEventAction = vInGamePlayCountActionPrefix;
        // The action is the bare prefix; the in-game play count travels as the value.
        _LogEvent(vInGamePlayCountCategory, lEventAction, (int)GameManager.main.vUserData.aInGamePlayCount);
    }

    public void LogShopItem(JumpShopItemSpec pShopItemSpec)
    {
        string lEventAction = vShopItemActionPrefix + pShopItemSpec.aSpecNo + "_" + pShopItemSpec.aSpecName;
        _LogEvent(vShopItemCategory, lEventAction, 1);
    }

    public void LogMoreGameButtonEvent()
    {
        // With the default strings the action is MoreGameButton:_Event:, the same
        // prefix-underscore form that LogMoreGameButtonClick uses with a button name.
        string lEventAction = vMoreGameButtonActionPrefix + "_" + vMoreGameButtonEventPostfix;
        _LogEvent(vMoreGameButtonCategory, lEventAction, 1);
    }

    public void LogMoreGameButtonClick(LobbyControl.MoreGameButton pMoreGameButton)
    {
        string lEventAction = vMoreGameButtonActionPrefix + "_" + pMoreGameButton.ToString();
        _LogEvent(vMoreGameButtonCategory, lEventAction, 1);
    }

    public void LogMoreGameLinkEvent()
    {
        // No underscore here, so the defaults join to MoreGameLink:Event:.
        string lEventAction = vMoreGameLinkActionPrefix + vMoreGameLinkEventPostfix;
        _LogEvent(vMoreGameLinkCategory, lEventAction, 1);
    }

    public void LogMoreGameLinkClick(LobbyControl.MoreGameButton pMoreGameButton, int pMoreGameId)
    {
        // e.g. game id 12 gives MoreGameLink: plus the button name plus _12.
        string lEventAction = vMoreGameLinkActionPrefix + pMoreGameButton.ToString() + "_" + pMoreGameId.ToString();
        _LogEvent(vMoreGameLinkCategory, lEventAction, 1);
    }

    public void LogFaceBookFirstLogin()
    {
        // Each of the three FaceBook methods appends the in-game play count to its action,
        // recording how many games had been played at that point.
        string lEventAction = vFaceBookFirstLoginActionPrefix + "_" + GameManager.main.vUserData.aInGamePlayCount;
        _LogEvent(vFaceBookCategory, lEventAction, 1);
    }

    public void LogFaceBookFeedShare()
    {
        string lEventAction = vFaceBookFeedShareActionPrefix + "_" + GameManager.main.vUserData.aInGamePlayCount;
        _LogEvent(vFaceBookCategory, lEventAction, 1);
    }

    public void LogFaceBookAppInvite()
    {
        string lEventAction = vFaceBookAppInviteActionPrefix + "_" + GameManager.main.vUserData.aInGamePlayCount;
        _LogEvent(vFaceBookCategory, lEventAction, 1);
    }

    public void LogAttendanceReward()
    {
        // Appends the user's attendance day count, e.g. day 5 gives Reward_5.
        string lEventAction = vAttendanceRewardActionPrefix + "_" + GameManager.main.vUserData.aAttendanceDayCount;
        _LogEvent(vAttendanceCategory, lEventAction, 1);
    }

    public void LogAttendanceBanner()
    {
        string lEventAction = vAttendanceBannerClickActionPrefix;

        _LogEvent(vAttendanceCategory, lEventAction, 1);
    }

    public void LogAdmobInterstitialShow()
    {
        // The four AdMob methods send a fixed action with value 1; the category separates
        // interstitial from banner.
        string lEventAction = vAdMobInterstitialShowActionPrefix;
        _LogEvent(vAdMobInterstitialCategory, lEventAction, 1);
    }

    public void LogAdmobInterstitialClick()
    {
        string lEventAction = vAdMobInterstitialClickActionPrefix;
        _LogEvent(vAdMobInterstitialCategory, lEventAction, 1);
    }

    public void LogAdmobBannerShow()
    {
        string lEventAction = vAdMobBannerShowActionPrefix;
        _LogEvent(vAdMobBannerCategory, lEventAction, 1);
    }

    public void LogAdmobBannerClick()
    {
        string lEventAction = vAdMobBannerClickActionPrefix;
        _LogEvent(vAdMobBannerCategory, lEventAction, 1);
    }

    #endregion // ----- #region public - 반복 호출


    // ========================================================================================================================
    #region private - 이벤트 전송

    private void _LogEvent(string pEventCategory, string pEventName, long pValue)
    {
        // Only the action gets the balance suffix; the label keeps the plain event name, e.g.
        // Height:12 with balance 2 goes out as action Height:12_2 and label Height:12.
        string lEventAction = pEventName;
        if (GameConfig.get.aBalanceVariationSeed > 0)
        {
            lEventAction += "_" + GameManager.main.aBalanceNo;
        }
        string lEventLabel = pEventName;

        // Both hits carry the same action, label and value; the second differs only in its
        // category, which is prefixed with cActiveLogSet so those copies can be viewed on their
        // own.
        vGoogleAnalyticsV3.LogEvent(new EventHitBuilder().SetEventCategory(pEventCategory).SetEventAction(lEventAction).SetEventLabel(lEventLabel).SetEventValue(pValue));
        vGoogleAnalyticsV3.LogEvent(new EventHitBuilder().SetEventCategory(cActiveLogSet + pEventCategory).SetEventAction(lEventAction).SetEventLabel(lEventLabel).SetEventValue(pValue));
    }

    #endregion // ----- #region private - 이벤트 전송


    // ====================================================================================================
    #region private - GA 유틸 메소드

    private void _LogDayCount()
    {
        Debug.Log("[GA] aBalanceNo=" + GameManager.main.aBalanceNo);

        // Migration runs first so a count under the old key is moved to the new key before it is
        // read below.
        if (ZPlayerPrefs.HasKey(cDayCountPrefKey_Old))
        {
            _LogOldDayCount();
        }
        // With no saved date the batch runs; otherwise it is skipped when the saved date is today.
        if (ZPlayerPrefs.HasKey(cSessionDayPrefKey))
        {
            string lSessionDay = ZPlayerPrefs.GetString(cSessionDayPrefKey, DateTime.Now.ToString());
            // Saved in the invariant culture. A value that cannot be read counts as an earlier day,
            // so the batch is logged and the value saved again below.
            DateTime lLastSessionDateTime = GameUserData.ParsePrefDate(lSessionDay, DateTime.MinValue);

            // Compares calendar dates from DateTime.Now, so a session just after local midnight
            // counts as a new day.
            if (lLastSessionDateTime.Date == DateTime.Now.Date)
            {
                return;
            }
        }

        // Counter of day batches sent so far; at 30 nothing more is logged and the saved date is
        // left unchanged.
        int lDayCount = ZPlayerPrefs.GetInt(cDayCountPrefKey, 0, true);
        if (lDayCount >= cDayCountLimit)
        {
            return;
        }

        // Uses the count before incrementing, so the first batch sends LoginDay0.
        string lDayCountLoginLogText = vUserLoginActionPrefix + lDayCount;
        _LogEvent(vUserCategory, lDayCountLoginLogText, 1);

        string lDayCountPlayLogText = vDayCountPlayActionPrefix;
        Debug.Log("[GA] lDayCountPlayLogText=" + lDayCountPlayLogText);
        _LogEvent(vDayCountCategory, lDayCountPlayLogText, 1);

        // Count and date are saved only after the events are queued, e.g. a stored count of 4
        // sends LoginDay4 and saves 5 with today's date.
        lDayCount++;
        ZPlayerPrefs.SetInt(cDayCountPrefKey, lDayCount);
        ZPlayerPrefs.SetString(cSessionDayPrefKey, DateTime.Now.ToString(CultureInfo.InvariantCulture));


        // aPlayDay comes from the user data, separate from this counter; the login event always
        // uses it, and range events need it above zero.
        int lPlayDay = (int)GameManager.main.vUserData.aPlayDay;
        if (lDayCount > cDayCountLimit)
            return;
        _LogDayCount_Login(lPlayDay);

        if (lPlayDay <= 0)
            return;
        // e.g. play day 3 and count 5 send 4Day, then In_7, In_15 and In_30 events each ending
        // _5_Times.
        _LogDayCount_Remaining(lPlayDay, lDayCount);
    }
    /// <summary>
    /// Play day is zero-based, so 0 is logged as 1Day.
    /// </summary>
    private void _LogDayCount_Login(int pPlayDay)
    {
        string lDayCountLoginLogText = (pPlayDay + 1).ToString() + vDayCountLoginActionPostfix;
        Debug.Log("[GA] lLoginLogText=" + lDayCountLoginLogText);
        _LogEvent(vDayCountCategory, lDayCountLoginLogText, 1);
    }
    /// <summary>
    /// The three ranges are checked independently, not as else-if, so a play day below 7 falls in
    /// all three; play day 10 sends only the 15 and 30 events, and day 30 or more sends none.
    /// </summary>
    private void _LogDayCount_Remaining(int pPlayDay, int pDayCount)
    {
        if (pPlayDay < 7)
        {
            string lDayCountLoginLogText = vDayCountDayRangeCountActionPrefix_7 + pDayCount.ToString() + vDayCountDayRangeCountActionPostfix;
            Debug.Log("[GA] lDayRangeCountLogText=" + lDayCountLoginLogText);
            _LogEvent(vDayCountCategory, lDayCountLoginLogText, 1);
        }

        if (pPlayDay < 15)
        {
            string lDayCountLoginLogText = vDayCountDayRangeCountActionPrefix_15 + pDayCount.ToString() + vDayCountDayRangeCountActionPostfix;
            Debug.Log("[GA] lDayRangeCountLogText=" + lDayCountLoginLogText);
            _LogEvent(vDayCountCategory, lDayCountLoginLogText, 1);
        }

        if (pPlayDay < cDayCountLimit)
        {
            string lDayCountLoginLogText = vDayCountDayRangeCountActionPrefix_30 + pDayCount.ToString() + vDayCountDayRangeCountActionPostfix;
            Debug.Log("[GA] lDayRangeCountLogText=" + lDayCountLoginLogText);
            _LogEvent(vDayCountCategory, lDayCountLoginLogText, 1);
        }
    }

    /// <summary>
    /// Replays the retention events for each day the old counter recorded, with day i and count
    /// i+1, e.g. an old count of 3 sends 1Day to 3Day and range events for counts 1 to 3. Deleting
    /// the old key keeps the migration to a single run.
    /// </summary>
    private void _LogOldDayCount()
    {
        int lOldDayCount = ZPlayerPrefs.GetInt(cDayCountPrefKey_Old, 0, true);
        Debug.Log("[GA] _LogOldDayCount() lOldDayCount=" + lOldDayCount);

        ZPlayerPrefs.SetInt(cDayCountPrefKey, lOldDayCount);
        ZPlayerPrefs.DeleteKey(cDayCountPrefKey_Old);

        for (int i = 0; i < lOldDayCount; ++i)
        {
            _LogDayCount_Login(i);
            _LogDayCount_Remaining(i, i + 1);
        }
    }

    #endregion
}

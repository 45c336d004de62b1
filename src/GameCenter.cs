/*
 * Reports play-count achievements and the best-height score through an IGameCenter interface,
 * which Awake binds to the Google leaderboard component and wires to this class's result
 * callbacks. Each achievement has a play-count threshold. Reaching one stores a per-achievement
 * ZPlayerPrefs key, reports it, and raises a persisted updated flag until ResetAchievementUpdate
 * clears it. aNextAchievementPlayCount caches the next threshold to watch, so
 * UpdateAchievementStageCount can return early on most calls. After a successful sign-in every
 * stored achievement is reported again and the manager is told authentication succeeded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameCenter : MonoBehaviour
{
    // ========================================================================================================================
    #region inner class

    public enum Achievement
    {
        /// <summary>
        /// Loops cast indexes 0 to 7 to this enum and stop at the first threshold above the play
        /// count, so members must stay in ascending threshold order.
        /// </summary>
        Stage_1, Stage_5, Stage_10, Stage_30, Stage_50, Stage_100, Stage_300, Stage_500, // 스테이지
    }

    public enum Leaderboard
    {
        BestHeight, // 최고 기록
    }

    #endregion // ------

    #region instance vars

    /// <summary>
    /// Persisted copy of aIsAchievementUpdated, stored as 1 or 0.
    /// </summary>
    private static readonly string cIsAchievementUpdatedPrefKey = "IsAchievementUpdated";

    private static readonly string cAchievementHeightPrefKey = "Achievement.RecordOver_";
    /// <summary>
    /// Prefix for one key per earned achievement, e.g. Achievement.PlayCount_Stage_10; the key's
    /// presence marks it as earned.
    /// </summary>
    private static readonly string cAchievementPlayCountPrefKey = "Achievement.PlayCount_";


    public delegate void OnAuthenticateDelegate(bool pIsSuccess);
    public delegate void OnLoadingProcessDelegate(bool pIsSuccess);

    public delegate void OnReportProgressDelegate(bool pIsSuccess);
    public delegate void OnReportScoreDelegate(bool pIsSuccess);

    public GameManager vManager;
    public GoogleLeaderboard vGoogleLeaderboard;
    public AppleGameCenter vAppleGameCenter;

    public IGameCenter aInterface { get; private set; }

    public bool aIsAchievementUpdated { get; private set; } // 업적 업데이트 확인

    /// <summary>
    /// Int32.MaxValue means every achievement is earned, so no play count passes the early-return
    /// check.
    /// </summary>
    public int aNextAchievementPlayCount { get; private set; }

    public Dictionary<Achievement, int> aAchievementDict { get; private set; }

    private int mAchievementHeightCount;

    private int mAchievementPlayCountCount;


    public OnLoadingProcessDelegate OnLoadingProcess { get; set; }

    public int vBaseHeight = 500;
    public int vIntervalHeight = 100;

    #endregion // -----

    #region public - 오버라이드

    void Awake()
    {
        if (vManager == null)
        {
            Logger.LogError("vManager is empty - " + this);
        }
        if (vGoogleLeaderboard == null)
        {
            Logger.LogError("vGoogleLeaderboard is empty - " + this);
        }
        if (vAppleGameCenter == null)
        {
            Logger.LogError("vAppleGameCenter is empty - " + this);
        }

        // Binds the interface to the Google leaderboard component and points its three result
        // callbacks at this class's handlers.
        aInterface = vGoogleLeaderboard;
        aInterface.aOnAuthenticateDelegate = _OnAuthenticate;
        aInterface.aOnReportProgressDelegate = _OnReportProgress;
        aInterface.aOnReportScoreDelegate = _OnReportScore;

        aAchievementDict = new Dictionary<Achievement, int>();
        aAchievementDict.Add(Achievement.Stage_1, 1);
        aAchievementDict.Add(Achievement.Stage_5, 5);
        aAchievementDict.Add(Achievement.Stage_10, 10);
        aAchievementDict.Add(Achievement.Stage_30, 30);
        aAchievementDict.Add(Achievement.Stage_50, 50);
        aAchievementDict.Add(Achievement.Stage_100, 100);
        aAchievementDict.Add(Achievement.Stage_300, 300);
        aAchievementDict.Add(Achievement.Stage_500, 500);

        aNextAchievementPlayCount = Int32.MaxValue;

        mAchievementPlayCountCount = Enum.GetValues(typeof(Achievement)).Length;
        // Scans from the highest achievement down and stops at the first stored key, leaving the
        // threshold just above it: with Stage_10 stored it ends at 30, with none stored at 1, and
        // with Stage_500 stored it stays Int32.MaxValue.
        for (int i = mAchievementPlayCountCount - 1; i >= 0; --i)
        {
            string lAchievementName = ((Achievement)(i)).ToString();
            string lAchievementKey = cAchievementPlayCountPrefKey + lAchievementName;
            if (ZPlayerPrefs.HasKey(lAchievementKey))
            {
                break;
            }
            aNextAchievementPlayCount = aAchievementDict[(Achievement)(i)];
        }

        // Restores the flag from prefs, so it survives restarts until ResetAchievementUpdate.
        aIsAchievementUpdated = ZPlayerPrefs.GetInt(cIsAchievementUpdatedPrefKey, 0, true) == 1;
    }

    #endregion // ------

    #region public - 반복 호출

    /// <summary>
    /// Earns every unearned achievement whose threshold is at or below pPlayCount, then caches the
    /// next higher threshold. For example, play count 12 with Stage_10 unearned stores and reports
    /// Stage_10, then sets the next threshold to 30 and returns.
    /// </summary>
    public void UpdateAchievementStageCount(int pPlayCount)
    {
        // 다음 업적 달성수 보다, 적을 경우 패스
        if (pPlayCount < aNextAchievementPlayCount)
        {
            return;
        }

        // 업적 완료 체크
        for (int i = 0; i < mAchievementPlayCountCount; ++i)
        {
            int lClearStageCount = aAchievementDict[(Achievement)(i)];

            // 이번판 진행 총 횟수가 업적에서 설정한 진행 횟수보다 적을 경우, 다음 업적 달성수를 갱신함.
            if (pPlayCount < lClearStageCount)
            {
                aNextAchievementPlayCount = lClearStageCount;
                Logger.LogWarning("aNextAchievementPlayCount=" + aNextAchievementPlayCount);
                return;
            }

            string lAchievementKey = cAchievementPlayCountPrefKey + ((Achievement)(i)).ToString();
            if (ZPlayerPrefs.HasKey(lAchievementKey))
            {
                continue;
            }

            // 이미 업적 완료를 하였으면, 항목이 존재할 것이고, 진행 하지 않았더라면, 추가 시켜줌
            Logger.LogWarning("lAchievementKey=" + lAchievementKey);
            // The key is stored before the report is sent; RefreshAllAchievements re-sends stored
            // achievements after each successful sign-in.
            ZPlayerPrefs.SetString(lAchievementKey, lAchievementKey);

            aInterface.ReportAchievement((Achievement)(i));
            aIsAchievementUpdated = true;

            ZPlayerPrefs.SetInt(cIsAchievementUpdatedPrefKey, 1);
        }

        // Reached only when every threshold is at or below pPlayCount, so nothing remains to earn.
        aNextAchievementPlayCount = Int32.MaxValue;
        Logger.LogWarning("aNextAchievementPlayCount=" + aNextAchievementPlayCount);
    }

    /// <summary>
    /// Re-reports every achievement that has a stored key; _OnAuthenticate calls it after a
    /// successful sign-in.
    /// </summary>
    public void RefreshAllAchievements()
    {
        // 저장된 업적을 갱신 요청
        for (int i = 0; i < mAchievementPlayCountCount; ++i)
        {
            string lAchievementKey = cAchievementPlayCountPrefKey + ((Achievement)(i)).ToString();
            if (ZPlayerPrefs.HasKey(lAchievementKey))
            {
                aInterface.ReportAchievement((Achievement)(i));
            }
        }
    }

    public void UpdateBestHeight(int pBestHeight)
    {
        // Scores above the configured limit are dropped rather than clamped.
        if (pBestHeight > GameConfig.get.aBestHeightLimit) // 기획에서 등록 제한 건 높이
        {
            return;
        }

        aInterface.ReportScore(Leaderboard.BestHeight, pBestHeight);
    }

    public void ResetAchievementUpdate()
    {
        aIsAchievementUpdated = false;
        ZPlayerPrefs.SetInt(cIsAchievementUpdatedPrefKey, 0);
    }

    #endregion // ----- #region public - 반복 호출



    // ========================================================================================================================
    #region private - 게임센터 델리게이트



    // 게임센터 인증 결과
    private void _OnAuthenticate(bool pIsSuccess)
    {
        Logger.Log("_OnAuthenticate() pIsSuccess=" + pIsSuccess + " - " + this);

        // On success, stored achievements are re-sent before the manager is notified;
        // OnLoadingProcess, if set, is invoked for both outcomes.
        if (pIsSuccess)
        {
            RefreshAllAchievements();
            vManager.SetGameAuth();
        }

        if (OnLoadingProcess != null)
        {
            OnLoadingProcess(pIsSuccess);
        }
    }

    /// <summary>
    /// Progress and score results are only logged; nothing is retried.
    /// </summary>
    private void _OnReportProgress(bool pIsSuccess)
    {
        Logger.LogWarning("_OnReportProgress() pIsSuccess=" + pIsSuccess);
    }

    private void _OnReportScore(bool pIsSuccess)
    {
        Logger.LogWarning("_OnReportScore() pIsSuccess=" + pIsSuccess);
    }

    #endregion // -------

}

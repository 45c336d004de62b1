/*
 * Gates once-per-day Facebook actions by storing, under one key per action, the local calendar day
 * on which each last happened. Setters write a midnight date from PPFUtil. The GetAvailable checks
 * report true when the key holds the "FaceBookNone" fallback or any day other than today. Feed
 * sharing also keeps a full timestamp and a share count, and the count picks the reward tier.
 */
using System;
public class PPFFaceBook
{
    private static readonly string cFirstLogin = "FaceBookLogin";
    private static readonly string cDailyInviteGame = "FaceBookInviteGame";
    private static readonly string cDailyFeedShare = "FaceBookFeedShare";
    private static readonly string cDailyFeedShareTime = "FaceBookFeedShareServerTime";
    private static readonly string cFeedShareCount = "FaceBookFeedShareCount";
    private static readonly string cDailyRefreshToken = "FaceBookRefreshToken";
    private static readonly string cNone = "FaceBookNone";

    /// <summary>
    /// Used both as the first-login reward and as the reward for a feed share when the count is 0.
    /// </summary>
    private const int cRewardFaceBookFirstLogin = 2000;

    public PPFFaceBook()
    {
    }

    /* ------------------------------------------------------
          Setter
       ------------------------------------------------------ */

    public void SetFirstLogin()
    {
        ZPlayerPrefs.SetString(cFirstLogin, PPFUtil.NowLocalDay.ToString());
    }
    public void SetDailyInviteGame()
    {
        ZPlayerPrefs.SetString(cDailyInviteGame, PPFUtil.NowLocalDay.ToString());
    }
    public void SetDailyFeedShare()
    {
        ZPlayerPrefs.SetString(cDailyFeedShare, PPFUtil.NowLocalDay.ToString());
        // Availability depends on the day key. This second key keeps the full local time of the
        // share.
        ZPlayerPrefs.SetString(cDailyFeedShareTime, DateTime.Now.ToString());
    }
    public void SetDailyFeedShare(DateTime pDateTime)
    {
        // ConvertDay drops the time of day, so the stored day compares equal to NowLocalDay on the
        // same date.
        ZPlayerPrefs.SetString(cDailyFeedShare, PPFUtil.ConvertDay(pDateTime).ToString());
        ZPlayerPrefs.SetString(cDailyFeedShareTime, pDateTime.ToString());
    }
    public void SetFeedShareCount(int pCount)
    {
        ZPlayerPrefs.SetInt(cFeedShareCount, pCount);
    }
    public void SetDailyRefreshToken()
    {
        ZPlayerPrefs.SetString(cDailyRefreshToken, PPFUtil.NowLocalDay.ToString());
    }

    /* ------------------------------------------------------
          Getter
       ------------------------------------------------------ */

    // FirstLogin
    public bool GetAvailableFirstLogin()
    {
        string lFirstLogin = ZPlayerPrefs.GetString(cFirstLogin, cNone);
        // Only presence matters: once any day is stored this stays false, unlike the daily checks.
        return lFirstLogin.Equals(cNone);
    }
    public bool GetAvailableDailyInviteGame()
    {
        string lFirstLogin = ZPlayerPrefs.GetString(cDailyInviteGame, cNone);
        if(string.Compare(lFirstLogin, cNone) == 0){
            return true;
        }

        // Parse reads text written by DateTime.ToString, so both must run under cultures that
        // format dates alike.
        DateTime date = DateTime.Parse(lFirstLogin);
        // Both values are midnights, so they are equal only on the same local day. A day stored
        // yesterday makes the action available again.
        return PPFUtil.NowLocalDay.Equals(date) == false;
    }
    public bool GetAvailableDailyFeedShare()
    {
        string lFirstLogin = ZPlayerPrefs.GetString(cDailyFeedShare, cNone);
        if(string.Compare(lFirstLogin, cNone) == 0){
            return true;
        }

        DateTime date = DateTime.Parse(lFirstLogin);
        return PPFUtil.NowLocalDay.Equals(date) == false;
    }
    public DateTime GetFeedShareTimestamp()
    {
        // Returns the stored day at midnight, not the full time kept under the separate time key.
        // When nothing is stored it returns the default DateTime.
        string lFirstLogin = ZPlayerPrefs.GetString(cDailyFeedShare, cNone);
        if(string.Compare(lFirstLogin, cNone) == 0){
            return new DateTime();
        }
        return DateTime.Parse(lFirstLogin);
    }

    public TimeSpan GetFeedShareRemainTimeStamp()
    {
        string lFirstLogin = ZPlayerPrefs.GetString(cDailyFeedShare, cNone);
        if(string.Compare(lFirstLogin, cNone) == 0){
            return new TimeSpan();
        }
        DateTime preFeedShareTime = DateTime.Parse(lFirstLogin);
        // Truncates to the stored day and adds one day to reach the next local midnight. For
        // example, with now at 21:30 on that day the result is 2 h 30 min, and after that midnight
        // it turns negative.
        preFeedShareTime = new DateTime(preFeedShareTime.Year, preFeedShareTime.Month, preFeedShareTime.Day);
        preFeedShareTime = preFeedShareTime.AddDays(+1);
        return preFeedShareTime - DateTime.UtcNow.ToLocalTime();
    }
    public int GetFeedShareCount()
    {
        return ZPlayerPrefs.GetInt(cFeedShareCount, 0, true);
    }

    public int GetFeedShareReward()
    {
        int lReward = 0;
        // A count of 0 pays 2000 and 1 pays 1000. A count of 2 or more, or any negative count,
        // pays 500.
        switch (GetFeedShareCount())
        {
            case 0:
                lReward = cRewardFaceBookFirstLogin;
                break;
            case 1:
                lReward = 1000;
                break;
            default:
                lReward = 500;
                break;
        }
        return lReward;
    }
    public int GetFirstLoginReward()
    {
        return cRewardFaceBookFirstLogin;
    }

    public bool GetAvailableDailyRefreshToken()
    {
        string lDailyRefreshToken = ZPlayerPrefs.GetString(cDailyRefreshToken, cNone);
        if (string.Compare(lDailyRefreshToken, cNone) == 0)
        {
            return true;
        }

        DateTime date = DateTime.Parse(lDailyRefreshToken);
        return PPFUtil.NowLocalDay.Equals(date) == false;
    }
}

// Stand-in for the Google Play games service (sign-in, achievements, leaderboard), not rebuilt:
// signs in at Start, reports by printing, and answers every delegate with success.
using UnityEngine;

public class GoogleLeaderboard : MonoBehaviour, IGameCenter
{
    public GameCenter.OnAuthenticateDelegate aOnAuthenticateDelegate { get; set; }
    public GameCenter.OnReportProgressDelegate aOnReportProgressDelegate { get; set; }
    public GameCenter.OnReportScoreDelegate aOnReportScoreDelegate { get; set; }

    void Start()
    {
        Debug.Log("[GooglePlayGames] signed in");
        aOnAuthenticateDelegate(true);
    }

    public void ReportAchievement(GameCenter.Achievement pAchievement)
    {
        Debug.Log("[GooglePlayGames] achievement " + pAchievement);
        aOnReportProgressDelegate(true);
    }

    public void ReportScore(GameCenter.Leaderboard pLeaderboard, int pScore)
    {
        Debug.Log("[GooglePlayGames] score " + pLeaderboard + " " + pScore);
        aOnReportScoreDelegate(true);
    }
}

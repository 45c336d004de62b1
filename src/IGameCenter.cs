/// <summary>
/// Reports achievements and leaderboard scores, and holds settable callbacks for authentication,
/// progress reports and score reports.
/// </summary>
public interface IGameCenter
{
	GameCenter.OnAuthenticateDelegate aOnAuthenticateDelegate { get; set; }
	GameCenter.OnReportProgressDelegate aOnReportProgressDelegate { get; set; }
	GameCenter.OnReportScoreDelegate aOnReportScoreDelegate { get; set; }

	void ReportAchievement(GameCenter.Achievement pAchievement);
	void ReportScore(GameCenter.Leaderboard pLeaderboard, int pScore);
}

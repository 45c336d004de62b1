/// <summary>
/// 랭킹 한 줄 (등수와 이름).
/// </summary>
public class GameRankingData
{
	public int aRanking;

	public string aUserName;
}

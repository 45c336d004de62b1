/// <summary>
/// 랭킹 테이블: 플레이어의 등급과 그 등급 안의 데이터.
/// </summary>
public class GameRankingDataTable
{
	public int aGrade;

	public GameRankingData aPlayerData;

	public GameRankingDataTable()
	{
		aPlayerData = new GameRankingData();
	}
}

/// <summary>
/// 게임 랭킹 기록.
/// </summary>
public class GameRankingRecord
{
	public int aBestHeight;

	public int aSkill1Count;

	public int aSkill2Count;
}

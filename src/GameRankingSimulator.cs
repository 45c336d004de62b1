using UnityEngine;
using System;

/// <summary>
/// 랭킹 시뮬레이터. The player starts at the last rank of the last grade and moves up one rank a
/// play hour, up to rank 1 of grade 1.
/// </summary>
public class GameRankingSimulator : MonoBehaviour
{
	private GameUserData mUserData;

	public void LoadTable(GameUserData pUserData)
	{
		mUserData = pUserData;
	}

	public void UpdateDataTable(int pPlayHours, GameRankingDataTable pDataTable)
	{
		int lDataCount = GameConfig.get.aGameRankingDataCount;
		// Position counted from the top: grade count * data count is the last one.
		int lTotalRanking = Math.Max(1, GameConfig.get.aGameRankingGradeCount * lDataCount - pPlayHours);

		pDataTable.aGrade = (lTotalRanking - 1) / lDataCount + 1;
		pDataTable.aPlayerData.aRanking = (lTotalRanking - 1) % lDataCount + 1;
		pDataTable.aPlayerData.aUserName = mUserData.aDisplayName;
	}
}

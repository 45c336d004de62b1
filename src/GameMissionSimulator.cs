using System;
using System.Collections.Generic;

/// <summary>
/// 일일 미션 시뮬레이터: picks the mission targets.
/// </summary>
public class GameMissionSimulator
{
	#region static

	private static GameMissionSimulator sInstance = null;

	public static GameMissionSimulator get
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new GameMissionSimulator();
			}
			return sInstance;
		}
	}

	#endregion

	private Random mRandom = new Random();

	/// <summary>
	/// 하루 스테이지 수
	/// </summary>
	public int aStageDayCount
	{
		get { return 3; }
	}

	/// <summary>
	/// 이번 게임은 미션 제외
	/// </summary>
	public bool aSkipMission { get; set; }

	public void Reset()
	{
		aSkipMission = false;
	}

	/// <summary>
	/// Picks at random a target not cleared yet, one above the best height when there is one, and
	/// stores it in the user data.
	/// </summary>
	public void GetRandomMissionTarget(int pBestHeight, int pStage)
	{
		GameUserData lUserData = GameManager.main.vUserData;
		int[] lHeights = GameConfig.get.aMissionTargetHeights;

		List<int> lTargets = new List<int>();
		List<int> lHigherTargets = new List<int>();
		for (int lIdx = 0; lIdx < lHeights.Length; lIdx++)
		{
			if (lUserData.aMissionRecord.aMissionTargetCleared.Contains(lIdx))
			{
				continue;
			}

			lTargets.Add(lIdx);
			if (lHeights[lIdx] > pBestHeight)
			{
				lHigherTargets.Add(lIdx);
			}
		}

		// GameConfig holds more targets than the cleared list keeps (aStageDayCount * 2), so one is
		// always left.
		List<int> lPicks = (lHigherTargets.Count > 0) ? lHigherTargets : lTargets;
		lUserData.SetMissionTarget(lPicks[mRandom.Next(lPicks.Count)]);
	}
}

using System;
using System.Collections.Generic;

/// <summary>
/// 일일 미션 기록.
/// </summary>
public class MissionRecord
{
	public DateTime aMissionDate;

	public EncryptInt aMissionStage = new EncryptInt();

	/// <summary>
	/// GameConfig.aMissionTargetHeights 인덱스
	/// </summary>
	public int aMissionTargetIndex;

	/// <summary>
	/// 클리어한 타겟 인덱스들
	/// </summary>
	public List<int> aMissionTargetCleared;

	/// <summary>
	/// 오늘 스테이지를 모두 클리어 (stage past the day's stage count)
	/// </summary>
	public bool aIsMissionAllClear
	{
		get { return (int)aMissionStage > GameMissionSimulator.get.aStageDayCount; }
	}

	public MissionRecord()
	{
		aMissionTargetCleared = new List<int>();
	}
}

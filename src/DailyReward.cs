/// <summary>
/// 출석 보상.
/// </summary>
public class DailyReward
{
	/// <summary>
	/// 한 출석 이벤트의 최대 출석일
	/// </summary>
	public static int sMaxDayCount = 7;
}

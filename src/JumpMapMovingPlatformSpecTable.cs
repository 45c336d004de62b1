/// <summary>
/// 움직이는 발판 스펙 테이블. Keeps the active balance number; its data's readers (the play code) are not
/// in this project.
/// </summary>
public class JumpMapMovingPlatformSpecTable
{
	private static JumpMapMovingPlatformSpecTable sInstance = null;

	public static JumpMapMovingPlatformSpecTable get
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new JumpMapMovingPlatformSpecTable();
			}
			return sInstance;
		}
	}

	public int aBalanceNo { get; private set; }

	public void LoadBalance(int pBalanceNo)
	{
		aBalanceNo = pBalanceNo;
	}
}

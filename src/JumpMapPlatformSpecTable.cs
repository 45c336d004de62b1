/// <summary>
/// 발판 스펙 테이블. Keeps the active balance number; its data's readers (the play code) are not
/// in this project.
/// </summary>
public class JumpMapPlatformSpecTable
{
	private static JumpMapPlatformSpecTable sInstance = null;

	public static JumpMapPlatformSpecTable get
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new JumpMapPlatformSpecTable();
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

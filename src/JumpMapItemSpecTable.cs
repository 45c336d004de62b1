/// <summary>
/// 아이템 스펙 테이블. Keeps the active balance number; its data's readers (the play code) are not
/// in this project.
/// </summary>
public class JumpMapItemSpecTable
{
	private static JumpMapItemSpecTable sInstance = null;

	public static JumpMapItemSpecTable get
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new JumpMapItemSpecTable();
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

/// <summary>
/// 스킬 스펙 테이블. Keeps the active balance number; its data's readers (the play code) are not
/// in this project.
/// </summary>
public class JumpSkillSpecTable
{
	private static JumpSkillSpecTable sInstance = null;

	public static JumpSkillSpecTable get
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new JumpSkillSpecTable();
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

/// <summary>
/// 상점 아이템 스펙.
/// </summary>
public class JumpShopItemSpec
{
	public int aSpecNo;

	public string aSpecName;
}

/// <summary>
/// 캐릭터 스펙. Spec no = type * 1000 + rank.
/// </summary>
public class JumpCharacterSpec
{
	public int aSpecNo;

	public string aSpecName;

	/// <summary>
	/// 캐릭터 종류 (aSpecNo / 1000)
	/// </summary>
	public int aCharacterType;

	/// <summary>
	/// 캐릭터 등급 (1 or 2)
	/// </summary>
	public int aCharacterRank;

	/// <summary>
	/// 골드 가격 (0 = 골드로 살 수 없음)
	/// </summary>
	public int aGoldPrice;

	/// <summary>
	/// 스토어 상품 키 (없으면 빈 문자열)
	/// </summary>
	public string aAOSProductKey;

	public JumpCharacterSpec(int pSpecNo, string pSpecName, int pGoldPrice, string pAOSProductKey)
	{
		aSpecNo = pSpecNo;
		aSpecName = pSpecName;
		aCharacterType = pSpecNo / 1000;
		aCharacterRank = pSpecNo % 1000;
		aGoldPrice = pGoldPrice;
		aAOSProductKey = pAOSProductKey;
	}
}

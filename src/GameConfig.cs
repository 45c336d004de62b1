using System;

/// <summary>
/// 게임 설정 값. One instance, its values set as field initialisers; the host and tests may
/// overwrite aServerAddress.
/// </summary>
public class GameConfig
{
	#region static

	private static GameConfig sInstance = null;

	public static GameConfig get
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new GameConfig();
			}
			return sInstance;
		}
	}

	#endregion

	#region network

	/// <summary>
	/// 게임 서버 주소 (끝에 '/')
	/// </summary>
	public string aServerAddress = "http://127.0.0.1:8400/";

	public int aNetworkTimeoutMilliseconds = 2000;

	#endregion

	#region balance

	public string aBalanceVersion = "1.0";

	/// <summary>
	/// 로그인 밸런스 번호 = GSN % aBalanceVariationSeed
	/// </summary>
	public int aBalanceVariationSeed = 2;

	public int aDefaultBalanceNo = 0;

	#endregion

	#region game

	public string[] aGivenCharacterSpecNames = { "DefaultPlayerCharacter" };

	public string aUserDisplayNameDefaultKey = "UserDisplayName_Default";

	public int aStartGold = 500;

	public int aBestHeightLimit = 10000;

	public string aContinueProductName = "continue";

	/// <summary>
	/// 이 플레이 횟수부터 전면 광고를 보여 줌
	/// </summary>
	public int aInterstitialPlayCount = 3;

	/// <summary>
	/// 미션 목표 높이 (미션 타겟 인덱스가 가리킴)
	/// </summary>
	public int[] aMissionTargetHeights = { 50, 100, 150, 200, 300, 400, 500, 700 };

	/// <summary>
	/// 랭킹 등급 수 (1이 최상위) / 등급마다 등수 수
	/// </summary>
	public int aGameRankingGradeCount = 30;

	public int aGameRankingDataCount = 100;

	#endregion

	#region links

	public string aVelrovoAndroidMoreGameUrl = "https://example.com/moregames";

	public string aCoolingOffDetailUrl = "https://example.com/coolingoff";

	#endregion

	public int GetTotalRanking(int pGrade, int pRanking)
	{
		return (pGrade - 1) * aGameRankingDataCount + pRanking;
	}
}

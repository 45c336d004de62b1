/// <summary>
/// 게임 서버 프로토콜의 응답 델리게이트와 요청 값 종류.
/// </summary>
public class GameNetworkProtocol
{
	/// <summary>
	/// pError: null on success, else the server's numeric code ("-1": no answer or not connected).
	/// pResult: the answer as Dictionary&lt;string, object&gt;.
	/// </summary>
	public delegate void OnOnlineResponseDelegate(string pError, object pResult);

	/// <summary>
	/// Sent by Request_Online_Login: the server makes a guest account (1) or an online one (2).
	/// </summary>
	public enum AccountLinkType
	{
		FJVelrovo,
		FaceBook
	}

	public enum CharacterUnlockType
	{
		Gold,
		IAB
	}

	public enum CharacterChangeType
	{
		Unlock
	}

	public enum PlayEndType
	{
		GameOver
	}

	/// <summary>
	/// GameUserData.ChangeGold keeps the first six on the device; any other kind is recorded by the
	/// server (Request_RecordGold), whose total then replaces the local gold.
	/// </summary>
	public enum GoldChangeType
	{
		PlayReward,
		GradeUpReward,
		FaceBookFirstLogin,
		FaceBookFeedShare,
		CharacterUnlock,
		AttendanceReward,
		EventReward
	}
}

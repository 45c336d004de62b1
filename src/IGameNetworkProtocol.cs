/*
 * Contract for the online service layer: connection control, then one Request_ method per server
 * call. Every Request_ method returns void and takes a
 * GameNetworkProtocol.OnOnlineResponseDelegate, so its result comes back through that callback.
 * The aOnOnlineResponseDelegate property holds a callback apart from the per-call ones. The System
 * using is there for DateTime, which most requests take as a log time.
 */
using System;

public interface IGameNetworkProtocol
{
	// Transport //
	bool aIsConnected { get; }
	void InitNetwork();
	/// <summary>
	/// Takes a flag for whether the server is online, kept separate from aIsConnected, which
	/// reports the transport state.
	/// </summary>
	void SetServerStatus(bool pIsServerOnline);
	/// <summary>
	/// Takes an identifier text and a tag string; the same tag parameter recurs on many requests
	/// below.
	/// </summary>
	void ConnectNetwork(string pUsnText, string pTag);
	void DisconnectNetwork();

	// Commmunicate //
	GameNetworkProtocol.OnOnlineResponseDelegate aOnOnlineResponseDelegate { get; set; }

	/// <summary>
	/// Sends auth key, platform, language and publisher strings, and unlike the login call it takes
	/// no tag.
	/// </summary>
	void Request_MemberInfo(
		string pAuthKey,
		string pPlatform,
		string pLanguage,
		string pPublisher,
		GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate
	);
	void Request_Check_Alive(GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate);
	/// <summary>
	/// The account type is passed as a plain int rather than an enum.
	/// </summary>
	void Request_Online_Login(
		string pBribevelLoginId,
		int pAccountType,
		string pTag,
		GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate
	);
	void Request_GameUserInfo(GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate);

	void Request_Change_Nickname(
		string pNickname,
		DateTime pLogTime,
		string pTag,
		GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate
	);

	/// <summary>
	/// Passes the whole GameUserData and PPFFaceBook objects along with the app version as an int.
	/// </summary>
	void Request_Account_Mapping(
		GameUserData pUserData,
		int pAppVersion,
		PPFFaceBook pPPFFaceBook,
		string pTag,
		GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate
	);

	void Request_Current_Character(
		int pCharSelection,
		GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate
	);

	/// <summary>
	/// Heights, skill counts, ranking and gold are ints; the end reason uses the PlayEndType enum
	/// nested in GameNetworkProtocol.
	/// </summary>
	void Request_RecordPlay(
		DateTime pLogTime,
		DateTime pStartTime,
		int pPlayCharacterCode,
		int pRecordHeight,
		int pBestHeight,
		int pSkillACount,
		int pSkillBCount,
		int pTotalRanking,
		int pRewardGold,
		int pFinalGold,
		GameNetworkProtocol.PlayEndType pPlayEndType,
		string pTag,
		GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate
	);

	void Request_RecordGrade(
		int pGrade,
		int pRewardGold,
		DateTime pLogTime,
		GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate
	);

	/// <summary>
	/// The gold change is an int paired with a GoldChangeType that gives its reason.
	/// </summary>
	void Request_RecordGold(
		DateTime pLogTime,
		int pChangeGold,
		GameNetworkProtocol.GoldChangeType pGoldChangeType,
		string pTag,
		GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate
	);

	void Request_FaceBook_FirstLogin(
		int pChangeGold,
		DateTime pLogTime,
		string pTag,
		GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate
	);

	/// <summary>
	/// Carries the share count and the time of the feed share, separate from the log time.
	/// </summary>
	void Request_FaceBook_FeedShare(
		int pChangeGold,
		int pShareCount,
		DateTime pFeedShareTimeStamp,
		DateTime pLogTime,
		string pTag,
		GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate
	);

	/// <summary>
	/// Besides the gold change and unlock type, this carries purchase data as strings: receipt,
	/// product name, receipt type and restore.
	/// </summary>
	void Request_RecordCharacter(
		DateTime pLogTime,
		int pChangeCharacter,
		GameNetworkProtocol.CharacterChangeType pCharacterChangeType,
		int pChangeGold,
		int pFinalGold,
		int pChangeCharacterSpecNo,
		GameNetworkProtocol.CharacterUnlockType pCharacterUnlockType,
		string pReceipt,
		string pProductName,
		string pReceiptType,
		string pRestore,
		string pTag,
		GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate
	);

	/// <summary>
	/// Sends a snapshot of the player's counters; the FaceBook login state is an int, not a bool.
	/// </summary>
	void Request_SyncPlayer(
		int pCurrentGold,
		int pPlayCount,
		int pGrade,
		int pBestHeight,
		int pFirstSkillCount,
		int pSecondSkillCount,
		int pFaceBookLogin,
		int pFaceBookFeedCount,
		DateTime pFaceBookFeedTime,
		DateTime pLogTime,
		GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate
	);

	void Request_Attendance(
		int pAttendanceNo,
		int pDayCount,
		int pRewardGold,
		DateTime pLogTime,
		GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate
	);

	/// <summary>
	/// Takes the height along with receipt, product name and receipt type strings.
	/// </summary>
	void Request_Continue(
		int pHeight,
		string pReceipt,
		string pProductName,
		string pReceiptType,
		DateTime pLogTime,
		GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate
	);
}

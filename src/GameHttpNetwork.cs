/*
 * Sends each game request to the server as a blocking HTTP POST and hands the parsed answer to the
 * caller's delegate before returning. Every Request_ method puts its parameters in a dictionary
 * and calls _Request. _Request takes the request name from the calling method, adds the USN and
 * SESSION kept from the last login, and posts the values as JSON to the configured server address
 * plus that name. It then turns the JSON answer into dictionaries, lists and plain values. Until
 * Request_Check_Alive gets an answer, aIsConnected stays false and every other request fails at
 * once with "-1"; Request_Online_Login stores the session and DisconnectNetwork clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading;

/// <summary>
/// 게임 서버 HTTP 프로토콜. Each request POSTs its values as one JSON object to the server address +
/// the request's name and blocks until the answer (or the time-out), so its delegate runs within
/// the call. The answer is a JSON object: the result, or {"ERROR": code}.
/// </summary>
public class GameHttpNetwork : MonoBehaviour, IGameNetworkProtocol
{
	// ====================================================================================================
	#region instance vars

	public GameObject vIndicator;

	/// <summary>
	/// The code delegates get when no usable answer exists: not connected, an exception, the
	/// time-out, or an answer that is not a JSON object.
	/// </summary>
	private const string cNoAnswerError = "-1";

	/// <summary>
	/// One client shared by every instance; each send passes its own time-out token instead of
	/// setting the client's Timeout.
	/// </summary>
	private static readonly HttpClient sHttpClient = new HttpClient();

	/// <summary>
	/// Set by ConnectNetwork from the login answer and cleared by DisconnectNetwork; _Request sends
	/// both with every request, as null before a login.
	/// </summary>
	private string mUsn;

	private string mSession;

	/// <summary>
	/// Starts false; while it is false, _Request answers "-1" to every request except
	/// Request_Check_Alive.
	/// </summary>
	public bool aIsConnected { get; private set; }

	public GameNetworkProtocol.OnOnlineResponseDelegate aOnOnlineResponseDelegate { get; set; }

	#endregion



	// ====================================================================================================
	#region Transport

	/// <summary>
	/// Checks the server at start; in airplane mode the game stays disconnected, as turning it on leaves it.
	/// </summary>
	public void InitNetwork()
	{
		// Returning here leaves aIsConnected false, so later requests fail with "-1" without
		// touching the network.
		if (GameManager.main.aIsAirplaneModeOn)
			return;

		Request_Check_Alive(delegate(string pError, object pResult)
		{
			// Request_Check_Alive already sets the status on success; this callback also sets it
			// false when the check fails.
			SetServerStatus(string.IsNullOrEmpty(pError));
		});
	}

	public void SetServerStatus(bool pIsServerOnline)
	{
		aIsConnected = pIsServerOnline;
	}

	public void ConnectNetwork(string pUsnText, string pTag)
	{
		mUsn = pUsnText;
		mSession = pTag;
	}

	public void DisconnectNetwork()
	{
		mUsn = null;
		mSession = null;
		SetServerStatus(false);
	}

	public void SetIndicator()
	{
		if (vIndicator != null)
			vIndicator.SetActive(true);
	}

	public void ResetIndicator()
	{
		if (vIndicator != null)
			vIndicator.SetActive(false);
	}

	#endregion



	// ====================================================================================================
	#region Commmunicate

	public void Request_MemberInfo(string pAuthKey, string pPlatform, string pLanguage, string pPublisher, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		_Request(pResponseDelegate, new Dictionary<string, object> { { "AUTH_KEY", pAuthKey }, { "PLATFORM", pPlatform }, { "LANGUAGE", pLanguage }, { "PUBLISHER", pPublisher } });
	}

	/// <summary>
	/// The only request sent while not connected; an answer sets the server online.
	/// </summary>
	public void Request_Check_Alive(GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		// The alive check sends only the USN and SESSION that _Request adds to this empty
		// dictionary.
		_Request(delegate(string pError, object pResult)
		{
			if (string.IsNullOrEmpty(pError))
				SetServerStatus(true);
			pResponseDelegate(pError, pResult);
		}, new Dictionary<string, object>());
	}

	/// <summary>
	/// Keeps the session the login answers (USN, SESSION) for the requests that follow.
	/// </summary>
	public void Request_Online_Login(string pBribevelLoginId, int pAccountType, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		_Request(delegate(string pError, object pResult)
		{
			if (string.IsNullOrEmpty(pError))
			{
				Dictionary<string, object> lResult = (Dictionary<string, object>)pResult;
				// USN is read with ToString because a JSON number arrives as a long; SESSION is
				// cast, so the server must answer it as a JSON string.
				ConnectNetwork(lResult["USN"].ToString(), (string)lResult["SESSION"]);
			}
			// The caller's delegate runs after the session is stored, so any request it makes
			// already carries the new USN and SESSION.
			pResponseDelegate(pError, pResult);
		}, new Dictionary<string, object> { { "BRIBEVEL_LOGIN_ID", pBribevelLoginId }, { "ACCOUNT_TYPE", pAccountType }, { "TAG", pTag } });
	}

	public void Request_GameUserInfo(GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		_Request(pResponseDelegate, new Dictionary<string, object>());
	}

	public void Request_Change_Nickname(string pNickname, DateTime pLogTime, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		_Request(pResponseDelegate, new Dictionary<string, object> { { "NICKNAME", pNickname }, { "LOG_TIME", pLogTime }, { "TAG", pTag } });
	}

	/// <summary>
	/// Sends the local data, or the old save's values while it waits for migration.
	/// </summary>
	public void Request_Account_Mapping(GameUserData pUserData, int pAppVersion, PPFFaceBook pPPFFaceBook, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		// NeedMigration is read once and picks the source of all game values together: either each
		// comes from the aMigration fields or each from the current data. GAME_VERSION, the
		// Facebook fields and TAG are the same either way; FACEBOOK_LOGIN is 1 once the
		// first-login reward is taken and 0 while it is still open, the form
		// GameFaceBook.SetServerData reads back.
		bool lMigration = pUserData.NeedMigration();
		_Request(pResponseDelegate, new Dictionary<string, object>
		{
			{ "NICKNAME", lMigration ? pUserData.aMigrationDisplayName : pUserData.aDisplayName },
			{ "GRADE", lMigration ? pUserData.aMigrationGrade : (int)pUserData.aGrade },
			{ "GOLD", lMigration ? pUserData.aMigrationGold : (int)pUserData.aGold },
			{ "CHAR_SELECTION", lMigration ? pUserData.aMigrationCharSpecNo : pUserData.aPlayerCharacterSpec.aSpecNo },
			{ "CHAR_STATE", lMigration ? pUserData.aMigrationcharSpecList : pUserData.EncodeCharacterSpecList(pUserData.aCharacterSpecList) },
			{ "PLAY_COUNT", lMigration ? pUserData.aMigrationPlayCount : (int)pUserData.aPlayCount },
			{ "BEST_HEIGHT", lMigration ? pUserData.aMigrationBestHeight : pUserData.aPlayerRecord.aBestHeight },
			{ "FIRST_SKILL_COUNT", lMigration ? pUserData.aMigrationFirstSkillCount : pUserData.aPlayerRecord.aSkill1Count },
			{ "SECOND_SKILL_COUNT", lMigration ? pUserData.aMigrationSecondSkillCount : pUserData.aPlayerRecord.aSkill2Count },
			{ "REG_DATE", lMigration ? pUserData.aMigrationStartDay : pUserData.aStartDay },
			{ "GAME_VERSION", pAppVersion },
			{ "FACEBOOK_LOGIN", pPPFFaceBook.GetAvailableFirstLogin() ? 0 : 1 },
			{ "FACEBOOK_FEED_COUNT", pPPFFaceBook.GetFeedShareCount() },
			{ "FACEBOOK_FEED_TIME", pPPFFaceBook.GetFeedShareTimestamp() },
			{ "TAG", pTag }
		});
	}

	public void Request_Current_Character(int pCharSelection, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		_Request(pResponseDelegate, new Dictionary<string, object> { { "CHAR_SELECTION", pCharSelection } });
	}

	public void Request_RecordPlay(DateTime pLogTime, DateTime pStartTime, int pPlayCharacterCode, int pRecordHeight, int pBestHeight, int pSkillACount, int pSkillBCount, int pTotalRanking, int pRewardGold, int pFinalGold, GameNetworkProtocol.PlayEndType pPlayEndType, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		// Enum arguments such as pPlayEndType are sent as their names through ToString;
		// System.Text.Json writes DateTime values as ISO 8601 strings.
		_Request(pResponseDelegate, new Dictionary<string, object>
		{
			{ "LOG_TIME", pLogTime }, { "START_TIME", pStartTime }, { "PLAY_CHARACTER", pPlayCharacterCode }, { "RECORD_HEIGHT", pRecordHeight },
			{ "BEST_HEIGHT", pBestHeight }, { "SKILL_A_COUNT", pSkillACount }, { "SKILL_B_COUNT", pSkillBCount }, { "TOTAL_RANKING", pTotalRanking },
			{ "REWARD_GOLD", pRewardGold }, { "GOLD", pFinalGold }, { "PLAY_END_TYPE", pPlayEndType.ToString() }, { "TAG", pTag }
		});
	}

	public void Request_RecordGrade(int pGrade, int pRewardGold, DateTime pLogTime, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		_Request(pResponseDelegate, new Dictionary<string, object> { { "GRADE", pGrade }, { "CHANGE_GOLD", pRewardGold }, { "LOG_TIME", pLogTime } });
	}

	public void Request_RecordGold(DateTime pLogTime, int pChangeGold, GameNetworkProtocol.GoldChangeType pGoldChangeType, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		_Request(pResponseDelegate, new Dictionary<string, object> { { "LOG_TIME", pLogTime }, { "CHANGE_GOLD", pChangeGold }, { "GOLD_CHANGE_TYPE", pGoldChangeType.ToString() }, { "TAG", pTag } });
	}

	public void Request_FaceBook_FirstLogin(int pChangeGold, DateTime pLogTime, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		_Request(pResponseDelegate, new Dictionary<string, object> { { "CHANGE_GOLD", pChangeGold }, { "LOG_TIME", pLogTime }, { "TAG", pTag } });
	}

	public void Request_FaceBook_FeedShare(int pChangeGold, int pShareCount, DateTime pFeedShareTimeStamp, DateTime pLogTime, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		_Request(pResponseDelegate, new Dictionary<string, object>
		{
			{ "CHANGE_GOLD", pChangeGold }, { "FACEBOOK_FEED_COUNT", pShareCount }, { "FACEBOOK_FEED_TIME", pFeedShareTimeStamp }, { "LOG_TIME", pLogTime }, { "TAG", pTag }
		});
	}

	public void Request_RecordCharacter(DateTime pLogTime, int pChangeCharacter, GameNetworkProtocol.CharacterChangeType pCharacterChangeType, int pChangeGold, int pFinalGold, int pChangeCharacterSpecNo, GameNetworkProtocol.CharacterUnlockType pCharacterUnlockType, string pReceipt, string pProductName, string pReceiptType, string pRestore, string pTag, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		_Request(pResponseDelegate, new Dictionary<string, object>
		{
			{ "LOG_TIME", pLogTime }, { "CHANGE_CHARACTER", pChangeCharacter }, { "CHANGE_TYPE", pCharacterChangeType.ToString() }, { "CHANGE_GOLD", pChangeGold },
			{ "GOLD", pFinalGold }, { "CHANGE_CHARACTER_SPEC_NO", pChangeCharacterSpecNo }, { "UNLOCK_TYPE", pCharacterUnlockType.ToString() },
			{ "RECEIPT", pReceipt }, { "PRODUCT_NAME", pProductName }, { "RECEIPT_TYPE", pReceiptType }, { "RESTORE", pRestore }, { "TAG", pTag }
		});
	}

	public void Request_SyncPlayer(int pCurrentGold, int pPlayCount, int pGrade, int pBestHeight, int pFirstSkillCount, int pSecondSkillCount, int pFaceBookLogin, int pFaceBookFeedCount, DateTime pFaceBookFeedTime, DateTime pLogTime, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		_Request(pResponseDelegate, new Dictionary<string, object>
		{
			{ "GOLD", pCurrentGold }, { "PLAY_COUNT", pPlayCount }, { "GRADE", pGrade }, { "BEST_HEIGHT", pBestHeight },
			{ "FIRST_SKILL_COUNT", pFirstSkillCount }, { "SECOND_SKILL_COUNT", pSecondSkillCount }, { "FACEBOOK_LOGIN", pFaceBookLogin },
			{ "FACEBOOK_FEED_COUNT", pFaceBookFeedCount }, { "FACEBOOK_FEED_TIME", pFaceBookFeedTime }, { "LOG_TIME", pLogTime }
		});
	}

	/// <summary>
	/// The local snapshot, sent as Request_SyncPlayer; its answer is ignored.
	/// </summary>
	public void SendLoggerLogData(DateTime pLogTime, int pCurrentGold, int pPlayCount, int pGrade, int pBestHeight, int pFirstSkillCount, int pSecondSkillCount, int pFaceBookLogin, int pFaceBookFeedCount, DateTime pFaceBookFeedTime)
	{
		// The empty delegate drops the answer, so a failed sync never reaches the caller.
		Request_SyncPlayer(pCurrentGold, pPlayCount, pGrade, pBestHeight, pFirstSkillCount, pSecondSkillCount, pFaceBookLogin, pFaceBookFeedCount, pFaceBookFeedTime, pLogTime, delegate(string pError, object pResult) { });
	}

	public void Request_Attendance(int pAttendanceNo, int pDayCount, int pRewardGold, DateTime pLogTime, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		_Request(pResponseDelegate, new Dictionary<string, object> { { "ATTENDANCE_NO", pAttendanceNo }, { "DAY_COUNT", pDayCount }, { "CHANGE_GOLD", pRewardGold }, { "LOG_TIME", pLogTime } });
	}

	public void Request_Continue(int pHeight, string pReceipt, string pProductName, string pReceiptType, DateTime pLogTime, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		_Request(pResponseDelegate, new Dictionary<string, object>
		{
			{ "HEIGHT", pHeight }, { "RECEIPT", pReceipt }, { "PRODUCT_NAME", pProductName }, { "RECEIPT_TYPE", pReceiptType }, { "LOG_TIME", pLogTime }
		});
	}

	/// <summary>
	/// Commits a store purchase left unfinished; the answer carries the account's GOLD.
	/// </summary>
	public void Request_PurchaseCommmit(string pProductId, string pReceipt, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
	{
		// SPEC_NO is the number of the character spec the product id names, or 0 when the table
		// holds no spec for it.
		JumpCharacterSpec lSpec = JumpCharacterSpecTable.get.GetJumpCharacterSpec(pProductId);
		_Request(pResponseDelegate, new Dictionary<string, object> { { "PRODUCT_ID", pProductId }, { "RECEIPT", pReceipt }, { "SPEC_NO", (lSpec != null) ? lSpec.aSpecNo : 0 } });
	}

	#endregion



	// ====================================================================================================
	#region private - 내부 사용

	/// <summary>
	/// Posts pValues (+ the session) to the request named by the caller and answers pResponseDelegate
	/// with (null, result) or (error code, null). Not connected: "-1" at once, but for the alive check.
	/// </summary>
	private void _Request(GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate, Dictionary<string, object> pValues, [CallerMemberName] string pRequestName = null)
	{
		// CallerMemberName fills pRequestName with the Request_ method that called _Request, e.g.
		// Request_GameUserInfo; it is both the URL path and the alive-check exemption test.
		// SendLoggerLogData goes through Request_SyncPlayer, so it posts under that name.
		if (aIsConnected == false && pRequestName != "Request_Check_Alive")
		{
			pResponseDelegate(cNoAnswerError, null);
			return;
		}

		// The session is written into the caller's own dictionary, replacing any USN or SESSION
		// key it already held.
		pValues["USN"] = mUsn;
		pValues["SESSION"] = mSession;

		Dictionary<string, object> lAnswer;
		// Everything from building the request to the cast of the parsed root sits in this try, so
		// a refused connection, a body that is not JSON, or a root that is an array or a plain
		// value all end in the catch as "-1".
		try
		{
			// The server address is kept with a trailing '/', so the request name joins it
			// directly as the last path segment.
			HttpRequestMessage lRequest = new HttpRequestMessage(HttpMethod.Post, GameConfig.get.aServerAddress + pRequestName);
			lRequest.Content = new StringContent(JsonSerializer.Serialize(pValues), Encoding.UTF8, "application/json");
			// The token cancels the send after aNetworkTimeoutMilliseconds, 2000 by default; the
			// resulting exception is caught below like any other failure.
			using (CancellationTokenSource lTimeout = new CancellationTokenSource(GameConfig.get.aNetworkTimeoutMilliseconds))
			using (HttpResponseMessage lResponse = sHttpClient.Send(lRequest, lTimeout.Token))
			using (JsonDocument lDocument = JsonDocument.Parse(new StreamReader(lResponse.Content.ReadAsStream()).ReadToEnd()))
				lAnswer = (Dictionary<string, object>)_ToObject(lDocument.RootElement);
		}
		catch (Exception lException)
		{
			// name is the component's object name, HttpNetwork as the Loading scene builds it.
			Logger.LogWarning(name + " : " + pRequestName + " - no answer - " + lException.Message);
			pResponseDelegate(cNoAnswerError, null);
			return;
		}

		// An answer holding ERROR is a failure whatever else it holds; its value becomes the code
		// string, e.g. {"ERROR": 12} gives "12" through the long's ToString.
		if (lAnswer.ContainsKey("ERROR"))
			pResponseDelegate(lAnswer["ERROR"].ToString(), null);
		else
			pResponseDelegate(null, lAnswer);
	}

	/// <summary>
	/// JSON to Dictionary&lt;string, object&gt; / List&lt;object&gt; / string / long / double / bool / null.
	/// </summary>
	private static object _ToObject(JsonElement pElement)
	{
		// Recurses through objects and arrays, so a nested answer becomes nested dictionaries and
		// lists; a repeated key in one object keeps its last value.
		switch (pElement.ValueKind)
		{
			case JsonValueKind.Object:
				Dictionary<string, object> lObject = new Dictionary<string, object>();
				foreach (JsonProperty lProperty in pElement.EnumerateObject())
					lObject[lProperty.Name] = _ToObject(lProperty.Value);
				return lObject;
			case JsonValueKind.Array:
				List<object> lList = new List<object>();
				foreach (JsonElement lItem in pElement.EnumerateArray())
					lList.Add(_ToObject(lItem));
				return lList;
			case JsonValueKind.String:
				return pElement.GetString();
			case JsonValueKind.Number:
				long lNumber;
				// Integers that fit in 64 bits become long and all other numbers double: 42 gives
				// 42L, while 1.5 or a value beyond the long range gives a double. Integer fields
				// therefore arrive as long, not int.
				return pElement.TryGetInt64(out lNumber) ? (object)lNumber : pElement.GetDouble();
			case JsonValueKind.True:
			case JsonValueKind.False:
				return pElement.GetBoolean();
			default:
				// JSON null, and any other kind, maps to null.
				return null;
		}
	}

	#endregion
}

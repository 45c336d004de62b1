// Stand-in for the game's server: an HTTP listener on a loopback port with its accounts in memory.
// Wire format: every request is a POST of a JSON object to <address><RequestName>; the answer is a
// JSON object, either the request's result or {"ERROR": <code>}. After Request_Online_Login the
// client sends the answered "USN" and "SESSION" with every request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

public class GameServer
{
	public const int cErrorRequest = 100;
	public const int cErrorSession = 101;
	public const int cErrorReceiptRefused = 105;
	/// <summary>The receipt was committed before: the client confirms it with the store.</summary>
	public const int cErrorReceiptUsed = 106;

	/// <summary>The user info keys a request may carry to update its account.</summary>
	private static readonly string[] cDataKeys = { "NICKNAME", "GOLD", "GRADE", "CHAR_SELECTION", "CHAR_STATE", "PLAY_COUNT",
		"BEST_HEIGHT", "FIRST_SKILL_COUNT", "SECOND_SKILL_COUNT", "GAME_VERSION", "REG_DATE",
		"FACEBOOK_LOGIN", "FACEBOOK_FEED_COUNT", "FACEBOOK_FEED_TIME" };

	/// <summary>Store receipts (purchase commit, IAB unlock, continue) pay only when set; else refused with 105.</summary>
	public bool aPayReceipts { get; set; }

	/// <summary>"http://127.0.0.1:port/" while started.</summary>
	public string aAddress { get; private set; }

	/// <summary>Each account's user info, by FJ_UUID (= BRIBEVEL_LOGIN_ID).</summary>
	public Dictionary<string, Dictionary<string, object>> aAccounts { get; } = new Dictionary<string, Dictionary<string, object>>();

	/// <summary>The names of the requests answered, in order.</summary>
	public List<string> aRequests { get; } = new List<string>();

	private readonly Dictionary<string, string> mMembers = new Dictionary<string, string>();	// auth key -> FJ_UUID
	private readonly Dictionary<string, string> mSessions = new Dictionary<string, string>();	// session -> FJ_UUID
	private readonly HashSet<string> mReceipts = new HashSet<string>();
	private HttpListener mListener;

	/// <summary>Serves on the port (0: a free one) until Stop; the accounts stay across a restart.</summary>
	public string Start(int pPort)
	{
		if (pPort == 0)
		{
			TcpListener lProbe = new TcpListener(IPAddress.Loopback, 0);
			lProbe.Start();
			pPort = ((IPEndPoint)lProbe.LocalEndpoint).Port;
			lProbe.Stop();
		}
		aAddress = "http://127.0.0.1:" + pPort + "/";
		mListener = new HttpListener();
		mListener.Prefixes.Add(aAddress);
		mListener.Start();
		HttpListener lListener = mListener;
		new Thread(() => _Serve(lListener)) { IsBackground = true }.Start();
		return aAddress;
	}

	public void Stop()
	{
		mListener.Close();
	}

	private void _Serve(HttpListener pListener)
	{
		while (true)
		{
			HttpListenerContext lContext;
			try { lContext = pListener.GetContext(); }
			catch (Exception) { return; }

			string lName = lContext.Request.Url.AbsolutePath.Trim('/');
			Dictionary<string, object> lAnswer;
			try
			{
				using (JsonDocument lBody = JsonDocument.Parse(new StreamReader(lContext.Request.InputStream).ReadToEnd()))
					lock (this) lAnswer = _Handle(lName, lBody.RootElement);
			}
			catch (Exception)
			{
				lAnswer = _Error(cErrorRequest);
			}
			Console.WriteLine("GameServer: " + lName + (lAnswer.ContainsKey("ERROR") ? " -> ERROR " + lAnswer["ERROR"] : " -> ok"));

			byte[] lBytes = JsonSerializer.SerializeToUtf8Bytes(lAnswer);
			lContext.Response.ContentType = "application/json";
			lContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
			lContext.Response.Close();
		}
	}

	private Dictionary<string, object> _Handle(string pName, JsonElement pBody)
	{
		aRequests.Add(pName);
		switch (pName)
		{
			case "Request_Check_Alive":
				return new Dictionary<string, object> { ["ALIVE"] = 1 };
			case "Request_MemberInfo":
				string lAuthKey = _Text(pBody, "AUTH_KEY");
				if (mMembers.ContainsKey(lAuthKey) == false)
					mMembers[lAuthKey] = Guid.NewGuid().ToString("N");
				return new Dictionary<string, object> { ["FJ_UUID"] = mMembers[lAuthKey], ["UUID"] = lAuthKey,
					["PLATFORM"] = _Text(pBody, "PLATFORM"), ["LANGUAGE"] = _Text(pBody, "LANGUAGE"), ["PUBLISHER"] = _Text(pBody, "PUBLISHER") };
			case "Request_Online_Login":
				return _Login(_Text(pBody, "BRIBEVEL_LOGIN_ID"), pBody.GetProperty("ACCOUNT_TYPE").GetInt32());
		}

		string lLoginId;
		if (mSessions.TryGetValue(_Text(pBody, "SESSION"), out lLoginId) == false)
			return _Error(cErrorSession);
		Dictionary<string, object> lUserInfo = aAccounts[lLoginId];
		int lError;

		switch (pName)
		{
			case "Request_GameUserInfo":
			case "Request_Change_Nickname":
			case "Request_Account_Mapping":
			case "Request_Current_Character":
			case "Request_SyncPlayer":
				break;
			case "Request_RecordPlay":
				lUserInfo["PLAY_COUNT"] = _Number(lUserInfo, "PLAY_COUNT") + 1;
				break;
			case "Request_RecordGrade":
			case "Request_RecordGold":
			case "Request_Attendance":
			case "Request_FaceBook_FeedShare":
				_AddGold(lUserInfo, pBody);
				break;
			case "Request_FaceBook_FirstLogin":
				_AddGold(lUserInfo, pBody);
				lUserInfo["FACEBOOK_LOGIN"] = 1L;
				break;
			case "Request_RecordCharacter":
				if (_Text(pBody, "UNLOCK_TYPE") == "IAB" && (lError = _Pay(pBody)) != 0)
					return _Error(lError);
				_AddCharacter(lUserInfo, pBody.GetProperty("CHANGE_CHARACTER_SPEC_NO").GetInt32());
				break;
			case "Request_Continue":
			case "Request_PurchaseCommmit":
				if ((lError = _Pay(pBody)) != 0)
					return _Error(lError);
				if (pName == "Request_PurchaseCommmit")
					_AddCharacter(lUserInfo, pBody.GetProperty("SPEC_NO").GetInt32());
				break;
			default:
				return _Error(cErrorRequest);
		}

		foreach (string lKey in cDataKeys)
			if (pBody.TryGetProperty(lKey, out JsonElement lValue))
				lUserInfo[lKey] = lValue.ValueKind == JsonValueKind.Number ? lValue.GetInt64() : (object)lValue.ToString();
		return new Dictionary<string, object>(lUserInfo);
	}

	/// <summary>Makes the account on its first login (with the game's start gold; REG_DATE marked as UTC, so the
	/// client reads it in its own time zone); pLinkType is AccountLinkType (0 guest, 1 Facebook).</summary>
	private Dictionary<string, object> _Login(string pLoginId, int pLinkType)
	{
		string lNow = DateTime.UtcNow.ToString("s");
		if (aAccounts.TryGetValue(pLoginId, out Dictionary<string, object> lUserInfo) == false)
		{
			lUserInfo = aAccounts[pLoginId] = new Dictionary<string, object>
			{
				["BRIBEVEL_LOGIN_ID"] = pLoginId, ["NEW_ACCOUNT"] = 1L, ["ACCOUNT_TYPE"] = pLinkType == 1 ? 2L : 1L,
				["GSN"] = (long)aAccounts.Count + 1, ["NICKNAME"] = "Player" + (aAccounts.Count + 1), ["GOLD"] = 500L, ["GRADE"] = 30L,
				["CHAR_SELECTION"] = 1001L, ["CHAR_STATE"] = 1L, ["PLAY_COUNT"] = 0L, ["BEST_HEIGHT"] = 0L,
				["FIRST_SKILL_COUNT"] = 0L, ["SECOND_SKILL_COUNT"] = 0L, ["GAME_VERSION"] = 0L, ["OS"] = 1L, ["REG_DATE"] = lNow + "Z",
				["FACEBOOK_LOGIN"] = 0L, ["FACEBOOK_FEED_COUNT"] = 0L, ["FACEBOOK_FEED_TIME"] = new DateTime().ToString("s"),
			};
		}
		lUserInfo["LAST_LOGIN_TIME"] = lNow;
		lUserInfo["LAST_LOGIN_TIME_LOCAL"] = DateTime.Now.ToString("s");

		string lSession = Guid.NewGuid().ToString("N");
		mSessions[lSession] = pLoginId;
		Dictionary<string, object> lAnswer = new Dictionary<string, object>
		{
			["USN"] = lUserInfo["GSN"].ToString(), ["SESSION"] = lSession, ["USER_INFO"] = new Dictionary<string, object>(lUserInfo)
		};
		lUserInfo["NEW_ACCOUNT"] = 0L;
		return lAnswer;
	}

	/// <summary>0 when the receipt pays (it is kept), else the error code.</summary>
	private int _Pay(JsonElement pBody)
	{
		string lReceipt = _Text(pBody, "RECEIPT");
		if (mReceipts.Contains(lReceipt))
			return cErrorReceiptUsed;
		if (aPayReceipts == false)
			return cErrorReceiptRefused;
		mReceipts.Add(lReceipt);
		return 0;
	}

	private static void _AddGold(Dictionary<string, object> pUserInfo, JsonElement pBody)
	{
		pUserInfo["GOLD"] = Math.Max(0, _Number(pUserInfo, "GOLD") + pBody.GetProperty("CHANGE_GOLD").GetInt64());
	}

	/// <summary>CHAR_STATE holds one decimal digit a character type: its highest owned rank.</summary>
	private static void _AddCharacter(Dictionary<string, object> pUserInfo, int pSpecNo)
	{
		if (pSpecNo <= 0)
			return;
		long lDigit = (long)Math.Pow(10, pSpecNo / 1000 - 1);
		long lState = _Number(pUserInfo, "CHAR_STATE");
		if (lState / lDigit % 10 < pSpecNo % 10)
			pUserInfo["CHAR_STATE"] = lState + (pSpecNo % 10 - lState / lDigit % 10) * lDigit;
	}

	private static long _Number(Dictionary<string, object> pUserInfo, string pKey)
	{
		return Convert.ToInt64(pUserInfo[pKey]);
	}

	private static string _Text(JsonElement pBody, string pKey)
	{
		return pBody.TryGetProperty(pKey, out JsonElement lValue) ? lValue.ToString() : string.Empty;
	}

	private static Dictionary<string, object> _Error(int pCode)
	{
		return new Dictionary<string, object> { ["ERROR"] = pCode };
	}
}

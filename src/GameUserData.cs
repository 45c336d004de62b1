using UnityEngine;
using System.Collections.Generic;
using ProtocolLib;
using System;
using System.Globalization;

/// <summary>
/// 게임 캐릭터 정보. 
/// </summary>
public class GameUserData : MonoBehaviour
{
	/// <summary>
	/// 최고 기록 갱신 delegate
	/// </summary>
	/// <param name="pBestHeight">최고 기록</param>
	public delegate void OnUpdateBestHeightDelegate(int pBestHeight);

	/// <summary>
	/// 디스플레이 이름 pref key
	/// </summary>
	private static readonly string cDisplayNamePrefKey = "DisplayName";

	/// <summary>
	/// 게임 시작 시간 pref key
	/// </summary>
	private static readonly string cGameStartTimePrefKey = "GameStartTime";

	/// <summary>
	/// 플레이 횟수 pref key
	/// </summary>
	private static readonly string cPlayCountPrefKey = "PlayCount";

	/// <summary>
	/// 소지한 돈 pref key
	/// </summary>
	private static readonly string cGoldPrefKey = "Gold";

	/// <summary>
	/// 플레이 평가 별점수 pref key
	/// </summary>
	private static readonly string cEvaluationStarPrefKey = "EvaluationStar";

	/// <summary>
	/// 튜토리얼 단계 pref key
	/// </summary>
	private static readonly string cTutorialLevelPrefKey = "TutorialLevel";
	
	/// <summary>
	/// 소지한 캐릭터 수 pref key
	/// </summary>
	private static readonly string cCharacterCountPrefKey = "CharacterCount";

	/// <summary>
	/// 소지한 캐릭터 spec 이름 pref key
	/// </summary>
	private static readonly string cCharacterSpecNamePrefKey = "CharacterSpecName";

	/// <summary>
	/// 플레이어 캐릭터 spec 이름 pref key
	/// </summary>
	private static readonly string cPlayerCharacterPrefKey = "PlayerCharacter";

	/// <summary>
	/// 최고 기록 pref key
	/// </summary>
	private static readonly string cBestHeightPrefKey = "BestHeight";

	/// <summary>
	/// 스킬1 사용 횟수 pref key
	/// </summary>
	private static readonly string cSkill1CountPrefKey = "Skill1Count";

	/// <summary>
	/// 스킬2 사용 횟수 pref key
	/// </summary>
	private static readonly string cSkill2CountPrefKey = "Skill2Count";
	
	/// <summary>
	/// 플레이어 등급 pref key
	/// </summary>
	private static readonly string cGradePrefKey = "Grade";

	/// <summary>
	/// 플레이어 등수 pref key
	/// </summary>
	private static readonly string cRankingPrefKey = "Ranking";

	/// <summary>
	/// 플레이어 최근 등급 pref key
	/// </summary>
	private static readonly string cLastGradePrefKey = "LastGrade";

	/// <summary>
	/// 플레이어 최근 등수 pref key
	/// </summary>
	private static readonly string cLastRankingPrefKey = "LastRanking";

	/// <summary>
	/// 출석 리워드 출석 번호 pref key
	/// </summary>
	private static readonly string cAttendanceNo = "AttendanceNo";

	/// <summary>
	/// 출석 리워드 출석일 pref key
	/// </summary>
	private static readonly string cAttendanceDayCount = "AttendanceDayCount";

	/// <summary>
	/// 출석 날짜 pref key
	/// </summary>
	private static readonly string cAttendanceDate = "AttendanceDate";

	/// <summary>
	/// 미션 날짜 pref key
	/// </summary>
	private static readonly string cMissionDatePrefKey = "MissionDate";

	/// <summary>
	/// 미션 스테이지 pref key
	/// </summary>
	private static readonly string cMissionStagePrefKey = "MissionStage";

	/// <summary>
	/// 미션 타겟 pref key
	/// </summary>
	private static readonly string cMissionTargetPrefKey = "MissionTarget";

	/// <summary>
	/// 미션 타겟 클리어 pref key
	/// </summary>
	private static readonly string cMissionTargetClearedPrefKey = "MissionTargetCleared";

	/// <summary>
	/// 트라이얼 캐릭터 체험 완료 pref key
	/// </summary>
	private static readonly string cTrialCharacterPrefKey = "TrialCharacterPrefKey";

	/// <summary>
	/// 이관 대상 디스플레이 이름
	/// </summary>
	public string aMigrationDisplayName
	{
		// The old-save getters read keys without the account prefix, because the old data was not
		// stored per account.
		get { return ZPlayerPrefs.GetString("Test_" + cDisplayNamePrefKey, "Prave"); }
	}

	/// <summary>
	/// 이관 대상 등급
	/// </summary>
	public int aMigrationGrade
	{
		get { return ZPlayerPrefs.GetInt("Test_" + cGradePrefKey, 30, true); }
	}

	
	/// <summary>
	/// 이관 대상 돈 값.
	/// </summary>
	public int aMigrationGold
	{
		get { return ZPlayerPrefs.GetInt("Test_" + cGoldPrefKey, 0, true); }
	}

	/// <summary>
	/// 마이그레이션에 쓰일 캐릭터Spec 넘버를 알려 줍니다.
	/// </summary>
	public int aMigrationCharSpecNo
	{
		get
		{
			return 1001;
		}
	}

	/// <summary>
	/// 이관 대상 캐릭터 스펙 리스트 인코딩 관련.
	/// </summary>
	public int aMigrationcharSpecList{
		get
		{
			// This builds the owned list the same way Load does but from the old "Test_" keys.
			// When no count is stored, it uses the starting characters, and the list is returned
			// in encoded form.
			List<JumpCharacterSpec> tempLst = new List<JumpCharacterSpec>();

			int charCnt = ZPlayerPrefs.GetInt("Test_" + cCharacterCountPrefKey, 0, true);

			if(charCnt > 0) 
			{
				for(int i=0; i<charCnt; i++)
				{
					string charSpecName = ZPlayerPrefs.GetString("Test_" + cCharacterSpecNamePrefKey + i, string.Empty);
					
					JumpCharacterSpec charSpec = JumpCharacterSpecTable.@get.FindSpec(charSpecName);

					tempLst.Add(charSpec);
				}
			}else{	//초기 값 넣어 준다...
				

				for(int i=0; i<GameConfig.@get.aGivenCharacterSpecNames.Length; i++)
				{
					JumpCharacterSpec charSpec = JumpCharacterSpecTable.@get.FindSpec(GameConfig.@get.aGivenCharacterSpecNames[i]);
					
					tempLst.Add(charSpec);
				}

			}

			return EncodeCharacterSpecList(tempLst);

		}
	}


	/// <summary>
	/// 이관 대상 플레이 카운트.
	/// </summary>
	public int aMigrationPlayCount
	{
		get { return ZPlayerPrefs.GetInt("Test_" + cPlayCountPrefKey, 0, true); }
	}

	/// <summary>
	/// 이관 대상 최고 기록 값.
	/// </summary>
	public int aMigrationBestHeight
	{
		get { return ZPlayerPrefs.GetInt("Test_" + cBestHeightPrefKey, 0, true); }
	}

	/// <summary>
	/// 이관 대상 스킬1 사용 횟수 값.
	/// </summary>
	public int aMigrationFirstSkillCount
	{
		get { return ZPlayerPrefs.GetInt("Test_" + cSkill1CountPrefKey, 0, true); }
	}


	/// <summary>
	/// 이관 대상 스킬2 사용 횟수 값.
	/// </summary>
	public int aMigrationSecondSkillCount
	{
		get { return ZPlayerPrefs.GetInt("Test_" + cSkill2CountPrefKey, 0, true); }
	}

	/// <summary>
	/// 이관 대상  게임 시작 시간.
	/// </summary>
	public string aMigrationStartDay
	{
		get { return ZPlayerPrefs.GetString("Test_" + cGameStartTimePrefKey, DateTime.Now.ToString()); }
	}
	
	/// <summary>
	/// 디스플레이 이름
	/// </summary>
	public string aDisplayName { get; set; }

	/// <summary>
	/// 게임 매니저
	/// </summary>
	public GameManager vManager;

	/// <summary>
	/// 플레이 평가 별점수
	/// </summary>
	public int aEvaluationStar { get; private set; }

	/// <summary>
	/// 튜토리얼 단계
	/// </summary>
	public int aTutorialLevel { get; private set; }

	/// <summary>
	/// 게임 시작일
	/// </summary>
	public string aStartDay { get; private set; }

	/// <summary>
	/// 캐릭터 간이 테스트 여부. 최고 기록을 테스트 하고자 할때 사용한다.
	/// </summary>
	public bool vIsTestingHeight = false;

	/// <summary>
	/// 모든 캐릭터 테스트 여부.
	/// </summary>
	public bool vIsTestingAllCharacter = false;

	/// <summary>
	/// 테스트 최고 기록 (0보다 클 때, 사용함)
	/// </summary>
	public int vTestHeight = 577;

	/// <summary>
	/// 계정 선택 여부
	/// </summary>
	public bool aAccountChoice { get; private set; }

	/// <summary>
	/// 게임 랭킹 기록
	/// </summary>
	public GameRankingRecord aPlayerRecord { get; private set; }

	/// <summary>
	/// 소유한 캐릭터 정보 리스트
	/// </summary>
	public List<JumpCharacterSpec> aCharacterSpecList;


	/// <summary>
	/// 현 게임에서 플레이하는 캐릭터 정보
	/// </summary>
	public JumpCharacterSpec aPlayerCharacterSpec { get; private set; }

	/// <summary>
	/// 직전에 사용했던 캐릭터 정보
	/// </summary>
	public JumpCharacterSpec aPrevPlayerCharacterSpec { get; private set; }

	/// <summary>
	/// 디폴트 캐릭터 이름
	/// </summary>
	public string vDefaultPlayerCharacterName = "DefaultPlayerCharacter";

	/// <summary>
	/// 플레이 날
	/// </summary>
	public EncryptInt aPlayDay = new EncryptInt();

	/// <summary>
	/// 플레이 시
	/// </summary>
	public EncryptInt aPlayTime = new EncryptInt();

	/// <summary>
	/// 플레이 횟수
	/// </summary>
	public EncryptInt aPlayCount = new EncryptInt();

	/// <summary>
	/// 세션 플레이 횟수
	/// </summary>
	public EncryptInt aInGamePlayCount = new EncryptInt();

	/// <summary>
	/// 소지한 돈
	/// </summary>
	public EncryptInt aGold = new EncryptInt();

	/// <summary>
	/// 플레이어 등급
	/// </summary>
	public EncryptInt aGrade = new EncryptInt();

	/// <summary>
	/// 플레이어 등수
	/// </summary>
	public EncryptInt aRanking = new EncryptInt();

	/// <summary>
	/// 플레이어 통합 등수
	/// </summary>
	public EncryptInt aTotalRanking = new EncryptInt();

	/// <summary>
	/// 플레이어 최근 등급
	/// </summary>
	public EncryptInt aLastGrade = new EncryptInt();

	/// <summary>
	/// 플레이어 최근 등수
	/// </summary>
	public EncryptInt aLastRanking = new EncryptInt();

	/// <summary>
	/// 출석 번호
	/// </summary>
	public EncryptInt aAttendanceNo = new EncryptInt();

	/// <summary>
	/// 출석 일
	/// </summary>
	public EncryptInt aAttendanceDayCount = new EncryptInt();

	/// <summary>
	/// 출석 날짜
	/// </summary>
	public DateTime aAttendanceDate { get; private set; }

	/// <summary>
	/// 임시 돈.
	/// </summary>
	public EncryptInt aTempGold = new EncryptInt();

	/// <summary>
	/// 임시 등급.
	/// </summary>
	public EncryptInt aTempGrade = new EncryptInt();
	

	/// <summary>
	/// 임시 선택한 캐릭터.
	/// </summary>
	public EncryptInt aTempCharSelection = new EncryptInt();

	/// <summary>
	/// 임시 가지고 있는 캐릭터
	/// </summary>
	public EncryptInt aTempCharState = new EncryptInt();

	/// <summary>
	/// 임시 플레이 횟수.
	/// </summary>
	public EncryptInt aTempPlayCount = new EncryptInt();

	/// <summary>
	/// 임시 최고 기록
	/// </summary>
	public EncryptInt aTempBestHeight = new EncryptInt();

	/// <summary>
	/// 임시 퍼스트 스킬 발동 횟수.
	/// </summary>
	public EncryptInt aTempFristSkillCount = new EncryptInt();

	/// <summary>
	/// 임시 세컨드 스킬 발동 횟수.
	/// </summary>
	public EncryptInt aTempSecondSkillCount = new EncryptInt();

	/// <summary>
	/// 임시 닉네임.
	/// </summary>
	public string aTempNickname { get; private set; }

	/// <summary>
	/// 임시 계정 타입.
	/// </summary>
	public int aTempAccountType { get; private set; }

	/// <summary>
	/// 임시 게임 버전.
	/// </summary>
	public int aTempGameVersion { get; private set; }

	/// <summary>
	/// 임시 OS 타입.
	/// </summary>
	public int aTempOs { get; private set; }

	/// <summary>
	/// 임시 캐릭터 수.
	/// </summary>
	public int aTempCharacterCount { get; private set; }

	/// <summary>
	/// 임시 텝프 라스트로 가입 시간.
	/// </summary>
	public DateTime aTempRegDate { get; private set; }

	/// <summary>
	/// 임시 유저 마지막 접속 시간.
	/// </summary>
	public DateTime aTempLastLoginTime { get; private set; }

	/// <summary>
	/// 임시 로컬 타임 기준으로 마지막 접속 시간.
	/// </summary>
	public DateTime aTempLastLoginTimeLocal { get; private set; }

	/// <summary>
	/// 임시 플레이어 캐릭의 스펙 이름.
	/// </summary>
	public string aTempPlayerCharacterName { get; private set; }

	/// <summary>
	/// 임시 유저 인포.
	/// </summary>
	public object aTempUserInfo { get; private set;}

	/// <summary>
	/// 최고 기록 갱신 delegate
	/// </summary>
	public OnUpdateBestHeightDelegate aOnUpdateBestHeightDelegate { get; set; }

	/// <summary>
	/// 미션 기록
	/// </summary>
	public MissionRecord aMissionRecord { get; set; }
    
	void Awake()
	{
		if (vManager == null)
		{
			Debug.LogError("vManager is empty - " + this);
		}
	}

	public bool CheckPrefKey(string pPrefKey)
	{
		// Every per-account key is prefixed with vManager.aAccountPrefPrefix, so accounts on one
		// device keep separate values. vManager must be set before any of these helpers run.
		string lAccountPrefKey = vManager.aAccountPrefPrefix + pPrefKey;
		return ZPlayerPrefs.HasKey(lAccountPrefKey);
	}

	public void ResetPref(string pPrefKey)
	{
		string lAccountPrefKey = vManager.aAccountPrefPrefix + pPrefKey;
		ZPlayerPrefs.DeleteKey(lAccountPrefKey);
	}

	public string GetPrefString(string pPrefKey, string pDefault)
	{
		string lAccountPrefKey = vManager.aAccountPrefPrefix + pPrefKey;
		return ZPlayerPrefs.GetString(lAccountPrefKey, pDefault);
	}

	public int GetPrefInt(string pPrefKey, int pDefault)
	{
		string lAccountPrefKey = vManager.aAccountPrefPrefix + pPrefKey;
		return ZPlayerPrefs.GetInt(lAccountPrefKey, pDefault, true);
	}

	public void SetPrefString(string pPrefKey, string pValue)
	{
		string lAccountPrefKey = vManager.aAccountPrefPrefix + pPrefKey;
		ZPlayerPrefs.SetString(lAccountPrefKey, pValue);
	}

	public void SetPrefInt(string pPrefKey, int pValue)
	{
		string lAccountPrefKey = vManager.aAccountPrefPrefix + pPrefKey;
		ZPlayerPrefs.SetInt(lAccountPrefKey, pValue);
	}

	public void SetTempData(object pUserInfo)
	{
		Dictionary<string, object> lUserInfo = (Dictionary<string, object>)pUserInfo;
		aTempNickname = (string)lUserInfo["NICKNAME"];
		aTempAccountType = int.Parse(lUserInfo["ACCOUNT_TYPE"].ToString());
		aTempGold = (EncryptInt)int.Parse(lUserInfo["GOLD"].ToString());
		aTempGrade = (EncryptInt)int.Parse(lUserInfo["GRADE"].ToString());
		aTempCharSelection = (EncryptInt)int.Parse(lUserInfo["CHAR_SELECTION"].ToString());
		aTempCharState = (EncryptInt)int.Parse(lUserInfo["CHAR_STATE"].ToString());
		aTempPlayCount = (EncryptInt)int.Parse(lUserInfo["PLAY_COUNT"].ToString());
		aTempBestHeight = (EncryptInt)int.Parse(lUserInfo["BEST_HEIGHT"].ToString());
		aTempFristSkillCount = (EncryptInt)int.Parse(lUserInfo["FIRST_SKILL_COUNT"].ToString());
		aTempSecondSkillCount = (EncryptInt)int.Parse(lUserInfo["SECOND_SKILL_COUNT"].ToString());
		aTempGameVersion = int.Parse(lUserInfo["GAME_VERSION"].ToString());
		aTempOs = int.Parse(lUserInfo["OS"].ToString());
		aTempRegDate = DateTime.Parse((string)lUserInfo["REG_DATE"]);
		aTempLastLoginTime = DateTime.Parse((string)lUserInfo["LAST_LOGIN_TIME"]);
		aTempLastLoginTimeLocal = DateTime.Parse((string)lUserInfo["LAST_LOGIN_TIME_LOCAL"]);

		JumpCharacterSpec lCharSpec = JumpCharacterSpecTable.@get.FindSpec((int)aTempCharSelection);
		
		if(lCharSpec != null) aTempPlayerCharacterName = lCharSpec.aSpecName;


		//캐릭터 선택 Spec state.


		int charState = (int)aTempCharState;
		// Counts the specs each decimal digit decodes to: 1 for a 1, both ranks for 2 or more, so
		// 201 and 301 both give 3. The loop runs at least once, so a state of 0 still counts 0.
		aTempCharacterCount = 0;
		do
		{
		    


		    aTempCharacterCount = aTempCharacterCount + Math.Min(charState % 10, 2);
			
		    charState = charState/10;



		} while (charState > 0);



		aTempUserInfo = pUserInfo;
	}

	/// <summary>
	/// 서버에서 가지고 온 데이타를 Pref에 저장.
	/// </summary>
	/// <param name="pUserInfo">User info.</param>
	public void SetServerData(object pUserInfo)
	{
		Dictionary<string, object> lUserInfo = (Dictionary<string, object>)pUserInfo;
		string lNickname = (string)lUserInfo["NICKNAME"];
		int lGold = int.Parse(lUserInfo["GOLD"].ToString());
		int lGrade = int.Parse(lUserInfo["GRADE"].ToString());
		int lCharSelection = int.Parse(lUserInfo["CHAR_SELECTION"].ToString());
		int lCharState = int.Parse(lUserInfo["CHAR_STATE"].ToString());
		int lPlayCount = int.Parse(lUserInfo["PLAY_COUNT"].ToString());
		int lBestHeight = int.Parse(lUserInfo["BEST_HEIGHT"].ToString());
		int lFirstSkillCount = int.Parse(lUserInfo["FIRST_SKILL_COUNT"].ToString());
		int lSecondSkillCount = int.Parse(lUserInfo["SECOND_SKILL_COUNT"].ToString());
		// Any account that has played before is treated as past the tutorial, so it is not shown
		// again after a server restore.
		if(lPlayCount > 0)
		{
			SetPrefInt(cTutorialLevelPrefKey, 1);
		}
		DateTime lRegDate = DateTime.Parse((string)lUserInfo["REG_DATE"]);

		SetPrefString(cDisplayNamePrefKey, lNickname);
		SetPrefString(cGameStartTimePrefKey, lRegDate.ToString(CultureInfo.InvariantCulture));
		SetPrefInt(cPlayCountPrefKey, lPlayCount);
		SetPrefInt(cGoldPrefKey, lGold);
		SetPrefInt(cGradePrefKey, lGrade);

		/// 플레이 캐릭터 정보 변경.
		JumpCharacterSpec playChar = JumpCharacterSpecTable.@get.FindSpec(lCharSelection);
		
		if(playChar != null) 
			SetPrefString(cPlayerCharacterPrefKey, playChar.aSpecName);			
		
		SetPrefInt(cBestHeightPrefKey, lBestHeight);
		SetPrefInt(cSkill1CountPrefKey, lFirstSkillCount);
		SetPrefInt(cSkill2CountPrefKey, lSecondSkillCount);

		// The owned list has to be written to prefs before Load, because Load rebuilds
		// aCharacterSpecList from the count and name slots.
		DecodeCharacterSpecList(lCharState);
		
		PlayerPrefs.Save();

		// Load reads back everything written above and also recomputes play time. The ranking
		// table is then loaded against the refreshed data, and UpdateRanking(true) saves the new
		// grade and rank.
		Load();
		
		vManager.vRankingSimulator.LoadTable(this);
		UpdateRanking(true);
	}

	/// <summary>
	/// 유저 정보 리셋
	/// </summary>
	public void ResetPlayerPrefs()
	{
		ResetPref(cDisplayNamePrefKey);
		ResetPref(cGameStartTimePrefKey);
		ResetPref(cPlayCountPrefKey);
		ResetPref(cGoldPrefKey);
		ResetPref(cEvaluationStarPrefKey);
		ResetPref(cCharacterCountPrefKey);
		ResetPref(cCharacterSpecNamePrefKey);
		ResetPref(cPlayerCharacterPrefKey);
		ResetPref(cBestHeightPrefKey);
		ResetPref(cSkill1CountPrefKey);
		ResetPref(cSkill2CountPrefKey);
		ResetPref(cGradePrefKey);
		ResetPref(cRankingPrefKey);
		ResetPref(cLastGradePrefKey);
		ResetPref(cLastRankingPrefKey);
		ResetPref(cAttendanceNo);
		ResetPref(cAttendanceDayCount);
		ResetPref(cAttendanceDate);
	}


	/// <summary>
	/// Dels the migration prefs.
	/// </summary>
	public void DeleteMigrationPrefs()
	{
		ZPlayerPrefs.DeleteKey("Test_" + cDisplayNamePrefKey);
		ZPlayerPrefs.DeleteKey("Test_" + cGameStartTimePrefKey);
		ZPlayerPrefs.DeleteKey("Test_" + cPlayCountPrefKey);
		ZPlayerPrefs.DeleteKey("Test_" + cGoldPrefKey);
		ZPlayerPrefs.DeleteKey("Test_" + cEvaluationStarPrefKey);
		ZPlayerPrefs.DeleteKey("Test_" + cTutorialLevelPrefKey);		
		ZPlayerPrefs.DeleteKey("Test_" + cCharacterCountPrefKey);
		ZPlayerPrefs.DeleteKey("Test_" + cCharacterSpecNamePrefKey);
		ZPlayerPrefs.DeleteKey("Test_" + cPlayerCharacterPrefKey);
		ZPlayerPrefs.DeleteKey("Test_" + cBestHeightPrefKey);
		ZPlayerPrefs.DeleteKey("Test_" + cSkill1CountPrefKey);
		ZPlayerPrefs.DeleteKey("Test_" + cSkill2CountPrefKey); 
		ZPlayerPrefs.DeleteKey("Test_" + cGradePrefKey);
		ZPlayerPrefs.DeleteKey("Test_" + cRankingPrefKey);
		ZPlayerPrefs.DeleteKey("Test_" + cLastGradePrefKey);
		ZPlayerPrefs.DeleteKey("Test_" + cLastRankingPrefKey);
	}

	/// <summary>
	/// 로드
	/// </summary>
	public void Load()
	{
		aDisplayName = GetPrefString(cDisplayNamePrefKey, LocalizingTable.@get.GetLocalizingText(GameConfig.@get.aUserDisplayNameDefaultKey));

		string lGameStartTime;
		if (!CheckPrefKey(cGameStartTimePrefKey))
		{
			lGameStartTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
			SetPrefString(cGameStartTimePrefKey, lGameStartTime);

			aStartDay = lGameStartTime;
		}
		else
		{
			lGameStartTime = GetPrefString(cGameStartTimePrefKey, DateTime.Now.ToString());

			aStartDay = lGameStartTime;
		}

		// The start time, like the attendance and mission dates below, is saved in the invariant
		// culture, so it parses back after the device's culture changes.
		DateTime lStartDay = ParsePrefDate(lGameStartTime, DateTime.Now);
		TimeSpan lPlayTime = DateTime.Now - lStartDay;

		vManager.vPlayTimeLog = lPlayTime.ToString();

		// Both values are truncated, not rounded. Example: 2 days 23 hours gives a play day of 2
		// and a play time of 71.
		aPlayDay = (EncryptInt)(int)lPlayTime.TotalDays;
		aPlayTime = (EncryptInt)(int)lPlayTime.TotalHours;
		
		aPlayCount = (EncryptInt)GetPrefInt(cPlayCountPrefKey, 0);
		aInGamePlayCount = (EncryptInt)0;
		aGold = (EncryptInt)GetPrefInt(cGoldPrefKey, GameConfig.@get.aStartGold);
		aEvaluationStar = GetPrefInt(cEvaluationStarPrefKey, 0);
		aTutorialLevel = GetPrefInt(cTutorialLevelPrefKey, 0);

		if (aCharacterSpecList == null)
		{
			aCharacterSpecList = new List<JumpCharacterSpec>();
		}
		else
		{
			aCharacterSpecList.Clear();
		}

		int lCharacterSpecCnt = GetPrefInt(cCharacterCountPrefKey, 0);
		// When no count is stored, the starting characters from GameConfig are unlocked instead.
		// UnlockCharacter writes them to prefs and saves, so this branch only runs the first time.
		if (lCharacterSpecCnt > 0)
		{
			for (int lSpecCnt = 0; lSpecCnt < lCharacterSpecCnt; lSpecCnt++)
			{
				string lCharacterSpecName = GetPrefString(cCharacterSpecNamePrefKey + lSpecCnt.ToString(), string.Empty);
				JumpCharacterSpec lCharacterSpec = JumpCharacterSpecTable.@get.FindSpec(lCharacterSpecName);

				aCharacterSpecList.Add(lCharacterSpec);
			}
		}
		else
		{
			for (int lSpecCnt = 0; lSpecCnt < GameConfig.@get.aGivenCharacterSpecNames.Length; lSpecCnt++)
			{
				JumpCharacterSpec lCharacterSpec = JumpCharacterSpecTable.@get.FindSpec(GameConfig.@get.aGivenCharacterSpecNames[lSpecCnt]);
				UnlockCharacter(lCharacterSpec);
			}
		}

		string lPlayerCharacterSpecName = GetPrefString(cPlayerCharacterPrefKey, vDefaultPlayerCharacterName);
		aPlayerCharacterSpec = JumpCharacterSpecTable.@get.TryFindSpec(lPlayerCharacterSpecName);

		// A saved name that no longer matches a spec falls back to the default character rather
		// than leaving the player with no spec.
		if (aPlayerCharacterSpec == null)
		{
			aPlayerCharacterSpec = JumpCharacterSpecTable.@get.FindSpec(vDefaultPlayerCharacterName);
		}

		aPrevPlayerCharacterSpec = aPlayerCharacterSpec;

		if (aPlayerRecord == null)
		{
			aPlayerRecord = new GameRankingRecord();
		}

		aPlayerRecord.aBestHeight = GetPrefInt(cBestHeightPrefKey, 0);
		aPlayerRecord.aSkill1Count = GetPrefInt(cSkill1CountPrefKey, 0);
		aPlayerRecord.aSkill2Count = GetPrefInt(cSkill2CountPrefKey, 0);

		aGrade = (EncryptInt)GetPrefInt(cGradePrefKey, GameConfig.@get.aGameRankingGradeCount);
		aRanking = (EncryptInt)GetPrefInt(cRankingPrefKey, GameConfig.@get.aGameRankingDataCount);
		aTotalRanking = (EncryptInt)GameConfig.@get.GetTotalRanking((int)aGrade, (int)aRanking);
		// A missing last grade or rank defaults to the current one. Writing it back straight away
		// means the first load after install shows no rank-up notification.
		aLastGrade = (EncryptInt)GetPrefInt(cLastGradePrefKey, (int)aGrade);
		aLastRanking = (EncryptInt)GetPrefInt(cLastRankingPrefKey, (int)aRanking);

		SetPrefInt(cLastGradePrefKey, (int)aLastGrade);
		SetPrefInt(cLastRankingPrefKey, (int)aLastRanking);

		aAttendanceNo = (EncryptInt)GetPrefInt(cAttendanceNo, 0);
		aAttendanceDayCount = (EncryptInt)GetPrefInt(cAttendanceDayCount, 0);
		aAttendanceDate = ParsePrefDate(GetPrefString(cAttendanceDate, string.Empty), NodeUtil.cDateTimeMinTime);

		LoadMissionRecord();

		// Prefs are not flushed while the account is still new. Only the unlock path above saves
		// during that load.
		if (!vManager.aIsNewAccount)
		{
			ZPlayerPrefs.Save();
		}

		// 최고 기록 갱신
		if (aOnUpdateBestHeightDelegate != null)
		{
			aOnUpdateBestHeightDelegate.Invoke(aPlayerRecord.aBestHeight);
		}
	}

	/// <summary>
	/// 계정 선택 여부.
	/// </summary>
	public void SetAccountChoice(bool pAccountChoice)
	{
		aAccountChoice = pAccountChoice;
	}

	/// <summary>
	/// 플레이 횟수 증가
	/// </summary>
	public void IncrementPlayCount()
	{
		aPlayCount = (EncryptInt)((int)aPlayCount + 1);

		SetPrefInt(cPlayCountPrefKey, (int)aPlayCount);

		aInGamePlayCount = (EncryptInt)((int)aInGamePlayCount + 1);
	}

	/// <summary>
	/// 랭킹 업데이트. 플레이 시간 기준
	/// </summary>
	public void UpdateRanking(bool pIsApply)
	{
		vManager.vRankingSimulator.UpdateDataTable((int)aPlayTime, vManager.aRankingDataTable);

		aGrade = (EncryptInt)vManager.aRankingDataTable.aGrade;
		aRanking = (EncryptInt)vManager.aRankingDataTable.aPlayerData.aRanking;
		aTotalRanking = (EncryptInt)GameConfig.@get.GetTotalRanking((int)aGrade, (int)aRanking);
		
		if (pIsApply)
		{
			SetPrefInt(cGradePrefKey, (int)aGrade);
			SetPrefInt(cRankingPrefKey, (int)aRanking);
		}
	}

	/// <summary>
	/// 로컬 밸런스 테이블 로드 후 갱신.
	/// </summary>
	public void OnLoadBalance()
	{
		// Specs are looked up again by number so that they point at the objects from the freshly
		// loaded balance table.
		aPlayerCharacterSpec = JumpCharacterSpecTable.@get.FindSpec(aPlayerCharacterSpec.aSpecNo);
		for (int lIdx = 0; lIdx < aCharacterSpecList.Count; lIdx++)
		{
			aCharacterSpecList[lIdx] = JumpCharacterSpecTable.@get.FindSpec(aCharacterSpecList[lIdx].aSpecNo);
		}
	}

	/// <summary>
	/// 디스플레이 이름 설정
	/// </summary>
	public void SetDisplayName(string pDisplayName)
	{
		aDisplayName = pDisplayName;
		SetPrefString(cDisplayNamePrefKey, aDisplayName);
		vManager.aRankingDataTable.aPlayerData.aUserName = pDisplayName;
	}

	/// <summary>
	/// 플레이어 캐릭터 설정
	/// </summary>
	public void SetPlayerCharacter(JumpCharacterSpec pCharacterSpec)
	{
		aPrevPlayerCharacterSpec = aPlayerCharacterSpec;
		aPlayerCharacterSpec = pCharacterSpec;
		SetPrefString(cPlayerCharacterPrefKey, pCharacterSpec.aSpecName);
	}

	/// <summary>
	/// 최고 기록 갱신.
	/// </summary>
	public void SetBestHeight(int pBestHeight)
	{
		// Any different value replaces the stored one, including a lower height. Callers must pass
		// only real new bests.
		if (aPlayerRecord.aBestHeight == pBestHeight)
		{
			return;
		}

		aPlayerRecord.aBestHeight = pBestHeight;
		SetPrefInt(cBestHeightPrefKey, aPlayerRecord.aBestHeight);

		// 최고 기록 갱신
		if (aOnUpdateBestHeightDelegate != null)
		{
			aOnUpdateBestHeightDelegate.Invoke(pBestHeight);
		}
	}

	/// <summary>
	/// 스킬1 사용 횟수 설정
	/// </summary>
	public void SetSkill1Count(int pSkill1Count)
	{
		aPlayerRecord.aSkill1Count = pSkill1Count;
		SetPrefInt(cSkill1CountPrefKey, aPlayerRecord.aSkill1Count);
	}

	/// <summary>
	/// 스킬2 사용 횟수 설정
	/// </summary>
	public void SetSkill2Count(int pSkill2Count)
	{
		aPlayerRecord.aSkill2Count = pSkill2Count;
		SetPrefInt(cSkill2CountPrefKey, aPlayerRecord.aSkill2Count);
	}

	/// <summary>
	/// 플레이 횟수 셋팅.
	/// </summary>
	public void SetPlayCount(int pPlayCount)
	{
		if ((int)aPlayCount == pPlayCount)
		{
			return;
		}

		aPlayCount = (EncryptInt)pPlayCount;
		SetPrefInt(cPlayCountPrefKey, (int)aPlayCount);
	}

	/// <summary>
	/// 돈 변경.
	/// </summary>
	public void ChangeGold(GameNetworkProtocol.GoldChangeType pGoldChangeType, int pGoldChange)
	{
		if (pGoldChange == 0)
		{
			return;
		}

		// The balance is clamped at zero, so an over-spend just empties it. The requested change,
		// not the clamped difference, is what gets sent to the server.
		aGold = (EncryptInt)((int)aGold + pGoldChange);

		if ((int)aGold < 0)
		{
			aGold = (EncryptInt)0;
		}

		SetPrefInt(cGoldPrefKey, (int)aGold);

		// The change types listed here are only saved on the device. Every other type is reported
		// to the server, and when the reply comes back without an error, the server's gold total
		// replaces the local value.
		switch (pGoldChangeType)
		{
			case GameNetworkProtocol.GoldChangeType.PlayReward:
			case GameNetworkProtocol.GoldChangeType.GradeUpReward:
			case GameNetworkProtocol.GoldChangeType.FaceBookFirstLogin:
			case GameNetworkProtocol.GoldChangeType.FaceBookFeedShare:
			case GameNetworkProtocol.GoldChangeType.CharacterUnlock:
			case GameNetworkProtocol.GoldChangeType.AttendanceReward:
				break;
			default:
				GameManager.main.aNetworkProtocol.Request_RecordGold(DateTime.Now, pGoldChange, pGoldChangeType, null,
				                                                     (string pError, object pUserInfo) =>
				                                                    {
						if (string.IsNullOrEmpty(pError))
						{
							Dictionary<string, object> lUserInfo = (Dictionary<string, object>)pUserInfo;
							int lGold = int.Parse(lUserInfo["GOLD"].ToString());
							aGold = (EncryptInt)lGold;
							SetPrefInt(cGoldPrefKey, (int)aGold);
						}
				});
				break;
		}
	}

	/// <summary>
	/// 플레이 평가 점수 셋.
	/// </summary>
	public void SetEvaluationStar(int pEvaluationStar)
	{
		aEvaluationStar = pEvaluationStar;
		SetPrefInt(cEvaluationStarPrefKey, aEvaluationStar);
	}

	/// <summary>
	/// 튜토리얼 단계 셋.
	/// </summary>
	public void SetTutorialLevel(int pTutorialLevel)
	{
		aTutorialLevel = pTutorialLevel;
		SetPrefInt(cTutorialLevelPrefKey, aTutorialLevel);
	}

	/// <summary>
	/// 랭업 알림 재설정
	/// </summary>
	public void ResetRankingUpNotification()
	{
		aLastGrade = aGrade;
		aLastRanking = aRanking;
		SetPrefInt(cLastGradePrefKey, (int)aLastGrade);
		SetPrefInt(cLastRankingPrefKey, (int)aLastRanking);
		ZPlayerPrefs.Save();
	}

	/// <summary>
	/// 랭킹 갱신 확인
	/// </summary>
	public bool CheckIsRankingUpNotified()
	{
		if ((int)aLastGrade != (int)aGrade || (int)aLastRanking != (int)aRanking)
		{
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// 캐릭터 잠금 해제 확인
	/// </summary>
	public bool CheckIsCharacterUnlocked(JumpCharacterSpec pCharacterSpec)
	{
		for (int lIdx = 0; lIdx < aCharacterSpecList.Count; lIdx++)
		{
			if (aCharacterSpecList[lIdx] == pCharacterSpec)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 캐릭터 잠금 해제
	/// </summary>
	public void UnlockCharacter(JumpCharacterSpec pCharacterSpec)
	{
		// A spec is only unlocked once. It takes the next free slot, and the count is updated
		// after the name so both stay in step.
		if (CheckIsCharacterUnlocked(pCharacterSpec))
		{
			return;
		}

		int lListCount = aCharacterSpecList.Count;

		aCharacterSpecList.Add(pCharacterSpec);

		SetPrefString(cCharacterSpecNamePrefKey + lListCount.ToString(), pCharacterSpec.aSpecName);
		SetPrefInt(cCharacterCountPrefKey, aCharacterSpecList.Count);


		ZPlayerPrefs.Save();
	}

	/// <summary>
	/// 출석 번호 셋
	/// </summary>
	public void SetAttendanceNo(int pAttendanceNo)
	{
		aAttendanceNo = (EncryptInt)pAttendanceNo;
		SetPrefInt(cAttendanceNo, (int)aAttendanceNo);
	}

	/// <summary>
	/// 출석 일 셋
	/// </summary>
	public void SetAttendanceDayCount(int pAttendanceDayCount)
	{
		aAttendanceDayCount = (EncryptInt)pAttendanceDayCount;
		SetPrefInt(cAttendanceDayCount, (int)aAttendanceDayCount);
	}

	/// <summary>
	/// 출석 날짜 셋
	/// </summary>
	public void SetAttendanceDate(DateTime pAttendanceDate)
	{
		aAttendanceDate = pAttendanceDate;
		SetPrefString(cAttendanceDate, aAttendanceDate.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// 출석 리워드 체크
	/// </summary>
	public bool CheckAttendanceReward(int pAttendanceNo)
	{
		// An attendance number of zero or less means attendance has never been recorded, so the
		// reward is always offered.
		if ((int)aAttendanceNo <= 0)
		{
			return true;
		}

		bool lIsTodayLastAttendance = pAttendanceNo == (int)aAttendanceNo;
		bool lIsLessMaxDayCount = (int)aAttendanceDayCount < DailyReward.sMaxDayCount;
		bool lIsTodayNextDay = IsPastDay(aAttendanceDate);

		if (!lIsTodayNextDay)
		{
			return false;
		}

		// The same attendance event can pay again on a later day until the day count reaches
		// DailyReward.sMaxDayCount.
		if (lIsTodayLastAttendance && !lIsLessMaxDayCount)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 출석 리워드 리로드 체크
	/// </summary>
	public bool CheckReloadAttendanceReward(int pAttendanceNo)
	{
		if ((int)aAttendanceNo <= 0)
		{
			return true;
		}
		
		bool lIsTodayLastAttendance = pAttendanceNo == (int)aAttendanceNo;
		bool lIsLessMaxDayCount = (int)aAttendanceDayCount < DailyReward.sMaxDayCount;
		bool lIsTodayNextDay = IsPastDay(aAttendanceDate);
		
		// This is true only on a later calendar day, when the stored event is a different one and
		// its day count is already at or past the maximum.
		return !lIsTodayLastAttendance && !lIsLessMaxDayCount && lIsTodayNextDay;
	}

	/// <summary>
	/// 클라이언트 캐릭터 리스트 인코딩
	/// </summary>
	public int EncodeCharacterSpecList(List<JumpCharacterSpec> pCharacterSpecList)
	{
		int lCharState = 0;

		foreach (JumpCharacterSpec lSpec in pCharacterSpecList)
		{
			// A spec number packs a type and a variant: the thousands give the type, which picks
			// the decimal digit, and the last digit is the value stored in it. Example: specs 1001
			// and 3002 give 1*1 + 100*2 = 201. Two owned specs of the same type add into one
			// digit, so the digit can exceed 2 or carry into the next type.
			int lSpecTypeNo = lSpec.aSpecNo / 1000;
			int lBitPower = (int)Mathf.Pow(10, lSpecTypeNo - 1);

			int lState = lBitPower * (lSpec.aSpecNo % 10);

			lCharState += lState;
		}

		Debug.Log("JumpCharacterSpec Encode : " + lCharState);
		
		return lCharState;
	}
	
	/// <summary>
	/// 클라이언트 캐릭터 리스트 디코딩
	/// </summary>
	public void DecodeCharacterSpecList(int pCharState)
	{
		int lSpecCount = 0;
		int lCharSpecIndex = 0;

		// Reads the digits from least significant up, and digit k stands for type k+1. A digit of
		// 1 restores spec (k+1)*1000+1, and a digit of 2 or more restores both +1 and +2. Example:
		// 201 restores 1001, then nothing for type 2, then 3001 and 3002.
		do
		{
			int lState = pCharState % 10;
			pCharState /= 10;

			int lSpecNo = 0;
			int lSubSpecNo = 0;

			// The sub spec is worked out first but written after the main spec, so the saved slots
			// always list +1 before +2 for the same type.
			if (lState >= 2)
			{
				lSubSpecNo = (lCharSpecIndex + 1) * 1000 + 2;
			}

			if (lState >= 1)
			{
				lSpecNo = (lCharSpecIndex + 1) * 1000 + 1;
			}

			// Spec numbers the table cannot find are skipped without using a slot, so the stored
			// count only covers names that were written.
			if (lSpecNo > 0)
			{
				JumpCharacterSpec lSpec = JumpCharacterSpecTable.@get.FindSpec(lSpecNo);
				if (lSpec != null)
				{
					SetPrefString(cCharacterSpecNamePrefKey + lSpecCount.ToString(), lSpec.aSpecName);
					lSpecCount += 1;
				}
			}

			if (lSubSpecNo > 0)
			{
				JumpCharacterSpec lSubSpec = JumpCharacterSpecTable.@get.FindSpec(lSubSpecNo);
				if (lSubSpec != null)
				{
					SetPrefString(cCharacterSpecNamePrefKey + lSpecCount.ToString(), lSubSpec.aSpecName);
					lSpecCount += 1;
				}
			}

			lCharSpecIndex += 1;

		} while (pCharState > 0);

		// Only the slots up to the new count are rewritten. Slots above it keep their old names,
		// but Load never reads past the count.
		SetPrefInt(cCharacterCountPrefKey, lSpecCount);
	}

	/// <summary>
	/// Migration 필요 여부
	/// </summary>
	public bool NeedMigration()
	{
		// Migration is wanted only when the old "Test_" save holds a character count other than
		// zero.
		int lMigrationCharCnt = ZPlayerPrefs.GetInt("Test_" + cCharacterCountPrefKey, 0, true);
		if (lMigrationCharCnt != 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// 미션 정보 갱신
	/// </summary>
	public void UpdateMissionInfo(bool pMissionStageCompleted = false)
	{
		DateTime lCurrentTime = DateTime.Now;
		// A new day starts either when the day of the month changes or when at least 24 hours have
		// passed. The second test covers the same day number in a different month.
		bool lIsUpdated = aMissionRecord.aMissionDate.Day != lCurrentTime.Day ||
						  (lCurrentTime - aMissionRecord.aMissionDate).TotalDays >= 1;

		if (!lIsUpdated && !pMissionStageCompleted)
		{
			return;
		}

		int lMissionStage = 1;
		if (pMissionStageCompleted)
		{
			// Finishing a stage on the same day moves on to the next stage. If a new day has
			// begun, the count starts again at stage 1.
			lMissionStage = lIsUpdated ? 1 : (int)aMissionRecord.aMissionStage + 1;
		}

		aMissionRecord.aMissionStage = (EncryptInt)lMissionStage;
		SetPrefInt(cMissionStagePrefKey, (int)aMissionRecord.aMissionStage);

		// With every mission cleared, the target is set to 0 and the mission date is left as it
		// is. That means the new-day check keeps succeeding on later calls.
		if (aMissionRecord.aIsMissionAllClear)
		{
			SetPrefInt(cMissionTargetPrefKey, 0);
			return;
		}

		GameMissionSimulator.@get.GetRandomMissionTarget(aPlayerRecord.aBestHeight, (int)aMissionRecord.aMissionStage);

		if (lIsUpdated)
		{
			aMissionRecord.aMissionDate = lCurrentTime;
			SetPrefString(cMissionDatePrefKey, lCurrentTime.ToString(CultureInfo.InvariantCulture));
		}
	}

	/// <summary>
	/// 미션 스테이지 완료
	/// </summary>
	public void SetMissionStageCompleted()
	{
		// Only the most recent aStageDayCount*2 cleared targets are kept, and the oldest entry is
		// dropped first.
		if (aMissionRecord.aMissionTargetCleared.Count >= GameMissionSimulator.@get.aStageDayCount * 2)
		{
			aMissionRecord.aMissionTargetCleared.RemoveAt(0);
		}

		aMissionRecord.aMissionTargetCleared.Add(aMissionRecord.aMissionTargetIndex);

		string lClearTargetString = string.Empty;
		for (int lIdx = 0; lIdx < aMissionRecord.aMissionTargetCleared.Count; lIdx++)
		{
			// Every entry is followed by a comma, which leaves an empty last piece after
			// splitting. LoadMissionRecord skips it because TryParse fails on it.
			lClearTargetString += string.Format("{0},", aMissionRecord.aMissionTargetCleared[lIdx]);
		}

		SetPrefString(cMissionTargetClearedPrefKey, lClearTargetString);

		UpdateMissionInfo(true);
	}

	/// <summary>
	/// 미션 타겟 셋
	/// </summary>
	public void SetMissionTarget(int pTargetIndex)
	{
		aMissionRecord.aMissionTargetIndex = pTargetIndex;
		SetPrefInt(cMissionTargetPrefKey, pTargetIndex);
	}

	/// <summary>
	/// 미션 pref 리셋
	/// </summary>
	public void ResetMissionPlayerPref()
	{
		ResetPref(cMissionStagePrefKey);
		ResetPref(cMissionDatePrefKey);
		ResetPref(cMissionTargetPrefKey);
		ResetPref(cMissionTargetClearedPrefKey);
	}

	/// <summary>
	/// 트라이얼 캐릭터 체험을 수행함
	/// </summary>
	public void DoneTrialCharacter()
	{
		SetPrefString(cTrialCharacterPrefKey, DateTime.Now.ToString());
	}
	
	/// <summary>
	/// 트라이얼 캐릭터 체험을 수행할수 있는지
	/// </summary>
	public bool CanTrialCharacter()
	{
		string lDoneTrialCharacterTime = GetPrefString(cTrialCharacterPrefKey, string.Empty);
		if (string.IsNullOrEmpty(lDoneTrialCharacterTime))
		{
			return true;
		}

		DateTime lDateTime = DateTime.Parse(lDoneTrialCharacterTime);
		return IsPastDay(lDateTime);
	}

	/// <summary>
	/// 트라이얼 캐릭터 체험이 다시 열리는 시간을 획득함
	/// </summary>
	public DateTime OpenTrialCharacterDateTime()
	{
		string lDoneTrialCharacterTime = GetPrefString(cTrialCharacterPrefKey, string.Empty);
		if (string.IsNullOrEmpty(lDoneTrialCharacterTime))
		{
			return DateTime.Now;
		}
		
		DateTime lDateTime = DateTime.Parse(lDoneTrialCharacterTime);
		lDateTime = lDateTime.AddDays(1);
		// Returns midnight of the day after the trial was used, the same point from which
		// IsPastDay allows it again.
		return new DateTime(lDateTime.Year, lDateTime.Month, lDateTime.Day);
	}

	/// <summary>
	/// 미션 기록 로드
	/// </summary>
	private void LoadMissionRecord()
	{
		if (aMissionRecord == null)
		{
			aMissionRecord = new MissionRecord();
		}

		string lMissionDateString = GetPrefString(cMissionDatePrefKey, string.Empty);
		if (string.IsNullOrEmpty(lMissionDateString))
		{
			// A missing mission date is set one day in the past, so the first UpdateMissionInfo
			// call treats it as a new day and picks a target.
			aMissionRecord.aMissionDate = DateTime.Now.AddDays(-1);
		}
		else
		{
			aMissionRecord.aMissionDate = ParsePrefDate(lMissionDateString, DateTime.Now.AddDays(-1));
		}
			
		aMissionRecord.aMissionStage = (EncryptInt)GetPrefInt(cMissionStagePrefKey, 1);
		aMissionRecord.aMissionTargetIndex = GetPrefInt(cMissionTargetPrefKey, 0);
		aMissionRecord.aMissionTargetCleared.Clear();

		string lMissionTargetCleared = GetPrefString(cMissionTargetClearedPrefKey, string.Empty);
		string[] lClearedIndexes = lMissionTargetCleared.Split(',');
		for (int lIdx = 0; lIdx < lClearedIndexes.Length; lIdx++)
		{
			int lTarget = 0;
			if (int.TryParse(lClearedIndexes[lIdx], out lTarget))
			{
				aMissionRecord.aMissionTargetCleared.Add(lTarget);
			}
		}

		GameMissionSimulator.@get.Reset();
	}
    
	/// <summary>
	/// pOriginDate보다 과거인지 확인 (날짜만 비교)
	/// </summary>
	private bool IsPastDay(DateTime pOriginDate)
	{
		DateTime lCurrentDate = DateTime.Now;
		// A stored date in the future, for example after the device clock was turned back, never
		// counts as past.
		if (lCurrentDate.CompareTo(pOriginDate) < 0)
		{
			return false;
		}
		
		// Each part is compared on its own, so any later part is enough. Example: from 31 Jan to 1
		// Feb, the month is larger, which counts as past even though the day is smaller.
		return lCurrentDate.Year > pOriginDate.Year || lCurrentDate.Month > pOriginDate.Month || lCurrentDate.Day > pOriginDate.Day;
	}

	/// <summary>
	/// Reads a saved date: in the invariant culture it is saved in, else in the current culture of a
	/// value saved before that; pDefault when neither reads it.
	/// </summary>
	public static DateTime ParsePrefDate(string pText, DateTime pDefault)
	{
		DateTime lDate;
		if (DateTime.TryParse(pText, CultureInfo.InvariantCulture, DateTimeStyles.None, out lDate) || DateTime.TryParse(pText, out lDate))
		{
			return lDate;
		}
		return pDefault;
	}
}

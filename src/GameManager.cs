/*
 * Keeps one game-wide controller alive across scene loads and ties together the subsystems wired
 * in through the Inspector. Awake loads saved options and account state from PlayerPrefs through a
 * PPFAccount wrapper. Login then either asks the server for auth or falls back to a local account.
 * CompareAccount reconciles the local account with the server's and ends in a game start, a lobby
 * popup or an account-mapping request. The same object also switches balance tables, routes store
 * purchase results to the stage or lobby, and finishes pending purchases once the lobby scene is
 * active. All callers share the a* properties and mPPFAccount, so Awake must run before any of
 * them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Only one instance survives. The first to run Awake becomes main and persists across scene loads,
/// while later copies disable their subsystem objects and destroy themselves. Other code reaches
/// the survivor through GameManager.main.
/// </summary>
public class GameManager : MonoBehaviour
{
    // ### Inspector - References

    public GameAnalytics            vAnalytics;
    public GameUserData             vUserData;
    public GameRankingSimulator     vRankingSimulator;
    /// <summary>
    /// Awake also assigns this object to aNetworkProtocol, so network calls reach it under both
    /// names and share one connection state.
    /// </summary>
    public GameHttpNetwork          vHttpNetwork;
    public GameLogger               vLogger;
    public GameMoreGame             vMoreGame;
    public GameCenter               vGameCenter;

    /// <summary>
    /// Its vPPFFaceBook object is passed to account mapping and read for the stats sent by
    /// _SyncData. Awake does not null-check it.
    /// </summary>
    public GameFaceBook             vGameFaceBook;

    public GameAuthenticate         vGameAuthenticate;

    public LocalNotificationMgr     vLocalNotificationMgr;

    public GameCrossPromotion       vCrossPromotion;

    public GameAdMobMgr             vAdmobMgr;

    /// <summary>
    /// Store purchases are confirmed through this object, either right away for the continue
    /// product or after a successful commit in _FinishPurchases.
    /// </summary>
    public GameUnityIAP             vGameUnityIAP;

    /// <summary>
    /// Awake passes the three fonts to LocalizingLabel and LocalizingText. vThaiFont is not among
    /// the references Awake checks.
    /// </summary>
    public Font                     vDefaultFont;
    public Font                     vRecommendedFont;
    public Font                     vThaiFont;
    /// <summary>
    /// If Awake runs while this scene is active, the manager deactivates its own GameObject.
    /// </summary>
    public string                   vLoadingSceneName   = "Loading";

    /// <summary>
    /// Many paths compare the active scene name with this value to decide whether to wait, reload
    /// the lobby or show lobby popups.
    /// </summary>
    public string                   vLobbySceneName     = "Lobby";

    public string                   vStageSceneName     = "Stage";

    public string                   vBattleLobbySceneName = "BattleLobby";

    public string                   vBattleStageSceneName = "BattleStage";

    /// <summary>
    /// Applied once in Awake, so later Inspector changes have no effect until the next start.
    /// </summary>
    public int                      vTargetFrameRate    = 60;


    public string                   vPlayTimeLog = null;

    public bool                     vIsTestingBanance = false;

    /// <summary>
    /// LoadBalance writes every newly loaded balance number here as well.
    /// </summary>
    public int                      vTestBalanceNo = 1;

    public GamePhase                vTestStartPhase;

    public bool                     vIsTestShowTestObjects = false;

    public bool                     vIsTestBarrierOn = false;

    public bool                     vIsTestNoPlatform = false;


    // ### Private Variable

    private const int                   cGameVersionValue = 2017041200;

    /// <summary>
    /// Version text is split on both dots and spaces, so "1.2.3 4 5" yields five parts. Two
    /// separators in a row yield an empty part, which fails to parse.
    /// </summary>
    private static readonly char[]      cAppPatchVersionSplitChars = new char[] { '.', ' ' };

    /// <summary>
    /// Set by the first Awake and cleared in OnDestroy only by that same instance.
    /// </summary>
    private static GameManager          sMain = null;

    /// <summary>
    /// Created in Awake before LoadPlay reads it. Every account property below reads through it, so
    /// none of them work before Awake.
    /// </summary>
    private PPFAccount                  mPPFAccount;

    private PPIABResponse               mUnFinishedPurchases = null;

    /// <summary>
    /// A shared no-op callback created on the first StartGame that reports a character change.
    /// Later calls reuse it instead of allocating a new lambda.
    /// </summary>
    private static GameNetworkProtocol.OnOnlineResponseDelegate rd = null;

    // ### Public Property

    public static GameManager           main
    {
        // Null before the first Awake and again after the main instance is destroyed.
        get { return sMain; }
    }

    /// <summary>
    /// LoadPlay sets this to true first. It becomes false only when no guid is given, no migration
    /// is needed and the prefs account is not a first account.
    /// </summary>
    public bool                         aIsNewAccount
    {
        get;
        private set;
    }

    /// <summary>
    /// This property and the three after it read straight from the PPFAccount prefs and cache
    /// nothing.
    /// </summary>
    public string                       aAccountGuid
    {
        get { return mPPFAccount.GetAccountGuid(); }
    }

    public PPFAccount.ACCOUNT_TYPE      aAccountType
    {
        get { return mPPFAccount.GetAccountType(); }
    }

    public string                       aAccountPrefPrefix
    {
        get { return mPPFAccount.GetAccountPrefPrefix(); }
    }

    public int                          aAccountGameAuth
    {
        get { return mPPFAccount.GetGameAuth(); }
    }

    /// <summary>
    /// Computed once in Awake from the screen size at that moment.
    /// </summary>
    public float                        aScreenRatio
    {
        get;
        private set;
    }

    /// <summary>
    /// None after Awake. StartGame and RetryGame set NewGame or RetryGame just before loading the
    /// stage scene.
    /// </summary>
    public GamePhase                    aGamePhase
    {
        get;
        private set;
    }

    public GameMode                     aGameMode
    {
        get;
        private set;
    }

    public int                          aAppVersion
    {
        get;
        private set;
    }

    /// <summary>
    /// Starts at 0. LoadBalance returns early when asked for the current number, so loading balance
    /// 0 first does nothing.
    /// </summary>
    public int                          aBalanceNo
    {
        get;
        private set;
    }

    /// <summary>
    /// This and the two options below are stored as 1 or 0. LoadPlay treats any stored value above
    /// 0 as on.
    /// </summary>
    public bool                         aIsEffectOn
    {
        get;
        private set;
    }

    public bool                         aIsLightOn
    {
        get;
        private set;
    }

    /// <summary>
    /// While on, resume checks, StartLogin and TryConnectNetwork all skip the server and stay
    /// local.
    /// </summary>
    public bool                         aIsAirplaneModeOn
    {
        get;
        private set;
    }

    /// <summary>
    /// The same object as vHttpNetwork, assigned in Awake.
    /// </summary>
    public IGameNetworkProtocol         aNetworkProtocol
    {
        get;
        private set;
    }

    public GameRankingDataTable         aRankingDataTable
    {
        get;
        private set;
    }

    /// <summary>
    /// LoadPlay clears this. StartGame sets it when the tutorial is already done or a trial
    /// character is played.
    /// </summary>
    public bool                         aIsForceExit
    {
        get;
        private set;
    }

    /// <summary>
    /// StartGame reads it to skip tutorial handling for a trial character.
    /// </summary>
    public bool                         aIsTrialCharacter
    {
        get;
        private set;
    }

    // ### Unity - Lifecycle

    void                Awake()
    {
        // Missing references are only logged here and execution continues, so a null one still
        // fails at its first use below.
        if (vAnalytics == null)
            Logger.LogError("vAnalytics is empty - " + this);
        if (vUserData == null)
            Logger.LogError("vUserData is empty - " + this);
        if (vRankingSimulator == null)
            Logger.LogError("vRankingSimulator is empty - " + this);
        if (vHttpNetwork == null)
            Logger.LogError("vHttpNetwork is empty - " + this);
        if (vLogger == null)
            Logger.LogError("vLogger is empty - " + this);
        if (vMoreGame == null)
            Logger.LogError("vMoreGame is empty - " + this);
        if (vGameCenter == null)
            Logger.LogError("vGameCenter is empty - " + this);
        if (vDefaultFont == null)
            Logger.LogError("vDefaultFont is empty - " + this);
        if (vRecommendedFont == null)
            Logger.LogError("vRecommendedFont is empty - " + this);
        if (vGameAuthenticate == null)
            Logger.LogError("vGameAuthenticate is empty - " + this);
        if (vLocalNotificationMgr == null)
            Logger.LogError("vLocalNotificationMgr is empty - " + this);
        if (vCrossPromotion == null)
            Logger.LogError("vCrossPromotion is empty - " + this);
        if (vAdmobMgr == null)
            Logger.LogError("vAdmobMgr is empty - " + this);
        if (vGameUnityIAP == null)
            Logger.LogError("vGameUnityIAP is empty - " + this);

        // The first instance claims the singleton slot. Any other instance takes the branch below.
        if (sMain == null)
        {
            sMain = this;
            // DontDestroyOnLoad is applied only in play mode.
            if (Application.isPlaying == true)
                DontDestroyOnLoad(gameObject);
        }
        else if (sMain != this)
        {
            // A duplicate disables its own subsystem children and destroys itself. It returns
            // before any setup, so it never subscribes to sceneLoaded or touches PlayerPrefs.
            vAnalytics.gameObject.SetActive(false);
            vUserData.gameObject.SetActive(false);
            vRankingSimulator.gameObject.SetActive(false);
            vHttpNetwork.gameObject.SetActive(false);
            vLogger.gameObject.SetActive(false);
            vMoreGame.gameObject.SetActive(false);
            vGameCenter.gameObject.SetActive(false);
            vLocalNotificationMgr.gameObject.SetActive(false);
            DestroyObject(gameObject);
            return;
        }

        aNetworkProtocol = vHttpNetwork;

        // Must exist before LoadPlay below, which reads and may reset the account prefs.
        mPPFAccount = new PPFAccount();

        LocalizingLabel.SetLocalizingFont(vDefaultFont, vRecommendedFont, vThaiFont);
        LocalizingText.SetLocalizingFont(vDefaultFont, vRecommendedFont, vThaiFont);

        vAnalytics.StartSession();

        // Passing null means no account switch. Only version mismatches can wipe the prefs here.
        LoadPlay(null);

        // Runs after LoadPlay so the ranking table is built from user data that has already been
        // loaded.
        vRankingSimulator.LoadTable(vUserData);

        aRankingDataTable = new GameRankingDataTable();

        aAppVersion = _GetAppVersion();

        aScreenRatio = GetScreenRatio();

        aGamePhase = GamePhase.None;

        Application.targetFrameRate = vTargetFrameRate;

        // Only the main instance subscribes, and OnDestroy removes the handler for that instance.
        SceneManager.sceneLoaded += _OnSceneLoaded;

        // An inactive object gets no Start call until it is activated, so network initialization
        // waits too.
        if (SceneManager.GetActiveScene().name == vLoadingSceneName)
            gameObject.SetActive(false);
    }

    void                Start()
    {
        // Runs after every Awake, so aNetworkProtocol is already set.
        aNetworkProtocol.InitNetwork();
        vCrossPromotion.Init();
    }

    void                OnApplicationPause(bool pPause)
    {
        // Only acts on resume, and does nothing while airplane mode is on.
        if (!pPause)
        {
            if (aIsAirplaneModeOn == true)
                return;

            // Captured before the request so the callback knows whether the game was offline
            // before this check.
            bool lIsConnected = aNetworkProtocol.aIsConnected;
            aNetworkProtocol.Request_Check_Alive((string pError, object pUserInfo) =>
            {
                if (string.IsNullOrEmpty(pError) == true)
                {
                    // Re-authenticates only in the lobby and only if the game was offline before
                    // resuming. A game that was already connected just keeps going.
                    if (SceneManager.GetActiveScene().name.Equals(vLobbySceneName) == true && lIsConnected == false)
                    {
                        vHttpNetwork.SetIndicator();

                        vGameAuthenticate.RequestAuthInfo();
                    }
                }
                else
                {
                    // A failed alive check marks the server as down.
                    aNetworkProtocol.SetServerStatus(false);
                }
            });
        }
    }

    void                OnDestroy()
    {
        // A destroyed duplicate skips this, leaving the main instance's handler and slot
        // untouched.
        if (sMain == this)
        {
            SceneManager.sceneLoaded -= _OnSceneLoaded;
            sMain = null;
        }
    }

    void                OnApplicationQuit()
    {
        vAnalytics.LogInGamePlayCount();
    }

    // ### Public - Meta Info

    public void         InitAccount()
    {
        // Writes the current save and balance versions so the next LoadPlay finds no mismatch,
        // marks the account LOCAL, then flushes PlayerPrefs to disk.
        mPPFAccount.SetSaveVersion(cGameVersionValue);
        mPPFAccount.SetBalanceVersion(GameConfig.get.aBalanceVersion);
        mPPFAccount.SetAccountGuid(aAccountGuid);
        mPPFAccount.SetAccountType(PPFAccount.ACCOUNT_TYPE.LOCAL);
        PlayerPrefs.Save();
    }

    public void         SetGameAuth()
    {
        // Always stores 1.
        int lGameAuth = 1;
        mPPFAccount.SetGameAuth(lGameAuth);
    }

    /// <summary>
    /// Server alive check. 
    /// </summary>
    public void         CheckAlive(GameNetworkProtocol.OnOnlineResponseDelegate pOnResponseDelegate)
    {
        aNetworkProtocol.Request_Check_Alive(pOnResponseDelegate);
    }

    public void         StartLogin()
    {
        // The online path needs both airplane mode off and a live connection. Otherwise
        // SetLocalAccount runs, which ends in ForceStartGame.
        if (aIsAirplaneModeOn == false && vHttpNetwork.aIsConnected == true)
        {
            vGameAuthenticate.RequestAuthInfo();
        }
        else
        {
            SetLocalAccount();
        }
    }

    public void         ResetPlay()
    {
        UnityEngine.Debug.Log("ResetPlay()");
    }

    /// <summary>
    /// Decides whether saved prefs must be wiped, then reloads options and user data. A wipe
    /// happens when the stored save version differs from cGameVersionValue, when the stored balance
    /// version differs from the config, or when a different non-empty guid is passed in.
    /// </summary>
    public void         LoadPlay(string pAccountGuid)
    {
        bool lIsResetSetting = false;

        // On a fresh install the key is missing, so no reset is triggered.
        if (mPPFAccount.HasSaveVersionKey() == true)
        {
            int lSavedVersion = mPPFAccount.GetSaveVersion();
            if (lSavedVersion != cGameVersionValue)
                lIsResetSetting = true;
        }

        bool lIsOldBalanceVersion = false;
        if (mPPFAccount.HasBalanceVersionKey() == true)
        {
            string lSavedBalanceVersion = mPPFAccount.GetBalanceVersion();
            if (string.Compare(lSavedBalanceVersion, GameConfig.get.aBalanceVersion) != 0)
                lIsOldBalanceVersion = true;
        }

        bool lIsOldUser = false;
        aIsNewAccount = true;
        if (string.IsNullOrEmpty(pAccountGuid) == false)
        {
            // Passing the guid already stored keeps the prefs and leaves aIsNewAccount true.
            if (string.Compare(aAccountGuid, pAccountGuid) != 0)
            {
                mPPFAccount.SetAccountGuid(pAccountGuid);
                lIsOldUser = true;
            }
        }
        else
        {
            if (vUserData.NeedMigration() == true)
            {
                mPPFAccount.SetAccountGuid("Test");
            }
            else if (mPPFAccount.IsFirstPrefAccount() == false)
            {
                aIsNewAccount = false;
            }
        }

        // The wipe happens before any option is read, so every option below comes back as whatever
        // PPFAccount returns for a missing key.
        if (lIsResetSetting == true || lIsOldBalanceVersion == true || lIsOldUser == true)
        {
            UnityEngine.Debug.LogWarning("[INFO] PlayerPrefs.DeleteAll() - (lIsOldSaveVersion || lIsOldBalanceVersion || lIsOldUser)");
            PlayerPrefs.DeleteAll();
        }

        // LOAD LOCALIZING LANGUAGE
        string lLanguage = mPPFAccount.GetLocalizingLanguage();
        LocalizingTable.get.SetLanguage(LocalizingTable.get.ParseLocalizingLanguage(lLanguage));

        // LOAD EFFECT OPTION
        int lEffectOption = mPPFAccount.GetEffectOption();
        // Any positive stored value counts as on. Zero or a negative value counts as off.
        aIsEffectOn = (lEffectOption > 0) ? true : false;

        // LOAD LIGHT OPTION
        int lLightOption = mPPFAccount.GetLightOption();
        aIsLightOn = (lLightOption > 0) ? true : false;

        // LOAD AIRPLANE MODE OPTION
        int lAirplaneModeOption = mPPFAccount.GetAirplaneModeOption();
        aIsAirplaneModeOn = (lAirplaneModeOption > 0) ? true : false;

        string lGameMode = mPPFAccount.GetGameMode();
        // Any unrecognised saved string falls back to TimeAttack.
        switch (lGameMode)
        {
            case "TimeAttack":
                aGameMode = GameMode.TimeAttack;
                break;
            case "NoLimit":
                aGameMode = GameMode.NoLimit;
                break;
            default:
                aGameMode = GameMode.TimeAttack;
                break;
        }
        aGameMode = GameMode.TimeAttack;

        // Runs after any wipe, so user data loads from the prefs as they stand now.
        vUserData.Load();

        if (GameManager.main.aIsAirplaneModeOn)
        {
            vMoreGame.gameObject.SetActive(false);
        }

        // Every load clears the force-exit flag that StartGame may set.
        SetIsForceExit(false);
    }

    public void         SavePlay()
    {
        // The setters below write through PPFAccount but never call PlayerPrefs.Save themselves.
        // Call this to flush.
        PlayerPrefs.Save();
    }

    public void         SetLocalizingLanguage(LocalizingLanguage pLocalizingLanguage)
    {
        LocalizingTable.get.SetLanguage(pLocalizingLanguage);
        // Stored as the enum name, which LoadPlay turns back into a value through
        // ParseLocalizingLanguage.
        mPPFAccount.SetLocalizingLanguage(pLocalizingLanguage.ToString());
    }

    public void         SetEffectOption(bool pIsEffectOn)
    {
        aIsEffectOn = pIsEffectOn;
        mPPFAccount.SetEffectOption(pIsEffectOn ? 1 : 0);
    }

    public void         SetLightOption(bool pIsLightOn)
    {
        aIsLightOn = pIsLightOn;
        mPPFAccount.SetLightOption(pIsLightOn ? 1 : 0);
    }

    public void         SetAirplaneModeOption(bool pIsAirplaneModeOn)
    {
        // Turning the mode on drops any connection and hides the more-games object. Turning it off
        // checks the server, re-authenticates if it answers, and shows the object again.
        aIsAirplaneModeOn = pIsAirplaneModeOn;
        mPPFAccount.SetAirplaneModeOption(pIsAirplaneModeOn ? 1 : 0);

        if (aIsAirplaneModeOn)
        {
            if(aNetworkProtocol.aIsConnected == true)
            {
                aNetworkProtocol.DisconnectNetwork();
            }

            if(vMoreGame.gameObject.activeInHierarchy)
            {
                vMoreGame.gameObject.SetActive(false);
            }

        }
        else
        {
            if(aNetworkProtocol.aIsConnected == false)
            {
                // If the check fails, nothing else happens and the game stays offline until a
                // later attempt.
                aNetworkProtocol.Request_Check_Alive((string pError, object pUserInfo) =>
                {
                    if (string.IsNullOrEmpty(pError) == true)
                    {
                        vGameAuthenticate.RequestAuthInfo();
                    }
                });
            }

            if(vMoreGame.gameObject.activeInHierarchy == false)
            {
                vMoreGame.gameObject.SetActive(true);
            }
        }
    }

    public void         SetGameMode(GameMode pGameMode)
    {
        aGameMode = pGameMode;
        // Stored as the enum name, which matches the strings LoadPlay switches on.
        mPPFAccount.SetGameMode(aGameMode.ToString());
    }

    // ### Public - Scene

    public void         RestartLoading()
    {
        SceneManager.LoadScene(vLoadingSceneName);
    }

    public void         LoadLobby()
    {
        SceneManager.LoadScene(vLobbySceneName);
    }

    public void         ForceStartGame()
    {
        // A tutorial level of 0 or below goes straight to the stage. Any positive level sends the
        // player to the lobby.
        if(vUserData.aTutorialLevel <= 0)
        {
            StartGame();
        }
        else
        {
            LoadLobby();
        }

    }

    public void         StartGame()
    {
        // Only when the selected character differs from the previous one is it reported to the
        // server. The no-op callback ignores the result.
        if(vUserData.aPrevPlayerCharacterSpec.aSpecNo != vUserData.aPlayerCharacterSpec.aSpecNo)
        {
            if (rd == null)
                rd = (string pError, object pUserInfo) => { };

            vHttpNetwork.Request_Current_Character(vUserData.aPlayerCharacterSpec.aSpecNo, rd);
        }

        // Tutorial Skip
        if (vUserData.aTutorialLevel <= 0 || aIsTrialCharacter == true)
        {
            if(vUserData.aTutorialLevel <= 0)
                vUserData.IncrementPlayCount();

            SetIsForceExit(true);

            GameMissionSimulator.get.aSkipMission = true;
        }

        // The phase is set before the scene load so the stage scene can read it.
        aGamePhase = GamePhase.NewGame;
        SceneManager.LoadScene(vStageSceneName);
    }

    public void         RetryGame()
    {
        aGamePhase = GamePhase.RetryGame;
        SceneManager.LoadScene(vStageSceneName);
    }

    public void         QuitToLobby()
    {
        // The lobby loads whether or not the request succeeds. Server data is applied only on
        // success.
        aNetworkProtocol.Request_GameUserInfo((string pError, object pUserInfo) =>
        {
            if (string.IsNullOrEmpty(pError) == true)
            {
                vUserData.SetServerData(pUserInfo);
            }

            LoadLobby();
        });
    }

    public void         QuitApp(float pDelay)
    {
        // Needs this object to be active, because Unity cannot start a coroutine on an inactive
        // GameObject.
        StartCoroutine(_QuitApp(pDelay));
    }

    // ### Public - Balance

    public void         LoadBalance(int pBalanceNo)
    {
        // Asking for the current number is a no-op, which is how SetBalance avoids reloading an
        // unchanged balance.
        if (aBalanceNo == pBalanceNo)
            return;

        aBalanceNo = pBalanceNo;
        vTestBalanceNo = pBalanceNo;

        // Every spec table reloads before vUserData is notified, so OnLoadBalance sees the new
        // tables.
        JumpMapPlatformSpecTable.get.LoadBalance(pBalanceNo);
        JumpMapMovingPlatformSpecTable.get.LoadBalance(pBalanceNo);
        JumpMapItemSpecTable.get.LoadBalance(pBalanceNo);
        JumpSkillSpecTable.get.LoadBalance(pBalanceNo);
        JumpCharacterSpecTable.get.LoadBalance(pBalanceNo);

        vUserData.OnLoadBalance();
    }

    public void         RestoreBalance()
    {
        // Reads the number SetBalance saved before its last switch.
        int lSavedBalance = mPPFAccount.GetBalanceNumber();
        LoadBalance(lSavedBalance);
    }

    public bool         CheckValidBalance(int pCheckBalanceNo)
    {
        // 0 acts as a wildcard. With balance 3 loaded, 0 and 3 return true and 2 returns false.
        if (pCheckBalanceNo == 0 || pCheckBalanceNo == aBalanceNo)
            return true;

        return false;
    }

    public void         TryConnectNetwork()
    {
        // Only runs while offline with airplane mode off. A failed check falls back to
        // SetLocalAccount, which starts the game.
        if (aNetworkProtocol.aIsConnected == false && aIsAirplaneModeOn == false)
        {
            aNetworkProtocol.Request_Check_Alive((string pError, object result) =>
            {
                if (string.IsNullOrEmpty(pError) == true)
                {
                    vGameAuthenticate.RequestAuthInfo();
                }
                else
                {
                    SetLocalAccount();
                }
            });
        }
    }

    // ### Public - Main
    public void         SetIsForceExit(bool pIsForceExit)
    {
        aIsForceExit = pIsForceExit;
    }

    public void         SetIsTrialCharacter(bool pIsTrialCharacter)
    {
        aIsTrialCharacter = pIsTrialCharacter;
    }

    public void         SetBalance(int pLoginBalanceNo)
    {
        // 밸런스 적용
        if (GameConfig.get.aBalanceVariationSeed > 0)
        {
            if (aBalanceNo != pLoginBalanceNo)
            {
                // 밸런스가 다를 경우 - 기존 밸런스 저장
                mPPFAccount.SetBalanceNumber(aBalanceNo);
            }

            LoadBalance(pLoginBalanceNo);
        }
    }

    public void         SetLocalAccount()
    {
        // A first prefs account gets the device identifier as its guid and type LOCAL. LoadPlay
        // and the ranking are then reloaded. Either way the game starts through ForceStartGame.
        if (mPPFAccount.IsFirstPrefAccount() == true)
        {
            mPPFAccount.SetAccountGuid(SystemInfo.deviceUniqueIdentifier);
            mPPFAccount.SetAccountType(PPFAccount.ACCOUNT_TYPE.LOCAL);
            LoadPlay(null);
            vRankingSimulator.LoadTable(vUserData);
            vUserData.UpdateRanking(true);
        }
        ForceStartGame();
    }

    public void         CompareAccount(object pUserInfo)
    {
        // The server reply must be a string-keyed dictionary with the login id, NEW_ACCOUNT and
        // ACCOUNT_TYPE keys. A missing key or a non-numeric value throws here.
        Dictionary<string, object> lServerData = (Dictionary<string, object>)pUserInfo;

        string lLocalAccount    = mPPFAccount.GetAccountGuid();
        string lSaverAccount    = (string)lServerData["BRIBEVEL_LOGIN_ID"];
        int    lNewAccount      = int.Parse(lServerData["NEW_ACCOUNT"].ToString());   // 1 : 신규
        PPFAccount.ACCOUNT_TYPE lSaverAccountType = (PPFAccount.ACCOUNT_TYPE)int.Parse(lServerData["ACCOUNT_TYPE"].ToString());

        // Cleared before branching. Only the account-choice branch sets it again.
        vUserData.SetAccountChoice(false);

        Logger.Log(name + " : CompareAccount : server account - " + lSaverAccount + " : local account : " + lLocalAccount);
        // Matching guids keep the local account and pull fresh server data through _SyncData.
        if (string.Compare(lLocalAccount, lSaverAccount) == 0) // local == server
        {
            // 유저 데이터 동기화
            Logger.Log(name + " : CompareAccount : Matched Account");

            _SyncData();
        }
        else                                                // local != server
        {
            // 첫 로컬 로그인 or 로컬 mapping 진행 -> 계정 무시하고 서버 데이터로 매핑
            if (mPPFAccount.IsFirstPrefAccount() == true || mPPFAccount.GetAccountType().Equals(PPFAccount.ACCOUNT_TYPE.ONLINE))
            {
                Logger.Log("First Pref Account : " + mPPFAccount.IsFirstPrefAccount());
                Logger.Log("Account Type : " + mPPFAccount.GetAccountType().Equals(PPFAccount.ACCOUNT_TYPE.ONLINE));
                Logger.Log(name + " : CompareAccount : Mapping Server Data");

                SetPlayerData(pUserInfo);

                ForceStartGame();
            }
            else if (lNewAccount <= 0 && lSaverAccountType.Equals(PPFAccount.ACCOUNT_TYPE.ONLINE))
            {
                Logger.Log(name + " : CompareAccount : Popup Account Choice - " + vGameAuthenticate.aAuthenticate.aPlatform);

                vUserData.SetTempData(pUserInfo);
                
                vHttpNetwork.ResetIndicator();
                vUserData.SetAccountChoice(true);
                StartCoroutine(_LoadAccountMapping());
                LoadLobby();
            }
            else // 가입이력이 없는 서버(게스트) -> FACEBOOK or GAMECENTER 계정에 로컬 정보를 매핑
            {
                Logger.Log(name + " : CompareAccount : Mapping Local Data");

                RequestAccountMapping();
            }
        }
    }

    public void         RequestAccountMapping()
    {
        // Sends the user data, app version and social prefs object. On success, migration prefs
        // are deleted, the returned data is applied and the lobby loads. On error, only the
        // indicator is reset.
        vHttpNetwork.Request_Account_Mapping(
            vUserData,
            aAppVersion,
            vGameFaceBook.vPPFFaceBook,
            string.Empty,
            (string pError, object pUserInfo) =>
            {
                main.vHttpNetwork.ResetIndicator();

                if (string.IsNullOrEmpty(pError) == true)
                {
                    if (vUserData.NeedMigration())
                    {
                        vUserData.DeleteMigrationPrefs();
                    }

                    SetPlayerData(pUserInfo);
                    LoadLobby();
                }

            }
        );
    }

    public void         SetPlayerData(object pUserInfo)
    {
        // The evaluation star and tutorial level are read before the prefs reset and written back
        // after it, so the reset does not lose them.
        int lEvalStar = vUserData.aEvaluationStar;
        int lTutoLevel = vUserData.aTutorialLevel;

        _ResetPlayerPrefs();

        Logger.Log("SetPlayerData Tutorial level :" + lTutoLevel);

        vUserData.SetEvaluationStar(lEvalStar);
        vUserData.SetTutorialLevel(lTutoLevel);

        Dictionary<string, object> lServerData = (Dictionary<string, object>)pUserInfo;

        mPPFAccount.SetAccountGuid(       (string)lServerData["BRIBEVEL_LOGIN_ID"]);
        mPPFAccount.SetAccountType((PPFAccount.ACCOUNT_TYPE)int.Parse(lServerData["ACCOUNT_TYPE"].ToString()));

        vGameFaceBook.SetServerData(pUserInfo);
        vUserData.SetServerData(pUserInfo);

        int lLoginBalanceNo = int.Parse(lServerData["GSN"].ToString());
        // The balance number is the server GSN modulo the variation seed. For example, GSN 1234
        // with seed 10 gives balance 4. A seed of 0 turns switching off, and SetBalance ignores it.
        SetBalance(GameConfig.get.aBalanceVariationSeed > 0 ? lLoginBalanceNo % GameConfig.get.aBalanceVariationSeed : aBalanceNo);

        // Reloads the lobby only when it is already active, so it shows the new data.
        if (SceneManager.GetActiveScene().name == vLobbySceneName)
            LoadLobby();
    }

    private void        _ResetPlayerPrefs()
    {
        vUserData.ResetPlayerPrefs();
    }

    private void        _SyncData()
    {
        // Sends the current local stats to the server before fetching its data. The first-login
        // field is 0 while the first login is still available and 1 after it.
        vHttpNetwork.SendLoggerLogData(
            DateTime.Now,
            (int)main.vUserData.aGold,
            (int)main.vUserData.aPlayCount,
            (int)main.vUserData.aGrade,
            main.vUserData.aPlayerRecord.aBestHeight,
            main.vUserData.aPlayerRecord.aSkill1Count,
            main.vUserData.aPlayerRecord.aSkill2Count,
            (main.vGameFaceBook.vPPFFaceBook.GetAvailableFirstLogin() == true) ? 0 : 1,
            main.vGameFaceBook.vPPFFaceBook.GetFeedShareCount(),
            main.vGameFaceBook.vPPFFaceBook.GetFeedShareTimestamp()
        );


        // On success, the server's identity, user data and balance replace the local ones and the
        // game starts. On error, only the indicator is reset.
        vHttpNetwork.Request_GameUserInfo(
            (string pError, object pUserInfo) =>
            {
                main.vHttpNetwork.ResetIndicator();

                Dictionary<string, object> lServerData = (Dictionary<string, object>)pUserInfo;

                if (string.IsNullOrEmpty(pError) == true)
                {
                    mPPFAccount.SetAccountGuid(      (string)lServerData["BRIBEVEL_LOGIN_ID"]);
                    mPPFAccount.SetAccountType((PPFAccount.ACCOUNT_TYPE)int.Parse(lServerData["ACCOUNT_TYPE"].ToString()));

                    vGameFaceBook.SetServerData(pUserInfo);
                    vUserData.SetServerData(pUserInfo);

                    int lLoginBalanceNo = int.Parse(lServerData["GSN"].ToString());
                    SetBalance(GameConfig.get.aBalanceVariationSeed > 0 ? lLoginBalanceNo % GameConfig.get.aBalanceVariationSeed : aBalanceNo);

                    ForceStartGame();
                }
            }
        );
    }

    /// <summary>
    /// Commits each pending store purchase to the server one at a time, waiting for the lobby scene
    /// before each commit and for each callback before the next.
    /// </summary>
    private IEnumerator _FinishPurchases(Dictionary<string, string> pRetryItems, bool pIsRestore)
    {
        int lPurchasesCount = pRetryItems.Count;

        foreach (var lStoreProductID in pRetryItems.Keys)
        {
            yield return new WaitUntil(() => SceneManager.GetActiveScene().name == vLobbySceneName);

            // Looked up before the request, so the callback unlocks the character for this product
            // id.
            JumpCharacterSpec lJumpCharacterSpec = JumpCharacterSpecTable.get.GetJumpCharacterSpec(lStoreProductID);
            int lWait = 1;

            vHttpNetwork.Request_PurchaseCommmit(lStoreProductID, pRetryItems[lStoreProductID],
                (string pError, object pUserInfo) =>
                {
                    if (string.IsNullOrEmpty(pError) == false)
                    {
                        Logger.LogError("FinishPurchases error " + pError);
                    }

                    if (string.IsNullOrEmpty(pError) == true)
                    {
                        Dictionary<string, object> lServerData = (Dictionary<string, object>)pUserInfo;

                        int lGold = int.Parse(lServerData["GOLD"].ToString());
                        // Applies the difference between server and local gold. For example,
                        // server 500 against local 300 records a change of +200.
                        this.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.CharacterUnlock, lGold - (int)GameManager.main.vUserData.aGold);

                        vUserData.UnlockCharacter(lJumpCharacterSpec);
                    }

                    // Success or error code 106 confirms the purchase with the store. Other errors
                    // leave it unconfirmed.
                    if (string.IsNullOrEmpty(pError) == true || int.Parse(pError) == 106)
                        GameManager.main.vGameUnityIAP.ConfirmPurchase(lStoreProductID);

                    lWait = 0;
                    // Clamped at 0 so a stray extra callback cannot push the count negative.
                    lPurchasesCount = Mathf.Max(0, lPurchasesCount - 1);
                }
            );

            yield return new WaitUntil(() => lWait <= 0);
        }

        // Each loop pass already waited for its callback, so this only holds when every commit has
        // reported back.
        yield return new WaitUntil(() => lPurchasesCount <= 0);

        // A restore the player asked for ends with its popup in the lobby.
        if (pIsRestore)
        {
            yield return new WaitUntil(() => SceneManager.GetActiveScene().name == vLobbySceneName);
            LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.PopUp_PopUpRestoreComp, LobbyManager.RemoveType.All, 0);
        }
    }

    /// <summary>
    /// Started just before LoadLobby, so it waits for the scene switch. It then clears the
    /// indicator and shows the account info panel.
    /// </summary>
    private IEnumerator _LoadAccountMapping()
    {
        // lobby가 대기 중일 때까지 무한하게 대기
        // infinity wait for lobby
       
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == vLobbySceneName);
        

        main.vHttpNetwork.ResetIndicator();

        LobbyClassBridge.lobbyControl.ActiveAccountInfo();
    }

    /// <summary>
    /// Packs major, minor and patch as major*10000 + minor*100 + patch, so "1.2.3" gives 10203.
    /// Fewer than three parts or a non-number logs the error and returns 0.
    /// </summary>
    public static int    ParseAppVersionNumber(string pAppVersionText)
    {
        try
        {
            string[] lAppVersionComponents = pAppVersionText.Split(cAppPatchVersionSplitChars);
            int lApplicationVersionNumber =
                int.Parse(lAppVersionComponents[0]) * 100 * 100 +
                int.Parse(lAppVersionComponents[1]) * 100 +
                int.Parse(lAppVersionComponents[2]);
            return lApplicationVersionNumber;
        }
        catch (Exception lException)
        {
            UnityEngine.Debug.LogError(lException);
            return 0;
        }
    }

    /// <summary>
    /// Keeps the first three parts joined by dots, so "1.2.3 4" gives "1.2.3". On failure the input
    /// comes back unchanged.
    /// </summary>
    public static string ParseAppVersionLabel(string pAppVersionText)
    {
        try
        {
            string[] lAppVersionComponents = pAppVersionText.Split(cAppPatchVersionSplitChars);
            string lApplicationVersionLabel =
                lAppVersionComponents[0] + "." +
                lAppVersionComponents[1] + "." +
                lAppVersionComponents[2];
            return lApplicationVersionLabel;
        }
        catch (Exception)
        {
            return pAppVersionText;
        }
    }

    /// <summary>
    /// Reads part 4 of the split text, so "1.2.3 4 5" gives 4. A missing or non-numeric part gives
    /// 0.
    /// </summary>
    public static int   ParseAppMajorPatchVersion(string pAppVersionText)
    {
        try
        {
            string[] lAppVersionComponents = pAppVersionText.Split(cAppPatchVersionSplitChars);
            int lMajorPatchVersionIndex = 3;
            int lMajorPatchVersion = int.Parse(lAppVersionComponents[lMajorPatchVersionIndex]);
            return lMajorPatchVersion;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <summary>
    /// Reads part 5, so "1.2.3 4 5" gives 5. A missing part gives 0.
    /// </summary>
    public static int   ParseAppMinorPatchVersion(string pAppVersionText)
    {
        try
        {
            string[] lAppVersionComponents = pAppVersionText.Split(cAppPatchVersionSplitChars);
            int lMinorPatchVersionIndex = 4;
            int lMinorPatchVersion = int.Parse(lAppVersionComponents[lMinorPatchVersionIndex]);
            return lMinorPatchVersion;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    // ### Public - Observer

    // FaceBook

    public void         LoginFaceBook()
    {
        UnityEngine.Debug.Log(name + " | LoginFaceBook");

        // Returns silently while offline, with no message to the player.
        if (vHttpNetwork.aIsConnected == false)
            return;

        vGameFaceBook.RequestLoginWithReadPermissions();
    }

    public void         ShareFeedFaceBook()
    {
        UnityEngine.Debug.Log(name + " | RequestFeedShare");

        if (vHttpNetwork.aIsConnected == false)
            return;

        vGameFaceBook.RequestFeedShare();
    }

    public void         AppInviteFaceBook()
    {
        UnityEngine.Debug.Log(name + " | AppInvite");
    }

    public void         RefreshAccessToken()
    {
        UnityEngine.Debug.Log(name + " | RefreshAccessToken");

        // Unlike login and share, this does not check the connection first.
        vGameFaceBook.RequestRefreshAccessToken();
    }

    // IAB google play

    public void         OnIABPurchaseSuccess(PPIABResponse pPPIABResponse)
    {
        Logger.Log(name + " | OnIABPurchaseSuccess");

        PPIABPurchase lPPIABPurchase    = pPPIABResponse.vValue as PPIABPurchase;

        // The receipt is built with the "purchase" label. The lobby control then decides whether
        // it is acceptable.
        CombatJson.JSONObject lBribevelIABReceipt = lPPIABPurchase.MakeReceipt("purchase");

        LobbyClassBridge.lobbyControl.SetCurrentUnlockType(GameNetworkProtocol.CharacterUnlockType.IAB);

        // The unlock coroutine runs on this manager, so it belongs to the persistent object rather
        // than to the lobby control.
        if (LobbyClassBridge.lobbyControl.SetBribevelIABReceipt(lBribevelIABReceipt) == true)
            StartCoroutine(LobbyClassBridge.lobbyControl._RequestUnlockCharacter());
        else
            LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_PurchaseFail, LobbyManager.RemoveType.All, 0);
    }

    public void         OnIABPurchaseSuccess(string pStoreProductId, string pReceipt)
    {
        Logger.Log(name + " | OnIABPurchaseSuccess : - " + pStoreProductId + " : " + pReceipt);

        // The continue product belongs to the stage. Any other product is treated as a lobby
        // character unlock.
        if(pStoreProductId == GameConfig.get.aContinueProductName)
        {
            Stage lStage = FindObjectOfType<Stage>();
            // Without a Stage object the purchase result is logged and dropped.
            if (lStage == null)
            {
                Logger.Log("OnIABPurchaseSuccess Find Stage Object Failed - " + this);
                return;
            }

            StartCoroutine(lStage._RequestContinue(pStoreProductId, pReceipt));
        }
        else if (LobbyClassBridge.lobbyControl.SetBribevelIABReceipt(pStoreProductId, pReceipt) == true)
        {
            LobbyClassBridge.lobbyControl.SetCurrentUnlockType(GameNetworkProtocol.CharacterUnlockType.IAB);
            StartCoroutine(LobbyClassBridge.lobbyControl._RequestUnlockCharacter());
        }
        else
        {
            LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_PurchaseFail, LobbyManager.RemoveType.All, 0);
        }
    }

    public void         OnIABPurchaseFailed(PPIABResponse pPPIABResponse)
    {
        PPIABFail      lPPIABFail   = pPPIABResponse.vValue as PPIABFail;

        Logger.Log(name + " | OnIABPurchaseFailed | result code : " + lPPIABFail.aResultCode);

        int lResultCode = 0;
        int.TryParse(lPPIABFail.aResultCode, out lResultCode);
    }

    public void         OnIABPurchaseFailed(PurchaseFailureReason pFailureReason)
    {
        Logger.Log(name + " | OnIABPurchaseFailed | failure reason : " + pFailureReason);

        // In the stage scene, the failure becomes a continue message, with cancel and other
        // failures using different keys. Elsewhere it becomes a lobby cancel or fail popup.
        if (SceneManager.GetActiveScene().name == vStageSceneName)
        {
            Stage lStage = FindObjectOfType<Stage>();
            if (lStage == null)
            {
                Logger.Log("OnIABPurchaseFailed Find Stage Object Failed - " + this);
                return;
            }

            string lInformKey = "ContinueFail_Content";
            if (pFailureReason.Equals(PurchaseFailureReason.UserCancelled))
                lInformKey = "ContinueCancel_Content";
            
            lStage.OnFailedContinue(lInformKey);
        }
        else
        {
            if (pFailureReason.Equals(PurchaseFailureReason.UserCancelled))
                LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_PurchaseCancle, LobbyManager.RemoveType.All, 0);
            else
                LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_PurchaseFail, LobbyManager.RemoveType.All, 0);
        }
    }

    // ### Public - Method

    public void         SetUnfinishedPurchases(Dictionary<string, string> pRetryItems, bool pIsRestore)
    {
        // The continue product is confirmed with the store right away and removed from the
        // caller's dictionary, so _FinishPurchases never commits it to the server.
        if(pRetryItems.ContainsKey(GameConfig.get.aContinueProductName))
        {
            pRetryItems.Remove(GameConfig.get.aContinueProductName);
            vGameUnityIAP.ConfirmPurchase(GameConfig.get.aContinueProductName);
        }    

        StartCoroutine(_FinishPurchases(pRetryItems, pIsRestore));
    }


    /// <summary>
    /// Finds the smallest multiplier m for which width/height × m, rounded to two decimals, equals
    /// the nearest integer. It then returns m divided by that integer. For 1920×1080 the ratio is
    /// about 1.7778, m reaches 9 and the product is 16, so the result is 9/16 = 0.5625.
    /// </summary>
    public static float GetScreenRatio()
    {
        Vector2 lScreenRatio = new Vector2(0f, 0f);
        float lRatioFinder = ((float)Screen.width / (float)Screen.height);

        int lMutlifier = 0;
        while (true)
        {
            lMutlifier++;

            double lValueFinder = Math.Round((lRatioFinder * lMutlifier), 2);


            if (lValueFinder == Mathf.RoundToInt((lRatioFinder * lMutlifier)))
                break;

        }

        lScreenRatio = new Vector2((float)Math.Round((lRatioFinder * lMutlifier), 2), lMutlifier);

        // When m exceeds 16, both values are halved and m is lowered by a further 0.5 before the
        // division.
        if (lScreenRatio.y > 16f)
        {
            Mathf.Floor(lScreenRatio.x *= 0.5f);
            Mathf.Floor(lScreenRatio.y *= 0.5f);
            lScreenRatio.y -= 0.5f;
        }

        return Mathf.Abs((float)(lScreenRatio.y / lScreenRatio.x));

    }

    // ### Private - Observer

    private void        _OnSceneLoaded(Scene pScene, LoadSceneMode pLoadSceneMode)
    {
        // Screen views are logged only while the manager is active.
        if (gameObject.activeInHierarchy == true)
        {
            vAnalytics.LogScreen(pScene.name);
        }
    }

    private IEnumerator _QuitApp(float pDelay)
    {
        // Uses real time, so the delay is not affected by Time.timeScale. After the wait, the
        // current process is killed.
        float lQuitTime = Time.realtimeSinceStartup + pDelay;

        while (Time.realtimeSinceStartup < lQuitTime)
            yield return null;

        ProcessThreadCollection lProcessThreadCollection = Process.GetCurrentProcess().Threads;
        foreach (ProcessThread lProcessThread in lProcessThreadCollection)
            lProcessThread.Dispose();

        Process.GetCurrentProcess().Kill();
    }

    private int         _GetAppVersion()
    {
        try
        {
            // Drops the dots and parses the rest, so "1.2.3" gives 123 and "1.10.0" gives 1100.
            // Non-numeric text logs the error and returns cGameVersionValue.
            string lAppVersionText = Application.version.Replace(".", string.Empty);
            int lAppVersion = Int32.Parse(lAppVersionText);
            return lAppVersion;
        }
        catch (Exception lException)
        {
            UnityEngine.Debug.LogError(lException);
            return cGameVersionValue;
        }
    }
}

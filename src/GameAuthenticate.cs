/*
 * Runs the login flow. Awake creates an IAuthenticate from AuthFactory, and RequestAuthInfo asks
 * it for credentials with OnResAuthenticated as the callback. On success the auth key, platform,
 * language and publisher go to the HTTP member-info request, whose FJ_UUID then feeds the online
 * login, and the returned USER_INFO is handed to the manager's CompareAccount. Any error or null
 * result at either request, or a failed platform login, ends in OnFailAuthenticated, which sets
 * the server status to false and switches to a local account. Both outcomes clear aIsLogInProcess.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameAuthenticate : MonoBehaviour
{
    // ====================================================================================================
    #region instance vars

    public GameManager vManager;

    /// <summary>
    /// Created in Awake; RequestAuthInfo and the success path read it, so neither should run before
    /// Awake.
    /// </summary>
    public IAuthenticate aAuthenticate { get; private set; }

    public delegate void OnAuthenticated(bool pSuccess);

    /// <summary>
    /// Public setter; this class only clears it, at the end of each login attempt, on success or
    /// failure.
    /// </summary>
    public bool aIsLogInProcess { get; set; }

    #endregion



    // ====================================================================================================
    #region 유니티 인터페이스

    void Awake()
    {
        if (vManager == null)
        {
            Logger.LogError("vManager is empty  - " + this);
        }

        aAuthenticate = AuthFactory.NewInstance();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion // ===== #region 유니티 인터페이스



    // ====================================================================================================
    #region public - 반복 호출

    // 인증 성공
    public void OnResAuthenticated(bool pSuccess)
    {
        Logger.Log("RequestAuthInfo - result - " + pSuccess + " - " + this);

        if (pSuccess)
            OnSuccessAuthenticated();
        else
            OnFailAuthenticated();
    }

    public void RequestAuthInfo()
    {
        aAuthenticate.RequestAuthInfo(OnResAuthenticated);
    }

    #endregion // ==== #region public - 반복 호출



    // ====================================================================================================
    #region private - 내부 사용

    // 인증 처리
    private void OnSuccessAuthenticated()
    {
        // The login request is sent only from inside the member-info response, so the two requests
        // always run in that order.
        vManager.vHttpNetwork.Request_MemberInfo(aAuthenticate.aAuthKey, aAuthenticate.aPlatform, aAuthenticate.aLanguange, aAuthenticate.aPublisher, delegate(string pMemberError, object pMemberResult)
        {
            Logger.Log(name + " : MemberInfo Response Delegate");

            if (string.IsNullOrEmpty(pMemberError) && (pMemberResult != null))
            {
                Dictionary<string, object> lResponse = (Dictionary<string, object>)pMemberResult;

                // A missing key throws on the indexer; FJ_UUID goes through ToString so it may be
                // any type, while the other four are cast and throw if the value is not a string.
                String lFjUuid = lResponse["FJ_UUID"].ToString();
                String lMemberUuid = (string)(lResponse["UUID"]);
                String lMemberPlatform = (string)(lResponse["PLATFORM"]);
                String lMemberLanguage = (string)(lResponse["LANGUAGE"]);
                String lMemberPublisher = (string)(lResponse["PUBLISHER"]);

                Logger.Log("member result - " + lFjUuid + " : " + lMemberUuid + " : " + lMemberPlatform );
                Logger.Log("member guest login  - " + aAuthenticate.aIsGuestLogin);

                // A guest login links the account as FJVelrovo, otherwise as FaceBook.
                vManager.aNetworkProtocol.Request_Online_Login(lFjUuid, aAuthenticate.aIsGuestLogin ? (int)GameNetworkProtocol.AccountLinkType.FJVelrovo : (int)GameNetworkProtocol.AccountLinkType.FaceBook, "FJVelrovo", delegate(string pLoginError, object pLoginResult)
                {
                    Logger.Log(name + " : Login Response Delegate");

                    if (string.IsNullOrEmpty(pLoginError) && (pLoginResult != null))
                    {
                        Dictionary<string, object> lResult = (Dictionary<string, object>)(pLoginResult);
                        // USER_INFO must be a nested dictionary, or the cast throws.
                        Dictionary<string, object> lUserInfo = (Dictionary<string, object>)(lResult["USER_INFO"]);

                        vManager.CompareAccount(lUserInfo);
                        this.aIsLogInProcess = false;
                    }
                    else
                    {
                        OnFailAuthenticated();
                    }
                });
            }
            else
            {
                OnFailAuthenticated();
            }
        });
    }

    /// <summary>
    /// Shared failure path for the platform login, the member-info request and the online login; it
    /// falls back to a local account and resets the network indicator.
    /// </summary>
    private void OnFailAuthenticated()
    {
        aIsLogInProcess = false;

        vManager.vHttpNetwork.SetServerStatus(false);
        vManager.SetLocalAccount();
        vManager.vHttpNetwork.ResetIndicator();
    }

    #endregion // ==== #region private - 내부 사용
}

using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CombatJson;

/// <summary>
/// The lobby's game side: the character selection and its unlock by gold or store, the store and
/// account calls, the more-game links and the trial character.
/// </summary>
public class LobbyControl : MonoBehaviour
{
    #region inner types

    public enum MoreGameButton
    {
        MoreGameA, MoreGameB,
    }

    public enum moreGameActionType
    {
        Link, Video,
    }

    #endregion

    #region instance vars

    public Text vCharacterInfoText;
    public Text vAccountInfoText;

    public JumpCharacterSpec aSelectedCharacterSpec { get; private set; }

    private GameNetworkProtocol.CharacterUnlockType mCurrentUnlockType;
    private JumpCharacterSpec mIABCharacterSpec;
    private string mIABStoreProductId;
    private string mIABReceipt;

    private const string cCharacterBeforeTrialPrefKey = "CharacterBeforeTrial";

    private GameUserData mUserData
    {
        get { return GameManager.main.vUserData; }
    }

    #endregion

    #region unity

    void Start()
    {
        // A trial is one game: back in the lobby it is over, and the character played before it is the player's
        // again, also on the server, whose copy a sync would bring back.
        string lCharacterBeforeTrial = mUserData.GetPrefString(cCharacterBeforeTrialPrefKey, string.Empty);
        if (lCharacterBeforeTrial.Length > 0)
        {
            GameManager.main.SetIsTrialCharacter(false);
            mUserData.ResetPref(cCharacterBeforeTrialPrefKey);
            mUserData.SetPlayerCharacter(JumpCharacterSpecTable.get.FindSpec(lCharacterBeforeTrial));
            GameManager.main.aNetworkProtocol.Request_Current_Character(mUserData.aPlayerCharacterSpec.aSpecNo, (string pError, object pUserInfo) => { });
        }

        aSelectedCharacterSpec = mUserData.aPlayerCharacterSpec;
        SetSelectedCharacterInfo();
        LobbyClassBridge.lobbyManager.ChkButtonState();
    }

    #endregion

    #region public - selection

    /// <summary>Rank 1 of the next type; null at the last type.</summary>
    public JumpCharacterSpec GetNextTypeCharacter(JumpCharacterSpec pSpec)
    {
        return JumpCharacterSpecTable.get.FindSpec((pSpec.aCharacterType + 1) * 1000 + 1);
    }

    /// <summary>Rank 1 of the previous type; null at the first type.</summary>
    public JumpCharacterSpec GetPrevTypeCharacter(JumpCharacterSpec pSpec)
    {
        return JumpCharacterSpecTable.get.FindSpec((pSpec.aCharacterType - 1) * 1000 + 1);
    }

    /// <summary>The same type one rank up; null at the top rank.</summary>
    public JumpCharacterSpec GetNextRankCharacter(JumpCharacterSpec pSpec)
    {
        return JumpCharacterSpecTable.get.FindSpec(pSpec.aCharacterType * 1000 + pSpec.aCharacterRank + 1);
    }

    /// <summary>The same type one rank down; null at rank 1.</summary>
    public JumpCharacterSpec GetPrevRankCharacter(JumpCharacterSpec pSpec)
    {
        return JumpCharacterSpecTable.get.FindSpec(pSpec.aCharacterType * 1000 + pSpec.aCharacterRank - 1);
    }

    public void SelectNextTypeCharacter()
    {
        _Select(GetNextTypeCharacter(aSelectedCharacterSpec));
    }

    public void SelectPrevTypeCharacter()
    {
        _Select(GetPrevTypeCharacter(aSelectedCharacterSpec));
    }

    public void SelectNextRankCharacter()
    {
        _Select(GetNextRankCharacter(aSelectedCharacterSpec));
    }

    public void SelectPrevRankCharacter()
    {
        _Select(GetPrevRankCharacter(aSelectedCharacterSpec));
    }

    public void SelectBaseRankCharacter()
    {
        _Select(JumpCharacterSpecTable.get.FindSpec(aSelectedCharacterSpec.aCharacterType * 1000 + 1));
    }

    /// <summary>
    /// Writes the selection's name, owned state and price to the info text.
    /// </summary>
    public void SetSelectedCharacterInfo()
    {
        LocalizingTable lTable = LocalizingTable.get;
        JumpCharacterSpec lSpec = aSelectedCharacterSpec;
        string lPrice = (lSpec.aGoldPrice > 0) ? string.Format(lTable.GetLocalizingText("Lobby_GoldPrice"), lSpec.aGoldPrice) : lTable.GetLocalizingText("Lobby_StoreOnly");
        vCharacterInfoText.text = lTable.GetLocalizingText(lSpec.aSpecName) + "\n"
            + lTable.GetLocalizingText(mUserData.CheckIsCharacterUnlocked(lSpec) ? "Lobby_Owned" : "Lobby_Locked") + "\n"
            + lPrice;
    }

    #endregion

    #region public - unlock

    public void SetCurrentUnlockType(GameNetworkProtocol.CharacterUnlockType pUnlockType)
    {
        mCurrentUnlockType = pUnlockType;
    }

    /// <summary>
    /// Buys the selection with gold; the result names the popup ButtonDoPurchase shows.
    /// </summary>
    public string UnlockSelectedCharacter()
    {
        JumpCharacterSpec lSpec = aSelectedCharacterSpec;
        JumpCharacterSpec lBaseSpec = GetPrevRankCharacter(lSpec);

        if (mUserData.CheckIsCharacterUnlocked(lSpec))
            return "Purchased";
        // A rank 2 needs its rank 1 first, whether it is sold for gold or in the store.
        if (lBaseSpec != null && !mUserData.CheckIsCharacterUnlocked(lBaseSpec))
            return "DifCharEmty";
        if (lSpec.aGoldPrice <= 0)
            return "DoNotPurchase";
        if ((int)mUserData.aGold < lSpec.aGoldPrice)
            return "NeedMoreGold";

        mUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.CharacterUnlock, -lSpec.aGoldPrice);
        _Play(lSpec);
        _RequestRecordCharacter(lSpec, -lSpec.aGoldPrice, string.Empty, string.Empty, (string pError, object pResult) => { });
        GameManager.main.vAnalytics.LogCharacterUnlock(lSpec);
        return "Unlocked";
    }

    /// <summary>
    /// Keeps a store receipt; true when its product is a character's.
    /// </summary>
    public bool SetBribevelIABReceipt(JSONObject pReceipt)
    {
        return SetBribevelIABReceipt(pReceipt.GetField("store_product_id").s, pReceipt.ToString());
    }

    public bool SetBribevelIABReceipt(string pStoreProductId, string pReceipt)
    {
        mIABStoreProductId = pStoreProductId;
        mIABReceipt = pReceipt;
        mIABCharacterSpec = JumpCharacterSpecTable.get.FindSpecByAOSStoreId(pStoreProductId);
        return mIABCharacterSpec != null;
    }

    /// <summary>
    /// Unlocks the kept receipt's character through the server; on success it is played, the
    /// purchase confirmed and the completion popup opened, else the failure popup.
    /// </summary>
    public IEnumerator _RequestUnlockCharacter()
    {
        JumpCharacterSpec lSpec = mIABCharacterSpec;
        string lStoreProductId = mIABStoreProductId;
        string lError = null;
        bool lIsAnswered = false;

        _RequestRecordCharacter(lSpec, 0, mIABReceipt, lStoreProductId, (string pError, object pResult) =>
        {
            lError = pError;
            lIsAnswered = true;
        });
        yield return new WaitUntil(() => lIsAnswered);

        if (string.IsNullOrEmpty(lError))
        {
            _Play(lSpec);
            GameManager.main.vGameUnityIAP.ConfirmPurchase(lStoreProductId);
            LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.PopUp_PurchaseComp, LobbyManager.RemoveType.All, 0);
        }
        else
        {
            LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_PurchaseFail, LobbyManager.RemoveType.All, 0);
        }
    }

    public void DoInAppPurchase()
    {
        GameManager.main.vGameUnityIAP.Purchase(aSelectedCharacterSpec.aAOSProductKey);
    }

    public void DoRestore()
    {
        GameManager.main.vGameUnityIAP.Restore();
    }

    #endregion

    #region public - account, links, trial

    public void DoLogOut()
    {
        GameManager.main.vGameFaceBook.LogOut();
        GameManager.main.RestartLoading();
    }

    public void AccountMapping()
    {
        GameManager.main.RequestAccountMapping();
    }

    /// <summary>
    /// Opens the account popup with the server account's data.
    /// </summary>
    public void ActiveAccountInfo()
    {
        GameUserData lData = mUserData;
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.AccountPopup, LobbyManager.RemoveType.All, 0);
        vAccountInfoText.text = string.Format(LocalizingTable.get.GetLocalizingText("Lobby_AccountInfo"),
            lData.aTempNickname, lData.aTempGold, lData.aTempGrade, LocalizingTable.get.GetLocalizingText(lData.aTempPlayerCharacterName),
            lData.aTempCharacterCount, lData.aTempPlayCount, lData.aTempBestHeight, lData.aTempLastLoginTime);
    }

    public void OnMoreGameLinkClick(MoreGameButton pMoreGameButton, LobbyMoreGamePanel pPanel, moreGameActionType pActionType)
    {
        GameManager.main.vAnalytics.LogMoreGameLinkClick(pMoreGameButton, pPanel.vId);
        Application.OpenURL(pActionType == moreGameActionType.Link ? pPanel.vLinkUrl : pPanel.vVideoUrl);
    }

    public void OnClickCoolingOffDetail()
    {
        Application.OpenURL(GameConfig.get.aCoolingOffDetailUrl);
    }

    public void OnClickTrialCharacter()
    {
        if (mUserData.CanTrialCharacter())
            LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_TrialCharacter, LobbyManager.RemoveType.All, 0);
    }

    /// <summary>
    /// Plays the selection, owned or not, as today's trial.
    /// </summary>
    public void OnClickStartTrialCharacter()
    {
        mUserData.DoneTrialCharacter();
        GameManager.main.SetIsTrialCharacter(true);
        mUserData.SetPrefString(cCharacterBeforeTrialPrefKey, mUserData.aPlayerCharacterSpec.aSpecName);
        mUserData.SetPlayerCharacter(aSelectedCharacterSpec);
        GameManager.main.StartGame();
    }

    #endregion

    #region private

    /// <summary>
    /// Selects the character, and plays it when owned.
    /// </summary>
    private void _Select(JumpCharacterSpec pSpec)
    {
        aSelectedCharacterSpec = pSpec;
        if (mUserData.CheckIsCharacterUnlocked(pSpec))
            mUserData.SetPlayerCharacter(pSpec);
    }

    private void _Play(JumpCharacterSpec pSpec)
    {
        mUserData.UnlockCharacter(pSpec);
        _Select(pSpec);
        SetSelectedCharacterInfo();
    }

    private void _RequestRecordCharacter(JumpCharacterSpec pSpec, int pChangeGold, string pReceipt, string pProductName, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate)
    {
        GameManager.main.aNetworkProtocol.Request_RecordCharacter(DateTime.Now,
            mUserData.EncodeCharacterSpecList(mUserData.aCharacterSpecList), GameNetworkProtocol.CharacterChangeType.Unlock,
            pChangeGold, (int)mUserData.aGold, pSpec.aSpecNo, mCurrentUnlockType,
            pReceipt, pProductName, string.IsNullOrEmpty(pReceipt) ? string.Empty : "purchase", string.Empty, string.Empty, pResponseDelegate);
    }

    #endregion
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby's panels (one object a PanalType, opened and closed in order), its state, the
/// character buttons' visibility, effects, name change and the achievement popup.
/// </summary>
public class LobbyManager : MonoBehaviour
{
    #region inner types

    public enum PanalType
    {
        Option, nameChange, Popup_NameChangeWanning, Shop, PopUp_Char_Purchase, PopUp_PurchaseComp,
        PopUp_PurchaseNoChar, PopUp_PurchaseNoGold, Popup_PurchaseWanning, Popup_PurchaseFail,
        Popup_PurchaseCancle, PopUp_PopUpRestoreComp, PopUpPlayerInfo, RankInfo, Popup_Mission,
        Popup_Attendance, Popup_GDPR, moreGameViewB, AccountPopup, Popup_TrialCharacter,
    }

    public enum RemoveType
    {
        All, Count, DoNRemoveAll,
    }

    public enum UiState
    {
        Lobby, Option, nameChange, shop, Purchase, PlayerInfo, gradeSingle, mission, GDPRpopup,
    }

    #endregion

    #region instance vars

    public LobbyControl lobbyControl;
    public LobbySound lobbySound;
    public GameObject achievementPopUP;
    public GameObject achievementPopUPOffline;
    public GameObject buttonReturn;
    public GameObject[] actors;
    public LobbyControl.MoreGameButton currentMoreBtn;
    public bool isOnEvent;
    public bool isDrag;

    /// <summary>One object a PanalType, indexed by its value.</summary>
    public GameObject[] vPanels;
    public GameObject[] vEffects;
    public GameObject vButtonUpgrade;
    public InputField vNameInputField;

    public UiState aUiState { get; private set; }

    /// <summary>The open panels, the last opened at the end.</summary>
    public List<PanalType> aOpenPanels { get; private set; }

    #endregion

    #region unity

    void Awake()
    {
        aOpenPanels = new List<PanalType>();
        LobbyClassBridge.lobbyManager = this;
        LobbyClassBridge.lobbyControl = lobbyControl;
        LobbyClassBridge.lobbySound = lobbySound;
    }

    void Start()
    {
        GameCenter lGameCenter = GameManager.main.vGameCenter;
        if (lGameCenter.aIsAchievementUpdated)
        {
            if (GameManager.main.vHttpNetwork.aIsConnected)
                achievementPopUP.SetActive(true);
            else
                achievementPopUPOffline.SetActive(true);

            lGameCenter.ResetAchievementUpdate();
        }
    }

    void OnDestroy()
    {
        LobbyClassBridge.lobbyManager = null;
        LobbyClassBridge.lobbyControl = null;
        LobbyClassBridge.lobbySound = null;
    }

    #endregion

    #region public - panels

    /// <summary>
    /// Closes the open panels the remove type names, then opens pType.
    /// </summary>
    public void SetPanelSwitcher(PanalType pType, RemoveType pRemoveType, int pCount)
    {
        _RemovePanels(pRemoveType, pCount);
        _ClosePanel(pType);
        vPanels[(int)pType].SetActive(true);
        aOpenPanels.Add(pType);
    }

    /// <summary>
    /// Closes pType, then the other open panels the remove type names.
    /// </summary>
    public void SetPanelClose(PanalType pType, RemoveType pRemoveType, int pCount)
    {
        _ClosePanel(pType);
        _RemovePanels(pRemoveType, pCount);
    }

    public void SetState(UiState pUiState)
    {
        aUiState = pUiState;
    }

    #endregion

    #region public - lobby

    /// <summary>
    /// The return button shows only where the selected character has a lower rank, the upgrade
    /// button only where it has a higher one.
    /// </summary>
    public void ChkButtonState()
    {
        JumpCharacterSpec lSpec = lobbyControl.aSelectedCharacterSpec;
        buttonReturn.SetActive(lobbyControl.GetPrevRankCharacter(lSpec) != null);
        vButtonUpgrade.SetActive(lobbyControl.GetNextRankCharacter(lSpec) != null);
    }

    /// <summary>
    /// Marks an event running for pDuration seconds.
    /// </summary>
    public void DurationCounter(float pDuration)
    {
        StartCoroutine(_DurationCounter(pDuration));
    }

    /// <summary>
    /// Shows effect pIndex at the target's position with the given rotation for pDuration seconds.
    /// </summary>
    public IEnumerator VfxCaster(int pIndex, GameObject pTarget, Vector3 pEuler, float pDuration)
    {
        GameObject lEffect = vEffects[pIndex];
        lEffect.transform.position = pTarget.transform.position;
        lEffect.transform.rotation = Quaternion.Euler(pEuler);
        lEffect.SetActive(true);
        yield return new WaitForSeconds(pDuration);
        lEffect.SetActive(false);
    }

    /// <summary>
    /// An empty name opens the warning; any other is kept, sent when connected, and the name
    /// popup closes.
    /// </summary>
    public void SetNameAction()
    {
        string lName = vNameInputField.text;
        if (string.IsNullOrEmpty(lName))
        {
            SetPanelSwitcher(PanalType.Popup_NameChangeWanning, RemoveType.DoNRemoveAll, 0);
            return;
        }

        GameManager.main.vUserData.SetDisplayName(lName);
        if (GameManager.main.vHttpNetwork.aIsConnected)
            GameManager.main.vHttpNetwork.Request_Change_Nickname(lName, DateTime.Now, string.Empty, (string pError, object pResult) => { });

        SetPanelClose(PanalType.nameChange, RemoveType.DoNRemoveAll, 0);
        SetState(UiState.Lobby);
    }

    public void NameChangeRefocus()
    {
        vNameInputField.ActivateInputField();
    }

    #endregion

    #region private

    private void _RemovePanels(RemoveType pRemoveType, int pCount)
    {
        int lCount = 0;
        if (pRemoveType == RemoveType.All)
            lCount = aOpenPanels.Count;
        else if (pRemoveType == RemoveType.Count)
            lCount = Mathf.Min(pCount, aOpenPanels.Count);

        for (int lIdx = 0; lIdx < lCount; lIdx++)
            _ClosePanel(aOpenPanels[aOpenPanels.Count - 1]);
    }

    private void _ClosePanel(PanalType pType)
    {
        vPanels[(int)pType].SetActive(false);
        aOpenPanels.Remove(pType);
    }

    private IEnumerator _DurationCounter(float pDuration)
    {
        isOnEvent = true;
        yield return new WaitForSeconds(pDuration);
        isOnEvent = false;
    }

    #endregion
}

/*
 * Closes a panel chosen in the inspector and moves the lobby to targetState, with extra steps for
 * some panel types. The state change either happens at once or waits for an interstitial's
 * callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonClose : ButtonMain
{
    public LobbyManager.PanalType target;
    public LobbyManager.RemoveType removeType;
    public LobbyManager.UiState targetState;
    public int removeCount;

    protected override void ButtonAction()
    {
        // Closing the no-character purchase popup falls back to the base-rank character. It then
        // runs the Return action through the ButtonSelectCostume that must sit on buttonReturn.
        if(target == LobbyManager.PanalType.PopUp_PurchaseNoChar)
        {
            LobbyClassBridge.lobbyControl.SelectBaseRankCharacter();
            LobbyClassBridge.lobbyManager.buttonReturn.GetComponent<ButtonSelectCostume>().SetAction(ButtonSelectCostume.ActionType.Retrun);
            LobbyClassBridge.lobbyManager.ChkButtonState();
        }
        if (target == LobbyManager.PanalType.Popup_NameChangeWanning)
        {
            LobbyClassBridge.lobbyManager.NameChangeRefocus();
        }
        // This else pairs only with the AccountPopup check. AccountPopup runs AccountMapping
        // instead of being closed, and every other target, including the ones handled above, goes
        // through SetPanelClose.
        if (target == LobbyManager.PanalType.AccountPopup)
        {
            LobbyClassBridge.lobbyControl.AccountMapping();
        }
        else
        { 
            LobbyClassBridge.lobbyManager.SetPanelClose(target, removeType, removeCount);
        }

        // The Loading scene load is requested after the panel closes. The state change below still
        // runs in this call.
        if (target == LobbyManager.PanalType.PopUp_PopUpRestoreComp)
        {
            SceneManager.LoadScene("Loading");
        }

        // After the attendance popup, an interstitial is requested when the play count is over and
        // the popup was opened by a click. The state change then waits for the ad callback, which
        // also clears the click flag.
        if (target == LobbyManager.PanalType.Popup_Attendance
            && GameManager.main.vAdmobMgr.IsPlayCountOver()
            && GameManager.main.vAdmobMgr.aIsClickOpenPopup
            )
        {
            GameManager.main.vAdmobMgr.RequestInterstitial(() =>
            {
                GameManager.main.vAdmobMgr.aIsClickOpenPopup = false;
                LobbyClassBridge.lobbyManager.SetState(targetState);
            });
            return;
        }

        LobbyClassBridge.lobbyManager.SetState(targetState);
    }
}

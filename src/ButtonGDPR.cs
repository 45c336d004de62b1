/*
 * Opens the GDPR popup, sets the GDPR UI state and then initializes the agreement popup, in that
 * order.
 */
using UnityEngine;

public class ButtonGDPR : ButtonMain
{
    public GDPRAgreePopup vGDPRAgreePopup;

    protected override void ButtonAction()
    {
        // Uses RemoveType.Count with a count of 0, where most panel buttons here use
        // RemoveType.All.
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_GDPR, LobbyManager.RemoveType.Count, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.GDPRpopup);
        vGDPRAgreePopup.Init();
    }
}

/*
 * Opens the character purchase popup in the Purchase state.
 */
using UnityEngine;

public class ButtonPurchaseGold : ButtonMain
{
    protected override void ButtonAction()
    {
        // Presses are ignored while lobbyManager.isOnEvent is true.
        if (!LobbyClassBridge.lobbyManager.isOnEvent)
        {
            LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.PopUp_Char_Purchase, LobbyManager.RemoveType.All, 0);
            LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.Purchase);
        }
    }
}

/*
 * Opens the shop panel, sets the shop UI state and plays a lobby sound.
 */
using UnityEngine;

public class ButtonShop : ButtonMain{

    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Shop, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.shop);
        LobbyClassBridge.lobbySound.PlayOnListlobbyPopupGoldNotics();
    }
}

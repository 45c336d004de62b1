/*
 * Opens the name-change panel and sets the nameChange UI state.
 */
using UnityEngine;

public class ButtonNameChange : ButtonMain
{
    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.nameChange, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.nameChange);
    }
}

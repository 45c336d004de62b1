/*
 * Passes a video-type more-game click to lobbyControl, then returns to the Lobby state. It uses
 * the lobby manager's current more-game button and the assigned panel.
 */
using UnityEngine;

public class ButtonMoreGameBMovie : ButtonMain
{
    public LobbyMoreGamePanel lobbyMoreGamePanel;
    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyControl.OnMoreGameLinkClick(LobbyClassBridge.lobbyManager.currentMoreBtn, lobbyMoreGamePanel, LobbyControl.moreGameActionType.Video);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.Lobby);
    }
}

/*
 * Passes a link-type more-game click to lobbyControl for the lobby manager's current more-game
 * button. It then returns to the Lobby state and closes the moreGameViewB panel.
 */
using UnityEngine;
using SimpleJson;

public class ButtonMoreGameSub : ButtonMain
{
    public LobbyMoreGamePanel lobbyMoreGamePanel;
    public int id;
    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyControl.OnMoreGameLinkClick(LobbyClassBridge.lobbyManager.currentMoreBtn, lobbyMoreGamePanel, LobbyControl.moreGameActionType.Link);

        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.Lobby);
        // The panel closes after the state change, using RemoveType.DoNRemoveAll.
        LobbyClassBridge.lobbyManager.SetPanelClose(LobbyManager.PanalType.moreGameViewB, LobbyManager.RemoveType.DoNRemoveAll, 0);
    }
}

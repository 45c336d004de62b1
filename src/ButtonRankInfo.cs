/*
 * Opens the rank info panel in the gradeSingle state. It fires ActionA on press and ActionB on
 * release on meshAnim, which must be assigned.
 */
using UnityEngine;

public class ButtonRankInfo : ButtonMain{

    public Animator meshAnim;

    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.RankInfo, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.gradeSingle);
    }
    protected override void PointerDownAction()
    {
        meshAnim.SetTrigger("ActionA");
    }

    protected override void PointerUpAction()
    {
        meshAnim.SetTrigger("ActionB");
    }
}

/*
 * Opens the player info popup and switches the lobby to the PlayerInfo state when pressed. It
 * fires animator trigger ActionA on press and ActionB on release, so meshAnim must be assigned.
 */
using UnityEngine;

public class ButtonCharInfo : ButtonMain
{
    public Animator meshAnim;

    void Start()
    { 
    }
    
    protected override void ButtonAction()
    {       
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.PopUpPlayerInfo, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.PlayerInfo);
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

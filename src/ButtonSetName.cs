/*
 * Passes a press to lobbyManager.SetNameAction.
 */
using UnityEngine;

public class ButtonSetName : ButtonMain
{
    protected override void ButtonAction()
    { 
        LobbyClassBridge.lobbyManager.SetNameAction();
    }
}

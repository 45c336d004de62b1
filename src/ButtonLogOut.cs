/*
 * Passes a press straight to lobbyControl.DoLogOut.
 */
using UnityEngine;

public class ButtonLogOut : ButtonMain
{
    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyControl.DoLogOut();
    }
}

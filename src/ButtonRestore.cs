/*
 * Passes a press straight to lobbyControl.DoRestore.
 */
using UnityEngine;

public class ButtonRestore : ButtonMain
{
    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyControl.DoRestore();
    }
}

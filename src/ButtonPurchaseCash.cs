/*
 * Starts an in-app purchase on press. The press is ignored while lobbyManager.isOnEvent is true.
 */
using UnityEngine;

public class ButtonPurchaseCash : ButtonMain
{
    protected override void ButtonAction()
    {
        if (!LobbyClassBridge.lobbyManager.isOnEvent)
        {
            LobbyClassBridge.lobbyControl.DoInAppPurchase();
        }
    }
}

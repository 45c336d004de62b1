/*
 * Tries to unlock the selected character with gold. It then shows a popup and sets a UI state
 * chosen by comparing the result string from UnlockSelectedCharacter.
 */
using UnityEngine;

public class ButtonDoPurchase : ButtonMain 
{
    protected override void ButtonAction()
    {
        LobbyClassBridge.lobbyControl.SetCurrentUnlockType(GameNetworkProtocol.CharacterUnlockType.Gold);
        string result = LobbyClassBridge.lobbyControl.UnlockSelectedCharacter();
        Debug.Log(result);
        // Defaults: the purchase-complete popup and the Lobby state.
        LobbyManager.PanalType pType = LobbyManager.PanalType.PopUp_PurchaseComp;
        LobbyManager.UiState state = LobbyManager.UiState.Lobby;

        Debug.Log("Button Action : " + result);
        // Results are matched by exact string. For example, "NeedMoreGold" swaps in the no-gold
        // popup and keeps the Lobby state.
        if (result == "DifCharEmty")
        {
            pType = LobbyManager.PanalType.PopUp_PurchaseNoChar;
        }
        else if (result == "NeedMoreGold")
        {
            pType = LobbyManager.PanalType.PopUp_PurchaseNoGold;
        }
        else if (result == "Purchased")
        {
            state = LobbyManager.UiState.Purchase;
            pType = LobbyManager.PanalType.PopUp_PurchaseNoGold;
        }
        else if (result == "DoNotPurchase")
        {
            pType = LobbyManager.PanalType.Popup_PurchaseWanning;
        }
        else
        {
            // Any unlisted result also requests an interstitial, whose callback closes the
            // purchase popup and returns to Lobby. The default panel and state below are still
            // applied at once, without waiting for the ad.
            GameManager.main.vAdmobMgr.RequestInterstitial(() =>
            {
                LobbyClassBridge.lobbyManager.SetPanelClose(LobbyManager.PanalType.PopUp_Char_Purchase, LobbyManager.RemoveType.All, 0);
                LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.Lobby);
            });
        }
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(pType, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(state);
    }
}

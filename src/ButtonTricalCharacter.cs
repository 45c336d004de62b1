/*
 * With vTrialStart set, a press starts the trial character directly. Otherwise
 * OnClickTrialCharacter runs only from an interstitial's callback.
 */
using UnityEngine;

public class ButtonTricalCharacter : ButtonMain
{
    public bool vTrialStart;

    protected override void ButtonAction()
    {
        if (vTrialStart)
        {
            LobbyClassBridge.lobbyControl.OnClickStartTrialCharacter();
        }
        else
        {
            GameManager.main.vAdmobMgr.RequestInterstitial(() =>
            {
                LobbyClassBridge.lobbyControl.OnClickTrialCharacter();
            });
        }
    }
}

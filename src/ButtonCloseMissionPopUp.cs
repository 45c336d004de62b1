/*
 * Closes the mission popup in the Lobby scene or in any other scene. In Lobby it runs
 * ButtonClose's panel close and state change, possibly after an interstitial. Elsewhere it only
 * deactivates the popup object. The click sound is chosen the same way: Lobby uses LobbySound, and
 * other scenes play a sound loaded through SoundManager with NGUITools.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonCloseMissionPopUp : ButtonClose
{
    public MissionPopUp vMissionPopUp;
    public bool vVSClickSound;

    /// <summary>
    /// True only when the active scene's name is exactly "Lobby".
    /// </summary>
    bool aIsLobbySecne
    {
        get {
            return (SceneManager.GetActiveScene().name == "Lobby");
        }
    }

    protected override void ButtonAction()
    {
        if (aIsLobbySecne)
        { 
            if(GameManager.main.vAdmobMgr.IsPlayCountOver()
                && GameManager.main.vAdmobMgr.aIsClickOpenPopup
                )
            {
                // The click flag is cleared before the ad is requested. The base close runs only
                // from the ad's callback.
                GameManager.main.vAdmobMgr.aIsClickOpenPopup = false;
                GameManager.main.vAdmobMgr.RequestInterstitial(() => {
                    base.ButtonAction();
                });
            }
            else
            {
                base.ButtonAction();
            }
        }
        else
        { 
            vMissionPopUp.gameObject.SetActive(false);
        }

        // Runs on every path right away, so in the ad path it comes before the base close.
        vMissionPopUp.OnClickCloseButton();
    }

    protected override void PlaySound()
    {
        if (aIsLobbySecne)
        {
            if (vVSClickSound)
            {
                LobbyClassBridge.lobbySound.PlayOnMissionBtnClick();
            }
            else
            {
                LobbyClassBridge.lobbySound.PlayOnListLobbyvBtnClick();
            }
        }
        else
        {
            if (vVSClickSound)
            {
                // The popup's own NGUI sound is stopped before the VS click sound plays.
                vMissionPopUp.StopNGUISound();
                NGUITools.PlaySound(SoundManager.main.LoadSound(AssetManager.get.CreateAssetKey("Sounds0","BTN_VS")));
            }
            else
            {
                NGUITools.PlaySound(SoundManager.main.LoadSound(AssetManager.get.CreateAssetKey("Sounds0", "BTN_CLICK"))); ;
            }
        }
    }
}

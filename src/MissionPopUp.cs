/*
 * Fills the daily mission popup each time it is enabled and plays the popup's sound. It keeps that
 * sound's source so that closing the popup can stop it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily mission popup: shows the stage and its target height, with its sound, each time it
/// opens.
/// </summary>
public class MissionPopUp : MonoBehaviour
{
    public Text vInfoText;

    private AudioSource mSound;

    #region unity

    void OnEnable()
    {
        MissionRecord lRecord = GameManager.main.vUserData.aMissionRecord;
        // When all stages are cleared, the popup shows the all-clear text. Otherwise the
        // Mission_Info format gets the stage, the day's stage count and the target height picked
        // by aMissionTargetIndex.
        if (lRecord.aIsMissionAllClear)
            vInfoText.text = LocalizingTable.get.GetLocalizingText("Mission_AllClear");
        else
            vInfoText.text = string.Format(LocalizingTable.get.GetLocalizingText("Mission_Info"), (int)lRecord.aMissionStage,
                GameMissionSimulator.get.aStageDayCount, GameConfig.get.aMissionTargetHeights[lRecord.aMissionTargetIndex]);

        // The returned source is kept for StopNGUISound, which checks it for null before stopping.
        mSound = NGUITools.PlaySound(SoundManager.main.LoadSound(AssetManager.get.CreateAssetKey("Sounds0", "POPUP_MISSION")));
    }

    #endregion

    #region public

    public void StopNGUISound()
    {
        if (mSound != null)
            mSound.Stop();
    }

    public void OnClickCloseButton()
    {
        StopNGUISound();
    }

    #endregion
}

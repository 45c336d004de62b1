/*
 * Plays the lobby's interface sounds. Each public method hands one assigned clip to the shared
 * vAudioSource through PlayOneShot, so a new sound layers over any that is still playing instead
 * of cutting it off. LobbyManager registers the instance it references on LobbyClassBridge.
 */
using UnityEngine;

/// <summary>
/// The lobby's sounds, played once each through its AudioSource.
/// </summary>
public class LobbySound : MonoBehaviour
{
    /// <summary>
    /// Every method here plays through this one source, so its volume and output settings apply to
    /// all lobby sounds.
    /// </summary>
    public AudioSource vAudioSource;
    public AudioClip vChangeCharacterClip;
    public AudioClip vMissionBtnClickClip;
    public AudioClip vListLobbyBtnClickClip;
    public AudioClip vPopupGoldSuccesClip;
    public AudioClip vPopupGoldNoticsClip;

    #region public

    public void PlayOnChangeCharacterAudioClip()
    {
        vAudioSource.PlayOneShot(vChangeCharacterClip);
    }

    public void PlayOnMissionBtnClick()
    {
        vAudioSource.PlayOneShot(vMissionBtnClickClip);
    }

    public void PlayOnListLobbyvBtnClick()
    {
        vAudioSource.PlayOneShot(vListLobbyBtnClickClip);
    }

    public void PlayOnListlobbyPopupGoldSucces()
    {
        vAudioSource.PlayOneShot(vPopupGoldSuccesClip);
    }

    public void PlayOnListlobbyPopupGoldNotics()
    {
        vAudioSource.PlayOneShot(vPopupGoldNoticsClip);
    }

    #endregion
}

/*
 * Opens the mission popup and, on start, hides the new-mission marker when all missions are
 * cleared. Pressing and releasing swap the button between its down and up sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMission : ButtonMain
{
    public Sprite buttonImgSrcUp;
    public Sprite buttonImgSrcDown;
    public Image buttonImg;
    public GameObject vNewObj;

    public void Start()
    {
        // Mission info is updated before aIsMissionAllClear is read. The marker is checked only
        // once here, at start.
        GameManager.main.vUserData.UpdateMissionInfo(false);
        if (GameManager.main.vUserData.aMissionRecord.aIsMissionAllClear)
            vNewObj.SetActive(false);
    }

    protected override void ButtonAction()
    {
        // Marks the popup as opened by a click. The mission close button reads this flag to decide
        // on an interstitial, and clears it.
        GameManager.main.vAdmobMgr.aIsClickOpenPopup = true;
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_Mission, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.mission);
    }

    protected override void PointerDownAction()
    {
        // A null down sprite leaves the current sprite unchanged, and the same holds for the up
        // sprite on release.
        if (buttonImgSrcDown != null)
        {
            buttonImg.sprite = buttonImgSrcDown;
        }
    }

    protected override void PointerUpAction()
    {
        if (buttonImgSrcUp != null)
        {
            buttonImg.sprite = buttonImgSrcUp;
        }
    }
}

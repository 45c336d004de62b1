using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base of the lobby buttons: press and release call their actions, a click plays the sound and
/// runs the button's action. Clicks are ignored while the lobby is being dragged; the lobby manager
/// is absent outside the Lobby scene.
/// </summary>
public class ButtonMain : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    #region pointer handlers

    public void OnPointerDown(PointerEventData eventData)
    {
        PointerDownAction();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        PointerUpAction();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (LobbyClassBridge.lobbyManager != null && LobbyClassBridge.lobbyManager.isDrag)
            return;

        PlaySound();
        ButtonAction();
    }

    #endregion

    #region buttonAction Deligate Functions

    protected virtual void PointerDownAction()
    {
    }

    protected virtual void PointerUpAction()
    {
    }

    protected virtual void PlaySound()
    {
        LobbyClassBridge.lobbySound.PlayOnListLobbyvBtnClick();
    }

    protected virtual void ButtonAction()
    {
    }

    #endregion
}

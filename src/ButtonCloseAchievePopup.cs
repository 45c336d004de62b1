/*
 * Hides both achievement popups, online and offline, as soon as the pointer goes down, without
 * waiting for a full click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonCloseAchievePopup : MonoBehaviour , IPointerDownHandler
{
    // Use this for initialization
    void Start()
    { 
    }
	
    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log("DN");
        // Both objects are deactivated whichever one is showing.
        LobbyClassBridge.lobbyManager.achievementPopUP.SetActive(false);
        LobbyClassBridge.lobbyManager.achievementPopUPOffline.SetActive(false);
    }
}

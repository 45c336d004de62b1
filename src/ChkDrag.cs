/*
 * Sets the shared lobbyManager.isDrag flag to true on every drag event and back to false when the
 * drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChkDrag : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    public void OnDrag(PointerEventData eventData)
    {
        LobbyClassBridge.lobbyManager.isDrag = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        LobbyClassBridge.lobbyManager.isDrag = false;
    }
}

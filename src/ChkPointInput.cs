/*
 * Forwards pointer-down events to the delegate held in aOnOnPointerDownDelegate. With no delegate
 * assigned, the event is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChkPointInput : MonoBehaviour, IPointerDownHandler
{

    public void OnPointerDown(PointerEventData eventData)
    {
        if (aOnOnPointerDownDelegate != null)
        {
            aOnOnPointerDownDelegate(eventData);
        }
    }

    public delegate void OnOnPointerDownDelegate(PointerEventData eventData);
    /// <summary>
    /// Assigning a handler replaces any earlier one, while += adds handlers and all of them are
    /// called in order.
    /// </summary>
    public OnOnPointerDownDelegate aOnOnPointerDownDelegate { get; set; }

}

/*
 * Relays pointer press, drag and release on this panel as begin, drag and end events for the pack
 * buttons, each carrying the pointer's screen position.
 */
using NorvelixLibrary.EventList;
using UnityEngine;
using UnityEngine.EventSystems;

public class O_PackSelectButtonDragPanel : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public void OnDrag(PointerEventData data)
    {
        M_EventManager.Instance.PostNotification(EVENT_TYPE.PACK_SELECT_BUTTONS_DRAG, this, data.position);
    }

    public void OnPointerDown(PointerEventData data)
    {
        // Sent on press, so listeners get a begin even if the pointer never moves.
        M_EventManager.Instance.PostNotification(EVENT_TYPE.PACK_SELECT_BUTTONS_BEGIN_DRAG, this, data.position);
    }

    public void OnPointerUp(PointerEventData data)
    {
        M_EventManager.Instance.PostNotification(EVENT_TYPE.PACK_SELECT_BUTTONS_END_DRAG, this, data.position);
    }
}

/*
 * Passes a tap on this area to the pack button's title click, unless a drag is under way or the
 * touch panel disallows pack buttons.
 */
using NorvelixLibrary.EventList;
using UnityEngine;
using UnityEngine.EventSystems;

public class O_PackSelectArea : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IEndDragHandler
{
    private bool isDrag;
    public O_PackSelectButton packSelect;
    public O_DragPackTouchPanel touchPanel;
    
    public void OnPointerClick(PointerEventData data)
    {
        if (!isDrag && touchPanel.isPackButtonPossible)
        {
            packSelect.OnPointerClickTitle();
        }
    }

    public void OnBeginDrag(PointerEventData data)
    {
        // Stays true until OnEndDrag, so any click raised in between is ignored.
        isDrag = true;
    }

    public void OnEndDrag(PointerEventData data)
    {
        isDrag = false;
    }
}

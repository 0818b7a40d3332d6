/*
 * Turns finger touches, or mouse pointer events when no finger is down, into drag and pinch
 * notifications on M_EventManager. Each frame Update gathers the fingers still down: two or more
 * make a pinch, posted first as a start with its midpoint pivot, then as the ratio of finger
 * distance to the previous frame's. Fewer fingers fall back to one-finger down, drag and up.
 * isDown, isMulti and beforeDistance carry a gesture across frames.
 */
using System.Collections.Generic;
using NorvelixLibrary.EventList;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The touch layer over the pack map: turns one-finger drags and two-finger pinches into events.
/// Touches are read in Update; a mouse (no touches) comes through the pointer handlers.
/// </summary>
public class O_DragPackTouchPanel : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    // True from a pointer down until the finger moves past moveLimit pixels or a second finger lands.
    public bool isPackButtonPossible = true;
    public float moveLimit = 10f;

    /// <summary>
    /// True while two or more fingers are down; its drop back to false posts
    /// FROM_MULTI_TOUCH_TO_ONE_TOUCH once.
    /// </summary>
    bool isMulti;
    bool isDown;
    /// <summary>
    /// The finger distance of the previous pinch frame: a pinch going from 100 to 120 pixels posts
    /// a ratio of 1.2.
    /// </summary>
    float beforeDistance;
    Vector2 downPos;

    void Update()
    {
        List<Touch> touches = new List<Touch>();
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled) touches.Add(t);
        }
        if (touches.Count >= 2)
        {
            Vector2 mid = (touches[0].position + touches[1].position) / 2;
            float distance = Vector2.Distance(touches[0].position, touches[1].position);
            if (!isMulti)
            {
                isMulti = true;
                // Two fingers landing together still get a down at their midpoint; PointerDown
                // sets isPackButtonPossible back to true, so the next line must come after it.
                if (!isDown) PointerDown(mid);
                isPackButtonPossible = false;
                M_EventManager.Instance.PostNotification(EVENT_TYPE.SET_SCALE_PIVOT, this, mid);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.CAMERA_SCALE_ADJUST_START, this);
            }
            else if (beforeDistance > 0)
            {
                // The check above skips the ratio when the previous frame's fingers sat on one
                // point, which would divide by zero.
                M_EventManager.Instance.PostNotification(EVENT_TYPE.CAMERA_SCALE_ADJUST, this, new KeyValuePair<float, Vector2>(distance / beforeDistance, mid));
            }
            beforeDistance = distance;
            return;
        }
        if (isMulti)
        {
            isMulti = false;
            M_EventManager.Instance.PostNotification(EVENT_TYPE.FROM_MULTI_TOUCH_TO_ONE_TOUCH, this);
        }
        // A finger lifted this frame still counts in touchCount, so it reaches PointerUp below.
        if (Input.touchCount == 0) return;
        // The finger still down (after a pinch, the one left), else the one that lifted.
        Touch touch = touches.Count > 0 ? touches[0] : Input.GetTouch(0);
        switch (touch.phase)
        {
            case TouchPhase.Began: PointerDown(touch.position); break;
            case TouchPhase.Moved: Drag(touch.position, touch.deltaPosition); break;
            case TouchPhase.Ended:
            case TouchPhase.Canceled: PointerUp(); break;
        }
    }

    void PointerDown(Vector2 position)
    {
        isDown = true;
        downPos = position;
        isPackButtonPossible = true;
        M_EventManager.Instance.PostNotification(EVENT_TYPE.DRAG_MOVE_PANEL_POINTER_DOWN, this);
    }

    void Drag(Vector2 position, Vector2 delta)
    {
        // From downPos (100, 100) to (106, 108) is exactly 10 pixels, not past the default limit,
        // so a pack button can still be pressed.
        if (Vector2.Distance(position, downPos) > moveLimit) isPackButtonPossible = false;
        M_EventManager.Instance.PostNotification(EVENT_TYPE.DRAG_MOVE_PANEL_DRAG, this, delta);
    }

    void PointerUp()
    {
        isDown = false;
        M_EventManager.Instance.PostNotification(EVENT_TYPE.DRAG_MOVE_PANEL_POINTER_UP, this);
    }

    public void OnPointerDown(PointerEventData data)
    {
        // Runs only with no touches, so a touch is not reported both here and in Update.
        if (Input.touchCount == 0) PointerDown(data.position);
    }

    public void OnDrag(PointerEventData data)
    {
        if (Input.touchCount == 0) Drag(data.position, data.delta);
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (Input.touchCount == 0) PointerUp();
    }
}

/*
 * Moves this object, the parent of the pack panel, sideways in response to four event-manager
 * notifications registered in Awake. A begin-drag stops any running tween and records the
 * pointer's x. Each drag then shifts the object by the pointer's movement since the last event. A
 * pack change tweens until the chosen planet sits under the main camera, and a separate event only
 * shows or hides the list bar.
 */
using DG.Tweening;
using NorvelixLibrary.EventList;
using UnityEngine;

/// <summary>
/// The parent of the pack panel: moves it sideways and centres a chosen pack.
/// </summary>
public class O_PackScroll : MonoBehaviour
{
    public Transform packPanel;
    public GameObject listBar;

    /// <summary>
    /// This is the pointer x in screen pixels at the previous drag event, so each drag moves only
    /// by the change since then.
    /// </summary>
    float beforeDragX;

    void Awake()
    {
        M_EventManager.Instance.AddListener(EVENT_TYPE.PACK_SELECT_BUTTONS_BEGIN_DRAG, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.PACK_SELECT_BUTTONS_DRAG, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.CHANGE_PACK_TO_PACK_SCROLL, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.MOVE_PACK_LIST_BAR, OnEvent);
    }

    public void OnEvent(EVENT_TYPE eventType, Component sender, object param = null)
    {
        switch (eventType)
        {
            case EVENT_TYPE.PACK_SELECT_BUTTONS_BEGIN_DRAG:
                transform.DOKill();
                beforeDragX = ((Vector2)param).x;
                break;
            case EVENT_TYPE.PACK_SELECT_BUTTONS_DRAG:
                // Screen pixels to world units at the camera's current size.
                float x = ((Vector2)param).x;
                // With orthographicSize 5 and a 1000-pixel-high screen, a 100-pixel drag moves 100
                // × 2 × 5 / 1000 = 1 world unit.
                transform.position += new Vector3((x - beforeDragX) * 2f * Camera.main.orthographicSize / Screen.height, 0, 0);
                beforeDragX = x;
                break;
            case EVENT_TYPE.CHANGE_PACK_TO_PACK_SCROLL:
                OnChangePackToPackScroll((int)param);
                break;
            case EVENT_TYPE.MOVE_PACK_LIST_BAR:
                listBar.SetActive((bool)param);
                break;
        }
    }

    // Slides sideways until the pack's planet is under the camera.
    void OnChangePackToPackScroll(int pack)
    {
        if (pack < 1 || pack > packPanel.childCount) return;
        float shift = Camera.main.transform.position.x - packPanel.GetChild(pack - 1).position.x;
        transform.DOKill();
        transform.DOMoveX(transform.position.x + shift, 0.3f).SetEase(Ease.OutBack);
    }
}

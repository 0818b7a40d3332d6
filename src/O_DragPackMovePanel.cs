/*
 * Moves and scales a UI panel in response to M_EventManager events. Drag events add scaled deltas
 * to the panel's position, and pinch events multiply its scale about a pivot that OnSetScalePivot
 * places under the touch. On release, ControlView eases the panel back each frame until its corner
 * markers leftUpPos and rightDownPos lie outside the camera view. A focus event runs PackSelect
 * instead, which glides a given transform to the view centre. The flags isClick and
 * isClickPackSelect are read by both coroutines and end their loops, and correctPos is where the
 * panel is snapped before scaling or when one touch remains.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using NorvelixLibrary.EventList;

public class O_DragPackMovePanel : MonoBehaviour
{
    public float dragSpeed; //전체적인 조정 변수 방향은 숫자로 해서 음수 양수
    public float moveSpeed; //판넬 뷰 아웃시 이동 속도

    bool isClick = false; //onpointdown 시 활성화 onpointup 시 비활성화
    bool isClickPackSelect = true; //2번째 타이틀시 이미지 클릭했을시 패턴 클릭시 false 패턴 확인 해제시 true

    Transform trans; //현재 날 움직일려고 하는 변수
    RectTransform rectTrans; //rect trans 변수

    /// <summary>
    /// Set on pointer down.
    /// </summary>
    Vector3 beforeDragPos;
    Vector3 movePos;

    /// <summary>
    /// Distances from the panel's pivot to its corner markers; ControlView recomputes them each
    /// frame because scaling and pivot changes alter them.
    /// </summary>
    float adjustRight; //씬상 오른쪽 끝과의 간격
    float adjustLeft; //껀 왼쪽 끝
    float adjustUp; ////껀 위쪽 끝
    float adjustDown; ////껀 아래쪽끝

    float halfWidth; //원래 판넬의 반 넓이
    float halfHeight; //원래 판넬의 반 높이

    public Transform leftUpPos;
    public Transform rightDownPos;
    public Transform leftUpRealPos; //pivot 을 바꾸어도 해당 위치 고정
    public Transform rightDownRealPos;//pivot 을 바꾸어도 해당 위치 고정

    /// <summary>
    /// Pivot position that keeps the left-up corner where it was when the pivot last changed; set
    /// only by OnSetScalePivot.
    /// </summary>
    Vector3 correctPos;

    float beforeScale;
    Vector3 firstPanelPos; //처음 (미션) 에 위치하고 있는 판넬의 위치를 저장
    Vector3 firstPanelScale; //처음 (미션) 에 위치하고 있는 판넬의 스케일을 저장

    /// <summary>
    /// Handles kept so a restart can stop the previous run; two ControlView or PackSelect loops at
    /// once would both move the panel.
    /// </summary>
    Coroutine loopCorPackSelect;
    Coroutine loopCor;

    /// <summary>
    /// Captured once in Awake, so all view checks use the camera's view at that moment.
    /// </summary>
    Vector3 tmpViewLeftUp; //뷰의 좌상단
    Vector3 tmpViewRightDown; //뷰의 오른 하단
    Vector3 tmpViewCenter; //뷰의 센터

    /// <summary>
    /// Runs after Awake, which has already set trans; the edge offsets need it.
    /// </summary>
    void Start()
    {
        InitEventListener();

        // Turns dragSpeed into a per-screen-height factor: with dragSpeed 10 on a 1920-pixel-high
        // screen, each unit of drag delta moves the panel about 0.0052 world units, so drags feel
        // alike at different resolutions.
        dragSpeed /= Screen.height;

        adjustRight = rightDownPos.position.x - trans.position.x;
        adjustLeft = trans.position.x - leftUpPos.position.x;
        adjustUp = leftUpPos.position.y - trans.position.y;
        adjustDown = trans.position.y - rightDownPos.position.y;

        halfWidth = GetComponent<RectTransform>().rect.width / 2;
        halfHeight = GetComponent<RectTransform>().rect.height / 2;

    }

    void Awake()
    {
        trans = this.transform;
        rectTrans = this.GetComponent<RectTransform>();
        firstPanelScale = trans.localScale;
        firstPanelPos = trans.position;
        tmpViewLeftUp = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, 0));
        tmpViewRightDown = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0));
        tmpViewCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));
    }

    void InitEventListener()
    {
        M_EventManager.Instance.AddListener(EVENT_TYPE.DRAG_MOVE_PANEL_POINTER_DOWN, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.DRAG_MOVE_PANEL_DRAG, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.DRAG_MOVE_PANEL_POINTER_UP, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.CAMERA_SCALE_ADJUST, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.CAMERA_SCALE_ADJUST_START, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.TITLE_CAMERA_FOCUS_FALSE_TO_PANEL, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.TITLE_CAMERA_FOCUS_TRUE_TO_PANEL, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.SET_SCALE_PIVOT, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.FROM_MULTI_TOUCH_TO_ONE_TOUCH, OnEvent);
    }

    /// <summary>
    /// Dispatches on event type and casts param to the type each handler expects; a param of
    /// another type throws an InvalidCastException.
    /// </summary>
    public void OnEvent(EVENT_TYPE eventType, Component sender, object param = null)
    {
        switch (eventType)
        {
            case EVENT_TYPE.DRAG_MOVE_PANEL_POINTER_DOWN:
                OnDragMovePanelPointerDown();
                break;
            case EVENT_TYPE.DRAG_MOVE_PANEL_DRAG:
                OnDragMovePanelDrag((Vector2)param);
                break;
            case EVENT_TYPE.DRAG_MOVE_PANEL_POINTER_UP:
                OnDragMovePanelPointerUp();
                break;
            case EVENT_TYPE.CAMERA_SCALE_ADJUST:
                OnCameraScaleAdjust((KeyValuePair<float, Vector2>)param);
                break;
            case EVENT_TYPE.CAMERA_SCALE_ADJUST_START:
                OnCameraScaleAdjustStart();
                break;
            case EVENT_TYPE.TITLE_CAMERA_FOCUS_TRUE_TO_PANEL:
                OnTitleCameraFocusTrueToPanel((Transform)param);
                break;
            case EVENT_TYPE.TITLE_CAMERA_FOCUS_FALSE_TO_PANEL:
                OnTitleCameraFocusFalseToPanel();
                break;
            case EVENT_TYPE.MOVE_PANEL_IN_DRAG:
                OnMovePanelInDrag((Vector2)param);
                break;
            case EVENT_TYPE.SET_SCALE_PIVOT:
                OnSetScalePivot((Vector2)param);
                break;
            case EVENT_TYPE.FROM_MULTI_TOUCH_TO_ONE_TOUCH:
                OnFromMultiTouchToOneTouch();
                break;
        }
    }

    /// <summary>
    /// Snaps to the pivot-adjusted position, so a scale change made about the old pivot does not
    /// leave the corner displaced.
    /// </summary>
    void OnFromMultiTouchToOneTouch()
    {
        trans.position = correctPos;
    }

    /// <summary>
    /// Moves the pivot to the touched point on the panel so later scaling grows around the finger,
    /// then records correctPos.
    /// </summary>
    void OnSetScalePivot(Vector2 param)
    {
        // Corner position taken before the pivot changes; correctPos is built from it.
        Vector3 trmpVec = leftUpPos.position;
        Vector2 clickWorldPos = Camera.main.ScreenToWorldPoint(param);
        RaycastHit2D hit = Physics2D.Raycast(clickWorldPos, Vector2.zero, 100f);
        if (hit.collider != null && hit.collider.tag.Equals("PackSelectPanel"))
        {
            Vector2 pivot = rectTrans.pivot;

            // Pivot as a 0 to 1 fraction from the real corners, which stay fixed when the pivot
            // changes: a hit three quarters of the way across gives x 0.75, and y counts up from
            // the bottom edge.
            Vector2 newPivot = new Vector2(
                (hit.point.x - leftUpRealPos.position.x) / (rightDownRealPos.position.x - leftUpRealPos.position.x),
                (hit.point.y - rightDownRealPos.position.y) / (leftUpRealPos.position.y - rightDownRealPos.position.y)
            );

            Vector2 pivotDelta = newPivot - pivot;

            // Shifting anchoredPosition by the pivot change times sizeDelta moves the pivot rather
            // than the rect: with width 1000 and pivot x going from 0.5 to 0.75, the offset is
            // 250.
            float deltaX = rectTrans.sizeDelta.x * pivotDelta.x;
            float deltaY = rectTrans.sizeDelta.y * pivotDelta.y;

            rectTrans.pivot = newPivot;
            rectTrans.anchoredPosition += new Vector2(deltaX, deltaY);

        }
        // These lines also run when the ray hits nothing tagged PackSelectPanel, so correctPos is
        // refreshed from the current pivot either way.
        adjustLeft = trans.position.x - leftUpPos.position.x;
        adjustUp = leftUpPos.position.y - trans.position.y;
        correctPos = new Vector3(trmpVec.x + adjustLeft, trmpVec.y - adjustUp);
    }

    /// <summary>
    /// Releases focus: clearing isClickPackSelect's block ends PackSelect, and clearing isClick
    /// lets a fresh ControlView pull the panel back into view.
    /// </summary>
    void OnTitleCameraFocusFalseToPanel()
    {
        isClickPackSelect = true;
        isClick = false;

        if (loopCor != null)
        {
            StopCoroutine(loopCor);
            loopCor = null;
        }
        loopCor = StartCoroutine(ControlView());
    }

    /// <summary>
    /// Focuses on a tapped pack: isClick true stops ControlView, the scale tweens back to the
    /// starting scale over 0.6 s, and PackSelect starts centring param.
    /// </summary>
    void OnTitleCameraFocusTrueToPanel(Transform param)
    {
        Vector3 lastPos = param.position - new Vector3(0,0.9f,0); //해당 위치를 가운테로 두고 싶다. 윗부분에 남는 공간만큼 내림

        isClick = true; // on pointer down false
        trans.DOKill(false);
        trans.DOScale(firstPanelScale, 0.6f);
        isClickPackSelect = false;
        if (loopCorPackSelect != null)
        {
            StopCoroutine(loopCorPackSelect);
            loopCorPackSelect = null;
        }
        loopCorPackSelect = StartCoroutine(PackSelect(param));
    }

    /// <summary>
    /// Kills running tweens so an unfinished DOScale cannot overwrite the pinch scale.
    /// </summary>
    void OnCameraScaleAdjustStart()
    {
        trans.DOKill(false);
        beforeScale = trans.localScale.x;
    }

    /// <summary>
    /// param.Key is a scale multiplier: 1.1 turns scale 1 into 1.1. Shrinking does nothing once
    /// scale is at or below VarList.adjustPanelScaleMin, and no scaling happens while PackSelect is
    /// centring, since isClickPackSelect is then false.
    /// </summary>
    void OnCameraScaleAdjust(KeyValuePair<float, Vector2> param)
    {
        if (param.Key < 1 && trans.localScale.x <= VarList.adjustPanelScaleMin) //스케일이 최소값 보다 작고 키값이 1보다 작을때 (축소)
        {
        }
        else if (isClickPackSelect)
        {
            isClickPackSelect = true; 
            trans.position = correctPos;
            trans.localScale *= param.Key;   
        }
    }

    void OnDragMovePanelPointerDown()
    {
        beforeDragPos = trans.position;
        isClick = true;
    }

    /// <summary>
    /// Restarts ControlView. StartCoroutine runs the body up to its first yield at once, so one
    /// easing step happens here before the rest of this method.
    /// </summary>
    void OnDragMovePanelPointerUp()
    {
        isClick = false;
        if (loopCor != null)
        {
            StopCoroutine(loopCor);
            loopCor = null;
        }
        loopCor = StartCoroutine(ControlView()); //늘어났던 것이 제자리로 돌아옴

        // Overshoot beyond the scale limits is kept while pinching and eased back to the nearest
        // limit in 0.2 s after release.
        trans.DOKill(false);
        if (trans.localScale.x > VarList.adjustPanelScaleMax)
        {
            trans.DOScale(VarList.adjustPanelScaleMax, 0.2f);
        }
        else if (trans.localScale.x < VarList.adjustPanelScaleMin)
        {
            trans.DOScale(VarList.adjustPanelScaleMin, 0.2f);
        }

        // On title index 2 the release snaps the panel to correctPos, sets isClick so ControlView
        // stops at its next check, and replaces the clamp tween with a 0.1 s return to the
        // starting scale.
        if (M_GameManager.Instance.nowTitleIndex == 2)
        {
            OnFromMultiTouchToOneTouch();
            isClick = true;
            trans.DOKill(false);
            trans.DOScale(firstPanelScale, 0.1f);
        }
    }

    /// <summary>
    /// No bounds are applied while dragging; ControlView corrects overshoot after release.
    /// </summary>
    void OnDragMovePanelDrag(Vector2 param)
    {
        trans.position += new Vector3(param.x * dragSpeed, param.y * dragSpeed, 0);
    }

    void OnMovePanelInDrag(Vector2 param)
    {
        trans.position += new Vector3(param.x * dragSpeed, param.y * dragSpeed, 0);
    }
    
    /// <summary>
    /// Each frame eases whichever edge has entered the view back to the view edge. Left is checked
    /// before right and top before bottom, and the loop ends once all edges lie outside the view or
    /// a pointer-down sets isClick.
    /// </summary>
    public IEnumerator ControlView() //늘어났던 것이 제자리로 돌아옴
    {
        while (!isClick)
        {
            adjustRight = rightDownPos.position.x - trans.position.x; //씬상 오른쪽 끝과의 간격
            adjustLeft = trans.position.x - leftUpPos.position.x; //껀 왼쪽 끝
            adjustUp = leftUpPos.position.y - trans.position.y; ////껀 위쪽 끝
            adjustDown = trans.position.y - rightDownPos.position.y; ////껀 아래쪽끝

            if (leftUpPos.position.x > tmpViewLeftUp.x)//긴쪽 우 없는쪽 좌
            {
                if (leftUpPos.position.y < tmpViewLeftUp.y)//넓이전체
                {
                    // Moves the edge rather than the pivot: left edge x = position - adjustLeft is
                    // lerped toward the view's left x and the offset added back. With the edge at
                    // 1, the view edge at 0 and a factor of 0.1, the edge goes to 0.9.
                    trans.position = new Vector3(Mathf.Lerp(trans.position.x - adjustLeft, tmpViewLeftUp.x, Time.deltaTime * moveSpeed) + adjustLeft, 
                        Mathf.Lerp(trans.position.y + adjustUp, tmpViewLeftUp.y, Time.deltaTime * moveSpeed) - adjustUp , trans.position.z);
                }
                else if (rightDownPos.position.y > tmpViewRightDown.y)
                {
                    trans.position = new Vector3(Mathf.Lerp(trans.position.x - adjustLeft, tmpViewLeftUp.x, Time.deltaTime * moveSpeed) + adjustLeft,
                        Mathf.Lerp(trans.position.y - adjustDown, tmpViewRightDown.y, Time.deltaTime * moveSpeed) + adjustDown , trans.position.z);
                }
                else
                {
                    trans.position = new Vector3(Mathf.Lerp(trans.position.x - adjustLeft, tmpViewLeftUp.x, Time.deltaTime * moveSpeed) + adjustLeft, 
                        trans.position.y , trans.position.z);
                }
            }
            else if (rightDownPos.position.x < tmpViewRightDown.x)//긴쪽 좌 없는쪽 우
            {
                if (leftUpPos.position.y < tmpViewLeftUp.y)//넓이전체
                {
                    trans.position = new Vector3(Mathf.Lerp(trans.position.x + adjustRight, tmpViewRightDown.x, Time.deltaTime * moveSpeed) - adjustRight, 
                        Mathf.Lerp(trans.position.y + adjustUp, tmpViewLeftUp.y, Time.deltaTime * moveSpeed) - adjustUp , trans.position.z);
                }
                else if (rightDownPos.position.y > tmpViewRightDown.y)
                {
                    trans.position = new Vector3(Mathf.Lerp(trans.position.x + adjustRight, tmpViewRightDown.x, Time.deltaTime * moveSpeed) - adjustRight, 
                        Mathf.Lerp(trans.position.y - adjustDown, tmpViewRightDown.y, Time.deltaTime * moveSpeed) + adjustDown , trans.position.z);
                }
                else
                {
                    trans.position = new Vector3(Mathf.Lerp(trans.position.x + adjustRight, tmpViewRightDown.x, Time.deltaTime * moveSpeed) - adjustRight, 
                        trans.position.y , trans.position.z);
                }
            }
            else if (leftUpPos.position.y < tmpViewLeftUp.y)
            {
                trans.position = new Vector3(trans.position.x, Mathf.Lerp(trans.position.y + adjustUp, tmpViewLeftUp.y, Time.deltaTime * moveSpeed) - adjustUp , trans.position.z);
            }
            else if (rightDownPos.position.y > tmpViewRightDown.y)
            {
                trans.position = new Vector3(trans.position.x, Mathf.Lerp(trans.position.y - adjustDown, tmpViewRightDown.y, Time.deltaTime * moveSpeed) + adjustDown , trans.position.z);
            }
            else
            {
                // Every edge is beyond the view, so the coroutine ends without waiting for a
                // click.
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Each frame moves the panel so that param's position approaches the view centre; the target
    /// is recomputed from param's current position every frame.
    /// </summary>
    public IEnumerator PackSelect(Transform param) //눌렀을 시 활성화
    {
        while (!isClickPackSelect)
        {
            // Adding the gap from param to the view centre to the panel position gives where the
            // panel must be for param to sit at the centre; z is kept.
            Vector3 tmp = new Vector3((trans.position + (tmpViewCenter - param.position)).x, (trans.position + (tmpViewCenter - param.position)).y, trans.position.z);
            
            // Unity's Vector3 inequality allows a tiny tolerance, so the lerp eventually counts as
            // arrived, and setting isClickPackSelect then ends the loop and re-enables pinch
            // scaling.
            if (trans.position != tmp)
            {
                trans.position = Vector3.Lerp(trans.position, tmp, Time.deltaTime * moveSpeed);
            }
            else
            {
                isClickPackSelect = true;
            }
            yield return null;
        }
    }
}

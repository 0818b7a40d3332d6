/*
 * Drives a grid puzzle level editor: it builds a grid of pooled blocks, lets the user draw
 * coloured routes between pairs of aim blocks, paints roads by following their open sides, and
 * writes the result out as stage JSON. Start allocates the colour flags and subscribes OnEvent, so
 * every event relies on Start having run. A map-scale event clears route state and rebuilds the
 * grid through CreateMap, a coroutine that fills blockList one frame later and then calls InitMap
 * and InitBlock. Update turns mouse input into press, drag and release handlers whose behaviour
 * depends on the editor step read from the game manager. In the first step a press claims a free
 * colour and starts a route in storeRouteList, each drag step extends or trims it through
 * SetDragRoad, and a release next to the route's end closes it into two aim blocks; CheckClear
 * recolours roads from every aim block, and the save event reads blockList and storeRouteList back
 * into row strings.
 */
using EnumList;
using StructList;
using System;
using System.Collections;
using System.Collections.Generic;
using EZObjectPools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using NorvelixLibrary;
using EventList = NorvelixLibrary.EventList;

public class O_EditGameFlow : MonoBehaviour
{
    /// <summary>
    /// Read only when saving: its game mode and its golden and given time and move values are
    /// copied into the stage record.
    /// </summary>
    public M_EditUIManager editUIManager;
    /// <summary>
    /// Cached in Start before its first yield; the raycast handlers switch on its editStep, and a
    /// press in any step other than the four handled ones does nothing.
    /// </summary>
    private M_GameManager gameManager;

    //유저가 선택한 색깔
    private int nowSelectBlockColor;

    //현재 색깔 사용여부
    private bool[] colorUse;


    //해당 블록들의 리스트(블록저장)
    private List<O_EditBlock> aimBlockList = new List<O_EditBlock>();
    //방향설정용 경로 블록들 (경로블록저장)
    private Dictionary<AimType, List<O_EditBlock>> storeRouteList = new Dictionary<AimType, List<O_EditBlock>>();

    //생성된 블록을 저장해두는 딕셔너리
    private Dictionary<Coor, O_EditBlock> blockList = new Dictionary<Coor, O_EditBlock>();

    //블록의 x축 갯수
    public int mapScaleWidth = 5;
    //블록의 y축 갯수
    public int mapScaleHeight = 5;

    //블록 오브젝트
    public Sprite aimBlockSprite;

    //도로 블록 모든 종류
    public Sprite[] roadBlockSprite;

    //색상 모든 종류
    public Color[] aimBlockColor;

    //EZ 오브젝트풀
    private GameObject nowPoolObject;
    /// <summary>
    /// Supplies every block GameObject in EditMapScaleSet; OnEditSetMapScale deactivates the
    /// previous grid's blocks before a new grid takes objects from it.
    /// </summary>
    public EZObjectPool blockPool;

    //맵 피벗
    public Transform mapPivotUpLeft;
    /// <summary>
    /// Together with mapPivotUpLeft, only the horizontal distance between the two pivots is used,
    /// as the width the whole grid is scaled to fit.
    /// </summary>
    public Transform mapPivotRightDown;

    //맵오브젝트
    public Transform o_map;


    //드래그에 쓰일 타겟
    private O_EditBlock dragTarget;
    //터치에 쓰일 타겟
    private O_EditBlock touchTarget;

    //현재 터치가 가능한지 여부
    private bool touchPossible = true;
    //현재 클릭중인지 여부
    private bool isClick = false;
    //현재 드래그중인지 여부
    private bool isDrag = false;


    //이벤트 구독
    void InitEventListener()
    {
        // Each subscription delivers to OnEvent; senders must pass param as a Coor for the scale
        // event and as a KeyValuePair<int, int> for the save event, while the clear check ignores
        // it.
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.EDIT_SET_MAP_SCALE, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.EDIT_CHECK_CLEAR, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.EDIT_SAVE_BLOCK, OnEvent);
    }

    public void OnEvent(EventList.EVENT_TYPE eventType, Component sender, object param = null)
    {
        // Each case unboxes param to one exact type, so a param of any other type makes the cast
        // throw; event types not listed here fall through and do nothing.
        switch (eventType)
        {
            //맵 크기 설정
            case EventList.EVENT_TYPE.EDIT_SET_MAP_SCALE:

                OnEditSetMapScale((Coor)param);
                break;

            //클리어 체크
            case EventList.EVENT_TYPE.EDIT_CHECK_CLEAR:

                OnEditCheckClear();
                break;
            //블록 저장하기
            case EventList.EVENT_TYPE.EDIT_SAVE_BLOCK:

                OnEditSaveBlock((KeyValuePair<int, int>)param);
                break;
        }

    }


    //현재 에디트블록들 저장하기
    void OnEditSaveBlock(KeyValuePair<int, int> param)
    {
        // The stage is wrapped in a one-element array because JsonHelper is called with arrays
        // here; LoadMapInfo likewise takes element 0 back out.
        StageInfo[] nowMapInfoArr = new StageInfo[1];
        StageInfo nowMapInfo = new StageInfo();
        nowMapInfoArr[0] = nowMapInfo;

        //맵크기 입력
        nowMapInfoArr[0].mapScaleWidth = mapScaleWidth;
        nowMapInfoArr[0].mapScaleHeight = mapScaleHeight;



        //블록타입 저장
        nowMapInfoArr[0].blockType = new string[mapScaleHeight];
        // Each grid layer is saved as one string per row y holding one character per column x,
        // e.g. a 3-wide row of block types 0, 1, 1 becomes "011". InitBlock reads back a single
        // character per cell, so only enum values 0 to 9 round-trip.
        for (int y = 0; y < mapScaleHeight; y++)
        {
            nowMapInfoArr[0].blockType[y] = string.Empty;
            for (int x = 0; x < mapScaleWidth; x++)
            {
                Coor nowCoor = new Coor(x, y);
                // blockList must hold every coordinate of the current size: CreateMap empties it
                // and the coroutine only refills it after a frame, so a save in that gap throws
                // KeyNotFoundException.
                nowMapInfoArr[0].blockType[y] += ((int)blockList[nowCoor].blockType).ToString();
            }
        }

        //색상값 저장
        nowMapInfoArr[0].aimType = new string[mapScaleHeight];
        for (int y = 0; y < mapScaleHeight; y++)
        {
            nowMapInfoArr[0].aimType[y] = string.Empty;
            for (int x = 0; x < mapScaleWidth; x++)
            {
                Coor nowCoor = new Coor(x, y);
                // Colour is stored as a letter: value 0 becomes 'A' and 1 becomes 'B', matching
                // InitBlock, which subtracts 'A'.
                nowMapInfoArr[0].aimType[y] += Convert.ToChar((int)blockList[nowCoor].aimType + 'A');
            }
        }


        //블록 회전종류 저장
        nowMapInfoArr[0].roadType = new string[mapScaleHeight];
        // Road shapes as digits per cell, read back by InitBlock into RoadType.
        for (int y = 0; y < mapScaleHeight; y++)
        {
            nowMapInfoArr[0].roadType[y] = string.Empty;
            for (int x = 0; x < mapScaleWidth; x++)
            {
                Coor nowCoor = new Coor(x, y);
                nowMapInfoArr[0].roadType[y] += ((int)blockList[nowCoor].roadType).ToString();
            }
        }


        //잠김블록 체크 저장
        nowMapInfoArr[0].lockType = new string[mapScaleHeight];
        // Lock state per cell as digits, in the same row layout as the other layers.
        for (int y = 0; y < mapScaleHeight; y++)
        {
            nowMapInfoArr[0].lockType[y] = string.Empty;
            for (int x = 0; x < mapScaleWidth; x++)
            {
                Coor nowCoor = new Coor(x, y);
                nowMapInfoArr[0].lockType[y] += ((int)blockList[nowCoor].lockType).ToString();
            }
        }

        //물음표 블록 체크 저장
        nowMapInfoArr[0].quastion = new string[mapScaleHeight];
        // The quastion rows hold each block's nowDir as a digit; InitBlock reads them back as
        // NowDir.
        for (int y = 0; y < mapScaleHeight; y++)
        {
            nowMapInfoArr[0].quastion[y] = string.Empty;
            for (int x = 0; x < mapScaleWidth; x++)
            {
                Coor nowCoor = new Coor(x, y);
                nowMapInfoArr[0].quastion[y] += ((int)blockList[nowCoor].nowDir).ToString();
            }
        }

        //정답 루트 저장
        foreach (List<O_EditBlock> route in storeRouteList.Values)
        {
            // Each non-empty route becomes a comma-separated list of X values and a parallel list
            // of Y values, and routes are joined with "/". For a route (0,0),(1,0),(1,1) this
            // appends "0,1,1/" to answerCoorX and "0,0,1/" to answerCoorY; routes emptied by a
            // cancel are skipped so they add no empty segment, and route order follows the
            // dictionary's enumeration.
            if (route.Count > 0)
            {
                for (int i = 0; i < route.Count; i++)
                {
                    nowMapInfoArr[0].answerCoorX += route[i].coor.x.ToString();
                    nowMapInfoArr[0].answerCoorY += route[i].coor.y.ToString();

                    // The last coordinate of a route gets no comma, only the route separator
                    // appended after the loop.
                    if (i != route.Count - 1)
                    {
                        nowMapInfoArr[0].answerCoorX += ",";
                        nowMapInfoArr[0].answerCoorY += ",";
                    }
                }
                nowMapInfoArr[0].answerCoorX += "/";
                nowMapInfoArr[0].answerCoorY += "/";
            }
        }
        // Drops the trailing "/" after the last route; the guard matters when no route exists,
        // since the string is then unset or empty and Substring would throw.
        if (!string.IsNullOrEmpty(nowMapInfoArr[0].answerCoorX))
        {
            nowMapInfoArr[0].answerCoorX = nowMapInfoArr[0].answerCoorX.Substring(0, nowMapInfoArr[0].answerCoorX.Length - 1);
        }
        if (!string.IsNullOrEmpty(nowMapInfoArr[0].answerCoorY))
        {
            nowMapInfoArr[0].answerCoorY = nowMapInfoArr[0].answerCoorY.Substring(0, nowMapInfoArr[0].answerCoorY.Length - 1);
        }

        // Game mode and the time and move limits come straight from the edit UI's current values.
        nowMapInfoArr[0].gameMode = editUIManager.nowGameMode;

        nowMapInfoArr[0].goldenTime = editUIManager.nowGoldenTime;
        nowMapInfoArr[0].goldenMove = editUIManager.nowGoldenMove;

        nowMapInfoArr[0].givenTime = editUIManager.nowGivenTime;
        nowMapInfoArr[0].givenMove = editUIManager.nowGivenMove;

        string json = JsonHelper.ToJson<StageInfo>(nowMapInfoArr, true);
        // Files go to Pack{Key}/Stage{Value}.json, so a param of (2, 7) writes Pack2/Stage7.json.
        O_FileControl fileControl = new O_FileControl();

        //파일 저장하기
        fileControl.WriteStringToFile(json, "Pack" + param.Key + "/Stage" + param.Value + ".json");
    }


    /// <summary>
    /// Handles the clear-check event: road colours are wiped first so CheckClear recolours only
    /// what is still connected to an aim block, and a road cut off since the last check doesn't
    /// keep its old colour.
    /// </summary>
    void OnEditCheckClear()
    {
        ChangeColorTurn();
        CheckClear();
    }

    //에디트 맵 설정하기
    void OnEditSetMapScale(Coor param)
    {
        // Routes, colour claims and aim blocks are dropped together because they refer to blocks
        // of the grid being replaced; colorUse is allocated in Start, so this event must not
        // arrive earlier.
        aimBlockList.Clear();
        storeRouteList.Clear();
        for (int i = 0; i < colorUse.Length; i++)
        {
            colorUse[i] = false;
        }

        //블록들 풀에 반환
        foreach (O_EditBlock item in blockList.Values)
        {
            // Old blocks are only hidden here; blockList itself is cleared later in CreateMap.
            item.gameObject.SetActive(false);
        }

        //설정값 받아오기
        mapScaleWidth = param.x;
        mapScaleHeight = param.y;

        //맵정보 불러오기
        StageInfo nowMapInfo = InitMapInfo(mapScaleWidth, mapScaleHeight);
        // The new grid is built by a coroutine, so its blocks exist only from the next frame on.
        CreateMap(nowMapInfo);
    }

    /////////////////공통부분/////////////////


    //시작시 실행 함수
    IEnumerator Start()
    {
        // One colour flag per AimType name; RayCastPointDown only claims slots from index 1
        // upward, so slot 0 stays false.
        gameManager = M_GameManager.Instance;
        colorUse = new bool[Enum.GetNames(typeof(AimType)).Length];

        InitEventListener();

        yield return null;
    }


    //맵정보 불러오기 - 에디터이므로 고정값사용
    StageInfo InitMapInfo(int tmpMapScaleWidth, int tmpMapScaleHeight)
    {
        // A blank grid: every cell gets block type 0, aim letter A (value 0 once InitBlock
        // subtracts 'A'), road type 0 and quastion 0. For width 3 and height 2, blockType is
        // {"000", "000"} and aimType is {"AAA", "AAA"}.
        StageInfo nowMapInfo = new StageInfo();
        nowMapInfo.mapScaleWidth = tmpMapScaleWidth;
        nowMapInfo.mapScaleHeight = tmpMapScaleHeight;
        nowMapInfo.blockType = new string[tmpMapScaleHeight];
        nowMapInfo.aimType = new string[tmpMapScaleHeight];
        nowMapInfo.roadType = new string[tmpMapScaleHeight];
        nowMapInfo.quastion = new string[tmpMapScaleHeight];

        for (int y = 0; y < tmpMapScaleHeight; y++)
        {
            nowMapInfo.blockType[y] = string.Empty;
            nowMapInfo.aimType[y] = string.Empty;
            nowMapInfo.roadType[y] = string.Empty;
            nowMapInfo.quastion[y] = string.Empty;

            for (int x = 0; x < tmpMapScaleWidth; x++)
            {
                nowMapInfo.blockType[y] += "0";
                nowMapInfo.aimType[y] += "A";
                nowMapInfo.roadType[y] += "0";
                nowMapInfo.quastion[y] += "0";
            }
        }
        return nowMapInfo;
    }

    StageInfo LoadMapInfo()
    {
        // 파일로부터 데이터 불러오기
        StageInfo[] nowStageInfo = new StageInfo[1];

        // Loads the stage asset named after the game manager's current stage index; a missing or
        // non-text asset leaves mytextAsset null, and reading its text then throws.
        TextAsset mytextAsset = Resources.Load("StageInfo/Stage" + M_GameManager.Instance.nowStageIndex.ToString()) as TextAsset;
        nowStageInfo = JsonHelper.FromJson<StageInfo>(mytextAsset.text);

        return nowStageInfo[0];

    }

   
    //업데이트 함수
    void Update()
    {
        //클릭
        if (touchPossible && !isClick && Input.GetMouseButtonDown(0) && !M_GameManager.Instance.isPause)
        {
            // Only one of press, release or drag is handled per frame, press first, and input is
            // ignored while the game manager reports a pause. RayCastPointDown sets isClick back
            // to false before returning.
            isClick = true;
            RayCastPointDown();

        }
        //버튼 뗄시, 정답블록 확인
        else if (touchPossible && isDrag && Input.GetMouseButtonUp(0) && !M_GameManager.Instance.isPause)
        {
            // A release is handled only while a drag is active, which RayCastPointDown starts only
            // in step one, so a release after a press in steps two to four is ignored.
            RayCastPointUp();
            isDrag = false;
        }
        //드래그
        else if (touchPossible && isDrag && !M_GameManager.Instance.isPause)
        {
            // While a drag is active this runs every frame, even when the pointer hasn't moved;
            // RayCastDrag itself ignores the block it is already on.
            RayCastDrag();
        }

    }

    //정답용 블록목록에 이미 들어가져있는 블록인지 확인
    bool AllCheckRouteBlock(O_EditBlock tmpBlock)
    {
        // Routes exist only for colours claimed at least once, because RayCastPointDown adds the
        // dictionary entry on first use.
        foreach (AimType item in storeRouteList.Keys)
        {
            if (CheckRouteBlock(item, tmpBlock) == true)
            {
                return true;
            }
        }
        return false;
    }

    //정답용 블록목록에 이미 들어가져있는 블록인지 확인
    bool CheckRouteBlock(AimType tmpAimType, O_EditBlock tmpBlock)
    {
        // Compares component references; the colour must already have an entry in storeRouteList
        // or the indexer throws KeyNotFoundException.
        foreach (O_EditBlock item in storeRouteList[tmpAimType])
        {
            if (tmpBlock == item)
            {
                return true;
            }
        }
        return false;
    }

    //방향 설정
    bool SetDragRoad(O_EditBlock beforeBlock, O_EditBlock afterBlock)
    {
        //기존에 있던 길에 진입시
        if (CheckRouteBlock((AimType)nowSelectBlockColor, afterBlock))
        {
            // Stepping back onto a block already in the current route trims the route after it:
            // with route [S, a, b, c] and a drag onto a, removeStartPoint is 2 and the loop
            // removes b and then c, leaving [S, a]. The +1 keeps afterBlock itself in the route.
            int removeStartPoint = storeRouteList[(AimType)nowSelectBlockColor].IndexOf(afterBlock) + 1;
            int routeCount = storeRouteList[(AimType)nowSelectBlockColor].Count;

            for (int i = removeStartPoint; i < routeCount; i++)
            {
                // The index stays fixed because each Remove shifts the next block down into it.
                O_EditBlock removeTarget = storeRouteList[(AimType)nowSelectBlockColor][removeStartPoint];
                // Removed blocks lose their directions and road shape, so they show the empty road
                // sprite and can be routed again.
                removeTarget.editComeDir = ComingDir.START_BLOCK;
                removeTarget.editGoDir = ComingDir.START_BLOCK;
                removeTarget.RoadType = RoadType.NO_ROAD;
                removeTarget.blockSprite.sprite = roadBlockSprite[(int)removeTarget.roadType];
                storeRouteList[(AimType)nowSelectBlockColor].Remove(removeTarget);
                removeTarget.isRoute = false;
            }
        }
        //기존에 있던 길에서 왔던 방향과 다른 방향으로 진입할시
        else
        {
            // A block on another colour's route can't be entered, so routes never share a block.
            if (AllCheckRouteBlock(afterBlock))
            {
                return false;
            }
            else
            {
                //같은 x축상에 있을때
                if (beforeBlock.coor.x == afterBlock.coor.x)
                {
                    //바로 위에 있을때
                    if (beforeBlock.coor.y - 1 == afterBlock.coor.y)
                    {
                        // afterBlock records the side it was entered from in editComeDir and gets
                        // a straight piece along the move, while beforeBlock records the side it
                        // leaves by in editGoDir. The straight piece is provisional: the next step
                        // out of afterBlock recomputes its shape below.
                        afterBlock.editComeDir = ComingDir.UP;
                        afterBlock.RoadType = RoadType.UP_DOWN;
                        beforeBlock.editGoDir = ComingDir.DOWN;
                    }
                    //바로 아래에 있을때
                    else if (beforeBlock.coor.y + 1 == afterBlock.coor.y)
                    {
                        afterBlock.editComeDir = ComingDir.DOWN;
                        afterBlock.RoadType = RoadType.UP_DOWN;
                        beforeBlock.editGoDir = ComingDir.UP;
                    }
                    else
                    {
                        // Same column but more than one row apart, as when the pointer skips a
                        // block within one frame, is rejected.
                        return false;
                    }
                }
                //같은 y축상에 있을떄
                else if (beforeBlock.coor.y == afterBlock.coor.y)
                {
                    //바로 오른쪽에 있을때
                    if (beforeBlock.coor.x - 1 == afterBlock.coor.x)
                    {
                        afterBlock.editComeDir = ComingDir.RIGHT;
                        afterBlock.RoadType = RoadType.LEFT_RIGHT;
                        beforeBlock.editGoDir = ComingDir.LEFT;
                    }
                    //바로 왼쪽에 있을때
                    else if (beforeBlock.coor.x + 1 == afterBlock.coor.x)
                    {
                        afterBlock.editComeDir = ComingDir.LEFT;
                        afterBlock.RoadType = RoadType.LEFT_RIGHT;
                        beforeBlock.editGoDir = ComingDir.RIGHT;
                    }
                    else
                    {
                        return false;
                    }
                }
                //x축 y축 모두 다를시
                else
                {
                    // Diagonal moves are rejected, so a route only grows between orthogonal
                    // neighbours.
                    return false;
                }

                // The start block has no incoming side and keeps its shape; any other beforeBlock
                // now knows both its sides and gets the matching straight or corner piece. For
                // example, entered from DOWN and left by RIGHT gives RIGHT_DOWN.
                if (beforeBlock.editComeDir != ComingDir.START_BLOCK)
                {
                    //회전값 재설정
                    if ((beforeBlock.editComeDir == ComingDir.DOWN && beforeBlock.editGoDir == ComingDir.UP) || (beforeBlock.editComeDir == ComingDir.UP && beforeBlock.editGoDir == ComingDir.DOWN))
                    {
                        beforeBlock.RoadType = RoadType.UP_DOWN;
                    }
                    else if ((beforeBlock.editComeDir == ComingDir.LEFT && beforeBlock.editGoDir == ComingDir.RIGHT) || (beforeBlock.editComeDir == ComingDir.RIGHT && beforeBlock.editGoDir == ComingDir.LEFT))
                    {
                        beforeBlock.RoadType = RoadType.LEFT_RIGHT;
                    }
                    else if ((beforeBlock.editComeDir == ComingDir.UP && beforeBlock.editGoDir == ComingDir.RIGHT) || (beforeBlock.editComeDir == ComingDir.RIGHT && beforeBlock.editGoDir == ComingDir.UP))
                    {
                        beforeBlock.RoadType = RoadType.UP_RIGHT;
                    }
                    else if ((beforeBlock.editComeDir == ComingDir.RIGHT && beforeBlock.editGoDir == ComingDir.DOWN) || (beforeBlock.editComeDir == ComingDir.DOWN && beforeBlock.editGoDir == ComingDir.RIGHT))
                    {
                        beforeBlock.RoadType = RoadType.RIGHT_DOWN;
                    }
                    else if ((beforeBlock.editComeDir == ComingDir.LEFT && beforeBlock.editGoDir == ComingDir.DOWN) || (beforeBlock.editComeDir == ComingDir.DOWN && beforeBlock.editGoDir == ComingDir.LEFT))
                    {
                        beforeBlock.RoadType = RoadType.LEFT_DOWN;
                    }
                    else if ((beforeBlock.editComeDir == ComingDir.UP && beforeBlock.editGoDir == ComingDir.LEFT) || (beforeBlock.editComeDir == ComingDir.LEFT && beforeBlock.editGoDir == ComingDir.UP))
                    {
                        beforeBlock.RoadType = RoadType.UP_LEFT;
                    }
                }
            }
        }
        // roadBlockSprite is indexed by the RoadType value, so it needs one sprite per road type
        // in enum order. This point is reached on both a trim and an extension.
        beforeBlock.blockSprite.sprite = roadBlockSprite[(int)beforeBlock.roadType];
        afterBlock.blockSprite.sprite = roadBlockSprite[(int)afterBlock.roadType];
        return true;
    }

    //길블록으로 회수
    void ChangeBlockTypeToRoad(AimType tmpNowColor)
    {
        // Skips the first and last entries, the two ends that stay aim blocks; a 5-block route
        // turns indices 1 to 3 into road blocks.
        for (int i = 1; i < storeRouteList[tmpNowColor].Count - 1; i++)
        {
            storeRouteList[tmpNowColor][i].BlockType = BlockType.ROAD_BLOCK;
        }
    }

    //블록 버튼 뗏을시
    void RayCastPointUp()
    {
        //반환값
        touchTarget = null;

        //실시간 포인트 좌표값에서 광선 발사
        Vector2 tmpPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // A zero-length ray from the pointer's world position returns the collider under the
        // pointer, if any.
        RaycastHit2D hit = Physics2D.Raycast(tmpPos, Vector2.zero, 0f);

        if (hit.collider != null)
        {
            // Only the answer-drawing step reacts to a release on a block; other steps leave the
            // route state alone and just clear isClick.
            switch (gameManager.editStep)
            {
                //정답 그리기
                case EditStep.EDIT_STEP01:
                    
                    //정답길에 2개이상의 블록이 있을때
                    if (storeRouteList[(AimType)nowSelectBlockColor].Count > 2)
                    {
                        // Closing needs more than two blocks in the route; the sound plays whether
                        // or not the release then closes it.
                        M_SoundManager.Instance.pipeRotate.Play();
                        touchTarget = hit.collider.gameObject.GetComponent<O_EditBlock>();
                        List<O_EditBlock> tmpList = storeRouteList[(AimType)nowSelectBlockColor];
                        //길의 마지막 블록이고 에임블록이 아닌 길블록이라면
                        if (touchTarget.aimType == AimType.NO_AIM && IsNearBlock(tmpList[tmpList.Count - 1], touchTarget))
                        {
                            // A release on the neighbour joins it to the route first, as a drag
                            // step would.
                            if (!tmpList.Contains(touchTarget) && SetDragRoad(tmpList[tmpList.Count - 1], touchTarget))
                            {
                                // IsNearBlock also accepts the end block itself, which is already
                                // in the list and so is not added twice.
                                tmpList.Add(touchTarget);
                            }
                            //마지막 블록을 에임블록으로 설정
                            touchTarget.BlockType = BlockType.AIM_BLOCK;
                            // The released block becomes the second aim block of this colour and
                            // loses any road shape the join gave it.
                            touchTarget.RoadType = RoadType.NO_ROAD;
                            touchTarget.AimType = (AimType)nowSelectBlockColor;
                            touchTarget.blockSprite.color = aimBlockColor[(int)touchTarget.aimType];
                            touchTarget.blockSprite.sprite = aimBlockSprite;
                            // Both ends are added to aimBlockList so CheckClear propagates colour
                            // from each of them.
                            aimBlockList.Add(touchTarget);
                            touchTarget.isRoute = true;

                            // Index 0 is the block where the press started.
                            aimBlockList.Add(storeRouteList[(AimType)nowSelectBlockColor][0]);
                            storeRouteList[(AimType)nowSelectBlockColor][0].blockSprite.sprite = aimBlockSprite;
                            //색상 초기화
                            ChangeColorTurn();
                            //길과 시작점을 제외한 블록타입 길로 변경
                            ChangeBlockTypeToRoad((AimType)nowSelectBlockColor);
                            //맵을 체크해서 클리어인지 확인
                            CheckClear();

                        }
                        else
                        {
                            // Releasing anywhere else cancels the whole route: every block goes
                            // back to an aim block with the NO_AIM colour and the empty road
                            // sprite, and the colour slot is freed for the next press.
                            foreach (O_EditBlock blockItem in storeRouteList[(AimType)nowSelectBlockColor])
                            {
                                blockItem.BlockType = BlockType.AIM_BLOCK;
                                blockItem.RoadType = RoadType.NO_ROAD;
                                blockItem.AimType = AimType.NO_AIM;
                                blockItem.blockSprite.color = aimBlockColor[(int)blockItem.aimType];
                                blockItem.blockSprite.sprite = roadBlockSprite[(int)blockItem.roadType];
                                blockItem.isRoute = false;
                            }
                            storeRouteList[(AimType)nowSelectBlockColor].Clear();
                            colorUse[nowSelectBlockColor] = false;
                        }
                    }
                    //길이 2개 이하 (한칸짜리길)
                    else
                    {
                        // A route of one or two blocks is too short to close and is cancelled the
                        // same way.
                        foreach (O_EditBlock item in storeRouteList[(AimType)nowSelectBlockColor])
                        {
                            item.BlockType = BlockType.AIM_BLOCK;
                            item.RoadType = RoadType.NO_ROAD;
                            item.AimType = AimType.NO_AIM;
                            item.blockSprite.color = aimBlockColor[(int)item.aimType];
                            item.blockSprite.sprite = roadBlockSprite[(int)item.roadType];
                            item.isRoute = false;
                        }
                        M_SoundManager.Instance.pipeRotate.Play();
                        storeRouteList[(AimType)nowSelectBlockColor].Clear();
                        colorUse[nowSelectBlockColor] = false;
                    }
                    break;
            }
        }
        else
        {
            // Releasing off the grid cancels the current route as well.
            foreach (O_EditBlock item in storeRouteList[(AimType)nowSelectBlockColor])
            {
                item.BlockType = BlockType.AIM_BLOCK;
                item.RoadType = RoadType.NO_ROAD;
                item.AimType = AimType.NO_AIM;
                item.blockSprite.color = aimBlockColor[(int)item.aimType];
                item.blockSprite.sprite = roadBlockSprite[(int)item.roadType];
                item.isRoute = false;
            }
            storeRouteList[(AimType)nowSelectBlockColor].Clear();
            colorUse[nowSelectBlockColor] = false;
        }
        isClick = false;
    }

    //기존의 블록과 다음 블록이 인접한지 체크하는 함수
    bool IsNearBlock(O_EditBlock beforeBlock, O_EditBlock afterBlock)
    {
        //같은 x축상에 있을때
        if (beforeBlock.coor.x == afterBlock.coor.x)
        {
            //바로 위에 있을때
            if (beforeBlock.coor.y - 1 == afterBlock.coor.y)
            {
                return true;
            }
            //바로 아래에 있을때
            else if (beforeBlock.coor.y + 1 == afterBlock.coor.y)
            {
                return true;
            }
            //같은 블록일때
            else if (beforeBlock.coor.y == afterBlock.coor.y)
            {
                // The same cell counts as near, so a release on the route's last block itself can
                // close the route.
                return true;
            }
            else
            {
                return false;
            }
        }
        //같은 y축상에 있을떄
        else if (beforeBlock.coor.y == afterBlock.coor.y)
        {
            //바로 오른쪽에 있을때
            if (beforeBlock.coor.x - 1 == afterBlock.coor.x)
            {
                return true;
            }
            //바로 왼쪽에 있을때
            else if (beforeBlock.coor.x + 1 == afterBlock.coor.x)
            {
                return true;
            }
            //같은 블록일때
            else if (beforeBlock.coor.x == afterBlock.coor.x)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        //x축 y축 모두 다를시
        else
        {
            // Diagonal cells, such as (3,4) seen from (2,3), are not near.
            return false;
        }
    }

    /////////////////사용자 지정 영역/////////////////
    void RayCastDrag()
    {
        //실시간 포인트 좌표값에서 광선 발사
        Vector2 tmpPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D hit = Physics2D.Raycast(tmpPos, Vector2.zero, 0f);

        if (hit.collider != null)
        {
            switch (gameManager.editStep)
            {
                //정답 그리기
                case EditStep.EDIT_STEP01:

                    // Acts only once the pointer is over a different block than dragTarget; a jump
                    // over several blocks in one frame is refused by SetDragRoad, and the route
                    // waits until the pointer is on a neighbour of dragTarget.
                    if (dragTarget.gameObject != hit.collider.gameObject)
                    {
                        isDrag = true;
                        O_EditBlock nowTarget = hit.collider.gameObject.GetComponent<O_EditBlock>();

                        //길 설정
                        if (SetDragRoad(dragTarget, nowTarget))
                        {
                            M_SoundManager.Instance.pipeRotate.Play();
                            // Both an extension and a trim move dragTarget to the block under the
                            // pointer, so the next step continues from there.
                            dragTarget = nowTarget;
                            // After a trim the block is already in the route, so it is not added
                            // again.
                            if (!storeRouteList[(AimType)nowSelectBlockColor].Contains(nowTarget))
                            {
                                storeRouteList[(AimType)nowSelectBlockColor].Add(nowTarget);
                                nowTarget.isRoute = true;
                            }
                        }
                    }
                    break;
            }
        }

    }

    //블록 버튼 눌렀을시
    void RayCastPointDown()
    {
        //반환값
        touchTarget = null;

        //실시간 포인트 좌표값에서 광선 발사
        Vector2 tmpPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D hit = Physics2D.Raycast(tmpPos, Vector2.zero, 0f);

        if (hit.collider != null)
        {
            switch (gameManager.editStep)
            {
                //정답 그리기
                case EditStep.EDIT_STEP01:
                    // In the answer step a press on a free block starts a new route, and a press
                    // on a block already in a route erases that route.
                    touchTarget = hit.collider.gameObject.GetComponent<O_EditBlock>();
                    //이미 클릭한 블록(드래그 경로에 들어간 블록)인지 확인
                    if (!AllCheckRouteBlock(touchTarget))
                    {
                        //비어있는 컬러값 중 첫번째 값을 선택
                        nowSelectBlockColor = -1;
                        // Claims the first free colour from index 1 upward: with colorUse [false,
                        // true, false, ...] the press takes colour 2; if every slot is taken
                        // nowSelectBlockColor stays -1 and the press does nothing.
                        for (int i = 1; i < colorUse.Length; i++)
                        {
                            if (colorUse[i] == false)
                            {
                                colorUse[i] = true;
                                nowSelectBlockColor = i;
                                break;
                            }
                        }

                        //비어있는 컬러값이 있으면
                        if (nowSelectBlockColor != -1)
                        {
                            // Setting isDrag hands the following frames to RayCastDrag and the
                            // release to RayCastPointUp.
                            isDrag = true;
                            M_SoundManager.Instance.pipeRotate.Play();
                            // START_BLOCK marks the route's first block so SetDragRoad never gives
                            // it a road shape.
                            touchTarget.editComeDir = ComingDir.START_BLOCK;
                            touchTarget.editGoDir = ComingDir.START_BLOCK;

                            dragTarget = touchTarget;
                            touchTarget.BlockType = BlockType.AIM_BLOCK;

                            touchTarget.AimType = (AimType)nowSelectBlockColor;

                            //저장딕셔너리에 해당 키값으로 블록리스트가 저장되어있지 않을 시
                            if (!storeRouteList.ContainsKey((AimType)nowSelectBlockColor))
                            {
                                //리스트 생성 후 추가
                                List<O_EditBlock> tmpBlockList = new List<O_EditBlock>();
                                // A colour's list is created on first use and reused, after
                                // clearing, on later presses.
                                storeRouteList.Add((AimType)nowSelectBlockColor, tmpBlockList);
                            }

                            // The pressed block becomes index 0 of the route, which RayCastPointUp
                            // later treats as the route's start.
                            storeRouteList[(AimType)nowSelectBlockColor].Add(touchTarget);
                            touchTarget.isRoute = true;

                            touchTarget.blockSprite.color = aimBlockColor[nowSelectBlockColor];
                        }
                    }
                    else
                    {
                        //이전에 클릭한 지우기(비우기)
                        AimType nowColor = touchTarget.aimType;

                        // The colour is read into nowColor before the loop because the loop resets
                        // the AimType of every block it visits, which can include the touched one;
                        // the touched block's aimType picks which route is erased.
                        foreach (O_EditBlock blockItem in storeRouteList[touchTarget.aimType])
                        {
                            blockItem.AimType = AimType.NO_AIM;
                            blockItem.RoadType = RoadType.NO_ROAD;
                            blockItem.BlockType = BlockType.AIM_BLOCK;
                            blockItem.blockSprite.sprite = aimBlockSprite;
                            blockItem.blockSprite.color = aimBlockColor[(int)blockItem.aimType];
                            blockItem.isRoute = false;
                            // Erased blocks also leave aimBlockList so CheckClear no longer starts
                            // from them.
                            aimBlockList.Remove(blockItem);
                        }
                        storeRouteList[nowColor].Clear();
                        colorUse[(int)nowColor] = false;
                    }


                    break;

                case EditStep.EDIT_STEP02:
                    //경로가 아닌 블록 설정
                    touchTarget = hit.collider.gameObject.GetComponent<O_EditBlock>();

                    // In step two only blocks outside every route are changed by TouchBlockStep02,
                    // and their sprite and colour are then refreshed from the block's new aim and
                    // road values.
                    if (touchTarget.isRoute == false)
                    {
                        touchTarget.TouchBlockStep02();
                        touchTarget.blockSprite.color = aimBlockColor[(int)touchTarget.aimType];
                        touchTarget.blockSprite.sprite = roadBlockSprite[(int)touchTarget.roadType];
                    }


                    break;

                case EditStep.EDIT_STEP03:
                    //블록 잠금 설정
                    touchTarget = hit.collider.gameObject.GetComponent<O_EditBlock>();

                    // In step three only road blocks can have their lock toggled by
                    // TouchBlockLock.
                    if (touchTarget.blockType == BlockType.ROAD_BLOCK)
                    {
                        touchTarget.TouchBlockLock();
                    }


                    break;

                case EditStep.EDIT_STEP04:
                    //잠기지 않은 길블록 터치
                    touchTarget = hit.collider.gameObject.GetComponent<O_EditBlock>();

                    // In step four only unlocked road blocks react; after TouchBlock the roads are
                    // uncoloured and propagation reruns so the colours match the new layout.
                    if (touchTarget.blockType == BlockType.ROAD_BLOCK && touchTarget.lockType == LockType.UNLOCK)
                    {
                        touchTarget.TouchBlock();
                        //색상 초기화
                        ChangeColorTurn();
                        //맵을 체크해서 클리어인지 확인
                        CheckClear();
                    }
                    break;
            }
        }
        // isClick is cleared whether or not anything was hit.
        isClick = false;
    }

    //블록의 모든색깔 초기화
    void ChangeColorTurn()
    {
        // Only road blocks are reset to the NO_AIM colour; aim blocks keep theirs, so a following
        // CheckClear can propagate again from them.
        foreach (O_EditBlock item in blockList.Values)
        {
            if (item.blockType == BlockType.ROAD_BLOCK)
            {
                item.AimType = AimType.NO_AIM;
                item.blockSprite.color = aimBlockColor[(int)item.aimType];
            }
        }
    }

    //인접한 블록 색깔 설정확인
    bool CheckAimColor(O_EditBlock tmpAimBlock)
    {
        //연결된 길이 있는지 여부
        bool anyRoad = false;

        // Neighbour coordinates, with up as y + 1. A neighbour is followed only if it exists,
        // opens back toward this aim block and is not an aim block itself; it is painted in the
        // aim block's colour and CheckColor continues from it with the side facing the aim block
        // as its entry side, so the walk doesn't turn back.
        Coor tmpCoorUp = new Coor(tmpAimBlock.coor.x, (tmpAimBlock.coor.y + 1));
        Coor tmpCoorDown = new Coor(tmpAimBlock.coor.x, (tmpAimBlock.coor.y - 1));
        Coor tmpCoorRight = new Coor((tmpAimBlock.coor.x + 1), tmpAimBlock.coor.y);
        Coor tmpCoorLeft = new Coor((tmpAimBlock.coor.x - 1), tmpAimBlock.coor.y);
        //위에 블록이 존재하면 true
        if (blockList.ContainsKey(tmpCoorUp) && blockList[tmpCoorUp].colorDir.isDown == true && blockList[tmpCoorUp].blockType != BlockType.AIM_BLOCK)
        {
            blockList[tmpCoorUp].AimType = tmpAimBlock.aimType;
            blockList[tmpCoorUp].blockSprite.color = aimBlockColor[(int)tmpAimBlock.aimType];
            if (CheckColor(tmpAimBlock.coor.x, (tmpAimBlock.coor.y + 1), ComingDir.DOWN, tmpAimBlock.aimType))
            {
                anyRoad = true;
            }
        }
        //왼쪽에블록이 존재하면 true
        if (blockList.ContainsKey(tmpCoorLeft) && blockList[tmpCoorLeft].colorDir.isRight == true && blockList[tmpCoorLeft].blockType != BlockType.AIM_BLOCK)
        {
            blockList[tmpCoorLeft].AimType = tmpAimBlock.aimType;
            blockList[tmpCoorLeft].blockSprite.color = aimBlockColor[(int)tmpAimBlock.aimType];
            if (CheckColor(tmpAimBlock.coor.x - 1, tmpAimBlock.coor.y, ComingDir.RIGHT, tmpAimBlock.aimType))
            {
                anyRoad = true;
            }
        }
        //오른쪽에블록이 존재하면 true
        if (blockList.ContainsKey(tmpCoorRight) && blockList[tmpCoorRight].colorDir.isLeft == true && blockList[tmpCoorRight].blockType != BlockType.AIM_BLOCK)
        {
            blockList[tmpCoorRight].AimType = tmpAimBlock.aimType;
            blockList[tmpCoorRight].blockSprite.color = aimBlockColor[(int)tmpAimBlock.aimType];
            if (CheckColor(tmpAimBlock.coor.x + 1, tmpAimBlock.coor.y, ComingDir.LEFT, tmpAimBlock.aimType))
            {
                anyRoad = true;
            }
        }
        //아래에 블록이 존재하면 true
        if (blockList.ContainsKey(tmpCoorDown) && blockList[tmpCoorDown].colorDir.isUp == true && blockList[tmpCoorDown].blockType != BlockType.AIM_BLOCK)
        {
            blockList[tmpCoorDown].AimType = tmpAimBlock.aimType;
            blockList[tmpCoorDown].blockSprite.color = aimBlockColor[(int)tmpAimBlock.aimType];
            if (CheckColor(tmpAimBlock.coor.x, tmpAimBlock.coor.y - 1, ComingDir.UP, tmpAimBlock.aimType))
            {
                anyRoad = true;
            }
        }
        // True if any branch reached another aim block of the same colour; for an aim block at
        // (2,2) whose only road (2,3) leads on to a matching aim block, CheckColor(2, 3, DOWN,
        // colour) returns true.
        return anyRoad;
    }

    //길을 따라가며 색상 전파
    bool CheckColor(int tmpX, int tmpY, ComingDir tmpComingDir, AimType tmpColor)
    {
        // Walks the roads depth-first. Cells outside the grid and blocks that are neither road nor
        // aim end a branch with false; an aim block ends it with true only when its colour equals
        // tmpColor.
        Coor tmpCoor = new Coor(tmpX, tmpY);
        //맵에 코어좌표가 있는 지 확인
        if (blockList.ContainsKey(tmpCoor))
        {
            O_EditBlock tmpBlock = blockList[tmpCoor];
            if (tmpBlock.blockType == BlockType.ROAD_BLOCK)
            {
                //끝부분거 밝히는지 여부
                bool haveNextRoad = false;

                Coor tmpCoorUp = new Coor(tmpX, (tmpY + 1));
                Coor tmpCoorDown = new Coor(tmpX, (tmpY - 1));
                Coor tmpCoorRight = new Coor((tmpX + 1), tmpY);
                Coor tmpCoorLeft = new Coor((tmpX - 1), tmpY);
                //여기로 들어온게 아니면서 Up값이 True일 경우 다음 위쪽 좌표로 진입
                if (tmpComingDir != ComingDir.UP && tmpBlock.colorDir.isUp == true && blockList.ContainsKey(tmpCoorUp) && blockList[tmpCoorUp].colorDir.isDown == true)
                {
                    // A side is followed only when this block opens that way, the neighbour opens
                    // back and it isn't the entry side; the neighbour takes this block's colour,
                    // already painted by the caller, unless it is an aim block, whose colour is
                    // kept for the comparison.
                    if (blockList[tmpCoorUp].blockType != BlockType.AIM_BLOCK)
                    {
                        blockList[tmpCoorUp].AimType = tmpBlock.aimType;
                        blockList[tmpCoorUp].blockSprite.color = aimBlockColor[(int)tmpBlock.aimType];
                    }
                    // The neighbour is entered with the side facing this block as its entry side,
                    // here DOWN for the block above.
                    if (CheckColor(tmpX, (tmpY + 1), ComingDir.DOWN, tmpColor))
                    {
                        haveNextRoad = true;
                    }
                }
                //여기로 들어온게 아니면서 Left값이 True일 경우 다음 왼쪽 좌표로 진입
                if (tmpComingDir != ComingDir.LEFT && tmpBlock.colorDir.isLeft == true && blockList.ContainsKey(tmpCoorLeft) && blockList[tmpCoorLeft].colorDir.isRight == true)
                {
                    if (blockList[tmpCoorLeft].blockType != BlockType.AIM_BLOCK)
                    {
                        blockList[tmpCoorLeft].AimType = tmpBlock.aimType;
                        blockList[tmpCoorLeft].blockSprite.color = aimBlockColor[(int)tmpBlock.aimType];
                    }
                    if (CheckColor((tmpX - 1), tmpY, ComingDir.RIGHT, tmpColor))
                    {
                        haveNextRoad = true;
                    }
                }
                //여기로 들어온게 아니면서 Right값이 True일 경우 다음 오른쪽 좌표로 진입
                if (tmpComingDir != ComingDir.RIGHT && tmpBlock.colorDir.isRight == true && blockList.ContainsKey(tmpCoorRight) && blockList[tmpCoorRight].colorDir.isLeft == true)
                {
                    if (blockList[tmpCoorRight].blockType != BlockType.AIM_BLOCK)
                    {
                        blockList[tmpCoorRight].AimType = tmpBlock.aimType;
                        blockList[tmpCoorRight].blockSprite.color = aimBlockColor[(int)tmpBlock.aimType];
                    }
                    if (CheckColor((tmpX + 1), tmpY, ComingDir.LEFT, tmpColor))
                    {
                        haveNextRoad = true;
                    }
                }
                //여기로 들어온게 아니면서 Down값이 True일 경우 다음 아래쪽 좌표로 진입
                if (tmpComingDir != ComingDir.DOWN && tmpBlock.colorDir.isDown == true && blockList.ContainsKey(tmpCoorDown) && blockList[tmpCoorDown].colorDir.isUp == true)
                {
                    if (blockList[tmpCoorDown].blockType != BlockType.AIM_BLOCK)
                    {
                        blockList[tmpCoorDown].AimType = tmpBlock.aimType;
                        blockList[tmpCoorDown].blockSprite.color = aimBlockColor[(int)tmpBlock.aimType];
                    }
                    if (CheckColor(tmpX, (tmpY - 1), ComingDir.UP, tmpColor))
                    {
                        haveNextRoad = true;
                    }
                }
                // True if any branch ended at a same-coloured aim block; a road with no onward
                // connection returns false but stays painted.
                return haveNextRoad;
            }
            else if (tmpBlock.blockType == BlockType.AIM_BLOCK)
            {
                if (tmpBlock.aimType == tmpColor)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    //클리어 체크
    void CheckClear()
    {
        //에임색 모두 체크
        bool clear = true;
        // Propagation runs from every aim block, each route end included, without stopping at the
        // first failure, so every connected road gets painted.
        foreach (O_EditBlock aimBlockObject in aimBlockList)
        {
            if (CheckAimColor(aimBlockObject) == false)
            {
                //색상이 안맞는 블록이 있으면 클리어가 아님
                clear = false;
            }
        }
    }

    //맵 만들기
    void CreateMap(StageInfo tmpNowMapInfo)
    {
        // Empties blockList and aimBlockList before the coroutine refills the grid, so for one
        // frame the dictionary is empty.
        blockList.Clear();
        aimBlockList.Clear();
        //맵길이 받아오기
        int tmpMapScaleWidth = tmpNowMapInfo.mapScaleWidth;
        mapScaleWidth = tmpMapScaleWidth;
        //맵높이 받아오기
        int tmpMapScaleHeight = tmpNowMapInfo.mapScaleHeight;
        mapScaleHeight = tmpMapScaleHeight;

        StartCoroutine(EditMapScaleSet(tmpMapScaleWidth, tmpMapScaleHeight, tmpNowMapInfo));
    }

    //맵 배율 설정
    public IEnumerator EditMapScaleSet(int tmpMapScaleWidth, int tmpMapScaleHeight, StageInfo tmpNowMapInfo)
    {
        // A zero-duration DOScale sets the scale at once; the map is reset to 1 while blocks are
        // placed and set to the fitted scale afterwards.
        o_map.DOScale(1f, 0f);

        yield return null;
        //맵개수 만큼 블록 잠시 생성(초기화 용도)
        for (int y = 0; y < tmpMapScaleHeight; y++)
        {
            for (int x = 0; x < tmpMapScaleWidth; x++)
            {
                Vector3 tmpPos = CalculateCoorPos(tmpMapScaleWidth, tmpMapScaleHeight, x, y);
                Coor tmpCoor = new Coor(x, y);

                // Each cell takes one pooled object and is keyed by its Coor; blockList was
                // cleared in CreateMap, so Add doesn't meet a duplicate key.
                blockPool.TryGetNextObject(tmpPos, Quaternion.identity, out nowPoolObject);
                nowPoolObject.transform.position = tmpPos;
                O_EditBlock tmpOblock = nowPoolObject.GetComponent<O_EditBlock>();
                blockList.Add(tmpCoor, tmpOblock);
            }
        }
        o_map.DOScale(CalculateMapObjectScale(tmpMapScaleWidth, tmpMapScaleHeight), 0f);
        //여기서 시작 - 초기화
        InitMap(tmpMapScaleWidth, tmpMapScaleHeight, tmpNowMapInfo);
    }

    //좌표 기반으로 블록 초기화
    void InitBlock(Coor tmpCoor, StageInfo tmpNowMapInfo)
    {
        //블록 초기화 준비
        int nowY = tmpCoor.y;
        // Every layer is indexed [row y][column x] with one character per cell. Digits are parsed
        // directly, and the aim letter becomes its number by subtracting 'A', so a row "ACA" gives
        // 2 at x = 1.
        int nowX = tmpCoor.x;

        //블록의 타입 읽어와 할당
        int tmpNowBlockType = int.Parse(tmpNowMapInfo.blockType[nowY][nowX].ToString());
        //블록의 색 타입 읽어와 할당
        int tmpAimColor = tmpNowMapInfo.aimType[nowY][nowX] - 'A';
        //블록의 도로 타입 읽어와 할당
        int tmpRoadType = int.Parse(tmpNowMapInfo.roadType[nowY][nowX].ToString());
        //물음표 여부 읽어와 할당
        int quastion = int.Parse(tmpNowMapInfo.quastion[nowY][nowX].ToString());

        // Init receives the parsed values cast to their enums along with the block's coordinate.
        blockList[tmpCoor].Init((BlockType)tmpNowBlockType, (AimType)tmpAimColor, (RoadType)tmpRoadType, (NowDir)quastion, tmpCoor);
    }

    //맵 생성 완료 후 맵 초기화
    void InitMap(int tmpMapScaleWidth, int tmpMapScaleHeight, StageInfo tmpNowMapInfo)
    {
        //초기화
        for (int y = 0; y < tmpMapScaleHeight; y++)
        {
            for (int x = 0; x < tmpMapScaleWidth; x++)
            {
                Coor tmpCoor = new Coor(x, y);
                //각 블록들 타입별 초기화
                InitBlock(tmpCoor, tmpNowMapInfo);

                //해당 블록 이미지
                O_EditBlock tmpBlock = blockList[tmpCoor];

                //에임블록이면 색상 적용
                if (tmpBlock.blockType == BlockType.AIM_BLOCK)
                {
                    // Aim blocks use the aim sprite tinted by their colour value.
                    tmpBlock.blockSprite.sprite = aimBlockSprite;
                    tmpBlock.blockSprite.color = aimBlockColor[(int)tmpBlock.aimType];
                }
                //빈블록이면 HIDE!
                else if (tmpBlock.blockType == BlockType.EMPTY_BLOCK)
                {
                    // Empty blocks get a white aim sprite faded to zero alpha at once, so they
                    // stay in blockList but aren't visible.
                    tmpBlock.blockSprite.sprite = aimBlockSprite;
                    tmpBlock.blockSprite.color = Color.white;
                    tmpBlock.blockSprite.DOFade(0f, 0f);
                }
                else
                {
                    // Any other block type shows the road sprite for its road value.
                    tmpBlock.blockSprite.sprite = roadBlockSprite[(int)tmpBlock.roadType];
                }
            }
        }

        // Colours are propagated once the whole grid is set up.
        CheckClear();
    }

    //맵의 x,y길이를 비교해서 넘춰지도록 크기설정
    float CalculateMapObjectScale(int tmpMapScaleWidth, int tmpMapScaleHeight)
    {
        // The larger of width and height decides the cell size: with pivots 5 units apart
        // horizontally and a 5 by 4 grid, max is 5 and the scale is 1.
        int max = 0;
        if (tmpMapScaleWidth > tmpMapScaleHeight)
        {
            max = tmpMapScaleWidth;
        }
        else
        {
            max = tmpMapScaleHeight;
        }

        // Only the pivots' x distance is used, and Mathf.Abs makes their order irrelevant.
        float tmpReturn = Mathf.Abs((mapPivotUpLeft.position.x - mapPivotRightDown.position.x) / max);
        return tmpReturn;
    }

    //맵 비율에따른 좌표값 자동계산(-값은 배열의 왼쪽/위에 따라)
    Vector3 CalculateCoorPos(int tmpMapScaleWidth, int tmpMapScaleHeight, int tmpX, int tmpY)
    {
        //짝수면 True
        bool isWidthEven;
        // Centres the grid on the origin with one unit per cell, before the map scale is applied.
        if (tmpMapScaleWidth % 2 == 0)
        {
            isWidthEven = true;
        }
        else
        {
            isWidthEven = false;
        }

        //짝수면 True
        bool isHeightEven;
        if (tmpMapScaleHeight % 2 == 0)
        {
            isHeightEven = true;
        }
        else
        {
            isHeightEven = false;
        }

        float xValue;
        float yValue;

        // widthStick and heightStick are half the size rounded down, the index at or just right of
        // the centre.
        int widthStick = tmpMapScaleWidth / 2;
        int heightStick = tmpMapScaleHeight / 2;

        //짝수일 시 0.5 차이 발생
        if (isWidthEven == true)
        {
            if (tmpX < widthStick)
            {
                // For an even width 4, widthStick is 2 and columns 0 to 3 get -1.5, -0.5, 0.5 and
                // 1.5, so the centre falls between two cells.
                xValue = -(Mathf.Abs(widthStick - tmpX)) + 0.5f;
            }
            else
            {
                xValue = (Mathf.Abs(widthStick - (tmpX + 1))) - 0.5f;
            }
        }
        //홀수일 시 x축이 음수, 양수일 경우/ 0인경우나눔
        else
        {
            if (tmpX < widthStick)
            {
                // For an odd width 5, widthStick is 2 and columns 0 to 4 get -2, -1, 0, 1 and 2,
                // with the middle column on the origin.
                xValue = -(Mathf.Abs(widthStick - tmpX));
            }
            else if (tmpX > widthStick)
            {
                xValue = Mathf.Abs(widthStick - tmpX);
            }
            else
            {
                xValue = 0;
            }
        }

        //짝수일 시 0.5 차이 발생
        if (isHeightEven == true)
        {
            // Rows follow the same rule, so row 0 gets the most negative y.
            if (tmpY < heightStick)
            {
                yValue = -(Mathf.Abs(heightStick - tmpY)) + 0.5f;
            }
            else
            {
                yValue = (Mathf.Abs(heightStick - (tmpY + 1))) - 0.5f;
            }
        }
        //홀수일 시 y축이 음수, 양수일 경우/ 0인경우나눔
        else
        {
            if (tmpY < heightStick)
            {
                yValue = -(Mathf.Abs(heightStick - tmpY));
            }
            else if (tmpY > heightStick)
            {
                yValue = Mathf.Abs(heightStick - tmpY);
            }
            else
            {
                yValue = 0f;
            }
        }
        return new Vector3(xValue, yValue, 0f);
    }

}

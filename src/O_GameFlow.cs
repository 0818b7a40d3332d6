using EnumList;
using StructList;
using System.Collections;
using System.Collections.Generic;
using EZObjectPools;
using UnityEngine;
using DG.Tweening;
using NorvelixLibrary;
using EventList = NorvelixLibrary.EventList;

/// <summary>
/// The in-game board: builds the stage from pooled blocks, turns them on touch and checks the routes.
/// The in-game twin of O_EditGameFlow: grid, positions, map scale, InitMap and the colour walk are shared.
/// </summary>
public class O_GameFlow : MonoBehaviour, IEventListener
{
    public M_InGameUIManager uiManager;

    //블록 오브젝트
    public Sprite aimBlockSprite;
    //도로 블록 모든 종류
    public Sprite[] roadBlockSprite;
    //색상 모든 종류 (AimType 순서)
    public Color[] aimBlockColor;

    //EZ 오브젝트풀
    public EZObjectPool blockPool;
    public EZObjectPool endEffectPool;
    private GameObject nowPoolObject;

    //맵 피벗
    public Transform mapPivotUpLeft;
    public Transform mapPivotRightDown;
    //맵오브젝트
    public Transform o_map;

    // True while the board builds or rebuilds; the blocks pop in from scale 0 meanwhile.
    public bool isInitBlockScale;

    private StageInfo nowStageInfo;
    private Dictionary<Coor, O_Block> blockList = new Dictionary<Coor, O_Block>();
    private List<O_Block> aimBlockList = new List<O_Block>();
    // Answer routes in saved order, each from one end block to the other.
    private List<List<Coor>> answerRouteList = new List<List<Coor>>();
    // Colours whose ends are joined, as of the last CheckClear.
    private HashSet<AimType> joinColorList = new HashSet<AimType>();
    // Blocks the running walk has entered; a walk never enters one twice.
    private HashSet<Coor> visitList = new HashSet<Coor>();
    private int stageColorCount;

    private bool touchPossible = false;
    private bool isOver = false;

    // Walk directions in ColorDir order: up (y + 1), left, right, down; the opposite of i is 3 - i.
    private static readonly int[] dirX = { 0, -1, 1, 0 };
    private static readonly int[] dirY = { 1, 0, 0, -1 };
    private static readonly ComingDir[] sideDir = { ComingDir.UP, ComingDir.LEFT, ComingDir.RIGHT, ComingDir.DOWN };

    void InitEventListener()
    {
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.MOVE_BLOCK, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.SHOW_HINT_STEP1, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.RESET_EVENT, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.GAME_OVER_IMMEDIATE, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.PLAY_END_EFFECT, OnEvent);
    }

    public void OnEvent(EventList.EVENT_TYPE eventType, Component sender, object param = null)
    {
        switch (eventType)
        {
            case EventList.EVENT_TYPE.MOVE_BLOCK:
                OnMoveBlock();
                break;
            case EventList.EVENT_TYPE.SHOW_HINT_STEP1:
                OnShowHintStep1();
                break;
            case EventList.EVENT_TYPE.RESET_EVENT:
                StartCoroutine(ResetMap());
                break;
            case EventList.EVENT_TYPE.GAME_OVER_IMMEDIATE:
                touchPossible = false;
                isOver = true;
                break;
            case EventList.EVENT_TYPE.PLAY_END_EFFECT:
                StartCoroutine(PlayEndEffect((Vector3)param));
                break;
        }
    }

    //시작시 실행 함수
    IEnumerator Start()
    {
        M_GameManager.Instance.isClear = false;
        InitEventListener();

        nowStageInfo = LoadMapInfo();
        ReadAnswerRoute(nowStageInfo);

        GameMode mode = (GameMode)nowStageInfo.gameMode;
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.SET_STAGE_GAME_MODE, this, mode);
        if (mode == GameMode.TIME_LIMIT)
        {
            M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.SET_STAGE_LIMIT_VALUE, this, new KeyValuePair<float, float>(nowStageInfo.givenTime, nowStageInfo.goldenTime));
        }
        else
        {
            int fewest = CalculateFewestMove(nowStageInfo);
            M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.SET_STAGE_LIMIT_VALUE, this, new KeyValuePair<float, float>(nowStageInfo.givenMove * fewest, nowStageInfo.goldenMove * fewest));
        }

        yield return StartCoroutine(CreateMap(nowStageInfo));
    }

    // The shipped stage from Resources; the edit version reads what its editor saved.
    StageInfo LoadMapInfo()
    {
        string path = "Pack" + M_GameManager.Instance.nowPackIndex + "/Stage" + M_GameManager.Instance.nowStageIndex;
        string json;
        if (M_GameManager.Instance.isEditVer)
        {
            json = System.IO.File.ReadAllText(new O_FileControl().PathForDocuments() + "/" + path + ".json");
        }
        else
        {
            json = (Resources.Load("StageInfo/" + path) as TextAsset).text;
        }
        return JsonHelper.FromJson<StageInfo>(json)[0];
    }

    // answerCoorX "0,1,1/3,3" with answerCoorY "0,0,1/2,3" gives routes (0,0)(1,0)(1,1) and (3,2)(3,3).
    void ReadAnswerRoute(StageInfo tmpInfo)
    {
        answerRouteList.Clear();
        if (string.IsNullOrEmpty(tmpInfo.answerCoorX))
        {
            return;
        }
        string[] routeX = tmpInfo.answerCoorX.Split('/');
        string[] routeY = tmpInfo.answerCoorY.Split('/');
        for (int i = 0; i < routeX.Length; i++)
        {
            string[] xs = routeX[i].Split(',');
            string[] ys = routeY[i].Split(',');
            List<Coor> route = new List<Coor>();
            for (int j = 0; j < xs.Length; j++)
            {
                route.Add(new Coor(int.Parse(xs[j]), int.Parse(ys[j])));
            }
            answerRouteList.Add(route);
        }
    }

    // The quarter turns that bring each unlocked road of the answer routes from its start direction to
    // UP; a straight road is right at UP or DOWN.
    int CalculateFewestMove(StageInfo tmpInfo)
    {
        int count = 0;
        foreach (List<Coor> route in answerRouteList)
        {
            foreach (Coor c in route)
            {
                if (tmpInfo.blockType[c.y][c.x] != '1' || tmpInfo.lockType[c.y][c.x] == '1')
                {
                    continue;
                }
                int dir = tmpInfo.quastion[c.y][c.x] - '0';
                RoadType road = (RoadType)(tmpInfo.roadType[c.y][c.x] - '0');
                count += IsStraight(road) ? dir % 2 : (4 - dir) % 4;
            }
        }
        return count;
    }

    bool IsStraight(RoadType road)
    {
        return road == RoadType.UP_DOWN || road == RoadType.LEFT_RIGHT;
    }

    void Update()
    {
        // A tap on a block while play is open.
        if (touchPossible && !isOver && !isInitBlockScale && !M_GameManager.Instance.isPause && Input.GetMouseButtonDown(0))
        {
            RayCastPointDown();
        }
    }

    void RayCastPointDown()
    {
        Vector2 tmpPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D hit = Physics2D.Raycast(tmpPos, Vector2.zero, 0f);
        if (hit.collider == null)
        {
            return;
        }
        O_Block touchTarget = hit.collider.gameObject.GetComponent<O_Block>();
        // Only roads turn; TouchBlock refuses a locked one and posts MOVE_BLOCK for the rest.
        if (touchTarget != null && touchTarget.blockType == BlockType.ROAD_BLOCK && !touchTarget.TouchBlock())
        {
            M_SoundManager.Instance.lockBlock.Play();
        }
    }

    void OnMoveBlock()
    {
        M_SoundManager.Instance.pipeRotate.Play();
        uiManager.CheckLimitValue(true);
        if (CheckClear() == stageColorCount)
        {
            StartCoroutine(GameClear());
        }
        else if (uiManager.CheckLimitValue(false))
        {
            touchPossible = false;
            isOver = true;
            M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.GAME_OVER, this);
        }
    }

    IEnumerator GameClear()
    {
        touchPossible = false;
        isOver = true;
        M_GameManager.Instance.isClear = true;
        // Read before GAME_CLEAR_IMMEDIATE saves the best stage.
        bool isTutorial = M_GameManager.Instance.nowPackIndex == 1 && M_DataManager.Instance.GetIsFirst() && M_DataManager.Instance.GetBestStage(1) == 0;

        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.GAME_CLEAR_IMMEDIATE, this);
        if (isTutorial)
        {
            M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.TUTORIAL_COMPLETE, this);
        }
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.GAME_CLEAR_BLOCK_EFFECT, this);
        // The end blocks' effect: 0.5 s wait, then a 1 s burst.
        yield return new WaitForSeconds(1.5f);
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.GAME_CLEAR, this);
    }

    // The first answer route whose colour is not joined is set to its answer, with no move counted.
    void OnShowHintStep1()
    {
        if (!touchPossible || isOver || isInitBlockScale)
        {
            return;
        }
        foreach (List<Coor> route in answerRouteList)
        {
            if (joinColorList.Contains(blockList[route[0]].aimType))
            {
                continue;
            }
            foreach (Coor c in route)
            {
                O_Block tmpBlock = blockList[c];
                if (tmpBlock.blockType != BlockType.ROAD_BLOCK)
                {
                    continue;
                }
                if (!(IsStraight(tmpBlock.roadType) && tmpBlock.nowDir == NowDir.DOWN))
                {
                    tmpBlock.RotateBlock(NowDir.UP);
                }
                tmpBlock.CheckHint();
            }
            M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.UPDATE_DB_HINT_COUNT, this, -1);
            M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.SHOW_HINT_STEP2, this);
            if (CheckClear() == stageColorCount)
            {
                StartCoroutine(GameClear());
            }
            return;
        }
    }

    // The blocks hand themselves back to the pool on RESET_EVENT; the board is built again a frame later.
    IEnumerator ResetMap()
    {
        touchPossible = false;
        isInitBlockScale = true;
        yield return null;
        isOver = false;
        M_GameManager.Instance.isClear = false;
        yield return StartCoroutine(CreateMap(nowStageInfo));
    }

    IEnumerator PlayEndEffect(Vector3 pos)
    {
        GameObject effect;
        endEffectPool.TryGetNextObject(pos, Quaternion.identity, out effect);
        yield return new WaitForSeconds(1f);
        effect.SetActive(false);
    }

    /////////////////공통부분/////////////////

    //맵 만들기
    IEnumerator CreateMap(StageInfo tmpNowMapInfo)
    {
        isInitBlockScale = true;
        touchPossible = false;
        blockList.Clear();
        aimBlockList.Clear();
        int tmpMapScaleWidth = tmpNowMapInfo.mapScaleWidth;
        int tmpMapScaleHeight = tmpNowMapInfo.mapScaleHeight;

        // Blocks are placed at scale 1, one unit per cell; the fit scale follows.
        o_map.DOScale(1f, 0f);
        yield return null;
        for (int y = 0; y < tmpMapScaleHeight; y++)
        {
            for (int x = 0; x < tmpMapScaleWidth; x++)
            {
                Vector3 tmpPos = CalculateCoorPos(tmpMapScaleWidth, tmpMapScaleHeight, x, y);
                blockPool.TryGetNextObject(tmpPos, Quaternion.identity, out nowPoolObject);
                nowPoolObject.transform.position = tmpPos;
                blockList.Add(new Coor(x, y), nowPoolObject.GetComponent<O_Block>());
            }
        }
        o_map.DOScale(CalculateMapObjectScale(tmpMapScaleWidth, tmpMapScaleHeight), 0f);
        InitMap(tmpMapScaleWidth, tmpMapScaleHeight, tmpNowMapInfo);

        //블록 등장
        foreach (O_Block item in blockList.Values)
        {
            item.transform.localScale = Vector3.zero;
            item.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        }
        yield return new WaitForSeconds(0.3f);
        isInitBlockScale = false;
        touchPossible = true;
    }

    //좌표 기반으로 블록 초기화
    void InitBlock(Coor tmpCoor, StageInfo tmpNowMapInfo)
    {
        int y = tmpCoor.y;
        int x = tmpCoor.x;
        int tmpNowBlockType = tmpNowMapInfo.blockType[y][x] - '0';
        int tmpAimColor = tmpNowMapInfo.aimType[y][x] - 'A';
        int tmpRoadType = tmpNowMapInfo.roadType[y][x] - '0';
        int tmpLockType = tmpNowMapInfo.lockType[y][x] - '0';
        int quastion = tmpNowMapInfo.quastion[y][x] - '0';

        blockList[tmpCoor].Init((BlockType)tmpNowBlockType, (AimType)tmpAimColor, (RoadType)tmpRoadType, (LockType)tmpLockType, (NowDir)quastion, tmpCoor);
    }

    //맵 생성 완료 후 맵 초기화
    void InitMap(int tmpMapScaleWidth, int tmpMapScaleHeight, StageInfo tmpNowMapInfo)
    {
        HashSet<AimType> colors = new HashSet<AimType>();
        for (int y = 0; y < tmpMapScaleHeight; y++)
        {
            for (int x = 0; x < tmpMapScaleWidth; x++)
            {
                Coor tmpCoor = new Coor(x, y);
                InitBlock(tmpCoor, tmpNowMapInfo);
                O_Block tmpBlock = blockList[tmpCoor];

                // Checker back colours; a lock shows its image and its dark back.
                tmpBlock.InitBackColor((x + y) % 2 == 0);
                tmpBlock.transform.GetChild(1).gameObject.SetActive(tmpBlock.lockType == LockType.LOCK);
                tmpBlock.transform.GetChild(3).localScale = Vector3.zero;

                if (tmpBlock.blockType == BlockType.AIM_BLOCK)
                {
                    tmpBlock.blockSprite.sprite = aimBlockSprite;
                    tmpBlock.blockSprite.color = aimBlockColor[(int)tmpBlock.aimType];
                    if (tmpBlock.aimType != AimType.NO_AIM)
                    {
                        aimBlockList.Add(tmpBlock);
                        colors.Add(tmpBlock.aimType);
                    }
                }
                else if (tmpBlock.blockType == BlockType.EMPTY_BLOCK)
                {
                    tmpBlock.blockSprite.sprite = aimBlockSprite;
                    tmpBlock.blockSprite.color = Color.white;
                    tmpBlock.blockSprite.DOFade(0f, 0f);
                }
                else
                {
                    tmpBlock.blockSprite.sprite = roadBlockSprite[(int)tmpBlock.roadType];
                }
            }
        }

        // A route's hint marks take its colour.
        foreach (List<Coor> route in answerRouteList)
        {
            foreach (Coor c in route)
            {
                blockList[c].transform.GetChild(3).GetComponent<SpriteRenderer>().color = aimBlockColor[(int)blockList[route[0]].aimType];
            }
        }

        stageColorCount = colors.Count;
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.SET_STAGE_COLOR_COUNT, this, stageColorCount);
        CheckClear();
    }

    //블록의 모든색깔 초기화
    void ChangeColorTurn()
    {
        foreach (O_Block item in blockList.Values)
        {
            if (item.blockType == BlockType.ROAD_BLOCK)
            {
                item.aimType = AimType.NO_AIM;
                item.blockSprite.color = aimBlockColor[(int)AimType.NO_AIM];
            }
        }
    }

    // Repaints from every end block and returns how many colours have their ends joined.
    int CheckClear()
    {
        ChangeColorTurn();
        joinColorList.Clear();
        // Every end block is traced, so all connected roads get painted.
        foreach (O_Block aimBlockObject in aimBlockList)
        {
            if (CheckAimColor(aimBlockObject))
            {
                joinColorList.Add(aimBlockObject.aimType);
            }
        }
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.UPDATE_STAGE_SOLVE_COLOR_COUNT, this, joinColorList.Count);
        return joinColorList.Count;
    }

    //인접한 블록 색깔 설정확인
    bool CheckAimColor(O_Block tmpAimBlock)
    {
        // The start counts as visited, so a ring of roads back to the same end joins nothing.
        visitList.Clear();
        visitList.Add(tmpAimBlock.coor);
        return SpreadColor(tmpAimBlock, ComingDir.START_BLOCK, tmpAimBlock.aimType);
    }

    //길을 따라가며 색상 전파
    bool CheckColor(Coor tmpCoor, ComingDir tmpComingDir, AimType tmpColor)
    {
        if (!blockList.ContainsKey(tmpCoor) || visitList.Contains(tmpCoor))
        {
            return false;
        }
        O_Block tmpBlock = blockList[tmpCoor];
        if (tmpBlock.blockType == BlockType.AIM_BLOCK)
        {
            return tmpBlock.aimType == tmpColor;
        }
        if (tmpBlock.blockType != BlockType.ROAD_BLOCK)
        {
            return false;
        }
        visitList.Add(tmpCoor);
        return SpreadColor(tmpBlock, tmpComingDir, tmpColor);
    }

    // Each open side, other than the one come in by, whose neighbour opens back: the neighbour takes the
    // colour (end blocks keep theirs) and is walked. From an end block, neighbouring end blocks are skipped.
    bool SpreadColor(O_Block tmpBlock, ComingDir tmpComingDir, AimType tmpColor)
    {
        bool haveNextRoad = false;
        for (int i = 0; i < 4; i++)
        {
            Coor next = new Coor(tmpBlock.coor.x + dirX[i], tmpBlock.coor.y + dirY[i]);
            if (tmpComingDir == sideDir[i] || !IsOpen(tmpBlock.colorDir, i) || !blockList.ContainsKey(next) || !IsOpen(blockList[next].colorDir, 3 - i))
            {
                continue;
            }
            O_Block nextBlock = blockList[next];
            if (nextBlock.blockType == BlockType.AIM_BLOCK && tmpBlock.blockType == BlockType.AIM_BLOCK)
            {
                continue;
            }
            if (nextBlock.blockType != BlockType.AIM_BLOCK && !visitList.Contains(next))
            {
                nextBlock.aimType = tmpColor;
                nextBlock.blockSprite.color = aimBlockColor[(int)tmpColor];
            }
            if (CheckColor(next, sideDir[3 - i], tmpColor))
            {
                haveNextRoad = true;
            }
        }
        return haveNextRoad;
    }

    bool IsOpen(ColorDir tmpDir, int side)
    {
        return side == 0 ? tmpDir.isUp : side == 1 ? tmpDir.isLeft : side == 2 ? tmpDir.isRight : tmpDir.isDown;
    }

    //맵의 x,y길이를 비교해서 넘춰지도록 크기설정
    float CalculateMapObjectScale(int tmpMapScaleWidth, int tmpMapScaleHeight)
    {
        int max = Mathf.Max(tmpMapScaleWidth, tmpMapScaleHeight);
        return Mathf.Abs((mapPivotUpLeft.position.x - mapPivotRightDown.position.x) / max);
    }

    //맵 비율에따른 좌표값 자동계산: cells one unit apart, centred on the origin, row 0 lowest
    Vector3 CalculateCoorPos(int tmpMapScaleWidth, int tmpMapScaleHeight, int tmpX, int tmpY)
    {
        return new Vector3(tmpX - (tmpMapScaleWidth - 1) / 2f, tmpY - (tmpMapScaleHeight - 1) / 2f, 0f);
    }
}

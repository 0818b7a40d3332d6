/*
 * Drives the map editor's UI: four edit-step panels, map size, pack and stage selection, game
 * mode, time and move limits, and the pause, exit and rate popups. Most Click handlers change a
 * counter and then call the matching Renew method. That method clamps or wraps the value, writes
 * it to its Text and turns the decrement or increment buttons on or off at the limits. Changes
 * that other components act on are posted through M_EventManager: map scale, step change, save,
 * random fill and scene change. The edit step and pause flag live on the shared M_GameManager
 * instance. Start sets the defaults and renders each setting once, one frame after the scene
 * starts.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NorvelixLibrary;
using EventList = NorvelixLibrary.EventList;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class M_EditUIManager : MonoBehaviour, IEventListener
{
    /// <summary>
    /// Map size in cells. Both dimensions start at 5 and are always sent together as one Coor
    /// whenever either changes.
    /// </summary>
    public int mapScaleWidth = 5;
    public int mapScaleHeight = 5;
    public GameObject saveLoadingPanel;
    
    public GameObject editStep01Panel;
    public GameObject editStep02Panel;
    public GameObject editStep03Panel;
    public GameObject editStep04Panel;

    public Text topNowStepText;
    public Text topNowStepDescription;

    public Text setStageText;
    public Text setGameModeText;
    public Text setGoldenTimeText;
    public Text setGoldenMoveText;
    public Text setGivenTimeText;
    public Text setGivenMoveText;

    /// <summary>
    /// Stage number within the selected pack, counted from 1. It may reach nowPackStageCount + 1,
    /// which addresses a stage slot with no saved file yet.
    /// </summary>
    private int nowSetStage;
    /// <summary>
    /// Move values are floats kept on a 0.1 grid and never below 1. Time values are ints never
    /// below 0. All four get their defaults in Start.
    /// </summary>
    public float nowGoldenMove;
    public int nowGoldenTime;
    public float nowGivenMove;
    public int nowGivenTime;
    
    /// <summary>
    /// Index into EnumList.GameMode, brought back into range by RenewSetGameMode.
    /// </summary>
    public int nowGameMode;

    public Button setStageBeforeCount;
    public Button setStageNextCount;
    public Button setGoldenTimeBeforeCount;
    public Button setGoldenTimeBeforeCount10;
    public Button setGoldenMoveBeforeCount;
    public Button setGivenTimeBeforeCount;
    public Button setGivenTimeBeforeCount10;
    public Button setGivenMoveBeforeCount;

    
    public Text setPackText;
    /// <summary>
    /// Pack number counted from 1. It stays within 1..M_GameManager.allPackCount through the pack
    /// buttons' interactable states.
    /// </summary>
    private int nowSetPack;
    public Button setPackBeforeCount;
    public Button setPackNextCount;
    /// <summary>
    /// Number of .json stage files found in the current pack folder. It is recomputed every time
    /// the pack panel is renewed.
    /// </summary>
    private int nowPackStageCount;

    public Button widthScaleBeforeStep;
    public Button heightScaleBeforeStep;

    public Image gamePausePanel;
    public Transform gamePausePopUp;

    public Button beforeStep;
    public Button nextStep;

    public Text mapScaleWidthText;
    public Text mapScaleHeightText;

    public GameObject gameExitPanel;
    public GameObject gameExitPopUp;
    /// <summary>
    /// Open state of the exit popup. ActiveGameExitControl, and through it the Escape key, toggles
    /// the popup based on this flag.
    /// </summary>
    private bool isExitPopUp;

    public GameObject rateUsPanel;
    public GameObject rateUsPopUp;

    #region ExitAnyTime
    /// <summary>
    /// Grows the width or height by one with no upper bound and broadcasts the new size. Listeners
    /// receive both dimensions even when only one changed.
    /// </summary>
    public void ClickScaleUp(bool isWidth)
    {
        if (isWidth)
        {
            mapScaleWidth += 1;
        }
        else
        {
            mapScaleHeight += 1;
        }
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.EDIT_SET_MAP_SCALE, this, new StructList.Coor(mapScaleWidth, mapScaleHeight));
        
        RenewScaleText();
    }

    /// <summary>
    /// Does not clamp by itself. The floor of 1 comes from RenewScaleText, which disables the
    /// matching decrement button once a dimension reaches 1; for example, width 2 becomes 1 and its
    /// button is disabled.
    /// </summary>
    public void ClickScaleDown(bool isWidth)
    {
        if (isWidth)
        {
            mapScaleWidth -= 1;
        }
        else
        {
            mapScaleHeight -= 1;
        }
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.EDIT_SET_MAP_SCALE, this, new StructList.Coor(mapScaleWidth, mapScaleHeight));
        RenewScaleText();
    }

    /// <summary>
    /// Redraws both size labels and enables each decrement button only while its dimension is above
    /// 1.
    /// </summary>
    private void RenewScaleText()
    {
        mapScaleWidthText.text = mapScaleWidth.ToString();
        mapScaleHeightText.text = mapScaleHeight.ToString();
        
        if (mapScaleWidth <= 1)
        {
            widthScaleBeforeStep.interactable = false;
        }
        else
        {
            widthScaleBeforeStep.interactable = true;
        }

        if (mapScaleHeight <= 1)
        {
            heightScaleBeforeStep.interactable = false;
        }
        else
        {
            heightScaleBeforeStep.interactable = true;
        }
    }

    /// <summary>
    /// A pack change also resets the stage to 1 and recounts the new pack's stage files before
    /// redrawing the stage panel. This keeps the stage bounds matched to the folder of the selected
    /// pack.
    /// </summary>
    private void RenewSetPackPanel()
    {
        setPackText.text = nowSetPack.ToString();

        if (nowSetPack <= 1)
        {
            setPackBeforeCount.interactable = false;
        }
        else
        {
            setPackBeforeCount.interactable = true;
        }

        if (nowSetPack >= M_GameManager.Instance.allPackCount)
        {
            setPackNextCount.interactable = false;
        }
        else
        {
            setPackNextCount.interactable = true;
        }

        nowSetStage = 1;
        CalculateNowStageRangeInNowPack();
        RenewSetStagePanel();
    }

    private void RenewSetStagePanel()
    {
        setStageText.text = nowSetStage.ToString();

        if (nowSetStage <= 1)
        {
            setStageBeforeCount.interactable = false;
        }
        else
        {
            setStageBeforeCount.interactable = true;
        }
        
        // The test uses > rather than >=, so the next button stays enabled at the last saved
        // stage. With 3 files, stage 3 can step to 4, and stage 4 disables the button, leaving
        // exactly one slot for a new stage.
        if (nowSetStage > nowPackStageCount)
        {
            setStageNextCount.interactable = false;
        }
        else
        {
            setStageNextCount.interactable = true;
        }
    }

    /// <summary>
    /// Counts the .json files in the Pack folder under the documents path, one per stored stage.
    /// Other extensions are ignored. The folder is created first, so a pack with none counts 0.
    /// </summary>
    private void CalculateNowStageRangeInNowPack()
    {
        // CreateDir has to run before DirectoryInfo.GetFiles, because GetFiles throws
        // DirectoryNotFoundException for a missing folder.
        O_FileControl fileControl = new O_FileControl();
        fileControl.CreateDir("Pack" + nowSetPack);
        var info = new DirectoryInfo(fileControl.PathForDocuments() + "/Pack" + nowSetPack);
        var files = info.GetFiles();

        var length = files.Length;
        int count = 0;
		
        for(int i = 0; i < length; i++)
        {
            
            // String.Equals is ordinal and case-sensitive here, so a file ending in .JSON is not
            // counted.
            if(files[i].Extension.Equals(".json"))
            {
                count++;

            }
        }

        nowPackStageCount = count;
    }
    #endregion

    #region Edit
    /// <summary>
    /// Reads the step from M_GameManager rather than a local field. It disables back on step 1 and
    /// next on step 4, shows only that step's panel, and sets the step's title and hint text. A
    /// step value outside the four cases leaves the panels as they were.
    /// </summary>
    private void RenewTopPanel()
    {
        if (M_GameManager.Instance.editStep == EnumList.EditStep.EDIT_STEP01)
        {
            beforeStep.interactable = false;
        }
        else
        {
            beforeStep.interactable = true;
        }
        
        if (M_GameManager.Instance.editStep == EnumList.EditStep.EDIT_STEP04)
        {
            nextStep.interactable = false;
        }
        else
        {
            nextStep.interactable = true;
        }

        switch (M_GameManager.Instance.editStep)
        {
            case EnumList.EditStep.EDIT_STEP01:
                editStep01Panel.SetActive(true);
                editStep02Panel.SetActive(false);
                editStep03Panel.SetActive(false);
                editStep04Panel.SetActive(false);
                topNowStepDescription.text =
                    "맵의 크기와 정답을 설정합니다. Flow처럼 드래그해서 목적지 양끝을 이으세요. 맵 크기를 바꾸면 초기화 됩니다.";
                topNowStepText.text = "1. 맵/정답 설정";
                break;
            
            case EnumList.EditStep.EDIT_STEP02:
                editStep01Panel.SetActive(false);
                editStep02Panel.SetActive(true);
                editStep03Panel.SetActive(false);
                editStep04Panel.SetActive(false);
                topNowStepDescription.text =
                    "정답 이외의 블럭들을 설정합니다. 블럭을 터치하면 변경가능하고, 빈블럭 또는 길블럭으로 설정 가능합니다.";
                topNowStepText.text = "2. 나머지 설정";
                break;
            
            case EnumList.EditStep.EDIT_STEP03:
                editStep01Panel.SetActive(false);
                editStep02Panel.SetActive(false);
                editStep03Panel.SetActive(true);
                editStep04Panel.SetActive(false);
                topNowStepDescription.text =
                    "길 블럭 중, 잠금 상태로 만들어 회전시킬 수 없게 할 블럭을 설정합니다. 문제설정에서 이미 회전했을 경우, 초기 상태로 돌아온 뒤 잠금됩니다.";
                topNowStepText.text = "3. 잠금 설정";
                break;
            
            case EnumList.EditStep.EDIT_STEP04:
                editStep01Panel.SetActive(false);
                editStep02Panel.SetActive(false);
                editStep03Panel.SetActive(false);
                editStep04Panel.SetActive(true);
                topNowStepDescription.text =
                    "유저에게 보여질 초기 문제를 설정합니다. 길블럭을 터치하면 방향이 바뀌고, 랜덤 설정 버튼을 누르면 모든 길블럭이 랜덤한 방향으로 설정도됩니다. 가급적이면 한번 설정 후 이전단계로 돌아가지 마세요.";
                topNowStepText.text = "4. 문제 설정";
                break;
        }
    }

    /// <summary>
    /// Moves the shared editStep one place within STEP01..STEP04 using enum arithmetic, which
    /// depends on the four values being consecutive. EDIT_CHANGE_STEP is posted even when the step
    /// was already at a limit and did not change.
    /// </summary>
    public void ClickControlNowStep(bool isNext)
    {
        if (isNext)
        {
            if (M_GameManager.Instance.editStep < EnumList.EditStep.EDIT_STEP04)
            {
                M_GameManager.Instance.editStep++;
            }
        }
        else
        {
            if (M_GameManager.Instance.editStep > EnumList.EditStep.EDIT_STEP01)
            {
                M_GameManager.Instance.editStep--;
            }
        }
        
        RenewTopPanel();
        
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.EDIT_CHANGE_STEP, this, M_GameManager.Instance.editStep);
    }

    /// <summary>
    /// Wraps the mode index around the GameMode enum in both directions. With its 2 modes, -1
    /// becomes 1 and 2 becomes 0.
    /// </summary>
    private void RenewSetGameMode()
    {
        // Enum.GetValues is queried on every call, so adding a member to EnumList.GameMode extends
        // the cycle without any change here.
        if (nowGameMode >= System.Enum.GetValues(typeof(EnumList.GameMode)).Length)
        {
            nowGameMode = 0;
        }

        if (nowGameMode < 0)
        {
            nowGameMode = System.Enum.GetValues(typeof(EnumList.GameMode)).Length - 1;
        }

        // The label shows the enum member name obtained by casting the index.
        setGameModeText.text = ((EnumList.GameMode) nowGameMode).ToString();
    }

    /// <summary>
    /// Button states are decided before the clamp. For example, going from 5 to -5 with the
    /// minus-10 button disables both decrement buttons, and then the value is raised to 0, which is
    /// both the floor and the value displayed.
    /// </summary>
    private void RenewSetGoldenTime()
    {
        if (nowGoldenTime <= 0)
        {
            setGoldenTimeBeforeCount.interactable = false;
            setGoldenTimeBeforeCount10.interactable = false;
        }
        else
        {
            setGoldenTimeBeforeCount.interactable = true;
            setGoldenTimeBeforeCount10.interactable = true;
        }

        if (nowGoldenTime <= 0)
        {
            nowGoldenTime = 0;
        }
        
        setGoldenTimeText.text = nowGoldenTime.ToString();
    }
    
    /// <summary>
    /// Same pattern with a floor of 1. At 1.0 the single decrement button is disabled, and a value
    /// below the floor, such as 0.9, is reset to 1.
    /// </summary>
    private void RenewSetGoldenMove()
    {
        if (nowGoldenMove <= 1)
        {
            setGoldenMoveBeforeCount.interactable = false;
        }
        else
        {
            setGoldenMoveBeforeCount.interactable = true;
        }

        if (nowGoldenMove <= 1)
        {
            nowGoldenMove = 1;
        }
        
        setGoldenMoveText.text = nowGoldenMove.ToString();
    }

    /// <summary>
    /// Mirrors RenewSetGoldenTime for the given time, with a floor of 0 and both decrement buttons
    /// tied to it.
    /// </summary>
    private void RenewSetGivenTime()
    {
        if (nowGivenTime <= 0)
        {
            setGivenTimeBeforeCount.interactable = false;
            setGivenTimeBeforeCount10.interactable = false;
        }
        else
        {
            setGivenTimeBeforeCount.interactable = true;
            setGivenTimeBeforeCount10.interactable = true;
        }

        if (nowGivenTime <= 0)
        {
            nowGivenTime = 0;
        }
        
        setGivenTimeText.text = nowGivenTime.ToString();
    }
    
    /// <summary>
    /// Mirrors RenewSetGoldenMove for the given move value, with a floor of 1.
    /// </summary>
    private void RenewSetGivenMove()
    {
        if (nowGivenMove <= 1)
        {
            setGivenMoveBeforeCount.interactable = false;
        }
        else
        {
            setGivenMoveBeforeCount.interactable = true;
        }

        if (nowGivenMove <= 1)
        {
            nowGivenMove = 1;
        }
        
        setGivenMoveText.text = nowGivenMove.ToString();
    }

    public void ClickControlSetGameMode(bool isNext)
    {
        if (isNext)
        {
            nowGameMode += 1;
        }
        else
        {
            nowGameMode -= 1;
        }
        
        RenewSetGameMode();
    }

    /// <summary>
    /// Steps by 1, while ClickControlSetGoldenTime10 steps by 10. Neither has an upper bound, and
    /// the lower bound is applied afterwards by RenewSetGoldenTime.
    /// </summary>
    public void ClickControlSetGoldenTime(bool isNext)
    {
        if (isNext)
        {
            nowGoldenTime += 1;
        }
        else
        {
            nowGoldenTime -= 1;
        }
        
        RenewSetGoldenTime();
    }
    
    public void ClickControlSetGoldenTime10(bool isNext)
    {
        if (isNext)
        {
            nowGoldenTime += 10;
        }
        else
        {
            nowGoldenTime -= 10;
        }
        
        RenewSetGoldenTime();
    }

    public void ClickControlSetGoldenMove(bool isNext)
    {
        if (isNext)
        {
            nowGoldenMove += 0.1f;
        }
        else
        {
            nowGoldenMove -= 0.1f;
        }
        // Rounds to one decimal after each step so repeated 0.1f additions stay on the 0.1 grid.
        // For example, 1.0 + 0.1 gives about 1.1, times 10 rounds to 11, and times 0.1 gives 1.1
        // again.
        nowGoldenMove = Mathf.Round(nowGoldenMove * 10f) * 0.1f;
        
        RenewSetGoldenMove();
    }

    public void ClickControlSetGivenTime(bool isNext)
    {
        if (isNext)
        {
            nowGivenTime += 1;
        }
        else
        {
            nowGivenTime -= 1;
        }
        
        RenewSetGivenTime();
    }
    
    public void ClickControlSetGivenTime10(bool isNext)
    {
        if (isNext)
        {
            nowGivenTime += 10;
        }
        else
        {
            nowGivenTime -= 10;
        }
        
        RenewSetGivenTime();
    }

    public void ClickControlSetGivenMove(bool isNext)
    {
        if (isNext)
        {
            nowGivenMove += 0.1f;
        }
        else
        {
            nowGivenMove -= 0.1f;
        }
        // Same one-decimal rounding as the golden move value.
        nowGivenMove = Mathf.Round(nowGivenMove * 10f) * 0.1f;
        
        RenewSetGivenMove();
    }

    /// <summary>
    /// No clamping here. The range 1..nowPackStageCount + 1 is held by RenewSetStagePanel disabling
    /// the buttons at each end.
    /// </summary>
    public void ClickControlSetStage(bool isNext)
    {
        if (isNext)
        {
            nowSetStage += 1;
        }
        else
        {
            nowSetStage -= 1;
        }
        
        RenewSetStagePanel();
    }

    /// <summary>
    /// The range 1..allPackCount is held by the button states. Each change rescans the new pack's
    /// folder through RenewSetPackPanel and resets the stage to 1.
    /// </summary>
    public void ClickControlSetPack(bool isNext)
    {
        if (isNext)
        {
            nowSetPack += 1;
        }
        else
        {
            nowSetPack -= 1;
        }
        
        RenewSetPackPanel();
    }

    /// <summary>
    /// Shows the loading panel and broadcasts the pack as the key and the stage as the value of a
    /// KeyValuePair&lt;int,int&gt; for the save handler.
    /// </summary>
    public void ClickSaveBlock()
    {
        saveLoadingPanel.SetActive(true);
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.EDIT_SAVE_BLOCK, this, new KeyValuePair<int, int>(nowSetPack, nowSetStage));
        
        // Leaves the editor one second later through SaveComplete.
        StartCoroutine(SaveComplete());
    }

    public IEnumerator SaveComplete()
    {
        yield return new WaitForSeconds(1f);
        // Requests build index 1 through CHANGE_SCENE, which M_GameManager.OnChangeScene loads
        // asynchronously.
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.CHANGE_SCENE, this, 1);
    }

    /// <summary>
    /// Points the stage at the first unused number; for example, 3 saved files give stage 4.
    /// RenewSetStagePanel then disables the next button because 4 &gt; 3.
    /// </summary>
    public void ClickSetStageNew()
    {
        nowSetStage = nowPackStageCount + 1;
        
        RenewSetStagePanel();
    }

    /// <summary>
    /// Posts the random-direction event and then the clear check, in that order.
    /// </summary>
    public void ClickSetRandom()
    {
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.EDIT_SET_RANDOM, this);
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.EDIT_CHECK_CLEAR, this);
    }
    
    #endregion

    #region PlayUI

    /// <summary>
    /// Targets scene index 1, the same index SaveComplete uses.
    /// </summary>
    public void ClickGoTitle()
    {
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.CHANGE_SCENE, this, 1);
    }

    /// <summary>
    /// Opening sets isPause at once while the dim panel fades to 0.7 alpha and the popup scales to
    /// 1 over 0.1 s. Closing keeps isPause true until the scale tween finishes its step. It
    /// deactivates the panel only on completion, so the fade-out remains visible.
    /// </summary>
    public void ActiveGamePauseControl(bool tmpIsActive)
    {
        if (tmpIsActive)
        {
            gamePausePanel.gameObject.SetActive(true);
            gamePausePanel.DOFade(0.7f, 0.1f).SetEase(Ease.OutBack);
            gamePausePopUp.DOScale(1f, 0.1f).SetEase(Ease.OutBack);
            M_GameManager.Instance.isPause = true;
        }
        else
        {
            gamePausePanel.DOFade(0f, 0.1f).SetEase(Ease.InBack);
            gamePausePopUp.DOScale(0f, 0.1f).SetEase(Ease.InBack).OnStepComplete(() =>
            {
                M_GameManager.Instance.isPause = false;
            }).OnComplete(() =>
            {
                gamePausePanel.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Advances the shared stage index before requesting the main scene, so the index is already
    /// incremented when that scene loads.
    /// </summary>
    public void ClickGameClearNextButton()
    {
        M_GameManager.Instance.nowStageIndex += 1;
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.CHANGE_SCENE, this, (int)EnumList.ScenceIndex.SCENE_INDEX_MAIN);
    }
    
    /// <summary>
    /// The flag flips immediately, but on closing the panel is deactivated only after its 0.1 s
    /// fade-out completes. A second press during that fade therefore takes the opening branch.
    /// </summary>
    public void ActiveGameExitControl()
    {
        if (!isExitPopUp)
        {
            gameExitPanel.SetActive(true);
            gameExitPanel.GetComponent<Image>().DOFade(0.7f, 0.1f);
            gameExitPopUp.transform.DOScale(1f, 0.1f);
            isExitPopUp = true;
        }
        else
        {
            gameExitPopUp.transform.DOScale(0f, 0.1f);
            gameExitPanel.GetComponent<Image>().DOFade(0f, 0.1f).OnComplete(() =>
            {
                gameExitPanel.SetActive(false);
            });
            isExitPopUp = false;
        }
    }

    /// <summary>
    /// Uses the same open and close tweens as the exit popup, but is driven by the caller's flag
    /// instead of stored state.
    /// </summary>
    public void ActiveRateUsControl(bool isActive)
    {
        if (isActive)
        {
            rateUsPanel.SetActive(true);
            rateUsPanel.GetComponent<Image>().DOFade(0.7f, 0.1f);
            rateUsPopUp.transform.DOScale(1f, 0.1f);
        }
        else
        {
            rateUsPopUp.transform.DOScale(0f, 0.1f);
            rateUsPanel.GetComponent<Image>().DOFade(0f, 0.1f).OnComplete(() =>
            {
                rateUsPanel.SetActive(false);
            });
        }
    }

    /// <summary>
    /// A true argument routes to ActiveGameExitControl, which toggles the popup; false calls
    /// Application.Quit.
    /// </summary>
    public void ClickExit(bool isYes)
    {
        if (isYes)
        {
            ActiveGameExitControl();
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// KeyCode.Escape also receives the Android back button in Unity. Each press toggles the exit
    /// popup.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ActiveGameExitControl();
        }
    }

    #endregion


    /// <summary>
    /// Runs as a coroutine. Listener setup, the pause reset and the step reset happen in the first
    /// frame. It then yields one frame before broadcasting the initial map size, so the Start
    /// methods of other components in the scene have already run.
    /// </summary>
    private IEnumerator Start()
    {
        InitEventListener();
        M_GameManager.Instance.isPause = false;
        M_GameManager.Instance.editStep = EnumList.EditStep.EDIT_STEP01;
        
        mapScaleWidthText.text = mapScaleWidth.ToString();
        mapScaleHeightText.text = mapScaleHeight.ToString();

        yield return null;
        
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.EDIT_SET_MAP_SCALE, this, new StructList.Coor(mapScaleWidth, mapScaleHeight));

        RenewTopPanel();

        // Defaults are stage 1, the first game mode, time values 1, move values 1.0 and pack 1.
        nowSetStage = 1;
        nowGameMode = 0;
        nowGoldenTime = 1;
        nowGoldenMove = 1f;
        nowGivenTime = 1;
        nowGivenMove = 1f;

        nowSetPack = 1;

        // The first stage render runs with nowPackStageCount still at 0. RenewSetPackPanel then
        // resets the stage to 1, recounts the pack and draws the stage panel again with the real
        // count.
        RenewSetStagePanel();
        RenewSetPackPanel();
        RenewSetGameMode();
        RenewSetGoldenTime();
        RenewSetGoldenMove();
        RenewSetGivenTime();
        RenewSetGivenMove();
    }

    public void OnVideoReward()
    {
        Time.timeScale = 1f;
    }

    public void ClickRestart()
    {
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.CHANGE_SCENE, this, (int)EnumList.ScenceIndex.SCENE_INDEX_MAIN);
    }

    public IEnumerator ActiveControlLoading()
    {
        yield return new WaitForSeconds(10f);
    }

    public void ClickBuyNoAds()
    {
        M_SoundManager.Instance.click.Play();
        StartCoroutine(ActiveControlLoading());
    }

    public void ClickRestore()
    {
        M_SoundManager.Instance.click.Play();
        StartCoroutine(ActiveControlLoading());
    }

    public void ClickRate()
    {
        M_SoundManager.Instance.click.Play();
    }

    public void ClickFacebook()
    {
        M_SoundManager.Instance.click.Play();
    }

    public void ClickLeaderboard()
    {
        M_SoundManager.Instance.click.Play();
    }

    public void ClickAchievement()
    {
        M_SoundManager.Instance.click.Play();
    }

    public void ClickQuit()
    {
        M_SoundManager.Instance.click.Play();
        Application.Quit();
    }

    public void ClickRewardAd()
    {
        M_SoundManager.Instance.click.Play();
    }

    private void InitEventListener()
    {
        
    }

    public void OnEvent(EventList.EVENT_TYPE eventType, Component sender, object param = null)
    {
        
    }
}

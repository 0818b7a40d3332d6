/*
 * Runs the title screen through three steps: touch to start, pack selection and stage selection.
 * It moves between them by sliding and scaling panels with DOTween, and keeps
 * M_GameManager.Instance.nowTitleIndex matched to the step on screen. Start caches pivot
 * positions, registers for events, loads pack data from a JSON resource and restores the view for
 * the stored title index. After that, transitions arrive through OnEvent or UI click handlers and
 * go through ChangeTitleStep, which runs ChangeStepTo as one tracked coroutine. The popups share
 * one pattern: activate, fade a backdrop, scale the popup, then deactivate in the fade's
 * completion callback. Pack numbers are 1-based, so pack arrays and sprites are read at number-1,
 * while VarList colour tables are indexed by the number itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using NorvelixLibrary;
using NorvelixLibrary.EventList;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Implements IEventListener so that M_EventManager can deliver the event types registered in
/// InitEventListener to OnEvent.
/// </summary>
public class M_TitleUIManager : MonoBehaviour, IEventListener
{
    public GameObject road30;
    /// <summary>
    /// InitStageInfo toggles the first five entries together, so the array needs at least five
    /// elements.
    /// </summary>
    public GameObject[] nonePack1;
    public GameObject emptyPanel;
    /// <summary>
    /// Read back from M_DataManager in Start. While it is true, the store panel ignores requests,
    /// ClickBackStep is blocked and TouchToStart launches the tutorial.
    /// </summary>
    private bool isFirst;
    public Transform noadsButton;
    public Sprite[] tierSprite;
    public Sprite[] circleSprite;
    /// <summary>
    /// World positions of the three pivot transforms, cached in Start before any panel moves, then
    /// used as slide targets by ChangeTitleStep and InitTitleViewInStart.
    /// </summary>
    private Vector3 centerPanelPivot;
    private Vector3 leftPanelPivot;
    private Vector3 rightPanelPivot;
    public Transform titleStep0;
    public Transform titleStep1;
    public Transform titleStep2;
    public Transform stageScroll;
    public Transform stageScrollAfterPivot;
    public Transform titleStep1Basic;
    public Transform titleStep1BasicAfterPivot;
    private Vector3 packScrollFirstPos;
    /// <summary>
    /// Start and end positions of the pack panel and the stage scroll, captured in Start.
    /// ChangeStepTo moves between the two pairs in opposite directions.
    /// </summary>
    private Vector3 titleStep1BasicFirstPos;
    private Vector3 titleStep1BasicAfterPos;
    private Vector3 stageScrollAfterPos;
    private Vector3 stageScrollFirstPos;
    public Transform titleStepPanelPivot;
    public GameObject editButton;
    public GameObject titleStepBack;
    public GameObject titleStoreButton;
    public GameObject firstStepPanel;
    /// <summary>
    /// Reassigned for each child while InitPackInfo loops over the pack select panel.
    /// </summary>
    private GameObject packGroupObject;
    /// <summary>
    /// Parsed from the packInfo JSON resource and also assigned to dbUser.packInfo, so both refer
    /// to the same array.
    /// </summary>
    private PackInfo[] packInfo;
    public Image backButtonImage;
    public Image backButtonBackImage;
    public Image backButtonIcon;
    public Image stageSelectBackImage;
    public O_StageScroll stageScrollScript;
    public Image fadeImage;
    public Transform packSelectEffect;
    public GameObject newPackPanel;
    public Image newPackPanelBackImage;
    public Transform newPackPanelPopUp;
    public Image newPackPanelPopUpTop;
    public Image newPackPanelPopUpButton;
    public Image newPackPanelPopUpCicle;
    public Text newPackPanelPopUpNameText;
    public GameObject buyPackPanel;
    public Image buyPackPanelBackImage;
    public Transform buyPackPanelPopUp;
    public Image buyPackPanelPopUpTop;
    public Text buyPackPanelPopUpNameText;
    public Image buyPackPanelPopUpBuyButton;
    public Image buyPackPanelPopUpCicle;
    public Text buyPackPanelPopUpClearText;
    public GameObject storePanel;
    public Image storePanelBackImage;
    public Transform storePanelPopUp;
    public Transform RewardPanel;
    public Image HintRewardBackImage;
    public Transform packGroup1;
    public Camera mainCamera;
    private Vector3 beforFocusCameraPos;
    public GameObject listCirclePanel;
    public GameObject listCirclePanelPack1;
    public Text haveHintCount;
    public Transform TitleStepPanelRightPivot;
    public Transform TitleStepPanelLeftPivot;
    public GameObject gameExitPanel;
    public GameObject gameExitPopUp;
    /// <summary>
    /// Records whether the exit popup is showing, so that ActiveGameExitControl can act as a
    /// toggle.
    /// </summary>
    private bool isExitPopUp;
    public Transform[] button3;
    /// <summary>
    /// Index of the button3 entry last shown at random. It lets the hide call act on the same
    /// button that the show call picked.
    /// </summary>
    private int button3Index;
    public GameObject rateUsPanel;
    public GameObject rateUsPopUp;
    /// <summary>
    /// Handle of the running ChangeStepTo coroutine. ChangeTitleStep stops it before starting
    /// another, so two step transitions never run their timed moves at once.
    /// </summary>
    private Coroutine stepCor;
    public GameObject StageStepBackPanel;
    public GameObject tutorialPanel;
    public Image tutorialPanelBackImage;
    public Transform tutorialPanelPopUp;
    public GameObject tutorialGuidePanel;
    public GameObject tutorialHand1;
    public GameObject tutorialHand2;
    public Transform stageButton1;
    public Image backColor;
    public Image packNameBarImage;
    public Image packStageProgressFrontImage;
    public Image packStageProgressBackImage;
    public Text packButtonNameText;
    public Text packStageProgressText;
    public Transform packSelectPanel;
    /// <summary>
    /// Filled in InitPackInfo in child order, so entry number-1 is the group for that pack number.
    /// Entries are appended on every InitPackInfo call, so the first packCount entries stay the
    /// ones OnTitleCameraFocusTrue reads.
    /// </summary>
    private List<Transform> packGroupTransList = new List<Transform>();
    private void OnRewardEffect()
    {
        StartCoroutine(VideoReward());
    }
    /// <summary>
    /// Shows the reward panel for about 1.9 s in total: 0.2 s scale up, 1.5 s hold, 0.2 s scale
    /// down, then a 0.2 s wait before it is deactivated. The backdrop always takes the pointColor1
    /// entry at index 1.
    /// </summary>
    public IEnumerator VideoReward()
    {
        M_SoundManager.Instance.afterReward.Play();
        HintRewardBackImage.color = VarList.pointColor1[1];
        RewardPanel.gameObject.SetActive(true);
        RewardPanel.DOScale(1, 0.2f);
        yield return new WaitForSeconds(1.5f);
        RewardPanel.DOScale(0, 0.2f);
        yield return new WaitForSeconds(0.2f);
        RewardPanel.gameObject.SetActive(false);
    }
    public void ClickCloseStorePanel()
    {
        M_SoundManager.Instance.close.Play();
        ActiveCotrolStorePanel(false);
    }
    /// <summary>
    /// Calls SetFomat on the data manager; wired to a UI control.
    /// </summary>
    public void CheatKeyInit()
    {
        M_DataManager.Instance.SetFomat();
    }
    public void CheatKeyHint()
    {
        // Posts a hint count update with 1 as its parameter.
        M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_HINT_COUNT, this, 1);
    }
    /// <summary>
    /// Does nothing at all while isFirst is true, so the store stays closed during first play.
    /// </summary>
    public void ActiveCotrolStorePanel(bool isActive)
    {
        if (!isFirst)
        {
            if (isActive)
            {
                // Title index 2 is the stage select step. The gold particles there are told that
                // the store is opening or closing.
                if (M_GameManager.Instance.nowTitleIndex == 2)
                {
                    M_EventManager.Instance.PostNotification(EVENT_TYPE.GOLD_PARTICLE_CONTROL_STORE_PANEL, this, true);

                }
                haveHintCount.text = "You have now " + M_DataManager.Instance.dbUser.remainHint+" hint.";

                M_SoundManager.Instance.click.Play();
                storePanel.SetActive(true);
                // Kills any running close fade first, so its OnComplete cannot deactivate a panel
                // that has just been reopened. The zero-length fade then snaps alpha to 0, so the
                // 0.5 s fade to 0.7 always starts from transparent.
                storePanelBackImage.DOKill();
                storePanelBackImage.DOFade(0, 0);
                storePanelBackImage.DOFade(0.7f, 0.5f);

                storePanelPopUp.DOKill();
                storePanelPopUp.DOScale(1, 0.5f).SetEase(Ease.OutBack);
            }
            else
            {
                if (M_GameManager.Instance.nowTitleIndex == 2)
                {
                    M_EventManager.Instance.PostNotification(EVENT_TYPE.GOLD_PARTICLE_CONTROL_STORE_PANEL, this, false);

                }
                // The close path does not kill the open tweens; the panel is deactivated only when
                // the 0.3 s backdrop fade finishes.
                storePanelPopUp.DOScale(0, 0.3f).SetEase(Ease.InBack);
                storePanelBackImage.DOFade(0, 0.3f).OnComplete(delegate ()
                {
                    storePanel.SetActive(false);
                });
            }
        }
    }

    public void ClickCloseBuyPackPanel()
    {
        M_SoundManager.Instance.close.Play();
        ActiveCotrolBuyPackPanel(false, 0);
    }
    /// <summary>
    /// tmpPackIndex is a 1-based pack number. For pack 3, the colours read pointColor1[3] and
    /// mainColor2[3], while the name and circle sprite read packInfo[2] and circleSprite[2]. The
    /// number is ignored when closing.
    /// </summary>
    public void ActiveCotrolNewPackPanel(bool isActive, int tmpPackIndex)
    {

        if (isActive)
        {

            M_SoundManager.Instance.gainWow.Play();
            newPackPanelPopUpTop.color = VarList.pointColor1[tmpPackIndex];
            newPackPanelPopUpNameText.text = M_DataManager.Instance.dbUser.packInfo[tmpPackIndex - 1].packName;
            newPackPanelPopUpNameText.color = VarList.mainColor2[tmpPackIndex];
            newPackPanelPopUpButton.color = VarList.pointColor1[tmpPackIndex];
            newPackPanelPopUpCicle.sprite = circleSprite[tmpPackIndex-1];
            newPackPanel.SetActive(true);
            newPackPanelBackImage.DOKill();
            newPackPanelBackImage.DOFade(0, 0);
            newPackPanelBackImage.DOFade(0.7f, 0.5f);

            newPackPanelPopUp.DOKill();
            newPackPanelPopUp.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        }
        else
        {

            newPackPanelPopUp.DOScale(0, 0.3f).SetEase(Ease.InBack);
            // CheckNewPack runs from the close fade's step-complete callback, so a further pack
            // still waiting to be announced gets its own popup after this one closes.
            newPackPanelBackImage.DOFade(0, 0.3f).OnStepComplete(delegate ()
            {
                CheckNewPack();
            }).OnComplete(delegate ()
            {
                newPackPanel.SetActive(false);
            });
        }
    }
    public void ClickCloseNewPackPanel()
    {
        ActiveCotrolNewPackPanel(false, 0);
    }
    /// <summary>
    /// Scans packs in order and handles only the first whose GetPackGain is 0. That pack is marked
    /// with SetPackGain(true), shown in the new-pack popup and sent to the pack scroll. For
    /// example, if packs 1 and 2 return nonzero and pack 3 returns 0, only pack 3 is handled; the
    /// break leaves later packs for the next call.
    /// </summary>
    private void CheckNewPack()
    {
        for (int i = 0; i < M_DataManager.Instance.dbUser.packInfo.Length; i++)
        {
            if (M_DataManager.Instance.GetPackGain(i + 1) == 0)
            {
                M_DataManager.Instance.SetPackGain(i + 1, true);
                ActiveCotrolNewPackPanel(true, i + 1);
            
                M_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_PACK_TO_PACK_SCROLL, this, i + 1);

                break;
            }
        }
    }
    /// <summary>
    /// The clear text names the pack before the one offered, packInfo[tmpPackIndex - 2], so the
    /// index must be at least 2. For pack 4, the title shows packInfo[3] and the condition names
    /// packInfo[2].
    /// </summary>
    public void ActiveCotrolBuyPackPanel(bool isActive, int tmpPackIndex)
    {

        if (isActive)
        {

            buyPackPanelPopUpTop.color = VarList.pointColor1[tmpPackIndex];
            buyPackPanelPopUpNameText.text = M_DataManager.Instance.dbUser.packInfo[tmpPackIndex-1].packName;
            buyPackPanelPopUpBuyButton.color = VarList.pointColor1[tmpPackIndex];
            buyPackPanelPopUpClearText.color = VarList.mainColor2[tmpPackIndex];
            buyPackPanelPopUpClearText.text = "Clear " + M_DataManager.Instance.dbUser.packInfo[tmpPackIndex - 2].packName;
            buyPackPanelPopUpCicle.sprite = circleSprite[tmpPackIndex-1];
            buyPackPanel.SetActive(true);
            buyPackPanelBackImage.DOKill();
            buyPackPanelBackImage.DOFade(0, 0);
            buyPackPanelBackImage.DOFade(0.7f, 0.5f);

            buyPackPanelPopUp.DOKill();
            buyPackPanelPopUp.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        }
        else
        {

            buyPackPanelPopUp.DOScale(0, 0.3f).SetEase(Ease.InBack);
            buyPackPanelBackImage.DOFade(0, 0.3f).OnComplete(delegate ()
            {
                buyPackPanel.SetActive(false);
            });
        }
    }
    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the work after the yield happens one
    /// frame after setup.
    /// </summary>
    public IEnumerator Start()
    {


        // Resets the time scale in case the previous scene left it changed.
        Time.timeScale = 1.0f;
        // Once stage 1 of pack 1 has a best result of at least 1, SetIsFirst is called before
        // isFirst is read back.
        if (M_DataManager.Instance.GetBestStage(1) >= 1)
        {
            M_DataManager.Instance.SetIsFirst();
        }
        isFirst = M_DataManager.Instance.GetIsFirst();

        M_ThirdPartyManager.Instance.ShowCrossMarketing();

        if (!M_DataManager.Instance.dbUser.isBGMMute)
        {
            if (!M_GameManager.Instance.isPlayingBgm)
            {
                M_GameManager.Instance.isPlayingBgm = true;
            }
        }
        // Pivots must be cached before InitTitleViewInStart, because its slides target these
        // positions.
        centerPanelPivot = titleStepPanelPivot.position;
        rightPanelPivot = TitleStepPanelRightPivot.position;
        leftPanelPivot = TitleStepPanelLeftPivot.position;

        titleStep1BasicFirstPos = titleStep1Basic.position;
        titleStep1BasicAfterPos = titleStep1BasicAfterPivot.position;

        stageScrollFirstPos = stageScroll.position;
        stageScrollAfterPos = stageScrollAfterPivot.position;
        titleStep1Basic.gameObject.SetActive(false);
        InitEventListener();
        // InitPackInfo must run before InitTitleViewInStart. Title state 2 reads
        // packGroupTransList through OnTitleCameraFocusTrue and packInfo through InitStageInfo.
        InitPackInfo();

        InitTitleViewInStart(M_GameManager.Instance.nowTitleIndex);


        titleStep0.gameObject.SetActive(true);

        // In title state 2, InitChangeScenceStage starts only after a one-frame wait, so its
        // placement of titleStep1 at the center comes after this reset to the right pivot.
        titleStep1.transform.position = rightPanelPivot;
        titleStep2.gameObject.SetActive(true);
        StageStepBackPanel.SetActive(false);

        if (M_GameManager.Instance.isEditVer)
        {
            editButton.SetActive(true);
        }
        else
        {
            editButton.SetActive(false);
        }


        // Fades the covering image out over 0.2 s, then deactivates it so it no longer sits over
        // the UI.
        fadeImage.DOFade(0, 0.2f).OnComplete(delegate ()
        {
            fadeImage.gameObject.SetActive(false);
        });





        if(!M_DataManager.Instance.dbUser.isBuyNoAds){
            noadsButton.gameObject.SetActive(true);
            noadsButton.DOScale(1, 0.2f);
        }
        yield return null;


            // The visit count update is posted one frame after setup. The rate popup opens only
            // when the count equals showRateVisitCount exactly, so it appears on that single
            // visit.
            M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_VISIT_COUNT, this);

            if (M_DataManager.Instance.dbUser.visitCount == VarList.showRateVisitCount)
            {
            ActiveRateUsControl(true);
           



            }


 
      

    }
    /// <summary>
    /// Every type registered here has a matching case in OnEvent. A new registration also needs a
    /// case there.
    /// </summary>
    void InitEventListener()
    {
        M_EventManager.Instance.AddListener(EVENT_TYPE.CHANGE_TITLE_STEP_STAGE, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.CHANGE_IN_GAME_SCENCE, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.CLICK_PACK_BUTTON_BUY, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.UPDATE_BUY_PACK_INIT, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.UPDATE_DB_HINT_COUNT_APPLY, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.REWARD_EFFECT, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.TITLE_CAMERA_FOCUS_TRUE, OnEvent);
        M_EventManager.Instance.AddListener(EVENT_TYPE.TITLE_CAMERA_FOCUS_FALSE, OnEvent);



    }
    /// <summary>
    /// For the events that carry data, param is cast to int (pack numbers) or bool. A different
    /// type in param would throw an invalid cast.
    /// </summary>
    public void OnEvent(EVENT_TYPE eventType, Component sender, object param = null)
    {
        switch (eventType)
        {
            case EVENT_TYPE.CHANGE_TITLE_STEP_STAGE:
                OnChangeTitleStepStage();
                break;
            case EVENT_TYPE.CHANGE_IN_GAME_SCENCE:
                OnChangeInGameScence();
                break;
            case EVENT_TYPE.CLICK_PACK_BUTTON_BUY:
                OnClickPackButtonBuy((int)param);
                break;
            case EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS:
                OnUpdateDbIsBuyNoAds((bool)param);
                break;
            case EVENT_TYPE.UPDATE_BUY_PACK_INIT:
                OnUpdateBuyPackInit((int)param);
                break;
            case EVENT_TYPE.UPDATE_DB_HINT_COUNT_APPLY:
                OnUpdateDbHintCountApply();
                break;
            case EVENT_TYPE.REWARD_EFFECT:
                OnRewardEffect();
                break;
            case EVENT_TYPE.TITLE_CAMERA_FOCUS_TRUE:
                OnTitleCameraFocusTrue((int)param);
                break;
            case EVENT_TYPE.TITLE_CAMERA_FOCUS_FALSE:
                OnTitleCameraFocusFalse();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// param is a 1-based pack number, so pack 2 sends packGroupTransList[1] to the panel
    /// listeners. The camera's running tweens are paused before its orthographic size tweens to 2
    /// over 0.6 s.
    /// </summary>
    void OnTitleCameraFocusTrue(int param)
    {
        mainCamera.DOPause();
        mainCamera.DOOrthoSize(2, 0.6f);
        M_EventManager.Instance.PostNotification(EVENT_TYPE.TITLE_CAMERA_FOCUS_TRUE_TO_PANEL, this, packGroupTransList[param-1]);
    }
    /// <summary>
    /// Zooms back out to orthographic size 5 over 1 s with an overshooting ease, then tells the
    /// panels that focus has ended.
    /// </summary>
    void OnTitleCameraFocusFalse()
    {
        mainCamera.DOPause();
        mainCamera.DOOrthoSize(5, 1).SetEase(Ease.OutBack);
        M_EventManager.Instance.PostNotification(EVENT_TYPE.TITLE_CAMERA_FOCUS_FALSE_TO_PANEL, this);
    }

    void OnUpdateDbHintCountApply()
    {
        haveHintCount.text = "You have now " + M_DataManager.Instance.dbUser.remainHint+ " hint.";
    }
    /// <summary>
    /// Runs after a pack purchase: it closes the buy popup, announces the bought pack, and reloads
    /// the pack info so the buttons reflect the new gain state. It then shows the pack list bar
    /// again.
    /// </summary>
    void OnUpdateBuyPackInit(int tmpIndex)
    {

        ActiveCotrolBuyPackPanel(false, 0);
        ActiveCotrolNewPackPanel(true, tmpIndex);
        InitPackInfo();
        M_EventManager.Instance.PostNotification(EVENT_TYPE.MOVE_PACK_LIST_BAR, this, true);
    }
    /// <summary>
    /// Hides the no-ads button whatever the bool parameter holds.
    /// </summary>
    void OnUpdateDbIsBuyNoAds(bool param)
    {
       
        noadsButton.gameObject.SetActive(false);
        
    }
    void OnClickPackButtonBuy(int param)
    {
        ActiveCotrolBuyPackPanel(true, param);
    }
    /// <summary>
    /// Toggles on isExitPopUp: the first call shows the backdrop at 0.9 alpha and the popup; the
    /// next call shrinks and fades them and deactivates the panel when the fade finishes.
    /// </summary>
    public void ActiveGameExitControl()
    {
        if (!isExitPopUp)
        {
            gameExitPanel.SetActive(true);
            gameExitPanel.GetComponent<Image>().DOFade(0.9f, 0.1f);
            gameExitPopUp.transform.DOScale(1, 0.1f);
            isExitPopUp = true;
        }
        else
        {
            gameExitPopUp.transform.DOScale(0, 0.1f);
            gameExitPanel.GetComponent<Image>().DOFade(0, 0.1f).OnComplete(delegate ()
            {
                gameExitPanel.SetActive(false);
            });
            isExitPopUp = false;
        }

    }
    /// <summary>
    /// Random.Range with integer bounds excludes the upper bound, so the index is 0, 1 or 2 and
    /// button3 needs three entries. The scale is snapped to 0 before activation so the pop-in
    /// starts from nothing.
    /// </summary>
    public void ActiveButton3(bool isActive)
    {
        if (isActive)
        {
            button3Index = Random.Range(0, 3);
            button3[button3Index].DOScale(0, 0);
            button3[button3Index].gameObject.SetActive(true);
            button3[button3Index].DOScale(1, 0.2f).SetEase(Ease.OutBack);
        }
        else
        {
            // Hides whichever button the last show picked. If nothing was shown yet, the index is
            // still 0.
            button3[button3Index].DOScale(0, 0.1f).OnComplete(delegate () {
                button3[button3Index].gameObject.SetActive(false);

            }).SetEase(Ease.InBack);
        }

    }
    public void ActiveRateUsControl(bool isActive)
    {
        if (isActive)
        {
            rateUsPanel.SetActive(true);
            rateUsPanel.GetComponent<Image>().DOFade(0.9f, 0.1f);
            rateUsPopUp.transform.DOScale(1, 0.1f);
        }
        else
        {
            rateUsPopUp.transform.DOScale(0, 0.1f);
            rateUsPanel.GetComponent<Image>().DOFade(0, 0.1f).OnComplete(delegate ()
            {
                rateUsPanel.SetActive(false);
            });
        }

    }

    /// <summary>
    /// Case 1 moves from pack selection to stage selection; case 2 goes back. Title index and
    /// instant changes are applied before the first yield. The moves are staggered: the stage
    /// scroll starts after 0.04 s and the basic panel 0.08 s later. Stopping the coroutine between
    /// yields skips the moves not yet started.
    /// </summary>
    public IEnumerator ChangeStepTo(int param)
    {
        switch (param)
        {
            case 1:
               
                ActiveButton3(false);
                titleStep0.gameObject.SetActive(false);
                titleStep1Basic.DOKill();
                InitStageInfo();
                M_EventManager.Instance.PostNotification(EVENT_TYPE.MOVE_PACK_LIST_BAR, this, false);
                titleStepBack.transform.DOKill();
               

                // The back button is set to zero scale before activation, so it always pops in
                // from nothing.
                titleStepBack.transform.localScale = Vector3.zero;
                titleStepBack.SetActive(true);
                titleStepBack.transform.DOScale(1, 0.2f).SetEase(Ease.OutBack);
                stageSelectBackImage.color = VarList.stageSelectBackColor[M_GameManager.Instance.nowPackIndex];
                backButtonBackImage.color = Color.black;
                backButtonImage.color = VarList.mainColor2[M_GameManager.Instance.nowPackIndex];
                backButtonIcon.color = VarList.textColor[M_GameManager.Instance.nowPackIndex];



                // In this path the stage-button event carries the pack number; the return path
                // posts it without a parameter.
                M_EventManager.Instance.PostNotification(EVENT_TYPE.INACTIVE_STAGE_BUTTOM,this, M_GameManager.Instance.nowPackIndex);
                StartCoroutine(StageScrollScript());
                PackSelectEffect(true);
                M_GameManager.Instance.nowTitleIndex = 2;

                yield return new WaitForSeconds(0.04f);
              
                stageScroll.DOKill();
                stageScroll.DOMoveY(stageScrollAfterPos.y, 0.8f).SetEase(Ease.OutExpo);
                
              
                yield return new WaitForSeconds(0.08f);
                titleStep1Basic.DOMove(titleStep1BasicAfterPos, 0.8f).SetEase(Ease.OutBack);

                break;
            case 2:
                M_EventManager.Instance.PostNotification(EVENT_TYPE.STAGE_GOLD_PARTICLE_INACTIVE, this, true);
                ActiveButton3(true);

                titleStep0.gameObject.SetActive(false);
                titleStep1.gameObject.SetActive(true);
                titleStep1Basic.gameObject.SetActive(true);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.MOVE_PACK_LIST_BAR, this, true);

                titleStep1Basic.DOKill();

                PackSelectEffect(false);

                titleStepBack.transform.DOKill();
                titleStepBack.transform.DOScale(0, 0.2f).SetEase(Ease.OutBack).OnComplete(delegate ()
                {
                    titleStepBack.SetActive(false);
                });
                M_GameManager.Instance.nowTitleIndex = 1;

                yield return new WaitForSeconds(0.04f);
                
                stageScroll.DOKill();
                stageScroll.DOMoveY(stageScrollFirstPos.y, 0.8f).SetEase(Ease.OutExpo);

                // New packs are checked on the way back to pack selection, so a pack unlocked
                // during play is announced there.
                CheckNewPack();
                titleStep1Basic.DOKill();
                titleStep1Basic.DOMove(titleStep1BasicFirstPos, 0.8f).SetEase(Ease.OutBack).OnComplete(delegate ()
                {
                    
                    // Posted only once the basic panel has slid back to its first position.
                    M_EventManager.Instance.PostNotification(EVENT_TYPE.INACTIVE_STAGE_BUTTOM, this);
                });
                break;
            default:
                break;

        }
    }
    /// <summary>
    /// Expects at least four children on packSelectEffect, each with an Image. Showing snaps X
    /// scale to 0, tints every child with the pack's mainColor2 at 0.15 alpha, and grows X scale to
    /// 1 over 1 s.
    /// </summary>
    void PackSelectEffect(bool isActive)
    {
        if (isActive)
        {
            packSelectEffect.transform.localScale = new Vector3( 0,1,1);
            packSelectEffect.gameObject.SetActive(true);
            packSelectEffect.DOKill();
            packSelectEffect.DOScaleX(0, 0);
            for (int i = 0; i < 4; i++)
            {
                
                Image tmpImg = packSelectEffect.GetChild(i).GetComponent<Image>();
                tmpImg.DOKill();
                tmpImg.color = VarList.mainColor2[M_GameManager.Instance.nowPackIndex];
                tmpImg.DOFade(0.15f, 0);
            }
            packSelectEffect.DOScaleX(1, 1);
        }
        else
        {
            packSelectEffect.DOKill();
 
            for (int i = 0; i < 4; i++)
            {
                Image tmpImg = packSelectEffect.GetChild(i).GetComponent<Image>();
                tmpImg.DOKill();
                // All four fades last 0.6 s, so deactivating the effect in the fourth fade's
                // callback waits for the whole fade.
                if (i == 3)
                {
                    
                    tmpImg.DOFade(0 , 0.6f).OnComplete(delegate() {
                        packSelectEffect.gameObject.SetActive(false);
                    });
                }
                else
                {
                    
                    tmpImg.DOFade(0, 0.6f);
                }
            }
        }
    }
    /// <summary>
    /// Calls OnInitStageButtons two frames after being started, after the synchronous setup of the
    /// step change that started it.
    /// </summary>
    public IEnumerator StageScrollScript()
    {
        yield return null;
        yield return null;
        stageScrollScript.OnInitStageButtons(M_GameManager.Instance.nowPackIndex);

    }
    public void OnChangeTitleStepStage()
    {
        ChangeTitleStep(1);
    }
    public void ClickTitleStepBack()
    {
        M_SoundManager.Instance.click.Play();
        ChangeTitleStep(2);
    }
    /// <summary>
    /// Fades the overlay to full alpha over 0.1 s and only then requests the main scene, so the
    /// scene switch happens behind the overlay.
    /// </summary>
    void OnChangeInGameScence()
    {
        fadeImage.gameObject.SetActive(true);
        fadeImage.DOFade(1, 0.1f).OnComplete(delegate ()
        {


            M_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, (int)EnumList.ScenceIndex.SCENE_INDEX_MAIN);



        });
    }

    /// <summary>
    /// Callers pass both enum casts and the literals 1 and 2. Cases 1 and 2 stop any running
    /// ChangeStepTo before starting a new one.
    /// </summary>
    public void ChangeTitleStep(int nowTitleStep)
    {

        switch (nowTitleStep)
        {
            case (int)EnumList.TiTleState.TITLE_STATE_0:

                M_EventManager.Instance.PostNotification(EVENT_TYPE.INACTIVE_STAGE_BUTTOM, this);
                titleStep1Basic.transform.DOKill();
                // Both pack panels are reset to the right pivot before sliding to the center over
                // 0.8 s, so they enter from the right even after earlier moves.
                titleStep1Basic.transform.position = new Vector3(rightPanelPivot.x, titleStep1BasicFirstPos.y, rightPanelPivot.z);
                titleStep1Basic.transform.gameObject.SetActive(true);
                titleStep1Basic.transform.DOMoveX(centerPanelPivot.x, 0.8f).SetEase(Ease.OutBack);

                titleStep1.transform.DOKill();
                titleStep1.transform.position = rightPanelPivot;
                titleStep1.transform.gameObject.SetActive(true);
                titleStep1.transform.DOMoveX(centerPanelPivot.x, 0.8f).SetEase(Ease.OutBack).OnComplete(delegate ()
                {
                    emptyPanel.SetActive(false);
                });

                // Sends step 0 past the left pivot by a fifth of the center-to-left distance. With
                // center x 0 and left x -10, the target is -10 - (0 - -10) * 0.2 = -12.
                titleStep0.transform.DOMoveX(leftPanelPivot.x - (centerPanelPivot.x - leftPanelPivot.x) * 0.2f, 1f).SetEase(Ease.OutBack).OnComplete(delegate ()
                {
                    titleStep0.gameObject.SetActive(false);
                });
                M_EventManager.Instance.PostNotification(EVENT_TYPE.MOVE_PACK_LIST_BAR, this, true);
                M_GameManager.Instance.nowTitleIndex = 1;
                titleStoreButton.SetActive(true);
                titleStoreButton.transform.DOScale(1, 0.2f).SetEase(Ease.OutBack);
               
                CheckNewPack();






                break;
            case (int)EnumList.TiTleState.TITLE_STATE_1:
                StageStepBackPanel.SetActive(true);
                if(stepCor != null)
                {
                    StopCoroutine(stepCor);
                }
                stepCor = StartCoroutine(ChangeStepTo(1));


                break;
            case (int)EnumList.TiTleState.TITLE_STATE_2:
                M_EventManager.Instance.PostNotification(EVENT_TYPE.STAGE_GOLD_PARTICLE_INACTIVE, this, true);
                StageStepBackPanel.SetActive(false);
                if (stepCor != null)
                {
                    StopCoroutine(stepCor);
                }
                stepCor = StartCoroutine(ChangeStepTo(2));
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Restores the view after the scene loads. State 1 repeats the TITLE_STATE_0 transition with
    /// 0.3 s slides; state 2 goes directly to stage selection with the camera focused on the
    /// current pack.
    /// </summary>
    public void InitTitleViewInStart(int titleState)
    {
        switch (titleState)
        {
            case (int)EnumList.TiTleState.TITLE_STATE_0:
                emptyPanel.SetActive(true);
                titleStepBack.SetActive(false);
                firstStepPanel.SetActive(true);
                M_GameManager.Instance.nowTitleIndex = 0;
                break;
            case (int)EnumList.TiTleState.TITLE_STATE_1:
                ActiveButton3(true);

                titleStoreButton.SetActive(true);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_PACK_TO_PACK_SCROLL, this, M_GameManager.Instance.nowPackIndex);
                titleStoreButton.transform.DOScale(1, 0.2f).SetEase(Ease.OutBack);
                titleStepBack.SetActive(false);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.INACTIVE_STAGE_BUTTOM, this);
                titleStep1Basic.transform.DOKill();
                titleStep1Basic.transform.position = new Vector3(rightPanelPivot.x, titleStep1BasicFirstPos.y, rightPanelPivot.z);
                titleStep1Basic.transform.gameObject.SetActive(true);
                titleStep1Basic.transform.DOMoveX(centerPanelPivot.x, 0.3f).SetEase(Ease.OutBack);

                titleStep1.transform.DOKill();
                titleStep1.transform.position = rightPanelPivot;
                titleStep1.transform.gameObject.SetActive(true);
                titleStep1.transform.DOMoveX(centerPanelPivot.x, 0.3f).SetEase(Ease.OutBack);

                titleStep0.transform.DOMoveX(leftPanelPivot.x - (centerPanelPivot.x - leftPanelPivot.x) * 0.2f, 1f).SetEase(Ease.OutBack).OnComplete(delegate ()
                {
                    titleStep0.gameObject.SetActive(false);
                });
                M_EventManager.Instance.PostNotification(EVENT_TYPE.MOVE_PACK_LIST_BAR, this, true);
                M_GameManager.Instance.nowTitleIndex = 1;
                PackSelectEffect(false);
                CheckNewPack();
                break;
            case (int)EnumList.TiTleState.TITLE_STATE_2:
                StageStepBackPanel.SetActive(true);
                titleStoreButton.SetActive(true);
                titleStoreButton.transform.DOScale(1, 0.2f).SetEase(Ease.OutBack);
                StartCoroutine(InitChangeScenceStage());
                
                OnTitleCameraFocusTrue(M_GameManager.Instance.nowPackIndex);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Mirrors ChangeStepTo case 1, but places both pack panels at the center pivot at once. Only
    /// the vertical moves into the stage-select positions are animated, after a 0.04 s wait.
    /// </summary>
    public IEnumerator InitChangeScenceStage()
    {
        yield return null;

        titleStep1.gameObject.SetActive(true);
        titleStep1.transform.position = centerPanelPivot;
        titleStep1Basic.gameObject.SetActive(true);
        titleStep1Basic.transform.position = centerPanelPivot;
        titleStep0.gameObject.SetActive(false);
        PackSelectEffect(true);
        InitStageInfo();
        titleStepBack.transform.localScale = Vector3.zero;
        titleStepBack.SetActive(true);
        titleStepBack.transform.DOScale(1, 0.2f).SetEase(Ease.OutBack);
        stageSelectBackImage.color = VarList.stageSelectBackColor[M_GameManager.Instance.nowPackIndex];
        backButtonBackImage.color = Color.black;
        backButtonImage.color = VarList.mainColor2[M_GameManager.Instance.nowPackIndex];
        backButtonIcon.color = VarList.textColor[M_GameManager.Instance.nowPackIndex];

        M_EventManager.Instance.PostNotification(EVENT_TYPE.INACTIVE_STAGE_BUTTOM, this, M_GameManager.Instance.nowPackIndex);

        M_EventManager.Instance.PostNotification(EVENT_TYPE.TITLE_CAMERA_FOCUS_TRUE, this, M_GameManager.Instance.nowPackIndex);

        StartCoroutine(StageScrollScript());
        M_EventManager.Instance.PostNotification(EVENT_TYPE.INIT_STAGE_BUTTONS, this, M_GameManager.Instance.nowPackIndex);
        M_GameManager.Instance.nowTitleIndex = 2;

        yield return new WaitForSeconds(0.04f);

        titleStep1Basic.DOKill();
        stageScroll.DOKill();
        titleStep1Basic.DOMoveY(titleStep1BasicAfterPos.y, 0.8f).SetEase(Ease.OutBack);
        stageScroll.DOMoveY(stageScrollAfterPos.y, 0.8f).SetEase(Ease.OutExpo);

        StageStepBackPanel.SetActive(true);
    }
    /// <summary>
    /// While isFirst is true, going back is refused with a lock sound, keeping the tutorial on the
    /// stage screen.
    /// </summary>
    public void ClickBackStep()
    {
        if (!isFirst)
        {
            OnTitleCameraFocusFalse();
            M_SoundManager.Instance.close.Play();
            ChangeTitleStep(2);
        }
        else
        {
            M_SoundManager.Instance.lockBlock.Play();
        }
    }
    public void ClickGoEdit()
    {
        M_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, (int)EnumList.ScenceIndex.SCENE_INDEX_EDIT);
    }
    /// <summary>
    /// Blocks input with emptyPanel during the slide; ChangeTitleStep deactivates it when
    /// titleStep1 reaches the center.
    /// </summary>
    public void TouchToStart()
    {
        emptyPanel.SetActive(true);
        ActiveButton3(true);
        
        StageStepBackPanel.SetActive(false);
        titleStep2.gameObject.SetActive(true);
        M_SoundManager.Instance.click.Play();
        ChangeTitleStep((int)EnumList.TiTleState.TITLE_STATE_0);

        if (isFirst)
        {
            TutorialStart();
        }
    }
    void TutorialStart()
    {
        StartCoroutine(TutorialStartCor());
    }
    /// <summary>
    /// Waits 0.8 s, the length of the slide started by TouchToStart, before placing the first hand
    /// relative to packGroup1.
    /// </summary>
    public IEnumerator TutorialStartCor()
    {
        yield return new WaitForSeconds(0.8f);
        tutorialHand1.transform.position = packGroup1.position + new Vector3(-0.2f, 1, 0);
        tutorialGuidePanel.SetActive(true);
        tutorialHand1.SetActive(true);
    }
    public void ClickTutorial1()
    {
        StartCoroutine(ClickTutorial1Cor());
    }
    /// <summary>
    /// Opens pack 1 through the same events a normal pack click would post. After 1 s, once the
    /// stage select step has moved in, the second hand is placed on the first stage button.
    /// </summary>
    public IEnumerator ClickTutorial1Cor()
    {
        tutorialHand1.SetActive(false);

        M_SoundManager.Instance.packSelect.Play();
        M_GameManager.Instance.nowPackIndex = 1;
        M_EventManager.Instance.PostNotification(EVENT_TYPE.INIT_STAGE_BUTTONS, this, 1);
        M_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_TITLE_STEP_STAGE, this);
        M_EventManager.Instance.PostNotification(EVENT_TYPE.TITLE_CAMERA_FOCUS_TRUE, this, 1);
        yield return new WaitForSeconds(1f);
        tutorialHand2.transform.position = stageButton1.transform.position;
        tutorialHand2.SetActive(true);
    }
    /// <summary>
    /// Starts stage 1 by posting CHANGE_IN_GAME_SCENCE, which this class handles with the fade-out
    /// in OnChangeInGameScence.
    /// </summary>
    public void ClickTutorial2()
    {
      
        M_SoundManager.Instance.click.Play();
        M_GameManager.Instance.nowStageIndex = 1;
        M_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_IN_GAME_SCENCE, this);
    }
   
    /// <summary>
    /// A true argument toggles the exit popup through ActiveGameExitControl, which closes it when
    /// shown; false quits the application.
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
    void Update()
    {
        // Escape, which Unity also reports for the Android back button, toggles the exit popup.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ActiveGameExitControl();
        }
    }

    /// <summary>
    /// Pack 1 uses its own list panel and hides road30 and the five nonePack1 objects; every other
    /// pack shows them instead. The progress text joins the best stage with the pack's stage count:
    /// a best of 7 in a 30-stage pack reads "7 / 30".
    /// </summary>
    void InitStageInfo()
    {
        int tmpPackIndex = M_GameManager.Instance.nowPackIndex;
        if(tmpPackIndex != 1)
        {
            listCirclePanel.SetActive(true);
            listCirclePanelPack1.SetActive(false);
            road30.SetActive(true);
            for (int i = 0; i < 5; i++)
            {
                nonePack1[i].SetActive(true);
            }

        }
        else
        {
            listCirclePanel.SetActive(false);
            listCirclePanelPack1.SetActive(true);
            road30.SetActive(false);
            for (int i = 0; i < 5; i++)
            {
                nonePack1[i].SetActive(false);
            }

        }


        packStageProgressFrontImage.color = VarList.pointColor1[tmpPackIndex];
        packStageProgressBackImage.color = VarList.pointColor2[tmpPackIndex];
        backColor.DOColor(VarList.mainColor3[tmpPackIndex], 0.2f);
        packNameBarImage.color = VarList.pointColor1[tmpPackIndex];
        packButtonNameText.text = M_DataManager.Instance.dbUser.packInfo[tmpPackIndex-1].packName;
        packStageProgressText.text = M_DataManager.Instance.GetBestStage(tmpPackIndex).ToString()  + " / " + M_DataManager.Instance.dbUser.packInfo[tmpPackIndex-1].stageCount;

        // In the edit build the stage count comes from the .json files in the pack's documents
        // folder, created first so GetFiles has a directory to read. Files a.json, b.json and
        // c.meta give 2. Otherwise it comes from the loaded packInfo.
        M_GameManager.Instance.allStageCount = 0;
        FileInfo[] files = new FileInfo[0];
        O_FileControl tmpControl = new O_FileControl();
        if (M_GameManager.Instance.isEditVer)
        {
            tmpControl.CreateDir("Pack" + M_GameManager.Instance.nowPackIndex);
            files = new DirectoryInfo(tmpControl.PathForDocuments() + "/" + "Pack" + M_GameManager.Instance.nowPackIndex).GetFiles();
            int size = files.Length;
            for (int i = 0; i < size; i++)
            {
                if (files[i].Extension.Equals(".json"))
                {

                    M_GameManager.Instance.allStageCount++;
                }
            }
        }
        else
        {
            M_GameManager.Instance.allStageCount = packInfo[M_GameManager.Instance.nowPackIndex - 1].stageCount;
        }

    }

    /// <summary>
    /// The last entry in the JSON gets no button: six entries give packCount 5, five buttons and
    /// allPackCount 5. packSelectPanel needs at least packCount children, each with its button
    /// script on its first child.
    /// </summary>
    void InitPackInfo()
    {
     
        TextAsset packConfigJson1 = Resources.Load("PackInfo/packInfo") as TextAsset;
        packInfo = JsonHelper.FromJson<PackInfo>(packConfigJson1.text);
        M_DataManager.Instance.dbUser.packInfo = packInfo;
        int packCount = packInfo.Length - 1;

        M_GameManager.Instance.allPackCount = packCount;

        for (int i = 0; i < packCount; i++)
        {


            packGroupObject = packSelectPanel.GetChild(i).gameObject;
            packGroupTransList.Add(packGroupObject.transform);
            O_PackSelectButton packSelectButton = packGroupObject.transform.GetChild(0).GetComponent<O_PackSelectButton>();

            if (packSelectButton != null)
            {

                packSelectButton.thisPack = i + 1;
            }

            // A GetPackGain value of -1 puts the button in its false state; any other value puts
            // it in its true state.
            if (M_DataManager.Instance.GetPackGain(packInfo[i].packIndex) != -1 && packSelectButton != null)
            {
                packSelectButton.InitButton(true);


            }
            else if (packSelectButton != null)
            {
                packSelectButton.InitButton(false);
            }


        }
    }

    public void ClickPackScrollControl(bool isNext)
    {

    }
    
    public void OnVideoReward()
    {

        // Restores normal time after a rewarded video.
        Time.timeScale = 1.0f;
    }


    public void ClickStart()
    {
        M_SoundManager.Instance.click.Play();
        M_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, (int)EnumList.ScenceIndex.SCENE_INDEX_MAIN);
    }
   

     
    public IEnumerator ActiveControlLoading()
    {


        yield return new WaitForSeconds(10.0f);

    }

    
    /// <summary>
    /// The click handlers down to ClickAchievement play the click sound and hand the request to
    /// M_ThirdPartyManager.
    /// </summary>
    public void ClickPurchaseItem(string param)
    {
        M_SoundManager.Instance.click.Play();
        M_ThirdPartyManager.Instance.PurchaseItem(param);
    }
    public void ClickBuyPack()
    {

        M_SoundManager.Instance.click.Play();
        // The product id is the fixed prefix followed by nowBuyPack, so buying pack 3 appends 3.
        M_ThirdPartyManager.Instance.PurchaseItem("linkisland_pack"+M_GameManager.Instance.nowBuyPack);
    }
    public void ClickBuyNoAds()
    {

        M_SoundManager.Instance.click.Play();
        M_ThirdPartyManager.Instance.PurchaseItem("linkisland_noads");
    }
    public void ClickRestore()
    {

        M_SoundManager.Instance.click.Play();
        M_ThirdPartyManager.Instance.RestoreItem();
    }
    public void ClickRate()
    {

        M_SoundManager.Instance.click.Play();
        M_ThirdPartyManager.Instance.ClickRate();
    }
    public void ClickFacebook()
    {

        M_SoundManager.Instance.click.Play();
        M_ThirdPartyManager.Instance.ClickFacebook();
    }
    public void ClickUtube()
    {

        M_SoundManager.Instance.click.Play();
        M_ThirdPartyManager.Instance.ClickUtube();
    }
    public void ClickMoreGames()
    {

        M_SoundManager.Instance.click.Play();
        M_ThirdPartyManager.Instance.ClickMoreGame();
    }
    public void ClickLeaderboard()
    {

        M_SoundManager.Instance.click.Play();
        M_ThirdPartyManager.Instance.ShowLeaderBoard();
    }
    public void ClickAchievement()
    {

        M_SoundManager.Instance.click.Play();
        M_ThirdPartyManager.Instance.ShowAchievement();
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
}

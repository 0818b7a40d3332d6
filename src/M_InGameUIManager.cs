/*
 * Runs the HUD and popups for one stage. It colors the interface for the current pack, shows the
 * remaining moves or seconds, fills a progress gauge as colors are solved, and after a clear
 * counts the leftover limit into that gauge to choose a tier of 1 to 3. Start registers for events
 * through InitEventListener, and OnEvent sends each event to a private handler. Order matters:
 * SET_STAGE_GAME_MODE must arrive before SET_STAGE_LIMIT_VALUE, and GAME_CLEAR_IMMEDIATE saves
 * progress and fills the tmp fields that the later GAME_CLEAR animation reads. The pause, store,
 * reward-ad and exit popups set M_GameManager.isPause and Time.timeScale, so their tweens use
 * SetUpdate(true) or real-time waits to keep moving while time is frozen.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NorvelixLibrary;
using EventList = NorvelixLibrary.EventList;
using UnityEngine;
using UnityEngine.UI;

public class M_InGameUIManager : MonoBehaviour,
    IEventListener
{
    /// <summary>
    /// Graphics for the timer intro played by ShowTime. showTimer is the clock that later sits
    /// beside the limit text, and showTimer1 to showTimer4 are the parts around it.
    /// </summary>
    public Image showTimerPanel;
    public Transform showTimer;
    public Transform showTimer1;
    public Transform showTimer2;
    public Transform showTimer3;
    public Transform showTimer4;

    public Image rewardConfirmPanel;
    public Transform rewardConfirmPopUp;

    public GameObject clearParticle;
    public Image clearParticlePanel;

    /// <summary>
    /// ClickRewardAd hides every object in the first array and shows every object in the second
    /// when the game-over reward ad is requested.
    /// </summary>
    public GameObject[] beforeRewardAdAciveObject;
    public GameObject[] afterRewardAdAciveObject;

    public Image clearPopUpMedalImage;
    /// <summary>
    /// Indexed with nowTier - 1 in ActiveGameClearControl, so it needs one entry for each of tiers
    /// 1, 2 and 3.
    /// </summary>
    public GameObject[] medalObject;
    public Sprite[] tierMedalSprite;

    public Image movePanelTypeImage;

    /// <summary>
    /// Set to true by ClickHintObjectRewardAdYes and never cleared in this class. While it is true,
    /// TimeCount does not pop up the hint object.
    /// </summary>
    private bool isShowReward;

    public GameObject hintObject;

    #region Deliver
    public Text movePanelMoveText;
    public Text movePanelBestText;

    public Text limitValueText;
    public Text bestCountText;

    public Image movePanelLine;
    public Image movePanelBackImage;
    public Image hintPanelBackImage;
    public Image infoPanelBackImage;
    #endregion

    #region Deliver
    public Image inGameStageButtonImage;
    public Image inGameStageButtonBack;
    public Image inGameStageButtonIcon;

    public Image inGamePauseButtonImage;
    public Image inGamePauseButtonBack;
    public Image inGamePauseButtonIcon;

    public Image inGameHintButtonImage;
    public Image inGameHintButtonIcon;

    public Image inGameHintCountFrontImage;

    public Text planetNameText;

    public Image inGameStageNameBackImage;

    public Image inGameGaugeFrontImage;

    public Transform clearPopUp;
    public Transform clearPopUpCloseTrans;
    /// <summary>
    /// Captured in Start from clearPopUp and clearPopUpCloseTrans. ActiveGameClearControl slides
    /// the popup between these two Y values.
    /// </summary>
    private Vector3 clearPopUpFirstPos;
    private Vector3 clearPopUpClosePos;

    public Image clearPopUpBack;
    public Image clearPopUpBackTop;

    public O_BadgeScaleChange clearPopUpBackTopScale;

    public Text clearPopUpStageText;

    public Image clearStageButtonImage;
    public Image clearStageButtonBack;
    public Image clearStageButtonIcon;

    public Image clearNextButtonImage;
    public Image clearNextButtonBack;
    public Image clearNextButtonIcon;

    public Image clearCloseButtonImage;
    public Image clearCloseButtonBack;
    public Image clearCloseButtonIcon;

    public Image clearRetryButtonImage;
    public Image clearRetryButtonBack;
    public Image clearRetryButtonIcon;

    public Image overStageButtonImage;
    public Image overStageButtonBack;
    public Image overStageButtonIcon;

    public Image overRetryButtonImage;
    public Image overRetryButtonBack;
    public Image overRetryButtonIcon;

    public Image overStageNameBack;
    public Text overStageNameText;

    public Image overPopUpBack;

    public Image clearStageButtonImageComple;
    public Image clearStageButtonBackComple;
    public Image clearStageButtonIconComple;

    public Image clearRetryButtonImageComple;
    public Image clearRetryButtonBackComple;
    public Image clearRetryButtonIconComple;

    public Image inGameHintCountImage;
    public Text inGameHintCountText;

    public GameObject storePanel;
    public Image storePanelBackImage;
    public Transform storePanelPopUp;

    public Image overRewardButtonBackImage;
    public Image overRewardButtonImage;
    public Image overRewardButtonIcon;
    public Text overRewardHintText;

    public Transform clearTier1TextTrans;
    public Transform clearTier2TextTrans;
    public Transform clearTier3TextTrans;

    public Transform gameOverTextTrans;

    /// <summary>
    /// Holds "NEW" or "UPDATE", chosen in Start from dbUser.isNewUser. It is appended to the
    /// category of every analytics event sent here.
    /// </summary>
    private string newOrUpdateStrig;

    /// <summary>
    /// Ends of the gauge in world space. SetMedalIconPos places the medal icons and effects along
    /// the segment between them.
    /// </summary>
    public Transform gaugeEmptyPos;
    public Transform gaugeFullPos;
    public Transform bronzeIcon;
    public Transform silverIcon;
    public Transform goldIcon;
    public Transform silverIconEffect;
    public Transform goldIconEffect;
    public Image gaugeFront;

    /// <summary>
    /// Number of colors in the stage, used as the divisor when the solved count is turned into a
    /// gauge fill.
    /// </summary>
    private int stageColorCount;
    /// <summary>
    /// Set by OnSetStageLimitValue. "given" is the allowance the player starts with and "golden" is
    /// the part of it that must be left unused to reach tier 3. Only the pair that matches
    /// nowGameMode is filled.
    /// </summary>
    private int givenMove;
    private int goldenMove;
    private float givenTime;
    private float goldenTime;
    /// <summary>
    /// Chosen by SET_STAGE_GAME_MODE. It selects the branch in the limit, warning, gauge and tier
    /// code.
    /// </summary>
    private EnumList.GameMode nowGameMode;
    /// <summary>
    /// 0 while the clear gauge is counting, then 1, 2 or 3 once GaugeUpClearIn* and SetGrade
    /// finish. GameClear and ActiveGameClearControl read it.
    /// </summary>
    private int nowTier;

    public O_GameFlow gameFlow;

    /// <summary>
    /// moveCount is raised by CheckLimitValue on each touch in move mode. spendTime is raised once
    /// per second by StartTimer in time mode.
    /// </summary>
    private int moveCount;
    private int spendTime;

    public O_ButtonText restartButton;
    public O_ButtonText homeButton;

    public Image achievementButtonImage;
    public Image creditButtonImage;
    public Text achievementButtonText;
    public Text creditButtonText;

    public void ClickCloseStorePanel()
    {
        ActiveCotrolStorePanel(false);
    }

    /// <summary>
    /// Shows the tier caption under param. Each child Text gets the pack's text color and scales up
    /// in 0.05 s, and the children start 0.1 s apart.
    /// </summary>
    public IEnumerator ClearTierText(Transform param)
    {
        param.gameObject.SetActive(true);

        M_GameManager manager = M_GameManager.Instance;
        for (int i = 0; i < param.GetChildCount(); i++)
        {
            param.GetChild(i).GetComponent<Text>().color = VarList.textColor[manager.nowPackIndex];
            param.GetChild(i).DOScale(1f, 0.05f).OnComplete(() =>
            {
                param.GetChild(i).DOPunchScale(Vector3.one * 0.2f, 0.05f, 1);

            });
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Same staggered reveal as ClearTierText, but with 0.15 s scale and punch tweens for the
    /// game-over caption.
    /// </summary>
    public IEnumerator GameOverText(Transform param)
    {
        param.gameObject.SetActive(true);

        M_GameManager manager = M_GameManager.Instance;
        for (int i = 0; i < param.GetChildCount(); i++)
        {
            param.GetChild(i).GetComponent<Text>().color = VarList.textColor[manager.nowPackIndex];
            // Each iteration takes its own copy of the child, so the OnComplete punch acts on the
            // Text that has just scaled up.
            Transform tmp = param.GetChild(i);
            param.GetChild(i).DOScale(1f, 0.15f).OnComplete(() =>
            {
                tmp.DOPunchScale(Vector3.one * 0.2f, 0.15f, 1);
            });
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Opens or closes the confirm popup for watching an ad to get a hint. Opening freezes game
    /// time and closing restores it.
    /// </summary>
    public void ActiveCotrolRewardAdPanel(bool isActive)
    {
        if (isActive)
        {
            M_GameManager.Instance.isPause = true;
            // The old tween is killed and the alpha is set to 0 at once, so a reopen always fades
            // in from transparent even if a close fade is still running.
            rewardConfirmPanel.DOKill();
            rewardConfirmPanel.DOFade(0f, 0f).SetUpdate(true);
            M_SoundManager.Instance.click.Play();
            rewardConfirmPanel.gameObject.SetActive(true);
            rewardConfirmPanel.DOFade(0.7f, 0.5f).SetUpdate(true);
            rewardConfirmPopUp.DOKill();
            rewardConfirmPopUp.DOScale(1f, 0.5f).SetUpdate(true).SetEase(Ease.OutBack);
            // Time is frozen last. The open tweens above use SetUpdate(true), so they still play
            // at time scale 0.
            Time.timeScale = 0f;
        }
        else
        {
            M_GameManager.Instance.isPause = false;
            M_SoundManager.Instance.close.Play();
            rewardConfirmPopUp.DOScale(0f, 0.3f).SetUpdate(true).SetEase(Ease.InBack);
            rewardConfirmPanel.DOFade(0f, 0.3f).SetUpdate(true).OnComplete(() =>
            {
                rewardConfirmPanel.gameObject.SetActive(false);
            });
            // Time scale goes back to 1 straight away. The 0.3 s close fade runs on, and its
            // OnComplete then deactivates the panel.
            Time.timeScale = 1f;
        }
    }

    public void ActiveCotrolStorePanel(bool isActive)
    {
        if (isActive)
        {
            // The owned-hint count is refreshed on every open. OnUpdateDbHintCountApply also
            // rewrites it when the stored count changes.
            haveHintCount.text = "You have now " + M_DataManager.Instance.dbUser.remainHint + " hint.";

            M_SoundManager.Instance.click.Play();
            storePanel.SetActive(true);
            storePanelBackImage.DOKill();
            storePanelBackImage.DOFade(0f, 0f).SetUpdate(true);
            storePanelBackImage.DOFade(0.7f, 0.5f).SetUpdate(true);
            storePanelPopUp.DOKill();
            storePanelPopUp.DOScale(1f, 0.5f).SetUpdate(true).SetEase(Ease.OutBack);
            M_GameManager.Instance.isPause = true;
            Time.timeScale = 0f;
        }
        else
        {
            M_SoundManager.Instance.close.Play();
            storePanelPopUp.DOScale(0f, 0.3f).SetUpdate(true).SetEase(Ease.InBack);
            // The fade is a single loop, so OnStepComplete and OnComplete both fire when it ends:
            // the pause flag clears and the panel hides at the same moment.
            storePanelBackImage.DOFade(0f, 0.3f).SetUpdate(true).OnComplete(() =>
            {
                storePanel.SetActive(false);
            }).OnStepComplete(()=>
            {
                M_GameManager.Instance.isPause = false;
            });
            Time.timeScale = 1f;
        }
    }

    /// <summary>
    /// Passes the item identifier from the button unchanged to the purchase call.
    /// </summary>
    public void ClickPurchaseItem(string param)
    {
        M_ThirdPartyManager.Instance.PurchaseItem(param);
    }

    /// <summary>
    /// Intro for a time-limited stage, about 1.9 s long: the clock pops in, bounces twice while its
    /// parts shake, then shrinks and flies to movePanelTypeImage. Only then does the countdown
    /// start.
    /// </summary>
    public IEnumerator ShowTime()
    {
        // Alpha is set to 0 before the panel is activated, so it fades in from transparent.
        showTimerPanel.DOFade(0f, 0f);
        showTimerPanel.gameObject.SetActive(true);

        showTimer1.DOScale(1f, 0.1f);
        showTimer2.DOScale(1f, 0.1f);
        // The last two parts scale to x = -1 and so appear mirrored horizontally.
        showTimer3.DOScale(new Vector3(-1f, 1f, 1f), 0.1f);
        showTimer4.DOScale(new Vector3(-1f, 1f, 1f), 0.1f);
        showTimer.DOScale(1f, 0.1f);
        showTimerPanel.DOFade(0.8f, 0.1f);
        yield return new WaitForSeconds(0.1f);

        M_SoundManager.Instance.showTimerFirst.Play();
        showTimer.DOPunchPosition(Vector3.up * 100f, 0.5f, 1, 1f).SetEase(Ease.OutBack);
        showTimer.DOPunchRotation(new Vector3(0, 0, 20f), 0.5f, 30, 1f);

        showTimer1.DOPunchRotation(new Vector3(0, 0, 10f), 1f, 30, 1f).SetEase(Ease.Linear);
        showTimer2.DOPunchRotation(new Vector3(0, 0, 10f), 1f, 30, 1f).SetEase(Ease.Linear);
        showTimer3.DOPunchRotation(new Vector3(0, 0, 10f), 1f, 30, 1f).SetEase(Ease.Linear);
        showTimer4.DOPunchRotation(new Vector3(0, 0, 10f), 1f, 30, 1f).SetEase(Ease.Linear);
        showTimer1.DOShakePosition(1f, 15f, 10, 90, true);
        showTimer2.DOShakePosition(1f, 15f, 10, 90, true);
        showTimer3.DOShakePosition(1f, 15f, 10, 90, true);
        showTimer4.DOShakePosition(1f, 15f, 10, 90, true);

        showTimer1.DOPunchScale(Vector3.one * 0.2f, 1f, 10, 1).SetEase(Ease.Linear);
        showTimer2.DOPunchScale(Vector3.one * 0.2f, 1f, 10, 1).SetEase(Ease.Linear);
        showTimer3.DOPunchScale(Vector3.one * 0.2f, 1f, 10, 1).SetEase(Ease.Linear);
        showTimer4.DOPunchScale(Vector3.one * 0.2f, 1f, 10, 1).SetEase(Ease.Linear);

        yield return new WaitForSeconds(0.5f);

        showTimer.DOPunchPosition(Vector3.up * 100f, 0.5f, 1, 1f).SetEase(Ease.OutBack);
        showTimer.DOPunchRotation(new Vector3(0, 0, 20f), 0.5f, 30, 1f);

        yield return new WaitForSeconds(0.5f);

        showTimer1.DOScale(0f, 0.3f);
        showTimer2.DOScale(0f, 0.3f);
        showTimer3.DOScale(0f, 0.3f);
        showTimer4.DOScale(0f, 0.3f);
        showTimer.DOPunchScale(Vector3.one * 0.3f, 0.3f, 1);

        yield return new WaitForSeconds(0.3f);
        // Shrinks to 0.15, the same scale ReturnWarning uses to reset showTimer, so the clock ends
        // at its resting size next to the limit text.
        showTimer.DOScale(0.15f, 0.5f);
        showTimer.transform.DOMove(movePanelTypeImage.transform.position, 0.5f).SetEase(Ease.InBack);
        showTimerPanel.DOFade(0, 0.5f);

        // The move sound plays 0.1 s into the 0.5 s flight, and the remaining 0.4 s wait lets the
        // fade finish before the panel is deactivated.
        yield return new WaitForSeconds(0.1f);
        M_SoundManager.Instance.timerMove.Play();
        yield return new WaitForSeconds(0.4f);

        showTimerPanel.gameObject.SetActive(false);

        // OnSetStageGameMode paused the game before this intro. Unpausing and starting StartTimer
        // here means no seconds are counted during the animation.
        M_GameManager.Instance.isPause = false;
        StartCoroutine(StartTimer());
    }

    /// <summary>
    /// Colors every HUD and popup element for the current pack. The VarList color arrays are
    /// indexed with nowPackIndex directly, while packInfo elsewhere uses nowPackIndex - 1, so each
    /// color array needs an entry at the highest pack index.
    /// </summary>
    private void InitPackColor()
    {
        M_GameManager manager = M_GameManager.Instance;

        #region 딜리버
        infoPanelBackImage.color = VarList.inGameButtonColor1[manager.nowPackIndex];
        hintPanelBackImage.color = VarList.inGameButtonColor1[manager.nowPackIndex];

        movePanelLine.color = VarList.mainColor2[manager.nowPackIndex];

        movePanelBackImage.color = VarList.infoCountPanelColor[manager.nowPackIndex];

        movePanelMoveText.color = VarList.infoPanelTextColor[manager.nowPackIndex];
        movePanelBestText.color = VarList.infoPanelTextColor[manager.nowPackIndex];

        limitValueText.color = VarList.moveTextColor[manager.nowPackIndex];
        bestCountText.color = VarList.bestTextColor[manager.nowPackIndex];
        #endregion

        #region Origin
        inGameStageButtonImage.color = VarList.inGameButtonColor1[manager.nowPackIndex];
        inGameStageButtonBack.color = VarList.inGameButtonColor2[manager.nowPackIndex];
        inGameStageButtonIcon.color = VarList.textColor[manager.nowPackIndex];

        inGamePauseButtonImage.color = VarList.inGameButtonColor1[manager.nowPackIndex];
        inGamePauseButtonBack.color = VarList.inGameButtonColor2[manager.nowPackIndex];
        inGamePauseButtonIcon.color = VarList.textColor[manager.nowPackIndex];

        inGameHintButtonImage.color = VarList.pointColor1[manager.nowPackIndex];
        inGameHintButtonIcon.color = VarList.textColor[manager.nowPackIndex];

        inGameHintCountImage.color = VarList.inGameButtonColor1[manager.nowPackIndex];
        inGameHintCountFrontImage.color = VarList.hintCountBackColor[manager.nowPackIndex];
        inGameHintCountText.color = VarList.textColor[manager.nowPackIndex];

        planetNameText.color = VarList.textColor[manager.nowPackIndex];

        inGameStageNameBackImage.color = VarList.pointColor1[manager.nowPackIndex];

        inGameGaugeFrontImage.color = VarList.infoPanelTextColor[manager.nowPackIndex];

        clearPopUpBack.color = VarList.mainColor1[manager.nowPackIndex];
        clearPopUpBackTop.color = VarList.pointColor1[manager.nowPackIndex];
        clearPopUpStageText.color = VarList.textColor[manager.nowPackIndex];

        clearStageButtonImage.color = VarList.mainColor2[manager.nowPackIndex];
        clearStageButtonBack.color = VarList.mainColor3[manager.nowPackIndex];
        clearStageButtonIcon.color = VarList.textColor[manager.nowPackIndex];

        clearNextButtonImage.color = VarList.mainColor2[manager.nowPackIndex];
        clearNextButtonBack.color = VarList.mainColor3[manager.nowPackIndex];
        clearNextButtonIcon.color = VarList.pointColor1[manager.nowPackIndex];

        clearCloseButtonImage.color = VarList.mainColor2[manager.nowPackIndex];
        clearCloseButtonBack.color = VarList.mainColor1[manager.nowPackIndex];
        clearCloseButtonIcon.color = VarList.textColor[manager.nowPackIndex];

        clearRetryButtonImage.color = VarList.mainColor2[manager.nowPackIndex];
        clearRetryButtonBack.color = VarList.mainColor3[manager.nowPackIndex];
        clearRetryButtonIcon.color = VarList.textColor[manager.nowPackIndex];

        clearStageButtonImageComple.color = VarList.mainColor2[manager.nowPackIndex];
        clearStageButtonBackComple.color = VarList.mainColor3[manager.nowPackIndex];
        clearStageButtonIconComple.color = VarList.textColor[manager.nowPackIndex];

        clearRetryButtonImageComple.color = VarList.mainColor2[manager.nowPackIndex];
        clearRetryButtonBackComple.color = VarList.mainColor3[manager.nowPackIndex];
        clearRetryButtonIconComple.color = VarList.textColor[manager.nowPackIndex];

        restartButton.buttonImage.color = VarList.pointColor1[manager.nowPackIndex];
        restartButton.bottomImage.color = VarList.pointColor2[manager.nowPackIndex];
        restartButton.buttonText.color = VarList.textColor[manager.nowPackIndex];
        homeButton.buttonImage.color = VarList.pointColor1[manager.nowPackIndex];
        homeButton.bottomImage.color = VarList.pointColor2[manager.nowPackIndex];
        homeButton.buttonText.color = VarList.textColor[manager.nowPackIndex];

        achievementButtonImage.color = VarList.pointColor1[manager.nowPackIndex];
        creditButtonImage.color = VarList.pointColor1[manager.nowPackIndex];
        achievementButtonText.color = VarList.pointColor1[manager.nowPackIndex];
        creditButtonText.color = VarList.pointColor1[manager.nowPackIndex];

        overRewardHintText.color = VarList.pointColor1[manager.nowPackIndex];
        overRewardButtonImage.color = VarList.mainColor2[manager.nowPackIndex];
        overRewardButtonIcon.color = VarList.pointColor1[manager.nowPackIndex];
        overRewardButtonBackImage.color = VarList.pointColor1[manager.nowPackIndex];

    
        overStageButtonImage.color = VarList.mainColor2[manager.nowPackIndex];
        overStageButtonBack.color = VarList.mainColor3[manager.nowPackIndex];
        overStageButtonIcon.color = VarList.textColor[manager.nowPackIndex];

        overRetryButtonImage.color = VarList.mainColor2[manager.nowPackIndex];
        overRetryButtonBack.color = VarList.mainColor3[manager.nowPackIndex];
        overRetryButtonIcon.color = VarList.pointColor1[manager.nowPackIndex];

        overStageNameBack.color = VarList.pointColor1[manager.nowPackIndex];
        overStageNameText.color = VarList.textColor[manager.nowPackIndex];

        overPopUpBack.color = VarList.mainColor1[manager.nowPackIndex];

        #endregion
    }

    /// <summary>
    /// Each icon is placed at the fraction of the gauge where its tier begins. For example, a
    /// tier-2 position of 0.5 puts the silver icon and its effect halfway between the empty and
    /// full ends, matching the fill amount the gauge code compares against.
    /// </summary>
    private void SetMedalIconPos()
    {
        bronzeIcon.position = Vector3.Lerp(gaugeEmptyPos.position, gaugeFullPos.position, VarList.inGameGaugeTier1Pos);
        silverIcon.position = Vector3.Lerp(gaugeEmptyPos.position, gaugeFullPos.position, VarList.inGameGaugeTier2Pos);
        goldIcon.position = Vector3.Lerp(gaugeEmptyPos.position, gaugeFullPos.position, VarList.inGameGaugeTier3Pos);

        silverIconEffect.position = Vector3.Lerp(gaugeEmptyPos.position, gaugeFullPos.position, VarList.inGameGaugeTier2Pos);
        goldIconEffect.position = Vector3.Lerp(gaugeEmptyPos.position, gaugeFullPos.position, VarList.inGameGaugeTier3Pos);
    }

    /// <summary>
    /// Stores the color total used by UpdateGauseFrontBeforeClear. Until it arrives the divisor is
    /// 0.
    /// </summary>
    private void OnSetStageColorCount(int param)
    {
        stageColorCount = param;
    }

    private void OnUpdateStageSolveColorCount(int param)
    {
        UpdateGauseFrontBeforeClear(param);
    }

    /// <summary>
    /// Before a clear, the gauge only fills up to the clear mark. For example, 3 of 6 colors solved
    /// gives 0.5 × inGameGaugeClearPos.
    /// </summary>
    private void UpdateGauseFrontBeforeClear(int param)
    {
        // Any running fill tween is killed first, so quick successive solves aim at the newest
        // value instead of stacking tweens.
        gaugeFront.DOKill();
        float tmpValue = (float)param / (float)stageColorCount * VarList.inGameGaugeClearPos;
        gaugeFront.DOFillAmount(tmpValue, 0.1f).SetEase(Ease.OutExpo);
    }

    /// <summary>
    /// Plays the count-up that matches the stage mode and waits for it to finish. In any other mode
    /// nothing happens and nowTier is left unchanged.
    /// </summary>
    public IEnumerator UpdateGauseFrontAfterClear()
    {
        switch(nowGameMode)
        {
            case EnumList.GameMode.MOVE_LIMIT:
                yield return StartCoroutine(GaugeUpClearInMove());
                break;
            case EnumList.GameMode.TIME_LIMIT:
                yield return StartCoroutine(GaugeUpClearInTime());
                break;
        }
    }

    /// <summary>
    /// Rounds to two decimals. For example, 0.456 becomes Mathf.Round(45.6) = 46, which then
    /// becomes 0.46.
    /// </summary>
    private float MyRound(float param)
    {
        return Mathf.Round(param * 100f) * 0.01f;
    }

    /// <summary>
    /// Turns unused moves into gauge fill above the clear mark, one step per move, then counts the
    /// rest of the display to zero and grades the tier. The gauge range from inGameGaugeClearPos to
    /// 1 stands for fullValue unused moves, the amount needed for gold.
    /// </summary>
    public IEnumerator GaugeUpClearInMove()
    {
        // tmpMove is the moves left and fullValue is the allowance above the gold threshold. For
        // example, givenMove 30, goldenMove 20 and moveCount 8 give tmpMove 22 and fullValue 10.
        int tmpMove = givenMove - moveCount;
        int fullValue = givenMove - goldenMove;
        float duringTime = 0f;
        float gaugeUpAmout = 0f;
        float gaugeUpTime = 0f;
        nowTier = 0;
        int compareInt = 0;

        // With enough moves left, the gauge goes straight to gold. Using the example, 10 ≤ 22, so
        // each of 10 steps adds (1 - clearPos)/10 over tier3GaugeUpTime in total. The loop then
        // stops at compareInt 12, leaving 12 moves for the fast countdown below.
        if (fullValue <= tmpMove)
        {
            //골드티어로 바로가는 경우
            nowTier = 3;
            duringTime = VarList.tier3GaugeUpTime;
            gaugeUpTime = duringTime / fullValue;
            gaugeUpAmout = (1f - VarList.inGameGaugeClearPos) / fullValue;
            compareInt = tmpMove - fullValue;
        }
        else
        {
            // Otherwise, both the step size and the total time are scaled by ratio, so the total
            // fill is (1 - clearPos) × ratio². For example, 5 of 10 gives ratio 0.5, 5 steps of
            // 0.05 × (1 - clearPos), and a quarter of the range.
            float ratio = ((float)tmpMove / (float)fullValue);
            duringTime = VarList.tier3GaugeUpTime * ratio;
            gaugeUpTime = duringTime / tmpMove;
            gaugeUpAmout = (1f - VarList.inGameGaugeClearPos) * ratio / fullValue;
            compareInt = 0;
        }

        int tmpValue = tmpMove;
        // Counting starts from the current fill, which UpdateGauseFrontBeforeClear left at the
        // clear mark once every color was solved.
        float setFillAmount = gaugeFront.fillAmount;

        while(tmpValue > compareInt)
        {
            setFillAmount += gaugeUpAmout;
            M_SoundManager.Instance.addBonus.Play();
            tmpValue--;
            // The limit text counts down one by one as each step of fill is added.
            limitValueText.text = tmpValue.ToString();
            

            gaugeFront.DOFillAmount(setFillAmount, gaugeUpTime).SetEase(Ease.OutBack);

            // The silver effect turns on once the accumulated target reaches the tier-2 position.
            // It may be set active again on later steps, which has no further effect.
            if(VarList.inGameGaugeTier2Pos <= setFillAmount)
            {
                silverIconEffect.gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(gaugeUpTime);
        }

        // Only the straight-to-gold branch lights the gold effect.
        if (nowTier == 3)
        {
            goldIconEffect.gameObject.SetActive(true);
        }

        // Left-over moves count down in steps of an eighth, rounded down and at least 1. Example:
        // 20 left gives 10 steps of 2; 15 left gives 15 steps of 1. The clamp below stops the
        // display going negative.
        float tmpFloat = tmpValue / 8f;
        int tmpInt = 0;
        if (tmpFloat > 1f)
        {
            tmpInt = tmpValue / 8;
        }
        else
        {
            tmpInt = 1;
        }

        while(tmpValue > 0)
        {
            tmpValue -= tmpInt;

            if (tmpValue < 0)
            {
                tmpValue = 0;
            }

            M_SoundManager.Instance.addBonus.Play();
            limitValueText.text = tmpValue.ToString();
            yield return new WaitForSeconds(0.05f);
        }


        // The pause is longer after gold (1.5 s) than after the other tiers (0.6 s), before
        // control goes back to the caller.
        if (nowTier == 3)
        {
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            yield return new WaitForSeconds(0.6f);
        }

        // Sets nowTier from the final fill if gold was not already chosen.
        SetGrade();
    }

    /// <summary>
    /// Time-mode twin of GaugeUpClearInMove, using whole seconds left instead of moves. Both values
    /// are truncated: givenTime 45.7 with spendTime 10 gives tmpTime 35, and goldenTime 20.2 gives
    /// fullValue (int)25.5 = 25.
    /// </summary>
    public IEnumerator GaugeUpClearInTime()
    {
        int tmpTime = (int)givenTime - spendTime;
        int fullValue = (int)(givenTime - goldenTime);

        float duringTime = 0f;
        float gaugeUpAmout = 0f;
        float gaugeUpTime = 0f;
        nowTier = 0;
        int compareInt = 0;

        if (fullValue <= tmpTime)
        {
            //골드티어로 바로가는 경우
            nowTier = 3;
            duringTime = VarList.tier3GaugeUpTime;
            gaugeUpTime = duringTime / fullValue;
            gaugeUpAmout = (1f - VarList.inGameGaugeClearPos) / fullValue;
            compareInt = tmpTime - fullValue;
        }
        else
        {
            float ratio = ((float)tmpTime / (float)fullValue);
            duringTime = VarList.tier3GaugeUpTime * ratio;
            gaugeUpTime = duringTime / tmpTime;
            gaugeUpAmout = (1f - VarList.inGameGaugeClearPos) * ratio / fullValue;
            compareInt = 0;
        }

        int tmpValue = tmpTime;
        float setFillAmount = gaugeFront.fillAmount;

        while (tmpValue > compareInt)
        {
            setFillAmount += gaugeUpAmout;
            M_SoundManager.Instance.addBonus.Play();
            tmpValue--;
            limitValueText.text = tmpValue.ToString();


            gaugeFront.DOFillAmount(setFillAmount, gaugeUpTime).SetEase(Ease.OutBack);

            if (VarList.inGameGaugeTier2Pos <= setFillAmount)
            {
                silverIconEffect.gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(gaugeUpTime);
        }

        if (nowTier == 3)
        {
            goldIconEffect.gameObject.SetActive(true);
        }

        // Same eighth-step countdown as in move mode. For example, 12 seconds left gives 12/8 =
        // 1.5, which is more than 1, so steps of 12/8 = 1 and 12 ticks. 40 seconds left gives
        // steps of 5 and 8 ticks.
        float tmpFloat = tmpValue / 8f;
        int tmpInt = 0;
        if (tmpFloat > 1f)
        {
            tmpInt = tmpValue / 8;
        }
        else
        {
            tmpInt = 1;
        }

        while (tmpValue > 0)
        {
            tmpValue -= tmpInt;

            if (tmpValue < 0)
            {
                tmpValue = 0;
            }

            M_SoundManager.Instance.addBonus.Play();
            limitValueText.text = tmpValue.ToString();
            yield return new WaitForSeconds(0.05f);
        }


        if (nowTier == 3)
        {
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            yield return new WaitForSeconds(0.6f);
        }

        SetGrade();
    }

    /// <summary>
    /// Tier 3 is kept if it was already set. Otherwise the actual gauge fill decides: at or past
    /// the tier-2 position gives tier 2, and anything below gives tier 1.
    /// </summary>
    private void SetGrade()
    {
        if(nowTier != 3)
        {
            if (gaugeFront.fillAmount >= VarList.inGameGaugeTier2Pos)
            {
                nowTier = 2;
            }
            else
            {
                nowTier = 1;
            }
        }
    }

    /// <summary>
    /// Also records the mode for every later branch. Time mode pauses the game and plays the
    /// ShowTime intro, which unpauses the game and starts the countdown itself.
    /// </summary>
    private void OnSetStageGameMode(EnumList.GameMode param)
    {
        nowGameMode = param;

        switch (param)
        {
            case EnumList.GameMode.MOVE_LIMIT:
                movePanelMoveText.text = "MOVE";
                movePanelTypeImage.gameObject.SetActive(true);
                break;
            case EnumList.GameMode.TIME_LIMIT:
                movePanelMoveText.text = "TIME";
                movePanelTypeImage.gameObject.SetActive(false);
                M_GameManager.Instance.isPause = true;
                StartCoroutine(ShowTime());
                break;
        }
    }

    /// <summary>
    /// Key is the allowance and Value is the gold threshold. They are stored by nowGameMode, so
    /// this event must come after SET_STAGE_GAME_MODE, or the pair goes into the branch of the
    /// previous mode. In move mode the floats are truncated to int.
    /// </summary>
    private void OnSetStageLimitValue(KeyValuePair<float,float> param)
    {
        switch (nowGameMode)
        {
            case EnumList.GameMode.MOVE_LIMIT:
                givenMove = (int)param.Key;
                goldenMove = (int)param.Value;
                break;
            case EnumList.GameMode.TIME_LIMIT:
                givenTime = param.Key;
                goldenTime = param.Value;
                break;
        }
    }


    /// <summary>
    /// Runs at the moment of clearing. It works out the tier with the same formula as the gauge
    /// coroutines but without animation, saves the tier, best stage and best move, sends analytics,
    /// and may unlock the next pack. It also fills tmpNowStage, tmp, tmpIndex and tmpBestStage,
    /// which OnGameClear passes on to the clear animation.
    /// </summary>
    private void OnGameClearImmediate()
    {
        int tier = 0;
        int tmpValue = 0;
        int fullValue = 0;

        switch (nowGameMode)
        {
            case EnumList.GameMode.MOVE_LIMIT:
                tmpValue = givenMove - moveCount;
                fullValue = givenMove - goldenMove;
                break;
            case EnumList.GameMode.TIME_LIMIT:
                tmpValue = (int)givenTime - spendTime;
                fullValue = (int)(givenTime - goldenTime);
                break;
        }

        float gaugeUpAmout = 0f;
        int compareInt = 0;

        if (fullValue <= tmpValue)
        {
            //골드티어로 바로가는 경우
            tier = 3;
            gaugeUpAmout = (1f - VarList.inGameGaugeClearPos) / fullValue;
            compareInt = tmpValue - fullValue;
        }
        else
        {
            float ratio = ((float)tmpValue / (float)fullValue);
            gaugeUpAmout = (1f - VarList.inGameGaugeClearPos) * ratio / fullValue;
            compareInt = 0;
        }

        // Adds the per-step amount once for each counted unit, starting from the clear mark. For
        // example, 5 left of 10 gives clearPos + 5 × (1 - clearPos) × 0.05, which is clearPos +
        // 0.25 × (1 - clearPos). That value is compared with the tier-2 position.
        if (tier != 3)
        {
            float setFillAmount = VarList.inGameGaugeClearPos;

            for (int i = tmpValue; i > compareInt; i--)
            {
                setFillAmount += gaugeUpAmout;
                // The bonus sound is triggered once per iteration, all in the same frame.
                M_SoundManager.Instance.addBonus.Play();
            }

            if (setFillAmount >= VarList.inGameGaugeTier2Pos)
            {
                tier = 2;
            }
            else
            {
                tier = 1;
            }
        }

        // This is read before SetBestStage below, so tmpBestStage < tmpNowStage later means the
        // stage has just passed the earlier best. tmp is 0 on every giftStageGap-th stage, and
        // tmpIndex says which gift it is. For example, a gap of 5 and stage 10 give tmp 0 and
        // tmpIndex 2.
        tmpNowStage = M_GameManager.Instance.nowStageIndex;
        tmp = tmpNowStage % M_DataManager.Instance.dbUser.packInfo[M_GameManager.Instance.nowPackIndex - 1].giftStageGap;
        tmpIndex = tmpNowStage / M_DataManager.Instance.dbUser.packInfo[M_GameManager.Instance.nowPackIndex - 1].giftStageGap;
        tmpBestStage = M_DataManager.Instance.GetBestStage(M_GameManager.Instance.nowPackIndex);

        M_DataManager.Instance.SetTier(new KeyValuePair<int, int>(M_GameManager.Instance.nowPackIndex, M_GameManager.Instance.nowStageIndex), tier);
        M_DataManager.Instance.SetBestStage(M_GameManager.Instance.nowPackIndex, M_GameManager.Instance.nowStageIndex);
        M_DataManager.Instance.SetBestMove(new KeyValuePair<int, int>(M_GameManager.Instance.nowPackIndex, M_GameManager.Instance.nowStageIndex), moveCount);

        // Four events share one category: the tier, a plain clear, the moves with hints used, and
        // the elapsed hint-timer seconds.
        SA.Analytics.Google.Manager.Client.SendEventHit("GAMERETENTION_TEST" + VarList.nowVer, "STAGEDATA_" + newOrUpdateStrig, M_DataManager.Instance.GetPackStageString() + "_TIER" + tier, 1, false);
        SA.Analytics.Google.Manager.Client.SendEventHit("GAMERETENTION_TEST" + VarList.nowVer, "STAGEDATA_" + newOrUpdateStrig, M_DataManager.Instance.GetPackStageString() + "_CLEAR", 1, false);
        SA.Analytics.Google.Manager.Client.SendEventHit("GAMERETENTION_TEST" + VarList.nowVer, "STAGEDATA_" + newOrUpdateStrig, M_DataManager.Instance.GetPackStageString() + "_MOVE_" + moveCount + "_HINT_" + useHintCount, 1, false);
        SA.Analytics.Google.Manager.Client.SendEventHit("GAMERETENTION_TEST" + VarList.nowVer, "STAGEDATA_" + newOrUpdateStrig, M_DataManager.Instance.GetPackStageString() + "_TIME_" + timeCount , 1, false);

        // Clearing the last stage of a pack unlocks the next pack, unless this is the last of
        // allPackCount packs.
        if (M_GameManager.Instance.nowStageIndex >= M_DataManager.Instance.dbUser.packInfo[M_GameManager.Instance.nowPackIndex - 1].stageCount
            && M_GameManager.Instance.nowPackIndex != VarList.allPackCount)
        {
            M_DataManager.Instance.SetPackGain(M_GameManager.Instance.nowPackIndex + 1, false);
        }

        // Stops any looping low-limit warning and resets its colors before the clear sequence.
        ReturnWarning();
        // Ends the StartTimer loop so the countdown cannot reach game over after the clear.
        isClearImmediate = true;
    }
#endregion

    /// <summary>
    /// Registers OnEvent for all 13 event types this class handles.
    /// </summary>
    private void InitEventListener()
    {
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.GAME_CLEAR, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.SHOW_HINT_STEP2, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.UPDATE_DB_HINT_COUNT_APPLY, OnEvent);

        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.VIDEO_REWARD, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.REWARD_EFFECT, OnEvent);

        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.SET_STAGE_COLOR_COUNT, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.UPDATE_STAGE_SOLVE_COLOR_COUNT, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.SET_STAGE_LIMIT_VALUE, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.SET_STAGE_GAME_MODE, OnEvent);

        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.GAME_CLEAR_IMMEDIATE, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.DISAPPEAR_HINT_OBJECT, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.GAME_OVER, OnEvent);
        M_EventManager.Instance.AddListener(EventList.EVENT_TYPE.TUTORIAL_COMPLETE, OnEvent);
    }

    /// <summary>
    /// Unboxes param to the type each handler expects. It must be an int for the two color-count
    /// events, a KeyValuePair&lt;float, float&gt; for the limit value and an EnumList.GameMode for
    /// the mode. Any other boxed type throws InvalidCastException.
    /// </summary>
    public void OnEvent(EventList.EVENT_TYPE eventType, Component sender, object param = null)
    {
        switch (eventType)
        {
            case EventList.EVENT_TYPE.GAME_CLEAR:
                OnGameClear();
                break;
            case EventList.EVENT_TYPE.SHOW_HINT_STEP2:
                OnShowHintStep2();
                break;
            case EventList.EVENT_TYPE.UPDATE_DB_HINT_COUNT_APPLY:
                OnUpdateDbHintCountApply();
                break;
            case EventList.EVENT_TYPE.VIDEO_REWARD:
                OnVideoReward();
                break;
            case EventList.EVENT_TYPE.REWARD_EFFECT:
                OnRewardEffect();
                break;

            case EventList.EVENT_TYPE.SET_STAGE_COLOR_COUNT:
                OnSetStageColorCount((int)param);
                break;
            case EventList.EVENT_TYPE.UPDATE_STAGE_SOLVE_COLOR_COUNT:
                OnUpdateStageSolveColorCount((int)param);
                break;
            case EventList.EVENT_TYPE.SET_STAGE_LIMIT_VALUE:
                OnSetStageLimitValue((KeyValuePair<float, float>)param);
                break;
            case EventList.EVENT_TYPE.SET_STAGE_GAME_MODE:
                OnSetStageGameMode((EnumList.GameMode)param);
                break;
            case EventList.EVENT_TYPE.GAME_CLEAR_IMMEDIATE:
                OnGameClearImmediate();
                break;
            case EventList.EVENT_TYPE.DISAPPEAR_HINT_OBJECT:
                OnDispappearHintObject();
                break;
            case EventList.EVENT_TYPE.GAME_OVER:
                OnGameOver();
                break;
            case EventList.EVENT_TYPE.TUTORIAL_COMPLETE:
                OnTutorialComplete();
                break;
        }
    }

    /// <summary>
    /// Resets the base of the hint timer to now, so TimeCount waits hintTime seconds again before
    /// showing the hint.
    /// </summary>
    private void OnDispappearHintObject()
    {
        timeCountDisappearHint = timeCount;
    }

    #region Credit

    public Image creditPanel;
    public Image creditImage;
    public Text[] creditText;
    private int meCount;

    /// <summary>
    /// Starts ActiveCredit as a coroutine, giving it a void entry point that a button can call.
    /// </summary>
    public void ActiveCreditReal(bool isActive)
    {
        StartCoroutine(ActiveCredit(isActive));
    }

    public GameObject mj;
    /// <summary>
    /// Counts taps, and from the 30th tap on sets the mj object active.
    /// </summary>
    public void ClickMe()
    {
        meCount++;

        if(meCount >= 30)
        {
            mj.SetActive(true);
        }
    }

    /// <summary>
    /// Fades the credit panel, image and each text in turn, 0.07 s apart, using real-time waits and
    /// unscaled tweens so it works while paused. The panel's Button is disabled at the start and
    /// re-enabled only after the fade-in has finished.
    /// </summary>
    public IEnumerator ActiveCredit(bool isActive)
    {
        creditPanel.GetComponent<Button>().enabled = false;

        if (isActive)
        {
            creditPanel.gameObject.SetActive(true);
            creditPanel.DOFade(1f, 0.2f).SetUpdate(true);
            yield return new WaitForSecondsRealtime(0.07f);
            creditImage.DOFade(1f, 0.2f).SetUpdate(true);
            yield return new WaitForSecondsRealtime(0.07f);
            for(int i = 0; i < creditText.Length; i++)
            {
                creditText[i].DOFade(1f, 0.2f).SetUpdate(true);
                yield return new WaitForSecondsRealtime(0.07f);
            }
            creditPanel.GetComponent<Button>().enabled = true;
        }
        else
        {
            // Closing fades everything together over 0.1 s, then deactivates the panel.
            for (int i = 0; i < creditText.Length; i++)
            {
                creditText[i].DOFade(0f, 0.1f).SetUpdate(true);
            }
            creditImage.DOFade(0f, 0.1f).SetUpdate(true);
            creditPanel.DOFade(0f, 0.1f).SetUpdate(true);
            yield return new WaitForSecondsRealtime(0.1f);
            creditPanel.gameObject.SetActive(false);
        }
    }

    #endregion

#region VideoReward 관련
    /// <summary>
    /// Plays only the reward popup, with no change to the hint count.
    /// </summary>
    private void OnRewardEffect()
    {
        StartCoroutine(VideoReward());
    }


    /// <summary>
    /// Restores time in case an ad left it frozen, asks for one more hint through
    /// UPDATE_DB_HINT_COUNT, then plays the reward popup.
    /// </summary>
    private void OnVideoReward()
    {
        Time.timeScale = 1f;
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.UPDATE_DB_HINT_COUNT, this, 1);
        StartCoroutine(VideoReward());
    }

    /// <summary>
    /// Tints the reward background for the pack, scales the panel in, holds it for 1.5 s, scales it
    /// out over 0.2 s and hides it.
    /// </summary>
    public IEnumerator VideoReward()
    {
        M_SoundManager.Instance.afterReward.Play();
        HintRewardBackImage.color = VarList.pointColor1[M_GameManager.Instance.nowPackIndex];
        RewardPanel.gameObject.SetActive(true);
        RewardPanel.DOScale(1f, 0.2f);
        yield return new WaitForSeconds(1.5f);
        RewardPanel.DOScale(0f, 0.2f);
        yield return new WaitForSeconds(0.2f);
        RewardPanel.gameObject.SetActive(false);
    }

    public Transform RewardPanel;
    public Image HintRewardBackImage;

    public Transform tutorialText1;
    public Transform tutorialText2;
    public Image tutorialRewardBack;
    /// <summary>
    /// Set by OnTutorialComplete. GameClear then plays TutorialEnd before the clear popup.
    /// </summary>
    private bool tutorialShowFlag = false;
    public void OnTutorialComplete()
    {
        // Asks for three hints as the tutorial reward.
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.UPDATE_DB_HINT_COUNT, this, 3);
        tutorialShowFlag = true;
    }

    /// <summary>
    /// Tutorial version of VideoReward: it also fades a backdrop to 0.6 alpha and scales in the two
    /// tutorial texts for the same 1.5 s hold.
    /// </summary>
    public IEnumerator TutorialEnd()
    {
        tutorialRewardBack.gameObject.SetActive(true);
        tutorialText1.gameObject.SetActive(true);
        tutorialText2.gameObject.SetActive(true);
        M_SoundManager.Instance.afterReward.Play();
        HintRewardBackImage.color = VarList.pointColor1[M_GameManager.Instance.nowPackIndex];
        RewardPanel.gameObject.SetActive(true);

        tutorialRewardBack.DOFade(0.6f, 0.1f);
        RewardPanel.DOScale(1f, 0.2f);
        tutorialText1.DOScale(1f, 0.2f);
        tutorialText2.DOScale(1f, 0.2f);
        yield return new WaitForSeconds(1.5f);
        RewardPanel.DOScale(0f, 0.2f);
        tutorialText1.DOScale(0f, 0.2f);
        tutorialText2.DOScale(0f, 0.2f);
        tutorialRewardBack.DOFade(0f, 0.2f);
        yield return new WaitForSeconds(0.2f);
        RewardPanel.gameObject.SetActive(false);
        tutorialText1.gameObject.SetActive(false);
        tutorialText2.gameObject.SetActive(false);
        tutorialRewardBack.gameObject.SetActive(false);
    }
    #endregion

    private bool isTimeOver;
    private bool isMoveOver;
    private bool isWarningFlag;

    /// <summary>
    /// Returns whether the stage limit is used up. In move mode a touch first adds one move and
    /// refreshes the display, so the move that reaches 0 already reports true. An unknown mode
    /// reports true.
    /// </summary>
    public bool CheckLimitValue(bool isTouch)
    {
        switch (nowGameMode)
        {
            case EnumList.GameMode.MOVE_LIMIT:
                if (isTouch)
                {
                    moveCount++;
                    UpdateLimitValueText();
                }
                return isMoveOver;
            case EnumList.GameMode.TIME_LIMIT:
                return isTimeOver;
        }
        return true;
    }

    /// <summary>
    /// Undoes the looping warning tweens from UpdateLimitValueText. It kills them and resets the
    /// rotation, the pack's limit-text color, and the mode icon's scale and white tint.
    /// </summary>
    private void ReturnWarning()
    {
        switch (nowGameMode)
        {
            case EnumList.GameMode.MOVE_LIMIT:
                limitValueText.transform.DOKill();
                limitValueText.transform.DORotate(Vector3.zero, 0f);

                limitValueText.DOKill();
                limitValueText.DOColor(VarList.moveTextColor[M_GameManager.Instance.nowPackIndex], 0.1f);

                movePanelTypeImage.transform.DOKill();
                movePanelTypeImage.transform.DOScale(1f, 0.1f);

                movePanelTypeImage.DOKill();
                movePanelTypeImage.DOColor(Color.white, 0.1f);
                break;

            case EnumList.GameMode.TIME_LIMIT:
                limitValueText.transform.DOKill();
                limitValueText.transform.DORotate(Vector3.zero, 0f);

                limitValueText.DOKill();
                limitValueText.DOColor(VarList.moveTextColor[M_GameManager.Instance.nowPackIndex], 0.1f);

                showTimer.DOKill();
                showTimer.DOScale(0.15f, 0.1f);
                showTimer.GetComponent<Image>().DOKill();
                showTimer.GetComponent<Image>().DOColor(Color.white, 0.1f);
                break;
        }
    }

    /// <summary>
    /// Updates the limit display and checks for running out. It starts the low-limit warning the
    /// first time the remainder falls to the threshold, and marks the end of the limit when it
    /// reaches 0.
    /// </summary>
    private void UpdateLimitValueText()
    {
        int tmpMove = givenMove - moveCount;
        int tmpTime = (int)givenTime - spendTime;

        // isWarningFlag makes the warning sound and loops start only once. The loops
        // (SetLoops(-1)) run until ReturnWarning kills them.
        if (!isWarningFlag)
        {
            if (nowGameMode == EnumList.GameMode.MOVE_LIMIT && tmpMove <= VarList.warningMove)
            {
                M_SoundManager.Instance.warning.Play();

                limitValueText.transform.DOPunchRotation(new Vector3(0, 0, 18f), 1f, 18).SetLoops(-1, LoopType.Yoyo);
                limitValueText.DOColor(new Color(0.65f, 0.03f, 0.03f), 0.1f);

                movePanelTypeImage.transform.DOPunchScale(Vector3.one * 0.5f, 1f, 1).SetLoops(-1, LoopType.Yoyo);
                movePanelTypeImage.DOColor(new Color(0.65f, 0.03f, 0.03f), 1f).SetLoops(-1, LoopType.Yoyo);
                isWarningFlag = true;
            }
            else if (nowGameMode == EnumList.GameMode.TIME_LIMIT && tmpTime <= VarList.warningMove)
            {
                M_SoundManager.Instance.warning.Play();

                limitValueText.transform.DOPunchRotation(new Vector3(0, 0, 18f), 1f, 18).SetLoops(-1, LoopType.Yoyo);
                limitValueText.DOColor(new Color(0.65f, 0.03f, 0.03f), 0.1f);

                showTimer.DOPunchScale(Vector3.one * 0.08f, 1f, 1).SetLoops(-1, LoopType.Yoyo);
                showTimer.GetComponent<Image>().DOColor(new Color(0.65f, 0.03f, 0.03f), 1.1f).SetLoops(-1, LoopType.Yoyo);
                isWarningFlag = true;
            }
        }

        switch (nowGameMode)
        {
            case EnumList.GameMode.MOVE_LIMIT:
                limitValueText.text = tmpMove.ToString();
                // Reaching 0 moves only sets the flag. CheckLimitValue reports it, and the caller
                // decides what happens next.
                if (tmpMove <= 0)
                {
                    isMoveOver = true;
                }
                break;
            case EnumList.GameMode.TIME_LIMIT:
                // Running out of time ends the stage here: it posts GAME_OVER_IMMEDIATE, starts
                // the game-over popup and clamps the display to 0.
                if (tmpTime <= 0)
                {
                    isOverImmediate = true;
                    M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.GAME_OVER_IMMEDIATE, this, null);
                    StartCoroutine(ActiveGameOverControl());
                    isTimeOver = true;
                    tmpTime = 0;
                }
                limitValueText.text = tmpTime.ToString();
                break;
        }
    }

    #region 딜리버

    public Text haveHintCount;

    /// <summary>
    /// The reward button loops between scales 1 and 0.95 after the game-over popup. Killing that
    /// tween and scaling to 1 stops the pulse before the ad is shown.
    /// </summary>
    public void ClickRewardAd()
    {
        gameOverRewardButton.DOKill();
        gameOverRewardButton.DOScale(1f, 0.2f);
        foreach (GameObject g in beforeRewardAdAciveObject)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in afterRewardAdAciveObject)
        {
            g.SetActive(true);
        }
        // The reward button is made non-interactable, so it can be used once per game over.
        overRewardButtonImage.GetComponent<Button>().interactable = false;
        M_SoundManager.Instance.click.Play();
        M_ThirdPartyManager.Instance.ShowRewardAd();
    }

    public void ClickHintObjectRewardAd()
    {
        ActiveCotrolRewardAdPanel(true);
    }

    public void ClickHintObjectRewardAdYes()
    {
        ActiveCotrolRewardAdPanel(false);
        // Opens the hint object without interaction, and sets isShowReward so the hint timer does
        // not reopen it.
        hintObject.transform.GetComponent<O_HintObject>().InteractionFalse();
        hintObject.GetComponent<O_HintObject>().Show();
        isShowReward = true;

        M_SoundManager.Instance.click.Play();
        M_ThirdPartyManager.Instance.ShowRewardAd();
    }

    public void ClickHintObjectRewardAdNo()
    {
        ActiveCotrolRewardAdPanel(false);
    }

    /// <summary>
    /// Plays the click sound and changes to scene index 1 through the CHANGE_SCENE event.
    /// </summary>
    public void ClickGoTitle()
    {
        M_SoundManager.Instance.click.Play();
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.CHANGE_SCENE, this, 1);
    }

    public void CheatKeyInit()
    {
        M_DataManager.Instance.SetFomat();
    }

    /// <summary>
    /// Asks for one hint through UPDATE_DB_HINT_COUNT, then writes dbUser.remainHint into the
    /// counter text.
    /// </summary>
    public void CheatKeyHint()
    {
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.UPDATE_DB_HINT_COUNT, this, 1);
        inGameHintCountText.text = M_DataManager.Instance.dbUser.remainHint.ToString();
    }

    public Transform clearPanelOpenArea;



    #endregion

    #region GainEnd
    public GameObject packGroupGainEndPanel;

    /// <summary>
    /// Filled by OnGameClearImmediate and used by OnGameClear and ClearParticleCor. They hold the
    /// stage index, the gift-gap remainder, the gift number and the best stage from before this
    /// clear.
    /// </summary>
    private int tmpNowStage;
    private int tmp;
    private int tmpIndex;
    private int tmpBestStage;

    /// <summary>
    /// The popup coroutine that is currently running. It is stopped before a new one starts, so
    /// opening and closing slides never run at the same time.
    /// </summary>
    private Coroutine gameClearControlCor;

    /// <summary>
    /// Called when the pack-gain screen ends. It puts the pack group back and opens the clear
    /// popup. On the gift path this is the only place GameClear is started.
    /// </summary>
    public void GainEnd()
    {
        StartCoroutine(GainEndCor());
        StartCoroutine(GameClear());
    }

    public IEnumerator GainEndCor()
    {
        // Custom movement on the pack group is turned off while it tweens back to its first
        // position and scale 0.8, and turned on again after the 0.3 s wait.
        O_PackGroup packGroup = topPackGroupObject.GetComponent<O_PackGroup>();
        packGroup.DoMoveCustum(false);
        topPackGroupObject.transform.DOLocalMove(packGroupFirstPos.localPosition, 0.3f);
        packGroupGainEndPanel.SetActive(false);
        packGroupBackImage.DOFade(0f, 0.3f);
        topPackGroupObject.transform.DOScale(0.8f, 0.3f);
        pointEffect.DOScale(0f, 0.1f).OnComplete(()=> {
            pointEffect.gameObject.SetActive(false);
        });
        pointEffect2.DOScale(0f, 0.1f).OnComplete(() => {
            pointEffect2.gameObject.SetActive(false);
        });
        yield return new WaitForSeconds(0.3f);
        packGroupBackImage.gameObject.SetActive(false);
        packGroup.DoMoveCustum(true);
    }

    #region 게임 클리어 메소드 with UI
    /// <summary>
    /// Reports the pack-clear achievement when the stage is the last of its pack, then starts the
    /// clear effects with the values OnGameClearImmediate stored.
    /// </summary>
    private void OnGameClear()
    {
        if (M_GameManager.Instance.nowStageIndex >= M_DataManager.Instance.dbUser.packInfo[M_GameManager.Instance.nowPackIndex - 1].stageCount)
        {
            M_ThirdPartyManager.Instance.UpdateAchievement("linkisland_clear_pack" + M_GameManager.Instance.nowPackIndex);
        }

        StartCoroutine(ClearParticleCor(tmpNowStage, tmp, tmpIndex));
    }

    public Transform pointEffect;
    public Transform pointEffect2;

    /// <summary>
    /// Plays the clear sound and particles for about 1.5 s, runs the gauge count-up, then chooses
    /// between the gift-gain sequence and the ordinary clear popup.
    /// </summary>
    public IEnumerator ClearParticleCor(int tmpNowStage, int tmp, int tmpIndex)
    {
        M_SoundManager.Instance.gameClearSound.Play();
        clearParticlePanel.gameObject.SetActive(true);
        clearParticlePanel.DOFade(0.6f, 0.12f);
        clearParticle.SetActive(true);
        yield return new WaitForSeconds(1.4f);
        clearParticlePanel.DOFade(0f, 0.12f);
        yield return new WaitForSeconds(0.12f);
        clearParticle.SetActive(false);
        clearParticlePanel.gameObject.SetActive(false);

        // Set before the gauge runs. From here TimeCount stops showing the hint object and
        // ClickHint ignores taps.
        isClear = true;

        yield return UpdateGauseFrontAfterClear();

        // A gift stage (tmp == 0) cleared for the first time plays ObjectGainEffect, which ends in
        // GainEnd. Replays and other stages go straight to GameClear.
        if (tmp == 0 && tmpBestStage < tmpNowStage)
        {
            StartCoroutine(ObjectGainEffect(tmpIndex));
        }
        else
        {
            StartCoroutine(GameClear());
        }
    }
    #endregion
    #endregion

    /// <summary>
    /// Fills the stage title on both popups, optionally plays the tutorial reward, opens the clear
    /// popup, runs the ad check on non-gift stages, and reveals the caption for nowTier.
    /// </summary>
    public IEnumerator GameClear()
    {
        // Stage numbers below 10 get a leading zero: 7 becomes "07", while 12 stays "12".
        int tmpInt = M_GameManager.Instance.nowStageIndex / 10;
        string tmpStage;
        if (tmpInt >= 1)
        {
            tmpStage = M_GameManager.Instance.nowStageIndex.ToString();
        }
        else
        {
            tmpStage = "0" + M_GameManager.Instance.nowStageIndex.ToString();
        }
        clearPopUpStageText.text = M_DataManager.Instance.dbUser.packInfo[M_GameManager.Instance.nowPackIndex - 1].packName + " - " + tmpStage;
        overStageNameText.text = M_DataManager.Instance.dbUser.packInfo[M_GameManager.Instance.nowPackIndex - 1].packName + " - " + tmpStage;

        M_SoundManager.Instance.clear.Play();

        if(gameClearControlCor != null)
        {
            StopCoroutine(gameClearControlCor);
        }

        // The tutorial reward is awaited, so the clear popup opens only after it has hidden
        // itself.
        if (tutorialShowFlag)
        {
            yield return StartCoroutine(TutorialEnd());
        }

        gameClearControlCor = StartCoroutine(ActiveGameClearControl(true, true));

        int tmpNowStage = M_GameManager.Instance.nowStageIndex;
        int tmp = tmpNowStage % M_DataManager.Instance.dbUser.packInfo[M_GameManager.Instance.nowPackIndex - 1].giftStageGap;
        // Interstitials are skipped on gift stages, which already played the gain sequence.
        if (tmp != 0)
        {
            StartCoroutine(CheckAds());
        }

        yield return new WaitForSeconds(0.08f);
        // nowTier was set by the gauge coroutine awaited in ClearParticleCor. Any value outside 1
        // to 3 shows no caption.
        switch(nowTier)
        {
            case 1:
                StartCoroutine(ClearTierText(clearTier1TextTrans));
                break;
            case 2:
                StartCoroutine(ClearTierText(clearTier2TextTrans));
                break;
            case 3:
                StartCoroutine(ClearTierText(clearTier3TextTrans));
                break;
        }
        yield return null;
    }

    public IEnumerator CheckAds()
    {
        clearNextButton.interactable = false;
        clearHomeButton.interactable = false;

        if (M_DataManager.Instance.GetBestStage(1) > VarList.interAdsdeadLine2)
        {
            yield return new WaitForSeconds(1f);
            M_ThirdPartyManager.Instance.ShowInterstitialAd(true);
            clearNextButton.interactable = true;
            clearHomeButton.interactable = true;
        }
        else if (M_DataManager.Instance.GetBestStage(1) < VarList.interAdsdeadLine1)
        {
            M_GameManager.Instance.interstitialAdCount++;
            if (M_GameManager.Instance.interstitialAdCount >= VarList.intersAdsMax1)
            {
                M_GameManager.Instance.interstitialAdCount = 0;
                yield return new WaitForSeconds(1f);
                M_ThirdPartyManager.Instance.ShowInterstitialAd(false);
                clearNextButton.interactable = true;
                clearHomeButton.interactable = true;
            }
        }
        else
        {
            M_GameManager.Instance.interstitialAdCount++;
            if (M_GameManager.Instance.interstitialAdCount >= VarList.intersAdsMax2)
            {
                M_GameManager.Instance.interstitialAdCount = 0;
                yield return new WaitForSeconds(1f);
                M_ThirdPartyManager.Instance.ShowInterstitialAd(false);
                clearNextButton.interactable = true;
                clearHomeButton.interactable = true;
            }
        }
        clearNextButton.interactable = true;
        clearHomeButton.interactable = true;
    }

    /// <summary>
    /// Moves on to the next stage by raising the stage index and reloading the main scene, which
    /// rebuilds this UI for that stage.
    /// </summary>
    public void ClickGameClearNextButton()
    {
        M_SoundManager.Instance.click.Play();
        M_GameManager.Instance.nowStageIndex++;
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.CHANGE_SCENE, this, (int)EnumList.ScenceIndex.SCENE_INDEX_MAIN);
    }

    #region 게임 SliderClear
    public Transform gameOverStageButton;
    public Transform gameOverRetryButton;

    public Button gameOverStageButtonScript;
    public Button gameOverRetryButtonScript;
    public Button gameOverRewardButtonScript;
    public Button gameOverRewardButtonBackScript;

    public Button gameClearNextButton;

    /// <summary>
    /// Stops the low-limit warning, then runs the game-over ad check and the game-over popup side
    /// by side.
    /// </summary>
    private void OnGameOver()
    {
        ReturnWarning();
        StartCoroutine(CheckAdsGameOver());
        StartCoroutine(ActiveGameOverControl());
    }

    /// <summary>
    /// The four game-over buttons stay disabled for the 1 s before the interstitial call, and are
    /// enabled again after it.
    /// </summary>
    public IEnumerator CheckAdsGameOver()
    {
        gameOverStageButtonScript.interactable = false;
        gameOverRetryButtonScript.interactable = false;
        gameOverRewardButtonScript.interactable = false;
        gameOverRewardButtonBackScript.interactable = false;
        yield return new WaitForSeconds(1f);
        M_ThirdPartyManager.Instance.ShowInterstitialAd(true);
        gameOverStageButtonScript.interactable = true;
        gameOverRetryButtonScript.interactable = true;
        gameOverRewardButtonScript.interactable = true;
        gameOverRewardButtonBackScript.interactable = true;
    }

    /// <summary>
    /// Writes the stage title and sends a game-over analytics event. After 0.5 s it fades in the
    /// game-over panel, and pops the top, stage, retry and reward buttons 0.1 s apart.
    /// UpdateLimitValueText also starts this when time runs out.
    /// </summary>
    public IEnumerator ActiveGameOverControl()
    {
        int tmpInt = M_GameManager.Instance.nowStageIndex / 10;
        string tmpStage;
        if (tmpInt >= 1)
        {
            tmpStage = M_GameManager.Instance.nowStageIndex.ToString();
        }
        else
        {
            tmpStage = "0" + M_GameManager.Instance.nowStageIndex.ToString();
        }
        clearPopUpStageText.text = M_DataManager.Instance.dbUser.packInfo[M_GameManager.Instance.nowPackIndex - 1].packName + " - " + tmpStage;
        overStageNameText.text = M_DataManager.Instance.dbUser.packInfo[M_GameManager.Instance.nowPackIndex - 1].packName + " - " + tmpStage;
        SA.Analytics.Google.Manager.Client.SendEventHit("GAMERETENTION_TEST" + VarList.nowVer, "STAGEDATA_" + newOrUpdateStrig, M_DataManager.Instance.GetPackStageString() + "_MOVE_" + moveCount + "_HINT_" + useHintCount + "_GAME_OVER", 1, false);

        yield return new WaitForSeconds(0.5f);
        M_SoundManager.Instance.gameOverSound.Play();
        gameOverPanel.gameObject.SetActive(true);

        gameOverPanel.DOFade(0.85f, 0.1f).SetEase(Ease.OutBack);

        gameOverPopUpTop.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
        StartCoroutine(GameOverText(gameOverTextTrans));

       

        yield return new WaitForSeconds(0.1f);
        gameOverStageButton.DOScale(1f, 0.2f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        gameOverRetryButton.DOScale(1f, 0.2f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        // Once the reward button has popped in, it pulses between scale 1 and 0.95 without end
        // (yoyo). ClickRewardAd kills that loop.
        gameOverRewardButton.DOScale(1f, 0.2f).SetEase(Ease.OutBack).OnComplete(()=>{
        	gameOverRewardButton.DOScale(0.95f, 0.7f).SetLoops(-1, LoopType.Yoyo);
        });
    }

    public Image gameClearPanel;
    public Transform gameClearPopUp;
    public Transform gameClearPopUpTop;
    public Transform gameClearPopUpBottom1;
    public Transform gameClearPopUpBottom2;
    public Transform gameClearPopUpBottom3;
    public Transform gameClearPopUpBottom4;
    public Transform gameClearPopUpBottomComple1;
    public Transform gameClearPopUpBottomComple2;
    public Transform gameOverRewardButton;

    public Button clearNextButton;
    public Button clearHomeButton;

    public Image gameOverPanel;
    public Transform gameOverPopUpTop;

    /// <summary>
    /// Opens the clear popup (tmpIsActive), or slides it away. isFirst picks the staged first
    /// reveal over simply sliding back to clearPopUpFirstPos. While it is open, the pack group's
    /// grandparent link is moved under showPackGainPanel, and it goes back under infoPanel on
    /// close.
    /// </summary>
    public IEnumerator ActiveGameClearControl(bool tmpIsActive, bool isFirst)
    {
        medalObject[nowTier-1].SetActive(true);

        // Next is disabled on the last stage of the whole game (allStageCount).
        if (M_GameManager.Instance.nowStageIndex >= M_GameManager.Instance.allStageCount)
        {
            gameClearNextButton.interactable = false;
        }
        else
        {
            gameClearNextButton.interactable = true;
        }

        if (tmpIsActive)
        {
            gameClearPanel.GetComponent<Image>().enabled = true;
            topPackGroupObject.transform.parent.parent = showPackGainPanel;
            gameClearPanel.gameObject.SetActive(true);
            gameClearPanel.DOKill();
            gameClearPanel.DOFade(0.85f, 0.1f).SetEase(Ease.OutBack);

            if(isFirst)
            {
                firePanel.SetActive(true);

                gameClearPopUpTop.DOKill();
                gameClearPopUpTop.DOScale(1f, 0.2f).SetEase(Ease.OutBack);

                yield return new WaitForSeconds(0.1f);
                // The last stage of a pack shows the two Comple buttons and bottom 4. Other stages
                // show bottoms 1 to 4, each popping 0.1 s after the one before.
                if (M_GameManager.Instance.nowStageIndex >= M_DataManager.Instance.dbUser.packInfo[M_GameManager.Instance.nowPackIndex - 1].stageCount)
                {
                    gameClearPopUpBottomComple1.DOKill();
                    gameClearPopUpBottomComple1.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
                    yield return new WaitForSeconds(0.1f);
                    gameClearPopUpBottomComple2.DOKill();
                    gameClearPopUpBottomComple2.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
                    yield return new WaitForSeconds(0.1f);
                    gameClearPopUpBottom4.DOKill();
                    gameClearPopUpBottom4.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
                }
                else
                {
                    gameClearPopUpBottom1.DOKill();
                    gameClearPopUpBottom1.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
                    yield return new WaitForSeconds(0.1f);
                    gameClearPopUpBottom2.DOKill();
                    gameClearPopUpBottom2.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
                    yield return new WaitForSeconds(0.1f);
                    gameClearPopUpBottom3.DOKill();
                    gameClearPopUpBottom3.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
                    yield return new WaitForSeconds(0.1f);
                    gameClearPopUpBottom4.DOKill();
                    gameClearPopUpBottom4.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
                    yield return new WaitForSeconds(0.1f);
                }
            }
            else
            {
                clearPopUp.DOKill();
                clearPopUp.DOMoveY(clearPopUpFirstPos.y, 0.5f).SetEase(Ease.OutBack);
            }
        }
        else
        {
            // Closing fades the backdrop and slides the popup to clearPopUpClosePos. After 0.5 s
            // it turns off the backdrop Image, puts the pack group back under infoPanel and makes
            // it the first sibling.
            gameClearPanel.DOKill();
            clearPopUp.DOKill();
            gameClearPanel.DOFade(0f, 0.5f).SetEase(Ease.InBack);
            clearPopUp.DOMoveY(clearPopUpClosePos.y, 0.5f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.5f);
            gameClearPanel.GetComponent<Image>().enabled = false;
            topPackGroupObject.transform.parent.parent = infoPanel;
            topPackGroupObject.transform.parent.SetSiblingIndex(0);
        }
        yield return null;
    }
    #endregion

    #region Hint
    /// <summary>
    /// Counts whole seconds from Start and shows the hint object once more than hintTime seconds
    /// have passed since its base. It stays quiet after a reward hint, a clear, or a timed game
    /// over.
    /// </summary>
    public IEnumerator TimeCount()
    {
        timeCount = 0;

        while (true)
        {
            yield return new WaitForSeconds(1f);
            timeCount++;
            // For example, with hintTime 20 and the hint dismissed at second 30, the hint
            // reappears at second 51, when 51 - 30 = 21 > 20.
            if (timeCount - timeCountDisappearHint > VarList.hintTime 
                && !isShowReward
                && !isClear
                && !isOverImmediate)
            {
                ActiveHintObject();
            }
        }
    }

    private void ActiveHintObject()
    {
        // A large base makes the difference negative, so the hint is not triggered again until
        // OnDispappearHintObject sets the base to the current count.
        timeCountDisappearHint = 99999;
        hintObject.SetActive(true);
    }
    #endregion

    public Image pauseFade;

    /// <summary>
    /// Records whether the pause menu is open, separately from M_GameManager.isPause. It lets the
    /// exit popup avoid unpausing the game underneath an open pause menu.
    /// </summary>
    private bool isPause = false;
    /// <summary>
    /// Opens the pause menu with unscaled tweens and freezes time, or closes it, restores time, and
    /// clears the game pause when the fade finishes.
    /// </summary>
    public void ClickPause(bool isActive)
    {
        if (isActive)
        {
            isPause = true;
            M_SoundManager.Instance.click.Play();
            M_GameManager.Instance.isPause = true;
            pausePanel.gameObject.SetActive(true);
            pauseFade.DOFade(0.8f, 0.2f).SetUpdate(true);
            pausePanel.DOMoveY(pausePanelActivePos.position.y, 0.2f).SetUpdate(true);
            Time.timeScale = 0f;
        }
        else
        {
            isPause = false;
            M_SoundManager.Instance.close.Play();
            pauseFade.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() =>
            {
                pausePanel.gameObject.SetActive(false);
            }).OnStepComplete(()=>
            {
                M_GameManager.Instance.isPause = false;
            });
            pausePanel.DOMoveY(pausePanelFirstPos.y, 0.2f).SetUpdate(true);
            Time.timeScale = 1f;
        }
    }

    public Transform pausePanel;
    public Transform pausePanelActivePos;
    private Vector3 pausePanelFirstPos;

    public GameObject gameExitPanel;
    public GameObject gameExitPopUp;
    private bool isExitPopUp = false;

    /// <summary>
    /// Toggled by the Escape key in Update and by ClickExit. Opening pauses the game. Closing
    /// unpauses only if the pause menu is not open.
    /// </summary>
    public void ActiveGameExitControl()
    {
        if(!isExitPopUp)
        {
            M_GameManager.Instance.isPause = true;
            gameExitPanel.SetActive(true);
            gameExitPanel.GetComponent<Image>().DOFade(0.9f, 0.1f).SetUpdate(true);
            gameExitPopUp.transform.DOScale(1f, 0.1f).SetUpdate(true);
            isExitPopUp = true;
        }
        else
        {
            if(!isPause)
            {
                M_GameManager.Instance.isPause = false;
            }

            gameExitPopUp.transform.DOScale(0f, 0.1f).SetUpdate(true);
            gameExitPanel.GetComponent<Image>().DOFade(0f, 0.1f).SetUpdate(true).OnComplete(() => {
                gameExitPanel.SetActive(false);
            });
            isExitPopUp = false;
        }
    }


    /// <summary>
    /// true closes the exit popup. false sends an exit analytics event and quits the application.
    /// </summary>
    public void ClickExit(bool isYes)
    {
        M_SoundManager.Instance.click.Play();

        if (isYes)
        {
            ActiveGameExitControl();
        }
        else
        {
            SA.Analytics.Google.Manager.Client.SendEventHit("GAMERETENTION_TEST" + VarList.nowVer, "STAGEDATA_" + newOrUpdateStrig, M_DataManager.Instance.GetPackStageString() + "_EXIT", 1, false);
            Application.Quit();
        }
    }

    /// <summary>
    /// isClear is set when clear effects start, and blocks hints. isClearImmediate is set at the
    /// clear moment, and stops StartTimer. ClickReset clears both.
    /// </summary>
    public bool isClear;
    public bool isClearImmediate;

    /// <summary>
    /// Set when time runs out, so the hint timer stops showing the hint object.
    /// </summary>
    private bool isOverImmediate = false;

    public GameObject clearPanelOpenTouch;

    private int timeCount;
    private int timeCountDisappearHint;

    /// <summary>
    /// Counted by OnShowHintStep2 and added to the move and game-over analytics labels.
    /// </summary>
    private int useHintCount;

    public Image loadingImage;
    public Text loadingText;
    public Transform loadingAni;

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            ActiveGameExitControl();
        }
    }

    /// <summary>
    /// Gift sequence for a first-time gift stage. It brings the pack group to the front over a dark
    /// backdrop, shakes it for 1.2 s, grants gift tmpIndex through GainItem, and then shows
    /// packGroupGainEndPanel, whose closing calls GainEnd.
    /// </summary>
    public IEnumerator ObjectGainEffect(int tmpIndex)
    {
        gameClearPanel.gameObject.SetActive(true);

        packGroupGainEndPanel.SetActive(false);
        O_PackGroup packGroup = topPackGroupObject.GetComponent<O_PackGroup>();
        packGroup.DoMoveCustum(false);

        topPackGroupObject.transform.parent.parent = showPackGainPanel;
        // Making the end panel the last sibling draws it above the other children of its parent.
        packGroupGainEndPanel.transform.SetSiblingIndex(packGroupGainEndPanel.transform.parent.childCount - 1);
        topPackGroupObject.transform.DOLocalMove(packGroupAfterPos.localPosition, 0.3f);

        packGroupBackImage.gameObject.SetActive(true);
        packGroupBackImage.DOFade(0.9f, 0.3f);
        topPackGroupObject.transform.DOScale(1.2f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        packGroup.DoMoveCustum(true);
        yield return new WaitForSeconds(0.3f);

        M_SoundManager.Instance.gainReady.Play();
        topPackGroupObject.transform.DOPunchScale(Vector3.one * 0.02f ,1.2f, 20).SetEase(Ease.Linear);
        yield return new WaitForSeconds(1.2f);

        pointEffect.gameObject.SetActive(true);
        pointEffect2.gameObject.SetActive(true);
        pointEffect.DOScale(1f, 0.1f);

        packGroup.GainItem(tmpIndex);
        M_SoundManager.Instance.gainReady.Stop();
        M_SoundManager.Instance.itemGain.Play();
        yield return new WaitForSeconds(0.05f);
        M_SoundManager.Instance.gainWow.Play();
        yield return new WaitForSeconds(0.4f);
        packGroupGainEndPanel.SetActive(true);
        yield return new WaitForSeconds(1f);
    }

    #region Start 및 update

    public Transform infoPanel;
    public Transform showPackGainPanel;
    public Transform packGroupAfterPivot; 
    public Transform packGroupPivot;
    public Transform topPanel;

    public GameObject topPackGroupObject;

    public Image packGroupBackImage;
    public Transform packGroupParent;
    public Transform packGroupFirstPos;
    public Transform packGroupAfterPos;
    public Transform PackGroupParentFirstPivot;
    public Transform PackGroupParentAfterPivot;

    public GameObject firePanel;

    /// <summary>
    /// Scene setup. It resets time and hint counters, sends start analytics, registers events,
    /// fills the best-move and hint texts, colors the UI and positions the medal icons. After a
    /// frame it resets the counters and spawns the pack group. It then starts the hint timer and
    /// the banner.
    /// </summary>
    public IEnumerator Start()
    {
        Time.timeScale = 1f;
        timeCountDisappearHint = 0;

        M_GameManager.Instance.isTitle = false;
        // Popup positions are recorded before anything moves them. ActiveGameClearControl slides
        // between them later.
        clearPopUpFirstPos = clearPopUp.transform.position;
        clearPopUpClosePos = clearPopUpCloseTrans.position;

        useHintCount = 0;

        if (M_DataManager.Instance.dbUser.isNewUser)
        {
            newOrUpdateStrig = "NEW";
        }
        else
        {
            newOrUpdateStrig = "UPDATE";
        }

        if(M_DataManager.Instance.GetStartFirst(M_GameManager.Instance.nowPackIndex, M_GameManager.Instance.nowStageIndex))
        {
            SA.Analytics.Google.Manager.Client.SendEventHit("GAMERETENTION_TEST" + VarList.nowVer, "STAGEDATA_" + newOrUpdateStrig, M_DataManager.Instance.GetPackStageString() + "_STARTFIRST", 1, false);
        }
        SA.Analytics.Google.Manager.Client.SendEventHit("GAMERETENTION_TEST" + VarList.nowVer, "STAGEDATA_" + newOrUpdateStrig, M_DataManager.Instance.GetPackStageString() + "_START", 1, false);

        M_GameManager.Instance.isPause = false;
        pausePanelFirstPos = pausePanel.transform.position;
        InitEventListener();
        M_GameManager.Instance.isPause = false;

        // A best move of -1 means no record yet, and is shown as "-".
        if (M_DataManager.Instance.GetBestMove(new KeyValuePair<int, int>
            (M_GameManager.Instance.nowPackIndex, M_GameManager.Instance.nowStageIndex)) != -1)
        {
            bestCountText.text = M_DataManager.Instance.GetBestMove(new KeyValuePair<int, int>
                (M_GameManager.Instance.nowPackIndex, M_GameManager.Instance.nowStageIndex)).ToString();
        }
        else
        {
            bestCountText.text = "-";
        }


        int tmpHint = M_DataManager.Instance.dbUser.remainHint;
        // With no hints left the counter shows "+", and ClickHint opens the store instead.
        if (tmpHint > 0)
        {
            inGameHintCountText.text = M_DataManager.Instance.dbUser.remainHint.ToString();
        }
        else
        {
            inGameHintCountText.text = "+";
        }

        InitPackColor();

        int tmpInt = M_GameManager.Instance.nowStageIndex / 10;
        string tmpStage;
        if (tmpInt >= 1)
        {
            tmpStage = M_GameManager.Instance.nowStageIndex.ToString();
        }
        else
        {
            tmpStage = "0" + M_GameManager.Instance.nowStageIndex.ToString();
        }
        planetNameText.text = M_DataManager.Instance.dbUser.packInfo[M_GameManager.Instance.nowPackIndex - 1].packName + " - " + tmpStage;
        SetMedalIconPos();
        // Waiting a frame here lets the stage setup events arrive before the first limit display
        // is drawn.
        yield return null;

        moveCount = 0;
        spendTime = 0;
        UpdateLimitValueText();

        // Loads the prefab "PackGroup/PackGroup" + pack index from Resources, and grows it from
        // scale 0 to 0.8 at packGroupFirstPos.
        Object packObject = Resources.Load("PackGroup/PackGroup" + M_GameManager.Instance.nowPackIndex);
        topPackGroupObject = Instantiate(packObject, packGroupPivot.position, Quaternion.identity, packGroupParent) as GameObject;
        topPackGroupObject.GetComponent<O_PackGroup>().InitPackGroup(M_GameManager.Instance.nowPackIndex, false);

        topPackGroupObject.transform.localPosition = packGroupFirstPos.localPosition;
        topPackGroupObject.transform.localScale = Vector3.one * 0f;
        topPackGroupObject.transform.DOScale(0.8f, 0.1f);
        yield return null;

        SetSound();
        StartCoroutine(TimeCount());

        yield return null;

        M_ThirdPartyManager.Instance.BannerInit();
    }

    /// <summary>
    /// Counts seconds of scaled time after ShowTime. isClearImmediate is checked again after each
    /// wait, so a clear during that second stops the timer before it adds another second.
    /// </summary>
    public IEnumerator StartTimer()
    {
        UpdateLimitValueText();
        while (givenTime - spendTime > 0f && !isClearImmediate)
        {
            yield return new WaitForSeconds(1f);

            if (isClearImmediate)
            {
                break;
            }
            spendTime++;

            // The clock ticks while the remainder is between 0 and warningTime - 1. For example,
            // with givenTime 60 and warningTime 10, it ticks from 9 seconds left down to 0.
            if (givenTime - spendTime <= VarList.warningTime - 1 && givenTime - spendTime >= 0f)
            {
                M_SoundManager.Instance.clockSound.Play();
            }
            UpdateLimitValueText();

        }
    }
    #endregion

    private bool isSfxMute;
    public Image sfxImage;
    public Sprite sfxOnSprite;
    public Sprite sfxOffSprite;

    public Sprite closeCloseIcon;
    public Sprite closeUpIcon;

    /// <summary>
    /// Reads the stored effect-mute setting and shows the matching icon.
    /// </summary>
    private void SetSound()
    {
        isSfxMute = M_DataManager.Instance.dbUser.isEffectMute;

        if (isSfxMute)
        {
            sfxImage.sprite = sfxOffSprite;
        }
        else
        {
            sfxImage.sprite = sfxOnSprite;
        }
    }

    /// <summary>
    /// Flips mute, posts UPDATE_IS_EFFECT_MUTE with the new value so it is stored, and swaps the
    /// icon.
    /// </summary>
    public void SetSfx()
    {
        if (isSfxMute)
        {
            isSfxMute = false;
            M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.UPDATE_IS_EFFECT_MUTE, this, isSfxMute);
            sfxImage.sprite = sfxOnSprite;
        }
        else
        {
            isSfxMute = true;
            M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.UPDATE_IS_EFFECT_MUTE, this, isSfxMute);
            sfxImage.sprite = sfxOffSprite;
        }
    }

    #region 인터페이스 콜백

    /// <summary>
    /// Leaves for the title screen with a loading fade. It records the current stage in
    /// backChangeIndex with isBackChange set, removes the banner, sends an exit analytics event,
    /// stores titleIndex and changes to scene 1.
    /// </summary>
    public void ClickTitleBack(int titleIndex)
    {
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.FRONT_THAN_UI_MEDAL_INACTIVE, this, null);

        M_GameManager.Instance.isTitle = true; M_GameManager.Instance.isPause = true;
        loadingImage.gameObject.SetActive(true);
        loadingImage.DOFade(0.95f, 0.3f);
        loadingText.DOFade(1f, 0.3f);
        loadingAni.DOScale(1f, 0.3f);

        M_GameManager.Instance.backChangeIndex = M_GameManager.Instance.nowStageIndex;
        M_GameManager.Instance.isBackChange = true;

        M_ThirdPartyManager.Instance.BannerDestroy();

        M_SoundManager.Instance.click.Play();
        SA.Analytics.Google.Manager.Client.SendEventHit("GAMERETENTION_TEST" + VarList.nowVer, "STAGEDATA_" + newOrUpdateStrig, M_DataManager.Instance.GetPackStageString() + "_EXIT", 1, false);

        M_GameManager.Instance.nowTitleIndex = titleIndex;

        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.CHANGE_SCENE, this, 1);
    }

    /// <summary>
    /// Same as ClickTitleBack, but it first calls ShowInterstitialAd(true).
    /// </summary>
    public void ClickTitleBackAdsVer(int titleIndex)
    {
        M_ThirdPartyManager.Instance.ShowInterstitialAd(true);

        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.FRONT_THAN_UI_MEDAL_INACTIVE, this, null);


        M_GameManager.Instance.isTitle = true; M_GameManager.Instance.isPause = true;
        loadingImage.gameObject.SetActive(true);
        loadingImage.DOFade(0.95f, 0.3f);
        loadingText.DOFade(1f, 0.3f);
        loadingAni.DOScale(1f, 0.3f);

        M_GameManager.Instance.backChangeIndex = M_GameManager.Instance.nowStageIndex;
        M_GameManager.Instance.isBackChange = true;

        M_ThirdPartyManager.Instance.BannerDestroy();

        M_SoundManager.Instance.click.Play();
        SA.Analytics.Google.Manager.Client.SendEventHit("GAMERETENTION_TEST" + VarList.nowVer, "STAGEDATA_" + newOrUpdateStrig, M_DataManager.Instance.GetPackStageString() + "_EXIT", 1, false);

        M_GameManager.Instance.nowTitleIndex = titleIndex;

        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.CHANGE_SCENE, this, 1);
    }

    /// <summary>
    /// Title exit without setting backChangeIndex or isBackChange. The medal-inactive event is
    /// posted just before the scene change.
    /// </summary>
    public void ClickTitle(int titleIndex)
    {
        M_GameManager.Instance.isTitle = true; M_GameManager.Instance.isPause = true;
        loadingImage.gameObject.SetActive(true);
        loadingImage.DOFade(0.95f, 0.3f);
        loadingText.DOFade(1f, 0.3f);
        loadingAni.DOScale(1f, 0.3f);

        M_ThirdPartyManager.Instance.BannerDestroy();

        M_SoundManager.Instance.click.Play();
        SA.Analytics.Google.Manager.Client.SendEventHit("GAMERETENTION_TEST" + VarList.nowVer, "STAGEDATA_" + newOrUpdateStrig, M_DataManager.Instance.GetPackStageString() + "_EXIT", 1, false);

        M_GameManager.Instance.nowTitleIndex = titleIndex;

        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.FRONT_THAN_UI_MEDAL_INACTIVE, this, null);
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.CHANGE_SCENE, this, 1);
    }

    /// <summary>
    /// Restarts the stage in place. The gameFlow.isInitBlockScale guard ignores taps while a reset
    /// is already in progress. It closes the pause menu, sets the move count back to 0 and clears
    /// the clear flags before posting RESET_EVENT.
    /// </summary>
    public void ClickReset()
    {
        if(!gameFlow.isInitBlockScale)
        {
            Time.timeScale = 1f;
            M_SoundManager.Instance.click.Play();
            SA.Analytics.Google.Manager.Client.SendEventHit("GAMERETENTION_TEST" + VarList.nowVer, "STAGEDATA_" + newOrUpdateStrig, M_DataManager.Instance.GetPackStageString() + "_RESTART", 1, false);
            ClickPause(false);
            gameFlow.isInitBlockScale = true;
            moveCount = 0;
            UpdateLimitValueText();
            isClear = false;
            isClearImmediate = false;
            M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.RESET_EVENT, this, null);
        }
    }

    /// <summary>
    /// Slides the clear popup away so the board can be seen. It swaps the close icon, enables the
    /// badge scale effect, and shows the touch area that calls ClickClearPanelOpen.
    /// </summary>
    public void ClickClearPanelClose()
    {
        clearCloseButtonIcon.transform.DOKill();
        clearCloseButtonIcon.transform.DOScale(0f, 0.1f);
        clearCloseButtonIcon.sprite = closeUpIcon;
        clearCloseButtonIcon.transform.DOScale(1f, 0.1f);
        clearPopUpBackTopScale.enabled = true;

        M_SoundManager.Instance.close.Play();
        clearPanelOpenTouch.SetActive(true);
        clearPanelOpenArea.gameObject.SetActive(true);
        if (gameClearControlCor != null)
        {
            StopCoroutine(gameClearControlCor);
        }
        gameClearControlCor = StartCoroutine(ActiveGameClearControl(false, false));
    }

    /// <summary>
    /// Reverse of ClickClearPanelClose: it slides the popup back with isFirst false, so the staged
    /// reveal is not replayed.
    /// </summary>
    public void ClickClearPanelOpen()
    {
        clearCloseButtonIcon.transform.DOKill();
        clearCloseButtonIcon.transform.DOScale(0f, 0.1f);
        clearCloseButtonIcon.sprite = closeCloseIcon;
        clearCloseButtonIcon.transform.DOScale(1f, 0.1f);
        clearPopUpBackTopScale.enabled = false;

        M_SoundManager.Instance.close.Play();
        clearPanelOpenTouch.SetActive(false);
        clearPanelOpenArea.gameObject.SetActive(false);
        if (gameClearControlCor != null)
        {
            StopCoroutine(gameClearControlCor);
        }
        gameClearControlCor = StartCoroutine(ActiveGameClearControl(true, false));
    }

    /// <summary>
    /// Hints work only before a clear. With hints left it posts SHOW_HINT_STEP1, and with none it
    /// opens the store.
    /// </summary>
    public void ClickHint()
    {
        if (!isClear && !M_GameManager.Instance.isClear)
        {
            if (M_DataManager.Instance.dbUser.remainHint > 0)
            {
                M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.SHOW_HINT_STEP1, this, null);
            }
            else
            {
                ActiveCotrolStorePanel(true);
            }
        }
    }

    //힌트를 사용했을 경우
    private void OnShowHintStep2()
    {
        // Runs after a hint has been used. It counts the hint for analytics and refreshes the
        // counter, showing "+" at zero.
        M_SoundManager.Instance.hint.Play();
        useHintCount++;
        SA.Analytics.Google.Manager.Client.SendEventHit("PAYMENT" + VarList.nowVer, "USEHINT" + newOrUpdateStrig, M_DataManager.Instance.GetPackStageString() + "_USEHINT", 1, false);
        int tmpHint = M_DataManager.Instance.dbUser.remainHint;
        if (tmpHint > 0)
        {
            inGameHintCountText.text = M_DataManager.Instance.dbUser.remainHint.ToString();
        }
        else
        {
            inGameHintCountText.text = "+";
        }
    }

    /// <summary>
    /// Refreshes both hint displays after the stored count changes, for example after a purchase or
    /// reward.
    /// </summary>
    private void OnUpdateDbHintCountApply()
    {
        int tmpHint = M_DataManager.Instance.dbUser.remainHint;
        if (tmpHint > 0)
        {
            inGameHintCountText.text = M_DataManager.Instance.dbUser.remainHint.ToString();
        }
        else
        {
            inGameHintCountText.text = "+";
        }

        haveHintCount.text = "You have now "  + M_DataManager.Instance.dbUser.remainHint + " hint.";
    }

    /// <summary>
    /// Restores time and reloads the main scene, which starts the same stage from scratch.
    /// </summary>
    public void ClickRestart()
    {
        Time.timeScale = 1f;
        M_SoundManager.Instance.click.Play();
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.CHANGE_SCENE, this, (int)EnumList.ScenceIndex.SCENE_INDEX_MAIN);
    }

    public IEnumerator ActiveControlLoading()
    {
        yield return new WaitForSeconds(10f);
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
    #endregion
}

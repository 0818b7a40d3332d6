/*
 * A stage-select button that reacts to three broadcast events: one repaints it for a chosen index,
 * one hides its gold particle, and one shows or hides that particle when the store panel opens or
 * closes. Pressing it hides the particles, plays a click, writes its stage number to the game
 * manager and requests the in-game scene change. Awake registers the listeners and caches the
 * buttons, the title UI manager and the particle, so it must run before any of these events
 * arrive.
 */
using NorvelixLibrary.EventList;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class O_StageSelect : MonoBehaviour
{
    public int thisStage;

    public Image stageButtonImage;
    public Image stageButtonBackImage;
    public Text stageButtonText;

    Button thisButton;
    Button thisButtonBack;

    M_TitleUIManager titleUIManager;

    GameObject goldParticle;

    /// <summary>
    /// Set only when this stage shows tier 3, so the particle can be brought back after the store
    /// panel closes.
    /// </summary>
    bool isGoldenActive;

    #region EventListener
    void InitEventListener()
    {
        M_EventManager.Instance.AddListener(
        EVENT_TYPE.INIT_STAGE_BUTTONS, OnEvent);
        M_EventManager.Instance.AddListener(
        EVENT_TYPE.STAGE_GOLD_PARTICLE_INACTIVE, OnEvent);
        M_EventManager.Instance.AddListener(
        EVENT_TYPE.GOLD_PARTICLE_CONTROL_STORE_PANEL, OnEvent);
    }
    #endregion

    void Awake()
    {
        InitEventListener();

        thisButton = stageButtonImage.GetComponent<Button>();
        thisButtonBack = stageButtonBackImage.GetComponent<Button>();

        titleUIManager = GameObject.Find("Canvas").GetComponent<M_TitleUIManager>();

        // Fetched by child index 4, so the particle object must stay the fifth child of this
        // transform.
        goldParticle = transform.GetChild(4).gameObject;
    }

    public void PointerDown()
    {
        // This is a broadcast, so every registered stage button turns its particle off, not just
        // this one.
        M_EventManager.Instance.PostNotification(
            EVENT_TYPE.STAGE_GOLD_PARTICLE_INACTIVE, this);

        M_SoundManager.Instance.click.Play();

        M_GameManager.Instance.nowStageIndex = thisStage;

        M_EventManager.Instance.PostNotification(
            EVENT_TYPE.CHANGE_IN_GAME_SCENCE, this);
    }

    #region OnEvent
    public void OnEvent(EVENT_TYPE eventType,
        Component sender, object param = null)
    {
        switch (eventType)
        {
            case EVENT_TYPE.INIT_STAGE_BUTTONS:
                // The param must be a boxed int here; any other payload makes the unboxing cast
                // throw.
                OnInitStageButtons((int)param);
                break;

            case EVENT_TYPE.STAGE_GOLD_PARTICLE_INACTIVE:
                OnStageGoldParticleInactive();
                break;

            case EVENT_TYPE.GOLD_PARTICLE_CONTROL_STORE_PANEL:
                OnGoldParticleControlStorePanel((bool)param);
                break;
        }
    }

    void OnGoldParticleControlStorePanel(bool isActive)
    {
        // An open store panel hides the particle; when it closes, only buttons marked golden by
        // the last init show it again.
        if(isActive == true)
        {
            goldParticle.SetActive(false);
        }
        else
        {
            if(isGoldenActive == true)
                goldParticle.SetActive(true);
            else
                goldParticle.SetActive(false);
        }
    }

    void OnStageGoldParticleInactive()
    {
        goldParticle.SetActive(false);
    }

    void OnInitStageButtons(int param)
    {
        isGoldenActive = false;

        // Pads single digits with a zero: stage 7 gives tens 0 and text "07", while stage 12 stays
        // "12".
        int tens = thisStage / 10;

        string stageText;

        if (tens < 1)
            stageText = "0" + thisStage.ToString();
        else
            stageText = thisStage.ToString();

        stageButtonText.text = stageText;
        // The same param indexes both color tables.
        stageButtonImage.color = VarList.pointColor1[param];
        stageButtonBackImage.color = VarList.pointColor2[param];

        var bestStage =
            M_DataManager.Instance.GetBestStage(param);

        // Locks stages more than one past the best: with best 4, stage 6 is locked and stage 5
        // stays playable.
        if (bestStage + 1 < thisStage)
        {
            thisButton.interactable = false;
            thisButtonBack.interactable = false;

            stageButtonImage.color = Color.white;
            stageButtonBackImage.color = Color.white;

            stageButtonImage.sprite = titleUIManager.tierSprite[0];

            return;
        }

        var stageTier =
            M_DataManager.Instance.GetTier(new KeyValuePair<int, int>(
                param, thisStage));

        // The next unplayed stage keeps its front color, gets a white back and uses the base
        // sprite.
        if(bestStage + 1 == thisStage)
        {
            stageButtonBackImage.color = Color.white;
            stageButtonImage.sprite = titleUIManager.tierSprite[0];
            goldParticle.SetActive(false);
        }
        else
        {
            // A tier other than 1, 2 or 3 leaves the front color, sprite and particle as they
            // were.
            if (stageTier == 1)
            {
                stageButtonImage.color = Color.white;
                stageButtonImage.sprite = titleUIManager.tierSprite[1];
                goldParticle.SetActive(false);
            }
            else if (stageTier == 2)
            {
                stageButtonImage.color = Color.white;
                stageButtonImage.sprite = titleUIManager.tierSprite[2];
                goldParticle.SetActive(false);
            }
            else if (stageTier == 3)
            {
                stageButtonImage.color = Color.white;
                stageButtonImage.sprite = titleUIManager.tierSprite[3];
                goldParticle.SetActive(true);
                isGoldenActive = true;
            }
        }

        // Re-enabled here because an earlier init may have locked this button.
        thisButton.interactable = true;
        thisButtonBack.interactable = true;
    }
    #endregion
}

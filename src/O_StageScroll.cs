using NorvelixLibrary.EventList;
using UnityEngine;

/// <summary>
/// The stage list of the chosen pack.
/// </summary>
public class O_StageScroll : MonoBehaviour
{
    public O_StageSelect[] stageButtons;

    void Awake()
    {
        M_EventManager.Instance.AddListener(EVENT_TYPE.INACTIVE_STAGE_BUTTOM, OnEvent);
    }

    public void OnEvent(EVENT_TYPE eventType, Component sender, object param = null)
    {
        if (eventType == EVENT_TYPE.INACTIVE_STAGE_BUTTOM)
        {
            foreach (O_StageSelect button in stageButtons)
            {
                button.gameObject.SetActive(false);
            }
        }
    }

    // Shows one button per stage of the pack (the count the title manager set), then lets them fill in.
    public void OnInitStageButtons(int pack)
    {
        for (int i = 0; i < stageButtons.Length; i++)
        {
            stageButtons[i].gameObject.SetActive(i < M_GameManager.Instance.allStageCount);
        }
        M_EventManager.Instance.PostNotification(EVENT_TYPE.INIT_STAGE_BUTTONS, this, pack);
    }
}

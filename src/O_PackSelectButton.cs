/*
 * Drives one pack button on the title screen. InitButton records whether pack thisPack is open,
 * shows the lock overlay only when it is not, and sets up the child pack group. A later title
 * click either opens that pack's stage selection or, for a locked pack, asks to buy it; both go
 * out as event notifications.
 */
using NorvelixLibrary.EventList;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class O_PackSelectButton : MonoBehaviour
{
    public int thisPack;
    
    private bool isOpen;

    private GameObject lockImage;
    private Image buttonImage;
    private Color firstColor;

    public O_PackGroup packGroup;
    private O_PackScroll packScroll;

    private bool isFirst;

    private void Awake()
    {
        // Depends on the prefab keeping the lock overlay as the third child.
        lockImage = transform.GetChild(2).gameObject;
        packGroup = GetComponentInChildren<O_PackGroup>();
        packScroll = transform.parent.parent.parent.GetComponent<O_PackScroll>();
    }

    private void Start()
    {
        // Read once in Start; while it is true, title clicks do nothing.
        isFirst = M_DataManager.Instance.GetIsFirst();
    }

    public void InitButton(bool tmpIsOpen)
    {
        if (tmpIsOpen)
        {
            lockImage.SetActive(false);
        }
        else
        {
            lockImage.SetActive(true);
        }
        isOpen = tmpIsOpen;
        
        packGroup.InitPackGroup(thisPack, true);
    }

    public void OnPointerClickTitle()
    {
        if (isOpen && M_GameManager.Instance.nowTitleIndex == 1 && !isFirst)
        {
            M_SoundManager.Instance.packSelect.Play();
            M_GameManager.Instance.nowPackIndex = thisPack;
            
            M_EventManager.Instance.PostNotification(EVENT_TYPE.INIT_STAGE_BUTTONS, this, thisPack);
            M_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_TITLE_STEP_STAGE, this);
            M_EventManager.Instance.PostNotification(EVENT_TYPE.TITLE_CAMERA_FOCUS_TRUE, this, thisPack);
        }
        else if(!isOpen && M_GameManager.Instance.nowTitleIndex == 1 && !isFirst)
        {
            M_SoundManager.Instance.click.Play();
            M_GameManager.Instance.nowBuyPack = thisPack;
            M_EventManager.Instance.PostNotification(EVENT_TYPE.CLICK_PACK_BUTTON_BUY, this, thisPack);
        }
    }
}

using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using EventList = NorvelixLibrary.EventList;

/// <summary>
/// The hint offer that appears in-game: it pops in when shown, and plays out once used.
/// </summary>
public class O_HintObject : MonoBehaviour
{
    public Button hintButton;

    void OnEnable()
    {
        hintButton.interactable = true;
        transform.localScale = Vector3.zero;
        transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }

    public void InteractionFalse()
    {
        hintButton.interactable = false;
    }

    public void Show()
    {
        StartCoroutine(ShowCor());
    }

    // Scales out, then tells the UI it is gone (so the idle count starts again) and hides.
    IEnumerator ShowCor()
    {
        transform.DOKill();
        transform.DOScale(0f, 0.3f).SetEase(Ease.InBack).SetUpdate(true);
        yield return new WaitForSecondsRealtime(0.3f);
        M_EventManager.Instance.PostNotification(EventList.EVENT_TYPE.DISAPPEAR_HINT_OBJECT, this);
        gameObject.SetActive(false);
    }
}

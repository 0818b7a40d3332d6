using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A background image that fades in and out forever.
/// </summary>
public class O_InGameBackgroundEffect : MonoBehaviour
{
    // The Image goes from 0 to alpha and back, time seconds each way.
    public void SetAlpha(float alpha, float time)
    {
        Image image = GetComponent<Image>();
        image.DOKill();
        image.DOFade(0f, 0f);
        image.DOFade(alpha, time).SetLoops(-1, LoopType.Yoyo);
    }
}

using DG.Tweening;
using UnityEngine;

/// <summary>
/// A pack's planet with its gift items.
/// </summary>
public class O_PackGroup : MonoBehaviour
{
    // Gift item k (1-based) is items[k - 1]; it is gained when the pack's best stage reaches k x giftStageGap.
    public GameObject[] items;

    public void InitPackGroup(int pack, bool isTitle)
    {
        int gap = M_DataManager.Instance.dbUser.packInfo[pack - 1].giftStageGap;
        int bestStage = M_DataManager.Instance.GetBestStage(pack);
        for (int k = 1; k <= items.Length; k++)
        {
            items[k - 1].SetActive(bestStage >= k * gap);
        }
        // The badges move on the title's map; in game they move only while a gift is shown.
        DoMoveCustum(isTitle);
    }

    public void GainItem(int index)
    {
        if (index < 1 || index > items.Length) return;
        GameObject item = items[index - 1];
        item.SetActive(true);
        item.transform.DOKill();
        item.transform.localScale = Vector3.one;
        item.transform.DOPunchScale(Vector3.one * 0.5f, 0.5f);
    }

    public void DoMoveCustum(bool isOn)
    {
        foreach (MonoBehaviour mover in GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (mover is O_BadgeFadeMoveObject || mover is O_BadgePositionMove || mover is O_BadgeScaleChange || mover is O_Arrow)
            {
                mover.enabled = isOn;
            }
        }
    }
}

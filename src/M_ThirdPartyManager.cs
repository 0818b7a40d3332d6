using UnityEngine;

/// <summary>
/// Hands ads, purchases, links and game services on to their plug-ins.
/// </summary>
public class M_ThirdPartyManager : MonoBehaviour
{
    static M_ThirdPartyManager instance = null;

    public static M_ThirdPartyManager Instance
    {
        get
        {
            return instance;
        }
        set
        {

        }
    }

    public Percent.PercentTracker percentTracker = new Percent.PercentTracker();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            DestroyImmediate(this);
        }
    }

    public void BannerInit()
    {
    }

    public void BannerDestroy()
    {
    }

    public void ShowInterstitialAd(bool isForce)
    {
    }

    public void ShowRewardAd()
    {
    }

    public void PurchaseItem(string productId)
    {
    }

    public void RestoreItem()
    {
    }

    public void ClickRate()
    {
    }

    public void ClickFacebook()
    {
    }

    public void ClickUtube()
    {
    }

    public void ClickMoreGame()
    {
    }

    public void ShowLeaderBoard()
    {
    }

    public void ShowAchievement()
    {
    }

    public void UpdateAchievement(string achievementId)
    {
    }

    public void ShowCrossMarketing()
    {
    }
}

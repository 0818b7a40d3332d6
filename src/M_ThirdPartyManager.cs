/*
 * Forwards the game's ad, purchase, link, leaderboard and achievement requests to the
 * AdsAndServices plug-in, an M_InAppManager on the same object, and Application.OpenURL, all
 * reached through one Instance. Banner and interstitial calls first read M_DataManager's saved
 * no-ads flag, and ad outcomes reach the rest of the game as M_EventManager notifications rather
 * than return values.
 */
using UnityEngine;
using NorvelixLibrary.EventList;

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
        // Ignores its value, so only Awake sets the instance.
        set
        {

        }
    }

    public Percent.PercentTracker percentTracker = new Percent.PercentTracker();

    // The addresses the rate, Facebook, YouTube and more-games buttons open (set in the scene).
    public string rateUrl;
    public string facebookUrl;
    public string youtubeUrl;
    public string moreGamesUrl;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Removes only this duplicate component, not its GameObject.
            DestroyImmediate(this);
        }
    }

    public void BannerInit()
    {
        if (!M_DataManager.Instance.dbUser.isBuyNoAds)
        {
            AdsAndServices.ShowBanner();
        }
    }

    public void BannerDestroy()
    {
        AdsAndServices.DestroyBanner();
    }

    /// <summary>
    /// With no-ads bought, neither the ad nor its count is posted; the count goes out as soon as
    /// the show call returns.
    /// </summary>
    public void ShowInterstitialAd(bool isForce)
    {
        if (!M_DataManager.Instance.dbUser.isBuyNoAds)
        {
            AdsAndServices.ShowInterstitial();
            M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_INTERS_ADS_COUNT, this);
        }
    }

    public void ShowRewardAd()
    {
        // VIDEO_REWARD waits for the plug-in to invoke the callback, and this ad skips the no-ads
        // check.
        AdsAndServices.ShowRewardedVideo(() => M_EventManager.Instance.PostNotification(EVENT_TYPE.VIDEO_REWARD, this));
    }

    public void PurchaseItem(string productId)
    {
        // GetComponent looks up M_InAppManager on this object at each call.
        GetComponent<M_InAppManager>().BuyProduct(productId);
    }

    public void RestoreItem()
    {
        GetComponent<M_InAppManager>().Restore();
    }

    public void ClickRate()
    {
        Application.OpenURL(rateUrl);
    }

    public void ClickFacebook()
    {
        Application.OpenURL(facebookUrl);
    }

    public void ClickUtube()
    {
        Application.OpenURL(youtubeUrl);
    }

    public void ClickMoreGame()
    {
        Application.OpenURL(moreGamesUrl);
    }

    public void ShowLeaderBoard()
    {
        AdsAndServices.ShowLeaderboard();
    }

    public void ShowAchievement()
    {
        AdsAndServices.ShowAchievements();
    }

    public void UpdateAchievement(string achievementId)
    {
        AdsAndServices.UpdateAchievement(achievementId);
    }

    public void ShowCrossMarketing()
    {
        AdsAndServices.ShowCrossPromotion();
    }
}

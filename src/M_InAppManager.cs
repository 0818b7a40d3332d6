/*
 * Runs in-app purchases for a Unity game. It connects the billing client on Awake, starts
 * purchases, checks each successful purchase against a remote receipt-validation service, and
 * grants the reward only after that check passes. BuyProduct subscribes
 * OnPurchaseFlowFinishedAction and then calls Purchase. That handler unsubscribes itself and, on
 * success, starts the PostReceipt coroutine, which calls inappResult only when the server answers
 * exactly "true". inappResult turns the product id into M_EventManager notifications and
 * M_DataManager changes. Restore reads ownership of the no-ads and pack products and reapplies
 * those grants when the player taps Ok.
 */
using System;
using System.Runtime;
using UnityEngine;
using NorvelixLibrary.EventList;
using System.Text;

/// <summary>
/// Must be attached to a GameObject so that Awake runs and StartCoroutine can drive the validation
/// request.
/// </summary>
public class M_InAppManager : MonoBehaviour
{
    /// <summary>
    /// Production endpoint; PostReceipt switches to DevUrl when Debug.isDebugBuild is true.
    /// </summary>
    private string Url = "https://api.receipts.example/v3/receipt/validation";
    private string DevUrl = "https://dev.receipts.example/v3/receipt/validation";
    /// <summary>
    /// Sent as the gameId form field with every validation request.
    /// </summary>
    private string gameID = "YOUR_GAME_ID";
    /// <summary>
    /// Written by BuyProduct before a purchase starts and read by PostReceipt after the store
    /// callback, so it holds the value from the most recent BuyProduct call and stays empty until
    /// the first one.
    /// </summary>
    private string uuid = string.Empty;

    private void Awake()
    {
        // Subscribing before Connect lets a result raised during Connect still reach the handler,
        // which removes itself after the first result.
        UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
        UM_InAppPurchaseManager.Client.Connect();
    }

    /// <summary>
    /// Re-grants owned products from the billing client's ownership state without contacting the
    /// validation server; only the no-ads product and packs 2 to 7 are checked. Grants run only
    /// when the player taps Ok. For example, owning pack3 and pack5 gives SetPackGain(3) and
    /// SetPackGain(5), and the no-ads notification is posted once for each of them.
    /// </summary>
    public void Restore()
    {
        MNP.ShowPreloader("SYSTEM", "LOADING");
        
        // Ownership is read once here and captured by the Ok lambda, so the grants reflect the
        // state at the moment Restore was called.
        bool IsPurchased1 = UM_InAppPurchaseManager.Client.IsProductPurchased("linkisland_noads");
        bool IsPurchased2 = UM_InAppPurchaseManager.Client.IsProductPurchased("linkisland_pack2");
        bool IsPurchased3 = UM_InAppPurchaseManager.Client.IsProductPurchased("linkisland_pack3");
        bool IsPurchased4 = UM_InAppPurchaseManager.Client.IsProductPurchased("linkisland_pack4");
        bool IsPurchased5 = UM_InAppPurchaseManager.Client.IsProductPurchased("linkisland_pack5");
        bool IsPurchased6 = UM_InAppPurchaseManager.Client.IsProductPurchased("linkisland_pack6");
        bool IsPurchased7 = UM_InAppPurchaseManager.Client.IsProductPurchased("linkisland_pack7");

        // Owning any one of the seven products is enough to take the success path.
        if (IsPurchased1 || IsPurchased2 || IsPurchased3 || IsPurchased4 || IsPurchased5 || IsPurchased6 || IsPurchased7)
        {
            MNP.HidePreloader();
            MNPopup popup = new MNPopup("SYSTEM", "Restore Complete");

            //add action to the first button
            popup.AddAction("Ok", () => { 
                if (IsPurchased1) {
                    M_ThirdPartyManager.Instance.BannerDestroy();
                    M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                }

                // Each pack block repeats the banner removal and the no-ads notification, so these
                // run once per owned product.
                if (IsPurchased2) {
                    M_ThirdPartyManager.Instance.BannerDestroy();
                    M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                    M_DataManager.Instance.SetPackGain(2);
                }

                if (IsPurchased3) {
                    M_ThirdPartyManager.Instance.BannerDestroy();
                    M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                    M_DataManager.Instance.SetPackGain(3);
                }

                if(IsPurchased4)  {
                    M_ThirdPartyManager.Instance.BannerDestroy();
                    M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                    M_DataManager.Instance.SetPackGain(4);
                }

                if (IsPurchased5) {
                    M_ThirdPartyManager.Instance.BannerDestroy();
                    M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                    M_DataManager.Instance.SetPackGain(5);
                }

                if (IsPurchased6) {
                    M_ThirdPartyManager.Instance.BannerDestroy();
                    M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                    M_DataManager.Instance.SetPackGain(6);
                }

                if (IsPurchased7) {
                    M_ThirdPartyManager.Instance.BannerDestroy();
                    M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                    M_DataManager.Instance.SetPackGain(7);    
                }
                // Runs after all grants whenever Ok is pressed. Dismissing the popup without Ok
                // only logs, so nothing is granted in that case.
                M_GameManager.Instance.nowTitleIndex = 0;
                M_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, (object)1);
                Debug.Log("Get Item");
    
            });

            //add dismiss action
            popup.AddDismissListener(() => { Debug.Log("dismiss listener"); });


            //Show popup 
            popup.Show();

        }
        else
        {
            // Nothing owned: both popup callbacks only log, so no game state changes.
            MNP.HidePreloader();
            MNPopup popup = new MNPopup("SYSTEM", "You don't have Restore Items");

            //add action to the first button
            popup.AddAction("Ok", () => { Debug.Log("Ok action callback"); });

            //add dismiss action
            popup.AddDismissListener(() => { Debug.Log("dismiss listener"); });


            //Show popup 
            popup.Show();
        }

    }

    /// <summary>
    /// Unsubscribes first, so only the first connection result reaches this handler. A failure is
    /// only logged; BuyProduct checks IsConnected again at purchase time.
    /// </summary>
    private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
    
        UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
        if (result.isSuccess)
        {
            Debug.Log("Connected");
        }
        else
        {
            Debug.Log("연결 안됨");
        }
    }

    /// <summary>
    /// product is a store product id that inappResult later matches against its switch cases. A new
    /// finish handler is added on each call, and that handler removes itself after one result.
    /// </summary>
    public void BuyProduct(string product)
    {
        UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;

        // Falls back to the literal "0000" unless the loader reports that a UUID exists.
        uuid = "0000";
        if (Percent.UUIDLoader.hasUUID())
        {
            uuid = Percent.UUIDLoader.tryGetUUID();
        }

        // The preloader is hidden again at the end of this method, whether or not Purchase was
        // called.
        MNP.ShowPreloader("SYSTEM", "LOADING");
        if (UM_InAppPurchaseManager.Client.IsConnected)
        {
            // The outcome arrives later through OnPurchaseFinished to
            // OnPurchaseFlowFinishedAction.
            UM_InAppPurchaseManager.Client.Purchase(product);
            Debug.Log("구매 시작 : "+product);
        } else {
            Debug.Log("Not Connected");
        }

        MNP.HidePreloader();
    }



    /// <summary>
    /// Applies rewards for a product id whose receipt passed validation; it is called only from
    /// PostReceipt. The sound, the tracker call and the success popup run for every id, including
    /// ids that match no case and so get no reward. For example, "linkisland_hint_16" posts
    /// UPDATE_DB_HINT_COUNT with 16.
    /// </summary>
    private void inappResult(string product)
    {
        Debug.Log("보상 지급");


        string state;
        // Tags the analytics action as "BUYHINTNEW" or "BUYHINTUPDATE", depending on isNewUser.
        if (M_DataManager.Instance.dbUser.isNewUser)
        {
            state = "NEW";
        }
        else
        {
            state = "UPDATE";
        }

        M_SoundManager.Instance.afterReward.Play();
        // Fires before the switch, so it runs for every validated product.
        M_ThirdPartyManager.Instance.percentTracker.triggerInAppPurchase(product);


        switch (product)
        {
            // Hint packs also remove the banner and post the no-ads flag. They then send an
            // analytics hit in category "PAYMENT" plus VarList.nowVer, labelled with the best pack
            // stage plus the pack suffix.
            case "linkisland_hint_3":
                M_ThirdPartyManager.Instance.BannerDestroy();
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                SA.Analytics.Google.Manager.Client.SendEventHit("PAYMENT"+VarList.nowVer, "BUYHINT"+state, M_DataManager.Instance.GetBestPackStageString() + "_HINTPACK_3", -1);
                // The hint amount posted equals the number in the product id: 3 here, and 16, 33
                // or 78 in the cases below.
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_HINT_COUNT, this, (object)3);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.REWARD_EFFECT, this, null);
            
                break;
            case "linkisland_hint_16":
                M_ThirdPartyManager.Instance.BannerDestroy();
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                SA.Analytics.Google.Manager.Client.SendEventHit("PAYMENT"+VarList.nowVer, "BUYHINT"+state, M_DataManager.Instance.GetBestPackStageString() + "_HINTPACK_16", 1);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_HINT_COUNT, this, (object)16);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.REWARD_EFFECT, this, null);
     
                break;
            case "linkisland_hint_33":
                M_ThirdPartyManager.Instance.BannerDestroy();
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                SA.Analytics.Google.Manager.Client.SendEventHit("PAYMENT"+VarList.nowVer, "BUYHINT"+state, M_DataManager.Instance.GetBestPackStageString() + "_HINTPACK_33", 1);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_HINT_COUNT, this, (object)33);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.REWARD_EFFECT, this, null);
            
                break;
            case "linkisland_hint_78":
                M_ThirdPartyManager.Instance.BannerDestroy();
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                SA.Analytics.Google.Manager.Client.SendEventHit("PAYMENT"+VarList.nowVer, "BUYHINT"+state, M_DataManager.Instance.GetBestPackStageString() + "_HINTPACK_78", 1);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_HINT_COUNT, this, (object)78);
                
                M_EventManager.Instance.PostNotification(EVENT_TYPE.REWARD_EFFECT, this, null);

                break;


            // No-ads alone records no pack and posts no UPDATE_BUY_PACK_INIT.
            case "linkisland_noads":
                M_ThirdPartyManager.Instance.BannerDestroy();
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                break;

            // For pack products, SetPackGain and UPDATE_BUY_PACK_INIT carry the same pack number,
            // for example 2 for "linkisland_pack2".
            case "linkisland_pack2":
                M_ThirdPartyManager.Instance.BannerDestroy();
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                M_DataManager.Instance.SetPackGain(2);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_BUY_PACK_INIT, this, (object)2);
                break;

            case "linkisland_pack3":
                M_ThirdPartyManager.Instance.BannerDestroy();
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                M_DataManager.Instance.SetPackGain(3);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_BUY_PACK_INIT, this, (object)3);
                break;

            case "linkisland_pack4":
                M_ThirdPartyManager.Instance.BannerDestroy();
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                M_DataManager.Instance.SetPackGain(4);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_BUY_PACK_INIT, this, (object)4);
                break;

            case "linkisland_pack5":
                M_ThirdPartyManager.Instance.BannerDestroy();
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                M_DataManager.Instance.SetPackGain(5);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_BUY_PACK_INIT, this, (object)5);
                break;

            case "linkisland_pack6":
                M_ThirdPartyManager.Instance.BannerDestroy();
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                M_DataManager.Instance.SetPackGain(6);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_BUY_PACK_INIT, this, (object)6);
                break;

            case "linkisland_pack7":
                M_ThirdPartyManager.Instance.BannerDestroy();
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_DB_IS_BUY_NO_ADS, this, (object)true);
                M_DataManager.Instance.SetPackGain(7);
                M_EventManager.Instance.PostNotification(EVENT_TYPE.UPDATE_BUY_PACK_INIT, this, (object)7);
                break;
        }

        // Reached for every validated id, after the switch.
        MNP.HidePreloader();
        MNPopup popup = new MNPopup("SYSTEM", "Purchase Success");

        //add action to the first button
        popup.AddAction("Ok", () => { Debug.Log("Ok action callback"); });

        //add dismiss action
        popup.AddDismissListener(() => { Debug.Log("dismiss listener"); });

        //Show popup 
        popup.Show();
    }

    /// <summary>
    /// BuyProduct adds one subscription per call, and removing one here per result keeps handlers
    /// from piling up. Success hands the result to PostReceipt; a failure or cancel only hides the
    /// preloader and logs, granting nothing.
    /// </summary>
    private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result) {
    
        Debug.Log("구매 종료");
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;

        if(result.isSuccess)
        {
            StartCoroutine(PostReceipt(result));
        }
        else
        {
            //실패함
            MNP.HidePreloader();
            Debug.Log("제품 : " + result.product.id + "구매 실패 또는 취소");
        }
      
    }

    /// <summary>
    /// Sends the purchase to the validation server as form fields os, gameId, uuid and payload. The
    /// payload is JSON built from Google_PurchaseInfo, for example
    /// {"packageName":"P","productId":"S","token":"T"}. os is always "android".
    /// </summary>
    private System.Collections.IEnumerator PostReceipt(UM_PurchaseResult result)
    {
        Debug.Log("영수증 검증 시작");
        string os = "android";
        StringBuilder sb = new StringBuilder();
        sb.Append("{\"packageName\":\"");
        sb.Append(result.Google_PurchaseInfo.PackageName);
        sb.Append("\",\"productId\":\"");
        sb.Append(result.Google_PurchaseInfo.SKU);
        sb.Append("\",\"token\":\"");
        sb.Append(result.Google_PurchaseInfo.Token);
        sb.Append("\"}");
        string payload = sb.ToString();
        WWWForm data = new WWWForm();
        data.AddField("os", os);
        data.AddField("gameId", gameID);
        data.AddField("uuid", uuid);
        data.AddField("payload", payload);

        // Debug builds post to DevUrl; release builds post to Url.
        string url = Url;
        if(Debug.isDebugBuild) {
            url = DevUrl;
        }

        WWW www = new WWW(url, data);
        // Counts frame time while the request is pending. Once more than 10 seconds pass without
        // completion, the request is disposed, an "Unverified Order" popup is shown and the
        // coroutine ends with no reward.
        float timer = 0;

        while(!www.isDone) {
            if(timer > 10f)
            {
                //시간도 초과 + 완료도 안될 경우
                MNP.HidePreloader();
                Debug.Log("시간 초과");
                www.Dispose();
                MNPopup timeoutPopup = new MNPopup("SYSTEM", "Unverified Order");

                //add action to the first button
                timeoutPopup.AddAction("Ok", () => { Debug.Log("Ok action callback"); });

                //add dismiss action
                timeoutPopup.AddDismissListener(() => { Debug.Log("dismiss listener"); });

                //Show popup 
                timeoutPopup.Show();
                yield break;
            }
            timer += Time.deltaTime;
            yield return null;
        }
        // The loop above has already waited for isDone, so this yield adds no further wait for the
        // request.
        yield return www;

        // Verified only when there is no error and the body is exactly "true", compared
        // case-sensitively with no trimming. "True" or "true" followed by a newline both fail.
        bool verified = string.IsNullOrEmpty(www.error) && www.text != null && www.text.Equals("true");
        // A failed check disposes the request, hides the preloader and shows "Unverified Order"
        // without granting anything.
        if(!verified)
        {
            Debug.Log("영수증 비일치");
            www.Dispose();
            MNP.HidePreloader();
            MNPopup popup = new MNPopup("SYSTEM", "Unverified Order");

            //add action to the first button
            popup.AddAction("Ok", () => { Debug.Log("Ok action callback"); });

            //add dismiss action
            popup.AddDismissListener(() => { Debug.Log("dismiss listener"); });

            //Show popup 
            popup.Show();
            yield break;
        }

        // This is the only path on which inappResult runs, so rewards depend on the server answer.
        Debug.Log("영수증 일치");

        //완료됨
        inappResult(result.product.id);

        // Disposed only after the rewards have been applied.
        www.Dispose();
    }
}

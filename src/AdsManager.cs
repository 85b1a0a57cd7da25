/*
 * Runs interstitial and rewarded-video ads through WJUtils from one component that InitAdsManager
 * creates, keeps across scene loads and exposes as Inst. GameOverManage reads a comma-separated
 * map setting to decide whether an interstitial plays before the caller's callback runs.
 * PlayChartBoost stores that callback and hands it to whichever path finishes first: the
 * interstitial stop event, a 5-second timeout, or an immediate fallback when no ad can show.
 * Rewarded videos store a close callback that runs only once the lock key reports unlocked.
 */
using DG.Tweening;
using UnityEngine;

#pragma warning disable CS0162
public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so InitAdsManager must run before GameOverManage dereferences it.
    /// </summary>
    public static AdsManager Inst = null;

    private ED_Void EventVideoClose = null;
    /// <summary>
    /// Source id of the last rewarded-video request; it is only written here.
    /// </summary>
    private int FreeRewardMTA = 0;
    private ED_Void EventChartBoostEnd = null;

    public static void InitAdsManager()
    {
        var AdsMgr = new GameObject("___AdsManager").AddComponent<AdsManager>();
        DontDestroyOnLoad(AdsMgr.gameObject);        
    }

    void Awake()
    {
        Inst = this;
    }

    public static void GameOverManage(MapTemplate temp, int mtFrom,ED_Void callback)
    {
        bool insert = false;
        // Only the token "3" enables the ad; for example "1,3" plays an interstitial, while "1,2"
        // or an empty string goes straight to the callback.
        var templist = temp.GameOverManage.Split(',');
        foreach (var temps in templist)
        {
            switch (temps)
            {
                case "3"://游戏失败增加广告  
                    insert = true;                                      
                    break;
            }
        }
        if (insert)
        {        
            AdsManager.Inst.PlayChartBoost(callback,mtFrom);          
        }
        else
        {
            // The current map template is cleared only on the no-ad path; the ad path leaves it
            // untouched.
            GameArchives.NowMapTemplate = null;
            callback?.Invoke();            
        }
    }

	public bool PlayFreeRewardVideo(string getFreeLockKey, int from, ED_Void videoClose)
    {
        FreeRewardMTA = from;

        // The video plays only when one is ready and this is not a test-flight build; otherwise a
        // tip is shown and a NotReady failure is tracked.
        if (WJUtils.IsGetFreeRewardVideoReady(false, string.Empty) && !GameArchives.IsTestFlightPackage())
        {
            EventVideoClose = videoClose;
            // Subscribed before playing so the close event cannot be missed; the handler
            // unsubscribes itself on the first close.
            WJUtils.OnGetFreeRewardVideoClose += OnGetFreeRewardVideoClose;
            WJUtils.PlayGetFreeRewardVideo(getFreeLockKey, true);

            return true;
        }
        else
        {
            PopupTipsPanel.PopupTips(Common.GetString("@1010"));
            MT.TrackADS("rewardedVideo", 3, from, MT.ADS_FAILED.NotReady);
        }

        return false;
    }

    public void OnGetFreeRewardVideoClose(string getFreeLockKey, int rewarded)
    {
        WJUtils.OnGetFreeRewardVideoClose -= OnGetFreeRewardVideoClose;

        // If the key is not unlocked, EventVideoClose stays stored and is not run.
        if (WJUtils.IsGetFreeUnlocked(getFreeLockKey))
        {
            GameArchives.s_last_show_ads_time = System.DateTime.Now;

            if (EventVideoClose != null)
            {
                EventVideoClose();
                EventVideoClose = null;
            }
        }
    }

	public void PlayChartBoost(ED_Void callback, int from)
    {
        EventChartBoostEnd = callback;

        // The ad is shown only when one is ready, more than 60 seconds have passed since
        // s_last_show_ads_time, and this is not a test-flight build.
        if (WJUtils.IsInterstitialReady() && (System.DateTime.Now - GameArchives.s_last_show_ads_time).TotalSeconds > 60 && !GameArchives.IsTestFlightPackage())
        {
            Common.ShowChartBoost(true, true,from);
            // If the interstitial has not started within 5 seconds, NoChartBoost unhooks both
            // events and runs the callback; OnChartBoostStart cancels this timer.
            Invoke("NoChartBoost", 5f);

            WJUtils.onInterstitialStart += OnChartBoostStart;
            WJUtils.onInterstitialStop += DoAdsCallback;
        }
        else
        {
            // The failure reason is tracked in order, NotReady before Cooldown; a test-flight
            // build tracks neither but still runs the callback.
            if (!WJUtils.IsInterstitialReady())
                MT.TrackADS("interstitial", 3, from, MT.ADS_FAILED.NotReady);
            else if ((System.DateTime.Now - GameArchives.s_last_show_ads_time).TotalSeconds <= 60)
                MT.TrackADS("interstitial", 3, from, MT.ADS_FAILED.Cooldown);

            DoAdsCallback();
        }
    }

    void OnChartBoostStart()
    {
        if (IsInvoking("NoChartBoost"))
            CancelInvoke("NoChartBoost");
        WJUtils.onInterstitialStart -= OnChartBoostStart;
    }

    public void NoChartBoost()
    {
        WJUtils.onInterstitialStart -= OnChartBoostStart;
        WJUtils.onInterstitialStop -= DoAdsCallback;
        MT.TrackADS("interstitial", 3, 2, MT.ADS_FAILED.Timeout);
        DoAdsCallback();
        return;
    }

    void DoAdsCallback()
    {
        // The stop handler detaches itself, so each shown interstitial runs the callback once.
        WJUtils.onInterstitialStop -= DoAdsCallback;
        EventChartBoostEnd?.Invoke();
    }
}

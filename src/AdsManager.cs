/*
 * Wraps the IronSource ad SDK around one shared instance. Awake publishes inst and subscribes four
 * rewarded-video callbacks, and Init then starts the SDK with appKey. ShowRewardedVideoAd records
 * the caller's source before showing. When the rewarded callback arrives, that source goes to
 * rewardedVideoFinish subscribers and to a Firebase event; the closed callback resumes sound and
 * notifies rewardedVideoUsed. Because nowSource is a single field, a second show before the reward
 * would report only the later source.
 */
using UnityEngine;

/// <summary>
/// 广告管理器：激励视频、插屏和横幅广告（IronSource）
/// </summary>
public class AdsManager : MonoBehaviour
{
    public static AdsManager inst;

    public string appKey = string.Empty;

    /// <summary>
    /// 激励视频的来源，看完后按来源发奖励
    /// </summary>
    public enum RVSource
    {
        None,
        StoreUnlock,
        Mul_Prodece,
        ItemA,
        ItemFly,
        Offline_Produce,
    }

    public delegate void RewardedVideoReady();
    public RewardedVideoReady rewardedVideoReady;
    public delegate void RewardedVideoUsed();
    public RewardedVideoUsed rewardedVideoUsed;
    public delegate void RewardedVideoFinish(RVSource source);
    public RewardedVideoFinish rewardedVideoFinish;

    /// <summary>
    /// The source stays None until the first ShowRewardedVideoAd call. It is not reset after a
    /// reward, so a stray reward would repeat the last source.
    /// </summary>
    private RVSource nowSource;

    private void Awake()
    {
        // If several AdsManager objects wake, the last one's Awake overwrites inst. Each of them
        // still adds its own event handlers.
        inst = this;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChanged;
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpened;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewarded;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosed;
    }

    public void Init()
    {
        IronSource.Agent.init(appKey);
    }

    public bool IsRewardedVideoAdReady()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    /// <summary>
    /// 播放激励视频，记下来源
    /// </summary>
    public void ShowRewardedVideoAd(RVSource source)
    {
        nowSource = source;
        IronSource.Agent.showRewardedVideo();
    }

    public void ShowInterstitialAd()
    {
        // An interstitial is shown only if the SDK already reports one ready at this call.
        // Otherwise this call just requests a load.
        IronSource.Agent.loadInterstitial();
        if (IronSource.Agent.isInterstitialReady())
        {
            IronSource.Agent.showInterstitial();
        }
    }

    public void ShowBannerAd()
    {
        IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
    }

    void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }

    #region CALL BACK
    void RewardedVideoAvailabilityChanged(bool available)
    {
        // The available flag is not passed on, so subscribers learn only that availability
        // changed. The null check covers the case where nothing is subscribed.
        if (rewardedVideoReady != null)
            rewardedVideoReady();
    }

    //广告打开时关闭背景音乐
    void RewardedVideoAdOpened()
    {
        SoundManager._inst.RewardedVideoOpen();
    }

    void RewardedVideoAdRewarded(IronSourcePlacement placement)
    {
        if (rewardedVideoFinish != null)
            rewardedVideoFinish(nowSource);
        FirebaseManager._inst.SendEvent(FirebaseEventType.观看广告, nowSource.ToString());
    }

    void RewardedVideoAdClosed()
    {
        SoundManager._inst.RewardedVideoClose();
        if (rewardedVideoUsed != null)
            rewardedVideoUsed();
    }
    #endregion
}

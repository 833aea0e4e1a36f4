// Stand-in for the ad network's SDK (IronSource), an ad service that can't be had here. It is
// compiled with the game, as the SDK's scripts are (the game carries its IronSourceBannerPosition).
// After init a rewarded video is always available; showing one raises opened at once, then
// rewarded and closed a moment later; interstitials and banners are only logged. Not the SDK's code.
using System;
using System.Collections;
using UnityEngine;

public class IronSourcePlacement
{
    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }
    public string placementName { get; private set; }
    public string rewardName { get; private set; }
    public int rewardAmount { get; private set; }
}

public class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize BANNER = new IronSourceBannerSize("BANNER");
    readonly string description;
    IronSourceBannerSize(string description) { this.description = description; }
    public string Description { get { return description; } }
}

public static class IronSourceEvents
{
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;

    internal static void AvailabilityChanged(bool available) { onRewardedVideoAvailabilityChangedEvent?.Invoke(available); }
    internal static void Opened() { onRewardedVideoAdOpenedEvent?.Invoke(); }
    internal static void Rewarded(IronSourcePlacement placement) { onRewardedVideoAdRewardedEvent?.Invoke(placement); }
    internal static void Closed() { onRewardedVideoAdClosedEvent?.Invoke(); }
}

public class IronSource
{
    /// <summary>Runs the SDK's callbacks on later frames, as the SDK's event object does.</summary>
    class EventRunner : MonoBehaviour { }

    public static IronSource Agent { get; } = new IronSource();

    bool initialized;
    EventRunner runner;

    static void Note(string text) { Console.WriteLine("[IronSource] " + text); }

    EventRunner Runner
    {
        get
        {
            if (runner == null) runner = new GameObject("IronSourceEvents").AddComponent<EventRunner>();
            return runner;
        }
    }

    public void init(string appKey)
    {
        initialized = true;
        Note("init " + appKey);
        Runner.StartCoroutine(Later(0f, () => IronSourceEvents.AvailabilityChanged(true)));
    }

    public bool isRewardedVideoAvailable() { return initialized; }

    public void showRewardedVideo()
    {
        if (!initialized)
        {
            Note("showRewardedVideo: no video loaded");
            return;
        }
        Note("showRewardedVideo: opened");
        IronSourceEvents.Opened();
        Runner.StartCoroutine(Later(1f, () =>
        {
            Note("showRewardedVideo: rewarded, closed");
            IronSourceEvents.Rewarded(new IronSourcePlacement("DefaultRewardedVideo", "Virtual Item", 1));
            IronSourceEvents.Closed();
        }));
    }

    public void loadInterstitial() { Note("loadInterstitial"); }
    public bool isInterstitialReady() { return initialized; }
    public void showInterstitial() { Note("showInterstitial"); }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        Note("loadBanner " + size.Description + " " + position);
    }

    public void onApplicationPause(bool isPaused) { }

    static IEnumerator Later(float seconds, Action action)
    {
        yield return new WaitForSecondsRealtime(seconds);
        action();
    }
}

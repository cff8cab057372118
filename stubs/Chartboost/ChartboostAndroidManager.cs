// Stand-in for the Chartboost plugin's ChartboostAndroidManager: the events the ad service raises;
// interstitial and URL events carry the location or URL, the more-apps ones mostly nothing.
using System;

// Most events are never raised here; they exist for the game to subscribe to.
#pragma warning disable CS0067

public static class ChartboostAndroidManager
{
    public static event Action didFailToCacheMoreAppsEvent;
    public static event Action<string> didCacheInterstitialEvent;
    public static event Action didCacheMoreAppsEvent;
    public static event Action<string> didFinishInterstitialEvent;
    public static event Action<string> didFinishMoreAppsEvent;
    public static event Action didCloseMoreAppsEvent;
    public static event Action<string> didFailToCacheInterstitialEvent;
    public static event Action<string> didShowInterstitialEvent;
    public static event Action didShowMoreAppsEvent;
    public static event Action<string> didFailToLoadUrlEvent;

    internal static void RaiseDidShowInterstitial(string location)
    {
        if (didShowInterstitialEvent != null)
        {
            didShowInterstitialEvent(location);
        }
    }
}

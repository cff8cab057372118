// Stand-in for the Flurry ads plugin's FlurryAndroidManager: the events the ad service raises,
// each with the ad space name.
using System;

// Most events are never raised here; they exist for the game to subscribe to.
#pragma warning disable CS0067

public static class FlurryAndroidManager
{
    public static event Action<string> adAvailableForSpaceEvent;
    public static event Action<string> adNotAvailableForSpaceEvent;
    public static event Action<string> onAdClosedEvent;
    public static event Action<string> onApplicationExitEvent;
    public static event Action<string> onRenderFailedEvent;
    public static event Action<string> spaceDidFailToReceiveAdEvent;
    public static event Action<string> spaceDidReceiveAdEvent;
    public static event Action<string> onAdClickedEvent;
    public static event Action<string> onAdOpenedEvent;
    public static event Action<string> onVideoCompletedEvent;

    internal static void RaiseSpaceDidReceiveAd(string adSpace)
    {
        if (spaceDidReceiveAdEvent != null)
        {
            spaceDidReceiveAdEvent(adSpace);
        }
    }
}

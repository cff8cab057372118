// Stand-in for the Chartboost plugin's ChartboostAndroid: starts the service and shows
// interstitials. No ads exist here; each call is logged and a shown interstitial is reported.
using UnityEngine;

public static class ChartboostAndroid
{
    public static void init(string appId, string appSignature, bool option)
    {
        Debug.Log("Chartboost: init(" + appId + ", " + appSignature + ", " + option + ")");
    }

    public static void showInterstitial(string location)
    {
        Debug.Log("Chartboost: showInterstitial(" + location + ")");
        ChartboostAndroidManager.RaiseDidShowInterstitial(location);
    }
}

// Stand-in for the Flurry ads plugin's FlurryAndroid: starts a session, fetches and shows ads. No
// ads exist here; each call is logged and every fetched space is received at once.
using UnityEngine;

public static class FlurryAndroid
{
    public static void onStartSession(string apiKey, bool optionA, bool optionB)
    {
        Debug.Log("Flurry: onStartSession(" + apiKey + ", " + optionA + ", " + optionB + ")");
    }

    public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement placement)
    {
        Debug.Log("Flurry: fetchAdsForSpace(" + adSpace + ", " + placement + ")");
        FlurryAndroidManager.RaiseSpaceDidReceiveAd(adSpace);
    }

    public static void displayAd(string adSpace, FlurryAdPlacement placement, long timeout)
    {
        Debug.Log("Flurry: displayAd(" + adSpace + ", " + placement + ", " + timeout + ")");
    }
}

/*
 * Runs Flurry banner and Chartboost interstitial ads on Android through a scene singleton. Awake
 * publishes the instance, OnEnable subscribes handlers to both SDKs' static events, and OnDisable
 * removes the same set. Start then opens a Flurry session and initializes Chartboost with IDs
 * picked by the team flag. Other code calls ShowFlurryBannerAds or ShowChartboostAds through
 * instance. A Flurry fetch finishes in spaceDidReceiveAdEvent, which displays the banner, while
 * every other handler only logs.
 */
using System;
using UnityEngine;
using System.Collections;

public class AdsModel : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it is null until this component has awoken; if several copies exist, the
	/// last one to awake overwrites it.
	/// </summary>
	public static AdsModel instance;

	/// <summary>
	/// Never assigned, so it stays false and every key, ID and ad space name uses
	/// the TeamDS branch.
	/// </summary>
	private bool isTeamBJs;

	/// <summary>
	/// Never assigned here, so both the fetch and the display pass this type's default value.
	/// </summary>
	private FlurryAdPlacement flurryAdPlacement;
	/// <summary>
	/// Used as the suffix of the fetched space name, and on its own as the space name when
	/// displaying.
	/// </summary>
	private string FLURRY_BANNER = "banner";

	#region Init

	/// <summary>
	/// Unity runs every Awake before any Start, so publishing here lets other objects' Start
	/// methods find instance.
	/// </summary>
	void Awake(){
		instance = this;
	}

	/// <summary>
	/// Unity calls OnEnable before Start, so the handlers are already subscribed when the SDKs
	/// initialize and can receive their first events.
	/// </summary>
	void Start () {
		InitFlurry();
		InitChartboost();
	}

	void Update () {
	
	}

	/// <summary>
	/// The SDK events are static, so each subscription here is paired with a removal in OnDisable;
	/// without that pairing, re-enabling would add each handler twice.
	/// </summary>
	void OnEnable() {
		//flurry
		FlurryAndroidManager.adAvailableForSpaceEvent += adAvailableForSpaceEvent;
		FlurryAndroidManager.adNotAvailableForSpaceEvent += adNotAvailableForSpaceEvent;
		FlurryAndroidManager.onAdClosedEvent += onAdClosedEvent;
		FlurryAndroidManager.onApplicationExitEvent += onApplicationExitEvent;
		FlurryAndroidManager.onRenderFailedEvent += onRenderFailedEvent;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent += spaceDidFailToReceiveAdEvent;
		FlurryAndroidManager.spaceDidReceiveAdEvent += spaceDidReceiveAdEvent;
		FlurryAndroidManager.onAdClickedEvent += onAdClickedEvent;
		FlurryAndroidManager.onAdOpenedEvent += onAdOpenedEvent;
		FlurryAndroidManager.onVideoCompletedEvent += onVideoCompletedEvent;

		//chartboost
		ChartboostAndroidManager.didFailToCacheMoreAppsEvent += didFailToLoadMoreAppsEvent;
		ChartboostAndroidManager.didCacheInterstitialEvent += didCacheInterstitialEvent;
		ChartboostAndroidManager.didCacheMoreAppsEvent += didCacheMoreAppsEvent;
		ChartboostAndroidManager.didFinishInterstitialEvent += didFinishInterstitialEvent;
		ChartboostAndroidManager.didFinishMoreAppsEvent += didFinishMoreAppsEvent;
		ChartboostAndroidManager.didCloseMoreAppsEvent += didCloseMoreAppsEvent;
		ChartboostAndroidManager.didFailToCacheInterstitialEvent += didFailToLoadInterstitialEvent;
		ChartboostAndroidManager.didShowInterstitialEvent += didShowInterstitialEvent;
		ChartboostAndroidManager.didShowMoreAppsEvent += didShowMoreAppsEvent;
		ChartboostAndroidManager.didFailToLoadUrlEvent += didFailToLoadUrlEvent;
	}

	void OnApplicationPause(bool iPause){
	}
	
	/// <summary>
	/// Nothing starts this coroutine; it calls through the static instance after
	/// a 2 second wait.
	/// </summary>
	IEnumerator ShowFlurryAdsSoon (){
		yield return new WaitForSeconds(2.0f);
		instance.ShowFlurryBannerAds();
	}

	/// <summary>
	/// Removes exactly the set that OnEnable added, including the two cache-failure events routed
	/// to differently named handlers.
	/// </summary>
	void OnDisable(){
		//flurry
		FlurryAndroidManager.adAvailableForSpaceEvent -= adAvailableForSpaceEvent;
		FlurryAndroidManager.adNotAvailableForSpaceEvent -= adNotAvailableForSpaceEvent;
		FlurryAndroidManager.onAdClosedEvent -= onAdClosedEvent;
		FlurryAndroidManager.onApplicationExitEvent -= onApplicationExitEvent;
		FlurryAndroidManager.onRenderFailedEvent -= onRenderFailedEvent;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent -= spaceDidFailToReceiveAdEvent;
		FlurryAndroidManager.spaceDidReceiveAdEvent -= spaceDidReceiveAdEvent;
		FlurryAndroidManager.onAdClickedEvent -= onAdClickedEvent;
		FlurryAndroidManager.onAdOpenedEvent -= onAdOpenedEvent;
		FlurryAndroidManager.onVideoCompletedEvent -= onVideoCompletedEvent;
		
		//chartboost
		ChartboostAndroidManager.didFailToCacheMoreAppsEvent -= didFailToLoadMoreAppsEvent;
		ChartboostAndroidManager.didCacheInterstitialEvent -= didCacheInterstitialEvent;
		ChartboostAndroidManager.didCacheMoreAppsEvent -= didCacheMoreAppsEvent;
		ChartboostAndroidManager.didFinishInterstitialEvent -= didFinishInterstitialEvent;
		ChartboostAndroidManager.didFinishMoreAppsEvent -= didFinishMoreAppsEvent;
		ChartboostAndroidManager.didCloseMoreAppsEvent -= didCloseMoreAppsEvent;
		ChartboostAndroidManager.didFailToCacheInterstitialEvent -= didFailToLoadInterstitialEvent;
		ChartboostAndroidManager.didShowInterstitialEvent -= didShowInterstitialEvent;
		ChartboostAndroidManager.didShowMoreAppsEvent -= didShowMoreAppsEvent;
		ChartboostAndroidManager.didFailToLoadUrlEvent -= didFailToLoadUrlEvent;
	}


	/// <summary>
	/// Returns the prefix that ShowFlurryBannerAds and ShowChartboostAds put in front of their
	/// space and location names.
	/// </summary>
	public string GetTeamName(){
		string teamName = string.Empty;
		if(isTeamBJs){
			teamName = "TeamBJ";
		}else{
			teamName = "TeamDS";
		}
		return teamName;
	}

	#endregion


	
	#region FLURRY
	
	/// <summary>
	/// Starts the Flurry session from Start with the key chosen by the team flag and two fixed
	/// boolean options.
	/// </summary>
	void InitFlurry(){
		FlurryAndroid.onStartSession(GetFlurryKey(), true, false);
	}
	
	/// <summary>
	/// Only requests an ad: with the prefix "TeamDS" it fetches space "TeamDS_banner", and the
	/// banner appears later, when spaceDidReceiveAdEvent fires.
	/// </summary>
	public void ShowFlurryBannerAds(){
		Debug.Log ("Showing flurry ads");
		FlurryAndroid.fetchAdsForSpace(
			GetTeamName() + "_" + FLURRY_BANNER, 
			flurryAdPlacement);
	}

	/// <summary>
	/// GetChartboostID and GetChartboostSignature branch on the same flag, so all three IDs switch
	/// together.
	/// </summary>
	private string GetFlurryKey(){
		string flurryKey = string.Empty;
		if(isTeamBJs){
			flurryKey = "YOUR_FLURRY_API_KEY_1";
		}else{
			flurryKey = "YOUR_FLURRY_API_KEY_2";
		}
		return flurryKey;
	}
	#endregion	
	
	#region CHARTBOOST
	
	/// <summary>
	/// The ID and the signature both come from the same branch of the team flag.
	/// </summary>
	void InitChartboost(){
		ChartboostAndroid.init(GetChartboostID(), GetChartboostSignature(), true);
	}

	private string GetChartboostID(){
		string chartboostID = string.Empty;
		if(isTeamBJs){
			chartboostID = "YOUR_CHARTBOOST_APP_ID_1";
		}else{
			chartboostID = "YOUR_CHARTBOOST_APP_ID_2";
		}
		return chartboostID;
	}

	private string GetChartboostSignature(){
		string chartboostSignature = string.Empty;
		if(isTeamBJs){
			chartboostSignature = "YOUR_CHARTBOOST_APP_SIGNATURE_1";
		}else{
			chartboostSignature = "YOUR_CHARTBOOST_APP_SIGNATURE_2";
		}
		return chartboostSignature;
	}

	/// <summary>
	/// Shows the interstitial at the prefix plus "_Interstitial", for example
	/// "TeamDS_Interstitial"; the didShow and didFailToLoad handlers only log the outcome.
	/// </summary>
	public void ShowChartboostAds(){
		Debug.Log ("GH: showing chartboost ads");
		ChartboostAndroid.showInterstitial(GetTeamName() + "_Interstitial");
	}

	#endregion
	
	/*
	 * FLURRY EVENTS
	 */
	
	void adAvailableForSpaceEvent(String adSpace) {
		// Each Flurry handler receives the ad space name and, except spaceDidReceiveAdEvent, only
		// logs it.
		Debug.Log("GH: Flurry: adAvailableForSpaceEvent: " + adSpace);
	}
	
	void adNotAvailableForSpaceEvent(String adSpace) {
		Debug.Log("GH: Flurry: adNotAvailableForSpaceEvent: " + adSpace);
	}
	
	void onAdClosedEvent(String adSpace) {
		Debug.Log("GH: Flurry: onAdClosedEvent: " + adSpace);
	}
	
	void onApplicationExitEvent(String adSpace) {
		Debug.Log("GH: Flurry: onApplicationExitEvent: " + adSpace);
	}
	
	void onRenderFailedEvent(String adSpace) {
		Debug.Log("GH: Flurry: onRenderFailedEvent: " + adSpace);
	}
	
	void spaceDidFailToReceiveAdEvent(String adSpace) {
		Debug.Log ("GH: Flurry: spaceDidFailToReceiveAdEvent: " + adSpace);
	}
	
	/// <summary>
	/// This is the only Flurry handler with an effect: once a fetched ad arrives, it asks Flurry to
	/// display the banner.
	/// </summary>
	void spaceDidReceiveAdEvent(String adSpace) {
		Debug.Log("GH: Flurry: spaceDidReceiveAdEvent: " + adSpace);
		FlurryAndroid.displayAd(FLURRY_BANNER, flurryAdPlacement, 1000);
	}
	
	void onAdClickedEvent(String adSpace) {
		Debug.Log("GH: Flurry: onAdClickedEvent: " + adSpace);
	}
	
	void onAdOpenedEvent(string adSpace){
		Debug.Log("GH: Flurry: onAdOpenedEvent: " + adSpace);
	}
	
	void onVideoCompletedEvent(string adSpace){
		Debug.Log("GH: Flurry: onVideoCompletedEvent: " + adSpace);
	}
	
	/*
	 * CHARTBOOST EVENTS
	 */
	
    void didFailToLoadMoreAppsEvent() {
        // The Chartboost handlers only log. The More Apps handlers take no argument, while the
        // interstitial and URL handlers receive a location, parameter or URL string.
        Debug.Log( "GH: Chartboost: didFailToLoadMoreAppsEvent" );
    }

    void didCacheInterstitialEvent( string location ){
        Debug.Log( "GH: Chartboost: didCacheInterstitialEvent: " + location );
    }

    void didCacheMoreAppsEvent() {
        Debug.Log( "GH: Chartboost: didCacheMoreAppsEvent" );
    }

    void didFinishInterstitialEvent( string param ) {
        Debug.Log( "GH: Chartboost: didFinishInterstitialEvent: " + param );
    }

    void didFinishMoreAppsEvent( string param ) {
        Debug.Log( "GH: Chartboost: didFinishMoreAppsEvent: " + param );
    }

    void didCloseMoreAppsEvent() {
        Debug.Log( "GH: Chartboost: didCloseMoreAppsEvent" );
    }

    void didFailToLoadInterstitialEvent( string location ) {
        Debug.Log( "GH: Chartboost: didFailToLoadInterstitialEvent: " + location );
    }

    void didShowInterstitialEvent( string location ) {
        Debug.Log( "GH: Chartboost: didShowInterstitialEvent: " + location );
    }

    void didShowMoreAppsEvent() {
        Debug.Log( "GH: Chartboost: didShowMoreAppsEvent" );
    }

    void didFailToLoadUrlEvent( string url ) {
        Debug.Log( "GH: Chartboost: didFailToLoadUrlEvent: " + url );
	}
	
	//END-Chartboost  
	
	
}

/*
 * Tracks which of three ad networks (AdMob, Chartboost, Supersonic) has an interstitial ready, and
 * shows one of them in a rotating order of preference. Start subscribes the network callbacks,
 * then starts the AdMob interstitial load, Supersonic and the Chartboost cache. The callbacks set
 * private per-network flags, and Update ORs those flags into the public isInterstitialReady. A
 * banner is built on request, and the Supersonic offerwall is opened when available, with its
 * credit events stored in creditosOfferwall.
 */
using UnityEngine;
using System.Collections.Generic;

using GoogleMobileAds ;
using GoogleMobileAds.Api ;

using System;
using Supersonic ;
public class Advertising : MonoBehaviour {
	/// <summary>
	/// Recomputed every frame in Update from the three private flags, so a value written here from
	/// outside lasts only until the next frame.
	/// </summary>
	public  bool isInterstitialReady = false ;
	public  bool offerWallReady = false ;
	
	public  bool bannerReady = false ;

	/// <summary>
	/// Each of these three flags is written only by its own network's callbacks.
	/// </summary>
	private bool interstitialSupersonicReady = false ;
	private bool interstitialAdmobReady = false ;
	private bool interstitialChartboostReady = false ;
	
	/// <summary>
	/// Holds the credits from the most recent offerwall credit event. Each event replaces the value
	/// rather than adding to it.
	/// </summary>
	public int creditosOfferwall ;
	private GoogleMobileAds.Api.BannerView bannerView;
	private GoogleMobileAds.Api.InterstitialAd interstitial;
	/// <summary>
	/// Assigned in Awake, so with several instances the last one to wake is the one returned.
	/// </summary>
	public static Advertising _instance;
	public static Advertising instance{get{return _instance;}}
	
	/// <summary>
	/// Rotation slot for ShowInterstitial, cycling 0 to 4 and starting at 0.
	/// </summary>
	private int cont ;
	
	
	public string supersonicAppKey = "YOUR_SUPERSONIC_APP_KEY" ;
	public string bannerUnitIdAdmobAndroid = "YOUR_ADMOB_BANNER_UNIT_ID" ;
	public string interstitialUnitIdAdmobAndroid = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID" ;
	
	
	
	
	void Awake(){
	_instance=this;
}
	/// <summary>
	/// Handlers are subscribed before the loads and inits start, so callbacks from those loads
	/// already have their handlers attached.
	/// </summary>
	protected void Start () {
		InitChartboostEvents();

		InitSupersonicEvents();
	
		InitAdmobInterstitial();

		InitSupersonic ();

		ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
	}
	
	protected void Update () {
		// Only a hint for other components. The Show methods query each SDK directly, so the
		// network actually shown can differ from these flags.
		isInterstitialReady = interstitialAdmobReady || interstitialSupersonicReady || interstitialChartboostReady ;
		
	}


	public void ShowInterstitial(){
		
		Debug.Log("interstitialAdmobReady = " + interstitialAdmobReady + ", interstitialSupersonicReady = " + interstitialSupersonicReady + ", interstitialChartboosReady = " + interstitialChartboostReady);
		
		// Slots 0 and 2 try AdMob, then Chartboost, then Supersonic. Slots 1 and 3 try Chartboost
		// first, then AdMob. Slot 4 tries Supersonic first, then Chartboost, then AdMob. With
		// every network available, five calls in a row show AdMob, Chartboost, AdMob, Chartboost,
		// Supersonic. If nothing is available, nothing is shown.
		switch(cont){
		case 0:
			if (!ShowAdmobInterstitial()) {
				if(!ShowChartboostInterstitial()) {
					ShowSupersonicVideo();
				}
			}
			break ;
		case 1:
			if(!ShowChartboostInterstitial()){
				if (!ShowAdmobInterstitial()) {
					ShowSupersonicVideo();
				}
			}
			break;
		
		case 2:
			if (!ShowAdmobInterstitial()) {
				if(!ShowChartboostInterstitial()) {
					ShowSupersonicVideo();
				}
			}
			break;
		
		case 3:
			if(!ShowChartboostInterstitial()){
				if (!ShowAdmobInterstitial()) {
					ShowSupersonicVideo();
				}
			}
			break;
		case 4:
			if(!ShowSupersonicVideo()){
				if (!ShowChartboostInterstitial()) {
					ShowAdmobInterstitial();
				}
			}
			break;
		}

		// Advances even when no ad was shown. From 4 it wraps to 0.
		cont = (cont)<4 ? cont+1 : 0 ;

		// Requests a new Chartboost cache when none is held, for example right after one was
		// shown.
		if (!ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default)) {

			ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default) ;
			
		}
		
		
	}
	
	protected bool ShowAdmobInterstitial (){
		// Asks the InterstitialAd itself rather than interstitialAdmobReady. The return value
		// tells ShowInterstitial whether to fall back to the next network.
		bool retorno = interstitial.IsLoaded();
		if (retorno) {
			interstitial.Show ();
			Debug.Log("Mostrando admob inter");
		}
		return retorno ;
	}
	protected bool ShowSupersonicVideo (){
		// A Supersonic rewarded video serves as the interstitial here. The result is true only
		// when a video was available and shown.
		bool retorno = Supersonic.Agent.isRewardedVideoAvailable () ;
		if (retorno) {
			Supersonic.Agent.showRewardedVideo();
			Debug.Log("Mostrando supersonic inter");
		}
		
		return retorno ;
	}
	protected bool ShowChartboostInterstitial() {
		bool retorno = ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default) ;
		if (retorno) {
			ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
			Debug.Log ("Mostrando chartboost inter") ;
		}
		return retorno ;
	}

	public void ShowOfferwall () {
		// The option sound plays only when the offerwall actually opens.
		if (Agent.isOfferwallAvailable()) {
		BE.BEUtil.instance.SoundPlay( SoundIndex.OPTION ) ;
		Agent.showOfferwall();
		}
	}





	void InitSupersonic () {
		// The same device identifier is passed as the user ID to both the offerwall and the
		// rewarded video init.
		string applicationUserId = SystemInfo.deviceUniqueIdentifier ;
			// Agent.start runs before the two init calls that use the app key.
			Agent.start () ;

						Agent.initOfferwall (supersonicAppKey, applicationUserId) ;
						Agent.initRewardedVideo (supersonicAppKey, applicationUserId) ;

	
	
	}
	
	void InitChartboost (){
		
		
		
		
		
		
		
	}
	
	/// <summary>
	/// Every call rebuilds the banner from scratch through InitShowAdmobBanner.
	/// </summary>
	public void ShowBanner (){
		InitShowAdmobBanner () ;
		
	}
	
	/// <summary>
	/// HandleAdFailedToLoad calls this again, so every retry destroys the last BannerView and builds
	/// a new one with its own handlers.
	/// </summary>
	void InitShowAdmobBanner(){
		
		
		string adUnitId = bannerUnitIdAdmobAndroid ;
		if (bannerView != null) bannerView.Destroy();
		bannerView = new GoogleMobileAds.Api.BannerView(adUnitId, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom);
		bannerView.AdLoaded += HandleAdLoaded;
		bannerView.AdFailedToLoad += HandleAdFailedToLoad;
		bannerView.AdOpened += HandleAdOpened;
		bannerView.AdClosing += HandleAdClosing;
		bannerView.AdClosed += HandleAdClosed;
		bannerView.AdLeftApplication += HandleAdLeftApplication;
		// Show is called right after LoadAd, without waiting for HandleAdLoaded.
		bannerView.LoadAd(createAdRequest());
		bannerView.Show();
		
		
		
	}
	
	/// <summary>
	/// Also called after each close and each failed load. The new InterstitialAd replaces the
	/// destroyed one, so the next show uses a fresh load.
	/// </summary>
	void InitAdmobInterstitial () {
		// Initialize an InterstitialAd.
		
		string adUnitId = interstitialUnitIdAdmobAndroid ;
		// The previous ad is destroyed before its field is replaced.
		if (interstitial != null) interstitial.Destroy();
		interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);
		interstitial.AdLoaded += HandleInterstitialLoaded;
		interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.AdOpened += HandleInterstitialOpened;
		interstitial.AdClosing += HandleInterstitialClosing;
		interstitial.AdClosed += HandleInterstitialClosed;
		interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
		
		
		// Load an interstitial ad.
		interstitial.LoadAd(createAdRequest());
	}
	
	
	
	/// <summary>
	/// Both the banner and the interstitial build their requests here, so they share the same test
	/// devices, keyword and targeting settings.
	/// </summary>
	private GoogleMobileAds.Api.AdRequest createAdRequest() {
		
		return new GoogleMobileAds.Api.AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice("TEST_DEVICE_ID_1").AddTestDevice("TEST_DEVICE_ID_2").AddKeyword("game").SetGender(GoogleMobileAds.Api.Gender.Male).SetBirthday(new DateTime(1985, 1, 1)).TagForChildDirectedTreatment(false).AddExtra("color_bg", "9B30FF").Build();
	}




	//Supersonic
	void InitSupersonicEvents(){
		// Only these three Supersonic events are attached. The other Supersonic handlers in this
		// class are not subscribed here.
		SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
		SupersonicEvents.onOfferwallInitSuccessEvent += OfferwallInitSuccessEvent;
		SupersonicEvents.onOfferwallAdCreditedEvent += OfferwallAdCreditedEvent;
		
		
		
	}
	
	/// <summary>
	/// Only the fail, close and cache events are attached. The other Chartboost handlers below are
	/// not subscribed here.
	/// </summary>
	void InitChartboostEvents(){
		ChartboostSDK.Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		ChartboostSDK.Chartboost.didCloseInterstitial += didCloseInterstitial;
		ChartboostSDK.Chartboost.didCacheInterstitial += didCacheInterstitial;
	}

	private void RewardedVideoInitSuccessEvent(){}
	
	/// <summary>
	/// Availability can change in either direction, so the flag follows canShowAd both on and off.
	/// </summary>
	private void VideoAvailabilityChangedEvent(bool canShowAd){
		if (canShowAd) {
			interstitialSupersonicReady = true ;
			Debug.Log("Supersonic listo para mostrar.");
		}else{
			interstitialSupersonicReady = false ;
		}
	
	}

	private void RewardedVideoInitFailEvent(SupersonicError error){}
	
	private void RewardedVideoAdOpenedEvent(){}
	
	private void RewardedVideoAdRewardedEvent(SupersonicPlacement ssp){

	}
	
	private void RewardedVideoAdClosedEvent(){}
	
	private void VideoStartEvent(){}

	private void VideoEndEvent(){}
	
	/// <summary>
	/// Sets offerWallReady to true. Nothing in this class sets it back to false, and botonScript
	/// uses it to enable its offerwall button.
	/// </summary>
	private void OfferwallInitSuccessEvent(){
		
		offerWallReady = true;
		
	}
	
	private void OfferwallInitFailEvent(SupersonicError error){}
	
	private void OfferwallOpenedEvent(){}
	
	private void OfferwallClosedEvent(){}
	
	private void OfferwallShowFailEvent(SupersonicError error){}
	
	
	
	
	
	private void OfferwallAdCreditedEvent(Dictionary<string, object> dict){
		
		
		
		
		// Indexing the dictionary throws KeyNotFoundException when "credits" is absent.
		// Convert.ToInt32 accepts the boxed numeric or string value.
		creditosOfferwall = System.Convert.ToInt32( dict["credits"]);

		Debug.Log("creditos de supersonic: " + creditosOfferwall);
	}	
	
	
	private void GetOfferwallCreditsFailEvent(SupersonicError error){}


	//Admob
	public void HandleAdLoaded(object sender, EventArgs args)
	{
		// Set to true on the first successful load. Nothing in this class resets it.
		bannerReady = true;
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		
		// Each failed banner load immediately rebuilds the banner and requests again.
		InitShowAdmobBanner();
		
	}
	
	public void HandleAdOpened(object sender, EventArgs args)
	{
		
	}
	
	void HandleAdClosing(object sender, EventArgs args)
	{
		
	}
	
	public void HandleAdClosed(object sender, EventArgs args)
	{
		
		
	}
	
	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
		
	}

	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{

		// Setting this flag lets Update report an interstitial as ready from the next frame.
		interstitialAdmobReady = true;

		Debug.Log("Abmob listo para mostrar.");


	}
	
	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		
		// Starts a new InterstitialAd and a new request. interstitialAdmobReady is left as it is.
		InitAdmobInterstitial();
		
	}
	
	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
	}
	
	void HandleInterstitialClosing(object sender, EventArgs args)
	{
	}
	
	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		
			// The flag is cleared before the reload, so Update reports no AdMob interstitial until
			// HandleInterstitialLoaded runs for the new ad.
			interstitialAdmobReady = false ;
			InitAdmobInterstitial();
			
		
		
	}
	
	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		
	}

	//Chartboost
	void didFailToLoadInterstitial (ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
		// Clears the flag and asks Chartboost to cache again straight away.
		interstitialChartboostReady = false ;
		ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default) ;
		
	}
	
	void didDismissInterstitial (ChartboostSDK.CBLocation location) {
		
	}
	
	void didCloseInterstitial (ChartboostSDK.CBLocation location) {
		// The shown interstitial has been used, so the flag is cleared and the next one is cached.
		interstitialChartboostReady = false ;
		ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
	}
	
	void didClickInterstitial (ChartboostSDK.CBLocation location) {
		
	}
	
	void didCacheInterstitial (ChartboostSDK.CBLocation location) {
		// The only place interstitialChartboostReady becomes true.
		interstitialChartboostReady = true ;
		Debug.Log ("Chartboost listo para mostrar.") ;
		
		
	}
	
	void didDisplayInterstitial(ChartboostSDK.CBLocation location) {
		
	}
	
	// More Apps
	void didFailToLoadMoreApps (ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
	}
	
	void didDismissMoreApps (ChartboostSDK.CBLocation location) {
		
	}
	
	void didCloseMoreApps (ChartboostSDK.CBLocation location) {
		
	}
	
	void didClickMoreApps (ChartboostSDK.CBLocation location) {
		
	}
	
	void didCacheMoreApps (ChartboostSDK.CBLocation location) {
		
	}
	
	void didDisplayMoreApps(ChartboostSDK.CBLocation location) {
		
	}
	
	// Click Recording
	void didFailToRecordClick (ChartboostSDK.CBLocation location, ChartboostSDK.CBClickError error) {

	}
	
	// Rewarded Interstitials
	void didFailToLoadRewardedVideo (ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
		
	}
	
	void didDismissRewardedVideo (ChartboostSDK.CBLocation location) {
		
	}
	
	void didCloseRewardedVideo (ChartboostSDK.CBLocation location) {
		
	}
	
	void didClickRewardedVideo (ChartboostSDK.CBLocation location) {
		
	}
	
	void didCacheRewardedVideo (ChartboostSDK.CBLocation location) {
		
	}
	
	void didCompleteRewardedVideo (ChartboostSDK.CBLocation location, int reward) {
		
	}
	
	void didDisplayRewardedVideo(ChartboostSDK.CBLocation location) {
		
	}
	
	// Cache InPlay
	void didCacheInPlay (ChartboostSDK.CBLocation location) {
		
	}
	
	// Failed to load InPlay
	void didFailToLoadInPlay(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
		
	}
	
	void didPauseClickForConfirmation() {
		Debug.Log("didPauseClickForConfirmation called");
		
	}
	
	void willDisplayVideo(ChartboostSDK.CBLocation location) {
		
	}
}

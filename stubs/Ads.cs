// Stand-ins for the ad SDKs used by Advertising.cs: Google Mobile Ads (AdMob), Supersonic and Chartboost.
// Plain stand-ins written from the callers, not the vendors' SDKs: every ad loads at once, and
// "showing" one prints a line to standard output and raises the events a real close would.
using System;
using System.Collections.Generic;

// Some events exist only for the callers to subscribe to; this stand-in never raises them.
#pragma warning disable CS0067

namespace GoogleMobileAds
{
	// Advertising.cs only has "using GoogleMobileAds;"; this placeholder just makes the namespace exist.
	internal static class NamespacePlaceholder { }
}

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public enum Gender { Unknown, Male, Female }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
		private AdSize() { }
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	/// <summary>Targeting options are accepted and ignored by this stand-in.</summary>
	public class AdRequest
	{
		private AdRequest() { }

		public class Builder
		{
			public Builder AddTestDevice(string deviceId) { return this; }
			public Builder AddKeyword(string keyword) { return this; }
			public Builder SetGender(Gender gender) { return this; }
			public Builder SetBirthday(DateTime birthday) { return this; }
			public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) { return this; }
			public Builder AddExtra(string key, string value) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	/// <summary>What the banner and the interstitial share: their unit id and their events.</summary>
	public abstract class AdView
	{
		protected readonly string adUnitId;

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;

		protected AdView(string adUnitId) { this.adUnitId = adUnitId; }

		/// <summary>The ad always loads: raises AdLoaded at once.</summary>
		public virtual void LoadAd(AdRequest request) { AdLoaded?.Invoke(this, EventArgs.Empty); }

		/// <summary>Releases the ad: its handlers are dropped, so it raises nothing more.</summary>
		public void Destroy() { AdLoaded = null; AdFailedToLoad = null; AdOpened = null; AdClosing = null; AdClosed = null; AdLeftApplication = null; }

		protected void Close()
		{
			AdOpened?.Invoke(this, EventArgs.Empty);
			AdClosing?.Invoke(this, EventArgs.Empty);
			AdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class BannerView : AdView
	{
		public BannerView(string adUnitId, AdSize size, AdPosition position) : base(adUnitId) { }

		public void Show() { Console.WriteLine("Banner shown: " + adUnitId); }
	}

	public class InterstitialAd : AdView
	{
		private bool loaded;

		public InterstitialAd(string adUnitId) : base(adUnitId) { }

		public override void LoadAd(AdRequest request)
		{
			loaded = true;
			base.LoadAd(request);
		}

		public bool IsLoaded() { return loaded; }

		/// <summary>When loaded: prints, then raises AdOpened, AdClosing and AdClosed. Afterwards it is not loaded.</summary>
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Console.WriteLine("Interstitial shown: " + adUnitId);
			Close();
		}
	}
}

namespace Supersonic
{
	/// <summary>Static state: availability persists for the whole process once initialised.</summary>
	public static class Agent
	{
		private static bool offerwallAvailable;
		private static bool videoAvailable;

		public static void start() { }

		/// <summary>The offerwall becomes available: raises onOfferwallInitSuccessEvent.</summary>
		public static void initOfferwall(string appKey, string userId)
		{
			offerwallAvailable = true;
			SupersonicEvents.RaiseOfferwallInitSuccess();
		}

		/// <summary>A video becomes available: raises onVideoAvailabilityChangedEvent(true).</summary>
		public static void initRewardedVideo(string appKey, string userId)
		{
			videoAvailable = true;
			SupersonicEvents.RaiseVideoAvailabilityChanged(true);
		}

		public static bool isRewardedVideoAvailable() { return videoAvailable; }

		/// <summary>Prints when a video is available; the video stays available afterwards.</summary>
		public static void showRewardedVideo()
		{
			if (videoAvailable) Console.WriteLine("Rewarded video shown");
		}

		public static bool isOfferwallAvailable() { return offerwallAvailable; }

		/// <summary>Prints when available. It never grants credits by itself (see SupersonicEvents.GrantOfferwallCredits).</summary>
		public static void showOfferwall()
		{
			if (offerwallAvailable) Console.WriteLine("Offerwall opened");
		}
	}

	public static class SupersonicEvents
	{
		public static event Action<bool> onVideoAvailabilityChangedEvent;
		public static event Action onOfferwallInitSuccessEvent;
		public static event Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;

		/// <summary>Stub-only, for tests: the offerwall user earns credits.</summary>
		public static void GrantOfferwallCredits(int credits)
		{
			onOfferwallAdCreditedEvent?.Invoke(new Dictionary<string, object> { { "credits", credits }, { "totalCredits", credits } });
		}

		internal static void RaiseVideoAvailabilityChanged(bool available) { onVideoAvailabilityChangedEvent?.Invoke(available); }
		internal static void RaiseOfferwallInitSuccess() { onOfferwallInitSuccessEvent?.Invoke(); }
	}

	public class SupersonicError
	{
		public int Code { get; }
		public string Description { get; }
		public SupersonicError(int code, string description) { Code = code; Description = description; }
	}

	public class SupersonicPlacement
	{
		public string Name { get; }
		public int Amount { get; }
		public SupersonicPlacement(string name, int amount) { Name = name; Amount = amount; }
	}
}

namespace ChartboostSDK
{
	public enum CBImpressionError { Internal, NoAdFound }

	public enum CBClickError { UriInvalid, Internal }

	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		public string Name { get; }
		private CBLocation(string name) { Name = name; }
		public override string ToString() { return Name; }
	}

	/// <summary>Static state: which locations hold a cached interstitial.</summary>
	public static class Chartboost
	{
		private static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();

		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didCacheInterstitial;

		/// <summary>Caching always succeeds: raises didCacheInterstitial at once.</summary>
		public static void cacheInterstitial(CBLocation location)
		{
			cached.Add(location);
			didCacheInterstitial?.Invoke(location);
		}

		public static bool hasInterstitial(CBLocation location) { return cached.Contains(location); }

		/// <summary>When cached: prints, drops the cached ad, then raises didCloseInterstitial.</summary>
		public static void showInterstitial(CBLocation location)
		{
			if (!cached.Remove(location)) return;
			Console.WriteLine("Chartboost interstitial shown");
			didCloseInterstitial?.Invoke(location);
		}
	}
}

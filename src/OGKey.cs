/*
 * Central static configuration for the game and its tech modules: feature switches, app identity,
 * store and deep-link URLs, ad and service settings, and dialog texts. Most values are static
 * readonly and fixed at type initialization, several of them derived from Sku and the app IDs. A
 * few fields stay writable. SetPlatformValues copies the iOS or Android version and build number
 * into AppVersion and BuildNumber, which hold generic defaults until it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;

public class OGKey
{
	// Developer Mode
    public static bool IsDevMode = false;
	
	// For Tech
	public static readonly int GameFps = 60;
	/// <summary>
	/// Unlike the readonly switches below, isPortrait is a plain static field and can be changed at
	/// runtime.
	/// </summary>
	public static bool isPortrait = true;
	public static readonly bool EnableAllTech = true;
	public static readonly bool EnableTechLogs = true;
	public static readonly bool EnableOGAd = true;
	public static readonly bool EnableOGCrossSell = false;
	public static readonly bool EnableOGFabric = false;
	public static readonly bool EnableOGFacebook = true;
	public static readonly bool EnableOGGeoip = true;
	public static readonly bool EnableOGTuner = true;
	public static readonly bool EnableOGIap = false;
	public static readonly bool EnableOGAnalyticsServer = true;
	public static readonly bool EnableOGRateUs = false;
	public static readonly bool EnableOGPromotion = false;
	public static readonly bool EnableOGCloudData = false;
	public static readonly bool EnableOGGoogleStorage = false;
	public static readonly bool EnableOGGoogleAnalytics = false;
	public static readonly bool EnableOGVideo = false;
	public static readonly bool EnableOGFirebase = false;
	public static readonly bool EnableOGUpgrade = false;
	public static readonly bool EnableOGGIF = false;
	public static readonly bool OpenBackdoorOnStartup = false;
	public static readonly bool OGDatastoreSaveAsXml = false; // set to true on save data as xml form
	public static readonly bool EnableOGDatastoreCountLog = false;
	/// <summary>
	/// Sku feeds the package name, bundle ID, deep-link scheme, store links, remote SKU and
	/// cross-sell key, so changing it changes all of them.
	/// </summary>
	public static readonly string Sku = "knifeit";
	public static readonly string AppShortNameOnDevice = "Knife It";
    public static readonly string AppStoreTitle = "";
	public static readonly string ProjectVersionCode = "m5";
	
	// iOS Data
	public static readonly string IOSAppVersion = "1.0";
	public static readonly int IOSBuildNumber = 1;
	public static readonly string IOSAppId = "YOUR_IOS_APP_ID";
	public static readonly int IOSDeepLinkSchemeIndex = 0;

	// Android Data
	public static readonly string AndroidAppVersion = "2.3";
	public static readonly int AndroidBuildNumber = 5;
	
	/// <summary>
	/// Static initializers run in textual order, so every field built from another must come after
	/// it. Moving this above Sku, or BundleId above this line, would make them see an uninitialized
	/// null value.
	/// </summary>
	public static readonly string AndroidPackageName = string.Concat("com.rentelor.", Sku);
	/// <summary>
	/// BundleId aliases the Android package name and is what both Google Play links use.
	/// </summary>
	public static readonly string BundleId = AndroidPackageName;
	
	public static readonly string DeepLinkScheme = string.Concat("comrentelor", Sku);
	/// <summary>
	/// Unlike DeepLinkScheme, the iOS 9 scheme does not use Sku. It appends IOSDeepLinkSchemeIndex
	/// passed through OGTechUtil.PadZero with a width argument of 4.
	/// </summary>
	public static readonly string DeepLinkSchemeIOS9Index = string.Concat("comrentelor", OGTechUtil.PadZero(IOSDeepLinkSchemeIndex, 4));
	
	public static readonly string ItunesLinkForWeb = string.Concat("https://itunes.apple.com/us/app/id", IOSAppId, "?mt=8"); // to honour Apple HTTPS requirements
	/// <summary>
	/// Same app page as the web link, but with the itms-apps scheme so it opens the App Store on
	/// the device. Both links insert IOSAppId between the fixed path and the ?mt=8 query.
	/// </summary>
	public static readonly string ItunesLinkForIOSDevice = string.Concat("itms-apps://itunes.apple.com/us/app/id", IOSAppId, "?mt=8");

	public static readonly string GooglePlayLinkForWeb = string.Concat("https://play.google.com/store/apps/details?id=", BundleId);
	public static readonly string GooglePlayLinkForAndroidDevice =  string.Concat("market://details?id=", BundleId);

	
	// OGAd
	public static readonly string OGAdIOSBannerUnitId = "";
	public static readonly string OGAdIOSInterstitialUnitId = "";
	public static readonly string OGAdIOSVideoUnitId = "";
	public static readonly string OGAdIOSNativeUnitId = "";
	public static readonly string OGAdAndroidBannerUnitId = "YOUR_ADMOB_ANDROID_BANNER_UNIT_ID";
	public static readonly string OGAdAndroidInterstitialUnitId = "YOUR_ADMOB_ANDROID_INTERSTITIAL_UNIT_ID";
	public static readonly string OGAdAndroidVideoUnitId = "YOUR_ADMOB_ANDROID_VIDEO_UNIT_ID";
	public static readonly string OGAdAndroidNativeUnitId = "YOUR_ADMOB_ANDROID_NATIVE_UNIT_ID";

	// OGGoogleAnalytics
	public static readonly string OGGoogleAnalyticsIOSTrackingId = "";
	public static readonly string OGGoogleAnalyticsAndroidTrackingId = "";
	
	
	// OGFacebook
	public static readonly string FacebookAppID = "YOUR_FACEBOOK_APP_ID";
	public static readonly string FacebookAppNamespace = "";
	public static readonly int OGFacebookNumOfFriendsRequest = 2000;
	public static readonly int OGFacebookNumOfAppRequest = 100;
	
	// OGServer
	public static readonly string OGServerApiPath = "https://api-server.example/api/v4";
	public static readonly string OGServerApiKey = "YOUR_SERVER_API_KEY";
	/// <summary>
	/// Remote lookups reuse the local Sku and API path rather than separate values.
	/// </summary>
	public static readonly string OGRemoteSku = OGKey.Sku;
	public static readonly string OGRemoteServerPath = OGServerApiPath;

	public static readonly AdPosition OGAdBannerPosition = AdPosition.Bottom;
	
	/// <summary>
	/// Native ads use a fixed 300 by 100 size (width, height) at the bottom of the screen, the same
	/// position as banners.
	/// </summary>
	public static readonly AdSize OGAdNativeSize = new AdSize(300, 100);
	public static readonly AdPosition OGAdNativePosition = AdPosition.Bottom;

	public static readonly string OGCrossSellPriorityKey = OGKey.Sku;
	
	public static readonly string OGGeoipUrl = "https://geoip.maxmind.com/geoip/v2.1/country/me"; // com: geoLite, me: geoip
	public static readonly string OGGeoipUserId =  "YOUR_GEOIP_USER_ID";
	public static readonly string OGGeoipLicenseKey = "YOUR_GEOIP_LICENSE_KEY";
	
	// OGIap
	public static readonly string OGIapAndroidInAppBillingBase64EncodedRSAPublicKey = "";
    /// <summary>
    /// The product list starts empty; as a static list rather than a readonly one, it can be filled
    /// or replaced at runtime.
    /// </summary>
    public static List<OGIapProductData> OGIapProductDataList = new List<OGIapProductData>();

	
	// OGAnalyticsServer
	public static readonly string OGAnalyticsServerUrl = "https://analytics-server.example";
	public static readonly string OGAnalyticsServerApiKey = "YOUR_ANALYTICS_SERVER_API_KEY";
	
	// OGRateUs: InReview
	public static readonly string AskTitleInReview = "Love This Game?";
	public static readonly string AskMessageInReview = "Rate us, please?  :)";
	
	public static readonly string ThankTitleInReview = "Greatly Appreciated!";
	public static readonly string ThankMessageInReview = "Thank you for your kind rating!";

	// OGRateUs: Non Incentive
	public static readonly string AskTitleNonIncent = "Love This Game?";
	public static readonly string AskMessageNonIncent = "Rate us 5★, please?  :)";
	
	public static readonly string ThankTitleNonIncent = "Greatly Appreciated!";
	public static readonly string ThankMessageNonIncent = "Thank you for your kind rating!";
	
	// OGRateUs: Incentive
	public static readonly string AskTitleIncent = "One Time Offer";
	/// <summary>
	/// {0} is a composite-format slot for the coin amount, shared by the incentive thank-you title
	/// and message below.
	/// </summary>
	public static readonly string AskMessageIncent = "Rate Us 5★ and get {0} FREE coins instantly!\n\nOffer limited to this prompt only";

	public static readonly string ThankTitleIncent = "{0} Free Coins";
	public static readonly string ThankMessageIncent= "Thank you for your kind rating! We have added {0} free coins for you.";
	
	// OGUpgrade
	public static readonly string OptionUpgradeTitle = "New Version Available";
    public static readonly string OptionUpgradeMessage = "A new version is available for download. Update now?";
    public static readonly string OptionUpgradePositiveButton = "Go to Store";
    public static readonly string OptionUpgradeNegativeButton = "No";
    
    public static readonly string CompulsoryUpgradeTitle = "New Version Available";
    public static readonly string CompulsoryUpgradeMessage = "There is a new version available. Please update from app store.";
    public static readonly string CompulsoryUpgradePositiveButton = "Go to Store";
    
    // OGInternetConnectionChecker
    public static readonly string NoInternetTitle = "Unable to Connect to Internet";
    public static readonly string NoInternetMessage = "Sorry, we are unable to connect you to the internet for now. Please check your internet connection and try again later.";
    public static readonly string NoInternetPositiveButton = "OK";

	/// <summary>
	/// Checks iOS first, then Android. On any other platform, AppVersion and BuildNumber keep their
	/// defaults of 1.0 and 1. Call it before reading those two fields; e.g. on Android they become
	/// 2.3 and 5.
	/// </summary>
	public static void SetPlatformValues() {
		if (OGPlatform.IsIOS) {
			AppVersion = IOSAppVersion;
			BuildNumber = IOSBuildNumber;
		}
		else if (OGPlatform.IsAndroid) {
			AppVersion = AndroidAppVersion;
			BuildNumber = AndroidBuildNumber;
		}
	}

	// Platform Dependant Value
	public static string AppVersion = "1.0";
	/// <summary>
	/// These two fields are writable because SetPlatformValues assigns them. Their initial values
	/// only apply before that call or on other platforms.
	/// </summary>
	public static int BuildNumber = 1;
}

/*
 * Holds config values with local defaults that a remote source can override, with ConfigSource
 * marking which one applied. Version lists are stored as brace-wrapped, comma-separated strings.
 */
using System;
using System.Linq;

public class RemoteConfig
{
	// public: common value
	public int ConfigVersion;

	// public: override value
	public string Sku = OGKey.Sku;
	public string ConfigSource = "local"; // local, remote
    
    // OGUpgrade
    public string OGUpgradeIOSLatestAppVersion = "1.0";
    public string OGUpgradeAndroidLatestAppVersion = "1.0";
    
    public string OGUpgradeIOSCompulsoryUpgradeAppVersion = "{}";
    public string OGUpgradeAndroidCompulsoryUpgradeAppVersion = "{}";

	// OGRateUs
	public int OGRateUsMaxNumOfFeedbackPrompt = 1;
	public int OGRateUsIncentCoins = 20;
	
	// OG Video
	public bool OGVideoEnable;
	public float OGVideoProbability = 1;
	public float OGVideoCacheSizeInMbyte = 50;

	// OGAnalyticsServer
	public bool OGAnalyticsServerEnable = true;
	public string OGAnalyticsServerAndroidDisabledVersion = "{}";
	public string OGAnalyticsServerIOSDisableVersion = "{}";
	
	// OGTech booster
	public int OGRemoteConfigRefreshRateInHours = 4;
	
	public string CurrentInReviewIOSAppVersion = OGKey.IOSAppVersion;
	public bool IOSInReview = true;
	public bool AndroidInReview = true;

	public string InReviewAppVersionsIOS = "{" + OGKey.IOSAppVersion + "}";
	public string InReviewAppVersionsAndroid = "{" + OGKey.AndroidAppVersion + "}";

	public bool InReview {
		get {
			// True if the Android app version appears in the brace list or AndroidInReview is set;
			// iOS fields are not consulted. E.g. {2.3, 2.4} trims to 2.3, 2.4, then splits and
			// trims to [2.3, 2.4], matching version 2.3. An empty {} yields one empty entry that
			// matches nothing.
			return InReviewAppVersionsAndroid.Trim('{', '}').Split(',').Select(v => v.Trim()).Contains(OGKey.AndroidAppVersion) || AndroidInReview;
		}
	}
	
	// OGCrossSell
	public int OGCrossSellDownloadConfigOnlyAfterXHours = 4;
	
	// OGFacebook
	public int OGFacebookRequestMeGapInHours = 4;
}

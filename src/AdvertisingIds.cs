/// <summary>
/// Per-platform AdMob ad unit identifiers held as compile-time constants; the interstitial entries
/// are picked by build platform when the interstitial ad is created.
/// </summary>
public class AdvertisingIds
{
 	public const string AdmobBannerId_Android			= "";
	public const string AdmobInterstitialId_Android		= "YOUR_ADMOB_INTERSTITIAL_ID_ANDROID";
	public const string AdmobTestId_Android				= "";

	public const string AdmobBannerId_Ios				= "";
    public const string AdmobInterstitialId_Ios			= "YOUR_ADMOB_INTERSTITIAL_ID_IOS";
	public const string AdmobTestId_Ios					= "";

    public const string AdmobBannerId_Wp8				= "YOUR_ADMOB_BANNER_ID_WP8";
    public const string AdmobInterstitialId_Wp8			= "YOUR_ADMOB_INTERSTITIAL_ID_WP8";
}

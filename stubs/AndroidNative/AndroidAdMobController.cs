// Stand-in for the Android Native plug-in's AdMob controller. There is no ad network here:
// loading an interstitial answers at once that it failed to load, and showing one shows nothing.
public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
	public void Init(string adUnitId)
	{
	}

	public void LoadInterstitialAd()
	{
		dispatch("on_interstitial_ad_failed_loading");
	}

	public void ShowInterstitialAd()
	{
	}
}

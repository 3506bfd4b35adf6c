// Stand-in for the outside ad service (banners and full-screen ads): a plain stand-in, nothing is contacted and no ad is shown.
// It only records what the scripts ask for, in read-only state a host or test can read.
using System;

public enum AdMobAndroidAd { smartBanner }
public enum AdMobAdPlacement { TopCenter }

public static class AdMobAndroidManager
{
	public static event Action interstitialReceivedAdEvent;
	internal static void Received() => interstitialReceivedAdEvent?.Invoke();
}

public static class AdMobAndroid
{
	// The stand-in's own record: a banner would be up; full-screen ads requested and displayed.
	public static bool BannerShown { get; private set; }
	public static int InterstitialsRequested { get; private set; }
	public static int InterstitialsShown { get; private set; }
	static bool loaded;

	public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement) => BannerShown = true;
	public static void destroyBanner() => BannerShown = false;

	// Loads at once and says so.
	public static void requestInterstital(string adUnitId)
	{
		InterstitialsRequested++;
		loaded = true;
		AdMobAndroidManager.Received();
	}

	// Counts a display when one is loaded; each load shows once.
	public static void displayInterstital()
	{
		if (!loaded) return;
		loaded = false;
		InterstitialsShown++;
	}
}

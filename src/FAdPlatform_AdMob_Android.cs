/*
 * Bridges the AndroidAdMobController singleton into the base ad lifecycle. Awake passes both ad
 * unit ids to the controller, and interstitial loads are answered through the controller's loaded
 * and failed events. interstitialLoaded records whether an ad is cached on the controller side,
 * separately from the base loaded flag. The banner is created once and kept in googAdBanner; each
 * banner callback is checked against that field, so events from a destroyed banner are ignored,
 * and interruptBannerLoad turns a banner that arrives after an interrupt into a failure.
 */
using UnityEngine;

public class FAdPlatform_AdMob_Android : FAdPlatformBase
{
	private bool interstitialLoaded;

	public string adMobInsterstitialUnitId = "INTERSTITIAL_AD_UNIT_ID";

	public string MY_BANNERS_AD_UNIT_ID = "BANNERS_AD_UNIT_ID";

	public TextAnchor bannerPosition = TextAnchor.UpperCenter;

	public GADBannerSize bannerSize = GADBannerSize.SMART_BANNER;

	private GoogleMobileAdBanner googAdBanner;

	private bool interruptBannerLoad;

	protected override void Reset()
	{
		base.Reset();
		name = "AdMob Android";
	}

	protected override void Awake()
	{
		base.Awake();
		Debug.Log(this + ": AndroidAdMobController Init!");
		SA_Singleton<AndroidAdMobController>.Instance.Init(MY_BANNERS_AD_UNIT_ID);
		SA_Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID(adMobInsterstitialUnitId);
	}

	public override void RegisterAdEvents()
	{
		base.RegisterAdEvents();
		Debug.Log(this + ": RegisterAdEvents");
		// InterstitialSuccess here is the override below, so the controller event also sets
		// interstitialLoaded.
		SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialLoaded += InterstitialSuccess;
		SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialFailedLoading += AdMobInterstitialAdFail;
	}

	public override void DeRegisterAdEvents()
	{
		base.DeRegisterAdEvents();
		Debug.Log(this + ": DeRegisterAdEvents");
		SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialLoaded -= InterstitialSuccess;
		SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialFailedLoading -= AdMobInterstitialAdFail;
	}

	public override void LoadBanner()
	{
		base.LoadBanner();
		interruptBannerLoad = false;
		// The first load creates the banner and hooks its callbacks; later loads only show the
		// existing banner.
		if (googAdBanner == null)
		{
			googAdBanner = SA_Singleton<AndroidAdMobController>.Instance.CreateAdBanner(bannerPosition, bannerSize);
			Debug.Log(name + ": CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER, height: " + googAdBanner.height + ")");
			// The height known at creation is published to the device setup at once and replaced
			// in BannerLoaded with the loaded value.
			FDeviceSetup.instance.actualDevice.bannerHeight = googAdBanner.height;
			googAdBanner.OnFailedLoadingAction += BannerFailedToLoad;
			googAdBanner.OnLoadedAction += BannerLoaded;
		}
		else
		{
			Debug.Log(name + ": Show Banner (already loaded)!");
			googAdBanner.Show();
		}
	}

	public override void InterruptBannerLoad()
	{
		base.InterruptBannerLoad();
		Debug.Log(this + ": InterruptBannerLoad");
		interruptBannerLoad = true;
	}

	public override void RemoveBanner()
	{
		base.RemoveBanner();
		Debug.Log(name + ": RemoveBanner" + base.gameObject.name + " bannerDisplayed " + bannerDisplayed);
		if (bannerDisplayed)
		{
			DestroyDroidBanner();
			bannerDisplayed = false;
		}
	}

	private void DestroyDroidBanner()
	{
		if (googAdBanner != null)
		{
			googAdBanner.Hide();
			// The id is read and the field cleared before DestroyBanner, so the next LoadBanner
			// creates a new banner and callbacks from the old one fail the identity check.
			int id = googAdBanner.id;
			googAdBanner = null;
			SA_Singleton<AndroidAdMobController>.Instance.DestroyBanner(id);
		}
	}

	private void BannerLoaded(GoogleMobileAdBanner banner)
	{
		Debug.Log(name + ": BannerLoaded (height: " + banner.height + ")");
		if (banner == googAdBanner)
		{
			// Both handlers are removed on the first outcome, so each banner reports once.
			banner.OnFailedLoadingAction -= BannerFailedToLoad;
			banner.OnLoadedAction -= BannerLoaded;
			// A banner that loaded after an interrupt is destroyed and reported as a failure, so
			// the manager does not count it.
			if (interruptBannerLoad)
			{
				Debug.Log(this + ": interruptBannerLoad catched, destroying banner");
				interruptBannerLoad = false;
				DestroyDroidBanner();
				BannerFailed();
			}
			else
			{
				FDeviceSetup.instance.actualDevice.bannerHeight = banner.height;
				BannerReceived();
			}
		}
		else
		{
			Debug.LogError("banner != googAdBanner");
		}
	}

	private void BannerFailedToLoad(GoogleMobileAdBanner banner)
	{
		Debug.Log(name + ": BannerFailedToLoad");
		if (banner == googAdBanner)
		{
			banner.OnFailedLoadingAction -= BannerFailedToLoad;
			banner.OnLoadedAction -= BannerLoaded;
			interruptBannerLoad = false;
			DestroyDroidBanner();
			BannerFailed();
		}
		else
		{
			Debug.LogError("banner != googAdBanner");
		}
	}

	public override void LoadPlatformInterstitial()
	{
		Debug.Log(this + ": LoadPlatformInterstitial interstitialLoaded: " + interstitialLoaded);
		// No new request is made while an ad is already cached on the controller.
		if (!interstitialLoaded)
		{
			SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
		}
	}

	public override void ShowInterstitial_Platform()
	{
		Debug.Log(this + ": ShowInterstitial_Platform interstitialLoaded: " + interstitialLoaded);
		if (interstitialLoaded)
		{
			// Cleared before showing so one cached ad is shown only once.
			interstitialLoaded = false;
			SA_Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();
		}
		else
		{
			Debug.LogError("FAdPlatform_AdMob_Android ShowInterstitial >>>> NO INTERSTITIAL LOADED BUT SHOULD HAVE BEEN <<<<<<");
		}
	}

	public override void InterstitialSuccess()
	{
		Debug.Log(this + ": InterstitialLoadSuccess (callback)");
		interstitialLoaded = true;
		base.InterstitialSuccess();
	}

	protected void AdMobInterstitialAdFail()
	{
		Debug.Log(this + ": AdMobInterstitialAdFail (callback)");
		InterstitialFail();
	}
}

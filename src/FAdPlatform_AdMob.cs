/*
 * AdMob adapter whose event and interstitial hooks are empty pass-throughs to the base; it
 * disables itself in Awake, so FAdsManager skips it. Its banner logic times each load from
 * lastLoadTime and uses interruptBannerLoad to turn a banner that arrives after an interrupt into
 * a failure.
 */
using UnityEngine;

public class FAdPlatform_AdMob : FAdPlatformBase
{
	public string adUnitId;

	public string adMobInsterstitialUnitId = "ADMOB_INTERSTITIAL_UNIT_ID";

	public int bannerType;

	public int bannerPosition;

	private float lastLoadTime;

	private bool interruptBannerLoad;

	protected override void Reset()
	{
		base.Reset();
		name = "AdMob";
	}

	protected override void Awake()
	{
		base.Awake();
		// A disabled platform is skipped by both FAdsManager.SelectAd and SelectBanner.
		disabled = true;
	}

	public override void RegisterAdEvents()
	{
		base.RegisterAdEvents();
	}

	public override void DeRegisterAdEvents()
	{
		base.DeRegisterAdEvents();
	}

	public override void RegisterBannerEvents()
	{
		base.RegisterBannerEvents();
	}

	public override void DeRegisterBannerEvents()
	{
		base.DeRegisterBannerEvents();
	}

	public void Start()
	{
	}

	public override void LoadPlatformInterstitial()
	{
	}

	public override void LoadBanner()
	{
		base.LoadBanner();
		// A fresh load clears any interrupt left from an earlier one.
		interruptBannerLoad = false;
		lastLoadTime = Time.realtimeSinceStartup;
		RegisterBannerEvents();
		Debug.Log("Load Banner");
	}

	public override void ShowBanner()
	{
	}

	public override void RemoveBanner()
	{
		base.RemoveBanner();
		Debug.Log("RemoveBanner" + base.gameObject.name + " bannerDisplayed " + bannerDisplayed);
		if (bannerDisplayed)
		{
			bannerDisplayed = false;
		}
	}

	public override void InterruptBannerLoad()
	{
		base.InterruptBannerLoad();
		Debug.Log(this + ": InterruptBannerLoad");
		interruptBannerLoad = true;
	}

	public void BannerFailed_Admob(string error)
	{
		// Base BannerFailed clears bannerDisplayed and reports false to onBannerResult.
		base.BannerFailed();
		Debug.Log("Banner Failed " + error + " after : " + (Time.realtimeSinceStartup - lastLoadTime));
		interruptBannerLoad = false;
		DeRegisterBannerEvents();
	}

	public override void BannerReceived()
	{
		if (interruptBannerLoad)
		{
			Debug.Log(this + ": interruptBannerLoad catched, removebanner()");
			interruptBannerLoad = false;
			// Marking it displayed makes RemoveBanner take its removal branch before the load is
			// reported as failed through BannerFailed_Admob.
			bannerDisplayed = true;
			RemoveBanner();
			BannerFailed_Admob("Interrupted banner load");
		}
		else
		{
			base.BannerReceived();
			Debug.Log("Banner Received after : " + (Time.realtimeSinceStartup - lastLoadTime));
			DeRegisterBannerEvents();
		}
	}

	public override void ShowInterstitial_Platform()
	{
	}

	protected void AdMobInterstitialAdFail(string error)
	{
		Debug.Log("AdMobInterstitialAdFail " + error);
		InterstitialFail();
	}
}

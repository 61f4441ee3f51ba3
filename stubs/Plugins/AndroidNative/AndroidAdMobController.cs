// Stand-in for Android Native's AdMob (AndroidAdMobController, GoogleMobileAdBanner, GADBannerSize).
// Nothing is fetched or drawn: a banner created with a banner unit id loads on the next frame (and is on screen), an interstitial request
// with an interstitial unit id loads on the next frame, and showing a loaded interstitial shows it on the next frame.
// Without a unit id the load fails, as the real SDK does.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize { SMART_BANNER }

public class GoogleMobileAdBanner
{
	public event Action<GoogleMobileAdBanner> OnLoadedAction;
	public event Action<GoogleMobileAdBanner> OnFailedLoadingAction;

	public GoogleMobileAdBanner(int id, TextAnchor anchor, GADBannerSize size)
	{
		this.id = id; this.anchor = anchor; this.size = size;
		// AdMob's density-independent smart banner heights (they follow the screen height), scaled to pixels with a density taken from
		// the screen's shorter side (360 dp phones).
		float hdp = Math.Max(Screen.width, Screen.height) / Density();
		int dp = hdp <= 400 ? 32 : hdp <= 720 ? 50 : 90;
		height = (int)Math.Round(dp * Density());
	}

	static float Density() { return Math.Max(1f, Math.Min(Screen.width, Screen.height) / 360f); }

	public int id { get; private set; }
	public int height { get; private set; }
	readonly TextAnchor anchor;
	readonly GADBannerSize size;
	public bool IsLoaded { get; private set; }

	public void Show() { Debug.Log("GoogleMobileAdBanner " + id + ": Show (on screen: " + IsLoaded + ")"); }
	public void Hide() { Debug.Log("GoogleMobileAdBanner " + id + ": Hide"); }

	internal void Loaded()
	{
		IsLoaded = true;
		Debug.Log("GoogleMobileAdBanner " + id + ": loaded " + size + " at " + anchor + ", height " + height);
		if (OnLoadedAction != null) OnLoadedAction(this);
	}

	internal void Destroyed() { IsLoaded = false; }

	internal void Failed()
	{
		Debug.Log("GoogleMobileAdBanner " + id + ": failed to load (no banner unit id)");
		if (OnFailedLoadingAction != null) OnFailedLoadingAction(this);
	}
}

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
	public event Action OnInterstitialLoaded;
	public event Action OnInterstitialFailedLoading;

	string bannersUnitId, interstitialUnitId;
	bool interstitialLoaded;
	int lastBannerId;
	readonly Dictionary<int, GoogleMobileAdBanner> banners = new Dictionary<int, GoogleMobileAdBanner>();

	public void Init(string bannersUnitId)
	{
		this.bannersUnitId = bannersUnitId;
		Debug.Log("AndroidAdMobController: Init(" + bannersUnitId + ")");
	}

	public void SetInterstisialsUnitID(string unitId)
	{
		interstitialUnitId = unitId;
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		GoogleMobileAdBanner b = new GoogleMobileAdBanner(++lastBannerId, anchor, size);
		banners[b.id] = b;
		Later(() =>
		{
			if (!banners.ContainsKey(b.id)) return; // destroyed before it loaded
			if (string.IsNullOrEmpty(bannersUnitId)) { banners.Remove(b.id); b.Failed(); }
			else b.Loaded();
		});
		return b;
	}

	public void DestroyBanner(int id)
	{
		GoogleMobileAdBanner b;
		if (banners.TryGetValue(id, out b)) { banners.Remove(id); b.Hide(); b.Destroyed(); }
	}

	public void LoadInterstitialAd()
	{
		Later(() =>
		{
			if (string.IsNullOrEmpty(interstitialUnitId))
			{
				Debug.Log("AndroidAdMobController: interstitial failed to load (no unit id)");
				if (OnInterstitialFailedLoading != null) OnInterstitialFailedLoading();
				return;
			}
			interstitialLoaded = true;
			Debug.Log("AndroidAdMobController: interstitial loaded");
			if (OnInterstitialLoaded != null) OnInterstitialLoaded();
		});
	}

	public void ShowInterstitialAd()
	{
		if (!interstitialLoaded) { Debug.Log("AndroidAdMobController: ShowInterstitialAd with no interstitial loaded"); return; }
		interstitialLoaded = false;
		Later(() => Debug.Log("AndroidAdMobController: interstitial shown"));
	}
}

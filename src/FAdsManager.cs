/*
 * Runs a waterfall over adPlatforms in array order: SelectAd tries each enabled platform's
 * interstitial in turn and keeps the first that loads, and SelectBanner does the same for banners.
 * Each coroutine waits on a lock flag that a result callback clears, so platform answers reach the
 * coroutine through shared fields. Callers first call LoadAds and wait for loadAdsDelegate, which
 * fires on both success and failure with loaded telling them apart, then call ShowInterstitialAd.
 * A remove-ads purchase sets goodFellow, which blocks loading and showing.
 */
using System;
using System.Collections;
using UnityEngine;

public class FAdsManager : MonoBehaviour
{
	public enum FAdPlatform
	{
		None,
		FrozenPepper,
		iAd,
		Charboost,
		AdMob,
		TapJoy
	}

	public static FAdsManager instance;

	public bool disableAfterFirstInApp;

	public FAdPlatformBase[] adPlatforms;

	public bool goodFellow;

	public bool adDisplayed;

	public bool loading;

	public bool loaded;

	protected FAdPlatformBase currentAdPlatform;

	public Action actualInterstitialDelegate;

	public Action loadAdsDelegate;

	public Action loadBannerDelegate;

	private bool interstitialResult;

	private bool interstitialResultLock;

	private bool bannerResult;

	private bool bannerResultLock;

	private bool bannerResultInterrupt;

	private Action<bool> loadBannerResultCallback;

	private float bannerRequestTime;

	public float maxPlatformWaitTime = 2.5f;

	public void Awake()
	{
		instance = this;
		if (adPlatforms == null || adPlatforms.Length == 0)
		{
			// Children are found in hierarchy order, and that order becomes the priority of the
			// waterfall.
			adPlatforms = GetComponentsInChildren<FAdPlatformBase>();
		}
	}

	public void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public bool LoadAds(Action loadDel = null)
	{
		if (loading)
		{
			return false;
		}
		if (loaded)
		{
			loadAdsDelegate = loadDel;
			// An ad is already cached, so AdLoaded and 0.1f are handed to FMonoTools.FInvoke
			// instead of starting a new search.
			FMonoTools.FInvoke(AdLoaded, 0.1f);
			return true;
		}
		loading = true;
		loadAdsDelegate = loadDel;
		if (GameController.instance.removeAdsInApp.CheckPurchase())
		{
			Debug.Log("GOod Fellow");
			// loading stays true on this path, so every later LoadAds call returns false at the
			// first check.
			goodFellow = true;
			return false;
		}
		// While an ad is on screen the request is dropped and the delegate is not called.
		if (adDisplayed)
		{
			loading = false;
			return true;
		}
		StartCoroutine(SelectAd());
		return true;
	}

	public bool BannerDisplayed()
	{
		for (int i = 0; i < adPlatforms.Length; i++)
		{
			if (!adPlatforms[i].disabled && adPlatforms[i].hasBanner)
			{
				Debug.Log("FAdsManager  BannerDisplayed " + adPlatforms[i].gameObject.name + " bannerDisplayed = " + adPlatforms[i].bannerDisplayed);
				if (adPlatforms[i].bannerDisplayed)
				{
					return true;
				}
			}
		}
		return false;
	}

	public IEnumerator SelectAd()
	{
		if (adPlatforms != null)
		{
			int i = 0;
			while (i < adPlatforms.Length)
			{
				Debug.Log("FAdsManager SelectAndShowAd processing " + adPlatforms[i].name);
				if (!adPlatforms[i].disabled)
				{
					// The lock is set before the platform coroutine starts because an already
					// loaded platform answers inside StartCoroutine, before the wait loop runs.
					interstitialResultLock = true;
					interstitialResult = false;
					currentAdPlatform = adPlatforms[i];
					currentAdPlatform.onInterstitialResult -= InterstitialResult;
					currentAdPlatform.onInterstitialResult += InterstitialResult;
					StartCoroutine(currentAdPlatform.LoadInterstitial());
					// The base LoadInterstitial reports through onInterstitialResult on success,
					// failure or timeout, which releases this wait.
					while (interstitialResultLock)
					{
						yield return null;
					}
					if (interstitialResult)
					{
						Debug.Log("FAdsManager SelectAd AD FOUND for platform " + adPlatforms[i].name);
						loading = false;
						loaded = true;
						AdLoaded();
						yield break;
					}
					// A failure on the last entry ends the search here; the check after the loop
					// covers a null array and a disabled last entry, e.g. [A enabled and failing,
					// B disabled] leaves loading true and fails there.
					if (i == adPlatforms.Length - 1)
					{
						loading = false;
						AdsFailedToLoad();
					}
				}
				else
				{
					Debug.Log("FAdsManager SelectAndShowAd  " + adPlatforms[i].name + " DISABLED");
				}
				i++;
			}
		}
		if (loading)
		{
			loading = false;
			AdsFailedToLoad();
		}
	}

	public void AdLoaded()
	{
		Debug.Log("FAdsManager AdLoaded ");
		if (currentAdPlatform != null)
		{
			Debug.Log("FAdsManager AdLoaded   for platform  " + currentAdPlatform.name);
		}
		else
		{
			Debug.Log("FAdsManager AdLoaded BUT no currentAdPlatform selected ?");
		}
		if (loadAdsDelegate != null)
		{
			loadAdsDelegate();
		}
	}

	public void AdsFailedToLoad()
	{
		Debug.Log("FAdsManager AdsFailedToLoad");
		loading = false;
		loaded = false;
		if (loadAdsDelegate != null)
		{
			loadAdsDelegate();
		}
	}

	public bool ShowInterstitialAd(Action del = null)
	{
		if (currentAdPlatform == null)
		{
			Debug.LogError("FAdsManager ShowInterstitialAd  but no current ad platform selected");
			return false;
		}
		if (goodFellow)
		{
			Debug.Log("Good Fellow, doesnt deserve ads");
			return false;
		}
		if (!loaded)
		{
			Debug.Log("ShowInterstitial Add called, but we have not ads to show");
			return false;
		}
		if (del != null)
		{
			actualInterstitialDelegate = del;
		}
		currentAdPlatform.ShowInterstitial();
		// Clearing loaded makes the next LoadAds run a full selection.
		loaded = false;
		return true;
	}

	public void InterstitialResult(bool success)
	{
		if (currentAdPlatform != null)
		{
			// Unsubscribing makes the handler one-shot per platform attempt.
			currentAdPlatform.onInterstitialResult -= InterstitialResult;
		}
		interstitialResult = success;
		interstitialResultLock = false;
	}

	public void RemoveBanner()
	{
		// A banner search still waiting is released with failure and marked interrupted, so
		// SelectBanner tells the platform to drop a late banner and stops.
		if (bannerResultLock)
		{
			Debug.Log(this + ": RemoveBanner: interrupting banner load!");
			bannerResultInterrupt = true;
			BannerResult(false);
		}
		for (int i = 0; i < adPlatforms.Length; i++)
		{
			if (adPlatforms[i].bannerDisplayed)
			{
				adPlatforms[i].RemoveBanner();
			}
		}
	}

	public void LoadBanner(Action<bool> resultCallback = null)
	{
		loadBannerResultCallback = resultCallback;
		StartCoroutine(SelectBanner());
	}

	public IEnumerator SelectBanner()
	{
		bannerResultInterrupt = false;
		int i = 0;
		while (i < adPlatforms.Length)
		{
			if (!adPlatforms[i].disabled && adPlatforms[i].hasBanner)
			{
				Debug.Log("Ads Manager: " + adPlatforms[i].name + ": LOAD BANNER");
				adPlatforms[i].onBannerResult -= BannerResult;
				adPlatforms[i].onBannerResult += BannerResult;
				adPlatforms[i].LoadBanner();
				bannerResult = false;
				bannerRequestTime = Time.realtimeSinceStartup;
				bannerResultLock = true;
				// The wait allows three times the platform's maxWaitTime, e.g. 3 seconds gives 9,
				// measured in real time after each frame.
				float timeout = adPlatforms[i].maxWaitTime;
				while (bannerResultLock)
				{
					yield return null;
					float elapsed = Time.realtimeSinceStartup - bannerRequestTime;
					if (elapsed > timeout * 3f)
					{
						Debug.Log("Ads Manager: " + adPlatforms[i].name + ": LOAD BANNER Timedout after: " + adPlatforms[i].maxWaitTime + " secs");
						BannerResult(false);
						// Interrupting makes a banner that arrives after the timeout be discarded
						// as a failure, and the loop moves on to the next platform.
						adPlatforms[i].InterruptBannerLoad();
						break;
					}
				}
				// The handler is removed before the result is read, so a late answer cannot change
				// the shared flags while the next platform is tried.
				adPlatforms[i].onBannerResult -= BannerResult;
				if (bannerResult)
				{
					BannerLoaded();
					if (loadBannerResultCallback != null)
					{
						loadBannerResultCallback(BannerDisplayed());
					}
					yield break;
				}
				if (bannerResultInterrupt)
				{
					Debug.Log(this + ": bannerResultInterrupt catched!");
					bannerResultInterrupt = false;
					adPlatforms[i].InterruptBannerLoad();
					if (loadBannerResultCallback != null)
					{
						loadBannerResultCallback(BannerDisplayed());
					}
					yield break;
				}
			}
			else
			{
				Debug.Log("FAdsManager SelectBanner  " + adPlatforms[i].name + " DISABLED");
			}
			i++;
		}
		// Reached when no platform delivered a banner; the callback still gets the current display
		// state.
		if (loadBannerResultCallback != null)
		{
			loadBannerResultCallback(BannerDisplayed());
		}
	}

	private void BannerResult(bool success)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log(string.Concat("FAdsManager BannerResult (", success, ")  time took=", Time.realtimeSinceStartup - bannerRequestTime));
		}
		bannerResult = success;
		bannerResultLock = false;
	}

	protected virtual void BannerLoaded()
	{
		if (loadBannerDelegate != null)
		{
			loadBannerDelegate();
		}
	}
}

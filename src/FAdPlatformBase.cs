/*
 * Shared lifecycle for one ad network adapter. Subclasses override the empty hooks to register
 * network callbacks and issue requests, and call InterstitialSuccess, InterstitialFail,
 * BannerReceived or BannerFailed when the network answers. LoadInterstitial is a coroutine that
 * polls the loading flag, which only those result methods or its own timeout clear.
 * onInterstitialResult and onBannerResult pass each outcome to the caller.
 */
using System;
using System.Collections;
using UnityEngine;

public class FAdPlatformBase : MonoBehaviour
{
	public string name;

	public bool disabled;

	public bool hasBanner;

	public float maxWaitTime = 3f;

	protected float waitEndTime;

	public bool loading;

	public bool loaded;

	public bool bannerDisplayed;

	public Action onInterstitialSuccess;

	public Action onInterstitialFail;

	public Action<bool> onInterstitialResult;

	public Action<bool> onBannerResult;

	public bool initialized;

	protected virtual void Awake()
	{
	}

	public virtual void RegisterAdEvents()
	{
	}

	public virtual void DeRegisterAdEvents()
	{
	}

	public virtual void RegisterBannerEvents()
	{
	}

	public virtual void DeRegisterBannerEvents()
	{
	}

	public virtual void CInitialize()
	{
		initialized = true;
	}

	protected virtual void Reset()
	{
	}

	public virtual IEnumerator LoadInterstitial()
	{
		// An ad cached by an earlier load is reported at once without a new request.
		if (loaded)
		{
			InterstitialSuccess();
			yield break;
		}
		// Real time is used so the timeout still runs when Time.timeScale is 0; with maxWaitTime 3
		// the load is abandoned once more than 3 seconds have passed.
		waitEndTime = Time.realtimeSinceStartup + maxWaitTime;
		RegisterAdEvents();
		loading = true;
		loaded = false;
		LoadPlatformInterstitial();
		Debug.Log("FAdPlatformBase " + name + " LoadInterstitial()");
		while (loading)
		{
			if (Time.realtimeSinceStartup > waitEndTime)
			{
				DeRegisterAdEvents();
				loading = false;
				Debug.Log(this + " LoadInterstizial timeout (" + maxWaitTime + " secs)!");
				InterstitialFail();
			}
			yield return null;
		}
	}

	public virtual void ShowInterstitial()
	{
		if (!loaded)
		{
			Debug.LogError("FAdPlatformBase " + name + "  ShowInterstitial called , but loaded is false !!!");
			return;
		}
		Debug.Log("FAdPlatformBase " + name + " ShowInterstitial()");
		ShowInterstitial_Platform();
		// Clearing loaded means each cached ad is shown once and the next show needs a new load.
		loaded = false;
	}

	public virtual void ShowInterstitial_Platform()
	{
	}

	public virtual void LoadPlatformInterstitial()
	{
	}

	public virtual void LoadBanner()
	{
	}

	public virtual void InterruptBannerLoad()
	{
	}

	public virtual void ShowBanner()
	{
	}

	public virtual void RemoveBanner()
	{
	}

	public virtual void BannerFailed()
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("Banner Failed");
		}
		bannerDisplayed = false;
		if (onBannerResult != null)
		{
			onBannerResult(false);
		}
	}

	public virtual void BannerReceived()
	{
		if (onBannerResult != null)
		{
			onBannerResult(true);
		}
		// The flag is set right after the callback returns, before any coroutine waiting on that
		// callback resumes.
		bannerDisplayed = true;
	}

	public virtual void InterstitialFail(string error = "")
	{
		Debug.Log("FAdPlatform " + name + " InterstitialFail " + error);
		// Deregistering first stops a later network event from reporting the same load a second
		// time.
		DeRegisterAdEvents();
		loading = false;
		loaded = false;
		if (onInterstitialFail != null)
		{
			onInterstitialFail();
		}
		if (onInterstitialResult != null)
		{
			onInterstitialResult(false);
		}
	}

	public virtual void InterstitialSuccess()
	{
		Debug.Log("FAdPlatform " + name + " InterstitialSuccess");
		DeRegisterAdEvents();
		loading = false;
		loaded = true;
		if (onInterstitialSuccess != null)
		{
			onInterstitialSuccess();
		}
		if (onInterstitialResult != null)
		{
			onInterstitialResult(true);
		}
	}
}

/*
 * Adapts the Chartboost SDK's static interstitial events to the base lifecycle, caching and
 * showing at CBLocation.Default. A failed cache calls InterstitialFail, and both the cache and
 * display events call InterstitialSuccess.
 */
using ChartboostSDK;
using UnityEngine;

public class FAdPlatform_ChartBoost : FAdPlatformBase
{
	protected override void Reset()
	{
		base.Reset();
		name = "ChartBoost";
	}

	public override void CInitialize()
	{
		base.CInitialize();
	}

	public override void RegisterAdEvents()
	{
		base.RegisterAdEvents();
		Chartboost.didFailToLoadInterstitial += InterstitialFail_ChartBoost;
		// InterstitialSuccess deregisters all three handlers, so after a cache event the display
		// handler stays unsubscribed until the next RegisterAdEvents.
		Chartboost.didCacheInterstitial += InterstitialSuccess_ChartBoost;
		Chartboost.didDisplayInterstitial += InterstitialDisplaySuccess_ChartBoost;
	}

	public override void DeRegisterAdEvents()
	{
		base.DeRegisterAdEvents();
		Chartboost.didFailToLoadInterstitial -= InterstitialFail_ChartBoost;
		Chartboost.didCacheInterstitial -= InterstitialSuccess_ChartBoost;
		Chartboost.didDisplayInterstitial -= InterstitialDisplaySuccess_ChartBoost;
	}

	public override void LoadPlatformInterstitial()
	{
		Debug.Log("FAsPlatform_Chartboost LoadPlatformInterstitial");
		// The result arrives later through didCacheInterstitial or didFailToLoadInterstitial,
		// which end the wait in LoadInterstitial.
		Chartboost.cacheInterstitial(CBLocation.Default);
	}

	public override void ShowInterstitial_Platform()
	{
		// Shows the ad cached by LoadPlatformInterstitial at the same location.
		Chartboost.showInterstitial(CBLocation.Default);
	}

	protected void AdMobInterstitialAdFail(string error)
	{
		InterstitialFail();
	}

	private void InterstitialFail_ChartBoost(CBLocation location, CBImpressionError error)
	{
		Debug.Log(string.Format("FaD ChartBoost  didFailToLoadInterstitial: {0} at location {1}", error, location));
		InterstitialFail();
	}

	private void InterstitialSuccess_ChartBoost(CBLocation location)
	{
		Debug.Log("FaD " + name + " didDisplayInterstitial: " + location);
		InterstitialSuccess();
	}

	private void InterstitialDisplaySuccess_ChartBoost(CBLocation location)
	{
		Debug.Log("FaD " + name + " InterstitialDisplaySuccess_ChartBoost: " + location);
		InterstitialSuccess();
	}
}

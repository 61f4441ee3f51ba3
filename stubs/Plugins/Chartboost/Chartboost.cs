// Stand-in for the Chartboost SDK (ChartboostSDK.Chartboost, CBLocation, CBImpressionError).
// Nothing is fetched or drawn: cacheInterstitial caches on the next frame (didCacheInterstitial),
// and showInterstitial of a cached one displays it on the next frame (didDisplayInterstitial); showing with nothing cached fails with NoAdFound.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBImpressionError { NoAdFound }

	public sealed class CBLocation
	{
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public static readonly CBLocation Default = new CBLocation("Default");
		public override string ToString() { return name; }
	}

	public class Chartboost : MonoBehaviour
	{
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;

		static Chartboost runner;
		readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();
		readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();
		int frame;

		static Chartboost Runner
		{
			get
			{
				if (runner == null)
				{
					GameObject go = new GameObject("Chartboost");
					runner = go.AddComponent<Chartboost>();
					DontDestroyOnLoad(go);
				}
				return runner;
			}
		}

		static void Later(Action a) { Runner.pending.Add(new KeyValuePair<int, Action>(Runner.frame + 1, a)); }

		void Update()
		{
			frame++;
			List<KeyValuePair<int, Action>> due = pending.FindAll(p => p.Key <= frame);
			pending.RemoveAll(p => p.Key <= frame);
			foreach (KeyValuePair<int, Action> p in due) p.Value();
		}

		/// <summary>
		/// Caching here never fails and fetches nothing; the Chartboost SDK can instead raise
		/// didFailToLoadInterstitial, for example when no ad is available or the network fails.
		/// </summary>
		public static void cacheInterstitial(CBLocation location)
		{
			Later(() =>
			{
				Runner.cached.Add(location);
				Debug.Log("Chartboost: interstitial cached at " + location);
				if (didCacheInterstitial != null) didCacheInterstitial(location);
			});
		}

		public static void showInterstitial(CBLocation location)
		{
			if (!Runner.cached.Remove(location))
			{
				Later(() =>
				{
					Debug.Log("Chartboost: showInterstitial at " + location + " with nothing cached");
					if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
				});
				return;
			}
			Later(() => { Debug.Log("Chartboost: interstitial shown at " + location); if (didDisplayInterstitial != null) didDisplayInterstitial(location); });
		}
	}
}

// Stand-ins for the two ad networks: Chartboost (namespace ChartboostSDK) and the AdMob interstitial
// script (GoogleMobileAdsDemoScript). No ads are served; each keeps what it was asked to do.
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation GameLoopEnd = new CBLocation("Game Loop End");
		public static readonly CBLocation MainMenu = new CBLocation("Main Menu");
		public static readonly CBLocation Static = new CBLocation("Static");

		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() => name;
	}

	// Caching a location gives it one ad; showing it uses that ad up.
	public static class Chartboost
	{
		static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();

		public static bool hasInterstitial(CBLocation location) => cached.Contains(location);
		public static void cacheInterstitial(CBLocation location) => cached.Add(location);

		public static void showInterstitial(CBLocation location)
		{
			if (cached.Remove(location)) Debug.Log("Chartboost interstitial at " + location);
		}
	}
}

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
	public int interstitialsShown;
	public bool adHidden;

	public void ShowInterstitial()
	{
		interstitialsShown++;
		Debug.Log("AdMob interstitial");
	}

	public void HideAd()
	{
		adHidden = true;
		Debug.Log("AdMob ads hidden");
	}
}

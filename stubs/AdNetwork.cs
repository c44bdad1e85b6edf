// Stands in for the mobile ad network SDK (interstitials and the banner) that clAdManager uses.
// Nothing is served on these machines: no interstitial is loaded unless a test's own call
// (MakeInterstitialLoaded) says so. Showing one records it and reports it closed through the callback.
using System;

namespace StandIns
{
	public static class AdNetwork
	{
		static bool interstitialLoaded;

		public static int InterstitialsShown { get; private set; }
		public static bool BannerShown { get; private set; }

		public static void MakeInterstitialLoaded() { interstitialLoaded = true; }

		public static bool IsInterstitialLoaded() { return interstitialLoaded; }

		public static void ShowInterstitial(Action onClosed)
		{
			if (!interstitialLoaded)
				return;
			interstitialLoaded = false;
			InterstitialsShown++;
			onClosed();
		}

		public static void ShowBanner() { BannerShown = true; }
	}
}

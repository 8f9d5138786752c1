// Stand-in for the ad SDK (namespace GssAdSdk), not an ad service: each call prints one line and
// shows no ad.
using System;

namespace GssAdSdk {
	public static class TenlogixAds {
		public static void logScreen(string screen) { Console.WriteLine("Ads: screen " + screen); }

		public static void getInterestitial(string placement) { Console.WriteLine("Ads: interstitial " + placement + " (no ad shown)"); }
	}
}

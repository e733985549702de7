// Stand-in for the Chartboost SDK (ChartboostSDK): interstitials are printed; a rewarded video is cached, shown and
// completed only while the stand-in holds one (rewardedVideo = its reward; none by default). A video shown is used up.
using System;
using UnityEngine;

namespace ChartboostSDK {
	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation();
	}
	public class Chartboost {
		public static int rewardedVideo;
		static bool cached;
		public static Action<CBLocation, int> didCompleteRewardedVideo;
		public static void showInterstitial(CBLocation location) { Host.Output.WriteLine("[ad] interstitial"); }
		public static void cacheRewardedVideo(CBLocation location) { cached = rewardedVideo > 0; }
		public static bool hasRewardedVideo(CBLocation location) { return cached; }
		public static void showRewardedVideo(CBLocation location) {
			if (!cached) return;
			int reward = rewardedVideo;
			cached = false;
			rewardedVideo = 0;
			Host.Output.WriteLine("[ad] rewarded video, reward " + reward);
			SA_Events.Live(ref didCompleteRewardedVideo)?.Invoke(location, reward);
		}
	}
}

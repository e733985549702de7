/*
 * Shows Chartboost interstitials and rewarded videos; the reward handler is attached on the first
 * rewarded-video request only, and it adds each reward to the player's money.
 */
using UnityEngine;
using ChartboostSDK;

public static class ads {

	public static int counter;	// interstitials shown since the last reset
	static bool init;

	public static void ShowAdForce () {
		counter++;
		Chartboost.showInterstitial(CBLocation.Default);
	}

	public static void ShowRewardVideo () {
		if (!init) {
			init = true;
			Chartboost.didCompleteRewardedVideo += Reward;
		}
		Chartboost.showRewardedVideo(CBLocation.Default);
	}

	static void Reward (CBLocation location, int reward) {
		mt.AddMoney(reward);
		gstat_manager.SetMoney();
	}
}

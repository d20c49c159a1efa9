/*
 * Wraps Unity Ads to show interstitial ads no more often than timeBetweenAds seconds of real time,
 * and rewarded videos that grant credits. All members share the static timeFromLastAd timestamp.
 * ShowAd compares against it, and ForceAdOnNextShow pushes it back one full gap so the next ShowAd
 * passes. SkipAdOnNextShow and rewarded ads restart the timestamp.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public static class ODRAds 
{
	private static float secondsSinceLastAd;
	private static float timeFromLastAd;
	private static float timeBetweenAds = 90.0f;
	
	public static void ShowAd()
	{
		if(!Services.advertisement)
		{
			return;
		}
		// realtimeSinceStartup keeps counting while gameplay is paused or time-scaled. Because
		// timeFromLastAd starts at 0, the first ad waits until 90 s after startup.
		secondsSinceLastAd = Time.realtimeSinceStartup - timeFromLastAd;

		if(Advertisement.IsReady() && secondsSinceLastAd >= timeBetweenAds)
		{
			Debug.Log("[ODRAds] ShowAd(). Showing ad.");
			timeFromLastAd = Time.realtimeSinceStartup;
			Advertisement.Show();
		}
		else if(!Advertisement.IsReady())
		{
			Debug.Log("[ODRAds] ShowAd(). Ad wasn't ready.");
		}
		else
		{
			Debug.Log("[ODRAds] ShowAd(). Not enough time has passed between the last ad and a new one. Time between ads is " + timeBetweenAds + " seconds.");
		}
	}

	public static void ForceAdOnNextShow()
	{
		timeFromLastAd = -timeBetweenAds;
	}

	public static void SkipAdOnNextShow()
	{
		timeFromLastAd = 0.0f;
		timeFromLastAd = Time.realtimeSinceStartup;
	}

	public static void ShowRewardedAd() 
	{
		if(!Services.advertisement)
		{
			return;
		}
		if (Advertisement.IsReady("rewardedVideo")) 
		{
			// HandleShowResult is called with the outcome once the rewarded video closes.
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);
			SkipAdOnNextShow();
			Debug.Log("[ODRAds] ShowAd(). Showing rewarded ad.");
		}
		else
		{
			Debug.Log("[ODRAds] ShowAd(). ReawrdedAd wasn't ready.");
		}
	}
	
	private static void HandleShowResult (ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
			{
				Debug.Log("[ODRAds] ShowAd(). Rewarded ad succesfully shown.");
				// Only a finished view pays out 100 credits, updates the credits achievement, and
				// refreshes the game-over panel's credit display.
				User.details.credits += 100;
				Achievements.SetAchievement("MoneyMan", User.details.credits);
				InterfaceScript.instance.Get("GameOverPanel").GetComponent<GameOverPanel>().UpdateCredits(true);
		        Audio.PlaySFX("Interface/Select");
				break;
			}
			case ShowResult.Skipped:
			{
				Debug.Log("[ODRAds] ShowAd(). The RewardedAd was skipped before reaching the end.");
				break;
			}
			case ShowResult.Failed:
			{
				Debug.Log("[ODRAds] ShowAd(). The RewardedAd failed to be shown.");
				break;
			}
		}
	}
}

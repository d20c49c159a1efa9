/*
 * Sends Unity Analytics custom events for game over, player purchases and unlocks, completed
 * levels, and earned achievements. Each event writes a console log line first, then builds a fresh
 * dictionary of named parameters. The last two methods send a fixed transaction and fixed
 * demographic attributes on every call.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.Analytics;

public static class ODRAnalytics
{
	public static void GameOver()
	{
		Debug.Log("[ODRAnalytics] GameOver().");
		
		Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
		// Credits and score are read from User at call time, so the event reflects whatever values
		// User holds when GameOver is called.
		analyticsParams["credits"] = User.details.credits;
		analyticsParams["score"] = User.progress.score;
		Analytics.CustomEvent("GameOver", analyticsParams);
	}

	public static void BuyPlayer(string aPlayer)
	{
		Debug.Log("[ODRAnalytics] BuyPlayer(). Player was " + aPlayer);
		
		Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
		analyticsParams["player"] = aPlayer;
		Analytics.CustomEvent("BuyPlayer", analyticsParams);
	}

	public static void UnlockPlayer(string aPlayer)
	{
		Debug.Log("[ODRAnalytics] UnlockPlayer(). Player was " + aPlayer);
		
		Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
		analyticsParams["player"] = aPlayer;
		Analytics.CustomEvent("UnlockPlayer", analyticsParams);
	}

	public static void LevelCompleted(int aLevel)
	{
		Debug.Log("[ODRAnalytics] LevelCompleted(). Level was " + aLevel);
		
		Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
		analyticsParams["level"] = aLevel;
		Analytics.CustomEvent("LevelCompleted", analyticsParams);
	}

	public static void AchievementGained(string anAchievementName)
	{
		Debug.Log("[ODRAnalytics] AchievementGained(). Achievement was " + anAchievementName);
		
		Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
		analyticsParams["achievement"] = anAchievementName;
		Analytics.CustomEvent("AchievementGained", analyticsParams);
	}
	
	public static void FakePurchase()
	{
		// Sends the same hard-coded transaction on every call.
		Analytics.Transaction ("12345abcde", 0.99m, "EUR");
	}

	public static void BasicAttributes()
	{
		Gender gender = Gender.Female;
		Analytics.SetUserGender(gender);
		Analytics.SetUserBirthYear(1980);
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts the profile's achievements (User.achievementData) and hands each reached one to the api
/// once. The callers save the profile.
/// </summary>
public static class Achievements {

	/// <summary>
	/// Counts each named achievement up by one.
	/// </summary>
	public static void UpdateAchievement (params string[] aNames) {
		foreach (string name in aNames) {
			AchievementData achievement = Get(name);
			if (achievement == null) continue;

			achievement.count++;
			Check(achievement);
		}
	}

	public static void SetAchievement (string aName, int aValue) {
		AchievementData achievement = Get(aName);
		if (achievement == null) return;

		achievement.count = aValue;
		Check(achievement);
	}

	static AchievementData Get (string aName) {
		foreach (AchievementData achievement in User.achievementData.achievements) {
			if (achievement.name == aName) return achievement;
		}

		Debug.Log("[Achievements] Get(). No achievement named: " + aName);
		return null;
	}

	/// <summary>
	/// awardID is boxed as int, because the api classes unbox it with (int).
	/// </summary>
	static void Check (AchievementData anAchievement) {
		if (anAchievement.achieved || anAchievement.count < anAchievement.goal) return;

		anAchievement.achieved = true;
		Debug.Log("[Achievements] Check(). Achieved: " + anAchievement.name);

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("awardID", anAchievement.awardID);
		data.Add("name", anAchievement.name);
		ThirdPartyApi.GiveAward(data);
	}

}

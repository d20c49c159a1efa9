using UnityEngine;

/// <summary>
/// The defaults hold until Initialize, so the settings can be read before the game starts.
/// </summary>
public static class Settings {

	public static SettingsGameSpecificsData gameSpecifics = new SettingsGameSpecificsData();
	public static SettingsVideoData video = new SettingsVideoData();

	/// <summary>
	/// Shares the passed data's parts, so changes show on both; returns the data to keep.
	/// </summary>
	public static SettingsData Initialize (SettingsData aSettingsData) {
		gameSpecifics = aSettingsData.gameSpecifics;
		video = aSettingsData.video;

		Debug.Log("[Settings] Available...");

		return aSettingsData;
	}

}

/// <summary>
/// Filled in on GameScript; Settings.Initialize hands it back to be kept there.
/// </summary>
[System.Serializable]
public class SettingsData {

	public SettingsGameSpecificsData gameSpecifics = new SettingsGameSpecificsData();
	public SettingsVideoData video = new SettingsVideoData();

}

[System.Serializable]
public class SettingsGameSpecificsData {

	/// <summary>
	/// cheats and debugMode turn on Cheats.Update and Debugs.Update every frame.
	/// </summary>
	public bool cheats = false;
	public bool debugMode = false;
	public bool gore = true;

}

[System.Serializable]
public class SettingsVideoData {

	public bool screenShake = true;

}

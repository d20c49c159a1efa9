/*
 * Scene entry point holding the serialized data blocks. Awake keeps the object across scene loads
 * and starts the static systems once, while Start runs afterwards to set up Settings, User and
 * Campaign before calling Game.Start. Update runs cheat and debug utilities each frame when the
 * settings allow them.
 */
using UnityEngine;

public class GameScript : MonoBehaviour {

	public static GameScript instance { get; private set; }

	bool initialized = false;

	public GameDetailsData details;
	public GamePlatformData platform;
	public GameStateData state;

	public BrandingData branding;
	public SettingsData settings;
	public UserData user;
	public CampaignData campaignData;

	#region Awake & start

	void Awake () {
		instance = this;

		if (initialized) {
			return;
		}

		DontDestroyOnLoad(this.gameObject);
		Game.Initialize(this);

		Audio.Initialize();
		Branding.Initialize(branding);

		ThirdPartyApi.Initialize();
		Services.Initialize();

		initialized = true;
	}

	void Start () {
		// Settings.Initialize and User.Initialize return the object to keep, which replaces the
		// inspector value.
		settings = Settings.Initialize(settings);
		user = User.Initialize(user);
		Campaign.Initialize(campaignData);

		Application.targetFrameRate = 60;
		if (Application.isEditor) {
			Application.runInBackground = true;
		}

		// Runs last so Settings, User and Campaign are ready before any Level or Mission setup.
		Game.Start();
	}

	#endregion

	#region Update

	void Update () {
		// Unity hacks and shortcuts
		if (Settings.gameSpecifics.cheats) {
			Cheats.Update();
		}

		// Debug utilities
		if (Settings.gameSpecifics.debugMode) {
			Debugs.Update();
		}
	}

	#endregion

	#region Utilities

	public void SaveUserData () {
		User.Save();
	}

	#endregion

}

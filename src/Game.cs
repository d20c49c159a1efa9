/*
 * Acts as the static hub for the game's runtime data and lifecycle. Initialize stores references
 * to the data objects held by GameScript and, when auto-detection is on, maps Unity's runtime
 * platform onto SupportedPlatforms and sets isMobile. Start then moves the state from Loading
 * either to Sitelocked, returning early, or through scene-specific setup to Gaming. Pause and
 * UnPause share the saved timeScale field, so UnPause restores whatever Time.timeScale held when
 * Pause last ran.
 */
using UnityEngine;

// Complete game
public static class Game {

	/// <summary>
	/// These are references to the same objects GameScript serializes, so changes made through Game
	/// also show on GameScript's fields.
	/// </summary>
	public static GameDetailsData details;
	public static GamePlatformData platform;
	public static GameStateData state;

	#region Initialize, stash & start

	public static void Initialize(GameScript aGameScript) {
		Store(aGameScript);

		// When autoDetect is false, currentPlatform and isMobile keep the values set in the
		// inspector.
		if (platform.autoDetect) {
			switch (Application.platform) {
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.LinuxPlayer:
					platform.currentPlatform = GamePlatformData.SupportedPlatforms.Standalone;
					break;
				case RuntimePlatform.Android:
					platform.currentPlatform = GamePlatformData.SupportedPlatforms.Android;
					break;
				case RuntimePlatform.IPhonePlayer:
					platform.currentPlatform = GamePlatformData.SupportedPlatforms.iOS;
					break;
				case RuntimePlatform.WebGLPlayer:
					platform.currentPlatform = GamePlatformData.SupportedPlatforms.WebGL;
					break;

				// Editor platforms
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.OSXEditor:
					platform.currentPlatform = GamePlatformData.SupportedPlatforms.Standalone;
					break;

				default:
					platform.currentPlatform = GamePlatformData.SupportedPlatforms.Unknown;
					break;
			}

			if (platform.currentPlatform == GamePlatformData.SupportedPlatforms.Android || platform.currentPlatform == GamePlatformData.SupportedPlatforms.iOS) {
				platform.isMobile = true;
			}
			else {
				platform.isMobile = false;
			}
		}

		Debug.Log("[Game] Available...");
	}

	public static void Store(GameScript aGameScript) {
		details = aGameScript.details;
		platform = aGameScript.platform;
		state = aGameScript.state;
	}

	public static void Start() {
		Debug.Log("[Game] Start(). Starting game...");

		// A sitelocked start returns before the end of this method, so the state stays Sitelocked
		// and never reaches Gaming.
		state.currentState = GameStateData.States.Loading;

		if (Branding.sitelock && Sitelock.IsLocked()) {
			Debug.Log("[Game] Start(). The game is sitelocked! You are not allowed to host this game.");
			state.currentState = GameStateData.States.Sitelocked;

			if (Sitelock.data.redirect) {
				// Backslashes are escaped before quotes so the backslashes added for quotes are
				// not doubled again; a null URL becomes an empty string inside the JavaScript
				// string literal.
				string _RedirectURL = (Sitelock.data.redirectURL ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
				string _Javascript = "window.top.location.href = \"" + _RedirectURL + "\"";
				Application.ExternalEval(_Javascript);
			}
			else if (Sitelock.data.showLockScreen) {
				Debug.Log ("[Game] Start(). Game is sitelocked and we want to show a LockScreen. Unfortunately, this is not yet implemented.");
			}

			return;
		}

		// The Menu scene only logs; the Level scene runs Level.Initialize before Mission.Build.
		switch (state.currentScene) {
			case GameStateData.Scenes.Menu:
				Debug.Log("[Game] Start(). Starting Menu 'scene'.");
				break;
			case GameStateData.Scenes.Level:
				Debug.Log("[Game] Start(). Starting Level 'scene'.");
				Level.Initialize();
				Mission.Build();
				break;
		}

		state.currentState = GameStateData.States.Gaming;
	}

	#endregion

	#region Pause & quit

	static float timeScale;

	public static void Pause() {
		Debug.Log("[Game] Pause(). Pausing game.");

		timeScale = Time.timeScale;
		Time.timeScale = 0f;

		state.paused = true;
	}

	public static void UnPause() {
		Debug.Log("[Game] UnPause(). UnPausing game.");

		Time.timeScale = timeScale;

		state.paused = false;
	}

	public static void Quit() {
		Debug.Log("[Game] Quit(). Quitting game.");
	}

	#endregion

	#region Destroy & Reset

	public static void Reset() {
		Debug.Log("[Game] Reset(). Resetting game.");
	}

	public static void Destroy() {
		Debug.Log("[Game] Destroy(). Desrtoying game.");
	}

	#endregion

}

using UnityEngine;

/// <summary>
/// Keyboard shortcuts, run every frame while Settings.gameSpecifics.debugMode is on.
/// </summary>
public static class Debugs {

	/// <summary>
	/// F5 pauses or unpauses, F6 rebuilds the mission, F7 shakes the cameras.
	/// </summary>
	public static void Update () {
		if (Input.GetKeyDown(KeyCode.F5)) {
			if (Game.state.paused) {
				Game.UnPause();
			}
			else {
				Game.Pause();
			}
		}
		if (Input.GetKeyDown(KeyCode.F6)) {
			Mission.Retry(false);
		}
		if (Input.GetKeyDown(KeyCode.F7)) {
			Cameras.AddShake(1f);
		}
	}

}

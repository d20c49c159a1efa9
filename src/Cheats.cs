using UnityEngine;

/// <summary>
/// Keyboard shortcuts, run every frame while Settings.gameSpecifics.cheats is on.
/// </summary>
public static class Cheats {

	/// <summary>
	/// F1 completes the mission, F2 fails it, F3 goes on to a new level.
	/// </summary>
	public static void Update () {
		if (Input.GetKeyDown(KeyCode.F1)) {
			Mission.Complete();
		}
		if (Input.GetKeyDown(KeyCode.F2)) {
			Mission.Failed();
		}
		if (Input.GetKeyDown(KeyCode.F3)) {
			Level.Next(true);
			Mission.Next();
		}
	}

}

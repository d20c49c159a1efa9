/*
 * Serializable platform settings read by Game.Initialize, which overwrites currentPlatform and
 * isMobile only when autoDetect is on.
 */
using UnityEngine;

[System.Serializable]
public class GamePlatformData {

	public enum SupportedPlatforms {
		Standalone,
		WebGL,
		Android,
		iOS,
		Unknown
	};

	public bool autoDetect = false;
	public SupportedPlatforms currentPlatform = SupportedPlatforms.Standalone;
	public bool isMobile = false;

	public bool enableLogging = true;

}

using UnityEngine;

public static class Audio {

	static GameObject parentObject;

	static AudioSource sfxSource;
	static AudioSource musicSource;

	static Audio () {
		parentObject = GameObject.Find("_Audio");
		if (parentObject == null) parentObject = new GameObject("_Audio");

		sfxSource = parentObject.AddComponent<AudioSource>();
		musicSource = parentObject.AddComponent<AudioSource>();

		Debug.Log("[Audio] Available...");
	}

	/// <summary>
	/// The static constructor does the work; this call makes it run in GameScript.Awake.
	/// </summary>
	public static void Initialize () {
	}

	/// <summary>
	/// Loads the clip from Resources "Audio/" + aPath.
	/// </summary>
	public static void PlaySFX (string aPath) {
		AudioClip clip = Resources.Load<AudioClip>("Audio/" + aPath);
		if (clip == null) {
			Debug.Log("[Audio] PlaySFX(). No clip found at: Audio/" + aPath);
			return;
		}

		PlaySFX(clip);
	}

	public static void PlaySFX (AudioClip aClip) {
		sfxSource.PlayOneShot(aClip);
	}

	public static void StopAllMusic () {
		musicSource.Stop();
	}

}

using UnityEngine;

public static class XLocalization {

	static XLocalizationData data;

	/// <summary>
	/// The text of aKey; an unknown key gives an empty string. The file is read on first use.
	/// </summary>
	public static string Get (string aKey) {
		if (data == null) {
			data = JsonUtility.FromJson<XLocalizationData>(Resources.Load<TextAsset>("Data/Localization/Localization").text);
			Debug.Log("[XLocalization] Available...");
		}

		foreach (XLocalizationItemData item in data.items) {
			if (item.key == aKey) return item.value;
		}

		Debug.Log("[XLocalization] Get(). No text for key: " + aKey);
		return string.Empty;
	}

}

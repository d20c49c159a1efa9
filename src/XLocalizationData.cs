/*
 * Shapes the localization JSON that XLocalization.Get reads with JsonUtility.
 */
using System.Collections.Generic;

/// <summary>
/// The localization file: {"items":[{"key":"NamePrefixes1","value":"Red, Blue"}, ...]}.
/// </summary>
[System.Serializable]
public class XLocalizationData {

	public List<XLocalizationItemData> items = new List<XLocalizationItemData>();

}

[System.Serializable]
public class XLocalizationItemData {

	/// <summary>
	/// On a duplicate key, Get returns the first item's value.
	/// </summary>
	public string key;
	public string value;

}

using UnityEngine;

/// <summary>
/// Filled in on GameScript. name picks the api class: name plus "Api", as ZennodorApi or NorronorApi.
/// </summary>
[System.Serializable]
public class BrandingData {

	public string name = "Zennodor";

	[Header("Services")]
	public bool analytics = true;
	public bool advertisements = true;

	[Header("Sitelock")]
	public SitelockData sitelockData = new SitelockData();

}

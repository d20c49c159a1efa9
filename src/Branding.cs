using UnityEngine;

public static class Branding {

	public static string name = "Zennodor";
	/// <summary>
	/// The licence check is always on; no data turns it off.
	/// </summary>
	public static readonly bool sitelock = true;
	public static bool analytics = true;
	public static bool advertisements = true;

	/// <summary>
	/// Must run before ThirdPartyApi.Initialize and Services.Initialize, which read these fields.
	/// </summary>
	public static void Initialize (BrandingData aBrandingData) {
		name = aBrandingData.name;
		analytics = aBrandingData.analytics;
		advertisements = aBrandingData.advertisements;

		Sitelock.data = aBrandingData.sitelockData;

		Debug.Log("[Branding] Available...");
	}

}

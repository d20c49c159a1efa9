/*
 * Holds analytics and advertisement switches, both true until Initialize copies Branding's values.
 */
using UnityEngine;

public static class Services {

	public static bool analytics = true;
	public static bool advertisement = true;

	public static void Initialize () {
		analytics = Branding.analytics;
		advertisement = Branding.advertisements;
	}

}

using System;
using UnityEngine;

/// <summary>
/// The licence check: the game may only run on a page whose host is on the allowed list.
/// </summary>
public static class Sitelock {

	public static SitelockData data = new SitelockData();

	/// <summary>
	/// Locked unless the page's host equals an allowed domain or is a subdomain of one. Outside a
	/// page the address is empty, so it is locked.
	/// </summary>
	public static bool IsLocked () {
		Uri url;
		if (!Uri.TryCreate(Application.absoluteURL, UriKind.Absolute, out url)) {
			return true;
		}

		string host = url.Host.ToLowerInvariant();
		foreach (string domain in data.allowedDomains) {
			string allowed = domain.ToLowerInvariant();
			if (host == allowed || host.EndsWith("." + allowed)) {
				return false;
			}
		}

		return true;
	}

}

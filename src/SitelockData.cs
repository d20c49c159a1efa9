using System.Collections.Generic;

/// <summary>
/// allowedDomains ships empty: the game is locked everywhere until the licensee's own host is listed.
/// </summary>
[System.Serializable]
public class SitelockData {

	public bool redirect = false;
	public string redirectURL = "";
	public bool showLockScreen = true;

	/// <summary>
	/// Host names; each also allows its subdomains.
	/// </summary>
	public List<string> allowedDomains = new List<string>();

}

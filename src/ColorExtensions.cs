using UnityEngine;

public static class ColorExtensions {

	/// <summary>
	/// Order is r, g, b, a.
	/// </summary>
	public static float[] ToArray (this Color c) {
		return new float[] { c.r, c.g, c.b, c.a };
	}

}

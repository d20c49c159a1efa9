using UnityEngine;

/// <summary>
/// The inverses of the ToArray helpers, for data saved as plain float arrays.
/// </summary>
public static class FloatArrayExtensions {

	/// <summary>
	/// Order is x, y, z.
	/// </summary>
	public static Vector3 ToVector3 (this float[] f) {
		return new Vector3(f[0], f[1], f[2]);
	}

	/// <summary>
	/// Order is x, y, z, w, as QuaternionExtensions.ToArray writes it.
	/// </summary>
	public static Quaternion ToQuaternion (this float[] f) {
		return new Quaternion(f[0], f[1], f[2], f[3]);
	}

	/// <summary>
	/// Order is r, g, b, a.
	/// </summary>
	public static Color ToColor (this float[] f) {
		return new Color(f[0], f[1], f[2], f[3]);
	}

}

/*
 * Flattens a quaternion into a new four-element float array in x, y, z, w order.
 */
using UnityEngine;

public static class QuaternionExtensions {

	public static float[] ToArray (this Quaternion q) {
		return new float[] { q.x, q.y, q.z, q.w };
	}

}

/*
 * Supplies fluent helpers that set, take the absolute value of, or add to a single Vector3
 * component, plus a conversion to an x, y, z float array. Vector3 is a struct passed by value, so
 * each helper changes a copy and the caller's vector is untouched; the result must be assigned, as
 * in transform.position = transform.position.SetY(0).
 */
using UnityEngine;

public static class Vector3Extensions {

	#region Setters

	public static Vector3 SetX(this Vector3 v, float x)
	{
		v.x = x;
		return v;
	}

	public static Vector3 SetY(this Vector3 v, float y)
	{
		v.y = y;
		return v;
	}

	public static Vector3 SetZ(this Vector3 v, float z)
	{
		v.z = z;
		return v;
	}

	#endregion
	
	#region Absolute values

	/// <summary>
	/// Only the named component changes: AbsX on (-2, 3, -4) gives (2, 3, -4).
	/// </summary>
	public static Vector3 AbsX(this Vector3 v)
	{
		v.x = Mathf.Abs(v.x);
		return v;
	}

	public static Vector3 AbsY(this Vector3 v)
	{
		v.y = Mathf.Abs(v.y);
		return v;
	}

	public static Vector3 AbsZ(this Vector3 v)
	{
		v.z = Mathf.Abs(v.z);
		return v;
	}

	#endregion
	
	#region Incrementers

	/// <summary>
	/// Adds to one component, so (1, 2, 3).AddY(5) gives (1, 7, 3).
	/// </summary>
	public static Vector3 AddX(this Vector3 v, float x)
	{
		v.x += x;
		return v;
	}

	public static Vector3 AddY(this Vector3 v, float y)
	{
		v.y += y;
		return v;
	}

	public static Vector3 AddZ(this Vector3 v, float z)
	{
		v.z += z;
		return v;
	}

	#endregion

	#region Conversions

	public static float[] ToArray (this Vector3 v) {
		return new float[] { v.x, v.y, v.z };
	}

	#endregion

}

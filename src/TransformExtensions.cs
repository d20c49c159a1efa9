using UnityEngine;

public static class TransformExtensions {

	/// <summary>
	/// Parents under aParent and sits exactly on it: local position zero, rotation identity, scale one.
	/// </summary>
	public static void ResetToParent (this Transform aTransform, GameObject aParent) {
		aTransform.parent = aParent.transform;
		aTransform.localPosition = Vector3.zero;
		aTransform.localRotation = Quaternion.identity;
		aTransform.localScale = Vector3.one;
	}

	/// <summary>
	/// Takes aTarget's world position and rotation without parenting.
	/// </summary>
	public static void ResetTo (this Transform aTransform, GameObject aTarget) {
		aTransform.position = aTarget.transform.position;
		aTransform.rotation = aTarget.transform.rotation;
	}

	/// <summary>
	/// Resets the local position and rotation; aScale also sets the local scale back to one.
	/// </summary>
	public static void Reset (this Transform aTransform, bool aScale) {
		aTransform.localPosition = Vector3.zero;
		aTransform.localRotation = Quaternion.identity;
		if (aScale) {
			aTransform.localScale = Vector3.one;
		}
	}

	public static void UnParent (this Transform aTransform) {
		aTransform.parent = null;
	}

}

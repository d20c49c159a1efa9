using UnityEngine;

public static class Utils {

	/// <summary>
	/// 0 to 1, inclusive, to compare with the 0..1 chances in the data.
	/// </summary>
	public static float RandomPercentage () {
		return Random.value;
	}

	/// <summary>
	/// The top-most object, anObject itself included, that carries aTag; anObject when none does.
	/// </summary>
	public static GameObject FindTopParentWithTag (GameObject anObject, string aTag) {
		GameObject result = anObject;

		for (Transform current = anObject.transform; current != null; current = current.parent) {
			if (current.gameObject.tag == aTag) {
				result = current.gameObject;
			}
		}

		return result;
	}

	/// <summary>
	/// Walks up while the parent is on aLayer; the object where the walk stops is returned.
	/// </summary>
	public static GameObject FindTopParentInCurrentLayer (GameObject anObject, int aLayer) {
		Transform current = anObject.transform;

		while (current.parent != null && current.parent.gameObject.layer == aLayer) {
			current = current.parent;
		}

		return current.gameObject;
	}

	public static void ClearSomeMemory () {
		System.GC.Collect();
	}

}

using UnityEngine;
using System.Collections.Generic;

public static class PickUps
{
	public static GameObject parentObject;

	/// <summary>
	/// Pickup prefabs that blocks may hold but the game does not implement; they are not built.
	/// </summary>
	public static List<string> pickupsNotImplemented = new List<string>() { "PickUpShield_Prefab" };

	static PickUps()
	{
		parentObject = GameObject.Find("_PickUps");
		if(parentObject == null) parentObject = new GameObject("_PickUps");
		GameObject.DontDestroyOnLoad(parentObject);

		Debug.Log("[PickUps] Available...");
	}

	public static GameObject Create(Vector3 aPosition, GameObject aPrefab)
	{
		GameObject pickUp = aPrefab.Clone(parentObject);
		pickUp.transform.position = aPosition;

		return pickUp;
	}

	/// <summary>
	/// Destroys every pickup under the parent and keeps the parent itself.
	/// </summary>
	public static void Reset()
	{
		foreach(Transform child in parentObject.transform)
		{
			GameObject.Destroy(child.gameObject);
		}
	}
}

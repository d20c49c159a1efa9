/*
 * Tracks the civilians in play and a shared "_Civilians" parent kept across scene loads, found or
 * made on first use of the class. Reset destroys each registered civilian's object and empties the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Civilians
{
	// --- Public ---
	public static LayerMask layer;
	public static List<CivilianScript> allCivilians;
	public static GameObject parentObject;

	static Civilians()
	{
		// A layer index, not a bit mask: CivilianScript casts it back to int.
		layer = LayerMask.NameToLayer("Civilians");

		allCivilians = new List<CivilianScript>();

		parentObject = GameObject.Find("_Civilians");
		if(parentObject == null) parentObject = new GameObject("_Civilians");
		GameObject.DontDestroyOnLoad(parentObject);

		Debug.Log("[Civilians] Available...");
	}

	public static void Register(CivilianScript aCivilian)
	{
		allCivilians.Add(aCivilian);
	}

	public static void DeRegister(CivilianScript aCivilian)
	{
		allCivilians.Remove(aCivilian);
	}

	public static void Reset()
	{
		// Destroy only takes effect at the end of the frame, so Clear below empties the list at
		// once.
		for(int i = allCivilians.Count - 1; i >= 0; i--)
		{
			GameObject.Destroy(allCivilians[i].gameObject);
		}

		allCivilians.Clear();
	}
}

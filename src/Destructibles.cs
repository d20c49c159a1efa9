/*
 * Tracks the live destructibles and the shared "_Destructibles" parent. DestructibleScript.Start
 * moves each one under it and registers it, and DestroyDestructible deregisters it once. Reset
 * destroys every registered object and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Destructibles
{
	// --- Public ---
	public static LayerMask layer;
	public static List<DestructibleScript> allDestructibles;
	public static GameObject parentObject;

	static Destructibles()
	{
		// A layer index, not a bit mask, cast back to int by DestructibleScript.
		layer = LayerMask.NameToLayer("Destructibles");

		allDestructibles = new List<DestructibleScript>();

		parentObject = GameObject.Find("_Destructibles");
		if(parentObject == null) parentObject = new GameObject("_Destructibles");
		GameObject.DontDestroyOnLoad(parentObject);

		Debug.Log("[Destructibles] Available...");
	}

	public static void Register(DestructibleScript aDestructible)
	{
		allDestructibles.Add(aDestructible);
	}

	public static void DeRegister(DestructibleScript aDestructible)
	{
		allDestructibles.Remove(aDestructible);
	}

	public static void Reset()
	{
		// Destroy is deferred to the end of the frame, so Clear below empties the list at once
		// instead of waiting for deregistration.
		for(int i = allDestructibles.Count - 1; i >= 0; i--)
		{
			GameObject.Destroy(allDestructibles[i].gameObject);
		}

		allDestructibles.Clear();
	}
}

using UnityEngine;
using System.Collections.Generic;

public static class Soldiers
{
	public enum Types
	{
		Fighter,
		Psychic
	}

	// --- Public ---
	/// <summary>
	/// Layer index of the enemy soldiers.
	/// </summary>
	public static int layerEnemy;
	public static List<SoldierScript> allSoldiers;
	public static GameObject parentObject;

	static Soldiers()
	{
		layerEnemy = LayerMask.NameToLayer("Soldiers");

		allSoldiers = new List<SoldierScript>();

		parentObject = GameObject.Find("_Soldiers");
		if(parentObject == null) parentObject = new GameObject("_Soldiers");
		GameObject.DontDestroyOnLoad(parentObject);

		Debug.Log("[Soldiers] Available...");
	}

	/// <summary>
	/// Fighters shoot, Psychics are the bombers.
	/// </summary>
	public static SoldierScript Create(Vector3 aPosition, Types aType)
	{
		GameObject soldier = Loader.LoadGameObject(aType == Types.Fighter ? "Soldiers/SoldierFighter_Prefab" : "Soldiers/SoldierBomber_Prefab");
		soldier.transform.position = aPosition;

		return soldier.GetComponent<SoldierScript>();
	}

	public static void Register(SoldierScript aSoldier)
	{
		allSoldiers.Add(aSoldier);
	}

	public static void DeRegister(SoldierScript aSoldier)
	{
		allSoldiers.Remove(aSoldier);
	}

	/// <summary>
	/// A friendly soldier targets the closest enemy, an enemy soldier the closest player; null
	/// when there is none.
	/// </summary>
	public static GameObject GetClosestTarget(Vector3 aPosition, bool aFriendly)
	{
		Component target = aFriendly ? (Component)Enemies.GetClosest(aPosition) : Players.GetClosest(aPosition);

		return target != null ? target.gameObject : null;
	}

	public static void Reset()
	{
		for(int i = allSoldiers.Count - 1; i >= 0; i--)
		{
			GameObject.Destroy(allSoldiers[i].gameObject);
		}

		allSoldiers.Clear();
	}
}

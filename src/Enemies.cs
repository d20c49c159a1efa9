/*
 * Holds the global list of live enemies, their layer and a shared parent object that persists
 * across scene loads. EnemyScript registers itself in Start and deregisters when it is destroyed.
 * GetClosest and Reset work over that list.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Enemies
{
	// --- Public ---
	public static LayerMask layer;
	public static List<EnemyScript> allEnemies;
	public static GameObject parentObject;

	static Enemies()
	{
		layer = LayerMask.NameToLayer("Enemies");

		allEnemies = new List<EnemyScript>();

		parentObject = GameObject.Find ("_Enemies");
		if(parentObject == null) parentObject = new GameObject ("_Enemies");
		GameObject.DontDestroyOnLoad(parentObject);

		Debug.Log("[Enemies] Available...");
	}

	public static void Register(EnemyScript anEnemy)
	{
		allEnemies.Add (anEnemy);
	}

	public static void DeRegister(EnemyScript anEnemy)
	{
		allEnemies.Remove (anEnemy);
	}

	public static EnemyScript GetClosest(Vector3 aPosition)
	{
		float currentDistance = float.PositiveInfinity, closestDistance = float.PositiveInfinity;

		EnemyScript closest = null;

		foreach(EnemyScript enemy in allEnemies)
		{
			currentDistance = (aPosition - enemy.transform.position).sqrMagnitude;

			// Because of <=, a tie goes to the enemy that comes later in the list. An empty list
			// returns null.
			if(currentDistance <= closestDistance)
			{
				closest = enemy;
				closestDistance = currentDistance;
			}
		}

		return closest;
	}

	public static void Reset()
	{
		for(int i = allEnemies.Count - 1; i >= 0; i--)
		{
			// Destroy is deferred to the end of the frame and does not go through DestroyEnemy, so
			// the list is cleared directly afterwards.
			GameObject.Destroy(allEnemies[i].gameObject);
		}

		allEnemies.Clear ();
	}
}

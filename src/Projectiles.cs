/*
 * Keeps a static registry of live projectiles, a shared parent object for them that survives scene
 * loads, and the layer settings projectiles use. The static constructor runs on first access,
 * creating the list and reusing or creating the parent. Reset destroys every registered
 * projectile's object and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Projectiles 
{
	public static LayerMask layer = LayerMask.NameToLayer("Projectiles");
	/// <summary>
	/// Default raycast layers for projectiles whose own mask is left empty.
	/// </summary>
	public static LayerMask hitLayers = (1 << 0 | 1 << 8 | 1 << 9 | 1 << 10 | 1 << 14 | 1 << 15 | 1 << 16 | 1 << 17);
	
	public static List<ProjectileScript> allProjectiles;
	
	public static GameObject parentObject;

	static Projectiles()
	{
		allProjectiles = new List<ProjectileScript>();
		parentObject = GameObject.Find("_Projectiles");
		
		if(parentObject == null)
		{
			parentObject = new GameObject("_Projectiles");
		}
		GameObject.DontDestroyOnLoad(parentObject);
		
		Debug.Log("[Projectiles] Available...");
	}
	
	public static void Register(ProjectileScript aProjectile)
	{
		allProjectiles.Add(aProjectile);
	}
	
	public static void DeRegister(ProjectileScript aProjectile)
	{
		allProjectiles.Remove(aProjectile);
	}
	
	public static void Reset() 
	{
		// Destroying a projectile's object here doesn't call DeRegister, so the list is emptied
		// explicitly afterwards.
		for(int i = allProjectiles.Count - 1; i >= 0; i--)
		{
			GameObject.Destroy(allProjectiles[i].gameObject);
		}
		allProjectiles.Clear();
	}
}

/*
 * Keeps one shared parent object for spawned effects. Create loads a prefab through Loader, places
 * it and hangs it under that parent. AddDestruction sizes a destruction effect from a mesh's
 * bounds. Both methods can attach DestroyOnParticlesDone, so the effect removes itself once its
 * particles die. Reset clears everything that is left under the parent.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Effects
{
	public static GameObject parentObject = null;

	// --- Privates ---
	static Dictionary<string, int> ex;

	/// <summary>
	/// Reuses an existing "_Effects" object from the scene, otherwise creates one, and keeps it
	/// across scene loads, so every effect shares one parent that Reset can clear.
	/// </summary>
	static Effects()
	{
		parentObject = GameObject.Find ("_Effects");

		if(parentObject == null)
		{
			parentObject = new GameObject ("_Effects");
		}
		GameObject.DontDestroyOnLoad(parentObject);

		Debug.Log("[Effects] Available...");
	}
	
	public static GameObject Create(string aPathToObject, Vector3 aPosition)
	{
		return Create (aPathToObject, aPosition, true);
	}

	public static GameObject Create(string aPathToObject, Vector3 aPosition, bool autoDestroy)
	{
		GameObject obj = Loader.LoadGameObject (aPathToObject);

		// With autoDestroy false, nothing here removes the object; the caller or a later Reset
		// must do it.
		if(autoDestroy) obj.AddComponent<DestroyOnParticlesDone>();

		obj.transform.position = aPosition;
		obj.transform.parent = parentObject.transform;

		return obj;
	}

	public static GameObject AddDestruction(GameObject anObject)
	{
		MeshRenderer renderer = anObject.GetComponent<MeshRenderer>();
		Bounds bounds = renderer.bounds;
		Vector3 size = bounds.size;
		float magnitude = Vector3.Magnitude(size);
		// The particle count grows with the diagonal of the bounds. A 3×4×0 box has magnitude 5,
		// which gives 10 particles. Magnitude 1 would give 2, so the floor of 5 applies.
		int amount = Mathf.Max(5, Mathf.RoundToInt(magnitude) * 2);

		int dust = amount, burst = amount, debris = amount;
		Vector3 scale = size; scale *= 0.8f;

		GameObject obj = Loader.LoadGameObject("Effects/Misc/Destruction_PS");

		ParticleSystem[] systems = obj.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem system in systems)
		{
			system.gameObject.transform.localScale = scale;

			// Systems whose names match none of these cases are only scaled and emit nothing here.
			switch(system.name)
			{
				case "DestructionDebris_PS":
					system.gameObject.EmitInChildren(debris);
					break;
				
				case "DestructionBurst_PS":
					system.gameObject.EmitInChildren(burst);
					break;
				
				case "DestructionSmoke_PS":
					system.gameObject.EmitInChildren(dust);
					break;
			}
		}

		obj.transform.position = bounds.center;
		// Moves the effect down by half the bounds height, so it starts at the bottom center of
		// the mesh rather than its middle.
		obj.transform.Translate(0f, -bounds.size.y * 0.5f, 0f);
		obj.AddComponent<DestroyOnParticlesDone>();
		obj.transform.parent = parentObject.transform;

		return obj;
	}

	public static void Reset()
	{
		var transforms = parentObject.GetComponentsInChildren<Transform>(true);

		foreach(var each in transforms)
		{
			// GetComponentsInChildren includes the parent's own Transform; skipping it keeps the
			// shared parent alive for later effects.
			if(each == parentObject.transform) continue;

			GameObject.Destroy(each.gameObject);
		}
	}
}

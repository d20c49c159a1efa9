/*
 * Turns looping off on every particle system under this object, inactive ones included, and
 * destroys the object on the first frame in which none of them is alive or still holds particles.
 */
using UnityEngine;

public class DestroyOnParticlesDone : MonoBehaviour
{
	// --- Privates ---
	ParticleSystem[] systems;

	public void Awake() 
	{
		systems = gameObject.GetComponentsInChildren<ParticleSystem> (true);

		foreach(ParticleSystem system in systems)
		{
			system.loop = false;
		}
	}

	void Update () 
	{
		foreach(ParticleSystem system in systems) 
		{
			if (system.IsAlive() || system.particleCount > 0)
			{
				return;
			}
		}

		Destroy(gameObject);
	}
}

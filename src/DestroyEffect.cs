using UnityEngine;

public class DestroyEffect : MonoBehaviour
{
	public float time = 3f;

	void Start ()
	{

	}
	
	void Update ()
	{
		time -= Time.deltaTime;

		if(time <= 0f)
		{
			bool foundSelf = false;

			// Particle systems are moved under the shared effects parent so they keep playing
			// after this object is destroyed.
			ParticleSystem[] systems = gameObject.GetComponentsInChildren<ParticleSystem>();

			foreach(ParticleSystem system in systems)
			{
				if(system.gameObject == gameObject)
				{
					foundSelf = true;
				}

				system.gameObject.transform.parent = Effects.parentObject.transform;
				system.gameObject.SetEmissionInChildren(false);
				system.gameObject.AddComponent<DestroyOnParticlesDone>();
			}

			// If this object holds a particle system itself, the DestroyOnParticlesDone added to
			// it removes it later instead, and this component is done.
			if(foundSelf == false) 
			{ 
				Destroy(gameObject);
			}

			Destroy(this);
		}
	}
}

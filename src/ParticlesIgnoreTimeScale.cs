using UnityEngine;

public class ParticlesIgnoreTimeScale : MonoBehaviour
{
	private ParticleSystem[] systems;
	
	void Awake()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
	}
	
	void Update()
	{
		foreach(ParticleSystem system in systems)
		{
			// Advances particles by real time without restarting them, so they keep moving while
			// timeScale is 0. Each system is in the list, so none advances its children too.
			system.Simulate(Time.unscaledDeltaTime, false, false);
		}
	}
}

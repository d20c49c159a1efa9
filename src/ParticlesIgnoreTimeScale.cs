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
			// timeScale is 0.
			system.Simulate(Time.unscaledDeltaTime, true, false);
		}
	}
}

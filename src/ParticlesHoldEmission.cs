/*
 * Turns on emission in the child particle systems after framesUntilEmission frames, then removes
 * itself. With the default 1, this happens on the second Update.
 */
using UnityEngine;

public class ParticlesHoldEmission : MonoBehaviour
{
	public int framesUntilEmission = 1;
	
	void Update ()
	{
		if(framesUntilEmission == 0)
		{
			gameObject.SetEmissionInChildren(true);
			Destroy(this);
		}
		
		framesUntilEmission--;
	}
}

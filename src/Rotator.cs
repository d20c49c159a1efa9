/*
 * Spins the object every frame around its own X, Y or Z axis. The rate is speed degrees per
 * second, scaled by frame time.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	public enum Axis
	{
		X, Y, Z
	}

	// --- Public ---
	public float speed = 50f;
	public Axis axis;
	
	// --- Privates ---
	private float deltaTime; 

	void Update ()
	{
		deltaTime = Time.deltaTime;

		switch(axis)
		{
			case Axis.X:
				transform.Rotate(speed * deltaTime, 0f, 0f);
				break;
			case Axis.Y:
				transform.Rotate(0f, speed * deltaTime, 0f);
				break;
			case Axis.Z:
				transform.Rotate(0f, 0f, speed * deltaTime);
				break;
		}
	}
}

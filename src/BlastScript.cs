/*
 * Pushes the object from where it stood at Start along its forward axis, easing out over
 * timeToEndPosition seconds, then holds it at maxOffset; with ExecuteInEditMode this also runs in
 * the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BlastScript : MonoBehaviour
{
	private float timer = 0f;
	private Vector3 sourcePosition;
	
	public float timeToEndPosition = 0.2f;
	public float maxOffset = 10f;
	public Vector3 direction = Vector3.up;
	
	void Start ()
	{
		// Start overwrites the inspector value of direction, so only the transform's forward
		// direction is ever used.
		direction = gameObject.transform.forward;
		sourcePosition = gameObject.transform.position;
	}
	
	void Update ()
	{
		timer = Mathf.Min(timeToEndPosition, timer + Time.deltaTime);
		
		float percentage = timer / timeToEndPosition;
		
		// Sine easing gives a fast start and a slow finish; halfway through the time, sin(π/4) ≈
		// 0.707, so with maxOffset 10 the object is about 7.07 units out.
		percentage = Mathf.Sin(percentage * Mathf.PI * 0.5f);
		
		gameObject.transform.position = sourcePosition + direction * (maxOffset * percentage);
	}
}

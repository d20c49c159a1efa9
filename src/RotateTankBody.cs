/*
 * Turns body to face the direction the object moves on the ground plane, while excludeChild keeps
 * the world rotation it had at Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RotateTankBody : MonoBehaviour
{
	// --- Public ---
	public GameObject body;
	public GameObject excludeChild;

	public float orientationMultiplier = 30f;

	// --- Privates ---
	private Vector3 previousPosition;
	private Quaternion sourceRotation;

	void Start()
	{
		previousPosition = gameObject.transform.position.SetY(0f);
		if(excludeChild != null) sourceRotation = excludeChild.transform.rotation;
	}

	void Update()
	{
		if(body == null) return;

		float distance = Vector3.Distance(previousPosition, gameObject.transform.position.SetY(0f));

		// previousPosition only advances once the object has moved at least 0.1 units. Slow
		// movement therefore adds up until it passes that distance and is then measured as one
		// step.
		if(distance < 0.1f) return;

		Vector3 direction = (gameObject.transform.position.SetY(0f) - previousPosition).normalized;
		// The blend factor is orientationMultiplier times the frame time. At 30 and 0.016 s it is
		// 0.48, and Min caps it at 1.
		Vector3 forward = Vector3.Lerp(body.transform.forward, direction, Mathf.Min(1f, orientationMultiplier*Time.deltaTime));

		body.transform.rotation = Quaternion.LookRotation(forward);

		// This undoes the turn that excludeChild inherits from body.
		if(excludeChild != null) excludeChild.transform.rotation = sourceRotation;

		previousPosition = gameObject.transform.position.SetY(0f);
	}
}

/*
 * Bobs the object around the height it had at Start after SetPercentage kicks it. The swing
 * shrinks by drag each frame until it is small enough to stop.
 */
using UnityEngine;

public class Floater : MonoBehaviour
{
	// --- Public ---
	public float yDiff;
	public float maxYDiff;
	public float timer;
	public float drag = 0.9f;

	// --- Privates ---
	private float y;
	
	void Start ()
	{
		y = transform.position.y;
		maxYDiff = 2f;
		gameObject.AddComponent<BoxCollider>();
	}
	
	void Update ()
	{
		if(Game.state.paused) return;

		if(yDiff != 0f)
		{
			Vector3 pos = transform.position;
			// With drag 0.9 the amplitude drops by 10% per frame, and it is zeroed once it reaches
			// 0.001.
			pos.y = y + Mathf.Sin(timer) * yDiff;
			yDiff *= drag;
			if(Mathf.Abs(yDiff) <= 0.001f) { yDiff = 0f; }
			transform.position = pos;
			timer += Time.deltaTime * 10.5f;
		}
	}

	public void SetPercentage(float aPercentage)
	{
		yDiff = maxYDiff * aPercentage;
		// The phase starts at acos of the percentage. For 1, the phase is 0, so the first offset
		// is 0 and the swing builds from the rest height.
		timer = Mathf.Acos(aPercentage);
	}
}

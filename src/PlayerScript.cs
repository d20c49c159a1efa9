using UnityEngine;

/// <summary>
/// The player's vehicle: drives forward along +z while input is allowed and the mission runs,
/// and fails the mission when its lives run out.
/// </summary>
public class PlayerScript : MonoBehaviour
{
	[Header("Lives & Score")]
	public int lives = 3;
	public int score;
	public int enemiesKilled;

	[Header("Drive")]
	public float forwardSpeed = 10f;
	/// <summary>
	/// The speed driven this frame (0 while standing), read by whatever the player runs over.
	/// </summary>
	[HideInInspector]
	public float currentForwardSpeed;
	[HideInInspector]
	public bool allowInput;

	void Awake()
	{
		tag = "Damageable";
		gameObject.SetLayerRecursively(9);

		// Registered at once, so Players.Create can hand this player back.
		Players.Register(this);
	}

	void Update()
	{
		currentForwardSpeed = 0f;

		if(Game.state.paused || Mission.active == false || allowInput == false) return;

		currentForwardSpeed = forwardSpeed;
		gameObject.transform.position += Vector3.forward * (currentForwardSpeed * Time.deltaTime);
	}

	public void Damage(PlayerScript anAttacker, int aDamage)
	{
		// A player already out of lives has failed the mission once.
		if(lives <= 0) return;

		lives = Mathf.Max(0, lives - aDamage);

		Debug.Log("[PlayerScript] Damage(). " + lives + " lives left.");

		if(lives == 0)
		{
			Mission.Failed();
		}
	}
}

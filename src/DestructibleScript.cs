using UnityEngine;

/// <summary>
/// Base of the objects that break when their lives run out (AnimalScript); the object needs a
/// MeshRenderer for its destruction effect.
/// </summary>
public class DestructibleScript : MonoBehaviour
{
	[Header("Lives")]
	public int lives = 1;

	// --- Privates ---
	internal Rigidbody rigidBody;
	// Set once the object is destroyed; Destroy only takes effect at the end of the frame.
	private bool destroyed;

	void Start()
	{
		tag = "Damageable";
		gameObject.SetLayerRecursively((int)Destructibles.layer);

		rigidBody = gameObject.GetComponent<Rigidbody>();
		if(rigidBody == null)
		{
			rigidBody = gameObject.AddComponent<Rigidbody>();
		}

		gameObject.transform.parent = Destructibles.parentObject.transform;
		Destructibles.Register(this);

		Initialize();
	}

	protected virtual void Initialize()
	{

	}

	protected virtual void Update()
	{

	}

	protected virtual void OnCollisionEnter(Collision collision)
	{

	}

	public void Damage(PlayerScript aPlayer, int aDamage)
	{
		lives -= aDamage;

		if(lives <= 0)
		{
			DestroyDestructible();
		}
	}

	public void DestroyDestructible()
	{
		if(destroyed) return;
		destroyed = true;

		Effects.AddDestruction(gameObject);

		Destructibles.DeRegister(this);
		Destroy(gameObject);
	}
}

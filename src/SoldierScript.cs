using UnityEngine;

/// <summary>
/// Base of the soldiers (FighterScript, BomberScript): sets up the child model, rigidbody, hit
/// flash and registration, and runs the subclass's UpdateSpecific while the mission is active.
/// </summary>
public class SoldierScript : MonoBehaviour
{
	public enum States
	{
		Idle,
		Move,
		Dead
	}

	// --- Public Vars ---
	[Header("Type & State")]
	public Soldiers.Types type = Soldiers.Types.Fighter;
	public States state = States.Idle;

	[Header("Active")]
	public bool active = false;
	public float activeRangeZ = 20f;

	[Header("Lives, Speed & Score")]
	public int lives = 3;
	public float speed = 3f;
	public int score = 10;
	/// <summary>
	/// A value of 0 or less means there is no time limit.
	/// </summary>
	public float lifeTime = -1f;
	public float lifeTimeAfterDeath = 3f;

	[Header("Hit effect")]
	public Material hitMaterial;
	public int hitFrames = 4;

	[Header("Spawn on death")]
	public GameObject pickUp;
	public float spawnPickUpChance = 1f;

	/// <summary>
	/// The player credited with this soldier's shots (none for an enemy soldier).
	/// </summary>
	[HideInInspector]
	public PlayerScript playerScript;

	// --- Privates ---
	protected float deltaTime;
	protected float hitDuration;
	protected Material sourceMaterial;
	private bool hitMaterialOn;
	// Set once the soldier is destroyed; Destroy only takes effect at the end of the frame.
	protected bool destroyed;

	internal GameObject soldier;
	internal Rigidbody rigidBody;
	internal Animation animator;
	internal MeshRenderer meshRenderer;

	// --- MonoBehaviour Methods ---

	void Start()
	{
		// Child model with its collider and animation
		soldier = transform.GetChild(0).gameObject;
		soldier.AddComponent<BoxCollider>();
		animator = soldier.GetComponent<Animation>();

		rigidBody = gameObject.AddComponent<Rigidbody>();
		rigidBody.freezeRotation = true;

		tag = "Damageable";

		// Hit material
		meshRenderer = soldier.GetComponent<MeshRenderer>();
		sourceMaterial = meshRenderer.sharedMaterial;
		if(hitMaterial == null)
		{
			hitMaterial = Loader.LoadMaterial("Misc/CiviliansHit_Material");
		}

		Ambient.currentAmbientData.StoreStandardMaterial(sourceMaterial);

		gameObject.transform.parent = Soldiers.parentObject.transform;
		Soldiers.Register(this);

		InitializeSpecifics();
	}

	protected virtual void InitializeSpecifics()
	{

	}

	void Update()
	{
		// The flash set by the base Damage ends even while paused; BomberScript runs its own in
		// UpdateSpecific.
		if(hitMaterialOn)
		{
			hitDuration = Mathf.Max(0f, hitDuration - Time.deltaTime);

			if(hitDuration == 0f)
			{
				meshRenderer.sharedMaterial = sourceMaterial;
				hitMaterialOn = false;
			}
		}

		if(Game.state.paused || Mission.active == false) return;

		deltaTime = Time.deltaTime;
		// A dead soldier is no longer active, so it stops firing.
		active = state != States.Dead && Players.IsPlayerInRange(transform.position, activeRangeZ);

		UpdateSpecific();
	}

	protected virtual void UpdateSpecific()
	{

	}

	// --- Killable Methods ---

	public virtual void Damage()
	{
		Damage(null, 1);
	}

	public virtual void Damage(PlayerScript aPlayer)
	{
		Damage(aPlayer, 1);
	}

	public virtual void Damage(PlayerScript aPlayer, int aDamage)
	{
		lives -= aDamage;
		meshRenderer.sharedMaterial = hitMaterial;
		// Lasts hitFrames frames at the current frame time.
		hitDuration = Time.deltaTime * hitFrames;
		hitMaterialOn = true;

		if(lives <= 0)
		{
			DestroySoldier();
		}
	}

	public virtual void DestroySoldier()
	{
		DestroySoldier(true);
	}

	/// <summary>
	/// Runs once and deregisters first; withBenefits adds the pickup drop, the blood and the death
	/// sound.
	/// </summary>
	public virtual void DestroySoldier(bool withBenefits)
	{
		if(destroyed) return;
		destroyed = true;

		Soldiers.DeRegister(this);

		if(withBenefits)
		{
			if(Utils.RandomPercentage() <= spawnPickUpChance && pickUp != null)
			{
				PickUps.Create(gameObject.transform.position, pickUp);
			}

			if(Settings.gameSpecifics.gore)
			{
				Effects.Create("Effects/Misc/BloodBurst_PS", gameObject.transform.position.SetY(0.01f));
			}

			Audio.PlaySFX("Misc/CivilianDeath" + Random.Range(1, 5));
		}

		Destroy(gameObject);
	}
}

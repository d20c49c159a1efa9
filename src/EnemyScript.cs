/*
 * Base enemy behaviour. Start tags the enemy, sets its layer, freezes its rigidbody and adds box
 * colliders. It also saves each renderer's materials for the hit flash, parents the enemy under
 * the shared enemies object, calls the subclass Initialize and registers with Enemies. Update ends
 * the hit flash, then runs UpdateSpecifics only while a player is within activeRangeZ and the game
 * is running. Damage, Die and DestroyEnemy lead into one guarded teardown that can hand out score
 * and spawns.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class EnemyScript : MonoBehaviour 
{
    // --- Public Vars ---
	[Header("Active")]
	public bool active = false;

	[Header("Hit effect")]
	public Material hitMaterial;
    
	[Header("Impact & Death")]
	public GameObject impact;
	public GameObject deathEffect;
    public GameObject pickUp;

	[Header("Lives & Score")]
	public int lives = 3;
	public int score = 10;
	public float activeRangeZ = 20f;
	public int hitFrames = 4;

	[Header("Spawn on death")]
	public float spawnPickUpChance = 1f;
	public float spawnSoldierChance = 1f;
    
	// --- Private Vars ---
	private float hitDuration = 0f;
	private bool hitMaterialsOn;
	private MeshRenderer[] meshRenderers;
	private Dictionary<MeshRenderer, Material[]> sourceMaterials;
	// Set once the enemy is destroyed; Destroy only takes effect at the end of the frame.
	private bool destroyed;

	// --- Privates ---
	internal Rigidbody rigidBody;

	// --- MonoBehaviour Methods ---

	void Start () 
	{
		// --- Start Settings ---
		tag = "Damageable";
		// The layer index is stored in a LayerMask and cast back to an int to apply it to the
		// whole hierarchy.
		gameObject.SetLayerRecursively((int)Enemies.layer);

		rigidBody = gameObject.GetComponent<Rigidbody>();
		rigidBody.constraints = RigidbodyConstraints.FreezeAll;

		meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer> ();
		sourceMaterials = new Dictionary<MeshRenderer, Material[]>();

		foreach(MeshRenderer each in meshRenderers) 
		{
			// Disabled renderers get no collider and are left out of sourceMaterials, so the hit
			// flash never touches them.
			if(each.enabled == false) continue;

			// Objects whose name contains "Rotor" get no collider from this code.
			if(each.gameObject.GetComponent<Collider>() == null && each.gameObject.name.Contains("Rotor") == false)
			{
				each.gameObject.AddComponent<BoxCollider>();
			}

			sourceMaterials[each] = each.sharedMaterials;

			foreach(Material material in sourceMaterials[each])
			{
				Ambient.currentAmbientData.StoreStandardMaterial(material);
			}
		}

		if(hitMaterial == null) 
		{
			hitMaterial = Loader.LoadMaterial("Effects/DefaultHit_Material");
		}

		gameObject.transform.parent = Enemies.parentObject.transform;

		// Initialize runs after rigidBody and the materials are set up, so subclasses can use
		// them. Registration comes last.
		Initialize ();

		Enemies.Register (this);
	}

	protected virtual void Initialize()
	{
		
	}

	void Update()
	{
		if(hitDuration > 0f)
		{
			hitDuration = Mathf.Max(0f, hitDuration - Time.deltaTime);
		}

		// The flash ends on the first frame hitDuration reaches zero, and the full saved material
		// arrays are put back.
		if(hitDuration == 0f && hitMaterialsOn)
		{
			foreach(KeyValuePair<MeshRenderer, Material[]> kvp in sourceMaterials)
			{
				kvp.Key.sharedMaterials = kvp.Value;
			}

			hitMaterialsOn = false;
		}

		// The hit-flash handling above still runs while paused or with no active mission.
		if(Game.state.paused || Mission.active == false) return;

		active = Players.IsPlayerInRange(transform.position, activeRangeZ);

		if(active == false) return;

		// This is the enemy's z minus the nearest player's z. At −15 or less the enemy is 15 units
		// behind that player and is removed without rewards, as is an enemy that has fallen below
		// y −5.
		float distance = gameObject.transform.position.z - Players.GetClosest(gameObject.transform.position).transform.position.z;

		if (distance <= -15f || gameObject.transform.position.y < -5f)
		{
			DestroyEnemy(false);
		}

		UpdateSpecifics();
	}

	protected virtual void UpdateSpecifics()
	{
		
	}

	// --- Payload Methods ---

	void OnCollisionEnter(Collision collision) 
	{
		GameObject thisHit = collision.collider.gameObject;
		
		// Hits from objects on layer 0 are ignored.
		if(thisHit.layer == 0) return;

		// The hit is traced up to the nearest parent tagged "Damageable", so a player's child
		// collider is still recognised as the player.
		thisHit = Utils.FindTopParentWithTag(thisHit, "Damageable");

		PlayerScript player = thisHit.GetComponent<PlayerScript>();

		if(player != null)
		{
			// Ramming a player kills this enemy at once and credits that player.
			Die(player);
		}
		else
		{
			Damage();
		}
	}

	// --- Killable Methods ---
    
	public void Damage()
	{
		Damage (null, 1);
	}
	
	public void Damage(PlayerScript aPlayer)
	{
		Damage (aPlayer, 1);
	}

	public void Damage(PlayerScript aPlayer, int aDamage)
	{
		lives -= aDamage;

		if(lives <= 0)
		{
			Die(aPlayer);
		}
		else
		{
			foreach(KeyValuePair<MeshRenderer, Material[]> kvp in sourceMaterials)
			{
				// Setting sharedMaterial leaves each renderer with the single hit material. Update
				// later restores the full saved arrays.
				kvp.Key.sharedMaterial = hitMaterial;
			}
			
			// The flash lasts hitFrames times the current frame time. At 60 fps with 4 frames,
			// that is about 0.067 s.
			hitDuration = Time.deltaTime * hitFrames;
			
			hitMaterialsOn = true;
		}
	}

	public void Die(PlayerScript aPlayer)
	{
		// A second hit in the same frame finds the enemy already destroyed.
		if(destroyed) return;

		// --- Give score ---
		if(aPlayer != null) 
		{
			aPlayer.score += score;
			aPlayer.enemiesKilled ++;
			Achievements.UpdateAchievement("Killer", "SerialKiller", "MassMurderer");
		}

		// --- Death effect ---
		if(deathEffect != null) 
		{
			// This replaces the field with the spawned instance.
			deathEffect = deathEffect.Clone(Effects.parentObject);
			
			// The spawned effect removes itself once its particles have finished.
			deathEffect.AddComponent<DestroyOnParticlesDone>();
			
			deathEffect.transform.position = gameObject.transform.position;

			Cameras.AddShake(1f);
		}

		DestroyEnemy();
	}

	public void DestroyEnemy()
	{
		DestroyEnemy (true);
	}

	public void DestroyEnemy(bool withBenefits)
	{
		// This guard makes deregistration, the spawn rolls and Destroy happen at most once per
		// enemy.
		if(destroyed) return;
		destroyed = true;

		Enemies.DeRegister (this);

		if(withBenefits)
		{
			// Each spawn is a separate roll of Utils.RandomPercentage against its chance. The
			// pick-up also needs a pickUp prefab.
			if(Utils.RandomPercentage() <= spawnPickUpChance && pickUp != null)
			{
				PickUps.Create (gameObject.transform.position, pickUp);
			}

			if(Utils.RandomPercentage() <= spawnSoldierChance)
			{
				Soldiers.Create (gameObject.transform.position, Soldiers.Types.Fighter);
			}
		}

		Destroy(gameObject);
	}
}

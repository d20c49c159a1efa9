/*
 * Drives a walking enemy that moves along its spawn heading, bounces off obstacles, and after a
 * countdown speeds up its animation and blows itself up. UpdateSpecific runs the sub-state machine
 * each frame. It then casts a ray down to find the ground height and whether that ground is water,
 * and the next frame's Walking step uses the result to switch to Floating. A collision either
 * kills it on contact with layer 9 or reflects its heading. Every death path goes through Explode
 * and DestroySoldier, and the destroyed flag makes the effects and the deregistration happen once.
 */
using UnityEngine;

public class BomberScript : SoldierScript 
{
	public enum SubStates
	{
		Inactive,
		Idle,
		Walking,
		Floating,
		Attacking,
		Dead
	}
	
	public SubStates subState = SubStates.Idle;
	
	private Vector3 velocity;
	
	private float timer;

	private Ray ray;
	private RaycastHit rayCastHit;
	private bool hitResult;
	private bool aboveWater;
	private bool waterSplashSpawned;
	/// <summary>
	/// Ground height under the bomber from the last downward raycast. It falls back to the bomber's
	/// own Y when the ray misses.
	/// </summary>
	private float floorY;
	
	/// <summary>
	/// Flat heading used by Walking. It is set from the spawn facing and re-aimed by collisions.
	/// </summary>
	private Vector3 direction = Vector3.zero;

	/// <summary>
	/// Bits 0 and 4 select Unity's built-in Default and Water layers for the ground probe.
	/// </summary>
	private LayerMask layerMask = (1 << 0 | 1 << 4);

	public float timeUntilCharge = 1.5f;
	public float timeUntilDetonation = 1.0f;
	/// <summary>
	/// Holds the configured fuse length, captured in InitializeSpecifics. It is the denominator of
	/// the warm-up ratio while timeUntilDetonation counts down.
	/// </summary>
	private float sourceTimeUntilDetonation = 1.0f;

	public GameObject explosion;

	protected override void InitializeSpecifics()
	{
		type = Soldiers.Types.Psychic;
		gameObject.SetLayerRecursively(Soldiers.layerEnemy);
		state = States.Move;
		subState = SubStates.Walking;
		direction = gameObject.transform.forward;
		sourceTimeUntilDetonation = timeUntilDetonation;
	}
	
	protected override void UpdateSpecific()
	{
		deltaTime = Time.deltaTime;
		// Hit flash: Damage sets hitDuration, and Mathf.Max counts it down to exactly zero. Only
		// then is the normal material restored.
		if (hitDuration > 0.0f) 
		{
			hitDuration = Mathf.Max(0, (hitDuration - Time.deltaTime));
		}
		if(hitDuration == 0.0f && meshRenderer.sharedMaterial != sourceMaterial)
		{
			meshRenderer.sharedMaterial = sourceMaterial;
		}
		// The material restore above still runs while paused or dead. Movement and timers below do
		// not.
		if(Game.state.paused || !Mission.active || state == States.Dead)
		{
			return;
		}
		velocity = rigidBody.velocity;
		timer += deltaTime;
		switch(subState)
		{
			case SubStates.Inactive:
			{
				break;
			}
			case SubStates.Idle:
			{
				if(subState != SubStates.Floating)
				{
					subState = SubStates.Walking;
				}
				break;
			}
			case SubStates.Walking:
			{
				Quaternion lookAtRotation = Quaternion.LookRotation(direction);
				// Turns toward the heading at a rate scaled by speed, while the position moves
				// straight along the heading whatever the current facing is.
				gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, lookAtRotation, speed * deltaTime);
				gameObject.transform.position = gameObject.transform.position + direction * speed * deltaTime;
				if(aboveWater)
				{
					Vector3 localPosition = gameObject.transform.position;
					// Once the bomber has walked below the last measured ground height over water,
					// it sinks half a unit under the surface and stops walking. waterSplashSpawned
					// keeps this from repeating.
					if(localPosition.y < floorY && !waterSplashSpawned)
					{
						Destroy(animator);
						rigidBody.useGravity = false;
						rigidBody.velocity = Vector3.zero;
						gameObject.transform.position = gameObject.transform.position.SetY(floorY - 0.5f);
						Effects.Create("Effects/Misc/WaterSplashSmall_PS", gameObject.transform.position.SetY(floorY + 0.01f));
						Audio.PlaySFX("Effects/WaterSplash");
						waterSplashSpawned = true;
						subState = SubStates.Floating;
					}
				}
				// This check runs after the water check in the same frame, so an expiring charge
				// timer overrides a switch to Floating.
				timeUntilCharge -= deltaTime;
				if(timeUntilCharge <= 0.0f)
				{
					subState = SubStates.Attacking;
				}
				break;
			}
			case SubStates.Attacking:
			{
				timeUntilDetonation -= deltaTime;
				// warmUp rises from 0 to 1 as the fuse burns. With a 1.0 s fuse and 0.25 s left it
				// is 0.75, so animations play at 1 + 10 × 0.75 = 8.5 times speed. Mathf.Min clamps
				// it at 1 once the fuse reaches or passes zero, which triggers Explode.
				float warmUp = Mathf.Min(1.0f, (1.0f - (timeUntilDetonation / sourceTimeUntilDetonation)));
				foreach (AnimationState animation in animator)
				{
					animation.speed = (1.0f + 10.0f * warmUp);
				}
				if(warmUp == 1.0f)
				{
					Explode();
				}
				break;
			}
			case SubStates.Floating:
			{
				// Bobs gently on the water by adding a tiny cosine of timer to the height each
				// frame.
				gameObject.transform.position += new Vector3(0.0f, 1.0f, 0.0f) * (Mathf.Cos(timer) * 0.0003f);
				break;
			}
			case SubStates.Dead:
			{
				if(lifeTimeAfterDeath > 0.0f)
				{
					lifeTimeAfterDeath -= deltaTime;
					if(lifeTimeAfterDeath <= 0.0f)
					{
						DestroySoldier(false);
					}
				}
				break;
			}
		}

		// The ground probe runs after the state update, so the Walking step always acts on the
		// previous frame's floorY and aboveWater.
		floorY = gameObject.transform.position.y;
		// The ray starts at a fixed world height of 1, not at the bomber's own height, and with a
		// length of 50 it reaches surfaces down to y = -49.
		ray = new Ray(gameObject.transform.position.SetY(1.0f), Vector3.down);
		hitResult = Physics.Raycast(ray, out rayCastHit, 50.0f, layerMask);
		if(hitResult)
		{
			floorY = rayCastHit.point.y;
			aboveWater = (rayCastHit.collider.gameObject.layer == 4 ? true : false);
		}
		// A positive lifeTime is a limit, and zero means none. Once the limit drops below zero the
		// bomber is removed without pickups or gore.
		if(lifeTime > 0.0f)
		{
			lifeTime -= deltaTime;
			if(lifeTime < 0.0f)
			{
				DestroySoldier(false);
			}
		}

		// Removes the bomber once it trails the closest player by 15 units along z, or once it has
		// fallen below y = -5.
		float distanceToCloset = (gameObject.transform.position.z - Players.GetClosest(gameObject.transform.position).transform.position.z);
		if(distanceToCloset <= -15.0f || gameObject.transform.position.y < -5.0f)
		{
			DestroySoldier(false);
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		// This local shadows the component's own gameObject, so this.gameObject is used below for
		// the bomber itself.
		GameObject gameObject = collision.collider.gameObject;
		GameObject realCollisionObject = Utils.FindTopParentWithTag(gameObject, "Damageable");
		PlayerScript player = realCollisionObject.GetComponent<PlayerScript>();
		float forwardSpeed = (player != null ? player.currentForwardSpeed : 0.0f);
		Vector3 hitDirection = (this.gameObject.transform.position.SetY(0.0f) - realCollisionObject.transform.position.SetY(0.0f)).normalized;
		// A layer 9 contact while alive is a run-over kill. The bomber is pushed by an impulse
		// scaled by the player's forward speed, the player scores, and the bomber explodes.
		if(gameObject.layer == 9 && lives > 0)
		{
			Destroy(animator);
			if(Settings.gameSpecifics.gore)
			{
				GameObject blood = Effects.Create("Effects/Misc/BloodRunOver_PS", this.gameObject.transform.position.SetY(0.01f));
				ParticleSystem bloodParticle = blood.GetComponentInChildren<ParticleSystem>();
				// Blood spray speed scales with the player's forward speed, which is 0 when the
				// collider isn't a player.
				bloodParticle.startSpeed *= forwardSpeed;
				blood.transform.LookAt(blood.transform.position + hitDirection * 100.0f);
				blood.transform.parent = Effects.parentObject.transform;
			}
			this.gameObject.transform.position += (collision.contacts[0].normal * 1.5f);
			rigidBody.freezeRotation = false;
			rigidBody.AddForce(hitDirection.SetY(0.8f).normalized * (200.0f * forwardSpeed));
			Audio.PlaySFX("Effects/Whoosh" + Random.Range(1, 5));
			lives = 0;
			forwardSpeed = 0.0f;
			meshRenderer.sharedMaterial = sourceMaterial;
			state = States.Dead;
			if(player != null)
			{
				player.score += score;
			}
			if(player != null)
			{
				Achievements.UpdateAchievement("HitNRun");
			}
			Explode();
		}
		else
		{
			if(subState == SubStates.Walking)
			{
				// Any other collision while walking bounces the heading off the contact normal,
				// flattened to the ground plane.
				direction = Vector3.Reflect(direction, collision.contacts[0].normal).SetY(0.0f).normalized;
			}
		}
	}

	private void Explode()
	{
		// A second hit in the same frame finds the bomber already destroyed.
		if(destroyed) return;

		if(explosion != null)
		{
			// The explosion field is overwritten by its clone. The destroyed check above keeps
			// this from being reached twice.
			explosion = explosion.Clone(Effects.parentObject);
			explosion.AddComponent<DestroyOnParticlesDone>();
			explosion.transform.position = gameObject.transform.position;
		}
		DestroySoldier();
	}

	public override void Damage()
	{
		Damage(null, 1);
	}
	
	public override void Damage(PlayerScript aPlayer)
	{
		Damage(aPlayer, 1);
	}
	
	public override void Damage(PlayerScript aPlayer, int aDamage)
	{
		lives -= aDamage;
		meshRenderer.sharedMaterial = hitMaterial;
		// The flash lasts hitFrames frames at the current frame time. For example, 3 frames at
		// 0.016 s gives 0.048 s.
		hitDuration = Time.deltaTime * hitFrames;
		
		if(lives <= 0)
		{
			Explode();
		}
	}

	public override void DestroySoldier()
	{
		DestroySoldier(true);
	}
	
	/// <summary>
	/// The destroyed flag turns repeat calls into no-ops, because Explode and the timeouts can each
	/// reach here.
	/// </summary>
	public override void DestroySoldier(bool withBenefits)
	{
		if(destroyed) return;
		destroyed = true;

		Soldiers.DeRegister(this);
		// Only the benefits path rolls for a pickup, spawns gore and plays the death sound.
		// Timeouts and falls pass false and just remove the object.
		if(withBenefits)
		{
			if(Utils.RandomPercentage() <= spawnPickUpChance && pickUp != null)
			{
				PickUps.Create(gameObject.transform.position, pickUp);
			}
			if(Settings.gameSpecifics.gore)
			{
				Effects.Create("Effects/Misc/BloodBurst_PS", gameObject.transform.position.SetY(0.01f));
				int gibsCount = Random.Range(3, 8);
				for(int i = 0; i < gibsCount; i++)
				{
					GameObject gib = Loader.LoadGameObject("Effects/Misc/Gib_Prefab");
					gib.transform.position = gameObject.transform.position + new Vector3(0.0f, 1.0f, 0.0f);
					// AbsY keeps the random direction in the upper hemisphere, and adding up then
					// normalizing tilts it further upward. The force is 1400 plus 100–299, that is
					// 1500–1699.
					Vector3 launchDirection = Random.onUnitSphere.AbsY();
					launchDirection += Vector3.up;
					launchDirection.Normalize();var rigidBody = gib.GetComponent<Rigidbody>();
					rigidBody.AddForce(launchDirection * (1400 + Random.Range(100, 300)));
					gib.transform.parent = Effects.parentObject.transform;
					gib.AddComponent<DestroyEffect>();
				}
			}
			Audio.PlaySFX("Misc/CivilianDeath" + Random.Range(1, 5));
		}
		Destroy(gameObject);
	}
}

/*
 * Drives a ranged enemy that turns each frame to face the closest target and fires projectiles on
 * a cooldown while that target is in range. It advances along +z while a player is within its
 * active range and stands idle otherwise. Aiming and firing run before the Idle/Move/Dead state
 * machine in the same update. A layer 9 contact kills it and sends it tumbling. After death, hard
 * bumps spawn blood, and a slow touch by a player destroys it.
 */
using UnityEngine;

public class FighterScript : SoldierScript 
{
	[Header("Firing")]
	public GameObject projectile;
	public GameObject muzzleFlash;
	public GameObject spawnLocation;
	public AudioSource soundFX;
	public float rateOfFire = 0.3f;
	/// <summary>
	/// Configured cooldown. rateOfFire itself is counted down and is reset to this value after each
	/// shot.
	/// </summary>
	internal float sourceRateOfFire;
	public float fireRange = 30.0f;
	public float orientationMultiplier = 30.0f;
	internal bool fire = false;

	[Header("Enemy Target")]
	public GameObject enemyTarget;
	public float distanceToEnemyTarget;

	private Vector3 targetPosition;
	
	private Vector3 moveDirection;

	private Quaternion lookDirection;

	protected override void InitializeSpecifics()
	{
		moveDirection = -Vector3.forward;
		type = Soldiers.Types.Fighter;
		gameObject.SetLayerRecursively(Soldiers.layerEnemy);
		sourceRateOfFire = rateOfFire;
		// The firing range is widened to at least the activation range. For example, 30 and 40
		// give 40.
		fireRange = Mathf.Max(fireRange, activeRangeZ);
		if(muzzleFlash != null)
		{
			// The muzzle flash prefab is replaced by one instance parented at the spawn point,
			// which is replayed on every shot.
			muzzleFlash = muzzleFlash.Clone();
			muzzleFlash.transform.ResetToParent(spawnLocation);
		}
	}

	protected override void UpdateSpecific()
	{
		// Defaults to facing -z when no target exists.
		lookDirection = Quaternion.LookRotation(-Vector3.forward);
		enemyTarget = Soldiers.GetClosestTarget(gameObject.transform.position, false);
		if(enemyTarget != null)
		{
			// The target is flattened to the fighter's height, so aiming and the range check
			// ignore any vertical offset.
			targetPosition = enemyTarget.transform.position.SetY(gameObject.transform.position.y);
			distanceToEnemyTarget = Vector3.Distance(targetPosition, gameObject.transform.position);
			lookDirection = Quaternion.LookRotation((targetPosition - gameObject.transform.position).normalized);
		}
		// A 0.9 slerp factor turns almost all the way to the target each frame.
		gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, lookDirection, 0.9f);

		bool condition = (active && enemyTarget != null && distanceToEnemyTarget <= fireRange);

		fire = false;
		if(condition)
		{
			// The cooldown only drains while the fire condition holds, so time spent out of range
			// doesn't count toward the next shot.
			rateOfFire -= deltaTime;
			if(rateOfFire <= 0.0f)
			{
				fire = true;
			}
		}
		if(fire && projectile != null)
		{
			// The cooldown is reset only when a shot is actually spawned. With no projectile
			// assigned, fire stays true every frame after the first expiry.
			rateOfFire = sourceRateOfFire;
			GameObject createdProjectile = projectile.Clone(Projectiles.parentObject);
			createdProjectile.transform.ResetTo(spawnLocation);
			createdProjectile.GetComponent<ProjectileScript>().owner = (playerScript);
			if(muzzleFlash != null)
			{
				muzzleFlash.PlayInChildren();
			}
			if(soundFX != null)
			{
				soundFX.Play();
			}
		}
		switch(state)
		{
			case States.Idle:
			{
				if(animator.isPlaying)
				{
					animator.Stop();
					soldier.transform.Reset(false);
				}
				if(Players.IsPlayerInRange(transform.position, activeRangeZ))
				{
					state = States.Move;
				}
				break;
			}
			case States.Move:
			{
				if(!animator.isPlaying)
				{
					animator.Play();
				}
				// moveDirection is -forward, so subtracting it moves the fighter toward +z.
				gameObject.transform.position -= moveDirection * (speed * deltaTime); 
				if(!Players.IsPlayerInRange(transform.position, activeRangeZ))
				{
					state = States.Idle;
				}
				break;
			}
			case States.Dead:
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
	}

	private void OnCollisionEnter(Collision collision)
	{
		GameObject gameObject = collision.collider.gameObject;
		GameObject realCollisionObject = Utils.FindTopParentWithTag(gameObject, "Damageable");
		PlayerScript player = realCollisionObject.GetComponent<PlayerScript>();
		float forwardSpeed = (player != null ? player.currentForwardSpeed : 0.0f);
		Vector3 hitDirection = (this.gameObject.transform.position.SetY(0.0f) - realCollisionObject.transform.position.SetY(0.0f)).normalized;
		if(gameObject.layer == 9 && lives > 0)
		{
			Destroy(animator);
			if(Settings.gameSpecifics.gore)
			{
				GameObject blood = Effects.Create("Effects/Misc/BloodRunOver_PS", this.gameObject.transform.position.SetY(0.01f));
				ParticleSystem bloodParticle = blood.GetComponentInChildren<ParticleSystem>();
				bloodParticle.startSpeed *= forwardSpeed;
				blood.transform.LookAt(blood.transform.position + hitDirection * 100.0f);
				blood.transform.parent = Effects.parentObject.transform;
			}
			this.gameObject.transform.position += (collision.contacts[0].normal * 1.5f);
			rigidBody.freezeRotation = false;
			rigidBody.AddForce(hitDirection.SetY(0.8f).normalized * (200.0f * forwardSpeed));
			Audio.PlaySFX("Effects/Whoosh" + Random.Range(1, 5));
			lives = 0;
			fire = false;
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
		}
		else
		{
			if(state == States.Dead)
			{
				// Post-death bounces: a hit at 5 units/s or more spawns blood and a bounce sound
				// when gore is on. Otherwise, a contact with a player finishes the corpse with
				// full death benefits.
				float speed = rigidBody.velocity.magnitude;
				if(speed >= 5.0f && Settings.gameSpecifics.gore)
				{
					GameObject blood = Effects.Create("Effects/Misc/BloodBump_PS", collision.contacts[0].point.SetY(0.01f));
					Audio.PlaySFX("Effects/ObjectBounce" + Random.Range(1, 5));
				}
				else if(player != null)
				{
					DestroySoldier();
				}
			}
		}
	}
}

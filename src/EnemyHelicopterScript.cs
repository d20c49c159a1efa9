/*
 * A helicopter enemy that loops through the states Ascend, Idle, Descend and Attack while it keeps
 * flying forward along world z. Initialize copies each tuning value into a source field. The live
 * fields then serve as countdowns, and each is reset from its copy when its state is entered
 * again. In Attack it waits holdFiring, then fires amountOfProjectiles shots spaced by rateOfFire,
 * waits holdCoolDown and climbs again.
 */
using UnityEngine;

public class EnemyHelicopterScript : EnemyScript
{
	[Header("Firing")]
	public GameObject projectile;
	public GameObject spawnLocation;
	public GameObject muzzleFlash;
	public AudioSource soundSFX;

	private float sourceIdleDuration;
	private float sourceDescendDuration;
	private float sourceAscendDuration;
	private float sourceHoldFiring;
	private float sourceRateOfFire;
	private int sourceAmountOfProjectiles;
	private float sourceHoldCoolDown;

	private float deltaTime;

    [Header("Fly")]
	public float speed = 5f;
	public float maxHeight = 5f;
	public float minHeight = 0.25f;

	[Header("Behavior")]
	public States state = States.Idle;
	public float idleDuration = 2.5f;
	public float descendDuration = 1.5f;
	public float ascendDuration = 1.5f;
	public float holdFiring = 0.5f;
	public float rateOfFire = 0.2f;
	public int amountOfProjectiles = 3;
	public float holdCoolDown = 1.5f;

	public enum States { Ascend, Idle, Descend, Attack };

	protected override void Initialize()
	{
		state = States.Ascend;

		sourceIdleDuration = idleDuration;
		sourceDescendDuration = descendDuration;
		sourceAscendDuration = ascendDuration;
		sourceHoldFiring = holdFiring;
		sourceRateOfFire = rateOfFire;
		sourceAmountOfProjectiles = amountOfProjectiles;
		sourceHoldCoolDown = holdCoolDown;

		if(muzzleFlash != null)
		{
			// The field is replaced with a clone, so the assigned object stays untouched and the
			// clone is positioned relative to spawnLocation.
			muzzleFlash = muzzleFlash.Clone();
			muzzleFlash.transform.ResetToParent(spawnLocation);
		}
	}

	protected override void UpdateSpecifics()
	{
		// --- Update time ---
		deltaTime = Time.deltaTime;

		switch(state)
		{
			case States.Ascend:
				ascendDuration -= deltaTime;

				// The lerp fraction rises with elapsed time. With sourceAscendDuration 1.5 and
				// 0.75 s left, it is 1 − 0.5 = 0.5. Each frame the helicopter moves that fraction
				// of the remaining gap to maxHeight, and Min caps the fraction at 1 once the time
				// runs out.
				float percentage = Mathf.Min(1f, 1f - ascendDuration / sourceAscendDuration);

				if(gameObject.transform.position.y < maxHeight)
				{
					Vector3 toPosition = gameObject.transform.position.SetY(maxHeight);
					gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, toPosition, percentage);
				}
				else
				{
					// The height is snapped exactly to maxHeight here. An object that starts above
					// maxHeight is also dropped straight to it.
					gameObject.transform.position = gameObject.transform.position.SetY(maxHeight);
					idleDuration = sourceIdleDuration;
					state = States.Idle;
				}
				break;
			case States.Idle:
				idleDuration -= deltaTime;

				if(idleDuration <= 0f)
				{
					descendDuration = sourceDescendDuration;
					state = States.Descend;
				}
                break;
			case States.Descend:
				descendDuration -= deltaTime;
				
				percentage = Mathf.Min(1f, 1f - descendDuration / sourceDescendDuration);
				
				// Mirrors the Ascend branch, moving down to minHeight instead.
				if(gameObject.transform.position.y > minHeight)
				{
					Vector3 toPosition = gameObject.transform.position.SetY(minHeight);
					gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, toPosition, percentage);
				}
				else
				{
					gameObject.transform.position = gameObject.transform.position.SetY(minHeight);
					// All attack countdowns are refilled before Attack starts, so each visit fires
					// the full amountOfProjectiles volley.
					holdFiring = sourceHoldFiring;
					holdCoolDown = sourceHoldCoolDown;
					amountOfProjectiles = sourceAmountOfProjectiles;
					rateOfFire = sourceRateOfFire;
					state = States.Attack;
				}
				break;
			case States.Attack:
				holdFiring -= deltaTime;

				if(holdFiring <= 0f)
				{
					if(amountOfProjectiles > 0)
					{
						// Even the first shot waits one full rateOfFire after holdFiring ends,
						// because Fire is the only place this countdown is refilled.
						rateOfFire -= deltaTime;
						
						if(rateOfFire <= 0f)
						{
							Fire();
							
							amountOfProjectiles--;
						}
					}
					else
					{
						holdCoolDown -= deltaTime;
						
						if(holdCoolDown <= 0f)
						{
							ascendDuration = sourceAscendDuration;
							state = States.Ascend;
						}
					}
				}
				break;
		}

		// --- Fly ---
		gameObject.transform.position += new Vector3(0f, 0f, speed * Time.deltaTime);
	}

	private void Fire()
	{
		// Refilling the countdown here spaces the next shot one rateOfFire later.
		rateOfFire = sourceRateOfFire;

		GameObject proj = projectile.Clone(Projectiles.parentObject);
		proj.transform.ResetTo(spawnLocation);

		if(muzzleFlash != null) muzzleFlash.PlayInChildren();

		if(soundSFX != null) soundSFX.Play();
	}
}

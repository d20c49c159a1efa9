/*
 * A stationary enemy that fires a projectile from spawnLocation each time its rateOfFire countdown
 * runs out. It can also play a cloned muzzle flash and a sound.
 */
using UnityEngine;

public class EnemyTurretScript : EnemyScript
{
	[Header("Firing")]
	public GameObject projectile;
	public GameObject spawnLocation;
    public GameObject muzzleFlash;
	public AudioSource soundSFX;

	public float rateOfFire = 1.5f;
	private float sourceRateOfFire;

	protected override void Initialize()
	{
		sourceRateOfFire = rateOfFire;
		
		if(muzzleFlash != null)
		{
			muzzleFlash = muzzleFlash.Clone();
			muzzleFlash.transform.ResetToParent(spawnLocation);
		}
	}

	protected override void UpdateSpecifics()
	{
		// Max clamps the countdown at zero, so the shot fires on the frame it expires; the
		// countdown is then refilled from the saved inspector value.
		rateOfFire = Mathf.Max(0f, rateOfFire - Time.deltaTime);

		if(rateOfFire == 0f)
		{
			rateOfFire = sourceRateOfFire;

            GameObject proj = projectile.Clone(Projectiles.parentObject);
            proj.transform.ResetTo(spawnLocation);

			// spawn muzzle flash
			if(muzzleFlash != null) muzzleFlash.PlayInChildren();

			if(soundSFX != null) soundSFX.Play();
		}
	}
}

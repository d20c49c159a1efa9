/*
 * A ground enemy that fires projectiles at a fixed interval and drives along z or x as set by
 * direction. Each frame it casts a ray straight down to find the floor and whether that floor is
 * water. If the tank drops below a water surface, it spawns a splash, plays a sound and dies
 * without giving score.
 */
using UnityEngine;

public class EnemyTankScript : EnemyScript
{
	[Header("Firing")]
	public GameObject projectile;
	public GameObject spawnLocation;
    public GameObject muzzleFlash;
	public AudioSource soundSFX;

	public float rateOfFire = 1.5f;
	private float sourceRateOfFire;

	public Directions direction = Directions.Up;
    [Header("Drive")]
	public float speed = 5f;

	public enum Directions { Up, Down, LeftRight, RightLeft };

	private Ray ray;
	private RaycastHit rayCastHit;
	private bool hitResult;
	/// <summary>
	/// Layers 0 and 4 are Unity's built-in Default and Water layers, so the ray only sees ground
	/// and water.
	/// </summary>
	private LayerMask layerMask = 1 << 0 | 1 << 4;
	public bool aboveWater = false;
	public bool waterSplashSpawned = false;
	public float floorY = 0f;

	protected override void Initialize()
	{
		rigidBody.constraints = RigidbodyConstraints.FreezeAll;
		// XOR clears FreezePositionY from the full freeze, so vertical movement is the only one
		// the physics can apply. This lets the tank fall.
		rigidBody.constraints ^= RigidbodyConstraints.FreezePositionY;

		sourceRateOfFire = rateOfFire;
		
		if(muzzleFlash != null)
		{
			muzzleFlash = muzzleFlash.Clone();
			muzzleFlash.transform.ResetToParent(spawnLocation);
		}
	}

	protected override void UpdateSpecifics()
	{
		// --- Shoot ---
		rateOfFire = Mathf.Max(0f, rateOfFire - Time.deltaTime);

		// Max clamps the countdown at zero, so a shot fires on the first frame it runs out. With
		// the default 1.5 s, the tank fires every 1.5 s.
		if(rateOfFire == 0f)
		{
			rateOfFire = sourceRateOfFire;

			GameObject proj = projectile.Clone(Projectiles.parentObject);
			proj.transform.ResetTo(spawnLocation);

			// spawn muzzle flash
			if(muzzleFlash != null) muzzleFlash.PlayInChildren();

			if(soundSFX != null) soundSFX.Play();
		}

		// --- Drive ---
		switch(direction)
		{
			case Directions.Up:
				gameObject.transform.position += new Vector3(0f, 0f, speed * Time.deltaTime);
				break;
			case Directions.Down:
				gameObject.transform.position -= new Vector3(0f, 0f, speed * Time.deltaTime);
				break;
			case Directions.LeftRight:
				gameObject.transform.position += new Vector3(speed * Time.deltaTime, 0f, 0f);
				break;
			case Directions.RightLeft:
				gameObject.transform.position -= new Vector3(speed * Time.deltaTime, 0f, 0f);
				break;
		}

		// If the ray misses, floorY stays at the tank's own height and no splash check can pass.
		floorY = gameObject.transform.position.y;

		// The ray starts at world y = 1 above the tank and reaches 50 units down.
		ray = new Ray(gameObject.transform.position.SetY(1f), Vector3.down);

		hitResult = Physics.Raycast(ray, out rayCastHit, 50f, layerMask);

		if(hitResult)
		{
			floorY = rayCastHit.point.y;
			// aboveWater changes only when the ray hits something, so after a miss it keeps its
			// last value.
			aboveWater = rayCastHit.collider.gameObject.layer == 4 ? true : false;
		}

		if(aboveWater)
		{
			if(gameObject.transform.position.y < floorY && waterSplashSpawned == false)
			{
				Effects.Create("Effects/Misc/WaterSplashSmall_PS", gameObject.transform.position.SetY(floorY + 0.01f));
				Audio.PlaySFX("Effects/WaterSplash");
				waterSplashSpawned = true;
				// Die(null) runs the death effect and DestroyEnemy, but gives no player any score.
				Die(null);
			}
		}
	}
}

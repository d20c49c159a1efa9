/*
 * Moves a projectile forward each frame and casts a ray one step ahead of it, so colliders it
 * would cross within a frame are still hit. On a hit it damages the object, spawns impact and
 * explosion effects, and destroys itself. With no hit it advances, turns on its trail, and
 * explodes when its lifetime runs out. Awake registers it with Projectiles and DestroyProjectile
 * deregisters it, which keeps the shared list in step for bulk resets.
 */
using UnityEngine;

public class ProjectileScript : MonoBehaviour 
{
	public float speed = 10.0f;
	public int damage = 1;
	public float lifeTime = 2.0f;
	public GameObject trail;
	private bool trailAvailable = false;
	private bool trailActive = false;
	public GameObject impact;
	public GameObject explosion;
	public LayerMask layerMask;
	private RaycastHit rayCastHit;
	private Ray ray;
	private bool hitResult;
	private GameObject hitObject;
	private float deltaTime;

	[HideInInspector]
	public PlayerScript owner;

	
	private void Awake()
	{
		gameObject.layer = (int)Projectiles.layer;
		// A zero mask means no layers were chosen in the inspector, so the shared hit layers
		// apply.
		if(layerMask.value == 0)
		{
			layerMask = Projectiles.hitLayers; 
		}
		if(trail != null)
		{
			trail = trail.Clone();
			trail.transform.ResetToParent(gameObject);
			// The trail is cloned per projectile, and its emission stays off until the projectile
			// first moves without a hit.
			trail.SetEmissionInChildren(false);
			trailAvailable = true;
		}
		Projectiles.Register(this);
	}
	
	private void Update () 
	{
		if(Game.state.paused)
		{
			return;
		}
		deltaTime = Time.deltaTime;
        ray = new Ray(gameObject.transform.position, gameObject.transform.forward);
        Debug.DrawRay(ray.origin, gameObject.transform.forward * (speed * deltaTime + 0.1f), Color.magenta);
        bool rayDetectionSucceeded = false;
        // The ray covers this frame's travel plus 0.1 units. For example, speed 10 at 0.02 s gives
        // 0.3 units.
        hitResult = Physics.Raycast(ray, out rayCastHit, speed * deltaTime + 0.1f, layerMask);
        if (hitResult)
		{
			rayDetectionSucceeded = true;
			Damage.Object(rayCastHit.collider.gameObject, owner, damage);
			if (impact != null)
			{
				Impact();
			}
			if (explosion != null)
			{
				Explode();
			}
			DestroyProjectile(true);
		}

		// A hit frame neither moves the projectile nor counts down its lifetime.
		if(!rayDetectionSucceeded)
		{
			gameObject.transform.position += (gameObject.transform.forward * (speed * deltaTime));
			if(trailAvailable && !trailActive)
			{
				trail.SetEmissionInChildren(true);
				trailActive = true;
			}
			lifeTime -= deltaTime;
			if(lifeTime <= 0.0f)
			{
				Explode();
				DestroyProjectile(true);
			}
		}
	}
	
	private void Impact()
	{
		if(impact == null)
		{
			return;
		}
		impact = impact.Clone(Effects.parentObject);
		impact.transform.position = gameObject.transform.position;
		impact.AddComponent<DestroyOnParticlesDone>();
	}
	
	private void Explode()
	{
		if(explosion == null)
		{
			return;
		}
		explosion = explosion.Clone(Effects.parentObject);
		explosion.transform.position = gameObject.transform.position;
		explosion.AddComponent<DestroyOnParticlesDone>();
	}

	private void DestroyProjectile()
	{
		DestroyProjectile(false);
	}

	private void DestroyProjectile(bool aDisperseEffect)
	{
		// The trail is detached and left to finish its particles, so it outlives the projectile.
		if(trailAvailable)
		{
			trail.SetEmissionInChildren(false);
			trail.transform.UnParent();
			trail.AddComponent<DestroyOnParticlesDone>();
		}
		Projectiles.DeRegister(this);
		Destroy(gameObject);
	}
}

using UnityEngine;

/// <summary>
/// A civilian that panics and runs, reflects off obstacles, floats once it sinks below the water
/// surface, and is killed by a player ramming it or by damage.
/// </summary>
public class CivilianScript : MonoBehaviour
{
    //----------------------------------------------------------------------------------------------------
    //  Variables
    //----------------------------------------------------------------------------------------------------
    //  Public.
    [Header("Type, Live & speed")]
    public int lives = 3;
    public float speed = 3.0f;
    public int score = 10;
    /// <summary>
    /// A value of 0 or less means there is no time limit.
    /// </summary>
    public float lifeTime = -1.0f;
    public float lifeTimeAfterDeath = 3.0f;
    [Header("State")]
    public States state = States.Idle;
    private GameObject civilian;
    private Animation animator;
    private Rigidbody rigidBody;
    private Vector3 direction = Vector3.zero;
    private Vector3 velocity;
    private float deltaTime;
    private float timer;
    // Set once the civilian is destroyed; Destroy only takes effect at the end of the frame.
    private bool destroyed;

    Material sourceMaterial, hit;
    Renderer meshRenderer;
    float hitDuration;
    int hitFrames = 4;

    //  Floor check
    Ray ray;
    RaycastHit rayCastHit;
    /// <summary>
    /// 17 sets layer bits 0 and 4. Only a hit on layer 4 counts as water below.
    /// </summary>
    LayerMask layerMask = 17; // Floors & Water
    bool hitResult;
    bool aboveWater;
    bool waterSplashSpawned;
    float floorY;


    //  Enums
    public enum States
    {
        Inactive,
        Idle,
        Panic,
        Floating,
        Dead
    }

    //----------------------------------------------------------------------------------------------------
    //  Mono
    //---------------------------------------------------------------------------------------------------
    void Start()
    {
        //----------------------------------------------------
        // Setup
        civilian = transform.GetChild(0).gameObject;

        // BoxCollider
        civilian.AddComponent<BoxCollider>();

        // Rigidbody
        rigidBody = gameObject.AddComponent<Rigidbody>();
        rigidBody.freezeRotation = true;

        // Animation
        animator = civilian.GetComponent<Animation>();

        // Panic direction
        direction = gameObject.transform.forward;
        // The civilian first faces away from its panic direction; the Slerp in Update then turns
        // it round while it runs.
        gameObject.transform.LookAt(gameObject.transform.position - direction * 10.0f);

        // Layers & Tags
        gameObject.SetLayerRecursively((int)Civilians.layer);
        gameObject.tag = "Damageable";

        // Make them run a bit faster at random
        speed += Random.Range(-2, 7);

        //----------------------------------------------------
        // Hit material check
        meshRenderer = civilian.GetComponent<MeshRenderer>();
        sourceMaterial = meshRenderer.sharedMaterial;
        hit = Loader.LoadMaterial("Misc/CiviliansHit_Material");

        // Store the civilian's standard material in the current ambient
        Ambient.currentAmbientData.StoreStandardMaterial(sourceMaterial);

        //----------------------------------------------------
        // Register and activate
        gameObject.transform.parent = Civilians.parentObject.transform;
        Civilians.Register (this);
    }

    protected virtual void Update()
    {
        //--------------------------------------------
        // Hit animation
        deltaTime = Time.deltaTime;
        if (hitDuration > 0.0f) { hitDuration = Mathf.Max (0.0f, hitDuration - Time.deltaTime); }
        // The hit material stays on for about hitFrames frames, then the source material is
        // restored.
        if ((hitDuration == 0.0f) && (meshRenderer.sharedMaterial != sourceMaterial)) { meshRenderer.sharedMaterial = sourceMaterial; }

        //--------------------------------------------
        if ((Game.state.paused) || (!Mission.active))
        {
            return;
        }

        //------------------------------------------------
        // AI
        velocity = rigidBody.velocity;
        timer += deltaTime;

        switch (state)
        {
            case States.Inactive:
                break;

            case States.Idle:
                // Idle always becomes Panic on the first active frame.
                if(state != States.Floating)
                    state = States.Panic;

                break;

            case States.Panic:
                //------------------------
                // Direction
                Quaternion desiredRotation = Quaternion.LookRotation(direction);

                // Rotation
                gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, desiredRotation, speed * deltaTime);

                // Movement
                gameObject.transform.position = gameObject.transform.position + direction * speed * deltaTime;
                
                // Check if we crossed water, so they start floating
                if(aboveWater)
                {
                    // floorY comes from the previous frame's raycast, so this tests whether the
                    // body dropped below the water surface.
                    if(gameObject.transform.position.y < floorY)
                    {
                        if(!waterSplashSpawned)
                        {
                            // Remove animation
                            Destroy(animator);

                            // Turn off for floating and drift
                            rigidBody.useGravity = false;
                            rigidBody.velocity = Vector3.zero;

                            // Set the y depth to the water's bottom + a little tweak.
                            gameObject.transform.position = gameObject.transform.position.SetY(floorY - 0.5f);

                            // Make a splash
                            Effects.Create("Effects/Misc/WaterSplashSmall_PS", gameObject.transform.position.SetY(floorY + 0.01f));
                            Audio.PlaySFX("Effects/WaterSplash");
                            waterSplashSpawned = true;
                            state = States.Floating;
                        }
                    }
                    
                }
                break;

            case States.Floating:
                // A slow bob, driven by the cosine of the time since the civilian was enabled.
                gameObject.transform.position += new Vector3(0, 1, 0) * (Mathf.Cos(timer) * 0.0003f);
                break;

            //------------------------
            case States.Dead:
                // A dead body is removed lifeTimeAfterDeath seconds after it died, unless the depth
                // and fall checks or a slow body collision remove it first.
                if (lifeTimeAfterDeath > 0.0f)
                {
                    lifeTimeAfterDeath -= deltaTime;
                    if (lifeTimeAfterDeath <= 0.0f)
                    {
                        DestroyCivilian(false);
                    }
                }

                break;
        }

        //----------------------------------------
        // Set ray direction and origin
        floorY = gameObject.transform.position.y;
        // The ray starts at y 1 whatever the body's height, and reaches 50 units down.
        ray = new Ray (gameObject.transform.position.SetY(1.0f), Vector3.down);

        // Raycast
        hitResult = Physics.Raycast(ray, out rayCastHit, 50, layerMask);
        
        // Get the y position of floor OR water
        if(hitResult)
        {
            floorY = rayCastHit.point.y;
        
            aboveWater = rayCastHit.collider.gameObject.layer == 4 ? true : false;
        }

        //-----------------------------------------
        // Check if destroy
        if (lifeTime > 0.0f)
        {
            lifeTime -= deltaTime;
            if (lifeTime < 0.0f)
            {
                DestroyCivilian(false);
            }
        }

        float depth = gameObject.transform.position.z - Players.GetClosest(gameObject.transform.position).transform.position.z;
        // Removed once 15 units behind the nearest player on z, or after falling below y -5.
        if((depth <= -15) || (gameObject.transform.position.y < -5))
            DestroyCivilian(false);
    }

    //----------------------------------------------------------------------------------------------------
    //  Collision
    //----------------------------------------------------------------------------------------------------
    void OnCollisionEnter (Collision collision)
    {
        GameObject collisionObject = collision.collider.gameObject;
        // Enemy layer (9)
        if (collisionObject.layer == 9 && lives > 0)
        {
            GameObject enemyObject = Utils.FindTopParentWithTag (collisionObject, "Damageable");
            PlayerScript player = enemyObject.GetComponent<PlayerScript>();

            // "Add" the velocity of the runner and impulse it in direction that the killer came from
            float forwardSpeed = (player != null ? player.currentForwardSpeed : 0.0f);

            Vector3 dir = (gameObject.transform.position.SetY(0) - enemyObject.transform.position.SetY(0)).normalized;

            // Blood trail
            if(Settings.gameSpecifics.gore)
            {
                GameObject bloodTrailHolder = Effects.Create("Effects/Misc/BloodRunOver_PS", gameObject.transform.position.SetY(0.01f));
                ParticleSystem bloodTrail = bloodTrailHolder.GetComponentInChildren<ParticleSystem>();
                // The blood spray scales with how fast the player was driving.
                bloodTrail.startSpeed = bloodTrail.startSpeed * forwardSpeed;
                bloodTrailHolder.transform.LookAt(bloodTrailHolder.transform.position+dir*100);
                bloodTrailHolder.transform.parent = Effects.parentObject.transform;
            }

            // Move the civilian a little so it doesnt get stuck with the collider bugging out in its start position and be an edge
            gameObject.transform.position += collision.contacts[0].normal * 1.5f;

            // Remove animation
            Destroy(animator);

            // Some force and direction to make it look you actually ran it over. "SetY(X) to add just a bit of verticality to their flopping.
            rigidBody.freezeRotation = false;
            // A raised direction vector gives the upward flop; the push scales with the player's
            // forward speed.
            rigidBody.AddForce(dir.SetY(0.8f).normalized * (200.0f*forwardSpeed));
            
            // Sound
            Audio.PlaySFX ("Effects/Whoosh" + Random.Range(1, 5));

            lives = 0;
            state = CivilianScript.States.Dead;
            if(player != null)
                Achievements.UpdateAchievement("RoadRage");
        }
        else
        {
            //------------------------------------------------
            // Panic?
            if (state == States.Panic)
            {
                direction = Vector3.Reflect(direction, collision.contacts[0].normal).SetY(0).normalized;
            }

            //------------------------
            // Body collision
            if (state == States.Dead)
            {
                // A dead body that hits something at under 5 units/s, or any hit with gore off, is
                // removed with the death effect.
                float bodyBumpMagnitude = rigidBody.velocity.magnitude;
                if ((bodyBumpMagnitude >= 5.0f) && Settings.gameSpecifics.gore)
                {
                    GameObject newEffect = Effects.Create ("Effects/Misc/BloodBump_PS", collision.contacts[0].point.SetY(0.01f));
                    Audio.PlaySFX("Effects/ObjectBounce" + Random.Range(1, 5));
                }
                else
                {
                    DestroyCivilian();
                }
            }
        }
    }

    //----------------------------------------------------------------------------------------------------
    //  Interaction
    //----------------------------------------------------------------------------------------------------
    public void Damage()
    {
        Damage(null, 1);
    }

    public void Damage(PlayerScript aPlayer)
    {
        Damage(aPlayer, 1);
    }

    public void Damage(PlayerScript aPlayer, int aDamage)
    {
        lives -= aDamage;
        meshRenderer.sharedMaterial = hit;
        // Lasts hitFrames frames at the current frame time, for example 4 × 0.016 ≈ 0.064 s.
        hitDuration = Time.deltaTime * hitFrames;
        if (lives <= 0) { DestroyCivilian(); }
    }

    //----------------------------------------------------------------------------------------------------
    //  Utils
    //----------------------------------------------------------------------------------------------------
    public virtual void DestroyCivilian()
    {
        DestroyCivilian(true);
    }

    /// <summary>
    /// Runs once and deregisters first; withBenefits adds the blood and death sound.
    /// </summary>
    public virtual void DestroyCivilian(bool withBenefits)
    {
        if (destroyed) { return; }
        destroyed = true;

        Civilians.DeRegister (this);
        if(withBenefits)
        {
            // Blood?
            if(Settings.gameSpecifics.gore)
            {
                Effects.Create("Effects/Misc/BloodBurst_PS", gameObject.transform.position.SetY(0.01f));
            }
            
            // Sound
            Audio.PlaySFX("Misc/CivilianDeath" + Random.Range(1, 5));
        }
        
        Destroy(gameObject);
    }
}

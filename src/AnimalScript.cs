/*
 * Handles an animal being run over. A collision on layer 9 while it still has lives pushes it away
 * from the car, with force scaled by the car's forward speed, and sets lives to zero. Later
 * collisions at zero lives either bounce and smear blood, or burst and destroy it. Blood effects
 * appear only when the gore setting is on.
 */
using UnityEngine;
using System;

public class AnimalScript : DestructibleScript {
    
    [Header("Sounds")]
    public AudioClip hitSFX;
    public AudioClip deathSFX;
	
    protected override void Initialize() {
        
	}
	
    protected override void Update() {
        
	}
    
    protected override void OnCollisionEnter(Collision collision) {
        GameObject otherObj = collision.collider.gameObject;
        
        if(otherObj.layer == 9 && lives > 0) { // Hit by player's wheel
            GameObject car = Utils.FindTopParentWithTag(otherObj, "Damageable");
            PlayerScript carService = car.GetComponent<PlayerScript>();
            
            // Without a PlayerScript the speed is 0, so the push force and the blood particle
            // speed both become zero.
            float carSpeed = (carService != null ? carService.currentForwardSpeed : 0f);
            
            // Both positions are flattened to y=0, so the direction is horizontal: an animal at
            // (3,1,0) and a car at (0,0,0) give (1,0,0).
            Vector3 dirToMassCenter = ((gameObject.transform.position.SetY(0)) - (car.transform.position.SetY(0))).normalized;
            
            if(Settings.gameSpecifics.gore) {
                GameObject effect = Effects.Create("Effects/Misc/BloodRunOver_PS", gameObject.transform.position.SetY(0.01f));
                
                if(deathSFX != null) {
                    Audio.PlaySFX(deathSFX);
                }
                
                ParticleSystem ps = effect.GetComponentInChildren<ParticleSystem>();
                ps.startSpeed *= carSpeed;
                effect.transform.LookAt((effect.transform.position) + (dirToMassCenter * 100));
                effect.transform.parent = Effects.parentObject.transform;
            }
            
            // Moving the animal out along the first contact normal comes before unfreezing
            // rotation and constraints, so it can tumble.
            gameObject.transform.position += (collision.contacts[0].normal * 1.5f);
            rigidBody.freezeRotation = false;
            rigidBody.constraints = RigidbodyConstraints.None;
            // Adding a y of 0.8 and renormalizing aims the push upward; at speed 10 the force
            // magnitude is 2000.
            rigidBody.AddForce(dirToMassCenter.SetY(0.8f).normalized * (200f * carSpeed));
            // The integer Random.Range excludes its upper bound, so this picks Whoosh1 to Whoosh4.
            Audio.PlaySFX("Effects/Whoosh" + UnityEngine.Random.Range(1, 5));
            
            if(hitSFX != null) {
                Audio.PlaySFX(hitSFX);
            }
            
            // With lives at zero, the next collision takes the else branch.
            lives = 0;
        } else if(lives == 0) {
            float speed = rigidBody.velocity.magnitude;
            
            // This branch needs gore, so with gore off even a fast hit goes to the else branch and
            // destroys the animal.
            if(speed >= 5 && Settings.gameSpecifics.gore) {    // Fast enough to bounce and smear blood..
                GameObject effect = Effects.Create("Effects/Misc/BloodBump_PS", collision.contacts[0].point.SetY(0.01f));
                Audio.PlaySFX("Effects/ObjectBounce" + UnityEngine.Random.Range(1, 5));
            } else {    // Otherwise a burst instead
                if(Settings.gameSpecifics.gore) {
                    GameObject effect = Effects.Create("Effects/Misc/BloodBurst_PS", gameObject.transform.position.SetY(0.01f));
                }
                
                if(deathSFX != null) {
                    Audio.PlaySFX(deathSFX);
                }
                DestroyDestructible();
            }
            
        }
        
    }
}

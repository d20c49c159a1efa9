/*
 * Tests that drive the game's cameras, enemies, soldiers, civilians, animals, projectiles, effects
 * and small behaviours one frame at a time through Engine.Step, then check the static registries
 * (Cameras, Enemies, Soldiers, Civilians, Destructibles, Projectiles, Effects, PickUps) and the
 * player's counters. Every test starts with TestGame.Start, directly or through Arena or
 * TestGame.Play, before it creates anything, and most place prefabs with Spawn and plain colliders
 * with Box. Contacts are delivered by sending OnCollisionEnter with a hand-built Collision, so no
 * physics contact is needed. Wait turns seconds into steps at 60 a second, and every distance or
 * angle expected below is derived from that rate.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 12-19: cameras, enemies, soldiers, civilians, animals, projectiles, effects and the small
/// behaviours, each on an empty road with a player and its camera as Mission.Build makes them.
/// </summary>
public class EntityTests
{
    /// <summary>
    /// The game started, then the player and its camera made and the mission started, as Mission
    /// Build and Start do; the player drives at 10 units a second from z 0.
    /// </summary>
    static PlayerScript Arena()
    {
        // The game must be started before the player exists, and the player before its camera,
        // since the camera is created on the player's object; Mission.Start comes last so it
        // starts with both in place.
        TestGame.Start();
        PlayerScript player = Players.Create(User.details.player);
        Cameras.Create(player.gameObject);
        Mission.Start();
        return player;
    }

    /// <summary>
    /// The prefab is moved before any step runs, so its first update already sees the given
    /// position.
    /// </summary>
    static GameObject Spawn(string aPath, Vector3 aPosition)
    {
        GameObject spawned = Loader.LoadGameObject(aPath);
        spawned.transform.position = aPosition;
        return spawned;
    }

    /// <summary>
    /// A bare collider with no renderer or rigidbody on the given layer; the tests use layer 4 as
    /// water, layer 0 for walls and ground, and layer 9 as the player's layer.
    /// </summary>
    static GameObject Box(string aName, int aLayer, Vector3 aPosition, Vector3 aSize)
    {
        GameObject box = new GameObject(aName);
        box.layer = aLayer;
        box.transform.position = aPosition;
        box.AddComponent<BoxCollider>().size = aSize;
        return box;
    }

    /// <summary>
    /// The contact point is the other object's position and the normal is whatever the caller
    /// passes, so a test controls the hit direction directly.
    /// </summary>
    static Collision Hit(Component aCollider, Vector3 aNormal)
    {
        return new Collision(aCollider.GetComponent<Collider>(), aCollider.transform.position, aNormal);
    }

    /// <summary>
    /// The true argument also counts inactive children; the match is on the exact name, so "X" and
    /// "X(Clone)" are different effects.
    /// </summary>
    static int Effect(string aName)
    {
        return Effects.parentObject.GetComponentsInChildren<Transform>(true).Count(t => t.name == aName);
    }

    /// <summary>
    /// First throws if no achievement has that name, which fails the test rather than reading zero.
    /// </summary>
    static int Count(string anAchievement)
    {
        return User.achievementData.achievements.First(a => a.name == anAchievement).count;
    }

    /// <summary>
    /// One step is treated as 1/60 s: Wait(0.1f) runs 6 steps, Wait(1.3f) runs 78 and Wait(0.05f)
    /// runs 3.
    /// </summary>
    static void Wait(float aSeconds)
    {
        for (int i = 0; i < System.Math.Round(aSeconds * 60f); i++) Engine.Step();
    }

    /// <summary>
    /// Allows 0.05 either way, for positions eased over frames or summed from per-step movement.
    /// </summary>
    static void Near(float anExpected, float anActual)
    {
        Assert.InRange(anActual, anExpected - 0.05f, anExpected + 0.05f);
    }

    /// <summary>
    /// Owner and damage are overridden after loading. The loop stops early once the bullet is
    /// destroyed, because a destroyed Unity object compares equal to null; 60 steps give one
    /// second, 20 units at the bullet speed seen later.
    /// </summary>
    static void Shoot(Vector3 aFrom, PlayerScript anOwner, int aDamage)
    {
        ProjectileScript bullet = Spawn("Projectiles/EnemyBullet_Prefab", aFrom).GetComponent<ProjectileScript>();
        bullet.owner = anOwner;
        bullet.damage = aDamage;
        for (int i = 0; i < 60 && bullet != null; i++) Engine.Step();
    }

    [Fact]
    public void CamerasRegisterFollowWithinTheClampShakeWidenOnATallScreenAndReset()
    {
        // The rest of each test runs only when Isolated.Run returns false.
        if (Isolated.Run(this)) return;

        TestGame.Start();
        CameraScript first = Cameras.Create();
        CameraScript second = Cameras.Create();
        // The first camera created becomes the current one, allCameras keeps creation order, and
        // both stay disabled until Cameras.Enable.
        Assert.Same(first, Cameras.currentCameraScript);
        Assert.Equal(new[] { first, second }, Cameras.allCameras);
        Assert.False(first.enabled || second.enabled);
        Cameras.Enable();
        Assert.True(first.enabled);

        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(30f, 3f, 50f);
        Cameras.SetTarget(target);
        // x clamped to 12 and set 2 aside, y flattened, z the target's plus 10.
        Assert.Equal(new Vector3(14f, 0f, 60f), first.cameraTarget.transform.position);
        // The x is eased, so ten seconds let it settle near -20, while z follows exactly at the
        // target's z plus 10, that is 80.
        target.transform.position = new Vector3(-25f, 3f, 70f);
        Wait(10f);
        Near(-20f, first.cameraTarget.transform.position.x);
        Assert.Equal(80f, first.cameraTarget.transform.position.z);
        // The camera sits at its offset inside the rig object that does the following.
        Assert.Equal(first.offset, first.transform.localPosition);

        // A shake of 1 moves the camera more than 0.05 off its offset within 18 steps and puts it
        // exactly back on the offset by the next one.
        Cameras.AddShake(1f);
        float shaken = 0f;
        for (int i = 0; i < 18; i++)
        {
            Engine.Step();
            shaken = Mathf.Max(shaken, (first.transform.localPosition - first.offset).magnitude);
        }
        Assert.True(shaken > 0.05f);
        Engine.Step();
        Assert.Equal(first.offset, first.transform.localPosition);
        // With screen shake turned off in the settings, AddShake leaves the camera on its offset.
        Settings.video.screenShake = false;
        Cameras.AddShake(1f);
        Engine.Step();
        Assert.Equal(first.offset, first.transform.localPosition);

        Camera lens = first.GetComponent<Camera>();
        // 60 degrees on the default screen; a 600x1000 portrait screen raises the target to 70,
        // reached gradually: about 60.7 after one step and exactly 70 after another half second.
        Assert.Equal(60f, lens.fieldOfView);
        Screen.width = 600;
        Screen.height = 1000;
        Engine.Step();
        Near(60.7f, lens.fieldOfView);
        Wait(0.5f);
        Assert.Equal(70f, lens.fieldOfView);

        // Once disabled, the rig stops following, so moving the target to the origin leaves it
        // where it was.
        Cameras.Disable();
        Vector3 rest = first.cameraTarget.transform.position;
        target.transform.position = Vector3.zero;
        Engine.Step();
        Assert.Equal(rest, first.cameraTarget.transform.position);

        GameObject rig = first.cameraTarget;
        // Reset empties the list at once, but the cameras and rig compare null only after the next
        // step.
        Cameras.Reset();
        Assert.Empty(Cameras.allCameras);
        Engine.Step();
        Assert.True(first == null && second == null && rig == null);
    }

    [Fact]
    public void ProjectileHitsFlashAnEnemyAndTheLastLifeKillsItWithItsRewards()
    {
        if (Isolated.Run(this)) return;

        PlayerScript player = Arena();
        // Input is off from here, so the hit and kill results below come only from the shots.
        Players.AllowInput(false);
        GameObject turret = Spawn("Enemies/EnemyTurret_Prefab", new Vector3(0f, 0f, 10f));
        // One step lets the turret register and set up its model before it is hit.
        Engine.Step();
        EnemyScript enemy = turret.GetComponent<EnemyScript>();
        MeshRenderer model = turret.GetComponentInChildren<MeshRenderer>();

        // The bullet flies from z 5 toward the turret at z 10. One damage leaves 2 lives, and the
        // later 2 damage kills it, so it starts with 3. The hit swaps in hitMaterial until it is
        // restored within 0.1 s (6 steps), and a hit that does not kill scores nothing.
        Shoot(new Vector3(0f, 0.5f, 5f), player, 1);
        Assert.Equal(2, enemy.lives);
        Assert.Same(enemy.hitMaterial, model.sharedMaterial);
        Assert.Equal(1, Effect("BulletImpact_PS(Clone)"));
        Wait(0.1f);
        Assert.Equal("Default_Material", model.sharedMaterial.name);
        Assert.Equal(0, player.score);

        // The kill gives 10 score, one kill and one "Killer" count, and a death effect under the
        // effects parent at the turret's position that removes itself when its particles finish.
        // It also sets a (1, 0, 1) camera shake and drops a pickup at the turret's position; one
        // step later a single Fighter soldier exists.
        Shoot(new Vector3(0f, 0.5f, 5f), player, 2);
        Assert.True(turret == null);
        Assert.Empty(Enemies.allEnemies);
        Assert.Equal(10, player.score);
        Assert.Equal(1, player.enemiesKilled);
        Assert.Equal(1, Count("Killer"));
        Assert.Same(Effects.parentObject.transform, enemy.deathEffect.transform.parent);
        Assert.Equal(new Vector3(0f, 0f, 10f), enemy.deathEffect.transform.position);
        Assert.NotNull(enemy.deathEffect.GetComponent<DestroyOnParticlesDone>());
        Assert.Equal(new Vector3(1f, 0f, 1f), Cameras.currentCameraScript.shakeOffset);
        Assert.Equal(new Vector3(0f, 0f, 10f), PickUps.parentObject.transform.GetChild(0).position);
        Engine.Step();
        Assert.Equal(Soldiers.Types.Fighter, Assert.Single(Soldiers.allSoldiers).type);

        // Two killing hits in one frame: one death, one reward.
        EnemyScript second = Spawn("Enemies/EnemyTurret_Prefab", new Vector3(5f, 0f, 10f)).GetComponent<EnemyScript>();
        Engine.Step();
        // Three damage kills a fresh turret; the second call on the dead turret adds no score (10
        // to 20 once) and no second pickup (1 to 2).
        second.Damage(player, 3);
        second.Damage(player, 3);
        Assert.Equal(20, player.score);
        Assert.Equal(2, PickUps.parentObject.transform.childCount);
    }

    [Fact]
    public void TanksDriveAndFireTurretsFireAndEnemiesLeftBehindOrSunkAreRemoved()
    {
        if (Isolated.Run(this)) return;

        PlayerScript player = Arena();
        Players.AllowInput(false);
        EnemyScript tank = Spawn("Enemies/EnemyTank_Prefab", new Vector3(10f, 0f, 5f)).GetComponent<EnemyScript>();
        EnemyScript turret = Spawn("Enemies/EnemyTurret_Prefab", new Vector3(-10f, 0f, 5f)).GetComponent<EnemyScript>();
        GameObject behind = Spawn("Enemies/EnemyTurret_Prefab", new Vector3(0f, 0f, -16f));
        Engine.Step();
        // 16 behind the player: removed without a pickup or a soldier.
        Assert.True(behind == null);
        Assert.Equal(0, PickUps.parentObject.transform.childCount);
        Assert.Null(GameObject.Find("SoldierFighter_Prefab"));
        Assert.Equal(new[] { tank, turret }, Enemies.allEnemies);
        // From (8, 0, 0) the tank at (10, 0, 5) is about 5.4 away and the turret at (-10, 0, 5)
        // about 18.7, and the reverse holds from (-8, 0, 0).
        Assert.Same(tank, Enemies.GetClosest(new Vector3(8f, 0f, 0f)));
        Assert.Same(turret, Enemies.GetClosest(new Vector3(-8f, 0f, 0f)));

        // Both fire one rateOfFire (1.5 s) after they start; the tank drives 5 units a second.
        Wait(1.3f);
        // 78 steps in, nothing has fired; by 102 steps both have.
        Assert.Empty(Projectiles.allProjectiles);
        Wait(0.4f);
        Assert.Equal(2, Projectiles.allProjectiles.Count);
        // The one step after spawning plus 78 and 24 waited gives 103 steps of driving at 5 units
        // a second: 5 + 8.58, about z 13.58.
        Near(5f + 5f * 103f / 60f, tank.transform.position.z);

        // The water box spans y -1 to 0, and the tank spawned inside it is dropped from the enemy
        // list on its first step with one small splash and no score.
        Box("Water", 4, new Vector3(30f, -0.5f, 5f), new Vector3(10f, 1f, 10f));
        EnemyScript sunk = Spawn("Enemies/EnemyTank_Prefab", new Vector3(30f, -0.5f, 5f)).GetComponent<EnemyScript>();
        Engine.Step();
        Assert.DoesNotContain(sunk, Enemies.allEnemies);
        Assert.Equal(1, Effect("WaterSplashSmall_PS"));
        Assert.Equal(0, player.score);
    }

    [Fact]
    public void HelicopterAscendsIdlesDescendsAndAttacksWithItsVolley()
    {
        if (Isolated.Run(this)) return;

        Arena();
        Players.AllowInput(false);
        EnemyHelicopterScript helicopter = Spawn("Enemies/EnemyHelicopter_Prefab", new Vector3(10f, 0f, 5f)).GetComponent<EnemyHelicopterScript>();
        helicopter.activeRangeZ = 100f;
        List<EnemyHelicopterScript.States> states = new List<EnemyHelicopterScript.States>();
        List<float> heights = new List<float>();
        HashSet<ProjectileScript> fired = new HashSet<ProjectileScript>();
        // Records the state and height only on frames where the state changes, stopping after five
        // states or 900 steps (15 s). The set keeps each projectile once, however many frames it
        // lives.
        for (int i = 0; i < 900 && states.Count < 5; i++)
        {
            Engine.Step();
            if (states.Count == 0 || states.Last() != helicopter.state)
            {
                states.Add(helicopter.state);
                heights.Add(helicopter.transform.position.y);
            }
            fired.UnionWith(Projectiles.allProjectiles);
        }

        Assert.Equal(new[] { EnemyHelicopterScript.States.Ascend, EnemyHelicopterScript.States.Idle,
            EnemyHelicopterScript.States.Descend, EnemyHelicopterScript.States.Attack, EnemyHelicopterScript.States.Ascend }, states);
        // The height on the first Idle frame is exactly maxHeight and on the first Attack frame
        // exactly minHeight; the whole run sees three distinct shots.
        Assert.Equal(helicopter.maxHeight, heights[1]);
        Assert.Equal(helicopter.minHeight, heights[3]);
        Assert.Equal(3, fired.Count);
    }

    [Fact]
    public void FighterTurnsFiresAndMovesInRangeIdlesOutOfRangeAndIsRunOver()
    {
        if (Isolated.Run(this)) return;

        PlayerScript player = Arena();
        Players.AllowInput(false);
        // Extra lives give room for the drop in lives checked below.
        player.lives = 10;
        FighterScript fighter = Spawn("Soldiers/SoldierFighter_Prefab", new Vector3(5f, 0f, 10f)).GetComponent<FighterScript>();
        // After 3 steps the fighter is in Move and faces the player on the flat plane, its facing
        // and the direction with y zeroed more than 0.99 aligned.
        Wait(0.05f);
        Assert.Equal(SoldierScript.States.Move, fighter.state);
        Vector3 toPlayer = (player.transform.position - fighter.transform.position).SetY(0f).normalized;
        Assert.True(Vector3.Dot(fighter.transform.forward, toPlayer) > 0.99f);
        float z = fighter.transform.position.z;
        // 72 steps move it 3.6 along z, 3 units a second, and its shots have cost the player
        // lives.
        Wait(1.2f);
        Near(z + 3.6f, fighter.transform.position.z);
        Assert.True(player.lives < 10);

        // At z 40 it is out of range: it goes Idle within 3 steps and its z stays fixed for the
        // next 12.
        fighter.transform.position = new Vector3(5f, 0f, 40f);
        Wait(0.05f);
        Assert.Equal(SoldierScript.States.Idle, fighter.state);
        z = fighter.transform.position.z;
        Wait(0.2f);
        Assert.Equal(z, fighter.transform.position.z);

        Players.AllowInput(true);
        Engine.Step();
        Players.AllowInput(false);
        // A run-over by the player kills it at once, scores 10, counts "HitNRun" and flings it
        // upward; 3.1 s (186 steps) later it is destroyed and gone from allSoldiers.
        fighter.gameObject.SendMessage("OnCollisionEnter", Hit(player, Vector3.forward));
        Assert.Equal(SoldierScript.States.Dead, fighter.state);
        Assert.Equal(10, player.score);
        Assert.Equal(1, Count("HitNRun"));
        Assert.True(fighter.GetComponent<Rigidbody>().velocity.y > 0f);
        Wait(3.1f);
        Assert.True(fighter == null);
        Assert.Empty(Soldiers.allSoldiers);
    }

    [Fact]
    public void ARunOverFighterHoldsItsFire()
    {
        if (Isolated.Run(this)) return;

        PlayerScript player = Arena();
        player.lives = 10;
        FighterScript fighter = Spawn("Soldiers/SoldierFighter_Prefab", new Vector3(5f, 0f, 10f)).GetComponent<FighterScript>();
        Engine.Step();
        // The fighter is run over on its second frame, and no projectile appears in the following
        // second, so a dead fighter never fires.
        fighter.gameObject.SendMessage("OnCollisionEnter", Hit(player, Vector3.forward));
        Wait(1f);
        Assert.Empty(Projectiles.allProjectiles);
    }

    [Fact]
    public void BomberWalksChargesAndExplodesOrFloatsOnWater()
    {
        if (Isolated.Run(this)) return;

        Arena();
        Players.AllowInput(false);
        BomberScript bomber = Spawn("Soldiers/SoldierBomber_Prefab", new Vector3(0f, 0f, 10f)).GetComponent<BomberScript>();
        // Facing +x, it walks along x at 3 units a second: about 4.2 after 1.4 s. It is attacking
        // by 1.7 s and has exploded by 2.8 s, leaving one explosion and the health pickup assigned
        // here.
        bomber.transform.rotation = Quaternion.LookRotation(Vector3.right);
        bomber.pickUp = Resources.Load<GameObject>("PickUps/PickUpHealth_Prefab");
        Box("Water", 4, new Vector3(20f, -0.5f, 10f), new Vector3(10f, 1f, 10f));
        // Spawned inside the water box, this bomber floats at y -0.5, the box centre, instead of
        // walking.
        BomberScript floater = Spawn("Soldiers/SoldierBomber_Prefab", new Vector3(20f, -0.1f, 10f)).GetComponent<BomberScript>();

        Wait(1.4f);
        Assert.Equal(BomberScript.SubStates.Walking, bomber.subState);
        Near(3f * 1.4f, bomber.transform.position.x);
        Wait(0.3f);
        Assert.Equal(BomberScript.SubStates.Attacking, bomber.subState);
        Wait(1.1f);
        Assert.True(bomber == null);
        Assert.Equal(1, Effect("Explosion_PS(Clone)"));
        Assert.Equal(1, PickUps.parentObject.transform.childCount);

        Assert.Equal(BomberScript.SubStates.Floating, floater.subState);
        Near(-0.5f, floater.transform.position.y);
        // A kill with no owner still removes it from allSoldiers at once; the object is gone after
        // one step.
        floater.Damage(null, 3);
        Assert.Empty(Soldiers.allSoldiers);
        Engine.Step();
        Assert.True(floater == null);
    }

    [Fact]
    public void CiviliansPanicBounceFloatAreRunOverDamagedAndRemoved()
    {
        if (Isolated.Run(this)) return;

        PlayerScript player = Arena();
        CivilianScript runner = Spawn("Civilians/Civilian_Prefab", new Vector3(5f, 0f, 10f)).GetComponent<CivilianScript>();
        runner.transform.rotation = Quaternion.LookRotation(Vector3.right);
        Box("Water", 4, new Vector3(20f, -0.5f, 10f), new Vector3(10f, 1f, 10f));
        CivilianScript swimmer = Spawn("Civilians/Civilian_Prefab", new Vector3(20f, -0.1f, 10f)).GetComponent<CivilianScript>();
        GameObject left = Spawn("Civilians/Civilian_Prefab", new Vector3(-5f, 0f, -16f));
        // On the first step the runner panics, and the civilian 16 behind the player is removed
        // with no blood effect.
        Engine.Step();
        Assert.Equal(CivilianScript.States.Panic, runner.state);
        Assert.True(left == null);
        Assert.Equal(0, Effect("BloodBurst_PS"));

        // In 0.5 s it runs along +x, keeping z at 10.
        Wait(0.5f);
        Assert.True(runner.transform.position.x > 5f);
        Near(10f, runner.transform.position.z);
        // A wall hit with a -x normal turns it around, so its x falls afterwards.
        runner.gameObject.SendMessage("OnCollisionEnter", Hit(Box("Wall", 0, Vector3.zero, Vector3.one).transform, Vector3.left));
        float x = runner.transform.position.x;
        Wait(0.2f);
        Assert.True(runner.transform.position.x < x);
        Assert.Equal(CivilianScript.States.Floating, swimmer.state);
        Near(-0.5f, swimmer.transform.position.y);

        // A run-over from the player kills it at once: "RoadRage" counts, it is flung up, and one
        // run-over blood effect appears.
        runner.gameObject.SendMessage("OnCollisionEnter", Hit(player, Vector3.right));
        Assert.Equal(CivilianScript.States.Dead, runner.state);
        Assert.Equal(1, Count("RoadRage"));
        Assert.True(runner.GetComponent<Rigidbody>().velocity.y > 0f);
        Assert.Equal(1, Effect("BloodRunOver_PS"));

        // Damage removes the swimmer from the list at once with a blood burst, while the dead
        // runner stays listed until Civilians.Reset; the objects compare null only after a step.
        swimmer.Damage(player, 3);
        Assert.Equal(new[] { runner }, Civilians.allCivilians);
        Assert.Equal(1, Effect("BloodBurst_PS"));
        Civilians.Reset();
        Assert.Empty(Civilians.allCivilians);
        Engine.Step();
        Assert.True(runner == null && swimmer == null);

        // Struck by an object on the player's layer that is no player, and removed while dead.
        CivilianScript struck = Spawn("Civilians/Civilian_Prefab", new Vector3(-5f, 0f, 20f)).GetComponent<CivilianScript>();
        Engine.Step();
        // The dead civilian is still destroyed and unlisted after 3.1 s.
        struck.gameObject.SendMessage("OnCollisionEnter", Hit(Box("Stray", 9, Vector3.zero, Vector3.one).transform, Vector3.left));
        Assert.Equal(CivilianScript.States.Dead, struck.state);
        Wait(3.1f);
        Assert.True(struck == null);
        Assert.Empty(Civilians.allCivilians);
    }

    [Fact]
    public void AnAnimalRunOverIsFlungBumpsWhileFastAndBurstsWhenSlow()
    {
        if (Isolated.Run(this)) return;

        PlayerScript player = Arena();
        GameObject camel = Spawn("Destructibles/Camel_Prefab", new Vector3(3f, 0f, 5f));
        Engine.Step();
        Rigidbody body = camel.GetComponent<Rigidbody>();

        // Hit by the player with a +x normal, the camel is flung up and along +x, with one
        // run-over blood effect.
        camel.SendMessage("OnCollisionEnter", Hit(player, Vector3.right));
        Assert.True(body.velocity.y > 0f && body.velocity.x > 0f);
        Assert.Equal(1, Effect("BloodRunOver_PS"));

        Collision landing = Hit(Box("Ground", 0, new Vector3(0f, -0.5f, 0f), new Vector3(40f, 1f, 40f)).transform, Vector3.up);
        // Landing while still moving only adds a bump effect and keeps it registered; the same
        // landing at zero velocity bursts it, unlisting it at once with burst and destruction
        // effects. The object is gone after a step.
        camel.SendMessage("OnCollisionEnter", landing);
        Assert.Equal(1, Effect("BloodBump_PS"));
        Assert.Single(Destructibles.allDestructibles);
        body.velocity = Vector3.zero;
        camel.SendMessage("OnCollisionEnter", landing);
        Assert.Empty(Destructibles.allDestructibles);
        Assert.Equal(1, Effect("BloodBurst_PS"));
        Assert.Equal(1, Effect("Destruction_PS"));
        Engine.Step();
        Assert.True(camel == null);
    }

    [Fact]
    public void ProjectilesFlyHitExpireDetachTheirTrailAndReset()
    {
        if (Isolated.Run(this)) return;

        TestGame.Start();
        // The wall at z 3 stands in the path of the bullet at x 0, while the one at x 10 has a
        // clear path.
        Box("Wall", 0, new Vector3(0f, 0.5f, 3f), Vector3.one);
        GameObject hitter = Spawn("Projectiles/EnemyBullet_Prefab", new Vector3(0f, 0.5f, 0f));
        GameObject traced = Spawn("Projectiles/EnemyBullet_Prefab", new Vector3(10f, 0.5f, 0f));
        GameObject trail = traced.GetComponent<ProjectileScript>().trail;
        ParticleSystem trailSystem = trail.GetComponent<ParticleSystem>();
        Assert.Same(traced.transform, trail.transform.parent);
        // The trail starts as a child of its bullet with emission off. After one step emission is
        // on and both bullets have moved 20/60, that is 20 units a second.
        Assert.False(trailSystem.emission.enabled);

        Engine.Step();
        Near(20f / 60f, traced.transform.position.z);
        Near(20f / 60f, hitter.transform.position.z);
        Assert.True(trailSystem.emission.enabled);
        // Within 12 steps the first bullet reaches the wall and is destroyed, leaving one impact
        // and one explosion.
        Wait(0.2f);
        Assert.True(hitter == null);
        Assert.Equal(1, Effect("BulletImpact_PS(Clone)"));
        Assert.Equal(1, Effect("Explosion_PS(Clone)"));

        // The traced bullet expires near z 40, two seconds of flight; Last skips the earlier
        // explosion. Its trail is detached with emission off and removed within half a second.
        for (int i = 0; i < 200 && traced != null; i++) Engine.Step();
        Assert.InRange(Effects.parentObject.GetComponentsInChildren<Transform>().Last(t => t.name == "Explosion_PS(Clone)").position.z, 39.6f, 40.4f);
        Assert.Null(trail.transform.parent);
        Assert.False(trailSystem.emission.enabled);
        Wait(0.5f);
        Assert.True(trail == null);
        Assert.Empty(Projectiles.allProjectiles);

        // A civilian and a camel hit by a shot.
        Spawn("Civilians/Civilian_Prefab", new Vector3(20f, 0f, 8f));
        GameObject camel = Spawn("Destructibles/Camel_Prefab", new Vector3(30f, 0f, 8f));
        // Shots with no owner still hurt: 3 damage removes the civilian with a blood burst, and 1
        // damage destroys the camel with a destruction effect.
        Shoot(new Vector3(20f, 0.5f, 5f), null, 3);
        Shoot(new Vector3(30f, 0.5f, 5f), null, 1);
        Assert.Empty(Civilians.allCivilians);
        Assert.Equal(1, Effect("BloodBurst_PS"));
        Assert.Empty(Destructibles.allDestructibles);
        Assert.True(camel == null);
        Assert.Equal(1, Effect("Destruction_PS"));

        GameObject last = Spawn("Projectiles/EnemyBullet_Prefab", Vector3.zero);
        // Reset unlists the bullet at once; the object is gone after a step.
        Projectiles.Reset();
        Assert.Empty(Projectiles.allProjectiles);
        Engine.Step();
        Assert.True(last == null);
    }

    [Fact]
    public void EffectsGoWhenDoneTheDestructionEmitsAtTheBottomAndResetKeepsTheParent()
    {
        if (Isolated.Run(this)) return;

        TestGame.Start();
        // By default an effect removes itself when done, and passing false keeps it.
        GameObject done = Effects.Create("Effects/Misc/BloodBurst_PS", Vector3.zero);
        GameObject kept = Effects.Create("Effects/Misc/BloodBurst_PS", Vector3.zero, false);
        GameObject crate = Spawn("Effects/Misc/Gib_Prefab", new Vector3(0f, 1f, 0f));
        crate.transform.localScale = Vector3.one * 2f;

        // The crate sits at y 1 with scale 2, so its bottom is at y 0, where the destruction is
        // placed under the effects parent.
        GameObject destruction = Effects.AddDestruction(crate);
        Near(0f, destruction.transform.position.y);
        ParticleSystem[] systems = destruction.GetComponentsInChildren<ParticleSystem>();
        Assert.Equal(3, systems.Length);
        // A 2x2x2 box: its diagonal of 3.46 rounds to 3, so 6 particles each.
        Assert.All(systems, s => Assert.Equal(6, s.particleCount));
        Assert.Same(Effects.parentObject.transform, destruction.transform.parent);

        // Two seconds remove the self-removing effects and leave the kept one.
        Wait(2f);
        Assert.True(done == null && destruction == null);
        Assert.True(kept != null);

        // A DestroyEffect on an object that holds its own system hands it over once.
        GameObject held = Effects.Create("Effects/Misc/BloodBurst_PS", Vector3.zero, false);
        // With time 0 and two steps, the effect still ends up with a single
        // DestroyOnParticlesDone.
        held.AddComponent<DestroyEffect>().time = 0f;
        Engine.Step();
        Engine.Step();
        Assert.Single(held.GetComponentsInChildren<DestroyOnParticlesDone>());
        // Reset removes kept effects after a step but leaves the parent, which also survives
        // loading the level scene.
        Effects.Reset();
        Engine.Step();
        Assert.True(kept == null);
        Assert.True(Effects.parentObject != null);

        // Another scene loaded keeps the parent.
        Scene.Load(GameStateData.Scenes.Level);
        Engine.Step();
        Assert.True(Effects.parentObject != null);
    }

    [Fact]
    public void ParticleHelpersHoldTheMuzzleFlashEmissionAndLetTheExplosionIgnoreTheTimeScale()
    {
        if (Isolated.Run(this)) return;

        TestGame.Start();
        EnemyTurretScript turret = Spawn("Enemies/EnemyTurret_Prefab", Vector3.zero).GetComponent<EnemyTurretScript>();
        // The muzzle flash has emission off on the first step and on the next, and by then it
        // carries no ParticlesHoldEmission.
        Engine.Step();
        ParticleSystem flash = turret.muzzleFlash.GetComponent<ParticleSystem>();
        Assert.False(flash.emission.enabled);
        Engine.Step();
        Assert.True(flash.emission.enabled);
        Assert.True(flash.GetComponent<ParticlesHoldEmission>() == null);

        // At time scale 0 the blood burst emits nothing in 0.3 s, while the explosion emits. The
        // explosion parented under it has the same particle count, and the outer one is removed
        // within 2 s while time is stopped.
        Time.timeScale = 0f;
        ParticleSystem still = Effects.Create("Effects/Misc/BloodBurst_PS", Vector3.zero).GetComponent<ParticleSystem>();
        ParticleSystem free = Effects.Create("Effects/Misc/Explosion_PS", Vector3.zero).GetComponent<ParticleSystem>();
        ParticleSystem nested = Effects.Create("Effects/Misc/Explosion_PS", Vector3.zero).GetComponent<ParticleSystem>();
        nested.transform.parent = free.transform;
        Wait(0.3f);
        Assert.Equal(0, still.particleCount);
        Assert.True(free.particleCount > 0);
        Assert.Equal(free.particleCount, nested.particleCount);
        Wait(2f);
        Assert.True(free == null);
    }

    [Fact]
    public void BlastEasesOutTheBombersGibsADroppedPickUpFloatsAndSettlesAndTheRotorTurnsUntilTimeStops()
    {
        if (Isolated.Run(this)) return;

        Arena();
        Players.AllowInput(false);
        BomberScript bomber = Spawn("Soldiers/SoldierBomber_Prefab", new Vector3(0f, 0f, 10f)).GetComponent<BomberScript>();
        Engine.Step();
        // Killing the bomber with no owner throws a gib under the effects parent.
        bomber.Damage(null, 3);
        Transform gib = Effects.parentObject.transform.Cast<Transform>().First(t => t.name == "Gib_Prefab");
        Transform rotor = Spawn("Enemies/EnemyHelicopter_Prefab", new Vector3(10f, 0f, 5f)).transform.Find("Rotor");
        Transform pickUp = PickUps.Create(new Vector3(0f, 0f, 20f), Resources.Load<GameObject>("PickUps/PickUpHealth_Prefab")).transform;

        // Over 6 steps the dropped pickup rises above 0.3.
        float highest = 0f;
        for (int i = 0; i < 6; i++)
        {
            Engine.Step();
            highest = Mathf.Max(highest, pickUp.position.y);
        }
        // The gib travels from z 10 to 20: after 0.1 s it is at 10 + 10·sin(π/4), about 17.07, and
        // at 20 with y 1 after another 0.2 s, which fits z = 10 + 10·sin(π/2·t/0.2).
        Near(10f + 10f * Mathf.Sin(Mathf.PI * 0.25f), gib.position.z);
        Assert.True(highest > 0.3f);
        Wait(0.2f);
        Near(20f, gib.position.z);
        Near(1f, gib.position.y);

        Wait(0.4f);
        // After these frames the rotor is at 35 degrees about y, and with time stopped it stays
        // there for half a second.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 35f, 0f), rotor.localRotation) < 0.5f);
        Time.timeScale = 0f;
        Wait(0.5f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 35f, 0f), rotor.localRotation) < 0.5f);

        Time.timeScale = 1f;
        // 2.5 s later the pickup has settled, its floater's yDiff is 0 and its y is 0, and the gib
        // is gone.
        Wait(2.5f);
        Assert.Equal(0f, pickUp.GetComponent<Floater>().yDiff);
        Near(0f, pickUp.position.y);
        Assert.True(gib == null);
    }

    [Fact]
    public void GridifySnapsTheBuiltPalmsOverTheRoadAndTheTankBodyTurnsWithoutItsTurret()
    {
        if (Isolated.Run(this)) return;

        TestGame.Start();
        TestGame.Play();
        // After TestGame.Play builds the mission, its three Gridify palms sit at x -14 at these z
        // values.
        Vector3[] palms = Mission.parentObject.GetComponentsInChildren<Gridify>().Select(g => g.transform.position).ToArray();
        Assert.Equal(new[] { new Vector3(-14f, 0f, -54f), new Vector3(-14f, 0f, 258f), new Vector3(-14f, 0f, 386f) }, palms);
        // This palm keeps its spawned position exactly, while the one over the bare box moves from
        // (61.3, 1.1) to (62, 2) in x and z, keeping y 2.
        GameObject offRoad = Spawn("Foliage/FoliagePalm_Prefab", new Vector3(25.3f, 2f, 9.1f));
        Box("Bare", 0, new Vector3(60f, -0.5f, 0f), new Vector3(10f, 1f, 10f));
        GameObject overBare = Spawn("Foliage/FoliagePalm_Prefab", new Vector3(61.3f, 2f, 1.1f));

        // A tank above the ground does not tip its body on its first frame.
        EnemyTankScript tank = Spawn("Enemies/EnemyTank_Prefab", new Vector3(0f, 1f, 5f)).GetComponent<EnemyTankScript>();
        // On its first frame the tank, spawned 1 above the ground, keeps its body level. A second
        // later the body faces +x while spawnLocation still faces -z.
        tank.direction = EnemyTankScript.Directions.LeftRight;
        Transform body = tank.transform.Find("Body");
        Transform spawn = tank.spawnLocation.transform;
        Engine.Step();
        Near(0f, body.forward.y);
        Wait(1f);
        Assert.Equal(new Vector3(25.3f, 2f, 9.1f), offRoad.transform.position);
        Assert.Equal(new Vector3(62f, 2f, 2f), overBare.transform.position);
        Assert.True(Vector3.Dot(body.forward, Vector3.right) > 0.99f);
        Assert.True(Vector3.Dot(spawn.forward, Vector3.back) > 0.999f);
    }
}

/*
 * Checks building, playing, retrying and resetting the start level's first mission, each test in a
 * fresh load context started on a new profile. The helpers read scene state: sorted child names,
 * one achievement's count, how many items each manager holds, and elapsed time turned into engine
 * steps. TestGame.Start has to come before the level and mission calls, and TestGame.Play before a
 * mission can be driven.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 8 (build a mission) and 9 (play a mission), on the start level's first mission.
/// </summary>
public class MissionTests
{
    static string[] Names(Transform aParent)
    {
        // Sorting makes the comparison independent of the order in which the children were added.
        return aParent.Cast<Transform>().Select(t => t.name).OrderBy(n => n).ToArray();
    }

    static int Count(string anAchievement)
    {
        // First throws when no achievement has that name, so a missing achievement fails the test
        // instead of reading as zero.
        return User.achievementData.achievements.First(a => a.name == anAchievement).count;
    }

    static void Wait(float aSeconds)
    {
        // Rounds to whole frames at 60 per second: 0.5 s gives 30 steps, 0.6 s gives 36 and 1.1 s
        // gives 66.
        for (int i = 0; i < System.Math.Round(aSeconds * 60f); i++) Engine.Step();
    }

    /// <summary>
    /// What each manager holds: entities, players, projectiles, cameras and the parents' children.
    /// </summary>
    static int[] Held()
    {
        return new[] { Enemies.allEnemies.Count, Players.allPlayers.Count, Projectiles.allProjectiles.Count,
            Civilians.allCivilians.Count, Soldiers.allSoldiers.Count, Destructibles.allDestructibles.Count,
            Cameras.allCameras.Count, PickUps.parentObject.transform.childCount,
            Effects.parentObject.transform.childCount, Mission.parentObject.transform.childCount };
    }

    static void AssertRebuilds(System.Action aCall)
    {
        // A different player instance after the call shows the mission was built again rather than
        // kept.
        PlayerScript before = Players.currentPlayer;
        aCall();
        Assert.NotSame(before, Players.currentPlayer);
        Assert.True(Mission.missionBuilt);
        // On a fresh profile every rebuilt player starts with the prefab's lives.
        Assert.Equal(3, Players.currentPlayer.lives);
    }

    [Fact]
    public void BuildPlacesTheBlocksTheirEntitiesTheFinishThePlayerAndTheCamera()
    {
        if (Isolated.Run(this)) return;

        TestGame.Start();
        Level.Initialize();
        Level.currentLevel.missions[0].ambient = "DuskAmbient";

        Mission.Build();

        Assert.Equal("DuskAmbient", Ambient.currentAmbientData.name);
        Transform[] blocks = Mission.parentObject.transform.Cast<Transform>().ToArray();
        // The parent holds one child more than the mission's block list, spaced 128 apart along z:
        // index 0 at 0 and index 3 at 384.
        Assert.Equal(Level.currentLevel.missions[0].blocks.Count + 1, blocks.Length);
        for (int i = 0; i < blocks.Length; i++) Assert.Equal(128f * i, blocks[i].position.z);
        // First block: the turret (z -40) and the pickup (z -20) are dropped.
        Assert.Equal(new[] { "Camel_Prefab", "EnemyTank_Prefab", "FoliagePalm_Prefab", "MiscBillboardF_Prefab" }, Names(blocks[0]));
        Assert.Equal(6, blocks[1].childCount);
        // Last block: the helicopter (z 56) and the pickup (z 36) are dropped; the finish is added.
        Assert.Equal(new[] { "Camel_Prefab", "EnemyTank_Prefab", "Finish_Prefab", "FoliagePalm_Prefab", "SoldierFighter_Prefab" }, Names(blocks[2]));
        Assert.Equal(new[] { "FoliagePalm_Prefab" }, Names(blocks[3]));
        MissionTrigger finish = Assert.Single(Mission.parentObject.GetComponentsInChildren<MissionTrigger>());
        // The finish sits 32 into block index 2, which gives 256 + 32 = 288.
        Assert.Equal(2 * 128f + 32f, finish.transform.position.z);
        Assert.Equal(2, Mission.enemiesBuilt);
        Assert.Same(Players.currentPlayer.gameObject, Cameras.currentCameraScript.target);
        Assert.True(Mission.missionBuilt);
    }

    [Fact]
    public void PlayDrivesForwardAndTheFinishCompletesTheMissionOnce()
    {
        if (Isolated.Run(this)) return;

        TestGame.Start();
        TestGame.Play();
        PlayerScript player = Players.currentPlayer;
        Assert.True(Mission.active && player.allowInput && Cameras.currentCameraScript.enabled);
        float z = player.transform.position.z;
        Wait(0.5f);
        // Thirty steps move the player about 5 along z, which is roughly 10 units per second.
        Assert.InRange(player.transform.position.z, z + 4.9f, z + 5.1f);

        GameObject finish = Mission.parentObject.GetComponentInChildren<MissionTrigger>().gameObject;
        // An enemy collider entering the finish leaves it active and the mission New, so only the
        // player's collider completes it.
        finish.SendMessage("OnTriggerEnter", Enemies.allEnemies[0].GetComponentInChildren<Collider>());
        Assert.True(finish.activeSelf);
        Assert.Equal(Mission.States.New, Mission.currentMissionData.state);

        // One point of damage from three lives produces the 2 lives in progress, and the score of
        // 30 becomes both score and best score.
        player.score = 30;
        player.Damage(null, 1);
        // The profile is deleted here, so finding it again later shows a save after completion.
        File.Delete(TestGame.profile);
        finish.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());

        Assert.False(finish.activeSelf);
        Assert.False(Mission.active || player.allowInput);
        Assert.Equal(Mission.States.Complete, Mission.currentMissionData.state);
        Assert.Equal(1, Count("FirstBlood"));
        Assert.Equal(30, User.progress.score);
        Assert.Equal(30, User.progress.bestScore);
        Assert.Equal(2, User.progress.lives);
        GameObject results = InterfaceScript.instance.Get("ResultsPanel");
        // After 36 steps the profile is written but the results panel is still hidden; it appears
        // within the next 18 steps.
        Wait(0.6f);
        Assert.True(File.Exists(TestGame.profile));
        Assert.False(results.activeSelf);
        Wait(0.3f);
        Assert.True(results.activeSelf);
    }

    [Fact]
    public void RetrySkipsTheBuiltMissionResetEmptiesEveryManagerAndTheOtherCallsRebuild()
    {
        if (Isolated.Run(this)) return;

        TestGame.Start();
        TestGame.Play();
        PlayerScript player = Players.currentPlayer;
        Mission.Retry();
        Assert.Same(player, Players.currentPlayer);

        Mission.Stop();
        Assert.False(Mission.active || player.allowInput);

        // A projectile, a pickup and an effect are added so that no manager is empty before Reset.
        Loader.LoadGameObject("Projectiles/EnemyBullet_Prefab");
        PickUps.Create(Vector3.zero, Resources.Load<GameObject>("PickUps/PickUpHealth_Prefab"));
        Effects.Create("Effects/Misc/Explosion_PS", Vector3.zero);
        Assert.DoesNotContain(0, Held());
        Mission.Reset();
        // One step follows Reset before the counts are read, so removals that only take effect
        // with a frame are counted.
        Engine.Step();
        Assert.All(Held(), held => Assert.Equal(0, held));
        Assert.False(Mission.missionBuilt);

        AssertRebuilds(() => Mission.Retry(false));
        AssertRebuilds(Mission.Next);
        AssertRebuilds(Mission.Previous);
        AssertRebuilds(Mission.missionScript.Retry);
        AssertRebuilds(Mission.missionScript.Quit);
        // After five rebuilds and a step there is one player and the original number of blocks, so
        // earlier builds did not pile up.
        Engine.Step();
        Assert.Single(Players.allPlayers);
        Assert.Equal(Level.currentLevel.missions[0].blocks.Count + 1, Mission.parentObject.transform.childCount);

        Mission.missionScript.Complete();
        Assert.Equal(Mission.States.Complete, Mission.currentMissionData.state);
        // Three points of damage move a Complete mission to Failed.
        Players.currentPlayer.Damage(null, 3);
        Assert.Equal(Mission.States.Failed, Mission.currentMissionData.state);
    }

    [Fact]
    public void FailedShowsGameOverAndTheNextRetryRebuildsWithFreshLives()
    {
        if (Isolated.Run(this)) return;

        TestGame.Start();
        TestGame.Play();
        PlayerScript player = Players.currentPlayer;
        player.score = 40;
        // With one life left in progress, the damage below ends the game: the score goes to zero
        // and ManDown is counted.
        User.progress.lives = 1;
        File.Delete(TestGame.profile);

        player.Damage(null, 3);

        Assert.False(Mission.active);
        Assert.Equal(Mission.States.Failed, Mission.currentMissionData.state);
        Assert.Equal(0, User.progress.score);
        Assert.Equal(1, Count("ManDown"));
        GameObject gameOver = InterfaceScript.instance.Get("GameOverPanel");
        // At 66 steps the profile is saved but the panel is hidden; it shows by step 78.
        Wait(1.1f);
        Assert.True(File.Exists(TestGame.profile));
        Assert.False(gameOver.activeSelf);
        Wait(0.2f);
        Assert.True(gameOver.activeSelf);

        // The same mission is selected, but after a game over it is built again.
        AssertRebuilds(Mission.Retry);
        Assert.Equal(3, Players.currentPlayer.lives);
        Assert.Equal(0, Players.currentPlayer.score);
        // A second Retry, with no game over in between, keeps this player.
        PlayerScript again = Players.currentPlayer;
        Mission.Retry();
        Assert.Same(again, Players.currentPlayer);
    }
}

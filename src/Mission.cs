/*
 * Runs a mission's life cycle: generating MissionData for a level, building the selected mission's
 * blocks, player and camera under a _Mission scene object, and starting, stopping, resetting,
 * completing or failing it. The static constructor finds or creates that object with its
 * MissionScript before any member is used. A usual sequence is Build, then Start to enable input,
 * then Complete or Failed, which call Stop; Retry, Next and Previous run Reset and then Build
 * again. Generation counts bonus and custom missions per AddMissions call and honours one-shot
 * force flags.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

public static class Mission
{
    public enum Settings
    {
        Misc,
        Water,
        City,
        Industrial
    }

    public enum States
    {
        New,
        Failed,
        Complete
    }

    public enum Types
    {
        Random,
        Custom,
        Bonus
    }

    public enum MissionSources
    {
        Random,
        Custom,
        Development
    }

    public static bool active;
    public static bool missionBuilt;
    public static MissionData currentMissionData;
    public static GameObject parentObject;
    public static MissionScript missionScript;

    /// <summary>
    /// Reset at each AddMissions call, so the campaign caps on bonus and custom missions apply per
    /// level's batch of missions.
    /// </summary>
    static float bonusMissionsBuilt;
    static float customMissionsBuilt;
    /// <summary>
    /// Set by Failed and cleared by Retry, which then zeroes score and flags lives for reset; it
    /// also makes Retry rebuild even when the mission is unchanged.
    /// </summary>
    static bool gameOver;

    /// <summary>
    /// One-shot: the matching CanBuild check returns true and clears the flag, ignoring chance and
    /// cap. The bonus check runs first, so with both set forceCustom waits for the next mission.
    /// </summary>
    public static bool forceBonus;
    public static bool forceCustom;

    //Development
    static string missionToLoad = "Industrial";
    static string developmentMission = "DesertRoad1_1";

    //Extras
    public static int enemiesBuilt;

    // Mission source
    static MissionSources missionSource;

    static Mission()
    {
        parentObject = GameObject.Find("_Mission");
        if(parentObject == null)
        {
            parentObject = new GameObject("_Mission");
            parentObject.AddComponent<MissionScript>();
        }
                
        missionScript = parentObject.GetComponent<MissionScript>();
    }

    public static List<MissionData> AddMissions(Level.Worlds aWorld)
    {
        return AddMissions(aWorld, 1);
    }

    public static List<MissionData> AddMissions(Level.Worlds aWorld, int anAmount)
    {
        bonusMissionsBuilt = customMissionsBuilt = 0;

        List<MissionData> missions = new List<MissionData>();
        // Missions are numbered from 1, so an amount of 4 yields Mission 1 to Mission 4.
        for (int i = 1; i <= anAmount; i++)
        {
            missions.Add(Generate(aWorld, i));
        }
        return missions;
    }


    /// <summary>
    /// Bonus wins over custom, and random blocks are the fallback; the block count uses an
    /// inclusive maximum via +1, so 4 and 6 give 4 to 6 blocks. The ambient and number set
    /// afterwards overwrite whatever a loaded asset carried.
    /// </summary>
    public static MissionData Generate(Level.Worlds aWorld, int aNumber)
    {
        MissionData newMissionData = new MissionData();
           
        if (CanBuildBonusMission())
        {
            var index = Random.Range(0, Campaign.dataList.bonusMissions.Count);
            newMissionData = Load(Campaign.dataList.bonusMissions[index], true);
            newMissionData.type = Mission.Types.Bonus;
            bonusMissionsBuilt += 1;
        }
        else if (CanBuildCustomMission())
        {
            var index = Random.Range(0, Campaign.dataList.customMissions.Count);
            newMissionData = Load(Campaign.dataList.customMissions[index], false);
            newMissionData.type = Mission.Types.Custom;
            customMissionsBuilt += 1;
        }
        else
        {
            int amountOfBlocks = Random.Range(Campaign.campaignData.minAmountOfBlocks, Campaign.campaignData.maxAmountOfBlocks + 1);
            newMissionData.blocks = Block.AddBlocks(aWorld, amountOfBlocks);
            newMissionData.name = "Mission " + aNumber;
            newMissionData.type = Types.Random;
        }
        newMissionData.ambientData = Ambient.Load();
        newMissionData.ambient = newMissionData.ambientData.name;
        newMissionData.number = aNumber;
        return newMissionData;
    }

    public static void Build()
    {
        Build(Level.currentLevel);
    }

    public static void Build(LevelData aLevelData)
    {
        // lastSelectedMission is used as a zero-based index into missions.
        Build(aLevelData.missions[aLevelData.lastSelectedMission]);
    }

    /// <summary>
    /// Order matters: enemiesBuilt is zeroed before blocks are built so BlockEntityData counts only
    /// this mission's enemies, and the ambient is set before blocks, whose civilians store
    /// materials in the current ambient. The Custom source swaps currentMissionData for the asset
    /// from Load().
    /// </summary>
    public static void Build(MissionData aMissionData)
    {        
        //------------------------------------------------------------------------------------------
        //  BUILD!
        //------------------------------------------------------------------------------------------
        
        // Store the missionData in our MissionManagers variable.
        currentMissionData = aMissionData;
        missionScript.currentMission = currentMissionData;

        // Reset the built enemies counter
        enemiesBuilt = 0;

        // Load an ambient setting
        Ambient.Set(currentMissionData.ambient);
        
        // Build the blocks
        switch (missionSource)
        {
            case MissionSources.Development:
                GameObject mission = Loader.LoadGameObject("Levels/" + developmentMission);
                mission.transform.parent = parentObject.transform;
                break;
            
            case MissionSources.Random:
                BuildBlocks();
                break;
            
            case MissionSources.Custom:
                currentMissionData = Load();
                BuildBlocks();
                break;
        }
        
        // Build the player
        PlayerScript playerScript = Players.Create(User.details.player);
        CameraScript cameraScript = Cameras.Create(playerScript.gameObject);
        // The camera is created to follow the new player's object and snapped to the given offset
        // at once.
        cameraScript.InstaSet(new Vector3(2, 0, 0));

        missionBuilt = true;
    }


    static bool CanBuildBonusMission()
    {
        if (forceBonus)
        {
            forceBonus = false;
            return true;
        }

        // All three must hold: assets exist, the random roll is under the chance, and fewer than
        // the cap were built in this batch.
        return (Campaign.dataList.bonusMissions.Count > 0) && (Utils.RandomPercentage() < Campaign.campaignData.chanceForBonusMission) && (bonusMissionsBuilt < Campaign.campaignData.maxAmountOfBonusMissions);
    }

    static bool CanBuildCustomMission()
    {
        if (forceCustom)
        {
            forceCustom = false;
            return true;
        }

        return (Campaign.dataList.customMissions.Count > 0) && (Utils.RandomPercentage() < Campaign.campaignData.chanceForCustomMission) && (customMissionsBuilt < Campaign.campaignData.maxAmountOfCustomMissions);
    }

    #region Random Mission (Only one used, for now...)
    
    /// <summary>
    /// Blocks are laid along z, 128 units apart: with three blocks, First sits at 0, Normal at 128,
    /// Last at 256, and a Scenery instance of the last block's data at 384. A single block is
    /// tagged Last, not First, since its index equals Count-1.
    /// </summary>
    static void BuildBlocks()
    {
        Debug.Log("-----------------------------------------------------------");
        Debug.Log("[Mission] We're building mission " + Mission.currentMissionData.number + " of levelData " + Level.currentLevel.number + ".");
        
        // Store a block gameObject
        GameObject blockObject;

        // Check every block in our mission and account for the objects in it
        int counter = 0;

        BlockData.Types type = BlockData.Types.First;

        foreach (BlockData blockData in Mission.currentMissionData.blocks)
        {
            if (counter == (Mission.currentMissionData.blocks.Count - 1))
            {
                type = BlockData.Types.Last;
            }

            blockObject = blockData.Initialize (type);
            
            // Only the first block keeps First; every later block before the last is Normal.
            if(type == BlockData.Types.First)
                type = BlockData.Types.Normal;
            
            blockObject.transform.parent = parentObject.transform;
            blockObject.transform.position += new Vector3(0, 0, 128 * counter); // Move the position of the block according to various things

            counter += 1;
            if(type == BlockData.Types.Last)
            {
                // Scenery is built from the same BlockData as the last block, one slot further
                // along z.
                GameObject scenery = blockData.Initialize(BlockData.Types.Scenery);
                scenery.transform.parent = parentObject.transform;
                scenery.transform.position += new Vector3(0, 0, 128 * counter);
            }
        }
    }
    #endregion


    /// <summary>
    /// Enables player input and cameras; Update loops such as CivilianScript's stay idle until
    /// active is true.
    /// </summary>
    public static void Start()
    {
        Players.AllowInput(true);
        Cameras.Enable();

        active = true;
    }


    public static void Stop()
    {
        Players.AllowInput(false);

        active = false;
    }

    public static void Next()
    {
        Next(Level.currentLevel);
    }

    public static void Next(LevelData aLevelData)
    {
        // Rebuilds whatever Level.currentLevel and its lastSelectedMission point to, so callers
        // change the selection first.
        Reset();
        Build();
    }

    public static void Previous()
    {
        Previous(Level.currentLevel);
    }

    public static void Previous(LevelData aLevelData)
    {
        Reset();
        Build();
    }

    public static void Retry()
    {
        Retry(true);
    }
        
    public static void Retry(bool aCheckForRebuild)
    {
        // Check if we need to rebuild
        if (aCheckForRebuild) // Usefull if ie. a game error occureded and Retry() wasn't called by game over, survive or restart. Checks if the level is already built
        {
            // A reference comparison: with no game over and the selected mission object already
            // current, the built mission is left as is.
            if (!gameOver && Level.currentLevel.missions[Level.currentLevel.lastSelectedMission] == currentMissionData)
            {
                Debug.Log("[Mission] Retry(). <color=red>Retrying the same mission! It was already built so skip it.</color>");
                return;
            }
        }

        if(gameOver)
        {
            // Easy way to restart campaign from new
            gameOver = false;
            User.progress.score = 0;
            User.progress.resetLives = true;
        }

        Reset ();
        Build();
    }


    public static void Reset()
    {
        // Stop runs first so input is off before objects go away; Object.Destroy removes the old
        // children only at the end of the frame, so they still exist during a Build in the same
        // frame.
        Stop();

        ClearParentObject();

        Cameras.Reset();
        Players.Reset();
        Destructibles.Reset();
        Enemies.Reset();
        Projectiles.Reset();
        Effects.Reset();
        PickUps.Reset();
        Civilians.Reset();
        Soldiers.Reset();
        Effects.Reset();

        Utils.ClearSomeMemory();

        missionBuilt = false;
        active = false;
    }

    static void ClearParentObject()
    {
        foreach (Transform child in parentObject.transform)
        {
            if (child == parentObject.transform)
                continue;

            Object.Destroy(child.gameObject);
        }
    }

    public static void Complete()
    {
        // Stop the mission from building anything or the player from moving and set all players to invincible
        Stop();

        Achievements.UpdateAchievement(new [] { "FirstBlood", "FirstBloodPartII", "RamboIII", "BloodyMess" });

        Audio.StopAllMusic();
        Audio.PlaySFX("Interface/Hello");

        // The results screen appears after 0.8 seconds and user data is saved after 0.5 seconds,
        // so the Complete state and lives set below are in place when the save runs.
        InterfaceScript.instance.Invoke("Results", 0.8f);
        Players.StoreScoreToUserDetails(Players.currentPlayer);
        User.progress.lives = Players.currentPlayer.lives;
        
        currentMissionData.state = States.Complete;

        GameScript.instance.Invoke("SaveUserData", 0.5f);

        Utils.ClearSomeMemory();
    }
    

    public static void Failed()
    {
        // Stop the mission from building anything or the player from moving and set all players to invincible
        Stop();
        // Makes the next Retry rebuild and reset score and lives.
        gameOver = true;

        Achievements.UpdateAchievement("ManDown");

        Audio.StopAllMusic();
        Audio.PlaySFX("Effects/Collapse1");
        
        InterfaceScript.instance.Invoke("GameOver", 1.25f);

        // Player's life?
        User.progress.score = 0;
        User.progress.resetLives = true;
        currentMissionData.state = States.Failed;
        
        GameScript.instance.Invoke("SaveUserData", 1f);

        Utils.ClearSomeMemory();
    }


    #region Data Methods
    public static void Save()
    {
    }

    public static MissionData Load()
    {
        // Loads the mission named by missionToLoad from the CustomMissions folder; Build uses this
        // for the Custom source.
        return Load(missionToLoad, false);
    }

    public static MissionData Load(string aMissionToLoad, bool aBonusMission)
    {
        string missionToLoad = aBonusMission ? "BonusMissions/" + aMissionToLoad : "CustomMissions/" + aMissionToLoad;

        TextAsset asset = Resources.Load("Data/Missions/" + missionToLoad) as TextAsset;
        MemoryStream memoryStream = new MemoryStream(asset.bytes);
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        MissionData missionData = (MissionData)binaryFormatter.Deserialize(memoryStream);
        // Every mission loaded from an asset gets a random ambient name, replacing the stored one.
        missionData.ambient = Ambient.RandomAmbient(); // Random ambient for each mission.
        return missionData;
    }
    #endregion
}

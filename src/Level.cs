/*
 * Keeps the current level and manages the player's saved list of levels in User.progress.
 * Initialize reuses the last stored level or generates a first one, and makes sure a _Level scene
 * object carrying LevelScript exists. Next and Previous move User.progress.lastSelectedLevel, a
 * 1-based index into User.progress.levels, and update currentLevel. Generate builds a new
 * LevelData from a bonus or custom asset, the start level, or random missions, appends it to the
 * list and makes it current; Load reads such assets from binary TextAssets under Resources.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

public static class Level
{
    public enum Worlds
    {
        Desert
    }

    public static LevelData currentLevel;
    public static GameObject parentObject;

	public static void Initialize()
	{
        // Check which level we're up to
        int levelNumber = User.progress.levels.Count;

        // If the player completed levels already, retrieve the latest level from the previous campaign
        if ((levelNumber > 0) && (User.progress.levels[levelNumber - 1] != null))
        {
            currentLevel = User.progress.levels[levelNumber - 1];
        }
        // Otherwise make the firsts level of this new campaign
        else
        {
            // Generate also appends the new level to User.progress.levels, so the list holds one
            // entry afterwards.
            currentLevel = Generate();
        }

        // Initialize the parenObject
        parentObject = GameObject.Find("_Level");

        // The GameScript already activated the parentObject. Check if we're in the Play Scene so the level object exists
        if(parentObject == null)
        {
            // Created only when the scene has no _Level object yet.
            parentObject = new GameObject("_Level");
            parentObject.AddComponent<LevelScript> ();
        }

        Debug.Log("[Level] Available...");
	}

    public static LevelData Next()
    {
        return Next(false);
    }

    /// <summary>
    /// lastSelectedLevel n selects levels[n-1]. At the end of the list, aNew generates a level and
    /// sets Mission.forceBonus, which the next mission generation consumes to force a bonus
    /// mission; without aNew the last level stays selected.
    /// </summary>
    public static LevelData Next(bool aNew)
    {
        int levelCount = User.progress.levels.Count;
        if (User.progress.lastSelectedLevel == levelCount)
        {
            if(aNew)
            {
                // Generate a new level
                Mission.forceBonus = true;
                Generate();
                // Generate already made the new level current; this points the selection at the
                // new last entry.
                User.progress.lastSelectedLevel = User.progress.levels.Count;

                Achievements.UpdateAchievement(new [] { "LevelUp", "MakingProgress", "StillGoing", "MeaningOfLife" });
                User.Save();
            }
            else
            {
                currentLevel = User.progress.levels[levelCount - 1];
            }
        }
        else
        {
            // Steps one forward, clamped to the list size: with 5 levels and 2 selected, the
            // selection becomes 3 and levels[2] is returned.
            User.progress.lastSelectedLevel = Mathf.Min(levelCount, User.progress.lastSelectedLevel + 1);
            currentLevel = User.progress.levels[User.progress.lastSelectedLevel - 1];
        }
        return currentLevel;
    }

    public static LevelData Previous()
    {
        int levelCount = User.progress.levels.Count;
        if (User.progress.lastSelectedLevel == 1)
        {
            currentLevel = User.progress.levels[0];
        }
        else
        {
            // Steps one back, never below 1: selection 3 becomes 2 and returns levels[1].
            User.progress.lastSelectedLevel = Mathf.Max(1, User.progress.lastSelectedLevel - 1);
            currentLevel = User.progress.levels[User.progress.lastSelectedLevel - 1];
        }
        return currentLevel;
    }


    /// <summary>
    /// Sources are tried in order: a bonus level roll, a custom level roll, the StartLevel asset
    /// when no levels exist, then a random name with a random mission count; Random.Range excludes
    /// its int maximum, hence the +1, so limits 3 and 9 give 3 to 9 missions.
    /// </summary>
    public static LevelData Generate()
    {
        LevelData newLevel = new LevelData();
        
        // Get previous level or create one if there is no level yet
        LevelData previousLevel;
        int levelCount = User.progress.levels.Count;
        if (levelCount == 0)
        {
            // A blank level has number 0, so the first generated level is numbered 1.
            previousLevel = new LevelData();
        }
        else
        {
            previousLevel = User.progress.levels[levelCount - 1]; // Get latest level from levels list
        }
        
        // Build level data according to custom and bonus rules
        if ((Campaign.dataList.bonusLevels.Count > 0) && (Utils.RandomPercentage() < Campaign.campaignData.chanceForBonusLevel))
        {
            var index = Random.Range(0, Campaign.dataList.bonusLevels.Count);
            newLevel = Load(Campaign.dataList.bonusLevels[index], true);
        }
        else if ((Campaign.dataList.customLevels.Count > 0) && (Utils.RandomPercentage() < Campaign.campaignData.chanceForCustomLevel))
        {
            var index = Random.Range(0, Campaign.dataList.customLevels.Count);
            newLevel = Load(Campaign.dataList.customLevels[index], false);
        }
        else if (levelCount == 0)
        {
            newLevel = Load("StartLevel", false);
        }
        else
        {
            newLevel.name = GenerateLevelName();
            newLevel.missions = Mission.AddMissions(newLevel.world, Random.Range(Campaign.campaignData.minAmountOfMissions, Campaign.campaignData.maxAmountOfMissions + 1));
        }
        
        // Store various data
        newLevel.number = previousLevel.number + 1; // Increase previous level number by "1"
        newLevel.lastSelectedMission = 0;
        
        // Clear all blocks
        if(levelCount > 0)
        {
            // Empties the block lists of the previous level's missions once a new level exists;
            // their other fields stay.
            foreach(MissionData missionData in previousLevel.missions)
            {
                missionData.blocks.Clear();
            }
        }
        
        User.progress.levels.Add(newLevel); // Add level to the end of levels list
        currentLevel = newLevel;
        return newLevel;
    }


    public static string GenerateLevelName()
    {
        string result = string.Empty;
        List<string> random = new List<string>();
        List<string> prefixList = new List<string>();
        List<string> baseList = new List<string>();
        List<string> suffixList = new List<string>();
        // A coin flip: either prefix, base and suffix joined by single spaces, each list taken
        // from one of three localization keys ending in 1 to 3, or one entry from a unique-names
        // list.
        bool randomizeUsage = Random.Range(0, 2) == 0 ? true : false; // Choose randomize or prefix/base/suffix
        if(randomizeUsage)
        {
            prefixList = StringToList(XLocalization.Get("NamePrefixes" + Random.Range(1, 4).ToString()));
            baseList = StringToList(XLocalization.Get("NameBases" + Random.Range(1, 4).ToString()));
            suffixList = StringToList(XLocalization.Get("NameSuffixes" + Random.Range(1, 4).ToString()));
            result += prefixList[Random.Range(0, prefixList.Count)];
            result += " ";
            result += baseList[Random.Range(0, baseList.Count)];
            result += " ";
            result += suffixList[Random.Range(0, suffixList.Count)];
        }
        else
        {
            random = StringToList(XLocalization.Get("NameUniques" + Random.Range(1, 4).ToString()));
            result = random[Random.Range(0, random.Count)];
        }
        return result;
    }

    static List<string> StringToList(string aString)
    {
        List<string> result = new List<string>();
        string[] tokens = new string[] { ", " };
        // Splits on the exact token comma-space and keeps empty entries: "A, B" gives two names,
        // "A,B" stays one.
        string[] split = aString.Split(tokens, System.StringSplitOptions.None);
        foreach (string name in split)
        {
            result.Add(name);
        }
        return result;
    }

	public static void Save()
	{
	}

    public static LevelData Load(string aLevelToLoad, bool aBonusLevel)
    {
        // StartLevel goes through this path too, so it is read from the CustomLevels folder. A
        // missing asset makes the as-cast null and asset.bytes then throws.
        string levelToLoad = aBonusLevel ? "BonusLevels/" + aLevelToLoad : "CustomLevels/" + aLevelToLoad;

        TextAsset asset = Resources.Load("Data/Levels/" + levelToLoad) as TextAsset;
        MemoryStream memoryStream = new MemoryStream(asset.bytes);
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        LevelData levelData = (LevelData)binaryFormatter.Deserialize(memoryStream);
        return levelData;
    }
}

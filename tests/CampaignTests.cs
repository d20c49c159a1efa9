/*
 * Checks campaign, level and mission generation against a started game: the campaign list loaded
 * from disk and its rescan, the fixed first level and the generated later ones, moving between
 * levels, and how missions are numbered, typed, filled with blocks and given an ambient. The tests
 * set chance and setting fields of the shared Campaign.campaignData to make random choices
 * certain. The rescan test puts back the shipped list file and removes its added level file in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CampaignTests
{
    const string listFile = "Assets/Project Assets/Resources/Data/CampaignListData.json";

    static string[] Names(string aKey)
    {
        // Each kind of name word comes from keys aKey1 to aKey3, each a ", "-separated list; for
        // example, Names("NamePrefixes") joins NamePrefixes1, NamePrefixes2 and NamePrefixes3.
        return Enumerable.Range(1, 3).SelectMany(i => XLocalization.Get(aKey + i).Split(new[] { ", " }, StringSplitOptions.None)).ToArray();
    }

    [Fact]
    public void InitializeLoadsTheListAndNewMakesACampaign()
    {
        if (Isolated.Run(this)) return;
        GameScript gameScript = TestGame.Start();

        Assert.Equal(new[] { "DesertMisc1", "DesertCity1", "DesertIndustrial1", "DesertWater1" }, Campaign.dataList.desertBlocks);
        Assert.Equal(new[] { "BonusConvoy" }, Campaign.dataList.bonusMissions);
        Assert.Same(gameScript.campaignData, Campaign.campaignData);

        // New installs the campaign it makes in both the game script and Campaign, in place of the
        // started one.
        CampaignData campaign = Campaign.New("Sahara");
        Assert.Equal("Sahara", campaign.name);
        Assert.Same(campaign, gameScript.campaignData);
        Assert.Same(campaign, Campaign.campaignData);
    }

    [Fact]
    public void TheRescanWritesTheListsOnDisk()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();
        byte[] shipped = File.ReadAllBytes(listFile);
        Campaign.CampaignDataList before = Campaign.dataList;
        // The name is cut at its first dot.
        string added = "Assets/Project Assets/Resources/Data/Levels/CustomLevels/Rescanned.v2.bytes";
        File.WriteAllBytes(added, new byte[0]);
        try
        {
            // Expected lists are built from before, so the rescan must leave those lists
            // untouched; if customLevels grew in place, Rescanned would be expected twice.
            Campaign.UpdateCampaignDataList();
            Campaign.CampaignDataList written = JsonUtility.FromJson<Campaign.CampaignDataList>(File.ReadAllText(listFile));
            // Every public field is read as a List<string>, and both sides are sorted so order is
            // ignored; the file and the in-memory list must both match.
            foreach (var field in typeof(Campaign.CampaignDataList).GetFields())
            {
                List<string> expected = new List<string>((List<string>)field.GetValue(before));
                if (field.Name == "customLevels") expected.Add("Rescanned");
                Assert.Equal(expected.OrderBy(n => n), ((List<string>)field.GetValue(written)).OrderBy(n => n));
                Assert.Equal(expected.OrderBy(n => n), ((List<string>)field.GetValue(Campaign.dataList)).OrderBy(n => n));
            }
        }
        finally
        {
            File.Delete(added);
            File.WriteAllBytes(listFile, shipped);
        }
    }

    [Fact]
    public void TheFirstLevelIsStartLevelAndLaterLevelsAreGenerated()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();
        TestGame.Play();
        LevelData first = Level.currentLevel;
        Assert.Equal("Desert Dawn", first.name);
        Assert.Equal(1, first.number);
        Assert.Equal(new[] { 3, 4, 3 }, first.missions.Select(m => m.blocks.Count));

        // A second Initialize keeps the level that is already current.
        Level.Initialize();
        Assert.Same(first, Level.currentLevel);

        Campaign.campaignData.chanceForBonusMission = 0f;
        for (int i = 2; i <= 6; i++)
        {
            LevelData level = Level.Generate();
            // Each generated level is appended to the progress, and the level before it (levels[i
            // - 2]) loses its mission blocks.
            Assert.Same(level, User.progress.levels.Last());
            Assert.Equal(i, level.number);
            Assert.InRange(level.missions.Count, 3, 9);
            Assert.Equal(Enumerable.Range(1, level.missions.Count), level.missions.Select(m => m.number));
            Assert.All(level.missions, m => Assert.Equal(Mission.Types.Random, m.type));
            Assert.All(User.progress.levels[i - 2].missions, m => Assert.Empty(m.blocks));
            string[] words = level.name.Split(' ');
            // A name is either a single unique name or exactly three words: prefix, base and
            // suffix.
            Assert.True(Names("NameUniques").Contains(level.name) || (words.Length == 3 && Names("NamePrefixes").Contains(words[0]) &&
                Names("NameBases").Contains(words[1]) && Names("NameSuffixes").Contains(words[2])), level.name);
        }

        // A bonus level comes before a custom one.
        Campaign.campaignData.chanceForBonusLevel = 1f;
        Campaign.campaignData.chanceForCustomLevel = 1f;
        LevelData bonus = Level.Generate();
        Assert.Equal("Oasis Run", bonus.name);
        Assert.Equal(7, bonus.number);
        Assert.All(bonus.missions, m => Assert.Equal(Mission.Types.Bonus, m.type));
        Campaign.campaignData.chanceForBonusLevel = 0f;
        // With the bonus chance back at 0, the custom chance wins; the custom level here carries
        // the first level's name.
        LevelData custom = Level.Generate();
        Assert.Equal("Desert Dawn", custom.name);
        Assert.Equal(8, custom.number);

        Assert.Throws<NullReferenceException>(() => Level.Load("NoSuchLevel", false));
    }

    [Fact]
    public void NextAndPreviousMoveBetweenLevels()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();
        Level.Initialize();
        LevelData first = Level.currentLevel;

        // Previous on the first level and Next(false) on the last both return the current level
        // and generate nothing.
        Assert.Same(first, Level.Previous());
        Assert.Same(first, Level.Next(false));
        Assert.Single(User.progress.levels);
        Assert.Equal(1, User.progress.lastSelectedLevel);

        // Next(true) past the last level generates the next one and saves it: the profile on disk
        // already lists two levels, and LevelUp is achieved.
        LevelData second = Level.Next(true);
        Assert.Equal(new[] { first, second }, User.progress.levels);
        Assert.Same(second, Level.currentLevel);
        Assert.Equal(2, User.progress.lastSelectedLevel);
        Assert.Equal("Bonus Convoy", second.missions[0].name);
        Assert.Equal(Mission.Types.Bonus, second.missions[0].type);
        Assert.True(User.achievementData.achievements.First(a => a.name == "LevelUp").achieved);
        Assert.Equal(2, JsonUtility.FromJson<UserData>(File.ReadAllText(TestGame.profile)).progress.levels.Count);

        Assert.Same(first, Level.Previous());
        Assert.Equal(1, User.progress.lastSelectedLevel);
        Assert.Same(second, Level.Next());
        Assert.Equal(2, User.progress.lastSelectedLevel);
    }

    [Fact]
    public void AddMissionsNumbersFromOneAndCapsBonusAndCustomMissionsPerCall()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();
        // With both chances at 1, each call still gives only one Bonus mission and one Custom
        // mission, and the second call repeats the first, so the cap starts again on each call.
        Campaign.campaignData.chanceForBonusMission = 1f;
        Campaign.campaignData.chanceForCustomMission = 1f;

        for (int call = 0; call < 2; call++)
        {
            List<MissionData> missions = Mission.AddMissions(Level.Worlds.Desert, 4);
            Assert.Equal(new[] { 1, 2, 3, 4 }, missions.Select(m => m.number));
            Assert.Equal(new[] { Mission.Types.Bonus, Mission.Types.Custom, Mission.Types.Random, Mission.Types.Random }, missions.Select(m => m.type));
            // Random missions are named "Mission " plus their number.
            Assert.Equal(new[] { "Bonus Convoy", "City Ambush", "Mission 3" }, missions.Take(3).Select(m => m.name));
        }
    }

    [Fact]
    public void RandomMissionsTakeBlocksOfTheSettingWithTheDuplicatesRule()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();
        CampaignData data = Campaign.campaignData;
        data.randomSetting = false;
        data.defaultSetting = Mission.Settings.Water;
        data.randomAmbient = false;
        data.defaultAmbient = "DuskAmbient";

        // The second argument becomes the mission number; with duplicates allowed, all 4 to 6
        // blocks are the single water block.
        MissionData mission = Mission.Generate(Level.Worlds.Desert, 4);
        Assert.Equal(Mission.Types.Random, mission.type);
        Assert.Equal(4, mission.number);
        Assert.InRange(mission.blocks.Count, 4, 6);
        Assert.All(mission.blocks, b => Assert.Equal("DesertWater1", b.fileName));
        Level.Initialize();
        Mission.Build(mission);
        Assert.Equal("DuskAmbient", Ambient.currentAmbientData.name);

        // One block of each setting ships, so without duplicates a mission gets fewer blocks.
        data.allowDuplicateBlocks = false;
        Assert.Single(Mission.Generate(Level.Worlds.Desert, 1).blocks);
        data.useSettings = false;
        // With settings ignored, 6 blocks asked for and no duplicates, the mission gets the four
        // desert blocks once each, so the count is capped by the distinct blocks available.
        data.minAmountOfBlocks = data.maxAmountOfBlocks = 6;
        List<string> names = Mission.Generate(Level.Worlds.Desert, 1).blocks.Select(b => b.fileName).ToList();
        Assert.Equal(Campaign.dataList.desertBlocks.OrderBy(n => n), names.OrderBy(n => n));
    }

    [Fact]
    public void ALoadedMissionGetsAnAmbientFromTheCampaign()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();

        // With randomAmbient on, the ambient is one of the campaign's ambients; with it off, the
        // default is used.
        Assert.Contains(Mission.Load("BonusConvoy", true).ambient, Campaign.dataList.ambients);
        Campaign.campaignData.randomAmbient = false;
        Campaign.campaignData.defaultAmbient = "DuskAmbient";
        MissionData mission = Mission.Load("BonusConvoy", true);
        Assert.Equal("DuskAmbient", mission.ambient);
        Assert.Equal(3, mission.blocks.Count);
    }
}

using UnityEngine;

/// <summary>
/// Tuning values for building random levels and missions. The min/max counts are inclusive, because
/// callers add 1 before calling Random.Range. The chances are compared with
/// Utils.RandomPercentage().
/// </summary>
[System.Serializable]
public class CampaignData
{
    [Header("Current Campaign")]
    [ReadOnly]
    public string name = "Default";

    [Header("Random Level Settings")]
    public int minAmountOfMissions = 3;
    public int maxAmountOfMissions = 9;
    /// <summary>
    /// Caps on bonus and custom missions per level. The counters reset each time
    /// Mission.AddMissions runs.
    /// </summary>
    public int maxAmountOfCustomMissions = 1;
    public int maxAmountOfBonusMissions = 1;

    [Header("Custom Level Settings")]
    public float chanceForCustomLevel = 0.0f;
    public float chanceForBonusLevel = 0.0f;

    [Header("Random Mission Settings")]
    public int minAmountOfBlocks = 4;
    public int maxAmountOfBlocks = 6;
    public bool allowDuplicateBlocks = true;
    public bool useSettings = true; // Use the below Mission.Settings for finetuning build blocks in generated missions
    public bool randomSetting = true; // Should random pick a Mission.Settings
    public bool randomAmbient = true; // Should random pick an Ambient setting
    public string defaultAmbient = "DefaultAmbient";
    public bool buildRandomSpecialAttacks = true; // Randomly pick a special attack to build on a mission
    public Mission.Settings defaultSetting;
    [Header("Custom Mission Settings")]
    public float chanceForCustomMission = 0.0f;
    public float chanceForBonusMission = 0.0f;
}

/*
 * Serializable record of one level: sequence number, world, display name, selected mission index
 * and its missions.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class LevelData
{
    [ReadOnly]
    public int number;
    [ReadOnly]
    public Level.Worlds world;
    [ReadOnly]
    public string name = "NewLevel";
    [ReadOnly]
    public int lastSelectedMission = 0;
    public List<MissionData> missions = new List<MissionData>();
}

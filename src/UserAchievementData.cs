/*
 * Serializable, named list of achievements that is read whole from a JSON resource and kept inside
 * each user profile.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UserAchievementData
{
    [ReadOnly]
    public string name = "Default";
    
    public List<AchievementData> achievements = new List<AchievementData>();

    public UserAchievementData () { }
}

/*
 * Root of the saved profile: three flags that gate deleting, loading and saving, the version stamp
 * written by User.Save, and the details, progress and achievement parts, each created non-null by
 * default.
 */
using UnityEngine;

[System.Serializable]
public class UserData
{
    /// <summary>
    /// These flags are serialized too, so a loaded file carries its own values for them.
    /// </summary>
    public bool deleteUserDataOnStartup;
    public bool loadUserData = true;
    public bool saveUserData = true;
    [HideInInspector]
    public string saveVersion = "None";

    public UserDetailsData details = new UserDetailsData();
    public UserProgressData progress = new UserProgressData();
    public UserAchievementData achievementData = new UserAchievementData();

    public UserData () { }
}

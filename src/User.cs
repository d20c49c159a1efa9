/*
 * Keeps the player profile in static fields and saves it as JSON in one .dat file. Initialize
 * takes the defaults, picks the folder by platform, and then either deletes the file or loads it.
 * Store copies the profile's three parts into details, progress and achievementData, so it must be
 * called again whenever userData is replaced. Load falls back to a new profile, with achievements
 * from the Default resource, and saves it at once whenever the file is absent, unreadable or
 * stamped with another game version.
 */
using System.IO;
using UnityEngine;

public static class User
{
    public static UserData userData;
    public static UserDetailsData details;
    public static UserProgressData progress;
    public static UserAchievementData achievementData;

    static string dataPath = string.Empty;
    static string userDataFolderName = "User";
    static string userDataFileName = "OperationDesertRoad.dat";

    /// <summary>
    /// Only DataPath has an effect in the code shown: it makes Initialize create the folder. Every
    /// platform other than Standalone switches to PersistantPath.
    /// </summary>
    public static SaveLocations saveLocation = SaveLocations.DataPath;

    public enum SaveLocations
    {
        PersistantPath,
        DataPath,
        PlayerPrefs
    }

    public static UserData Initialize (UserData anUserData)
    {
        // Stored first so the delete and load flags on the passed defaults can be read before the
        // file is touched.
        Store(anUserData);

        if (Game.platform.currentPlatform != GamePlatformData.SupportedPlatforms.Standalone)
        {
            saveLocation = SaveLocations.PersistantPath;
        }

        // Standalone and other platforms keep the file in a User folder next to the game data;
        // WebGL, Android and iOS use Application.persistentDataPath instead.
        dataPath = Application.dataPath + "/" + userDataFolderName;

        if (Game.platform.currentPlatform == GamePlatformData.SupportedPlatforms.WebGL ||
            Game.platform.currentPlatform == GamePlatformData.SupportedPlatforms.Android ||
            Game.platform.currentPlatform == GamePlatformData.SupportedPlatforms.iOS)
        {
            dataPath = Application.persistentDataPath;
        }

        // Under PersistantPath no folder is created here.
        if (saveLocation == SaveLocations.DataPath && !Directory.Exists(dataPath))
        {
            Directory.CreateDirectory(dataPath);
        }

        // When deleting, the defaults passed in stay in use and nothing is saved.
        if (userData.deleteUserDataOnStartup)
        {
            Delete();
        }
        else
        {
            userData = Load();
            // Load can return a different object, so the part fields are refreshed.
            Store(userData);
        }

        Debug.Log("[User] Available...");

        return userData;
    }

    public static void Store (UserData anUserData)
    {
        userData = anUserData;
        details = userData.details;
        progress = userData.progress;
        achievementData = userData.achievementData;
    }

    public static UserData Save ()
    {
        return Save(userData, false);
    }

    public static UserData Save (UserData anUserData)
    {
        return Save(anUserData, false);
    }

    public static UserData Save (UserData anUserData, bool fromEditor)
    {
        if (!anUserData.saveUserData)
        {
            Debug.Log("[User] Save(). Saving of UserData is not allowed. Check your UserData globals if necessary.");
            return anUserData;
        }

        // With fromEditor set, the version is read from the GameScript on the scene object _Game
        // instead of from Game.details.
        string version = fromEditor ? GameObject.Find("_Game").GetComponent<GameScript>().details.version : Game.details.version;
        // This version stamp is what lets Load later reject files written by another version.
        anUserData.saveVersion = version;

        // Overwrites the whole file; JsonUtility writes only serializable fields, so resetLives is
        // left out.
        File.WriteAllText(dataPath + "/" + userDataFileName, JsonUtility.ToJson(anUserData));
        Debug.Log("[User] Save(). UserData saved!");

        return anUserData;
    }

    public static UserData Load ()
    {
        return Load(false);
    }

    public static UserData Load (bool fromEditor)
    {
        // The editor path ignores loadUserData.
        if (!fromEditor && !userData.loadUserData)
        {
            Debug.Log("[User] Load(). Loading of userData is not allowed. Check your globals if necessary.");
            return userData;
        }
            
        string version = fromEditor ? GameObject.Find("_Game").GetComponent<GameScript>().details.version : Game.details.version;

        UserData fallBack = new UserData();
        fallBack.saveVersion = version;
        
        // Load achievements
        
        TextAsset achievementsAsset = Resources.Load<TextAsset>("Data/Achievements/Default");
        // Every fallback profile starts from the achievements in the Data/Achievements/Default
        // text resource.
        fallBack.achievementData = JsonUtility.FromJson<UserAchievementData>(achievementsAsset.text);

        if (!File.Exists(dataPath + "/" + userDataFileName))
        {
            Debug.LogWarning("[User] Load(). There is no "+userDataFileName+". We will save a new/first one.");
            return Save(fallBack, fromEditor);
        }

        UserData loadedUserData = null;
        bool errorFound = false;

        // JsonUtility throws ArgumentException on malformed JSON; other exceptions, such as file
        // errors, are not caught here.
        try
        {
            loadedUserData = JsonUtility.FromJson<UserData>(File.ReadAllText(dataPath + "/" + userDataFileName));
        }
        catch (System.ArgumentException)
        {
            errorFound = true;
            Debug.LogWarning("[User] Load(). Error loading profile file. Could be related to newer/updated profile file.");
        }

        if (errorFound || loadedUserData == null)
        {
            Debug.LogWarning("[User] Load(). There was an error when deserializing the profile file. We save a clean one.");
            return Save(fallBack, fromEditor);
        }

        // Any version difference, older or newer, discards the saved progress and replaces it with
        // the fallback.
        if (loadedUserData.saveVersion != version)
        {
            Debug.Log("[User] Load(). File exist. Version didn't match up so we're saving a clean profile!");
            return Save(fallBack, fromEditor);
        }

        Debug.Log("[User] Load(). File exist. Profile loaded!");

        return loadedUserData;
    }

    /// <summary>
    /// Deletes the save file; if it is missing, this only logs.
    /// </summary>
    public static void Delete ()
    {
        if (!File.Exists(dataPath + "/" + userDataFileName))
        {
            Debug.Log("[User] Delete(). No such file to delete. File was: "+dataPath + "/" + userDataFileName);
            return;
        }
        File.Delete(dataPath + "/" + userDataFileName);
        Debug.Log("[User] Delete(). User data deleted.");
    }
}

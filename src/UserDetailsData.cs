/// <summary>
/// Serializable identity part of the profile, holding a name, a credit balance and a player string,
/// each with a starting default.
/// </summary>
[System.Serializable]
public class UserDetailsData
{
    public string name = "ODR";
    public int credits = 99999936;
    public string player = "Tank_Prefab";
    
    public UserDetailsData () { }
}

/// <summary>
/// One achievement in the profile; achieved is set once, when count first reaches goal.
/// </summary>
[System.Serializable]
public class AchievementData {

	public string name;
	public int awardID;
	public int goal;
	public int count;
	public bool achieved;

}

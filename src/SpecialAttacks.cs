using System.Collections.Generic;

public static class SpecialAttacks
{
	/// <summary>
	/// The special-attack pickup prefabs (under PickUps/); a block's special attack may be swapped
	/// for a random one of these.
	/// </summary>
	public static List<string> pickUpNames = new List<string>() { "PickUpAirStrike_Prefab", "PickUpMissiles_Prefab" };
}

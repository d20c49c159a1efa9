using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Global registry of the players; the first one registered becomes the current player.
/// </summary>
public static class Players
{
	public static PlayerScript currentPlayer;
	public static List<PlayerScript> allPlayers;
	public static GameObject parentObject;

	static Players()
	{
		allPlayers = new List<PlayerScript>();

		parentObject = GameObject.Find("_Players");
		if(parentObject == null) parentObject = new GameObject("_Players");
		GameObject.DontDestroyOnLoad(parentObject);

		Debug.Log("[Players] Available...");
	}

	/// <summary>
	/// Loads Resources "Players/aPrefabName" and carries the score and lives over from the user's
	/// progress; after a game over (resetLives) the player keeps its own starting lives, which the
	/// progress then carries to the players built later.
	/// </summary>
	public static PlayerScript Create(string aPrefabName)
	{
		GameObject player = Loader.LoadGameObject("Players/" + aPrefabName);
		player.transform.parent = parentObject.transform;

		// Awake has already registered the player.
		PlayerScript playerScript = player.GetComponent<PlayerScript>();
		playerScript.score = User.progress.score;

		if(User.progress.resetLives)
		{
			User.progress.resetLives = false;
			User.progress.lives = playerScript.lives;
		}
		else
		{
			playerScript.lives = User.progress.lives;
		}

		Debug.Log("[Players] Create(). Created " + aPrefabName + " with score " + playerScript.score + " and " + playerScript.lives + " lives.");

		return playerScript;
	}

	public static void Register(PlayerScript aPlayer)
	{
		if(allPlayers.Count == 0)
		{
			currentPlayer = aPlayer;
		}
		allPlayers.Add(aPlayer);
	}

	public static void DeRegister(PlayerScript aPlayer)
	{
		allPlayers.Remove(aPlayer);
	}

	public static void AllowInput(bool anAllow)
	{
		foreach(PlayerScript player in allPlayers)
		{
			player.allowInput = anAllow;
		}
	}

	public static PlayerScript GetClosest(Vector3 aPosition)
	{
		float currentDistance = float.PositiveInfinity, closestDistance = float.PositiveInfinity;

		PlayerScript closest = null;

		foreach(PlayerScript player in allPlayers)
		{
			currentDistance = (aPosition - player.transform.position).sqrMagnitude;

			if(currentDistance <= closestDistance)
			{
				closest = player;
				closestDistance = currentDistance;
			}
		}

		return closest;
	}

	/// <summary>
	/// True when any player is within aRangeZ of aPosition along z, ahead or behind.
	/// </summary>
	public static bool IsPlayerInRange(Vector3 aPosition, float aRangeZ)
	{
		foreach(PlayerScript player in allPlayers)
		{
			if(Mathf.Abs(player.transform.position.z - aPosition.z) <= aRangeZ)
			{
				return true;
			}
		}

		return false;
	}

	public static void StoreScoreToUserDetails(PlayerScript aPlayer)
	{
		User.progress.score = aPlayer.score;
		User.progress.bestScore = Mathf.Max(User.progress.bestScore, aPlayer.score);
	}

	public static void Reset()
	{
		for(int i = allPlayers.Count - 1; i >= 0; i--)
		{
			GameObject.Destroy(allPlayers[i].gameObject);
		}

		allPlayers.Clear();
		currentPlayer = null;
	}
}

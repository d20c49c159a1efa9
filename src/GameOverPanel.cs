using UnityEngine;

/// <summary>
/// The game over panel; shows the user's credits.
/// </summary>
public class GameOverPanel : MonoBehaviour
{
	public int credits;

	public void UpdateCredits(bool anAnimate)
	{
		credits = User.details.credits;
		Debug.Log("[GameOverPanel] UpdateCredits(). Credits: " + credits + (anAnimate ? " (animated)." : "."));
	}
}

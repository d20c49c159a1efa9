using UnityEngine;

/// <summary>
/// The interface object: gives its panels by name and shows the results and game over panels
/// that Mission.Complete and Mission.Failed invoke.
/// </summary>
public class InterfaceScript : MonoBehaviour
{
	public static InterfaceScript instance;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The child named aName, inactive ones included; null when there is none.
	/// </summary>
	public GameObject Get(string aName)
	{
		foreach(Transform child in gameObject.GetComponentsInChildren<Transform>(true))
		{
			if(child != transform && child.name == aName) return child.gameObject;
		}

		return null;
	}

	public void Results()
	{
		Get("ResultsPanel").SetActive(true);
		Debug.Log("[InterfaceScript] Results(). Showing the results.");
	}

	public void GameOver()
	{
		Get("GameOverPanel").SetActive(true);
		Debug.Log("[InterfaceScript] GameOver(). Showing game over.");
	}
}

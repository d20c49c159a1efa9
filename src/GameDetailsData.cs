/*
 * Serializable inspector block with the game's name, version and preloader, menu and get-ready
 * flags.
 */
using UnityEngine;

[System.Serializable]
public class GameDetailsData {

	[Header("Information")]
	public string name = "Operation Desert Road";
	public string version = "0.0.1";

	[Header("Helpers")]
	public bool showPreloader = false;
	public bool showMenu = false;
	public bool showGetReady = false;

}

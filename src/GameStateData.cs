/*
 * Serializable state block holding the lifecycle stage, which Game.Start moves from Initializing
 * to Loading and then to Sitelocked or Gaming, plus the current scene and pause flags.
 */
using UnityEngine;

[System.Serializable]
public class GameStateData {

	public enum States {
		Initializing,
		Loading,
		Sitelocked,
		Gaming
	};
	[ReadOnly]
	public States currentState = States.Initializing;

	public enum Scenes {
		Menu,
		Level
	};
	public Scenes currentScene = Scenes.Menu;

	public bool paused = false;
	
	public bool pauseAllowed = true;

}

using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as Host does, on a fresh profile, and plays the Level scene's steps that the
/// sitelock holds back.
/// </summary>
public static class TestGame
{
    public const string profile = "Assets/User/OperationDesertRoad.dat";

    /// <summary>
    /// The scene is loaded and its first frame stepped: every subsystem is up and Game.Start has
    /// ended in the Sitelocked state.
    /// </summary>
    public static GameScript Start()
    {
        if (File.Exists(profile)) File.Delete(profile);
        GameScript gameScript = Scene.Load(GameStateData.Scenes.Level);
        Engine.Step();
        return gameScript;
    }

    /// <summary>
    /// Behind the sitelock: the level, its built mission and the mission started.
    /// </summary>
    public static void Play()
    {
        Level.Initialize();
        Mission.Build();
        Mission.Start();
        Engine.Step();
    }
}

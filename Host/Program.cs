using UnityEngine;

/// <summary>
/// Does the engine's part of starting the game and no more: it creates the scene's objects with the
/// game's classes, activates them, steps frames and lets the game print its log. Run it from the
/// repository root (Assets/ is read there): dotnet run --project Host [frames]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 120;

        GameScript gameScript = Scene.Load(GameStateData.Scenes.Level);

        for (int i = 0; i < frames; i++)
        {
            Engine.Step();
        }

        Debug.Log("[Host] Main(). " + frames + " frames played. Game state: " + gameScript.state.currentState);
        return 0;
    }
}

/// <summary>
/// The game's scene: the _Game object holding GameScript and its data, and the interface object
/// with its panels. Loading it first unloads the scene before it, as the engine does; then each
/// object is created inactive, given the scene's values, then activated.
/// </summary>
public static class Scene
{
    public static GameScript Load(GameStateData.Scenes aScene)
    {
        Engine.UnloadScene();

        GameObject interfaceObject = new GameObject("_Interface");
        interfaceObject.SetActive(false);
        interfaceObject.AddComponent<InterfaceScript>();
        AddPanel(interfaceObject, "ResultsPanel");
        AddPanel(interfaceObject, "GameOverPanel").AddComponent<GameOverPanel>();

        GameObject gameObject = new GameObject("_Game");
        gameObject.SetActive(false);
        GameScript gameScript = gameObject.AddComponent<GameScript>();
        gameScript.state.currentScene = aScene;
        gameScript.platform.autoDetect = true;

        interfaceObject.SetActive(true);
        gameObject.SetActive(true);
        return gameScript;
    }

    static GameObject AddPanel(GameObject aParent, string aName)
    {
        GameObject panel = new GameObject(aName);
        panel.transform.parent = aParent.transform;
        panel.SetActive(false);
        return panel;
    }
}

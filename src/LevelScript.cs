using UnityEngine;

public class LevelScript : MonoBehaviour
{
    private static bool initialized = false;

    public static LevelScript instance { get; private set; }

    public LevelData currentLevel;

    /// <summary>
    /// The flag is shared by every copy, so the copy that a reloaded scene brings neither sets up
    /// again nor takes over instance from the one kept alive across scene loads.
    /// </summary>
    void Awake()
    {
        if (initialized)
        {
            return;
        }

        DontDestroyOnLoad(gameObject);
        currentLevel = Level.currentLevel;
        instance = this;

        initialized = true;
    }

    void Start()
    {

    }

    void Update()
    {
        // Copies the static current level every frame, so this field always follows
        // Level.currentLevel.
        currentLevel = Level.currentLevel;
    }
}

using UnityEngine;

public class LevelScript : MonoBehaviour
{
    private bool initialized = false;

    public static LevelScript instance { get; private set; }

    public LevelData currentLevel;

    /// <summary>
    /// The flag makes repeated Awake calls do nothing on an object that survives scene loads.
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

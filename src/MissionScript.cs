using UnityEngine;

public class MissionScript : MonoBehaviour
{
    private static bool initialized = false;

    public static MissionScript instance { get; private set; }

    public MissionData currentMission;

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
        currentMission = Mission.currentMissionData;
        instance = this;

        initialized = true;
    }

    void Start()
    {

    }

    void Update()
    {
        currentMission = Mission.currentMissionData;
    }

    /// <summary>
    /// Quit and Retry make the same call with false.
    /// </summary>
    public void Quit()
    {
        Mission.Retry(false);
    }

    public void Retry()
    {
        Mission.Retry(false);
    }

    public void Complete()
    {
        Mission.Complete();
    }
}

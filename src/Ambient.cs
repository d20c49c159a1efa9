using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Applies an AmbientData preset from Resources Data/Ambient to the scene: ambient colour, the sun
/// light, fog and the vertex bake settings.
/// </summary>
public static class Ambient
{
    public static bool initialized;
    public static GameObject parentObject;
    public static AmbientScript ambientScript;
    public static AmbientData currentAmbientData = new AmbientData();

    static GameObject sun;
    static Light sunLight;

    public static void Initialize()
    {
        parentObject = GameObject.Find("_Ambient");
        if (parentObject == null)
        {
            parentObject = new GameObject("_Ambient");
            parentObject.AddComponent<AmbientScript>();
        }

        ambientScript = parentObject.GetComponent<AmbientScript>();

        sun = GameObject.Find("Sun");
        if (sun == null)
        {
            sun = new GameObject("Sun");
            sun.transform.parent = parentObject.transform;
            sun.AddComponent<Light>().type = LightType.Directional;
        }

        sunLight = sun.GetComponent<Light>();

        initialized = true;
        Debug.Log("[Ambient] Available...");
    }

    /// <summary>
    /// A random name from the campaign's ambient list, or the campaign's default ambient.
    /// </summary>
    public static string RandomAmbient()
    {
        if (Campaign.campaignData.randomAmbient)
        {
            return Campaign.dataList.ambients[Random.Range(0, Campaign.dataList.ambients.Count)];
        }

        return Campaign.campaignData.defaultAmbient;
    }

    public static AmbientData Load()
    {
        return Load(RandomAmbient());
    }

    /// <summary>
    /// aName is a resource name under Data/Ambient without extension.
    /// </summary>
    public static AmbientData Load(string aName)
    {
        TextAsset textAsset = Resources.Load<TextAsset>("Data/Ambient/" + aName);
        return JsonUtility.FromJson<AmbientData>(textAsset.text);
    }

    public static void Set(string aName)
    {
        if (!initialized)
        {
            Initialize();
        }

        AmbientData ambientData = Load(aName);
        ambientData.sun = sun;
        ambientData.sunLight = sunLight;

        // Ambient
        switch (ambientData.ambientMode)
        {
            case AmbientData.AmbientModes.Color:
                RenderSettings.ambientMode = AmbientMode.Flat;
                break;
            case AmbientData.AmbientModes.Gradient:
                RenderSettings.ambientMode = AmbientMode.Trilight;
                break;
            case AmbientData.AmbientModes.Skybox:
                RenderSettings.ambientMode = AmbientMode.Skybox;
                break;
        }

        RenderSettings.ambientLight = ambientData.ambientColor;

        // Sun
        sunLight.color = ambientData.lightColor;
        sunLight.intensity = ambientData.lightIntensity;
        sunLight.shadows = ambientData.shadows ? LightShadows.Soft : LightShadows.None;
        sunLight.shadowStrength = ambientData.shadowStrength;
        sun.transform.eulerAngles = ambientData.eulerAngles;

        // Fog
        RenderSettings.fog = ambientData.fog;
        RenderSettings.fogColor = ambientData.fogColor;

        switch (ambientData.fogMode)
        {
            case AmbientData.FogModes.Linear:
                RenderSettings.fogMode = FogMode.Linear;
                break;
            case AmbientData.FogModes.Exponential:
                RenderSettings.fogMode = FogMode.Exponential;
                break;
            case AmbientData.FogModes.ExponentialSquared:
                RenderSettings.fogMode = FogMode.ExponentialSquared;
                break;
        }

        RenderSettings.fogDensity = ambientData.density;
        RenderSettings.fogStartDistance = ambientData.startDistance;
        RenderSettings.fogEndDistance = ambientData.endDistance;

        // The material lists are not serialized, so they start empty: enemies and civilians store
        // their materials into the new data (with its colour) as they are built.
        currentAmbientData = ambientData;
        ambientScript.ambientData = ambientData;

        // Light baking
        if (ambientData.vertexBakeData != "None")
        {
            VertexBake.Set(ambientData.vertexBakeData);
        }

        Debug.Log("[Ambient] Set(). Ambient set to " + aName + ".");
    }
}

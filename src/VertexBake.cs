/*
 * Holds the active VertexBakeData in static fields and hands it to the ambient script. It runs a
 * bake over every VertexColorDataScript in the scene in three passes: store, bake, then restore.
 * Bake settings are loaded from and saved to JSON under Data/VertexBake. During a bake it caches a
 * vertex-adjacency table for each mesh name. Set or Initialize must run before Bake, since Bake
 * reads currentVertexBakeData.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class VertexBake {
    public static VertexBakeData currentVertexBakeData = null;
    public static GameObject parentObject;
    static AmbientScript ambientScript;
    /// <summary>
    /// Adjacency tables keyed by mesh name, so meshes that share a name share one table.
    /// </summary>
    static Dictionary<string, Dictionary<int, List<int>>> storedAdjacentLookups;
    public static bool noBake;
    public static bool initialized;

    /// <summary>
    /// Ambient is initialized first because its ambientScript is the object that receives the bake
    /// data.
    /// </summary>
    public static void Initialize() {
        if (!Ambient.initialized) {
            Ambient.Initialize();
        }

        ambientScript = Ambient.ambientScript;
        storedAdjacentLookups = new Dictionary<string, Dictionary<int, List<int>>>();
        initialized = true;
        Debug.Log("[VertexBake] Available...");
    }

    public static void Set(string aVertexBakeDataString) {
        Set(LoadFromJson(aVertexBakeDataString));
    }

    public static void Set(VertexBakeData aVertexBakeData) {
        if (!initialized) {
            Initialize();
        }

        currentVertexBakeData = aVertexBakeData;
        ambientScript.vertexBakeData = currentVertexBakeData;
        // Dropping the cache here makes GetAdjacentLookUp build a new dictionary on its next call.
        storedAdjacentLookups = null;
    }

    /// <summary>
    /// The argument is a name relative to Resources/Data/VertexBake with no extension, which
    /// matches the file name SaveAsJson writes.
    /// </summary>
    static VertexBakeData LoadFromJson(string aPath) {
        VertexBakeData vertexBakeData = new VertexBakeData();
        TextAsset textAsset = Resources.Load<TextAsset>("Data/VertexBake/" + aPath);
        vertexBakeData = JsonUtility.FromJson<VertexBakeData>(textAsset.text);
        return vertexBakeData;
    }

    static void StoreSamples() {
        // The key is "Sky" followed by skyType and sampleLevel as text, so skyType A with level 3
        // gives "SkyA3". It names both the prefab child to read and the cached sample set.
        string param = "Sky" + currentVertexBakeData.skyType.ToString() + currentVertexBakeData.sampleLevel.ToString();

        if (currentVertexBakeData.currentSampleReference == param) { return; } // This type already loaded, so no need to do again.

        GameObject prefab = Resources.Load<GameObject>("3D/Misc/VCSkyObjects");
        Mesh mesh = null;

        // The first child whose name equals the key supplies the sample mesh.
        foreach (Transform child in prefab.transform) {
            if (child.name == param) {
                mesh = child.GetComponent<MeshFilter>().sharedMesh;
                break;
            }
        }

        currentVertexBakeData.samples = new List<Vector3>();
        Vector3[] meshVertices = mesh.vertices;

        // Each vertex is normalized, turning the mesh into a set of unit sample directions.
        foreach (Vector3 v3 in meshVertices) {
            currentVertexBakeData.samples.Add(v3.normalized);
        }

        currentVertexBakeData.currentSampleReference = param;
    }

    public static void Bake() {
        float startTime = Time.realtimeSinceStartup, endTime = startTime;
        Debug.Log("[VertexBake] Starting Bake().");
        // A fresh cache per bake keeps tables from a past bake from being reused for changed
        // meshes.
        storedAdjacentLookups = new Dictionary<string, Dictionary<int, List<int>>>(); // Need to get rid of any stored ones before continuing

        if (currentVertexBakeData.bakeAO) {
            StoreSamples();
        }

        object[] vcdScripts = Object.FindObjectsOfType(typeof(VertexColorDataScript));
        VertexColorDataScript vcds;

        // Each pass runs over every script before the next pass starts, so all stores finish
        // before any bake and all bakes finish before any restore.
        foreach (VertexColorDataScript script in vcdScripts) {
            vcds = script;
            vcds.Store();
        }

        foreach (VertexColorDataScript script in vcdScripts) {
            vcds = script;
            vcds.Bake(currentVertexBakeData);
        }

        foreach (VertexColorDataScript script in vcdScripts) {
            vcds = script;
            vcds.Restore();
        }

        // Clearing the cache after the bake lets the tables built during it be collected.
        storedAdjacentLookups = null;
        endTime = Time.realtimeSinceStartup - startTime;
        Debug.Log("[VertexBake] Total time for bake: <color=red>" + endTime.ToString() + "s.</color>");
    }

    public static void SaveAsJson() {
        SaveAsJson(currentVertexBakeData);
    }

    public static void SaveAsJson(VertexBakeData aVertexBakeData) {
        // The second argument produces indented JSON.
        string jsonData = JsonUtility.ToJson(aVertexBakeData, true);
        // The path is relative to the working directory and points into the project's Resources
        // folder. The data's name becomes the file name.
        string path = "Assets/Project Assets/Resources/Data/VertexBake/" + aVertexBakeData.name + ".json";
        File.WriteAllText(path, jsonData);
    }

    public static void UpdateSkyColor() {
        Mesh mesh;
        object[] vcdScripts = Object.FindObjectsOfType(typeof(VertexColorDataScript));
        VertexColorDataScript vcds;

        foreach (VertexColorDataScript script in vcdScripts) {
            vcds = script;
            mesh = vcds.gameObject.GetComponent<MeshFilter>().mesh;
            // Only the sky colors are rebuilt here, from the current skyColor.
            vcds.CreateSkyLightColors(currentVertexBakeData.skyColor);
        }
    }

    public static void UpdateShadowColor() {
        Mesh mesh;
        object[] vcdScripts = Object.FindObjectsOfType(typeof(VertexColorDataScript));
        VertexColorDataScript vcds;

        foreach (VertexColorDataScript script in vcdScripts) {
            vcds = script;
            mesh = vcds.gameObject.GetComponent<MeshFilter>().mesh;
            // Only the shadow colors are rebuilt here, from the current shadowColor.
            vcds.CreateShadowColors(currentVertexBakeData.shadowColor);
        }
    }

    public static void AssignColors() {
        object[] vcdScripts = Object.FindObjectsOfType(typeof(VertexColorDataScript));
        VertexColorDataScript vcds;

        foreach (VertexColorDataScript script in vcdScripts) {
            vcds = script;
            vcds.AssignColors(currentVertexBakeData);
        }
    }

    /// <summary>
    /// Returns the cached table when the mesh name is present. Otherwise it builds a table with
    /// BuildAdjacentVerticesTable, stores it under the name and returns it.
    /// </summary>
    public static Dictionary<int, List<int>> GetAdjacentLookUp(Mesh aMesh) {
        if (storedAdjacentLookups == null) {
            storedAdjacentLookups = new Dictionary<string, Dictionary<int, List<int>>>();
        }

        if (storedAdjacentLookups.ContainsKey(aMesh.name)) {
            return storedAdjacentLookups[aMesh.name];
        }

        Dictionary<int, List<int>> adjacentLookUps = new Dictionary<int, List<int>>();
        adjacentLookUps = aMesh.BuildAdjacentVerticesTable();
        storedAdjacentLookups[aMesh.name] = adjacentLookUps;

        return adjacentLookUps;
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Vertex bake settings, stored as JSON under Resources Data/VertexBake. The samples are rebuilt
/// from the sky objects prefab and are not saved.
/// </summary>
[System.Serializable]
public class VertexBakeData {
    public string name = "DefaultBake";
    public int skyType;
    public int sampleLevel;
    public bool bakeAO;
    public Color skyColor = Color.white;
    public Color shadowColor = Color.white;
    [System.NonSerialized]
    public List<Vector3> samples;
    [System.NonSerialized]
    public string currentSampleReference;
}

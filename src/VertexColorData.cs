/*
 * Holds per-vertex lighting data for one mesh. It stores sky and shadow intensities, color arrays,
 * and an adjacency table. Only the two intensity arrays are serialized; the color arrays and the
 * table are NonSerialized.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class VertexColorData : System.IDisposable {
    [HideInInspector]
    public float[] skyIntensity;
    [HideInInspector, System.NonSerialized]
    public Color[] skyLightColors;
    [HideInInspector]
    public float[] shadowIntensity;
    [HideInInspector, System.NonSerialized]
    public Color[] shadowColors;
    [HideInInspector, System.NonSerialized]
    public Color[] vertexColors;
    [HideInInspector, System.NonSerialized]
    public Color[] sourceVertexColors;
    [HideInInspector, System.NonSerialized]
    public Dictionary<int, List<int>> adjacentlookUp;

    /// <summary>
    /// Every array is sized to the mesh's vertex count, with intensities set to 1 and colors set to
    /// white.
    /// </summary>
    public void Initialize(Mesh aMesh) {
        int vertexCount = aMesh.vertexCount;
        this.skyIntensity = new float[vertexCount];
        this.shadowIntensity = new float[vertexCount];
        this.skyLightColors = new Color[vertexCount];
        this.shadowColors = new Color[vertexCount];

        for (int i = 0; i < vertexCount; i++) {
            this.skyIntensity[i] = this.shadowIntensity[i] = 1f;
            this.skyLightColors[i] = this.shadowColors[i] = Color.white;
        }
        // Mesh.colors returns a new copy on each read, so the two fields get separate arrays.
        // Without mesh colors, both fields alias skyLightColors, and a write through any of the
        // three is seen by all.
        if (aMesh.colors.Length > 0) {
            this.vertexColors = aMesh.colors;
            this.sourceVertexColors = aMesh.colors;
        } else {
            this.vertexColors = skyLightColors;
            this.sourceVertexColors = skyLightColors;
        }
    }

    /// <summary>
    /// Only the references are released, so the arrays can be collected.
    /// </summary>
    public void Dispose() {
        this.skyIntensity = null;
        this.skyLightColors = null;
        this.shadowIntensity = null;
        this.shadowColors = null;
        this.vertexColors = null;
        this.sourceVertexColors = null;
        this.adjacentlookUp = null;
    }
}

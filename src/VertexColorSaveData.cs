/*
 * Pairs a baked object's name and position with its color data, listed for JSON.
 */
using System.Collections.Generic;

[System.Serializable]
public class VertexColorSaveData {
    public string name;
    public float[] position;
    public VertexColorData vertexColorData;
}

[System.Serializable]
public class VertexColorSaveList {
    public List<VertexColorSaveData> vertexColorSaveData;
}

using UnityEngine;

/// <summary>
/// Bakes sky light (ambient occlusion) and sun shadow into the vertex colours of this object's
/// mesh. Intensities are 0..1 per vertex; 1 keeps the source colour, 0 multiplies it by the sky or
/// shadow colour.
/// </summary>
public class VertexColorDataScript : MonoBehaviour {
    public VertexColorData vertexColorData;

    Mesh mesh;
    int storedLayer;
    Collider addedCollider;

    public void Initialize() {
        mesh = GetComponent<MeshFilter>().mesh;
        vertexColorData = new VertexColorData();
        vertexColorData.Initialize(mesh);

        // Without mesh colours the data aliases both colour arrays to skyLightColors; give them
        // their own white arrays so the source stays white.
        if (vertexColorData.sourceVertexColors == vertexColorData.skyLightColors) {
            vertexColorData.sourceVertexColors = (Color[])vertexColorData.skyLightColors.Clone();
            vertexColorData.vertexColors = (Color[])vertexColorData.skyLightColors.Clone();
        }
    }

    /// <summary>
    /// Puts the object on layer 31, the only layer the bake's rays see, with a collider to block
    /// them.
    /// </summary>
    public void Store() {
        storedLayer = gameObject.layer;
        gameObject.layer = 31;

        if (GetComponent<Collider>() == null) {
            addedCollider = gameObject.AddComponent<MeshCollider>();
        }
    }

    public void Restore() {
        gameObject.layer = storedLayer;

        if (addedCollider != null) {
            DestroyImmediate(addedCollider);
            addedCollider = null;
        }
    }

    public void Bake(VertexBakeData aData) {
        if (mesh == null) {
            Initialize();
        }

        if (aData.bakeAO) {
            mesh.GetSkyLightIntensity(vertexColorData.skyIntensity, transform, aData.samples);
        } else {
            for (int i = 0; i < vertexColorData.skyIntensity.Length; i++) {
                vertexColorData.skyIntensity[i] = 1f;
            }
        }

        // The way the sun's light travels.
        Vector3 lightDirection = Quaternion.Euler(Ambient.currentAmbientData.eulerAngles) * Vector3.forward;
        mesh.GetShadowIntensity(vertexColorData.shadowIntensity, transform, lightDirection);

        CreateSkyLightColors(aData.skyColor);
        CreateShadowColors(aData.shadowColor);
        AssignColors(aData);
    }

    public void CreateSkyLightColors(Color aSkyColor) {
        for (int i = 0; i < vertexColorData.skyLightColors.Length; i++) {
            vertexColorData.skyLightColors[i] = Color.Lerp(aSkyColor, Color.white, vertexColorData.skyIntensity[i]);
        }
    }

    public void CreateShadowColors(Color aShadowColor) {
        for (int i = 0; i < vertexColorData.shadowColors.Length; i++) {
            vertexColorData.shadowColors[i] = Color.Lerp(aShadowColor, Color.white, vertexColorData.shadowIntensity[i]);
        }
    }

    public void AssignColors(VertexBakeData aData) {
        for (int i = 0; i < vertexColorData.vertexColors.Length; i++) {
            vertexColorData.vertexColors[i] = vertexColorData.sourceVertexColors[i] * vertexColorData.skyLightColors[i] * vertexColorData.shadowColors[i];
        }

        mesh.colors = vertexColorData.vertexColors;
    }
}

/*
 * Holds one serializable ambient lighting preset: ambient, sun and fog settings, plus lists of the
 * materials the preset drives. Colors and sun angles are kept as private float arrays marked for
 * serialization. Properties convert them with ToColor, ToVector3 and ToArray. The two material
 * methods read ambientColor and the vc fields at the moment they run, so later changes to those
 * fields do not reach materials already stored or created.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class AmbientData
{
    [Header("Data")]
    public string name = "DefaultAmbient";
    public AmbientModes ambientMode;
    [Header("Ambient")]
    [SerializeField]
    private float[] AmbientColor = { 0.44f, 0.35f, 0.29f, 1.0f };
    [Header("Sun")]
    [SerializeField]
    private float[] LightColor = { 1.0f, 1.0f, 1.0f, 1.0f };
    public float lightIntensity = 1.0f;
    public bool shadows = true;
    public float shadowStrength = 1.0f;
    [NonSerialized]
    public GameObject sun;
    [NonSerialized]
    public Light sunLight;
    [SerializeField]
    private float[] EulerAngles = new float[] { 45f, 45f, 0f}; 
    [Header("Fog")]
    public bool fog;
    [SerializeField]
    private float[] FogColor = { 0.44f, 0.35f, 0.29f, 1.0f };
    public FogModes fogMode = FogModes.ExponentialSquared;
    public float density = 0.01f;
    public float startDistance = 0.0f;
    public float endDistance = 100.0f;
    [Header("Materials")]
    [NonSerialized]
    public List<Material> vcControlledMaterials;
    [NonSerialized]
    public List<Material> standardControlledMaterials;
    public float vcIntensity = 1f;
    public float vcOpacity = 1f;
    private bool vcMaterialsFoldout = false;
    private bool standardMaterialsFoldout = false;
    [Header("Light Baking (VC)")]
    public string vertexBakeData = "None";
    public enum AmbientModes
    {
        Color,
        Gradient,
        Skybox,
    }

    public enum FogModes
    {
        Linear,
        Exponential,
        ExponentialSquared,
    }

    public Color ambientColor
    {
        get
        {
            return AmbientColor.ToColor();
        }
        set
        {
            AmbientColor = value.ToArray();
        }
    }

    public Color lightColor
    {
        get
        {
            return LightColor.ToColor();
        }
        set
        {
            LightColor = value.ToArray();
        }
    }

    private float lightRotationX = 45f;
    private float lightRotationY = 45f;

    public Vector3 eulerAngles
    {
        get
        {
            return EulerAngles.ToVector3();
        }
        set
        {
            EulerAngles = value.ToArray();
        }
    }

    public Color fogColor
    {
        get
        {
            return FogColor.ToColor();
        }
        set
        {
            FogColor = value.ToArray();
        }
    }

    /// <summary>
    /// Changes an existing material in place. Only shaders named Standard or the Unit shader
    /// qualify, and a material already in the list is skipped. Each remaining material gets a white
    /// base color, the ambient color as emission and its main texture as emission map.
    /// </summary>
    public void StoreStandardMaterial(Material aMaterial)
    {
        if (standardControlledMaterials == null)
        {
            standardControlledMaterials = new List<Material>();
        }

        if (aMaterial.shader.name != "Standard" && aMaterial.shader.name != "Operation Desert Road/Unit")
        {
            return;
        }

        if (standardControlledMaterials.Contains(aMaterial))
        {
            return;
        }
        
        aMaterial.SetColor("_Color", Color.white);
        aMaterial.SetColor("_EmissionColor", ambientColor);
        aMaterial.SetTexture("_EmissionMap", aMaterial.mainTexture);
        standardControlledMaterials.Add(aMaterial);
    }

    public Material GetVCMaterial(Material aMaterial)
    {
        if (vcControlledMaterials == null)
        {
            vcControlledMaterials = new List<Material>();
        }

        // The lookup key is the source name with VC in front, e.g. a material named Rock maps to
        // VCRock. Two source materials that share a name therefore share one generated material.
        string materialName = "VC" + aMaterial.name;

        foreach (Material m in vcControlledMaterials)
        {
            if (m.name == materialName)
            {
                return m;
            }
        }

        Shader s = Shader.Find("Zennodor/UnlitVertexColors");

        Material newMaterial = new Material(s);
        newMaterial.name = materialName;
        newMaterial.mainTexture = aMaterial.mainTexture;
        newMaterial.SetColor("_Color", Color.white);
        newMaterial.SetColor("_EmissionColor", ambientColor);
        // Intensity and opacity are copied once here, so a material returned from the cache keeps
        // the values it was created with.
        newMaterial.SetFloat("_Intensity", vcIntensity);
        newMaterial.SetFloat("_Opacity", vcOpacity);
        vcControlledMaterials.Add(newMaterial);
        return newMaterial;
    }
}

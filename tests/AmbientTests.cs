/*
 * Checks the ambient and vertex-colour bake code against a running game: applying an ambient
 * picked from campaign data, copying and caching materials, baking sky and shadow intensities by
 * casting rays and tinting mesh colours with them, loading a block's saved intensities from a
 * binary file, and the mesh helpers for vertex lookup, ray counting and blur. The tests share
 * static state in Campaign, Ambient and VertexBake. Two of them write files under the Resources
 * folder and remove them in finally blocks, so a failed step still cleans up. The static helpers
 * at the end build meshes and the expected colours.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

public class AmbientTests
{
    /// <summary>
    /// Relative to the working directory; the bake and block tests build their file paths from it.
    /// </summary>
    const string resources = "Assets/Project Assets/Resources/";

    [Fact]
    public void AmbientIsSetFromTheCampaignsPick()
    {
        // Each test starts with this line and goes on only when Isolated.Run(this) returns false.
        if (Isolated.Run(this)) return;
        TestGame.Start();

        // With randomAmbient off, RandomAmbient must return defaultAmbient, so every value
        // asserted below belongs to that ambient.
        Campaign.campaignData.randomAmbient = false;
        Campaign.campaignData.defaultAmbient = "DefaultAmbient";
        Ambient.Set(Ambient.RandomAmbient());

        AmbientData data = Ambient.currentAmbientData;
        // Kept in a local so the second Set can be shown to change this same Light in place.
        Light sunLight = data.sunLight;
        Assert.Equal("DefaultAmbient", data.name);
        Assert.Same(GameObject.Find("Sun"), data.sun);
        Assert.Same(data.sun.GetComponent<Light>(), sunLight);
        Assert.Equal(AmbientMode.Flat, RenderSettings.ambientMode);
        Assert.True(RenderSettings.ambientLight == new Color(0.44f, 0.35f, 0.29f, 1f));
        Assert.Equal(1f, sunLight.intensity);
        Assert.True(data.sun.transform.eulerAngles == new Vector3(45f, 45f, 0f));
        Assert.True(RenderSettings.fog);
        Assert.Equal(FogMode.ExponentialSquared, RenderSettings.fogMode);
        VertexBakeData bake = VertexBake.currentVertexBakeData;
        Assert.Equal("DefaultBake", bake.name);
        Assert.True(bake.skyColor == new Color(0.6f, 0.7f, 0.9f, 1f));

        // A random pick comes from the campaign's list; "None" leaves the bake alone.
        Campaign.campaignData.randomAmbient = true;
        Campaign.dataList.ambients = new List<string> { "DuskAmbient" };
        Ambient.Set(Ambient.RandomAmbient());

        Assert.Equal("DuskAmbient", Ambient.currentAmbientData.name);
        Assert.Equal(0.8f, sunLight.intensity);
        Assert.True(sunLight.color == new Color(1f, 0.7f, 0.5f, 1f));
        Assert.Same(bake, VertexBake.currentVertexBakeData);
    }

    [Fact]
    public void MaterialControlTakesStandardOnceAndCachesVertexColourCopiesByName()
    {
        if (Isolated.Run(this)) return;
        AmbientData data = new AmbientData { vcIntensity = 0.5f, vcOpacity = 0.25f };
        Texture2D texture = new Texture2D(2, 2);
        Material standard = new Material(Shader.Find("Standard")) { name = "A", color = Color.red, mainTexture = texture };
        Material unit = new Material(Shader.Find("Operation Desert Road/Unit"));
        Material other = new Material(Shader.Find("Sprites/Default"));

        // Storing the same material twice and one with another shader checks the list rule: a
        // duplicate is kept once, and the Sprites material is not taken.
        data.StoreStandardMaterial(standard);
        data.StoreStandardMaterial(standard);
        data.StoreStandardMaterial(unit);
        data.StoreStandardMaterial(other);

        Assert.Equal(new[] { standard, unit }, data.standardControlledMaterials);
        // Storing a Standard material rewrites it: its colour turns white, and its emission takes
        // the ambient colour with the main texture as the emission map.
        Assert.True(standard.color == Color.white);
        Assert.True(standard.GetColor("_EmissionColor") == data.ambientColor);
        Assert.Same(texture, standard.GetTexture("_EmissionMap"));

        // The copy is named "VC" plus the source name, so "A" gives "VCA"; it keeps the source
        // texture and takes vcIntensity and vcOpacity as its floats.
        Material vc = data.GetVCMaterial(standard);
        Assert.Equal(new object[] { "VCA", "Zennodor/UnlitVertexColors", texture, 0.5f, 0.25f },
            new object[] { vc.name, vc.shader.name, vc.mainTexture, vc.GetFloat("_Intensity"), vc.GetFloat("_Opacity") });
        // A new material with the same name gets the cached copy back, so the cache is keyed by
        // name alone; unit, not named "A", gets another copy.
        Assert.Same(vc, data.GetVCMaterial(new Material(Shader.Find("Standard")) { name = "A" }));
        Assert.NotSame(vc, data.GetVCMaterial(unit));
    }

    [Fact]
    public void BakeSavesAndRecoloursTheScenesVertexColours()
    {
        if (Isolated.Run(this)) return;
        Mesh cubeMesh = Cube();
        // A source red of 0.5 lets AssertColours show that the colours are always the source times
        // the tints, even after a recolour.
        cubeMesh.colors = Enumerable.Repeat(new Color(0.5f, 1f, 1f, 1f), 24).ToArray();
        GameObject cube = MeshObject(cubeMesh, Vector3.zero);
        cube.layer = 16;
        VertexColorDataScript cubeScript = cube.AddComponent<VertexColorDataScript>();
        // The blocker has its own collider; it only blocks on the bake's layer.
        GameObject blocker = MeshObject(Cube(), new Vector3(-0.5f, 3f, 0f));
        BoxCollider box = blocker.AddComponent<BoxCollider>();
        // The 0.4 by 0.2 by 1.2 box at height 3 lies straight above the top face's x = -0.5
        // vertices, whose z of ±0.5 falls inside the box's ±0.6. It is not above the x = 0.5
        // vertices.
        box.size = new Vector3(0.4f, 0.2f, 1.2f);
        blocker.AddComponent<VertexColorDataScript>();

        VertexBake.Set("DefaultBake");
        // Bake must leave each object's layer and colliders as it found them: the cube keeps layer
        // 16 and has no collider, and the blocker keeps layer 0 and its own box.
        VertexBake.Bake();

        VertexColorData data = cubeScript.vertexColorData;
        Vector3[] vertices = cubeMesh.vertices, normals = cubeMesh.normals;
        for (int i = 0; i < 24; i++)
        {
            if (normals[i] == Vector3.up)
            {
                // Under the blocker one of the 9 sky samples is blocked.
                Assert.Equal(vertices[i].x < 0 ? 8f / 9f : 1f, data.skyIntensity[i], 4);
                Assert.Equal(1f, data.shadowIntensity[i]);
            }
            if (normals[i] == Vector3.down || normals[i] == Vector3.right || normals[i] == Vector3.forward)
            {
                Assert.Equal(0f, data.shadowIntensity[i]);
            }
        }
        AssertColours(cube, data, 0.5f, VertexBake.currentVertexBakeData);
        Assert.Equal(16, cube.layer);
        Assert.Null(cube.GetComponent<Collider>());
        Assert.Equal(0, blocker.layer);
        Assert.Same(box, blocker.GetComponent<Collider>());

        // Recolouring reuses the stored intensities without a new bake, and AssignColors must
        // again start from the untinted 0.5-red source, not from the colours of the first bake.
        VertexBakeData bake = VertexBake.currentVertexBakeData;
        bake.name = "AmbientTestsBake";
        bake.skyColor = Color.red;
        bake.shadowColor = Color.blue;
        VertexBake.UpdateSkyColor();
        VertexBake.UpdateShadowColor();
        VertexBake.AssignColors();
        AssertColours(cube, data, 0.5f, bake);

        string path = resources + "Data/VertexBake/AmbientTestsBake.json";
        try
        {
            // Set reads the file back before finally deletes it, so loaded holds what SaveAsJson
            // wrote under the bake's new name.
            VertexBake.SaveAsJson();
            VertexBake.Set("AmbientTestsBake");
        }
        finally
        {
            File.Delete(path);
        }
        VertexBakeData loaded = VertexBake.currentVertexBakeData;
        Assert.Equal(new object[] { "AmbientTestsBake", 0, 1, true }, new object[] { loaded.name, loaded.skyType, loaded.sampleLevel, loaded.bakeAO });
        Assert.True(loaded.skyColor == Color.red && loaded.shadowColor == Color.blue);
    }

    [Fact]
    public void BlockGetsItsSavedVertexColoursByNameAndPosition()
    {
        if (Isolated.Run(this)) return;
        VertexBake.Set("DefaultBake");
        // made records whether the folder was missing, so finally removes the folder only when
        // this test created it.
        string folder = resources + "Data/Blocks/SavedVertexColors";
        string path = folder + "/AmbientTestsBlockVertexColors.bytes";
        bool made = !Directory.Exists(folder);
        Directory.CreateDirectory(folder);
        // The entries differ only by name or z, so just the first matches both the prefab name and
        // the block's position.
        VertexColorSaveList list = new VertexColorSaveList { vertexColorSaveData = new List<VertexColorSaveData> {
            Saved("DesertRoad_Prefab", 0f, new[] { 0f, .5f, 1f, 1f }, new[] { 1f, 1f, 0f, .5f }),
            Saved("DesertRoad_Prefab", 1f, new float[4], new float[4]),
            Saved("Other", 0f, new float[4], new float[4]),
        } };
        GameObject block;
        try
        {
            using (FileStream stream = File.Create(path))
            {
                new BinaryFormatter().Serialize(stream, list);
            }
            // The saved-colour file name is expected to be the block file name with ".bytes"
            // replaced by "VertexColors.bytes": AmbientTestsBlock.bytes becomes
            // AmbientTestsBlockVertexColors.bytes.
            block = new BlockData { blockPrefab = "DesertRoad_Prefab", fileName = "AmbientTestsBlock.bytes" }.Initialize();
        }
        finally
        {
            File.Delete(path);
            if (made) Directory.Delete(folder);
        }

        VertexColorData data = block.GetComponent<VertexColorDataScript>().vertexColorData;
        Assert.Equal(new[] { 0f, .5f, 1f, 1f }, data.skyIntensity);
        Assert.Equal(new[] { 1f, 1f, 0f, .5f }, data.shadowIntensity);
        AssertColours(block, data, 1f, VertexBake.currentVertexBakeData);
    }

    [Fact]
    public void VertexLookupsFindNearestEqualAndSimilarVertices()
    {
        if (Isolated.Run(this)) return;
        Mesh mesh = new Mesh { vertices = new[] { new Vector3(-1, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 2, 0) } };
        Transform t = new GameObject("T").transform;
        t.position = new Vector3(10, 0, 0);
        t.localScale = new Vector3(2, 2, 2);

        // With position (10,0,0) and scale 2, the vertices sit at (8,0,0), (12,0,0) and (10,4,0).
        // From (10,0,0) the first two are both 2 away, and the earlier one is returned in world
        // coordinates. From (10,3,0) the third is 1 away, against about 3.6 for the others.
        Assert.True(mesh.GetNearestVertexTo(t, new Vector3(10, 0, 0)) == new Vector3(8, 0, 0));
        Assert.True(mesh.GetNearestVertexTo(t, new Vector3(10, 3, 0)) == new Vector3(10, 4, 0));

        float tilt = 0.05f * Mathf.Deg2Rad, far = 0.2f * Mathf.Deg2Rad;
        mesh = new Mesh
        {
            vertices = new[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.right, new Vector3(0.000001f, 0, 0) },
            normals = new[] { Vector3.up, new Vector3(Mathf.Sin(tilt), Mathf.Cos(tilt), 0), new Vector3(Mathf.Sin(far), Mathf.Cos(far), 0), Vector3.right, Vector3.up, Vector3.up },
        };
        // A position match ignores normals and accepts the 0.000001 offset but not 0.001. A
        // similar vertex also needs a close normal: the 0.05° tilt passes, while 0.2° and 90° do
        // not. The vertex asked about is left out.
        Assert.Equal(new[] { 0, 1, 2, 3, 5 }, mesh.GetVertexIndex(Vector3.zero));
        Assert.Empty(mesh.GetVertexIndex(new Vector3(0.001f, 0, 0)));
        Assert.Equal(new[] { 1, 5 }, mesh.GetSimilarVertices(0));
    }

    [Fact]
    public void SkyAndShadowIntensityCountClearRaysOnTheBakeLayer()
    {
        if (Isolated.Run(this)) return;
        float tilt = 0.05f * Mathf.Deg2Rad;
        Mesh mesh = new Mesh
        {
            vertices = new[] { Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(5, 0, 0) },
            normals = new[] { Vector3.up, new Vector3(-Mathf.Sin(tilt), Mathf.Cos(tilt), 0), Vector3.down, Vector3.up },
        };
        Transform t = new GameObject("T").transform;
        GameObject blocker = new GameObject("Blocker");
        blocker.layer = 31;
        // Only the layer-31 collider blocks; the one at (0,3,0) is above vertex 0 but is on the
        // default layer.
        blocker.AddComponent<BoxCollider>().center = new Vector3(5, 3, 0);
        new GameObject("Ignored").AddComponent<BoxCollider>().center = new Vector3(0, 3, 0);
        // The last sample is only just above the up normal: behind the tilted copy's normal.
        List<Vector3> samples = new List<Vector3> { Vector3.up, Vector3.down, new Vector3(1, 0.0005f, 0).normalized };
        float[] sky = new float[4], shadow = new float[4];

        mesh.GetSkyLightIntensity(sky, t, samples);
        mesh.GetShadowIntensity(shadow, t, Vector3.down);

        // The tilted copy reuses the first's value; the down-facing copy at the same place does not.
        float[] expected = { 2f / 3f, 2f / 3f, 1f / 3f, 1f / 3f };
        for (int i = 0; i < 4; i++) Assert.Equal(expected[i], sky[i], 4);
        // With Vector3.down as the light direction, vertices 0 and 1 are lit, vertex 2 faces away
        // and vertex 3 is under the blocker.
        Assert.Equal(new[] { 1f, 1f, 0f, 0f }, shadow);
    }

    [Fact]
    public void BlurFollowsTrianglesAndSmoothCopies()
    {
        if (Isolated.Run(this)) return;
        // Triangles 0-1-2 and 3-4-5 join through same-normal copies; 6-7-8 is a hard edge; 9 is loose.
        Vector3 o = Vector3.zero, x = Vector3.right, z = Vector3.forward, up = Vector3.up;
        Mesh mesh = new Mesh
        {
            vertices = new[] { o, x, z, x, x + z, z, x, x + up, x + z, up * 5 },
            normals = new[] { up, up, up, up, up, up, x, x, x, up },
            triangles = new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 },
        };

        // Vertices 1 and 3 both sit at x and face up, so table[1] spans both triangles. Vertex 6
        // is also at x but faces x, so it stays in its own triangle. Each list includes the vertex
        // itself.
        Dictionary<int, List<int>> table = mesh.BuildAdjacentVerticesTable();
        Assert.Equal(new[] { 0, 1, 2 }, table[0].OrderBy(i => i));
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, table[1].OrderBy(i => i));
        Assert.Equal(new[] { 6, 7, 8 }, table[6].OrderBy(i => i));
        Assert.False(table.ContainsKey(9));

        Color[] colors = { Grey(0.2f), Grey(0.6f), Grey(1f) };
        Dictionary<int, List<int>> one = new Dictionary<int, List<int>> { { 0, new List<int> { 0, 1, 2 } } };
        // Strength 0 changes nothing. At 0.5, vertex 0 moves halfway to its neighbours' mean,
        // (0.2+0.6+1)/3 = 0.6, so 0.2 becomes 0.4; vertex 1 has no key in one and keeps 0.6.
        mesh.BlurVertexColors(colors, one, 0f);
        Assert.True(colors[0] == Grey(0.2f));
        mesh.BlurVertexColors(colors, one, 0.5f);
        Assert.True(colors[0] == Grey(0.4f) && colors[1] == Grey(0.6f));

        colors = Enumerable.Range(0, 10).Select(i => Grey(i / 10f)).ToArray();
        // The older blur returns a new array and leaves the input as it was. Vertex 0 gets
        // (0+0.1+0.2)/3 = 0.1, vertex 1 gets the mean of 0 to 0.5 over six values, 0.25, and loose
        // vertex 9 gets clear.
        Color[] blurred = mesh.BlurVertexColorsOld(colors);
        Assert.True(blurred[0] == Grey(0.1f) && blurred[1] == Grey(0.25f) && blurred[9] == Color.clear);
        Assert.True(colors[0] == Grey(0f));
        Assert.Empty(mesh.BlurVertexColorsOld());
    }

    static void AssertColours(GameObject anObject, VertexColorData aData, float aSourceRed, VertexBakeData aBake)
    {
        Color[] colors = anObject.GetComponent<MeshFilter>().mesh.colors;
        for (int i = 0; i < colors.Length; i++)
        {
            // Expected = source × Lerp(skyColor, white, sky) × Lerp(shadowColor, white, shadow):
            // an intensity of 1 leaves the source, and 0 multiplies it by the bake colour.
            Color expected = new Color(aSourceRed, 1f, 1f, 1f) * Color.Lerp(aBake.skyColor, Color.white, aData.skyIntensity[i])
                * Color.Lerp(aBake.shadowColor, Color.white, aData.shadowIntensity[i]);
            Assert.True(colors[i] == expected);
        }
    }

    static VertexColorSaveData Saved(string aName, float aZ, float[] aSky, float[] aShadow)
    {
        return new VertexColorSaveData { name = aName, position = new float[] { 0f, 0f, aZ },
            vertexColorData = new VertexColorData { skyIntensity = aSky, shadowIntensity = aShadow } };
    }

    static GameObject MeshObject(Mesh aMesh, Vector3 aPosition)
    {
        GameObject go = new GameObject("Mesh");
        // Only a MeshFilter is added, so any collider found on the object after a bake was left
        // there by the bake.
        go.AddComponent<MeshFilter>().sharedMesh = aMesh;
        go.transform.position = aPosition;
        return go;
    }

    // The unit cube: 4 vertices a face with the face's normal.
    static Mesh Cube()
    {
        List<Vector3> vertices = new List<Vector3>(), normals = new List<Vector3>();
        List<int> triangles = new List<int>();
        foreach (Vector3 n in new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back })
        {
            // u runs across the face (up for x faces, right otherwise) and v = n × u. For n = up,
            // u = right and v = (0,0,-1), so the first corner is (-0.5, 0.5, 0.5).
            Vector3 u = n.x != 0 ? Vector3.up : Vector3.right, v = Vector3.Cross(n, u);
            int first = vertices.Count;
            vertices.AddRange(new[] { n - u - v, n + u - v, n + u + v, n - u + v }.Select(p => p * 0.5f));
            normals.AddRange(Enumerable.Repeat(n, 4));
            // Faces share no vertices, so each of the 24 vertices keeps its own face's normal.
            triangles.AddRange(new[] { first, first + 1, first + 2, first, first + 2, first + 3 });
        }
        return new Mesh { vertices = vertices.ToArray(), normals = normals.ToArray(), triangles = triangles.ToArray() };
    }

    static Color Grey(float aValue)
    {
        return new Color(aValue, aValue, aValue, 1f);
    }
}

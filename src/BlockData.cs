using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System;

/// <summary>
/// Stored with BinaryFormatter, so renaming or removing fields can break reading older block files.
/// </summary>
[Serializable]
public class BlockData
{
    /// <summary>
    /// Only Scenery, First and Last change the build; anything else is built as a normal block.
    /// </summary>
    public enum Types
    {
        Normal,
        First,
        Last,
        Scenery,
    }

    [ReadOnly]
    public string blockPrefab;
    [ReadOnly]
    public float[] gridSize = new float[] { 4f, 4f };
    [ReadOnly]
    public List<BlockEntityData> entities = new List<BlockEntityData>();
    [NonSerialized]
    private GameObject Block;
    [NonSerialized]
    private bool Initialized = false;
    [HideInInspector]
    public string fileName = string.Empty;

    private Types type = Types.Normal;
    [HideInInspector]
    public bool preview = false;

    private bool gridSizeFoldout = false;

    public GameObject block
    {
        get { return Block; }
        set { Block = value;  }
    }

    public bool initialized
    {
        get { return Initialized; }
    }

    public GameObject Initialize()
    {
        return Initialize(Types.Normal, false);
    }

    public GameObject Initialize(bool aPreview)
    {
        return Initialize(Types.Normal, aPreview);
    }

    public GameObject Initialize(Types aType)
    {
        return Initialize(aType, false);
    }

    /// <summary>
    /// Loads the block prefab, strips its children, rebuilds the entities, applies saved vertex
    /// colours, and adds the finish for the last block.
    /// </summary>
    public GameObject Initialize(Types aType, bool aPreview)
    {
        //Fail safe if the data is empty - it should NEVER be empty! This is to prevent the editor from crashing in case a new data set was created and entities were put in there that are not assigned into 'blockPrefab'
        if (blockPrefab == string.Empty)
        {
            return null;
        }

        // Type and preview must be set before the entities are built, since both are passed to
        // each entity.
        type = aType;
        preview = aPreview;

        //Load prefab
        Block = Loader.LoadGameObject("Blocks/" + blockPrefab);

        //Destroy all children and add entities to the block - this is so the prefab from the Resources folder stays as an base prefab
        RemoveExistingContent();

        //Add entities
        if (type == Types.Scenery)
        {
            BuildSceneryEntities();
        }
        else
        {
            BuildEntities();
        }

        //Add random vertex colors
        LoadVertexColors();

        //Make it a first/regular/last block
        if (type == Types.First)
        {
            First();
        }

        if (type == Types.Last)
        {
            Last();
        }

        //Remove components that will not be used/needed during editor build (this will also eliminate the slow Awake performance)
        if (aPreview && Application.isEditor)
        {
            // In editor previews only components with these type names are kept; the rest are
            // destroyed right away.
            List<string> components = new List<string>
            {
                "Transform",
                "MeshFilter",
                "MeshRenderer",
                "MeshCollider",
                "VertexBakeDataScript"
            };

            Component[] childComponents = block.GetComponentsInChildren(typeof(Component));

            foreach (Component comp in childComponents)
            {
                string _compName = comp.GetType().Name;

                if (!components.Contains(_compName))
                {
                    GameObject.DestroyImmediate(comp);
                }
            }
        }

        Initialized = true;
        return block;
    }

    public void RemoveExistingContent() //This will basically "Unpack" the prefab and remove all references - this is so when changes are done to the prefab it won't mess up the saved block data!
    {
        // Goes from the last child to the first, because destroying children changes the later
        // indices.
        int _nrOfChildGO = block.transform.childCount - 1;

        for (int i = _nrOfChildGO; i >= 0; i--)
        {
            Transform _child = block.transform.GetChild(i);

            // Children with "Water" in their names survive the strip.
            if (_child == block.transform || _child.name.Contains("Water"))
            {
                continue;
            }

            if (Application.isEditor)
            {
                GameObject.DestroyImmediate(_child.gameObject);
            }
            else
            {
                GameObject.Destroy(_child.gameObject);
            }
        }
    }

    private void BuildEntities()
    {
        foreach (BlockEntityData entity in entities)
        {
            entity.Initialize(block, type, preview);
        }
    }

    private void BuildSceneryEntities()
    {
        foreach (BlockEntityData entity in entities)
        {
            // Scenery blocks only build misc, foliage and building entities.
            if (entity.type == global::Block.Entities.Misc || entity.type == global::Block.Entities.Foliage || entity.type == global::Block.Entities.Buildings)
            {
                entity.Initialize(block, type, preview);
            }
        }
    }

    private void First()
    {

    }

    private void Last() //Regular ones can add a 3rd or 4th type of road for variation
    {
        // The finish prefab is placed 32 units along the block's local forward axis.
        GameObject _finish = Loader.LoadGameObject("Helpers/Finish_Prefab");
        _finish.transform.parent = block.transform;
        _finish.transform.Translate(0f, 0f, 32f);
    }

    /// <summary>
    /// Clears the prefab name too, so a later Initialize returns null until a prefab name is set
    /// again.
    /// </summary>
    public void Clear()
    {
        blockPrefab = string.Empty;

        if (Application.isEditor)
        {
            GameObject.DestroyImmediate(block);
        }
        else
        {
            GameObject.Destroy(block);
        }

        block = null;
        Initialized = false;
    }

    /// <summary>
    /// This function is for an overkill amount of effort and time to save Vertex Colors on the buildings. Will not be used tho as the gain is much higher by simple randomizing since you won't get bored playing the same blocks
    /// </summary>

    public void SaveVertexColors()
    {
    }

    /// <summary>
    /// Skips blocks without a saved colour file; saved entries are matched to objects by both name
    /// and exact world position.
    /// </summary>
    public void LoadVertexColors()
    {
        VertexColorSaveList vertexColorSaveList = new VertexColorSaveList();
        TextAsset myTextAsset = Resources.Load<TextAsset>("Data/Blocks/SavedVertexColors/" + fileName.Split('.')[0] + "VertexColors");
        
        if (myTextAsset == null)
        {
            return;
        }

        vertexColorSaveList = Deserialize(myTextAsset);
        Resources.UnloadAsset(myTextAsset);
        VertexColorDataScript[] vertexColorDataScripts = block.GetComponentsInChildren<VertexColorDataScript>();

        foreach (VertexColorDataScript vertexColorDataScript in vertexColorDataScripts)
        {
            foreach (VertexColorSaveData saveData in vertexColorSaveList.vertexColorSaveData)
            {
                // An exact Vector3 equality test, so a moved object no longer gets its saved
                // colours.
                if (saveData.name == vertexColorDataScript.gameObject.name && vertexColorDataScript.transform.position == saveData.position.ToVector3())
                {
                    vertexColorDataScript.Initialize();
                    vertexColorDataScript.vertexColorData.skyIntensity = saveData.vertexColorData.skyIntensity;
                    vertexColorDataScript.vertexColorData.shadowIntensity = saveData.vertexColorData.shadowIntensity;

                    //Proper colors are NOT saved since we save the vertexColorData. Need to create new ones. But with the same color values as to keep them consistent
                    vertexColorDataScript.CreateSkyLightColors(VertexBake.currentVertexBakeData.skyColor);
                    vertexColorDataScript.CreateShadowColors(VertexBake.currentVertexBakeData.shadowColor);

                    vertexColorDataScript.AssignColors(VertexBake.currentVertexBakeData);
                    saveData.vertexColorData.Dispose();
                }
            }
        }
        
        vertexColorSaveList = null;
    }

    private VertexColorSaveList Deserialize(TextAsset aTextAsset)
    {
        VertexColorSaveList vertexColorSaveList = null;

        using (MemoryStream memoryStream = new MemoryStream(aTextAsset.bytes))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            vertexColorSaveList = (VertexColorSaveList)formatter.Deserialize(memoryStream);
        }

        return vertexColorSaveList;
    }

    public void DestroyBlock()
    {
        Clear();
    }
}

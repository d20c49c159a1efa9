/*
 * Holds one placed object of a block as serializable data (a prefab name, an entity category and a
 * transform kept as float arrays) and turns it into a live scene object. Initialize filters out
 * some entities by block position and prefab, swaps some prefab names, loads the object through
 * Loader, applies the stored transform and parent, and in preview strips it down to rendering
 * components. StoreTransform copies a live object's transform back into the arrays so it is kept
 * with the data.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class BlockEntityData
{
    [ReadOnly]
    public string entityPrefab;
    [ReadOnly]
    public Block.Entities type;

    /// <summary>
    /// Not serialized, so only the prefab name and transform arrays travel with the data; after
    /// deserialization this stays null until Initialize loads an object or the entity setter
    /// assigns one.
    /// </summary>
    [System.NonSerialized]
    GameObject Entity;
    bool foldout;
    /// <summary>
    /// Position and scale hold three floats and rotation four; the properties below convert through
    /// ToVector3, ToQuaternion and ToArray, so each get builds a new struct and each set replaces
    /// the whole array.
    /// </summary>
    float[] Position = new float[3];
    float[] Rotation = new float[4];
    float[] Scale = new float[3];

    public GameObject entity
    {
        get { return Entity; }
        set { Entity = value; }
    }

    public Vector3 position
    {
        get { return Position.ToVector3(); }
        set { Position = value.ToArray(); }
    }

    public Quaternion rotation
    {
        get { return Rotation.ToQuaternion(); }
        set { Rotation = value.ToArray(); }
    }

    public Vector3 scale
    {
        get { return Scale.ToVector3(); }
        set { Scale = value.ToArray(); }
    }

    public void Initialize(GameObject aParent, BlockData.Types aType, bool aPreview)
    {
        // Skip gameplay entities at the outer ends of the first and last blocks
        if(aType == BlockData.Types.First || aType == BlockData.Types.Last)
        {
            if(type == Block.Entities.Destructibles || type == Block.Entities.Enemies || type == Block.Entities.Soldiers || type == Block.Entities.PickUps)
            {
                // Uses the stored position before any block offset: in a First block an entity at
                // z 20 is dropped and one at z 40 is kept; in a Last block only entities with
                // negative z survive.
                if(aType == BlockData.Types.First && (position.z <= 32))
                    return;

                if(aType == BlockData.Types.Last && (position.z >= 0))
                    return;
            }
        }
        // Check to remove non-implemented pickups
        if(type == Block.Entities.PickUps && PickUps.pickupsNotImplemented.Contains(entityPrefab))
        {
            Debug.Log("<color=red>[BlockEntityData] Initialize() Skipping a non-implemented pickup</color>");
            return;
        }

        // Check to randomize the type of special attack
        bool randomSpecialAttacks = Campaign.campaignData.buildRandomSpecialAttacks;
        // Only outside preview. Random.Range with ints excludes its maximum, so any index from 0
        // to Count-1 can be picked; the new name is written back into entityPrefab, so later calls
        // on this data see the replacement.
        if (SpecialAttacks.pickUpNames.Contains(entityPrefab) && randomSpecialAttacks && (!aPreview))
        {
            entityPrefab = SpecialAttacks.pickUpNames[Random.Range(0, SpecialAttacks.pickUpNames.Count)];
            Debug.Log("[BlockEntityData] Initialize(). <color=yellow>Replacing Special Attack with random one.</color>");
        }
        // Check for the norronor billboard we don't use
        if (entityPrefab == "MiscBillboardNorronor_Prefab")
        {
            Debug.Log("[BlockEntityData] Initialize(). <color=yellow>Replacing Norronor billboard.</color>");
            entityPrefab = "MiscBillboardF_Prefab";
        }

        // Check for enemies that are spawned as level scenery
        if(entityPrefab.Contains("EnemySoldier"))
        {
            // Returns before loading, so Entity keeps whatever it held before, which is null on
            // freshly deserialized data.
            Debug.LogError("STILL AN ENEMY");
            return;
        }

        // Load the entity with its transform and parent.
        Entity = Loader.LoadGameObject(type.ToString() + "/" + entityPrefab);
        Entity.transform.position = position;
        Entity.transform.rotation = rotation;
        Entity.transform.localScale = scale;

        // In case of a Pickup, we overwrite the scale info due to post-build placement errors
        if(type == Block.Entities.PickUps)
            Entity.transform.localScale = Vector3.one;

        // The transform is set before parenting; Unity keeps world position when parent is
        // assigned, so the later 128-unit block offset in Mission moves entities along with their
        // block.
        if (aParent != null)
            Entity.transform.parent = aParent.transform;

        // Extras
        if(type == Block.Entities.Enemies)
            Mission.enemiesBuilt++;

        // Preview keeps only Transform, MeshFilter and MeshRenderer on the object and all its
        // children; DestroyImmediate removes the others at once rather than at the end of the
        // frame.
        if(aPreview)
        {
            List<string> actualNamesList = new List<string>() { "Transform", "MeshFilter", "MeshRenderer" };
            Component[] componentList = entity.GetComponentsInChildren(typeof(Component));
            foreach (Component component in componentList)
            {
                string name = component.GetType().Name;
                if (!actualNamesList.Contains(name))
                    Object.DestroyImmediate(component);
            }
        }
    }

    /// <summary>
    /// Needs entity to be set; reads world position and rotation but local scale, mirroring what
    /// Initialize applies.
    /// </summary>
    public void StoreTransform()
    {
        position = entity.transform.position;
        rotation = entity.transform.rotation;
        scale = entity.transform.localScale;
    }
}

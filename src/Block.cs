/*
 * Picks block data files at random for a world and deserializes them into BlockData. AddBlocks
 * resets the working lists through ClearForBlocksGeneration and chooses one mission setting for
 * the whole call. It then calls Generate, which calls Load, once per requested block. Load filters
 * candidate names from blockList and, when duplicates are not allowed, drops names already in
 * builtBlocks. It records each name it loads in builtBlocks, so the duplicate rule holds only
 * within one AddBlocks call.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

public static class Block
{
    public enum Entities
    {
        None,
        Destructibles,
        Buildings,
        Civilians,
        Enemies,
        Foliage,
        Misc,
        PickUps,
        Soldiers,
    }

    public enum Difficulty
    {
        Default,
        Easy,
        Medium,
        Hard,
    }

    static string dataPath = string.Empty;
    static string userDataFolderName = "Project Assets/Resources/Data/Blocks";
    /// <summary>
    /// Both lists stay null until ClearForBlocksGeneration runs, so Load needs that call first.
    /// blockList is copied from Campaign.dataList.desertBlocks, which must already be loaded.
    /// </summary>
    private static List<string> blockList;
    private static List<string> builtBlocks;

    static Block()
    {
        dataPath = Application.dataPath + "/" + userDataFolderName;

        if (Application.isEditor)
        {
            if (!Directory.Exists(dataPath))
            {
                Directory.CreateDirectory(dataPath);
            }
        }
    }

    public static void ClearForBlocksGeneration()
    {
        blockList = new List<string>(Campaign.dataList.desertBlocks);
        builtBlocks = new List<string>();
    }

    public static List<BlockData> AddBlocks(Level.Worlds aWorld)
    {
        return AddBlocks(aWorld, 1);
    }

    public static List<BlockData> AddBlocks(Level.Worlds aWorld, int anAmount)
    {
        ClearForBlocksGeneration();
        List<BlockData> _blocksCollection = new List<BlockData>();
        Mission.Settings _setting;

        if (Campaign.campaignData.randomSetting)
        {
            // Random.Range with integers excludes the upper bound, so this yields 0, 1, 2 or 3
            // cast to Mission.Settings.
            _setting = (Mission.Settings)UnityEngine.Random.Range(0, 4);
        }
        else
        {
            _setting = Campaign.campaignData.defaultSetting;
        }

        //First regular blocks
        for (int i = 1; i <= anAmount; i++)
        {
            BlockData _blockData = Generate(aWorld, _setting);

            // Load returns null once no candidate is left, so the returned list can hold fewer
            // than anAmount blocks.
            if (_blockData == null)
            {
                Debug.Log("[MissionData]. GenerateBlocks(). <color=red>Exiting the loop! This means we are cannot build anymore blocks.\n This happens because we are trying to build more blocks then we have when we DON'T allow duplicate blocks. Turn off allowDuplicateBlocks in CampaignData to avoid this!</color>");
                break;
            }

            _blocksCollection.Add(_blockData);
        }

        return _blocksCollection;
    }

    public static BlockData Generate(Level.Worlds aWorld, Mission.Settings aSetting)
    {
        BlockData _blockData = Load(aWorld, aSetting);
        return _blockData;
    }

    public static void Save()
    {

    }

    public static BlockData Load(Level.Worlds aWorld, Mission.Settings aSetting)
    {
        string _world = aWorld.ToString();
        string _setting = aSetting.ToString();
        string _filename = string.Empty;

        if (Campaign.campaignData.useSettings)
        {
            List<string> _availableBlockList = new List<string>();

            foreach (string str in blockList)
            {
                // A plain substring test on the file name: a file qualifies when its name contains
                // the setting's enum name anywhere.
                if (str.Contains(_setting))
                {
                    _availableBlockList.Add(str);
                }
            }

            if (!Campaign.campaignData.allowDuplicateBlocks)
            {
                // RemoveDuplicates edits only this local copy, so blockList keeps every name for
                // later calls.
                _availableBlockList = RemoveDuplicates(_availableBlockList);
            }

            if (_availableBlockList.Count > 0)
            {
                _filename = _availableBlockList[UnityEngine.Random.Range(0, _availableBlockList.Count)];
            }
            else
            {
                return null;
            }
        }
        else
        {
            List<string> _availableBlockList = new List<string>(blockList);

            if (!Campaign.campaignData.allowDuplicateBlocks)
            {
                _availableBlockList = RemoveDuplicates(_availableBlockList);
            }

            if (_availableBlockList.Count > 0)
            {
                _filename = _availableBlockList[UnityEngine.Random.Range(0, _availableBlockList.Count)];
            }
            else
            {
                return null;
            }
        }


        // The file name comes from blockList whatever the world is; the world only picks the
        // Resources subfolder. If no asset exists at that path, _myTextAsset is null and the next
        // line throws.
        TextAsset _myTextAsset = Resources.Load<TextAsset>("Data/Blocks/" + aWorld.ToString() + "/" + _filename);
        MemoryStream _memoryStream = new MemoryStream(_myTextAsset.bytes);
        BinaryFormatter _formatter = new BinaryFormatter();
        BlockData _blockData = (BlockData)_formatter.Deserialize(_memoryStream);
        _blockData.fileName = _filename;
        // Recording the name here is what lets the next Load in the same AddBlocks call exclude
        // it.
        builtBlocks.Add(_filename);
        return _blockData;
    }

    private static List<string> RemoveDuplicates(List<string> aList)
    {
        foreach (string str in builtBlocks)
        {
            aList.Remove(str);
        }

        return aList;
    }
}

/*
 * Holds the active CampaignData and a list of available asset names read from a JSON resource.
 * UpdateCampaignDataList scans eight folders under Assets with System.IO and keeps file names with
 * the right extension. It writes them to CampaignListData.json and then reloads that file through
 * Resources; Initialize only loads the existing file. Block reads dataList.desertBlocks, so the
 * list must be loaded before blocks are generated.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;

public static class Campaign
{
    [Serializable]
    public class CampaignDataList
    {
        public List<string> customLevels;
        public List<string> bonusLevels;
        public List<string> customMissions;
        public List<string> bonusMissions;
        public List<string> desertBlocks;
        public List<string> bonusBlocks;
        public List<string> ambients;
        public List<string> vertexBakes;
    }

    public static CampaignData campaignData;
    public static CampaignDataList dataList;

    public static void Initialize(CampaignData aCampaignData)
    {
        campaignData = aCampaignData;
        LoadCampaignDataList();
        Debug.Log("[Campaign] Available...");
    }

    public static void Store(CampaignData aCampaignData)
    {
        campaignData = aCampaignData;
    }

    public static CampaignData New(string aNewCampaignDataName)
    {
        CampaignData _campaignData = new CampaignData();
        _campaignData.name = aNewCampaignDataName;
        // Needs a GameObject named _Game carrying GameScript; otherwise Find returns null and this
        // line throws.
        GameObject.Find("_Game").GetComponent<GameScript>().campaignData = _campaignData;
        Store(_campaignData);
        return _campaignData;
    }

    public static void UpdateCampaignDataList()
    {
        CampaignDataList _cdl = new CampaignDataList();

        _cdl.customLevels = new List<string>();
        // The relative path resolves against the process working directory, which in the editor is
        // the project folder. The scan works only where these folders exist on disk.
        DirectoryInfo _dirInfo = new DirectoryInfo(@"Assets/Project Assets/Resources/Data/Levels/CustomLevels");
        FileInfo[] _fileInfo = _dirInfo.GetFiles();

        foreach (FileInfo _tmp in _fileInfo)
        {
            if (_tmp.Extension == ".bytes")
            {
                // Keeps the text before the first dot, so Road.bytes gives Road and a name like
                // A.B.bytes gives just A. Files ending in .meta fail the extension test.
                _cdl.customLevels.Add(_tmp.Name.Split('.')[0]);
            }
        }

        _cdl.bonusLevels = new List<string>();
        _dirInfo = new DirectoryInfo(@"Assets/Project Assets/Resources/Data/Levels/BonusLevels");
        _fileInfo = _dirInfo.GetFiles();

        foreach (FileInfo _tmp in _fileInfo)
        {
            if (_tmp.Extension == ".bytes")
            {
                _cdl.bonusLevels.Add(_tmp.Name.Split('.')[0]);
            }
        }

        _cdl.customMissions = new List<string>();
        _dirInfo = new DirectoryInfo(@"Assets/Project Assets/Resources/Data/Missions/CustomMissions");
        _fileInfo = _dirInfo.GetFiles();

        foreach (FileInfo _tmp in _fileInfo)
        {
            if (_tmp.Extension == ".bytes")
            {
                _cdl.customMissions.Add(_tmp.Name.Split('.')[0]);
            }
        }

        _cdl.bonusMissions = new List<string>();
        _dirInfo = new DirectoryInfo(@"Assets/Project Assets/Resources/Data/Missions/BonusMissions");
        _fileInfo = _dirInfo.GetFiles();

        foreach (FileInfo _tmp in _fileInfo)
        {
            if (_tmp.Extension == ".bytes")
            {
                _cdl.bonusMissions.Add(_tmp.Name.Split('.')[0]);
            }
        }

        _cdl.desertBlocks = new List<string>();
        _dirInfo = new DirectoryInfo(@"Assets/Project Assets/Resources/Data/Blocks/Desert");
        _fileInfo = _dirInfo.GetFiles();

        foreach (FileInfo _tmp in _fileInfo)
        {
            if (_tmp.Extension == ".bytes")
            {
                _cdl.desertBlocks.Add(_tmp.Name.Split('.')[0]);
            }
        }

        _cdl.bonusBlocks = new List<string>();
        _dirInfo = new DirectoryInfo(@"Assets/Project Assets/Resources/Data/Blocks/Bonus");
        _fileInfo = _dirInfo.GetFiles();

        foreach (FileInfo _tmp in _fileInfo)
        {
            if (_tmp.Extension == ".bytes")
            {
                _cdl.bonusBlocks.Add(_tmp.Name.Split('.')[0]);
            }
        }

        _cdl.ambients = new List<string>();
        _dirInfo = new DirectoryInfo(@"Assets/Project Assets/Resources/Data/Ambient");
        _fileInfo = _dirInfo.GetFiles();

        foreach (FileInfo _tmp in _fileInfo)
        {
            // The ambient and vertex bake lists take .json files instead of .bytes.
            if (_tmp.Extension == ".json")
            {
                _cdl.ambients.Add(_tmp.Name.Split('.')[0]);
            }
        }

        _cdl.vertexBakes = new List<string>();
        _dirInfo = new DirectoryInfo(@"Assets/Project Assets/Resources/Data/VertexBake");
        _fileInfo = _dirInfo.GetFiles();

        foreach (FileInfo _tmp in _fileInfo)
        {
            if (_tmp.Extension == ".json")
            {
                _cdl.vertexBakes.Add(_tmp.Name.Split('.')[0]);
            }
        }

        // Pretty-printed JSON, written into Resources so LoadCampaignDataList can read it back as
        // Data/CampaignListData.
        string _jsonString = JsonUtility.ToJson(_cdl, true);

        string _fullFileNameAndPath = "Assets/Project Assets/Resources/Data/CampaignListData.json";
        File.WriteAllText(_fullFileNameAndPath, _jsonString);

        LoadCampaignDataList();
    }

    private static void LoadCampaignDataList()
    {
        CampaignDataList _cdl = new CampaignDataList();

        TextAsset _myTextAsset = Resources.Load<TextAsset>("Data/CampaignListData");

        // With no file, dataList keeps its previous value, which is null if nothing was loaded
        // before.
        if (_myTextAsset == null)
        {
            return;
        }

        // FromJson builds a fresh object, so the one created above is discarded.
        _cdl = JsonUtility.FromJson<CampaignDataList>(_myTextAsset.text);
        dataList = _cdl;
        Debug.Log("[Campaign] LoadCampaingListData(). Data loaded.");
    }
}

/*
 * Serializable record of one mission: name, number, origin type and outcome state, score and time
 * targets with best results, ambient name and blocks; ambientData and fileName are kept out of the
 * inspector.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class MissionData
{
    public string name = "Mission";
    public int number = 1;
    public Mission.Types type;
    public Mission.States state;
    public int scoreToBeat = 100;
    public float timeToBeat = 120;
    public int bestScore = 0;
    public float bestTime = 0;
    public bool scoreBeaten = false;
    public bool timeBeaten = false;
    public bool foundHiddenPackage = false;
    public string ambient = "DefaultAmbient";
    public List<BlockData> blocks = new List<BlockData>();
    [HideInInspector]
    public AmbientData ambientData;
    [HideInInspector]
    public string fileName = string.Empty;
}

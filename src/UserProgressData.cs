/*
 * Serializable progress part of the profile, holding score and lives, owned and unlocked
 * characters by name, and per-level records.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UserProgressData
{
    [Header ("Score & Lives"), ReadOnly]
    public int score;
    [ReadOnly]
    public int bestScore;
    [ReadOnly]
    public int lives;
    /// <summary>
    /// NonSerialized keeps this flag out of the saved JSON, so after a load it is back at its
    /// initial value of true.
    /// </summary>
    [System.NonSerialized]
    public bool resetLives = true;
    
    [Header ("Characters")]
    public List<string> playersOwned = new List<string>();
    public List<string> playersUnlocked = new List<string>();
    
    [Header ("Levels")]
    public int lastSelectedLevel = 1;
    public List<LevelData> levels = new List<LevelData>();

    public UserProgressData () { }
}

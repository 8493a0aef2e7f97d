/*
 * Serializable per-world record of a name, the stars needed to unlock it and the resource paths of
 * its levels.
 */
using Protection;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WordData {

    [SerializeField]
    private string worldName;

    [SerializeField]
    private ProtectedInt unlockStars = 0;

    [SerializeField]
    [ResourcePath()]
    private List<string> levelNames = new List<string>();

    /// <summary>
    /// Relies on ProtectedInt converting to and from int.
    /// </summary>
    public int UnlockStars { get => unlockStars; set => unlockStars = value; }
    public List<string> LevelNames { get => levelNames; }
    public string WorldName { get => worldName; }

    public void SetWorldName(string _worldName) {
        worldName = _worldName;
    }

    public void SetLevelNames(List<string> _levelNames) {
        // Stores the given list reference itself, so later changes by the caller show up here.
        levelNames = _levelNames;
    }



}

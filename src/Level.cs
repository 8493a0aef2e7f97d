/*
 * Serializable data for the level selector: a level asset whose ID is the asset's name, paired
 * with its button, and grouped into sections that each have a lock gate.
 */
using UnityEngine;

[System.Serializable]
public struct LevelStruct
{
    public Object _level;

    public string ID
    {
        get
        {
            // An unassigned asset gives an empty ID instead of a null reference.
            if (_level != null)
            {
                return _level.name;
            }
            return "";
        }
    }
}

[System.Serializable]
public class Level
{
    public LevelStruct level;
    public LevelButton levelButtons;
}

[System.Serializable]
public class LevelSection
{
    public Transform sectionParent;
    public LockGate lockGate;
    public Level[] level;
}

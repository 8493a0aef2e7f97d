/*
 * Serializable data for placeable items, each with a preview sprite and a LevelItem prefab,
 * grouped under a name by ElemGroup.
 */
using UnityEngine;

[System.Serializable]
public class GroupItem
{
    public UnlockableItems unlockType;
    public string name;
    public bool fillable;
    public Sprite previewSprite;
    public LevelItem ElemPrefab;
    public bool active = true;
}

[System.Serializable]
public class ElemGroup
{
    public string name;
    public GroupItem[] items;
}

using System;
using UnityEngine;

/// <summary>
/// A blueprint lying in one level: collecting it there unlocks the editor item of its type.
/// </summary>
[Serializable]
public class LevelBlueprint
{
    public UnlockableItems type;

    /// <summary>The level of the world that holds it, counted from 1.</summary>
    public int levelNumber;

    public Sprite itemSprite;
}

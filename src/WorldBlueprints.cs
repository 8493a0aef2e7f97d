using System;

/// <summary>
/// The blueprints hidden in the levels of one world (ConfigDatabase.Blueprints, one entry per
/// world in world order).
/// </summary>
[Serializable]
public class WorldBlueprints
{
    public LevelBlueprint[] blueprints;
}

using System;
using System.Collections.Generic;
using Protection;
using UnityEngine;

/// <summary>
/// The game's settings: the worlds and their levels, gates, recipes, background colours,
/// blueprints, energy and the goal tube's suck effect. Loaded from Resources/ConfigDatabase on
/// first use. Prefab references (splashObject, suckParticle, each recipe's UICharacter and
/// trailObject) are not in the data file and are set by whoever builds the scenes; the sprites
/// are loaded when the asset is enabled: a recipe's character from Resources/Characters/&lt;Name&gt;,
/// a blueprint's itemSprite from Resources/Blueprints/&lt;type&gt;.
///
/// Levels are numbered from 1 within their world. Each block of LevelsPerGate levels lies behind
/// one gate, as the level selector shows them: levels 1-10 behind gate 0, 11-20 behind gate 1, and
/// so on. A gate opens when the world's stars reach its target (gates), when it was bought
/// ("world&lt;w&gt;_gate&lt;i&gt;_unlockBuyed") or when unLockAll is set.
/// </summary>
public class ConfigDatabase : ScriptableObject
{
    private const int LevelsPerGate = 10;

    /// <summary>Cheat: every gate counts as open.</summary>
    public static bool unLockAll;

    /// <summary>Cheat: every level button shows three stars.</summary>
    public static bool completeAll;

    /// <summary>
    /// The asset in Resources; Resources keeps a loaded asset, so every call gives the same object.
    /// </summary>
    public static ConfigDatabase Instance
    {
        get { return Resources.Load<ConfigDatabase>("ConfigDatabase"); }
    }

    /// <summary>The worlds, in order; a world's index is its worldIndex.</summary>
    public List<WordData> Levels;

    public Recipe[] mRepices;

    /// <summary>Section colours of the level selector and level backgrounds; at least 12.</summary>
    public BackgroundColor[] bgColors;

    /// <summary>Blueprints per world, in world order.</summary>
    public WorldBlueprints[] Blueprints;

    /// <summary>Star target of each gate, by gate index; the source of gates.</summary>
    [SerializeField]
    private int[] gateStars;

    /// <summary>
    /// Star target by gate index. Filled from the data file; the level selector's gates replace it
    /// with their own targets while they are shown.
    /// </summary>
    [NonSerialized]
    public Dictionary<int, int> gates;

    /// <summary>Stars needed to unlock the player's own levels.</summary>
    public int levelSelectorUnlockStars;

    /// <summary>Minutes until a creature gains one energy.</summary>
    public int nextEnergyTime;

    /// <summary>Coins for one energy.</summary>
    public int energyPrice;

    /// <summary>Seconds between two blinks of a gravity pickup near the character.</summary>
    public float GravityPickUpBlinkingPeriod;

    /// <summary>Scale of a suck particle over its flight (time 0..1).</summary>
    public AnimationCurve suckingCurve;

    /// <summary>How far the character has moved to the tube mouth (time 0..1).</summary>
    public AnimationCurve suckingGrowCurve;

    /// <summary>How far a suck particle has flown through the tube (time 0..1).</summary>
    public AnimationCurve tubeSuckCurve;

    public GameObject splashObject;
    public GameObject suckParticle;

    /// <summary>Seconds a suck particle takes through the tube.</summary>
    public float suckInTime;

    public int numberOfSuckParticles;

    void OnEnable()
    {
        gates = new Dictionary<int, int>();
        for (int i = 0; i < gateStars.Length; i++)
        {
            gates[i] = gateStars[i];
        }

        foreach (Recipe recipe in mRepices)
        {
            recipe.character = Resources.Load<Sprite>("Characters/" + recipe.Name);
        }
        foreach (WorldBlueprints world in Blueprints)
        {
            foreach (LevelBlueprint blueprint in world.blueprints)
            {
                blueprint.itemSprite = Resources.Load<Sprite>("Blueprints/" + blueprint.type);
            }
        }
    }

    /// <summary>
    /// Looks up level levelNumber of world worldIndex: its name, the star target of its gate and
    /// its gate index (which also picks its background colour). False, changing nothing, when the
    /// world has no such level.
    /// </summary>
    public bool GetLevelData(int levelNumber, int worldIndex, ref string name, ref int gateTargetStars, ref int gateIndex)
    {
        if (!LevelExists(levelNumber, worldIndex))
        {
            return false;
        }
        name = Levels[worldIndex].LevelNames[levelNumber - 1];
        gateIndex = GateOf(levelNumber);
        gateTargetStars = GateTargetStars(gateIndex);
        return true;
    }

    /// <summary>
    /// The index of the gate the level lies behind; false, changing nothing, when the world has no
    /// such level.
    /// </summary>
    public bool GetLevelGateIndex(int level, int world, ref int gateIndex)
    {
        if (!LevelExists(level, world))
        {
            return false;
        }
        gateIndex = GateOf(level);
        return true;
    }

    /// <summary>
    /// True when nextLevel exists in the world and can be played after level: it lies behind the
    /// same gate, or its gate is open.
    /// </summary>
    public bool CheckNextGate(int level, int nextLevel, int world)
    {
        if (!LevelExists(nextLevel, world))
        {
            return false;
        }
        int nextGate = GateOf(nextLevel);
        return nextGate == GateOf(level) || GateOpen(nextGate, world);
    }

    /// <summary>
    /// True when a blueprint lies in the level, so the level places its blueprint item.
    /// </summary>
    public bool NeedSetBlueprint(int world, int level)
    {
        return GetBlueprintTypeByLevelNumber(world, level) != UnlockableItems.None;
    }

    /// <summary>
    /// The type of the blueprint in level levelNumber of world packId (index from 0), or None.
    /// </summary>
    public UnlockableItems GetBlueprintTypeByLevelNumber(int packId, int levelNumber)
    {
        if (packId < 0 || packId >= Blueprints.Length)
        {
            return UnlockableItems.None;
        }
        foreach (LevelBlueprint blueprint in Blueprints[packId].blueprints)
        {
            if (blueprint.levelNumber == levelNumber)
            {
                return blueprint.type;
            }
        }
        return UnlockableItems.None;
    }

    /// <summary>
    /// Where the blueprint of type lies: its index in Blueprints[packId - 1].blueprints, with packId
    /// the world counted from 1. -1 (and packId -1) when no level holds it.
    /// </summary>
    public int GetBlueprintByType(UnlockableItems type, out int packId)
    {
        for (int world = 0; world < Blueprints.Length; world++)
        {
            LevelBlueprint[] blueprints = Blueprints[world].blueprints;
            for (int i = 0; i < blueprints.Length; i++)
            {
                if (blueprints[i].type == type)
                {
                    packId = world + 1;
                    return i;
                }
            }
        }
        packId = -1;
        return -1;
    }

    /// <summary>
    /// The number of the level that holds the blueprint of type, with worldNumber its world counted
    /// from 1 (shown together as "world - level"). -1 for both when no level holds it.
    /// </summary>
    public int BlueprintUnlockLevel(UnlockableItems type, out int worldNumber)
    {
        int index = GetBlueprintByType(type, out worldNumber);
        if (index < 0)
        {
            return -1;
        }
        return Blueprints[worldNumber - 1].blueprints[index].levelNumber;
    }

    /// <summary>
    /// Reads each recipe's saved fragment count.
    /// </summary>
    public void InitRecipes()
    {
        foreach (Recipe recipe in mRepices)
        {
            recipe.Load();
        }
    }

    private bool LevelExists(int levelNumber, int worldIndex)
    {
        return worldIndex >= 0 && worldIndex < Levels.Count
            && levelNumber >= 1 && levelNumber <= Levels[worldIndex].LevelNames.Count;
    }

    private static int GateOf(int levelNumber)
    {
        return (levelNumber - 1) / LevelsPerGate;
    }

    /// <summary>A gate without a target needs no stars.</summary>
    private int GateTargetStars(int gateIndex)
    {
        int stars;
        return gates.TryGetValue(gateIndex, out stars) ? stars : 0;
    }

    private bool GateOpen(int gateIndex, int world)
    {
        return unLockAll
            || ProtectedPlayerPrefs.GetBool("world" + world + "_gate" + gateIndex + "_unlockBuyed", false)
            || Profile.Instance.CalcualteStarts(world) >= GateTargetStars(gateIndex);
    }
}

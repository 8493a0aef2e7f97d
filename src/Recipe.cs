using System;
using UnityEngine;

/// <summary>
/// A creature the lab can brew (an entry of ConfigDatabase.mRepices). The data comes from the config;
/// the collected fragment count is the player's and is saved per recipe name in the protected
/// prefs. The recipe is owned once its fragments reach maxRecipeSnippet, so a recipe with a
/// maxRecipeSnippet of 0 is owned from the start.
/// </summary>
[Serializable]
public class Recipe
{
    private const string FragmentsKey = "recipeFragments_";

    /// <summary>Fixed name, also the analytics name; LocalizedName is the shown one.</summary>
    public string Name;

    /// <summary>Maximum energy of a creature of this recipe.</summary>
    public int Energy;

    public int LifeTimeInMinute;

    /// <summary>
    /// The liquid drops that brew it, counted per colour in the order green, blue, black, red,
    /// white, each followed by a comma, e.g. "0,3,0,7,0,". The lab compares this text with its own.
    /// </summary>
    public string resourcesCount;

    /// <summary>The liquids the creature asks for when it is fed.</summary>
    public mResources[] neededResources;

    /// <summary>Fragments (DNA) needed to own the recipe; also its DNA price in the book.</summary>
    public int maxRecipeSnippet;

    [NonSerialized]
    public int ActualRecipeFramgnet;

    public Sprite character;
    public GameObject trailObject;
    public UICharacterController UICharacter;

    public string LocalizedName
    {
        get { return LocalizationManager.Instance.GetString("ID_BLOB_" + Name); }
    }

    public bool Owned
    {
        get { return ActualRecipeFramgnet >= maxRecipeSnippet; }
    }

    /// <summary>
    /// Stores the fragment count in the protected prefs; it is written out with the next profile
    /// save.
    /// </summary>
    public void Save()
    {
        Protection.ProtectedPlayerPrefs.SetInt(FragmentsKey + Name, ActualRecipeFramgnet);
    }

    /// <summary>
    /// Reads the saved fragment count (0 when none is saved).
    /// </summary>
    internal void Load()
    {
        ActualRecipeFramgnet = Protection.ProtectedPlayerPrefs.GetInt(FragmentsKey + Name, 0);
    }
}

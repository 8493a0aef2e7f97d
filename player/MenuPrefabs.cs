// Builds the menu's prefabs: the persistent singletons of MainMenuController.loadPrefabs, a creature
// (UICharacterController) for each recipe, the "Font Manager" resource, and what the menu's components
// instantiate: level button, blueprint icon, glass, book pages, level list item and lab star.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class MenuPrefabs
{
    /// <summary>Liquid colours by fColors (green, blue, black, red, pink).</summary>
    internal static readonly Color[] FluidColors =
    {
        new Color(0.35f, 0.85f, 0.3f), new Color(0.25f, 0.5f, 1f), new Color(0.15f, 0.15f, 0.2f),
        new Color(0.95f, 0.25f, 0.25f), new Color(1f, 0.6f, 0.85f)
    };

    /// <summary>Profile, PluginManager, OnlineLevelManager and TransitionEffectHandler, in that order.</summary>
    internal static List<GameObject> LoadPrefabs;
    internal static LevelButton LevelButtonPrefab;
    internal static GameObject BlueprintPrefab;
    internal static GameObject GlassPrefab;
    internal static GameObject PageLeftPrefab;
    internal static GameObject PageRightPrefab;
    internal static GameObject BookCoverPrefab;
    internal static GameObject BookEndPrefab;
    internal static GameObject LevelItemPrefab;
    internal static SpriteRenderer StarPrefab;

    public static void Register()
    {
        LoadPrefabs = new List<GameObject>
        {
            ProfilePrefab(),
            Single<PluginManager>("PluginManager"),
            Single<OnlineLevelManager>("OnlineLevelManager"),
            TransitionPrefab()
        };

        foreach (Recipe recipe in ConfigDatabase.Instance.mRepices)
        {
            recipe.UICharacter = Creature(Build.UiPrefab("UI_" + recipe.Name), recipe.character);
        }

        FontManager fonts = Build.Add<FontManager>(Host.NewPrefab("Font Manager"), f => f.fonts = new FontManager.FontEntry[0]);
        Host.RegisterPrefab("Font Manager", fonts.gameObject);

        LevelButtonPrefab = LevelButton();
        BlueprintPrefab = Build.Add<Blueprint_UI>(Build.UiPrefab("Blueprint")).gameObject;
        GlassPrefab = Glass();
        PageLeftPrefab = Build.Add<PageLeft>(Build.UiPrefab("PageLeft")).gameObject;
        PageRightPrefab = PageRight();
        BookCoverPrefab = Build.UiPrefab("BookCover");
        BookEndPrefab = Build.UiPrefab("BookEnd");
        LevelItemPrefab = LevelItem();
        StarPrefab = Host.NewPrefab("Star").AddComponent<SpriteRenderer>();
        StarPrefab.sprite = Build.Sprite("Star");
    }

    /// <summary>A creature in the UI: the controller on the (UI) root, its animated body below it.</summary>
    internal static UICharacterController Creature(GameObject root, Sprite sprite)
    {
        UICharacterController creature = root.AddComponent<UICharacterController>();
        GameObject body = Build.Ui(root.transform, "Body");
        body.AddComponent<Image>().sprite = sprite;
        body.AddComponent<Animator>();
        return creature;
    }

    private static GameObject Single<T>(string name) where T : Component
    {
        return Build.Add<T>(Host.NewPrefab(name)).gameObject;
    }

    private static GameObject ProfilePrefab()
    {
        return Build.Add<Profile>(Host.NewPrefab("Profile"), profile =>
        {
            profile.FluidColors = (Color[])FluidColors.Clone();
            profile.fluidColors = new FluidColors[FluidColors.Length];
            for (int i = 0; i < FluidColors.Length; i++)
            {
                profile.fluidColors[i] = new FluidColors { fColor = (fColors)i, color = FluidColors[i] };
            }
            profile.audioMixer = AudioConfigDatabase.Instance.audioMixer;
        }).gameObject;
    }

    /// <summary>The handler first: CreateTransitionRT's Awake asks it whether this is the surviving copy.</summary>
    private static GameObject TransitionPrefab()
    {
        GameObject prefab = Host.NewPrefab("TransitionEffectHandler");
        Build.Add<TransitionEffectHandler>(prefab);
        Build.Add<CreateTransitionRT>(prefab);
        prefab.AddComponent<Camera>();
        return prefab;
    }

    /// <summary>
    /// The level selector places the copies and gives each its gate and click. Runtime listeners
    /// are not copied with a prefab; a prefab's persistent ones are, pointed at the copy (glass, page).
    /// </summary>
    private static LevelButton LevelButton()
    {
        GameObject prefab = Build.UiPrefab("LevelButton");
        prefab.AddComponent<Button>();
        return Build.Add<LevelButton>(prefab, b => Build.Set(b, "deko", Build.Objects(prefab.transform, "Deko", 3)));
    }

    /// <summary>A glass of the lab's carousel: a tap selects it and does what its state offers (Add).</summary>
    private static GameObject Glass()
    {
        GameObject prefab = Build.UiPrefab("Glass");
        Button tap = prefab.AddComponent<Button>();
        Build.Add<BlobHolder>(prefab, glass =>
        {
            Host.AddPersistentListener(tap.onClick, glass.Select);
            Host.AddPersistentListener(tap.onClick, glass.Add);
            ImageFiller energyBar = Build.Add<ImageFiller>(Build.Ui(prefab.transform, "EnergyBar"), filler =>
            {
                Build.Set(filler, "xCurve", new AnimationCurve());
                Build.Set(filler, "yCurve", new AnimationCurve());
                Build.Set(filler, "fillSpeed", 5f);
            });
            Build.Set(glass, "energyBar", energyBar);
            // Indexed by the liquid the creature asks for.
            Build.Set(glass, "vials", Build.Objects(prefab.transform, "Vial", 5));
            // The food request shows once the creature is hungry.
            glass.needFood = Build.Ui(prefab.transform, "NeedFood", false);
        });
        return prefab;
    }

    /// <summary>A recipe's right page; its unlock button, part of the locked view, calls Unlock.</summary>
    private static GameObject PageRight()
    {
        GameObject prefab = Build.UiPrefab("PageRight");
        return Build.Add<PageRight>(prefab, page =>
        {
            GameObject locked = Build.Ui(prefab.transform, "lockedPage");
            Build.Set(page, "lockedPage", locked);
            page.unlockButton = Build.Button(locked.transform, "UnlockButton", page.Unlock).gameObject;
        }).gameObject;
    }

    /// <summary>An entry of the own, online and daily-best level lists; its number label holds a Text; a tap loads it.</summary>
    private static GameObject LevelItem()
    {
        GameObject prefab = Build.UiPrefab("LevelEditorItem");
        prefab.AddComponent<Button>();
        return Build.Add<LevelEditorItem>(prefab, item =>
        {
            Host.AddPersistentListener(prefab.GetComponent<Button>().onClick, item.LoadLevel);
            item.stars = new Toggle[3];
            for (int i = 0; i < item.stars.Length; i++)
            {
                item.stars[i] = Build.Ui<Toggle>(prefab.transform, "Star" + (i + 1));
            }
            item.number = Build.Ui(prefab.transform, "Number");
            Build.Ui<Text>(item.number.transform, "Text");
        }).gameObject;
    }
}

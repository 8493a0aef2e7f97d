// Builds the Game scene's prefabs: a level item per ItemType (the editor palette), the character, the splash, suck and trail effects, UI templates and the "LevelEditor" prefab.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static Build;

/// <summary>
/// Prefab assets of the Game scene, made once per Register (after a Host.Reset too) and kept here
/// for GameScene.Build.
/// </summary>
public static class GamePrefabs
{
    /// <summary>
    /// Every size below is in cells of the level grid. A one-cell item is Cell by Cell, whatever
    /// GRID_SIZE is.
    /// </summary>
    private const float Cell = LevelManager.GRID_SIZE;

    /// <summary>LevelManager.panelGroups: the editor's categories (environment, pickups, spikes, platforms, checkpoint).</summary>
    public static ElemGroup[] PanelGroups;
    public static GameObject Character;
    public static TapIndicator TapIndicator;
    public static GameObject FlyUpImage;
    public static GameObject Background;
    public static GameObject BackgroundTile;
    public static GameObject SpinSector;
    public static GameObject SpinText;

    public static void Register()
    {
        // The group names match the category switches made in LevelEditorPrefab ("Environment",
        // "Pickups", "Spikes", "Platforms", "Checkpoint"). Renaming a group here means renaming
        // its switch there too.
        PanelGroups = new[]
        {
            Group("Environment",
                new GroupItem { name = "Eraser", fillable = true, previewSprite = Sprite("Eraser") },
                Entry(Ground("Ground", ItemType.Ground, false, false), fillable: true),
                Entry(Ground("GroundWithTopSpikes", ItemType.GroundWithTopSpikes, true, false), UnlockableItems.GroundWithTopSpike, true),
                Entry(Ground("GroundWithBottomSpikes", ItemType.GroundWithBottomSpikes, false, true), UnlockableItems.GroundWithBottomSpike, true),
                Entry(Ground("GroundWithBoothSpikes", ItemType.GroundWithBoothSpikes, true, true), UnlockableItems.GroundWithBothSpike, true),
                Entry(Jelly(), UnlockableItems.Jelly, true),
                Entry(Pipe(), UnlockableItems.Pipeline, true),
                // Moving and electric ground exist as types only: placed by level files, not offered.
                Entry(Ground("GroundWithBothSpikesMoving", ItemType.GroundWithBothSpikesMoving, true, true), active: false),
                Entry(Ground("GroundWithTopSpikesMoving", ItemType.GroundWithTopSpikesMoving, true, false), active: false),
                Entry(Ground("GroundWithBottomSpikesMoving", ItemType.GroundWithBottomSpikesMoving, false, true), active: false),
                Entry(Ground("GroundBothElectrick", ItemType.GroundBothElectrick, true, true), active: false),
                Entry(Ground("GroundTopElectrick", ItemType.GroundTopElectrick, true, false), active: false),
                Entry(Ground("GroundBottomElectrick", ItemType.GroundBottomElectrick, false, true), active: false)),
            Group("Pickups",
                Entry(Coin()),
                Entry(Vial(0)), Entry(Vial(1)), Entry(Vial(2)), Entry(Vial(3)), Entry(Vial(4)),
                Entry(Snippet()),
                Entry(BlueprintItem()),
                Entry(Modifier(GamePlayModifierPickUp.GamePlayModifierPickUpTypes.AntiGravity), UnlockableItems.Gravity),
                Entry(Modifier(GamePlayModifierPickUp.GamePlayModifierPickUpTypes.JetPack), UnlockableItems.JetPack)),
            Group("Spikes",
                Entry(Spike<LevelItemSpikePlatform>("Spike", false), UnlockableItems.Spike),
                Entry(Spike<LevelItemSpikePlatform>("SpikeInverse", true), UnlockableItems.SpikeInverse),
                Entry(Spike<SpikeFloating>("SpikeFloating", false), UnlockableItems.FloatingSpike),
                Entry(Spike<SpikeFloating>("SpikeFloatingInverse", true), UnlockableItems.FloatingSpikeInverse),
                Entry(Saw(false), UnlockableItems.CircuralSaw),
                Entry(Saw(true), UnlockableItems.CircuralSawBog),
                Entry(BlobEater())),
            Group("Platforms",
                Entry(Platform<LevelItemPlatform>("Platform", false, "Platform")),
                Entry(Platform<LevelItemPlatform>("PlatformInverse", true, "Platform"), UnlockableItems.InversePlatform),
                Entry(MoveUp(false), UnlockableItems.MoveUp),
                Entry(MoveUp(true), UnlockableItems.MoveUpInverse),
                Entry(Platform<LevelItemFloatingPlatform>("FloatingPlatform", false, "Platform"), UnlockableItems.Floating),
                Entry(Platform<LevelItemFloatingPlatform>("FloatingPlatformInverse", true, "Platform"), UnlockableItems.FloatingInverse),
                Entry(Platform<GlassPlatform>("GlassPlatform", false, "Platform"), UnlockableItems.Glass),
                Entry(Platform<GlassPlatform>("GlassPlatformInverse", true, "Platform"), UnlockableItems.GlassInverse),
                Entry(Spring(false), UnlockableItems.ThrowUp),
                Entry(Spring(true), UnlockableItems.ThrowUpInverse)),
            Group("Checkpoint",
                Entry(Checkpoint())),
        };

        // Each call makes a new prefab. A second Register, after a Host.Reset, replaces every
        // field here rather than reusing the old objects.
        Character = CharacterPrefab();
        TapIndicator = TapIndicatorPrefab();
        FlyUpImage = UiPrefab<Image>("FlyUpImage");
        SpinSector = UiPrefab<Image>("SpinSector");
        SpinText = Build.UiPrefab("SpinText");
        Build.Child<Text>(SpinText.transform, "Text");
        Background = Host.NewPrefab("Background");
        Build.Add<BackGround>(Background);
        BackgroundTile = Host.NewPrefab("BackgroundTile");
        // The background's size is set by the tiled renderer, not by scaling the transform.
        SpriteArt(BackgroundTile, new Vector2(19.2f, 10.8f));

        ConfigDatabase config = ConfigDatabase.Instance;
        config.splashObject = SplashPrefab();
        config.suckParticle = Host.NewPrefab("SuckParticle");
        SpriteArt(config.suckParticle, new Vector2(0.5f, 0.5f));
        GameObject trail = Host.NewPrefab("BlobTrail");
        // All recipes share one trail prefab. A recipe added to config.mRepices after Register
        // gets no trailObject from this loop.
        foreach (Recipe recipe in config.mRepices)
        {
            recipe.trailObject = trail;
        }

        // Registered by name, so whatever looks it up must ask for "LevelEditor" exactly.
        Host.RegisterPrefab("LevelEditor", LevelEditorPrefab());
    }

    // ---- wiring helpers (used by GameScene too) ----

    /// <summary>Build.Add with the given field/value pairs set.</summary>
    public static T Wire<T>(GameObject go, params object[] fields) where T : Component
    {
        // fields alternates name, value, name, value. Wire<T>(go, "big", true, "id", 3) sets big =
        // true, then id = 3.
        return Add<T>(go, component =>
        {
            // fields needs an even length: each name at i is read with its value at i + 1. Each
            // name must be a string, or the cast throws.
            for (int i = 0; i < fields.Length; i += 2)
            {
                // Pairs are set in order, so when a name repeats, its last value wins.
                Set(component, (string)fields[i], fields[i + 1]);
            }
        });
    }

    /// <summary>A SpriteRenderer showing a blank sprite, tiled to size.</summary>
    public static SpriteRenderer SpriteArt(GameObject go, Vector2 size)
    {
        // A GameObject holds only one Renderer. An existing SpriteRenderer, perhaps added with a
        // component, is reused rather than doubled.
        SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
        if (renderer == null)
        {
            renderer = go.AddComponent<SpriteRenderer>();
        }
        // The sprite is looked up by the object's name, so renaming an object also changes its
        // art.
        renderer.sprite = Sprite(go.name);
        // In Tiled mode, renderer.size sets the drawn size. The transform keeps unit scale, and
        // children placed in cells are not stretched.
        renderer.drawMode = SpriteDrawMode.Tiled;
        renderer.size = size;
        return renderer;
    }

    private static GameObject UiPrefab<T>(string name) where T : Component
    {
        GameObject go = Build.UiPrefab(name);
        go.AddComponent<T>();
        return go;
    }

    // ---- palette ----

    private static ElemGroup Group(string name, params GroupItem[] items)
    {
        return new ElemGroup { name = name, items = items };
    }

    private static GroupItem Entry(LevelItem prefab, UnlockableItems unlock = UnlockableItems.None, bool fillable = false, bool active = true)
    {
        // The prefab's name is both the palette label and the key of its preview sprite.
        return new GroupItem { unlockType = unlock, name = prefab.name, fillable = fillable, previewSprite = Sprite(prefab.name), ElemPrefab = prefab, active = active };
    }

    // ---- level items ----

    /// <summary>A level item's root, on the LevelItem layer.</summary>
    private static GameObject Item(string name, string tag = null)
    {
        GameObject go = Host.NewPrefab(name);
        // The "LevelItem" layer must exist in the project's layer settings. NameToLayer returns -1
        // when it does not.
        go.layer = LayerMask.NameToLayer("LevelItem");
        // With no tag the object keeps Unity's default "Untagged". Spikes, saws and pickups are
        // built that way.
        if (tag != null)
        {
            go.tag = tag;
        }
        return go;
    }

    private static T Trigger<T>(GameObject go) where T : Collider2D
    {
        T collider = go.AddComponent<T>();
        // Triggers report overlaps but never block the character.
        collider.isTrigger = true;
        return collider;
    }

    private static LevelItemGround Ground(string name, ItemType type, bool topSpikes, bool bottomSpikes)
    {
        GameObject go = Item(name, "Ground");
        SpriteRenderer top = Edge(go, "top", topSpikes);
        SpriteRenderer bottom = Edge(go, "bottom", bottomSpikes);
        // Wire runs before SpriteArt, so a SpriteRenderer brought in with LevelItemGround is
        // resized rather than duplicated.
        LevelItemGround ground = Wire<LevelItemGround>(go, "type", type, "top", top, "bottom", bottom);
        SpriteArt(go, new Vector2(Cell, Cell));
        // No BoxCollider2D is added here. One must already be on go after the Wire call, or
        // GetComponent returns null.
        go.GetComponent<BoxCollider2D>().size = new Vector2(Cell, Cell);
        return ground;
    }

    /// <summary>The ground's top or bottom strip, carrying deadly spikes when asked.</summary>
    private static SpriteRenderer Edge(GameObject ground, string name, bool spikes)
    {
        GameObject edge = Build.Object(name, ground.transform);
        // The strip is a full cell wide and half a unit tall. It is drawn even without spikes,
        // since the ground's top and bottom fields point at it.
        SpriteRenderer renderer = SpriteArt(edge, new Vector2(Cell, 0.5f));
        if (spikes)
        {
            GameObject spike = Build.Object("spikes", edge.transform);
            Build.Add<GroundSpikeItem>(spike);
            SpriteArt(spike, new Vector2(Cell, 0.6f));
            // Like the ground, this relies on a BoxCollider2D already on the spikes object. It is
            // sized to match the 0.6-tall spike art.
            spike.GetComponent<BoxCollider2D>().size = new Vector2(Cell, 0.6f);
            Build.Add<SpikeKillOnContact>(spike);
        }
        return renderer;
    }

    private static LevelItemJelly Jelly()
    {
        GameObject go = Item("Jelly", "gravityJelly");
        LevelItemJelly jelly = Build.Add<LevelItemJelly>(go);
        // Jelly is a trigger, so the character passes into it instead of landing on it.
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        return jelly;
    }

    private static LevelItemPipe Pipe()
    {
        GameObject go = Item("Pipe", "Ground");
        // A single decor sprite. The array form lets more variants be listed here.
        return Wire<LevelItemPipe>(go, "decorSprites", new[] { Sprite("PipeDecor") });
    }

    /// <summary>A platform-like item: one-cell sprite and solid box, the top strip that lights up, and its landing effect.</summary>
    private static T Platform<T>(string name, bool inverse, string tag, params object[] fields) where T : LevelItemPlatform
    {
        GameObject go = Item(name, tag);
        GameObject top = Build.Object("top", go.transform);
        // The strip sits on the box's edge: half a cell above centre, or half a cell below for an
        // inverse platform.
        top.transform.localPosition = new Vector3(0f, inverse ? -Cell / 2f : Cell / 2f);
        SpriteArt(top, new Vector2(Cell, 0.3f));
        // The landing effect is built inactive and is left for the platform to switch on.
        GameObject effect = Build.Object("effect", go.transform, false);
        // The three fixed pairs come first, and the caller's fields are appended after them. A
        // caller passing "top" or "inverse" would override these.
        var pairs = new List<object> { "inverse", inverse, "top", top.transform, "effectObject", effect };
        pairs.AddRange(fields);
        T platform = Wire<T>(go, pairs.ToArray());
        SpriteArt(go, new Vector2(Cell, Cell));
        // The solid box matches the one-cell sprite. This needs a BoxCollider2D on go after the
        // Wire call.
        go.GetComponent<BoxCollider2D>().size = new Vector2(Cell, Cell);
        return platform;
    }

    private static T Spike<T>(string name, bool inverse) where T : LevelItemPlatform
    {
        // Spikes pass no tag, so they stay Untagged, unlike platforms tagged "Platform".
        T spike = Platform<T>(name, inverse, null);
        Build.Add<SpikeKillOnContact>(spike.gameObject);
        return spike;
    }

    /// <summary>Grows when the character enters the trigger area in front of it.</summary>
    private static ScaleUpPlatform MoveUp(bool inverse)
    {
        ScaleUpPlatform platform = Platform<ScaleUpPlatform>(inverse ? "PlatformMoveUpInverse" : "PlatformMoveUp", inverse, "Platform");
        BoxCollider2D area = Trigger<BoxCollider2D>(platform.gameObject);
        // The sense area is 3 by 3 cells, shifted one cell back. It spans 2.5 cells behind the
        // centre to 0.5 ahead, and 1.5 cells up and down.
        area.size = new Vector2(3f * Cell, 3f * Cell);
        area.offset = new Vector2(-Cell, 0f);
        return platform;
    }

    /// <summary>Throws the character to its linked target cell (the LevelItemChild).</summary>
    private static TargetSpring Spring(bool inverse)
    {
        // The target is built first because the spring's "child" field needs it. It is parented
        // only once the spring exists.
        GameObject target = Host.NewPrefab("target");
        LevelItemChild child = Wire<LevelItemChild>(target, "visualSize", new Vector2(Cell, Cell));
        // The arc rises from 0 to 1 at half time and falls back to 0, one hop over normalised
        // time.
        AnimationCurve arc = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
        TargetSpring spring = Platform<TargetSpring>(inverse ? "PlatformThrowUpInverse" : "PlatformThrowUp", inverse, "Platform",
            "child", child, "springAnimationCurve", arc);
        // worldPositionStays false keeps the target's local position when it joins the spring.
        target.transform.SetParent(spring.transform, false);
        spring.gameObject.AddComponent<Animator>();
        // The trigger is 1.2 cells tall over a one-cell box, so it reaches 0.1 cell past the top
        // and the bottom.
        Trigger<BoxCollider2D>(spring.gameObject).size = new Vector2(Cell, Cell * 1.2f);
        return spring;
    }

    private static CircularSaw Saw(bool big)
    {
        GameObject go = Item(big ? "CircularSawBig" : "CircularSaw");
        CircleCollider2D circle = Trigger<CircleCollider2D>(go);
        // The big saw is 2 cells across, the small one 1. The sprite below is sized to the same
        // diameter.
        circle.radius = big ? Cell : Cell / 2f;
        SpriteArt(go, new Vector2(2f * circle.radius, 2f * circle.radius));
        return Wire<CircularSaw>(go, "big", big);
    }

    /// <summary>A plant that grows out of its platform when the character comes near; the plant kills.</summary>
    private static SpikeBlobEater BlobEater()
    {
        GameObject plant = Host.NewPrefab("plant");
        SpriteArt(plant, new Vector2(Cell, Cell));
        Trigger<BoxCollider2D>(plant).size = new Vector2(Cell, Cell);
        Build.Add<KillOnContact>(plant);
        GameObject warning = Host.NewPrefab("warning");
        SpriteRenderer warningArt = SpriteArt(warning, new Vector2(Cell, Cell));
        // The plant and warning are passed into the eater's fields before being parented. Both
        // start as separate prefabs.
        SpikeBlobEater eater = Platform<SpikeBlobEater>("SpikeBlobEater", false, null, "plant", plant.transform, "colorAble", warningArt);
        plant.transform.SetParent(eater.transform, false);
        warning.transform.SetParent(eater.transform, false);
        BoxCollider2D area = Trigger<BoxCollider2D>(eater.gameObject);
        area.size = new Vector2(3f * Cell, 3f * Cell);
        // The sense area is 3 by 3 cells, shifted one cell back and one cell up. It covers 2.5
        // cells behind to 0.5 ahead and 0.5 below to 2.5 above.
        area.offset = new Vector2(-Cell, Cell);
        return eater;
    }

    private static GamePlayModifierPickUp Modifier(GamePlayModifierPickUp.GamePlayModifierPickUpTypes type)
    {
        // Every type other than AntiGravity is named "PickupJetPack", and that name also chooses
        // its palette sprite.
        GameObject go = Item(type == GamePlayModifierPickUp.GamePlayModifierPickUpTypes.AntiGravity ? "PickupAntiGravity" : "PickupJetPack");
        Trigger<CircleCollider2D>(go).radius = Cell / 2f;
        GameObject activator = Build.Object("activator", go.transform);
        SpriteArt(activator, new Vector2(Cell, Cell));
        // The strip that ends the effect, placed at the linked cell.
        GameObject end = Build.Object("deactivator", go.transform);
        BoxCollider2D strip = Trigger<BoxCollider2D>(end);
        strip.size = new Vector2(Cell, Cell);
        // The deactivator is wired first so that the pickup can hold it as its child.
        GamePlayModifierPickUpChild child = Wire<GamePlayModifierPickUpChild>(end,
            "functionality", GamePlayModifierPickUp.ModifierFunctionality.Deactivator, "visualSize", new Vector2(Cell, Cell));
        return Wire<GamePlayModifierPickUp>(go, "pickUpType", type, "functionality", GamePlayModifierPickUp.ModifierFunctionality.Activator,
            "activatorObject", activator, "child", child);
    }

    private static Coin Coin()
    {
        GameObject go = Item("PickupCoin");
        Coin coin = Build.Add<Coin>(go);
        SpriteArt(go, new Vector2(1f, 1f));
        // Like the ground, this needs a CircleCollider2D already on go after Add<Coin>.
        CircleCollider2D circle = go.GetComponent<CircleCollider2D>();
        circle.isTrigger = true;
        // A radius of 0.6 reaches a little past the one-unit sprite, whose half-width is 0.5.
        circle.radius = 0.6f;
        return coin;
    }

    private static Vial Vial(int id)
    {
        // The id is part of the name, so PickupVial0 to PickupVial4 each get their own sprite and
        // palette entry.
        GameObject go = Item("PickupVial" + id);
        Trigger<CircleCollider2D>(go).radius = 0.6f;
        GameObject render = Build.Object("render", go.transform);
        return Wire<Vial>(go, "id", id, "render", SpriteArt(render, new Vector2(1f, 1.4f)));
    }

    private static RecipeSnippet Snippet()
    {
        GameObject go = Item("RecipeSnippet");
        Trigger<CircleCollider2D>(go).radius = 0.6f;
        GameObject render = Build.Object("render", go.transform);
        return Wire<RecipeSnippet>(go, "render", SpriteArt(render, new Vector2(1f, 1f)));
    }

    private static Blueprint BlueprintItem()
    {
        GameObject go = Item("Blueprint");
        Trigger<CircleCollider2D>(go).radius = 0.8f;
        SpriteArt(go, new Vector2(1.6f, 1.6f));
        return Build.Add<Blueprint>(go);
    }

    /// <summary>A trigger column that stretches from its cell's floor to the ceiling above it; the sprite shows in the editor only.</summary>
    private static CheckPoint Checkpoint()
    {
        GameObject go = Item("Checkpoint");
        Trigger<BoxCollider2D>(go).size = new Vector2(Cell, Cell);
        SpriteArt(go, new Vector2(Cell, Cell));
        return Wire<CheckPoint>(go, "visualSize", new Vector2(Cell, Cell));
    }

    // ---- character and effects ----

    /// <summary>The running creature: CharacterMover on a body with Rigidbody2D and its round collider (tag Player).</summary>
    private static GameObject CharacterPrefab()
    {
        GameObject go = Host.NewPrefab("Character");
        go.tag = "Player";
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<AudioSource>();
        CircleCollider2D collider = go.AddComponent<CircleCollider2D>();
        // A radius of 0.9 gives a 1.8-unit circle, the same as the body sprite.
        collider.radius = 0.9f;
        // The pivot, scale and body levels let CharacterMover rotate, squash and swap the art
        // without touching the physics root.
        GameObject pivot = Build.Object("bodyPivot", go.transform);
        GameObject scale = Build.Object("bodyScale", pivot.transform);
        GameObject body = Build.Object("body", scale.transform);
        SpriteRenderer bodySprite = SpriteArt(body, new Vector2(1.8f, 1.8f));
        Wire<CharacterMover>(go, "physicalCollider", collider, "body", body, "bodyPivot", pivot, "bodyScaleObject", scale,
            "bodySprite", bodySprite, "jetPackObject", Build.Object("jetPack", go.transform, false),
            "helmet", Build.Object("helmet", go.transform, false));
        return go;
    }

    /// <summary>ConfigDatabase.splashObject: the death splash.</summary>
    private static GameObject SplashPrefab()
    {
        GameObject go = Host.NewPrefab("Splash");
        SpriteArt(go, new Vector2(2f, 2f));
        // The splash grows linearly over 0.3 time units. With a single Simple sprite, every splash
        // looks the same.
        Wire<SplatterObject>(go, "time", 0.3f, "splatterCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)),
            "splatterSprites", new[] { new SplatterObject.SplatterSprites { sprite = Sprite("Splatter"), splatterType = SplatterObject.SplatterTypes.Simple } });
        return go;
    }

    private static TapIndicator TapIndicatorPrefab()
    {
        GameObject go = UiPrefab<Animator>("TapIndicator");
        Ui(go.transform, "ink").AddComponent<Image>();
        return Build.Add<TapIndicator>(go);
    }

    // ---- level editor ----

    /// <summary>The editor canvas GameStateController instantiates in edit mode.</summary>
    private static GameObject LevelEditorPrefab()
    {
        GameObject go = Build.UiPrefab("LevelEditor");
        Transform t = go.transform;

        GameObject dropdown = Ui(t, "startSelector");
        // The canvas takes presses only while the dropdown has its four parts (no open list).
        foreach (string part in new[] { "Label", "Arrow", "Template", "Background" })
        {
            Ui(dropdown.transform, part);
        }
        // Dropdown is added after its four parts exist.
        Dropdown startSelector = dropdown.AddComponent<Dropdown>();

        ToggleButton cameraSet = Toggle(t, "cameraSet");

        GameObject toolBar = Ui(t, "Tools");
        GameObject categories = Ui(t, "Categories");
        Switch environment = Ui<Switch>(categories.transform, "Environment");
        // These names match PanelGroups' groups. Environment is kept apart so it can be passed as
        // EnviromentToggle.
        foreach (string category in new[] { "Pickups", "Spikes", "Platforms", "Checkpoint" })
        {
            Ui<Switch>(categories.transform, category);
        }

        GameObject itemSelector = Host.NewPrefab("ItemSelector");
        SpriteArt(itemSelector, new Vector2(Cell, Cell));

        // The music and colour selectors sit in a panel that the Settings button opens (and
        // closes), so that they show the loaded level's music and colour.
        GameObject settings = Ui(t, "SettingsPanel", false);
        GameObject settingsButton = Ui(t, "Settings");
        settingsButton.AddComponent<Button>();
        // State 0 starts the settings panel closed, matching its inactive build.
        Wire<ToggleButton>(settingsButton, "onObject", settings, "state", 0);

        // The GraphicRaycaster is added in the same call that hands it to LevelCanvas.
        LevelCanvas canvas = Wire<LevelCanvas>(go,
            "rayCasterForGui", go.AddComponent<GraphicRaycaster>(),
            "musicSelector", Selector<MusicSelectorSetup>(settings.transform, "MusicSelector"),
            "colorSelector", Selector<ColorSelectorSetup>(settings.transform, "ColorSelector"),
            "startSelector", startSelector,
            "cameraSet", cameraSet,
            "paintToggle", Ui<Switch>(toolBar.transform, "Paint"),
            "fillToggle", Ui<Switch>(toolBar.transform, "Fill"),
            "eraseToggle", Ui<Switch>(toolBar.transform, "Erase"),
            "moveToggle", Ui<Switch>(toolBar.transform, "Move"),
            "selectToggle", Ui<Switch>(toolBar.transform, "Select"),
            "adjustToggle", Ui<Switch>(toolBar.transform, "AdjustEnd"),
            "paintPanel", Wire<ElementAdderPanel>(Ui(t, "ElementAdderPanel"), "ElemItem", ElemItemPrefab(), "toggleGroup", categories,
                "EnviromentToggle", environment, "PanelItemList", new List<GameObject>()),
            "patternPanel", Wire<PatternPanel>(Ui(t, "PatternPanel"), "levelPattern", LevelPatternPrefab()),
            "patternSavePanel", Build.Add<PatternSavePanel>(Ui(t, "PatternSavePanel")),
            "messagePanel", Build.Add<EditorMessagePopup>(Ui(t, "EditorMessagePopup")),
            "itemSelector", Build.Add<ItemSelector>(itemSelector),
            "showGrid", true);
        // Test is wired after the canvas exists, since its click calls canvas.LevelTesting.
        Button(t, "Test", canvas.LevelTesting);
        return go;
    }

    /// <summary>A paged ScrollSnap whose content holds the setup component T (music or colour pages).</summary>
    private static T Selector<T>(Transform parent, string name) where T : Component
    {
        GameObject view = Ui(parent, name);
        ScrollRect scrollRect = view.AddComponent<ScrollRect>();
        GameObject content = Ui(view.transform, "Content");
        // Ui objects carry a RectTransform, which makes this cast hold.
        scrollRect.content = (RectTransform)content.transform;
        ScrollSnap snap = view.AddComponent<ScrollSnap>();
        GameObject page = Build.UiPrefab(name + "Page");
        Build.Child<Text>(page.transform, "Text");
        // The page is a prefab outside the view. The setup copies it per page.
        T setup = Wire<T>(content, "scrollSnap", snap, "item", page);
        // The pages stand side by side, from when the setup's Awake has added them.
        content.AddComponent<HorizontalLayoutGroup>();
        return setup;
    }

    /// <summary>ElementAdderPanel.ElemItem: one palette entry.</summary>
    private static GameObject ElemItemPrefab()
    {
        GameObject go = UiPrefab<Button>("ItemElem");
        Image preview = Build.Child<Image>(go.transform, "preview");
        Wire<itemElem>(go, "previewImages", new[] { preview }, "selectButton", go.GetComponent<Button>());
        return go;
    }

    private static LevelPattern LevelPatternPrefab()
    {
        GameObject go = UiPrefab<RawImage>("LevelPattern");
        ((RectTransform)go.transform).sizeDelta = new Vector2(200f, 100f);
        // The Button is added before LevelPattern, so it is on the object when LevelPattern is
        // added.
        go.AddComponent<Button>();
        return Build.Add<LevelPattern>(go);
    }
}

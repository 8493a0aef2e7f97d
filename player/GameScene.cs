// Builds the "Game" scene: level, goal, character handler, camera, in-game GUI (intro, ingame, pause, results, popups), tutorial, splatter and background.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// The Game scene as its scripts expect it. Objects are made in the order their Start must run (Starts
/// follow the wake order, which follows creation): the results panel (its Start makes the creature
/// it shows), then the GUI manager (opens the intro panel), then the level (LevelManager.Start reads
/// the "Level" message and may switch to edit mode, which hides the GUI). The other panels are built
/// inactive and wake on their first open.
/// </summary>
public static class GameScene
{
    private const float Cell = LevelManager.GRID_SIZE;

    public static void Build()
    {
        GameObject cameraObject = global::Build.Object("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(11f, 10f, -10f);
        cameraObject.AddComponent<Camera>();
        // Its target is found at run time (CharacterHandler's character), so nothing is filled in;
        // vertDamp paces the editor camera's pans.
        cameraObject.AddComponent<CameraFollowTarget>().vertDamp = 1f;

        TubeSuckCamera tube = global::Build.Add<TubeSuckCamera>(global::Build.Object("TubeSuckCamera"));
        tube.tubeSuckCamera.gameObject.SetActive(false);

        // The results panel is made (and so wakes and starts) before the GUI manager, which closes it.
        GameObject results = ResultsPanel();
        GameObject gui = global::Build.Ui(null, "GUI");
        gui.AddComponent<Canvas>();
        Transform panels = global::Build.Ui(gui.transform, "Panels").transform;
        results.transform.SetParent(panels, false);
        GameObject intro = global::Build.Ui(panels, "IntroPanel", false);
        Button back;
        IngamePanelController ingame = IngamePanel(panels, out back);
        PausePanel(panels);
        EnergyPopup(panels);
        MessagePopup(panels);
        MainMenuScene.ShopPopup(panels);
        GamePrefabs.Wire<TutorialPopup>(global::Build.Ui(panels, "TutorialPopup", false), "id", "TutorialPopup");
        IntroAnimationPanel introPanel = GamePrefabs.Wire<IntroAnimationPanel>(intro, "id", "Intro Panel");
        global::Build.Button(intro.transform, "SkipButton", introPanel.SkipIntroAnimation);
        GamePrefabs.Wire<DashIngamePanelManager>(gui, "initiallyOpen", introPanel);

        // Tutorial and background before the objects their OnDisable reaches: a scene unload
        // destroys roots in creation order.
        Tutorial();
        Background();
        global::Build.Add<GameStateController>(global::Build.Object("GameStateController"));
        Level();
        global::Build.Add<InputManager>(global::Build.Object("InputManager"));
        global::Build.Add<SplatterHandler>(global::Build.Object("SplatterHandler"));
        global::Build.Add<SetBackgroundMusic>(global::Build.Object("SetBackgroundMusic"));

        // The HUD inside the ingame panel wakes when that panel first opens, after the level loaded.
        Hud(ingame, back);
    }

    /// <summary>LevelManager (items become its children), the fixed ground, goal, record and spawn markers, CharacterHandler.</summary>
    private static void Level()
    {
        Transform level = global::Build.Object("Level").transform;

        GameObject ground = global::Build.Object("Ground", level);
        ground.tag = "Ground";
        ground.transform.position = new Vector3(0f, -30f, 0f);
        GamePrefabs.SpriteArt(ground, new Vector2(32f * Cell, 30f));
        ground.AddComponent<BoxCollider2D>();
        GameObject groundTop = global::Build.Object("GroundTop", level);
        GamePrefabs.SpriteArt(groundTop, new Vector2(32f * Cell + 1f, 0.5f));
        GameObject groundRight = global::Build.Object("GroundRight", level);
        groundRight.tag = "Ground";
        GamePrefabs.SpriteArt(groundRight, new Vector2(1f, 1f));
        groundRight.AddComponent<BoxCollider2D>();

        // The goal tube stands on the goal cell; LevelManager moves it to the cell's corner.
        GameObject goal = global::Build.Object("FinalPoint", level);
        BoxCollider2D mouth = goal.AddComponent<BoxCollider2D>();
        mouth.isTrigger = true;
        mouth.size = new Vector2(Cell, 2f * Cell);
        mouth.offset = new Vector2(Cell / 2f, Cell);
        Transform tubeMouth = global::Build.Object("tubeMouth", goal.transform).transform;
        tubeMouth.localPosition = new Vector3(Cell / 2f, Cell, 0f);
        Transform tubeEnd = global::Build.Object("tubeEnd", goal.transform).transform;
        tubeEnd.localPosition = new Vector3(Cell / 2f, 4f * Cell, 0f);
        GamePrefabs.Wire<GoalTube>(goal, "tubeMouth", tubeMouth, "tubeEnd", tubeEnd);
        GameObject shadow = global::Build.Object("Shadow", goal.transform);
        shadow.transform.localPosition = new Vector3(Cell / 2f, 0f, 0f);
        GamePrefabs.SpriteArt(shadow, new Vector2(Cell, 0.4f));

        GameObject record = global::Build.Object("RecordPoint", level);
        GamePrefabs.SpriteArt(record, new Vector2(0.5f, 2f));
        GameObject spawn = global::Build.Object("SpawnPoint", level);
        spawn.transform.position = new Vector3(1.5f * Cell, Cell + 0.9f, 0f);

        GamePrefabs.Wire<LevelManager>(global::Build.Object("LevelManager", level),
            "panelGroups", GamePrefabs.PanelGroups, "finalPoint", goal.transform, "fpShadow", new[] { shadow },
            "recordPoint", record.transform, "spawnPoint", spawn.transform,
            "ground", ground, "groundTop", groundTop, "groundRight", groundRight, "actualLevelData", new GIULevelData());

        GamePrefabs.Wire<CharacterHandler>(global::Build.Object("CharacterHandler"),
            "character", GamePrefabs.Character, "spawnPosition", spawn);
    }

    /// <summary>TutorialController with the pickups of the first tutorial level (w1_l01), one trigger column per cell.</summary>
    private static void Tutorial()
    {
        GameObject controller = global::Build.Object("TutorialController");
        Pickup(controller.transform, TutorialState.InputDisable, 1);
        Pickup(controller.transform, TutorialState.InputEnable, 6);
        Pickup(controller.transform, TutorialState.TapWarning, 7);
        Pickup(controller.transform, TutorialState.TapWarning, 13);
        // The hold prompt before the last platform; past it, None ends the hold lesson (until then
        // every release pauses the run again).
        Pickup(controller.transform, TutorialState.HoldWarning, 19);
        Pickup(controller.transform, TutorialState.None, 21);
        global::Build.Add<TutorialController>(controller);
    }

    private static void Pickup(Transform controller, TutorialState state, int column)
    {
        GameObject go = global::Build.Object(state + "@" + column, controller, false);
        go.transform.position = new Vector3(column * Cell + Cell / 2f, 4f * Cell, 0f);
        BoxCollider2D strip = go.AddComponent<BoxCollider2D>();
        strip.isTrigger = true;
        strip.size = new Vector2(1f, 8f * Cell);
        global::Build.Add<TutorialPickup>(go).tutorialState = state;
    }

    private static void Background()
    {
        GamePrefabs.Wire<BackGroundManager>(global::Build.Object("BackGroundManager"), "background", GamePrefabs.Background);
        GamePrefabs.Wire<ParallaxScroll>(global::Build.Object("ParallaxLayer"), "distance", 5, "Elems", new[] { GamePrefabs.BackgroundTile });
        GameObject sky = global::Build.Object("Sky");
        sky.AddComponent<MeshRenderer>();
        sky.AddComponent<Animator>();
        global::Build.Add<OffsetScroller>(sky);
    }

    // ---- panels ----

    /// <summary>The HUD panel: progress bar, pause button (back to the editor in test runs) and tap indicators.</summary>
    private static IngamePanelController IngamePanel(Transform panels, out Button back)
    {
        GameObject go = global::Build.Ui(panels, "IngamePanel", false);
        Button pause = global::Build.Button(go.transform, "PauseButton", null);
        back = global::Build.Button(go.transform, "BackButton", null);
        IngamePanelController ingame = GamePrefabs.Wire<IngamePanelController>(go, "id", "Ingame Panel",
            "tapIndicator", GamePrefabs.TapIndicator, "levelPercent", global::Build.Ui<ProgressBar>(go.transform, "levelPercent"), "pauseButton", pause.gameObject);
        Host.AddPersistentListener(pause.onClick, ingame.PauseButton);
        Host.AddPersistentListener(back.onClick, ingame.BackToEdit);
        return ingame;
    }

    /// <summary>Counters and stars (UIHandler), fly-up icons and their targets, boost indicators, energy.</summary>
    private static void Hud(IngamePanelController ingame, Button back)
    {
        Transform t = ingame.transform;
        // UIHandler shows and hides the world name through its parent.
        Text worldText = global::Build.Child<Text>(global::Build.Ui(t, "WorldHeader").transform, "worldText");
        GamePrefabs.Wire<UIHandler>(global::Build.Ui(t, "HUD"), "worldText", worldText, "pauseButton", ingame.pauseButton,
            "backButton", back.gameObject, "star1Progress", global::Build.Ui<ProgressBar>(t, "star1"),
            "star2Progress", global::Build.Ui<ProgressBar>(t, "star2"), "star3Progress", global::Build.Ui<ProgressBar>(t, "star3"));

        foreach (FlyUpTypes type in System.Enum.GetValues(typeof(FlyUpTypes)))
        {
            GamePrefabs.Wire<FlyUpTargets>(global::Build.Ui(t, type + "Counter"), "type", type);
        }
        GamePrefabs.Wire<FlyUp>(global::Build.Ui(t, "FlyUp"), "flyUpImages", GamePrefabs.FlyUpImage);
        GamePrefabs.Wire<BoostIndicatorPanel>(global::Build.Ui(t, "Boosts"), "antiGravityPanel", Animated(t, "AntiGravity"),
            "jetPackPAnel", Animated(t, "JetPack"), "speedPanel", Animated(t, "Speed"));
        global::Build.Add<IngameEnergyDisplay>(global::Build.Ui(t, "Energy"));
    }

    private static void PausePanel(Transform panels)
    {
        GameObject go = global::Build.Ui(panels, "PausePanel", false);
        PausePanelController pause = GamePrefabs.Wire<PausePanelController>(go, "id", "Pause Panel",
            "musicToggle", global::Build.Toggle(go.transform, "Music"), "soundToggle", global::Build.Toggle(go.transform, "Sound"),
            "audioMixer", AudioConfigDatabase.Instance.audioMixer);
        global::Build.Button(go.transform, "Resume", pause.ResumeButton);
        Button restart = global::Build.Button(go.transform, "Restart", pause.RestartButton);
        Button map = global::Build.Button(go.transform, "Map", pause.MapButton);
        global::Build.Set(pause, "restartButton", restart.GetComponent<Image>());
        global::Build.Set(pause, "back", map);
    }

    /// <summary>Win, skip and lose layouts with the star bars, counters, spin wheel and the checkpoint continue panel.</summary>
    private static GameObject ResultsPanel()
    {
        GameObject go = global::Build.Ui(null, "ResultsPanel");
        Transform t = go.transform;
        GameObject winPanel = global::Build.Ui(t, "winPanel");
        GameObject continuePanel = global::Build.Ui(t, "continuePanel");
        // Hidden through its grandparent once the win panel shows.
        Text totalCandy = global::Build.Child<Text>(global::Build.Ui(global::Build.Ui(t, "TotalCandy").transform, "Row").transform, "totalCandyText");
        GameObject blueprints = global::Build.Ui(t, "blueprintContainer");
        global::Build.Add<Blueprint_UI>(global::Build.Ui(blueprints.transform, "Blueprint"));

        var stars = new GameObject[3];
        var bars = new ProgressBar[3];
        var onlineStars = new GameObject[3];
        var onlineBars = new ProgressBar[3];
        for (int i = 0; i < 3; i++)
        {
            // Hidden until the star bars reveal them.
            stars[i] = global::Build.Ui(winPanel.transform, "Star" + (i + 1), false);
            bars[i] = global::Build.Ui<ProgressBar>(winPanel.transform, "StarBar" + (i + 1));
            onlineStars[i] = global::Build.Ui(t, "OnlineStar" + (i + 1));
            onlineBars[i] = global::Build.Ui<ProgressBar>(t, "OnlineStarBar" + (i + 1));
        }

        Button next = global::Build.Button(winPanel.transform, "Next", null);
        Button restart = global::Build.Button(winPanel.transform, "Restart", null);
        Button menu = global::Build.Button(winPanel.transform, "MainMenu", null);
        Button spinButton = global::Build.Button(winPanel.transform, "SpinButton", null);
        Button video = global::Build.Button(continuePanel.transform, "ContinueVideo", null);
        Button revive = global::Build.Button(continuePanel.transform, "ContinueRevive", null);
        Spin spin = SpinWheel(winPanel.transform, new[] { spinButton, next, restart, menu });

        Animator animator = go.AddComponent<Animator>();
        ResultsPanelController results = GamePrefabs.Wire<ResultsPanelController>(go, "id", "Results Panel", "animator", animator, "openAnimationState", "Open",
            "winPanel", winPanel, "continuePanel", continuePanel, "totalCandyText", totalCandy, "blueprintContainer", blueprints,
            "stars", stars, "progressbars", bars, "onlineStars", onlineStars, "onlineProgressbars", onlineBars,
            "nextButton", next, "restartButton", restart.gameObject, "mainMenuButton", menu.gameObject, "spinButton", spinButton,
            "continueVideo", video.gameObject, "continueRevive", revive.gameObject, "spin", spin,
            "energy", global::Build.Ui<ProgressBar>(winPanel.transform, "energy"),
            "collectedCoinsCounterText", Counter(winPanel.transform, "Coins"),
            "collectedVial1CounterText", Counter(winPanel.transform, "Vial1"),
            "collectedVial2CounterText", Counter(winPanel.transform, "Vial2"),
            "collectedVial3CounterText", Counter(winPanel.transform, "Vial3"),
            "collectedVial4CounterText", Counter(winPanel.transform, "Vial4"),
            "collectedDnaCounterText", Counter(winPanel.transform, "Dna"));
        ResultsPanelAnimator starBars = GamePrefabs.Wire<ResultsPanelAnimator>(go, "resultsPanelController", results);
        // The open animation fills the next star bar at each of its events (OnOpened fills the first).
        foreach (float time in new[] { 0.6f, 1.2f, 1.8f })
        {
            Host.AddAnimationEvent(animator, "Open", time, starBars.ResultsPanelProgressBarFill);
        }
        // An online level is rated from one to three before its menu button shows.
        for (int score = 1; score <= 3; score++)
        {
            int rating = score;
            global::Build.Button(results.rateLevel.transform, "Rate" + rating, () => results.Rate(rating));
        }

        Host.AddPersistentListener(next.onClick, results.ButtonNextLevel);
        Host.AddPersistentListener(restart.onClick, results.ButtonReload);
        Host.AddPersistentListener(menu.onClick, results.ButtonMainMenu);
        Host.AddPersistentListener(results.onlineMainMenu.onClick, results.ButtonMainMenu);
        Host.AddPersistentListener(spinButton.onClick, spin.SpinButton);
        global::Build.Button(continuePanel.transform, "ContinueCoins", () => results.ButtonContinueFromCheckPoint(false));
        Host.AddPersistentListener(video.onClick, results.ButtonContinueFromCheckPointVideo);
        Host.AddPersistentListener(revive.onClick, results.ButtonContinueFromCheckPointVideo);
        global::Build.Button(continuePanel.transform, "NoThanks", results.ButtonRestart);
        return go;
    }

    /// <summary>The reward wheel: four sectors multiplying the run's rewards by 1, 2, 3 or 5.</summary>
    private static Spin SpinWheel(Transform parent, Button[] buttons)
    {
        var pie = new[]
        {
            new Sector { degree = 120, chancePercent = 40, color = Color.green, text = "x1", multiplyAmount = 1 },
            new Sector { degree = 100, chancePercent = 30, color = Color.blue, text = "x2", multiplyAmount = 2 },
            new Sector { degree = 80, chancePercent = 20, color = Color.yellow, text = "x3", multiplyAmount = 3 },
            new Sector { degree = 60, chancePercent = 10, color = Color.red, text = "x5", multiplyAmount = 5 },
        };
        AnimationCurve slowDown = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
        return GamePrefabs.Wire<Spin>(global::Build.Ui(parent, "Spin"), "Pie", pie, "animCurve", slowDown,
            "SectorPrefab", GamePrefabs.SpinSector, "TextPrefab", GamePrefabs.SpinText, "buttons", buttons);
    }

    private static void EnergyPopup(Transform panels)
    {
        global::Build.Add<EnergyPopupController>(global::Build.Ui(panels, "EnergyPopup", false), popup =>
        {
            popup.id = "Energy Popup";
            MainMenuScene.EnergyButtons(popup);
        });
    }

    private static void MessagePopup(Transform panels)
    {
        GameObject go = global::Build.Ui(panels, "MessagePopup", false);
        var buttons = new List<MessagePopupController.ButtonObject>();
        MessagePopupController popup = GamePrefabs.Wire<MessagePopupController>(go, "id", "Message Popup", "buttonObjects", buttons);
        foreach (MessagePopupController.ButtonType type in new[] { MessagePopupController.ButtonType.Yes, MessagePopupController.ButtonType.No, MessagePopupController.ButtonType.Close })
        {
            buttons.Add(new MessagePopupController.ButtonObject { type = type, button = global::Build.Button(go.transform, type.ToString(), popup.ClosePopup) });
        }
    }

    // ---- parts ----

    private static RollingCounterText Counter(Transform parent, string name)
    {
        return global::Build.Ui<RollingCounterText>(parent, name + "Counter");
    }

    private static GameObject Animated(Transform parent, string name)
    {
        GameObject go = global::Build.Ui(parent, name);
        go.AddComponent<Animator>();
        return go;
    }
}

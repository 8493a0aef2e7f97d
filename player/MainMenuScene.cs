// Builds the "mainMenu" scene: MainMenuController with its loadPrefabs and word list, the main and
// star cameras, and the DashPanelManager with the menu's panels and popups.
using System;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Build;

public static class MainMenuScene
{
    /// <summary>
    /// Gates hold this many level buttons each. The gate count is the longest world's level count
    /// divided by this in integer division, so a longest world of 30 levels gives three gates and
    /// 30 buttons.
    /// </summary>
    private const int LevelsPerGate = 10;

    public static void Build()
    {
        // First, so that its Awake creates the persistent singletons before the others wake.
        Add<MainMenuController>(global::Build.Object("MainMenuController"), controller =>
        {
            // A new list is filled from MenuPrefabs.LoadPrefabs, so adding to or removing from the
            // controller's list leaves the shared source list as it was.
            controller.loadPrefabs = new List<GameObject>(MenuPrefabs.LoadPrefabs);
            Set(controller, "sensitiveWordsFile", Resources.Load<TextAsset>("SensitiveWords"));
        });

        GameObject mainCamera = global::Build.Object("Main Camera");
        // The MainCamera tag is what Unity's Camera.main looks up, so code that reaches the camera
        // that way finds this one.
        mainCamera.tag = "MainCamera";
        Camera camera = mainCamera.AddComponent<Camera>();
        Add<CameraTransitioner>(mainCamera);
        // The GuiCamera is pointed at the Camera added two lines above on the same object; the
        // Camera must exist before this assignment.
        mainCamera.AddComponent<GuiCamera>().guiCamera = camera;

        GameObject starCamera = global::Build.Object("Star Camera");
        starCamera.AddComponent<Camera>();
        // The star camera gets its own Camera before StarCamera is added, and StarCamera's
        // starPrefab comes from MenuPrefabs.
        Add<StarCamera>(starCamera, star => Set(star, "starPrefab", MenuPrefabs.StarPrefab));

        GameObject gui = global::Build.Object("Gui");
        // The manager lives on the Gui root, above the canvas that holds every panel and popup
        // built below.
        DashPanelManager manager = Add<DashPanelManager>(gui);
        GameObject canvas = Ui(gui.transform, "Canvas");
        // The canvas is sized at 1920 by 1080 and renders in screen-space-camera mode.
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
        canvas.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        MenuBackGroundColorer background = Ui<MenuBackGroundColorer>(canvas.transform, "Background");
        background.composedBackground.material = (Material)global::Build.Placeholder(typeof(Material), "MenuBackground");

        // Panels and popups are siblings, built inactive: each wakes on its first opening.
        Transform panels = Ui(canvas.transform, "Panels").transform;
        // The main menu panel is both built here and named as the panel the manager has open at
        // the start.
        manager.initiallyOpen = MainMenuPanel(panels);
        LevelPackSelectorPanel(panels);
        LevelSelectorPanel(panels);
        ContainerPanel(panels);
        LaborPanel(panels);
        // The share panel must be built before the own-levels panel, because the QR object it
        // returns is handed to that panel's QrCode field.
        GameObject qrCode = SharePanel(panels);
        Panel<OwnLevelPanelController>(panels, "OwnLevels Panel", own =>
        {
            Set(own, "ownLevelsPrefab", MenuPrefabs.LevelItemPrefab);
            Set(own, "QrCode", qrCode);
            Button(own.transform, "NewLevelButton", own.AddNewLevel);
            Button(own.transform, "BackButton", own.OnBackButton);
        });
        // The name typed in its field becomes the level's name when the edit ends.
        Panel<LevelDescriptionPanelController>(panels, "LevelDescriptionPanel", description =>
        {
            InputField levelName = Ui<InputField>(description.transform, "LevelNameField");
            // onEndEdit passes the field's final text, and that string is what SetLevelName
            // receives.
            Host.AddPersistentListener(levelName.onEndEdit, description.SetLevelName);
            Set(description, "levelNameField", levelName);
            Set(description, "play", Button(description.transform, "PlayButton", description.Play));
            Set(description, "share", Button(description.transform, "ShareButton", description.Share));
            // Build and its disabled twin are stored as two separate objects, buildEnable and
            // buildDisable, so the controller can show one or the other.
            Set(description, "buildEnable", Button(description.transform, "BuildButton", description.Build).gameObject);
            Set(description, "buildDisable", Ui(description.transform, "BuildButtonDisabled"));
            Button(description.transform, "BackButton", description.Back);
        });
        OnlinePanel(panels);
        OptionsPanel(panels);
        CreditsPanel(panels);

        ShopPopup(panels);
        // The same EnergyButtons wiring is passed as the panel's callback, so this popup gets the
        // video, coin, lab and close buttons.
        Panel<EnergyPopupController>(panels, "Energy Popup", EnergyButtons);
        Panel<CloudPopupController>(panels, "Cloud Popup", cloud =>
        {
            Button(cloud.transform, "UseCloudButton", cloud.UseCloud);
            Button(cloud.transform, "UseLocalButton", cloud.UseLocal);
        });
        Panel<MessagePopupController>(panels, "Message Popup", message =>
        {
            // The code opens it with no buttons or with Close; a tap on its background closes it too.
            Button(message.transform, "Background", message.ClosePopup);
            // The list holds a single ButtonObject of type Close, bound to the same CloseButton
            // that closes the popup.
            message.buttonObjects = new List<MessagePopupController.ButtonObject>
            {
                new MessagePopupController.ButtonObject { type = MessagePopupController.ButtonType.Close, button = Button(message.transform, "CloseButton", message.ClosePopup) }
            };
        });
        // InputName goes on the popup's own object, beside its DashGuiPopup.
        Add<InputName>(Panel<DashGuiPopup>(panels, "Input Name Popup").gameObject);
        Panel<TutorialPopup>(panels, "TutorialPopup");
        Panel<DashGuiPopup>(panels, "Blocker Popup");
    }

    private static MainMenuPanelController MainMenuPanel(Transform panels)
    {
        return Panel<MainMenuPanelController>(panels, "Main Menu panel", panel =>
        {
            // noAds starts as true on this panel before its buttons are wired.
            panel.noAds = true;
            // The menu's buttons. Nothing in the code opens own levels, options or credits: their
            // buttons open those panels by id.
            Button(panel.transform, "PlayButton", panel.Play);
            Button(panel.transform, "LabButton", panel.OpenLab);
            Set(panel, "onlineButton", Button(panel.transform, "OnlineButton", panel.OpenOnline).gameObject);
            Set(panel, "onlineDisable", Ui(panel.transform, "OnlineButtonDisabled"));
            // The string must match the id given to the panel at build time ("OwnLevels Panel").
            // OpenPanel finds panels by that id, so renaming either side breaks this button.
            Set(panel, "levelButton", Button(panel.transform, "MyLevelsButton", () => GuiPanelManager.Instance.OpenPanel("OwnLevels Panel")));
            // Only the Button is stored for the disabled variant. No click is bound to it here.
            Set(panel, "levelButtonDisable", Ui<Button>(panel.transform, "MyLevelsButtonDisabled"));
            // The unlock animation, played when MyLevelsUnlocked turns true, swaps the buttons.
            Host.AddAnimationEvent(panel.animator, "MyLevelsUnlocked", 0.5f, panel.SetMyLevels);
            // Both events hang on the same "MyLevelsUnlocked" name: SetMyLevels at 0.5 and
            // SetMyLevelsDisable at 1, so the enable step comes first.
            Host.AddAnimationEvent(panel.animator, "MyLevelsUnlocked", 1f, panel.SetMyLevelsDisable);
            Set(panel, "NoAdsBUtton", Button(panel.transform, "NoAdsButton", panel.NoAds).gameObject);
            Button(panel.transform, "CloudSaveButton", panel.CloudSave);
            // As with MyLevelsButton, these ids must equal the ones given to the options and
            // credits panels, "Options Panel" and "Credits Panel".
            Button(panel.transform, "OptionsButton", () => GuiPanelManager.Instance.OpenPanel("Options Panel"));
            Button(panel.transform, "CreditsButton", () => GuiPanelManager.Instance.OpenPanel("Credits Panel"));
            Button(panel.transform, "MoreGamesButton", panel.OnMoreGames);
            Button(panel.transform, "QuitButton", panel.Quit);
            panel.cloudSaveIndicator = Ui<CloudSaveIndicator>(panel.transform, "CloudSaveIndicator");
            // The daily reward crate: its Button and Animator are on the crate itself.
            GameObject crate = Ui(panel.transform, "DailyReward");
            // The Button must be added here, because the crate's click listener below fetches it
            // with GetComponent. Without it, that lookup returns null.
            crate.AddComponent<Button>();
            crate.AddComponent<Animator>();
            Add<DailyRewardContainer>(crate, daily =>
            {
                // The crate can grant any of these five reward types. Coin and vial amounts are
                // given as min/max pairs: coins 50 and 151, vials 2 and 6.
                daily.rewards = new[] { OnlineRewardType.GreenFluid, OnlineRewardType.RedFluid, OnlineRewardType.PurpleFluid, OnlineRewardType.BlueFluid, OnlineRewardType.Coin };
                daily.coinMin = 50;
                daily.coinMax = 151;
                daily.vialMin = 2;
                daily.vialMax = 6;
                // The reward template is a child of the crate and is built inactive.
                daily.sampleItem = RewardItem(crate.transform);
                // The reward shown carries the close button, so it goes with the reward; the
                // double button shows once the crate is opened.
                Button(daily.sampleItem.transform, "CloseButton", daily.CloseContainer);
                Button doubleReward = Button(crate.transform, "DoubleButton", daily.DoubleReward);
                // The double button starts hidden and is stored in doubleReward, so
                // DailyRewardContainer can show it later.
                doubleReward.gameObject.SetActive(false);
                Set(daily, "doubleReward", doubleReward);
                // The crate shares the main menu panel's Animator.
                daily.mainMenuAnimator = panel.animator;
                // A tap on the crate opens it.
                Host.AddPersistentListener(crate.GetComponent<Button>().onClick, daily.OpenContainer);
            });
        });
    }

    private static void LevelPackSelectorPanel(Transform panels)
    {
        Panel<LevelPackSelectorPanel>(panels, "LevelPackSelectorPanel", panel =>
        {
            // The worlds scroller is a horizontal ScrollToCenter, and each world button is created
            // under its content.
            panel.centerScroller = Scroller(panel.transform, "Worlds");
            panel.back = Button(panel.transform, "BackButton", panel.BackButton);
            Button(panel.transform, "BlobButton", panel.SelectBlob);
            // There is one world button per entry in ConfigDatabase.Levels. An empty list gives an
            // empty worldButtons array.
            List<WordData> worlds = ConfigDatabase.Instance.Levels;
            panel.worldButtons = new WorldButton[worlds.Count];
            for (int i = 0; i < worlds.Count; i++)
            {
                // World objects are named from 1: index 0 becomes "World1".
                GameObject world = Ui(panel.centerScroller.scroll.content, "World" + (i + 1));
                world.AddComponent<Button>();
                // A per-iteration copy of i. A C# for loop shares its variable across iterations,
                // so the callback would otherwise read whatever value i holds when it runs.
                int mapID = i;
                panel.worldButtons[i] = Add<WorldButton>(world, button =>
                {
                    button.mapID = mapID;
                    // A world button's star target is read from its WordData's UnlockStars.
                    button.targetStars = worlds[mapID].UnlockStars;
                    // The three blob spots differ only in their fakeZ, 5, 7.5 and 10, from idle to
                    // the second exit jump.
                    button.blobIdlePosition = BlobSpot(world.transform, "IdlePosition", 5f);
                    button.blobExitJumpPosition = BlobSpot(world.transform, "ExitJumpPosition", 7.5f);
                    button.blobExitJumpPosition2 = BlobSpot(world.transform, "ExitJumpPosition2", 10f);
                });
                // The Button added before Add<WorldButton> is the one whose click opens this
                // world's pack.
                Host.AddPersistentListener(panel.worldButtons[i].GetComponent<Button>().onClick, panel.worldButtons[i].OpenPack);
            }
            panel.movingBlob = Add<MovingBlobWorldSelect>(Ui(panel.transform, "MovingBlob"), blob =>
            {
                // A straight line from (0,0) to (1,1), so the blob's position follows time
                // linearly.
                blob.positionCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
                Set(blob, "sampleChar", MenuPrefabs.Creature(Ui(blob.transform, "SampleChar"), null));
            });
        });
    }

    private static WorldSelectBlobPosition BlobSpot(Transform world, string name, float fakeZ)
    {
        // The spot is a UI child of the world object, named by the caller.
        WorldSelectBlobPosition spot = Ui<WorldSelectBlobPosition>(world, name);
        spot.fakeZ = fakeZ;
        return spot;
    }

    /// <summary>
    /// The map scrolls the level buttons: a lock gate per ten levels of the longest world, each
    /// holding the buttons of its ten levels; the level button manager shows as many as the world has.
    /// </summary>
    private static void LevelSelectorPanel(Transform panels)
    {
        Panel<LevelSelectorPanel>(panels, "LevelSelectorPanel", panel =>
        {
            ScrollToCenter scroller = Scroller(panel.transform, "Map");
            // The panel keeps the scroller, its ScrollRect, the content and the viewport as
            // separate fields. All four point into the same scroll view.
            panel.centerScroller = scroller;
            panel.scroll = scroller.scroll;
            panel.scrollTransform = scroller.scroll.content;
            panel.viewPortTrarsform = scroller.scroll.viewport;
            // onValueChanged sends the scroll position as a Vector2 to scrollbarCallBack on every
            // scroll movement.
            Host.AddPersistentListener(scroller.scroll.onValueChanged, panel.scrollbarCallBack);
            Set(panel, "progressBar", Ui<ProgressBar>(panel.transform, "EnergyBar"));
            Button(panel.transform, "BackButton", panel.BackButton);
            // The panel stores only the Image of the blob button, not the Button itself.
            Set(panel, "SelectedBlobButton", Button(panel.transform, "BlobButton", panel.SelectBlob).GetComponent<Image>());

            RectTransform content = scroller.scroll.content;
            RectTransform backgrounds = Ui(content, "Backgrounds").GetComponent<RectTransform>();
            Add<ScrollableMapPanel>(scroller.gameObject, map =>
            {
                map.panelRect = content;
                map.backgrPanelRect = backgrounds;
                // Three background slots, Background1 to Background3, under the Backgrounds child
                // of the content.
                map.bgs = new LayoutElement[3];
                for (int i = 0; i < map.bgs.Length; i++)
                {
                    map.bgs[i] = Ui<LayoutElement>(backgrounds, "Background" + (i + 1));
                }
            });
            // The buttons container and the button manager both sit on the scroll content object.
            Add<LevelButtonsContainer>(content.gameObject, container => container.scroller = scroller);
            Add<LevelButtonManager>(content.gameObject, buttons =>
            {
                buttons.levelButtonRef = MenuPrefabs.LevelButtonPrefab;
                buttons.blueprintRef = MenuPrefabs.BlueprintPrefab;
                buttons.config = ConfigDatabase.Instance;
            });

            // levels ends as the largest LevelNames count over all worlds; with no worlds it stays
            // 0 and no gate is built.
            int levels = 0;
            foreach (WordData world in ConfigDatabase.Instance.Levels)
            {
                levels = Mathf.Max(levels, world.LevelNames.Count);
            }
            for (int g = 0; g < levels / LevelsPerGate; g++)
            {
                // ConfigDatabase.gates is indexed by gate number, so it needs at least levels /
                // LevelsPerGate entries or this throws.
                int targetStars = ConfigDatabase.Instance.gates[g];
                // A per-iteration copy for the unlock lambda. Gate0 calls UnlockGate(-1) and Gate1
                // calls UnlockGate(0).
                int gateIndex = g;
                LockGate gate = Add<LockGate>(Ui(content, "Gate" + g), lockGate =>
                {
                    // "targetStarts" is the member name as written, and it receives the star count
                    // read from gates.
                    Set(lockGate, "targetStarts", targetStars);
                    // The buy button opens the shop's gate page; the panel numbers the gates after the first from 0.
                    Set(lockGate, "UnlockButton", Button(lockGate.transform, "UnlockButton", () => panel.UnlockGate(gateIndex - 1)).gameObject);
                });
                for (int i = 0; i < LevelsPerGate; i++)
                {
                    // Buttons are instances of the shared prefab, parented to their gate. Gate g
                    // holds levels g×10+1 to g×10+10.
                    LevelButton button = Object.Instantiate(MenuPrefabs.LevelButtonPrefab, gate.transform);
                    // For example, gate 1 with i = 3 gives LevelButton14.
                    button.name = "LevelButton" + (g * LevelsPerGate + i + 1);
                    button.gate = gate;
                    // This relies on the level button prefab carrying a Button. Without one,
                    // GetComponent returns null and reading onClick throws.
                    Host.AddPersistentListener(button.GetComponent<Button>().onClick, button.LoadLevel);
                }
            }

            // This MovingBlob sits in the map content, so it scrolls with the level buttons.
            panel.movingBlob = Add<MovingBlob>(Ui(content, "MovingBlob"), blob => Set(blob, "sampleChar", MenuPrefabs.Creature(Ui(blob.transform, "SampleChar"), null)));
        });
    }

    /// <summary>
    /// "LaborContainer": the glass carousel, the feeder, the random creature button, the shop
    /// buttons by the coin and token counts, the glass hide/show button and Back.
    /// </summary>
    private static void ContainerPanel(Transform panels)
    {
        Panel<ContainerPanel>(panels, "LaborContainer", panel =>
        {
            ScrollToCenter glasses = Scroller(panel.transform, "Glasses");
            // The horizontal layout lines the glasses up in a row along the carousel's content.
            glasses.scroll.content.gameObject.AddComponent<HorizontalLayoutGroup>();
            GameObject randomButton = Ui(panel.transform, "RandomBlobButton");
            // The RandomBlobTimer's OnClick is bound to the Button added on the same object, so a
            // tap runs the timer's click.
            Host.AddPersistentListener(randomButton.AddComponent<Button>().onClick, Add<RandomBlobTimer>(randomButton).OnClick);
            // The shop page is passed as an int, cast from ShopPopupType.
            Button(panel.transform, "CoinShopButton", () => panel.OpenShopPopup((int)ShopPopupType.coin));
            Button(panel.transform, "TokenShopButton", () => panel.OpenShopPopup((int)ShopPopupType.reviveTokken));
            Button(panel.transform, "GlassButton", panel.InverseActiveGlassState);
            Button(panel.transform, "BackButton", panel.Back);
            Add<BlobHolderManager>(glasses.gameObject, holders =>
            {
                holders.scroller = glasses;
                Set(holders, "glassPrefab", MenuPrefabs.GlassPrefab);
                Set(holders, "container", glasses.scroll.content);
                Set(holders, "randomBlobBtn", randomButton);
                // A slow glide of the carousel snaps to the nearest glass.
                Host.AddPersistentListener(glasses.scroll.onValueChanged, position => holders.ValueChange());
            });
            Add<FeederMachine>(Ui(panel.transform, "FeederMachine"), feeder =>
            {
                // Clone gives the feeder its own array. Color is a struct, so editing these
                // colours does not touch MenuPrefabs.FluidColors or the creator machine's copy.
                feeder.FluidColors = (Color[])MenuPrefabs.FluidColors.Clone();
                // Pipe i + 1 pours liquid i.
                Set(feeder, "VialButtons", Buttons(feeder.transform, "VialButton", 5, i => feeder.FeedDrop(i + 1)));
                Set(feeder, "colorTextsOnDashboard", Texts(feeder.transform, "Stock", 5));
                Set(feeder, "upgradeButton", Button(feeder.transform, "UpgradeButton", feeder.UpgradeLiquid));
                // Three numeric settings: 5 for the liquid increase, a limit of 5 upgrades, and a
                // price step of 50.
                Set(feeder, "increaseLiquid", 5);
                Set(feeder, "upgradeLimit", 5);
                Set(feeder, "increaseUpgradePrice", 50);
            });
        });
    }

    /// <summary>"Credits Panel": the credits scroll through their view, and hold while a finger drags them.</summary>
    private static void CreditsPanel(Transform panels)
    {
        // CreditsController is added to the panel's own object, next to its DashGuiPanel.
        Add<CreditsController>(Panel<DashGuiPanel>(panels, "Credits Panel").gameObject, credits =>
        {
            ScrollRect scroll = ScrollView(credits.transform, "Scroll");
            // Horizontal scrolling is off, so the credits move only vertically. The content is 100
            // by 1000.
            scroll.horizontal = false;
            scroll.content.sizeDelta = new Vector2(100f, 1000f);
            EventTrigger trigger = scroll.gameObject.AddComponent<EventTrigger>();
            // BeginDrag and EndDrag are routed to the controller, so it can pause and resume the
            // scroll around a drag.
            trigger.triggers.Add(Trigger(EventTriggerType.BeginDrag, credits.OnDragBegin));
            trigger.triggers.Add(Trigger(EventTriggerType.EndDrag, credits.OnDragEnd));
            Set(credits, "scroll", scroll);
        });
    }

    /// <summary>"LaborPanel": the creator machine with its recipe book, its buttons and Close.</summary>
    private static void LaborPanel(Transform panels)
    {
        Panel<LaborPanel>(panels, "LaborPanel", panel =>
        {
            GameObject machine = Ui(panel.transform, "CreatorMachine");
            // The recipe book is built first because its Recipes component is handed to the
            // creator machine below.
            Recipes recipes = Add<Recipes>(Ui(machine.transform, "RecipeBook"), book =>
            {
                book.LpagePrefab = MenuPrefabs.PageLeftPrefab;
                book.RpagePrefab = MenuPrefabs.PageRightPrefab;
                book.FirstPage = MenuPrefabs.BookCoverPrefab;
                book.LastPage = MenuPrefabs.BookEndPrefab;
                book.book = Ui<BookPro>(book.transform, "Book");
            });
            panel.creatorMachine = Add<CreatorMachine>(machine, creator =>
            {
                // Like the feeder, the creator gets its own cloned copy of the fluid colours.
                creator.FluidColors = (Color[])MenuPrefabs.FluidColors.Clone();
                Set(creator, "colorTextsOnMachine", Texts(machine.transform, "MachineCount", 5));
                Set(creator, "colorTextsOnDashboard", Texts(machine.transform, "Stock", 5));
                // A vial on the machine shows while its colour has drops in; a tap takes one out.
                Set(creator, "machineVials", Buttons(machine.transform, "MachineVial", 5, creator.RemoveColor));
                Set(creator, "recipeBook", recipes);
                Set(creator, "Book", recipes.gameObject);
                // The drop object starts inactive, and an Image is added for it to show.
                GameObject drop = Ui(machine.transform, "Drop", false);
                drop.AddComponent<Image>();
                Set(creator, "Drop", drop);
                // Button i pours liquid i into the machine.
                Set(creator, "vialButtons", Buttons(machine.transform, "VialButton", 5, creator.AddColor));
                Set(creator, "createButton", Button(machine.transform, "CreateButton", creator.ClickCreateButton).gameObject);
                Set(creator, "playButton", Button(machine.transform, "PlayButton", creator.Select).gameObject);
                Set(creator, "tryButton", Button(machine.transform, "TryButton", creator.TryBlob).gameObject);
                Set(creator, "deleteButton", Button(machine.transform, "DeleteButton", creator.Clear).gameObject);
                Set(creator, "upgradeButton", Button(machine.transform, "UpgradeButton", creator.UpgradeLiquid));
                // CloseButton belongs to the panel but calls the creator's CloseLabor.
                Button(panel.transform, "CloseButton", creator.CloseLabor);
                // The same three settings as the feeder: a limit of 5 upgrades, a price step of 50
                // and a liquid increase of 5.
                Set(creator, "upgradeLimit", 5);
                Set(creator, "increaseUpgradePrice", 50);
                Set(creator, "increaseLiquid", 5);
            });
            // A page turn counts towards hiding the flip hint, moves the creator tutorial on and
            // shows Try for the recipe page now open.
            Host.AddPersistentListener(recipes.book.OnFlip, recipes.BookFliped);
            Host.AddPersistentListener(recipes.book.OnFlip, panel.creatorMachine.HideSlideTutorial);
            Host.AddPersistentListener(recipes.book.OnFlip, panel.creatorMachine.TryButtonSetter);
        });
    }

    /// <summary>"Share Panel"; returns its QR object (QrCodeManager with the QR asset's writer, reader and preview).</summary>
    private static GameObject SharePanel(Transform panels)
    {
        // qrCode is set inside the panel's wiring callback, so the returned value is non-null only
        // if that callback has run before Panel returns.
        GameObject qrCode = null;
        Panel<SharePanelController>(panels, "Share Panel", share =>
        {
            qrCode = Ui(share.transform, "QrCode");
            // The writer and reader sit on the QR object itself, and the manager below is given
            // both.
            CodeWriter writer = qrCode.AddComponent<CodeWriter>();
            CodeReader reader = qrCode.AddComponent<CodeReader>();
            Add<QrCodeManager>(qrCode, manager =>
            {
                Set(manager, "codeWtr", writer);
                Set(manager, "reader", reader);
                manager.previewctr = Ui<PreviewController>(qrCode.transform, "Preview");
            });
            // The share panel keeps the same QR object that is returned and given to the
            // own-levels panel.
            Set(share, "QrCode", qrCode);
            GameObject buttons = Ui(share.transform, "Buttons");
            Set(share, "buttonsContainer", buttons);
            Set(share, "ShareButton", Button(buttons.transform, "ShareButton", share.NativeShareFuction).gameObject);
            Button(buttons.transform, "SaveButton", share.SaveLevel);
            Button(buttons.transform, "BackButton", share.OnBackButton);
        });
        return qrCode;
    }

    /// <summary>"OnlineLevels Panel" with three reward chests along the daily star bar.</summary>
    private static void OnlinePanel(Transform panels)
    {
        Panel<OnlineCompetitionPanelController>(panels, "OnlineLevels Panel", online =>
        {
            Set(online, "ownLevelsPrefab", MenuPrefabs.LevelItemPrefab);
            // Both the regular and the daily level lists use the same level item prefab.
            Set(online, "ownLevelsPrefabDaily", MenuPrefabs.LevelItemPrefab);
            // Rank sprites are looked up as Rank1, Rank2 and Rank3.
            Set(online, "sprites", Sprites("Rank", 3));
            Set(online, "QRCodeButton", Button(online.transform, "QRCodeButton", online.ReadLevelQr));
            // The list shows the downloaded levels or the server's top levels.
            Button(online.transform, "DownloadedTab", online.InitMyLevels);
            Button(online.transform, "TopLevelsTab", online.InitTopLevelButtons);
            Button(online.transform, "BackButton", online.OnBackButton);
            // Three chests at 5, 10 and 20 stars. Each grants coins plus one other reward: green
            // fluid, DNA or tokens.
            Set(online, "lootSections", new[]
            {
                Loot(online.transform, 0, 5, Reward(OnlineRewardType.Coin, 50), Reward(OnlineRewardType.GreenFluid, 3)),
                Loot(online.transform, 1, 10, Reward(OnlineRewardType.Coin, 100), Reward(OnlineRewardType.DNA, 2)),
                Loot(online.transform, 2, 20, Reward(OnlineRewardType.Coin, 200), Reward(OnlineRewardType.Token, 2))
            });
        });
    }

    /// <summary>The energy popup's buttons, as in the menu and the Game scene: video, coins, lab and close.</summary>
    internal static void EnergyButtons(EnergyPopupController energy)
    {
        // Three of the buttons are stored as game objects under the controller's field names. The
        // close button is only bound, not stored.
        Set(energy, "videoButton", Button(energy.transform, "VideoButton", energy.BuyEnergyWithVideo).gameObject);
        Set(energy, "coinButton", Button(energy.transform, "CoinButton", energy.BuyEnergyWithCoin).gameObject);
        Set(energy, "labButton", Button(energy.transform, "LabButton", energy.OpenLab).gameObject);
        Button(energy.transform, "CloseButton", energy.Close);
    }

    private static LootSection Loot(Transform parent, int index, int starCount, params RewardContainer.OnlineReward[] rewards)
    {
        // A LootSection is a plain object, not a component. It pairs a star target with its bar
        // and its chest.
        LootSection section = new LootSection();
        section.starCount = starCount;
        // Child names are 1-based: index 0 gives LootBar1 and Chest1.
        section.progressbar = Ui<ProgressBar>(parent, "LootBar" + (index + 1));
        GameObject chest = Ui(parent, "Chest" + (index + 1));
        chest.AddComponent<Animator>();
        chest.AddComponent<Button>();
        section.rContainer = Add<RewardContainer>(chest, container =>
        {
            // The pool holds one pack with weight 1, so every draw picks these same rewards.
            container.rewardPool = new[] { new RewardContainer.OnlineRewardPack { rewards = rewards, weight = 1 } };
            container.sampleItem = RewardItem(chest.transform);
            // Its Awake makes this button double the rewards; it shows once the chest is open.
            Set(container, "doubleReward", Ui<Button>(chest.transform, "DoubleButton", false));
            Button(chest.transform, "CloseButton", container.Close);
        });
        // A tap on the chest opens it.
        Host.AddPersistentListener(chest.GetComponent<Button>().onClick, section.rContainer.Open);
        return section;
    }

    private static RewardContainer.OnlineReward Reward(OnlineRewardType type, int amount)
    {
        return new RewardContainer.OnlineReward { item = type, amount = amount };
    }

    /// <summary>Inactive template of a granted reward, with a picture for every reward type.</summary>
    private static OnlineRewardItem RewardItem(Transform parent)
    {
        // The template is built inactive under the given parent, one per crate or chest.
        return Add<OnlineRewardItem>(Ui(parent, "RewardItem", false), item =>
        {
            // Enum.GetValues lists every declared value of OnlineRewardType, so db gets one entry
            // per reward type.
            Array types = Enum.GetValues(typeof(OnlineRewardType));
            item.db = new OnlineRewardItem.OnlineRewardGraphicDatabase[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                OnlineRewardType type = (OnlineRewardType)types.GetValue(i);
                // Each sprite is looked up by the enum value's name; OnlineRewardType.Coin looks
                // up "Coin".
                item.db[i] = new OnlineRewardItem.OnlineRewardGraphicDatabase { type = type, spriteToUse = global::Build.Sprite(type.ToString()) };
            }
        });
    }

    private static void OptionsPanel(Transform panels)
    {
        Panel<OptionsPanelController>(panels, "Options Panel", options =>
        {
            // The seven toggles are assigned straight to the controller's public fields.
            options.musicToggle = Toggle(options.transform, "MusicToggle");
            options.soundToggle = Toggle(options.transform, "SoundToggle");
            options.godmodeToggle = Toggle(options.transform, "GodmodeToggle");
            options.graphicsToggle = Toggle(options.transform, "GraphicsToggle");
            options.autoSyncToggle = Toggle(options.transform, "AutoSyncToggle");
            options.socialToggle = Toggle(options.transform, "SocialToggle");
            options.notificationToggle = Toggle(options.transform, "NotificationToggle");
            Button(options.transform, "LanguageButton", options.ButtonLanugagePressed);
            Button(options.transform, "RestorePurchasesButton", options.ButtonRestorePurchases);
            Button(options.transform, "ResetProfileButton", options.ResetProfile);
            Button(options.transform, "AchievementsButton", options.OnOpenAchievements);
            Button(options.transform, "LeaderboardsButton", options.OnOpenLeaderBoards);
            // Back as the device's back key goes.
            Button(options.transform, "BackButton", () => GuiPanelManager.Instance.BackToPreviousPanel());
            // The developer buttons.
            Button(options.transform, "AddCoinButton", options.AddCoin);
            Button(options.transform, "AddDNAButton", options.AddDNA);
            Button(options.transform, "AddTenDNAButton", options.AddTenDNA);
            // AddRevieTokken is wrapped in a lambda and called with no arguments.
            Button(options.transform, "AddReviveTokenButton", () => options.AddRevieTokken());
            Button(options.transform, "AddPurpleStarButton", options.ButtonAddPurpleStar);
            Button(options.transform, "UnlockMyLevelsButton", options.UnlockMyLevels);
            Button(options.transform, "UnlockAllButton", options.UnLockAll);
            Button(options.transform, "CompleteAllButton", options.CompleteAllLevel);
            Button(options.transform, "ResetDailyRewardButton", options.ResetDailyReward);
            Button(options.transform, "ResetProgressButton", options.ButtonResetProgress);
        });
    }

    /// <summary>
    /// "Shop Popup": one section per page the code opens (coins, revive tokens, a liquid, a gate, a
    /// recipe), each with its ShopItems; an item's buy button calls OnBuy. CloseButton closes it.
    /// </summary>
    public static void ShopPopup(Transform panels)
    {
        // The shop is a popup built like a panel, inactive and opened by its id.
        Panel<ShopPopupPanel>(panels, "Shop Popup", shop =>
        {
            Button(shop.transform, "CloseButton", shop.CloseThis);
            // Five sections, one per page: coin, reviveTokken, vialPopup, gate and recipe. In-app
            // items with consume true appear only in the coin and token sections.
            Set(shop, "sections", new List<ShopPopupPanel.Section>
            {
                Section(shop.transform, ShopPopupType.coin,
                    Item("FreeCoins", PriceType.video, RewardType.coin, 0, 50),
                    Product("CoinPackLite", eIAP.coinPackLite, true),
                    Product("CoinPackMedium", eIAP.coinPackMedium, true),
                    Product("CoinAndTokenPack", eIAP.coinAndTokePack, true)),
                Section(shop.transform, ShopPopupType.reviveTokken,
                    Item("FreeToken", PriceType.video, RewardType.tokken, 0, 1),
                    Item("Tokens", PriceType.coin, RewardType.tokken, 100, 5),
                    Product("TokenPackLite", eIAP.tokenPackLite, true),
                    Product("TokenPackMedium", eIAP.tokenPackMedium, true)),
                Section(shop.transform, ShopPopupType.vialPopup,
                    Item("FreeVial", PriceType.video, RewardType.vial, 0, 30),
                    Item("Vial", PriceType.coin, RewardType.vial, 50, 30),
                    Item("AllVials", PriceType.coin, RewardType.allVial, 200, 30),
                    Product("InfiniteLiquid", eIAP.infiniteLiquid, false)),
                Section(shop.transform, ShopPopupType.gate,
                    Item("Gate", PriceType.coin, RewardType.gate, 300, 1),
                    Product("UnlockGates", eIAP.unlockGates, false)),
                Section(shop.transform, ShopPopupType.recipe,
                    Item("Recipe", PriceType.dna, RewardType.recipe, 10, 1),
                    Product("RecipeBook", eIAP.recipeBook, false))
            });
        });
    }

    private static ShopPopupPanel.Section Section(Transform shop, ShopPopupType type, params Action<ShopItem>[] items)
    {
        // Each section root is named after its page type; ShopPopupType.coin gives "coin".
        GameObject root = Ui(shop, type.ToString());
        foreach (Action<ShopItem> wire in items)
        {
            // Every item object starts named "Item". Its wiring callback then renames it, since
            // setting a component's name renames its game object.
            ShopItem item = Add<ShopItem>(Ui(root.transform, "Item"), wire);
            // The buy button is bound after Add returns, so the ShopItem's BuyButton must be set
            // by then.
            Host.AddPersistentListener(item.BuyButton.onClick, item.OnBuy);
        }
        return new ShopPopupPanel.Section { type = type, root = root };
    }

    /// <summary>
    /// Returns a deferred setup rather than an item, so Section can create the object first and
    /// then apply it.
    /// </summary>
    private static Action<ShopItem> Item(string name, PriceType priceType, RewardType rewardType, int price, int piece)
    {
        return item =>
        {
            item.name = name;
            item.priceType = priceType;
            item.rewardType = rewardType;
            item.price = price;
            item.piece = piece;
            // The title reuses the item name. The reward text is the piece count, so FreeCoins
            // shows "50".
            item.TitleText = name;
            item.RewardText = piece.ToString();
        };
    }

    private static Action<ShopItem> Product(string name, eIAP product, bool consume)
    {
        return item =>
        {
            // Product runs Item's setup first, with purchase price type, price 0 and one piece,
            // then adds the store product. Item never touches productToBuy or consume.
            Item(name, PriceType.purchase, RewardType.IAPitem, 0, 1)(item);
            item.productToBuy = product;
            item.consume = consume;
        };
    }

    // ---- building blocks ----

    private static Text[] Texts(Transform parent, string name, int count)
    {
        // Child names are 1-based: name "Stock" with count 5 gives Stock1 to Stock5 at indices 0
        // to 4.
        Text[] texts = new Text[count];
        for (int i = 0; i < count; i++)
        {
            texts[i] = Ui<Text>(parent, name + (i + 1));
        }
        return texts;
    }

    private static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            // Sprite names are 1-based like the text names: "Rank" gives Rank1 first.
            sprites[i] = global::Build.Sprite(name + (i + 1));
        }
        return sprites;
    }

    /// <summary>Buttons whose click calls click with the button's index.</summary>
    private static GameObject[] Buttons(Transform parent, string name, int count, Action<int> click)
    {
        GameObject[] buttons = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            // A per-iteration copy, so each lambda calls click with its own index. The button
            // names start at 1, the indices at 0.
            int index = i;
            buttons[i] = Button(parent, name + (i + 1), () => click(index)).gameObject;
        }
        return buttons;
    }

    /// <summary>A scroll view: its viewport and content.</summary>
    private static ScrollRect ScrollView(Transform parent, string name)
    {
        GameObject go = Ui(parent, name);
        ScrollRect scroll = go.AddComponent<ScrollRect>();
        // The hierarchy is name, then Viewport, then Content, and the ScrollRect is given both.
        scroll.viewport = Ui(go.transform, "Viewport").GetComponent<RectTransform>();
        scroll.content = Ui(scroll.viewport, "Content").GetComponent<RectTransform>();
        return scroll;
    }

    /// <summary>A horizontal scroll view with a ScrollToCenter on it.</summary>
    private static ScrollToCenter Scroller(Transform parent, string name)
    {
        ScrollRect scroll = ScrollView(parent, name);
        // The ScrollToCenter is given the ScrollRect it sits beside.
        return Add<ScrollToCenter>(scroll.gameObject, scroller => scroller.scroll = scroll);
    }

    /// <summary>An EventTrigger entry whose event calls call, as the scene file would wire it.</summary>
    private static EventTrigger.Entry Trigger(EventTriggerType id, UnityAction call)
    {
        var entry = new EventTrigger.Entry { eventID = id };
        // The event's BaseEventData is dropped, and call runs with no arguments.
        Host.AddPersistentListener(entry.callback, data => call());
        return entry;
    }

    private static T Panel<T>(Transform parent, string id, Action<T> wire = null) where T : GuiAnimatorControlledByPanel
    {
        // The panel object is built inactive and named by id. The same string goes into panel.id,
        // which the OpenPanel calls above depend on.
        return Add<T>(Ui(parent, id, false), panel =>
        {
            panel.id = id;
            // Every panel gets a fresh Animator, and "Open" is set as the state to play on
            // opening.
            panel.animator = panel.gameObject.AddComponent<Animator>();
            panel.openAnimationState = "Open";
            // wire is optional. Panels built with no callback get only the id, Animator and open
            // state.
            if (wire != null)
            {
                wire(panel);
            }
        });
    }
}

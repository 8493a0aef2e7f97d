/*
 * Drives the level editor through the simulated host with the same inputs a player gives. Helpers
 * open the editor from the main menu, turn grid cells into screen points, and press, drag and
 * click real UI components. Tests then read the level's atlas back as rows of letters. The helpers
 * share the LevelCanvas and LevelManager singletons, the files under GameWorld.DataDir and
 * ProtectedPlayerPrefs, so OpenEditor must run before any helper that reads Canvas or Level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ALLETOR.GuiManager;
using Protection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static GameWorld;

/// <summary>The level editor (LevelEditor prefab in the Game scene), its patterns and its item unlocks.</summary>
public class EditorTests
{
    /// <summary>
    /// Drag multiplies cell indices by this to get world offsets from the level's origin.
    /// </summary>
    private const float Cell = LevelManager.GRID_SIZE;

    /// <summary>
    /// Used both ways: the fill test looks up an item by its letter, and Row looks up a letter by
    /// its item with First. Any other item type in a row read by Row makes First throw
    /// InvalidOperationException.
    /// </summary>
    private static readonly Dictionary<char, ItemType> Letters = new Dictionary<char, ItemType>
    {
        { '.', ItemType.Null }, { 'G', ItemType.Ground }, { 'P', ItemType.Platform }, { 'J', ItemType.Jelly },
    };

    private static LevelCanvas Canvas => LevelCanvas.Instance;

    private static LevelManager Level => LevelManager.Instance;

    /// <summary>
    /// The key is named after the level "Track" that OpenEditor creates. It reads false while the
    /// key is absent.
    /// </summary>
    private static bool Validated => ProtectedPlayerPrefs.GetBool("Track_Validated", false);

    /// <summary>
    /// From the main menu (a fresh start's unless start is false): My levels (unlocked by the options'
    /// developer button, shown by the menu's unlock animation), a nickname, a new level "Track" typed
    /// into the description panel, Build.
    /// </summary>
    private static void OpenEditor(bool start = true)
    {
        // Passing false keeps a game a test has already played, so progress such as a collected
        // blueprint reaches the editor's palette.
        if (start)
        {
            GameWorld.Start();
        }
        MainMenuPanelController menu = UnityEngine.Object.FindObjectOfType<MainMenuPanelController>();
        GameWorld.Press(menu, "OptionsButton");
        GameWorld.Press(UnityEngine.Object.FindObjectOfType<OptionsPanelController>(), "UnlockMyLevelsButton");
        Host.PressKey(KeyCode.Escape);
        Host.Run(1f);
        GameWorld.Press(menu, "MyLevelsButton");
        OnlineLevelTests.EnterNickname("Ann");
        GameWorld.Press(OwnLevelPanelController.Instance, "NewLevelButton");
        // The name "Track" fixes the saved file Track.bytes and the Track_ preference keys that
        // the tests read.
        Enter(UnityEngine.Object.FindObjectOfType<LevelDescriptionPanelController>().GetComponentInChildren<InputField>(), "Track");
        Build();
    }

    /// <summary>Platforms at (1, 1) and (2, 1) over ground at (1, 0), then the Select tool.</summary>
    private static void OpenEditorOnABlock()
    {
        OpenEditor();
        Pick("Platforms", "Platform");
        Drag(1, 1, 2, 1);
        Pick("Environment", "Ground");
        Drag(1, 0);
        Click("Select");
    }

    /// <summary>Build on the open description panel, then waits for the editor.</summary>
    private static void Build()
    {
        GameWorld.Press(UnityEngine.Object.FindObjectOfType<LevelDescriptionPanelController>(), "BuildButton");
        // Canvas is null until the editor is loaded, so it is checked before isActiveAndEnabled.
        // The limit is 20 seconds of simulated time.
        Assert.True(Host.RunUntil(() => Canvas != null && Canvas.isActiveAndEnabled, 20f), "the editor did not open");
    }

    /// <summary>Presses on the first cell (x, y pairs), moves through the others and lets go.</summary>
    private static void Drag(params int[] cells)
    {
        // Cells come as x, y pairs, so an odd count reads past the array's end. Drag(1, 1, 2, 1)
        // presses over cell (1, 1), steps one frame, moves to (2, 1) with the button still held,
        // and steps again.
        for (int i = 0; i < cells.Length; i += 2)
        {
            // The half cell aims at the cell's centre: cell (2, 1) is (2.5, 1.5) cells from the
            // level's position.
            Vector3 world = Level.transform.position + new Vector3((cells[i] + 0.5f) * Cell, (cells[i + 1] + 0.5f) * Cell);
            Host.SetMousePosition(Camera.main.WorldToScreenPoint(world));
            Host.SetMouseButton(0, true);
            Host.Step();
        }
        Host.SetMouseButton(0, false);
        Host.Step();
        Host.Step();
    }

    /// <summary>Clicks a tool or palette category switch.</summary>
    private static void Click(string name)
    {
        // Inactive switches are searched too. Single throws when the name is missing or repeated.
        // The click is called directly, so the event data needs no event system.
        Canvas.GetComponentsInChildren<Switch>(true).Single(s => s.name == name).OnPointerClick(new PointerEventData(null));
        Host.Step();
    }

    /// <summary>The palette entry of the named item in the shown category.</summary>
    private static GameObject Entry(string item)
    {
        // Only entries of the category on show are searched, so Click the category first. An entry
        // is matched by the name of the item its ItemIndex points to in Level.PanelGroups.
        return Canvas.GetComponentInChildren<ElementAdderPanel>().PanelItemList.Single(e =>
            Level.PanelGroups[e.GetComponent<ItemIndex>().category].items[e.GetComponent<ItemIndex>().id].name == item);
    }

    /// <summary>
    /// The picked item becomes Canvas.SelectedItem, which the blueprint test reads.
    /// </summary>
    private static void Pick(string category, string item)
    {
        Click(category);
        Entry(item).GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>A button of the canvas itself (or of the given panel).</summary>
    private static Button CanvasButton(string name, Component panel = null)
    {
        // Only direct children count. The canvas and the pattern save panel each have a "save"
        // button, and without the parent check Single would find two.
        Transform parent = (panel ?? Canvas).transform;
        return parent.GetComponentsInChildren<Button>(true).Single(b => b.name == name && b.transform.parent == parent);
    }

    private static void Press(string name, Component panel = null)
    {
        // Invoking onClick calls the listeners directly, so the button's interactable state is not
        // checked.
        CanvasButton(name, panel).onClick.Invoke();
        Host.Step();
    }

    /// <summary>A finger on the selector's first page swipes its pages that many page widths to the left, and the view settles.</summary>
    private static void Swipe<T>(int pages) where T : Component
    {
        // The first child of the selector is its first page. The finger starts on that page's text
        // and moves left by pages times the page width; for example, 4 pages move it four widths.
        RectTransform page = (RectTransform)Canvas.GetComponentInChildren<T>().transform.GetChild(0);
        Vector2 from = page.GetComponentInChildren<Text>().transform.position;
        Host.Drag(page.gameObject, from, from - new Vector2(pages * page.rect.width, 0f));
        Host.Run(1f);
    }

    /// <summary>count cells of row y from column x, one letter each.</summary>
    private static string Row(DashAtlas atlas, int y, int x, int count)
        => new string(Enumerable.Range(x, count).Select(i => Letters.First(l => l.Value == atlas.GetAtlasItem(i, y)).Key).ToArray());

    /// <summary>
    /// Reads the open level. Row(1, 1, 6) gives the letters of cells (1, 1) through (6, 1), left to
    /// right.
    /// </summary>
    private static string Row(int y, int x, int count) => Row(Level.Atlas, y, x, count);

    [Fact]
    public void ANewLevelIsPaintedSavedLeftAfterAQuestionAndBuiltAgainTheSame()
    {
        OpenEditor();
        Assert.Equal(SceneMode.Edit, GameStateController.Instance.SceneMode);
        Assert.False(GuiPanelManager.Instance.gameObject.activeSelf);
        Pick("Platforms", "Platform");
        Drag(2, 1, 3, 1, 4, 1);
        Click("AdjustEnd");
        Drag(5, 6);
        Drag(5, 7);
        // The last argument is the number of decimal places the float comparison uses.
        Assert.Equal(6 * Cell, Level.FinalPoint.position.y, 3);
        Press("Settings");
        Swipe<MusicSelectorSetup>(1);
        Swipe<ColorSelectorSetup>(4);
        Press("save");
        string file = Path.Combine(GameWorld.DataDir, "Track.bytes");
        // The file is kept so that saving the reopened level can be checked byte for byte.
        byte[] saved = File.ReadAllBytes(file);

        // This paint is never saved, so leaving asks first. The negative answer stays in the
        // editor, and the Game scene is still active.
        Click("Paint");
        Drag(6, 1);
        Press("back");
        Press("negativeButton", Canvas.MessagePopup);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Press("back");
        Assert.True(Canvas.MessagePopup.gameObject.activeSelf);
        // The positive answer leaves without saving. The rebuilt row therefore holds platforms at
        // columns 2 to 4 but not the P painted at column 6.
        Press("positiveButton", Canvas.MessagePopup);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "mainMenu"
            && GuiPanelManager.Instance.GetCurrentlyOpenPanelID() == "LevelDescriptionPanel", 20f));

        Build();
        Assert.Equal(".PPP..", Row(1, 1, 6));
        // The selectors show the reopened level's music and colour, and leave them as they were.
        Press("Settings");
        Assert.Equal(new[] { 1, 4 }, new[] { Level.ActualLevel.music, Level.ActualLevel.color });
        Assert.Equal(6 * Cell, Level.FinalPoint.position.y, 3);
        Press("save");
        // Identical bytes show that the reopened selectors and end point are written back
        // unchanged.
        Assert.Equal(saved, File.ReadAllBytes(file));
    }

    [Fact]
    public void PaintEraseMoveAndFillChangeTheAtlasAsTheToolsSay()
    {
        OpenEditor();
        Pick("Platforms", "Platform");
        Drag(1, 2, 2, 2, 3, 2);
        // The field counts the three platforms just painted.
        Assert.Equal(3, Level.ActualLevel.numberOfPlatfroms);
        Pick("Environment", "Ground");
        // Ground dragged over the platform at (2, 2) leaves it there and lands only on the empty
        // cell (2, 3), as the two rows show.
        Drag(2, 2, 2, 3);
        Assert.Equal(".PPP.", Row(2, 0, 5));
        Assert.Equal("..G..", Row(3, 0, 5));

        Click("Erase");
        // Erasing clears the middle platform only.
        Drag(2, 2);
        Assert.Equal(".P.P.", Row(2, 0, 5));
        Click("Move");
        // Pressing on the platform at (3, 2) and letting go over (5, 5) carries it there. The path
        // through (4, 3) leaves nothing behind.
        Drag(3, 2, 4, 3, 5, 5);
        // This drop lands on the ground at (2, 3). Row 2 shows the platform still at column 1.
        Drag(1, 2, 2, 3);
        Assert.Equal(".P...", Row(2, 0, 5));
        Assert.Equal("P", Row(5, 5, 1));

        Click("Fill");
        // Filling from the empty cell (0, 0) turns every empty cell reachable through empty
        // neighbours into ground. Only the two platforms stay, so the level holds Width × Height −
        // 2 ground cells.
        Drag(0, 0);
        Assert.Equal("GPGGG", Row(2, 0, 5));
        Assert.Equal("GP", Row(5, 4, 2));
        Assert.Equal(Level.Width * Level.Height - 2, Enumerable.Range(0, Level.Height).Sum(y => Row(y, 0, Level.Width).Count(c => c == 'G')));
    }

    [Fact]
    public void ASelectionIsCopiedCutAndDeleted()
    {
        OpenEditorOnABlock();

        // The selection covers the block from (1, 0) to (2, 1). The first press copies it.
        Drag(1, 0, 2, 1);
        Press("copyPasteSelection");
        // Dragging from the block's corner (1, 0) to (5, 3) moves the copy. The second press
        // pastes it with its bottom left at (5, 3), leaving the original in place.
        Drag(1, 0, 5, 3);
        Press("copyPasteSelection");
        Assert.Equal(new[] { "PP", "G." }, new[] { Row(1, 1, 2), Row(0, 1, 2) });
        Assert.Equal(new[] { "PP", "G." }, new[] { Row(4, 5, 2), Row(3, 5, 2) });

        // Cutting the pasted block empties its top row at once. Dragging it three columns right
        // and pressing again puts it down at (8, 3).
        Drag(5, 3, 6, 4);
        Press("cutPasteSelection");
        Assert.Equal("..", Row(4, 5, 2));
        Drag(5, 3, 8, 3);
        Press("cutPasteSelection");
        Assert.Equal(new[] { "..", "PP", "G." }, new[] { Row(4, 5, 2), Row(4, 8, 2), Row(3, 8, 2) });

        // Deleting the selection clears the moved block, while the original at (1, 0) stays.
        Drag(8, 3, 9, 4);
        Press("deleteSelection");
        Assert.Equal(new[] { "..", ".." }, new[] { Row(4, 8, 2), Row(3, 8, 2) });
        Assert.Equal("PP", Row(1, 1, 2));
    }

    /// <summary>A spring's target covers its own cell: a block of cells to its left or below holds no part of it.</summary>
    [Fact]
    public void ABlockBesideASpringsTargetHoldsNoItem()
    {
        OpenEditor();
        // The spring is placed straight into the atlas and linked to target cell (5, 2).
        // UpdateItemsFromAtlas then builds the items, so GetItem returns the spring with its Child
        // at that target.
        Level.Atlas.SetAtlasItem(2, 1, ItemType.PlatformThrowUp);
        Level.Atlas.SetLinkedAtlasPosition(2, 1, new AtlasPosition(5, 2));
        Level.UpdateItemsFromAtlas();
        LevelItem spring = Level.GetItem(2, 1);
        Assert.Equal(new[] { 5, 2 }, new[] { spring.Child.PosX, spring.Child.PosY });

        // A one-cell block on the target finds the spring. Blocks at columns 3 to 4 of row 2, and
        // at rows 0 to 1 of column 5, find nothing.
        Assert.Equal(new[] { spring }, Level.GetItems(5, 2, 1, 1));
        Assert.Empty(Level.GetItems(3, 2, 2, 1));
        Assert.Empty(Level.GetItems(5, 0, 1, 2));
    }

    /// <summary>The scanline fill takes the 4-connected cells of the touched kind, up to other items and the level's edges.</summary>
    [Fact]
    public void FillStaysInsideTheTouchedRegionAndPressesPastTheEdgeDoNothing()
    {
        // The rows are written top first.
        string[] rows = { "GGGGG..", "G...G..", "G.G.G..", "G...GG.", "GGGG..." };
        var atlas = new DashAtlas(7, rows.Length);
        for (int y = 0; y < rows.Length; y++)
        {
            for (int x = 0; x < 7; x++)
            {
                // Row 0 of the atlas is the bottom, so rows[0] is stored at y = 4.
                atlas.SetAtlasItem(x, rows.Length - 1 - y, Letters[rows[y][x]]);
            }
        }
        Func<string[]> Rows = () => Enumerable.Range(0, rows.Length).Select(y => Row(atlas, rows.Length - 1 - y, 0, 7)).ToArray();

        // Cell (1, 1) is rows[3][1], inside the ground ring. Only the ring's inside is filled: the
        // ground island at (2, 2) and the open area on the right are untouched.
        Assert.True(atlas.FillAtlas(1, 1, ItemType.Jelly));
        Assert.Equal(new[] { "GGGGG..", "GJJJG..", "GJGJG..", "GJJJGG.", "GGGG..." }, Rows());
        // Cell (6, 4) is rows[0][6], in the open area on the right. All of its connected empty
        // cells become ground.
        Assert.True(atlas.FillAtlas(6, 4, ItemType.Ground));
        Assert.Equal(new[] { "GGGGGGG", "GJJJGGG", "GJGJGGG", "GJJJGGG", "GGGGGGG" }, Rows());
        // Cell (2, 1) already holds jelly. Filling a region with its own kind changes nothing and
        // returns false.
        Assert.False(atlas.FillAtlas(2, 1, ItemType.Jelly));

        OpenEditor();
        Click("Fill");
        string log = Logged(() =>
        {
            // Width and Height are one past the last column and row, so both presses fall just
            // outside the level.
            Drag(Level.Width, 0);
            Drag(0, Level.Height);
        });
        Assert.DoesNotContain("Exception", log);
        Assert.Equal(new string('.', Level.Width), Row(0, 0, Level.Width));
    }

    /// <summary>A finger dragged across the screen in camera mode pans the view past the first screen's columns.</summary>
    [Fact]
    public void ACameraModeDragPansTheViewToFartherColumns()
    {
        OpenEditor();
        Press("cameraSet");
        // The finger crosses 80% of the screen's width from right to left. The one second
        // afterwards lets the view settle.
        Host.SetTouch(new Vector2(Screen.width * 0.9f, Screen.height / 2f), true);
        Host.Step();
        Host.SetTouch(new Vector2(Screen.width * 0.1f, Screen.height / 2f), true);
        Host.Step();
        Host.SetTouch(new Vector2(Screen.width * 0.1f, Screen.height / 2f), false);
        Host.Run(1f);
        Press("cameraSet");

        // Once the view has panned, the centre of column 14 must be on screen, and a paint there
        // must land in that column.
        Vector3 column14 = Camera.main.WorldToScreenPoint(Level.transform.position + new Vector3(14.5f * Cell, 1.5f * Cell));
        Assert.InRange(column14.x, 0f, Screen.width);
        Pick("Platforms", "Platform");
        Drag(14, 1);
        Assert.Equal("P", Row(1, 14, 1));
    }

    [Fact]
    public void WidthAndHeightStayInTheirBoundsAndNeverCutAnItem()
    {
        OpenEditor();
        InputField width = Canvas.GetComponentsInChildren<InputField>(true).Single(f => f.name == "widthField");
        InputField height = Canvas.GetComponentsInChildren<InputField>(true).Single(f => f.name == "heightField");
        Enter(width, "40");
        Enter(height, "12");
        Pick("Environment", "Ground");
        // The level is first enlarged to 40 × 12 so that cell (35, 10) exists.
        Drag(35, 10);

        // Shrinking stops at 36 × 11, the smallest size that keeps the ground at column 35 and row
        // 10. Both fields are rewritten to these values.
        Enter(width, "10");
        Enter(height, "1");
        Assert.Equal(new[] { 36, 11 }, new[] { Level.Width, Level.Height });
        Assert.Equal(new[] { "36", "11" }, new[] { width.text, height.text });
        Assert.Equal("G", Row(10, 35, 1));
        // Sizes above the upper bounds come down to 1000 × 150.
        Enter(width, "5000");
        Enter(height, "500");
        Assert.Equal(new[] { 1000, 150 }, new[] { Level.Width, Level.Height });

        Click("Erase");
        Drag(35, 10);
        // With the ground erased nothing holds the size up. An empty width and a height of 3 come
        // out as 32 and 8.
        Enter(width, "");
        Enter(height, "3");
        Assert.Equal(new[] { 32, 8 }, new[] { Level.Width, Level.Height });
    }

    [Fact]
    public void UndoStepsBackSixteenEditsAndRedoStepsForwardUntilANewEdit()
    {
        OpenEditor();
        Pick("Platforms", "Platform");
        // Seventeen separate strokes make seventeen edits.
        for (int x = 0; x < 17; x++)
        {
            Drag(x, 1);
        }

        int undos = 0;
        while (CanvasButton("undo").gameObject.activeSelf)
        {
            Press("undo");
            undos++;
        }
        // Sixteen undos are offered, so the first platform, at column 0, remains.
        Assert.Equal(16, undos);
        Assert.Equal("P" + new string('.', 16), Row(1, 0, 17));
        for (int i = 0; i < 16; i++)
        {
            Press("redo");
        }
        Assert.Equal(new string('P', 17), Row(1, 0, 17));
        Assert.False(CanvasButton("redo").gameObject.activeSelf);

        // Undoing removes the platform at (16, 1). The new stroke at (16, 3) then clears the redo
        // list, so that cell stays empty.
        Press("undo");
        Drag(16, 3);
        Assert.False(CanvasButton("redo").gameObject.activeSelf);
        Assert.Equal("P.", Row(1, 15, 2));
    }

    [Fact]
    public void TestPlayNeedsThreePlatformsAndAThreeStarRunValidatesUntilTheNextSavedEdit()
    {
        OpenEditor();
        Pick("Platforms", "Platform");
        // Two platforms are too few: Test shows a message and stays in Edit mode.
        Drag(2, 1, 3, 1);
        Press("Test");
        Assert.True(Canvas.MessagePopup.gameObject.activeSelf);
        Assert.Equal(SceneMode.Edit, GameStateController.Instance.SceneMode);
        Press("positiveButton", Canvas.MessagePopup);

        // A third platform lets Test start, and the level is saved as Track.bytes first.
        Drag(5, 2);
        Press("Test");
        Assert.Equal(SceneMode.Test, GameStateController.Instance.SceneMode);
        Assert.True(File.Exists(Path.Combine(GameWorld.DataDir, "Track.bytes")));
        Host.Run(1.2f);
        foreach (LevelItemPlatform platform in Level.GetComponentsInChildren<LevelItemPlatform>())
        {
            Touch(platform, true);
        }
        Touch(Level.FinalPoint);
        // Touching every platform and then the end point finishes a three-star run, which returns
        // the editor to Edit mode.
        Assert.True(Host.RunUntil(() => GameStateController.Instance.SceneMode == SceneMode.Edit, 5f));
        Assert.True(Validated);
        Assert.Equal(3, ProtectedPlayerPrefs.GetInt("Track_stars", 0));

        // An edit alone keeps the validation. Saving clears it, and the default of −1 shows the
        // stars key was written as 0 rather than left missing.
        Drag(6, 2);
        Assert.True(Validated);
        Press("save");
        Assert.False(Validated);
        Assert.Equal(0, ProtectedPlayerPrefs.GetInt("Track_stars", -1));
    }

    /// <summary>The Select tool shows the pattern panel, and a selection shows its "to pattern" button.</summary>
    [Fact]
    public void ASelectionSavedAsAPatternIsListedFilteredDeletedAndStamped()
    {
        OpenEditorOnABlock();
        PatternSavePanel savePanel = Canvas.GetComponentInChildren<PatternSavePanel>(true);
        InputField name = savePanel.GetComponentInChildren<InputField>(true);
        // Each call selects the block, opens the save panel and types the name into it.
        Action<string> saveSelection = text =>
        {
            Drag(1, 0, 2, 1);
            GameWorld.Press(Canvas, "selectionToPattern");
            Enter(name, text);
        };

        saveSelection("Big Jump");
        Press("save", savePanel);
        DashAtlas saved = DashAtlas.Load(Path.Combine(GameWorld.DataDir, "Patterns", "Big Jump.dashatlas"));
        Assert.Equal(new[] { "PP", "G." }, new[] { Row(saved, 1, 0, 2), Row(saved, 0, 0, 2) });
        // Saving the same name again hides the save button and shows the alreadyExists text.
        saveSelection("Big Jump");
        Assert.False(CanvasButton("save", savePanel).gameObject.activeSelf);
        Assert.True(savePanel.GetComponentsInChildren<Text>(true).Single(t => t.name == "alreadyExists").gameObject.activeSelf);
        Enter(name, "small step");
        Press("save", savePanel);

        // Another tool hides the panel; Select lists the saved files again.
        PatternPanel patterns = Canvas.GetComponentInChildren<PatternPanel>(true);
        Click("Paint");
        Assert.False(patterns.gameObject.activeSelf);
        Click("Select");
        // Lists the names of the shown patterns in their on-screen order.
        Func<string> shown = () => string.Join(",", patterns.GetComponentsInChildren<LevelPattern>().Select(p => p.name));
        Assert.Equal("Big Jump,small step", shown());
        InputField filter = patterns.GetComponentsInChildren<InputField>(true).Single(f => f.name == "filterInput");
        // Each word of the filter is matched without regard to case or order. No name holds both
        // "step" and "jump", so the second filter shows nothing.
        filter.text = "JUMP big";
        Assert.Equal("Big Jump", shown());
        filter.text = "step jump";
        Assert.Equal("", shown());
        filter.text = "";

        LevelPattern small = patterns.GetComponentsInChildren<LevelPattern>().Single(p => p.name == "small step");
        // Deleting asks first, and confirming removes the pattern's file from disk as well as from
        // the list.
        small.DeleteButton.onClick.Invoke();
        Press("positiveButton", Canvas.MessagePopup);
        Assert.Equal("Big Jump", shown());
        Assert.Equal(new[] { "Big Jump.dashatlas" }, Directory.GetFiles(PatternPanel.PatternPath).Select(f => Path.GetFileName(f)));

        // The pointer is put over cell (6, 3) before the pattern is chosen. The pasted block lands
        // with its bottom left at that cell.
        Host.SetMousePosition(Camera.main.WorldToScreenPoint(Level.transform.position + new Vector3(6.5f * Cell, 3.5f * Cell)));
        patterns.GetComponentInChildren<LevelPattern>().GetComponent<Button>().onClick.Invoke();
        Press("copyPasteSelection");
        Assert.Equal(new[] { "PP", "G." }, new[] { Row(4, 6, 2), Row(3, 6, 2) });
    }

    [Fact]
    public void ACollectedBlueprintUnlocksItsItemShownAsNewOnceAndAVideoBuysOne()
    {
        OpenEditor();
        // Jelly's entry is in the category shown when the editor opens.
        Assert.True(Entry("Jelly").GetComponent<itemElem>().locked.activeSelf);
        // As the results panel records a blueprint collected in a run.
        ProtectedPlayerPrefs.SetInt("Blueprint_" + (int)UnlockableItems.Jelly, 1);
        // Switching categories away and back rebuilds the palette, so it picks up the blueprint
        // recorded as 1.
        Click("Platforms");
        Click("Environment");
        itemElem jelly = Entry("Jelly").GetComponent<itemElem>();
        Assert.Equal(new[] { false, true, true }, new[] { jelly.locked.activeSelf, jelly.unlocked.activeSelf, jelly.newItem.activeSelf });
        // Showing the item as new once moves its value from 1 to 2. That is why, after the next
        // rebuild, the new mark is gone.
        Assert.Equal(2, ProtectedPlayerPrefs.GetInt("Blueprint_" + (int)UnlockableItems.Jelly, 0));
        Entry("Jelly").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(ItemType.Jelly, Canvas.SelectedItem);
        Click("Platforms");
        Click("Environment");
        Assert.False(Entry("Jelly").GetComponent<itemElem>().newItem.activeSelf);

        // Pipe is still locked, so pressing it brings up an offer. Accepting and waiting one
        // second unlocks Pipeline with the value 2 and leaves Jelly selected.
        Entry("Pipe").GetComponent<Button>().onClick.Invoke();
        Press("positiveButton", Canvas.MessagePopup);
        Host.Run(1f);
        Assert.Equal(2, ProtectedPlayerPrefs.GetInt("Blueprint_" + (int)UnlockableItems.Pipeline, 0));
        Assert.Equal(ItemType.Jelly, Canvas.SelectedItem);
    }

    /// <summary>
    /// From the map, w1_l04's run passes its blueprint: picked up, the results show it, the map marks
    /// it found and the palette shows its item unlocked. Each item still locked, and its offer, names
    /// the level of its blueprint.
    /// </summary>
    [Fact]
    public void ABlueprintPickedUpInItsLevelUnlocksItsItemAndEachLockedItemNamesItsLevel()
    {
        GameWorld.Start();
        // World 0 is the one whose levels are named w1_.
        LevelSelectTests.OpenWorld(0);
        Assert.True(LevelSelectTests.PressLevel("w1_l04"));
        AwaitRun();
        Touch(PlayTests.Item(ItemType.Blueprint));
        ResultsPanelController results = PlayTests.Finish();
        Assert.Equal(UnlockableItems.GroundWithTopSpike, results.GetComponentInChildren<Blueprint_UI>().type);
        LevelSelectTests.BackToTheMap(results);
        Assert.True(LevelButtonManager.Instance.initializedLevelButtons["w1_l04"].GetComponentInChildren<Blueprint_UI>().collected);
        // Both back buttons lead to the main menu, which OpenEditor(false) starts from.
        GameWorld.Press(LevelSelectorPanel.Instance, "BackButton");
        GameWorld.Press(LevelPackSelectorPanel.Instance, "BackButton");

        OpenEditor(false);
        itemElem spikes = Entry("GroundWithTopSpikes").GetComponent<itemElem>();
        // The spikes are unlocked and marked new, as the video purchase above showed for Jelly.
        Assert.Equal(new[] { false, true }, new[] { spikes.locked.activeSelf, spikes.newItem.activeSelf });
        List<string> lockedTexts = new List<string>();
        foreach (string category in new[] { "Pickups", "Spikes", "Platforms", "Environment" })
        {
            Click(category);
            lockedTexts.AddRange(Canvas.GetComponentInChildren<ElementAdderPanel>().PanelItemList
                .Select(e => e.GetComponent<itemElem>()).Where(e => e.locked.activeSelf).Select(e => e.unlockText.text));
        }
        // Across the four categories, 21 entries remain locked, and each one's text is "Level"
        // followed by a number.
        Assert.Equal(21, lockedTexts.Count);
        Assert.All(lockedTexts, text => Assert.Matches(@"^Level \d+$", text));
        Click("Platforms");
        Entry("PlatformThrowUp").GetComponent<Button>().onClick.Invoke();
        // The offer for a locked spring names "level 2 - 6," in its message texts.
        Assert.Contains("level 2 - 6,", string.Concat(Canvas.MessagePopup.GetComponentsInChildren<Text>().Select(t => t.text)));
    }

    /// <summary>While the level is edited an enemy's body stays dynamic, frame after frame.</summary>
    [Fact]
    public void AnEnemysBodyStaysDynamicWhileEditing()
    {
        OpenEditor();
        // Adding EnemyContorller gives the object a Rigidbody2D, which the test fetches.
        Rigidbody2D body = new GameObject("enemy").AddComponent<EnemyContorller>().GetComponent<Rigidbody2D>();
        // The body is forced kinematic. Each of the next three frames must make it dynamic again.
        body.isKinematic = true;
        for (int frames = 0; frames < 3; frames++)
        {
            Host.Step();
            Assert.False(body.isKinematic);
        }
    }
}

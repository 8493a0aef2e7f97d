/*
 * Runs the level editor's canvas. Each frame Update turns a left press on non-GUI space into
 * touch0/touch0Pos and hands control to the mode method picked by State (Paint, Fill, Erase, Move,
 * Select or AdjustEnd); these edit levelManager.Atlas and call UpdateItemsFromAtlas. Undo and redo
 * keep up to undoCount cloned DashAtlas snapshots. A snapshot taken at press time is pushed on
 * release only if mapHasChanged was set. Selection state flows from currentSelection (a copied
 * rectangle) to selectionTemp (its displayed group) to clipboard (a group following the pointer
 * until pasted). Init, run from SetActive(true), must precede Update, which reads the
 * levelManager, tr and camera that Init assigns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Reached through the static Instance property. The editor is opened and closed through SetActive
/// rather than by enabling the object directly, so that Init and the camera setup run first.
/// </summary>
public class LevelCanvas : MonoBehaviour
{
    /// <summary>
    /// State of the level canvas
    /// </summary>
    public LevelCanvasState State { get; set; }

    /// <summary>
    /// Item type written by Paint and Fill. In Paint mode a value of ItemType.Null makes Update
    /// call Erase instead of Paint.
    /// </summary>
    public ItemType SelectedItem
    {
        get { return selectedItem; }
        set { selectedItem = value; }
    }

    /// <summary>
    /// World units per second that the camera target moves while a press is held near a screen
    /// edge.
    /// </summary>
    [SerializeField]
    [Header("Gui")]
    private float moveSpeed = 6f;

    /// <summary>
    /// Maximum number of snapshots kept in each of undos and redos. When a stack grows past it, the
    /// oldest entry at index 0 is dropped.
    /// </summary>
    [SerializeField]
    private int undoCount = 16;

    /// <summary>
    /// Used to test whether a press landed on GUI. A left press starts an edit, and a middle press
    /// starts a pan, only when this raycast returns no hits.
    /// </summary>
    [SerializeField]
    private GraphicRaycaster rayCasterForGui;

    [SerializeField]
    private MusicSelectorSetup musicSelector;

    [SerializeField]
    private ColorSelectorSetup colorSelector;

    /// <summary>
    /// Options are rebuilt in AtlasChanged. Index 0 is the spawn point and index n is the n-th
    /// checkpoint from the left. StartLevelTest reads the chosen value to pick where the test
    /// starts.
    /// </summary>
    [SerializeField]
    private Dropdown startSelector;

    [SerializeField]
    private InputField widthField;

    [SerializeField]
    private InputField heightField;

    [SerializeField]
    [Space(10f)]
    private Text levelName;

    [SerializeField]
    [Space(10f)]
    private GameObject paintModeObjects;

    [SerializeField]
    private GameObject cameraModeObjects;

    [SerializeField]
    private Scrollbar horizontalScroll;

    [SerializeField]
    private Scrollbar verticalScroll;

    [SerializeField]
    private Scrollbar zoomScroll;

    [SerializeField]
    private ToggleButton cameraSet;

    [SerializeField]
    private Button save;

    [SerializeField]
    private Button back;

    [SerializeField]
    private ALLETOR.GuiManager.GuiPanelID backPanel;

    [SerializeField]
    private Button undo;

    [SerializeField]
    private Button redo;

    /// <summary>
    /// Undo stack with the newest snapshot last. RestoreFrom pops from the end, and Backup trims
    /// from the front.
    /// </summary>
    private List<DashAtlas> undos = new List<DashAtlas>();

    /// <summary>
    /// Redo stack, filled only by RestoreFrom when an undo is performed. Any new Backup clears it,
    /// because a fresh edit invalidates the redo history.
    /// </summary>
    private List<DashAtlas> redos = new List<DashAtlas>();

    [SerializeField]
    [Space(10f)]
    private Switch paintToggle;

    [SerializeField]
    private Switch fillToggle;

    [SerializeField]
    private Switch eraseToggle;

    [SerializeField]
    private Switch moveToggle;

    [SerializeField]
    private Switch selectToggle;

    [SerializeField]
    private Switch adjustToggle;

    [SerializeField]
    [Header("Panels")]
    private ElementAdderPanel paintPanel;

    [SerializeField]
    private PatternPanel patternPanel;

    [SerializeField]
    private PatternSavePanel patternSavePanel;

    [SerializeField]
    private EditorMessagePopup messagePanel;

    public EditorMessagePopup MessagePopup { get { return messagePanel; } }

    /// <summary>
    /// Sprite resized during a Select drag to show the rectangle being chosen. It is hidden on
    /// release, on state change and after a pattern is saved.
    /// </summary>
    [SerializeField]
    [Header("Selection tools")]
    private SpriteRenderer selectionArea;

    [SerializeField]
    private ItemSelector itemSelector;

    [SerializeField]
    private Button selectionToPattern;

    [SerializeField]
    private Button copyPasteSelection;

    [SerializeField]
    private Button cutPasteSelection;

    [SerializeField]
    private Button deleteSelection;

    /// <summary>
    /// GridRender draws the grid mesh only while this is set.
    /// </summary>
    [SerializeField]
    [Header("Misc")]
    private bool showGrid;

    [SerializeField]
    private Material gridMaterial;

    [SerializeField]
    private GameObject transition;

	/// <summary>
	/// Cached by Instance and cleared in OnDestroy, so a later scene looks up its own canvas
	/// instead of keeping a reference to a destroyed one.
	/// </summary>
	private static LevelCanvas instance;

	/// <summary>
	/// Walks the active scene's root objects in order and returns the first LevelCanvas found
	/// beneath any of them, or null if none exists. The true argument makes inactive objects count
	/// as well.
	/// </summary>
	private static LevelCanvas FindLevelCanvas()
	{
		var activeScene = SceneManager.GetActiveScene ();
		var roots = activeScene.GetRootGameObjects ();
		foreach (var root in roots)
		{
			var canvas = root.GetComponentInChildren<LevelCanvas> (true);
			if(canvas != null)
			{
				return canvas;
			}
		}
		return null;
	}

	/// <summary>
	/// Lazy lookup. If the search finds nothing, instance stays null and the search runs again on
	/// the next access.
	/// </summary>
	public static LevelCanvas Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindLevelCanvas ();
			}
			return instance;
		}
	}

	/// <summary>
	/// Backing field of SelectedItem.
	/// </summary>
	ItemType selectedItem;

    /// <summary>
    /// Line mesh built by CreateGrid and drawn by GridRender.
    /// </summary>
    Mesh gridMesh;
    MeshFilter meshFilter;
    MeshRenderer meshRenderer;
    LevelManager levelManager;
    Transform tr;

    /// <summary>
    /// Guards Init so that its listeners are added once, even though SetActive(true) calls Init
    /// every time the editor opens.
    /// </summary>
    bool initialized;
    /// <summary>
    /// True while the cameraSet toggle is at state 0. In that mode Update skips all editing and
    /// only pans or zooms through touch.
    /// </summary>
    bool camMoveMode;
    /// <summary>
    /// Limits the draw sound to one per press. Paint, Fill and Erase set it after their first
    /// successful edit, and release clears it.
    /// </summary>
    bool sound;

    /// <summary>
    /// Cell counts that gridMesh was built for. Update compares them with levelManager's size to
    /// detect a resize.
    /// </summary>
    int width;
    int height;
    /// <summary>
    /// Level size in world units (cells × GRID_SIZE). It is the upper clamp for camera targets and
    /// the divisor used to turn a target into a scrollbar value.
    /// </summary>
    float realWidth;
    float realHeight;

    /// <summary>
    /// Deactivates the level manager's RecordPoint object as soon as the canvas is created.
    /// </summary>
    private void Awake()
    {
        LevelManager.Instance.RecordPoint.gameObject.SetActive(false);
    }

    /// <summary>
    /// These subscriptions are undone in OnDisable, so the handlers stop receiving calls whenever
    /// the canvas is deactivated.
    /// </summary>
    private void OnEnable()
    {
        Camera.onPostRender += GridRender;
        LevelManager.Instance.OnLevelLoaded += LevelLoaded;
        LevelManager.Instance.OnAtlasChanged += AtlasChanged;
    }

    /// <summary>
    /// Multitouch is turned on only in camera mode by OnCameraMode, so it is switched back off here
    /// when the canvas goes inactive.
    /// </summary>
    private void OnDisable()
    {
        Input.multiTouchEnabled = false;
        Camera.onPostRender -= GridRender;
        LevelManager.Instance.OnLevelLoaded -= LevelLoaded;
        LevelManager.Instance.OnAtlasChanged -= AtlasChanged;
    }

    /// <summary>
    /// Clears the static cache only if it points to this object, so destroying an unrelated
    /// LevelCanvas leaves the cached one in place.
    /// </summary>
    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Losing focus ends any press in progress. Otherwise a button-up missed while unfocused would
    /// leave painting or a middle-drag running.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            touch0 = false;
            touch2 = false;
        }
    }

    /// <summary>
    /// Per frame: rebuild the grid if the level size changed, then either handle editing input or,
    /// in camera mode, touch panning.
    /// </summary>
    private void Update()
    {
        // These locals shadow the width/height fields. The fields hold the size the grid was last
        // built for.
        int width = levelManager.Width;
        int height = levelManager.Height;

        if (this.width != width || this.height != height)
        {
            CreateGrid(width, height);
        }

        if (!camMoveMode)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A left press is accepted only while startSelector's transform has exactly four
                // children. With any other count the press is ignored, including its undo
                // snapshot.
                if (startSelector.transform.childCount == 4)
                {
                    PointerEventData eventData = new PointerEventData(null);
                    eventData.position = Input.mousePosition;

                    List<RaycastResult> results = new List<RaycastResult>();
                    rayCasterForGui.Raycast(eventData, results);

                    // No GUI element under the pointer, so the press belongs to the level.
                    if (results.Count == 0)
                    {
                        // Stored relative to the level transform, matching how every mode method
                        // converts pointer positions into cells.
                        touch0Pos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - tr.position;
                        touch0 = true;
                        mapHasChanged = false;

                        // The snapshot is taken before anything is edited but pushed only on
                        // release, and only if mapHasChanged. A click that changes nothing
                        // therefore adds no undo entry. Select and AdjustEnd take no snapshot
                        // here.
                        if (State != LevelCanvasState.Select && State != LevelCanvasState.AdjustEnd)
                        {
                            tempUndo = CreateUndoItem();
                        }
                        else if (State == LevelCanvasState.Select && clipboard != null)
                        {
                            // Cell under the press. For example, if lossyScale.x × GRID_SIZE is
                            // 0.5 and touch0Pos.x is 1.3, midX is FloorToInt(2.6) = 2. The same
                            // conversion is repeated throughout the mode methods.
                            int midX = Mathf.FloorToInt(touch0Pos.x / (tr.lossyScale.x * LevelManager.GRID_SIZE));
                            int midY = Mathf.FloorToInt(touch0Pos.y / (tr.lossyScale.y * LevelManager.GRID_SIZE));

                            // Pressing inside the clipboard makes Select drag it by an offset from
                            // its stored position. Pressing outside makes the clipboard jump so
                            // that it is centred under the pointer.
                            relative = clipboard.IsContains(midX, midY);

                            // The clipboard's position at press time. Select adds the drag offset
                            // to this origin, so the offset does not accumulate from frame to
                            // frame.
                            clipx = clipboard.X;
                            clipy = clipboard.Y;
                        }
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                touch0 = false;
                sound = false;

                // Pushes the press-time snapshot, which also clears redo history.
                if (mapHasChanged && tempUndo != null)
                {
                    Backup(tempUndo);
                }

                tempUndo = null;
            }

            // The mode method runs every frame, pressed or not. Each checks touch0 itself, which
            // lets Move and Select run their release logic on the frame touch0 turns false.
            switch (State)
            {
                case LevelCanvasState.Paint:
                    {
                        if (selectedItem != ItemType.Null)
                        {
                            Paint();
                        }
                        else
                        {
                            Erase();
                        }
                        break;
                    }
                case LevelCanvasState.Fill:
                    {
                        Fill();
                        break;
                    }
                case LevelCanvasState.Erase:
                    {
                        Erase();
                        break;
                    }
                case LevelCanvasState.Move:
                    {
                        Move();
                        break;
                    }
                case LevelCanvasState.Select:
                    {
                        Select();
                        break;
                    }
                case LevelCanvasState.AdjustEnd:
                    {
                        AdjustEnd();
                        break;
                    }
            }

            // Edge scrolling applies while pressed with the pointer in the outer 10% of the
            // screen. The target moves moveSpeed × deltaTime per frame, for example 6 × 0.0167 ≈
            // 0.1 units at 60 fps. It is clamped to 0..real size, and the matching scrollbar is
            // updated.
            Vector2 mousePos = Input.mousePosition;

            if (touch0 && mousePos.x > Screen.width * 0.9f)
            {
                camera.targetX += Time.deltaTime * moveSpeed;
                if (camera.targetX > realWidth)
                {
                    camera.targetX = realWidth;
                }
                horizontalScroll.value = camera.targetX / realWidth;
            }

            if (touch0 && mousePos.x < Screen.width * 0.1f)
            {
                camera.targetX -= Time.deltaTime * moveSpeed;
                if (camera.targetX < 0)
                {
                    camera.targetX = 0;
                }
                horizontalScroll.value = camera.targetX / realWidth;
            }

            if (touch0 && mousePos.y > Screen.height * 0.9f)
            {
                camera.targetY += Time.deltaTime * moveSpeed;
                if (camera.targetY > realHeight)
                {
                    camera.targetY = realHeight;
                }
                verticalScroll.value = camera.targetY / realHeight;
            }

            if (touch0 && mousePos.y < Screen.height * 0.1f)
            {
                camera.targetY -= Time.deltaTime * moveSpeed;
                if (camera.targetY < 0)
                {
                    camera.targetY = 0;
                }
                verticalScroll.value = camera.targetY / realHeight;
            }
        }
        else
        {
            CameraMoveWithTouch();
        }
    }

    /// <summary>
    /// CameraFollowTarget on the main camera, assigned in Init. Scrolling, panning, state changes
    /// and test start all steer the view through its targetX/targetY.
    /// </summary>
    private CameraFollowTarget camera;

    /// <summary>
    /// One-time setup. It wires every GUI listener, builds the grid and enters Paint state. It then
    /// plays the transition's hide if a TransitionEffectHandler exists; otherwise it just hides the
    /// transition object.
    /// </summary>
    private void Init()
    {
        if (initialized) return;
        camera = Camera.main.GetComponent<CameraFollowTarget>();

        // Localized labels for the start selector: spName for the spawn entry, and cpName followed
        // by a number for each checkpoint.
        spName = LocalizationManager.Instance.GetString("ID_EDITOR_SP_NAME");
        cpName = LocalizationManager.Instance.GetString("ID_EDITOR_CP_NAME");

        levelManager = LevelManager.Instance;
        tr = levelManager.GetComponent<Transform>();

        widthField.onEndEdit.AddListener((string result) =>
        {
            // An empty or non-numeric field (a lone minus sign) is read as 0, which GetValidWidth
            // turns into a valid size. The field text is then rewritten, because val == 0 forces
            // this branch even when the width itself does not change.
            int.TryParse(result, out int val);
            int nVal = levelManager.GetValidWidth(val);
            if (nVal != levelManager.Width || val > nVal || val == 0)
            {
                // A snapshot is taken only when the width changes, before it does, so undo
                // restores the previous size.
                if (nVal != levelManager.Width)
                {
                    Backup();
                }
                levelManager.Width = nVal;
                widthField.text = nVal.ToString();
                // The scrollbar is recomputed from the camera target against the new width. It is
                // clamped because a shrink can leave the target beyond the level: with GRID_SIZE
                // 1, targetX 30 and a new width of 20 give 1.5, which is clamped to 1.
                float scrollPos = Mathf.Clamp(camera.targetX / (nVal * LevelManager.GRID_SIZE), 0f, 1f);
                horizontalScroll.value = scrollPos;
            }
        });

        // Same flow as the width field: parse, validate with GetValidHeight, back up only if the
        // height changes, then rewrite the field and the vertical scrollbar.
        heightField.onEndEdit.AddListener((string result) =>
        {
            int.TryParse(result, out int val);
            int nVal = levelManager.GetValidHeight(val);
            if (nVal != levelManager.Height || val > nVal || val == 0)
            {
                if (nVal != levelManager.Height)
                {
                    Backup();
                }
                levelManager.Height = nVal;
                heightField.text = nVal.ToString();
                float scrollPos = Mathf.Clamp(camera.targetY / (nVal * LevelManager.GRID_SIZE), 0f, 1f);
                verticalScroll.value = scrollPos;
            }
        });
        
        // Starts hidden. It is opened only through the selectionToPattern button.
        patternSavePanel.gameObject.SetActive(false);
        selectionToPattern.onClick.AddListener(() =>
        {
            if (currentSelection != null)
            {
                // On success the selection is stored in the pattern panel under the chosen name,
                // and all selection UI and the temporary group are cleared. On failure nothing
                // changes, so the selection stays available.
                patternSavePanel.Open(currentSelection.atlas, (bool succes, string name) => 
                {
                    if (succes == true)
                    {
                        patternPanel.InsertPattern(currentSelection.atlas, name);

                        selectionArea.gameObject.SetActive(false);
                        selectionToPattern.gameObject.SetActive(false);
                        cutPasteSelection.gameObject.SetActive(false);
                        copyPasteSelection.gameObject.SetActive(false);
                        deleteSelection.gameObject.SetActive(false);
                        selectionArea.gameObject.SetActive(false);
                        currentSelection = null;
                        if (selectionTemp != null)
                        {
                            Destroy(selectionTemp.gameObject);
                            selectionTemp = null;
                        }
                    }
                });
            }
        });

        // Cut takes two clicks. The first, with a selection and no clipboard, backs up, turns the
        // displayed group into the clipboard and clears its items from the atlas. The second, once
        // a clipboard exists, writes the items at the clipboard's current offset and destroys it.
        cutPasteSelection.onClick.AddListener(() =>
        {
            if (State == LevelCanvasState.Select)
            {
                if (clipboard == null && currentSelection != null)
                {
                    Backup();

                    selectionToPattern.gameObject.SetActive(false);
                    copyPasteSelection.gameObject.SetActive(false);
                    deleteSelection.gameObject.SetActive(false);

                    clipboard = selectionTemp;
                    // dx/dy are added to each item's PosX/PosY to give the atlas cells its
                    // footprint covers.
                    int dx = clipboard.dx;
                    int dy = clipboard.dy;
                    foreach (var item in clipboard.items)
                    {
                        // Clears each item's whole Width×Height footprint, not just its origin
                        // cell.
                        levelManager.Atlas.FillAtlasRect(item.PosX + dx, item.PosY + dy, item.Width, item.Height, ItemType.Null);
                    }
                    selectionTemp = null;
                    currentSelection = null;

                    levelManager.UpdateItemsFromAtlas();

                }
                else if (clipboard != null)
                {
                    // No Backup in this branch. The first cut click stored the state before the
                    // cells were cleared, so one undo reverts both the removal and the placement.
                    int dx = clipboard.dx;
                    int dy = clipboard.dy;

                    foreach (var item in clipboard.items)
                    {
                        levelManager.Atlas.FillAtlasRect(item.PosX + dx, item.PosY + dy, item.Width, item.Height, item.Type);
                        if (item.Child)
                        {
                            // For items with a Child, the link from the item's cell to the child's
                            // cell is written with the same offset, so a linked pair keeps its
                            // relative placement.
                            levelManager.Atlas.SetLinkedAtlasPosition(item.PosX + dx, item.PosY + dy, new AtlasPosition(item.Child.PosX + dx, item.Child.PosY + dy));
                        }
                    }
                    Destroy(clipboard.gameObject);
                    clipboard = null;

                    levelManager.UpdateItemsFromAtlas();

                    selectionToPattern.gameObject.SetActive(false);
                    cutPasteSelection.gameObject.SetActive(false);
                }
            }
        });

        // Copy also takes two clicks. The first turns the selection into the clipboard without
        // touching the atlas, so it needs no Backup. The second backs up and then stamps the items
        // at the clipboard's offset.
        copyPasteSelection.onClick.AddListener(() =>
        {
            if(State == LevelCanvasState.Select)
            {
                if (clipboard == null && currentSelection != null)
                {
                    selectionToPattern.gameObject.SetActive(false);
                    cutPasteSelection.gameObject.SetActive(false);
                    deleteSelection.gameObject.SetActive(false);
                    clipboard = selectionTemp;
                    currentSelection = null;
                    selectionTemp = null;
                }
                else if (clipboard != null)
                {
                    Backup();
                    int dx = clipboard.dx;
                    int dy = clipboard.dy;

                    foreach (var item in clipboard.items)
                    {
                        levelManager.Atlas.FillAtlasRect(item.PosX + dx, item.PosY + dy, item.Width, item.Height, item.Type);
                        if (item.Child)
                        {
                            levelManager.Atlas.SetLinkedAtlasPosition(item.PosX + dx, item.PosY + dy, new AtlasPosition(item.Child.PosX + dx, item.Child.PosY + dy));
                        }
                    }
                    Destroy(clipboard.gameObject);
                    clipboard = null;

                    levelManager.UpdateItemsFromAtlas();

                    selectionToPattern.gameObject.SetActive(false);
                    copyPasteSelection.gameObject.SetActive(false);
                }
            }
        });

        // Delete backs up and then clears the whole selected rectangle. Every cell inside it
        // becomes Null, not only the cells of listed items.
        deleteSelection.onClick.AddListener(() =>
        {
            if(State == LevelCanvasState.Select)
            {
                if (currentSelection != null)
                {
                    Backup();

                    levelManager.Atlas.FillAtlasRect(currentSelection.x, currentSelection.y, currentSelection.atlas.Width, currentSelection.atlas.Height, ItemType.Null);

                    levelManager.UpdateItemsFromAtlas();

                    Destroy(selectionTemp.gameObject);
                    selectionTemp = null;

                    currentSelection = null;

                    selectionToPattern.gameObject.SetActive(false);
                    copyPasteSelection.gameObject.SetActive(false);
                    cutPasteSelection.gameObject.SetActive(false);
                    deleteSelection.gameObject.SetActive(false);

                }
            }
        });

        // Starts in camera-mode state 1, which is paint mode with multitouch disabled.
        OnCameraMode(1);

        // Scrollbars map 0..1 onto 0..level size in world units. For example, with GRID_SIZE 1 on
        // a 40-cell-wide level, a value of 0.5 sets targetX to 20.
        horizontalScroll.onValueChanged.AddListener((float value) =>
        {
            camera.targetX = value * levelManager.Width * LevelManager.GRID_SIZE;
        });

        verticalScroll.onValueChanged.AddListener((float value) =>
        {
            camera.targetY = value * levelManager.Height * LevelManager.GRID_SIZE;
        });

        // Maps the scrollbar onto a zoom of 10..30: 0 gives 10, 1 gives 30, and 0.3 gives the
        // initial 16. Zoom is called only when the value differs from the camera's current zoom.
        zoomScroll.onValueChanged.AddListener((float value) =>
        {
            zoom = 10f + 20f * value;
            if(camera.ActualZoom != zoom)
            {
                camera.Zoom(zoom, true);
            }
        });

        cameraSet.onToggle = OnCameraMode;

        // Saving clears both history stacks and hides their buttons, so undo cannot step back past
        // a saved state.
        save.onClick.AddListener(() =>
        {
            undos.Clear();
            this.undo.gameObject.SetActive(false);
            redos.Clear();
            this.redo.gameObject.SetActive(false);
            levelManager.SaveLevel();
        });

        // When there are unsaved changes a popup is shown, and Close runs from its callback.
        // Otherwise the editor closes at once.
        back.onClick.AddListener(() =>
        {
            if (levelManager.ChangedSinceLastBackup)
            {
                messagePanel.Open(LocalizationManager.Instance.GetString("ID_EDITOR_SAVE_POPUP"), () =>
                {
                    Close();
                }, null);
            }
            else
            {
                Close();
            }
        });

        undo.onClick.AddListener(() =>
        {
            RestoreFrom(Buffer.UNDO);
        });

        redo.onClick.AddListener(() =>
        {
            RestoreFrom(Buffer.REDO);
        });

        // The grid is built before initialized is set, so Update's size comparison already matches
        // on the first frame.
        CreateGrid(levelManager.Width, levelManager.Height);
        SetupState();
        initialized = true;
        if (TransitionEffectHandler.Instance)
        {
            transition.SetActive(true);
            TransitionEffectHandler.Instance.Hide(() =>
            {
                transition.SetActive(false);
            });
        }
        else
        {
            transition.SetActive(false);
        }
    }

    /// <summary>
    /// Stores level data and sets restarts to 1. It stops the background loop unless a transition
    /// is running. It then queues messages so the next scene loads the main menu and opens the
    /// level's back panel with the level name and author, and finally loads loadingScene, through a
    /// transition when a handler exists.
    /// </summary>
    private void Close()
    {
        GameStateController.Instance.SaveLevelData(0, false);
        GameStateController.restarts = 1;

        if (!TransitionEffectHandler.Instance.CurrentlyTransitioning)
        {
            SoundManager.Instance.DestroyLoop("BackgroundMusic");
        }

        // Payload for the panel opened in the main menu, carrying the level's name and author.
        Hashtable data = new Hashtable
        {
            { "levelName", levelManager.ActualLevel.levelName },
            { "Author", levelManager.ActualLevel.author }
        };

        // Both messages are sent before the scene load starts, so they are queued by the time
        // loadingScene runs.
        ALLETOR.Messenger.Messenger.Instance.SendMessageToNextScene(new Hashtable { { "LevelToLoad", "mainMenu" } });
        ALLETOR.Messenger.Messenger.Instance.SendDefaultMessage("GUI", new Hashtable { { "OpenPanel", levelManager.ActualLevel.backPanel }, { "OpenPanelMessage", data } });
        if (TransitionEffectHandler.Instance)
        {
            transition.SetActive(true);
            TransitionEffectHandler.LoadSceneWithTransition("loadingScene");
        }
        else
        {
            SceneManager.LoadScene("loadingScene");
        }
    }

    /// <summary>
    /// Rebuilds the start selector whenever the atlas changes. Checkpoints are sorted by X, so
    /// option n is the n-th checkpoint from the left; with two checkpoints the options are spName,
    /// cpName+"1" and cpName+"2". StartLevelTest depends on this index matching checkPoints.
    /// </summary>
    private void AtlasChanged()
    {
        checkPoints = new List<CheckPoint>();
        levelManager.GetItems<CheckPoint>(checkPoints);
        checkPoints.Sort((a, b) => 
        {
            return a.PosX.CompareTo(b.PosX);
        });
        var list = new List<string>();
        list.Add(spName);
        for (int i = 1; i <= checkPoints.Count; i++)
        {
            list.Add(cpName + i.ToString());
        }
        startSelector.options.Clear();
        startSelector.AddOptions(list);
    }

    /// <summary>
    /// On level load, restarts background music and syncs the scrollbars and size fields with the
    /// loaded level.
    /// </summary>
    private void LevelLoaded()
    {
        SoundManager.Instance.DestroyLoop("BackgroundMusic");

        var bgMusics = AudioConfigDatabase.Instance.bgMusics;

        // A stored music index outside the table is clamped: with 5 tracks, 7 selects track 4 and
        // −1 selects track 0.
        int index = Mathf.Clamp(levelManager.ActualLevel.music, 0, bgMusics.Length - 1);

        CustomClip clip = AudioConfigDatabase.Instance.bgMusics[index].CloneToCustomClip();

        AudioPeer.Instance.SetAudioSource(SoundManager.Instance.LoopUntilStopped(clip, "BackgroundMusic"));

        int width = levelManager.Width;
        int height = levelManager.Height;

        // Scroll values come from the current camera target divided by the level size in world
        // units.
        horizontalScroll.value = camera.targetX / (width * LevelManager.GRID_SIZE);
        verticalScroll.value = camera.targetY / (height * LevelManager.GRID_SIZE);

        this.widthField.text = width.ToString();
        this.heightField.text = height.ToString();
    }

    /// <summary>
    /// Called after each camera renders. It draws only for the main camera while the canvas is
    /// active, using the identity matrix, so the mesh vertices are used as world positions.
    /// </summary>
    private void GridRender(Camera camera)
    {
        if (isActiveAndEnabled && camera == Camera.main)
        {
            if (showGrid)
            {
                gridMaterial.SetPass(0);
                Graphics.DrawMeshNow(gridMesh, Matrix4x4.identity);
            }
        }
    }

    /// <summary>
    /// State 0 selects camera mode, which turns multitouch on and shows the camera controls. Any
    /// other value selects paint mode.
    /// </summary>
    private void OnCameraMode(int state)
    {
        camMoveMode = state == 0;
        Input.multiTouchEnabled = camMoveMode;
        paintModeObjects.SetActive(!camMoveMode);
        cameraModeObjects.SetActive(camMoveMode);
    }

    /// <summary>
    /// Steps the width by value, validates the result and backs up only if the width actually
    /// changes. It then resyncs the scrollbar and the field.
    /// </summary>
    public void ChangeWidth(int value)
    {
        int val = levelManager.GetValidWidth(levelManager.Width + value);
        if (val != levelManager.Width)
        {
            Backup();
            levelManager.Width = val;
            horizontalScroll.value = camera.targetX / (val * LevelManager.GRID_SIZE);
            widthField.text = val.ToString();
        }
    }

    /// <summary>
    /// Height counterpart of ChangeWidth.
    /// </summary>
    public void ChangeHeight(int value)
    {
        int val = levelManager.GetValidHeight(levelManager.Height + value);
        if (val != levelManager.Height)
        {
            Backup();
            levelManager.Height = val;
            verticalScroll.value = camera.targetY / (val * LevelManager.GRID_SIZE);
            heightField.text = val.ToString();
        }
    }

    /// <summary>
    /// Sets the initial switches with Paint on and attaches the mode handler to all six. Because it
    /// runs only from Init, the listeners are added once.
    /// </summary>
    private void SetupState()
    {
        paintToggle.isOn = true;
        fillToggle.isOn = false;
        eraseToggle.isOn = false;
        moveToggle.isOn = false;
        selectToggle.isOn = false;
        adjustToggle.isOn = false;

        paintToggle.onSwitchClicked.AddListener(OnCanvasModeChange);
        fillToggle.onSwitchClicked.AddListener(OnCanvasModeChange);
        eraseToggle.onSwitchClicked.AddListener(OnCanvasModeChange);
        moveToggle.onSwitchClicked.AddListener(OnCanvasModeChange);
        selectToggle.onSwitchClicked.AddListener(OnCanvasModeChange);
        adjustToggle.onSwitchClicked.AddListener(OnCanvasModeChange);

        SetState(LevelCanvasState.Paint);
    }

    /// <summary>
    /// Maps the clicked switch to a state when that switch is on.
    /// </summary>
    private void OnCanvasModeChange(Switch toggle)
    {
        if (paintToggle == toggle && toggle.isOn)
        {
            SetState(LevelCanvasState.Paint);
        }
        else if (fillToggle == toggle && toggle.isOn)
        {
            SetState(LevelCanvasState.Fill);
        }
        else if (eraseToggle == toggle && toggle.isOn)
        {
            SetState(LevelCanvasState.Erase);
        }
        else if (moveToggle == toggle && toggle.isOn)
        {
            SetState(LevelCanvasState.Move);
        }
        else if (selectToggle == toggle && toggle.isOn)
        {
            SetState(LevelCanvasState.Select);
        }
        else if(adjustToggle == toggle && toggle.isOn)
        {
            SetState(LevelCanvasState.AdjustEnd);
        }
        else
        {
            Debug.LogError("Not implemented Switch: " + toggle.name);
        }

        // Afterwards the clicked switch is set on and the other five off, keeping exactly one mode
        // switch lit.
        paintToggle.isOn = paintToggle == toggle;
        fillToggle.isOn = fillToggle == toggle;
        eraseToggle.isOn = eraseToggle == toggle;
        moveToggle.isOn = moveToggle == toggle;
        selectToggle.isOn = selectToggle == toggle;
        adjustToggle.isOn = adjustToggle == toggle;
    }

    /// <summary>
    /// Sets the state and opens the matching panels. Any selection, clipboard or temporary group is
    /// discarded without being written, so an unpasted clipboard is lost on a mode change.
    /// </summary>
    private void SetState(LevelCanvasState state)
    {
        State = state;
        paintPanel.OpenPanel(state);
        patternPanel.OpenPanel(state);

        selectionArea.gameObject.SetActive(false);
        selectionToPattern.gameObject.SetActive(false);
        cutPasteSelection.gameObject.SetActive(false);
        copyPasteSelection.gameObject.SetActive(false);
        deleteSelection.gameObject.SetActive(false);

        // Destroying the group objects here keeps them from lingering in the scene once their
        // references are dropped.
        if (clipboard != null)
        {
            Destroy(clipboard.gameObject);
            clipboard = null;
        }

        if (selectionTemp != null)
        {
            Destroy(selectionTemp.gameObject);
            selectionTemp = null;
        }

        currentSelection = null;

        // AdjustEnd moves the camera target onto the level's FinalPoint so the end marker is in
        // view.
        if (state == LevelCanvasState.AdjustEnd)
        {
            Vector2 pos = levelManager.FinalPoint.position;
            camera.targetX = pos.x;
            camera.targetY = pos.y;
        }
    }

    /// <summary>
    /// Builds a line mesh of (width+1) vertical and (height+1) horizontal lines. It records the
    /// size used, so Update can detect a resize, and derives realWidth/realHeight.
    /// </summary>
    private void CreateGrid(int width, int height)
    {
        Mesh mesh = new Mesh();
        List<Vector3> vertices = new List<Vector3>();
        List<int> indices = new List<int>();

        // Vertical line i uses vertices 2i and 2i+1. With width 3 that is vertices 0..7.
        for (int i = 0; i <= width; i++)
        {
            vertices.Add(new Vector3(i * LevelManager.GRID_SIZE, 0, 0));
            vertices.Add(new Vector3(i * LevelManager.GRID_SIZE, LevelManager.GRID_SIZE * height, 0));
            indices.Add((2 * i) + 0);
            indices.Add((2 * i) + 1);
        }

        // Horizontal lines start after the 2(width+1) vertical vertices. With width 3 and height 2
        // they use vertices 8..13, giving 7 segments in all.
        for (int i = 0; i <= height; i++)
        {
            vertices.Add(new Vector3(0, i * LevelManager.GRID_SIZE, 0));
            vertices.Add(new Vector3(LevelManager.GRID_SIZE * width, i * LevelManager.GRID_SIZE, 0));
            indices.Add(((2) * (width + 1)) + (2 * i) + 0);
            indices.Add(((2) * (width + 1)) + (2 * i) + 1);
        }

        mesh.vertices = vertices.ToArray();
        mesh.SetIndices(indices.ToArray(), MeshTopology.Lines, 0);

        gridMesh = mesh;

        this.width = width;
        this.height = height;
        // Sizes in world units, used for camera clamps and scrollbar ratios.
        realWidth = width * LevelManager.GRID_SIZE;
        realHeight = height * LevelManager.GRID_SIZE;
    }

    #region GUI

    #region UNDO

    private class UndoItem
    {
        public ItemType[,] atlas;
        public Dictionary<long, AtlasPosition> linkedPositions;
    }

    private enum Buffer
    {
        UNDO,
        REDO
    }

    /// <summary>
    /// An undo snapshot is a Clone of the current atlas. Restoring one assigns it back as
    /// levelManager.Atlas.
    /// </summary>
    private DashAtlas CreateUndoItem()
    {
        return levelManager.Atlas.Clone();
    }

    private void Backup()
    {
        Backup(CreateUndoItem());
    }

    /// <summary>
    /// Pushes a snapshot and drops the oldest once undoCount is exceeded. It clears redo history
    /// and shows the undo button. A null item is ignored.
    /// </summary>
    private void Backup(DashAtlas item)
    {
        if (item != null)
        {
            undos.Add(item);

            if (undos.Count > undoCount)
            {
                undos.RemoveAt(0);
            }

            // A new edit invalidates everything that could have been redone.
            redos.Clear();
            if (redo.gameObject.activeSelf)
            {
                redo.gameObject.SetActive(false);
            }

            if (!undo.gameObject.activeSelf)
            {
                undo.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Pushes the current atlas onto the chosen stack without clearing the other one. Unless force
    /// is set, nothing happens in Select state. RestoreFrom calls it with force to move the current
    /// state across.
    /// </summary>
    private void BackupTo(bool force = false, Buffer type = Buffer.UNDO)
    {
        if (force || State != LevelCanvasState.Select)
        {
            DashAtlas item = CreateUndoItem();

            switch (type)
            {
                case Buffer.UNDO:
                    undos.Add(item);
                    if (!undo.gameObject.activeSelf)
                    {
                        undo.gameObject.SetActive(true);
                    }
                    if (undos.Count > undoCount)
                    {
                        undos.RemoveAt(0);
                    }
                    break;
                case Buffer.REDO:
                    redos.Add(item);
                    if (!redo.gameObject.activeSelf)
                    {
                        redo.gameObject.SetActive(true);
                    }
                    if (redos.Count > undoCount)
                    {
                        redos.RemoveAt(0);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Pops the newest snapshot from the chosen stack and drops any selection, clipboard and group.
    /// It pushes the current atlas onto the opposite stack, then installs the popped snapshot. With
    /// undos [A, B] and current C, an undo installs B, leaves undos [A] and adds C to redos.
    /// </summary>
    private void RestoreFrom(Buffer type)
    {
        List<DashAtlas> buffer = type == Buffer.UNDO ? undos : redos;
        GameObject button = type == Buffer.UNDO ? undo.gameObject : redo.gameObject;
        Buffer other = type == Buffer.UNDO ? Buffer.REDO : Buffer.UNDO;

        if (buffer.Count > 0)
        {
            int last = buffer.Count - 1;
            DashAtlas atlas = buffer[last];
            buffer.RemoveAt(last);

            if (currentSelection != null)
            {
                currentSelection = null;
            }

            if (clipboard != null)
            {
                Destroy(clipboard.gameObject);
                clipboard = null;
            }

            if (selectionTemp != null)
            {
                Destroy(selectionTemp.gameObject);
                selectionTemp = null;
            }

            selectionToPattern.gameObject.SetActive(false);
            copyPasteSelection.gameObject.SetActive(false);
            cutPasteSelection.gameObject.SetActive(false);
            deleteSelection.gameObject.SetActive(false);

            // Must run before the atlas is replaced, so the state being left is what gets saved.
            BackupTo(true, other);

            levelManager.Atlas = atlas;
            // A snapshot can carry a different level size, so the size fields are refreshed from
            // it.
            widthField.text = levelManager.Width.ToString();
            heightField.text = levelManager.Height.ToString();
        }

        button.SetActive(buffer.Count > 0);
    }

    #endregion

    #region Modes

    /// <summary>
    /// While pressed, paints selectedItem into the cell under the pointer if that cell is empty and
    /// inside the bounds check. A change is marked and items are refreshed only when SetAtlasItem
    /// reports success.
    /// </summary>
    private void Paint()
    {
        if (touch0)
        {
            Vector2 mv = Camera.main.ScreenToWorldPoint(Input.mousePosition) - tr.position;
            int midX = Mathf.FloorToInt(mv.x / (tr.lossyScale.x * LevelManager.GRID_SIZE));
            int midY = Mathf.FloorToInt(mv.y / (tr.lossyScale.y * LevelManager.GRID_SIZE));
            if (midX >= 0 && midY >= 0 && midX <= width && midY <= height && levelManager.Atlas.GetAtlasItem(midX, midY) == ItemType.Null)
            {
                // RecipeSnippet can be painted only while the level's numberOfRecipeSnippets is
                // zero or less. Other types are not limited here.
                if (selectedItem != ItemType.RecipeSnippet || (levelManager.ActualLevel.numberOfRecipeSnippets <= 0))
                {
                    if (levelManager.Atlas.SetAtlasItem(midX, midY, selectedItem))
                    {
                        mapHasChanged = true;
                        levelManager.UpdateItemsFromAtlas();
                        if (!sound)
                        {
                            SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.GetSound(SoundTypes.LevelEditorDraw));
                            sound = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// While pressed, flood-fills from the cell under the pointer each frame. A change is marked
    /// only when FillAtlas reports one.
    /// </summary>
    private void Fill()
    {
        if (touch0)
        {
            Vector2 mv = Camera.main.ScreenToWorldPoint(Input.mousePosition) - tr.position;
            int midX = Mathf.FloorToInt(mv.x / (tr.lossyScale.x * LevelManager.GRID_SIZE));
            int midY = Mathf.FloorToInt(mv.y / (tr.lossyScale.y * LevelManager.GRID_SIZE));
            // FillAtlas reads the start cell unchecked, so the cell must lie inside the level.
            if (midX >= 0 && midY >= 0 && midX < width && midY < height)
            {
                if (levelManager.Atlas.FillAtlas(midX, midY, selectedItem))
                {
                    mapHasChanged = true;
                    levelManager.UpdateItemsFromAtlas();
                    if (!sound)
                    {
                        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.GetSound(SoundTypes.LevelEditorDraw));
                        sound = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// touch0Pos is the left-press position relative to the level transform. touch2Pos is the world
    /// point where a pan started (first touch or middle button). touch3Pos is the second touch's
    /// world point when it began, used for pinch.
    /// </summary>
    Vector2 touch0Pos;
    Vector2 touch2Pos;
    Vector2 touch3Pos;

    /// <summary>
    /// touch0 means a left press over the level is held. touch2 means a middle-button pan is
    /// active.
    /// </summary>
    bool touch0;
    bool touch2;

    /// <summary>
    /// Set by the mode methods when the atlas was edited during the current press. It is read on
    /// release to decide whether to push tempUndo.
    /// </summary>
    bool mapHasChanged = false;

    /// <summary>
    /// Drags one item by whole cells. For example, with an item at (5,3) and a press at cell (6,4),
    /// moving the pointer to cell (9,4) gives an offset of (3,0) and a target of (8,3). On release
    /// the selection is applied back to the level and its selector is destroyed.
    /// </summary>
    private void Move()
    {
        if (touch0)
        {
            // First pressed frame: picks up the item at the press cell. Its footprint is cleared
            // at once, so the emptiness test in later frames does not count its own old cells as
            // occupied.
            if (movableItem == null)
            {
                int midX0 = Mathf.FloorToInt(touch0Pos.x / (tr.lossyScale.x * LevelManager.GRID_SIZE));
                int midY0 = Mathf.FloorToInt(touch0Pos.y / (tr.lossyScale.y * LevelManager.GRID_SIZE));

                if (midX0 >= 0 && midY0 >= 0 && midX0 <= width && midY0 <= height)
                {
                    LevelItem itemRef = levelManager.GetItem(midX0, midY0, true);
                    if (itemRef)
                    {
                        movableItem = new ItemSelection(itemRef.PosX, itemRef.PosY, itemRef, itemSelector);

                        levelManager.Atlas.FillAtlasRect(movableItem.x, movableItem.y, movableItem.item.Width, movableItem.item.Height, ItemType.Null);
                    }
                }
            }
            else
            {
                Vector2 mv = Camera.main.ScreenToWorldPoint(Input.mousePosition) - tr.position;
                // Offset in cells between the current pointer and the original press, applied to
                // the position recorded at pickup rather than to the previous frame's position.
                int midX = Mathf.FloorToInt(mv.x / (tr.lossyScale.x * LevelManager.GRID_SIZE)) - Mathf.FloorToInt(touch0Pos.x / (tr.lossyScale.x * LevelManager.GRID_SIZE));
                int midY = Mathf.FloorToInt(mv.y / (tr.lossyScale.y * LevelManager.GRID_SIZE)) - Mathf.FloorToInt(touch0Pos.y / (tr.lossyScale.y * LevelManager.GRID_SIZE));

                int nPosX = movableItem.x + midX;
                int nPosY = movableItem.y + midY;

                // Keeps the item inside the level. With width 20 and an item 3 wide, nPosX stays
                // within 0..17.
                nPosX = Mathf.Min(Mathf.Max(0, nPosX), this.width - movableItem.item.Width);
                nPosY = Mathf.Min(Mathf.Max(0, nPosY), this.height - movableItem.item.Height);

                // Non-child items move only onto an empty rectangle and otherwise keep their last
                // valid spot. ChildItem moves without that check.
                if (movableItem.item.Type != ItemType.ChildItem && levelManager.Atlas.IsAtlasRectEmpty(nPosX, nPosY, movableItem.item.Width, movableItem.item.Height))
                {
                    movableItem.item.SetPosition(nPosX, nPosY);
                    
                    // Reflects the latest frame's offset, so dragging back to the starting cell
                    // before release counts as no change and adds no undo entry.
                    this.mapHasChanged = midX != 0 || midY != 0 ? true : false;
                }
                else if (movableItem.item.Type == ItemType.ChildItem)
                {
                    movableItem.item.SetPosition(nPosX, nPosY);
                    this.mapHasChanged = midX != 0 || midY != 0;
                }
            }
        }
        else if (movableItem != null)
        {
            // Runs on the frame after release, since Update clears touch0 before calling Move.
            selectionArea.gameObject.SetActive(false);
            movableItem.Apply(levelManager);

            Destroy(movableItem.selector);
            movableItem = null;
        }
    }

    /// <summary>
    /// While pressed, sets the cell under the pointer to Null. When that succeeds, any linked
    /// position stored at the cell is removed too.
    /// </summary>
    private void Erase()
    {
        if (touch0)
        {
            Vector2 mv = Camera.main.ScreenToWorldPoint(Input.mousePosition) - tr.position;
            int midX = Mathf.FloorToInt(mv.x / (tr.lossyScale.x * LevelManager.GRID_SIZE));
            int midY = Mathf.FloorToInt(mv.y / (tr.lossyScale.y * LevelManager.GRID_SIZE));
            if (midX >= 0 && midY >= 0 && midX <= width && midY <= height)
            {
                if (levelManager.Atlas.SetAtlasItem(midX, midY, ItemType.Null))
                {
                    mapHasChanged = true;
                    levelManager.Atlas.GetLinkedAtlasPosition(midX, midY);
                    levelManager.Atlas.DelLinkedAtlasPosition(midX, midY);

                    levelManager.UpdateItemsFromAtlas();
                    if (!sound)
                    {
                        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.GetSound(SoundTypes.LevelEditorDraw));
                        sound = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Without a clipboard, a drag selects a rectangle from the press cell to the current cell.
    /// Both corners are clamped into the level and normalised to a lower-left origin with inclusive
    /// size. With a clipboard, a drag moves the clipboard instead.
    /// </summary>
    private void Select()
    {
        if (touch0)
        {
            if (clipboard == null)
            {

                Vector2 mv = Camera.main.ScreenToWorldPoint(Input.mousePosition) - tr.position;
                int midX = Mathf.FloorToInt(mv.x / (tr.lossyScale.x * LevelManager.GRID_SIZE));
                int midY = Mathf.FloorToInt(mv.y / (tr.lossyScale.y * LevelManager.GRID_SIZE));

                int midXAnchor = Mathf.FloorToInt(touch0Pos.x / (tr.lossyScale.x * LevelManager.GRID_SIZE));
                int midYAnchor = Mathf.FloorToInt(touch0Pos.y / (tr.lossyScale.y * LevelManager.GRID_SIZE));

                // Clamps the current cell into 0..width-1 and 0..height-1. The anchor below is
                // clamped the same way.
                if (midX < 0)
                {
                    midX = 0;
                }
                if (midX >= width)
                {
                    midX = width - 1;
                }
                if (midY < 0)
                {
                    midY = 0;
                }
                if (midY >= height)
                {
                    midY = height - 1;
                }

                if (midXAnchor < 0)
                {
                    midXAnchor = 0;
                }
                if (midXAnchor >= width)
                {
                    midXAnchor = width - 1;
                }
                if (midYAnchor < 0)
                {
                    midYAnchor = 0;
                }
                if (midYAnchor >= height)
                {
                    midYAnchor = height - 1;
                }

                // Example: anchor (5,2) and pointer (3,6) give origin (3,2), width |5−3|+1 = 3 and
                // height |2−6|+1 = 5.
                int atlasX = midX > midXAnchor ? midXAnchor : midX;
                int atlasY = midY > midYAnchor ? midYAnchor : midY;

                int atlasW = Mathf.Abs(midXAnchor - midX) + 1;
                int atlasH = Mathf.Abs(midYAnchor - midY) + 1;

                if (!selectionArea.gameObject.activeSelf)
                {
                    selectionArea.gameObject.SetActive(true);
                }

                selectionArea.transform.localPosition = new Vector3(atlasX * LevelManager.GRID_SIZE, atlasY * LevelManager.GRID_SIZE);
                selectionArea.size = new Vector2(atlasW * LevelManager.GRID_SIZE, atlasH * LevelManager.GRID_SIZE);

                if (selectionTemp != null)
                {
                    Destroy(selectionTemp.gameObject);
                    selectionTemp = null;
                }

                // A rectangle containing no items leaves currentSelection null, so the release
                // shows no action buttons.
                if (!levelManager.Atlas.IsAtlasRectEmpty(atlasX, atlasY, atlasW, atlasH))
                {
                    currentSelection = new Clipboard
                    {
                        x = atlasX,
                        y = atlasY,
                        atlas = levelManager.Atlas.CopyAtlasRect(atlasX, atlasY, atlasW, atlasH)
                    };
                }
                else
                {
                    currentSelection = null;
                }
            }
            //clippboard is not null
            else
            {
                //relative == true => the clipboard will be dragged relative to it's original postition
                if (relative)
                {
                    Vector2 mv = Camera.main.ScreenToWorldPoint(Input.mousePosition) - tr.position;
                    int midX = Mathf.FloorToInt(mv.x / (tr.lossyScale.x * LevelManager.GRID_SIZE));
                    int midY = Mathf.FloorToInt(mv.y / (tr.lossyScale.y * LevelManager.GRID_SIZE));

                    int midXAnchor = Mathf.FloorToInt(touch0Pos.x / (tr.lossyScale.x * LevelManager.GRID_SIZE));
                    int midYAnchor = Mathf.FloorToInt(touch0Pos.y / (tr.lossyScale.y * LevelManager.GRID_SIZE));

                    // Example: with clipx 10, press cell 12 and current cell 15, the clipboard
                    // moves to x = 13.
                    clipboard.SetPosition(clipx + midX - midXAnchor, clipy + midY - midYAnchor);
                }
                else
                {
                    Vector2 mv = Camera.main.ScreenToWorldPoint(Input.mousePosition) - tr.position;
                    int midX = Mathf.FloorToInt(mv.x / (tr.lossyScale.x * LevelManager.GRID_SIZE));
                    int midY = Mathf.FloorToInt(mv.y / (tr.lossyScale.y * LevelManager.GRID_SIZE));

                    // Centres the clipboard on the pointer cell. width >> 1 halves and rounds
                    // down, so a 5-wide clipboard sits with the pointer on its third column.
                    clipboard.SetPosition(midX - (clipboard.width >> 1), midY - (clipboard.height >> 1));
                }
            }
        }
        else
        {
            // On release, a valid selection becomes an item group and shows the pattern, cut,
            // copy and delete buttons; an empty one just hides the highlight.
            if (currentSelection != null)
            {
                if (selectionArea.gameObject.activeSelf)
                {
                    selectionToPattern.gameObject.SetActive(true);
                    cutPasteSelection.gameObject.SetActive(true);
                    copyPasteSelection.gameObject.SetActive(true);
                    deleteSelection.gameObject.SetActive(true);

                    selectionArea.gameObject.SetActive(false);

                    // The displayed group is built from the copied rectangle. The cut, copy and
                    // pattern buttons then work from selectionTemp and currentSelection.
                    selectionTemp = DashItemGroup.CreateItemGroup(currentSelection, itemSelector);
                }
            }
            else if (selectionArea.gameObject.activeSelf)
            {
                selectionArea.gameObject.SetActive(false);
                if (selectionTemp != null)
                {
                    Destroy(selectionTemp.gameObject);
                    selectionTemp = null;
                }
            }
        }
    }

    /// <summary>
    /// Item being dragged in Move mode. It is non-null from pickup until the release frame.
    /// </summary>
    ItemSelection movableItem;

    /// <summary>
    /// While pressed, moves the level's final point to the pointer's row. The column only takes
    /// part in the bounds check.
    /// </summary>
    private void AdjustEnd()
    {
        if (touch0)
        {
            Vector2 mv = Camera.main.ScreenToWorldPoint(Input.mousePosition) - tr.position;
            int midX = Mathf.FloorToInt(mv.x / (tr.lossyScale.x * LevelManager.GRID_SIZE));
            int midY = Mathf.FloorToInt(mv.y / (tr.lossyScale.y * LevelManager.GRID_SIZE));

            // Rows are limited to 0..height−2; on a 20-row level that means 0..18.
            if (midX >= 0 && midY >= 0 && midX <= width && midY <= height - 2)
            {
                levelManager.SetFinalPoint(midY);
            }
        }
    }

    #endregion

    #region Selection

    DashAtlas pattern;

    /// <summary>
    /// currentSelection is the copied rectangle of the last non-empty drag. selectionTemp is the
    /// group shown for it after release. clipboard is the group that follows the pointer until it
    /// is pasted.
    /// </summary>
    Clipboard currentSelection;
    DashItemGroup selectionTemp;

    /// <summary>
    /// Set at press time in Update: whether the press fell inside the clipboard.
    /// </summary>
    bool relative;

    /// <summary>
    /// Clipboard position captured at press time; see Select.
    /// </summary>
    int clipx;
    int clipy;
    DashItemGroup clipboard;

    #endregion

    #region CAMERA

    /// <summary>
    /// Current zoom, kept within 10..30 through zoomScroll. The initial 16 corresponds to a scroll
    /// value of 0.3.
    /// </summary>
    private float zoom = 16f;

    /// <summary>
    /// Snapshot taken at press time and pushed on release if the map changed. It is reset to null
    /// on every release.
    /// </summary>
    DashAtlas tempUndo;

    /// <summary>
    /// Filled and sorted by X in AtlasChanged. StartLevelTest indexes it with the selector value
    /// minus one.
    /// </summary>
    List<CheckPoint> checkPoints;

    /// <summary>
    /// Middle-button pan, which starts only on non-GUI space, plus wheel zoom.
    /// </summary>
    private void CameraMoveWithMouse()
    {
        if (Input.GetMouseButtonDown(2))
        {
            PointerEventData eventData = new PointerEventData(null);
            eventData.position = Input.mousePosition;

            List<RaycastResult> results = new List<RaycastResult>();
            rayCasterForGui.Raycast(eventData, results);

            if (results.Count == 0)
            {
                touch2Pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                touch2 = true;
            }
        }
        else if (touch2)
        {
            if (Input.GetMouseButtonUp(2))
            {
                touch2 = false;
            }
        }
        // Each frame the camera moves by the distance from the press world point to the current
        // pointer world point. The result is clamped to the rectangle from tr.position to
        // tr.position plus the level size.
        if (touch2)
        {
            var tPos2 = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var diff = touch2Pos - tPos2;
            var camPos = camera.transform.position;
            var finalPos = new Vector3(camPos.x + diff.x, camPos.y + diff.y, camPos.z);
            finalPos.x = Mathf.Max(finalPos.x, tr.position.x);
            finalPos.y = Mathf.Max(finalPos.y, tr.position.y);
            finalPos.x = Mathf.Min(finalPos.x, tr.position.x + realWidth);
            finalPos.y = Mathf.Min(finalPos.y, tr.position.y + realHeight);
            horizontalScroll.value = finalPos.x / realWidth;
            verticalScroll.value = finalPos.y / realHeight;
            camera.targetX = finalPos.x;
            camera.targetY = finalPos.y;
        }
        // The wheel changes zoom by one step within 10..30, written through zoomScroll so its
        // listener applies it. From zoom 16, scrolling up gives 15, which is a scroll value of
        // 0.25.
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            zoomScroll.value = (Mathf.Clamp(zoom - 1f, 10f, 30f) - 10f) / 20f;
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            zoomScroll.value = (Mathf.Clamp(zoom + 1f, 10f, 30f) - 10f) / 20f;
        }
    }

    /// <summary>
    /// One finger pans the camera, clamped like the mouse pan. Two fingers pinch to zoom through
    /// zoomScroll.
    /// </summary>
    private void CameraMoveWithTouch()
    {
        if (Input.touchCount > 0)
        {
            // A new first touch resets the pan origin, so the camera does not jump to an older
            // touch position.
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                touch2Pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            }

            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    var tPos2 = (Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    var diff = touch2Pos - tPos2;
                    var camPos = camera.transform.position;
                    var finalPos = new Vector3(camPos.x + diff.x, camPos.y + diff.y, camPos.z);
                    finalPos.x = Mathf.Max(finalPos.x, tr.position.x);
                    finalPos.y = Mathf.Max(finalPos.y, tr.position.y);
                    finalPos.x = Mathf.Min(finalPos.x, tr.position.x + realWidth);
                    finalPos.y = Mathf.Min(finalPos.y, tr.position.y + realHeight);
                    horizontalScroll.value = finalPos.x / realWidth;
                    verticalScroll.value = finalPos.y / realHeight;
                    camera.targetX = finalPos.x;
                    camera.targetY = finalPos.y;
                }
            }
            else
            {
                // When the second touch begins, its world position is stored. touch2Pos, from the
                // first touch's start, serves as the other end of the starting span.
                if (Input.GetTouch(1).phase == TouchPhase.Began)
                {
                    touch3Pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(1).position);
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
                {
                    var p1 = (Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    var p2 = (Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(1).position);
                    // The relative change in span shifts zoom. A start span of 4 shrinking to 2
                    // gives diff 2 and adds 2 / 4 = 0.5 to zoom before clamping to 10..30.
                    var cDiff = (p1 - p2).magnitude;
                    var oDiff = (touch3Pos - touch2Pos).magnitude;
                    var diff = oDiff - cDiff;
                    zoomScroll.value = (Mathf.Clamp(zoom + diff / oDiff, 10f, 30f) - 10f) / 20f;
                }
            }
        }
    }

    #endregion

    #endregion

    /// <summary>
    /// Turns a pattern atlas into the clipboard at the pointer cell, clamped into the level,
    /// replacing any existing clipboard. Only the copy button is shown, so placing it takes a copy
    /// click, which backs up first.
    /// </summary>
    public void SetPattern(DashAtlas atlas)
    {
        Vector2 mv = Camera.main.ScreenToWorldPoint(Input.mousePosition) - tr.position;
        int midX = Mathf.FloorToInt(mv.x / (tr.lossyScale.x * LevelManager.GRID_SIZE));
        int midY = Mathf.FloorToInt(mv.y / (tr.lossyScale.y * LevelManager.GRID_SIZE));

        if (midX < 0)
        {
            midX = 0;
        }
        if (midX >= width)
        {
            midX = width - 1;
        }
        if (midY < 0)
        {
            midY = 0;
        }
        if (midY >= height)
        {
            midY = height - 1;
        }

        currentSelection = null;

        // The old clipboard's object is destroyed before the field is overwritten with the new
        // group.
        if (clipboard != null)
        {
            Destroy(clipboard.gameObject);
        }

        clipboard = DashItemGroup.CreateItemGroup(new Clipboard
        {
            x = midX,
            y = midY,
            atlas = atlas
        }, itemSelector);

        // Hides everything but copy, since there is no selection to cut, delete or save as a
        // pattern.
        selectionToPattern.gameObject.SetActive(false);
        cutPasteSelection.gameObject.SetActive(false);
        copyPasteSelection.gameObject.SetActive(true);
        deleteSelection.gameObject.SetActive(false);
        selectionArea.gameObject.SetActive(false);
    }

    /// <summary>
    /// Localized labels assigned in Init and used by AtlasChanged.
    /// </summary>
    string spName;
    string cpName;
    /// <summary>
    /// Opening runs Init and puts the camera into Editor state at (11, 10) with the current zoom.
    /// It clears held presses and shows the level name. It then restarts the level and shows
    /// undo/redo according to what the stacks hold. Closing only deactivates the object.
    /// </summary>
    public void SetActive(bool active)
    {
        if (active)
        {
            Init();
            camera.cameraState = CameraFollowTarget.CameraStates.Editor;
            camera.mainCam.transform.position = new Vector3(11f, 10f, camera.mainCam.transform.position.z);
            camera.targetX = 11f;
            camera.targetY = 10f;
            camera.Zoom(zoom, true);
            zoomScroll.value = (Mathf.Clamp(zoom, 10f, 30f) - 10f) / 20f;
            touch0 = false;
            touch2 = false;

            // Shows the part of the level name before the first ';', so "A;B" displays "A".
            levelName.text = levelManager.ActualLevel.levelName.Split(new char[] { ';' })[0];

            levelManager.RestartLevel(false);

            undo.gameObject.SetActive(undos.Count > 0);
            redo.gameObject.SetActive(redos.Count > 0);
        }
        gameObject.SetActive(active);
    }

    /// <summary>
    /// A test starts only when the level has at least 3 platforms (numberOfPlatfroms). Otherwise a
    /// popup is shown.
    /// </summary>
    public void LevelTesting()
    {
        if (LevelManager.Instance.ActualLevel.numberOfPlatfroms < 3)
        {
            MessagePopup.Open(LocalizationManager.Instance.GetString("ID_EDITOR_PLATFORM_POPUP"), null, null);
        }
        else
        {
            StartLevelTest();
        }
    }

    /// <summary>
    /// Starts a test run. It drops selection state, clears history, saves if there are changes and
    /// switches the scene mode to Test. It then places the camera and starts the character at the
    /// chosen spawn.
    /// </summary>
    public void StartLevelTest()
    {
        // Re-entering the current state discards any selection, clipboard or temporary group
        // before the level is saved and restarted.
        SetState(State);
        undos.Clear();
        undo.gameObject.SetActive(false);
        redos.Clear();
        redo.gameObject.SetActive(false);

        if (levelManager.ChangedSinceLastBackup)
        {
            levelManager.SaveLevel();
        }

        GameStateController.Instance.SceneMode = SceneMode.Test;

        levelManager.RestartLevel(false);

        camera.Zoom(12f, true);
        // Value 0 starts at the spawn point. Value n starts at checkPoints[n−1], the n-th
        // checkpoint from the left, so a value of 2 uses checkPoints[1].
        int checkpoint = startSelector.value;
        var position = Vector3.zero;
        bool isStart = checkpoint == 0;
        if (!isStart)
        {
            var cp = checkPoints[--checkpoint];
            position = cp.spawnPoint.position;
        }
        else
        {
            position = levelManager.SpawnPoint.position;
        }
        
        camera.mainCam.transform.position = new Vector3(position.x, position.y, camera.mainCam.transform.position.z);
        camera.targetX = position.x;
        camera.targetY = position.y;
        CharacterHandler.Instance.StartTest(position);
    }
}

/*
 * Holds the level as a grid of item types and rebuilds scene objects from it, grouping equal cells
 * into larger pieces: vertical runs are found per column, and some of them are then widened across
 * columns. Start reads the incoming "Level" messages, sets edit or play mode and calls LoadLevel.
 * LoadLevel reads a gzip level file into the grid, and UpdateItemsFromAtlas then builds the items,
 * reusing objects that sit at the same cell with the same type. Awake must fill the prefab table
 * before any build, because items are created only through it. The same code resizes the ground
 * sprites and colliders to the grid, saves the grid back in the newest file layout, and answers
 * position queries over the child items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ALLETOR.Messenger;
using Newtonsoft.Json;
using Unity.IO.Compression;
using Protection;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// World units per grid cell; a cell at column 22 sits at x = 22 * 2.1 = 46.2.
    /// </summary>
    public const float GRID_SIZE = 2.1f;
    public const float GRID_HALF_SIZE = 1.05f;
    /// <summary>
    /// Upper limit used when the Width setter grows the grid; OnValidate keeps it between 32 and
    /// 32767.
    /// </summary>
    [SerializeField]
    private short maxWidth = 1000;
    [SerializeField]
    private short maxHeight = 150;
    /// <summary>
    /// Starts at 32 by 8 cells, the same size as the width and height defaults below.
    /// </summary>
    private DashAtlas dashAtlas = new DashAtlas(32, 8);
    /// <summary>
    /// Filled in Awake from the panel groups; when two slots share a type, the first one registered
    /// is kept.
    /// </summary>
    private Dictionary<ItemType, LevelItem> itemPrefabs = new Dictionary<ItemType, LevelItem>();
    /// <summary>
    /// Kept equal to the atlas size by the setters, CreateCanvasMap and LoadLevel.
    /// </summary>
    private int width = 32;
    private int height = 8;
    /// <summary>
    /// The setters put the final point 10 columns from the right edge, so a 32-wide grid gives
    /// column 22.
    /// </summary>
    private int finalPointX = 22;
    private static LevelManager instance;
    [SerializeField]
    private ElemGroup[] panelGroups;
    [SerializeField]
    private Transform finalPoint;
    [SerializeField]
    private GameObject[] fpShadow;
    [SerializeField]
    private Transform recordPoint;
    [SerializeField]
    private Transform spawnPoint;
    [SerializeField]
    private GameObject ground;
    [SerializeField]
    private GameObject groundTop;
    [SerializeField]
    private GameObject groundRight;
    [SerializeField]
    [Space(10)]
    private GIULevelData actualLevelData;
    private bool changedSinceLastBackup;
    public OnAtlasChanged OnAtlasChanged;
    public OnLevelLoaded OnLevelLoaded;


    /// <summary>
    /// During a rebuild this holds the previous build, so CreateItem can take matching objects from
    /// it; whatever is left in it is destroyed afterwards.
    /// </summary>
    private Dictionary<long, LevelItem> prevLevelItems = null;
    /// <summary>
    /// Keyed by the packed start cell of each piece, as built in CreateItem.
    /// </summary>
    private Dictionary<long, LevelItem> levelItems = null;


    /// <summary>
    /// Row of the final point; the setters keep it at most height - 2.
    /// </summary>
    private int finalPointY;

    public static string LevelPath
    {
        get
        {
            return Application.persistentDataPath + "/";
        }
    }

    /// <summary>
    /// Falls back to a scene search while no instance is cached, and OnDestroy clears the cache so
    /// a destroyed manager is not returned.
    /// </summary>
    public static LevelManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<LevelManager>();
            }
            return instance;
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public ElemGroup[] PanelGroups
    {
        get
        {
            return panelGroups;
        }
    }

    public Transform FinalPoint
    {
        get
        {
            return finalPoint;
        }
    }

    public Transform RecordPoint
    {
        get
        {
            return recordPoint;
        }
    }

    public Transform SpawnPoint
    {
        get
        {
            return spawnPoint;
        }
    }

    public GIULevelData ActualLevel
    {
        get
        {
            return actualLevelData;
        }
    }

    public bool ChangedSinceLastBackup
    {
        get
        {
            return changedSinceLastBackup;
        }
    }

    /// <summary>
    /// Growing is clamped to 32..maxWidth. Shrinking stops at 32 and never cuts off an occupied
    /// column: it scans from the rightmost column down to the requested size and returns one past
    /// the first occupied column it finds. Example: width 40, request 30 gives size 32; if column
    /// 35 holds an item, the result is 36.
    /// </summary>
    public int GetValidWidth(int size)
    {
        if (size < width)
        {
            if (size < 32)
                size = 32;
            for (int x = width - 1; x >= size; x--)
            {
                for (int y = 0; y < height; y++)
                {
                    if (dashAtlas[x, y] != ItemType.Null)
                        return x + 1;
                }
            }

            return size;
        }
        else
        {
            return Mathf.Clamp(size, 32, maxWidth);
        }
    }

    /// <summary>
    /// Same rule as GetValidWidth on rows, with 8 as the floor and maxHeight as the ceiling; for
    /// example, height 20 with an item in row 12 and request 5 gives 13.
    /// </summary>
    public int GetValidHeight(int size)
    {
        if (size < height)
        {
            if (size < 8)
                size = 8;
            for (int y = height - 1; y >= size; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    if (dashAtlas[x, y] != ItemType.Null)
                        return y + 1;
                }
            }

            return size;
        }
        else
        {
            return Mathf.Clamp(size, 8, maxHeight);
        }
    }

    public int Width
    {
        get
        {
            // Reads the atlas rather than the width field; the two match once CreateCanvasMap has
            // resized the atlas.
            return dashAtlas.Width;
        }

        set
        {
            // The width and final point only change when the checked size differs, but the items
            // are rebuilt in every case.
            int w = GetValidWidth(value);
            if (w != width)
            {
                width = w;
                finalPointX = w - 10;
                if (finalPoint)
                    finalPoint.position = new Vector3(finalPointX * GRID_SIZE, finalPointY * GRID_SIZE);
                // Passing false resizes the atlas and keeps its content instead of clearing it.
                CreateCanvasMap(false);
            }
            UpdateItemsFromAtlas();
        }
    }

    public int Height
    {
        get
        {
            return height;
        }

        set
        {
            int h = GetValidHeight(value);
            if (h != height)
            {
                height = h;
                // Resizes the atlas before clamping the final point, so the clamp uses the new
                // height.
                CreateCanvasMap(false);
                if (finalPointY > height - 2)
                    finalPointY = height - 2;
                if (finalPoint)
                    finalPoint.position = new Vector3(finalPointX * GRID_SIZE, finalPointY * GRID_SIZE);
            }
            UpdateItemsFromAtlas();
        }
    }

    public DashAtlas Atlas
    {
        get
        {
            return dashAtlas;
        }

        set
        {
            // Copies the given atlas into the existing one, then reads the size back from it; the
            // ground is refreshed inside UpdateItemsFromAtlas.
            dashAtlas.Set(value);
            width = dashAtlas.Width;
            height = dashAtlas.Height;
            finalPointX = width - 10;
            if (finalPointY > height - 2)
                finalPointY = height - 2;
            if (finalPoint)
                finalPoint.position = new Vector3(finalPointX * GRID_SIZE, finalPointY * GRID_SIZE);
            UpdateItemsFromAtlas();
        }
    }

    /// <summary>
    /// In play mode it skips recipe snippets once the level's DNA flag is set, and skips blueprints
    /// once collected or when the config does not ask for one. It then reuses an object from the
    /// previous build at the same cell if its type matches, otherwise destroys that object and
    /// instantiates the prefab, and adds the piece's type to the level counters.
    /// </summary>
    void CreateItem(ItemType type, int x, int y, int w = 1, int h = 1)
    {
        if (GameStateController.Instance.SceneMode == SceneMode.Play)
        {
            if (ProtectedPlayerPrefs.GetBool(actualLevelData.levelName + "_DNA_Collected", false)
            && type == ItemType.RecipeSnippet)
            {
                return;
            }

            if (ProtectedPlayerPrefs.GetBool(actualLevelData.levelName + "_Blueprint_Collected", false)
                || !ConfigDatabase.Instance.NeedSetBlueprint(actualLevelData.worldIndex, actualLevelData.levelNumber))
            {
                if (type == ItemType.Blueprint)
                {
                    return;
                }
            }
        }

        LevelItem item = null;
        // Column goes into the high 32 bits and row into the low ones, so x = 3, y = 5 gives (3 <<
        // 32) | 5.
        long key = ((long)x) << 32 | ((long)y);
        if (prevLevelItems != null && prevLevelItems.TryGetValue(key, out item))
        {
            // Removing the reused entry keeps it from being destroyed with the leftovers at the
            // end of UpdateItemsFromAtlas.
            prevLevelItems.Remove(key);
            if (item.Type != type)
            {
                GameObject.Destroy(item.gameObject);
                item = null;
            }
        }

        if (item == null)
        {
            LevelItem prefab = GetLevelItemPrefab(type);
            if (prefab)
            {
                item = Instantiate(prefab, transform);
            }
        }

        item.Init(dashAtlas, x, y, w, h);
        // Each piece starts at its own cell, since every cell belongs to one piece, so the keys do
        // not repeat within one build.
        levelItems.Add(key, item);

        // These counters are reset to zero at the start of each UpdateItemsFromAtlas, so they
        // describe only the current build.
        if (item.Type == ItemType.Platform || item.Type == ItemType.PlatformInverse || item.Type == ItemType.PlatformMoveUp || item.Type == ItemType.PlatformMoveUpInverse || item.Type == ItemType.FloatingPlatform || item.Type == ItemType.FloatingPlatformInverse)
        {
            actualLevelData.numberOfPlatfroms++;
        }
        if (item.Type == ItemType.PickupCoin)
        {
            actualLevelData.numberOfCoins++;
        }

        // Counts every type from PickupVial0 to PickupVial4 inclusive, so it depends on the order of
        // ItemType.
        if (item.Type >= ItemType.PickupVial0 && item.Type <= ItemType.PickupVial4)
        {
            actualLevelData.numberOfVials++;
        }

        if (item.Type == ItemType.RecipeSnippet)
        {
            actualLevelData.numberOfRecipeSnippets++;
        }

    }

    /// <summary>
    /// Sizes the ground from the grid: a strip width * 2.1 wide and 30 high whose collider is
    /// offset by half its size, so the box spans from the object's origin to the size. The top
    /// strip is 1 unit wider and centered over the ground. The right wall sits at the grid's top
    /// right corner, 30 times the camera aspect wide and grid height plus 30 tall. Example: width
    /// 32 gives a 67.2-wide ground.
    /// </summary>
    void UpdateFixGround()
    {
        Vector2 newSize = new Vector2(width * GRID_SIZE, 30f);
        ground.GetComponent<SpriteRenderer>().size = newSize;
        BoxCollider2D bc = ground.GetComponent<BoxCollider2D>();
        bc.size = newSize;
        bc.offset = newSize * 0.5f;

        SpriteRenderer topRenderer = groundTop.GetComponent<SpriteRenderer>();
        Vector2 ts = topRenderer.size;
        Vector3 p = groundTop.transform.position;
        topRenderer.size = new Vector2(width * GRID_SIZE + 1f, ts.y);
        groundTop.transform.position = new Vector3(ground.transform.position.x + newSize.x / 2f, p.y, p.z);

        // Uses Camera.main, so a main camera must exist whenever the ground is refreshed.
        newSize = new Vector2(30f * Camera.main.aspect, height * GRID_SIZE + 30f);
        groundRight.GetComponent<SpriteRenderer>().size = newSize;
        groundRight.transform.position = new Vector3(width * GRID_SIZE, height * GRID_SIZE, 0f);
        bc = groundRight.GetComponent<BoxCollider2D>();
        bc.size = newSize;
        bc.offset = newSize * 0.5f;
    }





    /// <summary>
    /// With clear false and an atlas present, the atlas is resized and keeps its cells; otherwise a
    /// new empty atlas of the current size replaces it. The ground is refreshed in both cases.
    /// </summary>
    void CreateCanvasMap(bool clear = true)
    {
        if (dashAtlas != null && !clear)
        {
            dashAtlas.Resize(width, height, true);
        }
        else
        {
            dashAtlas = new DashAtlas(width, height);
        }

        UpdateFixGround();
    }

    /// <summary>
    /// A pending piece: x and y are its bottom left cell, width and height its size in cells.
    /// </summary>
    public class CreationData
    {
        public ItemType type;
        public int x;
        public int y;
        public int width;
        public int height;
    }

    /// <summary>
    /// Scans each column from bottom to top and joins equal adjacent cells into vertical runs.
    /// Pickup types become single cells, and platform-to-spike runs are created at once. Other runs
    /// are merged sideways into per-type lists by OverlayCreationDatas; a list entry is created
    /// once a column passes without extending it. Leftover entries, stale old objects, change
    /// callbacks, the atlas event and the final point shadows follow in that order, and the level
    /// is marked as changed.
    /// </summary>
    public void UpdateItemsFromAtlas()
    {
        if (dashAtlas == null)
            return;
        // One list for every ItemType value, so the lookup by type when merging always finds a
        // list.
        Dictionary<ItemType, List<CreationData>> curData = new Dictionary<ItemType, List<CreationData>>();
        foreach (ItemType t in System.Enum.GetValues(typeof(ItemType)))
            curData.Add(t, new List<CreationData>());
        List<CreationData> tempList;
        // Reset here because CreateItem increments these for each created piece.
        actualLevelData.numberOfPlatfroms = 0;
        actualLevelData.numberOfCoins = 0;
        actualLevelData.numberOfVials = 0;
        actualLevelData.numberOfRecipeSnippets = 0;
        // The old build becomes the pool CreateItem reuses from; it is null on the first build,
        // which CreateItem allows.
        prevLevelItems = levelItems;
        levelItems = new Dictionary<long, LevelItem>();



        // Refreshed on every rebuild, because the Width, Height and Atlas setters all end here.
        UpdateFixGround();
        tempList = new List<CreationData>();
        for (int x = 0; x < width; x++)
        {
            // Runs left in this column after closing, waiting to be merged into the per-type
            // lists.
            tempList.Clear();
            CreationData current = null;
            for (int y = 0; y < height; y++)
            {
                ItemType type = dashAtlas[x, y];
                if (type == ItemType.Null)
                {
                    if (current != null)
                    {
                        // Types from Platform up to Pipe (platforms and spikes) are stacked vertically
                        // only, never widened, so each is created as soon as its run ends.
                        if (current.type >= ItemType.Platform && current.type < ItemType.Pipe)
                            CreateItem(current.type, current.x, current.y, current.width, current.height);
                        else
                            tempList.Add(current);
                        // A gap ends the run, so the next non-empty cell starts a new one.
                        current = null;
                    }
                    continue;
                }
                // Types at or above PickupAntiGravity (the pickups) are always single cells and
                // close any open run. This depends on every mergeable type sorting below them.
                if (type >= ItemType.PickupAntiGravity)
                {
                    if (current != null)
                    {
                        if (current.type >= ItemType.Platform && current.type < ItemType.Pipe)
                            CreateItem(current.type, current.x, current.y, current.width, current.height);
                        else
                            tempList.Add(current);
                        current = null;
                    }
                    CreateItem(type, x, y);
                }
                else
                {
                    if (current != null)
                    {
                        if (current.type == type)
                        {
                            // Same type directly above: the run grows one cell up while its start
                            // row stays.
                            current.height++;
                        }
                        else
                        {
                            if (current.type >= ItemType.Platform && current.type < ItemType.Pipe)
                                CreateItem(current.type, current.x, current.y, current.width, current.height);
                            else
                                tempList.Add(current);
                            // A different mergeable type closes the old run and starts a new one
                            // of height 1 at this cell.
                            current = new CreationData() { type = type, x = x, y = y, width = 1, height = 1 };
                        }
                    }
                    else
                    {
                        current = new CreationData() { type = type, x = x, y = y, width = 1, height = 1 };
                    }
                }
            }
            // A run that reaches the top row is closed here, since no empty cell follows it.
            if (current != null)
            {
                if (current.type >= ItemType.Platform && current.type < ItemType.Pipe)
                    CreateItem(current.type, current.x, current.y, current.width, current.height);
                else
                    tempList.Add(current);
            }

            // An entry covering columns x .. x + width - 1 can only grow at column x + width; it
            // is flushed one column later, once x + width < current column. Example: an entry at x
            // = 2 with width 3 can still grow at column 5 and is created while scanning column 6
            // if it did not.
            foreach (List<CreationData> list in curData.Values)
            {
                int i = 0;
                while (i < list.Count)
                {
                    CreationData lData = list[i];
                    if (lData.x + lData.width < x)
                    {
                        list.RemoveAt(i);
                        CreateItem(lData.type, lData.x, lData.y, lData.width, lData.height);
                    }
                    else
                    {
                        i++;
                    }
                }

            }

            // Merging runs after the flush lets a run of column x extend entries that ended at
            // column x - 1.
            for (int i = 0; i < tempList.Count; i++)
            {
                CreationData cd = tempList[i];
                OverlayCreationDatas(curData[cd.type], cd);
            }

        }

        // Entries still open after the last column are created here.
        foreach (List<CreationData> list in curData.Values)
        {
            foreach (CreationData cd in list)
            {
                CreateItem(cd.type, cd.x, cd.y, cd.width, cd.height);
            }
        }


        if (prevLevelItems != null)
        {
            foreach (LevelItem li in prevLevelItems.Values)
            {
                // Old objects that no new piece reused; Destroy removes them at the end of the
                // frame, after the callbacks below have run.
                GameObject.Destroy(li.gameObject);
            }
        }

        // Runs only after every piece of this build exists, on each item and on its child item if
        // one is set.
        foreach (KeyValuePair<long, LevelItem> li in levelItems)
        {
            IAtlasChanged atlasChanged = li.Value as IAtlasChanged;
            if (atlasChanged != null)
                atlasChanged.OnAtlasChanged();
            LevelItem child = li.Value.Child;
            if (child)
            {
                atlasChanged = child as IAtlasChanged;
                if (atlasChanged != null)
                    atlasChanged.OnAtlasChanged();
            }
        }
        if (OnAtlasChanged != null)
            OnAtlasChanged.Invoke();

        // The cells under the final point may have changed, so the shadows are checked again.
        UpdateFinalPoint();
        // Cleared again by SaveLevel and at the end of LoadLevel.
        changedSinceLastBackup = true;
    }



    void OverlayCreationDatas(List<CreationData> list, CreationData data)
    {

        // Only types above Null and up to FloatingPlatformInverse are merged sideways. A piece
        // joins only when it has the same row, the same height, and starts exactly where the
        // existing piece ends. Only the first match is used.
        if (data.type > ItemType.Null && data.type <= ItemType.FloatingPlatformInverse)
        {
            // The entry count is taken before the loop; the list only gains an entry right before
            // the method returns.
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                CreationData existing = list[i];
                if (existing.y == data.y && existing.height == data.height && existing.x + existing.width == data.x)
                {
                    // For jelly the widening stops once (width + 1) * (height + 1) would reach
                    // 32767, and the run then starts a new entry. With height 1, an entry grows
                    // while its width is at most 16382, so it ends at width 16383.
                    if (data.type != ItemType.Jelly || (data.type == ItemType.Jelly && (existing.width + 1) * (existing.height + 1) < 32767))
                    {
                        existing.width++;
                    }
                    else
                    {
                        list.Add(data);
                    }
                    return;
                }
            }
        }

        // Types past FloatingPlatformInverse, and runs with no matching entry, start a new entry.
        list.Add(data);
    }

    /// <summary>
    /// Reads the static field directly, so an instance must already be cached through Instance.
    /// Returns null when no prefab is registered for the type.
    /// </summary>
    static LevelItem CreateItem(CreationData data, DashAtlas atlas, Transform parent)
    {
        LevelItem prefab = LevelManager.instance.GetLevelItemPrefab(data.type);
        if (prefab)
        {
            LevelItem result = Instantiate(prefab, parent);
            result.Init(atlas, data.x, data.y, data.width, data.height);
            return result;
        }
        return null;
    }

    /// <summary>
    /// Groups the cells of any atlas with the same rules as UpdateItemsFromAtlas, but always
    /// instantiates new objects under parent. It skips the play-mode checks, the counters, the
    /// level item table and the change callbacks. The list holds items in creation order, and a
    /// null result from the static CreateItem is added to it as is.
    /// </summary>
    public List<LevelItem> CreateItems(DashAtlas atlas, Transform parent)
    {
        List<LevelItem> result = new List<LevelItem>();

        Dictionary<ItemType, List<CreationData>> curData = new Dictionary<ItemType, List<CreationData>>();
        foreach (ItemType t in System.Enum.GetValues(typeof(ItemType)))
            curData.Add(t, new List<CreationData>());
        List<CreationData> tempList = new List<CreationData>();

        for (int x = 0; x < atlas.Width; x++)
        {
            tempList.Clear();
            CreationData current = null;
            for (int y = 0; y < atlas.Height; y++)
            {
                ItemType type = atlas[x, y];
                if (type == ItemType.Null)
                {
                    if (current != null)
                    {
                        if (current.type >= ItemType.Platform && current.type < ItemType.Pipe)
                            result.Add(CreateItem(current, atlas, parent));
                        else
                            tempList.Add(current);
                        current = null;
                    }
                    continue;
                }
                if (type >= ItemType.PickupAntiGravity)
                {
                    if (current != null)
                    {
                        if (current.type >= ItemType.Platform && current.type < ItemType.Pipe)
                            result.Add(CreateItem(current, atlas, parent));
                        else
                            tempList.Add(current);
                        current = null;
                    }
                    result.Add(CreateItem(new CreationData() { type = type, x = x, y = y, width = 1, height = 1 }, atlas, parent));
                }
                else
                {
                    if (current != null)
                    {
                        if (current.type == type)
                        {
                            current.height++;
                        }
                        else
                        {
                            if (current.type >= ItemType.Platform && current.type < ItemType.Pipe)
                                result.Add(CreateItem(current, atlas, parent));
                            else
                                tempList.Add(current);
                            current = new CreationData() { type = type, x = x, y = y, width = 1, height = 1 };
                        }
                    }
                    else
                    {
                        current = new CreationData() { type = type, x = x, y = y, width = 1, height = 1 };
                    }
                }
            }
            if (current != null)
            {
                if (current.type >= ItemType.Platform && current.type < ItemType.Pipe)
                    result.Add(CreateItem(current, atlas, parent));
                else
                    tempList.Add(current);
            }
            foreach (List<CreationData> list in curData.Values)
            {
                int i = 0;
                while (i < list.Count)
                {
                    CreationData lData = list[i];
                    if (lData.x + lData.width < x)
                    {
                        list.RemoveAt(i);
                        result.Add(CreateItem(lData, atlas, parent));
                    }
                    else
                    {
                        i++;
                    }
                }

            }

            for (int i = 0; i < tempList.Count; i++)
            {
                CreationData cd = tempList[i];
                OverlayCreationDatas(curData[cd.type], cd);
            }

        }

        foreach (List<CreationData> list in curData.Values)
        {
            foreach (CreationData cd in list)
            {
                result.Add(CreateItem(cd, atlas, parent));
            }
        }

        return result;

    }

    /// <summary>
    /// Stores the row without the height - 2 clamp the setters apply, moves the marker and
    /// refreshes the shadows.
    /// </summary>
    public void SetFinalPoint(int y)
    {
        finalPointY = y;
        if (finalPoint)
            finalPoint.position = new Vector3(finalPointX * GRID_SIZE, y * GRID_SIZE);
        UpdateFinalPoint();
    }

    /// <summary>
    /// Each shadow looks at the cell under the final point in the column of its own world x,
    /// truncated to a cell: x = 47 gives 47 / 2.1 = 22.38, so column 22. It is shown only when that
    /// cell is filled and is lowered by 0.4 when the cell is a pipe. At row 0 the ground is below,
    /// so every shadow is shown.
    /// </summary>
    void UpdateFinalPoint()
    {
        foreach (GameObject fps in fpShadow)
        {
            if (finalPointY > 0)
            {
                int px = (int)(fps.transform.position.x / GRID_SIZE);
                ItemType itm = dashAtlas.GetAtlasItem(px, finalPointY - 1);
                fps.SetActive(itm != ItemType.Null);

                fps.transform.localPosition = itm == ItemType.Pipe ? new Vector3(fps.transform.localPosition.x, -0.4f) : new Vector3(fps.transform.localPosition.x, 0f);
            }
            else
            {
                fps.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Returns null for any type Awake did not register.
    /// </summary>
    public LevelItem GetLevelItemPrefab(ItemType type)
    {
        LevelItem result = null;
        if (itemPrefabs.TryGetValue(type, out result))
        {
            return result;
        }

        return null;
    }

    /// <summary>
    /// Finds the first panel slot whose prefab has the given type; a slot without a prefab matches
    /// Null. cat and index are left as passed in when nothing matches.
    /// </summary>
    public bool GetCategoryAndIndex(ItemType type, ref int cat, ref int index)
    {
        for (int i = 0; i < panelGroups.Length; i++)
        {
            GroupItem[] items = panelGroups[i].items;
            for (int j = 0; j < items.Length; j++)
            {
                if (items[j].ElemPrefab)
                {
                    LevelItem li = items[j].ElemPrefab.GetComponent<LevelItem>();
                    if (li && li.Type == type)
                    {
                        cat = i;
                        index = j;
                        return true;
                    }
                }
                else if (type == ItemType.Null)
                {
                    cat = i;
                    index = j;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Only Top and Bottom are handled; other directions return null. It looks at items whose
    /// columns cover x and picks the smallest row distance above or below y, where an item at row y
    /// counts as distance 0 for both. On ties the first item found is kept, since only a strictly
    /// smaller distance replaces it.
    /// </summary>
    public LevelItem GetNearestItem(int x, int y, Neighbor direction)
    {
        // Collects every item under this transform on each call, so the cost grows with the level
        // size.
        LevelItem[] items = GetComponentsInChildren<LevelItem>();
        int distance = int.MaxValue;
        LevelItem result = null;
        foreach (LevelItem item in items)
        {
            if (item.Type == ItemType.ChildItem)
                continue;
            if ((direction == Neighbor.Top) || (direction == Neighbor.Bottom))
            {
                if ((item.PosX <= x) && ((item.PosX + item.Width) > x))
                {
                    int d = item.PosY - y;
                    if ((direction == Neighbor.Top) && (d >= 0))
                    {
                        if (distance > d)
                        {
                            distance = d;
                            result = item;
                        }
                    }
                    else if ((direction == Neighbor.Bottom) && (d <= 0))
                    {
                        d = -d;
                        if (distance > d)
                        {
                            distance = d;
                            result = item;
                        }
                    }
                }
            }

        }
        return result;
    }

    /// <summary>
    /// Returns the first hit in hierarchy order: a checkpoint by its visual area, a normal item by
    /// its area, or a child item itself by its visual area when includeChildren is true.
    /// </summary>
    public LevelItem GetItem(int x, int y, bool includeChildren = true)
    {
        LevelItem[] items = GetComponentsInChildren<LevelItem>();
        foreach (LevelItem item in items)
        {
            if (item.Type == ItemType.Checkpoint && ((CheckPoint)item).IsVisualOverlap(x, y))
            {
                return item;
            }
            if (item.Type != ItemType.ChildItem && item.IsOverLap(x, y))
            {
                return item;
            }
            if (item.Type == ItemType.ChildItem && includeChildren && ((LevelItemChild)item).IsVisualOverlap(x, y))
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// The array is allocated for all items and trimmed to the hits. A child whose visual area
    /// overlaps reports its parent, unless the parent's own area also overlaps.
    /// </summary>
    public LevelItem[] GetItems(int x, int y, int w, int h)
    {
        LevelItem[] items = GetComponentsInChildren<LevelItem>();
        LevelItem[] result = new LevelItem[items.Length];
        int resultCount = 0;
        foreach (LevelItem item in items)
        {
            if (item.Type == ItemType.Checkpoint && ((CheckPoint)item).IsVisualOverlap(x, y, w, h))
            {
                result[resultCount] = item;
                ++resultCount;
            }
            else
            {
                if (item.Type != ItemType.ChildItem && item.IsOverLap(x, y, w, h))
                {
                    result[resultCount] = item;
                    ++resultCount;
                    continue;
                }
                if (item.Type == ItemType.ChildItem)
                {
                    LevelItemChild child = (LevelItemChild)item;
                    if (child.IsVisualOverlap(x, y, w, h) && !child.Parent.IsOverLap(x, y, w, h))
                    {
                        result[resultCount] = child.Parent;
                        ++resultCount;
                    }
                }
            }
        }
        Array.Resize(ref result, resultCount);

        return result;
    }

    public void GetItems<T>(List<T> result) where T : LevelItem
    {
        GetComponentsInChildren(result);
    }

    /// <summary>
    /// A changed level loses its validated flag and stars before the write. The analytics event is
    /// sent only when no file exists yet for the level. The layout is the version, music and color
    /// as ints, width and height as shorts, the linked position count as an int and the final point
    /// as two shorts: 24 bytes in total, which LoadLevel's newest branch reads after the version.
    /// Cell bytes and then the linked positions follow.
    /// </summary>
    public void SaveLevel()
    {        
        if (ChangedSinceLastBackup)
        {
            ProtectedPlayerPrefs.SetBool(LevelManager.Instance.ActualLevel.levelName + "_Validated", false);
            ProtectedPlayerPrefs.SetInt(LevelManager.Instance.ActualLevel.levelName + "_stars", 0);
            Profile.Instance.Save();
        }

        string filePath = LevelPath + actualLevelData.levelName + ".bytes";
        if (!File.Exists(filePath))
        {
            RenvevoUtil.GetInstance().LogEventNewOwnLevel(OwnLevelPanelController.Instance.levelAmount + 1);
        }
        Stream writeFile = new FileStream(filePath, FileMode.Create, FileAccess.Write);
        GZipStream gz = new GZipStream(writeFile, CompressionMode.Compress);
        // BitConverter uses the machine's byte order, and LoadLevel reads the values back the same
        // way.
        gz.Write(BitConverter.GetBytes((int)LevelDataVersion.Latest), 0, 4);
        gz.Write(BitConverter.GetBytes(actualLevelData.music), 0, 4);
        gz.Write(BitConverter.GetBytes(actualLevelData.color), 0, 4);
        gz.Write(BitConverter.GetBytes((short)width), 0, 2);
        gz.Write(BitConverter.GetBytes((short)height), 0, 2);
        gz.Write(BitConverter.GetBytes(dashAtlas.LinkedAtlasPositionCount), 0, 4);
        gz.Write(BitConverter.GetBytes((short)finalPointX), 0, 2);
        gz.Write(BitConverter.GetBytes((short)finalPointY), 0, 2);        
        byte[] atlasData = dashAtlas.AtlasToByteArray();
        gz.Write(atlasData, 0, atlasData.Length);
        if (dashAtlas.LinkedAtlasPositionCount > 0)
        {
            byte[] linkedPositionData = dashAtlas.LinkedPositionsToByteArray();
            gz.Write(linkedPositionData, 0, linkedPositionData.Length);
        }
        // Closing the gzip stream first writes out the remaining compressed data before the file
        // is closed.
        gz.Close();
        writeFile.Close();
        changedSinceLastBackup = false;

        Debug.LogError("====>>Save:" + filePath);
    }

    /// <summary>
    /// Built-in levels come from a TextAsset under Levels in Resources, and custom ones from a
    /// .bytes file in the persistent data path. The first int selects the header layout, then width
    /// * height cell bytes and any linked positions follow. When no data is found, a default empty
    /// 32 by 8 grid is built instead.
    /// </summary>
    public void LoadLevel(string levelName, bool customlevel = false)
    {
        byte[] data = null;
        if (!customlevel)
        {
            TextAsset ta = Resources.Load<TextAsset>("Levels/" + levelName);
            data = ta ? ta.bytes : null;
        }
        else
        {
            string filePath = Application.persistentDataPath + "/" + levelName + ".bytes";
            data = File.Exists(filePath) ? File.ReadAllBytes(filePath) : null;
        }
        if (data != null)
        {
            GZipStream gz = new GZipStream(new MemoryStream(data), CompressionMode.Decompress);
            byte[] buffer = new byte[4];
            gz.Read(buffer, 0, buffer.Length);
            int linkedAtlasCount = 0;
            int fileVersionInt = BitConverter.ToInt32(buffer, 0);
            // Any first int below V1 is taken as an unversioned file, in which that int is already
            // the width.
            LevelDataVersion fileVersion = fileVersionInt >= (int)LevelDataVersion.V1 ? (LevelDataVersion)fileVersionInt : LevelDataVersion.Unversioned;

            if (fileVersion < LevelDataVersion.V1)
            {
                // Unversioned header: height, linked count and both final point coordinates, all
                // as ints.
                buffer = new byte[16];
                gz.Read(buffer, 0, buffer.Length);
                width = fileVersionInt;
                height = BitConverter.ToInt32(buffer, 0);
                linkedAtlasCount = BitConverter.ToInt32(buffer, 4);
                finalPointX = BitConverter.ToInt32(buffer, 8);
                finalPointY = BitConverter.ToInt32(buffer, 12);
            }
            else if (fileVersion < LevelDataVersion.V4)
            {
                buffer = new byte[16];
                gz.Read(buffer, 0, buffer.Length);
                int idx = 0;
                actualLevelData.music = BitConverter.ToInt32(buffer, idx);
                idx += 4;
                width = BitConverter.ToInt16(buffer, idx);
                idx += 2;
                height = BitConverter.ToInt16(buffer, idx);
                idx += 2;
                linkedAtlasCount = BitConverter.ToInt32(buffer, idx);
                idx += 4;
                finalPointX = BitConverter.ToInt16(buffer, idx);
                idx += 2;
                finalPointY = BitConverter.ToInt16(buffer, idx);
            }
            else
            {
                buffer = new byte[20];
                gz.Read(buffer, 0, buffer.Length);
                int idx = 0;
                actualLevelData.music = BitConverter.ToInt32(buffer, idx);
                idx += 4;
                actualLevelData.color = BitConverter.ToInt32(buffer, idx);
                idx += 4;
                width = BitConverter.ToInt16(buffer, idx);
                idx += 2;
                height = BitConverter.ToInt16(buffer, idx);
                idx += 2;
                linkedAtlasCount = BitConverter.ToInt32(buffer, idx);
                idx += 4;
                finalPointX = BitConverter.ToInt16(buffer, idx);
                idx += 2;
                finalPointY = BitConverter.ToInt16(buffer, idx);
            }

            if (finalPoint)
                finalPoint.position = new Vector3(finalPointX * GRID_SIZE, finalPointY * GRID_SIZE);
            // Runs after width and height are read, so the new empty atlas has the file's size
            // before its cells are filled.
            CreateCanvasMap(true);
            // One byte per cell.
            buffer = new byte[width * height];
            gz.Read(buffer, 0, buffer.Length);

            // From V3 the cells are read in XY order, and earlier files in YX order.
            if (fileVersion >= LevelDataVersion.V3)
            {
                dashAtlas.AtlasFromByteArrayXY(buffer);
            }
            else
            {
                dashAtlas.AtlasFromByteArrayYX(buffer);
            }
            if (linkedAtlasCount > 0)
            {
                // From V2 each linked entry takes 8 bytes read as ints; older files use 16 bytes
                // read as longs.
                if (fileVersion >= LevelDataVersion.V2)
                {
                    int size = 8;
                    buffer = new byte[linkedAtlasCount * size];
                    gz.Read(buffer, 0, buffer.Length);
                    dashAtlas.LinkedPositionsfromByteArray<int>(buffer, linkedAtlasCount);
                }
                else
                {
                    int size = 16;
                    buffer = new byte[linkedAtlasCount * size];
                    gz.Read(buffer, 0, buffer.Length);
                    dashAtlas.LinkedPositionsfromByteArray<long>(buffer, linkedAtlasCount);
                }
            }
            gz.Close();

            UpdateItemsFromAtlas();
        }
        else
        {
            // The same defaults as the field initializers; column 22 is 32 - 10.
            width = 32;
            height = 8;
            finalPointX = 22;
            finalPointY = 0;

            CreateCanvasMap(true);

            if (finalPoint)
                finalPoint.position = new Vector3(finalPointX * GRID_SIZE, finalPointY * GRID_SIZE);

            UpdateItemsFromAtlas();
        }
        if (OnLevelLoaded != null)
            OnLevelLoaded.Invoke();

        // Cleared last, because the UpdateItemsFromAtlas call during the load has just set it.
        changedSinceLastBackup = false;
    }

    /// <summary>
    /// Walks only direct children of this transform. Every item gets ResetLevelItem, and then a
    /// type-specific reset. Platforms are deactivated, and checkpoints are also deactivated unless
    /// onlyPlatforms is true. For a child without a LevelItem the casts give null, so only the null
    /// checks run.
    /// </summary>
    public void RestartLevel(bool onlyPlatforms = false)
    {
        int count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            LevelItem item = transform.GetChild(i).GetComponent<LevelItem>();
            if (item != null)
            {
                item.ResetLevelItem();
            }
            if (item as LevelItemPlatform != null)
            {
                (item as LevelItemPlatform).SetActive(false);
            }
            if (item as ScaleUpPlatform != null)
            {
                (item as ScaleUpPlatform).ResetItem();
            }
            if (item as SpikeBlobEater != null)
            {
                (item as SpikeBlobEater).ResetItem();
            }
            if (item as GlassPlatform != null)
            {
                (item as GlassPlatform).Restart();
            }
            if (item as Coin != null)
            {
                (item as Coin).ResetItem();
            }
            if (item as Vial != null)
            {
                (item as Vial).ResetItem();
            }
            if (item as Blueprint != null)
            {
                (item as Blueprint).ResetItem();
            }
            if (item as RecipeSnippet != null)
            {
                (item as RecipeSnippet).ResetItem();
            }
            if (item as GamePlayModifierPickUp != null)
            {
                (item as GamePlayModifierPickUp).ResetItem();
            }
            if (!onlyPlatforms)
            {
                if (item as CheckPoint != null)
                {
                    (item as CheckPoint).SetActive(false);
                }
            }
        }
    }

    private void OnValidate()
    {
        // Keeps the inspector values inside what the short fields can hold and above the minimum
        // grid size.
        maxWidth = (short)Mathf.Clamp(maxWidth, 32, 32767);
        maxHeight = (short)Mathf.Clamp(maxHeight, 8, 32767);
    }

    void Awake()
    {
        // Reserves room for many child items, since every piece is a child of this transform.
        transform.hierarchyCapacity = 65536;

        // Runs before Start, so the table is ready when Start loads and builds the level.
        foreach (ElemGroup elemGroup in panelGroups)
        {
            foreach (GroupItem item in elemGroup.items)
            {
                if (item.ElemPrefab)
                {
                    if (!itemPrefabs.ContainsKey(item.ElemPrefab.Type))
                        itemPrefabs.Add(item.ElemPrefab.Type, item.ElemPrefab);
                }
            }
        }
    }

    // Use this for initialization
    public void Start()
    {
        // Each message sets the back panel; those with ActualLevel or EditorMode also set the
        // level fields. LevelNumber and WorldIndex default to -1 when absent, and the casts expect
        // boxed int and bool values. A message without these keys is forwarded to the next scene.
        // With no messages at all the scene opens in edit mode.
        List<Hashtable> hts = Messenger.Instance.ReceiveMessage("Level");
        if (hts.Count > 0)
        {
            foreach (Hashtable ht in hts)
            {
                if (ht.ContainsKey("FromPanel"))
                {
                    actualLevelData.backPanel = ht["FromPanel"].ToString();
                }
                else
                {
                    actualLevelData.backPanel = "LevelSelectorPanel";
                }
                if (ht.ContainsKey("ActualLevel") || ht.ContainsKey("EditorMode"))
                {
                    if (ht.ContainsKey("ActualLevel"))
                        actualLevelData.levelName = ht["ActualLevel"].ToString();
                    if (ht.ContainsKey("LevelNumber"))
                    {
                        actualLevelData.levelNumber = (int)ht["LevelNumber"];
                    }
                    else
                    {
                        actualLevelData.levelNumber = -1;
                    }
                    if (ht.ContainsKey("WorldIndex"))
                    {
                        actualLevelData.worldIndex = (int)ht["WorldIndex"];
                    }
                    else
                    {
                        actualLevelData.worldIndex = -1;
                    }
                    if (ht.ContainsKey("Author"))
                        actualLevelData.author = ht["Author"].ToString();
                    if (ht.ContainsKey("EditorMode"))
                        GameStateController.Instance.SceneMode = (bool)ht["EditorMode"] ? SceneMode.Edit : SceneMode.Play;
                }
                else
                {
                    Messenger.Instance.SendMessageToNextScene(ht);
                }
            }
        }
        else
        {
            GameStateController.Instance.SceneMode = SceneMode.Edit;
        }

        // A negative level number, including the -1 default, loads a custom level from the
        // persistent data path.
        LoadLevel(actualLevelData.levelName, actualLevelData.levelNumber < 0);

        // For world levels the config's default color replaces the color read from the file; the
        // config is asked for levelNumber + 1.
        if (actualLevelData.worldIndex > -1)
        {
            string lwTex = ""; int paralax = 0, defaultColor = 0;
            ConfigDatabase.Instance.GetLevelData(Instance.ActualLevel.levelNumber + 1, actualLevelData.worldIndex, ref lwTex, ref paralax, ref defaultColor);
            actualLevelData.color = defaultColor;
        }

        // The record marker is hidden once the level has any stars saved.
        if (ProtectedPlayerPrefs.GetInt(actualLevelData.levelName + "_stars", 0) > 0)
        {
            recordPoint.gameObject.SetActive(false);
        }
    }
}

/*
 * Lists saved level patterns from disk as preview tiles in a panel, with a text filter and a
 * delete confirmation. Setup removes the existing entries and loads every atlas file in the
 * patterns folder. It renders a preview texture for each one, sorts the entries by name, and
 * reapplies the current filter. InsertPattern adds a single entry the same way without rescanning
 * the folder. Previews are pixel images shaped to the prefab's aspect ratio, with one colour per
 * tile category taken from the serialized colours. Awake must run before any preview is built,
 * because it records that aspect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using Unity.Collections;

public class PatternPanel : MonoBehaviour
{
    /// <summary>
    /// Only files with this extension in the patterns folder are listed by Setup and removed by
    /// Delete.
    /// </summary>
    public const string FILE_EXTENSION = ".dashatlas";

    [Header("Pattern Colors")]
    [SerializeField] Color32 _background = new Color32(0x80, 0x80, 0x80, 0xFF);
    [SerializeField] Color32 _ground = new Color32(0x00, 0x00, 0x00, 0xFF);
    [SerializeField] Color32 _pipe = new Color32(0x40, 0x40, 0x40, 0xFF);
    [SerializeField] Color32 _jelly = new Color32(0xB8, 0x31, 0xC4, 0xFF);
    [SerializeField] Color32 _notTouchable = new Color32(0xFF, 0x00, 0x00, 0xFF);
    [SerializeField] Color32 _touchable = new Color32(0x00, 0xFF, 0x00, 0xFF);
    [SerializeField] Color32 _touchableGlass = new Color32(0x00, 0xE0, 0xC0, 0xFF);

    [SerializeField] LevelPattern levelPattern;
    [SerializeField] Transform contentHolder;
    [SerializeField] UnityEngine.UI.InputField filterInput;

    /// <summary>
    /// Built lazily on the first CreatePreviewTexture call. Because it is built once, later edits
    /// to the serialized colours do not change it.
    /// </summary>
    Colors colors;

    /// <summary>
    /// Size of the pattern prefab's rect, recorded in Awake; size.x / size.y is the aspect used for
    /// every preview.
    /// </summary>
    Vector2 size;

    public static string PatternPath
    {
        get
        {
            string path = UnityEngine.Application.persistentDataPath + "/Patterns";

            // Creates the folder on any access where it is missing, so callers can list or write
            // files without checking first.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }
    }

    //Prefetch colors to avoid allocations on each texture generation
    public class Colors
    {
        public Color565 background;
        public Color565 ground;
        public Color565 pipe;
        public Color565 jelly;
        public Color565 notTouchable;
        public Color565 touchable;
        public Color565 touchableGlass;
    }

    /// <summary>
    /// Shown with the Select tool, whose clipboard stamps a picked pattern; each opening lists the
    /// saved patterns anew.
    /// </summary>
    public void OpenPanel(LevelCanvasState state)
    {
        gameObject.SetActive(state == LevelCanvasState.Select);
        if (state == LevelCanvasState.Select)
        {
            Setup();
        }
    }

    private void Awake()
    {
        // Refilters the list on every change of the input text.
        filterInput.onValueChanged.AddListener((string name) => {
            Filter(name);
        });

        size = levelPattern.GetComponent<RectTransform>().sizeDelta;
    }

    private void CreatePattern(LevelPattern prefab, DashAtlas atlas, string name, Texture2D texture)
    {
        LevelPattern pattern = LevelPattern.Create(levelPattern, atlas, name, texture, contentHolder);
        pattern.DeleteButton.onClick.AddListener(() => {
            // Deleting only happens inside the callback passed to the confirmation popup.
            LevelCanvas.Instance.MessagePopup.Open(LocalizationManager.Instance.GetString("ID_DELETE_CONFIRM"), () => {
                Delete(pattern);
            }, null);
        });
    }

    private void Setup()
    {
        List<LevelPattern> currentPatterns = new List<LevelPattern>();
        // Includes inactive children, so entries hidden by the filter are removed too.
        contentHolder.GetComponentsInChildren<LevelPattern>(true, currentPatterns);
        foreach (LevelPattern pattern in currentPatterns)
        {
            Destroy(pattern.gameObject);
        }

        string PATH = PatternPath;
        string[] files = Directory.GetFiles(PATH, "*" + FILE_EXTENSION, SearchOption.TopDirectoryOnly);

        // Adding one skips the separator after the folder. For example, if PATH has 14 characters
        // and the file is PATH + "/ramp.dashatlas", pathLength is 15, the last dot is at 19, and
        // the name is "ramp".
        int pathLength = PATH.Length + 1;
        foreach (var file in files)
        {
            DashAtlas atlas = DashAtlas.Load(file);
            // Files that fail to load as an atlas are skipped and get no entry.
            if (atlas != null)
            {
                int nameDotIndex = file.LastIndexOf(".");
                int nameLength = nameDotIndex - pathLength;
                string name = file.Substring(pathLength, nameLength);

                Texture2D texture = CreatePreviewTexture(atlas, size.x / size.y);
                CreatePattern(levelPattern, atlas, name, texture);
            }
        }

        //Sort patterns in panel
        {
            currentPatterns.Clear();
            // Gathers every LevelPattern under the panel, including inactive ones, and gives
            // sibling index i to the i-th name in sorted order.
            GetComponentsInChildren(true, currentPatterns);
            currentPatterns.Sort((LevelPattern a, LevelPattern b) => { return a.name.CompareTo(b.name); });
            for (int i = 0; i < currentPatterns.Count; i++)
                currentPatterns[i].transform.SetSiblingIndex(i);
        }

        // Reapplies the current filter text, so entries that were just created follow it.
        Filter(filterInput.text);
    }

    private void Delete(LevelPattern pattern)
    {
        if (pattern)
        {
            // The file path is rebuilt from the object's name. If no such file exists, nothing is
            // deleted and the entry stays in the list.
            string path = PatternPath + "/" + pattern.name + FILE_EXTENSION;
            if (File.Exists(path))
            {
                File.Delete(path);
                Destroy(pattern.gameObject);
            }
        }
    }

    public void InsertPattern(DashAtlas atlas, string name)
    {
        // Adds one entry without rescanning the folder. The name given here is the one shown and
        // sorted on.
        Texture2D texture = CreatePreviewTexture(atlas, size.x / size.y);
        CreatePattern(levelPattern, atlas, name, texture);

        //Sort patterns in panel
        List<LevelPattern> currentPatterns = new List<LevelPattern>();
        GetComponentsInChildren(true, currentPatterns);
        currentPatterns.Sort((LevelPattern a, LevelPattern b) => { return a.name.CompareTo(b.name); });
        for (int i = 0; i < currentPatterns.Count; i++)
            currentPatterns[i].transform.SetSiblingIndex(i);
    }

    private void Filter(string name)
    {
        // Matching ignores case. A child is shown only if its name contains every space-separated
        // word; for example, "red spike" keeps names containing both "red" and "spike".
        name = name.ToLower();

        Transform content = contentHolder;
        int count = content.childCount;

        if (name.Length > 0)
        {
            // Consecutive spaces produce empty words, which every name contains, so they filter
            // nothing out.
            string[] filters = name.Split(' ');

            for (int i = 0; i < count; i++)
            {
                GameObject obj = content.GetChild(i).gameObject;
                bool valid = true;
                string objName = obj.name.ToLower();
                foreach (var filter in filters)
                {
                    if (objName.Contains(filter) == false)
                    {
                        valid = false;
                        break;
                    }
                }
                obj.SetActive(valid);
            }
        }
        else
        {
            // An empty filter shows every entry again.
            for (int i = 0; i < count; i++)
            {
                content.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

    public Texture2D CreatePreviewTexture(DashAtlas atlas, float aspect)
    {
        // Converting the colours once here avoids repeating the conversion for each preview.
        if(colors == null)
        {
            colors = new Colors();
            colors.background = _background;
            colors.ground = _ground;
            colors.pipe = _pipe;
            colors.jelly = _jelly;
            colors.notTouchable = _notTouchable;
            colors.touchable = _touchable;
            colors.touchableGlass = _touchableGlass;
        }

        int x, y, w, h;

        // The longer atlas side is kept, the other is derived from aspect, and the window is
        // centred on the atlas. For example, a 100x40 atlas with aspect 2 gives w 100, h 50, x 0,
        // y 20 - 25 = -5, so the five rows outside the atlas become background. With aspect 4, h
        // is 25 and y is 8, which crops the atlas instead.
        if (atlas.Width > atlas.Height)
        {
            w = atlas.Width;
            h = Mathf.CeilToInt(w / aspect);

            x = 0;
            y = (atlas.Height >> 1) - (h >> 1);
        }
        else
        {
            // Equal sides also land here. For example, a 40x100 atlas with aspect 2 gives h 100, w
            // 200, x 20 - 100 = -80, which pads both sides.
            h = atlas.Height;
            w = Mathf.CeilToInt(h * aspect);

            y = 0;
            x = (atlas.Width >> 1) - (w >> 1);
        }

        // RGB565 with no mipmaps matches the Color565 values written straight into the raw data
        // below.
        Texture2D texture = new Texture2D(w, h, TextureFormat.RGB565, false);
        // Writes go directly into the texture's memory; Apply further down uploads them.
        NativeArray<Color565> pixels = texture.GetRawTextureData<Color565>();

        int _y = y;
        for (int i = 0; i < h; i++)
        {
            int _x = x;

            for (int j = 0; j < w; j++)
            {
                // Texture row i samples atlas row y + i and column x + j. Coordinates outside the
                // atlas resolve to the background colour.
                pixels[j + i * w] = GetTexurePixelColor(ref atlas, _x, _y);

                _x++;
            }

            _y++;
        }

        // Point filtering keeps each tile a sharp block when the preview is scaled up, and
        // clamping stops edge pixels from wrapping around.
        texture.filterMode = FilterMode.Point;
        texture.wrapMode = TextureWrapMode.Clamp;

        texture.Apply();

        return texture;
    }

    /// <summary>
    /// Maps one atlas cell to a preview colour. Spikes and platforms show their hazard or landing
    /// colour only when the neighbour on the side they face is Null; otherwise they are drawn as
    /// ground.
    /// </summary>
    Color565 GetTexurePixelColor(ref DashAtlas atlas, int x, int y)
    {
        if (x < 0 || x >= atlas.Width || y < 0 || y >= atlas.Height)
        {
            return colors.background;
        }

        ItemType item = atlas[x, y];

        if (item == ItemType.Null)
        {
            return colors.background;
        }
        else if (item == ItemType.Ground)
        {
            return colors.ground;
        }
        else if (item == ItemType.GroundWithTopSpikes)
        {
            if (atlas.GetAtlasNeighbors(x, y).top == ItemType.Null)
            {
                return colors.notTouchable;
            }
            else
            {
                return colors.ground;
            }
        }
        else if (item == ItemType.GroundWithBottomSpikes)
        {
            if (atlas.GetAtlasNeighbors(x, y).bottom == ItemType.Null)
            {
                return colors.notTouchable;
            }
            else
            {
                return colors.ground;
            }
        }
        else if (item == ItemType.GroundWithBoothSpikes)
        {
            var neighbors = atlas.GetAtlasNeighbors(x, y);

            // Spikes on both sides count as a hazard if either the top or the bottom neighbour is
            // empty.
            if (neighbors.bottom == ItemType.Null || neighbors.top == ItemType.Null)
            {
                return colors.notTouchable;
            }
            else
            {
                return colors.ground;
            }
        }
        else if (item == ItemType.Pipe)
        {
            return colors.pipe;
        }
        else if (item == ItemType.Jelly)
        {
            return colors.jelly;
        }
        else if (item == ItemType.Platform || item == ItemType.PlatformMoveUp)
        {
            if (atlas.GetAtlasNeighbors(x, y).top == ItemType.Null)
            {
                return colors.touchable;
            }
            else
            {
                return colors.ground;
            }
        }
        else if (item == ItemType.PlatformInverse || item == ItemType.PlatformMoveUpInverse)
        {
            if (atlas.GetAtlasNeighbors(x, y).bottom == ItemType.Null)
            {
                return colors.touchable;
            }
            else
            {
                return colors.ground;
            }
        }
        else if (item == ItemType.Spike)
        {
            if (atlas.GetAtlasNeighbors(x, y).top == ItemType.Null)
            {
                return colors.notTouchable;
            }
            else
            {
                return colors.ground;
            }
        }
        else if (item == ItemType.SpikeInverse)
        {
            if (atlas.GetAtlasNeighbors(x, y).bottom == ItemType.Null)
            {
                return colors.notTouchable;
            }
            else
            {
                return colors.ground;
            }
        }
        else if (item == ItemType.SpikeFloating || item == ItemType.SpikeFloatingInverse ||
            item == ItemType.CircuralSaw || item == ItemType.CircuralSawBig)
        {
            return colors.notTouchable;
        }
        else if (item == ItemType.GlassPlatform || item == ItemType.GlassPlatformInverse)
        {
            return colors.touchableGlass;
        }
        else if (item >= ItemType.PickupAntiGravity)
        {
            return colors.background;
        }
        else
        {
            return colors.touchable;
        }
    }
}

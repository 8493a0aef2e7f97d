/*
 * Keeps a resizable grid of ItemType cells, read and written through the indexer, alongside a
 * dictionary of linked positions keyed by long. Resize builds a new array and copies over only the
 * corner that both sizes share, so cells gained by growing start at ItemType's default value.
 */
using UnityEngine;

public class Atlas {
    private ItemType[,] atlas;

    public System.Collections.Generic.Dictionary<long, AtlasPosition> LinkedPositions {
        get { return linkedPositions; }
        set { linkedPositions = value; }
    }

    public int Width {
        get { return atlas.GetLength(0); }
    }

    public int Height {
        get { return atlas.GetLength(1); }
    }

    public ItemType this[int x, int y] {
        get { return atlas[x, y]; }
        set { atlas[x, y] = value; }
    }

    System.Collections.Generic.Dictionary<long, AtlasPosition> linkedPositions = new System.Collections.Generic.Dictionary<long, AtlasPosition>();

    public Atlas(int width, int height) {
        atlas = new ItemType[width, height];

    }

    /// <summary>
    /// Example: going from 4x3 to 2x5 copies columns 0-1 of rows 0-2, and rows 3-4 keep the default
    /// value; linkedPositions is not touched.
    /// </summary>
    public void Resize(int width, int height) {
        ItemType[,] newAtlas = new ItemType[width, height];
        var oldWidth = this.atlas.GetLength(0);
        var oldHeight = this.atlas.GetLength(1);

        var minWidth = Mathf.Min(width, oldWidth);
        var minHeight = Mathf.Min(height, oldHeight);

        for (int i = 0; i < oldWidth; i++) {
            for (int j = 0; j < oldHeight; j++) {
                if (i < minWidth && j < minHeight) {
                    newAtlas[i, j] = this.atlas[i, j];
                }
            }
        }

        this.atlas = newAtlas;
    }

    private Atlas(ItemType[,] atlas) {
        this.atlas = atlas;
    }

    /// <summary>
    /// Only data typed from Ground through GroundBottomElectrick looks for a neighbour: an entry on
    /// the same y with the same height whose right edge x + width equals data.x, e.g. x=2, width=3
    /// for data.x=5. On a match it increments item.width and returns without adding data; any other
    /// case appends data.
    /// </summary>
    void OverlayCreationDatas(System.Collections.Generic.List<LevelManager.CreationData> list, LevelManager.CreationData data) {
        if(data.type >= ItemType.Ground && data.type <= ItemType.GroundBottomElectrick) {
            var lenght = list.Count;
            for (int i = 0; i < lenght; i++) {
                var item = list[i];
                if (item.y == data.y && item.height == data.height &&
                    item.x + item.width == data.x) {
                    item.width = item.width + 1;
                    return;
                }
            }
        }
        list.Add(data);
    }
}

/*
 * Builds a selectable group of level items from a clipboard's atlas and places it on the grid.
 * CreateItemGroup asks LevelManager to create the items, measures their bounding box in grid
 * cells, reparents them under a new GameObject, and attaches a selector marker to each item and to
 * its child. The group remembers its original corner, so dx and dy report how far SetPosition has
 * moved it since creation.
 */
using System.Collections.Generic;
using UnityEngine;

public class DashItemGroup : MonoBehaviour {
    private int origX, origY;
    private int x, y;
    public int width, height;
    public Clipboard clipboard;
    public List<LevelItem> items;

    /// <summary>
    /// Converts grid cells to world space, putting the group's pivot at the centre of cell (x, y)
    /// by adding half a grid step.
    /// </summary>
    public void SetPosition(int x, int y) {
        this.x = x;
        this.y = y;
        this.transform.position = new Vector3(x*LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, y*LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, 0);
    }

    public int X {
        get { return x; }
    }

    public int Y {
        get { return y; }
    }

    /// <summary>
    /// Both upper bounds are exclusive, as width and height count the group's cells.
    /// </summary>
    public virtual bool IsContains(int x, int y) {
        return (this.x <= x) && (this.x + width > x) && (this.y <= y) && ((this.y + height) > y);
    }

    public int dx {
        get { return this.x - origX; }
    }

    public int dy {
        get { return this.y - origY; }
    }

    /// <summary>
    /// Returns null when the clipboard atlas produced no items. Bounds example: items at x=2 with
    /// width 3 and x=4 with width 2 give minx=2, maxx=6, width=4.
    /// </summary>
    public static DashItemGroup CreateItemGroup(Clipboard clipboard, ItemSelector itemSelector) {
        List<LevelItem> createdItems = LevelManager.Instance.CreateItems(clipboard.atlas, LevelManager.Instance.transform);
        if (createdItems.Count > 0) {
            DashItemGroup dig = new GameObject("DashItemGroup").AddComponent<DashItemGroup>();
            int minx = createdItems[0].PosX;
            int maxx = minx + createdItems[0].Width;
            int miny = createdItems[0].PosY;
            int maxy = miny + createdItems[0].Height;
            for (int i = 1, cnt = createdItems.Count; i < cnt; i++) {
                LevelItem li = createdItems[i];
                if (li.PosX < minx) {
                    minx = li.PosX;
                }
                if (li.PosX + li.Width > maxx) {
                    maxx = li.PosX + li.Width;
                }

                if (li.PosY < miny) {
                    miny = li.PosY;
                }
                if (li.PosY + li.Height > maxy) {
                    maxy = li.PosY + li.Height;
                }
            }

            dig.origX = minx; // глобальные координаты, учитывающие область
            dig.origY = miny;
            dig.width = maxx - minx;
            dig.height = maxy - miny;
            dig.items = createdItems;
            dig.clipboard = clipboard;
            dig.transform.position = new Vector3(minx*LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, miny*LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, 0);
            foreach (var li in createdItems) {
                // With worldPositionStays set to true, each item keeps its world placement while
                // the group becomes its parent, so moving the group later moves every item.
                li.transform.SetParent(dig.transform, true);
                GameObject selectedObject = Instantiate(itemSelector, li.transform).gameObject;
                
                var liscale = li.transform.lossyScale;
                var selscale = selectedObject.transform.localScale;
                // Dividing by the item's lossyScale cancels the inherited scaling, so the selector
                // keeps its prefab size in world space; e.g. an item scaled 2x gets a selector
                // localScale of 0.5 for a prefab scale of 1.
                selectedObject.transform.localScale = new Vector3(selscale.x/liscale.x, selscale.y/liscale.y, selscale.z/liscale.z);

                if (li.Child != null) {
                    GameObject selectedChildObject = Instantiate(itemSelector, li.Child.transform).gameObject;
                    
                    liscale = li.Child.transform.lossyScale;
                    selscale = selectedChildObject.transform.localScale;
                    selectedChildObject.transform.localScale = new Vector3(selscale.x/liscale.x, selscale.y/liscale.y, selscale.z/liscale.z);
                }
            }
            // The final position is the bounding-box corner shifted by the clipboard's x and y,
            // while origX/origY stay at the unshifted corner, so dx and dy start out equal to the
            // clipboard offset.
            dig.SetPosition(minx + clipboard.x, miny + clipboard.y);
            return dig;
        }
        return null;
    }
}

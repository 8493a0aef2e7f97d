/*
 * Grid-placed level items are modelled here: each item keeps a cell position and a size in cells
 * on a DashAtlas, and it can carry a child item whose cell is stored in the atlas as a link keyed
 * by the parent's cell. Init does nothing unless the atlas, position or size differ from the last
 * call. Otherwise it stores the size and atlas, places the item and then initialises the child.
 * SetPosition clamps to the atlas bounds and moves the child link along with the parent. The
 * sprite subclass turns the cell size and position into renderer size and world position.
 */
using UnityEngine;

public abstract class LevelItem : MonoBehaviour {
    protected int width = 1;
    protected int height = 1;

    protected DashAtlas dashAtlas;
    protected int map_x, map_y;
    /// <summary>
    /// Stays false until the first Init finishes, so that first Init always runs whatever the
    /// arguments are; SetPosition also reads it on the child to decide whether a link already
    /// exists.
    /// </summary>
    bool initialised = false;

    [SerializeField]
    protected LevelItemChild child;

    public abstract ItemType Type { get; }
    public virtual int Width { get { return width; } }
    public virtual int Height { get { return height; } }
    public virtual int PosX { get { return map_x; } }
    public virtual int PosY { get { return map_y; } }
    public LevelItemChild Child { get { return child; } }
    /// <summary>
    /// Half-open bounds: with PosX 2 and Width 3, cells 2, 3 and 4 are inside but 5 is not.
    /// </summary>
    public virtual bool IsOverLap(int x, int y)
    {
        if(x>=PosX && x<PosX+Width && y >= PosY && y < PosY + Height)
        {
            return true;
        }
        return false;
    }
    protected bool IsNeedInitialise(DashAtlas atlas, int x, int y, int w, int h)
    {
        if(!initialised)
        {
            return true;
        }
        if (PosX != x || PosY != y || Width != w || Height != h || dashAtlas != atlas)
        {
            return true;
        }
        return false;
    }
    public virtual bool IsOverLap(int x, int y, int w, int h)
    {
        // Strict overlap, so rectangles that only share an edge do not count: an item at 0 with
        // width 2 against x 2 fails the test PosX + Width > x.
        return PosX < x + w && PosX + Width > x && PosY < y + h && PosY + Height > y;
    }
    public virtual void Init(DashAtlas atlas, int x, int y, int w = 1, int h = 1) {
        // Fields are written only after this check, so calling again with the same arguments
        // changes nothing.
        if (IsNeedInitialise(atlas, x, y, w, h))
        {
            width = w;
            height = h;
            dashAtlas = atlas;
            SetPosition(x, y);
            if (child)
            {
                // A link stored for this cell puts the child where it was before; without one the
                // child goes to the cell just right of the item.
                AtlasPosition ap = dashAtlas.GetLinkedAtlasPosition(x,y);
                if (ap != null)
                {
                    child.Init(this,atlas,ap.x,ap.y);
                }
                else
                {
                    child.Init(this, atlas, x+1, y);
                }
            }
            // Set last, so the child's Init and the SetPosition calls above still see the item as
            // uninitialised.
            initialised = true;
        }
    }

    public virtual void SetSize(int w, int h)
    {
        width = w;
        height = h;
    }

    public virtual void SetPosition(int x, int y)
    {
        // This needs dashAtlas to be set, which is why Init assigns it before calling SetPosition.
        x = Mathf.Clamp(x, 0, dashAtlas.Width - 1);
        y = Mathf.Clamp(y, 0, dashAtlas.Height - 1);
        // The link is still keyed by the old cell here, so it is moved to the new key before map_x
        // and map_y are overwritten.
        if (child && child.initialised)
        {
            AtlasPosition ap = dashAtlas.GetLinkedAtlasPosition(map_x, map_y);
            if (ap != null)
            {
                dashAtlas.DelLinkedAtlasPosition(map_x, map_y);
                dashAtlas.SetLinkedAtlasPosition(x, y, ap);
            }
        }
        map_x = x;
        map_y = y;
    }

    public virtual void ResetLevelItem() { 
    }
}

[RequireComponent(typeof(SpriteRenderer))]
public abstract class LevelItemSprite : LevelItem
{
    protected Vector2 spriteSize;
    protected SpriteRenderer renderer;
    [SerializeField]
    protected Vector3 posOffset = Vector3.zero;
    protected virtual void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        // The renderer size at wake-up is taken as the size of a one-cell item, and SetSize adds
        // whole cells to it.
        spriteSize = renderer.size;
    }
    public override void Init(DashAtlas atlas, int x, int y, int w, int h)
    {
        if (IsNeedInitialise(atlas, x, y, w, h))
        {
            // base.Init stores size, atlas and child; the renderer is then resized and the
            // transform placed again from the new size.
            base.Init(atlas,x,y,w,h);
            SetSize(w, h);
            SetPosition(x, y);
        }
    }

    public override void SetSize(int width, int height)
    {
        base.SetSize(width,height);
        // For width 3 the renderer gets 2 * gridSize on top of the single-cell sprite width.
        float w_size = (width - 1) * DashAtlas.gridSize;
        float h_size = (height - 1) * DashAtlas.gridSize;
        renderer.size = new Vector2(w_size + spriteSize.x, h_size + spriteSize.y);
    }

    public override void SetPosition(int x, int y)
    {
        base.SetPosition(x, y);
        Sprite sp = renderer.sprite;
        Rect rt = sp.rect;
        Vector2 pivot = sp.pivot;
        // The offset from the sprite's pivot to its rect centre, in world units.
        Vector2 diff = (rt.center - rt.min - pivot)/ sp.pixelsPerUnit;
        float pivotX = 0;
        if (!renderer.flipX)
        {
            // With a centred pivot, diff is zero and the lerp gives (width - 1) * gridSize / 2, so
            // a 3-wide item sits one gridSize right of its first cell's centre.
            pivotX = Mathf.Lerp(0, (width - 1) * DashAtlas.gridSize, pivot.x / rt.width) - diff.x;
        }
        else
        {
            pivotX = Mathf.Lerp(0, (width - 1) * DashAtlas.gridSize, pivot.x / rt.width) + diff.x;
        }
        float pivotY = 0;
        if (!renderer.flipY)
        {
            pivotY = Mathf.Lerp(0, (height - 1) * DashAtlas.gridSize, pivot.y / rt.height) - diff.y;
        }
        else
        {
            pivotY = Mathf.Lerp(0, (height - 1) * DashAtlas.gridSize, pivot.y / rt.height) + diff.y;
        }
        // x * gridSize + GRID_HALF_SIZE is the centre of the item's first cell, and posOffset is
        // an extra inspector shift.
        transform.position = new Vector3(pivotX + x * DashAtlas.gridSize + LevelManager.GRID_HALF_SIZE, pivotY + y * DashAtlas.gridSize + LevelManager.GRID_HALF_SIZE,0) + posOffset;
    }
}

/*
 * A one-cell item attached to a parent LevelItem, with a world-space visual box used for hit tests
 * and gizmos. The parent's Init calls Init(parent, ...), which sets the parent first and then runs
 * the ordinary Init. The child's SetPosition keeps it at or right of the parent's column and
 * writes its cell into the atlas link keyed by the parent's cell. This lets the parent place the
 * child again from the atlas later.
 */
using UnityEngine;

public class LevelItemChild : LevelItem
{
    [SerializeField]
    protected Vector2 visualSize;
    protected Vector2 visualOffset = Vector2.zero;
    protected LevelItem parent;

    public LevelItem Parent { get { return parent; } }

    public override ItemType Type
    {
        get
        {
            return ItemType.ChildItem;
        }
    }

    void OnValidate()
    {
        // Keeps the visual box at least one grid cell in each direction whenever inspector values
        // change.
        visualSize.x = Mathf.Max(DashAtlas.gridSize, visualSize.x);
        visualSize.y = Mathf.Max(DashAtlas.gridSize, visualSize.y);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position + new Vector3(visualOffset.x, visualOffset.y), new Vector3(visualSize.x, visualSize.y));
    }

    public virtual Vector2 VisualSize { get { return visualSize; } }

    public Vector2 VisualPosition { 
        get {
            Vector2 half_vs = visualSize * 0.5f;
            Vector2 pos = transform.position + new Vector3(visualOffset.x, visualOffset.y);
            // The bottom-left corner of the visual box, which is centred on the transform plus
            // visualOffset.
            return pos - half_vs;
        }
    }

    public bool IsVisualOverlap(int x, int y)
    {
        Vector2 half_vs = visualSize * 0.5f;
        Vector2 pos = transform.position + new Vector3(visualOffset.x, visualOffset.y);
        Vector2 min_vec = pos - half_vs;
        Vector2 max_vec = pos + half_vs;
        // The centre of cell (x, y) in world units, tested against the box with inclusive edges.
        Vector2 point = new Vector2(x * DashAtlas.gridSize + LevelManager.GRID_HALF_SIZE, y * DashAtlas.gridSize + LevelManager.GRID_HALF_SIZE);
        if (point.x >= min_vec.x && point.x <= max_vec.x && point.y >= min_vec.y && point.y <= max_vec.y)
        {
            return true;
        }
        return false;
    }

    public bool IsVisualOverlap(int x, int y, int w, int h)
    {
        Vector2 half_vs = visualSize * 0.5f;
        Vector2 pos = transform.position + new Vector3(visualOffset.x, visualOffset.y);
        Vector2 min_vec = pos - half_vs;
        Vector2 max_vec = pos + half_vs;
        Vector2 l_b = new Vector2(x * DashAtlas.gridSize, y * DashAtlas.gridSize);
        Vector2 r_t = new Vector2((x + w) * DashAtlas.gridSize, (y + h) * DashAtlas.gridSize);
        // The cell rectangle here has no half-cell offset, and touching edges do not count as
        // overlap.
        if(!(min_vec.x >= r_t.x || max_vec.x <= l_b.x || min_vec.y >= r_t.y || max_vec.y <= l_b.y))
        {
            return true;
        }
        return false;
    }

    public virtual void Init(LevelItem parent, DashAtlas atlas, int x, int y)
    {
        // The parent must be set before base.Init, because base.Init calls SetPosition, which
        // clamps against the parent and writes the link.
        this.parent = parent;
        base.Init(atlas, x, y);
    }
    /// <summary>
    /// Before any atlas is assigned the cell is taken as given, with no clamp and no link. The child
    /// is never placed left of its parent's column.
    /// </summary>
    public override void SetPosition(int x, int y)
    {
        if (dashAtlas != null)
        {
            // After this, base.SetPosition also clamps to the atlas bounds.
            x = parent != null ? Mathf.Max(parent.PosX, x) : x;
            base.SetPosition(x, y);
            if (parent)
            {
                AtlasPosition ap = dashAtlas.GetLinkedAtlasPosition(parent.PosX, parent.PosY);
                if (ap != null)
                {
                    // The existing link object is updated in place, so the entry under the
                    // parent's key now points at the new cell.
                    ap.x = map_x;
                    ap.y = map_y;
                }
                else
                {
                    dashAtlas.SetLinkedAtlasPosition(parent.PosX, parent.PosY, new AtlasPosition(map_x, map_y));
                }
            }
        }
        else
        {
            map_x = x;
            map_y = y;
        }
        // The child always sits at the centre of its cell, with no sprite pivot adjustment.
        transform.position = new Vector3(map_x * DashAtlas.gridSize + LevelManager.GRID_HALF_SIZE, map_y * DashAtlas.gridSize + LevelManager.GRID_HALF_SIZE);
    }

    
}

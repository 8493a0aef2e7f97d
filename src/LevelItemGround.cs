/*
 * A stretchable ground block on the sprite base, with a top border strip and a bottom border strip
 * that carry optional spike items. Each SetSize call reads the atlas to shape the borders: a top
 * strip goes over each contiguous run of columns whose cell above is not ground, and the bottom
 * strip spans the full width unless the block is on row 0. The block is also slightly widened when
 * a pipe touches its left or right side. Extra top strips are clones that are destroyed and
 * rebuilt on every resize.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class LevelItemGround : LevelItemSprite
{
    [SerializeField]
    SpriteRenderer top;
    [SerializeField]
    float topBorderSize;
    [SerializeField]
    Vector3 topOffset = new Vector3(0,1.2f,0);
    [SerializeField]
    Vector3 bottomOffset = new Vector3(0, -1.2f, 0);
    [SerializeField]
    ItemType type;
    Vector2 topSize;
    GroundSpikeItem topSpike;
    [SerializeField]
    SpriteRenderer bottom;
    [SerializeField]
    float bottomBorderSize;
    [SerializeField]
    bool bottomGridSize = false;
    Vector2 bottomSize;
    GroundSpikeItem bottomSpike;
    BoxCollider2D collider;
    Dictionary<int, int> ups = new Dictionary<int, int>();
    List<GameObject> clones = new List<GameObject>();

    void OnValidate()
    {
        // Clamps the inspector type into the range from Ground to GroundBottomElectrick.
        if (type > ItemType.GroundBottomElectrick)
        {
            type = ItemType.GroundBottomElectrick;
        }
        if (type < ItemType.Ground)
        {
            type = ItemType.Ground;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        collider = GetComponent<BoxCollider2D>();
        // Replaces the base value so that one cell is exactly gridSize square, whatever the
        // sprite's own size is.
        spriteSize = new Vector2(DashAtlas.gridSize, DashAtlas.gridSize);
        topSize = top.size;
        bottomSize = bottom.size;
        topSpike = top.GetComponentInChildren<GroundSpikeItem>();
        bottomSpike = bottom.GetComponentInChildren<GroundSpikeItem>();
    }

    public override void Init(DashAtlas atlas, int x, int y, int w, int h)
    {
        if (IsNeedInitialise(atlas, x, y, w, h))
        {
            base.Init(atlas,x,y,w,h);
        }
        else
        {
            // When position and size are unchanged, the borders are still rebuilt, because
            // neighbouring cells in the atlas may have changed.
            SetSize(w,h);
        }
    }

    bool pipemyneighbor;
    /// <summary>
    /// Scans the column just left and the column just right of the block, over its rows, for a Pipe
    /// cell; a column outside the atlas is skipped.
    /// </summary>
    bool IsPipeMyNeighbor()
    {
        bool hasPipe = false;
        int l_x = PosX - 1;
        int r_x = PosX + Width;
        int b_y = PosY;
        int t_y = b_y + Height;
        if (l_x >= 0)
        {
            for(int i = b_y; i < t_y; i++)
            {
                if (dashAtlas.GetAtlasItem(l_x, i) == ItemType.Pipe)
                {
                    hasPipe = true;
                    break;
                }
            }
        }
        if (!hasPipe && r_x < dashAtlas.Width)
        {
            for (int i = b_y; i < t_y; i++)
            {
                if (dashAtlas.GetAtlasItem(r_x, i) == ItemType.Pipe)
                {
                    hasPipe = true;
                    break;
                }
            }
        }
        return hasPipe;
    }

    public override void SetSize(int width, int height)
    {
        pipemyneighbor = IsPipeMyNeighbor();
        float increaseSize = pipemyneighbor ? 1.05f : 0;
        // The extra width is added only for base.SetSize and removed again right after, so
        // spriteSize still holds one cell.
        spriteSize.x += increaseSize;
        base.SetSize(width, height);
        // The collider uses the renderer size minus half a unit in height.
        collider.size = renderer.size - new Vector2(0, 0.5f);
        spriteSize.x -= increaseSize;
        foreach (var item in clones)
        {
            Destroy(item);
        }
        clones.Clear();
        ups.Clear();

        // A block that reaches the top row of the atlas has no cells above it, so no top strip is
        // shown.
        if (map_y + height >= dashAtlas.Height)
        {
            top.gameObject.SetActive(false);
        }
        else
        {
            for(int i = 0; i < width; i++)
            {
                ItemType t = dashAtlas.GetAtlasItem(map_x+i,map_y+height);
                // Only cells above that are not a ground type from Ground through
                // GroundWithBoothSpikes get a top strip.
                if (t < ItemType.Ground || t > ItemType.GroundWithBoothSpikes)
                {
                    bool iscreate = true;
                    var items = ups.GetEnumerator();
                    while (items.MoveNext())
                    {
                        // ups maps a run's start column to its length, and a column extends a run
                        // when start plus length equals it. For width 5 with open columns 0, 1 and
                        // 3, the result is {0:2, 3:1}.
                        if (items.Current.Key+items.Current.Value == i)
                        {
                            KeyValuePair<int, int> te = items.Current;
                            ups[te.Key] = te.Value + 1;
                            iscreate = false;
                            break;
                        }
                    }
                    if (iscreate)
                    {
                        ups.Add(i, 1);
                    }
                }
            }
            if (ups.Count > 0)
            {
                int _count = 0;
                float pivot = -width * 0.5f;
                var items = ups.GetEnumerator();
                while (items.MoveNext())
                {
                    var current = items.Current;
                    SpriteRenderer sp ;
                    GroundSpikeItem spike ;
                    // The first run reuses the original top renderer; each later run gets a clone
                    // under the same parent, kept in clones.
                    if (_count++ == 0)
                    {
                        sp = top;
                        spike = topSpike;
                    }
                    else
                    {
                        GameObject go = Instantiate(top.gameObject,top.transform.parent);
                        sp = go.GetComponent<SpriteRenderer>();
                        spike = go.GetComponentInChildren<GroundSpikeItem>();
                        clones.Add(go);
                    }
                    // Only the middle of the strip repeats per column, and the two borders are
                    // counted once.
                    sp.size = new Vector2((topSize.x - 2 * topBorderSize) * current.Value + 2 * topBorderSize + increaseSize, topSize.y);
                    // The run centre in cells, measured from the block centre: for width 5 and run
                    // {0:2}, -2.5 + 0 + 1 = -1.5.
                    float to_x = pivot + current.Key + current.Value * 0.5f;
                    sp.transform.localPosition = topOffset + new Vector3(to_x * DashAtlas.gridSize, (height - 1) * (DashAtlas.gridSize*0.5f), 0);
                    if (spike)
                    {
                        spike.SetWidth(current.Value);
                    }
                    sp.gameObject.SetActive(true);
                }
                
            }
            else
            {
                top.gameObject.SetActive(false);
            }
        }
        // A block on the bottom row shows no bottom strip.
        if (map_y == 0)
        {
            bottom.gameObject.SetActive(false);
        }
        else
        {
            // size
            bottom.size = new Vector2((bottomSize.x - 2 * bottomBorderSize) * width + 2 * bottomBorderSize + increaseSize, bottomSize.y);
            bottom.transform.localPosition = bottomOffset - new Vector3(0, (height - 1) * (DashAtlas.gridSize * 0.5f), 0);
            // trap
            if (bottomSpike)
            {
                bottomSpike.SetWidth(width);
            }
            bottom.gameObject.SetActive(true);
        }
    }

    public override ItemType Type { get { return type;  } }
}

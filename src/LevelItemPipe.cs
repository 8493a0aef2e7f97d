/*
 * One pipe cell that picks its sprite from which neighbouring atlas cells are also pipes, and
 * rebuilds its polygon collider from that sprite's physics shape. Init reads the neighbour mask
 * from the atlas and chooses the sprite before placing the item, because SetPosition uses the
 * sprite's rect and pivot. It then scales the transform so the sprite fills one grid cell.
 * Straight horizontal pieces may also get a random decoration child, driven by a counter shared by
 * all pipes.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer),typeof(PolygonCollider2D))]
public class LevelItemPipe : LevelItem {
    /// <summary>
    /// Static, so the count is shared by every pipe and rises on each horizontal update, not once
    /// per pipe.
    /// </summary>
    static int horizontalCount = 0;
    [SerializeField]
    Sprite _stanalone;
    [SerializeField]
    Sprite _leftEnd;
    [SerializeField]
    Sprite _rightEnd;
    [SerializeField]
    Sprite _topEnd;
    [SerializeField]
    Sprite _lowerEnd;
    [SerializeField]
    Sprite _horizontal;
    [SerializeField]
    Sprite _vertical;
    [SerializeField]
    Sprite _rightUp;
    [SerializeField]
    Sprite _leftUp;
    [SerializeField]
    Sprite _rightDown;
    [SerializeField]
    Sprite _leftDown;
    [SerializeField]
    Sprite _tBottom;
    [SerializeField]
    Sprite _tTop;
    [SerializeField]
    Sprite _tLeft;
    [SerializeField]
    Sprite _tRight;


    [SerializeField]
    [Space(10)]
    Sprite[] decorSprites;
    SpriteRenderer decor;

    Neighbor neighbor;
    SpriteRenderer active;
    PolygonCollider2D polygonCollider;  

    void Awake()
    {
        active = GetComponent<SpriteRenderer>();
        polygonCollider = GetComponent<PolygonCollider2D>();
    }

    public void UpdateByNeighbors()
    {
        // Kept so that the collider is rebuilt only when the sprite actually changes.
        Sprite previousSprite = active.sprite;
        // An end piece faces toward its single neighbour, so a neighbour on the right gives the
        // left-end sprite.
        if (neighbor == Neighbor.Right)
        {
            active.sprite = _leftEnd;
        }
        else if (neighbor == Neighbor.Left)
        {
            active.sprite = _rightEnd;
        }
        else if (neighbor == Neighbor.Top)
        {
            active.sprite = _lowerEnd;
        }
        else if (neighbor == Neighbor.Bottom)
        {
            active.sprite = _topEnd;
        }
        else if (neighbor == (Neighbor.Left | Neighbor.Right))
        {
            active.sprite = _horizontal;
        }
        else if (neighbor == (Neighbor.Top | Neighbor.Bottom))
        {
            active.sprite = _vertical;
        }
        else if (neighbor == (Neighbor.Left | Neighbor.Top))
        {
            active.sprite = _rightUp;
        }
        else if (neighbor == (Neighbor.Right | Neighbor.Top))
        {
            active.sprite = _leftUp;
        }
        else if (neighbor == (Neighbor.Left | Neighbor.Bottom))
        {
            active.sprite = _rightDown;
        }
        else if (neighbor == (Neighbor.Right | Neighbor.Bottom))
        {
            active.sprite = _leftDown;
        }
        else if (neighbor == (Neighbor.Left | Neighbor.Right | Neighbor.Bottom))
        {
            active.sprite = _tBottom;
        }
        else if (neighbor == (Neighbor.Left | Neighbor.Right | Neighbor.Top))
        {
            active.sprite = _tTop;
        }
        else if (neighbor == (Neighbor.Right | Neighbor.Top | Neighbor.Bottom))
        {
            active.sprite = _tRight;
        }
        else if (neighbor == (Neighbor.Left | Neighbor.Top | Neighbor.Bottom))
        {
            active.sprite = _tLeft;
        }
        else if (neighbor == (Neighbor.No) || neighbor == (Neighbor.Left | Neighbor.Right | Neighbor.Top | Neighbor.Bottom))
        {
            active.sprite = _stanalone;
        }
        if (neighbor == (Neighbor.Left | Neighbor.Right))
        {
            // Every fifth horizontal update shows a decoration; any other horizontal update
            // removes one that exists.
            if ((++horizontalCount)%5 ==0)
            {
                if (decor == null)
                {
                    GameObject go = new GameObject("Decor");
                    go.transform.SetParent(transform,false);
                    decor = go.AddComponent<SpriteRenderer>();
                    decor.sharedMaterial = active.sharedMaterial;
                    decor.drawMode = SpriteDrawMode.Simple;
                    decor.sortingOrder = 4;
                }
                // Random.Range with integer bounds excludes the upper bound, so any index of
                // decorSprites can be drawn.
                decor.sprite = decorSprites[Random.Range(0, decorSprites.Length)];
            }
            else
            {
                if (decor != null)
                {
                    Destroy(decor.gameObject);
                    decor = null;
                }
            }
        }
        else
        {
            // A pipe that is not a straight horizontal piece never keeps a decoration.
            if (decor != null)
            {
                Destroy(decor.gameObject);
                decor = null;
            }
        }
        if (previousSprite!=active.sprite)
        {
            Sprite sp = active.sprite;
            // Each physics shape of the new sprite becomes one collider path.
            polygonCollider.pathCount = sp.GetPhysicsShapeCount();
            List<Vector2> path = new List<Vector2>();
            for (int i = 0; i < polygonCollider.pathCount; i++)
            {
                path.Clear();
                sp.GetPhysicsShape(i, path);
                polygonCollider.SetPath(i, path.ToArray());
            }
        }
    }

    public override void Init(DashAtlas atlas, int x, int y, int w, int h)
    {
        if (IsNeedInitialise(atlas, x, y, w, h))
        {
            // Only neighbours of the same Type, Pipe, are counted.
            neighbor = atlas.GetAtlasNeighbors(x, y).GetSimilarNeighbors(Type);
            // The sprite is chosen before base.Init, because base.Init calls SetPosition, which
            // reads the sprite's rect and pivot.
            UpdateByNeighbors();
            base.Init(atlas, x, y, w, h);
            SetSize(w, h);
        }
        else
        {
            // The position is unchanged, but neighbouring pipes may have changed; the visuals are
            // refreshed only when the mask differs.
            Neighbor _neighbor = atlas.GetAtlasNeighbors(x, y).GetSimilarNeighbors(Type);
            if (_neighbor != neighbor)
            {
                neighbor = _neighbor;
                UpdateByNeighbors();
                SetSize(w, h);
            }
        }
    }

    public override ItemType Type { get { return ItemType.Pipe; } }

    public override void SetSize(int width, int height)
    {
        base.SetSize(width, height);
        // The scale is chosen so that the rendered sprite fills one gridSize: a sprite twice
        // gridSize wide gets a scale of 0.5.
        float increaseSizeX = DashAtlas.gridSize / active.size.x;
        float increaseSizeY = DashAtlas.gridSize / active.size.y;

        transform.localScale = new Vector3(increaseSizeX, increaseSizeY, 1);
    }

    public override void SetPosition(int x, int y)
    {
        base.SetPosition(x, y);
        // This returns the same renderer as active.
        SpriteRenderer spriteRenderer = active.GetComponent<SpriteRenderer>();
        Sprite sp = spriteRenderer.sprite;
        Rect rt = sp.rect;
        Vector2 pivot = sp.pivot;
        Vector2 diff = (rt.center - rt.min - pivot) / sp.pixelsPerUnit;
        float pivotX = 0;
        if (!spriteRenderer.flipX)
        {
            pivotX = Mathf.Lerp(0, (width - 1) * DashAtlas.gridSize, pivot.x / rt.width) - diff.x;
        }
        else
        {
            pivotX = Mathf.Lerp(0, (width - 1) * DashAtlas.gridSize, pivot.x / rt.width) + diff.x;
        }
        float pivotY = 0;
        if (!spriteRenderer.flipY)
        {
            pivotY = Mathf.Lerp(0, (height - 1) * DashAtlas.gridSize, pivot.y / rt.height) - diff.y;
        }
        else
        {
            pivotY = Mathf.Lerp(0, (height - 1) * DashAtlas.gridSize, pivot.y / rt.height) + diff.y;
        }
        // Same placement as the sprite item, but with no extra inspector offset.
        transform.position = new Vector3(pivotX + x * DashAtlas.gridSize + LevelManager.GRID_HALF_SIZE, pivotY + y * DashAtlas.gridSize + LevelManager.GRID_HALF_SIZE, 0);
    }
}

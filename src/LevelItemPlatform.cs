/*
 * A grid platform that can stretch over several cells and can hang inverted. Its BoxCollider2D and
 * top marker are resized from the values captured in Awake. When the player hits its active face,
 * it activates once: it tints the top green, shows an effect, increments the game-state platform
 * count and plays a short press animation. Inverse platforms are stored by their top row, so
 * SetPosition and PosY convert between that row and the lowest cell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class LevelItemPlatform : LevelItemSprite
{
    [SerializeField] protected bool inverse;

    protected Vector2 colliderSize;
    protected Vector2 colliderOffset;
    protected Vector3 topPosition;
    [SerializeField] protected Transform top;
    [SerializeField] protected GameObject effectObject;
    [SerializeField] protected Sprite[] Variants;

    protected BoxCollider2D collider;
    private WaitForSeconds upDownWait = new WaitForSeconds(0.1f);

    private IEnumerator _DownAndUp;

    protected override void Awake()
    {
        base.Awake();

        // Created once and reused by SetActive.
        _DownAndUp = DownAndUp();

        collider = GetComponent<BoxCollider2D>();
        // The one-cell collider values are kept so SetSize always grows from them instead of
        // compounding earlier resizes.
        colliderSize = collider.size;
        colliderOffset = collider.offset;

        if (top)
            topPosition = top.localPosition;
    }

    public override void Init(DashAtlas atlas, int x, int y, int w, int h)
    {
        if (IsNeedInitialise(atlas, x, y, w, h))
        {
            // A random variant is chosen only when initialisation is needed, so a plain reposition
            // keeps the current look.
            if (Variants != null && Variants.Length > 0)
                renderer.sprite = Variants[Random.Range(0, Variants.Length)];
        }
        base.Init(atlas, x, y, w, h);
    }

    public override int PosY
    {
        get
        {
            if (inverse)
            {
                // Example: an inverse platform of height 3 stored at row 5 reports PosY 3, its
                // lowest cell.
                return map_y - (height - 1);
            }
            else
                return map_y;
        }
    }

    public override void SetPosition(int x, int y)
    {
        if (inverse)
        {
            // y 3 with height 3 passes row 5, the same offset PosY subtracts.
            base.SetPosition(x, y + height - 1);           
        }
        else
        {
            base.SetPosition(x, y);           
        }
    }

    public override void SetSize(int width, int height)
    {
        base.SetSize(width, height);
        // DeltaH is the extra height beyond one cell: height 1 gives 0, height 3 gives two grid
        // sizes.
        float DeltaH = (height - 1) * LevelManager.GRID_SIZE;

        if (!inverse)
        {
            // The collider grows by DeltaH plus 0.2 and its centre moves up by half of DeltaH, so
            // the bottom stays in place while the 0.2 reaches 0.1 past each end.
            collider.size = new Vector2(colliderSize.x, colliderSize.y + DeltaH + 0.2f);
            collider.offset = new Vector2(colliderOffset.x, colliderOffset.y + DeltaH / 2.0f);
            if (top)
                top.localPosition = new Vector3(topPosition.x, topPosition.y + DeltaH, topPosition.z);
        }
        else
        {
            collider.size = new Vector2(colliderSize.x, colliderSize.y + DeltaH + 0.2f);
            // Inverse platforms grow downward, so the offset and the top marker move down instead.
            collider.offset = new Vector2(colliderOffset.x, colliderOffset.y - DeltaH / 2.0f);
            if (top)
                top.localPosition = new Vector3(topPosition.x, topPosition.y - DeltaH, topPosition.z);
        }
    }

    public override ItemType Type
    {
        get
        {
            if (inverse)
                return ItemType.PlatformInverse;
            else
                return ItemType.Platform;
        }
    }

    public virtual bool Inverse
    {
        get
        {
            return inverse;
        }
    }

    protected bool active = false;

    public virtual void SetActive(bool active = false)
    {
        // Only a false-to-true change counts the platform and starts the animation; activating
        // again while active does nothing.
        if (!this.active && active)
        {
            this.active = active;
            top.GetComponent<SpriteRenderer>().color = Color.green;
            effectObject.SetActive(active);
            GameStateController.Instance.ActualPlatforms++;
            // Listeners receive the updated platform count.
            GameStateController.Instance.OnPopulationChange.Invoke(GameStateController.Instance.ActualPlatforms);
            StartCoroutine(_DownAndUp);
        }
        else if (this.active && !active)
        {
            this.active = active;
            top.GetComponent<SpriteRenderer>().color = Color.white;
            effectObject.SetActive(active);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            var normal = collision.contacts[0].normal;
            // Only mostly vertical contacts, with |normal.y| of at least 0.5, count; side hits are
            // ignored.
            if (normal.y >= 0.5f || normal.y <= -0.5f)
            {
                // The sign test picks one face per orientation, and the two cases mirror each
                // other.
                if ((!this.Inverse && normal.y < 0f) || (this.Inverse && normal.y > 0f))
                {
                    this.SetActive(true);
                }
            }
        }
    }

    IEnumerator DownAndUp()
    {
        // For 0.1 s the sprite is 0.1 shorter and the top marker sits 0.1 toward the platform
        // body; SetSize reapplies topPosition each time, and both are then restored.
        spriteSize.y -= 0.1f;
        topPosition.y = inverse? topPosition.y + 0.1f : topPosition.y - 0.1f;
        this.SetSize(width, height);
        yield return upDownWait;
        spriteSize.y += 0.1f;
        topPosition.y = inverse ? topPosition.y - 0.1f : topPosition.y + 0.1f;
        this.SetSize(width, height);
    }
}

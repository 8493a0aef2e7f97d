/*
 * Linked partner of a modifier pickup. It stretches a vertical trigger between the nearest solid
 * surfaces above and below it, and forwards the character's touch to the parent pickup as
 * activate, deactivate or notify, according to its own functionality. Awake caches the collider
 * width and each effect's renderer width. OnAtlasChanged, also run after every SetPosition,
 * raycasts up and down, resizes the collider and visual bounds, moves the top and bottom markers
 * to the hit points and stretches each visual effect. Activate shows or hides the child together
 * with its effects.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class GamePlayModifierPickUpChild : LevelItemChild, IAtlasChanged
{
    /// <summary>
    /// One sprite stretched along with the beam. border extends it past both surfaces, justPosition
    /// centres it without resizing, and rendererWidth keeps the width read in Awake.
    /// </summary>
    [System.Serializable]
    public class VisualEffect
    {
        public Transform transform;
        public SpriteRenderer renderer;
        public float border;
        public bool justPosition;

        public float rendererWidth;
        
    }
    
    public GamePlayModifierPickUp.ModifierFunctionality functionality;
    [SerializeField] private VisualEffect[] visualEffects;

    [SerializeField] private Transform visualEffect;
    [SerializeField] private Transform top;
    [SerializeField] private Transform bottom;
    private SpriteRenderer renderer;
    private float rendererWidth;
    private BoxCollider2D collider;
    private float colliderWidth;

    private void Awake()
    {
        collider = GetComponent<BoxCollider2D>();
        // Only the height is changed later, so the authored width is saved once here.
        colliderWidth = collider.size.x;
        if (visualEffects != null && visualEffects.Length > 0)
        {
            for (int i = 0; i < visualEffects.Length; i++)
            {
                var curVisualEffect = visualEffects[i];
                if (curVisualEffect.transform != null)
                {
                    curVisualEffect.renderer = curVisualEffect.transform.GetComponent<SpriteRenderer>();
                    // The renderer is looked up for every entry, but its width is stored only for
                    // entries that get resized.
                    if (!curVisualEffect.justPosition)
                    {
                        curVisualEffect.rendererWidth = curVisualEffect.renderer.size.x;
                    }
                }
            }
        }
        
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && other.gameObject == CharacterHandler.Instance.ActualCharacter.gameObject)
        {
            if (functionality == GamePlayModifierPickUp.ModifierFunctionality.Activator)
            {
                // The parent must carry a GamePlayModifierPickUp. Unlike the parent's own handler,
                // the tag is checked on the direct parent for both Deactivator and Notifier.
                parent.GetComponent<GamePlayModifierPickUp>().Activate(other.GetComponent<CharacterMover>().runningDirection, other);
            }
            if (functionality == GamePlayModifierPickUp.ModifierFunctionality.Deactivator && parent.CompareTag("ActivatedPickUp"))
            {
                parent.GetComponent<GamePlayModifierPickUp>().DeActivate(other.GetComponent<CharacterMover>().runningDirection);
            }
            if (functionality == GamePlayModifierPickUp.ModifierFunctionality.Notifier && parent.CompareTag("ActivatedPickUp"))
            {
                parent.GetComponent<GamePlayModifierPickUp>().Notify();
            }
        }
    }

    public void Activate(bool active)
    {
        collider.enabled = active;
        gameObject.SetActive(active);
        if (visualEffects != null && visualEffects.Length > 0)
        {
            for (int i = 0; i < visualEffects.Length; i++)
            {
                var curVisualEffect = visualEffects[i];
                if (curVisualEffect.transform != null)
                {
                    curVisualEffect.transform.gameObject.SetActive(active);
                }
            }
        }
    }

    public override void SetPosition(int x, int y)
    {
        base.SetPosition(x, y);
        // Re-measures after every move so the beam fits its new surroundings.
        OnAtlasChanged();
    }

    public void OnAtlasChanged()
    {
        if (parent)
        {
            // When nothing solid is hit above, the top defaults to the level's full height in
            // world units.
            var up = LevelManager.GRID_SIZE * dashAtlas.Height;
            var bposition = (Vector2)transform.position;
            // RaycastAll returns hits nearest first, so the first solid hit that is neither this
            // object nor the parent is the nearest surface.
            foreach (var raycastHit2D in Physics2D.RaycastAll(bposition, new Vector2(0, 1)))
            {
                if (!raycastHit2D.collider.isTrigger && raycastHit2D.transform != transform && raycastHit2D.transform != parent.transform)
                {
                    up = raycastHit2D.point.y;
                    break;
                }
            }

            // When nothing solid is hit below, the bottom defaults to world y 0.
            float down = 0f;
            foreach (var raycastHit2D in Physics2D.RaycastAll(bposition, new Vector2(0, -1)))
            {
                if (!raycastHit2D.collider.isTrigger && raycastHit2D.transform != transform && raycastHit2D.transform != parent.transform)
                {
                    down = raycastHit2D.point.y;
                    break;
                }
            }

            // Example: up 7 and down 1 give a height of 6 and a middle of 4; with the child at y
            // 2.5 the offset is 1.5.
            var overallHeight = up - down;
            var middle = overallHeight * 0.5f + down;
            visualOffset.y = middle - (transform.position.y);
            visualSize.y = overallHeight;

            collider.size = new Vector2(colliderWidth, overallHeight);
            // The collider offset is local, so the middle is expressed relative to the child's own
            // y.
            collider.offset = new Vector3(0f, middle - transform.position.y, 0f);
            if (top != null)
            {
                var pos = top.transform.position;
                top.transform.position = new Vector3(pos.x, up, pos.z);
            }

            if (bottom != null)
            {
                var pos = bottom.transform.position;
                bottom.transform.position = new Vector3(pos.x, down, pos.z);
            }

            if (visualEffects != null && visualEffects.Length > 0)
            {
                for (int i = 0; i < visualEffects.Length; i++)
                {
                    var curVisualEffect = visualEffects[i];
                    if (curVisualEffect.transform != null)
                    {
                        // With border 0.5, up 7 and down 1, the effect spans 0.5 to 7.5, is 7
                        // tall, and is centred at 4.
                        var upPos = up + curVisualEffect.border;
                        var downPos = down - curVisualEffect.border;
                        var overallHeight2 = upPos - downPos;
                        var middle2 = overallHeight2 * 0.5f + downPos;
                        var pos = curVisualEffect.transform.position;
                        curVisualEffect.transform.position = new Vector3(pos.x, middle2, pos.z);
                        if (!curVisualEffect.justPosition)
                        {
                            curVisualEffect.renderer.size = new Vector2(curVisualEffect.rendererWidth,
                                overallHeight2);
                        }
                    }
                }
            }
        }
    }
}

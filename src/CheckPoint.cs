/*
 * Builds a checkpoint that stretches as a vertical column from its grid cell up to the first solid
 * level item above it, and records the run's progress when the player first touches it. UpdateSize
 * runs on placement and on atlas change, and sizes the trigger collider, end markers and visual
 * effects to that column, using the collider width and renderers that Awake caches. All enabled
 * checkpoints share the static checkPoints list, and their positions in it serve as their IDs. The
 * first player contact turns the trigger off and copies counters from GameStateController into its
 * cpData, while SetActive sets or clears the used state by hand.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CheckPoint : LevelItem, IAtlasChanged
{
    [SerializeField] Transform _spawnPoint;
    public Transform spawnPoint
    {
        get { return _spawnPoint; }
    }

    /// <summary>
    /// Shared by every enabled checkpoint in the order they were enabled; OnDisable keeps each
    /// index equal to its list position.
    /// </summary>
    [HideInInspector]
    public static List<CheckPoint> checkPoints = new List<CheckPoint>();

    /// <summary>
    /// Set by the first player contact or by SetActive(true); while it is set, OnTriggerEnter2D
    /// records nothing.
    /// </summary>
    private bool usedCheckpoint = false;

    /// <summary>
    /// Sprites that UpdateSize stretches or moves along the column; Awake fills in each one's
    /// renderer and starting width.
    /// </summary>
    [SerializeField] GamePlayModifierPickUpChild.VisualEffect[] visualEffects;

    /// <summary>
    /// Hidden on the first player contact.
    /// </summary>
    [SerializeField] Transform visualEffect;

    [SerializeField] UnityEvent activate;
    [SerializeField] UnityEvent reset;

    [SerializeField] Transform top;
    [SerializeField] Transform bottom;
    /// <summary>
    /// Set in the inspector and kept at least GRID_SIZE on each axis by OnValidate; UpdateSize
    /// overwrites y with the column height, while x stays as set.
    /// </summary>
    [SerializeField] Vector2 visualSize;
    /// <summary>
    /// Offset of the visual box centre from transform.position; only y is ever set, by UpdateSize.
    /// </summary>
    private Vector2 visualOffset;

    public override ItemType Type
    {
        get { return ItemType.Checkpoint; }
    }
    /// <summary>
    /// Cached in Awake. UpdateSize and OnTriggerEnter2D both use it, so Awake must run before
    /// SetPosition or an atlas change.
    /// </summary>
    private BoxCollider2D collider;

    public override void SetPosition(int x, int y)
    {
        base.SetPosition(x, y);
        // Puts the pivot at the centre of cell (x, y): with a cell size of 1 and a half size of
        // 0.5, cell (3, 2) lands at (3.5, 2.5).
        transform.position = new Vector3(x * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, y * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, 0);
        UpdateSize();
    }

    public void OnAtlasChanged()
    {
        UpdateSize();
    }

    /// <summary>
    /// Collider width read in Awake and kept, since UpdateSize changes only the height.
    /// </summary>
    float colliderWidth;
    /// <summary>
    /// World y of the column's middle, from the last UpdateSize.
    /// </summary>
    float center;

    private void UpdateSize()
    {
        // With any other atlas the column keeps its last size.
        if (LevelManager.Instance.Atlas != dashAtlas) return;

        LayerMask mask = LayerMask.GetMask("LevelItem");
        // The column reaches the level's top edge unless a solid level item above it is hit first.
        float topHit = LevelManager.GRID_SIZE * LevelManager.Instance.Height;
        // Physics2D.RaycastAll returns hits ordered by distance, so the break below stops at the
        // nearest solid item; triggers and this checkpoint's own collider are passed over.
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, new Vector2(0, 1), Mathf.Infinity, mask);
        foreach (RaycastHit2D hit in hits)
        {
            if (hit.collider.isTrigger == false && hit.transform != transform)
            {
                topHit = hit.point.y;
                break;
            }
        }

        // The column starts at the bottom edge of the checkpoint's own cell. Example: at y 2.5
        // with a half size of 0.5 and a ceiling hit at 10, bottomHit is 2, the height 8, center 6
        // and the offset 3.5.
        float bottomHit = transform.position.y - LevelManager.GRID_HALF_SIZE;
        float height = topHit - bottomHit;
        center = height * 0.5f + bottomHit;
        visualOffset.y = center - transform.position.y;

        visualSize.y = height;
        collider.size = new Vector2(colliderWidth, height);
        // The offset is relative to the transform, so the collider spans bottomHit to topHit in
        // world space.
        collider.offset = new Vector3(0, center - transform.position.y, 0);
        if (top != null)
        {
            Vector3 prev = top.transform.position;
            top.transform.position = new Vector3(prev.x, topHit, prev.z);
        }

        if (bottom != null)
        {
            Vector3 prev = bottom.transform.position;
            bottom.transform.position = new Vector3(prev.x, bottomHit, prev.z);
        }

        if (visualEffects != null && visualEffects.Length != 0)
        {
            for (int i = 0; i < visualEffects.Length; i++)
            {
                GamePlayModifierPickUpChild.VisualEffect visualEffect = visualEffects[i];
                if (visualEffect.transform == null)
                    continue;

                // Each effect reaches border past both ends: with a border of 0.25 and ends at 2
                // and 10, it spans 1.75 to 10.25, with height 8.5 and centre 6.
                float _top = topHit + visualEffect.border;
                float _bottom = bottomHit - visualEffect.border;
                float _height = _top - _bottom;
                float _center = _height * 0.5f + _bottom;

                Vector3 prev = visualEffect.transform.position;
                visualEffect.transform.position = new Vector3(prev.x, _center, prev.z);

                // justPosition effects are only recentred; the others keep the width cached in
                // Awake and take the new height.
                if (!visualEffect.justPosition)
                {
                    visualEffect.renderer.size = new Vector2(visualEffect.rendererWidth, _height);
                }
            }
        }
    }

    /// <summary>
    /// Size of the box that OnDrawGizmos draws and IsVisualOverlap tests.
    /// </summary>
    public virtual Vector2 VisualSize
    {
        get { return visualSize; }
    }

    /// <summary>
    /// Bottom-left corner of the visual box in world space: the centre (position plus visualOffset)
    /// minus half the size.
    /// </summary>
    public Vector2 VisualPosition
    {
        get
        {
            Vector2 savedSize = visualSize * 0.5f;
            Vector2 transformPosition = transform.position;
            Vector2 centerPosition = transformPosition + visualOffset;
            return centerPosition - savedSize;
        }
    }

    /// <summary>
    /// True when the centre of cell (x, y) lies inside the visual box, edges included.
    /// </summary>
    public bool IsVisualOverlap(int x, int y)
    {
        Vector2 savedSize = visualSize * 0.5f;
        Vector2 transformPosition = transform.position;
        Vector2 centerPosition = transformPosition + visualOffset;
        Vector2 savedMin = centerPosition - savedSize;
        Vector2 savedMax = centerPosition + savedSize;

        Vector2 checkedMin = new Vector2(x * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, y * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE);

        if (checkedMin.x >= savedMin.x && checkedMin.x <= savedMax.x &&
            checkedMin.y >= savedMin.y && checkedMin.y <= savedMax.y)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tests the w-by-h rectangle of cells whose lower-left cell is (x, y) against the visual box,
    /// in world units; boxes that only share an edge do not count as overlapping.
    /// </summary>
    public bool IsVisualOverlap(int x, int y, int w, int h)
    {
        Vector2 savedSize = visualSize * 0.5f;
        Vector2 transformPosition = transform.position;
        Vector2 centerPosition = transformPosition + visualOffset;
        Vector2 savedMin = centerPosition - savedSize;
        Vector2 savedMax = centerPosition + savedSize;

        Vector2 checkedMin = new Vector2(x * LevelManager.GRID_SIZE, y * LevelManager.GRID_SIZE);
        Vector2 checkedMax = new Vector2((x + w) * LevelManager.GRID_SIZE, (y + h) * LevelManager.GRID_SIZE);

        if (savedMin.x >= checkedMax.x || savedMax.x <= checkedMin.x ||
            savedMin.y >= checkedMax.y || savedMax.y <= checkedMin.y)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rises on each enable and falls on each disable, so it stays equal to checkPoints.Count and
    /// gives a new checkpoint the next free position.
    /// </summary>
    private static int counter = 0;
    private int index;

    /// <summary>
    /// index is the checkpoint's place in checkPoints, the list that saved checkpoint IDs look up;
    /// the places after a disabled checkpoint move down with the list.
    /// </summary>
    private void OnEnable()
    {
        index = counter;
        checkPoints.Add(this);
        counter++;
    }

    private void OnDisable()
    {
        // -1 marks a checkpoint that has left the list. The loop renumbers the rest to close the
        // gap: disabling index 1 of three moves the old index 2 to 1.
        index = -1;
        checkPoints.Remove(this);
        counter--;
        for (int i = 0; i < checkPoints.Count; i++)
        {
            checkPoints[i].index = i;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only objects tagged Player activate a checkpoint.
        if (!other.CompareTag("Player"))
            return;

        if (!usedCheckpoint)
        {
            usedCheckpoint = true;
            // Turning the trigger off stops any further contacts from reaching this method.
            collider.enabled = false;
            if (visualEffect)
                visualEffect.gameObject.SetActive(false);

            if (activate != null)
                activate.Invoke();

            CheckPointData cpData = GameStateController.Instance.cpData;
            cpData.alreadyActivatedCheckPointIDs.Add(index);
            cpData.DNA = GameStateController.Instance.recipeSnippets;
            cpData.numberOfplatforms = GameStateController.Instance.ActualPlatforms;
            cpData.vial1 = GameStateController.Instance.vial1;
            cpData.vial2 = GameStateController.Instance.vial2;
            cpData.vial3 = GameStateController.Instance.vial3;
            cpData.vial4 = GameStateController.Instance.vial4;
            cpData.numberOfCandies = GameStateController.Instance.ActualCoin;
            cpData.checkPointID = index;
            // Time spent in the level, counted from GameStateController's levelStartTime rather
            // than from scene load.
            cpData.levelTimeWhenDiscovered = Time.timeSinceLevelLoad - GameStateController.Instance.levelStartTime;
            // Integer division maps a runningDirection of 1 to 1 (not inversed) and -1 to 0
            // (inversed); the touching object must carry a CharacterMover.
            cpData.isInversedCheckPoint = !System.Convert.ToBoolean((other.GetComponent<CharacterMover>().runningDirection + 1) / 2);
            // The new lists are copies, so later changes to the controller's lists don't alter the
            // saved data.
            cpData.alreadyReleasedCharacterIDs = new List<int>(GameStateController.Instance.alreadyReleasedCharIDs);
            cpData.switchedLaserTraps = new List<int>(GameStateController.Instance.laserTrapsNeedsToSwitched);
        }
    }

    private void Awake()
    {
        // The width read here is the one UpdateSize keeps for every later resize.
        collider = GetComponent<BoxCollider2D>();
        colliderWidth = collider.size.x;

        if (visualEffects != null && visualEffects.Length != 0)
        {
            for (int i = 0; i < visualEffects.Length; i++)
            {
                GamePlayModifierPickUpChild.VisualEffect visualEffect = visualEffects[i];
                if (visualEffect.transform == null)
                    continue;

                // Each effect's transform must carry a SpriteRenderer, because non-justPosition
                // effects read its size here and UpdateSize sets it.
                visualEffect.renderer = visualEffect.transform.GetComponent<SpriteRenderer>();
                if (!visualEffect.justPosition)
                    visualEffect.rendererWidth = visualEffect.renderer.size.x;
            }
        }
    }

    /// <summary>
    /// Sets the used state by hand. True marks the checkpoint used, turns the trigger off and fires
    /// activate without touching cpData; false clears it, turns the trigger back on and fires
    /// reset.
    /// </summary>
    public void SetActive(bool status = true)
    {
        usedCheckpoint = status;
        GetComponent<BoxCollider2D>().enabled = !status;

        if (status)
        {
            if (activate != null)
                activate.Invoke();
        }
        else
        {
            if (reset != null)
                reset.Invoke();
        }
    }

    public override void Init(DashAtlas atlas, int x, int y, int w = 1, int h = 1)
    {
        base.Init(atlas, x, y, w, h);

        SpriteRenderer sprRenderer = GetComponent<SpriteRenderer>();
        if (sprRenderer)
        {
            // The checkpoint's own sprite shows only while the level is being edited.
            sprRenderer.enabled = (GameStateController.Instance.SceneMode == SceneMode.Edit);
        }
    }

    private void OnValidate()
    {
        // Clamps the inspector size so the visual box is never smaller than one cell.
        visualSize.x = Mathf.Max(LevelManager.GRID_SIZE, visualSize.x);
        visualSize.y = Mathf.Max(LevelManager.GRID_SIZE, visualSize.y);
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position + new Vector3(visualOffset.x, visualOffset.y), new Vector2(visualSize.x, visualSize.y));
    }
}

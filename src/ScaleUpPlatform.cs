using System.Collections;
using UnityEngine;

/// <summary>
/// Platform that rises when the character comes near: the first time the character enters its
/// trigger it grows by scaleUpSize cells (downward for the inverse one) over a tenth of a second,
/// like Platform.scaleUpSize on the older platforms. It stays grown for the rest of the run;
/// ResetItem brings it back to its height in the level. Landing on it counts like any platform.
/// </summary>
public class ScaleUpPlatform : LevelItemPlatform
{
    /// <summary>
    /// Cells the platform grows by.
    /// </summary>
    [SerializeField]
    private int scaleUpSize = 1;

    /// <summary>
    /// Seconds the growth takes.
    /// </summary>
    [SerializeField]
    private float scaleTime = 0.1f;

    /// <summary>
    /// Height in cells that the level gave the platform.
    /// </summary>
    private int levelHeight = 1;
    private bool scaledUp;
    private Coroutine scaling;

    public override ItemType Type
    {
        get
        {
            return inverse ? ItemType.PlatformMoveUpInverse : ItemType.PlatformMoveUp;
        }
    }

    public override void Init(DashAtlas atlas, int x, int y, int w, int h)
    {
        base.Init(atlas, x, y, w, h);
        levelHeight = h;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (scaledUp || !other.CompareTag("Player"))
        {
            return;
        }
        scaledUp = true;
        scaling = StartCoroutine(ScaleUp());
    }

    /// <summary>
    /// Grows the sprite and moves the top smoothly, then sets the new size, which also fits the
    /// collider.
    /// </summary>
    private IEnumerator ScaleUp()
    {
        int targetHeight = levelHeight + scaleUpSize;
        float t = 0f;
        while (t < scaleTime)
        {
            t += Time.deltaTime;
            float cells = Mathf.Lerp(levelHeight, targetHeight, Mathf.Clamp01(t / scaleTime)) - 1f;
            renderer.size = new Vector2(renderer.size.x, spriteSize.y + cells * LevelManager.GRID_SIZE);
            if (top)
            {
                float rise = cells * LevelManager.GRID_SIZE;
                top.localPosition = new Vector3(topPosition.x, inverse ? topPosition.y - rise : topPosition.y + rise, topPosition.z);
            }
            yield return null;
        }
        SetSize(width, targetHeight);
        scaling = null;
    }

    public void ResetItem()
    {
        if (scaling != null)
        {
            StopCoroutine(scaling);
            scaling = null;
        }
        scaledUp = false;
        SetSize(width, levelHeight);
    }
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Glass platform: the character can land on it once. A landing cracks it (Damaged, shown with
/// damagedSprite) and a moment later it breaks (Breaked): sprite and collider go away and the
/// character falls. Unlike the other platforms it is not part of the level's platform count, so a
/// landing does not count as a reached platform. Restart makes it whole again for a new run.
/// </summary>
public class GlassPlatform : LevelItemPlatform
{
    [SerializeField]
    private Sprite damagedSprite;

    /// <summary>
    /// Seconds between the landing and the break.
    /// </summary>
    [SerializeField]
    private float breakDelay = 0.5f;

    private galssStates state = galssStates.Normal;
    private Sprite wholeSprite;
    private Coroutine breaking;

    public override ItemType Type
    {
        get
        {
            return inverse ? ItemType.GlassPlatformInverse : ItemType.GlassPlatform;
        }
    }

    /// <summary>
    /// Called by LevelItemPlatform when the character lands on the top face.
    /// </summary>
    public override void SetActive(bool active = false)
    {
        if (active && state == galssStates.Normal)
        {
            state = galssStates.Damaged;
            wholeSprite = renderer.sprite;
            if (damagedSprite)
            {
                renderer.sprite = damagedSprite;
            }
            breaking = StartCoroutine(Break());
        }
    }

    private IEnumerator Break()
    {
        yield return new WaitForSeconds(breakDelay);
        state = galssStates.Breaked;
        renderer.enabled = false;
        collider.enabled = false;
        if (top)
        {
            top.gameObject.SetActive(false);
        }
        breaking = null;
    }

    public void Restart()
    {
        if (breaking != null)
        {
            StopCoroutine(breaking);
            breaking = null;
        }
        if (state != galssStates.Normal)
        {
            renderer.sprite = wholeSprite;
        }
        state = galssStates.Normal;
        renderer.enabled = true;
        collider.enabled = true;
        if (top)
        {
            top.gameObject.SetActive(true);
        }
    }
}

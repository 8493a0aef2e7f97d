/*
 * A platform-derived hazard whose hidden plant springs out when something enters its trigger.
 * After a random delay, with a warning sprite blinking during the last warnTime, the plant slides
 * growHeight along its own up direction over a random time. A new trigger entry stops and restarts
 * the sequence. ResetLevelItem stops it and returns the plant and the warning to their hidden
 * start state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpikeBlobEater : LevelItemPlatform
{
    [SerializeField] Transform plant;
    [SerializeField] SpriteRenderer colorAble;

    [SerializeField] Vector2 randomGrowTime = Vector2.one;
    [SerializeField] Vector2 randomGrowDelay = Vector2.one;
    [SerializeField] float growHeight = 1f;

    [SerializeField] float warnTime = 1.0f;

    Vector3 origPos;
    [SerializeField] ParticleSystem pS;
    public override ItemType Type
    {
        get
        {
            return ItemType.SpikeBlobEater;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // The rest position is captured once; Grow and ResetLevelItem both return to it.
        origPos = plant.transform.localPosition;
        colorAble.color = new Color(colorAble.color.r, colorAble.color.g, colorAble.color.b, 0f);
        plant.gameObject.SetActive(false);
    }


    public override void SetActive(bool active = false)
    {
        if (!this.active && active)
        {
            this.active = active;
            effectObject.SetActive(active);
        }
        else if (this.active && !active)
        {
            this.active = active;
            effectObject.SetActive(active);
        }
    }

    IEnumerator Grow()
    {
        float growTime = VectorExtension.RandomVec(randomGrowTime);
        // The delay is at least warnTime, so warnRatio stays at most 1. Example: a delay of 4 with
        // warnTime 1 gives warnRatio 0.25, so blinking starts after 3 seconds.
        float growDelay = Mathf.Max(VectorExtension.RandomVec(randomGrowDelay), warnTime);

        // The target is growHeight along the plant's local up, turned by its local rotation.
        Vector3 newPos = origPos + plant.transform.localRotation * Vector3.up * growHeight;

        float time = 0f;

        float warnRatio = warnTime / growDelay;

        float alpha = 0f;
        Color orig = colorAble.color;
        while(time < 1f)
        {
            time += Time.deltaTime / growDelay;

            if (time > 1f - warnRatio)
            {
                // Alpha rises by deltaTime divided by warnRatio, times 3, and wraps to 0 above 1,
                // so the warning blinks repeatedly; with warnRatio 0.25 each blink lasts about
                // 1/12 s.
                alpha += Time.deltaTime / warnRatio * 3.0f;
                if (alpha > 1f)
                    alpha = 0f;
                colorAble.color = new Color(orig.r, orig.g, orig.b, alpha);
            }

            yield return null;
        }
        time = 0f;

        // The warning is cleared before the plant appears.
        colorAble.color = new Color(orig.r, orig.g, orig.b, 0f);

        plant.gameObject.SetActive(true);
        while (time < 1f)
        {
            time += Time.deltaTime / growTime;

            plant.transform.localPosition = Vector3.Lerp(origPos, newPos, time);
            yield return null;
        }

        if (pS)
            pS.Play();

        plant.transform.localPosition = newPos;
    }

    IEnumerator cur;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Restarting drops any sequence in progress, and the new Grow lerps from origPos again.
        if (cur != null)
        {
            StopCoroutine(cur);
            cur = null;
        }
        cur = Grow();
        StartCoroutine(cur);
    }

    public void ResetItem()
    {
        
    }

    public override void ResetLevelItem()
    {
        base.ResetLevelItem();
        // Stopping first keeps a running sequence from moving the plant after the reset.
        if(cur != null)
        {
            StopCoroutine(cur);
            cur = null;
        }

        plant.localPosition = origPos;
        colorAble.color = new Color(colorAble.color.r, colorAble.color.g, colorAble.color.b, 0f);
        plant.gameObject.SetActive(false);
    }
}

/*
 * Extends a UI Image so its fill can be set at once or eased toward a target. It also moves a
 * particle effect to the edge of the fill. Setting FillAmount places the effect on the line from
 * bot to top at that fraction, adds the curve offsets and starts the particles. NewFillAmount
 * starts an easing that Update carries on each frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ImageFiller : Image
{
    [SerializeField]
    private Transform top = null;

    [SerializeField]
    private Transform bot = null;

    [SerializeField]
    private ParticleSystem ps = null;

    private Vector3 pos;

    [SerializeField]
    AnimationCurve xCurve;

    [SerializeField]
    AnimationCurve yCurve;
    
    [Range(0, 1)]
    public float DebugFill;

    public float FillAmount
    {
        get
        {
            return fillAmount;
        }

        set
        {
            fillAmount = value;
            CalcEffectPos();
        }
    }

    float newFillAmount;
    bool filling;
    [SerializeField]
    float fillSpeed;
    
    public float NewFillAmount
    {
        set
        {
            newFillAmount = value;
            filling = true;
        }
    }

    private void Update()
    {
        if (filling && FillAmount != newFillAmount)
        {
            // Each frame closes a fraction of the remaining gap, so the fill slows near the
            // target; with fillSpeed 5 and a 0.02 s frame, 10% of the gap closes.
            FillAmount = Mathf.Lerp(FillAmount, newFillAmount, Time.deltaTime * fillSpeed);

            // The lerp only approaches the target, so the fill snaps to it once within 0.01.
            if(Mathf.Abs(FillAmount - newFillAmount) < 0.01f)
            {
                FillAmount = newFillAmount;
                filling = false;
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawCube(transform.position, Vector3.one * 10.0f);

        if (top)
        {
            Gizmos.DrawCube(top.position, Vector3.one * 10.0f);
        }
        if (bot)
        {
            Gizmos.DrawCube(bot.position, Vector3.one * 10.0f);
        }

        if (top && bot)
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawCube(pos, Vector3.one * 10.0f);
        }
    }

    void CalcEffectPos()
    {
        // If any reference is missing, pos is not updated, and the gizmo shows its last value.
        if (!top || !bot || !ps)
        {
            return;
        }

        Vector3 dir = top.position - bot.position;
        float mag = dir.magnitude;
        // For example, fill 0.5 puts the point halfway from bot to top before the curve offsets.
        pos = bot.position + dir.normalized * mag * fillAmount;

        pos.x += xCurve.Evaluate(fillAmount);
        pos.y += yCurve.Evaluate(fillAmount);

        if (ps)
        {
            ps.transform.position = pos;
        }

        if(ps && !ps.isPlaying)
        {
            ps.Play();
        }
    }
}

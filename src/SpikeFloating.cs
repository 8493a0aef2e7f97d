/*
 * A floating spike that reports SpikeFloating or SpikeFloatingInverse and on activation only
 * toggles its effect object, with none of the base platform's tint, platform count or press
 * animation.
 */
using UnityEngine;

public class SpikeFloating : LevelItemPlatform
{
    public override ItemType Type
    {
        get
        {
            if (inverse)
                return ItemType.SpikeFloatingInverse;
            else
                return ItemType.SpikeFloating;
        }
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
}

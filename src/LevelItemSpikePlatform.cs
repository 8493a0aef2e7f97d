/*
 * A spike platform that reports Spike or SpikeInverse and on activation only toggles its effect
 * object, with no tint, no platform count and no press animation.
 */
using UnityEngine;

public class LevelItemSpikePlatform : LevelItemPlatform
{
    public override ItemType Type
    {
        get
        {
            if (inverse)
                return ItemType.SpikeInverse;
            else
                return ItemType.Spike;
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

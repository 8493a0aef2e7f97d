/*
 * A platform that reports the inverse floating type when the inherited inverse flag is set.
 */
using UnityEngine;

public class LevelItemFloatingPlatform : LevelItemPlatform
{
    public override ItemType Type
    {
        get
        {
            return inverse ? ItemType.FloatingPlatformInverse:ItemType.FloatingPlatform;
        }
    }

    public override void SetPosition(int x, int y)
    {
        base.SetPosition(x, y);
    }
}

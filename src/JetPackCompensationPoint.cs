/*
 * Plain data pair holding a point position and the optimal y value for it, passed around as an
 * IDetectionPoint.
 */
using UnityEngine;

public class JetPackCompensationPoint : IDetectionPoint
{
    public float pointPosition;
    public float optimalY;

    public JetPackCompensationPoint(float pos, float y)
    {
        pointPosition = pos;
        optimalY = y;
    }
}

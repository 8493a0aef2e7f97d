using UnityEngine;

public static class AnimationCurveExtension
{
    /// <summary>
    /// Area under the curve from "from" to "to" by the trapezoid rule over "steps" equal slices;
    /// a straight line from (0,0) to (1,1) integrates to 0.5 over 0..1.
    /// </summary>
    public static float Integrate(this AnimationCurve curve, float from, float to, int steps)
    {
        float step = (to - from) / steps;
        float sum = (curve.Evaluate(from) + curve.Evaluate(to)) * 0.5f;
        for (int i = 1; i < steps; i++)
        {
            sum += curve.Evaluate(from + i * step);
        }
        return sum * step;
    }
}

using UnityEngine;

public static class VectorExtension
{
    /// <summary>
    /// Random value between range.x and range.y, both included; (5, 10) gives 5 to 10.
    /// </summary>
    public static float RandomVec(this Vector2 range)
    {
        return Random.Range(range.x, range.y);
    }
}

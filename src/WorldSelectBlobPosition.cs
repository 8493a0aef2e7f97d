using UnityEngine;

/// <summary>
/// A spot the world-select blob jumps through. fakeZ fakes depth: MovingBlobWorldSelect divides
/// the blob's scale by fakeZ * 0.2, so the default 5 keeps the scale and 10 halves it.
/// </summary>
public class WorldSelectBlobPosition : MonoBehaviour
{
    public float fakeZ = 5f;

    /// <summary>
    /// World position of the spot.
    /// </summary>
    public Vector3 position
    {
        get
        {
            return transform.position;
        }
    }
}

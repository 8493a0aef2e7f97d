using UnityEngine;

/// <summary>
/// Holds the camera that shows the character being sucked into the goal tube. It stays off until
/// CharacterMover.SimulateSuck turns its object on.
/// </summary>
public class TubeSuckCamera : MonoBehaviour
{
    private static TubeSuckCamera instance;

    public static TubeSuckCamera Instance
    {
        get
        {
            return instance;
        }
    }

    public Camera tubeSuckCamera;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}

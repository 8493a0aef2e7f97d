using UnityEngine;

/// <summary>
/// Holds the camera that draws the menu UI, so screen positions of UI objects can be worked out.
/// </summary>
public class GuiCamera : MonoBehaviour
{
    private static GuiCamera instance;

    public static GuiCamera Instance
    {
        get
        {
            return instance;
        }
    }

    public Camera guiCamera;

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

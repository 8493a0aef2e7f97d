// Stand-in for the QR code asset's camera preview (PreviewController): there is no camera here,
// so nothing is previewed; it only remembers which camera the scan asked for.
using UnityEngine;

public class PreviewController : MonoBehaviour
{
    /// <summary>
    /// True when the rear camera was chosen, false for the front one.
    /// </summary>
    public bool IsRearCamera { get; private set; }

    public void rearCamera(bool val = false)
    {
        IsRearCamera = val;
    }
}

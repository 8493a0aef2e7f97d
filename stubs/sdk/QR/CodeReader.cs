// Stand-in for the QR code asset's reader (CodeReader): the asset scans camera frames, but there
// is no camera here. Between StartWork and StopWork, the host or a test hands it a picture with
// Decode; it is decoded for real with ZXing.Net and the text goes to OnCodeFinished.
using UnityEngine;
using ZXing;

public class CodeReader : MonoBehaviour
{
    public delegate void QRScanFinished(string str);

    public static event QRScanFinished OnCodeFinished;

    private bool working = false;

    public void StartWork()
    {
        working = true;
    }

    public void StopWork()
    {
        working = false;
    }

    /// <summary>
    /// Reads a code from picture, as from one camera frame. While working, a code found is
    /// reported through OnCodeFinished and true is returned; otherwise nothing is reported.
    /// </summary>
    public bool Decode(Texture2D picture)
    {
        if (!working)
            return false;

        // A texture's row 0 is its bottom; the luminance source wants the top row first.
        Color32[] pixels = picture.GetPixels32();
        int width = picture.width;
        int height = picture.height;
        var rgba = new byte[width * height * 4];
        for (int y = 0; y < height; y++)
        {
            int source = (height - 1 - y) * width;
            for (int x = 0; x < width; x++)
            {
                Color32 c = pixels[source + x];
                int i = (y * width + x) * 4;
                rgba[i] = c.r;
                rgba[i + 1] = c.g;
                rgba[i + 2] = c.b;
                rgba[i + 3] = c.a;
            }
        }

        var reader = new BarcodeReaderGeneric();
        reader.Options.TryHarder = true;
        Result result = reader.Decode(new RGBLuminanceSource(rgba, width, height, RGBLuminanceSource.BitmapFormat.RGBA32));
        if (result == null)
            return false;

        if (OnCodeFinished != null)
            OnCodeFinished(result.Text);
        return true;
    }
}

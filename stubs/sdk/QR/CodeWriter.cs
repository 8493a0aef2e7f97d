// Stand-in for the QR code asset's writer (CodeWriter): encodes a QR code for real with ZXing.Net
// into a Texture2D, black modules on white, and reports the picture through onCodeEncodeFinished
// or the failure through onCodeEncodeError.
using System;
using System.Collections.Generic;
using UnityEngine;
using ZXing;
using ZXing.Common;
using ZXing.QrCode.Internal;

public class CodeWriter : MonoBehaviour
{
    /// <summary>
    /// The game only makes QR codes.
    /// </summary>
    public enum CodeType
    {
        QRCode
    }

    public delegate void QREncodeFinished(Texture2D tex);
    public delegate void QREncodeError(string errorInfo);

    public static event QREncodeFinished onCodeEncodeFinished;
    public static event QREncodeError onCodeEncodeError;

    /// <summary>
    /// Side of the square picture.
    /// </summary>
    private const int Size = 512;

    /// <summary>
    /// Encodes content (UTF-8, highest error correction) and hands the picture to
    /// onCodeEncodeFinished. Content a QR code cannot hold goes to onCodeEncodeError and false is
    /// returned.
    /// </summary>
    public bool CreateCode(CodeType type, string content)
    {
        BitMatrix matrix;
        try
        {
            var hints = new Dictionary<EncodeHintType, object>
            {
                { EncodeHintType.CHARACTER_SET, "UTF-8" },
                { EncodeHintType.ERROR_CORRECTION, ErrorCorrectionLevel.H }
            };
            matrix = new MultiFormatWriter().encode(content, BarcodeFormat.QR_CODE, Size, Size, hints);
        }
        catch (Exception e)
        {
            if (onCodeEncodeError != null)
                onCodeEncodeError(e.Message);
            return false;
        }

        // The matrix's row 0 is the top of the code, while a texture's row 0 is its bottom.
        var pixels = new Color32[matrix.Width * matrix.Height];
        var black = new Color32(0, 0, 0, 255);
        var white = new Color32(255, 255, 255, 255);
        for (int y = 0; y < matrix.Height; y++)
        {
            int row = (matrix.Height - 1 - y) * matrix.Width;
            for (int x = 0; x < matrix.Width; x++)
            {
                pixels[row + x] = matrix[x, y] ? black : white;
            }
        }

        var texture = new Texture2D(matrix.Width, matrix.Height);
        texture.SetPixels32(pixels);
        texture.Apply();

        if (onCodeEncodeFinished != null)
            onCodeEncodeFinished(texture);
        return true;
    }
}

/*
 * Opens the Android share chooser through Unity's Java bridge, with an optional subject, text and
 * image. The method builds an ACTION_SEND intent and adds each extra that is not empty. For an
 * image, the texture's pixels become an Android bitmap, which is inserted into the device's image
 * store, and the returned content address is attached as the stream extra. The chooser is launched
 * from Unity's current activity, so this only works on an Android player.
 */
using System;
using UnityEngine;

public static class AndroidShare
{
    public static void AndroidNativeShare(string subject = null, string text = null, Texture2D imageTexture = null) 
    {

        var mimeType = "text/plain";
        // The MIME type is set before any extras are added, and a texture makes this an image
        // share even when text is also given.
        if (imageTexture != null) {
            mimeType = "image/jpeg";
        }

        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        // Each builder call returns the intent it was called on, and the result is reassigned so
        // the chained Java calls read in order.
        intentObject = intentObject.Call<AndroidJavaObject>("setAction", intentObject.GetStatic<string>("ACTION_SEND"));
        intentObject = intentObject.Call<AndroidJavaObject>("setType", mimeType);

        if (!string.IsNullOrEmpty(subject))
        {
            intentObject = intentObject.Call<AndroidJavaObject>("putExtra", intentObject.GetStatic<string>("EXTRA_SUBJECT"), subject);
        }

        if (!string.IsNullOrEmpty(text))
        {
            intentObject = intentObject.Call<AndroidJavaObject>("putExtra", intentObject.GetStatic<string>("EXTRA_TEXT"), text);
        }
        var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject androidCurrentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");


        if (imageTexture != null)
        {
            // The PNG bytes go through a Base64 string and Android's decoder back to bytes, so
            // BitmapFactory gets an encoded image it can read. Flag 0 is Base64.DEFAULT.
            var imageBase64 = Convert.ToBase64String(imageTexture.EncodeToPNG());
            var decoder = new AndroidJavaObject("android.util.Base64");
            var decoded = decoder.CallStatic<byte[]>("decode", imageBase64, 0);
            var bitmapFactory = new AndroidJavaObject("android.graphics.BitmapFactory");
            var bitmap = bitmapFactory.CallStatic<AndroidJavaObject>("decodeByteArray", decoded, 0, decoded.Length);
            AndroidJavaClass compressFormatClass = new AndroidJavaClass("android.graphics.Bitmap$CompressFormat");
            AndroidJavaObject jpeg = compressFormatClass.GetStatic<AndroidJavaObject>("JPEG");
            var stream = new AndroidJavaObject("java.io.ByteArrayOutputStream");
            bitmap.Call<bool>("compress", jpeg, 100, stream);

            var contentResolver = androidCurrentActivity.Call<AndroidJavaObject>("getContentResolver");
            var mediaStore = new AndroidJavaClass("android.provider.MediaStore$Images$Media");
            // insertImage stores the bitmap in the shared image store and returns a content URI
            // string that other apps can open. The bitmap is recycled only after this, because it
            // is the source.
            string url = mediaStore.CallStatic<string>("insertImage", contentResolver, bitmap, "Share Test", "");
            bitmap.Call("recycle");
            bitmap.Dispose();

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", url);
            intentObject = intentObject.Call<AndroidJavaObject>("putExtra", intentObject.GetStatic<string>("EXTRA_STREAM"), uriObject);

        }

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, null);

        androidCurrentActivity.Call("startActivity", chooser);
    }
}

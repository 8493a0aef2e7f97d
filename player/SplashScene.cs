// Builds the "splash" scene: the SplashController with its splash images and the black fade image.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class SplashScene
{
    private const int NumberOfSplashes = 3;

    public static void Build()
    {
        GameObject canvas = global::Build.Ui(null, "Canvas");
        global::Build.Add<SplashController>(canvas, splash =>
        {
            splash.splashImages = new List<GameObject>();
            for (int i = 0; i < NumberOfSplashes; i++)
            {
                // The first splash shows at once; the controller swaps in the others.
                Image image = global::Build.Ui<Image>(canvas.transform, "Splash" + (i + 1), i == 0);
                image.sprite = global::Build.Sprite("Splash" + (i + 1));
                splash.splashImages.Add(image.gameObject);
            }
            splash.blackImage = global::Build.Ui<Image>(canvas.transform, "Black", false);
            splash.blackImage.color = new Color(0f, 0f, 0f, 0f);
        });
    }
}

/*
 * On screens with a long aspect ratio, balances the canvas scaler between width and height and
 * insets the container by 70 units on the left and right.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
public class iPhoneXFix : MonoBehaviour
{
    [SerializeField] RectTransform container;

    private const float topOffest = 70;
    private const float bottomOffest = 45;
    public static bool IsiPhoneX
    {
        get
        {
            int width = Screen.width;
            int height = Screen.height;
            // True when the long side exceeds twice the short side, e.g. 2000 by 900 gives 2.22.
            return (height > width ? height / (float)width : width / (float)height) > 2;
        }
    }

    private void Awake()
    {
        if (container == null || !IsiPhoneX)
            return;
        var scaler = GetComponent<CanvasScaler>();
        if (scaler.screenMatchMode == CanvasScaler.ScreenMatchMode.MatchWidthOrHeight)
        {
            scaler.matchWidthOrHeight = 0.5f;
        }

        container.offsetMax = new Vector2(-topOffest, 0);
        container.offsetMin = new Vector2(topOffest, 0);
    }

}

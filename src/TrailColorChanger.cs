/*
 * Cycles the trail's start color from red to blue to green and back to red, spending duration
 * seconds on each leg. t tracks progress through the current leg from 0 to 1, and nextColor
 * selects which leg to interpolate.
 */
using UnityEngine;

public class TrailColorChanger : MonoBehaviour
{
    TrailRenderer myTrailRenderer;
    Color color;
    /// <summary>
    /// Seconds per color leg; t advances by deltaTime divided by this each frame.
    /// </summary>
    public float duration = 2f;
    float t = 0f;

    int nextColor=0;

    
    //0 - red to blue
    //1 - blue to green
    //2 - green to red


    void Start()
    {
        myTrailRenderer = GetComponent<TrailRenderer>();
        color = new Color(255, 0, 0);
        myTrailRenderer.startColor = color;
    }
    void Update()
    {

        if (t < 1)
        {
            // For example, with duration 2 and a 0.5 second frame, t grows by 0.25.
            t += Time.deltaTime / duration;
        }
        else
        {
            // Color.Lerp clamps t, so the leg's end color is reached exactly. These checks pick
            // the next leg from it; for example, ending on blue selects leg 1.
            t = 0;
            if (color == Color.blue)
                nextColor = 1;
            if (color == Color.green)
                nextColor = 2;
            if (color == Color.red)
                nextColor = 0;
        }

        switch (nextColor)
        {
            case 0:

                color = Color.Lerp(Color.red, Color.blue, t);
                break;
            case 1:
                color = Color.Lerp(Color.blue, Color.green, t);
                break;
            case 2:
                color = Color.Lerp(Color.green, Color.red, t);
                break;
        }

        myTrailRenderer.startColor = color;
    }
}

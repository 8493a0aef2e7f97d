using UnityEngine;

public class DoubleclickSpawner : MonoBehaviour
{
    float catchTime = 0.25f;
    float lastClickTime = 0;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            // Clicks under 0.25 s apart count as a double click; the time is reset on every click.
            if (Time.time - lastClickTime < catchTime)
            { 
                print("done:" + (Time.time - lastClickTime).ToString());
            }
            else
            {
                print("miss:" + (Time.time - lastClickTime).ToString());
            }
            lastClickTime = Time.time;
        }

    }
}

/*
 * Sweeps the column object across this camera, endlessly, from camera x + orthographicSize + the
 * column's x scale to the mirrored point on the left, taking travelTime seconds, then waits one
 * second. The sweep pauses whenever the main camera's follow target is missing or its
 * SpriteRenderer is disabled, because the timer advances only then.
 */
using UnityEngine;
using System.Collections;

public class ColumnCamera : MonoBehaviour {


    
    public float travelTime = 2f;
    public GameObject column;
    Camera thisCam;
    void Awake()
    {         
        thisCam = GetComponent<Camera>();
        column.transform.position = new Vector3(transform.position.x + thisCam.orthographicSize + column.transform.localScale.x, column.transform.position.y, column.transform.position.z);

        StartCoroutine(StartColumn());
    }

    IEnumerator StartColumn()
    {
        while (true)
        {
            // The start is recomputed each cycle so the sweep follows where the camera is now; y
            // and z are kept.
            column.transform.position = new Vector3(transform.position.x + thisCam.orthographicSize + column.transform.localScale.x, column.transform.position.y, column.transform.position.z);

            Vector3 startPos = column.transform.position;
            Vector3 endPos = new Vector3(transform.position.x - thisCam.orthographicSize - column.transform.localScale.x, column.transform.position.y, column.transform.position.z);

            float timer = 0f;

            while (timer <= travelTime)
            {
                if (Camera.main.GetComponent<CameraFollowTarget>().target != null && Camera.main.GetComponent<CameraFollowTarget>().target.GetComponent<SpriteRenderer>().enabled)
                {
                    timer += Time.deltaTime;

                    // timer / travelTime is the fraction travelled: with travelTime 2 and timer 1
                    // the column is halfway.
                    Vector3 newPos = Vector3.Lerp(startPos, endPos, timer / travelTime);
                    column.transform.position = new Vector3(newPos.x, column.transform.position.y, column.transform.position.z);
                }
                yield return null;
            }

            yield return new WaitForSeconds(1f);
        }
    }
    
}

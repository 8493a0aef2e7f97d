/*
 * Scrolls background columns across a background camera in step with the main camera's horizontal
 * movement rather than with time. Awake derives the camera half-width from the orthographic size
 * and the screen aspect. SpawnColumn repeatedly parks a column just off the right side and waits a
 * random delay. It then advances a timer by the main camera's x displacement times speed and lerps
 * the column toward the left side. Pickup events from GameStateController flip direction or ramp
 * speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColumnSpawner : MonoBehaviour
{
    public GameObject column;
    public GameObject column2;
   
    public Camera bgCam;

    float actualCamWidth;

    float safetyDistance = 5;
    public float columnTravelTime = 1;

    private float speed = 1f;

    public int direction = 1;
    private void Awake()
    {
        float width = Screen.width;
        float height = Screen.height;
        // orthographicSize is half the view height, so this is half the view width; for example,
        // size 5 on a 1920x1080 screen gives about 8.89.
        actualCamWidth = bgCam.orthographicSize * (width / height);

    }
    float mainCamPreviousX;
    private void Start()
    {
        mainCamPreviousX = Camera.main.transform.position.x;
    }
    private void OnEnable()
    {
        // Subscribed on enable and removed on disable, so a disabled spawner ignores pickups.
        GameStateController.Instance.OnMirrorPickUp += InverseDirection;
        GameStateController.Instance.OnLightSpeedPickUp += SpeedUp;
    }
    private void OnDisable()
    {
        if (GameStateController.Instance != null)
        {
            GameStateController.Instance.OnMirrorPickUp -= InverseDirection;
            GameStateController.Instance.OnLightSpeedPickUp -= SpeedUp;
        }
    }
    void InverseDirection()
    {
        direction = -direction;
    }

    private IEnumerator SpawnColumn(GameObject column)
    {
        while(true) {
            //set each column to original position first and then move until it goes to the other side of the camera 
            column.transform.localPosition = new Vector3(actualCamWidth + safetyDistance, column.transform.localPosition.y, column.transform.localPosition.z);

            Vector3 defPosition = column.transform.localPosition;
            Vector3 tarPosition = new Vector3(-actualCamWidth - safetyDistance, column.transform.localPosition.y, column.transform.localPosition.z);
            yield return new WaitForSeconds(Random.Range(0f, 8f));
            mainCamPreviousX = Camera.main.transform.position.x;
            // This uses integer math. Direction 1 gives (1+1)/2 = 1, so the timer starts at 0 at
            // the right edge. Direction -1 gives 0, so the timer starts at columnTravelTime at the
            // left edge.
            float timer = columnTravelTime*(1 - (direction+1)/2);
            // The pass ends once the camera's movement pushes the timer outside
            // 0..columnTravelTime in either direction.
            while (timer <= columnTravelTime && timer >= 0)
            {
                // The timer only advances while the followed target exists and its sprite is
                // visible; otherwise the column holds still.
                if (Camera.main.GetComponent<CameraFollowTarget>().target != null && Camera.main.GetComponent<CameraFollowTarget>().target.GetComponent<SpriteRenderer>().enabled)
                {
                    //calculate the speed when main camera is moving 
                    timer += (Camera.main.transform.position.x - mainCamPreviousX) * speed;
                    var tempPos = Vector3.Lerp(defPosition, tarPosition, timer / columnTravelTime);
                    column.transform.localPosition = new Vector3(tempPos.x, column.transform.localPosition.y, column.transform.localPosition.z);
                    mainCamPreviousX = Camera.main.transform.position.x;
                }
                
                yield return null;
            }
        }
        
    }

    public void SpeedUp(bool onoff)
    {
        StartCoroutine(SpeedUpScrolling(onoff));
    }

    /// <summary>
    /// Ramps speed over about one second from its current value to six times it (on) or a sixth of
    /// it (off). For example, 1 goes to 6, then back to 1.
    /// </summary>
    private IEnumerator SpeedUpScrolling(bool onoff)
    {
        var defSpeed = speed;
        var tarspeed = 0f;
        if (onoff)
        {
            tarspeed = defSpeed * 6;
        }
        else
        {
            tarspeed = defSpeed / 6;
        }
        float timer = 0;
        while (timer <= 1)
        {
            timer += Time.deltaTime;
            speed = Mathf.Lerp(defSpeed, tarspeed, timer);
            yield return null;
        }
    }
}

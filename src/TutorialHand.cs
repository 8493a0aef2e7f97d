/*
 * Moves a hand toward objectToFollow each frame. It is rotated to point at the target, eased
 * toward a spot 250 units along normalizedDirection from it, clamped in x to a band around the
 * main camera, and pulsed along the pointing line.
 */
using UnityEngine;

public class TutorialHand : MonoBehaviour
{
    public GameObject objectToFollow;
    public Vector2 normalizedDirection;

    public float handWobblingAmount = 200;
    private float currentWobbling;
    private float targetWobbling;
    private float width;
    private float height;

    void Awake()
    {
        targetWobbling = handWobblingAmount;
    }

    // Update is called once per frame
    void Update()
    {
        width = Screen.width;
        height = Screen.height;
        // Target flips between handWobblingAmount and 0: with 200, once within 5 of 200, |200 -
        // 200| gives 0, and later |0 - 200| gives 200 again.
        currentWobbling = Mathf.Lerp(currentWobbling, targetWobbling, Time.deltaTime * 5);
        if (Mathf.Abs(targetWobbling - currentWobbling) < 5)
        {
            targetWobbling = Mathf.Abs(targetWobbling - handWobblingAmount);
        }
        Vector3 _targetDir = (objectToFollow.transform.position - transform.position);

        // Signed angle from the hand's up to the target; the z sign of the cross product chooses
        // the turn direction.
        Vector3 _rotTarget = new Vector3(0, 0, Vector2.Angle(transform.up, _targetDir)* Mathf.Sign(Vector3.Cross(transform.up,(objectToFollow.transform.position- transform.position)).z));
        transform.Rotate(_rotTarget);
        // The wobble offset is added toward the target before easing and clamping and taken off
        // afterwards.
        transform.position += (objectToFollow.transform.position - transform.position).normalized * currentWobbling;
        transform.position = Vector3.Lerp(transform.position, objectToFollow.transform.position + new Vector3(normalizedDirection.x,normalizedDirection.y,0) * 250, Time.deltaTime * 2);
        transform.position = new Vector3(Mathf.Clamp(transform.position.x,Camera.main.transform.position.x - (( Camera.main.orthographicSize * (width/height)) - 200), Camera.main.transform.position.x + (Camera.main.orthographicSize * (width/height) * 2 - 400)),
        transform.position.y,
        transform.position.z);
        transform.position -= (objectToFollow.transform.position - transform.position).normalized * currentWobbling;
    }
}

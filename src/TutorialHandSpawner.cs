/*
 * Static helpers that load tutorial prefabs from Resources and instantiate them. They spawn either
 * a hand rotated toward a direction and set to follow a target, or a message box with its text
 * set. The static fields only hold the most recently loaded prefab and are reloaded on every call.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialHandSpawner : MonoBehaviour
{
    private static GameObject tutorialHand;

    private static GameObject tutorialText;

    private static GameObject tutorialTextLarge;

    public static GameObject PointAt(Transform pointOfInterest, Vector2 normalizedDirection)
    {
        tutorialHand = Resources.Load<GameObject>("tutorialHand");
        // Builds a signed angle about Z from up to the direction. Angle gives 0 to 180 and the
        // sign of the cross product's z picks the side, so (1,0) gives -90, (-1,0) gives +90 and
        // (0,-1) gives 180.
        Vector3 rotation = new Vector3(0, 0, Vector2.Angle(Vector2.up, normalizedDirection) * Mathf.Sign(Vector3.Cross(Vector3.up, normalizedDirection).z));
        var hand = Instantiate(tutorialHand, pointOfInterest.transform.position, Quaternion.Euler(rotation));
        hand.GetComponent<TutorialHand>().objectToFollow = pointOfInterest.gameObject;
        hand.GetComponent<TutorialHand>().normalizedDirection = normalizedDirection;
        return hand;
    }

    public static GameObject SpawnTutorialText(Vector3 placeToSpawn, string msg, bool spawnLarge = false)
    {
        if (!spawnLarge)
        {
            tutorialText = Resources.Load<GameObject>("tutorialMessage");
        }
        else
        {
            tutorialTextLarge = Resources.Load<GameObject>("tutorialMessage_large");
            tutorialText = tutorialTextLarge;
        }
        // Spawned at the given x and y with z fixed at -10, and the first child Text gets msg.
        var msgField = Instantiate(tutorialText, new Vector3(placeToSpawn.x, placeToSpawn.y, -10), Quaternion.identity);
        msgField.GetComponentInChildren<Text>().text = msg;
        return msgField;
    }

    public static GameObject SpawnSimpleTutorialTextSimple(Vector3 placeToSpawn, string msg, bool spawnLarge = false)
    {
        if (!spawnLarge)
        {
            tutorialText = Resources.Load<GameObject>("simpleTutorialTextSmall");
        }
        else
        {
            tutorialTextLarge = Resources.Load<GameObject>("simpleTutorialTextLarge");
            tutorialText = tutorialTextLarge;
        }
        var msgField = Instantiate(tutorialText, new Vector3(placeToSpawn.x, placeToSpawn.y, -10), Quaternion.identity);
        msgField.GetComponentInChildren<Text>().text = msg;
        return msgField;
    }
}

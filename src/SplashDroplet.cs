/*
 * Flies a droplet to a target point, then stains what lies near it. Initalize stores the colour
 * and rotation and starts the flight coroutine. On arrival, SplashAt gathers colliders within
 * radius 7 and hands static sprite objects to SplatterHandler as one shared splash, and each
 * moving collider as its own splash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplashDroplet : MonoBehaviour
{
    public float speed = 1;
    private Color splashColor;
    private int targetRotation;
    private IEnumerator FlyToDestination(Vector3 destination)
    {
        float timer = 0;
        Vector3 defPos = transform.position;
        float distance = Vector3.Distance(destination, defPos);
        while (timer <= 1f)
        {
            // Dividing by distance keeps the droplet at speed units per second whatever the range:
            // 10 units at speed 5 takes 2 seconds.
            timer += Time.deltaTime * speed/distance;
            transform.position = Vector3.Lerp(defPos, destination, timer);
            yield return null;
        }

        SplashAt(destination, targetRotation, splashColor);
    }

    void SplashAt(Vector3 splashPosition, int rotation, Color splashColor)
    {
        Collider2D[] stainObj = Physics2D.OverlapCircleAll(splashPosition, 7f);
        List<Collider2D> movingColliders = new List<Collider2D>();
        List<Transform> staticObjects = new List<Transform>();

        foreach (var item in stainObj)
        {
            if (!item.CompareTag("Player"))
            {
                // Static targets need a sprite in their hierarchy and must be neither moving
                // colliders nor pickups; player-tagged colliders are left out of both lists.
                if (item.GetComponentInChildren<SpriteRenderer>() != null &&
                    !item.CompareTag("MovingCollider")
                    && item.GetComponent<GamePlayModifierPickUp>() == null)
                {
                    staticObjects.Add(item.transform);
                }

                if (item.CompareTag("MovingCollider"))
                {
                    movingColliders.Add(item);
                }
            }
        }

        // Without static targets no static splash is created; moving colliders are still handled
        // below.
        if (staticObjects.Count > 0)
        {
            SplatterHandler.Instance.CreateStaticSplash(staticObjects, splashPosition, splashColor, rotation,
                SplatterObject.SplatterTypes.DistanceSplash);
        }

        foreach (var mItem in movingColliders)
        {
            SplatterHandler.Instance.CreateDynamicSplash(mItem.transform, splashPosition, splashColor, rotation,
                SplatterObject.SplatterTypes.DistanceSplash);
        }
    }

    public void Initalize(Vector3 targetPosition, float rotation, Color color)
    {
        splashColor = color;
        // Rotation is truncated to whole degrees, so 45.9 becomes 45.
        targetRotation = (int) rotation;
        StartCoroutine(FlyToDestination(targetPosition));
        // The trail is tinted at once, while the splash colour is used only on arrival.
        GetComponent<TrailRenderer>().material.SetColor("_Color", color);

    }
}

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Camera that draws the stars flying between the lab's vial buttons and the machine. Positions
/// are passed as screen points, so a star can fly between objects seen by another camera.
/// </summary>
[RequireComponent(typeof(Camera))]
public class StarCamera : MonoBehaviour
{
    private static StarCamera instance;

    public static StarCamera Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Star copied for each shot, tinted with the liquid's colour.
    /// </summary>
    [SerializeField]
    private SpriteRenderer starPrefab;

    /// <summary>
    /// Seconds a star takes from start to end.
    /// </summary>
    [SerializeField]
    private float flightTime = 0.5f;

    /// <summary>
    /// Distance in front of this camera at which stars fly.
    /// </summary>
    [SerializeField]
    private float starDistance = 10f;

    private Camera starCamera;

    private void Awake()
    {
        instance = this;
        starCamera = GetComponent<Camera>();
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Screen point (pixels, z = distance from the camera) of a world position seen by cam.
    /// </summary>
    public static Vector3 TransformWorldSpaceToScreenSpace(Vector3 worldPosition, Camera cam)
    {
        return cam.WorldToScreenPoint(worldPosition);
    }

    /// <summary>
    /// Flies a star of liquid colour color (fColors index: 0 green to 4 pink) from one screen point
    /// to another, then removes it and calls onArrived.
    /// </summary>
    public void ShootStar(Vector3 from, Vector3 to, int color, Action onArrived)
    {
        StartCoroutine(Fly(from, to, color, onArrived));
    }

    private IEnumerator Fly(Vector3 from, Vector3 to, int color, Action onArrived)
    {
        Vector3 start = ToWorld(from);
        Vector3 end = ToWorld(to);

        SpriteRenderer star = Instantiate(starPrefab, start, Quaternion.identity, transform);
        star.color = Profile.Instance.DictfluidColors[(fColors)color];
        star.gameObject.SetActive(true);

        float t = 0f;
        while (t < flightTime)
        {
            t += Time.deltaTime;
            star.transform.position = Vector3.Lerp(start, end, Mathf.Clamp01(t / flightTime));
            yield return null;
        }

        Destroy(star.gameObject);
        onArrived();
    }

    private Vector3 ToWorld(Vector3 screenPoint)
    {
        return starCamera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, starDistance));
    }
}

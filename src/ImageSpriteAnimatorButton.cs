/*
 * Cycles an Image through defaultSprites every secBetweenSprites seconds while enabled. After a
 * pointer press it shows the same index from selectedSprites instead, until the pointer exits. The
 * loop starts in OnEnable and is stopped, with the frame index reset, in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageSpriteAnimatorButton : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerExitHandler
{
    public float secBetweenSprites = 0.1f;
    public List<Sprite> defaultSprites;
    public List<Sprite> selectedSprites;

    private Image image;
    private int index;
    private Coroutine animCoroutine;

    private bool isOnPointerDown;

    void Awake()
    {
        image = GetComponent<Image>();
    }

    void OnEnable()
    {
        StartAnimation();
    }

    void OnDisable()
    {
        StopAnimation();
    }

    void StartAnimation()
    {
        animCoroutine = StartCoroutine(AnimE());
    }

    void StopAnimation()
    {
        if (animCoroutine != null)
        {
            StopCoroutine(animCoroutine);
            animCoroutine = null;
            // Restarting after a disable therefore begins again at the first frame.
            index = 0;
        }
    }

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        isOnPointerDown = true;
    }

    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Only leaving the button clears the pressed look; releasing the pointer inside it does
        // not.
        isOnPointerDown = false;
    }

    IEnumerator AnimE()
    {
        while (enabled)
        {
            if (!isOnPointerDown)
            {
                image.sprite = defaultSprites[index];
            }
            else
            {
                image.sprite = selectedSprites[index];
            }

            index++;

            // Wraps on the count of defaultSprites, so selectedSprites needs at least as many
            // sprites.
            if (index >= defaultSprites.Count)
            {
                index = 0;
            }

            yield return new WaitForSeconds(secBetweenSprites);
        }
    }
}

/*
 * Pools UI images and animates pickup icons from a screen position to the matching counter on the
 * canvas. Start creates ten hidden copies of the prefab in the free list. Each flight moves one
 * copy from free to used, sizes it to fit the prefab box with the sprite's aspect kept, and lerps
 * it to the FlyUpTargets element of the requested type. The copy then goes back to the free list
 * and the UI texts refresh. OnDisable returns all in-flight images to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlyUp : MonoBehaviour
{
    private List<GameObject> freeGameObjects = new List<GameObject>();
    private List<GameObject> usedGameObjects = new List<GameObject>();
    [SerializeField] private GameObject flyUpImages;
    private Vector2 flyUpImagesSize;

    private FlyUpTargets[] targets;

    public Canvas canvas;
    
    private static FlyUp instance;
    public static FlyUp Instance 
    { 
        get {
            return instance;
        } 
    }

    private void Awake()
    {
        // Set in Awake so pickups can reach this object through Instance; any later FlyUp that
        // wakes replaces the reference.
        instance = this;
    }

    void Start()
    {
        // The pool never grows, so a request made while all ten images are in flight is dropped
        // without an animation.
        for (int i = 0; i < 10; i++)
        {
            var go = Instantiate(flyUpImages, transform);
            go.GetComponent<Image>().enabled = false;
            freeGameObjects.Add(go);
        }

        flyUpImagesSize = flyUpImages.GetComponent<RectTransform>().sizeDelta;
        targets = FindObjectsOfType<FlyUpTargets>();
        // Resolved in Start and overwrites any inspector value, so callers reading
        // canvas.scaleFactor depend on Start having run.
        canvas = GetComponentInParent<Canvas>();
    }

    private void OnDisable()
    {
        foreach (var usedObject in usedGameObjects)
        {
            StopAllCoroutines();
            freeGameObjects.Add(usedObject);
            usedObject.GetComponent<Image>().enabled = false;
        }
        usedGameObjects.Clear();
    }

    public void UseFlyUpObject(Sprite sprite, Vector2 startPos, FlyUpTypes targetType)
    {
        StartCoroutine(FlyUpItem(sprite, startPos, targetType));
    }

    IEnumerator FlyUpItem(Sprite sprite, Vector2 startPos, FlyUpTypes targetType)
    {
        if (freeGameObjects.Count > 0)
        {
            var img = freeGameObjects[0].GetComponent<Image>();
            img.sprite = sprite;
            img.enabled = true;
            var go = freeGameObjects[0];
            usedGameObjects.Add(go);
            freeGameObjects.Remove(go);

            float i = 0f;
            var rt = go.GetComponent<RectTransform>();
            rt.anchoredPosition = startPos;
            go.transform.localScale = Vector2.one;
            float sizeDivider = 1f;
            var rect = sprite.rect;
            var spRect = new Vector2(rect.width, rect.height);
            // Fits the longer side to the prefab box. A 200x100 sprite with a 50x50 box gives a
            // divider of 0.25 and a final size of 50x25.
            if (spRect.x < spRect.y) //height bigger
            {
                sizeDivider = flyUpImagesSize.y / spRect.y;
            }
            else //width bigger
            {
                sizeDivider = flyUpImagesSize.x / spRect.x;
            }
            
            // DNA icons are drawn 30% larger than other types.
            rt.sizeDelta = (spRect * sizeDivider) * (targetType == FlyUpTypes.DNA ? 1.3f : 1f);
            var flightStart = go.transform.position;
            // i grows by three per second, so a flight lasts about a third of a second. The target
            // is re-read every frame, so a counter that moves is still reached.
            while (i < 1f)
            {
                i += Time.deltaTime * 3f;
                rt.position = Vector2.Lerp(flightStart, TargetPosition(targetType), Mathf.Min(1f, i));
                yield return null;
            }

            freeGameObjects.Add(go);
            usedGameObjects.Remove(go);
            img.enabled = false;
            // Counters refresh only when an icon arrives, not when the pickup happens.
            UIHandler.Instace.UpdateTexts();
        }
    }

    public Vector3 TargetPosition(FlyUpTypes type)
    {
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].Type == type)
            {
                return targets[i].GetComponent<RectTransform>().position;
            }
        }
        // With no target of that type, the icon flies to position zero.
        return Vector3.zero;
    }
}

/*
 * Animates one splash. Initialize picks the sprite for the splatter type, records the base scale
 * once and sets a random target scale. Splash then grows it from zero along splatterCurve over
 * time seconds, while tinting the sprite and child particle materials.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplatterObject : MonoBehaviour
{
    public enum SplatterTypes
    {
        Simple,
        DistanceSplash
    }
    [System.Serializable]
    public class SplatterSprites
    {
        public Sprite sprite;
        public SplatterTypes splatterType;
    }
    public Color color;
    public int stencil;
    Vector3 defLocalScale;
    Vector3 newScale;
    bool inited = false;
    public float time;
    public AnimationCurve splatterCurve;
    [SerializeField]
    ParticleSystem ps;
    public SplatterSprites[] splatterSprites;
    public void Initialize(SplatterTypes type)
    {
        foreach(var item in splatterSprites)
        {
            if(item.splatterType == type)
            {
                GetComponent<SpriteRenderer>().sprite = item.sprite;
            }
        }
        // The base scale is captured only on the first call, so a reused splash does not compound
        // earlier random scales.
        if (!inited)
        {
            defLocalScale = transform.localScale;
        }
        // Target is 1x to 2x the base; for example (1, 1, 1) might become (1.5, 1.5, 1.5).
        newScale = defLocalScale * Random.Range(1f,2f);
        transform.localScale = Vector3.zero;
        inited = true;
        StartCoroutine(Splash());
    }

    IEnumerator Splash()
    {
        float timer = 0;
        // Motion starts at the character's body, not at the splash, and ends 2 or 3 units away
        // along the body-to-splash direction (int Random.Range excludes 4).
        Vector3 dir = (transform.position - CharacterHandler.Instance.ActualCharacter.body.transform.position).normalized;
        Vector3 defPos = CharacterHandler.Instance.ActualCharacter.body.transform.position;
        Vector3 newPos = defPos +new Vector3(dir.x,dir.y ,0) * Random.Range(2,4);
        // Particles are turned to face back toward the character.
        ps.transform.rotation = Quaternion.LookRotation(-dir);
        GetComponent<SpriteRenderer>().color = color;
        ParticleSystemRenderer[] psr = GetComponentsInChildren<ParticleSystemRenderer>();
        if (psr != null)
        {
            foreach (var item in psr)
            {
                if(item != null)
                {
                    item.material.color = color;
                } 
                // Particles share the splash's stencil value so they are masked like the sprite.
                item.material.SetInt("_StencilValue", stencil);
            }
        }
        ps.Play();
        while(timer < time)
        {
            timer += Time.deltaTime;
            float t = splatterCurve.Evaluate(timer / time);
            transform.localScale = Vector3.Lerp(Vector3.zero, newScale, t);
            transform.position = Vector3.Lerp(defPos, newPos, t);            
            yield return null;
        }
    }
}

/*
 * On Start gives the renderer a random sprite from the list, or disables the object if the list is
 * empty.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class RandomSprite : MonoBehaviour
{
    [SerializeField] Sprite[] sprites;

    // Use this for initialization
    void Start()
    {
        if (sprites.Length > 0)
            GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
        else
            this.gameObject.SetActive(false);
    }
}

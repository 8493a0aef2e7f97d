/*
 * Kills a player on first trigger contact, then shows the sprung sprite.
 */
using UnityEngine;

public class BearTrap : MonoBehaviour
{
    public Sprite activatedSprite;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<CharacterMover>().Die(true, false, true);
            // With the box collider off, later entries no longer set it off.
            GetComponent<BoxCollider2D>().enabled = false;
            GetComponent<SpriteRenderer>().sprite = activatedSprite;
        }

    }
}

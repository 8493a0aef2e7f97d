/*
 * Calls Die on any player-tagged collider entering the trigger, passing evenWithHelmet as its
 * second argument.
 */
using UnityEngine;

public class KillOnContact : MonoBehaviour
{
    public bool evenWithHelmet;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<CharacterMover>().Die(true, evenWithHelmet, true);
        }

    }
}

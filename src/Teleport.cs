/*
 * Holds a serialized target transform and a trigger handler that filters on the Player tag.
 */
using UnityEngine;

public class Teleport : MonoBehaviour
{
    [SerializeField] private Transform target;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
        }
    }
}

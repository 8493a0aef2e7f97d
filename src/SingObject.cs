/*
 * Plays the AudioSource on this GameObject whenever another 2D collider enters its trigger.
 */
using ALLETOR;
using UnityEngine;

public class SingObject : MonoBehaviour
{
    private AudioSource source;
    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        source.Play();
    }
}

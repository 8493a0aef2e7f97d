/*
 * Kills a player that collides with the spike unless its CharacterMover reports it invincible. A
 * coroutine eases the graphic child back along the spike's down direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpikeKillOnContact : MonoBehaviour
{

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.collider.CompareTag("Player"))
        {
            if (!collision.collider.GetComponent<CharacterMover>().currentlyInvincible)
            {
                collision.collider.GetComponent<CharacterMover>().Die(true,false, true);
            }
        }
    }

    public GameObject graphicChild;

    public float drawBackSpeed = 1;
    public float drawBackAmount = 1;
    private Vector3 tarPosition;

    IEnumerator DrawBack()
    {
        float timer = 0;
        // Target is drawBackAmount units opposite transform.up from where the graphic is now.
        tarPosition = graphicChild.transform.position - transform.up * drawBackAmount;
        Vector3 oldPos = graphicChild.transform.position;
        // The move lasts 1 / drawBackSpeed seconds: speed 2 finishes in half a second, and the
        // lerp reaches the target as timer passes that time.
        while (timer <= (1f / drawBackSpeed))
        {
            timer += Time.deltaTime;
            graphicChild.transform.position = Vector3.Lerp(oldPos, tarPosition, timer / (1f / drawBackSpeed));
            yield return null;
        }
    }
}

/*
 * Each physics step pushes the chain's last rigidbody by the map's scroll velocity plus a random
 * horizontal jitter within plus or minus randomization.
 */
using UnityEngine;

public class PhysicsDrivenChain : MonoBehaviour {

    public Rigidbody2D lastPart;

    public float randomization = 5f;


    void FixedUpdate()
    {
        lastPart.AddForce(ScrollableMapPanel.Instance.velocity + new Vector2(Random.Range(-randomization, randomization), 0), ForceMode2D.Force);
    }
}

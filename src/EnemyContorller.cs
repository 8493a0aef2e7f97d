/*
 * Makes the enemy's Rigidbody2D dynamic while the scene is in edit mode and kinematic otherwise,
 * rechecked every frame.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class EnemyContorller : MonoBehaviour
{
    [SerializeField] private EnemyType enemyType;

    Rigidbody2D rb;

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        
    }

    private void Update()
    {
        if (GameStateController.Instance.SceneMode == SceneMode.Edit)
        {
            rb.isKinematic = false;
            return;
        }
        rb.isKinematic = true;
    }
}

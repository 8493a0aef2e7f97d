/*
 * Spawns the assigned background prefab as a child of this object when the scene starts.
 */
using UnityEngine;

public class BackGroundManager : MonoBehaviour
{
    [SerializeField] private GameObject background;

    void Start()
    {
        Instantiate(background, transform);
    }

}

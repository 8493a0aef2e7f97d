/*
 * Holds a public inputEnabled flag on a scene object, which Instance finds with FindObjectOfType
 * on first use and then caches.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : MonoBehaviour
{
    public bool inputEnabled = true;

    private static InputManager instance;
    public static InputManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<InputManager>();
            }

            return instance;
        }
    }

    void Awake()
    {
    }
}

/*
 * Keeps a static Instance pointing at the most recently started BackGround. When another one
 * starts, it destroys the GameObject of the one before it.
 */
using UnityEngine;
using Newtonsoft.Json;

public class BackGround : MonoBehaviour
{
    private static BackGround instance;
    public static BackGround Instance
    {
        get { return instance; }
    }


    public UnityEngine.Camera BackgroundCamera;

    // Start is called before the first frame update
    void Start()
    {
        if (instance)
        {
            Destroy(instance.gameObject);
        }
        instance = this;
    }

    private void OnDestroy()
    {
        // This check stops a replaced, older object from clearing the reference to the one that
        // replaced it.
        if (instance == this)
        {
            instance = null;
        }
    }
}

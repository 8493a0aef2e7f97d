using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Runs every frame. An object spawned with no children is destroyed on its first Update.
        if (this.transform.childCount == 0)
        {
            Destroy(gameObject);
        }
    }
}

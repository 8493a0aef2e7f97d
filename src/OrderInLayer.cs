/*
 * Copies orderInLayer to the MeshRenderer's sorting order in Awake and whenever the value is
 * edited in the Inspector.
 */
using UnityEngine;

public class OrderInLayer : MonoBehaviour
{
    public int orderInLayer = 0;
	// Use this for initialization
	void Awake ()
    {
        Set();		
	}
	
	private void Set()
    {
        // Needs a MeshRenderer on the same object, or this throws.
        base.gameObject.GetComponent<MeshRenderer>().sortingOrder = orderInLayer;
    }

    void OnValidate()
    {
        Set();
    }
}

/*
 * A component that attaches a category number and an id to a game object.
 */
using UnityEngine;

public class ItemIndex : MonoBehaviour
{
    public int category;
    public int id;
}

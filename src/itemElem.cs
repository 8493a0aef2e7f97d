/*
 * Holds references to one UI entry's state objects, select button, preview images and unlock text.
 */
using UnityEngine;
using UnityEngine.UI;

public class itemElem : MonoBehaviour
{
    public GameObject unlocked;
    public GameObject locked;
    public GameObject newItem;
    public Button selectButton;
    public Image[] previewImages;
    [SerializeField] public Text unlockText;
}

/*
 * Holds the UI references for a recipe book's left page, which Recipes.InitBook fills with recipe
 * details.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageLeft : MonoBehaviour
{
    [HideInInspector]
    public UICharacterController blob;
    public RectTransform characterPositioner;
    public Text blobIndex;
    public Text blobName;
    public Text nickName;
    public Text lifeTime;
    public Text energy;
}

/*
 * Every frame, in edit mode as well, writes yLower and yUpper into the text material's world-Y
 * limit properties, so edits to the fields show at once.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CountingTextSetter : MonoBehaviour
{
    public Text text;
    [SerializeField]
    public float yUpper = -165;
    [SerializeField]
    public float yLower = -315;

    const string yUpperLimitPropertyName = "_WorldYUpperLimit";
    const string yLowerLimitPropertyName = "_WorldYLowerLimit";

    [ExecuteInEditMode]
    void Update()
    {
        text.material.SetFloat(yLowerLimitPropertyName, yLower);
        text.material.SetFloat(yUpperLimitPropertyName, yUpper);
    }
}

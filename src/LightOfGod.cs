/*
 * Activates target once InputNum receives the fixed eight-number sequence in order; any wrong
 * number locks input until the component is re-enabled.
 */
using UnityEngine;

public class LightOfGod : MonoBehaviour
{
    private int[] easterEggs = { 0, 1, 0, 3, 2, 0, 1, 3 };
    private int index = 0;
    public GameObject target;
    private bool valid = true;
    void OnEnable()
    {
        index = 0;
        valid = true;
    }
    public void InputNum(int _num)
    {
        if (!valid || index >= easterEggs.Length) return;
        if (_num != easterEggs[index])
        {
            valid = false;
            return;
        }
        // The last entry matched, so target is revealed and no further input is accepted.
        if (index == easterEggs.Length - 1)
        {
            target.SetActive(true);
            valid = false;
        }
        else
        {
            index += 1;
        }
    }
}

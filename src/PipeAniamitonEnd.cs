/*
 * Declares PrintEvent, whose body is empty, so calling it does nothing.
 */
using UnityEngine;

public class PipeAniamitonEnd : MonoBehaviour
{
    public void PrintEvent(int i)
    {
    }
}

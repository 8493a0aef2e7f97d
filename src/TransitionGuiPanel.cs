using UnityEngine;

/// <summary>
/// Marks a panel that is left through a transition: a DashGuiPanel opened after it keeps the
/// transition it was asked for.
/// </summary>
public class TransitionGuiPanel : MonoBehaviour
{
}

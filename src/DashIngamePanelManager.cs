/*
 * Panel manager for in-game screens. It activates effectRoot on Awake and turns off the base
 * Android back-button handling.
 */
using ALLETOR.GuiManager;
using UnityEngine;

public class DashIngamePanelManager : GuiPanelManager
{
    public GameObject effectRoot;

    protected override void Awake()
    {
        base.Awake();

        effectRoot.gameObject.SetActive(true);
    }

    protected override void CheckAndroidBackInput()
    {
        //prevent back button closing all
    }
}

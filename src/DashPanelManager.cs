/*
 * Start sets up input, preloads panels, activates effectRoot and opens a first panel. That panel
 * is initiallyOpen unless a "GUI" message names an "OpenPanel", and any "OpenPanelMessage" entries
 * are merged and passed along. It then hides the transition effect and sets the time scale to 1.
 * OpenMoreGames switches a canvas to overlay mode until the more-games panel is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using ALLETOR.Messenger;
using UnityEngine;

public class DashPanelManager : GuiPanelManager
{
    public GameObject effectRoot;

    private Canvas canvas;

    protected override void Start()
    {
        SetupInputModules();

        PanelsPreloader();

        effectRoot.gameObject.SetActive(true);

        string openFirstPanel = initiallyOpen.id;
        Dictionary<object, object> openFirstPanelMessage = new Dictionary<object, object>();

        var isMessage = false;
        List<Hashtable> hashTables = Messenger.Instance.ReceiveMessage("GUI");
        // Later messages win: the last OpenPanel chooses the panel, while entries merge across all
        // messages.
        foreach (Hashtable item in hashTables)
        {
            if (item != null && item["OpenPanel"] != null)
            {
                openFirstPanel = item["OpenPanel"] as string;
            }

            if (item != null && item["OpenPanelMessage"] != null)
            {
                foreach (DictionaryEntry dictionaryEntry in item["OpenPanelMessage"] as Hashtable)
                {
                    // A key repeated by a later message takes the later value.
                    openFirstPanelMessage[dictionaryEntry.Key] = dictionaryEntry.Value;
                }
                isMessage = true;
            }
        }

        // The dictionary is passed only if at least one message carried OpenPanelMessage.
        if (!isMessage)
        {
            OpenPanel(openFirstPanel);
        }
        else
        {
            OpenPanel(openFirstPanel, openFirstPanelMessage);
        }

        TransitionEffectHandler.Instance.Hide();
        Profile.Instance.TimeScaler(1);
    }

    public void OpenMoreGames(GameObject canvasToKill)
    {
        canvas = canvasToKill.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        // ResetCanvas unsubscribes itself, so each call restores the canvas once. The canvas field
        // holds only the canvas from the latest call.
        ZalderexMoreGames.MoreGamesPanelController.Instance.hidePanelEvent += ResetCanvas;
    }

    void ResetCanvas()
    {
        ZalderexMoreGames.MoreGamesPanelController.Instance.hidePanelEvent -= ResetCanvas;
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
    }
}

// Stand-in for the Zalderex "more games" cross-promotion SDK: a panel with nothing to promote. It
// shows when asked and raises hidePanelEvent when it is hidden again (its close button calls Hide).
using System;
using UnityEngine;

namespace ZalderexMoreGames
{
    public class MoreGamesPanelController : MonoBehaviour
    {
        private static MoreGamesPanelController instance;

        /// <summary>
        /// A hidden panel with its CloseButton, created on first use, that lives across scene loads.
        /// </summary>
        public static MoreGamesPanelController Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject panel = new GameObject("MoreGamesPanel");
                    panel.SetActive(false);
                    instance = panel.AddComponent<MoreGamesPanelController>();
                    GameObject close = new GameObject("CloseButton");
                    close.transform.SetParent(panel.transform);
                    close.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(instance.Hide);
                    DontDestroyOnLoad(panel);
                }
                return instance;
            }
        }

        public event Action hidePanelEvent;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            if (hidePanelEvent != null)
                hidePanelEvent();
        }
    }
}

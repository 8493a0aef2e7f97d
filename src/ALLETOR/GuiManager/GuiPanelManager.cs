using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ALLETOR.GuiManager
{
    /// <summary>
    /// Opens and closes a scene's panels and popups by id. The panels and popups are the
    /// GuiAnimatorControlledByPanel components under this GameObject. One panel is open at a time;
    /// popups stack over it, the last opened on top.
    /// </summary>
    public class GuiPanelManager : MonoBehaviour
    {
        private const string MessagePopupId = "Message Popup";

        private static GuiPanelManager instance;

        public static GuiPanelManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The panel opened when the scene starts.
        /// </summary>
        public GuiAnimatorControlledByPanel initiallyOpen;

        private readonly Dictionary<string, GuiAnimatorControlledByPanel> loadedPanels = new Dictionary<string, GuiAnimatorControlledByPanel>();

        /// <summary>
        /// Open popups, bottom first.
        /// </summary>
        private readonly List<GuiAnimatorControlledByPanel> openPopups = new List<GuiAnimatorControlledByPanel>();

        private GuiAnimatorControlledByPanel currentPanel;

        /// <summary>
        /// The panels opened before the current one, oldest first: the way back.
        /// </summary>
        private readonly List<string> panelHistory = new List<string>();

        protected virtual void Awake()
        {
            instance = this;
        }

        protected virtual void Start()
        {
            SetupInputModules();

            PanelsPreloader();

            OpenPanel(initiallyOpen.id);
        }

        protected virtual void Update()
        {
            CheckAndroidBackInput();
        }

        /// <summary>
        /// The Android back button (Escape) closes the top popup, or else goes back to the previous
        /// panel.
        /// </summary>
        protected virtual void CheckAndroidBackInput()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (GetTopPopup() != null)
                {
                    CloseTopPopup();
                }
                else
                {
                    BackToPreviousPanel();
                }
            }
        }

        /// <summary>
        /// The UI takes its input through the scene's EventSystem; one is created when the scene
        /// has none.
        /// </summary>
        protected void SetupInputModules()
        {
            if (EventSystem.current == null)
            {
                GameObject eventSystem = new GameObject("EventSystem");
                eventSystem.AddComponent<EventSystem>();
            }
        }

        /// <summary>
        /// Loads every panel and popup under this object, inactive ones included, by its id, and
        /// closes them all, so that the first OpenPanel shows only its panel.
        /// </summary>
        protected void PanelsPreloader()
        {
            foreach (GuiAnimatorControlledByPanel panel in GetComponentsInChildren<GuiAnimatorControlledByPanel>(true))
            {
                // Two panels with one id make Add throw.
                loadedPanels.Add(panel.id, panel);
                panel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Closes the open panel and then opens panel id with the messages. A panel already in the
        /// history goes back to it, dropping the panels opened after it; otherwise the closed
        /// panel joins the history. An id that is not loaded is logged and changes nothing.
        /// </summary>
        public void OpenPanel(string id, IDictionary<object, object> messages = null)
        {
            GuiAnimatorControlledByPanel panel = GetLoadedPanelWithId(id);
            if (panel == null)
            {
                Debug.LogError("GuiPanelManager: no panel with id \"" + id + "\" is loaded");
                return;
            }

            Dictionary<object, object> panelMessages = ToDictionary(messages);
            GuiAnimatorControlledByPanel closing = currentPanel;
            currentPanel = panel;

            int index = panelHistory.IndexOf(id);
            if (index >= 0)
            {
                panelHistory.RemoveRange(index, panelHistory.Count - index);
            }
            else if (closing != null && closing != panel)
            {
                panelHistory.Add(closing.id);
            }

            if (closing == null)
            {
                panel.Open(panelMessages);
                return;
            }

            // The new panel opens when the old one has finished closing, unless another panel was
            // asked for in the meantime.
            closing.Close(id, false, () =>
            {
                if (currentPanel == panel)
                {
                    panel.Open(panelMessages);
                }
            });
        }

        /// <summary>
        /// Opens popup id over the panel and the other popups. A popup that is already open stays
        /// as it is. An id that is not loaded is logged and changes nothing.
        /// </summary>
        public void OpenPopup(string id, IDictionary<object, object> messages = null)
        {
            GuiAnimatorControlledByPanel popup = GetLoadedPanelWithId(id);
            if (popup == null)
            {
                Debug.LogError("GuiPanelManager: no popup with id \"" + id + "\" is loaded");
                return;
            }
            if (openPopups.Contains(popup))
            {
                return;
            }

            openPopups.Add(popup);
            popup.Open(ToDictionary(messages));
        }

        /// <summary>
        /// Opens the "Message Popup" with a message, the negative or positive style and the buttons
        /// to show.
        /// </summary>
        public void OpenMessagePopup(string message, bool negative = true, params MessagePopupController.ButtonType[] buttons)
        {
            Dictionary<object, object> messages = new Dictionary<object, object>();
            messages.Add(MessagePopupController.MessageKeyEntry, message);
            messages.Add(MessagePopupController.MessageTypeEntry, negative);
            messages.Add(MessagePopupController.ActiveButtonTypesEntry, buttons);
            OpenPopup(MessagePopupId, messages);
        }

        /// <summary>
        /// Closes popup id when it is open.
        /// </summary>
        public void ClosePopup(string id)
        {
            int index = openPopups.FindIndex(popup => popup.id == id);
            if (index >= 0)
            {
                ClosePopupAt(index, false);
            }
        }

        public void CloseTopPopup()
        {
            if (openPopups.Count > 0)
            {
                ClosePopupAt(openPopups.Count - 1, false);
            }
        }

        /// <summary>
        /// Closes every open popup, top first. With immediately the popups skip their close
        /// animations.
        /// </summary>
        public void CloseAllPopup(bool immediately)
        {
            while (openPopups.Count > 0)
            {
                ClosePopupAt(openPopups.Count - 1, immediately);
            }
        }

        /// <summary>
        /// The id of the top popup, or null when no popup is open.
        /// </summary>
        public string GetTopPopup()
        {
            if (openPopups.Count == 0)
            {
                return null;
            }
            return openPopups[openPopups.Count - 1].id;
        }

        /// <summary>
        /// The id of the open panel (the one being opened while the previous one still closes), or
        /// null before the first panel opens.
        /// </summary>
        public string GetCurrentlyOpenPanelID()
        {
            return currentPanel != null ? currentPanel.id : null;
        }

        /// <summary>
        /// The id of the panel that Back would open, or null.
        /// </summary>
        public string GetPreviousPanelID()
        {
            return panelHistory.Count > 0 ? panelHistory[panelHistory.Count - 1] : null;
        }

        /// <summary>
        /// Opens the last panel of the history again, taking it off; false when there is none.
        /// </summary>
        public bool BackToPreviousPanel()
        {
            string previousPanelId = GetPreviousPanelID();
            if (previousPanelId == null)
            {
                return false;
            }
            OpenPanel(previousPanelId);
            return true;
        }

        /// <summary>
        /// The loaded panel or popup with this id, or null (also for a null id).
        /// </summary>
        public GuiAnimatorControlledByPanel GetLoadedPanelWithId(string id)
        {
            GuiAnimatorControlledByPanel panel;
            if (id != null && loadedPanels.TryGetValue(id, out panel))
            {
                return panel;
            }
            return null;
        }

        /// <summary>
        /// Closes an open popup, or the open panel (then no panel is open).
        /// </summary>
        internal void Close(GuiAnimatorControlledByPanel panel)
        {
            int index = openPopups.IndexOf(panel);
            if (index >= 0)
            {
                ClosePopupAt(index, false);
            }
            else if (panel == currentPanel)
            {
                currentPanel = null;
                panelHistory.Add(panel.id);
                panel.Close(null, false, null);
            }
        }

        private void ClosePopupAt(int index, bool immediately)
        {
            GuiAnimatorControlledByPanel popup = openPopups[index];
            openPopups.RemoveAt(index);

            // What shows next: the new top popup, else the panel.
            string nextId = GetTopPopup() ?? GetCurrentlyOpenPanelID();
            popup.Close(nextId, immediately, null);
        }

        private static Dictionary<object, object> ToDictionary(IDictionary<object, object> messages)
        {
            if (messages == null)
            {
                return null;
            }
            Dictionary<object, object> dictionary = messages as Dictionary<object, object>;
            return dictionary ?? new Dictionary<object, object>(messages);
        }
    }
}

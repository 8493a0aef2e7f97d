/*
 * Shows a message popup whose text, negative or positive styling and visible buttons come from the
 * dictionary passed on opening. Awake maps each inspector ButtonObject to its ButtonType, OnEnable
 * hides every listed button, and SetPanel then activates only the requested types, so each opening
 * starts with no buttons visible.
 */
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

public class MessagePopupController : DashGuiPopup
{
    public Text messageBox;
    [SerializeField]
    private GameObject negativeMessageObject;
    [SerializeField]
    private GameObject positiveMessageObject;

    /// <summary>
    /// Each value is a key into the buttons map; a requested type with no matching ButtonObject has
    /// no entry there.
    /// </summary>
    public enum ButtonType { Yes, Close, No, EarlyUnlock, BuyAnyway, Shop, Cloud, FreeCandy, IconCandy25, IconCandy50, IconCandy150, IconCandy10000 , IconMagnet, IconTriple, IconHelmet, IconTwins, Customization , CustomizationUnlock ,Clover, Normal, HardCore, ShopMiddle,QuitYes,QuitNo}

    [System.Serializable]
    public class ButtonObject : object
    {
        public ButtonType type;
        public Button button;
    }

    public List<ButtonObject> buttonObjects;
    private Dictionary<ButtonType, Button> buttons;

    /// <summary>
    /// OnOpened reads all three keys, so each must be present: a value convertible to a string, a
    /// bool and a ButtonType array.
    /// </summary>
    public const string MessageKeyEntry = "Message";
    public const string MessageTypeEntry = "Type";
    public const string ActiveButtonTypesEntry = "ActiveButtonTypes";

    public void SetPanel(object message, object negativePopup,object activeButtonTypes)
    {
        // Casts the raw dictionary values; a value of the wrong type fails at the cast.
        SetPanel(message.ToString(), (bool)negativePopup, (ButtonType[])activeButtonTypes);
    }

    public void SetPanel(string message, bool negativePopup, ButtonType[] activeButtonTypes)
    {
        messageBox.text = message;


        negativeMessageObject.SetActive(negativePopup);
        // The positive object is the inverse of the negative one, read back from the object just
        // set.
        positiveMessageObject.SetActive(!negativeMessageObject.activeSelf);

        foreach (ButtonType type in activeButtonTypes)
        {
            buttons[type].gameObject.SetActive(true);
        }
    }

    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);
        SetPanel(messages[MessageKeyEntry], messages[MessageTypeEntry], messages[ActiveButtonTypesEntry]);
        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.generalPopUpSound);
    }

    void Awake()
    {
        // Dictionary.Add throws on a duplicate key, so each ButtonType may appear only once in
        // buttonObjects.
        buttons = new Dictionary<ButtonType, Button>();
        foreach (ButtonObject buttonObject in buttonObjects)
        {
            buttons.Add(buttonObject.type, buttonObject.button);
        }
    }
    void OnEnable()
    {
        foreach (ButtonObject buttonObject in buttonObjects)
        {
            // Button references that are null or destroyed are skipped.
            if (buttonObject.button)
                buttonObject.button.gameObject.SetActive(false);
        }
    }
    public void OpenCustomizationScreen()
    {
        // Saves level data, asks the next scene to return to the map, then loads mainMenu with a
        // transition.
        GameStateController.Instance.SaveLevelData(0, false);
        Hashtable value = new Hashtable();
        Hashtable openPanelValue = new Hashtable();
        openPanelValue.Add("ShouldReturnToMap", "True");
        value.Add("OpenPanelMessage", openPanelValue);
        ALLETOR.Messenger.Messenger.Instance.SendMessageToNextScene(value);

        TransitionEffectHandler.LoadSceneWithTransition("mainMenu");
    }
    public void ClosePopup()
    {
        GuiPanelManager.Instance.ClosePopup("Message Popup");
    }
}

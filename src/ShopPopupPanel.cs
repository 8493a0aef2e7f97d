using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "Shop Popup". Its opening message names the page to show under "type" (a ShopPopupType
/// number, given as an int, a ShopPopupType, an IAPTypes or another enum of the same number; for
/// example 9, the gate page) and, for some pages, an index under "info" (the vial for the vial page,
/// the gate for the gate page, the recipe for the recipe page), which the ShopItems read as
/// additionalInfo. Only the sections of the asked-for page are shown; their ShopItems do the
/// buying.
/// </summary>
public class ShopPopupPanel : DashGuiPopup
{
    /// <summary>
    /// Group of shop items shown for one page type.
    /// </summary>
    [Serializable]
    public class Section
    {
        public ShopPopupType type;
        public GameObject root;
    }

    private static ShopPopupPanel instance;

    /// <summary>
    /// Set in Awake; looked up in the scene when a ShopItem asks first, because the items
    /// subscribe in their OnEnable, which may run before this panel's Awake.
    /// </summary>
    public static ShopPopupPanel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ShopPopupPanel>();
            }
            return instance;
        }
    }

    [SerializeField]
    private List<Section> sections = new List<Section>();

    [SerializeField]
    private Text coinText;

    [SerializeField]
    private Text reviveTokenText;

    [SerializeField]
    private Text dnaText;

    public Sprite vial1Symbol;
    public Sprite vial2Symbol;
    public Sprite vial3Symbol;
    public Sprite vial4Symbol;
    public Sprite vial5Symbol;

    /// <summary>
    /// Index given with the opening message under "info"; 0 when none was given.
    /// </summary>
    public int additionalInfo;

    /// <summary>
    /// Refresh calls of the shown ShopItems (each adds itself while enabled). Run after every
    /// opening, once additionalInfo is set.
    /// </summary>
    public Action AdditionalFunctions;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);

        ShopPopupType type = ShopPopupType.coin;
        additionalInfo = 0;
        if (messages != null)
        {
            if (messages.ContainsKey("type"))
            {
                type = (ShopPopupType)Convert.ToInt32(messages["type"]);
            }
            if (messages.ContainsKey("info"))
            {
                additionalInfo = Convert.ToInt32(messages["info"]);
            }
        }

        foreach (Section section in sections)
        {
            section.root.SetActive(section.type == type);
        }

        UpdateHeaderText();
        if (AdditionalFunctions != null)
        {
            AdditionalFunctions();
        }
    }

    /// <summary>
    /// Shows the player's current coins, revive tokens and DNA; called after every purchase.
    /// </summary>
    public void UpdateHeaderText()
    {
        PlayerData playerData = Profile.Instance.GetPlayerData();
        coinText.text = playerData.coin.ToString();
        reviveTokenText.text = playerData.reviveToken.ToString();
        dnaText.text = playerData.recipeSnippet.ToString();
    }
}

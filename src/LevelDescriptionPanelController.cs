/*
 * Fills in the level description screen from a "levelName" message of the form "name" or
 * "name;id", plus an optional "Author". A level with an id is treated as an online level that can
 * only be played. A level without one is the player's own, and can be shared once validated and
 * built when enough stars are collected. Star toggles and validation come from protected player
 * prefs, keyed by the level name. Back, Share, Play and Build act on the name, id and author
 * stored during OnOpened, and OnDisable clears the id for the next open.
 */
using System;
using System.Collections.Generic;
using System.Security.Policy;
using System.Text.RegularExpressions;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

public class LevelDescriptionPanelController : DashGuiPanel
{
    [SerializeField]
    private InputField levelNameField;

    [SerializeField]
    private Text levelHash;

    [SerializeField]
    private Button share;

    [SerializeField]
    private Button play;

    [SerializeField]
    private GameObject buildEnable;

    [SerializeField]
    private GameObject buildDisable;

    [SerializeField]
    private Text starText;

    [SerializeField]
    private GameObject valid;

    [SerializeField]
    private GameObject notValid;

    [SerializeField]
    private Text creator;

    public Toggle star1;

    public Toggle star2;

    public Toggle star3;

    private string levelID = "";

    private string levelName = "";

    private string author = "Test user";

    private bool validated;

    private int levelStarNumber;

    private void Start()
    {
        star1.isOn = false;
        star2.isOn = false;
        star3.isOn = false;
    }

    public void Back()
    {

        // SetLevelName stores the whole message, so a name still containing ';' carries an id and
        // comes from the online list.
        if (levelName.Contains(";"))
        {
            GuiPanelManager.Instance.OpenPanel("OnlineLevels Panel", null);
        }
        else
        {
            GuiPanelManager.Instance.OpenPanel("OwnLevels Panel", null);
        }
    }

    public void Share()
    {
        if (validated)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_NO_NETWORK"), true);
            }
            else
            {
                Dictionary<object, object> messages = new Dictionary<object, object>
            {
                { "levelName", levelName },
                { "qr", levelName },
                { "share", true },
                { "Author", author }
            };

                GuiPanelManager.Instance.OpenPanel("Share Panel", messages);
            }
        }
        else
        {
            GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_LEVEL_VALIDATION"), true);
        }
    }

    /// <summary>
    /// Toggles light up in order. For example, 2 turns on star1 and star2 and leaves star3 off.
    /// </summary>
    private void SetStars(int amountOfStars)
    {
        star1.isOn = amountOfStars > 0;
        star2.isOn = amountOfStars > 1;
        star3.isOn = amountOfStars > 2;
    }

    protected internal override void OnOpened(Dictionary<object, object> messages)
    {
        base.OnOpened(messages);
        bool isCalledWithLevel = false;
        if (messages != null)
        {
            isCalledWithLevel = messages.ContainsKey("levelName");
        }

        if (messages != null && messages.ContainsKey("levelName"))
        {
            // Splits "name;id". The name goes into the field and the id, when present, into
            // levelID and the hash text.
            string lvl = messages["levelName"].ToString();
            string[] lvls = lvl.Split(';');
            Debug.Log("====>>LevelName:" + lvl);

            this.levelNameField.text = lvls[0];
            if (lvls.Length > 1)
            {
                this.levelID = lvls[1];
                Debug.Log("====>>LevelID:" + levelID);
                levelHash.text = LocalizationManager.Instance.GetString("ID_LEVELID") + " " + this.levelID;
            }
            else
            {
                levelHash.text = LocalizationManager.Instance.GetString("ID_LEVELID") + " " + LocalizationManager.Instance.GetString("ID_MISSING_ID");
            }

            this.play.gameObject.SetActive(lvls.Length > 1);
            if (messages.ContainsKey("Author"))
            {
                creator.text = messages["Author"].ToString();
                SetLevelAuthor(messages["Author"].ToString());
            }
            else
            {
                creator.text = "Unknown";
            }
            if (lvls.Length > 1)
            {
                // With an id the star key uses the whole "name;id" string. Without one, lvls[0] is
                // the whole message, so both branches key the stars on the full message text.
                levelStarNumber = Protection.ProtectedPlayerPrefs.GetInt(lvl + "_stars");
            }
            else
            {
                levelStarNumber = Protection.ProtectedPlayerPrefs.GetInt(lvls[0] + "_stars");
            }
            SetStars(levelStarNumber);
            SetLevelName(messages["levelName"].ToString());
        }
        else
        {
            play.gameObject.SetActive(false);

            if (messages != null && messages.ContainsKey("Author"))
            {
                SetLevelName("");
                levelNameField.text = "";
                creator.text = messages["Author"].ToString();
                SetLevelAuthor(messages["Author"].ToString());
            }
            else
            {

                creator.text = "Unknown";

            }
            if (levelNameField.text == "")
            {
                star1.isOn = false;
                star2.isOn = false;
                star3.isOn = false;

            }
        }

        // The name can only be edited when no level was passed, which means a new level is being
        // created.
        levelNameField.interactable = !isCalledWithLevel;

        // Reads the flag that a three-star test run in the in-game panel stores under the same
        // name plus "_Validated". The play button visibility set earlier is overwritten here, and
        // again in the id branch below.
        validated = Protection.ProtectedPlayerPrefs.GetBool(levelName + "_Validated", false);
        valid.SetActive(validated);
        notValid.SetActive(!valid.activeSelf);
        this.play.gameObject.SetActive(validated);

        bool enoughStars = Profile.Instance.GetPlayerData().stars >= ConfigDatabase.Instance.levelSelectorUnlockStars;

        
        // Online levels hide all build, share and validation controls and always allow play.
        if (this.levelID != "")
        {
            buildEnable.SetActive(false);
            buildDisable.SetActive(false);
            share.gameObject.SetActive(false);
            notValid.SetActive(false);
            play.gameObject.SetActive(true);
        }
        else if (this.levelID == "")
        {
            share.gameObject.SetActive(true);
            buildEnable.SetActive(enoughStars || Profile.Instance.GetPlayerData().myLevelsDebug);
            buildDisable.SetActive(!buildEnable.activeSelf);
            // Shows progress toward unlocking building, for example "12/30" with 12 stars against
            // a required 30.
            starText.text = Profile.Instance.GetPlayerData().stars + "/" + ConfigDatabase.Instance.levelSelectorUnlockStars;
        }
    }

    public void SetLevelName(string name)
    {
        // \p{Cs} matches UTF-16 surrogate code units, so characters outside the Basic Multilingual
        // Plane, such as many emoji, are removed from the name.
        levelName = Regex.Replace(name, @"\p{Cs}", "");
    }

    public void SetLevelAuthor(string _author)
    {
        author = _author;
    }

    public void Play()
    {
        if (levelID == "")
        {
            LevelLoader.LoadLevel(levelName, "LevelDescriptionPanel", author);
        }
        else
        {
            LevelLoader.LoadLevel(levelName, "LevelDescriptionPanel", author);
        }
    }

    public void Build()
    {
        // A non-empty name that fails CheckStringValid is refused with a fixed message before any
        // file or id handling.
        if (!String.IsNullOrEmpty(levelName) && !MainMenuController.Instance.CheckStringValid(levelName))
        {
            GuiPanelManager.Instance.OpenMessagePopup("该名称无法使用", true, MessagePopupController.ButtonType.Close);
            return;
        }

        if (levelName != null && levelName.Length > 0)
        {
            // Only a new level, whose name field is editable, is checked against an existing level
            // file with the same name.
            if (levelNameField.interactable)
            {
                if (System.IO.File.Exists(LevelManager.LevelPath + levelName + ".bytes"))
                {
                    GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_LEVEL_EXISTS"), true, MessagePopupController.ButtonType.Close);
                    return;
                }
            }
            // Own levels have any ';' stripped so the name cannot be mistaken for the "name;id"
            // form. Otherwise levelID is appended after ';'. The final true argument is passed to
            // LevelLoader in both branches.
            if (levelID == "")
            {
                levelName = Regex.Replace(levelName, ";", "");
                LevelLoader.LoadLevel(levelName, "LevelDescriptionPanel", author, true);
            }
            else
            {
                LevelLoader.LoadLevel(levelName + ";" + levelID, "LevelDescriptionPanel", author, true);
            }
        }
        else
        {
            GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_ENTER_LEVELNAME"), true, MessagePopupController.ButtonType.Close);
        }
    }

    private void OnDisable()
    {
        // Clearing the id keeps a later open without an id from being treated as an online level.
        levelID = "";
    }
}

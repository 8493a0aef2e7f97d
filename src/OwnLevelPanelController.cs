/*
 * Lists the player's own editor levels and prepares new ones. Opening requires a nickname in
 * PlayerPrefs, and the panel asks for one through a popup if it is missing. The level list is
 * built from local .bytes files whose names contain no ';', which keeps them apart from the
 * downloaded online levels. Selecting a level shows the play and share buttons, and adding a level
 * opens the description panel with the player's nickname as author.
 */
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;
using Protection;
using System.IO;

public class OwnLevelPanelController : DashGuiPanel
{
    [SerializeField]
    private GuiPanelID backPanel = GuiPanelID.NONE;
    [SerializeField]
    private GameObject levelSettings = null;
    [SerializeField]
    private Button play = null;
    [SerializeField]
    private Button share = null;
    [SerializeField]
    private GameObject ownLevels = null;
    [SerializeField]
    private GameObject monitor = null;
    [SerializeField]
    private GameObject QrCode = null;
    [SerializeField]
    private GameObject ownLevelsPrefab = null;
    [SerializeField]
    private Transform container = null;
    [SerializeField]
    private InputField levelNameField = null;
    [SerializeField]
    private Text levelHash = null;
    private string levelName = "";
    private string levelID = "";
    private Stack<int> menus = new Stack<int>();
    private QrCodeManager qrCodeManager;
    public int levelAmount = 0;
    private static OwnLevelPanelController instance = null;

    public static OwnLevelPanelController Instance
    {
        get
        {
            return instance;
        }
    }

	/// <summary>
	/// The QR manager is fetched from the QrCode object. The level list is built here only once a
	/// nickname exists.
	/// </summary>
	private void Awake ()
    {
        instance = this;
        qrCodeManager = QrCode.GetComponent<QrCodeManager>();
        
        if (PlayerPrefs.GetString("nickName", "") != "")
        {
            InitMyLevels();
        }
    }

    protected internal override void OnOpened(Dictionary<object, object> messages)
    {
        
        base.OnOpened(messages);
        if (PlayerPrefs.GetString("nickName", "") == "")
        {
            GuiPanelManager.Instance.OpenPopup("Input Name Popup");            
        }

        // Restores the list scroll from a saved offset. Example: a saved value of -1200 gives y =
        // 1200 - 500 = 700.
        container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, Mathf.Abs(PlayerPrefs.GetFloat("CurrentContainerPosition", 0)) - 500);
        // Sends a fixed module number and label to RenvevoUtil.
        RenvevoUtil.GetInstance().TEAModuleConversion(5, "自建关卡界面");
    }
    public void OnBackButton()
    {
        GuiPanelManager.Instance.OpenPanel("Main Menu panel");
    }

    public void AddNewLevel()
    {
        Dictionary<object, object> newMessages = new Dictionary<object, object>();
        // The author is taken from the profile nickname.
        newMessages.Add("Author", Profile.Instance.GetPlayerData().NickName);

        GuiPanelManager.Instance.OpenPanel("LevelDescriptionPanel", newMessages);
    }

    /// <summary>
    /// Splits "name;id". A present id is shown in levelHash and stored in levelID, and its absence
    /// clears levelID but leaves the old hash text.
    /// </summary>
    public void SelectLevel(string levelName = "")
    {
        string[] names = levelName.Split(';');
        levelNameField.text = names[0];
        if (names.Length > 1)
        {
            levelHash.text = names[1];
            levelID = names[1];
        }
        else
        {
            levelID = "";
        }
        play.gameObject.SetActive(true);
        share.gameObject.SetActive(true);
    }
    
    public void SetLevelName(string name)
    {
        levelName = name;
    }

    /// <summary>
    /// Rebuilds the list from persistentDataPath and recounts levelAmount. Because the filter
    /// rejects names containing ';', each split yields a single part, so _id stays unset. Every
    /// level gets the current nickname as its author.
    /// </summary>
    public void InitMyLevels()
    {
        menus.Clear();
        foreach (Transform child in container.transform)
        {
            Destroy(child.gameObject);
        }

        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/");
        FileInfo[] info = dir.GetFiles("*.bytes");
        levelAmount = 0;
        foreach (FileInfo f in info)
        {
            if (!f.Name.Contains("AUTOSAVE") && !f.Name.Contains(";"))
            {
                MapDataStruct loadedMap = new MapDataStruct();
                LevelEditorItem levelItem = GameObject.Instantiate(ownLevelsPrefab, container).GetComponent<LevelEditorItem>();
                levelItem.onlineLevel = false;
                string[] nameAndHash = f.Name.Split(';');
                loadedMap.name = nameAndHash[0].Replace(".bytes", "");
                // Names the item's GameObject after the level.
                levelItem.name = loadedMap.name;
                if (nameAndHash.Length > 1)
                {
                    loadedMap._id = nameAndHash[1].Replace(".bytes", "");
                }
                loadedMap.by = Profile.Instance.GetPlayerData().NickName;
                levelItem.level = loadedMap;

                levelItem.localLevel = true;
                levelAmount++;
            }
        }
    }

    /// <summary>
    /// Rebuilds the "name;id" form used for online level files. Example: "Castle" with id "abc"
    /// gives "Castle;abc". An empty id leaves the name alone.
    /// </summary>
    private string GetFileName()
    {
        string levelName = this.levelName;
        if(levelID != "")
        {
            levelName += ";" + levelID;
        }

        return levelName;
    }

    
}

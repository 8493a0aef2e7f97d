/*
 * Drives one level entry in a list: it shows the level's name, author, number and star rating, and
 * when the entry is selected it either opens the level description panel or starts a download.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEditorItem : MonoBehaviour
{
    public Text levelNameText, by;

    public MapDataStruct level;
    public int levelNumber;
    public bool onlineLevel = true;

    public bool localLevel;

    private string fileName;

    public Toggle[] stars;
    public Image rankImage;
    public GameObject number;
    private Text numberText;

    public GameObject downloadedIcon;

    /// <summary>
    /// All stars are switched off first, then the first activatedStars are switched on; for
    /// example, with three stars and 2, the first two are on. A value above stars.Length throws an
    /// index error.
    /// </summary>
    public void SetStars(int activatedStars)
    {
        for(int i = 0; i < stars.Length; i ++)
        {
            stars[i].isOn = false;
        }

        for(int i = 0; i < activatedStars; i ++)
        {
            stars[i].isOn = true;
        }
    }

    public void Download()
    {
        OnlineLevelManager.Instance.DownloadOnlineLevel(level);
    }

    /// <summary>
    /// Author and number text are filled only when their references are assigned in the scene.
    /// </summary>
    private void Start()
    {
        if(level.name != null)
        {
            levelNameText.text = level.name;
        }
        if(level.by != null && by)
        {
            by.text = level.by;
        }
        if(number)
        {
            numberText = number.GetComponentInChildren<Text>();
            numberText.text = levelNumber.ToString();
        }
    }

    public void LoadLevel()
    {
        // The panel key is the level name, plus ";" and the id when the id is non-empty, e.g.
        // "Cave;a1".
        fileName = "";
        fileName += level.name;

        // Stores the entry's vertical anchored position in PlayerPrefs under
        // "CurrentContainerPosition".
        PlayerPrefs.SetFloat("CurrentContainerPosition", GetComponent<RectTransform>().anchoredPosition.y);

        if (level._id != "")
        {
            fileName += ";" + level._id;
        }

        // Both branches run the same steps: a local or already downloaded level opens
        // LevelDescriptionPanel with its key and author, and any other level is downloaded.
        if (OnlineCompetitionPanelController.Instance != null && !OnlineCompetitionPanelController.Instance.rewardOpened)
        {
            // The download flag is read from ProtectedPlayerPrefs under the level id followed by
            // "_downloaded".
            if (localLevel || Protection.ProtectedPlayerPrefs.GetBool(level._id + "_downloaded", false))
            {
                System.Collections.Generic.Dictionary<object, object> parameters = new System.Collections.Generic.Dictionary<object, object>();
                parameters.Add("levelName", fileName);
                parameters.Add("Author", level.by);
                ALLETOR.GuiManager.GuiPanelManager.Instance.OpenPanel("LevelDescriptionPanel", parameters);
            }
            else if (!Protection.ProtectedPlayerPrefs.GetBool(level._id + "_downloaded", false))
            {
                Download();
            }
        }
        else
        {
            if (localLevel || Protection.ProtectedPlayerPrefs.GetBool(level._id + "_downloaded", false))
            {
                System.Collections.Generic.Dictionary<object, object> parameters = new System.Collections.Generic.Dictionary<object, object>();
                parameters.Add("levelName", fileName);
                parameters.Add("Author", level.by);
                ALLETOR.GuiManager.GuiPanelManager.Instance.OpenPanel("LevelDescriptionPanel", parameters);
            }
            else if (!Protection.ProtectedPlayerPrefs.GetBool(level._id + "_downloaded", false))
            {
                Download();
            }
        }
    }
}

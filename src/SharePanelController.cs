/*
 * Shares a level as a QR code or screenshot, reads a scanned code, and saves what was scanned as a
 * local level. Opening the panel with a message dictionary puts it in share mode: it stores the
 * name and author and, if a share key is present, runs Share. Share then calls GenerateQrCode,
 * which encodes the saved level file, fills the QrCodeManager labels, draws the code and uploads
 * the names and hash. Opening with null messages puts it in scan mode and starts the reader. Awake
 * sets the static instance and caches the QrCodeManager that the share, scan and save paths all
 * use.
 */
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

public class SharePanelController : DashGuiPanel
{
    [SerializeField]
    GameObject QrCode;

    [SerializeField]
    private Text levelNameText;
    [SerializeField]
    private Text creatorNameText;
    /// <summary>
    /// Stored by SetLevelName; it names the level file, the QR label string and the payload for
    /// navigating back.
    /// </summary>
    private string levelName = "";
    private string levelID = "";

    private string author = "";

    /// <summary>
    /// Relative name passed to ScreenCapture; the share path waits for a file of this name under
    /// persistentDataPath.
    /// </summary>
    public string ScreenshotName = "screenshot.png";
    [SerializeField]
    private GameObject buttonsContainer;
    NativeShare native;
    [SerializeField]
    private GameObject ShareButton;
    QrCodeManager qrCodeManager;
    private static SharePanelController instance;

    public static SharePanelController Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // The most recently awoken panel becomes Instance, which stays null until some Awake has
        // run.
        instance = this;
        qrCodeManager = QrCode.GetComponent<QrCodeManager>();
    }
    // Use this for initialization
    void Start()
    {

    }

    public void OnBackButton()
    {
        // When returning to the description panel, it is reopened with the cached name and author
        // under the keys levelName and Author, so it shows the same level.
        if (GuiPanelManager.Instance.GetPreviousPanelID() == "LevelDescriptionPanel")
        {
             Dictionary<object, object> extraInfo = new Dictionary<object, object>();
            extraInfo.Add("levelName",levelName);
            extraInfo.Add("Author",author);
            GuiPanelManager.Instance.OpenPanel("LevelDescriptionPanel", extraInfo);
        }
        else
        {
            GuiPanelManager.Instance.BackToPreviousPanel();
        }
    }
    protected internal override void OnOpened(Dictionary<object, object> messages)
    {
        base.OnOpened(messages);
        // Non-null messages mean share mode. The qr, levelName and Author keys are indexed
        // directly, so a dictionary missing any of them throws.
        if (messages != null)
        {
     var qr = messages["qr"].ToString();
     var levelName = messages["levelName"].ToString();
     var author = messages["Author"].ToString();

     // These locals shadow the fields, and SetLevelName copies them into the fields that
     // GenerateQrCode reads later.
     SetLevelName(levelName,author);
        ShareButton.SetActive(true);
     // Only the presence of the share key matters; its value is never read.
     if (messages.ContainsKey("share"))
        {
            StartCoroutine(Share());
            
        }
        }
        else
        {
            // Null messages mean scan mode: the share button is hidden, placeholder labels are
            // shown, and the camera reader starts.
            ShareButton.SetActive(false);
            levelNameText.text = "Level Name";
            creatorNameText.text = "Creator";
            ReadQrCode();
        }
    }
    /// <summary>
    /// Takes a screenshot and share the image with a text.
    /// </summary>
    /// <param name="text">The text to share with the screenshot containing</param>
    public void ShareScreenshotWithText(string text)
    {
        string screenShotPath = Application.persistentDataPath + "/" + ScreenshotName;
        // The old screenshot is deleted first so that the existence poll in delayedShare cannot
        // pick up a stale image.
        if (System.IO.File.Exists(screenShotPath))
        {
            System.IO.File.Delete(screenShotPath);
        }
        ScreenCapture.CaptureScreenshot(ScreenshotName);
        StartCoroutine(delayedShare(screenShotPath, text));
    }
    private IEnumerator delayedShare(string screenShotPath, string text)
    {

        // Polls every 0.05 s until the capture file appears; there is no timeout, so the coroutine
        // keeps waiting for as long as the file is absent.
        while (!System.IO.File.Exists(screenShotPath))
        {
            yield return new WaitForSeconds(0.05f);
        }
        native = new NativeShare();
        native.AddFile(screenShotPath);
        native.Share();
        // The result is logged as true right after Share is called, not after the user finishes
        // sharing.
        RenvevoUtil.GetInstance().TEAShareResult(true);
    }


    public void NativeShareFuction()
    {
        ShareScreenshotWithText("QR");
        RenvevoUtil.GetInstance().TEAShareClick();
    }
    // ScreenShotName should always be the png format
    IEnumerator TakeScreenShotCo(string fileName)
    {
        buttonsContainer.SetActive(false);
        yield return new WaitForEndOfFrame();
        System.IO.DirectoryInfo parentDirectory = new System.IO.DirectoryInfo(Application.persistentDataPath);
        var parentName = System.IO.Path.Combine(parentDirectory.Parent.FullName, fileName);
        ScreenCapture.CaptureScreenshot(fileName);
        buttonsContainer.SetActive(true);
        yield return new WaitForSeconds(2);
    }

    public void SetLevelName(string name, string author)
    {
        levelName = name;
        levelNameText.text = levelName;
        this.author=author;
        creatorNameText.text = author;
    }
    public IEnumerator Share()
    {
        // Hides the scanner preview and clears the old QR texture, then waits 1.1 s before
        // generating the new code.
        qrCodeManager.previewctr.gameObject.SetActive(false);
        qrCodeManager.QR_code.texture = null;
        yield return new WaitForSeconds(1.1f);
        GenerateQrCode();
    }
    public void SaveLevel()
    {
        // Builds a level record from what QrCodeManager holds after a scan: its base64 data plus
        // the name, id and creator labels, with score and ttl set to 0.
        MapDataStruct mapDatas = new MapDataStruct();
        mapDatas.data = qrCodeManager.base64LevelData;
        mapDatas.name = qrCodeManager.LevelName.text;
        mapDatas._id = qrCodeManager.LevelId.text;
        mapDatas.by = qrCodeManager.CreatorName.text;
        mapDatas.score = 0;
        mapDatas.ttl = 0;
        OnlineLevelManager.Instance.SaveOnlineLevelToLocal(mapDatas, true);
    }
    public static MurmurHash.LongPair GenerateHash(byte[] input)
    {
        try
        {
            MurmurHash.LongPair lp;
            // MurmurHash3 x64 128-bit over the whole array with seed 144. Any exception, such as a
            // null input failing on Length, returns a pair with both values set to 0 instead.
            MurmurHash.Murmurhash3_x64_128(input, 0, input.Length, 144, out lp);
            return lp;
        }
        catch
        {
            MurmurHash.LongPair lp2 = new MurmurHash.LongPair();
            lp2.val1 = 0;
            lp2.val2 = 0;
            return lp2;
        }
    }

    public void ReadQrCode()
    {
        qrCodeManager.previewctr.gameObject.SetActive(true);
        qrCodeManager.StartReader();
    }

    public void GenerateQrCode()
    {
        // Name and id are joined by a semicolon as the encode label; for example, Castle with an
        // empty id gives "Castle;".
        string LevelNameString = levelName + ";" + levelID;
        string levelHash = "";

        byte[] levelData = null;
        // If no saved file exists, levelHash stays empty, and the QR code is still drawn and the
        // upload still sent with that empty hash.
        if (System.IO.File.Exists(GetFilePath()))
        {
            levelData = System.IO.File.ReadAllBytes(GetFilePath());
        }

        if (levelData != null)
        {
            LevelByteConverter.EncodeResult encodeResult = LevelByteConverter.Encode(LevelNameString, levelData);
           
            levelHash = encodeResult.hashLongPair.ToString();
            
        }

        qrCodeManager.LevelId.text = levelHash;
        qrCodeManager.LevelName.text = levelName;
        qrCodeManager.BasedOnLevelID.text = "";
        // The creator label comes from the local profile nickname, not from the stored author.
        qrCodeManager.CreatorName.text = Profile.Instance.GetPlayerData().NickName;


        QrCode.SetActive(true);
        // The QR payload is a fixed first line followed by the level hash on the second line.
        string hashContent = "http://google.com\n" + levelHash;
        qrCodeManager.create_Code(hashContent);
        
        Debug.Log("====>>UploadLevel:" + levelName + "," + levelID + "," + levelHash);
        OnlineLevelManager.Instance.UploadLevelDataByNames(levelName, levelID, levelHash);
      
    }

  
    /// <summary>
    /// Returns the name alone, or name;id when an id is set; for example, Castle and 7 give
    /// "Castle;7".
    /// </summary>
    string GetFileName()
    {
        var fileName = levelName;
        if (levelID != "")
        {
            fileName = fileName + ";" + levelID;
        }
        return fileName;
    }
    string GetFilePath()
    {
        // Path uses only the level name, for example persistentDataPath/Castle.bytes, and never
        // includes the id.
        return Application.persistentDataPath + "/" + levelName + ".bytes";
        

    }
}

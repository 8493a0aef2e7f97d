/*
 * Scans level QR codes and shows generated ones. Awake subscribes to static reader and writer
 * events, so decoded text reaches getDataFromReader and encoded textures reach GetCodeImage. A
 * scanned code must hold two newline-separated lines; the second goes to
 * OnlineLevelManager.DownloadLevel, and a successful response fills the labels and
 * base64LevelData. create_Code hands text to the writer, whose finished image arrives through
 * GetCodeImage and is sized into the RawImage.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QrCodeManager : MonoBehaviour
{
    [SerializeField] RawImage QR_Code;
    public RawImage QR_code
    {
        get { return QR_Code; }
    }

    /// <summary>
    /// Holds the last texture from the writer; GetCodeImage destroys it before storing a new one.
    /// </summary>
    Texture2D targetTex;

    [SerializeField]
    public Text LevelName;
    [SerializeField]
    public Text CreatorName;
    [SerializeField]
    public Text BasedOnLevelID;
    [SerializeField]
    public Text LevelId;


    [SerializeField]
    private CodeWriter codeWtr;  // QR kód creatorz

    [HideInInspector]
    public string base64LevelData;

    [SerializeField]
    private CodeReader reader;  // QR kód reader

    public GameObject successCheck;
    public GameObject failCheck;

    CodeWriter.CodeType codetype;

    public PreviewController previewctr;

    private void Awake()
    {
        // These are static events, so the subscriptions made here outlive this particular
        // component.
        CodeReader.OnCodeFinished += getDataFromReader;

        //生成code图回调
        CodeWriter.onCodeEncodeFinished += GetCodeImage;

        //error
        CodeWriter.onCodeEncodeError += errorInfo;
    }

    private void OnEnable()
    {
        // Both check marks are hidden on every enable so a result from an earlier scan is not
        // shown.
        successCheck.SetActive(false);
        failCheck.SetActive(false);
    }

    public void create_Code(string data)
    {
        if (codeWtr != null)
            codeWtr.CreateCode(codetype, data);
    }

    //开始读取
    public void StartReader()
    {
        if (reader != null)
        {
            previewctr.rearCamera(true);
            reader.StartWork();
        }
    }

    //停止读取
    public void StopReader()
    {
        if (reader != null)
        {
            reader.StopWork();
        }
    }

    //error
    public void errorInfo(string str)
    {
    }

    //从reader中获取解析出来的数据
    public void getDataFromReader(string dataStr)
    {
        if (!string.IsNullOrEmpty(dataStr))
        {
            // The reader is stopped on the first non-empty result, so one scan starts one
            // download.
            StopReader();
            string[] qrcode = dataStr.Split('\n');
            // Exactly two lines are required, so "header\nabc123" downloads "abc123", while a
            // single line or three lines shows the fail mark and a popup.
            if(qrcode.Length == 2)
            {
                // When offline only a popup appears and neither check mark is set.
                if(Application.internetReachability != NetworkReachability.NotReachable)
                {
                    OnlineLevelManager.Instance.DownloadLevel(qrcode[1], (bool success, string data) =>
                    {                        
                        if (success)
                        {
                            Debug.Log("====>>getDataFromReader success");
                            // Response is parsed as MapDataStruct; its id, name and creator fill
                            // the labels, and its level data is kept for the Save button.
                            MapDataStruct level = JsonUtility.FromJson<MapDataStruct>(data);
                            base64LevelData = level.data;
                            LevelId.text = level._id;
                            LevelName.text = level.name;
                            CreatorName.text = level.by;
                            successCheck.SetActive(true);
                        }
                        else
                        {
                            failCheck.SetActive(true);
                        }
                    });
                }
                else
                {
                    ALLETOR.GuiManager.GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_NO_NETWORK"), true);
                }
            }
            else
            {
                failCheck.SetActive(true);
                ALLETOR.GuiManager.GuiPanelManager.Instance.OpenMessagePopup("hibás pályaadat !!!!!!", true);
            }
        }
    }

    public void GetCodeImage(Texture2D tex)
    {
        // The previous texture is destroyed before it is replaced, so repeated code generation
        // does not pile up textures.
        if (targetTex != null)
        {
            DestroyImmediate(targetTex, true);
        }
        targetTex = tex;
        RectTransform rectTra = null;
        if (QR_Code != null)
        {
            rectTra = QR_Code.GetComponent<RectTransform>();
        }
        if (rectTra != null)
        {
            //计算显示的图片尺寸
            float imgHeight = rectTra.sizeDelta.x * tex.height / tex.width;
            //调整图片尺寸
            rectTra.sizeDelta = new Vector2(rectTra.sizeDelta.x, imgHeight);
            QR_Code.texture = targetTex;
        }
    }
}

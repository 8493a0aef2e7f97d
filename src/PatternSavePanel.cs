/*
 * A save dialog for a DashAtlas pattern. Open stores the atlas and a result callback and shows the
 * panel. When the name field finishes editing, it shows an already-exists note if
 * PatternPath/name.dashatlas exists, or the save button if not. Saving writes the atlas there and
 * reports true with the name; Back reports false.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class PatternSavePanel : MonoBehaviour
{
    [SerializeField] InputField fileName;
    [SerializeField] Button back;
    [SerializeField] Button save;
    [SerializeField] Text alreadyExists;

    DashAtlas saveable = null;

    System.Action<bool, string> result;

    void Awake()
    {
        back.onClick.AddListener(() =>
        {
            Close(false);
        });

        fileName.onEndEdit.AddListener(OnFilenameEntered);
        // Any edit hides both indicators until the name is confirmed again, so save appears only
        // after a name is checked.
        fileName.onValueChanged.AddListener((value) =>
        {
            save.gameObject.SetActive(false);
            alreadyExists.gameObject.SetActive(false);
        });

        save.onClick.AddListener(() =>
        {
            SaveAndClose();
        });
    }

    private void OnEnable()
    {
        alreadyExists.gameObject.SetActive(false);
        save.gameObject.SetActive(false);
    }

    void OnFilenameEntered(string name)
    {
        if (name != null && name.Length > 0)
        {
            if (File.Exists(PatternPanel.PatternPath + "/" + fileName.text + ".dashatlas"))
            {
                alreadyExists.gameObject.SetActive(true);
            }
            else
            {
                save.gameObject.SetActive(true);
            }
        }
    }

    void Close(bool saved, string name = null)
    {
        gameObject.SetActive(false);
        saveable = null;
        // saveable is cleared before the callback, so another save needs a new Open.
        result(saved, name);
    }

    void SaveAndClose()
    {
        saveable.Save(PatternPanel.PatternPath  + "/" + fileName.text + ".dashatlas");
        Close(true, fileName.text);
    }

    public void Open(DashAtlas saveable, System.Action<bool, string> result)
    {
        this.result = result;
        this.saveable = saveable;
        save.gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
}

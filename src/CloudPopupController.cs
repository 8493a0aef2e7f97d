/*
 * Shows local and cloud progress side by side and lets the player pick one. OnOpened fills the
 * texts from the comma-separated "local" and "cloud" messages and keeps the "data" message.
 * UseCloud and UseLocal load the chosen bytes into protected prefs, reload and save player data,
 * close the popup, destroy the sound manager object and load the main menu scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CloudPopupController : DashGuiPopup
{
    [Header("Local")]
    [SerializeField]
    private Text localStars;

    [SerializeField]
    private Text localBlobs;

    [SerializeField]
    private Text localCoins;

    [Header("Cloud")]
    [SerializeField]
    private Text cloudStars;

    [SerializeField]
    private Text cloudBlobs;

    [SerializeField]
    private Text cloudCoins;

    private CloudSaveData data;

    protected internal override void OnOpened(System.Collections.Generic.Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);

        if (messages != null && messages.ContainsKey("local"))
        {
            // Expects stars, blobs and coins in that order. For example, "12,3,450" shows 12
            // stars, 3 blobs and 450 coins. A string with fewer than three parts throws on the
            // missing index.
            var localValues = messages["local"].ToString().Split(',');

            localStars.text = localValues[0];
            localBlobs.text = localValues[1];
            localCoins.text = localValues[2] ;
        }
        if (messages != null && messages.ContainsKey("cloud"))
        {
            var cloudValues = messages["cloud"].ToString().Split(',');

            cloudStars.text = cloudValues[0];
            cloudBlobs.text = cloudValues[1];
            cloudCoins.text = cloudValues[2];
        }
        if (messages != null && messages.ContainsKey("data"))
        {
            data = (CloudSaveData)messages["data"];
        }
    }

    public void UseCloud()
    {
        // Requires OnOpened to have received a "data" message; otherwise data is still unset here.
        Protection.ProtectedPlayerPrefs.LoadFromByteArray(data.data);
        Profile.Instance.GetPlayerData().Load();
        Profile.Instance.GetPlayerData().Save(true);

        ALLETOR.GuiManager.GuiPanelManager.Instance.ClosePopup("Cloud Popup");

        DestroyImmediate(SoundManager.Instance.gameObject);
        SceneManager.LoadScene("mainMenu");
    }

    public void UseLocal()
    {
        // The local copy is stored Base64-encoded under the plain PlayerPrefs key "Data", so it is
        // decoded before loading.
        Protection.ProtectedPlayerPrefs.LoadFromByteArray(Convert.FromBase64String(PlayerPrefs.GetString("Data")));
        Profile.Instance.GetPlayerData().Load();
        ALLETOR.GuiManager.GuiPanelManager.Instance.ClosePopup("Cloud Popup");
        Profile.Instance.GetPlayerData().Save(true);

        DestroyImmediate(SoundManager.Instance.gameObject);
        SceneManager.LoadScene("mainMenu");
    }
}

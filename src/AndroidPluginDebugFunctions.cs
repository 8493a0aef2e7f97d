/*
 * Button handlers that trigger plugin actions directly: showing the cloud save UI, reloading or
 * force-saving player data, and buying a medium token pack with an empty result callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidPluginDebugFunctions : MonoBehaviour
{
    public Text gpgState;

    public void GooglePlayLogin()
    {
        PluginManager.cloudSave.ShowSaveUi();
    }

    public void Load()
    {
        Profile.Instance.GetPlayerData().Load();
    }

    public void CloudSave()
    {
        Profile.Instance.GetPlayerData().Save(true);
    }

    public void IAPTest()
    {
        PluginManager.Instance.Microtransactions.BuyProduct(eIAP.tokenPackMedium.ToString(), true, result =>
          {
          });
    }
}

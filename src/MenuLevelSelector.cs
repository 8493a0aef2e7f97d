/*
 * Shows four saved counts read from the protected keys 0saved to 3saved, loads scenes by build
 * index, and can erase all protected progress before reloading scene 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuLevelSelector : MonoBehaviour
{
    public Text[] maxTexts;
    public Text[] texts;

	public void LoadLevel(int level)
    {
        SceneManager.LoadScene(level);
    }

    void Awake()
    {
        // texts needs at least four entries, and missing keys show 0.
        texts[0].text = Protection.ProtectedPlayerPrefs.GetInt("0saved", 0).ToString();
        texts[1].text = Protection.ProtectedPlayerPrefs.GetInt("1saved", 0).ToString(); ;
        texts[2].text = Protection.ProtectedPlayerPrefs.GetInt("2saved", 0).ToString();
        texts[3].text = Protection.ProtectedPlayerPrefs.GetInt("3saved", 0).ToString();
    }

    public void ResetAllProgress()
    {
        // Deletes every protected key, then returns to the first scene in the build.
        Protection.ProtectedPlayerPrefs.DeleteAll();

        SceneManager.LoadScene(0);
    }
}

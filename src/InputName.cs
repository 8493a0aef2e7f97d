/*
 * Checks the nickname typed into the input field when submit is clicked. A name that passes is
 * stored in the profile and PlayerPrefs, the own-levels panel is rebuilt and the popup closes. A
 * name that fails shows the warning object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using ALLETOR.GuiManager;

public class InputName : MonoBehaviour
{
	public Text title;
	public InputField inputField;
	public Button submitButton;
	public GameObject warning;
	void Awake()
	{
		warning.SetActive(false);
		this.submitButton.onClick.AddListener(() =>
		{
			ValidateNickname();
		});
	}

    private void ValidateNickname() {
        // A name passes only if MainMenuController accepts it, it has 1 to 12 characters, and it
        // contains no semicolon.
        if (MainMenuController.Instance.CheckStringValid(inputField.text) && inputField.text.Length > 0 && inputField.text.Length <= 12 && !Regex.IsMatch(inputField.text, ";"))
        {
			Profile.Instance.GetPlayerData().NickName = inputField.text;
            PlayerPrefs.SetString("nickName",Profile.Instance.GetPlayerData().NickName);
			PlayerPrefs.Save();
            warning.SetActive(false);
            OwnLevelPanelController.Instance.InitMyLevels();
			GuiPanelManager.Instance.ClosePopup("Input Name Popup");
        }
		else
		{
			warning.SetActive(true);
		}
    }
	
}

/*
 * Pauses the game while the panel is open and offers resume, restart, return to the map and
 * music/sound toggles. OnOpened saves the current time scale, sets it to zero, raises the paused
 * event, hooks the toggle handlers and hides the in-game labels. ResumeButton restores that saved
 * scale and reopens the in-game panel, passing resumeMessage, which OnGameEnding fills with a win
 * or lose result while the panel is enabled. The toggles write flags to the player data, SetSound
 * applies them to the mixer, and OnWillClosed unhooks the handlers and saves the player data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using ALLETOR.GuiManager;
using ALLETOR.Messenger;

public class PausePanelController : DashGuiPanel {

    [SerializeField] UnityEngine.UI.Button back = null;

    [SerializeField]
    private Sprite restart = null, paint = null;

    [SerializeField]
    private UnityEngine.UI.Image restartButton = null;

    [SerializeField]
    private Transform blobHolder = null;

    Dictionary<object, object> resumeMessage;

    public ToggleButton musicToggle;
    public ToggleButton soundToggle;

    public Text levelText;

    private float prevTimeScale = 1f;

    private UICharacterController selectedBlobController;

    public AudioMixer audioMixer;

	/// <summary>
	/// Both the open and close animations finish at once by raising the end callback, so panel
	/// transitions complete with no delay.
	/// </summary>
	protected override void StartClosedAnimation()
	{
		onAnmationEnded.Invoke();
	}

	protected override void StartOpenedAnimation()
	{
		onAnmationEnded.Invoke();
	}

	protected internal override void OnOpened(Dictionary<object, object> messages)
	{
		base.OnOpened(messages);
		// In Test scene mode the button shows the paint sprite, because RestartButton sends Test
		// mode back to Edit instead of replaying the level.
		restartButton.sprite = GameStateController.Instance.SceneMode != SceneMode.Test ? restart : paint;

        // The handlers are added on every open and removed in OnWillClosed; keeping that pairing
        // stops repeated opens from stacking duplicate handlers on a toggle.
        musicToggle.onToggle += OnMusicToggle;
        soundToggle.onToggle += OnSoundToggle;

        UIHandler.Instace.tryText.gameObject.SetActive(false);
        UIHandler.Instace.levelText.gameObject.SetActive(false);
        UIHandler.Instace.worldText.transform.parent.gameObject.SetActive(false);

        // Toggle states are 1 for enabled and 0 for disabled, the same values OnMusicToggle and
        // OnSoundToggle read back.
        musicToggle.Initialize(Profile.Instance.GetPlayerData().musicEnabled ? 1 : 0);
        soundToggle.Initialize(Profile.Instance.GetPlayerData().soundEnabled ? 1 : 0);

        // The scale must be captured before it is zeroed, or ResumeButton would restore 0 and
        // leave the game frozen; a game running at 1.5 resumes at 1.5.
        prevTimeScale = Time.timeScale;
        Profile.Instance.TimeScaler(0);
		GameStateController.Instance.OnGamePaused.Invoke(true);

        // Positive numbers use the localized level format, while zero or negative numbers show the
        // level name up to its first ';', so "Castle;v2" shows "Castle".
        var levelNumber = LevelManager.Instance.ActualLevel.levelNumber;
        if (levelNumber > 0)
        {
            levelText.text = string.Format(LocalizationManager.Instance.GetString("ID_LEVEL_NUMBER"), levelNumber.ToString());
        }
        else
        {
            levelText.text = LevelManager.Instance.ActualLevel.levelName.Split(';')[0];
        }
    }

	protected internal override void OnWillClosed(string id)
	{
		base.OnWillClosed(id);
		musicToggle.onToggle -= OnMusicToggle;
		soundToggle.onToggle -= OnSoundToggle;
		// UnscaledTime keeps the mixer updating regardless of Time.timeScale, and Save persists
		// any toggle changes made while the panel was open.
		AudioConfigDatabase.Instance.audioMixer.updateMode = AudioMixerUpdateMode.UnscaledTime;
		Profile.Instance.GetPlayerData().Save();
	}

    private void Start()
    {
        // The preview character comes from the selected blob id with recipe -1; any existing
        // instance is destroyed first so only one preview sits under blobHolder.
        BlobStruct blobData = new BlobStruct();
        blobData.glassIndex = Profile.Instance.GetPlayerData().selectedBlobId;
        blobData.recipeId = -1;
        blobData.Load();
        if (selectedBlobController != null)
        {
            Destroy(selectedBlobController.gameObject);
        }
        selectedBlobController = Instantiate(blobData.blobRecipe.UICharacter, blobHolder);
        selectedBlobController.ChangeState(UICharacterStates.Sleeping);
    }

    void OnEnable()
    {
        // Cleared on every enable so a result from an earlier session is not passed on;
        // OnGameEnding sets it only while this panel is enabled.
        resumeMessage = null;

        if (GameStateController.Instance)
        {
            GameStateController.Instance.OnGameEnding += OnGameEnding;
        }
        if (selectedBlobController)
        {
            selectedBlobController.ChangeState(UICharacterStates.Sleeping);
        }
    }

    void OnDisable()
    {
        if (GameStateController.Instance)
        {
            GameStateController.Instance.OnGameEnding -= OnGameEnding;
        }
    }

    void OnGameEnding(bool win)
    {
        resumeMessage = new Dictionary<object, object>()
        {
            { "GameState", win ? "win" : "lose" }
        };
    }

    public void ResumeButton()
    {
        Profile.Instance.TimeScaler(prevTimeScale);
        GameStateController.Instance.OnGamePaused.Invoke(false);
        // resumeMessage stays null unless the game ended during the pause, in which case it
        // carries "GameState" set to "win" or "lose".
        GuiPanelManager.Instance.OpenPanel("Ingame Panel", resumeMessage);
    }

    void Resume()
    {        
        // The handler removes itself before resuming, so one reward event causes one resume.
        PluginManager.Instance.freeCandyReward -= Resume;
        ResumeButton();
    }

    public void RestartButton()
    {
        // Restart always forces normal speed 1 instead of restoring prevTimeScale.
        Profile.Instance.TimeScaler(1);
        // Test mode returns to Edit, destroys the spawned character and refreshes the items; any
        // other mode resets the game values, respawns at the first spawn point, reloads the level
        // and clears the activated checkpoints.
        if (GameStateController.Instance.SceneMode == SceneMode.Test)
        {
            GameStateController.Instance.SceneMode = SceneMode.Edit;
            if (CharacterHandler.Instance.ActualCharacter)
            {                
                Destroy(CharacterHandler.Instance.ActualCharacter.gameObject);
                CharacterHandler.Instance.ActualCharacter = null;
            }

            LevelManager.Instance.UpdateItemsFromAtlas();
        }
        else
        {
            GameStateController.Instance.RestartValues();
            GameStateController.Instance.OnPopulationChange.Invoke(GameStateController.Instance.ActualPlatforms);
            // The spawn point is moved back before RestartCharacter, so the character restarts at
            // the level's first spawn position.
            CharacterHandler.Instance.spawnPosition.transform.position = CharacterHandler.Instance.firstSpawnPosition;
            CharacterHandler.Instance.RestartCharacter();
            GameStateController.Instance.SaveLevelData();
            LevelManager.Instance.RestartLevel(false);
            CharacterHandler.Instance.StartGame(false);
            GameStateController.Instance.cpData.alreadyActivatedCheckPointIDs.Clear();
            GameStateController.restarts = 1;
        }
    }

    public void MapButton()
    {
        GameStateController.Instance.SaveLevelData();
        SoundManager.Instance.DestroyLoop("BackgroundMusic");
        // Levels numbered -1 pass their name and author to the back panel as arguments; other
        // levels open it without any.
        if (LevelManager.Instance.ActualLevel.levelNumber.Equals(-1))
        {
            Hashtable arguments = new Hashtable
            {
                { "levelName",  LevelManager.Instance.ActualLevel.levelName},
                { "Author", LevelManager.Instance.ActualLevel.author}
            };
            // The main menu is queued for the next scene and the back panel is queued for the GUI,
            // then the transition goes through the loading scene.
            Messenger.Instance.SendMessageToNextScene(new Hashtable() { { "LevelToLoad", "mainMenu" } });
            Messenger.Instance.SendDefaultMessage("GUI", new Hashtable() { { "OpenPanel", LevelManager.Instance.ActualLevel.backPanel }, { "OpenPanelMessage", arguments } });
        }
        else
        {
            Messenger.Instance.SendMessageToNextScene(new Hashtable() { { "LevelToLoad", "mainMenu" } });
            Messenger.Instance.SendDefaultMessage("GUI", new Hashtable() { { "OpenPanel", LevelManager.Instance.ActualLevel.backPanel } });
        }
        TransitionEffectHandler.LoadSceneWithTransition("loadingScene");
    }

    public void OnMusicToggle(int state)
    {
        // Any nonzero state counts as enabled.
        if(state == 0)
        {
            Profile.Instance.GetPlayerData().musicEnabled = false;
        }
        else
        {
            Profile.Instance.GetPlayerData().musicEnabled = true;
        }

        SetSound();
    }

    public void OnSoundToggle(int state)
    {
        if (state == 0)
        {
            Profile.Instance.GetPlayerData().soundEnabled = false;
        }
        else
        {
            Profile.Instance.GetPlayerData().soundEnabled = true;
        }

        SetSound();
    }

    void SetSound()
    {
        // -80 on an exposed mixer parameter mutes the group, and ClearFloat hands the parameter
        // back to the mixer's own value.
        if (!Profile.Instance.GetPlayerData().musicEnabled)
        {
            audioMixer.SetFloat("MusicVolume", -80);
        }
        else
        {
            audioMixer.ClearFloat("MusicVolume");
        }

        if (!Profile.Instance.GetPlayerData().soundEnabled)
        {
            audioMixer.SetFloat("SoundVolume", -80);
        }
        else
        {
            audioMixer.ClearFloat("SoundVolume");
        }
    }
}

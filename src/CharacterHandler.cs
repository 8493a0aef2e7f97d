/*
 * Keeps one scene-wide handler that spawns the player character prefab, skins it with the selected
 * blob's recipe and starts a level, through StartGame or, with a given position, through
 * StartTest. Start caches the spawn position and reads the selected recipe from the profile, and
 * both start methods then use that recipe's sprite and trail. The gameStarted flag stops StartGame
 * from spawning again until RestartCharacter clears it. A coroutine started by StartJPMeasure
 * samples the character's position at a fixed interval until StopJPMeasure ends it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using ALLETOR.Messenger;
using UnityEngine;

public class CharacterHandler : MonoBehaviour
{
	private static CharacterHandler instance;

	[HideInInspector]public Vector3 firstSpawnPosition;
    public int Coins;
    public GameObject character;
	public GameObject spawnPosition;
	public SpringPoint springPoint;
	public GravityChangePoint gravityChangePoint;
    /// <summary>
    /// Flipped on each mirror pick-up and set to true when a run starts with the inversed
    /// direction.
    /// </summary>
    private bool xDirectionMirrored=false;
    public bool startWithInversedDirection;
	public static CharacterHandler Instance
	{
		get
		{
			// Searches the scene on first access, and again whenever the cached reference is null.
			if (instance == null)
			{
				instance = FindObjectOfType<CharacterHandler>();
            }

			return instance;
		}
	}
    CharacterMover actualCharacter;

	public CharacterMover ActualCharacter
	{
		get => actualCharacter;
        set => actualCharacter = value;
    }
    /// <summary>
    /// Seconds between position samples in the measuring coroutine.
    /// </summary>
    public float jetPackMeasureFrequenecy = 0.25f;
    /// <summary>
    /// Defaults to an empty lambda, so the delegate is not null until something assigns it.
    /// </summary>
    public Action<IDetectionPoint> OnDetectionPointRemoved = (a) => { };
    private void OnEnable()
    {
		// GameStateController.Instance must already exist when this handler is enabled.
		GameStateController.Instance.OnMirrorPickUp += MirrorPickedUp;
    }

    private void Start()
	{
		firstSpawnPosition = spawnPosition.transform.position;
        GameStateController.Instance.OnCandyChange(Coins);
        // currentChar is only set when the player owns at least one blob, and both start methods
        // read it when they spawn.
        if (Profile.Instance.GetPlayerData().OwnBlobs.Count>0)
        {
            currentChar = Profile.Instance.GetPlayerData().OwnBlobs[Profile.Instance.GetPlayerData().selectedBlobId].blobRecipe;
        }
    }

	/// <summary>
	/// Set by either start method and cleared only by RestartCharacter.
	/// </summary>
	bool gameStarted = false;
	public void StartTest(Vector3 spawnPos)
	{
        GuiPanelManager.Instance.OpenPanel("Ingame Panel");
        gameStarted = true;
        GameStateController.Instance.OnGameStarting();
        GameStateController.Instance.levelStartTime = Time.timeSinceLevelLoad;

        // The previous character is destroyed first, so only one instance exists at a time.
        if(actualCharacter != null)
        {
            Destroy(actualCharacter.gameObject);
            actualCharacter = null;
        }
        actualCharacter = Instantiate(character, spawnPos, Quaternion.identity).GetComponent<CharacterMover>();
        actualCharacter.bodySprite.sprite = currentChar.character;

        BlobTrailSet();
        if (startWithInversedDirection)
        {
            xDirectionMirrored = true;
            actualCharacter.GetComponent<CharacterMover>().InverseRunningDirection();
            // Negates the scroller's direction so the scrolling matches the inversed run.
            FindObjectOfType<OffsetScroller>().direction = -FindObjectOfType<OffsetScroller>().direction;
        }
    }
	public void StartGame(bool continued = false)
	{
		GuiPanelManager.Instance.OpenPanel("Ingame Panel");
		AudioSource back = SoundManager.Instance.GetAudiosource("BackgroundMusic");
		if (back)
		{
			back.volume = 1;
		}

        // Once gameStarted is set, later calls only reopen the panel, restore the music volume
        // and, if not continued, log the level start.
        if (!gameStarted)
        {
			gameStarted = true;
			// Level 1 of world index 0 is treated as the tutorial.
			if(LevelManager.Instance.ActualLevel.levelNumber == 1 && LevelManager.Instance.ActualLevel.worldIndex == 0)
			{
				GameStateController.Instance.isTutorialGame = true;
			}
			GameStateController.Instance.OnGameStarting();
            GameStateController.Instance.OnTryUpdate();
            GameStateController.Instance.levelStartTime = Time.timeSinceLevelLoad;

			// The record is stored as "x;y". With no saved key, the default "0;0" puts the record
			// point at the origin.
			string[] recordPoints = Protection.ProtectedPlayerPrefs.GetString(LevelManager.Instance.ActualLevel.levelName + "_Record", "0;0").Split(';');
			LevelManager.Instance.RecordPoint.position = new Vector2(float.Parse(recordPoints[0]), float.Parse(recordPoints[1]));

			if (actualCharacter != null)
			{
				Destroy(actualCharacter.gameObject);
				actualCharacter = null;
			}

			actualCharacter = Instantiate(character, new Vector3(spawnPosition.transform.position.x, spawnPosition.transform.position.y, spawnPosition.transform.position.z), Quaternion.identity).GetComponent<CharacterMover>();
            actualCharacter.restart = continued;

            actualCharacter.bodySprite.sprite = currentChar.character;

            BlobTrailSet();
            if (startWithInversedDirection)
            {
                xDirectionMirrored = true;
                actualCharacter.GetComponent<CharacterMover>().InverseRunningDirection();
                FindObjectOfType<OffsetScroller>().direction = -FindObjectOfType<OffsetScroller>().direction;
            }

        }
        // The analytics event and the level-start call fire only for a fresh start, so a continued
        // run is not counted again.
        if (!continued)
        {
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            string levelName = LevelManager.Instance.ActualLevel.levelName;
            eventParams.Add("level", levelName);
            eventParams.Add("try", Protection.ProtectedPlayerPrefs.GetInt(levelName + "_try", 1));
            AnalyticsManager.LogEvent("levelStarted", eventParams);
            // Online levels are recognised by a backPanel name that contains "OnlineLevels".
            bool isOnlineLevel = LevelManager.Instance.ActualLevel.backPanel.Contains("OnlineLevels");
            RenvevoUtil.GetInstance().TEALevelStart(isOnlineLevel, LevelManager.Instance.ActualLevel.levelNumber.ToString());
        }
	}

    public void BlobTrailSet()
    {
        // Spawns the recipe's trail at the trail particle's position, under that particle's
        // parent, then hides the default particle.
        Instantiate(currentChar.trailObject, actualCharacter.blobTrailParticle.transform.position, currentChar.trailObject.transform.rotation, actualCharacter.blobTrailParticle.gameObject.transform.parent);
        actualCharacter.blobTrailParticle.gameObject.SetActive(false);
    }

    private void ReturnToMainMenu()
	{
		GameStateController.Instance.SaveLevelData(0);
		SoundManager.Instance.DestroyLoop("BackgroundMusic");
        GameStateController.restarts = 1;

		Messenger message = Messenger.Instance;
		Hashtable table = new Hashtable();
		table.Add("LevelToLoad", "mainMenu");
		message.SendMessageToNextScene(table);
		TransitionEffectHandler.LoadSceneWithTransition("loadingScene");
	}

	/// <summary>
	/// Only clears the guard, so the next StartGame destroys the current character and spawns a new
	/// one.
	/// </summary>
	public void RestartCharacter()
	{
        gameStarted = false;
    }

    Recipe currentChar;

    void MirrorPickedUp()
    {
        xDirectionMirrored =! xDirectionMirrored;
        var dir = Instance.actualCharacter.runningDirection;

        List<TapPoints> pointsInLevel = new List<TapPoints>();
    }
    Coroutine measureCoroutine;
    public void StartJPMeasure()
    {
        // Only one measuring coroutine can run at a time.
        if(measureCoroutine == null)
        measureCoroutine = StartCoroutine(StartMeasuringJetPackCompensationPoints());
    }

    public void StopJPMeasure()
    {
        if (measureCoroutine != null)
            StopCoroutine(measureCoroutine);
        // Cleared so that StartJPMeasure can start a fresh coroutine.
        measureCoroutine = null;
    }

    IEnumerator StartMeasuringJetPackCompensationPoints()
    {
        while (true)
        {       
            // A point is built from the current x and y every jetPackMeasureFrequenecy seconds,
            // for example four per second at the default 0.25. The loop ends only when
            // StopJPMeasure runs or Unity stops the coroutine.
            new JetPackCompensationPoint(actualCharacter.transform.position.x, actualCharacter.transform.position.y);
            yield return new WaitForSeconds(jetPackMeasureFrequenecy);
        }
    }
}

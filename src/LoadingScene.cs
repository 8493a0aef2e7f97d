/*
 * Drives the loading screen: it picks a random hint, reads the scene name sent through the
 * Messenger, and loads that scene in the background. Activation is held back until loading is
 * nearly done and tapped is true, and NextScene can set tapped from outside. Messages other than
 * the scene name are passed on to the scene after this one.
 */
using System.Collections;
using System.Collections.Generic;
using ALLETOR.Messenger;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour
{
    public Text text;
    bool tapped = true;
    public GameObject loadText;
    private AsyncOperation async;
    public Button next;
    public GameObject hintText;
    bool openPanel;
    [SerializeField] private int numberOfHints;
    bool canDoNow;

    void Awake()
    {
        Profile.Instance.TimeScaler(1);
        text.text = "<size=50></size>";
    }

    // Start is called before the first frame update
    void Start()
    {
            StartCoroutine(LoadScene());
    }

    private IEnumerator LoadScene()
    {
        // Frees assets and memory left by the previous scene before the next one loads.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        List<Hashtable> messages = Messenger.Instance.ReceiveMessageFromPreviousScene();
        int hintToShowNumber = 1;

        // Random.Range with ints excludes the upper bound, so with numberOfHints at 5 the hint is
        // one of ID_HINT_1 to ID_HINT_4.
        hintToShowNumber = Random.Range(1, numberOfHints);

        hintText.GetComponent<Text>().text = LocalizationManager.Instance.GetString("ID_HINT_" + hintToShowNumber);

        string levelToLoad = "";
        foreach (Hashtable message in messages)
        {
            // Messages without a scene name go on to the scene after this one.
            if (message.ContainsKey("LevelToLoad"))
                levelToLoad = message["LevelToLoad"].ToString();
            else Messenger.Instance.SendMessageToNextScene(message);
        }
        // The main menu and splash show loadText instead of the hint and skip the tap wait.
        if (levelToLoad.Equals("mainMenu") || levelToLoad.Equals("splash"))
        {
            this.loadText.SetActive(true);
            text.gameObject.SetActive(false);
            hintText.SetActive(false);
            openPanel = true;

        }
        if (levelToLoad != "")
        {
            async = SceneManager.LoadSceneAsync(levelToLoad);
            // While activation is held, Unity stops reported progress at 0.9, so the loop below
            // waits for that point rather than for 1.
            async.allowSceneActivation = false;
            hintText.SetActive(!openPanel);

            while (async.progress < 0.89f)
            {
                yield return null;
            }
            if (openPanel)
            {
                tapped = true;
            }
            // tapped starts true, so this loop only waits if tapped has been set false; NextScene
            // ends the wait.
            while (!tapped)
            {
                yield return new WaitForSeconds(0.01f);
            }
            async.allowSceneActivation = true;
        }
    }

    private void Update()
    {
        // canDoNow is never set to true, so taps here do nothing.
        if (canDoNow)
        {
            if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
            {
                if (GameStateController.Instance.SceneMode != SceneMode.Edit)
                {
                    tapped = true;
                    canDoNow = false;
                }
            }
        }
    }

    /// <summary>
    /// Button hook that lets the loaded scene activate.
    /// </summary>
    public void NextScene()
    {
        this.tapped = true;
    }

    /// <summary>
    /// Loads a scene at once, without the background load.
    /// </summary>
    void LoadFollowingScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}

/*
 * Builds the level selector for one level pack. It shows lock gates and the end-of-pack objects
 * based on the pack's level count. Then it gives each child LevelButton its number and level name,
 * initializes it, adds a blueprint icon where the config places one on that level, and indexes the
 * buttons by level name. Level data is copied from ConfigDatabase in Awake, so InitBUttons needs
 * Awake to have run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ALLETOR.GuiManager;

public class LevelButtonManager : MonoBehaviour
{
    private static LevelButtonManager instance;
    public static LevelButtonManager Instance
    {
        get
        {
            // Found in the scene on first access. OnDestroy clears it so a later scene finds its
            // own instance.
            if (instance == null)
                instance = FindObjectOfType<LevelButtonManager>();
            return instance;
        }
    }
    
    public LevelButton levelButtonRef;
    public GameObject lockGAteButtonRef;
    public GameObject blueprintRef;
    public ConfigDatabase config;
    public GameObject comingSoon;
    public GameObject endTube;

    LockGate[] lockGates;
    private LevelButton[] buttons;
    private WordData[] datas;

    public Dictionary<string, LevelButton> initializedLevelButtons = new Dictionary<string, LevelButton>();
    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
    void Awake()
    {
        datas = ConfigDatabase.Instance.Levels.ToArray();


        lockGates = GetComponentsInChildren<LockGate>(true);
    }

    public void InitBUttons(int packId)
    {
        int levelNumber = 1;
        initializedLevelButtons.Clear();

        // Counts whole groups of 10 levels. For example, 35 names give 3, so only the first 3
        // gates are shown, and any count below 10 shows comingSoon instead of endTube.
        int packCount = datas[packId].LevelNames.Count / 10;

        LevelButton.isTutorail = false;

        comingSoon.SetActive(packCount < 10);
        endTube.SetActive(!comingSoon.activeSelf);

        for (int i = 0; i < lockGates.Length; i++)
        {
            if (i < packCount)
                lockGates[i].gameObject.SetActive(true);
            else
                lockGates[i].gameObject.SetActive(false);
        }

        
        // Without includeInactive, buttons under hidden gates are skipped. Button i takes
        // LevelNames[i], so the pack needs at least as many names as there are active buttons.
        buttons = (GetComponentsInChildren<LevelButton>());

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].levelNumber = levelNumber++;

            string level = datas[packId].LevelNames[i];
            // Keeps only the text after Levels/; for example, Assets/Levels/L01 becomes L01. Names
            // without that prefix stay whole.
            int prefixIndex = level.IndexOf("Levels/");
            if (prefixIndex >= 0)
            {
                level = level.Substring(prefixIndex + 7);
            }

            buttons[i].level = level;

            buttons[i].Initialize();

            // Removes icons from an earlier pass before a new one may be added.
            foreach (Transform ts in buttons[i].blueprintContainer)
                DestroyImmediate(ts.gameObject);
            UnlockableItems type = config.GetBlueprintTypeByLevelNumber(packId, i + 1);
            if (type != UnlockableItems.None)
            {
                GameObject blueprint = Instantiate(blueprintRef, buttons[i].blueprintContainer);
                // Sets the field, not the property, so the preview sprite is drawn later in
                // Blueprint_UI.Start.
                blueprint.GetComponent<Blueprint_UI>().type_ = type;
            }


            // Dictionary.Add throws on a duplicate key, so level names within a pack must be
            // unique.
            initializedLevelButtons.Add(buttons[i].level, buttons[i]);
        }
    }

    void OnEnable()
    {
        // Empties the gate-index-to-star-target map that LockGate.OnEnable fills.
        ConfigDatabase.Instance.gates.Clear();
    }


    void OnDisable()
    {
    }

    void SetLockGates()
    {
        for (int i = 0; i < lockGates.Length; i++)
        {
            lockGates[i].CheckUnlock();
        }
    }
}

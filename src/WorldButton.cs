/*
 * Shows one world button on a selection screen, locked or unlocked depending on whether the
 * player's star total reaches targetStars. On enable, it refreshes that state and shows collected
 * stars against the maximum of three per level in the pack. Clicking an unlocked button while no
 * travel is running sends the selector panel's blob to this button. When that travel completes,
 * the callback opens the level selector for mapID and saves mapID as the last played world.
 */
using Protection;
using System;
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

public class WorldButton : MonoBehaviour
{
    [SerializeField]
    private Text collectedStars;
    [SerializeField]
    private Text requiedStarts;
    public int targetStars;
    /// <summary>
    /// Index into the configured level list, also passed to the level selector as packID.
    /// </summary>
    public int mapID;
    [SerializeField]
    private Animator animator;

    private WordData[] datas;
    private PlayerData playerData;
    private LevelPackState state;

    public WorldSelectBlobPosition blobIdlePosition;
    public WorldSelectBlobPosition blobExitJumpPosition;
    public WorldSelectBlobPosition blobExitJumpPosition2;

    Button button;


    void Awake()
    {
        playerData = Profile.Instance.GetPlayerData();
        datas = ConfigDatabase.Instance.Levels.ToArray();
        button = GetComponent<Button>();
    }


    void OnEnable()
    {
        SetState();
        // mapID indexes datas directly; for example, a pack with 10 level names shows "x/30".
        collectedStars.text = Profile.Instance.CalcualteStarts(mapID) + "/" + (datas[mapID].LevelNames.Count) * 3;
        requiedStarts.text = targetStars + LocalizationManager.Instance.GetString("ID_REQUIREDSTARS");
    }

    public void OpenPack()
    {
        // Back is turned on again only in OpenPanelAfterTransitionFinished.
        LevelPackSelectorPanel.Instance.back.interactable = false;
        if (state == LevelPackState.Unlocked && !LevelPackSelectorPanel.Instance.blobTravellingInProgress)
        {
            LevelPackSelectorPanel.Instance.movingBlob.Travel(this, OpenPanelAfterTransitionFinished);
            // The flag blocks further OpenPack travel until the travel callback clears it.
            LevelPackSelectorPanel.Instance.blobTravellingInProgress = true;
        }
    }

    void OpenPanelAfterTransitionFinished()
    {
        LevelPackSelectorPanel.Instance.blobTravellingInProgress = false;
        IDictionary<object, object> panelArgument = new Dictionary<object, object>
        {
            { "packID", this.mapID }
        };
        // Stores the opened world under "lastPlayedWorld" before the level selector is shown.
        ProtectedPlayerPrefs.SetInt("lastPlayedWorld", mapID);
        GuiPanelManager.Instance.OpenPanel("LevelSelectorPanel", panelArgument);
        LevelPackSelectorPanel.Instance.back.interactable = true;
    }

    public void SetState()
    {
        // Reaching the target unlocks; for example, 12 stars with targetStars 12 is Unlocked.
        if (playerData.stars >= targetStars)
            state = LevelPackState.Unlocked;
        else
            state = LevelPackState.Locked;

        switch (state)
        {
            case LevelPackState.Locked:
                animator.SetBool("Locked", true);
                button.interactable = false;
                break;
            case LevelPackState.Unlocked:
                animator.SetBool("Locked", false);
                button.interactable = true;
                break;
        }
    }
}

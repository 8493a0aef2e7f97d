/*
 * Runs the feeding panel for the selected blob holder. FeedDrop, called with a 1-based vial
 * number, spends one liquid through the profile and starts FeedDropping. FeedDropping plays the
 * pour effect and counts the feed only when the liquid matches the blob's next needed resource;
 * once enough matching feeds arrive, the holder is reset to Used with refilled energy and a new
 * needed resource. UpdateResources copies the five liquid counts and the upgrade state onto the
 * dashboard, and it reruns whenever player data raises LiquidChange while this component is
 * enabled. UpgradeLiquid spends coins to raise every liquid cap, and Start drives the tutorial
 * from the saved tutorial state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;
using DG.Tweening;
public class FeederMachine : MonoBehaviour
{
    [SerializeField] GameObject[] VialButtons;
    [SerializeField] UnityEngine.UI.Text[] colorTextsOnDashboard = new UnityEngine.UI.Text[5];
    public Color[] FluidColors;
    List<Color> colorHolder = new List<Color>();
    BlobHolder bh;
    public static FeederMachine instance;
    [SerializeField]
    Button upgradeButton;
    [SerializeField]
    GameObject header;
    [SerializeField]
    Text liquidUpgradePriceText;
    [SerializeField]
    Text upgradeText;
    [SerializeField]
    Text upgradeCounterText;
    [SerializeField]
    int increaseLiquid;
    [SerializeField]
    int upgradeLimit;
    [SerializeField]
    int increaseUpgradePrice;
    public Animator LaborAnimator;
    Recipe createdRecipe;

    private void Awake()
    {
        // Fills the dashboard texts once here; OnEnable, which Unity runs next, calls
        // UpdateResources again after subscribing to LiquidChange.
        UpdateResources();
        instance = this;
    }

    public void Start()
    {
        // Only two tutorial states act here; every other state leaves the panel alone.
        TutorailStates state = Profile.Instance.tutorialState;
        switch (state)
        {
            case TutorailStates.laborFeed:
                // These three objects go to TutorialStruct along with the first vial button, 3 and
                // true; how they are used is decided by TutorialStruct and TutorialPopup.
                GameObject[] hidePlusButtons = {
                    BlobHolderManager.blobHolderManager.BlobHolders[0].gameObject,
                    this.gameObject,
                    header,
                };
                TutorialStruct tutorial = new TutorialStruct(VialButtons[0], 3,true, hidePlusButtons);
                StartCoroutine(ShowTutorialHand(tutorial));

                // The tutorial moves on to levelSelect and is saved as soon as the hand is
                // scheduled, not when the player actually feeds.
                Profile.Instance.tutorialState = TutorailStates.levelSelect;
                AnalyticsManager.LogEvent("tutorial_feed_succes");
                RenvevoUtil.GetInstance().TEATutorialAction(2, "tutorial_feed_succes");
                Profile.Instance.Save();
                break;
            // In the creator step, holder 1 is selected and the hand points at it after the same
            // half-second delay.
            case TutorailStates.laborCreator:
                BlobHolderManager.blobHolderManager.BlobHolders[1].Select();
                StartCoroutine(ShowTutorialHand(BlobHolderManager.blobHolderManager.BlobHolders[1].gameObject));
                break;
        }
    }
    /// <summary>
    /// id is zero-based, because FeedDrop passes pipeId - 1, and it must be a valid fColors value
    /// for the colour lookup.
    /// </summary>
    IEnumerator FeedDropping(int id)
    {
        bh.glassAnimator.Play("container_food", 0, 0);
        var FlowParticles = bh.foodFlowParticle.GetComponentsInChildren<ParticleSystem>();
        // Tints every particle system under the flow effect with the liquid's colour, whether or
        // not the feed turns out to match.
        foreach (var p in FlowParticles)
            p.startColor = Profile.Instance.DictfluidColors[(fColors)id];
        // Waits one frame before checking the match, so the feed is counted a frame after the pour
        // starts.
        yield return null;
        // A matching liquid adds one feed; a different liquid plays the failure sound, but the
        // liquid FeedDrop already spent is not refunded.
        if (bh.mBlob.nextFeedResources == id)
        {
            bh.mBlob.nextFeedCount++;

            SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.gainedStarSound);

            // Example: with energyDef 3, the third matching feed gives 3 - 3 = 0, so the holder
            // becomes Used, energy refills from the recipe, a new needed resource is picked at
            // random from neededResources, and the count resets to 0.
            if (bh.mBlob.energyDef - bh.mBlob.nextFeedCount <= 0)
            {
                bh.SetState(HolderState.Used);
                bh.mBlob.energy = bh.mBlob.blobRecipe.Energy;
                bh.mBlob.nextFeedResources = (int)bh.mBlob.blobRecipe.neededResources[Random.Range(0, bh.mBlob.blobRecipe.neededResources.Length)];
                bh.needFood.SetActive(false);
                bh.mBlob.nextFeedCount = 0;
                bh.UpdateState();
                // Outside the finished tutorial, the hand then moves to holder 0.
                if (Profile.Instance.tutorialState != TutorailStates.end)
                {
                    BlobHolderManager.blobHolderManager.BlobHolders[0].Select();
                    StartCoroutine(ShowTutorialHand(BlobHolderManager.blobHolderManager.BlobHolders[0].gameObject));
                }
                          
            }
            // The blob and player data are saved only for a matching feed.
            bh.mBlob.Save();
            Profile.Instance.GetPlayerData().Save();
        }
        else
        {
            SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.failedResultsPanelSound);

        }
    }

    /// <summary>
    /// pipeId is 1-based, so vial buttons pass 1 to 5.
    /// </summary>
    public void FeedDrop(int pipeId)
    {
        // bh is a field shared with FeedDropping, which reads it after its one-frame wait, so a
        // second FeedDrop in the same frame replaces the holder for both.
        bh = BlobHolderManager.blobHolderManager.selectedGlass;
        // A feed is accepted only for a Used or Sleep holder that is showing its need-food marker.
        if ((bh.State == HolderState.Used || bh.State == HolderState.Sleep) && bh.needFood.activeSelf)
        {
            // The pour starts only if UseLiquid reports success; the dashboard is refreshed either
            // way.
            if (Profile.Instance.UseLiquid(pipeId))
        {
            StartCoroutine(FeedDropping(pipeId-1));
        }
            UpdateResources();
        }
    }

  
    /// <summary>
    /// Waits half a second before opening the popup by name; clicks defaults to 1.
    /// </summary>
    IEnumerator ShowTutorialHand(GameObject go,int clicks = 1)
    {
        yield return new WaitForSeconds(0.5f);
        ALLETOR.GuiManager.GuiPanelManager.Instance.OpenPopup("TutorialPopup");
        TutorialPopup.Instance.ShowTutorial(go, clicks);
    }

    IEnumerator ShowTutorialHand(TutorialStruct tutorial)
    {
        yield return new WaitForSeconds(0.5f);
        ALLETOR.GuiManager.GuiPanelManager.Instance.OpenPopup("TutorialPopup");
        TutorialPopup.Instance.ShowTutorial(tutorial);
    }

    /// <summary>
    /// Text slots map in a fixed order: 0 green, 1 blue, 2 black, 3 red, 4 white. The inspector
    /// array has to follow this order.
    /// </summary>
    void UpdateResources()
    {
        // Each count is shown as current/max, for example "12/20".
        if (!Profile.Instance.GetPlayerData().infiniteLiquid)
        {
            colorTextsOnDashboard[0].text = Profile.Instance.GetPlayerData().greenLiquid.ToString() + "/" + Profile.Instance.GetPlayerData().maxGreenLiquid.ToString();
            colorTextsOnDashboard[1].text = Profile.Instance.GetPlayerData().blueLiquid.ToString() + "/" + Profile.Instance.GetPlayerData().maxBlueLiquid.ToString();
            colorTextsOnDashboard[2].text = Profile.Instance.GetPlayerData().blackLiquid.ToString() + "/" + Profile.Instance.GetPlayerData().maxBlackLiquid.ToString();
            colorTextsOnDashboard[3].text = Profile.Instance.GetPlayerData().redLiquid.ToString() + "/" + Profile.Instance.GetPlayerData().maxRedLiquid.ToString();
            colorTextsOnDashboard[4].text = Profile.Instance.GetPlayerData().whiteLiquid.ToString() + "/" + Profile.Instance.GetPlayerData().maxWhiteLiquid.ToString();
            liquidUpgradePriceText.text = Profile.Instance.GetPlayerData().liquidUpgradePrice.ToString();
            // Below the cap the button keeps its localized label; at or past the cap the button is
            // made non-interactable, and nothing here turns it back on.
            if (Profile.Instance.GetPlayerData().currentLiquidLevel < upgradeLimit)
            {
                upgradeText.text = LocalizationManager.Instance.GetString("ID_UPGRADE");
            }
            else
            {
                upgradeButton.interactable = false;
            }
            // Shows upgrade progress, for example "3/5" at level 3 with upgradeLimit 5.
            upgradeCounterText.text = Profile.Instance.GetPlayerData().currentLiquidLevel + "/" + upgradeLimit;
        }
        else
        {
            // With infinite liquid, all five slots show ∞ and the upgrade texts keep their last
            // values.
            colorTextsOnDashboard[0].text = "∞";
            colorTextsOnDashboard[1].text = "∞";
            colorTextsOnDashboard[2].text = "∞";
            colorTextsOnDashboard[3].text = "∞";
            colorTextsOnDashboard[4].text = "∞";
        }
    }
   
    /// <summary>
    /// Nothing happens once currentLiquidLevel reaches upgradeLimit.
    /// </summary>
    public void UpgradeLiquid()
    {
        if (Profile.Instance.GetPlayerData().currentLiquidLevel < upgradeLimit)
        {
            // The coin spend is logged with its price whether or not it succeeds.
            bool    result = Profile.Instance.UseCoin(Profile.Instance.GetPlayerData().liquidUpgradePrice);
            RenvevoUtil.GetInstance().LogEventUseCoin("FeederMachineUpgradeLiquid"
                                                             , Profile.Instance.GetPlayerData().liquidUpgradePrice
                                                             , result);
            if (result)
            {
                // On success every cap rises by increaseLiquid, the level goes up by one, and the
                // price grows linearly, for example 100 then 150 then 200 with
                // increaseUpgradePrice 50.
                Profile.Instance.GetPlayerData().maxBlueLiquid += increaseLiquid;
                Profile.Instance.GetPlayerData().maxBlackLiquid += increaseLiquid;
                Profile.Instance.GetPlayerData().maxGreenLiquid += increaseLiquid;
                Profile.Instance.GetPlayerData().maxRedLiquid += increaseLiquid;
                Profile.Instance.GetPlayerData().maxWhiteLiquid += increaseLiquid;
                Profile.Instance.GetPlayerData().currentLiquidLevel += 1;
                Profile.Instance.GetPlayerData().liquidUpgradePrice += increaseUpgradePrice;
                UpdateResources();
                Profile.Instance.GetPlayerData().Save();
            }
        }
    }
    #region Unity function

    /// <summary>
    /// Pressing H shows the tutorial hand on the first vial button at any time.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            StartCoroutine(ShowTutorialHand(VialButtons[0]));
        }
       
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means liquid changes only refresh the
        // dashboard while the panel is enabled.
        Profile.Instance.GetPlayerData().LiquidChange += UpdateResources;
        UpdateResources();
    }

    private void OnDisable()
    {
        Profile.Instance.GetPlayerData().LiquidChange -= UpdateResources;
    }
    #endregion
}

/*
 * Drives one glass slot in a horizontally scrolling row. Depending on its HolderState, the slot
 * shows an add-slot, an empty glass, or a creature with an energy bar, and it reacts to taps
 * according to that state. The slot's persistent data lives in mBlob, a BlobStruct that saves and
 * loads keys indexed by glassIndex, and SetState keeps both copies of the state in step.
 * UpdateState switches the visible objects for the current state, and Initialize spawns the
 * character once. Each frame, Update counts down the timer that adds one energy point, then saves
 * and refreshes. BlobHolderManager creates holders, assigns mBlob, and then calls SetState,
 * Initialize and UpdateState.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ALLETOR.GuiManager;
using System.Collections.Generic;

public class BlobHolder : MonoBehaviour
{
    /// <summary>
    /// The manager replaces this wholesale after loading a slot; this initializer only serves
    /// holders that never receive loaded data, such as the trailing add-slot.
    /// </summary>
    public BlobStruct mBlob = new BlobStruct();
    /// <summary>
    /// Only SetState keeps this in step with mBlob.state; assigning the field directly would leave
    /// the saved state stale.
    /// </summary>
    [SerializeField] HolderState state = HolderState.None;
    public RectTransform blobPosition;
    public Animator glassAnimator;
    public const string glassFeedAnimName = "container_food";
    public const string glassFeedAnimIdleName = "container_idle";
    public const string glassBlobCreateAnimName = "container_create";
    [SerializeField] GameObject GlassPrefab;
    [SerializeField] Text EnergyTimer;
    [SerializeField] GameObject addSlot;
    [SerializeField] GameObject glass;
    public GameObject normal;
    public GameObject trial;
    [SerializeField] GameObject empty;
    [SerializeField] GameObject active;
    [SerializeField] Text price;
    public GameObject needFood;
    [SerializeField] GameObject energyLinePrefab;
    [SerializeField] ImageFiller energyBar;
    [SerializeField] Image HPBar;
    [SerializeField] GameObject HP;
    [SerializeField] GameObject[] vials;
    [SerializeField] Text needResources;
    [SerializeField] Text plusTime;
    public ParticleSystem foodFlowParticle;
    public Image tapToCreateImage;
    public Image fillableGlassImage;
    public Image emptyCapImage;
    Material mat;
    private UICharacterController thisBlobController;

    /// <summary>
    /// Coin cost of unlocking this add-slot; OnEnable recomputes it from the manager's holder
    /// count.
    /// </summary>
    private int priceCount = 100;

    /// <summary>
    /// Update's default branch pushes this into the material's _VerticalFill each frame, i.e.
    /// whenever the holder is not a non-trial character in Used or Sleep.
    /// </summary>
    [Range(0, 1)]
    public float glassFillUpProgress;

    public HolderState State
    {
        get
        {
            return state;
        }
    }

    public Text energyText;

    private void Awake()
    {
        // Cloned so that setting _VerticalFill on this glass does not change every image sharing
        // the asset material.
        mat = fillableGlassImage.material = Instantiate(fillableGlassImage.material);
    }

    private void Start()
    {
        if (!mBlob.trialBlob)
        {
            // Multiplying by 1.0f forces float division, so energy 3 of 5 gives 0.6 rather than 0.
            energyBar.FillAmount = mBlob.energy / (mBlob.blobRecipe.Energy * 1.0f);
        }
        else
        {
            // Trial blobs are measured against a maximum of 1, so energy 1 fills the bar and 0
            // empties it.
            energyBar.FillAmount = mBlob.energy / 1f;
        }
    }
    private void OnEnable()
    {
        // OnEnable runs inside Instantiate in AddHolder, before this holder joins the list, so the
        // count excludes it. The price rises 50 per holder beyond two and is clamped: a count of 4
        // gives 100 + 2*50 = 200, and a count of 8 or more stays at 300.
        priceCount = Mathf.Clamp(100 + (BlobHolderManager.blobHolderManager.BlobHolders.Count - 2) * 50, 100, 300);
    }

    public void GlassHideShow()
    {
        glass.SetActive(!glass.activeSelf);
    }

    public void Initialize()
    {
        // Shows the HP timer under the same conditions in which Update advances the refill timer:
        // energy below the recipe maximum and the tutorial finished.
        HP.SetActive(mBlob.energy < mBlob.blobRecipe.Energy && Profile.Instance.tutorialState == TutorailStates.end);
        // The character is spawned at most once per holder; later calls only reload and redraw
        // energy. A recipe without a UICharacter spawns nothing.
        if (thisBlobController == null && mBlob.blobRecipe.UICharacter != null)
        {
            // Keeps the prefab's authored local offset relative to blobPosition, and parents the
            // character to it.
            thisBlobController = Instantiate<UICharacterController>(mBlob.blobRecipe.UICharacter, blobPosition.transform.position + mBlob.blobRecipe.UICharacter.transform.localPosition, Quaternion.identity, blobPosition);
            thisBlobController.Initialize(UICharacterStates.Idle);
        }
        else if (thisBlobController != null)
        {
            RefreshEnergy();
        }
    }

    public void UpdateState(bool generation = false)
    {
        trial.SetActive(mBlob.trialBlob);
        // Normal and trial frames are mutually exclusive; this reads the trial state that was just
        // set.
        normal.SetActive(!trial.activeSelf);

        switch (state)
        {
            case HolderState.Empty:  // Showing Empty glass to feed
                addSlot.SetActive(false);
                if (thisBlobController != null)
                {
                    thisBlobController.gameObject.SetActive(false);
                }
                empty.gameObject.SetActive(true);
                fillableGlassImage.gameObject.SetActive(false);
                tapToCreateImage.gameObject.SetActive(true);
                emptyCapImage.gameObject.SetActive(true);
                active.gameObject.SetActive(!empty.activeSelf);
                glass.SetActive(!addSlot.activeSelf);
                break;
            // Transient state: it plays the create animation, spawns the character, switches to
            // Used and re-enters UpdateState to lay out the Used view. It then overrides some of
            // that view: the tap prompt and cap are turned off, and the empty frame is turned on.
            case HolderState.CraftedButNotCreated: // Character finished and created but no showing at all  
                foodFlowParticle.startColor = Color.black;
                // The create animation is skipped when the glass animator's object is inactive.
                if (glassAnimator.gameObject.activeSelf)
                {
                    glassAnimator.Play(glassBlobCreateAnimName);
                }
                fillableGlassImage.gameObject.SetActive(true);
                Initialize();
                SetState(HolderState.Used);
                UpdateState();
                tapToCreateImage.gameObject.SetActive(false);
                empty.gameObject.SetActive(true);
                emptyCapImage.gameObject.SetActive(false);
                break;
            case HolderState.Used: // Showing blob with energy
                addSlot.SetActive(false);

                if (thisBlobController != null)
                {
                    thisBlobController.gameObject.SetActive(true);
                    thisBlobController.ChangeState(UICharacterStates.Idle);
                }
                fillableGlassImage.gameObject.SetActive(true);
                glass.SetActive(!addSlot.activeSelf);
                empty.gameObject.SetActive(false);
                active.gameObject.SetActive(!empty.activeSelf);
                // The text shows raw energy points, while the bar below shows the ratio to the
                // maximum.
                energyText.text = mBlob.energy.ToString();
                if (!mBlob.trialBlob)
                {
                    energyBar.NewFillAmount = (mBlob.energy / (mBlob.blobRecipe.Energy * 1.0f));
                }
                else
                {
                    energyBar.NewFillAmount = (mBlob.energy / 1f);
                }
                break;
            case HolderState.None:  // Showing Add Slot
                // The add-slot shows the unlock price; the glass is hidden because its visibility
                // here is the inverse of addSlot.
                addSlot.SetActive(true);
                price.text = priceCount.ToString();
                glass.SetActive(!addSlot.activeSelf);
                break;
            case HolderState.Sleep: // Showing Sleeping Blob
                fillableGlassImage.gameObject.SetActive(true);
                addSlot.SetActive(false);
                // This branch uses the controller without a null check, so Initialize must already
                // have spawned the character.
                thisBlobController.gameObject.SetActive(true);
                thisBlobController.ChangeState(UICharacterStates.Sleeping);
                energyText.text = mBlob.energy.ToString();
                if (!mBlob.trialBlob)
                {
                    energyBar.NewFillAmount = (mBlob.energy / (mBlob.blobRecipe.Energy * 1.0f));
                }
                else
                {
                    energyBar.NewFillAmount = (mBlob.energy / 1f);
                }
                // With generation set, the glass keeps whatever visibility it already had.
                if (!generation)
                {
                    glass.SetActive(!addSlot.activeSelf);
                }
                empty.gameObject.SetActive(false);
                active.gameObject.SetActive(!empty.activeSelf);
                break;
        }
    }

    public void Select()
    {
        // selectedGlass is assigned in the SnapTo callback rather than immediately. Until that
        // callback runs, Add's selection checks make taps on this glass do nothing in the Empty
        // and Used states.
        BlobHolderManager.blobHolderManager.scroller.SnapTo(GetComponent<RectTransform>(), () =>
        {
            BlobHolderManager.blobHolderManager.selectedGlass = this;
        });
        if (AudioConfigDatabase.Instance.characterDeathSplashSound.audioClip != null)
        {
            SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.spinWheelClikcSound);
        }
    }

    /// <summary>
    /// Handles a tap according to state. Empty opens the creation panel, Used picks the blob to
    /// play, None buys a new slot, and Sleep opens the energy popup.
    /// </summary>
    public void Add()
    {
        switch (state)
        {
            case HolderState.Empty:
                // A missing GameStateController marks the menu scene, where the panel opens
                // directly. Inside a level, the manager reloads the menu scene and asks it to open
                // the panel.
                if (!GameStateController.Instance)
                {
                    if (BlobHolderManager.blobHolderManager.selectedGlass == this)
                    {
                        GuiPanelManager.Instance.OpenPanel("LaborPanel");
                        GuiPanelManager.Instance.CloseAllPopup(false);
                    }
                }
                else
                {
                    BlobHolderManager.blobHolderManager.GotoCreationMenu();
                }
                break;
            case HolderState.Used:
                // A blob with zero energy cannot be chosen, so the tap is ignored.
                if (BlobHolderManager.blobHolderManager.selectedGlass == this && mBlob.energy > 0)
                {
                    GuiPanelManager.Instance.CloseAllPopup(false);
                    // The chosen glass index and recipe go into player data. mBlob.Save persists
                    // this slot and also saves the whole profile.
                    Profile.Instance.GetPlayerData().selectedBlobId = mBlob.glassIndex;
                    Profile.Instance.GetPlayerData().selectedBlobRecipe = mBlob.blobRecipe;
                    mBlob.Save();
                    if (AudioConfigDatabase.Instance.characterDeathSplashSound.audioClip != null)
                    {
                        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.generalPopUpSound);
                    }
                    if (GameStateController.Instance == null)
                    {
                        GuiPanelManager.Instance.OpenPanel("LevelSelectorPanel");
                    }
                }
                break;
            case HolderState.None:
                // Only a true result from UseCoin completes the purchase; the attempt is logged
                // either way.
                bool buyRes = Profile.Instance.UseCoin(priceCount);
                RenvevoUtil.GetInstance().LogEventUseCoin("BlobHolder", priceCount, buyRes);
                if (buyRes)
                {   
                    // The add-slot becomes an empty glass, then a fresh add-slot is appended and
                    // all slots are renumbered and saved.
                    SetState(HolderState.Empty);
                    BlobHolderManager.blobHolderManager.AddHolder(HolderState.None, true);
                    UpdateState();
                }
                break;
            case HolderState.Sleep:
                Dictionary<object, object> dicData = new Dictionary<object, object>();
                dicData.Add("glassIndex", mBlob.glassIndex);
                // RefreshEnergy reads energy back from storage rather than from this object, so a
                // change made by the popup only shows once it is saved under this glass index.
                Action callBackFunction = new Action(() =>
                {
                    RefreshEnergy();
                });
                dicData.Add("callBackFunction", callBackFunction);
                GuiPanelManager.Instance.OpenPopup("Energy Popup", dicData);
                if (AudioConfigDatabase.Instance.characterDeathSplashSound.audioClip != null)
                {
                    SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.failedResultsPanelSound);
                }
                break;
        }
    }

    /// <summary>
    /// Selects the recipe only while energy remains. Unlike Add's Used case, it neither sets
    /// selectedBlobId nor checks the selection.
    /// </summary>
    public void UseBlob()
    {
        if (mBlob.energy > 0)
        {
            Profile.Instance.GetPlayerData().selectedBlobRecipe = mBlob.blobRecipe;
            mBlob.Save();
            if (AudioConfigDatabase.Instance.characterDeathSplashSound.audioClip != null)
            {
                SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.generalPopUpSound);
            }
        }
        else
        {
            if (AudioConfigDatabase.Instance.characterDeathSplashSound.audioClip != null)
            {
                SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.failedResultsPanelSound);
            }
        }
    }
    /// <summary>
    /// Changes state and mirrors it into mBlob so the next Save writes it. It does not redraw, so
    /// callers follow it with UpdateState.
    /// </summary>
    public void SetState(HolderState newState)
    {
        state = newState;
        mBlob.state = state;
    }

    private void Update()
    {
        // Only Used and Sleep holders with a non-trial character run the hunger and energy logic;
        // everything else falls through to the default branch.
        switch (state)
        {
            case HolderState.Used:
            case HolderState.Sleep:
                if (thisBlobController && !mBlob.trialBlob)
                {
                    // Hunger starts once the blob is 3 or more below its maximum, e.g. energy 2 of
                    // 5. A sleeping blob shows the need-food sign but keeps its sleeping
                    // animation.
                    if (mBlob.blobRecipe.Energy - mBlob.energy >= 3)
                    {
                        if (thisBlobController.currentState != UICharacterStates.Hungry && state != HolderState.Sleep)
                        {
                            thisBlobController.ChangeState(UICharacterStates.Hungry);
                        }
                        needFood.SetActive(true);
                        // The required resource is picked once at random from the recipe and
                        // saved, so it survives restarts; -1 means none has been chosen. Its value
                        // indexes vials, so only the matching vial is shown.
                        if (mBlob.nextFeedResources == -1)
                        {
                            mBlob.nextFeedResources = (int)mBlob.blobRecipe.neededResources[UnityEngine.Random.Range(0, mBlob.blobRecipe.neededResources.Length)];
                            mBlob.Save();
                        }
                        int index = mBlob.nextFeedResources;
                        for (int i = 0; i < vials.Length; i++)
                        {
                            vials[i].SetActive(i == index);
                        }
                    }
                    // Shows the energy deficit minus feeds already given: maximum 5, energy 1 and
                    // 2 feeds gives 4 - 2 = 2.
                    needResources.text = (mBlob.energyDef - mBlob.nextFeedCount).ToString();
                    if (mBlob.energy < mBlob.blobRecipe.Energy && Profile.Instance.tutorialState == TutorailStates.end && !mBlob.trialBlob)
                    {
                        // nextEnergyTime holds absolute ticks, so this is the time remaining and
                        // turns negative once the refill is due.
                        TimeSpan currTime = new TimeSpan(mBlob.nextEnergyTime.Ticks - System.DateTime.Now.Ticks);
                        // A zero nextEnergyTime is skipped, so no point is granted until a time
                        // has been stored.
                        if (currTime.TotalSeconds < 0 && mBlob.nextEnergyTime.Ticks > 0)
                        {
                            // Reschedules one full interval from now and grants a single point.
                            // Unlike Load's catch-up, this does not carry over how far past due it
                            // was.
                            mBlob.nextEnergyTime = new TimeSpan(System.DateTime.Now.Ticks + new TimeSpan(0, ConfigDatabase.Instance.nextEnergyTime, 0).Ticks);
                            mBlob.energy += 1;
                            mBlob.Save();
                            // Reloading applies Load's catch-up and clamp as well, and full energy
                            // switches the holder to Used.
                            RefreshEnergy();
                        }
                        // Formatted as two-digit minutes and seconds, e.g. 4 min 7 s left shows
                        // 04:07.
                        EnergyTimer.text = currTime.Minutes.ToString("D2") + ":" + currTime.Seconds.ToString("D2");
                        // The bar fills as the wait elapses: with a 5-minute interval and 60 s
                        // left, it reads 1 - 60/300 = 0.8.
                        HPBar.fillAmount = 1.0f - (float)(currTime.TotalSeconds / (60 * ConfigDatabase.Instance.nextEnergyTime));
                    }
                    break;
                }
                goto default;
            default:
                if (mat != null)
                {
                    mat.SetFloat("_VerticalFill", glassFillUpProgress);
                }
                break;
        }

    }

    /// <summary>
    /// Reloads this slot from storage, overwriting mBlob's in-memory fields including state and
    /// recipe, then redraws energy. At full energy it clears hunger, cheers the character and
    /// forces Used, which wakes a sleeping blob; this path needs a spawned controller.
    /// </summary>
    public void RefreshEnergy()
    {
        mBlob.Load();
        energyText.text = mBlob.energy.ToString();

        // Here HP hides only at exactly full energy, without the tutorial condition that
        // Initialize uses.
        HP.SetActive(mBlob.energy != mBlob.blobRecipe.Energy);
        if (!mBlob.trialBlob)
        {
            energyBar.NewFillAmount = (mBlob.energy / (mBlob.blobRecipe.Energy * 1.0f));
        }
        else
        {
            energyBar.NewFillAmount = (mBlob.energy / 1f);
        }

        if (mBlob.energy == mBlob.blobRecipe.Energy)
        {
            needFood.SetActive(false);
            thisBlobController.ChangeState(UICharacterStates.Happy);
            SetState(HolderState.Used);
        }
    }

}
/// <summary>
/// Stored as integers by BlobStruct.Save, so the member order matters: a missing key loads as 0,
/// which is Empty.
/// </summary>
public enum HolderState
{
    Empty,
    None,
    CraftedButNotCreated,
    Used,
    Sleep
}
/// <summary>
/// Every key is a prefix plus glassIndex, so renumbering a slot, as SaveBlobHoders does, changes
/// where it is stored.
/// </summary>
[Serializable]
public class BlobStruct
{
    // An empty glass keeps a blank recipe (no creature, energy 0), as a serialized field would.
    public Recipe blobRecipe = new Recipe();
    public int recipeId;
    public int energy;
    public bool needFeed;
    public bool trialBlob;
    public int nextFeedCount;
    public int nextFeedResources = -1;
    public int glassIndex;
    /// <summary>
    /// An absolute DateTime tick count, not a duration; 0 means unset.
    /// </summary>
    public TimeSpan nextEnergyTime;
    public HolderState state;
    /// <summary>
    /// Energy missing from the maximum, e.g. 5 - 2 = 3.
    /// </summary>
    public int energyDef { get { return blobRecipe.Energy - energy; } }
    public const string EnergySaveKey = "energy_";
    public const string NextFeedResourcesSaveKey = "nextFeedResources_";
    public const string NextFeedCountSaveKey = "nextFeedCount_";
    public const string RecipeIDKey = "recipeId";
    public const string StateKey = "state";
    public const string TrialKey = "trial";
    public const string NextEnergyKey = "NextEnergy_";


    /// <summary>
    /// Writes every field for this glassIndex, then saves the profile, so each call persists the
    /// whole profile as well.
    /// </summary>
    public void Save()
    {
        Protection.ProtectedPlayerPrefs.SetInt(EnergySaveKey + glassIndex, energy);
        Protection.ProtectedPlayerPrefs.SetInt(NextFeedResourcesSaveKey + glassIndex, nextFeedResources);
        Protection.ProtectedPlayerPrefs.SetInt(NextFeedCountSaveKey + glassIndex, nextFeedCount);
        Protection.ProtectedPlayerPrefs.SetInt(RecipeIDKey + glassIndex, recipeId);
        Protection.ProtectedPlayerPrefs.SetInt(StateKey + glassIndex, (int)state);
        Protection.ProtectedPlayerPrefs.SetBool(TrialKey + glassIndex, trialBlob);
        Protection.ProtectedPlayerPrefs.SetLong(NextEnergyKey + glassIndex, nextEnergyTime.Ticks);
        Profile.Instance.Save();
    }
    /// <summary>
    /// glassIndex must be set before calling. Missing keys fall back to defaults: energy 0, no
    /// resource, no recipe, the Empty state, non-trial, and no refill time.
    /// </summary>
    public void Load()
    {
        energy = Protection.ProtectedPlayerPrefs.GetInt(EnergySaveKey + glassIndex, 0);
        nextFeedResources = Protection.ProtectedPlayerPrefs.GetInt(NextFeedResourcesSaveKey + glassIndex, -1);
        nextFeedCount = Protection.ProtectedPlayerPrefs.GetInt(NextFeedCountSaveKey + glassIndex, 0);
        recipeId = Protection.ProtectedPlayerPrefs.GetInt(RecipeIDKey + glassIndex, -1); // -1 means no blob generated yet
        state = (HolderState)Protection.ProtectedPlayerPrefs.GetInt(StateKey + glassIndex,0);
        trialBlob = Protection.ProtectedPlayerPrefs.GetBool(TrialKey + glassIndex, false);
        nextEnergyTime = new TimeSpan(Protection.ProtectedPlayerPrefs.GetLong(NextEnergyKey + glassIndex, 0));

        TimeSpan currentTime;
        TimeSpan synctime = new TimeSpan(0, ConfigDatabase.Instance.nextEnergyTime, 0);
        // With no recipe saved, blobRecipe keeps whatever it already held, such as the blank
        // recipe from construction. Otherwise recipeId indexes mRepices.
        if (recipeId >= 0)
        {
            blobRecipe = ConfigDatabase.Instance.mRepices[recipeId];

        }

        // Offline catch-up, applied after the tutorial to non-trial blobs. If 12 minutes have
        // passed since the due time and the interval is 5, then times = 2 and energy rises by 3.
        // The next refill keeps the cycle: now + 5 - (12 - 2 * 5) minutes.
        if (Profile.Instance.tutorialState == TutorailStates.end && !trialBlob)
        {
            currentTime = new TimeSpan(DateTime.Now.Ticks - nextEnergyTime.Ticks);
            if (currentTime.TotalMinutes > 0 && nextEnergyTime.Ticks > 0)
            {
                int times = (int)(currentTime.TotalMinutes / ConfigDatabase.Instance.nextEnergyTime);
                energy += times + 1;
                TimeSpan excessTime = new TimeSpan(currentTime.Ticks - times * synctime.Ticks);
                nextEnergyTime = new TimeSpan(DateTime.Now.Ticks + synctime.Ticks - excessTime.Ticks);
            }
            // The clamp also runs when no time has passed, so the loaded energy never exceeds the
            // maximum.
            if (energy > blobRecipe.Energy)
                energy = blobRecipe.Energy;
           
            // Writing the moved nextEnergyTime back means a later Load does not grant the same
            // catch-up again.
            Save();
        }
    }
}

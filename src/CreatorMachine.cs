/*
 * Runs the blob-creation machine screen. The player spends liquid of five colours into the machine
 * with AddColor, up to maxNumberOfColors, and takes it back with RemoveColor. Each move is
 * animated by a star flight, and the vial counters and machine UI only update when that flight's
 * callback fires. When the count is full, the create button starts GenerateBlob. It turns the
 * colour counts into a string, matches it against ConfigDatabase recipes, plays the drop
 * animation, and spawns either the matched character or the dead-blob sprite. A matched result is
 * written into the selected holder glass through SaveVial. Clear returns the liquids still counted
 * to the profile and resets the shared state: colorCounters, actualSumColorNum, animCount,
 * generating and recipeID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ALLETOR.GuiManager;


public class CreatorMachine : MonoBehaviour
{
    /// <summary>
    /// Animator state names passed to Animator.Play on layer 0; they must match the state names in
    /// the controller.
    /// </summary>
    private const string creatorIdleAnimationName = "creator_idle";
    private const string creatorAnimationName = "creator_create";

    /// <summary>
    /// Indexed by colour number (0 to 4) when AddingColor tints a new liquid layer, so it needs at
    /// least five entries.
    /// </summary>
    public Color[] FluidColors;
    /// <summary>
    /// Assigned in Awake, so any code reading it must run after this object has awoken.
    /// </summary>
    public static  CreatorMachine instance;

    public Animator animator;
    /// <summary>
    /// Number of AddColor star flights that have started but whose callbacks have not run yet;
    /// CloseLabor refuses to close while it is non-zero.
    /// </summary>
    private int animCount;

    /// <summary>
    /// Float, but only ever compared with the int actualSumColorNum; creation is possible only when
    /// the two are exactly equal.
    /// </summary>
    private float maxNumberOfColors = 10;
    /// <summary>
    /// Vial counts per colour in the order green, blue, black, red, white, matching the AddColor
    /// switch cases and the UseLiquid/AddLiquid ids 1 to 5.
    /// </summary>
    private int[] colorCounters = new int[5];

    [SerializeField] private Text[] colorTextsOnMachine = new Text[5];
    [SerializeField] private Text[] colorTextsOnDashboard = new Text[5];
    [SerializeField] private GameObject[] machineVials = new GameObject[5];

    [SerializeField] private Transform mixer;
    [SerializeField] private GameObject liquidPrefab;
    [SerializeField] public Recipes recipeBook = null;
    [SerializeField] private GameObject Drop;
    [SerializeField] private Image Blob;

    /// <summary>
    /// Index into ConfigDatabase.Instance.mRepices of the last created blob, or -1 when none has
    /// been matched since the last Clear.
    /// </summary>
    private int recipeID = -1;
    /// <summary>
    /// True from the start of GenerateBlob until Clear; while set, AddColor rejects input and the
    /// try button stays hidden.
    /// </summary>
    private bool generating = false;

    public RectTransform blobPositionHolder;
    [SerializeField] private GameObject tutorialHand;
    [SerializeField] private Transform dropStart;
    [SerializeField] private Transform target;

    [SerializeField] private Text Vial1_text;
    [SerializeField] private Text Vial2_text;
    [SerializeField] private Text Vial3_text;
    [SerializeField] private Text Vial4_text;
    [SerializeField] private Text Vial5_text;

    [SerializeField] private Image Vial1_img;
    [SerializeField] private Image Vial2_img;
    [SerializeField] private Image Vial3_img;
    [SerializeField] private Image Vial4_img;
    [SerializeField] private Image Vial5_img;

    [SerializeField] private Image blackImage;
    [SerializeField] private Sprite deadBlob;

    [SerializeField] private GameObject playButton;
    [SerializeField] private GameObject createButton;
    [SerializeField] private GameObject tryButton;
    [SerializeField] private GameObject deleteButton;
    [SerializeField] private GameObject Book;

    /// <summary>
    /// Counts a colour as soon as AddColor accepts it, before its flight lands and colorCounters is
    /// incremented, so it can run ahead of the sum of colorCounters.
    /// </summary>
    private int actualSumColorNum = 0;

    /// <summary>
    /// Liquid layers spawned by AddingColor, kept in step with liquidsStartColor; both lists are
    /// emptied together in GenerateBlob and Clear.
    /// </summary>
    private List<Image> liquids = new List<Image>();
    private List<Color> liquidsStartColor = new List<Color>();


    public Image dummyBlob;
    public GameObject dummyCreate;
    public ParticleSystem blobCreatorParticle;

    //CreationParticle
    public GameObject greenCreatorParticle;
    public GameObject redCreatorParticle;
    public GameObject blueCreatorParticle;
    public GameObject pinkCreatorParticle;
    //////


    //selected vials
    [SerializeField] private GameObject[] vialButtons;

    /// <summary>
    /// Final height, in sizeDelta units, that each liquid layer grows to in AddingColor.
    /// </summary>
    float maxSize = 14.5f;
    /// <summary>
    /// Recipe of the most recently matched or tried blob; SaveVial reads it, so it must be set
    /// before SaveVial is called.
    /// </summary>
    Recipe createdRecipe = null;

    public ParticleSystem materialParticle;

    //Upgrade vars
    [SerializeField]
    private Button upgradeButton;
    [SerializeField]
    private Text liquidUpgradePriceText;
    [SerializeField]
    private Text upgradeText;
    [SerializeField]
    private Text upgradeCounterText;

    /// <summary>
    /// Liquid upgrade level at which UpgradeLiquid stops charging and UpdateResources disables the
    /// upgrade button.
    /// </summary>
    [SerializeField]
    private int upgradeLimit;
    [SerializeField]
    private int increaseUpgradePrice;
    [SerializeField]
    private int increaseLiquid;

    //Tutorial
    bool tutorialShowed = false;
    /// <summary>
    /// Character instance currently shown in blobPositionHolder; it is destroyed and nulled before
    /// a new generation and in Clear.
    /// </summary>
    UICharacterController blobController = null;

    /// <summary>
    /// UpdateResources runs here so the dashboard texts are filled before the first frame.
    /// </summary>
    private void Awake()
    {
        UpdateResources();
        instance = this;
    }

    /// <summary>
    /// Fills the five dashboard texts as "current/max" from player data, or with ∞ when liquid is
    /// infinite, and refreshes the upgrade price, counter and button. It is also subscribed to
    /// LiquidChange in OnEnable.
    /// </summary>
    private void UpdateResources()
    {
        if (!Profile.Instance.GetPlayerData().infiniteLiquid)
        {
            colorTextsOnDashboard[0].text = Profile.Instance.GetPlayerData().greenLiquid.ToString() + "/"
                                                + Profile.Instance.GetPlayerData().maxGreenLiquid.ToString();
            colorTextsOnDashboard[1].text = Profile.Instance.GetPlayerData().blueLiquid.ToString() + "/"
                                                + Profile.Instance.GetPlayerData().maxBlueLiquid.ToString();
            colorTextsOnDashboard[2].text = Profile.Instance.GetPlayerData().blackLiquid.ToString() + "/"
                                                + Profile.Instance.GetPlayerData().maxBlackLiquid.ToString();
            colorTextsOnDashboard[3].text = Profile.Instance.GetPlayerData().redLiquid.ToString() + "/"
                                                + Profile.Instance.GetPlayerData().maxRedLiquid.ToString();
            colorTextsOnDashboard[4].text = Profile.Instance.GetPlayerData().whiteLiquid.ToString() + "/"
                                                + Profile.Instance.GetPlayerData().maxWhiteLiquid.ToString();
            liquidUpgradePriceText.text = Profile.Instance.GetPlayerData().liquidUpgradePrice.ToString();
            // Below the limit the button keeps its localized label; at or above it, the button is
            // only made non-interactable and is not re-enabled here.
            if (Profile.Instance.GetPlayerData().currentLiquidLevel < upgradeLimit)
            {
                upgradeText.text = LocalizationManager.Instance.GetString("ID_UPGRADE");
            }
            else
            {
                upgradeButton.interactable = false;
            }
            upgradeCounterText.text = Profile.Instance.GetPlayerData().currentLiquidLevel + "/" + upgradeLimit;
        }
        else
        {
            colorTextsOnDashboard[0].text = "∞";
            colorTextsOnDashboard[1].text = "∞";
            colorTextsOnDashboard[2].text = "∞";
            colorTextsOnDashboard[3].text = "∞";
            colorTextsOnDashboard[4].text = "∞";
        }
    }

    /// <summary>
    /// Raises every colour's maximum by increaseLiquid for one coin payment. For example, with a
    /// price of 100 and increaseUpgradePrice 50, a successful buy charges 100 and sets the next
    /// price to 150.
    /// </summary>
    public void UpgradeLiquid()
    {
        if (Profile.Instance.GetPlayerData().currentLiquidLevel < upgradeLimit)
        {
            // The coin result is logged whether it succeeded or not; player data changes only when
            // UseCoin returned true.
            var result = Profile.Instance.UseCoin(Profile.Instance.GetPlayerData().liquidUpgradePrice);
            RenvevoUtil.GetInstance().LogEventUseCoin("CreatorMachineUpgradeLiquid", Profile.Instance.GetPlayerData().liquidUpgradePrice, result);    

            if (result)
            {
                Profile.Instance.GetPlayerData().maxBlueLiquid += increaseLiquid;
                Profile.Instance.GetPlayerData().maxBlackLiquid += increaseLiquid;
                Profile.Instance.GetPlayerData().maxGreenLiquid += increaseLiquid;
                Profile.Instance.GetPlayerData().maxRedLiquid += increaseLiquid;
                Profile.Instance.GetPlayerData().maxWhiteLiquid += increaseLiquid;
                Profile.Instance.GetPlayerData().currentLiquidLevel++;
                Profile.Instance.GetPlayerData().liquidUpgradePrice += increaseUpgradePrice;
                // Refresh before Save so the new maximums and price show even if saving is slow.
                UpdateResources();
                Profile.Instance.GetPlayerData().Save(false);
            }

        }
    }

    /// <summary>
    /// InitBook must run before UpdateMachine, because UpdateMachine reads
    /// recipeBook.book.currentPaper.
    /// </summary>
    private void Start()
    {
        recipeBook.InitBook();
        UpdateMachine();
        tryButton.SetActive(false);
        // In the creator tutorial, the first hint points at the book without the popup hand, after
        // a one-second delay.
        if (Profile.Instance.tutorialState == TutorailStates.laborCreator)
        {
            StartCoroutine(ShowTutorialHand(Book, 1, false));
        }

    }

    public void ReIniteBook()
    {
        recipeBook.ReinitPages();
    }

    /// <summary>
    /// Runs a rewarded video ad and, only on success, returns any counted liquids with Clear, then
    /// generates the recipe of the current book page as a trial blob.
    /// </summary>
    public void TryBlob()
    {

        PluginManager.ads.ShowVideoAd(eAdNetwork.SuperSonic, (result) =>
        {
            if (result)
            {
                Clear();
                // Pages are 1-based against a 0-based recipe array: page 3 shows recipe 2.
                // TryButtonSetter only shows the button for pages 1 to mRepices.Length, so the
                // index stays in range.
                BlobGeneration(recipeBook.book.currentPaper - 1, true);
            }

        });
    }

    /// <summary>
    /// Shows the try button only on a recipe page, and only while neither the create button nor the
    /// play button is showing.
    /// </summary>
    public void TryButtonSetter()
    {
        tryButton.SetActive(recipeBook.book.currentPaper>0 && recipeBook.book.currentPaper <= ConfigDatabase.Instance.mRepices.Length && !createButton.activeSelf && !playButton.activeSelf);
    }

    /// <summary>
    /// Syncs the vials on the machine with colorCounters: a vial is shown with its count when it is
    /// non-zero and hidden at zero. It then recomputes the create, try and delete buttons from the
    /// shared state.
    /// </summary>
    void UpdateMachine()
    {
        for (int i = 0; i < colorTextsOnMachine.Length; i++)
        {
            if (colorCounters[i] > 0)
            {
                colorTextsOnMachine[i].text = colorCounters[i].ToString();
                if (machineVials[i].activeSelf == false)
                {
                    machineVials[i].SetActive(true);
                }
            }
            else
            {
                if (machineVials[i].activeSelf == true)
                {
                    machineVials[i].SetActive(false);
                }
            }
        }
        // When the machine is full during the creator tutorial, the create button is highlighted
        // once; tutorialShowed stops it repeating on later refreshes.
        if (actualSumColorNum == maxNumberOfColors)
        {
                if (Profile.Instance.tutorialState == TutorailStates.laborCreator && tutorialShowed == false)
                {
                    StartCoroutine(ShowTutorialHand(createButton, 1, true, null, 0));
                }
                tutorialShowed = true;
          
        }
        // Uses actualSumColorNum rather than the landed counts, so the button can appear while the
        // last flight is still moving.
        createButton.SetActive(actualSumColorNum == maxNumberOfColors);
        // Stricter than TryButtonSetter: it also requires that no generation is running and that
        // the tutorial has ended.
        tryButton.SetActive(!createButton.activeSelf && !generating && recipeBook.book.currentPaper>0 && recipeBook.book.currentPaper <= ConfigDatabase.Instance.mRepices.Length && Profile.Instance.tutorialState == TutorailStates.end);
        // Delete is offered only while some colour is in the machine and no recipe has been
        // matched yet.
        deleteButton.SetActive(actualSumColorNum > 0 && recipeID == -1);
    }

    /// <summary>
    /// Spends one unit of the chosen liquid and animates it flying from its button to the matching
    /// machine vial. Spending and the running total happen at once; colorCounters, the vial UI and
    /// the burst particle update only in the flight callback. Out-of-range colours fall to default
    /// and do nothing.
    /// </summary>
    public void AddColor(int color)
    {
        // A full machine or a running generation plays the failure sound instead.
        if (actualSumColorNum < maxNumberOfColors && !generating)
        {
            SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.CCPanelSwapSound);


            switch (color)
            {
                //green
                case 0:
                    // Profile liquid ids are the colour index plus one; if UseLiquid fails,
                    // nothing is counted and no flight starts.
                    if (Profile.Instance.UseLiquid(1))
                    {
                        // animCount is decremented inside the callback, which lets CloseLabor wait
                        // until every flight has landed.
                        animCount++;
                        actualSumColorNum++;
                        StarCamera.Instance.ShootStar(StarCamera.TransformWorldSpaceToScreenSpace(vialButtons[0].transform.position, GuiCamera.Instance.guiCamera), StarCamera.TransformWorldSpaceToScreenSpace(Vial1_img.transform.position, GuiCamera.Instance.guiCamera), color, () =>
                        {
                            animCount--;
                            colorCounters[0]++;
                            UpdateMachine();
                            UpdateResources();
		                    materialParticle.transform.position = Vial1_img.transform.position;
                            // The shared particle template is moved and tinted, and then
                            // PopMaterialParticle clones it at that spot.
                            materialParticle.startColor =   Color.green;
                            PopMaterialParticle();

                        });

                    }
                    break;
                    
                //blue
                case 1:
                    if (Profile.Instance.UseLiquid(2))
                    {
                        animCount++;
                        actualSumColorNum++;
                        StarCamera.Instance.ShootStar(StarCamera.TransformWorldSpaceToScreenSpace(vialButtons[1].transform.position, GuiCamera.Instance.guiCamera), StarCamera.TransformWorldSpaceToScreenSpace(Vial2_img.transform.position, GuiCamera.Instance.guiCamera), color, () =>
                        {
                            animCount--;
                            colorCounters[1]++;
                            UpdateMachine();
                            UpdateResources();
                            materialParticle.transform.position = Vial2_img.transform.position;
                            materialParticle.startColor = Color.blue;
                            PopMaterialParticle();
                        });
                    }
                    break;
                //black
                case 2:
                    if (Profile.Instance.UseLiquid(3))
                    {
                        animCount++;
                        actualSumColorNum++;
                        StarCamera.Instance.ShootStar(StarCamera.TransformWorldSpaceToScreenSpace(vialButtons[2].transform.position, GuiCamera.Instance.guiCamera), StarCamera.TransformWorldSpaceToScreenSpace(Vial3_img.transform.position, GuiCamera.Instance.guiCamera), color, () =>
                        {
                            animCount--;
                            colorCounters[2]++;
                            UpdateMachine();
                            UpdateResources();
                            materialParticle.transform.position = Vial3_img.transform.position;
                            materialParticle.startColor = Color.black;
                            PopMaterialParticle();
                        });
                    }
                    break;
                //red
                case 3:
                    if (Profile.Instance.UseLiquid(4))
                    {
                        animCount++;
                        actualSumColorNum++;
                        StarCamera.Instance.ShootStar(StarCamera.TransformWorldSpaceToScreenSpace(vialButtons[3].transform.position, GuiCamera.Instance.guiCamera), StarCamera.TransformWorldSpaceToScreenSpace(Vial4_img.transform.position, GuiCamera.Instance.guiCamera), color, () =>
                        {
                            animCount--;
                            colorCounters[3]++;
                            UpdateMachine();
                            UpdateResources();
                            materialParticle.transform.position = Vial4_img.transform.position;
                            materialParticle.startColor = Color.red;
                            PopMaterialParticle();
                        });
                    }
                    break;
                //white
                case 4:
                    if (Profile.Instance.UseLiquid(5))
                    {
                        animCount++;
                        actualSumColorNum++;
                        StarCamera.Instance.ShootStar(StarCamera.TransformWorldSpaceToScreenSpace(vialButtons[4].transform.position, GuiCamera.Instance.guiCamera), StarCamera.TransformWorldSpaceToScreenSpace(Vial5_img.transform.position, GuiCamera.Instance.guiCamera), color, () =>
                        {
                            animCount--;
                            colorCounters[4]++;
                            UpdateMachine();
                            UpdateResources();
                            materialParticle.transform.position = Vial5_img.transform.position;
                            // The white vial's burst is tinted magenta, with red and blue at 1 and
                            // green at 0.
                            materialParticle.startColor = new Color(1, 0, 1);
                            PopMaterialParticle();
                        });
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Plays when the machine is already full or a generation is running.
            SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.failedResultsPanelSound);
        }
    }

    /// <summary>
    /// Returns one unit of a colour from the machine to the profile and animates it flying back to
    /// its button. Counters drop at once, and the UI refreshes when the flight lands.
    /// </summary>
    public void RemoveColor(int color)
    {
        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.CCPanelSwapSound);

        // The sound plays even when nothing is removed; removal needs at least one colour counted
        // in total.
        if (actualSumColorNum <= maxNumberOfColors && actualSumColorNum > 0)
        {
            // Hidden at once because any successful removal leaves the machine below full; a later
            // UpdateMachine recomputes it.
            createButton.SetActive(false);

            switch (color)
            {
                //green
                case 0:
                    if (colorCounters[0] > 0)
                    {
                        // If the profile refuses the liquid, the counters are left unchanged.
                        if (Profile.Instance.AddLiquid(1, 1))
                        {
                            colorCounters[0]--;
                            actualSumColorNum--;
                            StarCamera.Instance.ShootStar(StarCamera.TransformWorldSpaceToScreenSpace(Vial1_img.transform.position, GuiCamera.Instance.guiCamera), StarCamera.TransformWorldSpaceToScreenSpace(vialButtons[0].transform.position, GuiCamera.Instance.guiCamera), color, () =>
                              {
                                  UpdateMachine();
                                  UpdateResources();
                              });
                        }
                    }

                    break;
                //blue
                case 1:
                    if (colorCounters[1] > 0)
                    {
                        if (Profile.Instance.AddLiquid(2, 1))
                        {
                            actualSumColorNum--;
                            colorCounters[1]--;
                            StarCamera.Instance.ShootStar(StarCamera.TransformWorldSpaceToScreenSpace(Vial2_img.transform.position, GuiCamera.Instance.guiCamera), StarCamera.TransformWorldSpaceToScreenSpace(vialButtons[1].transform.position, GuiCamera.Instance.guiCamera), color, () =>
                          {
                              UpdateMachine();
                              UpdateResources();
                          });
                        }
                    }
                    break;
                //black
                case 2:
                    if (colorCounters[2] > 0)
                    {
                        if (Profile.Instance.AddLiquid(3, 1))
                        {
                        actualSumColorNum--;
                            colorCounters[2]--;
                            StarCamera.Instance.ShootStar(StarCamera.TransformWorldSpaceToScreenSpace(Vial3_img.transform.position, GuiCamera.Instance.guiCamera), StarCamera.TransformWorldSpaceToScreenSpace(vialButtons[2].transform.position, GuiCamera.Instance.guiCamera), color, () =>
                            {
                                UpdateMachine();
                                UpdateResources();
                            });
                        }
                    }
                    break;
                //red
                case 3:
                    if (colorCounters[3] > 0) // --> CHECKING VIAL AND NOT LIQUID
                    {
                        if (Profile.Instance.AddLiquid(4, 1))
                        {
                            actualSumColorNum--;
                            colorCounters[3]--;
                            StarCamera.Instance.ShootStar(StarCamera.TransformWorldSpaceToScreenSpace(Vial4_img.transform.position, GuiCamera.Instance.guiCamera), StarCamera.TransformWorldSpaceToScreenSpace(vialButtons[3].transform.position, GuiCamera.Instance.guiCamera), color, () =>
                            {
                                UpdateMachine();
                                UpdateResources();
                            });
                            
                        }
                    }
                    break;
                //white
                case 4:
                    if (colorCounters[4] > 0)
                    {
                        if (Profile.Instance.AddLiquid(5, 1))
                        {
                            actualSumColorNum--;
                            colorCounters[4]--;
                            StarCamera.Instance.ShootStar(StarCamera.TransformWorldSpaceToScreenSpace(Vial5_img.transform.position, GuiCamera.Instance.guiCamera), StarCamera.TransformWorldSpaceToScreenSpace(vialButtons[4].transform.position, GuiCamera.Instance.guiCamera), color, () =>
                            {
                                UpdateMachine();
                                UpdateResources();
                            });
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Spawns a liquid layer under mixer tinted with FluidColors[color] and grows its height from 0
    /// to maxSize. i rises by twice the frame time, so the growth takes about half a second.
    /// </summary>
    IEnumerator AddingColor(int color)
    {
        GameObject go = Instantiate(liquidPrefab, mixer);
        liquids.Add(go.GetComponent<Image>());
        liquidsStartColor.Add(FluidColors[color]);

        Vector2 size = go.GetComponent<RectTransform>().sizeDelta;
        size.y = 0;
        go.GetComponent<Image>().color = FluidColors[color];

        RectTransform rt = go.GetComponent<RectTransform>();

        // Mathf.Min caps the last step so the height ends at exactly maxSize even when i
        // overshoots 1.
        float i = 0;
        while (i < 1)
        {
            i += Time.deltaTime * 2;
            size.y = Mathf.Lerp(0, maxSize, Mathf.Min(1, i));
            rt.sizeDelta = size;
            yield return null;
        }
    }

    /// <summary>
    /// Waits for delay, opens the tutorial popup on go and passes the extra objects to highlight
    /// along with it.
    /// </summary>
    IEnumerator ShowTutorialHand(GameObject go, int clicks = 1, bool withHand=true, GameObject[] additionals=null, float delay = 0.3f)
    {
        yield return new WaitForSeconds(delay);
        GuiPanelManager.Instance.OpenPopup(PopupID.TutorialPopup);
        TutorialPopup.Instance.ShowTutorial(go, clicks, withHand);
        // This component's tutorialHand is active exactly when withHand is false.
        tutorialHand.SetActive(!withHand);
        TutorialPopup.Instance.AdditionalHighlight(additionals);
    }
    /// <summary>
    /// Overload for a prepared TutorialStruct, always delayed by half a second.
    /// </summary>
    IEnumerator ShowTutorialHand(TutorialStruct tutorial)
    {
        yield return new WaitForSeconds(0.5f);
        GuiPanelManager.Instance.OpenPopup(PopupID.TutorialPopup);
        TutorialPopup.Instance.ShowTutorial(tutorial);
        tutorialHand.SetActive(!tutorial.withHand);
    }

    /// <summary>
    /// Acts only on book page 2 during the creator tutorial. It hides the current hint and then
    /// either starts the feeding hints at once, if recipe 1 is owned, or first points at that
    /// page's unlock button.
    /// </summary>
    public void HideSlideTutorial()
    {
        if (recipeBook.book.currentPaper == 2 && Profile.Instance.tutorialState == TutorailStates.laborCreator)
        {
            TutorialPopup.Instance.HideActualTutorial();
            tutorialHand.SetActive(false);
            PageRight right = recipeBook.book.papers[2].Front.GetComponent<PageRight>();
            if (ConfigDatabase.Instance.mRepices[1].Owned)
            {
                FeedTutorial();
            }
            else
            {
                StartCoroutine(ShowTutorialHand(right.unlockButton));
                // FeedTutorial is registered as the page's unlock callback, so the feeding hints
                // follow the unlock.
                right.pageUnlocked = FeedTutorial;
            }
        }
    }

    /// <summary>
    /// Starts one hint per colour that recipe 1 needs, each on that colour's vial button, with the
    /// required count as the click count.
    /// </summary>
    public void FeedTutorial()
    {
        string[] fluids = ConfigDatabase.Instance.mRepices[1].resourcesCount.Split(',');
        GameObject[] additionals= new GameObject[] { Book, this.gameObject };
        // resourcesCount ends with a comma, as GetColorsString does, so Split yields an empty last
        // element: "2,0,8,0,0," gives six parts. Stopping at Length-1 skips that empty part.
        for (int i = 0; i < fluids.Length-1; i++)
        {
            if (System.Convert.ToInt32(fluids[i]) != 0)
            {
                TutorialStruct t = new TutorialStruct(vialButtons[i], System.Convert.ToInt32(fluids[i]), true, additionals);
                StartCoroutine(ShowTutorialHand(t));
            }
        }
    }

    public void ClickCreateButton()
    {
        BlobGeneration();
    }
    /// <summary>
    /// With blobIndex -1 the recipe is found from the colours in the machine; any other value
    /// forces that recipe, which TryBlob uses with _try set.
    /// </summary>
    public void BlobGeneration(int blobIndex = -1, bool _try=false)
    {
        Profile.Instance.Save(false);
        createButton.SetActive(false);
        tryButton.SetActive(false);
        // Only the total is zeroed here; colorCounters stays until GenerateBlob has read it into
        // the colour string.
        actualSumColorNum = 0;

        StartCoroutine(GenerateBlob(blobIndex, _try));
    }

    /// <summary>
    /// Builds the match key, for example "3,0,0,7,0," for 3 green and 7 red, with a trailing comma.
    /// Recipes are found only by an exact string match on resourcesCount.
    /// </summary>
    string GetColorsString()
    {
        return colorCounters[0] + "," + colorCounters[1] + "," + colorCounters[2] + "," + colorCounters[3] + "," + colorCounters[4] + ",";
    }

    /// <summary>
    /// Turns on the creation particle for the green, blue, red and white colours that have a
    /// non-zero count.
    /// </summary>
    void SetupCreationParticle()
    {
        greenCreatorParticle.SetActive(colorCounters[0] != 0);
        blueCreatorParticle.SetActive(colorCounters[1] != 0);
        redCreatorParticle.SetActive(colorCounters[3] != 0);
        pinkCreatorParticle.SetActive(colorCounters[4] != 0);
    }

    /// <summary>
    /// Plays the full creation sequence. It reads the colour string, empties the counters (the
    /// liquid stays spent), and resolves the recipe or forced index. It then waits for the create
    /// animation and runs three timed drop phases: grow, fall and squash, then splash while the
    /// blob grows in. Finally it shows the play button for a matched blob, or the delete button for
    /// a failed one.
    /// </summary>
    IEnumerator GenerateBlob(int blobindex = -1, bool _try=false)
    {
        generating = true;
        float i = 0;
        deleteButton.SetActive(false);
        SoundManager.Instance.LoopUntilStopped(AudioConfigDatabase.Instance.laserLoopSound, SoundTagList.LaserSound);

        // Both the key and the particle setup must read colorCounters before it is replaced with
        // zeros just below.
        string colorStr = GetColorsString();

        SetupCreationParticle();

        // Because the counters are now zero, a later Clear returns nothing for this batch.
        colorCounters = new int[5];

        Vector3 dropStartScale = new Vector3(1.5f, 1.5f, 1.5f);
        // The drop hangs from its top edge while growing at dropStart; the pivot moves to the
        // bottom edge before it falls.
        SetPivot(Drop.GetComponent<RectTransform>(), new Vector2(0.5f, 1));
        Drop.transform.localScale = dropStartScale;
        Drop.transform.position = dropStart.position;
        Drop.GetComponent<Image>().color = Color.black;
        if (blobController != null)
        {
            Destroy(blobController.gameObject);
            blobController = null;
        }

        if (this.animator.gameObject.activeInHierarchy)
        {
            this.animator.Play(creatorAnimationName, 0, 0);
        }
        bool inBook = false;
        // Every recipe is checked and there is no break; j keeps the loop index, so recipeID
        // equals the matched recipe's position in mRepices.
        if (blobindex == -1)
        {
        int j = 0;
            foreach (var blob in ConfigDatabase.Instance.mRepices)
            {
                if (blob.resourcesCount == colorStr)
                {
                    inBook = true;

                    blobController = Instantiate(blob.UICharacter, blobPositionHolder.transform.position,
                        blobPositionHolder.transform.rotation, blobPositionHolder);
                    // The prefab's own position is used as the local offset inside
                    // blobPositionHolder.
                    blobController.transform.localPosition = blob.UICharacter.transform.position;
                    createdRecipe = blob;
                    recipeID = j;
                    SaveVial();
                }
                j++;
            }
        }
        else
        {
            // A forced index is always treated as in the book and saved as a trial blob with
            // energy 1.
            inBook = true;
            Recipe blob = ConfigDatabase.Instance.mRepices[blobindex];
            blobController = Instantiate(blob.UICharacter, blobPositionHolder.transform.position,
                blobPositionHolder.transform.rotation, blobPositionHolder);
            blobController.transform.localPosition = blob.UICharacter.transform.position;
            createdRecipe = blob;
            recipeID = blobindex;
            SaveVial(true);
        }
        if (!_try && inBook)
        {
            RenvevoUtil.GetInstance().LogEventUnlockCharacter(createdRecipe.Name);
            Dictionary<string, object> properties = new Dictionary<string, object>(); 
            properties.Add("for try ", createdRecipe.Name);
            AnalyticsManager.LogEvent("video-ad-watched", properties);
        }
        if (inBook)
        {
            RenvevoUtil.GetInstance().TEACreateBlob(createdRecipe.Name, _try);
        }
        Vector3 blobControllerDefLocalSCale = Vector3.zero;
        // The target scale is 70% of the prefab scale, for example 1 becomes 0.7, and the blob
        // starts at zero so it can grow in later.
        if (inBook)
        {
            blobControllerDefLocalSCale = blobController.transform.localScale * 0.7f;
            blobController.transform.localScale = Vector3.zero;
        }
        // With no match, the dead-blob sprite is shown instead; its scale grows in the third
        // phase.
        if (!inBook)
        {
            Blob.sprite = deadBlob;
        }

        // Waiting one frame lets the Play call above take effect, so the state info below reports
        // the create animation's length.
        yield return null;

        yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);

        // Liquid layers are removed only after the create animation has finished playing.
        foreach (Image fluid in liquids)
        {
            Destroy(fluid.gameObject);
        }
        liquidsStartColor.Clear();
        liquids.Clear();

        Drop.gameObject.SetActive(true);
        //Drop
        i = 0;
        // Phase 1: i rises by frame time, so the drop grows from zero to 1.5 at dropStart over
        // about one second.
        while (i < 1)
        {
            i += Time.deltaTime * 1;
            Drop.transform.localScale = Vector3.Lerp(Vector3.zero, dropStartScale, i / 1);
            Drop.transform.position = dropStart.position;
            yield return null;
        }
        // SetPivot shifts localPosition to compensate, so the rect does not jump when the pivot
        // moves to its bottom edge.
        SetPivot(Drop.GetComponent<RectTransform>(), new Vector2(0.5f, 0));
        blackImage.gameObject.SetActive(false);
        blackImage.fillAmount = 1;
        SoundManager.Instance.StopLoopedSound(SoundTagList.LaserSound);

        // The drop lands at target's height but directly under the machine's own x.
        Vector3 pos = target.position;
        pos.x = transform.position.x;
        target.position = pos;
        i = 0;
        // Phase 2 takes about half a second. The stretch to (1,2,2) finishes at i=0.5, and the
        // fall finishes at i=0.8 because 0.8×1.25=1. From 0.8 to 1 it squashes to (3,0.5,1).
        while (i < 1)
        {
            i += Time.deltaTime * 2;
            if (i <= 0.8f)
            {
                Drop.transform.localScale = Vector3.Lerp(dropStartScale, new Vector3(1, 2, 2), Mathf.Min(i * 2, 1));
                Drop.transform.position = Vector3.Lerp(dropStart.position, target.position, Mathf.Min(i * 1.25f, 1));
            }
            else
            {
                // (i-0.8)/0.2 can pass 1 on the last frame; Vector3.Lerp clamps t, so the squash
                // ends exactly at (3,0.5,1).
                Drop.transform.localScale = Vector3.Lerp(new Vector3(1, 2, 2), new Vector3(3, 0.5f, 1), (i - 0.8f) / 0.2f);
            }
   
            yield return null;
        }

        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.characterDeathSplashSound);

        blobCreatorParticle.gameObject.SetActive(true);
        blobCreatorParticle.Stop(true);
        blobCreatorParticle.Play(true);

        // Phase 3: i rises by three times the frame time, and each Lerp uses Min(i*3,1). The blob
        // or dead sprite grows and the drop shrinks to zero in about a ninth of a second, and the
        // loop then idles until i reaches 1.
        i = 0;
        while (i < 1)
        {
            i += Time.deltaTime * 3;
            if (inBook)
            {
                blobController.transform.localScale = Vector3.Lerp(Vector3.zero, blobControllerDefLocalSCale, Mathf.Min(i * 3f, 1));
            }
            else
            {
                Blob.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(1, 1, 1), Mathf.Min(i * 3f, 1));
            }
            Drop.transform.localScale = Vector3.Lerp(new Vector3(3, 0.5f, 1), Vector3.zero, Mathf.Min(i * 3, 1));
            yield return null;
        }
        if (inBook)
        {
            blobController.ChangeState(UICharacterStates.Happy);
        }

        // The drop is parked back at dropStart, hidden, ready for the next generation.
        Drop.SetActive(false);
        Drop.transform.position = dropStart.position;

        if (this.animator.gameObject.activeInHierarchy)
        {
            this.animator.Play(creatorIdleAnimationName, 0, 0);
        }

        UpdateMachine();
        Profile.Instance.Save(false);
        // Delete shows only after a failed mix; a matched blob shows the play button instead.
        deleteButton.SetActive(!inBook);
        SetCreateButtonState(false);
        LaborPanel.Instance.background.SetActive(false);
        // The first successful creation during the tutorial points at the play button and moves
        // the tutorial state to end, which lets UpdateMachine show the try button.
        if (inBook)
        {
            playButton.SetActive(true);
            if (Profile.Instance.tutorialState == TutorailStates.laborCreator)
            {
                StartCoroutine(ShowTutorialHand(playButton, 1, true, null, 0));
                Profile.Instance.tutorialState = TutorailStates.end;
                AnalyticsManager.LogEvent("tutorial_create_succes");
                RenvevoUtil.GetInstance().TEATutorialAction(4, "tutorial_create_succes");
                Profile.Instance.Save(false);
            }
        }
    }

    /// <summary>
    /// Changes the pivot without moving the rect on screen by offsetting localPosition by the pivot
    /// change times the rect size. For a 100×200 rect going from pivot (0.5,1) to (0.5,0),
    /// deltaPivot is (0,1), so localPosition drops by 200.
    /// </summary>
    void SetPivot(RectTransform rectTransform, Vector2 pivot)
    {
        if (rectTransform == null) return; 
 Vector2 size = rectTransform.rect.size;
 Vector2 deltaPivot = rectTransform.pivot - pivot;
 Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y); 
 rectTransform.pivot = pivot; 
 rectTransform.localPosition -= deltaPosition;

    }


    public void SetCreateButtonState(bool state)
    {
    }

    /// <summary>
    /// Writes the created recipe into the selected holder glass as a used blob and refreshes the
    /// owned list; it does nothing when recipeID is -1. A trial blob gets energy 1 instead of the
    /// recipe's energy.
    /// </summary>
    public void SaveVial(bool trialBlob=false)
    {
        if (recipeID != -1)
        {
            BlobStruct blob = BlobHolderManager.blobHolderManager.selectedGlass.mBlob;
            blob.blobRecipe = createdRecipe;
            blob.recipeId = recipeID;
            blob.energy = trialBlob? 1: createdRecipe.Energy;
            blob.trialBlob = trialBlob;
            blob.state = HolderState.Used;
            blob.Save();
            Profile.Instance.PopulateOwnedBlobsList();
            BlobHolderManager.blobHolderManager.selectedGlass.SetState(HolderState.Used);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Returns every counted colour to the profile (id = index + 1) and then resets counters,
    /// liquids, the shown blob, recipeID, animCount and generating, before refreshing the UI.
    /// Counters zeroed by GenerateBlob return nothing.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < colorCounters.Length; i++)
        {
            Profile.Instance.AddLiquid(i + 1, colorCounters[i]);
        }
        actualSumColorNum = 0;
        if (this.animator.gameObject.activeInHierarchy)
        {
            this.animator.Play(creatorIdleAnimationName, 0, 0);
        }
        // The refund loop above must run first, because replacing the array loses the counts.
        colorCounters = new int[5];
        foreach (Image fluid in liquids)
        {
            Destroy(fluid.gameObject);
        }
        liquidsStartColor.Clear();
        liquids.Clear();

        Blob.transform.localScale = new Vector3(0, 0, 0);
        if (blobController != null)
        {
            Destroy(blobController.gameObject);
            blobController = null;
        }
        if (generating)
        {
            generating = false;
        }
        recipeID = -1;
        animCount = 0;
        SetCreateButtonState(true);
        UpdateResources();

        UpdateMachine();
    }

    /// <summary>
    /// Closing is refused while any AddColor flight is pending; if Clear ran first, the flight's
    /// later callback would count a colour whose liquid was already returned.
    /// </summary>
    public void CloseLabor()
    {
        if (animCount == 0)
        {
            Clear();
            GuiPanelManager.Instance.OpenPanel(PanelID.LaborContainer);
        }
    }

    /// <summary>
    /// Stores the selected holder glass's blob as the player's selected blob, saves it and opens
    /// level selection; the pop sound plays only when a clip is assigned.
    /// </summary>
    public void Select()
    {
        var currentBlob = BlobHolderManager.blobHolderManager.selectedGlass;
        Profile.Instance.GetPlayerData().selectedBlobId = currentBlob.mBlob.glassIndex;
        Profile.Instance.GetPlayerData().selectedBlobRecipe = currentBlob.mBlob.blobRecipe;
        currentBlob.mBlob.Save();
        if (AudioConfigDatabase.Instance.generalPopUpSound.audioClip != null)
        {
            SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.generalPopUpSound);
        }
        GuiPanelManager.Instance.OpenPanel(PanelID.LevelSelectorPanel);
    }
    public void DeleteActual()
    {
    }
    public void BackToFeeding()
    {
    }

    /// <summary>
    /// Subscribes UpdateResources to liquid changes; OnDisable removes it, so each enable adds
    /// exactly one handler.
    /// </summary>
    private void OnEnable()
    {
        Profile.Instance.GetPlayerData().LiquidChange += UpdateResources;
        playButton.SetActive(false);
        UpdateResources();
        recipeBook.RenameBlobs();
    }
    /// <summary>
    /// Clear returns the liquid still counted; the laser loop is stopped here because
    /// GenerateBlob's own stop call may not have been reached.
    /// </summary>
    private void OnDisable()
    {
        Clear();
        generating = false;
        Profile.Instance.GetPlayerData().LiquidChange -= UpdateResources;
        SoundManager.Instance.StopLoopedSound(SoundTagList.LaserSound);
    }


    /// <summary>
    /// Clones the particle template at its current position under this object, plays the clone and
    /// destroys it after two seconds, so bursts that overlap do not cut each other off.
    /// </summary>
    private void PopMaterialParticle()
    {
        var particle = Instantiate<ParticleSystem>(materialParticle, materialParticle.transform.position, materialParticle.transform.rotation, transform);
        particle.Play();
        Destroy(particle.gameObject, 2f);
    }
}

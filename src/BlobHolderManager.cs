/*
 * Builds and manages the scrollable row of BlobHolder glasses. On enable it destroys old holders
 * and rebuilds one per saved slot from player data. The full view ends with an add-slot, while the
 * filtered view keeps only slots with energy, or shows one empty glass if none have any. It snaps
 * the scroll to the nearest glass after drags and tracks the selected glass. It shows the
 * random-blob button while an Empty holder exists, and renumbers and saves all slots when one is
 * bought.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ALLETOR.GuiManager;

public class BlobHolderManager : MonoBehaviour, IEndDragHandler, IBeginDragHandler
{
    public ScrollToCenter scroller;
    [SerializeField] List<BlobHolder> blobHolders = new List<BlobHolder>();
    /// <summary>
    /// Set in Awake; BlobHolder reads it in OnEnable and Select, so it refers to the most recently
    /// awoken manager.
    /// </summary>
    public static BlobHolderManager blobHolderManager;
    public bool onlyFilledGlasses;
    #region BlobGlass
    [SerializeField] GameObject glassPrefab;
    #endregion
    #region Select Ingreds
    public List<BlobHolder> BlobHolders
    {
        get
        {
            return blobHolders;
        }
    }
    [SerializeField] Text headertext;
    #endregion

    [SerializeField] Transform container;
    /// <summary>
    /// True during a user drag, so ValueChange does not snap while the finger still moves the list.
    /// </summary>
    bool drag;
    public BlobHolder selectedGlass;
    private PlayerData playerdata;

    [SerializeField] GameObject randomBlobBtn;
    [SerializeField] GameObject background;

    /// <summary>
    /// The target glass when a random blob is granted; it is kept up to date by
    /// CheckForEmptyBlobHolder.
    /// </summary>
    BlobHolder firstEmpty;
    private void Awake()
    {
        blobHolderManager = this;
    }
    private void OnEnable()
    {
        foreach (BlobHolder item in blobHolders)
        {
            // Destroyed immediately so the container holds only the rebuilt holders when
            // GetNearestChildren walks its children.
            DestroyImmediate(item.gameObject);
        }
        blobHolders.Clear();
        scroller = GetComponent<ScrollToCenter>();
        playerdata = Profile.Instance.GetPlayerData();
        InitHolders(onlyFilledGlasses);
        // With nothing selected, the view snaps to the first holder, and its snap callback sets
        // selectedGlass.
        if (!selectedGlass)
        {
            blobHolders[0].Select();
        }
        if (background != null)
            background.SetActive(false);

        CheckForEmptyBlobHolder();
        // Horizontal scrolling is enabled only after the tutorial ends.
        if (Profile.Instance.tutorialState == TutorailStates.end)
        {
            GetComponent<ScrollRect>().horizontal = true;
        }
        else
        {
            GetComponent<ScrollRect>().horizontal = false;
        }
    }

    #region Blob Random Venture

    /// <summary>
    /// Shows a rewarded video. On success it restarts the button's timer, hides the button, snaps
    /// to the first empty glass, and after one second opens the creation panel flagged as a random
    /// blob.
    /// </summary>
    public void GenerateRandomBlob()
    {
        RenvevoUtil.GetInstance().TEAAdAction("gt_ad_button_click", "generateRandomBlob", "blob");
        PluginManager.ads.ShowVideoAd(eAdNetwork.SuperSonic, (bool res) => {
            RenvevoUtil.GetInstance().LogEventViewAds("generateRandomBlob", res, "blob");
            if (res)
            {
                randomBlobBtn.GetComponent<RandomBlobTimer>().NextBlobGeneration();
                background.SetActive(true);
                if (randomBlobBtn != null)
                {
                    randomBlobBtn.SetActive(false);
                }
                firstEmpty.Select();
                StartCoroutine(EnterCreatorMachine());
            }
        });
    }

    /// <summary>
    /// Wait for seconds to careate another instance.(call in video callback!)
	/// Then go to create own character
    /// </summary>
    /// <returns></returns>
    private IEnumerator EnterCreatorMachine()
    {
        yield return new WaitForSeconds(1);
        var dicData = new Dictionary<object, object> { { "randomBlob", true } };
        GuiPanelManager.Instance.OpenPanel("LaborPanel", dicData);
        GuiPanelManager.Instance.CloseAllPopup(false);
    }
    #endregion

    /// <summary>
    /// Check for empty character glass is available or not
    /// </summary>
    private void CheckForEmptyBlobHolder()
    {
        if (randomBlobBtn != null)
        {
            randomBlobBtn.SetActive(false);
        }
        // The button stays hidden unless some holder is Empty; if none is found, firstEmpty keeps
        // its previous value.
        foreach (BlobHolder item in blobHolderManager.BlobHolders)
        {
            if (item.State == HolderState.Empty)
            {
                if (randomBlobBtn != null)
                {
                    randomBlobBtn.SetActive(true);
                }
                firstEmpty = item;
                break;
            }
        }
    }

    public void ValueChange()
    {
        // Snaps while the list coasts slowly, at a horizontal speed of at most 50 but not zero,
        // and only when no drag is active.
        if (Mathf.Abs(scroller.scroll.velocity.x) <= 50f && scroller.scroll.velocity.x != 0f && !drag)
        {
            scroller.SnapTo(GetNearestChildren(), null);
        }
    }

    public void OnBeginDrag(PointerEventData data)
    {
        drag = true;
    }
    public void OnEndDrag(PointerEventData data)
    {
        drag = false;
        // A slow release snaps at once; a fast flick coasts and is caught later by ValueChange.
        if (Mathf.Abs(scroller.scroll.velocity.x) <= 50f)
        {
            scroller.SnapTo(GetNearestChildren(), null);
        }
    }
    /// <summary>
    /// Picks the BlobHolder child whose world x is closest to 0 and makes it the selection,
    /// skipping children without a BlobHolder. Ties keep the earlier child, and with no holder
    /// children it falls back to child 0.
    /// </summary>
    RectTransform GetNearestChildren()
    {
        RectTransform content = scroller.scroll.content;
        float nearestDistance = 100000;
        int index = 0;
        for (int i = 0; i < content.childCount; i++)
        {
            if ((nearestDistance == 100000 && content.GetChild(i).GetComponent<BlobHolder>() != null) || Mathf.Abs(content.GetChild(i).position.x) < nearestDistance && content.GetChild(i).GetComponent<BlobHolder>() != null)
            {
                nearestDistance = Mathf.Abs(content.GetChild(i).position.x);
                index = i;
            }
        }
        selectedGlass = content.GetChild(index).GetComponent<BlobHolder>();
        return content.GetChild(index).GetComponent<RectTransform>();
    }

    /// <summary>
    /// State comes from energy alone, 0 giving Sleep and anything else Used, and is applied only to
    /// slots with a recipe. A trial blob at zero energy goes back to Empty, and slots without a
    /// recipe keep AddHolder's Empty.
    /// </summary>
    public void InitHolders(bool onlyFilledGlasses = false)
    {
        for (int i = 0; i < playerdata.numberOfBlobHolders; i++)
        {
            BlobStruct _blob = new BlobStruct();
            _blob.glassIndex = i;
            _blob.recipeId = -1;
            _blob.Load();
            if (_blob.energy == 0)
            {
                _blob.state = HolderState.Sleep;
            }
            else
            {
                _blob.state = HolderState.Used;
            }
            if (!onlyFilledGlasses)
            {
                BlobHolder holder = AddHolder();
                if (_blob.recipeId >= 0)
                {
                    holder.SetState(_blob.state);
                }
                holder.mBlob = _blob;
                if (_blob.energy == 0 && holder.mBlob.trialBlob)
                {
                    holder.SetState(HolderState.Empty);
                }
                holder.Initialize();
                holder.UpdateState();
            }
            else
            {
                // The filtered view keeps only slots loaded with energy above zero.
                if (_blob.state != HolderState.Empty && _blob.state != HolderState.Sleep)
                {
                    BlobHolder holder = AddHolder();
                    if (_blob.recipeId >= 0)
                    {
                        holder.SetState(_blob.state);
                        holder.mBlob = _blob;
                    }
                    holder.mBlob = _blob;
                    holder.Initialize();
                    holder.UpdateState();
                }
            }
        }
        // The add-slot must come last, since SaveBlobHoders counts every holder except the final
        // one.
        if (!onlyFilledGlasses)
        {
            AddHolder(HolderState.None);
        }
        else
        {
            if (blobHolders.Count == 0)
            {
                AddHolder();
                headertext.text = "Create Blob";
            }
        }
    }

    /// <summary>
    /// Saves level data, hands the next scene an instruction to open LaborPanel, stops the
    /// background music and loads the menu scene.
    /// </summary>
    public void GotoCreationMenu()
    {
        GameStateController.Instance.SaveLevelData(0, false);
        Hashtable data = new Hashtable();
        data.Add("OpenPanel", "LaborPanel");
        ALLETOR.Messenger.Messenger.Instance.SendMessageToNextScene(data);
        SoundManager.Instance.DestroyLoop("BackgroundMusic");
        TransitionEffectHandler.LoadSceneWithTransition("mainMenu");
    }

    /// <summary>
    /// Spawns a glass with no recipe in the given state, lays it out and appends it. With save set,
    /// it renumbers and saves every slot. The random-blob button is rechecked on each call.
    /// </summary>
    public BlobHolder AddHolder(HolderState state = HolderState.Empty, bool save = false)
    {
        GameObject clone = Instantiate(glassPrefab, container);
        BlobHolder glass = clone.GetComponent<BlobHolder>();
        glass.mBlob.recipeId = -1;
        glass.SetState(state);
        glass.UpdateState();
        blobHolders.Add(glass);
        if (save)
        {
            SaveBlobHoders();
        }
        CheckForEmptyBlobHolder();
        return glass;
        
    }

    public void UpdateAllBlobHolderState()
    {
        foreach (var item in blobHolders)
        {
            item.UpdateState();
        }
    }
    /// <summary>
    /// Renumbers glassIndex to match list order and saves each slot. With 3 glasses plus the
    /// add-slot, numberOfBlobHolders becomes 4 - 1 = 3.
    /// </summary>
    public void SaveBlobHoders()
    {
        Profile.Instance.GetPlayerData().numberOfBlobHolders = blobHolders.Count - 1;
        int index = 0;
        foreach (var item in blobHolders)
        {
            item.mBlob.glassIndex = index;
            item.mBlob.Save();
            index++;
        }
        Profile.Instance.Save();
    }

}

/*
 * Drives the editor's item palette. OpenPanel shows it only in the Paint and Fill states, wires
 * the category switches on the first call, and picks a starting category and item. SelectCategory
 * rebuilds one category's entries from LevelManager.PanelGroups, skipping inactive items,
 * non-fillable items in Fill mode and some pickup types, and shows each entry as unlocked, newly
 * unlocked or locked from a stored per-unlock-type state. Clicking an unlocked entry sets
 * LevelCanvas.Instance.SelectedItem; clicking a locked one offers an unlock through a video ad.
 * OpenPanel must run first because it sets levelManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ElementAdderPanel : MonoBehaviour
{
    [SerializeField] private GameObject PanelContentObject;
    [SerializeField] private GameObject ElemItem;
    private LevelManager levelManager;
    [SerializeField] private Button enviroment, pickups, spikes, platforms, checkpoint;
    [SerializeField] private Image selectedItem;
    [SerializeField] private GameObject toggleGroup;
    private bool onlyFillable;
    public List<GameObject> PanelItemList;
    private int currentCategory;
    [SerializeField]
    private Switch EnviromentToggle;
    private Switch[] toggles;


    /// <summary>
    /// Destroys every entry from the previous call before rebuilding, so calling it again refreshes
    /// the list in place.
    /// </summary>
    public void SelectCategory(int category)
    {
        for (int i = 0; i < PanelItemList.Count; i++)
        {
            Destroy(PanelItemList[i]);
        }
        PanelItemList.Clear();
        currentCategory = category; //Current Category Cached

        for (int i = 0; i < levelManager.PanelGroups[category].items.Length; i++)
        {
            var curItem = levelManager.PanelGroups[category].items[i];
            if (curItem.active)
            {
                if (onlyFillable && !levelManager.PanelGroups[category].items[i].fillable) continue;
                
                // Stored state per unlock type: 0 is locked, 1 is unlocked but not yet seen, 2 or
                // more is seen; items with no unlock type count as 2. Example: a stored 1 shows
                // the new badge once and is raised to 2, so the badge does not show again.
                int state = UnlockableItems.None != curItem.unlockType ?  Protection.ProtectedPlayerPrefs.GetInt("Blueprint_" + (int)curItem.unlockType, 0) : 2;
                if (curItem.ElemPrefab){
                    var type = curItem.ElemPrefab.Type;
                    // These pickup types are never offered in the palette, even when the item is
                    // active.
                    if (type == ItemType.Blueprint || type == ItemType.RecipeSnippet || type == ItemType.PickupCoin || (type >= ItemType.PickupVial0 && type <= ItemType.PickupVial4))
                    {
                        continue;
                    }
                }
                var Elem = Instantiate(ElemItem, PanelContentObject.transform);
                itemElem ItemData = Elem.GetComponentInChildren<itemElem>();
                foreach (var elem in ItemData.previewImages) {
                    elem.sprite = curItem.previewSprite;
                }
               

                // ItemIndex records the category and the position in that group's items array,
                // which SelectObject uses to find the GroupItem again.
                var indexer = Elem.AddComponent<ItemIndex>();
                if (state > 0)
                {
                    ItemData.locked.SetActive(false);
                    ItemData.unlocked.SetActive(true);
                    if (state == 1)
                    {
                        ItemData.newItem.SetActive(true);
                        Protection.ProtectedPlayerPrefs.SetInt("Blueprint_" + (int)curItem.unlockType, state + 1);
                    }
                    else ItemData.newItem.SetActive(false);
                    Elem.GetComponent<Button>().onClick.AddListener(() => { SelectObject(indexer); });
                }
                else
                {
                    ItemData.locked.SetActive(true);
                    ItemData.unlocked.SetActive(false);
                    ItemData.newItem.SetActive(false);
                    int worldNumber = 0;
                    ItemData.unlockText.text = "Level " + ConfigDatabase.Instance.BlueprintUnlockLevel(curItem.unlockType, out worldNumber);
                    // Clicking a locked entry opens the unlock offer instead of selecting it, and
                    // its preview images are drawn at half opacity.
                    Elem.GetComponent<Button>().onClick.AddListener(() => { BuyObject(curItem.unlockType); });
                    for (var c = 0; c < ItemData.previewImages.Length; c++) {
                        ItemData.previewImages[c].color = new Color(1, 1, 1, 0.5f);
                    }
                }
                indexer.category = category;
                indexer.id = i;
                Elem.transform.position = new Vector3(Elem.transform.position.x, Elem.transform.position.y, Elem.transform.position.z);
                PanelItemList.Add(Elem);
            }
        }
    }

    

    public void SelectObject(ItemIndex index)
    {
        SelectObject(index.category, index.id);
        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.LevelEditorItemSelect);
    }

    public void BuyObject(UnlockableItems item)
    {
        int worldNumber = -1;
        int levelNumber = ConfigDatabase.Instance.BlueprintUnlockLevel(item, out worldNumber);
        // The message shows the world and level where the blueprint unlocks, and Buy is passed to
        // the popup as its action.
        LevelCanvas.Instance.MessagePopup.Open(string.Format(LocalizationManager.Instance.GetString("ID_BLUEPRINT_BUY"), string.Concat(worldNumber, " - ", levelNumber), 500), () => { Buy(item); }, null);
    }

    /// <summary>
    /// The item unlocks only when the ad callback reports true: the state is set to 1 so the next
    /// rebuild shows the entry as new, and then the current category is rebuilt.
    /// </summary>
    public void Buy(UnlockableItems item)
    {
        RenvevoUtil.GetInstance().TEAAdAction("gt_ad_button_click", "elementAdder", "elementAdder");
        PluginManager.ads.ShowVideoAd(eAdNetwork.SuperSonic,(bool res) =>{
            RenvevoUtil.GetInstance().LogEventViewAds("elementAdder", res, "elementAdder");
            if (res){
                Protection.ProtectedPlayerPrefs.SetInt("Blueprint_" + (int)item, 1);
                SelectCategory(currentCategory);
                SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.LevelEditorItemSelect);
            }
        });
    }
    public void SelectObject(int categoryid, int id)
    {
        GroupItem item = LevelManager.Instance.PanelGroups[categoryid].items[id];
        selectedItem.sprite = item.previewSprite;
        selectedItem.preserveAspect = true;
  
        // A group item with no prefab sets the selection to ItemType.Null; a prefab with no
        // LevelItem leaves the selection unchanged.
        if (item.ElemPrefab) {
            LevelItem li = item.ElemPrefab.gameObject.GetComponent<LevelItem>();
            if (li != null) {
                LevelCanvas.Instance.SelectedItem = li.Type;
            }
        }
        else {
            LevelCanvas.Instance.SelectedItem = ItemType.Null;
        }
    }

    public void OpenPanel(LevelCanvasState state)
    {
        levelManager = LevelManager.Instance;
        if (state == LevelCanvasState.Paint || state == LevelCanvasState.Fill)
        {
            this.gameObject.SetActive(true);
            // Listeners are attached only on the first open, so repeated opens do not stack
            // handlers.
            if (toggles == null) { 
                toggles = toggleGroup.GetComponentsInChildren<Switch>(true);
                for (var p = 0; p < toggles.Length; p++) {
                    var tog = toggles[p];
                    var value = new Value();
                    value.index = p;
                    // A click turns the clicked switch on and all others off; the category list is
                    // rebuilt only if the clicked switch's isOn reads true when the event fires.
                    tog.onSwitchClicked.AddListener((Switch clicked) => {
                        for (int k = 0; k < toggles.Length; k++) {
                            var t = toggles[k];
                            bool on = t == clicked;
                            if(on && t.isOn) {
                                SelectCategory(k);
                            }
                            t.isOn = on;
                        }
                    });
                }
            }

            this.onlyFillable = state == LevelCanvasState.Fill;

            foreach (var toggle in toggles)
            {
                toggle.isOn = false;
                // In Fill mode only the environment switch stays visible; in Paint mode every
                // switch is shown.
                bool active = state == LevelCanvasState.Paint || (state == LevelCanvasState.Fill && EnviromentToggle == toggle);
                toggle.gameObject.SetActive(active);
            }

            // Defaults used in fill mode; in Paint mode they are replaced by the selected item's
            // category and index.
            int categoryid = 0;
            int id = 1;

            if (state == LevelCanvasState.Paint)
            {
                levelManager.GetCategoryAndIndex(LevelCanvas.Instance.SelectedItem, ref categoryid, ref id);
            }
           
            // toggles is indexed by category number here and in the click handler, so the order of
            // switches under toggleGroup must match the PanelGroups order.
            toggles[categoryid].isOn = true;
            SelectCategory(categoryid);
            SelectObject(categoryid, id);
        }
       
        else this.gameObject.SetActive(false);

    }
    private class Value
        {
            public int index;
        }
}

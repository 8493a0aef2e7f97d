/*
 * A shop entry that takes payment by rewarded video, coins, DNA or an in-app purchase, then grants
 * its reward. OnBuy branches on priceType. Video and coin payments go through SoftBuy, which
 * grants piece units of rewardType. Purchases go through BuyProduct and, on success, RewardIAP,
 * which grants fixed amounts per product. DNA payment instead fills one recipe to its maximum. The
 * ShopPopupPanel singleton supplies additionalInfo, the index used for vials, gates and recipes,
 * plus an AdditionalFunctions delegate. Each enabled item subscribes UpdateItem to that delegate
 * so its vial icon follows the index.
 */
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour {

    public PriceType priceType;
    public RewardType rewardType;

    /// <summary>
    /// Cost in coins or DNA, depending on priceType; unused for video and purchase.
    /// </summary>
    public int price;
    /// <summary>
    /// Amount that SoftBuy grants for coin and token rewards, and the figure reported in the
    /// currency log.
    /// </summary>
    public int piece;

    public Text priceText;
    public Text piecesText;
    public Text titleText;
    public Image rewardSymbol;
    public Image priceSymbol;
    public GameObject Owned;
    public Button BuyButton;

    /// <summary>
    /// Store product bought when priceType is purchase; eIAP.none makes OnBuy return without
    /// buying.
    /// </summary>
    public eIAP productToBuy = eIAP.coinPackLite;

    public bool consume = true;

    void OnEnable()
    {
       // Labels are copied from the public strings on every enable, so edits to them show only
       // after the next enable.
       titleText.text = TitleText;
       piecesText.text = RewardText;

        // Re-enabling restores the button that a successful coin purchase disabled.
        BuyButton.interactable = true;
        // Pairs with the removal in OnDisable so the panel delegate only calls items that are
        // currently active.
        ShopPopupPanel.Instance.AdditionalFunctions+=UpdateItem;
    }
    void OnDisable()
    {
        ShopPopupPanel.Instance.AdditionalFunctions -= UpdateItem;
    }
    public  void UpdateItem()
    {
        if (rewardType == RewardType.vial)
        {
            // Indexes 0 to 4 select vial sprites 1 to 5; any other value leaves the current sprite
            // unchanged.
            switch (ShopPopupPanel.Instance.additionalInfo)
            {
                case 0:
                    rewardSymbol.sprite = ShopPopupPanel.Instance.vial1Symbol;
                    break;
                case 1:
                    rewardSymbol.sprite = ShopPopupPanel.Instance.vial2Symbol;
                    break;
                case 2:
                    rewardSymbol.sprite = ShopPopupPanel.Instance.vial3Symbol;
                    break;
                case 3:
                    rewardSymbol.sprite = ShopPopupPanel.Instance.vial4Symbol;
                    break;
                case 4:
                    rewardSymbol.sprite = ShopPopupPanel.Instance.vial5Symbol;
                    break;
            }
           
        }
       
    }

    public void OnBuy()
    {
        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.GetSound(SoundTypes.LevelEditorItemSelect));
        switch (priceType)
        {
            case PriceType.video:
                RenvevoUtil.GetInstance().TEAAdAction("gt_ad_button_click", "shopItem", rewardType.ToString());

                // The callback runs when the ad ends, and the reward is granted only when res is
                // true.
                PluginManager.ads.ShowVideoAd(eAdNetwork.SuperSonic, (res) =>
                {
                    RenvevoUtil.GetInstance().LogEventViewAds("shopItem", res, rewardType.ToString());
                    if (res)
                    {
                        SoftBuy();

                        Dictionary<string, object> data = new Dictionary<string, object>()
                        {
                            {"for", rewardType.ToString()}
                        };
                        AnalyticsManager.LogEvent("video-ad-watched", data);
                        // A currency label is chosen only for coin and token rewards. Other reward
                        // types skip the currency log, and the balance is read after SoftBuy, so
                        // it already includes the reward.
                        var type = "";
                        var balance = 0;
                        if (rewardType == RewardType.coin)
                        {
                            type = "金币"; balance = Profile.Instance.GetPlayerData().coin;
                        }
                        else if (rewardType == RewardType.tokken)
                        {
                            type = "复活代币"; balance = Profile.Instance.GetPlayerData().reviveToken;
                        }
                        
                        if (!string.IsNullOrEmpty(type))
                        {
                            RenvevoUtil.GetInstance().TEAGetCoins(type,"激励视频", piece, balance);
                        }

                    }
                });
                break;
            case PriceType.coin:
                // UseCoin both deducts and reports success; a failed payment is still logged, but
                // grants nothing.
                var success = Profile.Instance.UseCoin(price);
                RenvevoUtil.GetInstance().LogEventUseCoin("ShopItem", price, success);
                if (success)
                {
                    // The button stays disabled after a coin purchase until the item is enabled
                    // again.
                    BuyButton.interactable = false;
                    SoftBuy();
                    Dictionary<string, object> purchacseCoin = new Dictionary<string, object>()
                        {
                            {"item", rewardType.ToString()}
                        };
                    AnalyticsManager.LogEvent("purchase-coin", purchacseCoin);

                    var type = "";
                    var balance = 0;
                    if (rewardType == RewardType.coin)
                    {
                        type = "金币"; balance = Profile.Instance.GetPlayerData().coin;
                    }
                    else if (rewardType == RewardType.tokken)
                    {
                        type = "复活代币"; balance = Profile.Instance.GetPlayerData().reviveToken;
                    }
                    
                    if (!string.IsNullOrEmpty(type))
                    {
                        RenvevoUtil.GetInstance().TEAGetCoins(type,"金币购买", piece, balance);
                    }
                    
                }
                break;
            case PriceType.dna:
                var itemIndex = ShopPopupPanel.Instance.additionalInfo;
                if (Profile.Instance.UseDNA(price))
                {
                    // Sets the recipe at the panel's index to its maximum fragment count and saves
                    // both the recipe and the profile.
                    ConfigDatabase.Instance.mRepices[itemIndex].ActualRecipeFramgnet = ConfigDatabase.Instance.mRepices[itemIndex].maxRecipeSnippet;
					ConfigDatabase.Instance.mRepices[itemIndex].Save();
                    Profile.Instance.Save(true);
                    ShopPopupPanel.Instance.AdditionalFunctions?.Invoke();
                    // Subscribers are invoked once and then all removed, including other items;
                    // their later OnDisable removals then find nothing to remove.
                    ShopPopupPanel.Instance.AdditionalFunctions = null;
                    GuiPanelManager.Instance.CloseAllPopup(false);                 
                }
                break;
            case PriceType.purchase:
                if (productToBuy == eIAP.none)
                    return;
                BuyProduct();
                break;
            default:
                break;
        }
        // This runs straight after the ad is requested, so it may run before a video reward
        // arrives; SoftBuy refreshes the header again when the reward does arrive.
        ShopPopupPanel.Instance.UpdateHeaderText();
        Profile.Instance.Save(true);
    }
    // Use this for initialization
    void Start () {
        // Sets the vial icon once for the panel's current index.
        UpdateItem();
    }

    void SoftBuy()
    {
        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.GetSound(SoundTypes.LevelEditorItemSelect));
        switch(rewardType)
        {
            case RewardType.coin:
                Profile.Instance.AddCoin(piece);
                Profile.Instance.Save(true);
                break;
            case RewardType.tokken:
                Profile.Instance.AddRevieTokken(piece);
                break;
            case RewardType.vial:
                int vialNumber = ShopPopupPanel.Instance.additionalInfo;
                // The panel index is zero-based but liquid numbers start at 1; for example, index
                // 2 sets liquid 3 to 30.
                Profile.Instance.SetLiquid(vialNumber + 1, 30);
                // Notifies listeners of the liquid change, if any are attached.
                Profile.Instance.GetPlayerData().LiquidChange?.Invoke();
                GuiPanelManager.Instance.CloseAllPopup(false);
                break;
            case RewardType.allVial:
                // Loops i from 1 to 5, setting all five liquids to 30 using the same 1-based
                // numbering.
                for (int i = 1; i < 6; i++)
                {
                    Profile.Instance.SetLiquid(i, 30);
                }
                GuiPanelManager.Instance.CloseAllPopup(false);
                break;
            case RewardType.gate:
                // The panel's index selects which gate is unlocked.
                int gateIndex = ShopPopupPanel.Instance.additionalInfo;
                LevelSelectorPanel.Instance.UnlockOneGate(gateIndex);
                GuiPanelManager.Instance.CloseAllPopup(false);
                break;
            default:
                break;

        }
        ShopPopupPanel.Instance.UpdateHeaderText();
    }
    public void BuyProduct()
    {
        //Generic events data
        Dictionary<string, object> purchacseIAP = new Dictionary<string, object>()
        {
            {"item", PluginManager.IAP_Ids[productToBuy]}
        };
        // Logged before the store call, so it counts purchase attempts whatever their result.
        AnalyticsManager.LogEvent("purchase-iap", purchacseIAP);
        // The enum name is used as the store product id; success grants via RewardIAP, and failure
        // shows the store's error message.
        PluginManager.Instance.Microtransactions.BuyProduct(productToBuy.ToString(), consume, (result) =>
        {

            if (result.success)
            {
                RewardIAP();
            }
            else
            {
                GuiPanelManager.Instance.OpenMessagePopup(result.error, true);
            }
        });
        // The blocker popup is closed as soon as the purchase starts, without waiting for the
        // callback.
        GuiPanelManager.Instance.ClosePopup("Blocker Popup");
    }
    public void RewardIAP()
    {
        // Amounts come from this switch, not from piece or price; for example, coinAndTokePack
        // adds 1100 coins and 50 tokens.
        switch (productToBuy)
        {
            case eIAP.coinAndTokePack:
                Profile.Instance.AddCoin(1100);
                Profile.Instance.AddRevieTokken(50);
                
                break;
            case eIAP.coinPackLite:
                Profile.Instance.AddCoin(300);
                break;
            case eIAP.coinPackMedium:
                Profile.Instance.AddCoin(700);
                break;
            case eIAP.infiniteLiquid:
                // Only the flag is set here; it is persisted by the save after the switch.
                Profile.Instance.GetPlayerData().infiniteLiquid = true;
                
                GuiPanelManager.Instance.CloseAllPopup (false);
                break;
            case eIAP.tokenPackLite:
                Profile.Instance.AddRevieTokken(10);
                break;
            case eIAP.tokenPackMedium:
                Profile.Instance.AddRevieTokken(30);
                break;
            case eIAP.recipeBook:
                    // Fills and saves every recipe, then rebuilds the creator machine's book so it
                    // shows the unlocked recipes.
                    for (int i = 0; i < ConfigDatabase.Instance.mRepices.Length; i++)
                    {
                        ConfigDatabase.Instance.mRepices[i].ActualRecipeFramgnet = ConfigDatabase.Instance.mRepices[i].maxRecipeSnippet;
				ConfigDatabase.Instance.mRepices [i].Save ();
            }
                Profile.Instance.Save(false);
                
                LaborPanel.Instance.creatorMachine.ReIniteBook ();
                
                GuiPanelManager.Instance.CloseAllPopup(false);
                break;
            case eIAP.unlockGates:
                LevelSelectorPanel.Instance.UnlockAllGates();
                
                GuiPanelManager.Instance.CloseAllPopup(false);
                break;
            case eIAP.infiniteContinue:
                break;
          

        }
        // Saves and refreshes the header after every product case.
        Profile.Instance.Save(false);
        ShopPopupPanel.Instance.UpdateHeaderText();
    }
    /// <summary>
    /// Display strings that OnEnable copies into the title and reward labels.
    /// </summary>
    public string TitleText = "Title";
    public string RewardText = "Reward";
}

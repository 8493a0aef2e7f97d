/*
 * Shows one online reward as a sprite with an amount, and later grants that reward to the player
 * profile. InitalizeReward stores the type and amount and redraws the item. GrantReward reads the
 * same stored pair, so it only grants something meaningful after initialization. The sprite comes
 * from a linear search of the db entries by type, and the image's aspect ratio follows the
 * sprite's rect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class OnlineRewardItem : MonoBehaviour
{
    public OnlineRewardGraphicDatabase[] db;
    public Image itemImage;
    public Text amountText;
    public AspectRatioFitter fitter;

    OnlineRewardType initializedType;
    public OnlineRewardType InitializedType { get => initializedType;}
    public int InitializedAmount { get => initializedAmount;}

    /// <summary>
    /// Stays -1 until InitalizeReward sets a real amount.
    /// </summary>
    int initializedAmount = -1;

    public void InitalizeReward(OnlineRewardType type, int amount)
    {
        initializedType = type;
        initializedAmount = amount;

        RefreshGraphics();
    }

    void RefreshGraphics()
    {
        Sprite sprite = GetSpriteForType(initializedType);

        itemImage.sprite = sprite;
        // Keeps the image shape matching the sprite; for example, a 200x100 rect gives an aspect
        // ratio of 2.
        fitter.aspectRatio = sprite.rect.width / sprite.rect.height;
        amountText.text = initializedAmount.ToString();
    }

    Sprite GetSpriteForType(OnlineRewardType type)
    {
        // The first entry with a matching type wins, so later entries with the same type are
        // ignored.
        foreach(OnlineRewardGraphicDatabase entry in db)
        {
            if(entry.type == type)
            {
                return entry.spriteToUse;
            }
        }

        return null;
    }

    public void GrantReward()
    {
        Profile profile = Profile.Instance;

        // Each fluid colour adds a different liquid type. Coin and Token also report the grant
        // through the util singleton, together with the total read back after the amount was
        // added.
        switch (initializedType)
        {
            // None, and any type not listed here, grants nothing.
            case OnlineRewardType.None:
                break;
            case OnlineRewardType.GreenFluid:
                profile.AddLiquid(LiquidType.MERGE, initializedAmount);
                break;
            case OnlineRewardType.RedFluid:
                profile.AddLiquid(LiquidType.POWER, initializedAmount);
                break;
            case OnlineRewardType.PurpleFluid:
                profile.AddLiquid(LiquidType.SPEED, initializedAmount);
                break;
            case OnlineRewardType.BlueFluid:
                profile.AddLiquid(LiquidType.COIN, initializedAmount);
                break;
            case OnlineRewardType.Coin:
                profile.AddCoin(initializedAmount);
                RenvevoUtil.GetInstance().TEAGetCoins("金币","每日奖励",initializedAmount,profile.GetPlayerData().coin);
                break;
            case OnlineRewardType.DNA:
                profile.AddDNA(initializedAmount);
                break;
            case OnlineRewardType.Token:
                profile.AddRevieTokken(initializedAmount);
                RenvevoUtil.GetInstance().TEAGetCoins("复活代币","每日奖励",initializedAmount,profile.GetPlayerData().reviveToken);
                break;
            default:
                break;
        }
    }

    [Serializable]
    public class OnlineRewardGraphicDatabase
    {
        public OnlineRewardType type;
        public Sprite spriteToUse;
    }
}

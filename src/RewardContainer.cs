/*
 * Runs one reward container on the online competition panel through idle, openable, opened and
 * closed states, each shown by an animation. A container becomes openable only when at least a day
 * has passed since its last opening, stored per id in protected player prefs. Opening clones a
 * template item for each reward in the pack and grants the rewards at once. A rewarded video can
 * then grant them again and show doubled amounts. A shared flag on the panel controller lets only
 * one container be open at a time.
 */
using System;
using System.Collections.Generic;
using Protection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class RewardContainer : MonoBehaviour
{
    private const string openAnimationName = "onlineRewardContainer_open";
    private const string openableAnimationName = "onlineRewardContainer_openable";
    private const string baseAnimName = "onlineRewardContainer_base";
    private const string openedAnimName = "onlineRewardContainer_opened";
    private const string closeAnimName = "onlineRewardContainer_close";

    private const string lastTimeOpenedKey = "rewardContainer_lastTime_opened";
    
    private Animator anim;

    [SerializeField]
    private GameObject progressbarShiluette;

    public OnlineRewardPack[] rewardPool;
    
    public OnlineRewardItem sampleItem;

    [SerializeField]
    private Button doubleReward;

    /// <summary>
    /// Open acts only from Openable, and Close acts only from Opened.
    /// </summary>
    private ContainerStates currentState;

    /// <summary>
    /// Номер контейнера
    /// </summary>
    private int id = -1;

    private void Awake()
    {
        // The double-reward button starts the rewarded video flow in DoubleRewards.
        doubleReward.onClick.AddListener(() =>  {

            DoubleRewards();

        });
    }
    /// <summary>
    /// Initialize must run before the other state methods, because it fetches the Animator they
    /// play on; it also sets the id that keys this container's cooldown.
    /// </summary>
    public void Initialize(int uniqueID)
    {
        id = uniqueID;
        anim = GetComponent<Animator>();
        anim.Play(baseAnimName, 0, 0f);
        currentState = ContainerStates.Idle;
    }

    /// <summary>
    /// Containers still in cooldown go straight to the opened look instead of becoming openable.
    /// </summary>
    public void SetAvailableForOpen()
    {
        if (EnoughTimeElapsedAfterLastOpen())
        {
            currentState = ContainerStates.Openable;
            anim.Play(openableAnimationName, 0, 0f);
        }
        else
        {
            SetAlreadyOpened();
        }
    }

    public void SetAlreadyOpened()
    {
        currentState = ContainerStates.Opened;
        anim.Play(openedAnimName, 0, 0f);
    }

    public void Open()
    {
        // The shared rewardOpened flag blocks every other container until Close clears it.
        if (!OnlineCompetitionPanelController.Instance.rewardOpened && currentState == ContainerStates.Openable)
        {
            OnlineCompetitionPanelController.Instance.rewardOpened = true;
            // The local time is stored with ToBinary and read back with FromBinary, under a key
            // made from the prefix and this container's id.
            SetOpenedTime(DateTime.Now.ToBinary());
            // Moving the container to the last sibling draws it above the other containers during
            // the open animation.
            transform.SetAsLastSibling();
            currentState = ContainerStates.Opened;
            anim.Play(openAnimationName, 0, 0f);
            InstantiateRewards();
            // The double-reward offer appears only when the device reports some network
            // reachability.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                doubleReward.gameObject.SetActive(true);
            }

        }
    }

    public void Close()
    {
        // Closing clears the shared flag so that another container can be opened.
        if (currentState == ContainerStates.Opened)
        {
            currentState = ContainerStates.Closed;
            anim.Play(closeAnimName, 0, 0f);
            doubleReward.gameObject.SetActive(false);
            OnlineCompetitionPanelController.Instance.rewardOpened = false;
        }
    }

    private int coolDownInDays = 1;
    private bool EnoughTimeElapsedAfterLastOpen()
    {
        string key = lastTimeOpenedKey + id; 
        DateTime resultTime;
        var now = DateTime.Now;
        // If no time is stored, the default is exactly one cooldown ago, so a container that was
        // never opened counts as ready.
        DateTime defaultBinaryTime = now.Subtract(new TimeSpan(coolDownInDays,0, 0, 0));
        resultTime = DateTime.FromBinary(ProtectedPlayerPrefs.GetLong(key, defaultBinaryTime.ToBinary()));
        now = DateTime.Now;
        // TimeSpan.Days truncates: an opening 23h59m ago gives 0 (not ready), and 24h ago gives 1
        // (ready). A clock moved backward gives a negative value, which is not ready.
        return now.Subtract(resultTime).Days >= coolDownInDays;  
    }
    
    private void SetOpenedTime(long dateLong)
    {
        // The profile is saved straight away so that the opening time persists.
        ProtectedPlayerPrefs.SetLong(lastTimeOpenedKey + id, dateLong);
        Profile.Instance.Save(false);
    }

    public OnlineRewardPack GetRandomRewards()
    {
        // Always returns the first pack regardless of weight; an empty pool throws
        // IndexOutOfRangeException.
        return rewardPool[0];
    }

    private readonly List<OnlineRewardItem> instantiatedRewards = new List<OnlineRewardItem>();
    public void InstantiateRewards()
    {
        // A new opening (a day later) grants only its own rewards.
        instantiatedRewards.Clear();
        foreach (var r in GetRandomRewards().rewards)
        {
            // Clones are placed under the template's parent and activated, while the template
            // itself stays as the source.
            OnlineRewardItem instantiatedItem = Instantiate(sampleItem.gameObject, sampleItem.transform.parent).GetComponent<OnlineRewardItem>();
            instantiatedItem.InitalizeReward(r.item, r.amount);
            instantiatedItem.gameObject.SetActive(true);
            instantiatedRewards.Add(instantiatedItem);
        }

        // The rewards are granted as soon as the items are spawned, once per opening.
        GrantRewards();
    }

    public void DoubleRewards()
    {
        doubleReward.gameObject.SetActive(false);

        // The button is hidden before the ad plays so the offer can be used only once per opening.
        PluginManager.ads.ShowVideoAd(eAdNetwork.SuperSonic, (bool res) => {

            if (res)
            {
                // GrantReward runs again on each item before the displayed amounts change; each
                // item then shows twice its amount, for example 50 becomes 100.
                GrantRewards();

                foreach(var reward in instantiatedRewards)
                {
                    reward.InitalizeReward(reward.InitializedType, reward.InitializedAmount * 2);
                }

            }

        });
    }

    public void ShowBlackContainer()
    {
        progressbarShiluette.SetActive(true);
    }

    public void HideBlackContainer()
    {
        progressbarShiluette.SetActive(false);
    }

    private void GrantRewards()
    {
        foreach (var reward in instantiatedRewards)
        {
            reward.GrantReward();
        }
    }

#region Nested Types

    /// <summary>
    /// The states cycle Idle, then Openable (or Opened while in cooldown), then Opened, then
    /// Closed.
    /// </summary>
    public enum ContainerStates
    {
        Idle,
        Openable,
        Opened,
        Closed,
    }


    [Serializable]
    public class OnlineRewardPack
    {
        public OnlineReward[] rewards;

        public int weight;
    }
    
    [Serializable]
    public class OnlineReward
    {
        public OnlineRewardType item;

        public int amount;

    }
    #endregion
}

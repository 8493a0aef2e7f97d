/*
 * Drives the main-menu daily reward crate. Each frame it shows a countdown to DailyReward's
 * opening time and switches the animator and parent button between openable and waiting. Opening
 * needs network and a successful rewarded video. It then picks a random reward, clones sampleItem
 * to grant it, and moves the DailyReward timer a day ahead. A second video can grant the item
 * again and double its shown amount. item holds the last created reward and must exist before
 * CloseContainer or DoubleReward runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ALLETOR.GuiManager;

public class DailyRewardContainer : MonoBehaviour
{
    public OnlineRewardType[] rewards;
    public OnlineRewardItem sampleItem;
    public int coinMin;
    public int coinMax;
    public int vialMin;
    public int vialMax;

    private const string counterFormat = "{0:00}:{1:00}:{2:00}";

    /// <summary>
    /// True while a reward is shown; ContainerUpdate skips the countdown while it is set.
    /// </summary>
    private bool containerOpen = false;
    public Text containerTimer;
    /// <summary>
    /// Last second written to the timer. Its starting value of -1 never matches, so the first
    /// countdown frame always writes the text.
    /// </summary>
    private int previewSec = -1;
    /// <summary>
    /// Starts true, so the first frame with time remaining counts as a change and switches the
    /// animator and button to waiting.
    /// </summary>
    private bool containerAvailable = true;

    public Animator mainMenuAnimator;
    private Animator animator;
    const string openAnimationName = "MainScreenDailyrewardOpen";
    const string openableAnimationName = "onlineRewardContainer_openable";
    const string baseAnimName = "onlineRewardContainer_base";
    const string closeAnimName = "MainScreenDailyrewardClose";

    private OnlineRewardItem item;

    [SerializeField] private Button doubleReward;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        animator.Play(baseAnimName, 0, 0);
    }

    private void SetSound(bool on)
    {
        Profile.Instance.GetPlayerData().musicEnabled = on;
        Profile.Instance.GetPlayerData().soundEnabled = on;
        Profile.Instance.SetSound();
    }

    /// <summary>
    /// When the crate is already open, this only clears containerOpen, without any animation and
    /// without destroying item.
    /// </summary>
    public void OpenContainer()
    {
        if (!this.containerOpen)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_NO_NETWORK"), true);
            }
            else
            {
                RenvevoUtil.GetInstance().TEAAdAction("gt_ad_button_click", "dailyReward", "dailyReward");
                PluginManager.ads.ShowVideoAd(eAdNetwork.SuperSonic, (bool res) => 
                {
                    RenvevoUtil.GetInstance().LogEventViewAds("dailyReward", res, "dailyReward");
                    if (res)
                    {
                        this.mainMenuAnimator.Play(openAnimationName, 0, 0);
                        this.SetupContainer();
                        Profile.Instance.DailyReward.OpenCrate();
                        this.containerOpen = true;
                        // Network is checked again after the video, and the double-reward button
                        // is shown only if the network is still reachable.
                        if (UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable)
                        {
                            doubleReward.gameObject.SetActive(true);
                        }
                    }
                });
            }
        }
        else
        {
            this.containerOpen = false;
        }
    }

    public void CloseContainer()
    {
        Destroy(item.gameObject);
        if (containerOpen)
        {
            this.containerOpen = false;
        }
        this.mainMenuAnimator.Play(closeAnimName, 0, 0);
    }

    private void SetupContainer()
    {
        // One of the configured reward types, picked at random.
        OnlineRewardType rewardType = rewards[UnityEngine.Random.Range(0, rewards.Length)];
        // rewards must be non-empty. Coin uses the coin range and each fluid type uses the vial
        // range; a type with no case creates nothing and leaves item unchanged.
        switch (rewardType)
        {
            case OnlineRewardType.Coin:
                {
                    CreateReward(coinMin, coinMax, rewardType);
                    break;
                }
            case OnlineRewardType.BlueFluid:
                {
                    CreateReward(vialMin, vialMax, rewardType);
                    break;
                }
            case OnlineRewardType.GreenFluid:
                {
                    CreateReward(vialMin, vialMax, rewardType);
                    break;
                }

            case OnlineRewardType.RedFluid:
                {
                    CreateReward(vialMin, vialMax, rewardType);
                    break;
                }
            case OnlineRewardType.PurpleFluid:
                {
                    CreateReward(vialMin, vialMax, rewardType);
                    break;
                }
        }
    }

    private void CreateReward(int min, int max, OnlineRewardType type)
    {
        // Unity's integer Random.Range excludes max, so coinMin 10 and coinMax 20 give 10 to 19,
        // and equal bounds give min.
        int amount = UnityEngine.Random.Range(min, max);
        Transform parent = sampleItem.transform.parent;
        GameObject rewardObject = GameObject.Instantiate(sampleItem.gameObject, parent);
        OnlineRewardItem rewardItem = rewardObject.GetComponent<OnlineRewardItem>();
        rewardItem.InitalizeReward(type, amount);
        rewardItem.gameObject.SetActive(true);
        item = rewardItem;
        // The reward is granted as soon as the item is created, before the crate is closed.
        item.GrantReward();
    }

    public void DoubleReward()
    {
        // Hidden before the video plays, so the offer is gone even if the video fails.
        doubleReward.gameObject.SetActive(false);
        PluginManager.ads.ShowVideoAd(eAdNetwork.SuperSonic, (bool res) =>
        {
            if (res)
            {
                // GrantReward runs again before InitalizeReward doubles the stored amount, so the
                // item is then set to show twice the amount it held.
                item.GrantReward();
                item.InitalizeReward(item.InitializedType, item.InitializedAmount * 2);
            }
        });
    }

    private void ContainerUpdate()
    {
        if (!this.containerOpen)
        {
            bool before = this.containerAvailable;
            long timeUpdate = Profile.Instance.DailyReward.TimeUpdate();
            if (timeUpdate <= 0L)
            {
                this.containerTimer.text = LocalizationManager.Instance.GetString("ID_OPEN");
                this.containerAvailable = true;
                if (!this.animator.GetBool("openable")) {
                    this.animator.SetBool("openable", true);
                }
            }
            else
            {
                // In ticks, 36000000000 is one hour, 600000000 one minute and 10000000 one second.
                // Example: 452960000000 gives hours 12; the remainder 20960000000 gives minutes
                // 34; its remainder 560000000 gives seconds 56, shown as 12:34:56.
                int seconds = (int)(timeUpdate % 36000000000L % 600000000L / 10000000L);
                if (seconds != this.previewSec)
                {
                    int hours = (int)(timeUpdate / 36000000000L);
                    int minutes = (int)(timeUpdate % 36000000000L / 600000000L);
                    this.containerTimer.text = string.Format(counterFormat, hours, minutes, seconds);
                    this.previewSec = seconds;
                }
                this.containerAvailable = false;
            }
            // The animator and button change only on a transition, although the openable bool is
            // also set every frame while the time is up.
            if (before != this.containerAvailable)
            {
                if (this.containerAvailable)
                {
                    this.animator.enabled = true;
                    if (!this.animator.GetBool("openable"))
                    {
                        this.animator.SetBool("openable", true);
                    }
                }
                else
                {
                    this.animator.enabled = true;
                    if (this.animator.GetBool("openable"))
                    {
                        this.animator.SetBool("openable", false);
                    }
                }
                // The Button is looked up on this object or a parent, so one must exist there.
                UnityEngine.UI.Button button = base.gameObject.GetComponentInParent<UnityEngine.UI.Button>();
                button.interactable = this.containerAvailable;
            }
        }
    }

    private void Update()
    {
        this.ContainerUpdate();
    }
}

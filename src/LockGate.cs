/*
 * A gate between sections of level buttons. It opens when the player's star total for the selected
 * world reaches targetStarts, when the unlock has been bought, or when ConfigDatabase.unLockAll is
 * set. Each gate takes the next index from a static counter when enabled, registers its target in
 * ConfigDatabase.gates, and checks itself. CheckUnlock saves the current Unlocked value, plays the
 * lock or unlock trigger, shows the buy button based on the previous gate's saved value, and
 * refreshes the child level buttons. BuyUnlock stores the purchase and runs that check again.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockGate : MonoBehaviour
{
    /// <summary>
    /// Shared by all gates. OnEnable hands out indexes in the order gates are enabled and OnDisable
    /// gives one back; for example, three gates enabled in turn get 0, 1 and 2.
    /// </summary>
    static int count = 0;

    private int index = 0;
    public int Index => index;
    LevelButton[] levelButtons;
    [SerializeField]
    int targetStarts;
    public int TargetStarts
    {
        set
        {
            targetStarts = value;
            SetText();
        }

        get
        {
            return targetStarts;
        }
    }
    [SerializeField]
    Text targetStartsText;
    bool unlockBought;
    bool finalLocked = false;
    bool lastState;

    [SerializeField]
    GameObject UnlockButton;
    public GameObject _UnlockButton
    {
        get { return UnlockButton; }
        set { UnlockButton = value; }
    }

    public RectTransform GateObjectTransform;
    public RectTransform rootTransform;
    public float pos;

    [SerializeField]
    public Animator animator;

    const string gateIsLocked = "gateIsLocked";
    const string unlock = "unlock";
    const string locked = "locked";

    public bool Unlocked
    {
        get
        {
            // Closed only when the star total is below the target and neither a purchase nor
            // unLockAll applies. For example, a target of 30 with 25 stars stays closed until
            // bought.
            if (targetStarts > Profile.Instance.CalcualteStarts(LevelSelectorPanel.Instance.selectedWorld) && !unlockBought && !ConfigDatabase.unLockAll)
            {
                return false;
            }

            return true;
        }
    }

    bool needUnlock = false;

    private void Awake()
    {
        rootTransform = GetComponent<RectTransform>();
    }

    public void CheckUnlock()
    {
        if (Profile.Instance)
        {
            finalLocked = true;
            // The purchase key depends on world and gate index; for example, world 2, gate 1 reads
            // world2_gate1_unlockBuyed.
            unlockBought = Protection.ProtectedPlayerPrefs.GetBool("world" + LevelSelectorPanel.Instance.selectedWorld + "_gate" + index + "_unlockBuyed", false);
            // The gateIsLocked key actually stores the previous result of Unlocked, which is true
            // when the gate was open.
            lastState = Protection.ProtectedPlayerPrefs.GetBool(gateIsLocked + index, false);

            needUnlock = false;
            if (Unlocked || unlockBought)
            {
                // Flags a gate that opened since the last saved check. Gates with a target of 0 or
                // less are never flagged.
                if(Unlocked != lastState && Unlocked && targetStarts > 0)
                {
                    needUnlock = true;
                }
                finalLocked = false;
            }
            else
            {
                finalLocked = true;
            }

            // The next check compares against this saved value, and the next gate reads it to
            // decide whether to show its buy button.
            Protection.ProtectedPlayerPrefs.SetBool(gateIsLocked + index, Unlocked);

            // The first gate has no predecessor and counts as true.
            bool isPreviousLocked = index - 1 >= 0 ? Protection.ProtectedPlayerPrefs.GetBool(gateIsLocked + (index - 1), false) : true;
            SetTrigger(finalLocked);
            if (UnlockButton)
            {
                UnlockButton.SetActive(isPreviousLocked && !Unlocked);
            }
            SetLevelButtons();
        }
    }

    void SetTrigger(bool _locked)
    {
        if (animator)
        {
            // With unLockAll set, the unlock trigger always plays.
            if (!ConfigDatabase.unLockAll & _locked)
                animator.SetTrigger(locked);
            else
                animator.SetTrigger(unlock);
        }
    }


    void OnEnable()
    {
        index = count;
            count++;

        CheckUnlock();

        // Only the first registration of an index is kept. Later enables with the same index leave
        // the stored target as it was.
        if (!ConfigDatabase.Instance.gates.ContainsKey(index))
        {
            ConfigDatabase.Instance.gates.Add(index, targetStarts);
        }
    }


    void OnDisable()
    {
        index = -1;
        count--;
    }


    public void SetText()
    {
        if (targetStartsText != null)
        {
            targetStartsText.text = targetStarts.ToString();
        }
    }

    public void BuyUnlock()
    {
 
        // Buying an already open gate does nothing.
        if (!Unlocked)
        {
            Protection.ProtectedPlayerPrefs.SetBool("world" + LevelSelectorPanel.Instance.selectedWorld + "_gate" + index + "_unlockBuyed", true);
            unlockBought = true;

            if (UnlockButton) UnlockButton.SetActive(false);

            Profile.Instance.Save(false);
            SetTrigger(false);
            SetLevelButtons(true);

            // Unlocked is now true because unlockBought is set. Saving it first means CheckUnlock
            // sees no change and does not set needUnlock.
            Protection.ProtectedPlayerPrefs.SetBool(gateIsLocked + index, Unlocked);
            CheckUnlock();
        }
    }

    public void SetLevelButtons(bool reset = false)
    {
        // Fetched again on each call; without includeInactive, only active child buttons are
        // refreshed.
        levelButtons = GetComponentsInChildren<LevelButton>();

        foreach (LevelButton button in levelButtons)
        {
            button.CheckState();
        }
    }
}

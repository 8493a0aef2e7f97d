/*
 * Keeps one player profile alive across scenes and holds the PlayerData that the rest of the game
 * reads and changes through it. Awake sets up the singleton, the language and the fluid colour
 * lookup. Progress is saved on request, on quit and on pause. Star totals are summed from
 * protected prefs keyed by level name. The liquid, coin, DNA and token methods spend or add stock
 * and open the shop or a message popup when stock runs short. ProfileCloudData wraps a byte array
 * with fixed metadata for cloud saving.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Protection;
using UnityEngine.Serialization;
using UnityEngine.Audio;
using Notifications.Scripts;
using ALLETOR.GuiManager;

public class Profile : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself there, so Instance keeps pointing at
    /// the first profile.
    /// </summary>
    private static Profile instance;
    public Color[] FluidColors;
    /// <summary>
    /// Inspector list that Awake copies into dictfluidColors; SplatterHandler also reads random
    /// entries from this array directly.
    /// </summary>
    public FluidColors[] fluidColors;
    /// <summary>
    /// Null until the first instance's Awake fills it; a duplicate fColor in fluidColors makes
    /// Dictionary.Add throw there.
    /// </summary>
    private Dictionary<fColors, Color> dictfluidColors = null;

    public AudioMixer audioMixer;
    /// <summary>
    /// Created with the component, so GetPlayerData never returns null even before Load fills it
    /// from stored prefs.
    /// </summary>
    private PlayerData playerData = new PlayerData();
    private DailyReward dailyReward;
    public TutorailStates tutorialState;
    public bool firstLoad = true;
    public static Profile Instance { get => instance; }

    public Dictionary<fColors, Color> DictfluidColors { get => dictfluidColors; }
    public DailyReward DailyReward { get => dailyReward; }

    //Sound
    public void SetSound()
    {
        // Setting -80 dB mutes a group; ClearFloat releases the exposed parameter so it follows
        // the current mixer snapshot again instead of a forced level. Music and sound are handled
        // separately from their own flags.
        if (!Profile.Instance.GetPlayerData().musicEnabled)
        {
            audioMixer.SetFloat("MusicVolume", -80);
        }
        else
        {
            audioMixer.ClearFloat("MusicVolume");
        }

        if (!Profile.Instance.GetPlayerData().soundEnabled)
        {
            audioMixer.SetFloat("SoundVolume", -80);
        }
        else
        {
            audioMixer.ClearFloat("SoundVolume");
        }
    }

    //Time Scalar (Freezes the game)
    public void TimeScaler(float time)
    {
        // The value is global: 0 halts anything driven by scaled Time.deltaTime, 1 restores normal
        // speed.
        Time.timeScale = time;
    }

    /// <summary>
    /// Recomputes playerData.stars from zero by adding the stored star count of every level in
    /// every world; without a ConfigDatabase the total stays 0.
    /// </summary>
    public void CalcualteStartsAllWorld()
    {
        playerData.stars = 0;
        ConfigDatabase configDatabse = ConfigDatabase.Instance;
        if (configDatabse)
        {
            for (var i = 0; i < configDatabse.Levels.Count; i++)
            {
                var world = configDatabse.Levels[i];
                for (var j = 0; j < world.LevelNames.Count; j++)
                {
                    var level = world.LevelNames[j];
                    var stars =
                        ProtectedPlayerPrefs.GetInt(level.Split(new char[]{'/'})[0]+"_stars", 0);
                    playerData.stars += stars;
                }
            }
        }
    }

    /// <summary>
    /// Same sum for one world only; world must be a valid index into Levels, and a missing
    /// ConfigDatabase gives 0.
    /// </summary>
    public int CalcualteStarts(int world)
    {
        ConfigDatabase configDatabse = ConfigDatabase.Instance;
        int starCount = 0;

        if (configDatabse)
        {
            for (var i = 0; i < configDatabse.Levels[world].LevelNames.Count; i++)
            {
                var level = configDatabse.Levels[world].LevelNames[i];
                var stars = ProtectedPlayerPrefs.GetInt(level.Split(new char[]{'/'})[0]+"_stars", 0);
                starCount += stars;
            }

            return starCount;
        }
        return 0;
    }
    
    public void Load()
    { 
        // Protected prefs are restored from the Base64 string under "Data" first, because
        // playerData.Load reads its values from them.
        ProtectedPlayerPrefs.LoadFromByteArray(Convert.FromBase64String(PlayerPrefs.GetString("Data")));
        playerData.Load();
    }
    void Awake()
    {
        // Only one touch is reported at a time for the whole app.
        Input.multiTouchEnabled = false;
        // The first profile becomes the singleton and survives scene loads; a profile in a
        // reloaded scene finds instance set and removes itself.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            // Created here, as the profile's first load reads it.
            dailyReward = new DailyReward();
            
            // A saved languageID wins; otherwise the index matching the device's system language
            // is used, and that entry's Id is applied.
            int gameLanguageIndex =PlayerPrefs.GetInt("languageID",LocalizationManager.Instance.GetLanguageIndex(Application.systemLanguage));
            LocalizationManager.Instance.SetLanguage(LocalizationManager.Instance.Languages[gameLanguageIndex].Id);
            dictfluidColors = new Dictionary<fColors, Color>();
            foreach (var item in fluidColors)
            {
                dictfluidColors.Add(item.fColor, item.color);
            }
        }
        else
        {
            // DestroyImmediate removes the duplicate at once, so it never reaches Start or the
            // save callbacks.
            DestroyImmediate(gameObject);
        }
    }

    void Start()
    {

        // Both objects are built only for what their constructors do; no reference is kept.
        new ReminderNotification();
        new OnlineNotification();
    }

    //Populate OwnBlobs
    public void PopulateOwnedBlobsList()
    {
        // Rebuilds OwnBlobs with one entry per holder, each loading its own saved state by glass
        // index; with numberOfBlobHolders 3 the list holds indices 0, 1 and 2.
        playerData.OwnBlobs.Clear();

        for (int i = 0; i < playerData.numberOfBlobHolders; i++)
        {
            BlobStruct bs = new BlobStruct();
            bs.glassIndex = i;
            bs.Load();
            playerData.OwnBlobs.Add(bs);
        }
    }

    /// <summary>
    /// Returns the ticks left before the reset, not after. A round lasts a day: once it is over,
    /// or if more than that remains (e.g. 30 hours), the deadline moves to now plus one day, and
    /// the ticks left before the move are returned.
    /// </summary>
    public  long UpdateTime()
    {
        var distance = playerData.competitionTime - DateTime.Now.Ticks;
        // Hours are truncated: 23.9 hours left keeps the deadline, while 24 hours or more, or an
        // expired one, resets it.
        if (distance <= 0 || (int)(distance / TimeSpan.TicksPerHour) >= 24)
        {
            //Create a new time
            playerData.competitionTime = DateTime.Now.Ticks + TimeSpan.TicksPerDay;
        }

        return distance;
    }

    public void Save(bool cloadSave = false)
    {
        // Quit and pause call PlayerData.Save with no argument; only this path passes cloadSave.
        playerData.Save(cloadSave);
    }
    
    void OnApplicationQuit()
    {
        playerData.Save();
       
    }

    /// <summary>
    /// On mobile a paused app can be closed without OnApplicationQuit, so saving on pause keeps
    /// progress.
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            playerData.Save();
        }
    }

    void OnApplicationFocus(bool focus)
    {
    }

    public PlayerData GetPlayerData()
    {
        return playerData;
    }

    public void OpenVialShop(int vial)
    {
        // Opens the shop on the liquid tab with the vial index as "info"; that index is one less
        // than the one UseLiquid and CheckLiquid take.
        Dictionary<object, object> data = new Dictionary<object, object>();
        data.Add("type", IAPTypes.liquidShop);
        data.Add("info", vial);
        GuiPanelManager.Instance.OpenPopup(PopupDialogueList.ShopPopup,data);
    }

    public bool UseLiquid(int index)
    {
        // Index 1 to 5 maps to green, blue, black, red and white. One unit is spent if any is
        // left; at zero the matching vial shop opens and false is returned. With infiniteLiquid
        // nothing is spent and true is returned; any other index returns false with no popup.
        if (playerData.infiniteLiquid) return true;
        bool isSuccessfullyUsed = false;
        switch (index)
        {
            case 1:
                if (playerData.greenLiquid > 0)
                {
                    playerData.greenLiquid--;
                    isSuccessfullyUsed = true;
                }
                else
                {
                    OpenVialShop(0);
                }
                break;
            case 2:
                if (playerData.blueLiquid > 0)
                {
                    playerData.blueLiquid--;
                    isSuccessfullyUsed = true;
                }
                else
                {
                    OpenVialShop(1);
                }
                break;
            case 3:
                if (playerData.blackLiquid > 0)
                {
                    playerData.blackLiquid--;
                    isSuccessfullyUsed = true;
                }
                else
                {
                    OpenVialShop(2);
                }
                break;
            case 4:
                if (playerData.redLiquid > 0)
                {
                    playerData.redLiquid--;
                    isSuccessfullyUsed = true;
                }
                else
                {
                    OpenVialShop(3);
                }
                break;
            case 5:
                if (playerData.whiteLiquid > 0)
                {
                    playerData.whiteLiquid--;
                    isSuccessfullyUsed = true;
                }
                else
                {
                    OpenVialShop(4);
                }
                break;
        }
        return isSuccessfullyUsed;
    }

    public bool CheckLiquid(int index)
    {
        // Runs the same tests and shop popup as UseLiquid but leaves the count unchanged, so an
        // action can be gated before the unit is spent.
        if (playerData.infiniteLiquid) return true;
        bool isSuccessfullyUsed = false;
        switch (index)
        {
            case 1:
                if (playerData.greenLiquid > 0)
                {
                    isSuccessfullyUsed = true;
                }
                else
                {
                    OpenVialShop(0);
                }

                break;
            case 2:
                if (playerData.blueLiquid > 0)
                {
                    isSuccessfullyUsed = true;
                }
                else
                {
                    OpenVialShop(1);
                }

                break;
            case 3:
                if (playerData.blackLiquid > 0)
                {
                    isSuccessfullyUsed = true;
                }
                else
                {
                    OpenVialShop(2);
                }

                break;
            case 4:
                if (playerData.redLiquid > 0)
                {
                    isSuccessfullyUsed = true;
                }
                else
                {
                    OpenVialShop(3);
                }

                break;
            case 5:
                if (playerData.whiteLiquid > 0)
                {
                    isSuccessfullyUsed = true;
                }
                else
                {
                    OpenVialShop(4);
                }

                break;
        }
        return isSuccessfullyUsed;
    }

    public bool SetLiquid(int index, int count = 1)
    {
        // Overwrites rather than adds, and only while the colour is below its max: green 2 of max
        // 5 with SetLiquid(1, 4) becomes 4 and returns true, while green already at 5 returns
        // false. infiniteLiquid is not checked here.
        bool isSuccessfullyUsed = false;

        switch (index)
        {
            case 1:
                if (playerData.greenLiquid < playerData.maxGreenLiquid)
                {
                    playerData.greenLiquid = count;
                    isSuccessfullyUsed = true;
                }
                break;
            case 2:
                if (playerData.blueLiquid < playerData.maxBlueLiquid)
                {
                    playerData.blueLiquid = count;
                    isSuccessfullyUsed = true;
                }
                break;
            case 3:
                if (playerData.blackLiquid < playerData.maxBlackLiquid)
                {
                    playerData.blackLiquid = count;
                    isSuccessfullyUsed = true;
                }
                break;
            case 4:
                if (playerData.redLiquid < playerData.maxRedLiquid)
                {
                    playerData.redLiquid = count;
                    isSuccessfullyUsed = true;
                }
                break;
            case 5:
                if (playerData.whiteLiquid < playerData.maxWhiteLiquid)
                {
                    playerData.whiteLiquid = count;
                    isSuccessfullyUsed = true;
                }
                break;
        }

        return isSuccessfullyUsed;
    }

    //Liquid Added
    public bool AddLiquid(int index, int count = 1)
    {
        // With infiniteLiquid nothing changes and true is returned. Otherwise count is added only
        // while the colour is below its max: green 2 of max 5 with AddLiquid(1, 2) becomes 4 and
        // returns true.
        if (Profile.Instance.GetPlayerData().infiniteLiquid) return true;
        bool isSuccessfullyUsed = false;

        switch (index)
        {
            case 1:
                if (playerData.greenLiquid < playerData.maxGreenLiquid)
                {
                    playerData.greenLiquid += count;
                    isSuccessfullyUsed = true;
                }
                break;
            case 2:
                if (playerData.blueLiquid < playerData.maxBlueLiquid)
                {
                    playerData.blueLiquid += count;
                    isSuccessfullyUsed = true;
                }
                break;
            case 3:
                if (playerData.blackLiquid < playerData.maxBlackLiquid)
                {
                    playerData.blackLiquid += count;
                    isSuccessfullyUsed = true;
                }
                break;
            case 4:
                if (playerData.redLiquid < playerData.maxRedLiquid)
                {
                    playerData.redLiquid += count;
                    isSuccessfullyUsed = true;
                }
                break;
            case 5:
                if (playerData.whiteLiquid < playerData.maxWhiteLiquid)
                {
                    playerData.whiteLiquid += count;
                    isSuccessfullyUsed = true;
                }
                break;
        }

        return isSuccessfullyUsed;
    }

    //Coin
    public bool UseCoin(int coin)
    {
        // Spends only when the balance covers the price: 50 coins with UseCoin(80) gives -30, so
        // nothing is spent. The shop is closed first, then opened again on the coin tab, so an
        // already open shop is replaced with the coin data.
        if (playerData.coin - coin >= 0)
        {
            playerData.coin -= coin;
            return true;
        }

        Dictionary<object, object> data = new Dictionary<object, object>();
        data.Add("type", IAPTypes.coinShop);
        GuiPanelManager.Instance.ClosePopup(PopupDialogueList.ShopPopup);
        GuiPanelManager.Instance.OpenPopup(PopupDialogueList.ShopPopup, data);
        return false;
    }

    //DNA Snippet
    public bool UseDNA(int count)
    {
        // recipeSnippet is spent only if enough remain; otherwise the localized ID_DNA_ERROR
        // message is shown and false is returned.
        if (playerData.recipeSnippet - count >= 0)
        {
            playerData.recipeSnippet -= count;
            return true;
        }

        //feedback
        GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_DNA_ERROR"),true);

        return false;
    }

    public void AddCoin(int count)
    {
        playerData.coin += count;
    }

    public void AddDNA(int count)
    {
        playerData.recipeSnippet += count;
    }

    //Revive Tokken
    public bool UseReviveTokken(int tokken)
    {
        // Unlike coins and DNA, a shortage returns false with no popup, so the caller handles the
        // feedback.
        if (playerData.reviveToken - tokken >= 0)
        {
            playerData.reviveToken -= tokken;
            return true;
        }

        return false;
    }

    public void AddRevieTokken(int count)
    {
        playerData.reviveToken += count;
    }

    public void SetLanguage()
    {
        // Forces English, replacing the saved or system language that Awake applied.
        LocalizationManager.Instance.SetLanguage(SystemLanguage.English);
    }
    
    public void CreateDefaultBlob()
    {
        GetPlayerData().alreadyAutoGeneratedDefaultBlob = true;
        ProtectedPlayerPrefs.SetBool("autoGeneratedBlob", true);
        BlobStruct bs = new BlobStruct();
        bs.blobRecipe = ConfigDatabase.Instance.mRepices[0];
        bs.state = HolderState.Used;
        bs.energy = 2;
        bs.glassIndex = 0;
        bs.needFeed = false;
        GetPlayerData().OwnBlobs.Add(bs);
        bs.Save();
        Save();
    }
}

/// <summary>
/// Wraps serialized profile bytes for cloud saving, stamped with the local creation time in ticks.
/// </summary>
public class ProfileCloudData : CloudSaveData
{
    /// <summary>
    /// The constructor always uses this id, so every save of this type targets the same cloud slot.
    /// </summary>
    public const string saveId = "GIU_DASH_ProfileData";
    
    public ProfileCloudData (byte[] data)
    {
        this.data = data;
        this.lastModifiedTimestamp = DateTime.Now.Ticks;
        this.description = "Player Profile";
        this.name = "ProfileData";
        this.id = saveId;
    }
}

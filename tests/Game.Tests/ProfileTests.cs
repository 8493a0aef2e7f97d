/*
 * Sets every kind of saved profile data, including player fields, one creature, a recipe's
 * fragment count, the tutorial state and level stars. It then quits the host, which saves, and
 * restarts the game from the same data directory. A text snapshot taken before and after the
 * restart must match. Two derived results are then checked on their own: the stars total, and the
 * creature's link to its recipe object.
 */
using System.Linq;
using System.Reflection;
using Protection;
using UnityEngine.StandIn;
using Xunit;

/// <summary>What Profile and PlayerData save is read back the same after a restart.</summary>
public class ProfileTests
{
    [Fact]
    public void EverythingTheProfileSavesIsReadBackAfterARestart()
    {
        GameWorld.Start();
        Profile profile = Profile.Instance;
        PlayerData data = profile.GetPlayerData();
        data.coin = 1234;
        data.reviveToken = 7;
        data.recipeSnippet = 3;
        data.dailyPurplestar = 9;
        data.maxGreenLiquid = 20;
        data.greenLiquid = 17;
        data.redLiquid = 1;
        data.liquidUpgradePrice = 250;
        data.currentLiquidLevel = 2;
        data.musicEnabled = data.soundEnabled = data.highQuality = data.wantNotification = false;
        data.autoSyncEnabled = data.godMode = data.myLevelsDebug = true;
        data.NickName = "Blobby";
        data.ratedLevels = "abc,3,10*";
        data.numberOfBlobHolders = 4;
        // The creature sits in glass 1 with recipe 2, which is what the check on OwnBlobs[1]
        // expects after the restart.
        new BlobStruct { glassIndex = 1, recipeId = 2, energy = 4, state = HolderState.Used, nextFeedResources = 3 }.Save();
        data.selectedBlobId = 1;
        // Rebuilding the owned list here lets the snapshot before the restart include the creature
        // just saved.
        profile.PopulateOwnedBlobsList();
        ConfigDatabase.Instance.mRepices[3].ActualRecipeFramgnet = 4;
        ConfigDatabase.Instance.mRepices[3].Save();
        profile.tutorialState = TutorailStates.laborCreator;
        ProtectedPlayerPrefs.SetInt("w1_l01_stars", 3);
        ProtectedPlayerPrefs.SetInt("w1_l20_stars", 2);
        ProtectedPlayerPrefs.SetInt("w2_l10_stars", 1);
        profile.CalcualteStartsAllWorld();

        // Quitting schedules the reminders, which move the welcome time and save again.
        Host.ApplicationQuit();
        string saved = Snapshot();
        // Reusing the data directory makes the fresh start load what the quit saved.
        GameWorld.Start(GameWorld.DataDir);

        Assert.Equal(saved, Snapshot());
        // The three star keys set above sum to 6: 3 and 2 in world 1 plus 1 in world 2.
        Assert.Equal(6, Profile.Instance.GetPlayerData().stars);
        // Passes only if loading resolves the creature's recipe id to the same config instance.
        Assert.Same(ConfigDatabase.Instance.mRepices[2], Profile.Instance.GetPlayerData().OwnBlobs[1].blobRecipe);
    }

    /// <summary>Every plain field and property of the player data, the creatures, recipe fragments and the tutorial state.</summary>
    private static string Snapshot()
    {
        PlayerData data = Profile.Instance.GetPlayerData();
        // Only primitive and string fields are read, public and private alike, so creatures and
        // fragments are compared through their own lines.
        var plain = typeof(PlayerData).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => f.FieldType.IsPrimitive || f.FieldType == typeof(string))
            .Select(f => f.Name + "=" + f.GetValue(data));
        var blobs = data.OwnBlobs.Select(b => $"blob{b.glassIndex}={b.recipeId},{b.energy},{b.state},{b.trialBlob},{b.nextFeedResources},{b.nextFeedCount}");
        var fragments = ConfigDatabase.Instance.mRepices.Select(r => r.Name + "=" + r.ActualRecipeFramgnet);
        // One entry per line makes a failed equality show which value differs.
        return string.Join("\n", plain.Concat(blobs).Concat(fragments).Append("tutorial=" + Profile.Instance.tutorialState));
    }
}

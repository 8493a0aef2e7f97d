/*
 * Plays built-in levels in the Game scene as xunit facts, each starting with GameWorld.Start and
 * asserting on shared singletons (GameStateController, LevelManager, Data, ProtectedPlayerPrefs).
 * Play presets the profile and energy, loads a level and waits for the run; Touch, Press and the
 * Host clock then stand in for contacts, taps and time. Item picks level items by type counted
 * from the left, so every index in the facts is a left-to-right position. AwaitResults and Finish
 * wait on the panel manager's current panel ID, and ShopTests reuses Play, Item, AwaitResults and
 * Finish.
 */
using System.Linq;
using System.Reflection;
using ALLETOR.GuiManager;
using Protection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static GameWorld;

/// <summary>A run in the Game scene on the built-in levels, from its start to the results.</summary>
public class PlayTests
{
    private static GameStateController Game
    {
        // Reads Instance on every access rather than caching it, so each read returns whatever
        // controller is current after a restart or a scene load.
        get { return GameStateController.Instance; }
    }

    /// <summary>Starts a level as its level button does, for a player past the tutorial with full energy.</summary>
    internal static CharacterMover Play(string level, int number, int world)
    {
        Profile.Instance.tutorialState = TutorailStates.end;
        // The energy key is built from the selected blob's ID, so it matches the key that
        // AResultsPanelReusedInTheSceneStartsEachResultAfresh later overwrites.
        ProtectedPlayerPrefs.SetInt("energy_" + Data.selectedBlobId, 5);
        // LoadLevel returns whether the load was accepted; a refusal fails here instead of timing
        // out in AwaitRun.
        Assert.True(LevelLoader.LoadLevel(level, number, world));
        return AwaitRun();
    }

    /// <summary>The k-th item of the type from the left.</summary>
    internal static LevelItem Item(ItemType type, int k = 0)
    {
        // Passing true includes inactive items, so a collected and deactivated coin still holds
        // its place: Item(PickupCoin) keeps returning the same coin after it is taken. OrderBy is
        // stable, so items sharing a PosX keep their hierarchy order. ElementAt throws if fewer
        // than k + 1 items of the type exist; for example, Item(Platform, 1) is the second
        // platform from the left.
        return LevelManager.Instance.GetComponentsInChildren<LevelItem>(true).Where(i => i.Type == type).OrderBy(i => i.PosX).ElementAt(k);
    }

    private static void LandOnPlatforms(int count)
    {
        // Lands on the leftmost count platforms in order; a count of 0 lands on none, which yields
        // the no-star case.
        for (int k = 0; k < count; k++)
        {
            Touch(Item(ItemType.Platform, k), true);
        }
    }

    internal static ResultsPanelController AwaitResults()
    {
        // Waits up to 5 seconds of game time for the results panel to become current, failing with
        // "no results" otherwise.
        Assert.True(Host.RunUntil(() => GuiPanelManager.Instance.GetCurrentlyOpenPanelID() == "Results Panel", 5f), "no results");
        // Returns the first active results controller, the one whose panel just opened.
        return Object.FindObjectOfType<ResultsPanelController>();
    }

    /// <summary>Touches the goal and waits for the results and the star bars their open animation fills.</summary>
    internal static ResultsPanelController Finish()
    {
        Touch(LevelManager.Instance.FinalPoint);
        ResultsPanelController results = AwaitResults();
        // Without this wait the callers would count star objects before the animation has turned
        // them on.
        Host.Run(2.4f);
        return results;
    }

    [Fact]
    public void RunBuildsTheLevelAndItsContactsCountOrKill()
    {
        GameWorld.Start();
        CharacterMover mover = Play("w1_l11", 11, 0);

        GIULevelData level = LevelManager.Instance.ActualLevel;
        // Boxing the three fields into object arrays lets one assert compare name, number and
        // world together.
        Assert.Equal(new object[] { "w1_l11", 11, 0 }, new object[] { level.levelName, level.levelNumber, level.worldIndex });
        // Same-type cells are merged: the floor row into one ground, stacked platform cells into one platform.
        LevelItem ground = Item(ItemType.Ground);
        // The merged floor row is one item 52 cells wide and 1 high.
        Assert.Equal(new[] { 52, 1 }, new[] { ground.Width, ground.Height });
        // The second platform from the left is the stacked pair, merged into one item two cells
        // high.
        Assert.Equal(2, Item(ItemType.Platform, 1).Height);
        Assert.Equal(new[] { 5, 5 }, new[] { level.numberOfPlatfroms, level.numberOfCoins });
        // The creature wears the selected blob's recipe sprite, the same object and not a copy.
        Assert.Same(Data.OwnBlobs[Data.selectedBlobId].blobRecipe.character, mover.bodySprite.sprite);

        Touch(Item(ItemType.PickupCoin));
        Touch(Item(ItemType.PickupVial4));
        Touch(Item(ItemType.Platform), true);
        // Each pickup and the landing add one to its own counter: coins 1, vial4 1, platforms 1.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Game.ActualCoin, Game.vial4, Game.ActualPlatforms });
        Assert.False(Item(ItemType.PickupCoin).gameObject.activeSelf);

        Touch(Item(ItemType.Spike), true);
        Assert.Equal(GameState.GameEnded, Game.currentGameState);
        // The death percent is captured before the restart so it can be compared with the saved
        // best.
        int percent = Game.percent;
        Assert.True(percent > 0);

        // A death without a checkpoint starts the run again, storing the best percent.
        Assert.True(Host.RunUntil(() => Character != null && Character != mover, 5f));
        Assert.Equal(percent, ProtectedPlayerPrefs.GetInt("w1_l11_percent", 0));
        // The restarted run begins with its coin count back at zero.
        Assert.Equal(0, Game.ActualCoin);
        // Each respawn is given 1.2 seconds before the next contact, as every fact here does.
        Host.Run(1.2f);
        Touch(Item(ItemType.CircuralSaw), true);
        Assert.Equal(GameState.GameEnded, Game.currentGameState);
        // The saw lies before the spike, so this death reports a lower percent than the first.
        Assert.True(Game.percent < percent);
        Assert.True(Host.RunUntil(() => Character != null && Game.currentGameState == GameState.GameStarted, 5f));
        Host.Run(1.2f);
        // The lower percent does not overwrite the stored one: the key keeps the best.
        Assert.Equal(percent, ProtectedPlayerPrefs.GetInt("w1_l11_percent", 0));

        // Lifting the creature 60 units puts it outside the level; after one step it is destroyed
        // (null by Unity's comparison) and the run ends.
        Character.transform.position += new Vector3(0f, 60f, 0f);
        Host.Step();
        Assert.Null(Character);
        Assert.Equal(GameState.GameEnded, Game.currentGameState);
    }

    [Fact]
    public void TheIntroCanBeSkippedAndATapMakesTheCreatureJump()
    {
        GameWorld.Start();
        Profile.Instance.tutorialState = TutorailStates.end;
        // Loads without Play, waiting only for the scene rather than a run, so the intro panel can
        // still be seen open.
        Assert.True(LevelLoader.LoadLevel("w1_l04", 4, 0));
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Game", 20f), "no Game scene");
        // One step after the scene switch lets the intro panel open.
        Host.Step();
        Assert.Equal("Intro Panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
        Press(Object.FindObjectOfType<IntroAnimationPanel>(), "SkipButton");
        Assert.Equal("Ingame Panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());

        Host.Run(1.2f);
        Touch(Item(ItemType.Platform), true);
        // A landing alone does not set jumped; only the tap below does.
        Assert.False(Character.jumped);
        // Holds a touch at the screen centre; one step later the creature has jumped with upward
        // velocity.
        Host.SetTouch(new Vector2(Screen.width / 2f, Screen.height / 2f), true);
        Host.Step();
        Assert.True(Character.jumped);
        Assert.True(Character.GetComponent<Rigidbody2D>().velocity.y > 0f);
    }

    [Fact]
    public void CheckpointContinueCostsRisingCoinsOrATokenAndRespawnsThere()
    {
        GameWorld.Start();
        // The continue price is derived from restarts: with 1 the first price is 20 and the next
        // is 21.
        GameStateController.restarts = 1;
        Data.coin = 30;
        Play("w1_l04", 4, 0);
        Touch(Item(ItemType.PickupCoin));
        Touch(Item(ItemType.Platform), true);
        // The cast holds because the checkpoint item is a CheckPoint, whose spawnPoint is checked
        // after the continue.
        CheckPoint checkpoint = (CheckPoint)Item(ItemType.Checkpoint);
        Touch(checkpoint);
        Touch(Item(ItemType.PickupCoin, 1));
        Touch(Item(ItemType.Platform, 1), true);
        Touch(Item(ItemType.Spike), true);

        ResultsPanelController results = AwaitResults();
        Assert.True(results.continuePanel.activeSelf);
        Assert.Equal("20", results.checkpointCostText.text);
        Press(results, "ContinueCoins");
        // 30 coins less the price of 20 leaves 10. The run keeps the coin and platform taken
        // before the checkpoint (1, 1), while those taken after it are dropped.
        Assert.Equal(new[] { 10, 1, 1 }, new[] { Data.coin, Game.ActualCoin, Game.ActualPlatforms });
        Assert.Equal("Ingame Panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
        Host.Run(1.2f);
        Assert.Equal(checkpoint.spawnPoint.position, Character.transform.position);

        // A token is granted so the second continue can be paid with it once the coins fall short.
        Data.reviveToken = 1;
        Touch(Item(ItemType.Spike), true);
        results = AwaitResults();
        // The price has risen to 21, more than the 10 coins left, so the coin button opens the
        // shop over the results panel.
        Assert.Equal("21", results.checkpointCostText.text);
        Press(results, "ContinueCoins");
        Assert.Equal("Results Panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
        Assert.Equal("Shop Popup", GuiPanelManager.Instance.GetTopPopup());
        Press(ShopPopupPanel.Instance, "CloseButton");
        Assert.Null(GuiPanelManager.Instance.GetTopPopup());
        // Closing the shop returns to the still open continue panel.
        Assert.True(results.continuePanel.activeSelf);
        Press(results, "ContinueRevive");
        // The revive spends the one token and leaves the 10 coins untouched.
        Assert.Equal(new[] { 0, 10 }, new[] { Data.reviveToken, Data.coin });
        Assert.Equal("Ingame Panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
    }

    [Fact]
    public void GoalSucksTheCreatureInAndTheWinKeepsStarsAndRewards()
    {
        GameWorld.Start();
        int coins = Data.coin;
        float blue = Data.blueLiquid;
        CharacterMover mover = Play("w1_l04", 4, 0);
        Touch(Item(ItemType.PickupCoin));
        Touch(Item(ItemType.PickupVial1));
        // Landing on every platform is what earns three stars.
        LandOnPlatforms(LevelManager.Instance.ActualLevel.numberOfPlatfroms);
        Touch(LevelManager.Instance.FinalPoint);

        // Touching the goal stops the body's physics and switches on the tube camera before the
        // results open.
        Assert.False(mover.GetComponent<Rigidbody2D>().simulated);
        Assert.True(TubeSuckCamera.Instance.tubeSuckCamera.gameObject.activeSelf);
        ResultsPanelController results = Finish();
        Assert.True(results.winPanel.activeSelf);
        Assert.Equal(3, results.Stars.Count(s => s.activeSelf));
        Assert.Equal(3, ProtectedPlayerPrefs.GetInt("w1_l04_stars", 0));
        Assert.Equal(100, ProtectedPlayerPrefs.GetInt("w1_l04_percent", 0));
        // Each pickup collected adds one to the player's stock: the coin to coins and vial1 to
        // blue liquid.
        Assert.Equal(coins + 1, Data.coin);
        Assert.Equal(blue + 1, Data.blueLiquid);
        Assert.Equal(3, Data.stars);
    }

    /// <summary>
    /// w2_l10 has 6 platforms (two of them two cells high): all give 3 stars, more than
    /// ceil(5 * 0.75) = 4 give 2, fewer 1, none 0; the best stays saved. It is its world's last
    /// level: no Next.
    /// </summary>
    [Fact]
    public void StarsFollowThePlatformCountAndTheLastLevelHasNoNext()
    {
        GameWorld.Start();
        Play("w2_l10", 10, 1);
        int all = LevelManager.Instance.ActualLevel.numberOfPlatfroms;
        // Each pair is (platforms landed, stars expected): all - 1 gives 2, all - 2 gives 1, and 0
        // gives 0.
        foreach (int[] landedStars in new[] { new[] { all - 1, 2 }, new[] { all - 2, 1 }, new[] { 0, 0 } })
        {
            LandOnPlatforms(landedStars[0]);
            ResultsPanelController results = Finish();
            Assert.Equal(landedStars[1], results.Stars.Count(s => s.activeSelf));
            // The first pass saves 2 stars and later passes score less, so the stored value stays
            // 2.
            Assert.Equal(2, ProtectedPlayerPrefs.GetInt("w2_l10_stars", 0));
            Assert.False(results.nextButton.gameObject.activeSelf);
            Press(results, "Restart");
            // Restart starts a fresh run, so the next pass lands from the first platform again.
            AwaitRun();
        }
    }

    [Fact]
    public void PauseStopsTimeResumeRestoresRestartIsCleanAndMapOpensTheLevelSelector()
    {
        GameWorld.Start();
        CharacterMover mover = Play("w1_l04", 4, 0);
        Touch(Item(ItemType.PickupCoin));
        Touch(Item(ItemType.Platform), true);
        IngamePanelController ingame = Object.FindObjectOfType<IngamePanelController>();

        ingame.pauseButton.GetComponent<Button>().onClick.Invoke();
        // One step lets the pause panel open after the click.
        Host.Step();
        PausePanelController pause = Object.FindObjectOfType<PausePanelController>();
        Assert.Equal("Pause Panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
        Assert.Equal(0f, Time.timeScale);
        Press(pause, "Resume");
        Assert.Equal("Ingame Panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
        Assert.Equal(1f, Time.timeScale);

        // Leaving the app pauses the same way.
        Host.ApplicationPause(true);
        Host.Step();
        Assert.Equal("Pause Panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
        Press(pause, "Restart");
        // Restart replaces the creature, returns it to the first spawn, zeroes the counters,
        // reactivates the coin and restores time scale 1.
        Assert.NotSame(mover, Character);
        Assert.Equal(CharacterHandler.Instance.firstSpawnPosition, Character.transform.position);
        Assert.Equal(new[] { 0, 0 }, new[] { Game.ActualCoin, Game.ActualPlatforms });
        Assert.True(Item(ItemType.PickupCoin).gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        ingame.pauseButton.GetComponent<Button>().onClick.Invoke();
        Host.Step();
        Press(pause, "Map");
        // Map switches to the main menu scene with the level selector open, and time runs again.
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.MainMenu
            && GuiPanelManager.Instance.GetCurrentlyOpenPanelID() == "LevelSelectorPanel", 20f));
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// A checkpoint's column stops at level items only; its cell rectangle is the cell's own; after
    /// one is disabled and enabled again (as an editor rebuild does) each is still looked up by its
    /// own ID; and a run going left (a mirrored run) is no stall, there and after the continue.
    /// </summary>
    [Fact]
    public void CheckpointsKeepTheirColumnCellsAndIdsAndALeftwardRunLives()
    {
        GameWorld.Start();
        // The token pays for the ContinueRevive after the spike.
        Data.reviveToken = 1;
        Play("w1_l04", 4, 0);
        CheckPoint first = (CheckPoint)Item(ItemType.Checkpoint);
        float height = first.VisualSize.y;
        // A plain collider, not a level item, is placed 3 units above; recomputing the visual must
        // not shorten the column because of it.
        new GameObject("roof").AddComponent<BoxCollider2D>().transform.position = first.transform.position + new Vector3(0f, 3f);
        first.OnAtlasChanged();
        Assert.Equal(height, first.VisualSize.y);
        // The checkpoint overlaps only its own cell, not the cell to its left.
        Assert.True(first.IsVisualOverlap(first.PosX, first.PosY, 1, 1));
        Assert.False(first.IsVisualOverlap(first.PosX - 1, first.PosY, 1, 1));

        CheckPoint second = Object.Instantiate(first, first.transform.parent);
        // The copy sits four grid cells to the right of the original.
        second.transform.position += new Vector3(4 * LevelManager.GRID_SIZE, 0f);
        first.gameObject.SetActive(false);
        // Disabling and re-enabling the original mimics an editor rebuild.
        first.gameObject.SetActive(true);
        Character.InverseRunningDirection();
        // Half a second of leftward running must not end the run as a stall.
        Host.Run(0.5f);
        Assert.Equal(GameState.GameStarted, Game.currentGameState);
        Touch(second);
        Touch(Item(ItemType.Spike), true);
        Press(AwaitResults(), "ContinueRevive");
        Host.Run(1.2f);
        // The respawn is at the second checkpoint's spawn point, so the respawn found the
        // checkpoint touched last and not the re-enabled original.
        Assert.Equal(second.spawnPoint.position, Character.transform.position);
        // The leftward direction survives the continue, and the run is back in progress.
        Assert.Equal(new[] { -1, (int)GameState.GameStarted }, new[] { Character.runningDirection, (int)Game.currentGameState });
    }

    /// <summary>
    /// A gravity pickup whose strip carries a position-only effect: the strip still sizes its other
    /// effect, and the blink its notifier starts ends at the strip.
    /// </summary>
    [Fact]
    public void AGravityPickupsBlinkEndsAtItsStripWhichTakesAPositionOnlyEffect()
    {
        GameWorld.Start();
        Play("w1_l04", 4, 0);
        // Editing the prefab itself means the instance made below carries the two effects.
        LevelItem prefab = LevelManager.Instance.GetLevelItemPrefab(ItemType.PickupAntiGravity);
        GamePlayModifierPickUpChild strip = prefab.GetComponentInChildren<GamePlayModifierPickUpChild>(true);
        GameObject frame = Build.Object("frame", strip.transform);
        GamePrefabs.SpriteArt(frame, new Vector2(1f, 1f));
        Build.Set(strip, "visualEffects", new[]
        {
            new GamePlayModifierPickUpChild.VisualEffect { transform = Build.Object("glow", strip.transform).transform, justPosition = true },
            new GamePlayModifierPickUpChild.VisualEffect { transform = frame.transform },
        });
        GamePlayModifierPickUp pickup = (GamePlayModifierPickUp)Object.Instantiate(prefab, LevelManager.Instance.transform);
        pickup.Init(LevelManager.Instance.Atlas, 10, 3);
        Touch(pickup);
        strip = pickup.GetComponentInChildren<GamePlayModifierPickUpChild>();
        // The frame keeps a width of 1 even though the position-only glow comes first in the
        // array.
        Assert.Equal(1f, strip.GetComponentsInChildren<SpriteRenderer>().Single(r => r.name == "frame").size.x);

        pickup.Notify();
        // Two notifications start overlapping blinks, and the check below covers both ending.
        pickup.Notify();
        Host.Run(0.6f);
        Touch(strip);
        Host.Run(0.3f);
        // Sixty frames at brightness 0 show that no blink carries on after the strip is touched.
        for (int frames = 0; frames < 60; frames++)
        {
            Host.Step();
            Assert.Equal(0f, Shader.GetGlobalFloat("_CharacterBrightness"));
        }
    }

    /// <summary>
    /// Pieces of other levels: a spring counts the creature and throws it to its target once enough
    /// stand on it (SpringAway is called by name; no code calls it); a blob eater hung upside down
    /// grows along its own up; a column spawner turns once for a mirror however often it was enabled.
    /// </summary>
    [Fact]
    public void ASpringThrowsOnceEnoughStandABlobEaterGrowsItsOwnWayAndColumnsTurnOnce()
    {
        GameWorld.Start();
        Play("w1_l04", 4, 0);
        // Created inactive and activated only after its fields and collider are set, so the spring
        // starts already wired.
        GameObject go = Build.Object("spring", null, false);
        go.transform.position = Character.transform.position + new Vector3(6f, 3f);
        Spring spring = GamePrefabs.Wire<Spring>(go, "requiredNumberToJump", 1);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.SetActive(true);
        Touch(spring);
        // The counter shows one creature standing out of the one required.
        Assert.Equal("1/1", spring.numberText.text);
        // SpringAway is private, so it is found and invoked through reflection.
        typeof(Spring).GetMethod("SpringAway", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(spring, null);
        Host.Run(2f);
        // After 2 seconds the creature is within 1 unit of the spring's target.
        Assert.True(Vector2.Distance(Character.transform.position, spring.target.transform.position) <= 1f);

        SpikeBlobEater eater = (SpikeBlobEater)Object.Instantiate(LevelManager.Instance.GetLevelItemPrefab(ItemType.SpikeBlobEater), LevelManager.Instance.transform);
        // Turned 180 degrees, the eater's own up points down in world space.
        eater.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
        Transform plant = eater.GetComponentsInChildren<Transform>(true).Single(t => t.name == "plant");
        Vector3 start = plant.localPosition;
        Host.Contact(Character.GetComponent<CircleCollider2D>(), eater.GetComponentsInChildren<BoxCollider2D>().Single(c => c.isTrigger && c.gameObject == eater.gameObject));
        Host.Run(3f);
        // The plant grows by one unit along its local up, not the world's.
        Assert.Equal(start + Vector3.up, plant.localPosition);

        GameObject back = Build.Object("columns", null, false);
        ColumnSpawner columns = GamePrefabs.Wire<ColumnSpawner>(back);
        back.SetActive(true);
        back.SetActive(false);
        // Enabled twice over, yet one mirror pickup below leaves the direction at -1, not flipped
        // back.
        back.SetActive(true);
        Game.OnMirrorPickUp();
        Assert.Equal(-1, columns.direction);
    }

    /// <summary>
    /// No button restarts a won level in place, so the failure's restart is called: the same
    /// panel's next win shows only its own stars, and Next resets the continue price.
    /// </summary>
    [Fact]
    public void AResultsPanelReusedInTheSceneStartsEachResultAfresh()
    {
        GameWorld.Start();
        Data.coin = 30;
        Play("w1_l04", 4, 0);
        LandOnPlatforms(LevelManager.Instance.ActualLevel.numberOfPlatfroms);
        ResultsPanelController results = Finish();
        Assert.Equal(3, results.Stars.Count(s => s.activeSelf));
        // With energy at 0, Next opens the energy popup instead of leaving the level.
        ProtectedPlayerPrefs.SetInt("energy_" + Data.selectedBlobId, 0);
        Press(results, "Next");
        Press(Object.FindObjectOfType<EnergyPopupController>(), "CloseButton");
        // No button restarts a won level, so the failure's restart handler is called directly on
        // the same panel.
        results.ButtonRestart();
        Host.Run(1.2f);

        // A continue after the checkpoint, then a one-star win.
        Touch(Item(ItemType.Checkpoint));
        Touch(Item(ItemType.Spike), true);
        Press(AwaitResults(), "ContinueCoins");
        Host.Run(1.2f);
        Touch(Item(ItemType.Platform), true);
        results = Finish();
        // Only the one landed platform counts, so this win shows one star, none left over from the
        // earlier three-star result.
        Assert.Equal(1, results.Stars.Count(s => s.activeSelf));
        Assert.Equal(2, GameStateController.restarts);
        ProtectedPlayerPrefs.SetInt("energy_" + Data.selectedBlobId, 5);
        Press(results, "Next");
        // Next brings restarts from 2 back to 1, resetting the continue price.
        Assert.Equal(1, GameStateController.restarts);
        AwaitRun();
    }

    /// <summary>
    /// Each death splashes the surfaces around it, a moving one (platform 1 here) apart; past three
    /// splashes the oldest is reused, and it too lands where the creature died.
    /// </summary>
    [Fact]
    public void EachDeathSplashesWhereItHappensAlsoWithReusedSplashes()
    {
        GameWorld.Start();
        Play("w1_l11", 11, 0);
        // The tag makes the second platform from the left count as moving.
        Item(ItemType.Platform, 1).tag = "MovingCollider";
        // The moving platform comes third, once two splashes exist, and the fourth death reuses
        // the oldest of three.
        foreach (int platform in new[] { 0, 2, 1, 3 })
        {
            Touch(Item(ItemType.Platform, platform), true);
            // The death position is taken after the landing and before the spike.
            float x = Character.transform.position.x;
            Touch(Item(ItemType.Spike));
            Host.Run(0.5f);
            // Splashes within half a unit of the death point: two when the moving platform is
            // involved, one otherwise.
            Assert.Equal(platform == 1 ? 2 : 1, Object.FindObjectsOfType<SplatterObject>().Count(s => Mathf.Abs(s.transform.position.x - x) < 0.5f));
            Assert.True(Host.RunUntil(() => Character != null && Game.currentGameState == GameState.GameStarted, 5f));
            Host.Run(1.2f);
        }
    }
}

/*
 * Starts loading a level by putting two message tables into the Messenger and switching to
 * loadingScene with a transition. The scene table names Game as the next scene, and the Level
 * table carries the level name, editor flag and other details for code in that scene. The overload
 * that takes a level number first spends one energy point of the selected blob, stored in
 * ProtectedPlayerPrefs, and refuses the load when none is left.
 */
using System.Collections;
using Protection;
using ALLETOR.Messenger;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
    /// <summary>
    /// Loads without any energy check, passing the author and source panel along with the level
    /// name.
    /// </summary>
    public static void LoadLevel(string level, string fromPanel, string author, bool editorMode = false)
    {
        Hashtable sceneMessage = new Hashtable();
        Hashtable levelMessage = new Hashtable();

        sceneMessage.Add("LevelToLoad", "Game");
        levelMessage.Add("ActualLevel", level);
        levelMessage.Add("EditorMode", editorMode);
        levelMessage.Add("Author", author);
        levelMessage.Add("FromPanel", fromPanel);

        // LoadingScene reads the LevelToLoad entry to choose the scene.
        Messenger.Instance.SendMessageToNextScene(sceneMessage);
        Messenger.Instance.SendDefaultMessage("Level", levelMessage);
        TransitionEffectHandler.LoadSceneWithTransition("loadingScene");
    }

    public static bool LoadLevel(string level, int levelNumber, int worldIndex, bool withTransitionEffect = true)
    {
        // Energy is kept per selected blob and reads as 5 when no value has been stored yet.
        int energy = ProtectedPlayerPrefs.GetInt("energy_" + Profile.Instance.GetPlayerData().selectedBlobId, 5);
        Recipe currentRecipe = Profile.Instance.GetPlayerData().OwnBlobs[Profile.Instance.GetPlayerData().selectedBlobId].blobRecipe;

        if (energy >= 1)
        {
            // The refill timer restarts only when energy was full (equal to the recipe's Energy)
            // or the tutorial is not finished (no timer runs until then), so a running timer is
            // otherwise kept.
            if (currentRecipe.Energy == energy || Profile.Instance.tutorialState != TutorailStates.end)
            {
                // The next refill time is now plus nextEnergyTime minutes, stored as ticks.
                System.DateTime newNextEnergyTime = new System.DateTime(System.DateTime.Now.Ticks + new System.TimeSpan(0, ConfigDatabase.Instance.nextEnergyTime, 0).Ticks);
                ProtectedPlayerPrefs.SetLong("NextEnergy_" + Profile.Instance.GetPlayerData().selectedBlobId, newNextEnergyTime.Ticks);
            }
            // Example: with 5 stored and a recipe Energy of 5, the timer restarts and 4 is saved.
            energy--;
            ProtectedPlayerPrefs.SetInt("energy_" + Profile.Instance.GetPlayerData().selectedBlobId, energy);
            Profile.Instance.Save(false);

            Hashtable sceneMessage = new Hashtable();
            Hashtable levelMessage = new Hashtable();

            sceneMessage.Add("LevelToLoad", "Game");
            levelMessage.Add("ActualLevel", level);
            levelMessage.Add("LevelNumber", levelNumber);
            levelMessage.Add("WorldIndex", worldIndex);
            levelMessage.Add("Author", levelNumber);
            levelMessage.Add("EditorMode", false);

            Messenger.Instance.SendMessageToNextScene(sceneMessage);
            Messenger.Instance.SendDefaultMessage("Level", levelMessage);
            TransitionEffectHandler.LoadSceneWithTransition("loadingScene");
            SoundManager.Instance.DestroyLoop("BackgroundMusic");

            return true;
        }
        else
        {
            // With no energy, no message is sent and the scene stays as it is.
            return false;
        }
        
    }
}

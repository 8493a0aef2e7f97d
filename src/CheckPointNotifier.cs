/*
 * Holds a checkpoint data object that Initialize hands in, and exposes it read-only through
 * CpData.
 */
using Soomla;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckPointNotifier : MonoBehaviour
{
    private CheckPointData cpData;
    private bool initialized = false;
    public CheckPointData CpData { 
        get {
            return cpData;
        } 
    }

    public void Initialize(CheckPointData checkPointData)
    {
        initialized = true;
        cpData = checkPointData;
        // Keeps this object alive across scene loads, so the stored checkpoint data survives a
        // level change.
        DontDestroyOnLoad(gameObject);
    }
    
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void OnLevelLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
    }
}

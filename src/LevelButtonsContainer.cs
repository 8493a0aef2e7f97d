/*
 * Keeps one scene-wide instance holding three button sprites and a scroller reference. A second
 * copy destroys its own GameObject in Awake. OnDestroy clears the static reference only when it
 * points to this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButtonsContainer : MonoBehaviour
{
    public Sprite baseSprite;
    public Sprite selectedSprite;
    public Sprite completedSprite;

    public ScrollToCenter scroller;
    private static LevelButtonsContainer instance;
    public static LevelButtonsContainer Instance { get { return instance; } }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}

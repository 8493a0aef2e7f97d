/*
 * Grid-placed collectible that hides itself on any trigger contact, increments the game state's
 * blueprint counter, and plays the big pickup sound when a clip is assigned. ResetItem puts it
 * back at the position recorded in Start and shows it again.
 */
using Galrelio;
using UnityEngine;
using UnityEngine.EventSystems;

public class Blueprint : LevelItem
{
    private Vector3 startPos;
    void Start()
    {
        startPos = transform.position;
    }
    
    public override ItemType Type => ItemType.Blueprint;
    
    public override void SetPosition(int x, int y)
    {
        base.SetPosition(x, y);
        // Centres the item in its grid cell, so x = 3 places it at 3 * GRID_SIZE + GRID_HALF_SIZE
        // rather than on the cell's corner.
        transform.position = new Vector3(x * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, y * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, 0f);
    }
    
    void OnTriggerEnter2D(Collider2D collision)
    {
        gameObject.SetActive(false);
        GameStateController.Instance.blueprint++;
        if (AudioConfigDatabase.Instance.bigCandyPickUpSound.audioClip != null)
        {
            SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.bigCandyPickUpSound);
        }
    }

    public void ResetItem()
    {
        transform.position = startPos;
        gameObject.SetActive(true);
    }
    
}

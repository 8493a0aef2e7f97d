/*
 * Collectible that reacts to any trigger contact. It hides itself, increments the recipe snippet
 * count, flies its sprite to the DNA counter through FlyUp and plays the big pickup sound.
 * ResetItem restores the position recorded in Start.
 */
using UnityEngine;

public class RecipeSnippet : LevelItem
{
    private Vector3 startPos;

    [SerializeField] private SpriteRenderer render;
    
    void Start()
    {
        startPos = transform.position;
    }

    public override ItemType Type => ItemType.RecipeSnippet;

    public override void SetPosition(int x, int y)
    {
        base.SetPosition(x, y);
        transform.position = new Vector3(x * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, y * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, 0f);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        gameObject.SetActive(false);
        GameStateController.Instance.recipeSnippets++;
        // The flying icon uses the renderer's current sprite, and FlyUp draws DNA icons 30%
        // larger.
        FlyUp.Instance.UseFlyUpObject(render.sprite, Camera.main.WorldToScreenPoint(CharacterHandler.Instance.ActualCharacter.transform.position) / FlyUp.Instance.canvas.scaleFactor, FlyUpTypes.DNA);
        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.bigCandyPickUpSound);
    }

    public void ResetItem()
    {
        transform.position = startPos;
        gameObject.SetActive(true);
    }
}

/*
 * Grid-placed coin that reacts to any trigger contact. It hides itself, increments the game
 * state's coin count, plays a sound, sends its sprite flying to the coin counter through FlyUp and
 * plays an optional particle burst. ResetItem brings it back to the position recorded in Init.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer), typeof(CircleCollider2D))]
public class Coin : LevelItem
{
    private SpriteRenderer renderer;
    [SerializeField] private Sprite sprite;
    [SerializeField] private ParticleSystem collPS;
    private Vector3 startPos;

    public override ItemType Type => ItemType.PickupCoin;

    public override void SetPosition(int x, int y)
    {
        base.SetPosition(x, y);
        transform.position = new Vector3(x * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, y * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, 0f);
    }

    public override void Init(DashAtlas atlas, int x, int y, int w = 1, int h = 1)
    {
        base.Init(atlas, x, y, w, h);
        // Recorded after base Init, so the stored position is whatever the base placement left on
        // the transform.
        startPos = transform.position;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        gameObject.SetActive(false);
        GameStateController.Instance.ActualCoin++;
        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.smallCandyPickUpSound);
        // Dividing the character's screen position by the canvas scale factor turns pixels into
        // the canvas units that FlyUp writes into anchoredPosition.
        FlyUp.Instance.UseFlyUpObject(sprite, Camera.main.WorldToScreenPoint(CharacterHandler.Instance.ActualCharacter.transform.position) / FlyUp.Instance.canvas.scaleFactor, FlyUpTypes.Coin);

        if (collPS != null)
        {
            // Detaching the particle system from the coin lets it play even though the coin was
            // just deactivated.
            collPS.transform.SetParent(null);
            collPS.Play(true);
        }
        
    }
    
    public void ResetItem()
    {
        transform.position = startPos;
        gameObject.SetActive(true);
    }
}

/*
 * A collectible vial placed on the level grid. Its id picks the item type, the counter raised on
 * pickup and the fly-up icon. Init records the placed position, a trigger hides it and plays
 * effects, and ResetItem puts it back.
 */
using UnityEngine;

// Vial item in the level
public class Vial : LevelItem {
    /// <summary>
    /// Expected to be 0 to 4; Type throws for anything else.
    /// </summary>
    [SerializeField]
    private int id = 0;
    [SerializeField]
    private SpriteRenderer render = null;
    [SerializeField]
    private ParticleSystem collPS = null;
    /// <summary>
    /// A copy of collPS that is created once and moved to the vial on each pickup.
    /// </summary>
    private ParticleSystem ps = null;
    /// <summary>
    /// Captured after Init places the vial, so ResetItem can return it there.
    /// </summary>
    private Vector3 startPos;

    private void Start() {
        ps = Instantiate(collPS);
    }

    public override void Init(DashAtlas atlas, int x, int y, int w = 1, int h = 1) {
        base.Init(atlas, x, y, w, h);
        startPos = transform.position;
    }

    /// <summary>
    /// Maps id 0 to 4 onto PickupVial0 to PickupVial4.
    /// </summary>
    public override ItemType Type {
        get {
            switch (id) {
                case 0:
                    return ItemType.PickupVial0;
                case 1:
                    return ItemType.PickupVial1;
                case 2:
                    return ItemType.PickupVial2;
                case 3:
                    return ItemType.PickupVial3;
                case 4:
                    return ItemType.PickupVial4;
                default:
                    throw new System.ArgumentOutOfRangeException("id");

            }
        }
    }

    public override void SetPosition(int x, int y) {
        base.SetPosition(x, y);
        // Centres the vial in its cell: x = 3 gives 3 * GRID_SIZE + GRID_HALF_SIZE.
        transform.position = new Vector3(x * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, y * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, 0);
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        // Hidden until ResetItem reactivates it.
        gameObject.SetActive(false);
        // Id 2 has no case here, so it gets only the sound and particles.
        switch (id) {
            case 0:
                GameStateController.Instance.vial1++;
                // The fly-up starts at the character's screen position divided by the canvas scale
                // factor, turning pixels into canvas units.
                FlyUp.Instance.UseFlyUpObject(render.sprite, Camera.main.WorldToScreenPoint(CharacterHandler.Instance.ActualCharacter.transform.position) / FlyUp.Instance.canvas.scaleFactor, FlyUpTypes.Vial1);
                break;
            case 1:
                GameStateController.Instance.vial2++;
                FlyUp.Instance.UseFlyUpObject(render.sprite, Camera.main.WorldToScreenPoint(CharacterHandler.Instance.ActualCharacter.transform.position) / FlyUp.Instance.canvas.scaleFactor, FlyUpTypes.Vial2);
                break;
            case 3:
                GameStateController.Instance.vial3++;
                FlyUp.Instance.UseFlyUpObject(render.sprite, Camera.main.WorldToScreenPoint(CharacterHandler.Instance.ActualCharacter.transform.position) / FlyUp.Instance.canvas.scaleFactor, FlyUpTypes.Vial3);
                break;
            case 4:
                GameStateController.Instance.vial4++;
                FlyUp.Instance.UseFlyUpObject(render.sprite, Camera.main.WorldToScreenPoint(CharacterHandler.Instance.ActualCharacter.transform.position) / FlyUp.Instance.canvas.scaleFactor, FlyUpTypes.Vial4);
                break;
            default:
                break;
        }

        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.bigCandyPickUpSound);

        // The particle copy exists only after Start or ResetItem has made it.
        if (ps != null) {
            ps.transform.position = transform.position;
            ps.Play();
        }
    }

    public void ResetItem() {
        if (ps) {
            // Simulating zero time with restart returns the effect to its start, clearing any
            // burst still playing.
            ps.Simulate(0, true, true);
        } else {
            // Made here when Start has not yet run.
            ps = Instantiate(collPS);
        }

        transform.position = startPos;
        gameObject.SetActive(true);
    }
}

/*
 * Supplies the rendering and collision parts of a ground spike that is resized by whole grid
 * cells. Awake records the prefab's original sprite and collider sizes, and SetWidth always scales
 * from those recorded sizes, so repeated calls do not build on each other.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer), typeof(BoxCollider2D))]
public class GroundSpikeItem : MonoBehaviour
{
    private SpriteRenderer renderer;
    private BoxCollider2D collider;

    private Vector2 spriteSize;
    private Vector2 colliderSize;
    private float leftover;

    private void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        collider = GetComponent<BoxCollider2D>();

        spriteSize = renderer.size;
        colliderSize = collider.size;
        // This is the sprite width beyond whole grid cells, and it is added back on every resize.
        leftover = spriteSize.x % LevelManager.GRID_SIZE;
    }

    public void SetWidth(int width)
    {
        renderer.size = new Vector2(LevelManager.GRID_SIZE * width + leftover, spriteSize.y);
        // The collider starts from its original width and adds one grid cell for each unit of
        // width beyond one.
        collider.size = new Vector2(colliderSize.x + (width - 1) * LevelManager.GRID_SIZE, colliderSize.y);
    }
}

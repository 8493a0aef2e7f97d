/*
 * Sizes and places a selection marker sprite over its LevelItem once, in Awake. Checkpoints and
 * child items supply their own visual size and position. Any other item is covered over Width by
 * Height cells starting at PosX, PosY, in grid units. With no LevelItem found, the sprite is left
 * unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ItemSelector : MonoBehaviour
{
    private LevelItem item;
    private SpriteRenderer renderer;

    private void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        // The search includes this object itself as well as its ancestors.
        item = GetComponentInParent<LevelItem>();

        UpdateOnce();
    }

    private void UpdateOnce()
    {
        if (item)
        {
            if (item.Type == ItemType.Checkpoint)
            {
                renderer.size = ((CheckPoint)item).VisualSize;
                transform.position = ((CheckPoint)item).VisualPosition;
            }
            else if (item.Type == ItemType.ChildItem)
            {
                renderer.size = ((LevelItemChild) item).VisualSize;
                transform.position = ((LevelItemChild)item).VisualPosition;
            }
            else
            {
                renderer.size = new Vector2(item.Width * LevelManager.GRID_SIZE, item.Height * LevelManager.GRID_SIZE);
                // With GRID_SIZE g, an item at (3, 2) puts the marker at (3g, 2g). Assigning a
                // Vector2 sets z to 0.
                transform.position = new Vector2(item.PosX * LevelManager.GRID_SIZE, item.PosY * LevelManager.GRID_SIZE);
            }
        }
    }
}

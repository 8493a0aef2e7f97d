/*
 * Records a selected level item together with its grid coordinates and the atlas link read at
 * those coordinates, and attaches a marker to the item. The constructor detaches the item's child
 * while keeping its world position. Apply writes the item's rectangle and the saved link into the
 * atlas at the item's current PosX and PosY, then reattaches the child and refreshes all items
 * from the atlas.
 */
using UnityEngine;

public class ItemSelection
{
    public readonly int x;
    public readonly int y;

    public readonly LevelItem item;
    public readonly AtlasPosition position;
    public GameObject selector;

    public ItemSelection(int x, int y, LevelItem item, ItemSelector selector)
    {
        this.x = x;
        this.y = y;
        this.item = item;

        if (item.Child)
        {
            item.Child.transform.SetParent(null, true);
        }


        // The link is read now so that Apply can store it at the item's position when Apply runs.
        position = LevelManager.Instance.Atlas.GetLinkedAtlasPosition(x, y);

        this.selector = Object.Instantiate(selector, item.transform).gameObject;
        Vector3 parentScale = item.transform.lossyScale;
        Vector3 originalScale = this.selector.transform.localScale;
        // Dividing by the parent's lossy scale keeps the marker at its prefab scale in the world,
        // whatever scale the item has.
        this.selector.transform.localScale = new Vector3(originalScale.x / parentScale.x, originalScale.y / parentScale.y, originalScale.z / parentScale.z);
    }

    public void Apply(LevelManager levelManager)
    {
        // Child items skip the whole step, including the atlas write and the reattachment of the
        // child.
        if (item.Type != ItemType.ChildItem)
        {
            DashAtlas atlas = levelManager.Atlas;

            atlas.FillAtlasRect(item.PosX, item.PosY, item.Width, item.Height, item.Type);
            if (position != null)
            {
                atlas.SetLinkedAtlasPosition(item.PosX, item.PosY, position);
            }

            UpdateParent(item);

            levelManager.UpdateItemsFromAtlas();
        }
    }

    private void UpdateParent(LevelItem item)
    {
        if (item.Child)
        {
            item.Child.transform.SetParent(item.transform, true);
        }
    }
}

/*
 * A saw hazard that kills the player on trigger contact and sits centred in its grid cell, shifted
 * half a cell toward a platform directly above or below. Init runs full base initialisation only
 * when IsNeedInitialise allows it; otherwise it only calls SetPosition.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class CircularSaw : LevelItem
{
    [SerializeField] bool evenWithHelmet;
    [SerializeField] bool big;

    public override ItemType Type
    {
        get
        {
            if (big)
                return ItemType.CircuralSawBig;
            else
                return ItemType.CircuralSaw;
        }
    }

    public override void Init(DashAtlas atlas, int x, int y, int w = 1, int h = 1)
    {
        if (IsNeedInitialise(atlas, x, y, w, h))
            base.Init(atlas, x, y, w, h);
        else
            SetPosition(x, y);
    }

    public override void SetPosition(int x, int y)
    {
        base.SetPosition(x, y);

        NeigboursType n = dashAtlas.GetAtlasNeighbors(x, y);
        float yOffset = 0;
        // The range test relies on ItemType ordering from Platform to PlatformInverse; platforms
        // both above and below cancel to zero offset.
        if (n.top >= ItemType.Platform && n.top <= ItemType.PlatformInverse)
            yOffset += LevelManager.GRID_HALF_SIZE;

        if (n.bottom >= ItemType.Platform && n.bottom <= ItemType.PlatformInverse)
            yOffset -= LevelManager.GRID_HALF_SIZE;
            
        transform.position = new Vector3(x * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, y * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE + yOffset, 0);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
            other.GetComponent<CharacterMover>().Die(true, evenWithHelmet, true);
    }
}

/*
 * Builds the decorative top strip of a ground platform from prefab pieces, one piece per grid cell
 * of the platform's Width. Generate first destroys the pieces left by the previous call and then
 * picks a layout. Width 1 gets one center piece, width 2 gets a start piece and an end piece, and
 * anything wider gets a start piece, random center pieces and an end piece. All pieces are
 * parented to holder and centered on it. Each piece is flipped vertically when align is Down, and
 * Init only runs Generate.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroundTopElem : MonoBehaviour
{
    [SerializeField] private Align align;
    [SerializeField] private GameObject[] startElems;
    [SerializeField] private GameObject[] endElems;
    [SerializeField] private GameObject[] centerElems;

    [SerializeField] private LevelItemGround platform;
    [SerializeField] private GameObject holder;
    /// <summary>
    /// Holds the pieces created by the last Generate call so the next call can remove them.
    /// </summary>
    private List<GameObject> elems = new List<GameObject>();

    public void Init()
    {
        Generate();
    }

    public void Generate()
    {
        foreach (var elem in elems)
        {
            Destroy(elem);
        }
        elems.Clear();

        if (platform.Width == 1)
        {
            // Width 1 always uses the first center prefab rather than a random one.
            GameObject center = Instantiate(centerElems[0], holder.transform);
            center.transform.localPosition = new Vector3(0, 0, 0);
            center.GetComponent<SpriteRenderer>().flipY = align == Align.Down;

            elems.Add(center);
        } 
        else if (platform.Width == 2)
        {
            // Random.Range with integer arguments excludes the upper bound, so any index of the
            // array can be picked.
            GameObject start = Instantiate(startElems[Random.Range(0, startElems.Length)], holder.transform);
            start.transform.localPosition = new Vector3(-LevelManager.GRID_HALF_SIZE, 0, 0);
            start.GetComponent<SpriteRenderer>().flipY = align == Align.Down;
            elems.Add(start);

            GameObject end = Instantiate(endElems[Random.Range(0, endElems.Length)], holder.transform);
            end.transform.localPosition = new Vector3(LevelManager.GRID_HALF_SIZE, 0, 0);
            end.GetComponent<SpriteRenderer>().flipY = align == Align.Down;
            elems.Add(end);
        }
        else
        {
            // For width 4, linedPos is 2 * GRID_SIZE - GRID_HALF_SIZE, and the pieces sit one cell
            // apart from -linedPos to 3 * GRID_SIZE - linedPos. Width 0 or below also reaches this
            // branch and still places a start piece and an end piece.
            float linedPos = platform.Width * 0.5f * LevelManager.GRID_SIZE - LevelManager.GRID_HALF_SIZE;

            GameObject start = Instantiate(startElems[Random.Range(0, startElems.Length)], holder.transform);
            start.transform.localPosition = new Vector3(-linedPos, 0, 0);
            start.GetComponent<SpriteRenderer>().flipY = align == Align.Down;
            elems.Add(start);

            // Covers the inner cells 1 through Width - 2.
            for (int i = 1; i < platform.Width - 1; i++)
            {
                GameObject center = Instantiate(centerElems[Random.Range(0, centerElems.Length)], holder.transform);
                center.transform.localPosition = new Vector3(i * LevelManager.GRID_SIZE - linedPos, 0, 0);
                center.GetComponent<SpriteRenderer>().flipY = align == Align.Down;
                elems.Add(center);
            }

            GameObject end = Instantiate(endElems[Random.Range(0, endElems.Length)], holder.transform);
            end.transform.localPosition = new Vector3((platform.Width - 1) * LevelManager.GRID_SIZE - linedPos, 0, 0);
            end.GetComponent<SpriteRenderer>().flipY = align == Align.Down;
            elems.Add(end);
        }
    }
}

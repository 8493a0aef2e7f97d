/// <summary>
/// Holds the item types in the four adjacent grid cells; GetSimilarNeighbors returns flags for the
/// sides matching a given type, or Neighbor.No when none match.
/// </summary>
public class NeigboursType
{
    public ItemType left;
    public ItemType right;
    public ItemType top;
    public ItemType bottom;

    public Neighbor GetSimilarNeighbors(ItemType type)
    {
        Neighbor n = Neighbor.No;

        if (left == type)
            n |= Neighbor.Left;

        if (right == type)
            n |= Neighbor.Right;

        if (top == type)
            n |= Neighbor.Top;

        if (bottom == type)
            n |= Neighbor.Bottom;

        return n;
    }
}

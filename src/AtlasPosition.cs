public class AtlasPosition
{
    public int x;
    public int y;

    public AtlasPosition(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// Copy constructor, so the copy can be changed without affecting p.
    /// </summary>
    public AtlasPosition(AtlasPosition p)
    {
        this.x = p.x;
        this.y = p.y;
    }
}

public class Clipboard
{
    public int x;
    public int y;

    public DashAtlas atlas;
}

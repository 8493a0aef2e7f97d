/// <summary>
/// A level item (or item child) that refreshes itself after LevelManager has rebuilt the items
/// from the atlas. Not the same as the OnAtlasChanged delegate, which LevelManager raises
/// afterwards for other listeners.
/// </summary>
public interface IAtlasChanged
{
    void OnAtlasChanged();
}

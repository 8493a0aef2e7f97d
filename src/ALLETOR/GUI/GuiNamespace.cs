namespace ALLETOR.GUI
{
    /// <summary>
    /// Keeps the namespace ALLETOR.GUI in the build: scripts import it, nothing in it is used.
    /// </summary>
    internal static class GuiNamespace
    {
    }
}

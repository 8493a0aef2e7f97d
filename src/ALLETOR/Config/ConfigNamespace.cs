namespace ALLETOR.Config
{
    /// <summary>
    /// Keeps the namespace ALLETOR.Config in the build: scripts import it, nothing in it is used.
    /// </summary>
    internal static class ConfigNamespace
    {
    }
}

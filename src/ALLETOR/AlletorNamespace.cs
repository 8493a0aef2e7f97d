namespace ALLETOR
{
    /// <summary>
    /// Keeps the namespace ALLETOR in the build: scripts import it, and the framework's types
    /// live in its sub-namespaces.
    /// </summary>
    internal static class AlletorNamespace
    {
    }
}

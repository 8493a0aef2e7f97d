namespace ALLETOR.Audio
{
    /// <summary>
    /// Keeps the namespace ALLETOR.Audio in the build: scripts import it, nothing in it is used.
    /// </summary>
    internal static class AudioNamespace
    {
    }
}

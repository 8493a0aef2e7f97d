// Stand-in for the Prime31 Google Play Game Services plugin: the description of a saved
// snapshot.
namespace Prime31
{
    public class GPGSnapshotMetadata
    {
        public string name;
        public string description;
        /// <summary>
        /// Milliseconds since 1970-01-01 UTC.
        /// </summary>
        public double lastModifiedTimestamp;
    }
}

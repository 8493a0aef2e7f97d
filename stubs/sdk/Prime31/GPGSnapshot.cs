// Stand-in for the Prime31 Google Play Game Services plugin: a saved game (snapshot) and its
// metadata.
namespace Prime31
{
    public class GPGSnapshot
    {
        public GPGSnapshotMetadata metadata;
        public byte[] snapshotData;
    }
}

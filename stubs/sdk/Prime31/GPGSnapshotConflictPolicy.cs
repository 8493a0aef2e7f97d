// Stand-in for the Prime31 Google Play Game Services plugin: how a save resolves a conflict
// between versions of a snapshot.
namespace Prime31
{
    public enum GPGSnapshotConflictPolicy
    {
        MANUAL
    }
}

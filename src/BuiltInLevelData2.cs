/*
 * Holds a built-in level's display name and the stars needed to unlock it.
 */
using Protection;

public class BuiltInLevelData2 {
    private ProtectedInt unlockStars;
    private string name;

    public int UnlockStars {
        get {
            return unlockStars;
        }
    }

    public string Name {
        get {
            return name;
        }
    }

    public BuiltInLevelData2(string path, int starts) {
        int firstTag = path.IndexOf("Levels/");
        // The name is the part after "Levels/" (7 characters), so "Assets/Levels/W1" gives "W1";
        // otherwise the whole path.
        name = firstTag >= 0 ? path.Substring(firstTag + 7) : path;
        unlockStars = starts;
    }
}

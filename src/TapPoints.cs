/// <summary>
/// Tap point of a level; CharacterHandler starts a list of them when a mirror pickup flips the
/// running direction.
/// </summary>
public class TapPoints
{
}

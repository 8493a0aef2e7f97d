/// <summary>
/// Base of the points along a level that the character handler records and the character checks
/// (jetpack compensation points, spring points, gravity change points).
/// </summary>
public abstract class IDetectionPoint
{
}

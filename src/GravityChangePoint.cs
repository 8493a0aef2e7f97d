/// <summary>
/// Point where the character's gravity flips; CharacterHandler keeps the last one.
/// </summary>
public class GravityChangePoint : IDetectionPoint
{
}

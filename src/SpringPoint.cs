/// <summary>
/// Point where a TargetSpring caught the character: the x position of the character's centre and
/// the spring that launches it toward its target.
/// </summary>
public class SpringPoint : IDetectionPoint
{
    public float pointPosition;
    public TargetSpring involvedSpring;

    public SpringPoint(float pos, TargetSpring spring)
    {
        pointPosition = pos;
        involvedSpring = spring;
    }
}

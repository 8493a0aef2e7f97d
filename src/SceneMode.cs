/// <summary>
/// Three scene modes in declaration order: Play is 0, Test is 1 and Edit is 2.
/// </summary>
public enum SceneMode
{
	Play,
	Test,
	Edit
}

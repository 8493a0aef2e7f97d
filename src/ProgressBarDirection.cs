/// <summary>
/// Two bar directions in declaration order: Horizontal is 0 and Vertical is 1.
/// </summary>
public enum ProgressBarDirection
{
	Horizontal,
	Vertical
}

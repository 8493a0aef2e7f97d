/// <summary>
/// Unversioned is 0, V1 to V4 are 32768 to 32771, and Latest equals V4.
/// </summary>
public enum LevelDataVersion : int
{
	Unversioned = 0,
	V1 = 32768,
	V2 = 32769,
	V3 = 32770,
	V4 = 32771,
	Latest = V4
}

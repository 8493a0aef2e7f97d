/// <summary>
/// Section identifiers with explicit values: none is 0, and simple through mixed run from 1 to 6.
/// </summary>
public enum SectionID{
	none = 0,
	simple = 1,
	antigravity = 2,
	jetpack = 3,
	mirror = 4,
	speed = 5,
	mixed = 6,
}

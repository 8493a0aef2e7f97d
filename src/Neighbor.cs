/// <summary>
/// Each side has its own bit, so sides combine: Left plus Top gives 1 | 4 = 5, and No is 0.
/// </summary>
[System.Flags]
public enum Neighbor
{
	No = 0,
	Left = 1<<0,
	Right = 1<<1,
	Top = 1<<2,
	Bottom = 1<<3
}

public enum LevelDataVersion : int
{
	VER_0 = 0,
	/// <summary>
	/// 32768 has bit 15 set, and later versions count up by one from it.
	/// </summary>
	VER_1 = 32768,
	VER_2 = 32769,
	VER_3 = 32770,
	VER_4 = 32771
}

/// <summary>
/// Three internal states in declaration order: Normal, Damaged, then Breaked at 2.
/// </summary>
enum galssStates{
	Normal,
	Damaged,
	Breaked
}

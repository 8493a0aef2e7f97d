/// <summary>
/// Bit flags: HasSymbol is 1, HasMatch is 2, and HasSymbolAndMatch combines both as 3.
/// </summary>
enum MatchState
{
	HasSymbol = 1,
	HasMatch = 2,
	HasSymbolAndMatch = HasSymbol | HasMatch
}

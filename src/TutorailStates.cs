/// <summary>
/// Declaration order runs from ingame at 0 to end at 4.
/// </summary>
public enum TutorailStates{
	ingame,
	laborFeed,
	levelSelect,
	laborCreator,
	end
}

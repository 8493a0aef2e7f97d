/// <summary>
/// Declaration order runs from ingame at 0 to end at 4. levlup names the ingame stage, whose
/// results screen levels the tutorial up; prender (5) is set by nothing in the game.
/// </summary>
public enum TutorailStates{
	ingame,
	laborFeed,
	levelSelect,
	laborCreator,
	end,
	prender,
	levlup = ingame
}

/// <summary>
/// Six canvas tools, from Paint to AdjustEnd, numbered implicitly from 0 to 5.
/// </summary>
public enum LevelCanvasState
{
	Paint,
	Fill,
	Move,
	Select,
	Erase,
	AdjustEnd
}

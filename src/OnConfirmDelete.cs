/// <summary>
/// Void delegate that receives the LevelPattern a delete confirmation is about.
/// </summary>
public delegate void OnConfirmDelete(LevelPattern pattern);
